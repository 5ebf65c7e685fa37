// Stand-in for the game engine (UnityEngine): the host's engine loop, lifecycle, scenes and copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		/// <summary>
		/// Each frame counts a fixed 1/30 s (scaled by Time.timeScale for deltaTime), where Unity
		/// measures the real time a frame took.
		/// </summary>
		public const float FrameTime = 1f / 30f;
		public static string[] Layers = new string[32];
		public static bool QuitRequested;

		internal static List<GameObject> all = new List<GameObject>(); // live scene objects, creation order
		internal static int hold; // > 0 while a scene is built or a copy made: no Awake yet
		internal static double time, unscaled, levelStart;
		internal static int frame;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static bool pointer;
		internal static GameObject pointerUI;
		internal static Vector3 mouse;
		internal static string pendingLoad;
		internal static List<AsyncOperation> loads = new List<AsyncOperation>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<(Object o, double due)> doomed = new List<(Object, double)>();
		static List<Coroutine> cos = new List<Coroutine>();
		static List<Inv> invokes = new List<Inv>();
		class Inv { public MonoBehaviour b; public string m; public double due; public float rate; public bool dead; }
		const double Eps = 1e-5;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static IEnumerable<GameObject> SceneObjects { get { return all.ToArray(); } }
		public static void PressKey(KeyCode key) { keys.Add(key); }
		public static void PointerDown(Vector3 screen, GameObject ui) { pointer = true; mouse = screen; pointerUI = ui; }

		// Tears the scene down (all but DontDestroyOnLoad), builds the new one, then wakes it.
		public static void LoadScene(string name) {
			if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Level '" + name + "' couldn't be loaded"); return; }
			foreach (var g in all.ToArray()) if (g.transform.parent is null && !g.keep) Kill(g);
			Application.loadedLevelName = name;
			levelStart = time;
			hold++;
			try { build(); } finally { hold--; }
			foreach (var g in all.ToArray()) foreach (var c in g.comps.ToArray()) Refresh(c);
		}

		public static void MakeAsset(GameObject go) {
			foreach (var g in Tree(go).ToList()) {
				g.inScene = false;
				all.Remove(g);
				foreach (var c in g.comps.ToArray()) Refresh(c);
			}
		}

		public static void Frame() {
			frame++;
			Time.deltaTime = FrameTime * Time.timeScale;
			time += Time.deltaTime;
			unscaled += FrameTime;
			for (bool again = true; again; ) {
				again = false;
				foreach (var b in Behaviours()) if (b.on && !b.started) {
					b.started = again = true;
					if (Call(b, "Start") is IEnumerator e) StartCo(b, e);
				}
			}
			foreach (var b in Behaviours()) if (b.on && b.started) Call(b, "Update");
			foreach (var c in cos.ToArray()) {
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) c.done = true;
				else if (Ready(c)) Step(c);
			}
			cos.RemoveAll(c => c.done);
			foreach (var i in invokes.ToArray()) {
				if (i.dead || i.b.destroyed || time + Eps < i.due || !i.b.go.activeInHierarchy) continue;
				if (i.rate < 0) { i.dead = true; } else i.due += i.rate;
				var m = Method(i.b.GetType(), i.m);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.b.GetType().Name + "." + i.m + " couldn't be called.");
				else Run(i.b, m, null);
			}
			invokes.RemoveAll(i => i.dead || i.b.destroyed);
			foreach (var g in all.ToArray()) if (Active(g)) foreach (var c in g.comps.ToArray()) if (c is Animation a && a.enabled) a.Advance(Time.deltaTime);
			foreach (var b in Behaviours()) if (b.on && b.started) Call(b, "LateUpdate");
			// Triggers are checked once a frame after LateUpdate, whereas Unity sends trigger
			// messages from its physics step, before Update.
			Physics.Triggers();
			foreach (var d in doomed.ToArray()) if (time + Eps >= d.due) Kill(d.o);
			doomed.RemoveAll(d => d.o.destroyed);
			if (pendingLoad != null) {
				string n = pendingLoad;
				var ops = loads.ToArray();
				pendingLoad = null;
				loads.Clear();
				LoadScene(n);
				foreach (var a in ops) a.isDone = true;
			}
			keys.Clear();
			pointer = false;
			pointerUI = null;
		}

		public static void Reset() {
			foreach (var g in all.ToArray()) if (g.transform.parent is null) Kill(g);
			all.Clear(); doomed.Clear(); cos.Clear(); invokes.Clear(); loads.Clear();
			Physics.touching.Clear();
			pendingLoad = null;
			time = unscaled = 0;
			frame = 0;
			Time.timeScale = 1f;
			Time.deltaTime = FrameTime;
			keys.Clear();
			pointer = QuitRequested = false;
			pointerUI = null;
			mouse = Vector3.zero;
			Application.loadedLevelName = "";
			// Reseeded with 1 on each reset, so Random gives the same series every run, while
			// Unity seeds it anew at start.
			Random.r = new System.Random(1);
		}

		// ---- lifecycle ----
		internal static bool Active(GameObject g) { return g.inScene && !g.destroyed && g.activeInHierarchy; }

		// Brings a behaviour's state in line with its object: Awake once, OnEnable / OnDisable on change.
		internal static void Refresh(Component c) {
			if (hold > 0 || !(c is MonoBehaviour b)) return;
			if (!b.awoken && !b.destroyed && Active(b.go)) { b.awoken = true; Call(b, "Awake"); }
			bool live = !b.destroyed && Active(b.go);
			if (!live) StopCo(b);
			bool want = live && b.enabled;
			if (want != b.on) { b.on = want; Call(b, want ? "OnEnable" : "OnDisable"); }
		}
		internal static void RefreshTree(GameObject go) {
			if (hold > 0) return;
			foreach (var g in Tree(go).ToList()) foreach (var c in g.comps.ToArray()) Refresh(c);
		}
		static IEnumerable<GameObject> Tree(GameObject go) {
			yield return go;
			foreach (var t in go.transform.children.ToArray()) foreach (var g in Tree(t.gameObject)) yield return g;
		}
		static List<MonoBehaviour> Behaviours() {
			var l = new List<MonoBehaviour>();
			foreach (var g in all.ToArray()) foreach (var c in g.comps) if (c is MonoBehaviour b && b.on) l.Add(b);
			return l;
		}

		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		// A script's method by name, private ones and base classes' too.
		internal static MethodInfo Method(Type t, string n) {
			if (methods.TryGetValue((t, n), out var m)) return m;
			for (var x = t; m == null && x != typeof(MonoBehaviour) && x != null; x = x.BaseType)
				m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(i => i.Name == n);
			return methods[(t, n)] = m;
		}
		static object Run(object target, MethodInfo m, object arg) {
			try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null); }
			catch (Exception e) { Fail(e); return null; }
		}
		// Logged as the engine does, without the reflection frames.
		internal static void Fail(Exception e) {
			Debug.LogError(string.Join("\n", e.ToString().Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains(" UnityEngine.Engine."))));
		}
		static object Call(MonoBehaviour b, string n, object arg = null) {
			var m = Method(b.GetType(), n);
			return m == null ? null : Run(b, m, arg);
		}
		internal static void Send(GameObject go, string n, object arg, SendMessageOptions o) {
			bool got = false;
			foreach (var c in go.comps.ToArray()) {
				if (!(c is MonoBehaviour b)) continue;
				var m = Method(b.GetType(), n);
				if (m == null) continue;
				got = true;
				if (Run(b, m, arg) is IEnumerator e) StartCo(b, e);
			}
			if (!got && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + n + " has no receiver!");
		}

		// ---- coroutines and invokes ----
		internal static Coroutine StartCo(MonoBehaviour b, IEnumerator e) {
			if (!b.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!"); return null; }
			var c = new Coroutine { owner = b, routine = e };
			cos.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c) {
			bool more;
			try { more = c.routine.MoveNext(); } catch (Exception e) { Fail(e); more = false; }
			if (!more) { c.done = true; return; }
			c.wait = c.routine.Current;
			c.frame = frame;
			if (c.wait is WaitForSeconds w) c.due = time + w.seconds;
		}
		static bool Ready(Coroutine c) {
			if (c.frame >= frame) return false;
			switch (c.wait) {
				case WaitForSeconds _: return time + Eps >= c.due;
				case AsyncOperation a: return a.isDone;
				case WWW w: return w.isDone;
				case Coroutine o: return o.done;
				// Any other yielded value resumes on the next frame, whereas in Unity
				// WaitForEndOfFrame resumes late in the same frame and WaitForFixedUpdate at the
				// next physics step.
				default: return true;
			}
		}
		internal static void StopCo(MonoBehaviour b) { foreach (var c in cos) if (ReferenceEquals(c.owner, b)) c.done = true; }
		internal static void AddInvoke(MonoBehaviour b, string m, float t, float rate) { invokes.Add(new Inv { b = b, m = m, due = time + t, rate = rate }); }
		internal static void CancelInvoke(MonoBehaviour b, string m) {
			foreach (var i in invokes) if (ReferenceEquals(i.b, b) && (m == null || i.m == m)) i.dead = true;
		}

		// ---- destroying ----
		internal static void Destroy(Object o, float t) { if (!(o is null)) doomed.Add((o, time + t)); }
		static void Kill(Object o) {
			if (o.destroyed) return;
			if (o is GameObject go) {
				var tree = Tree(go).ToList();
				foreach (var g in tree) g.destroyed = true;
				// Each destroyed script gets OnDisable through Refresh but never OnDestroy, which
				// Unity sends to destroyed scripts that had woken.
				foreach (var g in tree) { foreach (var c in g.comps.ToArray()) { Refresh(c); c.destroyed = true; } all.Remove(g); }
				go.transform.parent?.children.Remove(go.transform);
			} else if (o is Component c) {
				c.destroyed = true;
				Refresh(c);
				c.go.comps.Remove(c);
			} else o.destroyed = true;
		}

		// ---- Instantiate: a deep copy of a hierarchy, references inside it pointing at the copies ----
		internal static GameObject Copy(GameObject src, Vector3 pos, Quaternion rot) {
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			hold++;
			try {
				root = Clone(src, null, map);
				root.name = src.name + "(Clone)";
				root.transform.localScale = src.transform.localScale;
				root.transform.position = pos;
				root.transform.rotation = rot;
				foreach (var kv in map.ToArray()) if (kv.Key is Component c && !(c is Transform)) Fields(c, kv.Value, map);
			} finally { hold--; }
			RefreshTree(root);
			return root;
		}
		static GameObject Clone(GameObject s, Transform parent, Dictionary<object, object> map) {
			var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, active = s.active };
			map[s] = g;
			map[s.transform] = g.transform;
			if (!(parent is null)) parent.Adopt(g.transform, s.transform);
			foreach (var c in s.comps) {
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.comps.Add(n);
				map[c] = n;
			}
			foreach (var ch in s.transform.children) Clone(ch.gameObject, g.transform, map);
			return g;
		}
		// The serialized fields: public or [SerializeField], not static, [NonSerialized] or readonly.
		static void Fields(object s, object d, Dictionary<object, object> map) {
			for (var t = s.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Ser(f.FieldType))
						f.SetValue(d, Dup(f.GetValue(s), map));
		}
		static bool Ser(Type t) {
			// Arrays of arrays and lists of lists pass here, though Unity's serializer skips such
			// nested collections.
			if (t.IsArray) return Ser(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Ser(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !t.IsSubclassOf(typeof(Delegate));
		}
		static object Dup(object v, Dictionary<object, object> map) {
			switch (v) {
				// A null field stays null in the copy, while Unity fills a null field of a
				// [Serializable] class with a new instance.
				case null: return null;
				case Object o: return map.TryGetValue(o, out var n) ? n : o;
				case string _: return v;
				case Array a:
					var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) r.SetValue(Dup(a.GetValue(i), map), i);
					return r;
				case IList l:
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (var x in l) nl.Add(Dup(x, map));
					return nl;
			}
			if (v.GetType().IsValueType) return v;
			var copy = Activator.CreateInstance(v.GetType(), true);
			Fields(v, copy, map);
			return copy;
		}
	}
}
