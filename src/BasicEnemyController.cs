/*
 * Drives a fixed enemy each physics step until deactivate stops it. enemyType picks the behaviour:
 * sweep the facing sideways or up and down, or switch a light on and off. subType picks which way
 * the cycle starts. Each mode counts physics steps in count and spends duration*10 steps in each
 * of two opposite phases before count resets. While the enemy is watching, detectPlayer tests the
 * player against a 17-degree cone with a clear line of sight. On a hit it shows the game-over
 * screen and sets the detected flags on the player, camera and in-game menu.
 */
using UnityEngine;

public class BasicEnemyController : MonoBehaviour
{
	public string enemyType; 
	public string subType;
	public GameObject light;
	/// <summary>
	/// Half-cycle length in tens of physics steps. With duration 5, count 1–50 runs the first
	/// phase, 51–100 runs the second, and step 101 resets to 0 without moving.
	/// </summary>
	public int duration;
	/// <summary>
	/// Set by deactivate. Once true, FixedUpdate does nothing, so the enemy stops moving and
	/// detecting.
	/// </summary>
	public bool isDown;
	private GameObject cam;
	GameObject player;
	GameObject end;
	Ray look;
	Ray playerRay;
	private bool spotted;
	private Transform tr;
	private Transform ptr;
	private int count;
	private Rigidbody rb;

	// Use this for initialization
	void Start ()
	{
		player = GameObject.Find ("Player");
		// The Game Over panel is looked up once here so detectPlayer can switch it on later.
		end = GameObject.Find ("InGameCanvas").transform.FindChild ("Game Over").gameObject;
		cam = GameObject.Find("Main Camera");
		isDown = false;
		rb = GetComponent<Rigidbody>();
		tr = GetComponent<Transform> ();
		ptr = player.GetComponent<Transform> ();
		look = new Ray (tr.position, tr.forward);
		// Starts at zero, as each cycle does after its reset, so every cycle is the same length.
		count = 0;
	}
	
	void FixedUpdate ()
	{
		if (!isDown)
		{
			// An unknown type logs on every physics step. "glide" skips this controller entirely.
			if (enemyType.Equals ("horiz"))
			{
				horizEnemy ();
			}
			else if (enemyType.Equals ("vert"))
			{
				vertiEnemy();
			}
			else if (enemyType.Equals ("blink"))
			{
				blinkingEnemy();
			}
			else if (enemyType.Equals ("glide"))
			{
				// Do Nothing
			}
			else {Debug.Log("Error! Wrong Type for " + gameObject.name + "! Enter 'horiz', 'vert', 'glide' or 'blink'");}
		}
		
	}

	/// <summary>
	/// Detection runs before the rotation, so it uses the previous step's facing. "left" starts by
	/// turning -0.3 about y and 0.1 about z per step, then turns by the opposite amounts for the
	/// same number of steps, swinging back toward where it began.
	/// </summary>
	void horizEnemy(){
		detectPlayer ();
		count++;
		if (subType.Equals ("left"))
		{
			if (count > duration*10 && count <= duration*20)
			{
				tr.Rotate(new Vector3(0, 0.3f, -0.1f));
			}
			else if (count > duration*20)
			{
				count = 0;
			}
			else 
			{
				tr.Rotate(new Vector3(0, -0.3f, 0.1f));
			}
		}
		else if (subType.Equals("right"))
		{
			if (count > duration*10 && count <= duration*20)
			{
				tr.Rotate(new Vector3(0, -0.3f, 0.1f));
			}
			else if (count > duration*20)
			{
				count = 0;
			}
			else 
			{
				tr.Rotate(new Vector3(0, 0.3f, -0.1f));
			}
		}
		else {Debug.Log("Error! Wrong Subtype for " + gameObject.name + "! Enter 'left' or 'right'");}
	}
	
	/// <summary>
	/// Same timing as horizEnemy, but it turns only about the x axis, 0.3 degrees per step. "up"
	/// starts with the negative turn and "down" with the positive one.
	/// </summary>
	void vertiEnemy(){
		detectPlayer ();
		count++;
		if (subType.Equals ("up"))
		{
			if (count > duration*10 && count <= duration*20)
			{
				tr.Rotate(new Vector3(0.3f, 0f, 0f));
			}
			else if (count > duration*20)
			{
				count = 0;
			}
			else 
			{
				tr.Rotate(new Vector3(-0.3f, 0f, 0f));
			}
		}
		else if (subType.Equals("down"))
		{
			if (count > duration*10 && count <= duration*20)
			{
				tr.Rotate(new Vector3(-0.3f, 0f, 0f));
			}
			else if (count > duration*20)
			{
				count = 0;
			}
			else 
			{
				tr.Rotate(new Vector3(0.3f, 0, 0));
			}
		}
		else {Debug.Log("Error! Wrong Subtype for " + gameObject.name + "! Enter 'up' or 'down'");}
	}

	/// <summary>
	/// Detection runs only on steps where the light is on. "on" keeps the light off for the first
	/// duration*10 steps and then on. "off" does the reverse, and its reset step also lights up and
	/// detects.
	/// </summary>
	void blinkingEnemy(){
		count++;
		if (subType == "on")
		{
			if (count > duration*10 && count <= duration*20)
			{
				light.SetActive(true);
				detectPlayer();
			}
			else if (count > duration*20)
			{
				count = 0;
				light.SetActive (false);
			}
			else
			{
				light.SetActive (false);
			}
		}
		else if (subType == "off")
		{
			if (count > duration*10 && count <= duration*20)
			{
				light.SetActive(false);
			}
			else if (count > duration*20)
			{
				count = 0;
				light.SetActive (true);
				detectPlayer();
			}
			else
			{
				light.SetActive (true);
				detectPlayer();
			}
		}
		else {Debug.Log("Error! Wrong Subtype for " + gameObject.name + "! Enter 'on' or 'off'");}
	}
	
	void detectPlayer ()
	{
		// Points from the enemy to the player. Its angle to the forward ray decides whether the
		// player is in view.
		playerRay = new Ray (tr.position, new Vector3 (ptr.position.x - tr.position.x, ptr.position.y - tr.position.y, ptr.position.z - tr.position.z));
		look = new Ray (tr.position, tr.forward);
		// The blocking raycast stops one unit short of the player's position, so only colliders
		// more than one unit from the player hide them.
		if (Vector3.Angle (playerRay.direction, look.direction) <= 17 && !Physics.Raycast (playerRay, Vector3.Distance(tr.position, ptr.position) - 1f)) 
		{
			end.SetActive (true);
			player.GetComponent<PlayerController>().detected = true;
			cam.GetComponent<CameraController>().detected = true;
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
			GameObject.Find("InGameCanvas").GetComponent<MenuController>()	.detected = true;
		}
	}

	/// <summary>
	/// Gravity lets the rigidbody fall. isDown halts FixedUpdate and also counts this enemy as dead
	/// for DoorController in mode 2.
	/// </summary>
	public void deactivate(){
		rb.useGravity = true;
		isDown = true;
	}
}
