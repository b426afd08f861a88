// Stand-in for the Unity engine: game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Models Unity's scene objects: each GameObject owns a component list headed by its Transform,
	/// registers itself and every attached component with Host, and asks Host to run Awake,
	/// OnEnable and OnDisable as components are added and objects are switched on or off.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		public Transform transform { get; internal set; }
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Host.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy { get { return activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			Host.Track(c, true);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			var c = AddComponentRaw(type);
			if (activeInHierarchy && Host.loading == 0) Host.Awaken(c);
			return c;
		}

		internal Component AddComponentRaw(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			if (c is Transform t)
			{
				// A RectTransform takes the place of the plain Transform, as in Unity.
				t.CopyFrom(transform);
				var parent = transform.parent;
				foreach (var child in transform.children) child.parentValue = t;
				t.children = transform.children;
				components[components.IndexOf(transform)] = t;
				t.gameObject = this;
				transform.destroyed = true;
				if (parent != null) parent.children[parent.children.IndexOf(transform)] = t;
				t.parentValue = parent;
				transform = t;
				return t;
			}
			Attach(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (var c in go.components)
				if (!c.destroyed && c is T t) list.Add(t);
			foreach (var child in go.transform.children) Collect(child.gameObject, list, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (Host.loading > 0 || was == activeInHierarchy) return;
			if (value) Host.Activate(this, true);
			else Host.Deactivate(this);
		}

		/// <summary>
		/// Matches the exact name only, so a path with slashes, which Unity follows down the
		/// hierarchy, finds nothing here.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Host.objects.FirstOrDefault(go => go && go.activeInHierarchy && go.name == name);
		}

		/// <summary>
		/// Any string is accepted as a tag: one that is not defined just finds nothing here, while
		/// Unity throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Host.objects.FirstOrDefault(go => go && go.activeInHierarchy && go.tag == tag);
		}

		public void SendMessage(string methodName, object value = null)
		{
			bool found = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) found |= Host.Call(mb, methodName, value);
			if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// A missing receiver is never reported here, unlike Unity, whose default options log an
		/// error when no object on the way up has the method.
		/// </summary>
		public void SendMessageUpwards(string methodName, object value = null)
		{
			for (var t = transform; t != null; t = t.parent)
				foreach (var c in t.gameObject.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed) Host.Call(mb, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public void SendMessageUpwards(string methodName, object value = null) { gameObject.SendMessageUpwards(methodName, value); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (value == enabledValue) return;
				enabledValue = value;
				var mb = this as MonoBehaviour;
				if (mb == null || !mb.awoken || !gameObject.activeInHierarchy) return;
				if (value) Host.Call(mb, "OnEnable", null);
				else Host.Call(mb, "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { routine = routine, owner = this };
			coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine == null) return;
			routine.done = true;
			coroutines.Remove(routine);
		}

		public void StopAllCoroutines()
		{
			foreach (var co in coroutines) co.done = true;
			coroutines.Clear();
		}

		public void Invoke(string methodName, float time)
		{
			Host.invokes.Add(new Host.PendingInvoke { target = this, method = methodName, time = Time.time + time });
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		internal object waitFor;
		internal float resumeTime;
		internal int resumeFrame;

		internal bool Ready
		{
			get
			{
				if (waitFor is Coroutine c) return c.done;
				if (waitFor is WWW w) return w.isDone;
				return Time.frameCount >= resumeFrame && Time.time >= resumeTime - 1e-4f;
			}
		}

		internal void Step()
		{
			if (done) return;
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (done) return;
			if (!more)
			{
				done = true;
				owner.coroutines.Remove(this);
				return;
			}
			var current = routine.Current;
			waitFor = current is Coroutine || current is WWW ? current : null;
			resumeFrame = Time.frameCount + 1;
			resumeTime = current is WaitForSeconds ws ? Time.time + ws.seconds : 0f;
		}
	}
}
