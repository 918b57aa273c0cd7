// The start: plays Unity's part for one session of the game through its real scripts, as a player would
// tap and touch, and prints what the screen shows.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

static class Program
{
	static void Main()
	{
		// Scenes.Install has to come before the first LoadLevel, because loading a level calls the
		// scene builder that it installs.
		Scenes.Install();
		Console.WriteLine(PlayerPrefs.GetInt("FirstRun") == 0 ? "== First run" : "== Saved settings found");
		// LoadLevel only records the level; the scene is built at the end of a frame, so nothing
		// from it exists until the frames below have run.
		Application.LoadLevel(0);
		// 0.06 seconds at 0.02 seconds a frame is three frames; Show then reports the title screen
		// only if level 1 is loaded by then, and the game screen otherwise.
		Engine.Run(0.06);
		Show("Title");

		TitleCanvasManager title = Object.FindObjectOfType<TitleCanvasManager>();
		SettingsManager settings = title.settingsManager;
		Tap("ShowSettings", title.ShowSettings);
		Tap("IncreaseDifficulty", settings.IncreaseDifficulty);
		Tap("ModeUp", settings.ModeUp);
		Tap("ControlsDown", settings.ControlsDown);
		Tap("ToggleSound", settings.ToggleSound);
		Tap("ToggleSound", settings.ToggleSound);
		Tap("ShowMain", title.ShowMain);
		Tap("TogglePlayer", title.TogglePlayer);
		Tap("Play", title.Play);

		GameController game = Object.FindObjectOfType<GameController>();
		string count = null;
		// Frames run one at a time so that each countdown text is caught; count holds the last
		// text printed, so a text is printed once however many frames it stays up.
		while (game.CurrState != State.Playing)
		{
			Engine.Frame();
			if (game.countdownPanel.activeSelf && count != game.countdownText.text)
				Console.WriteLine("Countdown: " + (count = game.countdownText.text));
		}
		Engine.Frame();
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		Console.WriteLine(player.name + " spawns at " + player.transform.position + ", best so far " + game.highScoreText.text);

		// A finger dragged right of the centre, or the device tilted right, for a second.
		Input.touches = new[] { new Touch { position = new Vector2(400, 240), phase = TouchPhase.Began } };
		// The finger begins at x 400 and in the next frame moves to 560, right of where it began,
		// while the tilt holds for the whole second of 50 frames.
		Input.acceleration = new Vector3(0.5f, 0, 0);
		Engine.Frame();
		Input.touches[0] = new Touch { position = new Vector2(560, 240), phase = TouchPhase.Moved };
		Engine.Run(1);
		// With the finger lifted and the device level, one more second shows where the player
		// comes to rest.
		Input.touches = new Touch[0];
		Input.acceleration = Vector3.zero;
		Engine.Run(1);
		Console.WriteLine("The player walked to " + player.transform.position);

		bool fell = false;
		// Each pass is one simulated second of 50 frames; the loop ends when the death panel
		// shows, or after 300 seconds at most.
		for (int second = 0; !game.deathPanel.activeSelf && second < 300; second++)
		{
			Engine.Run(1);
			// fell latches after the first drop below y 0, so the message prints once; the
			// assignment sits inside the condition and runs only while fell is still false.
			if (!fell && (fell = player.transform.position.y < 0))
				Console.WriteLine("The tile under the player broke: the player fell into the sea");
			// A status line every ten seconds: at seconds 0, 10, 20 and so on.
			if (second % 10 == 0)
				Console.WriteLine("Score " + game.scoreText.text + ", best " + game.highScoreText.text + ", balls flying: " + Object.FindObjectsOfType<Danger>().Length + ", tiles breaking: " + Array.FindAll(Object.FindObjectsOfType<FloorTile>(), f => f.Breaking).Length);
		}
		Show("Game over");

		Tap("ShareTwitter", Object.FindObjectOfType<PA_SocialController>().ShareTwitter);
		Tap("Restart", game.Restart);
		Engine.Run(5);
		// The GameController is looked up again after Restart, so that the pause and return taps
		// reach the one now in the scene.
		game = Object.FindObjectOfType<GameController>();
		Show("New game");
		Tap("TogglePause", game.TogglePause);
		Engine.Run(1);
		Show("Still paused a second later");
		Tap("TogglePause", game.TogglePause);
		Tap("ReturnToMain", game.ReturnToMain);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Runs three frames after the press, so that scripts answer it and any level it asks for is
	/// loaded before the screen is printed.
	/// </summary>
	static void Tap(string button, Action press)
	{
		Console.WriteLine("> " + button);
		press();
		Engine.Run(0.06);
		Show(null);
	}

	static void Show(string title)
	{
		if (title != null)
			Console.WriteLine("== " + title);
		// Level 1 is read as the title screen; every other level is read as the game screen.
		if (Application.loadedLevel == 1)
		{
			TitleCanvasManager t = Object.FindObjectOfType<TitleCanvasManager>();
			SettingsManager s = t.settingsManager;
			// The panel named is main if that is active, else settings, else about.
			Console.WriteLine("[title] " + (t.main.activeSelf ? "main" : t.settings.activeSelf ? "settings" : "about") + " panel, "
				+ s.diffText.text + " " + s.modeText.text + " " + s.controlText.text + ", sound " + (s.soundOn.activeSelf ? "on" : "off")
				+ ", " + (t.malePlayer.activeSelf ? "male" : "female") + " player, banner " + (AndroidAdMobController.instance.banner.IsVisible ? "shown" : "hidden"));
		}
		else
		{
			GameController g = Object.FindObjectOfType<GameController>();
			Console.WriteLine("[game] " + g.CurrState + ", score " + g.scoreText.text + ", best " + g.highScoreText.text
				+ (g.deathPanel.activeSelf ? ", game over panel" : "") + (g.pausedPanel.activeSelf ? ", paused panel" : "") + ", time scale " + Time.timeScale);
		}
	}
}
