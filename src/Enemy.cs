/*
 * Drives one pop-up target. Once GameManager calls showEnemy, it rises from yMin past yMax, holds
 * for waitTime, then sinks back, and reaching yMin counts as a miss. A tap through click kills it
 * first and adds its score. Speed and hold time both scale with the current score.
 */
using UnityEngine;

public class Enemy : MonoBehaviour, ClicableInterfaces {
    private static int UP = 1;
    private static int WAIT = 2;
    private static int DOWN = 3;
    private static int GONE = 4;
    public float yMin;
    public float yMax;
    public float waitTime;
    private bool isLife;
    public int status;
    private int score;
    private AudioSource audio;
	void Start () {
        isLife = false;
        audio = gameObject.GetComponentInChildren<AudioSource>();
	}
	
	void Update () {
        if (isLife) {
            if (status == UP) {
                move(true);
                if (gameObject.transform.position.y > yMax) {
                    status = WAIT;
                }
            } else if (status == WAIT) {
                waitTime -= Time.deltaTime;
                if (waitTime < 0) {
                    status = DOWN;
                }
            } else {
                if (gameObject.transform.position.y > yMin) {
                    move(false);
                } else {
                    die();
                }
            }
        }
    }

    void move(bool isUp) {
        gameObject.transform.position = new Vector3(gameObject.transform.position.x,
            gameObject.transform.position.y + (isUp ? getSpeed() : -getSpeed())*Time.deltaTime,
            gameObject.transform.position.z);
    }

    /// <summary>
    /// The score is read as a float, so speed grows smoothly: at score 30 it is 1 + 30/60 = 1.5
    /// units per second.
    /// </summary>
    float getSpeed() {
        Debug.Log(1 + GameManager.getInstance().getScore()/60);
        return 1 + GameManager.getInstance().getScore() / 60;
    }

    void die() {
        GameManager.getInstance().miss();
        setLife(false);
    }
    public void showEnemy() {
        status = UP;
        // Hold time shrinks with the square root of the score: at 100 it is 1.5 - 10/50 = 1.3 s,
        // and from score 2500 it stays at the 0.5 s floor.
        waitTime = 1.5f - Mathf.Sqrt(GameManager.getInstance().getScore())/50;
        if (waitTime<0.5) {
            waitTime = 0.5f;
        }
        setLife(true);
    }

    void setLife(bool isLife) {
        Debug.Log("-->"+isLife);
        if (isLife) {
            gameObject.transform.position = new Vector3(gameObject.transform.position.x,
                yMin,
                gameObject.transform.position.z);
        }
        this.isLife = isLife;
        Animator animator = gameObject.GetComponentInChildren<Animator>();
        animator.SetInteger("RandomAnim", Random.Range(1, 7));
        animator.SetBool("isLife", isLife);
        animator.SetInteger("RandomAnim", Random.Range(1, 7));
        // The collider is off while the enemy is dead, so TouchManager rays cannot click a hidden
        // enemy.
        gameObject.GetComponentInChildren<BoxCollider>().enabled = isLife;
    }
    public void click() {
        // Taps are ignored while time is stopped, which covers both pause and the exit menu.
        if (Time.timeScale <= 0) {
            return;
        }
        kill();
    }
    void kill() {
        audio.Play();
        status = GONE;
        GameManager.getInstance().addScore(score);
        setLife(false);
    }
    public void setScore(int score) {
        this.score = score;
    }

    public bool isDead() {
        return !isLife;
    }
}
