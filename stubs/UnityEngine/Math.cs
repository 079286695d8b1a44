// Stand-in for Unity, written for this project: vectors, rotations, colours, randomness and time.
// Rotations hand on to System.Numerics. Not Unity's code.
using System;
using Numerics = System.Numerics;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 right => new Vector3(1, 0, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static Vector3 operator *(float f, Vector3 a) => a * f;
		public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	/// <summary>Unity's Euler order: z, then x, then y, in degrees.</summary>
	public struct Quaternion
	{
		private const float Degree = (float)(Math.PI / 180);
		private Numerics.Quaternion q;

		private Quaternion(Numerics.Quaternion q)
		{
			this.q = q;
		}

		public static Quaternion identity => new Quaternion(Numerics.Quaternion.Identity);

		public static Quaternion Euler(float x, float y, float z) =>
			new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(y * Degree, x * Degree, z * Degree));

		/// <summary>
		/// A zero vector gives identity here with no message; Unity also returns identity, but logs
		/// a message.
		/// </summary>
		public static Quaternion LookRotation(Vector3 forward) => forward.magnitude < 1e-5f ? identity :
			Euler(-(float)Math.Atan2(forward.y, Math.Sqrt(forward.x * forward.x + forward.z * forward.z)) / Degree, (float)Math.Atan2(forward.x, forward.z) / Degree, 0);

		public Vector3 eulerAngles => new Vector3(
			Angle(Math.Asin(Math.Clamp(-2 * (q.Y * q.Z - q.W * q.X), -1, 1))),
			Angle(Math.Atan2(2 * (q.X * q.Z + q.W * q.Y), 1 - 2 * (q.X * q.X + q.Y * q.Y))),
			Angle(Math.Atan2(2 * (q.X * q.Y + q.W * q.Z), 1 - 2 * (q.X * q.X + q.Z * q.Z))));

		private static float Angle(double radians) => (float)((radians / Degree % 360 + 360) % 360);

		internal static Quaternion Inverse(Quaternion a) => new Quaternion(Numerics.Quaternion.Inverse(a.q));
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);

		public static Vector3 operator *(Quaternion a, Vector3 v)
		{
			Numerics.Vector3 r = Numerics.Vector3.Transform(new Numerics.Vector3(v.x, v.y, v.z), a.q);
			return new Vector3(r.X, r.Y, r.Z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color(1, 1, 1);
		public static Color red => new Color(1, 0, 0);
	}

	public static class Random
	{
		private static System.Random random = new System.Random();

		public static void InitState(int seed) => random = new System.Random(seed);
		/// <summary>max is exclusive.</summary>
		public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
		/// <summary>max is inclusive.</summary>
		public static float Range(float min, float max) => min + (float)(random.Next(int.MaxValue) / (double)(int.MaxValue - 1)) * (max - min);
	}

	/// <summary>
	/// Both values are writable fields, and deltaTime stays 0.02. In Unity both are read-only, and
	/// deltaTime changes from frame to frame.
	/// </summary>
	public static class Time
	{
		/// <summary>Fixed by the engine loop; time is the game time of this frame.</summary>
		public static float deltaTime = 0.02f, time;
	}
}
