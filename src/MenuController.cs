/*
 * Pause menu for play. Escape, or both bracket keys held, shows the menu and its backing plane. It
 * freezes the player and camera through their detected flags and frees the cursor. Options and
 * Cancel both close the menu, unfreeze, and relock the cursor. MM clears the score and loads the
 * main menu.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
	public GameObject plane;
	public GameObject player;
	public GameObject cam;
	public GameObject score;
	/// <summary>
	/// Set true by BasicEnemyController on detection, which keeps the pause keys from opening the
	/// menu over the game-over screen.
	/// </summary>
	public bool detected;
	GameObject menu;
	// Use this for initialization
	void Start ()
	{
		score = GameObject.Find("ScoreSaver");
		menu = transform.FindChild("Menu").gameObject;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!detected)
		{
			// Escape fires once per press. The brackets use GetKey, so holding both re-runs the
			// opening code every frame.
			if (Input.GetKeyDown("escape") || ( Input.GetKey(KeyCode.LeftBracket) && Input.GetKey(KeyCode.RightBracket))) 
			{ 
				plane.SetActive (true);
				menu.SetActive (true);
				player.GetComponent<PlayerController> ().detected = true;
				cam.GetComponent<CameraController> ().detected = true;
				Cursor.lockState = CursorLockMode.None;
				Cursor.visible = true;
			}
		}
	}

	public void MM()
	{
		plane.SetActive (false);
		menu.SetActive (false);
		player.GetComponent<PlayerController> ().detected = false;
		cam.GetComponent<CameraController> ().detected = false;
		// Cleared so a run started from the main menu begins at zero.
		score.GetComponent<ScoreSaver> ().score = 0;
		Application.LoadLevel ("Main Menu");
	}

	public void Options()
	{
		player.GetComponent<PlayerController> ().detected = false;
		cam.GetComponent<CameraController> ().detected = false;
		plane.SetActive (false);
		menu.SetActive (false);
		// Relocking and hiding the cursor hands mouse control back to play.
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
	}

	public void Cancel()
	{
		player.GetComponent<PlayerController> ().detected = false;
		cam.GetComponent<CameraController> ().detected = false;
		plane.SetActive (false);
		menu.SetActive (false);
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
	}
}
