/*
 * Turns each new touch into a raycast from the main camera and calls click on a ClicableInterfaces
 * found on the hit object or its children.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour {
	void Start () {
		
	}
	void Update () {
		//Touch handling
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {
				RaycastHit hit;
				Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit);
				// A miss leaves hit with no collider.
				if (hit.collider != null) {
					ClicableInterfaces clicable = hit.collider.GetComponentInChildren<ClicableInterfaces>();
					if (clicable != null) {
						clicable.click();
					}
				}
			}
		}
	}
}
