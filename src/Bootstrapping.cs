using UnityEngine;

public class Bootstrapping : MonoBehaviour {

	// Use this for initialization
	void Start () {
		FirstBoot();
		Application.LoadLevel(1);
	}

	void FirstBoot()
	{
		// Missing keys read as 0, so defaults are written only once.
		if (PlayerPrefs.GetInt("FirstRun") == 0)
		{
			PlayerPrefs.SetInt("GameMode", 1);
			PlayerPrefs.SetInt("GameDiff", 2);
			PlayerPrefs.SetInt("Controls", 2);
			PlayerPrefs.SetInt("FirstRun", 1);
		}
	}
}
