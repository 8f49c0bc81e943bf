// Stand-in for the Unity engine (not Unity's code): vectors, rotations, colours and the maths
// helpers that the game's scripts call, with Unity's documented behaviour.
using System;

namespace UnityEngine {

public struct Vector3 {
	public float x, y, z;

	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 one => new Vector3(1, 1, 1);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 down => new Vector3(0, -1, 0);
	public static Vector3 forward => new Vector3(0, 0, 1);

	public float this[int i] {
		get => i == 0 ? x : i == 1 ? y : z;
		set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
	}

	public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => a * d;
	public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

	// As in Unity, two vectors are equal when they lie within 1e-5 of each other.
	public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
	public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
	public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
	public override int GetHashCode() => HashCode.Combine(x, y, z);
	public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

	public static Vector3 Normalize(Vector3 v) {
		float m = v.magnitude;
		return m > 1e-5f ? v / m : zero;
	}

	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
		t = Math.Clamp(t, 0f, 1f);
		return a + (b - a) * t;
	}

	/// <summary>Turns the direction from a towards b while the length goes linearly.</summary>
	public static Vector3 Slerp(Vector3 a, Vector3 b, float t) {
		t = Math.Clamp(t, 0f, 1f);
		float la = a.magnitude, lb = b.magnitude;
		if (la < 1e-5f || lb < 1e-5f) {
			return Lerp(a, b, t);
		}
		Vector3 da = a / la, db = b / lb;
		float angle = MathF.Acos(Math.Clamp(Dot(da, db), -1f, 1f));
		Vector3 dir = angle < 1e-5f ? da
			: (da * MathF.Sin((1 - t) * angle) + db * MathF.Sin(t * angle)) / MathF.Sin(angle);
		return Normalize(dir) * (la + (lb - la) * t);
	}

	public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
		Vector3 d = target - current;
		float m = d.magnitude;
		return m <= maxDistanceDelta || m == 0 ? target : current + d / m * maxDistanceDelta;
	}
}

public struct Quaternion {
	public float x, y, z, w;

	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

	public static Quaternion identity => new Quaternion(0, 0, 0, 1);

	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
		a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
		a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
		a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

	public static Vector3 operator *(Quaternion q, Vector3 v) {
		var u = new Vector3(q.x, q.y, q.z);
		Vector3 t = Vector3.Cross(u, v) * 2;
		return v + t * q.w + Vector3.Cross(u, t);
	}

	public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

	static Quaternion Axis(Vector3 axis, float degrees) {
		float h = degrees * MathF.PI / 360f;
		return new Quaternion(axis.x * MathF.Sin(h), axis.y * MathF.Sin(h), axis.z * MathF.Sin(h), MathF.Cos(h));
	}

	/// <summary>Turns z degrees about z, then x about x, then y about y, as Unity does.</summary>
	public static Quaternion Euler(float x, float y, float z) =>
		Axis(Vector3.up, y) * Axis(new Vector3(1, 0, 0), x) * Axis(Vector3.forward, z);

	public static Quaternion LookRotation(Vector3 forward) {
		Vector3 f = Vector3.Normalize(forward);
		if (f == Vector3.zero) {
			return identity;
		}
		Vector3 r = Vector3.Normalize(Vector3.Cross(Vector3.up, f));
		if (r == Vector3.zero) {
			r = new Vector3(1, 0, 0);
		}
		Vector3 u = Vector3.Cross(f, r);
		// The columns r, u, f form the rotation matrix.
		float trace = r.x + u.y + f.z;
		if (trace > 0) {
			float s = MathF.Sqrt(trace + 1) * 2;
			return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
		}
		if (r.x > u.y && r.x > f.z) {
			float s = MathF.Sqrt(1 + r.x - u.y - f.z) * 2;
			return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
		}
		if (u.y > f.z) {
			float s = MathF.Sqrt(1 + u.y - r.x - f.z) * 2;
			return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
		}
		float k = MathF.Sqrt(1 + f.z - r.x - u.y) * 2;
		return new Quaternion((f.x + r.z) / k, (f.y + u.z) / k, k / 4, (r.y - u.x) / k);
	}
}

public struct Color {
	public float r, g, b, a;

	public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

	public float grayscale => 0.299f * r + 0.587f * g + 0.114f * b;

	public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
}

public struct Rect {
	public float x, y, width, height;

	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

/// <summary>An axis-aligned box.</summary>
public struct Bounds {
	public Vector3 min, max;

	public Bounds(Vector3 center, Vector3 size) { min = center - size / 2; max = center + size / 2; }

	public Vector3 center => (min + max) / 2;
	public Vector3 size => max - min;
}

public static class Mathf {
	public static float Sqrt(float f) => MathF.Sqrt(f);
	public static int FloorToInt(float f) => (int)MathF.Floor(f);

	public static float PingPong(float t, float length) {
		float r = t - MathF.Floor(t / (length * 2)) * length * 2;
		return length - MathF.Abs(r - length);
	}
}

public static class Random {
	/// <summary>
	/// The numbers come from System.Random, so they differ from Unity's generator, and the same
	/// seed given to InitState gives a different sequence than in Unity.
	/// </summary>
	static System.Random rng = new System.Random();

	public static void InitState(int seed) => rng = new System.Random(seed);

	/// <summary>A float between min and max, both included.</summary>
	public static float Range(float min, float max) => min + (max - min) * (rng.Next(0x1000001) / (float)0x1000000);

	/// <summary>An int from min up to but not including max.</summary>
	public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
}
}
