/*
 * Shows the best-score image only while the game sits in the menu state.
 */
using UnityEngine;
using UnityEngine.UI;

public class BestScore : MonoBehaviour {
	public Image image;
	void Start () {
		
	}
	
	void Update () {
		if (GameManager.getInstance ().stateGame == StateGame.menu) {
			image.enabled = true;
		} else {
			image.enabled = false;
		}
	}
}
