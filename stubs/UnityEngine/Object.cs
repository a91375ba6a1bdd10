// Plain stand-in for Unity's object model: Object (null rules, Destroy, Instantiate), GameObject, Component,
// Behaviour, MonoBehaviour (life cycle by method name) and Transform (hierarchy and pose, no scale).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { bool x = a, y = b; return x && y ? ReferenceEquals(a, b) : x == y; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// Destruction happens at once here, detaching the object and calling OnDestroy within the
		/// call; Unity defers it until after the current Update loop.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (!o)
				return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform)
					Destroy(child.gameObject);
				foreach (Component c in go.components.ToArray())
					Destroy(c);
				go.transform.SetParent(null);
				go.destroyed = true;
				GameObject.all.Remove(go);
				return;
			}
			Component comp = (Component)o;
			comp.destroyed = true;
			comp.gameObject.components.Remove(comp);
			MonoBehaviour b = comp as MonoBehaviour;
			if (b != null && b.awoken)
				b.Call("OnDestroy");
		}

		/// <summary>Copies a GameObject with its components (field by field) and children, at the original's pose, active.</summary>
		public static Object Instantiate(Object original)
		{
			GameObject copy = Copy((GameObject)original, null);
			// The clone is always left active here, even when the original was inactive; Unity
			// keeps the original's active state on the clone.
			copy.SetActive(true);
			return copy;
		}

		static GameObject Copy(GameObject o, Transform parent)
		{
			GameObject go = new GameObject(o.name);
			go.active = false;
			go.tag = o.tag;
			go.transform.SetParent(parent);
			go.transform.position = o.transform.position;
			go.transform.rotation = o.transform.rotation;
			foreach (Component c in o.components)
			{
				if (c is Transform)
					continue;
				// MemberwiseClone copies fields as they are, so a field that points into the
				// original's hierarchy still points there in the clone; Unity remaps such
				// references to the matching cloned objects.
				Component n = (Component)c.MemberwiseClone();
				n.gameObject = go;
				MonoBehaviour b = n as MonoBehaviour;
				if (b != null)
					b.awoken = b.started = false;
				go.Add(n);
			}
			foreach (Transform child in o.transform)
				Copy(child.gameObject, go.transform);
			go.active = o.active;
			return go;
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public string name;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			all.Add(this);
		}

		public bool activeSelf { get { return active; } }
		internal bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			active = value;
			if (activeInHierarchy)
				AwakeAll(transform);
		}

		static void AwakeAll(Transform t)
		{
			if (!t.gameObject.active)
				return;
			foreach (Component c in t.gameObject.components.ToArray())
				if (c is MonoBehaviour)
					((MonoBehaviour)c).WakeUp();
			foreach (Transform child in t)
				AwakeAll(child);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			foreach (RequireComponent r in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
				if (!GetComponent(r.type))
					Add((Component)Activator.CreateInstance(r.type));
			T c = new T();
			Add(c);
			return c;
		}

		internal void Add(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour && activeInHierarchy)
				((MonoBehaviour)c).WakeUp();
		}

		Component GetComponent(Type type) { return components.Find(c => type.IsInstanceOfType(c)); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public HingeJoint hingeJoint { get { return GetComponent<HingeJoint>(); } }

		internal void SendMessage(string method, object arg)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour)
					((MonoBehaviour)c).Call(method, arg);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public HingeJoint hingeJoint { get { return gameObject.hingeJoint; } }
		internal bool live { get { return !destroyed && gameObject.activeInHierarchy; } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	/// <summary>Awake, Start, FixedUpdate, Update, LateUpdate, OnDestroy and the physics messages are found by name.</summary>
	public class MonoBehaviour : Behaviour
	{
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal bool awoken, started;

		internal void WakeUp()
		{
			if (awoken || destroyed)
				return;
			awoken = true;
			Call("Awake");
		}

		internal void Call(string method, params object[] args)
		{
			string key = GetType().FullName + "." + method;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
				methods[key] = m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null || m.GetParameters().Length != args.Length)
				return;
			try
			{
				m.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				// As in the engine, a script's exception is logged and the frame goes on.
				Console.Error.WriteLine(e.InnerException);
			}
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return _parent; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		internal void SetParent(Transform p)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (_parent != null)
				_parent.children.Remove(this);
			_parent = p;
			if (p != null)
				p.children.Add(this);
			position = pos;
			rotation = rot;
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
			set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void LookAt(Vector3 target)
		{
			Vector3 d = (target - position).normalized;
			if (d.magnitude > 0)
				rotation = Quaternion.Euler(-(float)Math.Asin(d.y) * 180f / (float)Math.PI, (float)Math.Atan2(d.x, d.z) * 180f / (float)Math.PI, 0);
		}
	}
}
