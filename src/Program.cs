/*
 * Builds the whole scene in code: a camera, a touch handler, a game manager with nine enemy holes,
 * the start menu, a warning, a pause sign, a best-score image and a score text. It wires each
 * script's fields to the components it drives, then runs one frame. Main prints the first screen
 * and passes each input line to command. command turns the line into engine frames (a tap is one
 * frame with a began touch, a wait is a count of frames) and returns screen. screen is a one-line
 * summary of game state, visible items, sounds since the last summary, and where to tap each risen
 * enemy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene that the engine would load and plays it from typed commands.
/// </summary>
public class Program {
	/// <summary>
	/// Each frame advances the game by 1/60 s, and wait turns seconds into a count of these frames.
	/// </summary>
	static float frameTime = 1f / 60;
	public GameManager manager;
	public StartMenuScript menu;
	public LastChange lastChange;
	public Pause pause;
	public BestScore bestScore;
	public ShowScore showScore;

	public static void Main () {
		Program program = new Program ();
		Console.WriteLine (program.screen ());
		string line;
		// The quit flag is checked before each read, so input after quit is left unread. With
		// input back, stay, stay, back, quit, back, six lines are printed (the first screen and
		// five results) and the last back is never read.
		while (!Application.hasQuit && (line = Console.ReadLine ()) != null) {
			Console.WriteLine (program.command (line));
		}
	}

	public Program () {
		Engine.newScene ();
		// At z -10, with the stub camera's size 5 on 480x800 pixels, the view spans x -3..3 and y
		// -5..5, so the menu at (0, 4.3) lands at pixel (240, 744).
		new GameObject ("camera").AddComponent<Camera> ().gameObject.transform.position = new Vector3 (0, 0, -10);
		// Touches are handled first in each frame, so that the line after a tap shows its result.
		new GameObject ("touch").AddComponent<TouchManager> ();
		manager = new GameObject ("manager").AddComponent<GameManager> ();
		manager.enemys = new List<Enemy> ();
		// Three rows of three holes; each enemy rises one unit from its hole.
		for (int i = 0; i < 9; i++) {
			GameObject hole = new GameObject ("enemy" + (i + 1));
			// i = 0 gives (-2, -4), i = 4 gives (0, -1.5) and i = 8 gives (2, 1).
			hole.transform.position = new Vector3 (i % 3 * 2 - 2, i / 3 * 2.5f - 4, 0);
			Enemy enemy = hole.AddComponent<Enemy> ();
			enemy.yMin = hole.transform.position.y;
			enemy.yMax = enemy.yMin + 1;
			// The collider starts disabled, and the raycast skips disabled colliders, so a tap
			// cannot hit this hole until its collider is enabled.
			hole.AddComponent<BoxCollider> ().enabled = false;
			hole.AddComponent<AudioSource> ();
			// The animator sits on a child object, so scripts reach it through
			// GetComponentInChildren.
			new GameObject ("model", hole).AddComponent<Animator> ();
			manager.enemys.Add (enemy);
		}
		menu = new GameObject ("menu").AddComponent<StartMenuScript> ();
		menu.gameObject.transform.position = new Vector3 (0, 4.3f, 0);
		menu.gameObject.AddComponent<CapsuleCollider> ();
		menu.exitMenu = new GameObject ("exitMenu");
		menu.exitMenu.SetActive (false);
		lastChange = new GameObject ("warning").AddComponent<LastChange> ();
		// At y 8 the warning sits above the view's top edge at 5, out of sight until it moves
		// down.
		lastChange.gameObject.transform.position = new Vector3 (0, 8, 0);
		lastChange.gameObject.AddComponent<AudioSource> ();
		pause = new GameObject ("pause").AddComponent<Pause> ();
		pause.spriteRenderer = pause.gameObject.AddComponent<SpriteRenderer> ();
		bestScore = new GameObject ("bestScore").AddComponent<BestScore> ();
		bestScore.image = bestScore.gameObject.AddComponent<Image> ();
		showScore = new GameObject ("score").AddComponent<ShowScore> ();
		showScore.text = showScore.gameObject.AddComponent<Text> ();
		// This frame runs every enabled behaviour's Start and then one Update, so the opening
		// screen already shows the scripts' initial state, such as the saved best.
		Engine.frame (frameTime);
	}

	/// <summary>
	/// One typed command, then the line that tells what the screen shows.
	/// </summary>
	public string command (string line) {
		// Runs of spaces are dropped. An empty line gives the verb "", which falls to the help
		// text without running a frame.
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : "";
		if (verb == "tap" && words.Length == 3 && number (words[1], out float x) && number (words[2], out float y)) {
			Engine.frame (frameTime, new Touch { phase = TouchPhase.Began, position = new Vector3 (x, y, 0) });
		} else if (verb == "wait" && words.Length == 2 && number (words[1], out float seconds)) {
			// Seconds are rounded to whole frames: 2.2 s gives 132 frames, and 0.02 s gives 1.2,
			// which rounds to 1. Zero or negative seconds run none.
			for (int i = 0; i < Math.Round (seconds / frameTime); i++) {
				Engine.frame (frameTime);
			}
		} else if (words.Length == 1 && (verb == "back" || verb == "stay" || verb == "quit")) {
			// The exit prompt's buttons can be pressed only while it is shown.
			if (verb == "back") {
				menu.pause ();
			} else if (menu.exitMenu.activeSelf) {
				if (verb == "stay") {
					menu.hideExitMenu ();
				} else {
					menu.exit ();
				}
			}
			// One frame runs even when stay or quit is ignored, so the scripts act on the press
			// before the screen is read.
			Engine.frame (frameTime);
		} else {
			return "commands: tap X Y, wait S, back, stay, quit";
		}
		return screen ();
	}

	public string screen () {
		string shown = (bestScore.image.enabled ? " best" : "") + (pause.spriteRenderer.enabled ? " pause" : "") + (menu.exitMenu.activeSelf ? " exitMenu" : "");
		string sounds = string.Join (" ", AudioSource.played.Select (s => s.gameObject.name));
		// Clearing here means each Play is reported once, on the first screen after it.
		AudioSource.played.Clear ();
		Camera camera = Camera.main;
		// Each living enemy is listed with the pixel point of its centre, ready to type: the hole
		// at (-2, -4) becomes "tap 80 80".
		string enemies = string.Join (" ", manager.enemys.Where (e => !e.isDead ()).Select (e => {
			Vector3 point = camera.WorldToScreenPoint (e.gameObject.transform.position);
			return e.gameObject.name + " tap " + Math.Round (point.x) + " " + Math.Round (point.y);
		}));
		// Invariant culture keeps "." as the decimal point, as in "menu y 4.30, warning y 8.00".
		return string.Format (CultureInfo.InvariantCulture, "{0}, lives {1}, score {2} | shown:{3} | menu y {4:0.00}, warning y {5:0.00} | sounds: {6} | up: {7}",
			manager.stateGame, manager.life, showScore.text.text, shown == "" ? " nothing" : shown, menu.gameObject.transform.position.y,
			lastChange.gameObject.transform.position.y, sounds == "" ? "none" : sounds, enemies == "" ? "none" : enemies);
	}

	static bool number (string word, out float value) {
		// Accepts numbers such as 2.2 or 1e1. A comma such as "2,2" fails, so the command falls to
		// the help text.
		return float.TryParse (word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}
}
