// Small helpers for building the objects that the game's scenes and prefabs hold, as the Unity editor
// would have saved them: named objects, components with their serialized fields, UI pieces.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
	static class Build
	{
		/// <summary>
		/// Creates a named object; with ui set it gets a RectTransform from the start, as UI
		/// objects need. SetParent with false keeps the new object's local position, rotation and
		/// scale at their defaults rather than changing them to keep a world placement.
		/// </summary>
		public static GameObject Go(string name, Transform parent = null, bool ui = false)
		{
			var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		public static GameObject Ui(string name, Transform parent = null) => Go(name, parent, true);

		/// <summary>Adds a component and sets its serialized fields by name; null AudioClips get a placeholder.</summary>
		public static T Add<T>(GameObject go, params object[] fields) where T : Component
		{
			// A component of type T already on the object is reused, so a second Add of the same
			// type changes the first one instead of adding a duplicate. The fields alternate name
			// and value: Add<X>(go, "_a", 1, "_b", 2) calls Set twice, and an odd count throws
			// IndexOutOfRangeException at the last name.
			T c = go.GetComponent<T>() ?? go.AddComponent<T>();
			for (int i = 0; i < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
			// After the given fields, any AudioClip field still null on a MonoBehaviour gets a
			// clip named after the field with its underscores trimmed, so a field "_clip_" gets a
			// clip named "clip".
			foreach (FieldInfo f in Fields(typeof(T)).Where(f => c is MonoBehaviour && f.FieldType == typeof(AudioClip) && f.GetValue(c) == null))
				f.SetValue(c, new AudioClip { name = f.Name.Trim('_') });
			return c;
		}

		/// <summary>
		/// Yields the fields declared on the type and on each base type, public and private alike,
		/// stopping before MonoBehaviour, so the search never reaches MonoBehaviour or its bases.
		/// </summary>
		static System.Collections.Generic.IEnumerable<FieldInfo> Fields(Type t)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		public static void Set(object target, string name, object value)
		{
			// A field wins over a property of the same name; this search also finds private fields
			// declared on base classes, which GetType().GetField with these flags would not
			// return.
			FieldInfo f = Fields(target.GetType()).FirstOrDefault(x => x.Name == name);
			if (f != null) { f.SetValue(target, value); return; }
			// With neither a field nor a property of that name, ArgumentException is thrown, which
			// Commands.Run reports as bad arguments.
			PropertyInfo p = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?? throw new ArgumentException(target.GetType().Name + " has no field " + name);
			p.SetValue(target, value);
		}

		public static Text Text(string name, Transform parent, string text = "") { var t = Add<Text>(Ui(name, parent)); t.text = text; return t; }
		public static Image Image(string name, Transform parent, string sprite = null)
		{
			var i = Add<Image>(Ui(name, parent));
			if (sprite != null) i.sprite = Sprite(sprite);
			return i;
		}
		public static Button Button(string name, Transform parent, UnityAction onClick = null)
		{
			GameObject go = Ui(name, parent);
			Add<Image>(go);
			var b = Add<Button>(go);
			if (onClick != null) b.onClick.AddListener(onClick);
			return b;
		}
		public static Canvas Canvas(string name, Transform parent = null) => Add<Canvas>(Ui(name, parent));

		/// <summary>
		/// Every sprite name is looked up under Textures/, so "Game/goal" loads
		/// "Textures/Game/goal". Sprites numbers from 01 with two digits: Sprites("Game/player_",
		/// 3) loads player_01 to player_03 into indices 0 to 2.
		/// </summary>
		public static Sprite Sprite(string name) => Resources.Load<Sprite>("Textures/" + name);
		/// <summary>One placeholder per id, for arrays indexed by id − 1.</summary>
		public static Sprite[] Sprites(string prefix, int count) => Enumerable.Range(1, count).Select(i => Sprite(prefix + i.ToString("00"))).ToArray();

		public static GameObject Prefab(string path, Func<GameObject> build)
		{
			// The build runs through Scheduler.Prefab, and the result is then registered under
			// path, the name the game's code uses to load it.
			GameObject prefab = Scheduler.Prefab(build);
			Scheduler.RegisterResource(path, prefab);
			return prefab;
		}
	}
}
