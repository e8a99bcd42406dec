// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// attributes): destroyed objects compare equal to null, Instantiate clones a whole hierarchy with its
// serialized fields, and messages are found by name on every behaviour of an object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	/// <summary>
	/// The header text is dropped in this stub, while Unity's HeaderAttribute keeps it in a header
	/// field; Range and Tooltip below likewise keep nothing of their arguments.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
	}

	public class Object
	{
		static int _nextId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] readonly int _id = ++_nextId;
		[NonSerialized] string _name = "";

		public virtual string name { get => _name; set => _name = value; }
		public int GetInstanceID() => _id;
		public override int GetHashCode() => _id;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) World.Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keptOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
			(T)Cloner.Clone(original, null, (position, rotation));
		public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
			Cloner.Clone(original, null, (position, rotation));

		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in World.Objects.ToList())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool keptOnLoad;
		[NonSerialized] bool _activeSelf = true;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = World.BuildingAsset;
			AddInternal(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			if (!isAsset) World.Objects.Add(this);
			foreach (Type t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => !destroyed && !isAsset && _activeSelf &&
			(transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// A tag that is not defined just compares unequal in this stub, unlike Unity, which
		/// reports an error for it.
		/// </summary>
		public bool CompareTag(string t) => tag == t;

		void AddInternal(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { r.m_Type0, r.m_Type1 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			if (type == typeof(RectTransform) && !(transform is RectTransform))
			{
				var rt = new RectTransform();
				rt.CopyFrom(transform);
				rt.gameObject = this;
				components[0] = rt;
				return rt;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			AddInternal(c);
			if (activeInHierarchy && !World.Suspended(this)) World.Activate(c as Behaviour);
			return c;
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			var before = Hierarchy().Where(g => g.activeInHierarchy).ToList();
			_activeSelf = value;
			if (World.Suspended(this)) return;
			foreach (GameObject g in Hierarchy())
			{
				bool was = before.Contains(g);
				if (was == g.activeInHierarchy) continue;
				if (g.activeInHierarchy) foreach (Component c in g.components.ToList()) World.Activate(c as Behaviour);
				else foreach (Component c in g.components.ToList()) World.Deactivate(c as Behaviour);
			}
		}

		/// <summary>This object and all below it, parents first.</summary>
		internal IEnumerable<GameObject> Hierarchy()
		{
			yield return this;
			foreach (Transform child in transform.children.ToList())
				foreach (GameObject g in child.gameObject.Hierarchy()) yield return g;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
		public T GetComponent<T>() => GetComponent(typeof(T)) is T t ? t : default;
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
			Hierarchy().Where(g => includeInactive || g.activeInHierarchy || (isAsset && g.activeSelf))
				.SelectMany(g => g.GetComponents<T>()).ToArray();
		/// <summary>
		/// Inactive objects are searched as well in this stub, while Unity's GetComponentInParent
		/// without includeInactive returns only components on active objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		/// <summary>
		/// Inactive objects get the message too in this stub, while Unity sends no messages to
		/// inactive objects.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
			{
				if (m.destroyed) continue;
				MethodInfo method = Messages.Find(m.GetType(), methodName, value);
				if (method == null) continue;
				received = true;
				Messages.Invoke(m, method, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>By name, or by path "a/b" from a root; active objects only.</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int cut = path.IndexOf('/');
				foreach (GameObject root in World.Objects.Where(g => g.activeInHierarchy && g.transform.parent == null && g.name == path.Substring(0, cut)).ToList())
				{
					Transform t = root.transform.Find(path.Substring(cut + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return World.Objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}
	}

	public class Component : Object
	{
		[NonSerialized] GameObject _gameObject;
		public GameObject gameObject { get => _gameObject; internal set => _gameObject = value; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public bool CompareTag(string t) => gameObject.tag == t;
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public Component[] GetComponents(Type type) => gameObject.GetComponents(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
		public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		[NonSerialized] bool _enabled = true;
		[NonSerialized] internal bool awoken, started, enableCalled;
		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (gameObject == null || !gameObject.activeInHierarchy || World.Suspended(gameObject)) return;
				if (value) World.Activate(this); else World.Deactivate(this);
			}
		}
		public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine, null);
		}
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			if (!gameObject.activeInHierarchy) return StartCoroutine(routine);
			return Coroutines.Start(this, routine, methodName);
		}
		public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => c.routine == routine);
		public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);
		public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.methodName == methodName);

	}

	/// <summary>Finds and calls message methods by name: private or public, the most derived first.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> _cache = new Dictionary<(Type, string, int), MethodInfo>();

		public static MethodInfo Find(Type type, string name, object arg = null)
		{
			int argKind = arg == null ? 0 : 1;
			var key = (type, name, argKind);
			if (_cache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToList();
				found = candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
					?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
				if (found != null) break;
			}
			_cache[key] = found;
			return found;
		}

		public static object Invoke(object target, MethodInfo method, object arg = null)
		{
			try
			{
				ParameterInfo[] ps = method.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		/// <summary>Calls a lifecycle message if the behaviour declares it.</summary>
		public static object Call(Behaviour b, string name, object arg = null)
		{
			MethodInfo m = Find(b.GetType(), name, arg);
			return m == null ? null : Invoke(b, m, arg);
		}
	}
}
