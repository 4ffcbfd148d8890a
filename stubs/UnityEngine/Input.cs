// Stand-in for Unity's input: keys, mouse and touches, set by the host before each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Q }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position, deltaPosition;
	}

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), last = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get; set; }
		/// <summary>
		/// No touch ever occurs here, unlike Unity on a touch screen.
		/// </summary>
		public static Touch[] touches => new Touch[0];
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => touches[index];

		public static bool GetKeyDown(string name) => down.Contains(name);
		public static bool GetKeyUp(string name) => up.Contains(name);
		public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLower());
		public static bool GetMouseButton(int button) => held.Contains("mouse " + button);
		public static bool GetMouseButtonDown(int button) => down.Contains("mouse " + button);
		/// <summary>
		/// An axis that was not set gives 0 here, where Unity throws for an axis not defined in its
		/// input settings.
		/// </summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;

		// The host's side: a key ("up", "space", "q", "mouse 0") held or let go, an axis moved for the next frame.
		public static void set_key(string name, bool pressed) { if (pressed) held.Add(name); else held.Remove(name); }
		public static void set_axis(string name, float value) => axes[name] = value;

		internal static void begin_frame()
		{
			down.Clear();
			up.Clear();
			foreach (string k in held) if (!last.Contains(k)) down.Add(k);
			foreach (string k in last) if (!held.Contains(k)) up.Add(k);
			last.Clear();
			last.UnionWith(held);
		}
		internal static void end_frame()
		{
			axes.Clear();
			mouseScrollDelta = new Vector2(0, 0);
		}
	}
}
