// Stand-in for the Unity engine (not Unity's code): a plain physics of boxes, rays and an
// orthographic camera, enough for the game's bodies to fall, land, touch and be shoved.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public class Rigidbody : Component {
	internal Vector3 force;

	public Vector3 velocity { get; set; }
	public float mass { get; set; } = 1;
	public bool useGravity { get; set; } = true;
	public bool isKinematic { get; set; }

	/// <summary>Acts at the next physics step.</summary>
	public void AddForce(Vector3 force) => this.force += force;
}

public class Collider : Component {
	public bool enabled { get; set; } = true;
	public bool isTrigger { get; set; }

	/// <summary>The world box of the collider.</summary>
	internal virtual Bounds box => default;
}

public class BoxCollider : Collider {
	public Vector3 center { get; set; }
	public Vector3 size { get; set; } = Vector3.one;

	// The box turned and scaled by the transform, and the world box around its corners.
	internal override Bounds box {
		get {
			Transform t = transform;
			Vector3 p = t.position, s = Vector3.Scale(t.localScale, size) / 2, c = Vector3.Scale(t.localScale, center);
			Quaternion r = t.rotation;
			var b = new Bounds { min = p + r * c, max = p + r * c };
			for (int i = 0; i < 8; i++) {
				Vector3 corner = p + r * (c + new Vector3((i & 1) == 0 ? -s.x : s.x, (i & 2) == 0 ? -s.y : s.y, (i & 4) == 0 ? -s.z : s.z));
				for (int k = 0; k < 3; k++) {
					b.min[k] = Math.Min(b.min[k], corner[k]);
					b.max[k] = Math.Max(b.max[k], corner[k]);
				}
			}
			return b;
		}
	}
}

public class MeshCollider : Collider {
	public Mesh sharedMesh { get; set; }

	// The bounds of the mesh, moved with the transform.
	internal override Bounds box {
		// The box follows only the transform's position, not its rotation or scale, and contacts
		// and rays use this box rather than the mesh's triangles. Unity's MeshCollider collides
		// with the mesh shape itself.
		get {
			if (sharedMesh == null) return default;
			Vector3 p = transform.position;
			Bounds b = sharedMesh.bounds;
			return new Bounds { min = b.min + p, max = b.max + p };
		}
	}
}

public class Collision {
	public GameObject gameObject { get; internal set; }
}

public struct Ray {
	public Vector3 origin, direction;

	public Ray(Vector3 origin, Vector3 direction) {
		this.origin = origin;
		this.direction = Vector3.Normalize(direction);
	}
}

public struct RaycastHit {
	public Vector3 point;
	public Collider collider;
	public Transform transform => collider.transform;
}

public static class Physics {
	static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
	static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

	internal static void Reset() => touching.Clear();

	static List<Collider> Colliders() {
		var all = new List<Collider>();
		foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
			if (c.enabled && !c.gameObject.destroyed) all.Add(c);
		}
		return all;
	}

	static float Overlap(Bounds a, Bounds b, int axis) => Math.Min(a.max[axis], b.max[axis]) - Math.Max(a.min[axis], b.min[axis]);

	/// <summary>One step: bodies move, then each body's colliders are tested against all others.</summary>
	internal static void Step() {
		float dt = Time.fixedDeltaTime;
		var bodies = new List<Rigidbody>();
		foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) {
			if (body.isKinematic || body.gameObject.destroyed) continue;
			body.velocity += (body.useGravity ? gravity : Vector3.zero) * dt + body.force / body.mass * dt;
			body.force = Vector3.zero;
			body.transform.position += body.velocity * dt;
			bodies.Add(body);
		}

		List<Collider> all = Colliders();
		var now = new HashSet<(Collider, Collider)>();
		foreach (Rigidbody body in bodies) {
			foreach (Collider own in all) {
				if (own.gameObject != body.gameObject) continue;
				foreach (Collider other in all) {
					if (other.gameObject == body.gameObject || now.Contains((other, own))) continue;
					Bounds a = own.box, b = other.box;
					float ox = Overlap(a, b, 0), oy = Overlap(a, b, 1), oz = Overlap(a, b, 2);
					if (ox <= 0 || oy <= 0 || oz <= 0) continue;
					now.Add((own, other));
					bool first = !touching.Contains((own, other)) && !touching.Contains((other, own));
					if (own.isTrigger || other.isTrigger) {
						if (first) {
							Engine.SendToObject(own.gameObject, "OnTriggerEnter", other);
							Engine.SendToObject(other.gameObject, "OnTriggerEnter", own);
						}
						Engine.SendToObject(own.gameObject, "OnTriggerStay", other);
						Engine.SendToObject(other.gameObject, "OnTriggerStay", own);
						continue;
					}
					if (first) {
						Engine.SendToObject(own.gameObject, "OnCollisionEnter", new Collision { gameObject = other.gameObject });
						Engine.SendToObject(other.gameObject, "OnCollisionEnter", new Collision { gameObject = own.gameObject });
					}
					// Out along the axis of least overlap, and no more speed along it.
					int axis = ox <= oy && ox <= oz ? 0 : oy <= oz ? 1 : 2;
					float depth = axis == 0 ? ox : axis == 1 ? oy : oz;
					Vector3 move = Vector3.zero, v = body.velocity;
					move[axis] = a.center[axis] < b.center[axis] ? -depth : depth;
					v[axis] = 0;
					body.transform.position += move;
					body.velocity = v;
				}
			}
		}
		touching = now;
	}

	public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo);

	/// <summary>The nearest collider box that the ray enters; boxes that hold the origin are skipped.</summary>
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
		hitInfo = default;
		Vector3 d = Vector3.Normalize(direction);
		float nearest = float.PositiveInfinity;
		foreach (Collider c in Colliders()) {
			Bounds b = c.box;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			for (int k = 0; k < 3 && enter <= exit; k++) {
				if (d[k] == 0) {
					if (origin[k] < b.min[k] || origin[k] > b.max[k]) exit = float.NegativeInfinity;
					continue;
				}
				float t1 = (b.min[k] - origin[k]) / d[k], t2 = (b.max[k] - origin[k]) / d[k];
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			if (enter > 0 && enter <= exit && enter < nearest) {
				nearest = enter;
				hitInfo = new RaycastHit { point = origin + d * enter, collider = c };
			}
		}
		return hitInfo.collider != null;
	}
}

public class Camera : Behaviour {
	public bool orthographic { get; set; }
	public float orthographicSize { get; set; } = 5;
	/// <summary>
	/// These are settable and start at 512 here. In Unity, pixelWidth and pixelHeight are read-only
	/// and come from the screen or render target.
	/// </summary>
	public int pixelWidth { get; set; } = 512;
	public int pixelHeight { get; set; } = 512;

	/// <summary>The enabled camera tagged "MainCamera".</summary>
	public static Camera main {
		get {
			foreach (Camera c in Object.FindObjectsOfType<Camera>()) {
				if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
			}
			return null;
		}
	}

	/// <summary>For an orthographic camera: the ray along its view through that screen point.</summary>
	public Ray ScreenPointToRay(Vector3 pos) {
		// This always builds an orthographic ray, whatever orthographic says. Unity casts a
		// perspective camera's ray from the camera position through the point.
		float unit = orthographicSize / (pixelHeight / 2f);
		Quaternion r = transform.rotation;
		Vector3 offset = r * new Vector3((pos.x - pixelWidth / 2f) * unit, (pos.y - pixelHeight / 2f) * unit, 0);
		return new Ray(transform.position + offset, r * Vector3.forward);
	}
}
}
