/*
 * Enemy that sweeps a visible beam and keeps its yaw level with Flat. Each frame while not down,
 * it ends the game if the first object along its forward ray is named Player. It then shows the
 * game-over screen and sets the player and camera detected flags. Every frame, including after it
 * is down, the beam's end point is moved to the first surface the ray hits.
 * DroneController.deactivate sets isDown, after which detection stops and the beam is hidden.
 */
using UnityEngine;

public class Laser : MonoBehaviour 
{
	public GameObject Flat;
	public bool isDown;

	private GameObject player;
	private GameObject end;
	private GameObject cam;
	private Ray playerRay;
	private Transform tr;
	private Transform ptr;
	private Ray look;
	private LineRenderer lineRenderer;
	private RaycastHit hit;
	private Ray test;

	// Use this for initialization
	void Start () 
	{
		player = GameObject.Find ("Player");
		end = GameObject.Find ("InGameCanvas").transform.FindChild ("Game Over").gameObject;
		cam = GameObject.Find ("Main Camera");
		lineRenderer = transform.gameObject.GetComponent<LineRenderer> ();
		isDown = false;
		tr = GetComponent<Transform> ();
		ptr = player.GetComponent<Transform> ();
		hit = new RaycastHit ();
	}

	// Update is called once per frame
	void Update () 
	{
		if (!isDown) 
		{
			detectPlayer();
			// Only the yaw is copied from Flat, and pitch and roll are zeroed so the beam stays
			// horizontal.
			Vector3 ey = GetComponent<Transform>().rotation.eulerAngles;
			ey.Set (0f, Flat.GetComponent<Transform> ().rotation.eulerAngles.y, 0f);
			GetComponent<Transform>().eulerAngles = ey;
		} 
		else if (lineRenderer.isVisible) 
			lineRenderer.enabled = false;
		// Still runs while down, so the hidden beam's end point keeps following the ray.
		test = new Ray (tr.position, tr.forward);
		// The hit point is converted into this object's local space before being set as the beam's
		// end point.
		if (Physics.Raycast(test, out hit, Mathf.Infinity, 9))
			lineRenderer.SetPosition (1, tr.InverseTransformPoint (hit.point));
		
	}

	void detectPlayer ()
	{
		playerRay = new Ray (tr.position, new Vector3 (ptr.position.x - tr.position.x, ptr.position.y - tr.position.y, ptr.position.z - tr.position.z));
		look = new Ray (tr.position, tr.forward);
		
		// Only the first hit counts, so any object in front of the player blocks detection.
		if (Physics.Raycast(look, out hit, Mathf.Infinity, 9) && hit.collider.gameObject.name == "Player") 
		{
			end.SetActive (true);
			player.GetComponent<PlayerController> ().detected = true;
			cam.GetComponent<CameraController> ().detected = true;
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
		}
	}
}
