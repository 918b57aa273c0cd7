using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world and empty PlayerPrefs and plays the game as the start does, on
/// the start's scenes.
/// </summary>
public abstract class GameTest
{
	protected static readonly Action<TitleCanvasManager> EasySurvival = t =>
	{
		t.settingsManager.IncreaseDifficulty();
		t.settingsManager.ModeUp();
	};

	protected GameTest()
	{
		Clean();
	}

	protected static void Clean()
	{
		Scenes.Install();
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		MasterAudio.Asked.Clear();
	}

	/// <summary>Loads level 0 and returns the title, on the first-run choices: Hard, Chaos, Accelerometer.</summary>
	protected static TitleCanvasManager Boot()
	{
		Application.LoadLevel(0);
		Engine.Run(0.06);
		return Object.FindObjectOfType<TitleCanvasManager>();
	}

	/// <summary>Boots, taps the choices on the title and Play; returns once the arena is set up.</summary>
	protected static GameController Play(Action<TitleCanvasManager> choose = null, Action<GameController> loaded = null)
	{
		TitleCanvasManager title = Boot();
		choose?.Invoke(title);
		title.Play();
		Engine.Frame();
		GameController game = Object.FindObjectOfType<GameController>();
		loaded?.Invoke(game);
		Engine.Frame();
		return game;
	}

	/// <summary>A game whose arena of ten lacks one cannon: it stays in Setup, with no countdown or waves.</summary>
	protected static GameController QuietGame() => Play(null, g => Object.DestroyImmediate(g.tenGroup.transform.GetChild(g.tenGroup.transform.childCount - 1).gameObject));

	/// <summary>Runs the countdown; returns the player that it spawns.</summary>
	protected static GameObject Spawn(GameController game)
	{
		for (int i = 0; i < 300 && game.CurrState != State.Playing; i++)
			Engine.Frame();
		Engine.Frame();
		return GameObject.FindGameObjectWithTag("Player");
	}

	/// <summary>Steps the player off the arena, into the sea.</summary>
	protected static void Fall(GameObject player)
	{
		player.transform.position = new Vector3(6, 1, 0);
		Engine.Frame();
	}

	/// <summary>The cannons whose fuse was lit in the last second.</summary>
	protected static WallGenerator[] Lit() => Object.FindObjectsOfType<WallGenerator>().Where(w => w.FuseEffect.particleSystem.IsAlive(false)).ToArray();

	protected static void SetAdManager(string field, object value) => typeof(AdManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
}
