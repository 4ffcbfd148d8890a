// Stand-in for Unity's player loop: the scene's objects, their life cycle, messages, coroutines, frames and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class player_loop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> to_destroy = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static bool loading, in_frame, end_of_frame;
		static string pending_scene;
		internal static string active_scene = "";
		public static bool quit;
		public static int exceptions;

		// The host's side: scenes by name, and one frame at a time.
		public static void add_scene(string name, Action build) => scenes[name] = build;
		public static GameObject[] roots => objects.Where(g => g.transform.parent == null).ToArray();

		public static void run_frame()
		{
			in_frame = true;
			Time.frameCount++;
			// Time advances by deltaTime every frame and ignores timeScale, unlike Unity, where
			// timeScale scales both deltaTime and time.
			Time.time += Time.deltaTime;
			Input.begin_frame();
			foreach (MonoBehaviour m in behaviours())
				if (m.awoken && !m.started && runs(m)) { m.started = true; call(m, "Start"); }
			// FixedUpdate runs exactly once per frame here; Unity runs it zero or more times per
			// frame on a fixed timestep.
			foreach (MonoBehaviour m in behaviours()) if (m.started && runs(m)) call(m, "FixedUpdate");
			Physics.trigger_stays();
			foreach (MonoBehaviour m in behaviours()) if (m.started && runs(m)) call(m, "Update");
			resume(false);
			foreach (MonoBehaviour m in behaviours()) if (m.started && runs(m)) call(m, "LateUpdate");
			end_of_frame = true;
			resume(true);
			end_of_frame = false;
			foreach (Object o in to_destroy.ToArray()) destroy_now(o);
			to_destroy.Clear();
			Input.end_frame();
			in_frame = false;
			if (pending_scene != null) load_scene(pending_scene);
		}

		static bool runs(MonoBehaviour m) => !m.destroyed && m.enabled && m.gameObject.activeInHierarchy;
		static List<MonoBehaviour> behaviours() => objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

		internal static void load_scene(string name)
		{
			if (in_frame) { pending_scene = name; return; }
			pending_scene = null;
			foreach (GameObject g in roots) destroy_now(g);
			objects.Clear();
			coroutines.Clear();
			to_destroy.Clear();
			loading = true;
			try { scenes[name](); }
			finally { loading = false; }
			active_scene = name;
			foreach (GameObject g in objects.ToArray())
				foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
					if (g.activeInHierarchy) wake(m);
		}

		internal static void wake(MonoBehaviour m)
		{
			if (m.awoken || m.destroyed) return;
			m.awoken = true;
			call(m, "Awake");
			if (runs(m)) call(m, "OnEnable");
		}

		// Awake, OnEnable and OnDisable for the objects whose activity changed with this one.
		internal static void activity_changed(GameObject g, bool was)
		{
			if (loading || g.destroyed || g.activeInHierarchy == was) return;
			if (was) { disable(g); return; }
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			tree(g.transform, all);
			foreach (MonoBehaviour m in all)
				if (m.gameObject.activeInHierarchy)
				{
					if (!m.awoken) wake(m);
					else if (m.enabled) call(m, "OnEnable");
				}
		}
		static void disable(GameObject g)
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			tree(g.transform, all);
			foreach (MonoBehaviour m in all) if (m.awoken && m.enabled && !m.destroyed) call(m, "OnDisable");
		}
		static void tree(Transform t, List<MonoBehaviour> all)
		{
			if (!t.gameObject.activeSelf) return;
			all.AddRange(t.gameObject.components.OfType<MonoBehaviour>());
			foreach (Transform c in t.children) tree(c, all);
		}

		internal static void destroy(Object o)
		{
			if (o is null || o.destroyed || to_destroy.Contains(o)) return;
			to_destroy.Add(o);
		}
		static void destroy_now(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				if (g.activeInHierarchy) disable(g);
				foreach (Transform t in g.GetComponentsInChildren<Transform>(true))
				{
					t.gameObject.destroyed = true;
					foreach (Component c in t.gameObject.components) c.destroyed = true;
					objects.Remove(t.gameObject);
				}
				g.transform.parent_transform?.children.Remove(g.transform);
				g.transform.parent_transform = null;
			}
			else if (o is Component c && !(c is Transform))
			{
				// OnDestroy is never called in this stub, unlike Unity. A Transform skips this
				// branch and is only flagged destroyed below, whereas Unity refuses to destroy a
				// Transform and logs an error.
				if (c is MonoBehaviour m && m.awoken && runs(m)) call(m, "OnDisable");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}
		static MethodInfo[] find(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo[] found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
				methods[(type, name)] = found = list.ToArray();
			}
			return found;
		}

		// The method of that name that takes the argument (or none); a method that returns IEnumerator runs as a coroutine.
		internal static object call(Component c, string name, object arg = null, bool has_arg = false) => call(c, name, arg, has_arg, out _);
		static object call(Component c, string name, object arg, bool has_arg, out bool taken)
		{
			object result = invoke(c, name, arg, has_arg, out taken);
			return result is IEnumerator routine && c is MonoBehaviour m ? start_coroutine(m, routine) : result;
		}
		internal static object invoke(Component c, string name, object arg, bool has_arg, out bool taken)
		{
			MethodInfo[] all = find(c.GetType(), name);
			MethodInfo m = has_arg ? all.FirstOrDefault(x => x.GetParameters().Length == 1 && (arg == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(arg))) : null;
			m = m ?? all.FirstOrDefault(x => x.GetParameters().Length == 0);
			taken = m != null;
			if (m == null) return null;
			try { return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { log_exception(e.InnerException); }
			return null;
		}

		internal static void send(GameObject g, string name, object arg, bool has_arg, SendMessageOptions options, bool broadcast)
		{
			if (!g.activeInHierarchy) return;
			Component[] targets = broadcast ? g.GetComponentsInChildren<Component>() : g.components.ToArray();
			bool taken = false;
			foreach (Component c in targets)
			{
				if (c.destroyed) continue;
				call(c, name, arg, has_arg, out bool t);
				taken |= t;
			}
			if (!taken && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void log_exception(Exception e)
		{
			exceptions++;
			Debug.LogException(e);
		}

		internal static Coroutine start_coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine);
			step(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		static void step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { log_exception(e); more = false; }
			if (!more) { c.done = true; return; }
			object y = c.routine.Current;
			c.resume_frame = Time.frameCount + 1;
			c.resume_time = 0;
			c.at_end = false;
			c.waiting_for = null;
			if (y is WaitForSeconds w) c.resume_time = Time.time + w.seconds;
			else if (y is WaitForEndOfFrame) { c.at_end = true; if (in_frame && !end_of_frame) c.resume_frame = Time.frameCount; }
			else if (y is Coroutine other) c.waiting_for = other;
			else if (y is IEnumerator nested) c.waiting_for = start_coroutine(c.owner, nested);
		}

		static void resume(bool at_end)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (c.at_end != at_end || Time.frameCount < c.resume_frame || Time.time < c.resume_time - 1e-4f) continue;
				if (c.waiting_for != null && !c.waiting_for.done) continue;
				step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done, at_end;
		internal int resume_frame;
		internal float resume_time;
		internal Coroutine waiting_for;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; set; } = 0.02f;
		/// <summary>
		/// Only stored; nothing here reads it.
		/// </summary>
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}
}
