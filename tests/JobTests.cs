using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test builds the example's level in the stand-in's one scene and runs its frames.
public class JobTests
{
	public JobTests ()
	{
		Engine.Reset ();
		Application.persistentDataPath = Directory.CreateTempSubdirectory ().FullName;
		Level.Build (0);
	}

	static void Frames (int count, params string[] keys)
	{
		Input.Set (keys, 0, 0);
		for (int i = 0; i < count; i++)
		{
			Engine.Step ();
		}
	}

	static void Look (float x, float y)
	{
		Input.Set (new string[0], x, y);
		Engine.Step ();
	}

	static T Get<T> (string name) where T : Component => GameObject.Find (name).GetComponent<T> ();

	static Transform Place (string name, float x, float y, float z)
	{
		Transform moved = GameObject.Find (name).transform;
		moved.position = new Vector3 (x, y, z);
		return moved;
	}

	[Fact]
	public void ScoreIsKeptAcrossLevelsAndHighScoresAcrossRuns ()
	{
		Frames (1);
		ScoreSaver saver = Get<ScoreSaver> ("ScoreSaver");
		foreach ((int score, string initials) in new[] { (100, "AAA"), (300, "BBB"), (200, "CCC") })
		{
			saver.score = score;
			saver.saveScore (initials, 1);
		}
		saver.score = 700;
		Application.LoadLevel (3);
		Frames (1);
		Assert.Null (GameObject.Find ("Player"));
		Assert.Equal (700, Get<ScoreSaver> ("ScoreSaver").score);
		HighScores table = new GameObject ("Next Run").AddComponent<ScoreSaver> ().passData (1);
		Assert.Equal (new[] { 300, 200, 100, 0, 0 }, new[] { table.scores [1, 0], table.scores [1, 1], table.scores [1, 2], table.scores [1, 3], table.scores [1, 4] });
		Assert.Equal ("CCC", table.initials [1, 1]);
		Assert.Equal (0, table.scores [0, 0]);
	}

	[Fact]
	public void WalkingAndLookingStopWhileDetected ()
	{
		Frames (10, "w");
		Assert.Equal (2, GameObject.Find ("Player").transform.position.z, 3);
		Look (90, 30);
		Frames (5, "w");
		Transform player = GameObject.Find ("Player").transform;
		Assert.Equal (1, player.position.x, 3);
		Assert.Equal (2, player.position.z, 3);
		Assert.Equal (330, Get<Transform> ("Main Camera").localRotation.eulerAngles.x, 1);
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
		sweep.subType = "left";
		sweep.duration = 1;
		Frames (11);
		Assert.Equal (176.7f, sweep.transform.eulerAngles.y, 0.1f);
		Frames (11);
		float begun = sweep.transform.eulerAngles.y;
		Frames (21 * 3);
		Assert.Equal (begun, sweep.transform.eulerAngles.y, 0.1f);
	}

	[Fact]
	public void LaserCatchesThePlayerInItsBeamOnTheFirstFrame ()
	{
		Place ("Player", 6, 1, 3);
		Frames (1);
		Assert.NotNull (GameObject.Find ("Game Over"));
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
		Get<DroneController> ("Laser Drone").path = "fR";
		Frames (291);
		Vector3 looped = Get<Transform> ("Laser Drone").position;
		Frames (292);
		Assert.Equal (0, Vector3.Distance (looped, Get<Transform> ("Laser Drone").position), 0.02f);
	}
}
