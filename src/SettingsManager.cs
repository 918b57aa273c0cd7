/*
 * Holds the title screen's difficulty, mode and control choices, shows each as text, and writes
 * them to PlayerPrefs with gameplay tuning values derived from them. Each choice is a property
 * whose setter wraps one step past either end, clamps anything else into range and updates its
 * label. The difficulty and mode setters also fill the static prefixes used in high-score keys.
 * Start loads the saved choices, the Up and Down methods step them, and SaveSettings stores
 * everything.
 */
using UnityEngine;
using UnityEngine.UI;

public enum Difficulty { Easy, Medium, Hard, NumDifficulty }
public enum GameMode   { SimpleSurvival, ChaoticSurvival, NumModes}
public enum State	   { Main, Settings, Setup, Starting, Playing, Paused, GameOver, NumStates}

public class SettingsManager : MonoBehaviour
{
	private string[] diffStrings = {"Easy", "Medium", "Hard" };
	private string[] controlStrings = {"Joystick", "Touch", "Accelerometer" };
	private string[] modeStrings = {"Survival", "Chaos" }; 
	
	public Text diffText;
	public Text modeText;
	public Text controlText;

	public GameObject soundOn;
	public GameObject soundOff;
	
	private ControlType _control;
	/// <summary>
	/// Accelerometer + 1 equals NumControls and wraps to Joystick, while a stored 7 clamps to
	/// Accelerometer. The label text must be assigned before the first set.
	/// </summary>
	private ControlType Control
	{
		get { return _control; }
		set { 
				if(value == ControlType.NumControls)
				{
					_control = ControlType.Joystick;
				}
				else if(value == (ControlType) (-1))
				{
					_control = ControlType.Accelerometer;
				}
				else 
				{
					_control = (ControlType) Mathf.Clamp((int) value,0,(int)ControlType.NumControls-1);
				}
				controlText.text = controlStrings[(int) _control];
			}
	}
	
	private Difficulty _diff;
	private Difficulty Diff
	{
		get { return _diff; }
		set { 
			if(value == Difficulty.NumDifficulty)
			{
				_diff = Difficulty.Easy;
			}
			else if(value == (Difficulty) (-1))
			{
				_diff = Difficulty.Hard;
			}
			else 
			{
				_diff = (Difficulty) Mathf.Clamp((int) value,0,(int)Difficulty.NumDifficulty-1);
			}
			diffText.text = diffStrings[(int) _diff];
				// Keeps the static prefix equal to the shown label, for example "Medium".
				_diffPrefix = diffText.text;
			}
	}
	
	private int _arenaSize;
	private int Size
	{
		get { return _arenaSize; }
		set { _arenaSize = value;}
	}
	
	private GameMode _mode;
	private GameMode Mode
	{
		get { return _mode; }
		set { 
				if(value == GameMode.NumModes)
				{
					_mode = GameMode.SimpleSurvival;
				}
				else if(value == (GameMode) (-1))
				{
					_mode = GameMode.ChaoticSurvival;
				}
				else 
				{
					_mode = (GameMode) Mathf.Clamp((int) value,0,(int)GameMode.NumModes-1);
				}
				modeText.text = modeStrings[(int) _mode];
				_modePrefix = modeText.text;
			}
	}

	private State _state;
	
	public static string _diffPrefix = string.Empty;
	public static string _modePrefix = string.Empty;

	protected void Start()
	{
		// Keys that were never saved read as 0, which gives Easy, SimpleSurvival and Joystick.
		Size = PlayerPrefs.GetInt("ArenaSize");
		Diff = (Difficulty)PlayerPrefs.GetInt("GameDiff");
		Mode = (GameMode)PlayerPrefs.GetInt("GameMode");
		Control = (ControlType) PlayerPrefs.GetInt("Controls");

		//if the audio is on
		if(MasterAudio.MasterVolumeLevel > 0 )
		{
			soundOn.SetActive(true);
			soundOff.SetActive(false);
		}
		else
		{
			soundOn.SetActive(false);
			soundOff.SetActive(true);
		}
	}

	public void SaveSettings()
	{
		PlayerPrefs.SetInt("GameMode", (int) Mode);
		PlayerPrefs.SetInt("GameDiff", (int) Diff);
		PlayerPrefs.SetInt("Controls", (int) Control);
		PlayerPrefs.SetInt("Blood", 0);

		// Stored in a form such as "Hard Chaos".
		PlayerPrefs.SetString("ScorePrefix", _diffPrefix + " " + _modePrefix);

		int DangerIncr = 1;
		int DangerIncrFreq = 5;
		float MinDelay = 3f;
		float FloorMax = 3f;
		float FloorRepair = .5f;
		float TimeTF = 60f;
		float ActiveMin = 2f;
		float ActiveMax = 4f;
		float FireMin = 2f;
		float FireMax = 4f;
		
		// The arena size is 10 unless the mode is SimpleSurvival, where it grows with difficulty
		// to 8, 10 or 12.
		Size = 10;

		// The Diff setter keeps _diff at Easy, Medium or Hard, so one case always runs. Harder
		// levels raise DangerIncr, lower DangerIncrFreq, and shorten MinDelay, TimeToFloors and
		// the Active and Fire ranges. FloorMax and FloorRepair stay the same at every level.
		switch (_diff)
		{
		case Difficulty.Easy:
			DangerIncr = 1;
			DangerIncrFreq = 5;
			MinDelay = 3f;
			FloorMax = 3f;
			FloorRepair = .5f;
			TimeTF = 30f;
			ActiveMin = 2f;
			ActiveMax = 4f;
			FireMin = 2f;
			FireMax = 4f;
			
			if(_mode == GameMode.SimpleSurvival)
				Size = 8;
			break;
			
		case Difficulty.Medium:
			DangerIncr = 2;
			DangerIncrFreq = 4;
			MinDelay = 2.5f;
			FloorMax = 3f;
			FloorRepair = .5f;
			TimeTF = 20f;
			ActiveMin = 1.5f;
			ActiveMax = 3f;
			FireMin = 1.5f;
			FireMax = 3f;
			
			if(_mode == GameMode.SimpleSurvival)
				Size = 10;
			break;
			
		case Difficulty.Hard:
			DangerIncr = 3;
			DangerIncrFreq = 3;
			MinDelay = 2f;
			FloorMax = 3f;
			FloorRepair = .5f;
			TimeTF = 10f;
			ActiveMin = 1f;
			ActiveMax = 2f;
			FireMin = 1f;
			FireMax = 2f;
			
			if(_mode == GameMode.SimpleSurvival)
				Size = 12;
			break;
		}
		
		PlayerPrefs.SetInt("ArenaSize", Size);
		PlayerPrefs.SetInt("DangerIncr", DangerIncr);
		PlayerPrefs.SetInt("DangerIncrFreq", DangerIncrFreq);
		PlayerPrefs.SetFloat("MinDelay", MinDelay);
		PlayerPrefs.SetFloat("FloorMax", FloorMax);
		PlayerPrefs.SetFloat("FloorRepairRate", FloorRepair);
		PlayerPrefs.SetFloat("TimeToFloors", TimeTF);
		PlayerPrefs.SetFloat("ActiveMin", ActiveMin);
		PlayerPrefs.SetFloat("ActiveMax", ActiveMax);
		PlayerPrefs.SetFloat("FireMin", FireMin);
		PlayerPrefs.SetFloat("FireMax", FireMax);

		PlayerPrefs.Save();
	}

   	public void IncreaseDifficulty()
    {
		// Going past Hard wraps to Easy, and going below Easy wraps to Hard, through the Diff
		// setter.
		Diff = Diff + 1;
	}	

	public void DecreaseDifficulty()
    {
		Diff = Diff - 1;
	}	
	
	public void ModeUp()
    {
		Mode = Mode + 1;
	}	
	
	public void ModeDown()
    {
		Mode = Mode - 1;
	}	
	
	public void ControlsUp()
	{
		Control = Control + 1;
	}	
	
	public void ControlsDown()
	{
		Control = Control - 1;
	}

	public void ToggleSound()
	{
		soundOn.SetActive(!soundOn.activeSelf);
		soundOff.SetActive(!soundOff.activeSelf);

		float curVol = 0;

		// Turning sound on sets the master volume to 0.5, and turning it off sets it to 0.
		if(soundOn.activeSelf)
		{
			curVol = 0.5f;
		}
		
		MasterAudio.MasterVolumeLevel = curVol;
	}
}
