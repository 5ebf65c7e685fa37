// Stand-in for the game engine (UnityEngine): animation, renderers, materials, audio and art placeholders.
using System.Collections.Generic;

namespace UnityEngine {
	public class AnimationClip : Object {
		public float length = 1f;
	}

	public class AnimationState : Object {
		public int layer;
		public bool enabled;
		public float weight, speed = 1f, length, time;
		public WrapMode wrapMode;
		public float normalizedTime { get { return length > 0 ? time / length : 1f; } }
	}

	// States by clip name; a frame advances the playing ones by deltaTime x speed.
	public class Animation : Behaviour {
		public AnimationClip clip;
		[SerializeField] List<AnimationClip> clips = new List<AnimationClip>();
		[SerializeField] List<string> names = new List<string>();
		Dictionary<string, AnimationState> states;
		List<AnimationState> queued = new List<AnimationState>();

		Dictionary<string, AnimationState> S {
			get {
				if (states == null) {
					states = new Dictionary<string, AnimationState>();
					for (int i = 0; i < names.Count; i++) Make(names[i], clips[i]);
				}
				return states;
			}
		}
		void Make(string n, AnimationClip c) { states[n] = new AnimationState { name = n, length = c.length }; }
		public void AddClip(AnimationClip clip, string newName) {
			clips.Add(clip);
			names.Add(newName);
			if (states != null) Make(newName, clip);
		}
		public AnimationState this[string name] { get { return S.TryGetValue(name, out var s) ? s : null; } }

		// Stops the other states and queued clones of the state's layer.
		void Solo(AnimationState s) {
			foreach (var o in S.Values) if (o != s && o.layer == s.layer) o.enabled = false;
			foreach (var q in queued) if (q.layer == s.layer) q.destroyed = true;
			queued.RemoveAll(q => q.destroyed);
			s.weight = 1f;
		}
		// The default clip, from its start (from its end at a negative speed).
		public bool Play() {
			var s = clip == null ? null : this[clip.name];
			if (s == null) return false;
			Solo(s);
			s.enabled = true;
			s.time = s.speed < 0 ? s.length : 0f;
			return true;
		}
		/// <summary>
		/// fadeLength is ignored: the layer's other states stop at once and this one takes full
		/// weight, where Unity blends over that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength = 0.3f) {
			var s = this[animation];
			if (s == null) return;
			Solo(s);
			if (!s.enabled) { s.enabled = true; s.time = 0f; }
		}
		// A copy named "<clip> - Queued Clone" that plays once and is then gone (== null).
		public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers) {
			var s = this[animation];
			if (s == null) return null;
			// The clone plays at once whatever the queue mode, where Unity's CompleteOthers waits
			// for the layer's other clips to end.
			var q = new AnimationState { name = animation + " - Queued Clone", layer = s.layer, enabled = true, weight = 1f, speed = s.speed, length = s.length, wrapMode = s.wrapMode };
			queued.Add(q);
			return q;
		}
		internal void Advance(float dt) {
			foreach (var s in S.Values) {
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				// Every wrap mode but Loop stops at the end, so PingPong and ClampForever don't
				// play on as they do in Unity.
				if (s.wrapMode != WrapMode.Loop && (s.time > s.length || s.time < 0)) {
					s.time = s.time < 0 ? 0 : s.length;
					s.enabled = false;
				}
			}
			foreach (var q in queued) {
				q.time += dt * q.speed;
				if (q.time >= q.length) q.destroyed = true;
			}
			queued.RemoveAll(q => q.destroyed);
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		[SerializeField] Material m;
		public Material material { get { return m ??= new Material(); } set { m = value; } }
	}
	public class TrailRenderer : Renderer {
		public float startWidth, endWidth;
	}
	public class Material : Object {
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public void SetTextureScale(string name, Vector2 value) {}
		public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out var v) ? v : Vector2.zero; }
	}

	// No sound is made: a source only keeps whether it plays.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, mute;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) {}
	}
	public class AudioListener : Behaviour {
		public static float volume = 1f;
	}
	public class AudioClip : Object {}
	public class Sprite : Object {}
	public class Texture : Object {}
}
