/*
 * Moves the object each frame along a direction picked once at start, plus optional gravity drift.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour
{
		public Vector3 baseDir = Vector3.zero;
		public Vector3 axis = Vector3.forward;
		public bool gravity = false;
		public float speed = 30f;

		private Vector3 dir;
	
		void Start ()
		{
				dir = new Vector3 (Random.Range (0f, 360f), Random.Range (0f, 360f), Random.Range (0f, 360f)).normalized;
				// Masking after normalising leaves a vector that is not unit length; the default
				// forward axis keeps only z.
				dir.Scale (axis);
				dir += baseDir;
		}
	
		void Update ()
		{
				transform.Translate (dir * speed * Time.deltaTime);
				if (gravity) {
						// Gravity is added as a constant velocity, not an acceleration.
						transform.Translate (Physics.gravity * Time.deltaTime);
				}
		}
}
