/*
 * Keeps the single game state, score and lives, and spawns enemies on a shrinking timer during
 * play. Start registers the instance that other scripts reach through getInstance, and it loads
 * the saved best into score for the menu display. Enemies report back through addScore and miss.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
	public StateGame stateGame;
	public List<Enemy> enemys;
	private static GameManager managerGame;
	private int score;
	public int life = 3;
	private static string SCORE = "score";
	public float spawnDelay = 6;
	public static GameManager getInstance() {
		return managerGame;
	}
	void Start () {
		managerGame = this;
		// PlayerPrefs.GetInt returns 0 when no best has been saved yet.
		score = PlayerPrefs.GetInt (SCORE);
		stateGame = StateGame.menu;
	}
	
	void Update () {
		if (stateGame == StateGame.game) {
			spawnDelay = spawnDelay - Time.deltaTime;
			if (spawnDelay < 0) {
                // At score 100 the next delay is 1.3 - 10/50 = 1.1 s; from score 2025 it stays at
                // the 0.4 s floor.
                spawnDelay = 1.3f - Mathf.Sqrt(getScore()) / 50;
                if (spawnDelay < 0.4f) {
                    spawnDelay = 0.4f;
                }
				// Each branch draws a fresh number, so 15% of spawns show two enemies and the
				// later chances apply only to what is left.
				if (Random.Range(0,1000)<150) {
                    showEnemy();
                    showEnemy();
                }else if (Random.Range(0,1000)<20) {
                    showEnemy();
                    showEnemy();
                    showEnemy();
                } else if (Random.Range(0, 1000) < 5) {
                    showEnemy();
                    showEnemy();
                    showEnemy();
                    showEnemy();
                } else if (Random.Range(0, 1000) < 1) {
                    showEnemy();
                    showEnemy();
                    showEnemy();
                    showEnemy();
                    showEnemy();
                } else  {
                    showEnemy();
                }
			}
		}
	}
    /// <summary>
    /// Retries recursively until a dead enemy is drawn; with every enemy alive it shows none.
    /// </summary>
    void showEnemy() {
        if (enemys.TrueForAll(enemy => !enemy.isDead())) {
            return;
        }
        int x = Random.Range(0, enemys.Count);
        if (enemys[x].isDead()) {
            enemys[x].setScore(1);
            enemys[x].showEnemy();
            return;
        } else {
            showEnemy();
        }
    }
	public void changeState(StateGame stateGame) {
		if (this.stateGame == StateGame.menu) {
			if (stateGame == StateGame.game) {
				score = 0;
				life = 3;
				// The reset happens only on the move from menu to game, so resuming from pause
				// keeps score and lives.
				spawnDelay = 1;
			}
		}
		if (stateGame == StateGame.game) {
			Time.timeScale = 1;
		}
		if (stateGame == StateGame.pause) {
			Time.timeScale = 0;
		}
		this.stateGame = stateGame;
	}
	public void addScore(int score) {
		// Outside play score holds the best that the menu shows, so a tap on an enemy still up adds nothing.
		if (stateGame != StateGame.game) {
			return;
		}
		this.score += score;
        
	}
	public float getScore() {
		return score;
	}
	public void miss() {
		// Enemies still up at game over sink later; they cost no life once the round is over.
		if (stateGame != StateGame.game) {
			return;
		}
		life--;
		if(life<=0) {
			// A new record is saved; otherwise score is replaced by the saved best so the menu
			// shows it.
			if (PlayerPrefs.GetInt (SCORE) < score) {
				PlayerPrefs.SetInt (SCORE, score);
			} else {
				score = PlayerPrefs.GetInt (SCORE);
			}
			changeState(StateGame.gameover);
		} else if (life == 1) {
			LastChange.getInstance().show();
		}
	}
	public void Pause() {
		if (stateGame == StateGame.game) {
			changeState (StateGame.pause);
		} else if (stateGame == StateGame.pause) {
			changeState (StateGame.game);
		}
	}
}
