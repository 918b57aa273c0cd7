/*
 * Plays "Idle" at start, then holds the Animator's "JumpDown" bool true while this object's
 * trigger overlaps an object named exactly "JumpTrigger".
 */
using UnityEngine;

public class AnimTriggers : MonoBehaviour {

	Animator animator;
	// Use this for initialization
	void Start () {

		animator = gameObject.GetComponent<Animator>();
		animator.Play(Animator.StringToHash("Idle"));
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.name == "JumpTrigger")
			animator.SetBool("JumpDown", true);
	}

	void OnTriggerExit(Collider col)
	{
		if (col.gameObject.name == "JumpTrigger")
			animator.SetBool("JumpDown", false);
	}
}
