// Stand-in for the Unity engine: the player loop that a host program drives in simulated time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal class PendingInvoke
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Collider> colliders = new List<Collider>();
		static List<Rigidbody> bodies = new List<Rigidbody>();
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static List<PendingInvoke> invokes = new List<PendingInvoke>();
		internal static int loading;
		static bool paused;
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		public static float frameTime = 0.02f;
		// The phone's real-time clock, in seconds since the start; the host may move it on.
		public static double realtime;
		public static Action<string> output = Console.WriteLine;
		public static List<Exception> exceptions = new List<Exception>();

		// What a stand-in shows to the person: an opened URL, an ad, a post, a notification.
		public static void Show(string line) { output(line); }

		// Builds a scene as a scene file is loaded: Awake and OnEnable run once it is all in place.
		public static void LoadScene(Action build)
		{
			loading++;
			int first = objects.Count;
			try { build(); }
			finally { loading--; }
			foreach (var go in objects.Skip(first).ToArray())
				if (go && go.activeInHierarchy) Activate(go, false);
		}

		internal static void Activate(GameObject go, bool recursive)
		{
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Awaken(mb);
			if (recursive)
				foreach (var child in go.transform.children.ToArray())
					if (child.gameObject.activeInHierarchy) Activate(child.gameObject, true);
		}

		internal static void Awaken(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake", null);
			}
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken)
				{
					mb.StopAllCoroutines();
					if (mb.enabled) Call(mb, "OnDisable", null);
				}
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
		}

		static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		// Calls a message method by name (public or not) if the behaviour has it.
		internal static bool Call(MonoBehaviour mb, string name, object arg)
		{
			var key = (mb.GetType(), name, arg != null);
			if (!methods.TryGetValue(key, out var m))
			{
				for (var t = mb.GetType(); t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (arg == null ? 0 : 1));
				methods[key] = m;
			}
			if (m == null)
				return false;
			try
			{
				var result = m.Invoke(mb, arg == null ? null : new[] { arg });
				if (result is System.Collections.IEnumerator routine && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		// Keeps the behaviours and the physics parts apart, so a frame needn't look at every object.
		internal static void Track(Component c, bool add)
		{
			if (c is MonoBehaviour mb) Change(behaviours, mb, add);
			if (c is Collider col) Change(colliders, col, add);
			if (c is Rigidbody rb) Change(bodies, rb, add);
		}

		static void Change<T>(List<T> list, T item, bool add)
		{
			if (add) list.Add(item);
			else list.Remove(item);
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return behaviours.Where(mb => mb.awoken && mb.gameObject.activeInHierarchy).ToList();
		}

		// Runs one frame: Start, Update, coroutines, Invokes, physics, then pending destroys. While the
		// application is paused (in the background) no frame runs: only the real-time clock moves.
		public static void Frame()
		{
			realtime += frameTime;
			if (paused)
			{
				Input.touches = new Touch[0];
				return;
			}
			Time.frameCount++;
			Time.deltaTime = frameTime;
			Time.time += frameTime;
			for (int pass = 0; pass < 10; pass++)
			{
				var pending = Live().Where(mb => !mb.started && mb.enabled).ToList();
				if (pending.Count == 0) break;
				foreach (var mb in pending)
					if (mb && !mb.started)
					{
						mb.started = true;
						Call(mb, "Start", null);
					}
			}
			var live = Live().ToList();
			foreach (var mb in live)
				if (mb && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "Update", null);
			foreach (var mb in live)
				foreach (var co in mb.coroutines.ToArray())
					if (!co.done && co.Ready) co.Step();
			foreach (var inv in invokes.Where(i => i.time <= Time.time + 1e-4f).ToList())
			{
				invokes.Remove(inv);
				if (inv.target) Call(inv.target, inv.method, null);
			}
			Physics();
			foreach (var d in destroys.Where(d => d.Value <= Time.time + 1e-4f).ToList())
			{
				destroys.Remove(d);
				DestroyNow(d.Key);
			}
			Input.touches = new Touch[0];
		}

		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / frameTime));
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Pause(bool pause)
		{
			foreach (var mb in Live().Where(mb => mb.enabled).ToList()) Call(mb, "OnApplicationPause", pause);
			paused = pause;
		}

		public static void Quit()
		{
			foreach (var mb in Live().Where(mb => mb.enabled).ToList()) Call(mb, "OnApplicationQuit", null);
		}

		// Ends the scene and the phone's session: every object is destroyed at once, the game time, the GPS
		// and the sign-in start again, as at a new launch (a new scene can then be built).
		public static void Clear()
		{
			foreach (var go in objects.ToArray())
				if (go && go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			colliders.Clear();
			bodies.Clear();
			destroys.Clear();
			invokes.Clear();
			contacts.Clear();
			exceptions.Clear();
			Time.time = 0;
			Time.frameCount = 0;
			paused = false;
			Input.location = new LocationService();
			Social.Active = new LocalPlatform();
		}

		static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				if (go.activeInHierarchy) Deactivate(go);
				foreach (var c in go.components.ToArray())
				{
					if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy", null);
					c.destroyed = true;
					Track(c, false);
				}
				go.transform.SetParentRaw(null);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb && mb.awoken)
				{
					mb.StopAllCoroutines();
					if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable", null);
					Call(mb, "OnDestroy", null);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				Track(c, false);
			}
			else obj.destroyed = true;
		}

		// Bodies fall under gravity; a collider entering a trigger sends OnTriggerEnter to both objects.
		static void Physics()
		{
			var falling = bodies.Where(rb => rb.gameObject.activeInHierarchy).ToList();
			foreach (var rb in falling) rb.Step(frameTime);
			var triggers = colliders.Where(c => c.isTrigger && c.enabled && c.gameObject.activeInHierarchy).ToList();
			var now = new HashSet<(Collider, Collider)>();
			foreach (var rb in falling)
				foreach (var body in rb.gameObject.components.OfType<Collider>().Where(c => c.enabled && !c.isTrigger))
					foreach (var trigger in triggers)
						if (trigger.gameObject != body.gameObject && trigger.bounds.Intersects(body.bounds))
						{
							now.Add((body, trigger));
							if (contacts.Contains((body, trigger))) continue;
							foreach (var mb in trigger.gameObject.components.OfType<MonoBehaviour>().ToArray()) if (mb.enabled) Call(mb, "OnTriggerEnter", body);
							foreach (var mb in body.gameObject.components.OfType<MonoBehaviour>().ToArray()) if (mb.enabled) Call(mb, "OnTriggerEnter", trigger);
						}
			contacts = now;
		}
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float realtimeSinceStartup { get { return (float)Host.realtime; } }
		public static int frameCount;
	}
}
