// Unity's part for the start and the tests: the game's three scenes, built in code as Unity would load
// them (models are empty GameObjects), and the contacts that Unity's physics would report.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// The tile the player was over at the last physics step, kept so that OnTriggerExit and
	/// OnTriggerEnter are sent only when it changes.
	/// </summary>
	static FloorTile under;
	/// <summary>
	/// Set once the player has dropped into the sea; from then on Contacts stops checking tiles for
	/// the rest of this game scene.
	/// </summary>
	static bool fallen;

	/// <summary>
	/// Must run before the first level is loaded, since loading calls SceneBuilder and the physics
	/// step calls Contacts.
	/// </summary>
	public static void Install()
	{
		Engine.SceneBuilder = Build;
		Engine.Contacts = Contacts;
	}

	/// <summary>
	/// Level 0 holds the startup objects, level 1 the title screen, and any other number the game.
	/// </summary>
	static void Build(int level)
	{
		if (level == 0)
		{
			Add<Bootstrapping>("Bootstrapping");
			Add<AdManager>("AdManager");
			Add<PA_SocialController>("SocialController");
		}
		else if (level == 1)
			Title();
		else
			Game();
	}

	static T Add<T>(string name, GameObject parent = null) where T : Component, new()
	{
		return Make(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// With no parent the object is top-level; the position defaults to the origin.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, Vector3 position = default(Vector3))
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent == null ? null : parent.transform;
		go.transform.position = position;
		return go;
	}

	/// <summary>
	/// Every field is filled here before any script wakes, since the engine holds back Awake and
	/// OnEnable until the builder returns.
	/// </summary>
	static void Title()
	{
		SettingsManager settings = Add<SettingsManager>("SettingsManager");
		settings.diffText = Add<Text>("DifficultyText");
		settings.modeText = Add<Text>("ModeText");
		settings.controlText = Add<Text>("ControlsText");
		settings.soundOn = Make("SoundOn");
		settings.soundOff = Make("SoundOff");

		TitleCanvasManager title = Add<TitleCanvasManager>("TitleCanvas");
		title.main = Make("MainPanel");
		title.settings = Make("SettingsPanel");
		title.about = Make("AboutPanel");
		title.settingsManager = settings;
		title.malePlayer = Make("MalePlayer");
		title.femalePlayer = Make("FemalePlayer");
		title.maleButton = Make("MaleButton");
		title.femaleButton = Make("FemaleButton");
	}

	static void Game()
	{
		// A restart builds the game scene again, so the tile and fall state of the last game are
		// cleared here.
		under = null;
		fallen = false;
		Camera camera = Add<Camera>("Main Camera");
		camera.gameObject.tag = "MainCamera";
		// Turned 90 degrees about x, the camera looks straight down on the ground plane.
		camera.transform.rotation = Quaternion.Euler(90, 0, 0);

		GameController game = Add<GameController>("GameController");
		game.jsBase = Add<Image>("JoystickBase");
		game.jsStick = Add<Image>("JoystickStick");
		game.touch1 = Add<Text>("Touch1");
		game.touch2 = Add<Text>("Touch2");
		game.countdownText = Add<Text>("CountdownText");
		game.scoreText = Add<Text>("ScoreText");
		game.highScoreText = Add<Text>("HighScoreText");
		game.deathPanel = Make("DeathPanel");
		game.deathPanel.tag = "DeathPanel";
		game.countdownPanel = Make("CountdownPanel");
		game.pausedPanel = Make("PausedPanel");
		game.PauseButton = Make("PauseButton");
		// Both characters are prefabs, so neither is in the scene, or found by its tag, until it
		// is instantiated.
		game.maleCharacter = Character("Male");
		game.femaleCharacter = Character("Female");
		// All three arenas are built, 8, 10 and 12 tiles a side.
		game.eightGroup = Arena(8);
		game.tenGroup = Arena(10);
		game.twelveGroup = Arena(12);

		OceanFloor ocean = Add<OceanFloor>("OceanFloor");
		// The sea lies two units below the tiles, which sit at y 0; a fallen player is moved to
		// this height.
		ocean.transform.position = new Vector3(0, -2, 0);
		ocean.SplashEffect = Effect("SplashEffect");
	}

	static GameObject Character(string name)
	{
		// The tag is set on the prefab, so every copy of it is found as the Player.
		GameObject player = Engine.Prefab(Make(name));
		player.tag = "Player";
		player.AddComponent<Rigidbody>();
		player.AddComponent<Collider>();
		player.AddComponent<Animator>();
		player.AddComponent<PlayerControl>();
		player.AddComponent<PlayerManager>();
		player.AddComponent<AnimTriggers>();
		return player;
	}

	static GameObject Effect(string name)
	{
		GameObject effect = Engine.Prefab(Make(name));
		effect.AddComponent<ParticleSystem>();
		effect.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
		return effect;
	}

	/// <summary>
	/// N x N tiles one unit apart around the origin, and N cannons on each wall, each facing the one
	/// exactly across from it.
	/// </summary>
	static GameObject Arena(int size)
	{
		GameObject group = Make(size + "Group");
		// One fire effect and one cannonball prefab are shared by all the cannons of this arena.
		GameObject fire = Effect("CannonFireEffect");
		GameObject ball = Engine.Prefab(Make("Cannonball"));
		ball.tag = "Danger";
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<Danger>();
		// size / 2 is integer division before it becomes a float: for size 8, h is 5 and the
		// outermost tiles are at 3.5, so the cannons stand 1.5 beyond them.
		float h = size / 2 + 1;
		for (int i = 0; i < size; i++)
		{
			// Centres the row on the origin: for size 8, c runs from -3.5 to 3.5 in steps of one.
			float c = i - (size - 1) / 2f;
			for (int j = 0; j < size; j++)
				Tile(group, new Vector3(c, 0, j - (size - 1) / 2f));
			// Each index i places four cannons, one on each wall at the same offset c, so an arena
			// has 4 × size cannons; inward points across the arena toward the opposite wall.
			Cannon(group, fire, ball, new Vector3(c, 0, h), 90, new Vector3(0, 0, -1));
			Cannon(group, fire, ball, new Vector3(c, 0, -h), 270, new Vector3(0, 0, 1));
			Cannon(group, fire, ball, new Vector3(h, 0, c), 180, new Vector3(-1, 0, 0));
			Cannon(group, fire, ball, new Vector3(-h, 0, c), 0, new Vector3(1, 0, 0));
		}
		return group;
	}

	static void Tile(GameObject group, Vector3 position)
	{
		GameObject tile = Make("FloorTile", group, position);
		tile.AddComponent<MeshCollider>();
		FloorTile floor = tile.AddComponent<FloorTile>();
		// The plank count comes from FloorTile; only the first plank starts active, and all sit at
		// the tile's position as its children.
		for (int k = 0; k < floor.planks.Length; k++)
		{
			floor.planks[k] = Make("Plank" + k, tile, position);
			floor.planks[k].SetActive(k == 0);
		}
	}

	static void Cannon(GameObject group, GameObject fire, GameObject ball, Vector3 position, float angle, Vector3 inward)
	{
		WallGenerator cannon = Add<WallGenerator>("WallGenerator", group);
		cannon.transform.position = position;
		cannon.transform.rotation = Quaternion.Euler(0, angle, 0);
		cannon.FuseEffect = Make("FuseEffect", cannon.gameObject, position);
		cannon.FuseEffect.AddComponent<ParticleSystem>();
		// The muzzle sits one unit inside the cannon, toward the far wall, and shares its heading.
		cannon.CannonMuzzle = Make("CannonMuzzle", cannon.gameObject, position + inward);
		cannon.CannonMuzzle.transform.rotation = cannon.transform.rotation;
		cannon.CannonFireEffect = fire;
		cannon.threats = new[] { ball };
	}

	/// <summary>
	/// Distance in the ground plane only, with height ignored: true when the centres are under 0.5
	/// apart, since 0.5 squared is 0.25.
	/// </summary>
	static bool Near(Transform a, Transform b)
	{
		Vector3 d = a.position - b.position;
		return d.x * d.x + d.z * d.z < 0.25f;
	}

	/// <summary>
	/// The contacts of one physics step, on the ground plane: balls reaching a cannon or the player,
	/// the player stepping between tiles, and the player falling where no whole tile is left.
	/// </summary>
	static void Contacts()
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		WallGenerator[] cannons = Object.FindObjectsOfType<WallGenerator>();
		foreach (Danger ball in Object.FindObjectsOfType<Danger>())
		{
			// A ball near a cannon is reported to the cannon; activeSelf is checked again at each
			// send, because a message sent earlier in the same step may already have switched the
			// ball off.
			foreach (WallGenerator cannon in cannons)
				if (ball.gameObject.activeSelf && Near(ball.transform, cannon.transform))
					cannon.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = ball.gameObject });
			// A ball near the player is reported to the ball, with the player as the thing it hit.
			if (player != null && ball.gameObject.activeSelf && Near(ball.transform, player.transform))
				ball.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = player });
		}
		if (player == null || fallen)
			return;

		// A tile holds the player when both offsets are at most 0.5; on a shared edge two tiles
		// qualify, and the last one found wins.
		FloorTile tile = null;
		foreach (FloorTile f in Object.FindObjectsOfType<FloorTile>())
		{
			Vector3 d = f.transform.position - player.transform.position;
			if (d.x * d.x <= 0.25f && d.z * d.z <= 0.25f)
				tile = f;
		}
		Collider body = player.GetComponent<Collider>();
		// The exit from the old tile is sent before the entry to the new one.
		if (tile != under)
		{
			if (under != null)
				under.gameObject.SendMessage("OnTriggerExit", body);
			if (tile != null)
				tile.gameObject.SendMessage("OnTriggerEnter", body);
			under = tile;
		}
		// The player falls where no tile is under them or the tile's MeshCollider is switched off;
		// their height becomes the sea's, -2 in the game scene, and fallen makes this happen only
		// once.
		if (tile == null || !tile.GetComponent<MeshCollider>().enabled)
		{
			fallen = true;
			OceanFloor ocean = Object.FindObjectOfType<OceanFloor>();
			player.transform.position = new Vector3(player.transform.position.x, ocean.transform.position.y, player.transform.position.z);
			ocean.gameObject.SendMessage("OnTriggerEnter", body);
		}
	}
}
