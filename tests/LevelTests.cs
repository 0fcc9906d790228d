/*
 * Drives the example level frame by frame and checks movement, detection, enemy takedowns, doors,
 * drones, menus and score keeping against fixed expected values. The constructor resets the
 * engine, points saved data at a fresh temporary folder and builds level 0, so each test starts
 * from the same scene and an empty high-score store. The helpers hold input for a run of frames,
 * apply one mouse look, find components by object name, move objects and take enemies down. Tests
 * combine them and then assert on transforms, flags, light colours and the loaded level. Parallel
 * runs are disabled because the engine, input, scene lookups and data path are all reached through
 * static members.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test builds the example's level in the stand-in's one scene and runs its frames.
public class LevelTests
{
	public LevelTests ()
	{
		Engine.Reset ();
		// Each test gets its own new temporary folder as the data path, so high scores saved by
		// one test cannot show up in another test's tables.
		Application.persistentDataPath = Directory.CreateTempSubdirectory ().FullName;
		Level.Build (0);
	}

	/// <summary>
	/// The keys are set once and held for every one of the count frames, with zero mouse movement;
	/// a count of 0 only changes the input.
	/// </summary>
	static void Frames (int count, params string[] keys)
	{
		Input.Set (keys, 0, 0);
		for (int i = 0; i < count; i++)
		{
			Engine.Step ();
		}
	}

	/// <summary>
	/// Runs one frame with the given mouse deltas and no keys; the next Frames call sets the deltas
	/// back to zero.
	/// </summary>
	static void Look (float x, float y)
	{
		Input.Set (new string[0], x, y);
		Engine.Step ();
	}

	static bool Over => GameObject.Find ("Game Over") != null;

	/// <summary>
	/// Throws if no object has the name, since Find's null result is dereferenced.
	/// </summary>
	static T Get<T> (string name) where T : Component => GameObject.Find (name).GetComponent<T> ();

	static Transform Place (string name, float x, float y, float z)
	{
		Transform moved = GameObject.Find (name).transform;
		moved.position = new Vector3 (x, y, z);
		return moved;
	}

	/// <summary>
	/// Drones are checked first; any other name must carry a BasicEnemyController or the call fails
	/// on null.
	/// </summary>
	static void TakeDown (string name)
	{
		GameObject enemy = GameObject.Find (name);
		if (enemy.GetComponent<DroneController> () != null)
			enemy.GetComponent<DroneController> ().deactivate ();
		else
			enemy.GetComponent<BasicEnemyController> ().deactivate ();
	}

	[Fact]
	public void ScoreIsKeptAcrossLevelsAndHighScoresAcrossRuns ()
	{
		Frames (1);
		ScoreSaver saver = Get<ScoreSaver> ("ScoreSaver");
		// Three scores are saved out of order in mode 1; the reload below expects them sorted high
		// to low, the two unused slots at 0 and mode 0's row untouched.
		foreach ((int score, string initials) in new[] { (100, "AAA"), (300, "BBB"), (200, "CCC") })
		{
			saver.score = score;
			saver.saveScore (initials, 1);
		}
		saver.score = 700;
		// Loading level 3 removes the player, but the ScoreSaver keeps the in-run score of 700.
		Application.LoadLevel (3);
		Frames (1);
		Assert.Null (GameObject.Find ("Player"));
		Assert.Equal (700, Get<ScoreSaver> ("ScoreSaver").score);
		// A fresh ScoreSaver reads the table back through passData, so the saved scores outlive
		// the component that wrote them.
		HighScores table = new GameObject ("Next Run").AddComponent<ScoreSaver> ().passData (1);
		Assert.Equal (new[] { 300, 200, 100, 0, 0 }, new[] { table.scores [1, 0], table.scores [1, 1], table.scores [1, 2], table.scores [1, 3], table.scores [1, 4] });
		Assert.Equal ("CCC", table.initials [1, 1]);
		Assert.Equal (0, table.scores [0, 0]);
	}

	[Fact]
	public void WalkingAndLookingStopWhileDetected ()
	{
		Transform player = Get<Transform> ("Player");
		// Ten frames of "w" move 2 units, 0.2 per frame; the pause test's 5 frames giving 1 unit
		// agree.
		Frames (10, "w");
		Assert.Equal (2, player.position.z, 3);
		// Yaw 90 turns forward onto +x, so 5 more frames add 1 to x and leave z at 2; pitch 30
		// shows on the camera as 360 − 30 = 330.
		Look (90, 30);
		Frames (5, "w");
		Assert.Equal (1, player.position.x, 3);
		Assert.Equal (2, player.position.z, 3);
		Assert.Equal (330, Get<Transform> ("Main Camera").localRotation.eulerAngles.x, 1);
		// Both the player and camera flags are set, and afterwards neither the yaw nor x changes
		// despite the new look and keys.
		Get<PlayerController> ("Player").detected = true;
		Get<CameraController> ("Main Camera").detected = true;
		Look (90, 0);
		Frames (5, "w");
		Assert.Equal (90, player.eulerAngles.y, 1);
		Assert.Equal (1, player.position.x, 3);
	}

	[Fact]
	public void BowFiresACopyThatTakesDownAnEnemyAndADrone ()
	{
		Place ("Spot Drone", 0, 1.6f, 5);
		Place ("Security Camera", 0, 1.6f, 9);
		Frames (1);
		Frames (1, "mouse0");
		// Firing spawns a clone with isOriginal false, while the scene's arrow keeps isOriginal
		// true.
		ArrowController fired = Get<ArrowController> ("Elven Long Bow Arrow(Clone)");
		Assert.False (fired.isOriginal);
		Assert.True (Get<ArrowController> ("Elven Long Bow Arrow").isOriginal);
		Frames (30);
		Assert.True (Get<BasicEnemyController> ("Security Camera").isDown);
		Assert.True (Get<DroneController> ("Spot Drone").isDown);
		Assert.True (Get<flatten> ("Spotlight").isDown);
	}

	[Fact]
	public void LeftSweepGoesOutAndEndsEachCycleWhereItBegan ()
	{
		BasicEnemyController sweep = Get<BasicEnemyController> ("Security Camera");
		// With duration 1 the yaw falls from 180 to 177 in 10 frames and is back at 180 after 21;
		// 63 more frames, three full cycles, end at 180 again.
		sweep.subType = "left";
		sweep.duration = 1;
		Frames (10);
		Assert.Equal (177, sweep.transform.eulerAngles.y, 0.1f);
		Frames (11);
		Assert.Equal (180, sweep.transform.eulerAngles.y, 0.1f);
		Frames (21 * 3);
		Assert.Equal (180, sweep.transform.eulerAngles.y, 0.1f);
	}

	[Fact]
	public void LaserCatchesThePlayerInItsBeamOnTheFirstFrame ()
	{
		// One frame in the laser's beam is enough for game over and the player's detected flag.
		Place ("Player", 6, 1, 3);
		Frames (1);
		Assert.True (Over);
		Assert.True (Get<PlayerController> ("Player").detected);
	}

	[Fact]
	public void InterfaceTurnsLikeTheCamera ()
	{
		Look (90, 0);
		Frames (1);
		Assert.Equal (90, Get<Transform> ("InGameCanvas").eulerAngles.y, 0.5f);
	}

	[Fact]
	public void AutoReturnRetracesAPathWithATurn ()
	{
		// Sampling 292 frames apart gives the same position within 0.02, so the out-and-back loop
		// of "fR" repeats with that period.
		Get<DroneController> ("Laser Drone").path = "fR";
		Frames (291);
		Vector3 looped = Get<Transform> ("Laser Drone").position;
		Frames (292);
		Assert.Equal (0, Vector3.Distance (looped, Get<Transform> ("Laser Drone").position), 0.02f);
	}

	[Fact]
	public void CameraSpotsThePlayerInItsConeAndEndsTheRun ()
	{
		// Detection sets the flags on player, camera and menu and frees the cursor, and Escape
		// afterwards no longer opens the pause menu.
		Place ("Player", 3, 1, -10);
		Frames (1);
		Assert.True (Over);
		Assert.True (Get<PlayerController> ("Player").detected && Get<CameraController> ("Main Camera").detected && Get<MenuController> ("InGameCanvas").detected);
		Assert.True (Cursor.visible && Cursor.lockState == CursorLockMode.None);
		Frames (1, "escape");
		Assert.Null (GameObject.Find ("Menu"));
	}

	[Fact]
	public void SpotNeedsTheConeAndAClearLine ()
	{
		// At x 9 the player stays unseen for 60 frames; at x 3 a wall at z -7 blocks the view
		// until it is moved away.
		Place ("Player", 9, 1, -10);
		Frames (60);
		Assert.False (Over);
		Place ("Player", 3, 1, -10);
		Transform wall = Place ("Wall", 3, 1, -7);
		Frames (5);
		Assert.False (Over);
		wall.position = new Vector3 (20, 0, 0);
		Frames (1);
		Assert.True (Over);
	}

	[Fact]
	public void WrongTypeSubtypeOrLetterIsLoggedAndNothingMoves ()
	{
		// Console output is captured so the messages printed for the bad settings can be read.
		StringWriter log = new StringWriter ();
		System.Console.SetOut (log);
		Get<BasicEnemyController> ("Security Camera").enemyType = "spin";
		BasicEnemyController blink = Get<BasicEnemyController> ("Blink Light");
		blink.enemyType = "vert";
		blink.subType = "sideways";
		Get<DroneController> ("Laser Drone").path = "x";
		Frames (10);
		Assert.Contains ("Wrong Type for Security Camera", log.ToString ());
		Assert.Contains ("Wrong Subtype for Blink Light", log.ToString ());
		Assert.Contains ("The only characters", log.ToString ());
		// The expected values are the starting poses: camera yaw 180, light pitch 90, drone z 8.
		Assert.Equal (180, Get<Transform> ("Security Camera").eulerAngles.y, 0.01f);
		Assert.Equal (90, blink.transform.eulerAngles.x, 0.1f);
		Assert.Equal (8, Get<Transform> ("Laser Drone").position.z, 0.001f);
	}

	[Fact]
	public void BlinkingLightSpotsOnlyWhileItsLightIsOn ()
	{
		// For the first 50 frames the light is off and the player in range goes unseen; frame 51
		// brings "Glow" and ends the run.
		Place ("Player", -6, 1, 8);
		Frames (50);
		Assert.False (Over);
		Assert.Null (GameObject.Find ("Glow"));
		Frames (1);
		Assert.True (Over);
		Assert.NotNull (GameObject.Find ("Glow"));
	}

	[Fact]
	public void DownedEnemyFallsAndStopsSweepingAndSpotting ()
	{
		Frames (1);
		Transform enemy = Get<Transform> ("Security Camera");
		// The yaw is read after one frame of sweeping, so the later equality shows the sweep
		// stopped at the takedown.
		float yaw = enemy.eulerAngles.y;
		TakeDown ("Security Camera");
		Place ("Player", 3, 1, -10);
		Frames (20);
		Assert.True (enemy.position.y < 0.5f);
		Assert.Equal (yaw, enemy.eulerAngles.y, 0.01f);
		Assert.False (Over);
	}

	[Theory]
	[InlineData (0, 2997)]
	[InlineData (1, 3997)]
	public void OpenDoorAddsTheModeBaseLessWholeSecondsAndLoadsALevel (int mode, int score)
	{
		// The mode is set before the first frame; the two cases differ by exactly 1000, so only
		// the base depends on the mode.
		Get<ScoreSaver> ("ScoreSaver").mode = mode;
		Frames (1);
		DoorController door = Get<DoorController> ("Door");
		Assert.Equal (Color.red, door.light.color);
		door.isOpen = true;
		// Fades begun at frames 143 and 144 would end in the same frame.
		Frames (142);
		Assert.Equal (Color.green, door.light.color);
		// Standing at z 15 by the open door starts the fade, and 60 frames later a level from 1 to
		// 9 is loaded with the score added.
		Place ("Player", 0, 1, 15);
		Frames (1);
		Assert.True (Get<Animator> ("Fade").GetBool ("Fade"));
		Frames (60);
		Assert.Null (GameObject.Find ("Player"));
		Assert.InRange (Application.loadedLevel, 1, 9);
		Assert.Equal (score, Get<ScoreSaver> ("ScoreSaver").score);
	}

	[Theory]
	[InlineData ("Security Camera")]
	[InlineData ("Laser Drone")]
	[InlineData ("Spot Drone")]
	public void ModeTwoDoorStaysShutWhileAnyDetectorIsUp (string last)
	{
		Get<ScoreSaver> ("ScoreSaver").mode = 2;
		Frames (1);
		// Every detector but one is taken down; the door stays red until that last one falls,
		// whichever of the three it is.
		foreach (string enemy in new[] { "Security Camera", "Blink Light", "Laser Drone", "Spot Drone" })
			if (enemy != last)
				TakeDown (enemy);
		Frames (1);
		Assert.Equal (Color.red, Get<Light> ("Door Light").color);
		TakeDown (last);
		Frames (1);
		Assert.Equal (Color.green, Get<Light> ("Door Light").color);
	}

	[Fact]
	public void KeyOpensTheDoorAndATrapKeyWakesTheEnemies ()
	{
		Get<DoorController> ("Door").isOpen = true;
		Get<KeyController> ("Key").isTrap = true;
		GameObject.Find ("enemies").SetActive (false);
		Frames (1);
		Assert.Equal (Color.red, Get<Light> ("Door Light").color);
		// Setting isOpen alone left the light red; picking up the key at z 4.5 turns it green,
		// removes the key and, as a trap, re-enables the disabled enemies.
		Place ("Player", 0, 1, 4.5f);
		Frames (2);
		Assert.Equal (Color.green, Get<Light> ("Door Light").color);
		Assert.Null (GameObject.Find ("Key"));
		Assert.NotNull (GameObject.Find ("enemies"));
	}

	[Fact]
	public void DroneFollowsItsLettersAndWrapsAround ()
	{
		DroneController drone = Get<DroneController> ("Laser Drone");
		// With autoReturn off the letters repeat from the start; each 101-frame step lands one
		// frame past a segment end, giving the 0.01 offsets.
		drone.path = "ru";
		drone.autoReturn = false;
		Frames (100);
		Assert.Equal (5, drone.transform.position.x, 0.001f);
		Frames (101);
		Assert.Equal (2.01f, drone.transform.position.y, 0.001f);
		Frames (101);
		Assert.Equal (3.99f, drone.transform.position.x, 0.001f);
	}

	[Fact]
	public void DownedDronesStopTheirLaserAndSpotlight ()
	{
		Frames (1);
		TakeDown ("Laser Drone");
		TakeDown ("Spot Drone");
		// Neither standing in the laser's spot nor under the spot drone ends the run, and the
		// laser's line is switched off.
		Place ("Player", 6, 1, 3);
		Frames (2);
		Place ("Player", -6, 1, 22);
		Frames (2);
		Assert.False (Over);
		Assert.False (Get<LineRenderer> ("Laser").enabled);
	}

	[Fact]
	public void ElevatorWaitsItsDelayThenGoesUpAndBack ()
	{
		Transform lift = Get<Transform> ("Elevator");
		// For 11 frames the lift is still at 0; 100 frames later it is at 2, and after another 100
		// it is back at 0.
		Frames (11);
		Assert.Equal (0, lift.position.y);
		Frames (100);
		Assert.Equal (2, lift.position.y, 0.001f);
		Frames (100);
		Assert.Equal (0, lift.position.y, 0.001f);
	}

	[Fact]
	public void FanPushesOnlyFiredArrowsAndTakesThePushBackOnExit ()
	{
		Place ("Player", -3, 0, -0.5f);
		// The unfired arrow stays still beside the fan for 5 frames.
		Frames (5);
		Assert.Equal (0, Get<Rigidbody> ("Elven Long Bow Arrow").velocity.magnitude);
		Frames (1, "mouse0");
		Rigidbody fired = Get<Rigidbody> ("Elven Long Bow Arrow(Clone)");
		float inside = 0;
		for (int i = 0; i < 10; i++)
		{
			Engine.Step ();
			inside = System.Math.Max (inside, fired.velocity.y);
		}
		Assert.True (inside > 0);
		// After the arrow leaves, its upward speed equals the peak less one frame of deltaTime, so
		// the fan's push is gone on exit.
		Assert.Equal (inside - Time.deltaTime, fired.velocity.y, 0.0001f);
	}

	[Fact]
	public void LaserBeamStopsOnlyAtLayersZeroAndThree ()
	{
		Place ("Player", 6, 1, -5);
		Frames (1);
		// The beam's end is expected at z 9.24; with the wall on layer 3 it still blocks, while on
		// layer 8 the beam reaches the player.
		Assert.Equal (9.24f, Get<LineRenderer> ("Laser").GetPosition (1).z, 0.001f);
		GameObject.Find ("Wall").layer = 3;
		Frames (1);
		Assert.False (Over);
		GameObject.Find ("Wall").layer = 8;
		Frames (1);
		Assert.True (Over);
	}

	[Fact]
	public void SpotlightConeIsHalfItsSpotAngleAndLayersZeroAndThreeBlockIt ()
	{
		Place ("Player", -6, 1, 20);
		Frames (1);
		Assert.False (Over);
		// Widening spotAngle to 50 brings the player into the cone, but the wall on its starting
		// layer blocks until it is moved to layer 8.
		Get<Light> ("Spot").spotAngle = 50;
		Transform wall = Place ("Wall", -6, 1.5f, 17);
		Frames (1);
		Assert.False (Over);
		wall.gameObject.layer = 8;
		Frames (1);
		Assert.True (Over);
	}

	[Fact]
	public void PauseMenuFreezesPlayAndItsButtonsResumeOrLeave ()
	{
		MenuController menu = Get<MenuController> ("InGameCanvas");
		Frames (1, "escape");
		Assert.NotNull (GameObject.Find ("Menu"));
		// While the menu is open, 5 frames of "w" leave z at 0; after Cancel the same input moves
		// 1.
		Frames (5, "w");
		Assert.Equal (0, Get<Transform> ("Player").position.z);
		menu.Cancel ();
		Frames (5, "w");
		Assert.Equal (1, Get<Transform> ("Player").position.z, 0.001f);
		// Holding "[" and "]" together sets the player's detected flag.
		Frames (1, "[", "]");
		Assert.True (Get<PlayerController> ("Player").detected);
		menu.Options ();
		Assert.Null (GameObject.Find ("Menu"));
		Get<ScoreSaver> ("ScoreSaver").score = 500;
		// MM resets the score to 0 and loads "Main Menu" once a frame has run.
		menu.MM ();
		Frames (1);
		Assert.Equal (0, Get<ScoreSaver> ("ScoreSaver").score);
		Assert.Equal ("Main Menu", Application.loadedLevelName);
	}

	[Fact]
	public void ScoreAboveTheFifthBestIsSubmittedToTheTable ()
	{
		// Against an empty mode 0 table any positive score beats fifth place at 0, so the name
		// field and submit button show instead of the main menu button.
		Get<ScoreSaver> ("ScoreSaver").score = 100;
		Place ("Player", 3, 1, -10);
		Frames (2);
		Assert.True (GameObject.Find ("TI") != null && GameObject.Find ("Sub") != null && GameObject.Find ("MM") == null);
		Assert.EndsWith ("A new High Score!", Get<Text> ("Score").text);
		Get<Text> ("TI").text = "ABC";
		Get<GameOverSubmit> ("Game Over").Submit ();
		Frames (1);
		HighScores table = Get<ScoreSaver> ("ScoreSaver").passData (0);
		Assert.Equal ((100, "ABC"), (table.scores [0, 0], table.initials [0, 0]));
		Assert.Equal (0, Get<ScoreSaver> ("ScoreSaver").score);
		Assert.Equal ("Main Menu", Application.loadedLevelName);
	}

	[Fact]
	public void ScoreEqualToTheFifthBestIsNoHighScore ()
	{
		ScoreSaver saver = Get<ScoreSaver> ("ScoreSaver");
		saver.score = 50;
		// Five saves of 50 fill the table, so a run scoring 50 only ties fifth place and gets the
		// plain message.
		for (int i = 0; i < 5; i++)
			saver.saveScore ("X", 0);
		Place ("Player", 3, 1, -10);
		Frames (2);
		Assert.True (GameObject.Find ("MM") != null && GameObject.Find ("Sub") == null);
		Assert.Equal ("Your score was 50", Get<Text> ("Score").text);
		Get<GameOverSubmit> ("Game Over").Mm ();
		Assert.Equal (0, saver.score);
	}
}
