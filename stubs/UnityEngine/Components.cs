// Stand-in for the Unity engine: the light, animator, line and text components, holding their values.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Light : Behaviour
	{
		public Color color;
		public float spotAngle;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool> ();

		public void SetBool (string name, bool value)
		{
			bools [name] = value;
		}

		public bool GetBool (string name) => bools.TryGetValue (name, out bool value) && value;
	}

	public class LineRenderer : Behaviour
	{
		readonly Vector3[] positions = new Vector3[2];
		/// <summary>
		/// Unity's isVisible needs a camera to see the renderer; this stub only checks enabled and
		/// active.
		/// </summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy;

		public void SetPosition (int index, Vector3 position)
		{
			positions [index] = position;
		}

		public Vector3 GetPosition (int index) => positions [index];
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}
}
