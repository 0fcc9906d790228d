// Stand-in for the Unity engine: the frame loop, time, input, the cursor, level loads and the log.
// Engine is not a Unity API: the host calls Engine.Step () for each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		static readonly List<(MonoBehaviour owner, IEnumerator routine, float wake, int from)> routines = new List<(MonoBehaviour, IEnumerator, float, int)> ();
		internal static int frame;
		internal static (int index, string name)? load;

		internal static List<T> Live<T> () where T : Component => objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<T> ()).ToList ();

		// One frame: Start, FixedUpdate, physics, Update, coroutines, then a level load if one was asked for.
		public static void Step ()
		{
			Tell ("Start", true);
			Tell ("FixedUpdate", false);
			Physics.Step ();
			Tell ("Update", false);
			foreach (var waiting in routines.ToList ())
				if (waiting.from < frame && Time.time >= waiting.wake && routines.Remove (waiting))
					Resume (waiting.owner, waiting.routine);
			if (load != null)
			{
				objects.RemoveAll (o => !o.Root.kept);
				routines.RemoveAll (r => !objects.Contains (r.owner.gameObject));
				(Application.loadedLevel, Application.loadedLevelName) = load.Value;
				load = null;
			}
			Input.EndFrame ();
			frame++;
		}

		// Start goes once to each script not started yet, the other messages to the started ones.
		static void Tell (string message, bool starting)
		{
			foreach (MonoBehaviour script in Live<MonoBehaviour> ())
				if (script.enabled && script.gameObject.activeInHierarchy && script.started != starting)
				{
					script.started = true;
					script.Call (message, null);
				}
		}

		internal static void Resume (MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext ())
				routines.Add ((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), frame));
		}

		// Empties the scene, for tests.
		public static void Reset ()
		{
			objects.Clear ();
			routines.Clear ();
			Physics.Reset ();
			frame = 0;
			load = null;
			(Application.loadedLevel, Application.loadedLevelName) = (0, "");
			Input.Set (new string[0], 0, 0);
			Input.EndFrame ();
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Time
	{
		public const float deltaTime = 0.02f;
		public static float time => Engine.frame * deltaTime;
	}

	public enum KeyCode { LeftBracket, RightBracket }

	public static class Input
	{
		static HashSet<string> held = new HashSet<string> (), before = new HashSet<string> ();
		static float mouseX, mouseY;

		// The host says which keys ("w", "escape", "[", "mouse0", …) are held this frame and how far the mouse moved.
		public static void Set (IEnumerable<string> keys, float x, float y)
		{
			held = new HashSet<string> (keys);
			mouseX = x;
			mouseY = y;
		}

		internal static void EndFrame ()
		{
			before = held;
			mouseX = mouseY = 0;
		}

		static float Held (string key) => held.Contains (key) ? 1 : 0;

		public static bool GetKey (KeyCode key) => held.Contains (key == KeyCode.LeftBracket ? "[" : "]");

		public static bool GetKeyDown (string name) => held.Contains (name) && !before.Contains (name);

		public static bool GetMouseButtonDown (int button) => GetKeyDown ("mouse" + button);

		public static float GetAxis (string axisName) => axisName switch
		{
			"Horizontal" => Held ("d") - Held ("a"),
			"Vertical" => Held ("w") - Held ("s"),
			"Mouse X" => mouseX,
			"Mouse Y" => mouseY,
			_ => 0
		};
	}

	public enum CursorLockMode { None, Locked }

	public static class Cursor
	{
		public static CursorLockMode lockState;
		public static bool visible = true;
	}

	public static class Application
	{
		public static string persistentDataPath = Directory.GetCurrentDirectory ();
		public static int loadedLevel;
		public static string loadedLevelName = "";

		// As in Unity, the scene is replaced at the end of the frame; scenes are not written, so it comes up empty.
		public static void LoadLevel (int index)
		{
			Engine.load = (index, index.ToString ());
		}

		public static void LoadLevel (string name)
		{
			Engine.load = (-1, name);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}

		// There is no renderer: nothing is drawn.
		public static void DrawRay (Vector3 start, Vector3 dir)
		{
		}
	}
}
