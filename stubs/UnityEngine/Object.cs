// Stand-in for the game engine (UnityEngine): the base object, attributes and yield instructions.
using System;
using System.Collections;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value; } }

		// A destroyed object compares equal to null and tests false, as the engine's objects do.
		static bool Alive(Object o) { return !(o is null) && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) {
			bool x = Alive(a), y = Alive(b);
			return x && y ? ReferenceEquals(a, b) : x == y;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o as Object; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object obj) { (obj as GameObject ?? ((Component)obj).gameObject).keep = true; }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Copy((GameObject)original, position, rotation); }
	}

	public class MissingReferenceException : Exception {
		public MissingReferenceException(string message) : base(message) {}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute {}
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute {}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class YieldInstruction {}
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
	}
	// A running coroutine; the engine resumes it each frame once what it waits for is done.
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal double due;
		internal int frame;
		internal bool done;
	}
}
