// Stand-in for the Unity engine's object model: GameObject, Transform, MonoBehaviour and the frame
// loop that calls Awake, Start, Update and coroutines. Only the members the app and the start use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public virtual string name { get; set; }

		/// <summary>
		/// Removes the object at once, children included, unlike Unity, which destroys it only
		/// after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj is GameObject go) go.Remove();
			else if (obj is Component c) c.gameObject.components.Remove(c);
		}

		// Copies a GameObject with its children and components; references inside the copy point
		// into the copy, other references stay as they are.
		public static Object Instantiate(Object original) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			GameObject copy = source.Copy(null, map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component c && !(c is Transform)) {
					foreach (var field in Fields(c.GetType()))
						field.SetValue(pair.Value, Remap(field.GetValue(c), map));
					if (pair.Value is MonoBehaviour m) m.started = false;
				}
			foreach (GameObject go in map.Values.OfType<GameObject>().ToList())
				foreach (Component c in go.components.ToList()) EngineLoop.Call(c, "Awake");
			return original is GameObject ? copy : (Object)map[original];
		}

		static IEnumerable<FieldInfo> Fields(Type type) {
			for (; type != typeof(Component); type = type.BaseType)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		static object Remap(object value, Dictionary<object, object> map) {
			if (value is Object o) return map.TryGetValue(o, out var c) ? c : o;
			if (value is Array a) {
				var b = (Array)a.Clone();
				for (int i = 0; i < b.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
				return b;
			}
			if (value != null && !(value is string) && value.GetType().IsClass && value.GetType().IsDefined(typeof(SerializableAttribute), false)) {
				object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
				foreach (var f in copy.GetType().GetFields()) f.SetValue(copy, Remap(f.GetValue(copy), map));
				return copy;
			}
			return value;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void StartCoroutine(IEnumerator routine) {
			if (routine.MoveNext()) EngineLoop.coroutines.Add((this, routine));
		}
	}

	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get => parentTransform;
			// Setting parent leaves localPosition unchanged in this stub, unlike Unity, whose
			// parent setter keeps the world position and changes the local one.
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;
		bool active = true;
		internal bool destroyed;
		string objectName;

		public override string name { get => objectName; set => objectName = value; }

		public GameObject(string name = "GameObject") {
			objectName = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			EngineLoop.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only sets the flag; Unity also calls OnEnable or OnDisable, which this stub never does.
		/// </summary>
		public void SetActive(bool value) => active = value;

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();

		public T AddComponent<T>() where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			// Awake runs here even when the object is inactive, unlike Unity, which waits until
			// the object becomes active.
			EngineLoop.Call(component, "Awake");
			return component;
		}

		/// <summary>
		/// A message no component takes is silently dropped here, unlike Unity's default, which
		/// logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value = null) {
			foreach (Component c in components.ToList()) EngineLoop.Call(c, methodName, value);
		}

		public static GameObject Find(string name) =>
			EngineLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

		internal GameObject Copy(Transform parent, Dictionary<object, object> map) {
			var copy = new GameObject(name) { active = active };
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			map[this] = copy;
			map[transform] = copy.transform;
			foreach (Component c in components.Where(c => !(c is Transform))) {
				var clone = (Component)Activator.CreateInstance(c.GetType());
				clone.gameObject = copy;
				copy.components.Add(clone);
				map[c] = clone;
			}
			foreach (Transform child in transform.children.ToList()) child.gameObject.Copy(copy.transform, map);
			return copy;
		}

		internal void Remove() {
			transform.parent = null;
			foreach (Transform child in transform.children.ToList()) child.gameObject.Remove();
			EngineLoop.objects.Remove(this);
			destroyed = true;
		}
	}

	public class Coroutine {
	}

	// The host's part: runs frames over the scene's objects, the way the engine's player loop does.
	public static class EngineLoop {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
		internal static readonly List<Action> endOfFrame = new List<Action>();

		public static void Reset() {
			objects.Clear();
			coroutines.Clear();
			endOfFrame.Clear();
			Time.time = 0;
		}

		internal static bool Call(object target, string method, object value = null) {
			var info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info == null) return false;
			info.Invoke(target, info.GetParameters().Length == 0 ? null : new[] { value });
			return true;
		}

		// One frame: Start for components not yet started, Update for active ones, coroutines, then
		// what waits for the end of the frame.
		// Returns whether anything started or a coroutine moved on.
		public static bool Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			bool moved = false;
			var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour m in live.Where(m => !m.started && m.enabled)) {
				m.started = moved = true;
				Call(m, "Start");
			}
			foreach (MonoBehaviour m in live.Where(m => m.enabled && !m.gameObject.destroyed)) Call(m, "Update");
			// Coroutines keep running here while their object is inactive; Unity stops them when
			// the object is deactivated.
			foreach (var c in coroutines.ToList()) {
				if (c.routine.Current is WWW request && !request.isDone) continue;
				moved = true;
				if (c.owner.gameObject.destroyed || !c.routine.MoveNext()) coroutines.Remove(c);
			}
			foreach (Action action in endOfFrame.ToList()) action();
			endOfFrame.Clear();
			return moved;
		}

		public static bool Busy => WWW.pending > 0 || coroutines.Any(c => c.routine.Current is WWW);

		// Runs frames until no web request is pending and nothing is left to start.
		public static void Settle() {
			while (Frame(0) | Busy)
				if (WWW.pending > 0) System.Threading.Thread.Sleep(2);
		}
	}
}
