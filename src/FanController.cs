/*
 * Pushes arrows inside its trigger along the forward direction of the sibling Base object, once
 * per physics step while they stay inside. When an arrow leaves, it applies one push the other
 * way. Arrows whose isOriginal is true are ignored. Update draws the push direction as a debug
 * ray.
 */
using UnityEngine;

public class FanController : MonoBehaviour
{
	private Transform tr;
	private Vector3 vec;
	private Vector3 halt;

	// Use this for initialization
	void Start ()
	{
		tr = gameObject.transform.parent.FindChild ("Base").transform;
		vec = tr.forward;
		// The reverse of vec, applied once on exit.
		halt = new Vector3 (-vec.x, -vec.y, -vec.z);
	}
	
	// Update is called once per frame
	void Update ()
	{
		Debug.DrawRay (tr.position, vec);
	}

	void OnTriggerStay (Collider other)
	{
		if (other.name.Contains ("Elven Long Bow Arrow")) 
		{
			if (!other.GetComponent<ArrowController>().isOriginal)
			{
				other.attachedRigidbody.AddForce (vec);
			}
		}
	}
	void OnTriggerExit (Collider other)
	{
		if (other.name.Contains ("Elven Long Bow Arrow")) 
		{
			if (!other.GetComponent<ArrowController>().isOriginal)
			{
				other.attachedRigidbody.AddForce (halt);
			}
		}
	}
}
