using UnityEngine;

/// <summary>
/// The arrow held by the bow fires a copy of itself on a left click. A fired arrow takes down the
/// enemy or drone it hits.
/// </summary>
public class ArrowController : MonoBehaviour
{
	public bool isOriginal;
	public float speed;

	private GameObject player;

	// Use this for initialization
	void Start ()
	{
		player = GameObject.Find ("Player");
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isOriginal && Input.GetMouseButtonDown (0) && !player.GetComponent<PlayerController> ().detected)
		{
			GameObject arrow = Instantiate (gameObject);
			arrow.GetComponent<ArrowController> ().isOriginal = false;
			arrow.GetComponent<Rigidbody> ().velocity = transform.forward * speed;
		}
	}

	void OnCollisionEnter (Collision other)
	{
		if (isOriginal)
		{
			return;
		}
		Transform parent = other.gameObject.transform.parent;
		if (other.gameObject.GetComponent<BasicEnemyController> () != null)
		{
			other.gameObject.GetComponent<BasicEnemyController> ().deactivate ();
		}
		else if (other.gameObject.GetComponent<DroneController> () != null)
		{
			other.gameObject.GetComponent<DroneController> ().deactivate ();
		}
		else if (parent != null && parent.GetComponent<DroneController> () != null)
		{
			parent.GetComponent<DroneController> ().deactivate ();
		}
	}
}
