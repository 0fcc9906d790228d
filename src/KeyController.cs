/*
 * A spinning key pickup. Start closes the linked door. When the player comes within two units, the
 * door opens, the key hides itself and, if isTrap is set, the enemies group is switched on.
 */
using UnityEngine;

public class KeyController : MonoBehaviour
{
	public GameObject door;
	public GameObject player;
	public bool isTrap;
	public GameObject enemies;

	private Transform tr;
	private Vector3 distance;
	private Transform ptr;

	// Use this for initialization
	void Start ()
	{
		tr = GetComponent<Transform> ();
		ptr = player.GetComponent<Transform> ();
		door.GetComponent<DoorController>().isOpen = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		distance = new Vector3 (ptr.position.x - tr.position.x, ptr.position.y - tr.position.y, ptr.position.z - tr.position.z);
		if (distance.magnitude < 2) 
		{
			door.GetComponent<DoorController> ().isOpen = true;
			// Deactivating the key stops its Update, so the pickup fires only once.
			gameObject.SetActive (false);

			if (isTrap) 
			{
				enemies.SetActive (true);
			}
		}
	}

	void FixedUpdate()
	{
		tr.Rotate (new Vector3(0, 1, 0));
	}
}
