/*
 * Runs the start button and the menu flow around it. A tap in the menu slides the button down at 3
 * units per second until it is below y -2, then starts play. On game over it switches back to the
 * menu and slides up until above 4.2. pause toggles between play and pause, or opens the exit
 * dialog from the menu, which stops time.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartMenuScript : MonoBehaviour, ClicableInterfaces {
	bool animationDown;
	bool animationUp;
	void Start () {
		animationDown = false;
	}
	
	void Update () {
		if (animationDown) {
			if (gameObject.transform.position.y < -2) {
				animationDown = false;
				GameManager.getInstance ().changeState (StateGame.game);
			} else {
				gameObject.transform.position = new Vector3 (gameObject.transform.position.x,
					gameObject.transform.position.y - 3 * Time.deltaTime,
					gameObject.transform.position.z);
			}
		} else if (animationUp) {
			if (gameObject.transform.position.y > 4.2) {
				animationUp = false;
				// The collider stays off for the whole slide, so taps cannot restart the animation
				// midway.
				GetComponentInChildren<CapsuleCollider>().enabled = true;
			} else {
				gameObject.transform.position = new Vector3 (gameObject.transform.position.x,
					gameObject.transform.position.y + 3 * Time.deltaTime,
					gameObject.transform.position.z);
			}
		} else if (GameManager.getInstance().stateGame == StateGame.gameover) {
			// Game over is left on this script's next Update.
			GameManager.getInstance().changeState(StateGame.menu);
			animationUp = true;
		}
	}

	public void click() {
		if (GameManager.getInstance ().stateGame == StateGame.menu) {
			startGame();
		}
	}

	void startGame() {
		animationDown = true;
		animationUp = false;
		GetComponentInChildren<CapsuleCollider>().enabled = false;    
	}

	public void pause() {
		GameManager managerGame = GameManager.getInstance ();
		if (managerGame.stateGame == StateGame.game) {
			managerGame.changeState(StateGame.pause);
		} else if (managerGame.stateGame == StateGame.pause) {
			managerGame.changeState(StateGame.game);
		}else if (managerGame.stateGame == StateGame.menu) {
			showExitMenu();
		}
	}

    public void exit() {
		Application.Quit();
    }
    public void showExitMenu() {
        exitMenu.SetActive(true);
        // changeState leaves timeScale alone for exitMenu and menu, so it is set here.
        GameManager.getInstance().changeState(StateGame.exitMenu);
        Time.timeScale = 0;
    }

    public void hideExitMenu() {
        exitMenu.SetActive(false);
        GameManager.getInstance().changeState(StateGame.menu);
        Time.timeScale = 1;
    }

    public GameObject exitMenu;
}
