// Stand-in for the CFX spawn system, the effects pool: it hands out an inactive instance of a prefab and
// makes a new one only when every instance of it is in use.
using System.Collections.Generic;
using UnityEngine;

public class CFX_SpawnSystem
{
	static Dictionary<GameObject, List<GameObject>> pool = new Dictionary<GameObject, List<GameObject>>();

	public static GameObject GetNextObject(GameObject sourceObj, bool activateObject)
	{
		if (!pool.TryGetValue(sourceObj, out List<GameObject> instances))
			pool[sourceObj] = instances = new List<GameObject>();
		instances.RemoveAll(o => o == null);
		GameObject next = instances.Find(o => !o.activeSelf);
		if (next == null)
		{
			next = (GameObject)Object.Instantiate(sourceObj);
			next.SetActive(false);
			instances.Add(next);
		}
		if (activateObject)
			next.SetActive(true);
		return next;
	}
}
