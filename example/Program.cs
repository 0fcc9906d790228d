/*
 * Builds one fixed level of scripted objects and drives it from standard input, one frame per
 * line. Level.Build creates each object under the name and parent that the scripts and this host
 * look up, sets its public fields, and fills clicks with the button handlers. Main turns each line
 * into keys, a mouse move, typed text and clicks, then runs Engine.Step and prints Seen. When a
 * level load has emptied the scene, Main rebuilds the level, or it stops at the main menu.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the one level, with every scripted object named and nested as the
/// scripts look them up and the fields a scene would set.
/// </summary>
public static class Level
{
	// What each button calls when it is clicked.
	public static readonly Dictionary<GameObject, Action> clicks = new Dictionary<GameObject, Action> ();

	/// <summary>
	/// Clicks are cleared first because their keys are the last build's buttons. The ScoreSaver is
	/// made only once: its Start marks it kept across loads, so on a rebuild Find sees the old one
	/// and mode is not set again.
	/// </summary>
	public static void Build (int mode)
	{
		clicks.Clear ();
		if (GameObject.Find ("ScoreSaver") == null)
		{
			new GameObject ("ScoreSaver").AddComponent<ScoreSaver> ().mode = mode;
		}
		GameObject player = Box (Make ("Player", null, 0, 1, 0), 0.8f, 1.6f, 0.8f);
		player.AddComponent<PlayerController> ().speed = 10;
		// The camera must be the player's child, because CameraController turns its parent for yaw
		// and itself for pitch. At local y 0.8 it sits 1.8 up in the world.
		GameObject cam = Make ("Main Camera", player.transform, 0, 0.8f, 0);
		cam.AddComponent<CameraController> ().sensitivity = 1;
		// As the camera's child, the held arrow aims where the camera looks, and each fired copy
		// starts from its world position and rotation.
		GameObject arrow = Body (Make ("Elven Long Bow Arrow", cam.transform, 0, -0.2f, 0.5f), 0.3f, 2);
		ArrowController bow = arrow.AddComponent<ArrowController> ();
		bow.isOriginal = true;
		bow.speed = 20;

		GameObject canvas = Make ("InGameCanvas", null);
		canvas.AddComponent<UIController> ().cam = cam;
		MenuController menu = canvas.AddComponent<MenuController> ();
		menu.player = player;
		menu.cam = cam;
		// Hidden objects are skipped by GameObject.Find, so their buttons can't be clicked until a
		// script shows the parent.
		menu.plane = Hidden (Make ("Plane", canvas.transform));
		GameObject pause = Hidden (Make ("Menu", canvas.transform));
		// The game-over panel has an "MM" button too. A click takes the first active one in
		// creation order, so while both are shown, this one gets it.
		clicks [Make ("MM", pause.transform)] = menu.MM;
		clicks [Make ("Options", pause.transform)] = menu.Options;
		clicks [Make ("Cancel", pause.transform)] = menu.Cancel;
		GameObject over = Hidden (Make ("Game Over", canvas.transform));
		GameOverSubmit submit = over.AddComponent<GameOverSubmit> ();
		submit.MM = Make ("MM", over.transform);
		submit.TI = Make ("TI", over.transform);
		submit.Sub = Make ("Sub", over.transform);
		submit.initials = submit.TI.AddComponent<Text> ();
		submit.scoreDisplay = Make ("Score", over.transform).AddComponent<Text> ();
		clicks [submit.MM] = submit.Mm;
		clicks [submit.Sub] = submit.Submit;
		Make ("Fade", canvas.transform).AddComponent<Animator> ();

		GameObject enemies = Make ("enemies", null);
		// The sixth argument of Make is yaw, so this camera is turned 180 degrees on its mount at
		// (3, 1, -4). Enemies and drones go on layer 8.
		BasicEnemyController sweep = Body (Make ("Security Camera", Make ("Camera Mount", enemies.transform, 3, 1, -4).transform, 0, 0, 0, 180), 0.6f, 8).AddComponent<BasicEnemyController> ();
		sweep.enemyType = "horiz";
		sweep.subType = "right";
		sweep.duration = 5;
		BasicEnemyController blink = Body (Make ("Blink Light", Make ("Blink Mount", enemies.transform, -6, 4, 8).transform, 0, 0, 0, 0, 90), 0.6f, 8).AddComponent<BasicEnemyController> ();
		blink.enemyType = "blink";
		blink.subType = "on";
		blink.duration = 5;
		blink.light = Make ("Glow", blink.transform);
		blink.light.AddComponent<Light> ();
		GameObject laserDrone = Drone ("Laser Drone", enemies, 6, 1, 8, 180, "f", true);
		Laser laser = Box (Make ("Laser", laserDrone.transform, 0, 0, 0.5f), 0.3f, 0.3f, 0.3f, 8).AddComponent<Laser> ();
		laser.Flat = laserDrone;
		laser.gameObject.AddComponent<LineRenderer> ();
		GameObject spotDrone = Drone ("Spot Drone", enemies, -6, 4, 14, 0, "N", false);
		flatten spot = Box (Make ("Spotlight", spotDrone.transform, 0, -0.5f), 0.3f, 0.3f, 0.3f, 8).AddComponent<flatten> ();
		spot.Flat = spotDrone;
		Make ("Spot", spot.transform).AddComponent<Light> ().spotAngle = 40;

		GameObject door = Box (Make ("Door", null, 0, 1, 16), 2, 2, 0.2f);
		DoorController exit = door.AddComponent<DoorController> ();
		exit.player = player;
		exit.enemies = enemies;
		exit.light = Make ("Door Light", door.transform, 0, 1.5f, 0).AddComponent<Light> ();
		KeyController key = Make ("Key", null, 0, 1, 6).AddComponent<KeyController> ();
		key.door = door;
		key.player = player;
		key.enemies = enemies;

		ElevatorController lift = Box (Make ("Elevator", null, 10, 0, 4), 3, 0.2f, 3).AddComponent<ElevatorController> ();
		lift.delay = 1;
		lift.speed = 10;
		lift.duration = 1;
		lift.up = true;
		GameObject fan = Make ("Fan", null, -3, 1.5f, 0);
		Make ("Base", fan.transform, 0, -1, 0, 0, -90);
		GameObject blades = Box (Make ("Blades", fan.transform), 1, 2, 2);
		blades.GetComponent<Collider> ().isTrigger = true;
		blades.AddComponent<FanController> ();
		Box (Make ("Wall", null, 6, 1.5f, -2), 4, 3, 0.5f).AddComponent<BlankScript> ();
	}

	/// <summary>
	/// The parent is set before the local values, so x, y and z are offsets from it and the turn is
	/// relative to it. Euler takes pitch first, then yaw, with no roll.
	/// </summary>
	static GameObject Make (string name, Transform parent, float x = 0, float y = 0, float z = 0, float yaw = 0, float pitch = 0)
	{
		GameObject made = new GameObject (name);
		made.transform.parent = parent;
		made.transform.localPosition = new Vector3 (x, y, z);
		made.transform.localRotation = Quaternion.Euler (pitch, yaw, 0);
		return made;
	}

	static GameObject Box (GameObject made, float width, float height, float depth, int layer = 0)
	{
		made.transform.localScale = new Vector3 (width, height, depth);
		made.layer = layer;
		made.AddComponent<Collider> ();
		return made;
	}

	// A box that moves by its velocity, and falls once its gravity is turned on.
	static GameObject Body (GameObject made, float size, int layer)
	{
		Box (made, size, size, size, layer).AddComponent<Rigidbody> ().useGravity = false;
		return made;
	}

	static GameObject Drone (string name, GameObject enemies, float x, float y, float z, float yaw, string path, bool autoReturn)
	{
		GameObject drone = Body (Make (name, enemies.transform, x, y, z, yaw), 0.8f, 8);
		DroneController flight = drone.AddComponent<DroneController> ();
		flight.path = path;
		flight.autoReturn = autoReturn;
		flight.speed = 5;
		flight.segmentDuration = 1;
		return drone;
	}

	static GameObject Hidden (GameObject made)
	{
		made.SetActive (false);
		return made;
	}
}

public static class Program
{
	// Each line of standard input is one frame: the keys held, look:X,Y, type:TEXT and click:NAME.
	public static void Main (string[] args)
	{
		// The mode indexes ScoreSaver's table of three modes, so it should be 0, 1 or 2. An
		// argument that is not a number makes int.Parse throw.
		int mode = args.Length > 0 ? int.Parse (args [0]) : 0;
		Level.Build (mode);
		string line;
		while ((line = Console.ReadLine ()) != null)
		{
			List<string> keys = new List<string> ();
			float x = 0, y = 0;
			// For example, "w mouse0 look:1.5,-2" holds w, presses the left button and moves the
			// mouse 1.5 on X and -2 on Y. Typed text can't hold a space.
			foreach (string word in line.Split (' ', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = word.Split (':', 2);
				if (parts [0] == "look")
				{
					string[] by = parts [1].Split (',');
					x = float.Parse (by [0], CultureInfo.InvariantCulture);
					y = float.Parse (by [1], CultureInfo.InvariantCulture);
				}
				else if (parts [0] == "type" && GameObject.Find ("TI") != null)
				{
					GameObject.Find ("TI").GetComponent<Text> ().text = parts [1];
				}
				else if (parts [0] == "click")
				{
					GameObject shown = GameObject.Find (parts [1]);
					if (shown != null && Level.clicks.ContainsKey (shown))
					{
						Level.clicks [shown] ();
					}
				}
				else
				{
					keys.Add (word);
				}
			}
			// EndFrame keeps these keys as the previous frame's, so GetKeyDown fires only on the
			// first of consecutive lines that hold a key.
			Input.Set (keys, x, y);
			Engine.Step ();
			// A load removes every object that is not kept, the player included. "Main Menu" ends
			// the run; any other load, such as LoadLevel (1), which names the level "1", rebuilds
			// this level.
			if (GameObject.Find ("Player") == null)
			{
				if (Application.loadedLevelName == "Main Menu")
				{
					Console.WriteLine ("level Main Menu");
					return;
				}
				Level.Build (mode);
			}
			Console.WriteLine (Seen ());
		}
	}

	// What a player would see of the frame.
	static string Seen ()
	{
		// FindChild reaches the hidden panels that Find would skip. The player, canvas, door light
		// and ScoreSaver must be active, or this throws.
		Transform player = GameObject.Find ("Player").transform;
		GameObject canvas = GameObject.Find ("InGameCanvas");
		Transform over = canvas.transform.FindChild ("Game Over");
		// facing is the player's yaw in [0, 360). Line breaks in the score text are replaced so
		// each frame prints on one line.
		return string.Format (CultureInfo.InvariantCulture, "player {0:0.0} {1:0.0} {2:0.0} facing {3:0} | door {4} | menu {5} | game over {6} | fade {7} | {8} | score {9} | level {10}",
			player.position.x, player.position.y, player.position.z, player.eulerAngles.y,
			GameObject.Find ("Door Light").GetComponent<Light> ().color == Color.green ? "green" : "red",
			Shown (canvas.transform.FindChild ("Menu")), Shown (over),
			canvas.transform.FindChild ("Fade").GetComponent<Animator> ().GetBool ("Fade") ? "shown" : "off",
			over.gameObject.activeSelf ? over.GetComponent<GameOverSubmit> ().scoreDisplay.text.Replace ("\n", " ") : "",
			GameObject.Find ("ScoreSaver").GetComponent<ScoreSaver> ().score, Application.loadedLevelName);
	}

	static string Shown (Transform part)
	{
		return part.gameObject.activeInHierarchy ? "shown" : "off";
	}
}
