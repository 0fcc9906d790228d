// Stand-in for the Unity engine: vectors, rotations, colours and rays; System.Numerics does the quaternion maths.
using System;
using N = System.Numerics;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude => MathF.Sqrt (x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : new Vector3 ();

		public void Set (float newX, float newY, float newZ)
		{
			x = newX;
			y = newY;
			z = newZ;
		}

		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;

		// Degrees between the two directions.
		public static float Angle (Vector3 from, Vector3 to)
		{
			float lengths = from.magnitude * to.magnitude;
			if (lengths < 1e-10f)
				return 0;
			return MathF.Acos (Math.Clamp ((from.x * to.x + from.y * to.y + from.z * to.z) / lengths, -1, 1)) * 180 / MathF.PI;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator / (Vector3 a, float d) => new Vector3 (a.x / d, a.y / d, a.z / d);
	}

	public struct Quaternion
	{
		const float Deg = MathF.PI / 180;
		public float x, y, z, w;

		Quaternion (N.Quaternion q)
		{
			x = q.X;
			y = q.Y;
			z = q.Z;
			w = q.W;
		}

		N.Quaternion Numeric => new N.Quaternion (x, y, z, w);

		public static Quaternion identity => new Quaternion (N.Quaternion.Identity);

		// Turns about z, then x, then y, as Unity does.
		public static Quaternion Euler (float x, float y, float z) => new Quaternion (N.Quaternion.CreateFromYawPitchRoll (y * Deg, x * Deg, z * Deg));

		public static Quaternion AngleAxis (float angle, Vector3 axis) => new Quaternion (N.Quaternion.CreateFromAxisAngle (N.Vector3.Normalize (new N.Vector3 (axis.x, axis.y, axis.z)), angle * Deg));

		public static Quaternion Inverse (Quaternion rotation) => new Quaternion (N.Quaternion.Inverse (rotation.Numeric));

		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion (a.Numeric * b.Numeric);

		public static Vector3 operator * (Quaternion rotation, Vector3 point)
		{
			N.Vector3 turned = N.Vector3.Transform (new N.Vector3 (point.x, point.y, point.z), rotation.Numeric);
			return new Vector3 (turned.X, turned.Y, turned.Z);
		}

		// Degrees in [0, 360), read back from where the rotation takes the axes.
		public Vector3 eulerAngles
		{
			get
			{
				Vector3 forward = this * new Vector3 (0, 0, 1), right = this * new Vector3 (1, 0, 0), up = this * new Vector3 (0, 1, 0);
				return new Vector3 (Degrees (MathF.Asin (Math.Clamp (-forward.y, -1, 1))), Degrees (MathF.Atan2 (forward.x, forward.z)), Degrees (MathF.Atan2 (right.y, up.y)));
			}
		}

		static float Degrees (float radians) => (radians / Deg % 360 + 360) % 360;
	}

	/// <summary>
	/// Record equality compares the floats exactly, while Unity's Color == allows a tiny
	/// difference.
	/// </summary>
	public record struct Color (float r, float g, float b, float a)
	{
		public static Color red => new Color (1, 0, 0, 1);
		public static Color green => new Color (0, 1, 0, 1);
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random ();

		/// <summary>
		/// NextDouble never returns 1, while Unity's Random.value can return 1.
		/// </summary>
		public static float value => (float)generator.NextDouble ();
	}
}
