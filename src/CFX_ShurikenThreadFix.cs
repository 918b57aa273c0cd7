using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	private ParticleSystem[] systems;
	
	void OnEnable()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
		foreach(var ps in systems)
			ps.enableEmission = false;
		StartCoroutine("WaitFrame");
	}
	
	IEnumerator WaitFrame ()
	{
		#if UNITY_3_5
			yield return 0;
		#else
			yield return null;
		#endif
		foreach(var ps in systems)
		{
			ps.enableEmission = true;
			ps.Play(true);
		}
	}
}
