/*
 * Shows the pause sprite whenever time is stopped, both in pause and in the exit menu.
 */
using UnityEngine;

public class Pause : MonoBehaviour {
	public SpriteRenderer spriteRenderer;
	void Start () {
		
	}
	
	void Update () {
		if (Time.timeScale > 0) {
			spriteRenderer.enabled = false;
		} else {
			spriteRenderer.enabled = true;
		}
	}
}
