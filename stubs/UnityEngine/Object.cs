// Stand-in for Unity, written for this project: objects, components and the scene. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object equals null.
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>A copy with new components of the same types, placed in the world.</summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
		{
			// Unlike Unity, the copy gets new components with default field values and none of the
			// original's children.
			GameObject copy = new GameObject(original.name + "(Clone)");
			foreach (Component c in original.components.Where(c => !(c is Transform)))
			{
				copy.AddComponent(c.GetType());
			}
			copy.transform.SetParent(parent);
			copy.transform.SetPositionAndRotation(position, rotation);
			return copy;
		}

		/// <summary>A destroyed GameObject takes its children, components and their coroutines with it.</summary>
		public static void Destroy(Object o)
		{
			// Destruction takes effect at once. Unity waits until the end of the frame, so code
			// later in the same frame still sees the object there.
			if (o is GameObject g && g)
			{
				foreach (Transform child in g.transform.children.ToArray())
				{
					Destroy(child.gameObject);
				}
				g.transform.parent?.children.Remove(g.transform);
				GameObject.scene.Remove(g);
				g.components.ForEach(c => c.destroyed = true);
			}
			o.destroyed = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object => GameObject.scene.SelectMany(o => o.components).OfType<T>().ToArray();
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = (Transform)AddComponent(typeof(Transform));
			if (inScene)
			{
				scene.Add(this);
			}
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal Component AddComponent(Type type)
		{
			// Unlike Unity, no Awake or OnEnable is called here; the engine loop calls only Start
			// and Update.
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		/// <summary>"/Name" finds a root object of that name; a plain name, any live object.</summary>
		public static GameObject Find(string name) =>
			scene.FirstOrDefault(o => name.StartsWith("/") ? !o.transform.parent && o.name == name.Substring(1) : o.name == name);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine);
			c.Step();
			EngineLoop.coroutines.Add(c);
			return c;
		}
	}

	/// <summary>Children move and turn with their parent; a new parent keeps the world position.</summary>
	public class Transform : Component
	{
		private Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get => parentTransform;
			set => SetParent(value);
		}

		public Vector3 position
		{
			// Scale does not exist here, so a parent's scale never changes a child's world
			// position as it does in Unity.
			get => parent ? parent.position + parent.rotation * localPosition : localPosition;
			set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
		}

		public Quaternion rotation
		{
			get => parent ? parent.rotation * localRotation : localRotation;
			set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
		}

		public Vector3 right => rotation * Vector3.right;

		public void SetParent(Transform newParent)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			SetPositionAndRotation(p, r);
		}

		public void SetPositionAndRotation(Vector3 p, Quaternion r)
		{
			position = p;
			rotation = r;
		}
	}
}
