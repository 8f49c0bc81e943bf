// Stand-in for the Unity engine (not Unity's code): objects, components, the transform hierarchy
// and prefabs, with Unity's documented behaviour as the game's scripts use it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

public class Object {
	public string name { get; set; } = "";

	/// <summary>An independent copy of a GameObject, its components and children, in the current scene;
	/// references between them point into the copy.</summary>
	public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
		var map = new Dictionary<Object, Object>();
		GameObject copy = Copy((GameObject)(Object)original, map);
		foreach (var pair in map) {
			if (pair.Key is MonoBehaviour from) {
				CopyFields(from, (MonoBehaviour)pair.Value, map);
			}
		}
		copy.name = original.name + "(Clone)";
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		return (T)(Object)copy;
	}

	static GameObject Copy(GameObject from, Dictionary<Object, Object> map) {
		var go = new GameObject(from.name) { tag = from.tag };
		go.SetActive(from.activeSelf);
		map[from] = go;
		map[from.transform] = go.transform;
		foreach (Component c in from.components) {
			Component n = c.Copy();
			n.gameObject = go;
			go.components.Add(n);
			map[c] = n;
		}
		foreach (Transform child in from.transform.children) {
			Copy(child.gameObject, map).transform.Attach(go.transform);
		}
		go.transform.localPosition = from.transform.localPosition;
		go.transform.localRotation = from.transform.localRotation;
		go.transform.localScale = from.transform.localScale;
		return go;
	}

	// As Unity's serializer: public and [SerializeField] fields of plain values and objects.
	static void CopyFields(MonoBehaviour from, MonoBehaviour to, Dictionary<Object, Object> map) {
		to.enabled = from.enabled;
		for (Type t = from.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute))) {
					continue;
				}
				object v = f.GetValue(from);
				if (v is Object o) {
					f.SetValue(to, map.TryGetValue(o, out Object m) ? m : o);
				}
				else if (f.FieldType.IsValueType || f.FieldType == typeof(string)) {
					f.SetValue(to, v);
				}
			}
		}
	}

	/// <summary>Removes the object at the end of the frame.</summary>
	public static void Destroy(Object obj) => Engine.Destroy(obj);

	/// <summary>The components of type T on the active objects of the scene.</summary>
	public static T[] FindObjectsOfType<T>() where T : Component {
		var found = new List<T>();
		foreach (GameObject go in Engine.objects) {
			if (go.activeInHierarchy) {
				foreach (Component c in go.components) {
					if (c is T t) found.Add(t);
				}
			}
		}
		return found.ToArray();
	}

	public override string ToString() => name;
}

public sealed class GameObject : Object {
	public string tag = "Untagged";
	internal readonly List<Component> components = new List<Component>();
	internal bool destroyed;
	bool active = true;

	public Transform transform { get; }

	public GameObject(string name) {
		this.name = name;
		transform = new Transform { gameObject = this };
		Engine.objects.Add(this);
	}

	public bool activeSelf => active;
	public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

	public void SetActive(bool value) => active = value;

	public T AddComponent<T>() where T : Component, new() {
		var c = new T { gameObject = this };
		components.Add(c);
		return c;
	}

	// A plain loop: the terrain calls this hundreds of millions of times while it builds.
	public T GetComponent<T>() {
		for (int i = 0; i < components.Count; i++) {
			if (components[i] is T t) return t;
		}
		return default;
	}

	public bool CompareTag(string t) => tag == t;

	public static GameObject Find(string name) {
		foreach (GameObject go in Engine.objects) {
			if (go.name == name && go.activeInHierarchy) return go;
		}
		return null;
	}
}

public class Component : Object {
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;

	public T GetComponent<T>() => gameObject.GetComponent<T>();

	// Engine components copy all their state; scripts are rebuilt from their serialized fields.
	internal virtual Component Copy() => (Component)MemberwiseClone();
}

public class Behaviour : Component {
	public bool enabled { get; set; } = true;
}

public class MonoBehaviour : Behaviour {
	internal bool started;

	internal override Component Copy() => (Component)Activator.CreateInstance(GetType());

	/// <summary>Runs the routine at once up to its first yield; the frame loop resumes it.</summary>
	public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
}

public class Transform : Component {
	Transform parentTransform;
	internal readonly List<Transform> children = new List<Transform>();

	public Vector3 localPosition { get; set; }
	public Quaternion localRotation { get; set; } = Quaternion.identity;
	public Vector3 localScale { get; set; } = Vector3.one;

	Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

	public Vector3 position {
		get => parentTransform == null ? localPosition
			: parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition);
		set {
			if (parentTransform == null) {
				localPosition = value;
				return;
			}
			Vector3 p = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
			Vector3 s = parentTransform.lossyScale;
			localPosition = new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
		}
	}

	public Quaternion rotation {
		get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
		set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
	}

	/// <summary>Setting the parent keeps the world position and rotation.</summary>
	public Transform parent {
		get => parentTransform;
		set {
			Vector3 p = position;
			Quaternion r = rotation;
			Attach(value);
			position = p;
			rotation = r;
		}
	}

	internal void Attach(Transform p) {
		parentTransform?.children.Remove(this);
		parentTransform = p;
		p?.children.Add(this);
	}

	public int childCount => children.Count;
	public Transform GetChild(int index) => children[index];

	public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
}

public static class Resources {
	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	/// <summary>For the host: takes a built object out of the scene and keeps it as the prefab of that name.</summary>
	public static void Register(string name, GameObject prefab) {
		Engine.Unlist(prefab, false);
		prefabs[name] = prefab;
	}

	public static Object Load(string path, Type systemTypeInstance) =>
		prefabs.TryGetValue(path, out GameObject p) && systemTypeInstance.IsInstanceOfType(p) ? p : null;
}
}
