// Stand-in for the Unity engine: objects, their components and the transform tree.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// Copies the object with its components and children.
		public static GameObject Instantiate (GameObject original)
		{
			GameObject copy = original.Clone ();
			copy.name += "(Clone)";
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			return copy;
		}

		public static void DontDestroyOnLoad (GameObject target)
		{
			target.kept = true;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool kept;
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value)
		{
			// Only the flag changes here; Unity would also send OnEnable or OnDisable.
			activeSelf = value;
		}

		/// <summary>
		/// Unlike Unity, a name with slashes is not read as a path, so it must equal one object's
		/// name exactly.
		/// </summary>
		public static GameObject Find (string name) => Engine.objects.Find (o => o.name == name && o.activeInHierarchy);

		public T AddComponent<T> () where T : Component, new ()
		{
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();

		public T GetComponentInChildren<T> () where T : Component
		{
			T found = GetComponent<T> ();
			for (int i = 0; found == null && i < transform.childCount; i++)
				found = transform.GetChild (i).gameObject.GetComponentInChildren<T> ();
			return found;
		}

		// Calls the method on each enabled script of the object that has it.
		public void SendMessage (string methodName, object value = null)
		{
			// When no script has the method, nothing happens here, while Unity by default logs an
			// error.
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour> ().ToList ())
				if (script.enabled)
					script.Call (methodName, value);
		}

		internal GameObject Root => transform.parent == null ? this : transform.parent.gameObject.Root;

		internal GameObject Clone ()
		{
			GameObject copy = new GameObject (name) { layer = layer, activeSelf = activeSelf };
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component component in components.Where (c => !(c is Transform)))
				copy.components.Add (component.CopyTo (copy));
			for (int i = 0; i < transform.childCount; i++)
				transform.GetChild (i).gameObject.Clone ().transform.parent = copy.transform;
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();

		internal virtual Component CopyTo (GameObject owner)
		{
			Component copy = (Component)MemberwiseClone ();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		// Runs to the first yield at once; the rest runs in later frames.
		public void StartCoroutine (IEnumerator routine)
		{
			Engine.Resume (this, routine);
		}

		internal void Call (string methodName, object value)
		{
			MethodInfo method = GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				method.Invoke (this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters ().Length == 0 ? null : new[] { value }, null);
		}

		internal override Component CopyTo (GameObject owner)
		{
			MonoBehaviour copy = (MonoBehaviour)base.CopyTo (owner);
			copy.started = false;
			return copy;
		}
	}

	public enum Space { Self }

	public class Transform : Component
	{
		readonly List<Transform> children = new List<Transform> ();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		// Keeps the local position and rotation, so the child moves and turns with its new parent.
		public Transform parent
		{
			get { return parentTransform; }
			// Unity's parent setter keeps the world position instead, moving the local values to
			// match.
			set
			{
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
			}
		}

		public int childCount => children.Count;

		public Transform GetChild (int index) => children [index];

		public Transform FindChild (string name) => children.Find (c => c.name == name);

		public Vector3 position
		{
			// The parent's scale is ignored here and in InverseTransformPoint, while Unity scales
			// local offsets by it.
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse (parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse (parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler (value.x, value.y, value.z); }
		}

		public Vector3 forward => rotation * new Vector3 (0, 0, 1);

		public void Translate (Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public void Rotate (Vector3 eulers)
		{
			localRotation = localRotation * Quaternion.Euler (eulers.x, eulers.y, eulers.z);
		}

		public void Rotate (Vector3 axis, float angle, Space relativeTo)
		{
			localRotation = localRotation * Quaternion.AngleAxis (angle, axis);
		}

		public Vector3 InverseTransformPoint (Vector3 point) => Quaternion.Inverse (rotation) * (point - position);
	}
}
