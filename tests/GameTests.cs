/*
 * Drives the game end to end through Program: each test builds a fresh scene, steers it with typed
 * commands or direct calls on the manager and enemies, and checks state, the saved best and the
 * screen line. The helpers keep a set order: start resets the prefs file and may save a best, and
 * startRound taps the menu and waits for it to slide away. spawn allows exactly one frame of
 * spawning, and tap turns an enemy's world position into the pixel point a tap needs. Setting
 * spawnDelay to 1000 after a round starts keeps random spawns out of a test's way.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static (time, input, the scene, PlayerPrefs' file), so tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {
	static void newPrefs () {
		// Every run uses one temp file, deleted first, so no saved best carries over from an
		// earlier test. File.Delete does not throw when the file is absent.
		PlayerPrefs.path = Path.Combine (Path.GetTempPath (), "GameTests.PlayerPrefs.txt");
		File.Delete (PlayerPrefs.path);
	}

	static Program start (int best) {
		newPrefs ();
		// With best 0 nothing is written, and a later GetInt of the missing key gives 0.
		if (best > 0) {
			PlayerPrefs.SetInt ("score", best);
		}
		return new Program ();
	}

	// Taps the menu and lets it slide down; no enemy spawns then but those a test makes.
	static void startRound (Program game) {
		// 240 744 is the menu's pixel point: with the camera at z -10, size 5 and 480x800 pixels,
		// y 4.3 maps to (4.3 / 5 + 1) / 2 * 800 = 744. The 2.2 s wait is 132 frames.
		game.command ("tap 240 744");
		game.command ("wait 2.2");
		game.manager.spawnDelay = 1000;
	}

	static Enemy spawn (Program game) {
		game.manager.spawnDelay = 0;
		// 0.02 s rounds to one frame (1.2 frames), so the zero delay allows a single spawn before
		// it is raised again. First throws if no enemy came up.
		game.command ("wait 0.02");
		game.manager.spawnDelay = 1000;
		return game.manager.enemys.First (e => !e.isDead ());
	}

	static string tap (Program game, Enemy enemy) {
		Vector3 point = Camera.main.WorldToScreenPoint (enemy.gameObject.transform.position);
		// Invariant formatting keeps "." as the decimal point, which Program's number parsing
		// expects.
		return game.command (FormattableString.Invariant ($"tap {point.x} {point.y}"));
	}

	[Fact]
	public void menuShowsTheSavedBest () {
		Program game = start (7);
		Assert.Equal (StateGame.menu, game.manager.stateGame);
		Assert.Equal ("7", game.showScore.text.text);
		Assert.True (game.bestScore.image.enabled);
		Assert.False (game.pause.spriteRenderer.enabled);
	}

	[Fact]
	public void tapOnTheMenuStartsARoundOnceItHasSlidDown () {
		Program game = start (7);
		game.command ("tap 240 744");
		game.command ("wait 1");
		Assert.False (game.menu.GetComponentInChildren<CapsuleCollider> ().enabled);
		Assert.Equal (StateGame.menu, game.manager.stateGame);
		game.command ("wait 1.2");
		Assert.Equal (StateGame.game, game.manager.stateGame);
		Assert.Equal ("0", game.showScore.text.text);
		Assert.Equal (3, game.manager.life);
		Assert.False (game.bestScore.image.enabled);
	}

	[Fact]
	public void enemiesRiseWaitAndSink () {
		Program game = start (0);
		game.command ("tap 240 744");
		game.command ("wait 3.2");
		Enemy enemy = game.manager.enemys.First (e => !e.isDead ());
		Assert.True (enemy.GetComponentInChildren<BoxCollider> ().enabled);
		game.command ("wait 1.1");
		Assert.True (enemy.gameObject.transform.position.y > enemy.yMax);
		game.command ("wait 2.5");
		Assert.True (enemy.gameObject.transform.position.y <= enemy.yMin);
		// With every enemy up, a spawn shows none and play goes on; a fresh round, as a first spawn of
		// three or more may have ended this one.
		game = start (0);
		startRound (game);
		game.manager.enemys.ForEach (e => e.showEnemy ());
		game.manager.spawnDelay = 0;
		game.command ("wait 0.02");
		Assert.True (game.manager.spawnDelay > 0);
	}

	[Fact]
	public void tappingAnEnemyScoresAndHidesIt () {
		Program game = start (0);
		startRound (game);
		Enemy enemy = spawn (game);
		game.command ("wait 0.5");
		Assert.Contains ("sounds: " + enemy.gameObject.name + " |", tap (game, enemy));
		Assert.Equal ("1", game.showScore.text.text);
		Assert.True (enemy.isDead ());
		Assert.False (enemy.GetComponentInChildren<BoxCollider> ().enabled);
	}

	[Fact]
	public void missesCostLivesAndWarnAtTheLast () {
		Program game = start (0);
		startRound (game);
		game.manager.enemys[0].showEnemy ();
		// Four seconds let an untouched enemy rise, wait and sink, which costs a life. After this
		// first miss, the warning stays at its hidden y of 8.
		game.command ("wait 4");
		Assert.Equal (2, game.manager.life);
		Assert.Equal (8, game.lastChange.gameObject.transform.position.y);
		game.manager.enemys[1].showEnemy ();
		game.command ("wait 4");
		Assert.Equal (1, game.manager.life);
		// With one life left, the warning plays its sound within a second and moves below 3.5.
		// Seven seconds later it is back above 8 with its status reset.
		Assert.Contains ("sounds: warning", game.command ("wait 1"));
		Assert.True (game.lastChange.gameObject.transform.position.y < 3.5);
		game.command ("wait 7");
		Assert.True (game.lastChange.gameObject.transform.position.y > 8);
		Assert.Equal (LastChange.NONE, game.lastChange.status);
	}

	[Fact]
	public void gameOverSavesABeatenBestAndTheMenuComesBack () {
		Program game = start (2);
		startRound (game);
		// A score of 3 beats the saved 2, and three enemies left to sink take all three lives
		// within 3 s.
		game.manager.addScore (3);
		for (int i = 0; i < 3; i++) {
			game.manager.enemys[i].showEnemy ();
		}
		game.command ("wait 3");
		// Still up at game over, it sinks while the menu slides down for the next round.
		game.manager.enemys[3].showEnemy ();
		game.command ("wait 1");
		Assert.Equal (3, PlayerPrefs.GetInt ("score"));
		game.command ("wait 2.2");
		Assert.True (game.menu.GetComponentInChildren<CapsuleCollider> ().enabled);
		startRound (game);
		Assert.Equal (StateGame.game, game.manager.stateGame);
		Assert.Equal (3, game.manager.life);
		// A new Program reads the prefs file again, so its menu shows the saved 3.
		Assert.Equal ("3", new Program ().showScore.text.text);
	}

	[Fact]
	public void backPausesAndResumesTheSameRound () {
		Program game = start (0);
		startRound (game);
		game.manager.addScore (5);
		// One miss brings lives to 2, which the resumed round must keep.
		game.manager.miss ();
		Enemy enemy = spawn (game);
		float y = enemy.gameObject.transform.position.y;
		game.command ("back");
		Assert.Equal (StateGame.pause, game.manager.stateGame);
		Assert.True (game.pause.spriteRenderer.enabled);
		game.command ("wait 1");
		// While paused, this tap neither kills nor moves the enemy. The second back then resumes
		// with score and lives unchanged.
		tap (game, enemy);
		Assert.Equal (y, enemy.gameObject.transform.position.y);
		Assert.False (enemy.isDead ());
		game.command ("back");
		Assert.Equal (StateGame.game, game.manager.stateGame);
		Assert.False (game.pause.spriteRenderer.enabled);
		Assert.Equal ("5", game.showScore.text.text);
		Assert.Equal (2, game.manager.life);
	}

	[Fact]
	public void backOnTheMenuOpensTheExitPrompt () {
		newPrefs ();
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter ();
		// Six printed lines are the first screen plus the results of back, stay, stay, back and
		// quit. quit ends the loop, so the last back is never read. The second stay finds the
		// prompt already hidden, so the third and fourth lines match.
		Console.SetIn (new StringReader ("back\nstay\nstay\nback\nquit\nback\n"));
		Console.SetOut (output);
		Program.Main ();
		Console.SetOut (console);
		string[] lines = output.ToString ().Split ('\n', StringSplitOptions.RemoveEmptyEntries);
		Assert.Equal (6, lines.Length);
		Assert.Contains ("exitMenu, lives 3, score 0 | shown: pause exitMenu |", lines[1]);
		Assert.Contains ("menu, lives 3, score 0 | shown: best |", lines[2]);
		Assert.Equal (lines[2], lines[3]);
		Assert.True (Application.hasQuit);
	}

	[Fact]
	public void spawnDelayAndEnemyWaitShrinkWithTheScoreToTheirFloors () {
		// Each tuple is a score with the spawn delay and enemy wait time expected after one spawn.
		// At 3600 both are expected at their floors of 0.4 and 0.5 s.
		foreach ((int score, float delay, float wait) in new[] { (100, 1.1f, 1.3f), (3600, 0.4f, 0.5f) }) {
			Program game = start (0);
			startRound (game);
			game.manager.addScore (score);
			game.manager.spawnDelay = 0;
			game.command ("wait 0.02");
			Assert.Equal (delay, game.manager.spawnDelay, 3);
			Assert.Equal (wait, game.manager.enemys.First (e => !e.isDead ()).waitTime, 3);
		}
	}

	[Fact]
	public void speedGrowsWithTheScore () {
		Program game = start (0);
		startRound (game);
		game.manager.addScore (60);
		// Enemy 4 is the middle hole. At score 60 it must rise 0.5 units in 0.25 s (15 frames),
		// which is 2 units per second.
		Enemy enemy = game.manager.enemys[4];
		enemy.showEnemy ();
		game.command ("wait 0.25");
		Assert.Equal (0.5, enemy.gameObject.transform.position.y - enemy.yMin, 2);
	}

	[Fact]
	public void gameOverRestoresABestThatWasNotBeaten () {
		Program game = start (10);
		startRound (game);
		game.manager.addScore (3);
		for (int i = 0; i < 3; i++) {
			game.manager.miss ();
		}
		// One frame after the third miss, the unbeaten best of 10 is shown again and is still
		// saved.
		game.command ("wait 0.02");
		Assert.Equal ("10", game.showScore.text.text);
		Assert.Equal (10, PlayerPrefs.GetInt ("score"));
	}

	[Fact]
	public void tapsOnAHiddenEnemyOnNothingOrNotJustBegunDoNothing () {
		Program game = start (0);
		startRound (game);
		Enemy enemy = spawn (game);
		game.command ("wait 0.5");
		tap (game, enemy);
		tap (game, enemy);
		// Pixel (5, 5) maps to about (-2.94, -4.94). That is more than half a unit across from the
		// nearest hole at (-2, -4), so the tap hits nothing.
		game.command ("tap 5 5");
		enemy.showEnemy ();
		game.command ("wait 0.5");
		// A Moved touch over a risen enemy must not count. Only the first tap scored, so the score
		// stays 1.
		Engine.frame (1f / 60, new Touch { phase = TouchPhase.Moved, position = Camera.main.WorldToScreenPoint (enemy.gameObject.transform.position) });
		Assert.Equal ("1", game.showScore.text.text);
		Assert.False (enemy.isDead ());
	}
}
