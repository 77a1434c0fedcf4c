using UnityEngine;

public class Pause : MonoBehaviour {
	public SpriteRenderer renser;
	void Start () {
		
	}
	
	void Update () {
		// Any zero time scale, pause or exit prompt, shows this sprite.
		if (Time.timeScale > 0) {
			renser.enabled = false;
		} else {
			renser.enabled = true;
		}
	}
}
