/*
 * Tracks how long the player survives, shows it as the score, and on death saves it as the high
 * score for the current difficulty and mode. The GameController and both score texts sit in static
 * fields and are looked up only while cont is still null.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour
{
	private bool _dead;
	public bool isDead
	{
		get { return _dead; }
		// Setting this to true starts the GameController's death coroutine, and PlayerDead relies
		// on that.
		set	{ 
			_dead = value; 
			if(_dead) 
			{
				Debug.Log("Dead");
				StartCoroutine(cont.PlayerDead());
			}
		}
	}
	private float _timeAlive;
	private float _highScore;
	
	private static Text _scoreText = null;
	private static Text _highScoreText;
	private static GameController cont;
	
	private void Start()
	{
		if(cont == null)
		{
			cont = FindObjectOfType<GameController>();
			_scoreText = cont.scoreText;
			_highScoreText = cont.highScoreText;
		}
		
		_timeAlive = 0f;
		_highScore = PlayerPrefs.GetFloat(SettingsManager._diffPrefix + SettingsManager._modePrefix + "_highscore");
		_highScoreText.text = formatScore(_highScore);	
		_dead = false;
	}
	
	protected void Update()
	{
		if (!isDead)
		{
			_timeAlive += Time.deltaTime;	
			_scoreText.text = formatScore(_timeAlive);
			if(_timeAlive >= _highScore)
				_highScoreText.text = "<color=#00ff00ff>" + formatScore(_timeAlive) + "</color>";
		}
	}
	
	private string formatScore(float score)
	{
		// Minutes appear only once the score passes 60 s. For example, 125 gives (int)2.08 = 2 and
		// 125 % 60 = 5, so "2 m 5.00 s".
		return ((score/60.0f > 1) ? string.Format("{0:0} m ",(int) (score/60.0f)) : string.Empty) + string.Format("{0:0.00} s",(score%60.0f));
	}
	
	public void PlayerDead()
	{
		// The high-score key joins SettingsManager's difficulty and mode labels, for example
		// "EasySurvival_highscore".
		if(_timeAlive > _highScore)
		{
			PlayerPrefs.SetFloat(SettingsManager._diffPrefix + SettingsManager._modePrefix + "_highscore", _timeAlive);
		}
		FindObjectOfType<PA_SocialController>().scoreText = formatScore(_timeAlive);

		isDead = true;
		
		//This is when we disable control.
		this.gameObject.GetComponent<PlayerControl>().enabled = false;
		MasterAudio.FireCustomEvent("PlayerDead", this.transform.position);
	}
}
