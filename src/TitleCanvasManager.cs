/*
 * Runs the title screen: it switches between the main, settings and about panels, and shows the
 * player model and button that match the saved player_sex preference. On Play it saves the
 * settings, hides the banner ad and loads scene 2.
 */
using UnityEngine;

public class TitleCanvasManager : MonoBehaviour 
{
	public GameObject main;
	public GameObject settings;
	public GameObject about;
	public SettingsManager settingsManager;

    public GameObject malePlayer;
    public GameObject femalePlayer;
    
	public GameObject maleButton;
    public GameObject femaleButton;

	private void Start()
	{
		MasterAudio.StopEverything();
		ShowMain();

		// Any stored value other than Gender.male selects the female model and button.
		if(PlayerPrefs.GetInt("player_sex") == (int)Gender.male)
		{
		    malePlayer.SetActive(true);
			femalePlayer.SetActive(false);
				
			maleButton.SetActive(true);
			femaleButton.SetActive(false);
		}
		else
		{
			malePlayer.SetActive(false);
			femalePlayer.SetActive(true);
		
			maleButton.SetActive(false);
			femaleButton.SetActive(true);
		}

		AdManager.ShowTitleBanner();
	}

	public void ShowMain()
	{
		main.SetActive(true);
		settings.SetActive(false);
		about.SetActive(false);
	}
	
	public void ShowSettings()
	{
		main.SetActive(false);
		settings.SetActive(true);
		about.SetActive(false);
	}

	public void ShowAbout()
	{
		main.SetActive(false);
		settings.SetActive(false);
		about.SetActive(true);
	}
	
	public void Play()
	{
		// Saving comes before loading because the next scene reads these values from PlayerPrefs;
		// for example, PlayerControl reads "Controls".
		settingsManager.SaveSettings();
		AdManager.HideTitleBanner();
		Application.LoadLevel(2);
	}

	public void TogglePlayer()
	{
		malePlayer.SetActive(!malePlayer.activeSelf);
		femalePlayer.SetActive(!femalePlayer.activeSelf);
		
		maleButton.SetActive(!maleButton.activeSelf);
		femaleButton.SetActive(!femaleButton.activeSelf);

		// Stores 1 minus the previous value, so 0 and 1 swap in step with the visible model.
		PlayerPrefs.SetInt("player_sex", 1 - PlayerPrefs.GetInt("player_sex"));
	}
}
