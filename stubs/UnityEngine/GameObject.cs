// Stand-in for the game engine (UnityEngine): game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }
		internal bool active = true, inScene = true, keep;
		internal List<Component> comps = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { go = this };
			comps.Add(transform);
			Engine.all.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public void SetActive(bool value) {
			if (active == value) return;
			active = value;
			Engine.RefreshTree(this);
		}

		public T GetComponent<T>() {
			foreach (var c in comps) if (c is T t) return t;
			return default;
		}
		public Component GetComponent(Type type) {
			foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		// Depth first, the object itself first; active objects only.
		void Collect<T>(List<T> list) {
			if (!activeInHierarchy) return;
			foreach (var c in comps) if (c is T t) list.Add(t);
			foreach (var ch in transform.children) ch.gameObject.Collect(list);
		}
		public T GetComponentInChildren<T>() {
			var l = new List<T>();
			Collect(l);
			return l.Count > 0 ? l[0] : default;
		}
		public T[] GetComponentsInChildren<T>() {
			var l = new List<T>();
			Collect(l);
			return l.ToArray();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			Engine.Refresh(c);
			return c;
		}

		public void SendMessage(string methodName) { Engine.Send(this, methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, options); }

		// Active scene objects only.
		public static GameObject Find(string name) {
			foreach (var g in Engine.all) if (Engine.Active(g) && g.name == name) return g;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) {
			// A tag that is not defined gives null in this stub, while Unity throws for a tag not
			// defined in the project.
			foreach (var g in Engine.all) if (Engine.Active(g) && g.tag == tag) return g;
			return null;
		}
	}

	public class Component : Object {
		internal GameObject go;
		internal int id = ++count;
		static int count;

		// A destroyed component's object is refused, as the engine refuses it
		public GameObject gameObject { get { return Live().go; } }
		public Transform transform { get { return Live().go.transform; } }
		Component Live() {
			if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
			return this;
		}
		/// <summary>
		/// These members reach go without the destroyed check, as do name, tag and the GetComponent
		/// and SendMessage calls below, so they keep working on a destroyed component, where Unity
		/// throws MissingReferenceException.
		/// </summary>
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component {
		[SerializeField] bool m_Enabled = true;
		public bool enabled {
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; Engine.Refresh(this); }
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, on, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCo(this, routine); }
		public void StopAllCoroutines() { Engine.StopCo(this); }
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
	}

	public class Transform : Component, IEnumerable {
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;
		Transform p;
		internal List<Transform> children = new List<Transform>();

		// Keeps the world position, rotation and scale, as the engine's parent = does.
		public Transform parent {
			get { return p; }
			set {
				Vector3 wp = position, wsc = lossyScale;
				Quaternion wr = rotation;
				// Nothing here stops the new parent from being this transform or one of its
				// children, while Unity refuses such a parent with an error.
				if (!(p is null)) p.children.Remove(this);
				p = value;
				if (!(p is null)) p.children.Add(this);
				position = wp;
				rotation = wr;
				ls = p is null ? wsc : Div(wsc, p.lossyScale);
				Engine.RefreshTree(go);
			}
		}
		internal void Adopt(Transform child, Transform from) {
			child.p = this;
			children.Add(child);
			child.lp = from.lp; child.lr = from.lr; child.ls = from.ls;
		}
		static Vector3 Div(Vector3 a, Vector3 b) {
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 lossyScale { get { return p is null ? ls : Vector3.Scale(p.lossyScale, ls); } }
		public Vector3 position {
			get { return p is null ? lp : p.position + p.rotation * Vector3.Scale(p.lossyScale, lp); }
			set { lp = p is null ? value : Div(Quaternion.Inverse(p.rotation) * (value - p.position), p.lossyScale); }
		}
		public Quaternion rotation {
			get { return p is null ? lr : p.rotation * lr; }
			set { lr = p is null ? value : Quaternion.Inverse(p.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition) {
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
		}

		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list here, while Unity
		/// throws its own exception for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		public bool IsChildOf(Transform parent) {
			for (var t = this; !(t is null); t = t.p) if (ReferenceEquals(t, parent)) return true;
			return false;
		}
	}
}
