/*
 * Trigger that, when a Player-tagged collider enters, places a splash effect from CFX_SpawnSystem
 * and a sound at it, then calls PlayerDead on its PlayerManager.
 */
using UnityEngine;

public class OceanFloor : MonoBehaviour 
{
	public GameObject SplashEffect;

	
	protected void OnTriggerEnter(Collider col)
	{
		if( col.gameObject.tag.Equals("Player") )
		{
			GameObject splashInstance = CFX_SpawnSystem.GetNextObject(SplashEffect, false);

			MasterAudio.PlaySound3DAtTransformAndForget("Splash", col.gameObject.transform);
			
			splashInstance.transform.position = col.transform.position;
			splashInstance.SetActive(true);

			col.GetComponent<PlayerManager>().PlayerDead();
		}
	}
}
