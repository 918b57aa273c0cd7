/*
 * Projectile pushed along its set direction times ForceMagnitude when enabled, stopped when
 * disabled, and switched off when it hits a Player-tagged object.
 */
using UnityEngine;

public class Danger : MonoBehaviour 
{
	public Vector3 rotSpeed;
	public float ForceMagnitude = 30.0f;

	private Vector3 _dirVec;

	public Vector3 Vector
	{
		set
		{
			_dirVec = value;
		}
	}

	void OnEnable()
	{
		rigidbody.AddForce(_dirVec * ForceMagnitude);
	}

	void OnDisable()
	{
		rigidbody.velocity = Vector3.zero;
	}

	void OnCollisionEnter(Collision col)
	{
		if( col.gameObject.tag.Equals("Player") )
		{
			gameObject.SetActive(false);
		}
	}
}
