/*
 * Makes a floor tile a timed hazard once Breaking is set: TimeRemaining drains while a
 * Player-tagged collider is on it, the plank model shown steps from planks[1] to planks[4] as it
 * falls, and at zero the tile breaks. Leaving with a quarter or less left also breaks it; leaving
 * with more starts a refill. A broken tile hides its planks and collider and returns with a full
 * timer after _fixTime.
 */
using UnityEngine;
using System.Collections;

public class FloorTile : MonoBehaviour 
{
	public GameObject[] planks = new GameObject[5];

	private Collider _col;
	private bool _breakable;
	private bool _timing;
	private bool _broken;

	private float _maxTime;
	private float _timeRemaining;
	private float _repairRate;

	private float _fixTime;

	public bool Breaking
	{
		get
		{
			return _breakable;
		}
		set
		{
			_breakable = value;
			if( _breakable )
			{
				EnablePlanks(planks[1]);
			}	
			else
			{
				EnablePlanks(planks[0]);
				_timeRemaining = _maxTime;
				_timing = false;
				_broken = false;
			}
		}
	}

	public float TimeRemaining
	{
		get
		{
			return _timeRemaining;
		}
		set
		{
			_timeRemaining = Mathf.Clamp(value, 0.0f, _maxTime);
			if( Breaking )
			{
				// With _maxTime 8: 7 left is 0.875 and shows planks[1], 5 is 0.625 and shows
				// planks[2], 0 breaks the tile.
				float p = _timeRemaining / _maxTime;
				if (p > 0.75f)
				{
					EnablePlanks(planks[1]);
				}
				else if (p > 0.50f)
				{
					EnablePlanks(planks[2]);
				}
				else if (p > 0.25f)
				{
					EnablePlanks(planks[3]);
				}
				else if (p > 0.00f)
				{
					EnablePlanks(planks[4]);
				}
				else
				{
					Break();
				}
			}
		}
	}

	// Use this for initialization
	protected void Awake () 
	{
		_timing = false;
		_breakable = false;
		_broken = false;

		_maxTime = PlayerPrefs.GetFloat("FloorMax");
		// Same as _maxTime, so a broken tile stays down as long as a full timer lasts.
		_fixTime = _maxTime;
		_repairRate = PlayerPrefs.GetFloat("FloorRepairRate");

		TimeRemaining = _maxTime;

		_col = gameObject.GetComponent<MeshCollider>();
	}

	// Update is called once per frame
	protected void Update () 
	{
		if( Breaking && _timing && ! _broken)
		{
			TimeRemaining -= Time.deltaTime;
		}
	}

	protected void OnTriggerEnter(Collider col)
	{
		if( col.gameObject.tag.Equals("Player"))
		{
			if( ! _broken )
			{
				_timing = true;
			}
		}
	}

	protected void OnTriggerExit(Collider col)
	{
		if(col.gameObject.tag.Equals("Player"))
		{
			_timing = false;

			float remainingRatio = _timeRemaining / _maxTime;
			if( remainingRatio <= 0.25f )
			{
				Break();
			}
			else
			{
				StartCoroutine(Repair());
			}
		}
	}

	private void Break()
	{
		_broken = true;

		foreach( GameObject go in planks )
		{
			go.SetActive(false);
		}
		
		_col.enabled = false;

		StartCoroutine(Fix());
	}

	private IEnumerator Fix()
	{
		yield return new WaitForSeconds(_fixTime);

		_col.enabled = true;
		_broken = false;
		TimeRemaining = _maxTime;
	}

	private IEnumerator Repair()
	{
		// Adds _repairRate per second of frame time until the player steps back on; the setter's
		// clamp holds it at _maxTime.
		while( ! _timing )
		{
			TimeRemaining += Time.deltaTime * _repairRate;
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}

	private void EnablePlanks(GameObject o)
	{
		foreach( GameObject go in planks )
		{
			go.SetActive(false);
		}
		o.SetActive(true);
	}

}
