/*
 * Covers the first boot, the title panels and the settings choices, reading results through
 * PlayerPrefs, the UI labels and MasterAudio's volume.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BootTests : GameTest
{
	[Fact]
	public void FirstBootWritesTheDefaultsAndOpensTheTitle()
	{
		Assert.NotNull(Boot());
		// Level 0 has moved on to the title, level 1, within 0.06 s.
		Assert.Equal(1, Application.loadedLevel);
		// The first-run values stand for Chaos, Hard and Accelerometer, the labels SettingsTests
		// sees on a first boot.
		Assert.Equal(new[] { 1, 2, 2, 1 }, new[] { "GameMode", "GameDiff", "Controls", "FirstRun" }.Select(PlayerPrefs.GetInt));
	}

	[Fact]
	public void LaterBootKeepsTheSavedChoices()
	{
		// With FirstRun set no defaults are written; the unset keys read as 0, which show as Easy
		// and Survival, and Controls 1 shows as Touch.
		PlayerPrefs.SetInt("FirstRun", 1);
		PlayerPrefs.SetInt("Controls", 1);
		SettingsManager settings = Boot().settingsManager;
		Assert.Equal(new[] { "Easy", "Survival", "Touch" }, new[] { settings.diffText.text, settings.modeText.text, settings.controlText.text });
	}
}

public class TitleTests : GameTest
{
	/// <summary>
	/// Joins the names of the visible panels, so a single name means exactly one panel is shown.
	/// </summary>
	static string Shown(TitleCanvasManager title) => string.Join(",", new[] { title.main, title.settings, title.about }.Where(p => p.activeSelf).Select(p => p.name));

	[Fact]
	public void MenuShowsExactlyOnePanelAndTheBanner()
	{
		TitleCanvasManager title = Boot();
		Assert.Equal("MainPanel", Shown(title));
		Assert.True(AndroidAdMobController.instance.banner.IsVisible);
		title.ShowSettings();
		Assert.Equal("SettingsPanel", Shown(title));
		title.ShowAbout();
		Assert.Equal("AboutPanel", Shown(title));
		title.ShowMain();
		Assert.Equal("MainPanel", Shown(title));
	}

	[Fact]
	public void TogglePlayerPlaysTheOtherCharacter()
	{
		GameController game = Play(title =>
		{
			Assert.True(title.malePlayer.activeSelf && title.maleButton.activeSelf && !title.femalePlayer.activeSelf && !title.femaleButton.activeSelf);
			title.TogglePlayer();
			Assert.True(!title.malePlayer.activeSelf && !title.maleButton.activeSelf && title.femalePlayer.activeSelf && title.femaleButton.activeSelf);
			// Toggling stores the choice as player_sex 1, and the spawned clone and its countdown
			// sound follow it.
			Assert.Equal(1, PlayerPrefs.GetInt("player_sex"));
		});
		Assert.Equal("Female(Clone)", Spawn(game).name);
		Assert.Contains("PlaySound3DAndForget Count Down_Female", MasterAudio.Asked);
	}

	[Fact]
	public void PlaySavesTheSettingsHidesTheBannerAndLoadsTheGame()
	{
		Boot().Play();
		// In Chaos the arena is ten, as the last loop of SettingsTests also shows; the game level
		// loads a frame later.
		Assert.Equal(10, PlayerPrefs.GetInt("ArenaSize"));
		Assert.False(AndroidAdMobController.instance.banner.IsVisible);
		Engine.Frame();
		Assert.Equal(2, Application.loadedLevel);
		Assert.NotNull(Object.FindObjectOfType<GameController>());
	}
}

public class SettingsTests : GameTest
{
	static string Labels(SettingsManager s) => s.diffText.text + " " + s.modeText.text + " " + s.controlText.text;

	[Fact]
	public void ChoicesStepUpAndDownWithWrapAround()
	{
		SettingsManager s = Boot().settingsManager;
		Assert.Equal("Hard Chaos Accelerometer", Labels(s));
		// Increasing from Hard, ModeUp from Chaos and ControlsUp from Accelerometer give Easy,
		// Survival and Joystick; the Down calls undo them, and a second Down goes on to Medium and
		// Touch.
		s.IncreaseDifficulty();
		s.ModeUp();
		s.ControlsUp();
		Assert.Equal("Easy Survival Joystick", Labels(s));
		s.DecreaseDifficulty();
		s.ModeDown();
		s.ControlsDown();
		Assert.Equal("Hard Chaos Accelerometer", Labels(s));
		s.DecreaseDifficulty();
		s.ControlsDown();
		Assert.Equal("Medium Chaos Touch", Labels(s));
	}

	[Fact]
	public void ToggleSoundMutesAndRestores()
	{
		SettingsManager s = Boot().settingsManager;
		s.ToggleSound();
		Assert.Equal(0, MasterAudio.MasterVolumeLevel);
		Assert.True(!s.soundOn.activeSelf && s.soundOff.activeSelf);
		s.ToggleSound();
		Assert.Equal(0.5f, MasterAudio.MasterVolumeLevel);
		Assert.True(s.soundOn.activeSelf && !s.soundOff.activeSelf);
	}

	[Fact]
	public void SaveSettingsWritesEachDifficultysTuning()
	{
		string[] keys = { "DangerIncr", "DangerIncrFreq", "MinDelay", "FloorMax", "FloorRepairRate", "TimeToFloors", "ActiveMin", "ActiveMax", "FireMin", "FireMax" };
		float[][] tunings =
		{
			new[] { 1, 5, 3, 3, 0.5f, 30, 2, 4, 2, 4 },
			new[] { 2, 4, 2.5f, 3, 0.5f, 20, 1.5f, 3, 1.5f, 3 },
			new[] { 3, 3, 2, 3, 0.5f, 10, 1, 2, 1, 2 },
		};
		SettingsManager s = Boot().settingsManager;
		s.ModeUp();
		// Each pass raises the difficulty from the one before, starting with the wrap from Hard to
		// Easy, so diff is 0, 1, 2 in turn; the Danger keys are whole numbers and read with
		// GetInt.
		for (int diff = 0; diff < 3; diff++)
		{
			s.IncreaseDifficulty();
			s.SaveSettings();
			Assert.Equal(diff, PlayerPrefs.GetInt("GameDiff"));
			Assert.Equal(8 + 2 * diff, PlayerPrefs.GetInt("ArenaSize"));
			Assert.Equal(tunings[diff], keys.Select(k => k.StartsWith("Danger") ? PlayerPrefs.GetInt(k) : PlayerPrefs.GetFloat(k)));
		}
		// Back in Chaos the arena stays ten whatever the difficulty.
		s.ModeUp();
		for (int diff = 0; diff < 3; diff++)
		{
			s.IncreaseDifficulty();
			s.SaveSettings();
			Assert.Equal(10, PlayerPrefs.GetInt("ArenaSize"));
		}
	}
}
