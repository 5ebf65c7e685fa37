// Host kit: builds scene objects and fills the components' fields as the engine's serialization would
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Builds the objects each scene needs and fills in component fields the way a saved scene would.
/// The static constructor names the layers. The data directory is found by walking up from the
/// program's folder, and its JSON files are parsed on request. Fill walks a component's serialized
/// fields by reflection: it gives empty collections and nested [Serializable] objects, and makes
/// named placeholder objects for references that are still null.
/// </summary>
public static class Kit {
	public static string DataDir = FindData(AppContext.BaseDirectory);

	static Kit() {
		// User layers start at index 8, so these eight names take 8 to 15 (Grid is 13). Obj and
		// the scenes look layers up only by these names.
		string[] layers = { "Enemies", "Tower", "WorldLimit", "2DGUI", "Player", "Grid", "Guardian", "GuardianBody" };
		Engine.Layers[0] = "Default";
		Engine.Layers[2] = "Ignore Raycast";
		for (int i = 0; i < layers.Length; i++)
			Engine.Layers[8 + i] = layers[i];
	}

	static string FindData(string dir) {
		while (!Directory.Exists(Path.Combine(dir, "data")))
			dir = Path.GetDirectoryName(dir.TrimEnd('/', '\\'));
		return Path.Combine(dir, "data");
	}

	public static JToken Data(string file) {
		return JToken.Parse(File.ReadAllText(Path.Combine(DataDir, file)));
	}

	// Lists and nested objects in values replace the field's own, as a scene's saved values do
	public static void Populate(object target, JToken values) {
		JsonConvert.PopulateObject(values.ToString(), target, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
	}

	// Every scene: SV, the main camera, the event system and the UI canvas
	public static Transform Common() {
		Obj("SV").AddComponent<SV>();
		// The MainCamera tag is what lets Camera.main find this camera for a level's raycasts.
		GameObject cam = Obj("Main Camera", null, "Default", "MainCamera");
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 100, 0);
		Obj("EventSystem").AddComponent<EventSystem>();
		// A root object named Canvas is what the host treats as UI when it taps and shows.
		return Obj("Canvas").transform;
	}

	public static GameObject Obj(string name, Transform parent = null, string layer = "Default", string tag = "Untagged") {
		GameObject go = new GameObject(name);
		go.layer = LayerMask.NameToLayer(layer);
		go.tag = tag;
		go.transform.parent = parent;
		return go;
	}

	// A Button also gets an Image (its sprite named after it) and a child Text
	public static T UI<T>(string name, Transform parent) where T : Component {
		GameObject go = Obj(name, parent);
		if (typeof(T) == typeof(Button)) {
			go.AddComponent<Image>().sprite = Sprite(name);
			UI<Text>("Text", go.transform);
		}
		return go.AddComponent<T>();
	}

	public static Sprite Sprite(string name) { return new Sprite { name = name }; }
	public static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	public static void Fill(Component c, Transform uiParent) {
		FillFields(c, uiParent ?? c.transform);
	}

	static void FillFields(object o, Transform p) {
		foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
			// Skips fields declared by the engine's own classes, [NonSerialized] fields, and
			// private fields with no attribute named SerializeField.
			if (f.DeclaringType.Assembly == typeof(Component).Assembly || f.IsDefined(typeof(NonSerializedAttribute))
				|| !f.IsPublic && !f.CustomAttributes.Any(a => a.AttributeType.Name == "SerializeField"))
				continue;
			Type t = f.FieldType;
			object v = f.GetValue(o);
			// An array or list that is already set is kept; a null one becomes empty.
			if (t.IsArray) {
				if (v == null) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
			} else if (typeof(IList).IsAssignableFrom(t)) {
				if (v == null) f.SetValue(o, Activator.CreateInstance(t));
			} else if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(t)) {
				// a nested [Serializable] class: the engine always makes one
				if (v == null) f.SetValue(o, v = Activator.CreateInstance(t));
				// Recurses even into a nested object that already exists, using the same parent
				// for anything it creates.
				FillFields(v, p);
			} else if (v == null && !f.IsDefined(typeof(HideInInspector))) {
				// hidden fields are the scripts' own to set
				f.SetValue(o, Blank(t, f.Name, p));
			}
		}
	}

	/// <summary>
	/// Makes a placeholder named after the field under p. A GameObject starts inactive, and UI
	/// types come from UI: a Button field okButton gets an Image with sprite okButton and a Text
	/// child. Assets are bare named objects, and any other type stays null.
	/// </summary>
	static object Blank(Type t, string name, Transform p) {
		if (t == typeof(GameObject)) {
			GameObject go = Obj(name, p);
			go.SetActive(false);
			return go;
		}
		if (t == typeof(Button)) return UI<Button>(name, p);
		if (t == typeof(Text)) return UI<Text>(name, p);
		if (t == typeof(Image)) return UI<Image>(name, p);
		if (t == typeof(Transform)) return Obj(name, p).transform;
		if (t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(Texture) || t == typeof(Material)) {
			UnityEngine.Object a = (UnityEngine.Object)Activator.CreateInstance(t);
			a.name = name;
			return a;
		}
		return null;
	}
}
