/*
 * Controls a level exit. Its light is green when isOpen is true and red otherwise. In ScoreSaver
 * mode 2 the door stays closed while any enemy under enemies is still up. In other modes isOpen
 * comes from the inspector or from KeyController. Once the door is open and the player is within
 * two units, Update starts Fade. Fade plays the fade animation and after 1.1 seconds calls
 * ChangeLevel, which adds a time bonus to the score and loads one of scenes 1–9 picked from
 * nxtLvl.
 */
using UnityEngine;
using System;
using System.Collections;

public class DoorController : MonoBehaviour
{
	public GameObject player;
	public Light light;
	public bool isOpen;
	public GameObject score;
	public GameObject enemies;

	private Vector3 distance;
	private Transform ptr;
	private Transform tr;
	/// <summary>
	/// Whole seconds of game time when this door started. Paired with levelEnd to time the level.
	/// </summary>
	private int levelStart;
	private int levelEnd;
	/// <summary>
	/// Random value from 0 to 10, drawn once in Start, so the next scene is fixed as soon as the
	/// level loads.
	/// </summary>
	private float nxtLvl;
	public Animator an;
	private bool enemyAlive;

	// Use this for initialization
	void Start ()
	{
		score = GameObject.Find ("ScoreSaver");
		if (an == null) 
		{
			// Falls back to the canvas's Fade animator when none is assigned.
			an = GameObject.Find ("InGameCanvas").transform.FindChild ("Fade").gameObject.GetComponent<Animator> ();
		}
		enemyAlive = true;
		levelStart = (int)Time.time; 
		ptr = player.GetComponent<Transform> ();
		tr = GetComponent<Transform> ();
		// Mode 2 overrides the inspector value. The door starts closed until the enemy check opens
		// it.
		if (score.GetComponent<ScoreSaver>().mode == 2) 
		{
			isOpen = false;
		}
		if (isOpen)
		{
			light.color = Color.green;
		} 
		else 
		{
			light.color = Color.red;
		} 
		nxtLvl = UnityEngine.Random.value * 10.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		distance = new Vector3 (ptr.position.x - tr.position.x, ptr.position.y - tr.position.y, ptr.position.z - tr.position.z);
		if (score.GetComponent<ScoreSaver>().mode == 2) 
		{
			// Assumes every enemy is down and lets any living one flip this back. Each child of
			// enemies is expected to hold the enemy script on its own first child.
			enemyAlive = false; 
			for (int i = 0; i < enemies.transform.childCount; i++) 
			{
				// A child counts as alive if any of the three enemy scripts it carries is not
				// down. A child with none of them counts as down.
				if (enemies.transform.GetChild(i).GetChild(0).gameObject.GetComponent<BasicEnemyController>() != null && !enemies.transform.GetChild (i).GetChild (0).gameObject.GetComponent<BasicEnemyController> ().isDown) 
				{
					enemyAlive = true;
				} 
				else if (enemies.transform.GetChild(i).GetChild(0).gameObject.GetComponent<flatten>() != null && !enemies.transform.GetChild (i).GetChild (0).gameObject.GetComponent<flatten> ().isDown) 
				{
					enemyAlive = true;
				}
				else if (enemies.transform.GetChild(i).GetChild(0).gameObject.GetComponent<Laser>() != null && !enemies.transform.GetChild (i).GetChild (0).gameObject.GetComponent<Laser> ().isDown) 
				{
					enemyAlive = true;
				}
			}
		}
		if (score.GetComponent<ScoreSaver> ().mode == 2 && enemyAlive) 
		{
			isOpen = false;
		} 
		else if (score.GetComponent<ScoreSaver> ().mode == 2 && !enemyAlive) 
		{
			isOpen = true;
		}
		// The colour changes only when it disagrees with isOpen, so the light follows the door's
		// state each frame.
		if (isOpen == true && light.color == Color.red) 
		{
			light.color = Color.green;
		}
		else if(isOpen == false && light.color == Color.green)
		{
			light.color = Color.red;
		}
		// The end time follows the player while in range, but the fade starts only once.
		if (isOpen && distance.magnitude < 2) 
		{
			levelEnd = (int)Time.time;
			// Fade sets this animator bool, so later frames in range don't start a second
			// coroutine.
			if (!an.GetBool ("Fade"))
			{
				StartCoroutine (Fade ());
			}
		}
	}

	/// <summary>
	/// Bonus is a base minus elapsed whole seconds: 3000 in mode 0, 4000 in mode 1, 2000 otherwise.
	/// In mode 0, a 120-second level adds 2880. A level longer than the base subtracts points.
	/// </summary>
	void ChangeLevel()
	{
		if (score.GetComponent<ScoreSaver> ().mode == 0) 
		{
			score.GetComponent<ScoreSaver>().score = score.GetComponent<ScoreSaver>().score + ((3000 - (levelEnd - levelStart)));
		}
		else if (score.GetComponent<ScoreSaver> ().mode == 1) 
		{
			score.GetComponent<ScoreSaver>().score = score.GetComponent<ScoreSaver>().score + ((4000 - (levelEnd - levelStart)));
		}
		else 
		{
			score.GetComponent<ScoreSaver>().score = score.GetComponent<ScoreSaver>().score + ((2000 - (levelEnd - levelStart)));
		}
		// Nine bands about 1.111 wide map nxtLvl to scenes 1–9. For example, 4.5 falls in the
		// fifth band and loads scene 5.
		if (nxtLvl < 1.111)
		{
			Application.LoadLevel (1);
		} 
		else if (1.111 <= nxtLvl && nxtLvl < 2.222) 
		{
			Application.LoadLevel (2);
		} 
		else if (2.222 <= nxtLvl && nxtLvl < 3.333) 
		{
			Application.LoadLevel (3);
		} 
		else if (3.333 <= nxtLvl && nxtLvl < 4.444) 
		{
			Application.LoadLevel (4);
		} 
		else if (4.444 <= nxtLvl && nxtLvl < 5.555) 
		{
			Application.LoadLevel (5);
		} 
		else if (5.555 <= nxtLvl && nxtLvl < 6.666) 
		{
			Application.LoadLevel (6);
		} 
		else if (6.666 <= nxtLvl && nxtLvl < 7.777) 
		{
			Application.LoadLevel (7);
		} 
		else if (7.777 <= nxtLvl && nxtLvl < 8.888) 
		{
			Application.LoadLevel (8);
		} 
		else if (8.888 <= nxtLvl && nxtLvl < 10) 
		{
			Application.LoadLevel (9);
		}
	}

	/// <summary>
	/// The 1.1-second wait lets the fade play before the scene changes.
	/// </summary>
	IEnumerator Fade()
	{
		an.SetBool ("Fade", true);
		yield return new WaitForSeconds (1.1f);
		ChangeLevel ();
	}
}
