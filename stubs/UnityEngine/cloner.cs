// Stand-in for Unity's Instantiate: the object with its children as a new root, its serialized fields copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class cloner
	{
		internal static Object instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool was_loading = player_loop.loading;
			player_loop.loading = true;
			GameObject copy;
			try
			{
				copy = copy_tree(source, null, map);
				foreach (KeyValuePair<object, object> pair in map.ToArray())
					if (pair.Key is Component from && !(from is Transform)) copy_fields(from, pair.Value, map);
			}
			finally { player_loop.loading = was_loading; }
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localRotation = rotation ?? source.transform.rotation;
			player_loop.activity_changed(copy, false);
			return (Object)map[original];
		}

		static GameObject copy_tree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			copy.tag = source.tag;
			copy.active_self = source.active_self;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.parent_transform = parent;
			parent?.children.Add(copy.transform);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
				map[c] = copy.add_component(c.GetType());
			foreach (Transform child in source.transform.children)
				copy_tree(child.gameObject, copy.transform, map);
			return copy;
		}

		// Engine components keep all their values; scripts their public fields of serializable types.
		static void copy_fields(object from, object to, Dictionary<object, object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
			for (Type t = from.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					// Unity also serializes non-public script fields marked SerializeField, which
					// this skips.
					if (!engine && !(f.IsPublic && serializable(f.FieldType))) continue;
					f.SetValue(to, copy_value(f.GetValue(from), map));
				}
			}
		}

		static bool serializable(Type t)
		{
			if (t.IsArray) return serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && serializable(t.GetGenericArguments()[0]);
			// Any struct counts here; Unity serializes custom structs only when they are marked
			// Serializable.
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType || t.IsSerializable;
		}

		static object copy_value(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Material m) return new Material(m);
			if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(copy_value(a.GetValue(i), map), i);
				return r;
			}
			if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList r = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in list) r.Add(copy_value(x, map));
				return r;
			}
			if (v.GetType().IsSerializable && !(v is IEnumerable))
			{
				object r = Activator.CreateInstance(v.GetType(), true);
				copy_fields(v, r, map);
				return r;
			}
			return v;
		}
	}
}
