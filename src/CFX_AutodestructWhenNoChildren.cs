/*
 * Destroys its own GameObject on any frame where it has no child transforms.
 */
using UnityEngine;

public class CFX_AutodestructWhenNoChildren : MonoBehaviour
{
	void Update()
	{
		if(transform.childCount == 0)
			GameObject.Destroy(this.gameObject);
	}
}
