/*
 * Plays a last-life warning. show places the banner at y 8, and it drops at 5 units per second
 * until below 3.5. It then plays its sound, holds for 2 seconds, and rises at 1 unit per second
 * back above 8.
 */
using UnityEngine;

public class LastChange : MonoBehaviour {
    public static int NONE = 0;
    public static int SHOW = 1;
    public static int HIDE = 2;
    private static LastChange last;
	public int status = NONE;
    public float wait;
	void Start () {
        last = this;
    }
    public static LastChange getInstance() {
        return last;
    }
	void Update () {
		if (status == SHOW) {
			move(false);
            if (gameObject.transform.position.y < 3.5) {
                status = HIDE;
                gameObject.GetComponentInChildren<AudioSource>().Play();
                wait = 2;
            }
		} else if (status == HIDE) {
            if (wait<0) {
                move(true);
                if (gameObject.transform.position.y > 8) {
                    status = NONE;
                }
            } else {
                // The hold counts scaled time, so it freezes while the game is paused.
                wait -= Time.deltaTime;
            }
        }
	}

	/// <summary>
	/// Calling this again during the animation restarts it from the top.
	/// </summary>
	public void show() {
		status = SHOW;
		gameObject.transform.position = new Vector3 (gameObject.transform.position.x,
			8,
			gameObject.transform.position.z);
	}
	void move(bool isUp) {
		gameObject.transform.position = new Vector3 (gameObject.transform.position.x,
			gameObject.transform.position.y + (isUp ? 1 : -5)*Time.deltaTime,
			gameObject.transform.position.z);
	}
}
