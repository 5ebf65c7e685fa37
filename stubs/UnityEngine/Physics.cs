// Stand-in for the game engine (UnityEngine): colliders, raycasts, trigger messages and the camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	// Colliders are world boxes around position + center, ignoring rotation and scale.
	public class Collider : Component {
		public bool enabled = true, isTrigger;
		public Vector3 center;
		internal virtual Vector3 Half { get { return Vector3.zero; } }
		internal Vector3 Min { get { return transform.position + center - Half; } }
		internal Vector3 Max { get { return transform.position + center + Half; } }
	}
	public class SphereCollider : Collider {
		public float radius = 0.5f;
		internal override Vector3 Half { get { return new Vector3(radius, radius, radius); } }
	}
	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;
		internal override Vector3 Half { get { return size * 0.5f; } }
	}
	public class CharacterController : Collider {
		public float radius = 0.5f, height = 2f;
		internal override Vector3 Half { get { return new Vector3(radius, height / 2, radius); } }
		// Moves along the ground: velocity x deltaTime, the vertical part ignored.
		public bool SimpleMove(Vector3 speed) {
			transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
			return true;
		}
	}

	public struct RaycastHit {
		public Vector3 point;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct LayerMask {
		public static int NameToLayer(string layerName) { return Array.IndexOf(Engine.Layers, layerName); }
	}

	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2);
		internal static Dictionary<long, (Collider a, Collider b)> touching = new Dictionary<long, (Collider, Collider)>();

		static List<Collider> Colliders() {
			var l = new List<Collider>();
			foreach (var g in Engine.all) if (Engine.Active(g)) foreach (var c in g.comps) if (c is Collider k && k.enabled) l.Add(k);
			return l;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
		// The nearest hit; a collider the ray starts in is not hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = default;
			Vector3 d = direction.normalized;
			bool found = false;
			foreach (var c in Colliders()) {
				if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
				float t = Enter(origin, d, c.Min, c.Max);
				if (t < 0 || t > maxDistance) continue;
				maxDistance = t;
				found = true;
				hitInfo = new RaycastHit { point = origin + d * t, collider = c };
			}
			return found;
		}
		static float Enter(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi) {
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-9f) {
					if (o[i] < lo[i] || o[i] > hi[i]) return -1;
					continue;
				}
				float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(a, b));
				tmax = Math.Min(tmax, Math.Max(a, b));
			}
			return tmin > tmax || tmin < 0 ? -1 : tmin;
		}

		// Each frame: pairs with a trigger that start or stop overlapping message both objects.
		// Colliders of one object or of an object and its parents don't meet; a collider that is
		// disabled, deactivated or destroyed leaves without a message.
		internal static void Triggers() {
			var cs = Colliders();
			var now = new Dictionary<long, (Collider, Collider)>();
			foreach (var a in cs) {
				if (!a.isTrigger) continue;
				foreach (var b in cs) {
					if (b.isTrigger && b.id <= a.id) continue;
					if (a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform) || !Overlap(a, b)) continue;
					var p = a.id < b.id ? (a, b) : (b, a);
					now[(long)p.Item1.id << 32 | (uint)p.Item2.id] = p;
				}
			}
			var live = new HashSet<Collider>(cs);
			foreach (var kv in touching) if (!now.ContainsKey(kv.Key) && live.Contains(kv.Value.a) && live.Contains(kv.Value.b)) Both("OnTriggerExit", kv.Value);
			foreach (var kv in now) if (!touching.ContainsKey(kv.Key)) Both("OnTriggerEnter", kv.Value);
			touching = now;
		}
		static void Both(string m, (Collider a, Collider b) p) {
			Engine.Send(p.a.gameObject, m, p.b, SendMessageOptions.DontRequireReceiver);
			Engine.Send(p.b.gameObject, m, p.a, SendMessageOptions.DontRequireReceiver);
		}
		static bool Overlap(Collider a, Collider b) {
			Vector3 a0 = a.Min, a1 = a.Max, b0 = b.Min, b1 = b.Max;
			return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
		}
	}

	// The camera looks straight down: screen (x, y) is the ray from (x, 100, y) downwards.
	public class Camera : Behaviour {
		public static Camera main {
			get {
				foreach (var g in Engine.all) if (Engine.Active(g) && g.tag == "MainCamera") {
					var c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, 100f, position.y), Vector3.down); }
	}
}
