using UnityEngine;
using UnityEngine.UI;

public class BestScore : MonoBehaviour {
	public Image renser;
	void Start () {
		
	}
	
	void Update () {
		// Shows the best score image only while the menu is up.
		if (GameManager.getInstance ().stateGame == StateGame.menu) {
			renser.enabled = true;
		} else {
			renser.enabled = false;
		}
	}
}
