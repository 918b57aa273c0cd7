/*
 * On first launch, stores the default mode, difficulty and controls in PlayerPrefs, then loads
 * scene 1.
 */
using UnityEngine;

public class Bootstrapping : MonoBehaviour {

	// Use this for initialization
	void Start () {
		FirstBoot();
		Application.LoadLevel(1);
	}

	void FirstBoot()
	{
		// GetInt returns 0 for a missing key, so this runs until FirstRun is set to 1.
		if (PlayerPrefs.GetInt("FirstRun") == 0)
		{
			PlayerPrefs.SetInt("GameMode", (int)GameMode.ChaoticSurvival);
			PlayerPrefs.SetInt("GameDiff", (int)Difficulty.Hard);
			PlayerPrefs.SetInt("Controls", (int)ControlType.Accelerometer);
			PlayerPrefs.SetInt("FirstRun", 1);
		}
	}
}
