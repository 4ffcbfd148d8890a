// Stand-in for Unity's object model: Object, GameObject, Component, Transform and the script base classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string object_name;
		internal bool destroyed;
		public virtual string name { get => object_name; set => object_name = value; }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool a_null = a is null || a.destroyed, b_null = b is null || b.destroyed;
			if (a_null || b_null) return a_null && b_null;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		/// <summary>
		/// Equals compares references only, so a destroyed object is not Equals to null here, while
		/// Unity's Equals treats it as null the same way == does.
		/// </summary>
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		/// <summary>
		/// Gives the bare name here; Unity's ToString appends the object's type in parentheses.
		/// </summary>
		public override string ToString() => name;

		public static void Destroy(Object o) => player_loop.destroy(o);
		public static T Instantiate<T>(T original) where T : Object => (T)cloner.instantiate(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)cloner.instantiate(original, position, rotation);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active_self = true;
		public string tag = "Untagged";
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.game_object = this;
			components.Add(transform);
			player_loop.objects.Add(this);
			foreach (Type t in types)
				if (t != typeof(RectTransform)) add_component(t);
		}

		public bool activeSelf => active_self;
		public bool activeInHierarchy => active_self && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (active_self == value) return;
			bool was = activeInHierarchy;
			active_self = value;
			player_loop.activity_changed(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)add_component(typeof(T));
		internal Component add_component(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.game_object = this;
			components.Add(c);
			if (!player_loop.loading && c is MonoBehaviour m && activeInHierarchy) player_loop.wake(m);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool include_inactive = false)
		{
			List<T> found = new List<T>();
			collect(transform, found, include_inactive);
			return found.ToArray();
		}
		static void collect<T>(Transform t, List<T> found, bool include_inactive)
		{
			if (!include_inactive && !t.gameObject.activeInHierarchy) return;
			found.AddRange(t.gameObject.components.OfType<T>());
			foreach (Transform c in t.children.ToArray()) collect(c, found, include_inactive);
		}
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		public void SendMessage(string method) => player_loop.send(this, method, null, false, SendMessageOptions.RequireReceiver, false);
		public void SendMessage(string method, object value) => player_loop.send(this, method, value, true, SendMessageOptions.RequireReceiver, false);
		public void SendMessage(string method, SendMessageOptions options) => player_loop.send(this, method, null, false, options, false);
		public void SendMessage(string method, object value, SendMessageOptions options) => player_loop.send(this, method, value, true, options, false);
		public void BroadcastMessage(string method) => player_loop.send(this, method, null, false, SendMessageOptions.RequireReceiver, true);
		public void BroadcastMessage(string method, object value) => player_loop.send(this, method, value, true, SendMessageOptions.RequireReceiver, true);
		public void BroadcastMessage(string method, SendMessageOptions options) => player_loop.send(this, method, null, false, options, true);
		public void BroadcastMessage(string method, object value, SendMessageOptions options) => player_loop.send(this, method, value, true, options, true);

		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		/// <summary>
		/// A tag that is not defined gives an empty array here, and null from
		/// FindGameObjectWithTag, where Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => player_loop.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		internal GameObject game_object;
		public GameObject gameObject => game_object;
		public Transform transform => game_object.transform;
		public override string name { get => game_object.name; set => game_object.name = value; }
		public string tag => game_object.tag;
		public T GetComponent<T>() => game_object.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool include_inactive = false) => game_object.GetComponentsInChildren<T>(include_inactive);
		public T GetComponentInChildren<T>() => game_object.GetComponentInChildren<T>();
		public T GetComponentInParent<T>() => game_object.GetComponentInParent<T>();
		public void SendMessage(string method) => game_object.SendMessage(method);
		public void SendMessage(string method, object value) => game_object.SendMessage(method, value);
		public void SendMessage(string method, SendMessageOptions options) => game_object.SendMessage(method, options);
		public void SendMessage(string method, object value, SendMessageOptions options) => game_object.SendMessage(method, value, options);
		public void BroadcastMessage(string method) => game_object.BroadcastMessage(method);
		public void BroadcastMessage(string method, object value) => game_object.BroadcastMessage(method, value);
		public void BroadcastMessage(string method, SendMessageOptions options) => game_object.BroadcastMessage(method, options);
		public void BroadcastMessage(string method, object value, SendMessageOptions options) => game_object.BroadcastMessage(method, value, options);
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field in this stub, so changing it calls neither OnEnable nor OnDisable, unlike
		/// Unity's enabled property, which calls them.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine) => player_loop.start_coroutine(this, routine);
		public Coroutine StartCoroutine(string method) => player_loop.start_coroutine(this, player_loop.invoke(this, method, null, false, out _) as IEnumerator);
		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parent_transform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get => parent_transform; set => SetParent(value); }
		public Transform root => parent_transform == null ? this : parent_transform.root;
		public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.TransformPoint(localPosition);
			set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
		}

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool world_position_stays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			parent_transform?.children.Remove(this);
			parent_transform = p;
			p?.children.Add(this);
			if (world_position_stays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			player_loop.activity_changed(gameObject, was);
		}

		public void Rotate(float x, float y, float z, Space space = Space.Self) => Rotate(new Vector3(x, y, z), space);
		public void Rotate(Vector3 euler, Space space = Space.Self)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (space == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}

	/// <summary>
	/// An empty subclass here, with none of Unity's anchor, pivot or size members.
	/// </summary>
	public class RectTransform : Transform { }
}
