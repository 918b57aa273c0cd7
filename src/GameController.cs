/*
 * Runs one round from PlayerPrefs settings: Start places the camera and calls SetupArena, which
 * keeps the wall group for the chosen size and pairs mirrored cannons, and Update then advances
 * State from Setup through Starting to Playing. CountDown spawns the character, ends accelerometer
 * calibration and starts floor collapse. In SimpleSurvival the Ready flag, cleared after each wave
 * and reset by a delayed Invoke, paces Walls while wave size grows and the delay shrinks;
 * ChaoticSurvival gives each pair its own firing timer instead. Death stops spawning, this
 * controller's coroutines and every cannon, then shows the death panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Read from player_sex: 0 selects the male character and voices, any other value the female ones.
/// </summary>
public enum Gender { male, female }

public class GameController : MonoBehaviour 
{
	public Image jsBase;
	public Image jsStick;
	public Text touch1;
	public Text touch2;

	public GameObject deathPanel;
	public GameObject countdownPanel;
	public GameObject pausedPanel;
	public Text countdownText;

	public Text scoreText;
	public Text highScoreText;

	private State _state;
	private GameMode _mode;

	public GameObject maleCharacter;
	public GameObject femaleCharacter;
	private GameObject player;
	private bool _setupComplete;

	private float _minDelay = 3f; // Gets manipulated by game difficulty
	private float _timeDelay = 3f;
	public float DelayIncr = 0.25f;
	public float DeathDelay = 2.0f;

	private GameObject[,] arena;
	private List<DangerPair> _pairs;
	private List<DangerPair> _verticalPairs;
	private List<DangerPair> _horizontalPairs;
	private List<DangerPair> _usedWall;

	/// <summary>
	/// Pairs tried per wave at most; starts at _dangerIncr and grows by it every _dangerIncrFreq
	/// waves.
	/// </summary>
	private int _dangerNum;    // Amount incremented
	private int _dangerIncr;    // Gets manipulated by game difficulty
	private int _dangerIncrFreq;// Gets manipulated by game difficulty
	private int _dangerIters;

	private bool _readyToSpawn;

	private int _arenaSize;
	public GameObject eightGroup;
	public GameObject tenGroup;
	public GameObject twelveGroup;

	/// <summary>
	/// Set as CountDown starts, so Update, which runs every frame in Starting, launches only one
	/// countdown.
	/// </summary>
	private bool _countingDown;

	private bool _calibrating;

	private bool _paused;
	public GameObject PauseButton;

	private float _activeMin;
	private float _activeMax = 1f;
	private float _fireMin;
	private float _fireMax = 1f;

	public State CurrState 
	{
		get { return _state; }
		set { _state = value; }
	}

	public float TimeDelay
	{
		get { return _timeDelay; }
		set 
		{ 
			// Clamped from below only: with _minDelay 1.5, assigning 1.25 stores 1.5.
			_timeDelay = value;
			if( _timeDelay < _minDelay )
			{
				_timeDelay = _minDelay;
			}
		}
	}

	public bool Ready
	{
		get 
		{ 
			return _readyToSpawn; 
		}
		set
		{
			_readyToSpawn = value;
		}
	}

	protected void Awake()
	{
		// TogglePause can leave the time scale at 0, and a reloaded scene must not start frozen.
		Time.timeScale = 1.0f;

		_pairs = new List<DangerPair>();
		_verticalPairs = new List<DangerPair>();
		_horizontalPairs = new List<DangerPair>();
		_usedWall = new List<DangerPair>();
		
		_dangerIncr = PlayerPrefs.GetInt("DangerIncr");
		_dangerIncrFreq = PlayerPrefs.GetInt("DangerIncrFreq");

		_activeMin = PlayerPrefs.GetFloat("ActiveMin");
		_activeMax = PlayerPrefs.GetFloat("ActiveMax");
		_fireMin = PlayerPrefs.GetFloat("FireMin");
		_fireMax = PlayerPrefs.GetFloat("FireMax");

		_mode = (GameMode)PlayerPrefs.GetInt("GameMode");

		player = PlayerPrefs.GetInt("player_sex") == (int)Gender.male 
			? maleCharacter 
			: femaleCharacter;

		// Must follow the DangerIncr read, since InitValues seeds _dangerNum from _dangerIncr.
		InitValues();

		_arenaSize = PlayerPrefs.GetInt("ArenaSize");
		PauseButton.SetActive(false);

		_setupComplete = false;
		_state = State.Setup;
	}

	// Use this for initialization
	protected void Start () 
	{
		Camera.main.transform.position = new Vector3(0.0f, 9 + (_arenaSize - 6), 0.0f);
		AdManager.HideTitleBanner();
		StartCoroutine(SetupArena());
	}
	
	// Update is called once per frame
	protected void Update () 
	{
		if( ! _setupComplete )
		{
			return;
		}

		switch( _state )
		{
		case State.Setup:
			break;
		case State.Starting:
			if(! _countingDown )
			{
				StartCoroutine(CountDown());
			}
			break;
		case State.Playing:
			UpdateGame();
			break;
		case State.Paused:
			break;
		case State.GameOver:
			break;
		}
	}

	private IEnumerator SetupArena()
	{
		GameObject miniArena = null;
		switch( _arenaSize )
		{
		case 8:
			MonoBehaviour.DestroyImmediate(tenGroup);
			MonoBehaviour.DestroyImmediate(twelveGroup);
			miniArena = eightGroup;
			break;
		case 10:
			MonoBehaviour.DestroyImmediate(eightGroup);
			MonoBehaviour.DestroyImmediate(twelveGroup);
			miniArena = tenGroup;
			break;
		case 12:
			MonoBehaviour.DestroyImmediate(tenGroup);
			MonoBehaviour.DestroyImmediate(eightGroup);
			miniArena = twelveGroup;
			break;
		}

		List<WallGenerator> verts = new List<WallGenerator>();
		List<WallGenerator> horis = new List<WallGenerator>();

		for( int i = 0; i < miniArena.transform.childCount; i++ )
		{
			WallGenerator wg = miniArena.transform.GetChild(i).GetComponent<WallGenerator>();
			if( wg == null )
			{
				continue;
			}

			// Yaw is rounded to whole degrees, so 89.99 counts as 90; cannons at other angles join
			// neither list.
			int rot = Mathf.RoundToInt(wg.transform.eulerAngles.y);
			if( rot == 90 || rot == 270 )
			{
				verts.Add(wg);
			}
			if( rot == 0 || rot == 180 )
			{
				horis.Add(wg);
			}
		}

		while( verts.Count > 0 )
		{
			WallGenerator curr = verts[0];
			Vector3 currPos = curr.transform.position;
			bool success = false;

			for( int i = 1; i < verts.Count && ! success; i++ )
			{
				Vector3 pos = verts[i].transform.position;
				// A vertical cannon's partner has the same x and negated z, e.g. (3,0,5) with
				// (3,0,-5); horizontal ones below negate x instead.
				if( pos.x == currPos.x && pos.z == currPos.z * -1.0f )
				{
					DangerPair d = new DangerPair(curr, verts[i]);
					_pairs.Add(d);
					_verticalPairs.Add(d);
					success = true;
				}

				if( success )
				{
					// Removing both keeps verts[0] the next unpaired cannon; success also ends the
					// inner loop.
					verts.Remove(verts[i]);
					verts.Remove(curr);
				}
			}

			// An unpaired cannon ends setup here, leaving _setupComplete false so Update never
			// leaves Setup.
			if( ! success )
			{
				Debug.Log("Something failed!!");
				yield break;
			}
		}

		while( horis.Count > 0 )
		{
			WallGenerator curr = horis[0];
			Vector3 currPos = curr.transform.position;
			bool success = false;

			for( int i = 1; i < horis.Count && ! success; i++ )
			{
				Vector3 pos = horis[i].transform.position;

				if( pos.x == currPos.x * -1.0f && pos.z == currPos.z )
				{
					DangerPair d = new DangerPair(curr, horis[i]);
					_pairs.Add(d);
					_horizontalPairs.Add(d);
					success = true;
				}

				if( success )
				{
					horis.Remove(horis[i]);
					horis.Remove(curr);
				}
			}

			if( ! success )
			{
				Debug.Log("Something failed!!");
				yield break;
			}
		}

		_setupComplete = true;
		_state = State.Starting;
	}

	private void UpdateGame()
	{
		// Ready gates waves: cleared after each one and reset by EnableSpawning after _timeDelay
		// seconds. In ChaoticSurvival it still cycles and ramps difficulty but spawns nothing
		// here.
		if( Ready )
		{
			switch( _mode )
			{
			case GameMode.ChaoticSurvival:
				break;
			case GameMode.SimpleSurvival:
				Walls();
				break;
			default:
				break;
			}

			// Increments danger each set number of iterations
			// and reduces time delay
			if( ++_dangerIters >= _dangerIncrFreq )
			{
				// With _dangerIncrFreq 3, _dangerIncr 1 and DelayIncr 0.25, every third wave adds
				// one pair and cuts the delay by 0.25, e.g. 3 to 2.75, down to _minDelay.
				_dangerIters = 0;
				_dangerNum += _dangerIncr;
				TimeDelay -= DelayIncr;
			}

			_readyToSpawn = false;
			Invoke("EnableSpawning", _timeDelay);
		}
	}

	private void EnableSpawning()
	{
		_readyToSpawn = true;
	}

	private void Walls()
	{
		List<DangerPair> horisWall = new List<DangerPair>();
		List<DangerPair> vertWall = new List<DangerPair>();
		// A wave tries min(maxUses, _dangerNum) distinct pairs: with 20 pairs and _dangerNum 5 it
		// tries 5, with _dangerNum 30 it tries 18.
		int maxUses = _pairs.Count - 2;

		// Caps fired pairs per direction: once vertical ones reach _arenaSize - 1 (9 in a size-10
		// arena) only horizontal pairs are drawn, and the reverse.
		int maxOppSide = _arenaSize - 1;
		int maxSameSide = maxOppSide;
		while( _usedWall.Count < maxUses && _usedWall.Count < _dangerNum )
		{
			DangerPair pair = null;

			if( horisWall.Count < maxSameSide && vertWall.Count < maxOppSide )
			{
				pair = _pairs[UnityEngine.Random.Range(0, _pairs.Count)];
			}
			else if( horisWall.Count < maxSameSide )
			{
				pair = _horizontalPairs[UnityEngine.Random.Range(0, _horizontalPairs.Count)];
			}
			else
			{
				pair = _verticalPairs[UnityEngine.Random.Range(0, _verticalPairs.Count)];
			}

			// A pair that failed to fire stays in its direction's list, so it may come up again.
			if( _usedWall.Contains(pair) )
			{
				continue;
			}

			// A fired pair leaves its direction list for the rest of the wave and counts toward
			// that cap.
			if( pair.Pulse() )
			{
				if( _horizontalPairs.Contains(pair) )
				{
					_horizontalPairs.Remove(pair);
					horisWall.Add(pair);
				}
				else
				{
					_verticalPairs.Remove(pair);
					vertWall.Add(pair);
				}
			}

			// Every tried pair leaves _pairs, so draws from _pairs never repeat within a wave.
			_pairs.Remove(pair);
			_usedWall.Add(pair);
		}

		// Return wall pairs to proper list
		_pairs.AddRange(_usedWall);
		// Direction lists lost only fired pairs, so only those return; _pairs regains every tried
		// pair.
		_verticalPairs.AddRange(vertWall);
		_horizontalPairs.AddRange(horisWall);

		_usedWall.Clear();
	}

	public IEnumerator ActivateFloors()
	{
		yield return new WaitForSeconds(PlayerPrefs.GetFloat("TimeToFloors"));
		// Tiles are gathered once after the TimeToFloors wait, then one random tile per second is
		// set breaking.
		List<FloorTile> floor = new List<FloorTile>(FindObjectsOfType<FloorTile>());

		while( floor.Count > 0 )
		{
			FloorTile f = floor[Random.Range(0, floor.Count)];

			// A tile destroyed since the search compares equal to null and is just dropped.
			if( f != null )
			{
				f.Breaking = true;
			}

			floor.Remove(f);

			if( _state == State.GameOver )
			{
				yield break;
			}

			yield return new WaitForSeconds(1.0f);
		}
	}

	public IEnumerator PlayerDead()
	{
		Ready = false;
		// Drops a pending EnableSpawning so no wave starts during the death delay.
		CancelInvoke();
		
		// Give small delay for effect
		yield return new WaitForSeconds(DeathDelay);

		PlayerDestroyed();
	}

	public void PlayerDestroyed()
	{
        Debug.Log("PlayerDestroyed");
        AdManager.ShowInterstitial();
        MasterAudio.PlaySound("Negative Effects");
		_state = State.GameOver;
		deathPanel.SetActive(true);
		PauseButton.SetActive(false);
		// Ends this controller's floor and chaos coroutines before the cannons are halted.
		StopAllCoroutines();
		WallGenerator.PlayerDestroyed();
	}

	private IEnumerator CountDown()
	{
		Time.timeScale = 1.0f;
        AdManager.PrepareInterstitial();
        // Calibration samples throughout the countdown and stops once the character is spawned.
        StartCoroutine(CalibrateAccelerometer());
		_countingDown = true;

		countdownPanel.SetActive(true);
		scoreText.text = "0.0s";
        highScoreText.text = "calculating ...";
        
		
		string post = PlayerPrefs.GetInt("player_sex") == (int)Gender.male ? "_Male" : "_Female";

		int i = 3;
		while( i > 0 )
		{
			countdownText.text = i.ToString();
			MasterAudio.PlaySound3DAndForget("Count Down" + post, transform);
			yield return new WaitForSeconds(1.0f);
			i--;
		}

		MasterAudio.PlaySound3DAndForget("Begin" + post, transform);
		countdownText.text = "Begin!!!";
		PauseButton.SetActive(true);

		// The character exists before calibration stops; CalibrateAccelerometer resumes on a later
		// frame and gives its reading to the PlayerControl it finds.
		Instantiate(player, new Vector3(0.0f, 1f, 0.0f), Quaternion.identity);


		_calibrating = false;
		_state = State.Playing;
		StartCoroutine(ActivateFloors());

		if( _mode == GameMode.ChaoticSurvival )
		{
			StartCoroutine(ChaosMode());
		}

		yield return new WaitForSeconds(0.5f);
		countdownPanel.SetActive(false);
		yield return new WaitForSeconds(0.5f);

		// Opens spawning one second after Begin, so the first wave follows shortly.
		_readyToSpawn = true;
	}

	private IEnumerator CalibrateAccelerometer()
	{
		Vector3 averageAccel = Vector3.zero;
		_calibrating = true;
		
		while( _calibrating )
		{
			// Adding then halving weights the newest reading by one half, the previous by a
			// quarter, and so on.
			averageAccel += Input.acceleration;
			averageAccel /= 2.0f;
			yield return null;
		}

		FindObjectOfType<PlayerControl>().CalibratedAccel = averageAccel;
	}

	public void TogglePause()
	{
		_paused = !_paused;
		if( _paused )
		{
			pausedPanel.SetActive(true);
			PauseButton.SetActive(false);
			// Time scale 0 stalls WaitForSeconds, Invoke and deltaTime, so waves, floor timers and
			// cannon fuses freeze.
			Time.timeScale = 0.0f;
			_state = State.Paused;
			MasterAudio.StopAllOfSound("Player Movement");
		}
		else
		{
			pausedPanel.SetActive(false);
			PauseButton.SetActive(true);
			Time.timeScale = 1.0f;
			_state = State.Playing;
		}
	}

	private void InitValues()
	{
		_dangerNum = _dangerIncr;
		_dangerIters = 0;
		
		_minDelay = PlayerPrefs.GetFloat("MinDelay");

		countdownPanel.SetActive(false);
		deathPanel.SetActive(false);
		pausedPanel.SetActive(false);
	}

	public void Restart()
	{
		Application.LoadLevel(Application.loadedLevel);
	}

	public void ReturnToMain()
	{
		Time.timeScale = 1.0f;

		Application.LoadLevel(1);
	}

	/// <summary>
	/// Activates the danger pairs one at a time at random intervals.
	/// </summary>
	private IEnumerator ChaosMode()
	{
		List<DangerPair> allDanger = new List<DangerPair>(_pairs);

		while( allDanger.Count > 0 )
		{
			DangerPair d = allDanger[Random.Range(0, allDanger.Count)];
			StartCoroutine(ChaosDanger(d));
			allDanger.Remove(d);

			yield return new WaitForSeconds(Random.Range(_activeMin, _activeMax));

			if( _state == State.GameOver )
			{
				yield break;
			}
		}
	}

	private IEnumerator ChaosDanger(DangerPair danger)
	{
		if( _state == State.GameOver )
		{
			yield break;
		}

		// Fires until GameOver; a Pulse that fails because the cannon is not ready is just retried
		// after the next random wait.
		while(true)
		{
			danger.Pulse();
			yield return new WaitForSeconds(Random.Range(_fireMin, _fireMax));

			if( _state == State.GameOver )
			{
				yield break;
			}
		}
	}
}
