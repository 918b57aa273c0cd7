/*
 * Plays the spawned player through each control scheme and checks the score, death, pause and
 * restart flows, with device input set directly on Input.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MovementTests : GameTest
{
	static void Touch(float x, float y, TouchPhase phase) => Input.touches = new[] { new Touch { position = new Vector2(x, y), phase = phase } };

	[Fact]
	public void JoystickDragMovesThatWayExceptFromTheTopLeftCorner()
	{
		GameController game = Play(t => t.settingsManager.ControlsUp());
		GameObject player = Spawn(game);
		// ControlsUp gave Joystick; on the 800 by 480 screen this touch starts in the top-left
		// corner, which neither shows the joystick nor moves the player.
		Touch(10, 470, TouchPhase.Began);
		Engine.Frame();
		Touch(100, 470, TouchPhase.Moved);
		Engine.Run(0.5);
		Assert.Equal(new Vector3(0, 1, 0), player.transform.position);
		Assert.False(game.jsBase.enabled);

		Touch(400, 240, TouchPhase.Began);
		Engine.Frame();
		Assert.True(game.jsBase.enabled && game.jsStick.enabled);
		Touch(400, 300, TouchPhase.Moved);
		Engine.Run(0.5);
		// Dragging 60 pixels up from the start moves the player along +z only.
		Assert.True(player.transform.position.z > 0.2f && player.transform.position.x == 0);
		Assert.Contains("FireCustomEvent PlayerMovementStart", MasterAudio.Asked);
		Touch(400, 300, TouchPhase.Ended);
		Engine.Frame();
		Assert.False(game.jsBase.enabled);
		Assert.Contains("FireCustomEvent PlayerMovementStop", MasterAudio.Asked);
	}

	[Fact]
	public void TouchWalksToTheTouchedGroundPoint()
	{
		// EasySurvival gives the arena of 8 with the camera 11 up, and ControlsDown from
		// Accelerometer gives Touch.
		GameObject player = Spawn(Play(t =>
		{
			EasySurvival(t);
			t.settingsManager.ControlsDown();
		}));
		// From 11 units up, 80 of the 240 pixels from the middle to the top edge of a 60 degree view.
		Touch(480, 240, TouchPhase.Stationary);
		Engine.Run(5);
		// The target's x is 11 times tan 30 degrees over 3, about 2.12, at the player's height of
		// 1, within 0.05.
		Assert.InRange((player.transform.position - new Vector3((float)(11 * System.Math.Tan(System.Math.PI / 6) / 3), 1, 0)).magnitude, 0, 0.05f);
	}

	[Fact]
	public void AccelerometerMovesByTheTiltFromTheCalibration()
	{
		GameController game = Play();
		// Set before the countdown, this tilt becomes the calibration, so holding it keeps the
		// player still.
		Input.acceleration = new Vector3(0, 0.5f, 0);
		GameObject player = Spawn(game);
		Engine.Run(0.5);
		Assert.Equal(new Vector3(0, 1, 0), player.transform.position);
		// Sensor noise at the calibrated tilt.
		Input.acceleration = new Vector3(0.01f, 0.49f, 0);
		Engine.Run(0.5);
		Assert.Equal(new Vector3(0, 1, 0), player.transform.position);
		Input.acceleration = new Vector3(0.3f, 0.5f, 0);
		Engine.Run(0.5);
		Assert.True(player.transform.position.x > 0.2f && player.transform.position.z == 0);
	}

	[Fact]
	public void JumpTriggerSetsAndClearsJumpDown()
	{
		GameObject player = Spawn(Play());
		Animator animator = player.GetComponent<Animator>();
		Collider rock = new GameObject("Rock").AddComponent<Collider>(), jump = new GameObject("JumpTrigger").AddComponent<Collider>();
		// Only the collider on the object named JumpTrigger sets JumpDown; Rock leaves it clear.
		player.SendMessage("OnTriggerEnter", rock);
		Assert.False(animator.GetBool("JumpDown"));
		player.SendMessage("OnTriggerEnter", jump);
		Assert.True(animator.GetBool("JumpDown"));
		player.SendMessage("OnTriggerExit", jump);
		Assert.False(animator.GetBool("JumpDown"));
	}
}

public class ScoreTests : GameTest
{
	[Fact]
	public void ScoreCountsUpAndTheBestIsKeptPerDifficultyAndMode()
	{
		PlayerPrefs.SetFloat("EasySurvival_highscore", 125.5f);
		PlayerPrefs.SetFloat("HardChaos_highscore", 1);
		GameController game = Play(EasySurvival);
		Spawn(game);
		// 125.5 s shows as 2 m 5.50 s, and the HardChaos entry does not leak into Easy Survival.
		Assert.Equal("2 m 5.50 s", game.highScoreText.text);
		Engine.Run(1.48);
		// 1.48 s of run shows as 1.50 s, as 1 s shows as 1.02 s in RestartTests: the score is one
		// frame ahead of the time run after Spawn.
		Assert.Equal("1.50 s", game.scoreText.text);
	}

	[Fact]
	public void BeatingTheBestTurnsItGreen()
	{
		PlayerPrefs.SetFloat("HardChaos_highscore", 1);
		GameController game = Play();
		Spawn(game);
		Assert.Equal("1.00 s", game.highScoreText.text);
		Engine.Run(1);
		// A 1 s best is passed within the first second, and the best text gets a green colour tag.
		Assert.StartsWith("<color=#00ff00ff>", game.highScoreText.text);
	}
}

public class DeathTests : GameTest
{
	[Fact]
	public void FallingIntoTheSeaKillsThePlayerAndEndsTheGame()
	{
		// A best of 1000 s cannot be beaten here, so the stored best must stay unchanged.
		PlayerPrefs.SetFloat("EasySurvival_highscore", 1000);
		GameController game = Play(EasySurvival);
		GameObject player = Spawn(game);
		Engine.Run(2);
		AndroidAdMobController ads = AndroidAdMobController.instance;
		// With an interstitial reported loaded and the private attempt count set to 3 by
		// reflection, game over shows one ad.
		ads.dispatch("on_interstitial_ad_loaded");
		SetAdManager("_interstitialAttempts", 3);
		int shows = ads.shows;

		Fall(player);
		Assert.Contains("PlaySound3DAtTransformAndForget Splash", MasterAudio.Asked);
		Assert.Contains(Object.FindObjectsOfType<CFX_AutoDestructShuriken>(), e => e.gameObject.name == "SplashEffect(Clone)" && e.transform.position == player.transform.position);
		Assert.False(player.GetComponent<PlayerControl>().enabled);
		Assert.Equal(1000, PlayerPrefs.GetFloat("EasySurvival_highscore"));
		// The death panel and GameOver come about 2 s after the fall, and 5 s later no Danger or
		// lit fuse is left.
		Engine.Run(1.9);
		Assert.False(game.deathPanel.activeSelf);
		Engine.Run(0.2);
		Assert.True(game.deathPanel.activeSelf);
		Assert.Equal(State.GameOver, game.CurrState);
		Assert.Equal(shows + 1, ads.shows);
		Engine.Run(5);
		Assert.Empty(Object.FindObjectsOfType<Danger>());
		Assert.Empty(Lit());
	}

	[Fact]
	public void BeatenBestIsSaved()
	{
		GameObject player = Spawn(Play(EasySurvival));
		Engine.Run(2);
		Fall(player);
		Assert.InRange(PlayerPrefs.GetFloat("EasySurvival_highscore"), 2, 2.1);
	}
}

public class PauseTests : GameTest
{
	[Fact]
	public void PauseFreezesTheGameAndResumes()
	{
		GameController game = Play(t => t.settingsManager.ModeUp());
		Spawn(game);
		Engine.Run(0.5);
		string score = game.scoreText.text;
		game.TogglePause();
		// Pausing sets the time scale to 0, so 5 s of Engine.Run neither moves the score nor
		// lights a fuse.
		Assert.True(Time.timeScale == 0 && game.CurrState == State.Paused && game.pausedPanel.activeSelf && !game.PauseButton.activeSelf);
		Engine.Run(5);
		Assert.Equal(score, game.scoreText.text);
		Assert.Empty(Lit());
		game.TogglePause();
		Assert.True(Time.timeScale == 1 && game.CurrState == State.Playing && !game.pausedPanel.activeSelf && game.PauseButton.activeSelf);
		// 0.5 s before and 0.6 s after the pause add up to 1.1 s of play, past the first wave of
		// three.
		Engine.Run(0.6);
		Assert.Equal(3, Lit().Length);
	}
}

public class RestartTests : GameTest
{
	[Fact]
	public void RestartPlaysAFreshGameAndReturnToMainOpensTheTitle()
	{
		GameController game = Play();
		Spawn(game);
		Engine.Run(1);
		game.Restart();
		Engine.Frame();
		GameController again = Object.FindObjectOfType<GameController>();
		Assert.NotSame(game, again);
		Spawn(again);
		Engine.Run(1);
		Assert.Equal("1.02 s", again.scoreText.text);

		again.TogglePause();
		again.ReturnToMain();
		// Returning from a paused game leaves time running at 1 on the title, with the banner
		// back.
		Engine.Run(0.06);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
		Assert.True(AndroidAdMobController.instance.banner.IsVisible);
	}
}
