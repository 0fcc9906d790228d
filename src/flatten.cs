/*
 * Spotlight enemy that keeps its yaw matched to Flat with pitch and roll zeroed. Each frame while
 * not down, it checks whether the player is inside its light's cone with nothing on the masked
 * layers in between. If so, it shows the game-over screen and sets the player and camera detected
 * flags. isDown is set by DroneController.deactivate, after which this script does nothing.
 */
using UnityEngine;

public class flatten : MonoBehaviour
{
	public GameObject Flat;
	public bool isDown;

	private GameObject player;
	private GameObject end;
	private GameObject cam;
	private Light light;
	private Ray playerRay;
	private Transform tr;
	private Transform ptr;
	private Ray look;
	
	// Use this for initialization
	void Start ()
	{
		player = GameObject.Find ("Player");
		end = GameObject.Find ("InGameCanvas").transform.FindChild ("Game Over").gameObject;
		cam = GameObject.Find ("Main Camera");
		isDown = false;
		tr = GetComponent<Transform> ();
		ptr = player.GetComponent<Transform> ();
		// The first Light on this object or its children. Its spotAngle sets the detection cone,
		// so widening the light widens detection.
		light = gameObject.GetComponentInChildren<Light>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!isDown) 
		{
			// Detection runs before the re-alignment, so it uses the previous frame's facing.
			detectPlayer();
			Vector3 ey = GetComponent<Transform>().rotation.eulerAngles;
			ey.Set (0f, Flat.GetComponent<Transform> ().rotation.eulerAngles.y, 0f);
			GetComponent<Transform>().eulerAngles = ey;
		} 
	}

	void detectPlayer ()
	{
		playerRay = new Ray (tr.position, new Vector3 (ptr.position.x - tr.position.x, ptr.position.y - tr.position.y, ptr.position.z - tr.position.z));
		look = new Ray (tr.position, tr.forward);
		
		// spotAngle is the full cone width, so half is used. A 30-degree light detects within 15
		// degrees of forward. The raycast stops one unit short of the player, so only colliders
		// more than one unit away from the player block the view.
		if (Vector3.Angle (playerRay.direction, look.direction) <= light.spotAngle / 2 && !Physics.Raycast (playerRay, Vector3.Distance(tr.position, ptr.position) - 1f, 9)) 
		{
			end.SetActive (true);
			player.GetComponent<PlayerController> ().detected = true;
			cam.GetComponent<CameraController> ().detected = true;
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
		}
	}
}
