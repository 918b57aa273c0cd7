/*
 * Drives the game through GameTest's helpers and checks the arena's build, the countdown, the wave
 * sizes and delays in Survival and Chaos, one cannon pair, and the floor tiles. Time moves only
 * through Engine.Frame and Engine.Run, so every duration here is simulated seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ArenaTests : GameTest
{
	[Fact]
	public void SetupKeepsOneArenaAndPairsEveryCannonWithItsMirror()
	{
		for (int size = 8; size <= 12; size += 2)
		{
			Clean();
			// From the first-run Hard, each IncreaseDifficulty steps on with a wrap to Easy: size
			// 8 gives 1 tap (Easy), 10 gives 2 (Medium), 12 gives 3 (Hard); ModeUp switches Chaos
			// to Survival, where the arena size follows the difficulty.
			int taps = size / 2 - 3;
			GameController game = Play(t =>
			{
				for (int i = 0; i < taps; i++)
					t.settingsManager.IncreaseDifficulty();
				t.settingsManager.ModeUp();
			});
			Assert.Equal(new[] { size == 8, size == 10, size == 12 }, new[] { game.eightGroup, game.tenGroup, game.twelveGroup }.Select(g => g != null));
			WallGenerator[] cannons = Object.FindObjectsOfType<WallGenerator>();
			Assert.Equal(4 * size, cannons.Length);
			foreach (WallGenerator cannon in cannons)
			{
				// Partners share one ball as ActiveDanger, so exactly one other cannon must match,
				// and it must stand at the mirror spot across the x or the z axis.
				Vector3 p = Assert.Single(cannons, c => c != cannon && c.ActiveDanger == cannon.ActiveDanger).transform.position, q = cannon.transform.position;
				Assert.True(p.x == q.x && p.z == -q.z || p.z == q.z && p.x == -q.x);
			}
			Assert.Equal(State.Starting, game.CurrState);
			// The camera rises with the arena: 11, 13 and 15 units up for sizes 8, 10 and 12.
			Assert.Equal(9 + size - 6, Camera.main.transform.position.y);
		}
	}

	[Fact]
	public void CannonWithoutItsMirrorKeepsTheGameInSetup()
	{
		// With one cannon removed its partner has no mirror, and five seconds later there is still
		// no countdown and no player.
		GameController game = QuietGame();
		Engine.Run(5);
		Assert.Equal(State.Setup, game.CurrState);
		Assert.Null(GameObject.FindGameObjectWithTag("Player"));
	}
}

public class CountdownTests : GameTest
{
	[Fact]
	public void CountdownSpawnsThePlayerCalibratesAndStartsTheWaves()
	{
		GameController game = Play(t => t.settingsManager.ModeUp());
		Input.acceleration = new Vector3(0.1f, 0.3f, 0);
		List<string> shown = new List<string>();
		while (game.CurrState != State.Playing && shown.Count < 10)
		{
			Engine.Frame();
			if (shown.LastOrDefault() != game.countdownText.text)
				shown.Add(game.countdownText.text);
		}
		Assert.Equal(new[] { "3", "2", "1", "Begin!!!" }, shown);
		Engine.Frame();
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		Assert.Equal(new Vector3(0, 1, 0), player.transform.position);
		Assert.Equal(new Vector3(0.1f, 0.3f, 0), player.GetComponent<PlayerControl>().CalibratedAccel);
		// The first wave lights three fuses between 0.9 and 1.1 s after the player appears.
		Engine.Run(0.9);
		Assert.Empty(Lit());
		Engine.Run(0.2);
		Assert.Equal(3, Lit().Length);
	}
}

public class WaveTests : GameTest
{
	[Fact]
	public void SurvivalWavesGrowAndQuickenUpToTheirLimits()
	{
		// Hard Survival: 24 pairs, 3 more every 3 waves. With no warning delay every ball is back before the next wave.
		GameController game = Play(t => t.settingsManager.ModeUp(), g => Array.ForEach(Object.FindObjectsOfType<WallGenerator>(), w => w.WarningDelay = 0));
		PlayerPrefs.SetFloat("TimeToFloors", 1000);
		Spawn(game);
		List<int> fired = new List<int>();
		List<float> delays = new List<float>();
		// ready holds the previous frame's Ready, so a wave is recorded on the frame Ready drops
		// from true to false.
		for (bool ready = false; fired.Count < 24; ready = game.Ready)
		{
			Engine.Frame();
			if (ready && !game.Ready)
			{
				fired.Add(Lit().Length);
				delays.Add(game.TimeDelay);
			}
		}
		// Waves 1 to 3 fire 3 pairs, waves 4 to 6 fire 6, and so on up to the cap of 22, where
		// waves 22 to 24 stay.
		Assert.Equal(Enumerable.Range(0, 24).Select(i => Math.Min(3 * (i / 3 + 1), 22)), fired);
		// The delay starts at 3 s and falls 0.25 s every 3 waves from the third (wave 3 gives
		// 2.75), stopping at 2 s.
		Assert.Equal(Enumerable.Range(0, 24).Select(i => Math.Max(3 - 0.25f * ((i + 1) / 3), 2)), delays);

		// With a warning on the north and south cannons only, their balls are still out at the next wave,
		// so those pairs fail to fire while the others reach their cap: each pair is still used once a
		// wave at most.
		Array.ForEach(Object.FindObjectsOfType<WallGenerator>(), w => w.WarningDelay = Math.Abs(w.transform.position.z) == 7 ? 2 : 0);
		// Read by reflection from the private field to check that the pair list still holds all 24
		// pairs after each wave.
		List<DangerPair> pairs = (List<DangerPair>)typeof(GameController).GetField("_pairs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
		for (int wave = 0; wave < 10; wave++)
		{
			Engine.Run(game.TimeDelay);
			Assert.Equal(24, pairs.Count);
		}
	}

	[Fact]
	public void ChaosStartsEveryPairInTurnAndFiresAgainOnceCaught()
	{
		// Hard Chaos: 20 pairs, started 1 to 2 s apart.
		GameController game = Play();
		PlayerPrefs.SetFloat("TimeToFloors", 1000);
		List<double> starts = new List<double>();
		Dictionary<GameObject, int> shots = new Dictionary<GameObject, int>();
		HashSet<WallGenerator> lit = new HashSet<WallGenerator>();
		// frame * 0.02 turns the frame count into seconds, so the run covers 60 s.
		for (int frame = 1; frame < 3000; frame++)
		{
			Engine.Frame();
			foreach (WallGenerator w in Object.FindObjectsOfType<WallGenerator>())
			{
				// lit.Add succeeds only on the first frame a fuse is seen alive, so each lighting
				// counts once, and only lightings while Playing are counted.
				if (!w.FuseEffect.particleSystem.IsAlive(false))
					lit.Remove(w);
				else if (lit.Add(w) && game.CurrState == State.Playing)
				{
					if (!shots.ContainsKey(w.ActiveDanger))
						starts.Add(frame * 0.02);
					shots[w.ActiveDanger] = shots.GetValueOrDefault(w.ActiveDanger) + 1;
				}
			}
		}
		Assert.Equal(20, starts.Count);
		Assert.All(starts.Zip(starts.Skip(1), (a, b) => b - a), gap => Assert.InRange(gap, 0.99, 2.01));
		Assert.All(shots.Values, n => Assert.True(n > 1));
	}
}

public class CannonTests : GameTest
{
	[Fact]
	public void PairFiresAcrossThePartnerCatchesAndThePlayerStopsABall()
	{
		GameController game = QuietGame();
		WallGenerator[] cannons = Object.FindObjectsOfType<WallGenerator>();
		WallGenerator north = cannons.First(w => w.transform.position == new Vector3(0.5f, 0, 6));
		WallGenerator south = cannons.First(w => w.transform.position == new Vector3(0.5f, 0, -6));
		DangerPair pair = new DangerPair(north, south);
		GameObject ball = north.ActiveDanger;
		Assert.Same(ball, south.ActiveDanger);

		Assert.True(pair.Pulse());
		WallGenerator from = Assert.Single(Lit()), to = from == north ? south : north;
		Assert.False(from.Fire(Vector3.zero));
		Assert.False(pair.Pulse());
		Assert.False(ball.activeSelf);
		Assert.Equal(from.CannonMuzzle.transform.position, ball.transform.position);
		// The ball waits hidden at the muzzle for the warning delay, then flies towards the
		// partner.
		Engine.Run(from.WarningDelay);
		Assert.True(ball.activeSelf);
		Assert.Equal((to.transform.position - from.transform.position).normalized, ball.rigidbody.velocity.normalized);

		Engine.Run(2);
		Assert.False(ball.activeSelf);
		Assert.True(pair.Pulse());
		Assert.Same(to, Assert.Single(Lit()));

		// A player placed on the line between the two cannons stops the next ball, and the pair
		// then refuses to pulse.
		Object.Instantiate(game.maleCharacter, new Vector3(0.5f, 1, 0), Quaternion.identity);
		Engine.Run(to.WarningDelay + 1);
		Assert.False(ball.activeSelf);
		Assert.False(pair.Pulse());
	}
}

public class FloorTests : GameTest
{
	/// <summary>
	/// The index of the first active plank is the tile's stage; -1 means no plank is left.
	/// </summary>
	static int Plank(FloorTile tile) => Array.FindIndex(tile.planks, p => p.activeSelf);

	[Fact]
	public void TilesStartBreakingOneASecondAfterTimeToFloors()
	{
		Spawn(Play(t => t.settingsManager.ModeUp()));
		Func<int> breaking = () => Object.FindObjectsOfType<FloorTile>().Count(f => f.Breaking);
		// Hard's TimeToFloors is 10 s: none breaking at 9.9 s, one at 10.1 s, then one more each
		// second.
		Engine.Run(9.9);
		Assert.Equal(0, breaking());
		Engine.Run(0.2);
		Assert.Equal(1, breaking());
		Engine.Run(1);
		Assert.Equal(2, breaking());
	}

	[Fact]
	public void TileUnderThePlayerBreaksInStagesAndMends()
	{
		GameController game = QuietGame();
		Collider player = game.maleCharacter.GetComponent<Collider>();
		FloorTile[] tiles = Object.FindObjectsOfType<FloorTile>();
		Array.ForEach(tiles, t => t.Breaking = true);

		tiles[0].gameObject.SendMessage("OnTriggerEnter", player);
		List<int> stages = new List<int>();
		for (int i = 0; i < 5; i++)
		{
			Engine.Run(0.7);
			stages.Add(Plank(tiles[0]));
		}
		// Each 0.7 s moves one plank on; after four stages no plank is left and the collider is
		// off, and 3 s later the tile is whole at stage 1.
		Assert.Equal(new[] { 1, 2, 3, 4, -1 }, stages);
		Assert.False(tiles[0].GetComponent<MeshCollider>().enabled);
		Engine.Run(3);
		Assert.True(tiles[0].GetComponent<MeshCollider>().enabled);
		Assert.Equal(1, Plank(tiles[0]));

		// Stepping off above a quarter of the time mends the tile; at or below a quarter breaks it.
		tiles[1].gameObject.SendMessage("OnTriggerEnter", player);
		tiles[2].gameObject.SendMessage("OnTriggerEnter", player);
		Engine.Run(1);
		// Tile 1 is left after 1 s and mends back to stage 1; tile 2 is left after 2.3 s and
		// breaks through.
		tiles[1].gameObject.SendMessage("OnTriggerExit", player);
		Engine.Run(1.3);
		tiles[2].gameObject.SendMessage("OnTriggerExit", player);
		Assert.Equal(1, Plank(tiles[1]));
		Assert.Equal(-1, Plank(tiles[2]));
		Assert.False(tiles[2].GetComponent<MeshCollider>().enabled);
	}
}
