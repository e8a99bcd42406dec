// The player's commands: wait, tap, press, release, drag, key, type, slide, show, place (see README).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public sealed class Commands
	{
		readonly TextWriter _out;
		public Commands(TextWriter output) { _out = output; }

		/// <summary>
		/// Parses with the invariant culture, so "0.5" reads the same under any locale; a malformed
		/// number throws FormatException, which Run reports.
		/// </summary>
		static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

		public void Run(string line)
		{
			// Null separators split on any whitespace, and RemoveEmptyEntries drops the empty
			// pieces that runs of spaces leave; blank lines and lines starting with # do nothing.
			string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a[0].StartsWith("#")) return;
			// Missing arguments, malformed numbers, unknown fields or enum names and failed
			// conversions are all reported as bad arguments; any other exception passes out of
			// Run.
			try
			{
				switch (a[0])
				{
					case "wait": Scheduler.Run(F(a[1])); break;
					case "tap": Tap(string.Join(" ", a.Skip(1))); break;
					// press moves the pointer and holds button 0 across the frame it runs; the
					// button stays held until release, which runs a frame of its own.
					case "press": Input.mousePosition = new Vector3(F(a[1]), F(a[2])); Input.SetMouseButton(0, true); Scheduler.Step(); break;
					case "release": Input.SetMouseButton(0, false); Scheduler.Step(); break;
					case "drag": Drag(F(a[1]), F(a[2]), F(a[3]), F(a[4]), F(a[5])); break;
					case "key": Key(a[1]); break;
					case "type": Type(a[1], string.Join(" ", a.Skip(2))); break;
					// Every word between slide and the last one forms the slider's name, so "slide
					// Music Volume 0.8" sets "Music Volume" to 0.8.
					case "slide": Slide(string.Join(" ", a.Skip(1).Take(a.Length - 2)), F(a[a.Length - 1])); break;
					case "show": Show(a.Length > 1 ? string.Join(" ", a.Skip(1)) : null); break;
					// After the type, words without = form the object's name and words with = are
					// field settings: "place Cube Walls TopWall x=2" looks for "Walls TopWall" and
					// sets field x to 2.
					case "place": Place(a[1], string.Join(" ", a.Skip(2).Where(x => !x.Contains('='))), a.Skip(2).Where(x => x.Contains('=')).ToArray()); break;
					default: _out.WriteLine("unknown command: " + a[0]); break;
				}
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is InvalidCastException)
			{
				_out.WriteLine("bad arguments: " + line);
			}
		}

		/// <summary>
		/// Matches the exact name or a tail of the path on whole segments: an object at
		/// "ListCanvas/BackButton" matches "BackButton" and "ListCanvas/BackButton" but not
		/// "Canvas/BackButton", because "/ListCanvas/BackButton" does not end with
		/// "/Canvas/BackButton".
		/// </summary>
		static bool Named(GameObject go, string name) => go.name == name || ("/" + Path(go)).EndsWith("/" + name);
		/// <summary>
		/// Builds the slash path by recursing on the parent first, so the root's name comes first.
		/// </summary>
		static string Path(GameObject go) => go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;

		/// <summary>Clicks the active, interactable Button or Toggle of that name or path, then runs a frame.</summary>
		public void Tap(string name)
		{
			// Interactable matches sort first, so a disabled button of the same name cannot hide
			// an enabled one; only when no match is interactable is the first match reported
			// instead of pressed.
			Selectable target = UnityEngine.Object.FindObjectsOfType<Selectable>()
				.Where(s => (s is Button || s is Toggle) && Named(s.gameObject, name))
				.OrderBy(s => s.IsInteractable() ? 0 : 1).FirstOrDefault();
			if (target == null) { _out.WriteLine("no active button named " + name); return; }
			if (!target.IsInteractable()) { _out.WriteLine(name + " is not interactable"); return; }
			if (target is Button b) b.Press(); else ((Toggle)target).Press();
			Scheduler.Step();
		}

		void Drag(float x1, float y1, float x2, float y2, float seconds)
		{
			Input.mousePosition = new Vector3(x1, y1);
			Input.SetMouseButton(0, true);
			Scheduler.Step();
			// At least one step even for zero seconds; with a frame time of 0.02, seconds 0.5
			// gives 25 steps.
			int frames = Math.Max(1, (int)Math.Round(seconds / Scheduler.FrameTime));
			for (int i = 1; i <= frames; i++)
			{
				// i runs from 1 to frames, so the first step already moves off the start and the
				// last lands exactly on (x2, y2); the press frame comes before these and the
				// release frame after.
				Input.mousePosition = new Vector3(x1 + (x2 - x1) * i / frames, y1 + (y2 - y1) * i / frames);
				Scheduler.Step();
			}
			Input.SetMouseButton(0, false);
			Scheduler.Step();
		}

		void Key(string name)
		{
			// Key names match KeyCode ignoring case, so "space" and "Space" both work.
			if (!Enum.TryParse(name, true, out KeyCode key)) { _out.WriteLine("unknown key " + name); return; }
			Input.SetKey(key, true);
			Scheduler.Step();
			// The key is down for exactly one stepped frame; its release is not stepped here, so
			// it is seen in the next frame that any command runs.
			Input.SetKey(key, false);
		}

		/// <summary>
		/// Puts a debug component (MusicTest, StarsTest, Cube, ...) on the named object, or on a new one, with what a
		/// scene's inspector gives it before its Awake: the links below and the public fields given as FIELD=VALUE.
		/// </summary>
		void Place(string type, string name, string[] values)
		{
			// Takes the first type of that simple name in the game's assembly that is a Component.
			Type t = typeof(SceneController).Assembly.GetTypes().FirstOrDefault(x => x.Name == type && typeof(Component).IsAssignableFrom(x));
			// An empty name means a new object named after the type; a name that matches nothing
			// is refused below instead of creating one.
			GameObject go = name == "" ? null : UnityEngine.Object.FindObjectsOfType<Transform>().Select(x => x.gameObject).FirstOrDefault(g => Named(g, name));
			if (t == null || (go == null && name != "")) { _out.WriteLine("cannot place " + type + (name == "" ? "" : " on " + name)); return; }
			// All values are parsed here, before the component is added, because ToList forces
			// them; a bad FIELD or VALUE therefore throws before any object or component is made.
			// Only public fields are found; enums parse by name ignoring case, and other types
			// convert with the invariant culture.
			var fields = values.Select(v => v.Split('=', 2)).Select(v => (Field: t.GetField(v[0]) ?? throw new ArgumentException(v[0]), Text: v[1]))
				.Select(f => (f.Field, Value: f.Field.FieldType.IsEnum ? Enum.Parse(f.Field.FieldType, f.Text, true) : Convert.ChangeType(f.Text, f.Field.FieldType, CultureInfo.InvariantCulture))).ToList();
			Scheduler.AddComponent(go ?? new GameObject(type), t, c =>
			{
				// A StarsTest takes the Stars on the named object, or, on a new object, the first
				// Stars found in the scene.
				if (c is StarsTest s) s.s = go != null ? go.GetComponent<Stars>() : UnityEngine.Object.FindObjectOfType<Stars>();
				if (c is ColliderVisualizer) Build.Set(c, "_mockCollierCirclePrefab", Scenes.MockCircle);
				if (c is WireColliderVisualizer w) w.mat = new Material();
				// The FIELD=VALUE settings are applied last, after these links.
				fields.ForEach(f => f.Field.SetValue(c, f.Value));
			});
			Scheduler.Step();
		}

		/// <summary>Types TEXT into the active InputField named NAME (its text is replaced), then runs a frame.</summary>
		void Type(string name, string text)
		{
			// The first match wins, and its text is replaced outright, with no check that the
			// field is interactable.
			InputField field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => Named(f.gameObject, name));
			if (field == null) { _out.WriteLine("no active input field named " + name); return; }
			field.text = text;
			Scheduler.Step();
		}

		void Slide(string name, float value)
		{
			Slider slider = UnityEngine.Object.FindObjectsOfType<Slider>().FirstOrDefault(s => Named(s.gameObject, name));
			if (slider == null) { _out.WriteLine("no active slider named " + name); return; }
			slider.value = value;
			Scheduler.Step();
		}

		/// <summary>Prints the active hierarchy (under NAME): names, texts, fills, alphas, values, positions, rotations.</summary>
		public void Show(string name)
		{
			// With no name every root object is printed; with one, only the first matching object
			// and its subtree.
			var roots = name == null
				? UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject).ToList()
				: UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => Named(g, name)).Take(1).ToList();
			if (roots.Count == 0) _out.WriteLine("nothing active named " + name);
			foreach (GameObject root in roots) Show(root, 0);
		}

		/// <summary>
		/// Alpha is shown only below 1, to two decimals: 0.456 prints " alpha=0.46".
		/// </summary>
		static string Alpha(Color c) => c.a < 1 ? string.Format(CultureInfo.InvariantCulture, " alpha={0:0.##}", c.a) : "";

		void Show(GameObject go, int depth)
		{
			Vector3 p = go.transform.position;
			// Two spaces of indent per level, world x and y to two decimals, and the z rotation
			// only when it is not zero.
			string line = new string(' ', depth * 2) + go.name + string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##})", p.x, p.y)
				+ (go.transform.eulerAngles.z != 0 ? string.Format(CultureInfo.InvariantCulture, " rot={0:0.#}", go.transform.eulerAngles.z) : "");
			foreach (Component c in go.GetComponents<Component>())
				switch (c)
				{
					// Newlines are escaped so that each object stays on one output line.
					case Text t: line += " text=\"" + t.text.Replace("\n", "\\n") + "\""; break;
					case Image i: line += string.Format(CultureInfo.InvariantCulture, " image={0} fill={1:0.###}", i.sprite?.name ?? "-", i.fillAmount) + Alpha(i.color) + (i.enabled ? "" : " (off)"); break;
					case Slider s: line += string.Format(CultureInfo.InvariantCulture, " slider={0:0.###}", s.value); break;
					case InputField f: line += " input=\"" + f.text + "\""; break;
					case RawImage r: line += " raw=" + (r.texture == null ? "-" : r.texture.width + "x" + r.texture.height) + " size=" + r.rectTransform.sizeDelta.x + "x" + r.rectTransform.sizeDelta.y + (r.enabled ? "" : " (off)"); break;
					case Toggle t: line += " toggle=" + (t.isOn ? "on" : "off"); break;
					// A disabled component reads as off before interactable is considered.
					case Button b: line += !b.enabled ? " [button, off]" : b.interactable ? " [button]" : " [button, disabled]"; break;
					case AudioSource s: line += string.Format(CultureInfo.InvariantCulture, " audio={0} volume={1:0.###}{2}{3}", s.clip?.name ?? "-", s.volume, s.isPlaying ? " playing" : "", s.lastOneShot != null ? " last-se=" + s.lastOneShot.name : ""); break;
					case SpriteRenderer r: line += " sprite=" + (r.sprite?.name ?? "-") + Alpha(r.color); break;
					case WireColliderVisualizer: line += " gl-vertices=" + GL.vertexCount; break;
				}
			_out.WriteLine(line);
			// Only children active in themselves are printed, so an inactive child hides its whole
			// subtree.
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf) Show(child.gameObject, depth + 1);
		}
	}
}
