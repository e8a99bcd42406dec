// Stand-in for the Unity player loop: simulated frames of 1/60 s, the lifecycle messages (Awake,
// OnEnable, Start, Update, LateUpdate, OnPostRender, OnGUI, OnDisable, OnDestroy), coroutines,
// delayed Destroy and scene loading. `Scheduler` is the handle that the start program and tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The stand-in's controls for the start program and tests (not part of Unity's API).</summary>
	public static class Scheduler
	{
		public const float FrameTime = 1f / 60f;

		/// <summary>Runs the action at the start of a later frame; an exception in it is logged.</summary>
		public static void Later(Action action, int frames = 1) => World.Later.Add((Time.frameCount + Math.Max(1, frames), action));

		/// <summary>Sends OnApplicationPause(paused) to every active behaviour.</summary>
		public static void SendApplicationPause(bool paused)
		{
			foreach (Behaviour b in World.ActiveBehaviours()) Messages.Call(b, "OnApplicationPause", paused);
		}

		public static void RegisterScene(string name, Action build) => World.Scenes[name] = build;
		public static void RegisterResource(string path, Object asset) => Resources.Registry[path] = asset;

		/// <summary>Builds a prefab: objects made inside are assets, outside every scene, with no lifecycle.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			World.BuildingAsset = true;
			try { return build(); } finally { World.BuildingAsset = false; }
		}

		/// <summary>Adds a component whose fields `inspect` sets before its Awake, as a scene's inspector does.</summary>
		public static void AddComponent(GameObject go, Type type, Action<Component> inspect) =>
			World.Build<object>(() => { inspect(go.AddComponent(type)); return null; });

		/// <summary>Loads a scene at once, as the player does with its first scene.</summary>
		public static void LoadScene(string name) => World.ActivateScene(name, false);

		public static void Step() => World.Step();
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames; i++) World.Step();
		}

		/// <summary>Raised by Reset, so that stand-ins with state of their own start afresh too.</summary>
		public static event Action WorldReset;

		/// <summary>Ends the world: every object, timer and registration goes; time starts again at 0.</summary>
		public static void Reset()
		{
			WorldReset?.Invoke();
			Physics2D.Reset(); AndroidDevice.Gallery.Clear(); AndroidDevice.Tweets.Clear();
			foreach (GameObject go in World.Objects.ToList()) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
			World.Objects.Clear(); World.Later.Clear(); World.PendingDestroy.Clear();
			World.PendingLoads.Clear(); World.Scenes.Clear(); Coroutines.All.Clear(); Resources.Registry.Clear();
			Time.Reset(); Input.Reset(); Application.loadedLevelName = "";
		}
	}

	internal static class World
	{
		public static readonly List<GameObject> Objects = new List<GameObject>();
		public static readonly List<(int frame, Action action)> Later = new List<(int, Action)>();
		public static readonly List<(Object obj, float due)> PendingDestroy = new List<(Object, float)>();
		public static readonly List<(AsyncOperation op, string scene, bool additive, int frame)> PendingLoads = new List<(AsyncOperation, string, bool, int)>();
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static bool BuildingAsset;
		static int _suspend;

		public static bool Suspended(GameObject go) => _suspend > 0 || go.isAsset;

		public static IEnumerable<Behaviour> ActiveBehaviours() =>
			Objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList()).OfType<Behaviour>()
				.Where(b => !b.destroyed && b.isActiveAndEnabled);

		public static void Activate(Behaviour b)
		{
			if (b == null || b.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Messages.Call(b, "Awake");
			}
			if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && !b.enableCalled)
			{
				b.enableCalled = true;
				Messages.Call(b, "OnEnable");
			}
		}

		public static void Deactivate(Behaviour b)
		{
			if (b == null) return;
			if (b.enableCalled)
			{
				b.enableCalled = false;
				Messages.Call(b, "OnDisable");
			}
			if (!b.gameObject.activeInHierarchy && b is MonoBehaviour m) Coroutines.Stop(m, c => true);
		}

		/// <summary>After a reparenting: lifecycle for the objects whose active state changed.</summary>
		public static void HierarchyActiveChanged(GameObject go, bool wasActive)
		{
			if (wasActive == go.activeInHierarchy || Suspended(go)) return;
			foreach (GameObject g in go.Hierarchy().ToList())
				foreach (Component c in g.components.ToList())
					if (wasActive) Deactivate(c as Behaviour); else if (g.activeInHierarchy) Activate(c as Behaviour);
		}

		/// <summary>Components made inside get their Awake and OnEnable only once all of them exist.</summary>
		public static T Build<T>(Func<T> build)
		{
			int firstId = new Object().GetInstanceID();
			_suspend++;
			T result;
			try { result = build(); } finally { _suspend--; }
			if (_suspend == 0)
				foreach (GameObject g in Objects.ToList())
					foreach (Component c in g.components.Where(c => c.GetInstanceID() > firstId).ToList()) if (g.activeInHierarchy) Activate(c as Behaviour);
			return result;
		}

		public static void Destroy(Object obj, float t) => PendingDestroy.Add((obj, Time.time + t));

		public static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.isAsset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
				go.transform.parent?.children.Remove(go.transform);
				foreach (Behaviour b in go.Hierarchy().Reverse().SelectMany(g => g.components).OfType<Behaviour>().ToList())
					Deactivate(b);   // every OnDisable first, while the objects still hold all their components
				foreach (GameObject g in go.Hierarchy().Reverse().ToList())
				{
					foreach (Component c in g.components.ToList()) DestroyComponent(c);
					g.destroyed = true;
					Objects.Remove(g);
				}
			}
			else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is Behaviour b)
			{
				if (b.enableCalled) { b.enableCalled = false; Messages.Call(b, "OnDisable"); }
				if (b.awoken) Messages.Call(b, "OnDestroy");
				if (b is MonoBehaviour m) Coroutines.Stop(m, x => true);
			}
			c.destroyed = true;
		}

		public static void ActivateScene(string name, bool additive)
		{
			if (!Scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
				foreach (GameObject root in Objects.Where(g => g.transform.parent == null && !g.keptOnLoad).ToList()) DestroyNow(root);
			Build<object>(() => { build(); return null; });
			Application.loadedLevelName = name;
		}

		static void Each(string message, Func<Behaviour, bool> filter = null)
		{
			foreach (Behaviour b in ActiveBehaviours().ToList())
				if (!b.destroyed && b.isActiveAndEnabled && (filter == null || filter(b))) Messages.Call(b, message);
		}

		public static void Step()
		{
			Time.Advance();
			foreach (var load in PendingLoads.ToList())
			{
				if (Time.frameCount < load.frame) continue;
				load.op.progress = 0.9f;
				if (!load.op.allowSceneActivation) continue;
				PendingLoads.Remove(load);
				ActivateScene(load.scene, load.additive);
				load.op.Complete();
				Coroutines.ResumeOn(load.op);   // as in Unity: after the new scene's Awake, before its Start
				break;
			}
			foreach (var later in Later.Where(l => l.frame <= Time.frameCount).ToList())
			{
				Later.Remove(later);
				try { later.action(); } catch (Exception e) { Debug.LogException(e); }
			}
			foreach (Behaviour b in ActiveBehaviours().ToList())
			{
				if (b.started || !b.awoken || b.destroyed || !b.isActiveAndEnabled) continue;
				b.started = true;
				if (Messages.Call(b, "Start") is IEnumerator routine && b is MonoBehaviour m) m.StartCoroutine(routine);
			}
			// Runs once per frame with the frame's scaled deltaTime, and no FixedUpdate is sent;
			// Unity steps 2D physics at the fixed timestep, zero or more times per frame, calling
			// FixedUpdate before each step.
			Physics2D.Simulate(Time.deltaTime);
			Each("Update");
			Coroutines.Resume(false);
			Each("LateUpdate");
			Each("OnPostRender", b => b.GetComponent<Camera>() is Camera c && c.enabled);
			// Called once per frame; Unity calls OnGUI several times a frame, once for layout and
			// once per event such as repaint or input.
			Each("OnGUI");
			Coroutines.Resume(true);
			foreach (var d in PendingDestroy.Where(d => d.due <= Time.time).ToList())
			{
				PendingDestroy.Remove(d);
				DestroyNow(d.obj);
			}
			Input.EndFrame();
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done, atEndOfFrame;
		internal int resumeFrame;
		internal float resumeAt = float.NegativeInfinity;
		internal Func<bool> waiting;
	}

	internal static class Coroutines
	{
		public static readonly List<Coroutine> All = new List<Coroutine>();

		public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			All.Add(c);
			Advance(c);
			return c;
		}

		public static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in All.Where(c => c.owner == (object)owner && which(c)).ToList())
			{
				c.done = true;
				All.Remove(c);
			}
		}

		static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			c.atEndOfFrame = false; c.waiting = null; c.resumeAt = float.NegativeInfinity;
			c.resumeFrame = Time.frameCount + 1;
			if (!more) { c.done = true; All.Remove(c); return; }
			switch (c.routine.Current)
			{
				case WaitForEndOfFrame _: c.atEndOfFrame = true; c.resumeFrame = Time.frameCount; break;
				case WaitForSeconds w: c.resumeAt = Time.time + w.seconds; break;
				case Coroutine other: c.waiting = () => other.done; break;
				case AsyncOperation op: c.waiting = () => op.isDone; break;
				case CustomYieldInstruction y: c.waiting = () => !y.keepWaiting; break;
				case IEnumerator nested:
					Coroutine inner = Start(c.owner, nested, null);
					c.waiting = () => inner.done;
					break;
			}
		}

		/// <summary>Runs on at once the coroutines that wait on this operation.</summary>
		public static void ResumeOn(object op)
		{
			foreach (Coroutine c in All.Where(c => !c.done && c.routine.Current == op).ToList()) Advance(c);
		}

		public static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in All.ToList())
			{
				if (c.done || c.atEndOfFrame != endOfFrame || Time.frameCount < c.resumeFrame || Time.time < c.resumeAt) continue;
				if (c.waiting != null && !c.waiting()) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Stop(c.owner, x => x == c); continue; }
				Advance(c);
			}
		}
	}

	/// <summary>Instantiate: copies a hierarchy with its serialized fields, references into it remapped.</summary>
	internal static class Cloner
	{
		public static Object Clone(Object original, Transform parent, (Vector3 pos, Quaternion rot)? place)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return CloneAsset(original);
			return World.Build(() =>
			{
				var map = new Dictionary<Object, Object>();
				GameObject copy = CopyTree(source, map);
				copy.name = source.name + "(Clone)";
				foreach (var pair in map.ToList())
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
				if (parent != null) copy.transform.SetParent(parent, false);
				if (place != null) { copy.transform.position = place.Value.pos; copy.transform.rotation = place.Value.rot; }
				return original is GameObject ? copy : map[original];
			});
		}

		static Object CloneAsset(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyAllFields(original, copy, original.GetType(), typeof(Object), new Dictionary<Object, Object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			copy.tag = source.tag; copy.layer = source.layer;
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			CopyAllFields(source.transform, copy.transform, source.transform.GetType(), typeof(Component), map);
			foreach (Component c in source.components.Skip(1))
				if (!c.destroyed)
				{
					var cc = (Component)Activator.CreateInstance(c.GetType(), true);
					cc.gameObject = copy;
					copy.components.Add(cc);
					map[c] = cc;
				}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
			CopyAllFields(from, to, from.GetType(), typeof(Behaviour), map);
		}

		static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;

		static void CopyAllFields(object from, object to, Type type, Type stop, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != stop && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!IsEngine(t) && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!IsEngine(t) && !Serializable(f.FieldType)) continue;
					f.SetValue(to, CloneValue(f.GetValue(from), map));
				}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngine(t)
				|| t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CloneValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case string _: return v;
				case Array a:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map), i);
					return arr;
				case IList list when v.GetType().IsGenericType:
					var copy = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in list) copy.Add(CloneValue(e, map));
					return copy;
				case Events.UnityEventBase ev: return ev.CloneFor(x => CloneValue(x, map));
				case Delegate _: return v;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || (t.IsValueType && IsEngine(t))) return v;
			if (t.Namespace?.StartsWith("System") == true) return v;
			object c = Activator.CreateInstance(t, true);
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized) f.SetValue(c, CloneValue(f.GetValue(v), map));
			return c;
		}
	}
}
