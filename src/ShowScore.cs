/*
 * Shows GameManager's score each frame; outside play this is the best score.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowScore : MonoBehaviour {
	public Text text;
	void Update () {
		text.text = "" + GameManager.getInstance ().getScore();
	}
}
