// Stand-in for the Unity engine: plain physics with axis-aligned boxes sized by localScale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
		public Rigidbody attachedRigidbody => GetComponent<Rigidbody> ();

		// The point's offset from the box's centre, then the box's half sizes.
		float[] Sides (Vector3 point)
		{
			// The box ignores rotation and parent scale, while a Unity collider turns and scales
			// with its object.
			Vector3 centre = transform.position, size = transform.localScale;
			return new[] { point.x - centre.x, point.y - centre.y, point.z - centre.z, size.x / 2, size.y / 2, size.z / 2 };
		}

		// Distance along the ray to the box, or -1 when it misses, has no direction or the box holds the origin.
		internal float Enter (Ray ray)
		{
			float[] o = Sides (ray.origin), d = { ray.direction.x, ray.direction.y, ray.direction.z };
			if (ray.direction.magnitude == 0 || Math.Abs (o [0]) < o [3] && Math.Abs (o [1]) < o [4] && Math.Abs (o [2]) < o [5])
				return -1;
			float near = 0, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (d [i] == 0)
				{
					if (Math.Abs (o [i]) > o [i + 3])
						return -1;
					continue;
				}
				float a = (-o [i + 3] - o [i]) / d [i], b = (o [i + 3] - o [i]) / d [i];
				near = Math.Max (near, Math.Min (a, b));
				far = Math.Min (far, Math.Max (a, b));
			}
			return near <= far ? near : -1;
		}

		internal bool Overlaps (Collider other)
		{
			float[] o = Sides (other.transform.position);
			Vector3 size = other.transform.localScale / 2;
			return Math.Abs (o [0]) < o [3] + size.x && Math.Abs (o [1]) < o [4] + size.y && Math.Abs (o [2]) < o [5] + size.z;
		}
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true;
		public Vector3 velocity;

		public void AddForce (Vector3 force)
		{
			// Mass is taken as 1 here, while Unity divides the force by the body's mass.
			velocity = velocity + force * Time.deltaTime;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
		public float distance;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)> ();

		public static bool Raycast (Ray ray, float maxDistance) => Raycast (ray, out _, maxDistance, -1);

		public static bool Raycast (Ray ray, float maxDistance, int layerMask) => Raycast (ray, out _, maxDistance, layerMask);

		// The nearest box on the mask's layers within the distance.
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = maxDistance };
			foreach (Collider box in Engine.Live<Collider> ())
			{
				float distance = (layerMask & 1 << box.gameObject.layer) == 0 ? -1 : box.Enter (ray);
				if (distance >= 0 && distance <= hitInfo.distance)
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, collider = box, distance = distance };
			}
			return hitInfo.collider != null;
		}

		// Moves the bodies, then tells each pair of boxes that began to touch, touch a trigger or left one.
		internal static void Step ()
		{
			foreach (Rigidbody body in Engine.Live<Rigidbody> ())
			{
				if (body.useGravity)
					body.velocity = body.velocity + new Vector3 (0, -9.81f * Time.deltaTime, 0);
				// Bodies keep their velocity through one another, while Unity would push them
				// apart.
				body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)> ();
			List<Collider> boxes = Engine.Live<Collider> ();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					Collider a = boxes [i], b = boxes [j];
					if (a.attachedRigidbody == null && b.attachedRigidbody == null || !a.Overlaps (b))
						continue;
					now.Add ((a, b));
					// This stub sends no OnTriggerEnter or OnCollisionExit, unlike Unity, and a
					// trigger pair gets OnTriggerStay from its first frame.
					if (a.isTrigger || b.isTrigger)
						Tell ("OnTriggerStay", a, b, b, a);
					else if (!touching.Contains ((a, b)))
						Tell ("OnCollisionEnter", a, b, new Collision { gameObject = b.gameObject, collider = b }, new Collision { gameObject = a.gameObject, collider = a });
				}
			foreach ((Collider a, Collider b) in touching)
				if (!now.Contains ((a, b)) && (a.isTrigger || b.isTrigger))
					Tell ("OnTriggerExit", a, b, b, a);
			touching = now;
		}

		static void Tell (string message, Collider a, Collider b, object toA, object toB)
		{
			a.gameObject.SendMessage (message, toA);
			b.gameObject.SendMessage (message, toB);
		}

		internal static void Reset ()
		{
			touching.Clear ();
		}
	}
}
