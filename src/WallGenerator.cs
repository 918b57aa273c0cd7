/*
 * A wall cannon that holds one projectile and launches it in a given direction after a fuse delay.
 * Fire succeeds only while the cannon is ready, which LoadDanger or a projectile hitting the
 * cannon makes it; it then lights the fuse, waits WarningDelay, releases the projectile at the
 * muzzle and plays a firing effect. Every live cannon sits in a static list so PlayerDestroyed can
 * stop them all and hide their projectiles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WallGenerator : MonoBehaviour 
{
    public GameObject FuseEffect;
	public GameObject CannonFireEffect;
	public GameObject CannonMuzzle;

    public GameObject[] threats;
    public float WarningDelay = 2f;

    private Color _baseColour;
    private bool _gen;

    private GameObject _activeDanger;
    private bool _ready;


    public GameObject ActiveDanger
    {
        get { return _activeDanger; }
        set { _activeDanger = value; }
    }

    private static List<WallGenerator> _allWallGenerators = new List<WallGenerator>();

	protected void Awake()
	{
		_allWallGenerators.Add(this);
	}

	protected void Start()
	{
		FuseEffect.particleSystem.Stop();
		CannonFireEffect.particleSystem.Stop();
	}

    public GameObject LoadDanger()
    {
        int rand = UnityEngine.Random.Range(0, threats.Length);

        _activeDanger = Instantiate(threats[rand]) as GameObject;
        _activeDanger.SetActive(false);

        _ready = true;

        return _activeDanger;
    }

    private IEnumerator GenerateOnce(Vector3 direction)
    {
		FuseEffect.particleSystem.Play();
        ActiveDanger.SetActive(false);

		ActiveDanger.transform.position = CannonMuzzle.transform.position;

        // Small buffer to give the player time to look around
        yield return new WaitForSeconds(WarningDelay);
        

        // The direction must be set before activation, because Danger.OnEnable applies its force
        // on enable; the earlier SetActive(false) makes sure that enable happens.
        ActiveDanger.GetComponent<Danger>().Vector = direction;
        ActiveDanger.SetActive(true);

		FuseEffect.particleSystem.Stop();

		GameObject cfIns = CFX_SpawnSystem.GetNextObject(CannonFireEffect, false);
		cfIns.transform.position = CannonMuzzle.transform.position;
		cfIns.transform.rotation = CannonMuzzle.transform.rotation;
		cfIns.SetActive(true);

        _gen = false;
    }

    public bool Fire(Vector3 direction)
    {
        if( ! _ready )
        {
            return false;
        }

        _ready = false;
        StartCoroutine(GenerateOnce(direction));

        return true;
    }

	protected void OnCollisionEnter(Collision col)
	{
		if( col.gameObject.tag.Equals("Danger"))
		{
			Debug.Log("Turning off cannonball");
			// On any Danger-tagged hit, the projectile this cannon holds is stopped and hidden and
			// the cannon becomes ready, so its pair can fire back from this side.
			ActiveDanger.GetComponent<Danger>().Vector = Vector3.zero;
			ActiveDanger.SetActive(false);
			_ready = true;
		}
	}

	public static void PlayerDestroyed()
	{
		foreach( WallGenerator wg in _allWallGenerators )
		{
			wg.StopAllCoroutines();
			wg.ActiveDanger.SetActive(false);
		}
	}

	protected void OnDestroy()
	{
		_allWallGenerators.Remove(this);
	}

}
