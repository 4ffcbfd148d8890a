// Replacement for the FirebaseCSharp client library: the online base is kept between starts in a file of persistentDataPath, one tree for each address, never dialled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.Json;
using UnityEngine;

namespace FirebaseCSharp
{
	public class FirebaseError
	{
		public string Message { get; }
		public FirebaseError(string message) { Message = message; }
	}

	public class FirebaseParam
	{
		internal bool shallow;
		public static FirebaseParam Empty => new FirebaseParam();
		public FirebaseParam Shallow() => new FirebaseParam { shallow = true };
	}

	public class DataSnapshot
	{
		readonly object node;
		internal DataSnapshot(object node) { this.node = node; }
		public T Value<T>() => (T)Firebase.copy(node);
		public List<string> Keys => node is Dictionary<string, object> d ? d.Keys.OrderBy(k => k, StringComparer.Ordinal).ToList() : new List<string>();
		public string RawJson => JsonSerializer.Serialize(node);
	}

	public class Firebase
	{
		static readonly Dictionary<string, Dictionary<string, object>> bases = new Dictionary<string, Dictionary<string, object>>();
		readonly string host;
		readonly string[] keys;
		Dictionary<string, object> root => bases[host];
		public event Action<Firebase, DataSnapshot> OnFetchSuccess, OnUpdateSuccess, OnPushSuccess;
		public event Action<Firebase, FirebaseError> OnFetchFailed, OnUpdateFailed, OnPushFailed;

		Firebase(string host, string[] keys) { this.host = host; this.keys = keys; }

		static string file(string host) => Path.Combine(Application.persistentDataPath, host + ".base");
		public static Firebase CreateNew(string host)
		{
			bases[host] = new Dictionary<string, object>();
			if (File.Exists(file(host)))
				using (FileStream f = File.OpenRead(file(host))) bases[host] = (Dictionary<string, object>)new BinaryFormatter().Deserialize(f);
			return new Firebase(host, new string[0]);
		}
		void save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			using (FileStream f = File.Create(file(host))) new BinaryFormatter().Serialize(f, root);
		}
		public Firebase Child(string path) => new Firebase(host, keys.Concat(path.Split('/')).ToArray());
		/// <summary>
		/// Runs the call at once, in the coroutine's first step, and this stub never contacts a
		/// server. The public client sends a network request and raises its events only when the
		/// reply arrives.
		/// </summary>
		public static IEnumerator ToCoroutine(Action action) { action(); yield break; }
		public static IEnumerator ToCoroutine(Action<FirebaseParam> action, FirebaseParam param) { action(param); yield break; }

		// The real base refuses an empty key and one that holds . # $ [ or ]
		string refusal()
		{
			string bad = keys.FirstOrDefault(k => k.Length == 0 || k.IndexOfAny(".#$[]".ToCharArray()) >= 0);
			return bad == null ? null : "Invalid key \"" + bad + "\": keys must be non-empty and cannot contain . # $ [ or ]";
		}

		object node()
		{
			object n = root;
			foreach (string k in keys)
				if (!(n is Dictionary<string, object> d) || !d.TryGetValue(k, out n)) return null;
			return n;
		}

		public void GetValue() => GetValue(FirebaseParam.Empty);
		public void GetValue(FirebaseParam param)
		{
			string why = refusal();
			if (why != null) { OnFetchFailed?.Invoke(this, new FirebaseError(why)); return; }
			object n = node();
			if (param.shallow && n is Dictionary<string, object> d) n = d.Keys.ToDictionary(k => k, k => (object)true);
			OnFetchSuccess?.Invoke(this, new DataSnapshot(copy(n)));
		}

		public void SetValue(object value)
		{
			string why = refusal();
			if (why != null) { OnUpdateFailed?.Invoke(this, new FirebaseError(why)); return; }
			if (keys.Length == 0) return;
			Dictionary<string, object> parent = root;
			foreach (string k in keys.Take(keys.Length - 1))
			{
				if (!(parent.TryGetValue(k, out object next) && next is Dictionary<string, object>)) parent[k] = next = new Dictionary<string, object>();
				parent = (Dictionary<string, object>)next;
			}
			parent[keys[keys.Length - 1]] = copy(value);
			save();
			OnUpdateSuccess?.Invoke(this, new DataSnapshot(copy(value)));
		}

		public void Delete()
		{
			if (refusal() != null || keys.Length == 0) return;
			object parent = root;
			foreach (string k in keys.Take(keys.Length - 1))
				if (!(parent is Dictionary<string, object> d) || !d.TryGetValue(k, out parent)) return;
			(parent as Dictionary<string, object>)?.Remove(keys[keys.Length - 1]);
			save();
		}

		// Values as the base gives them back: dictionaries of string to object, whole numbers as long, text as string.
		internal static object copy(object v)
		{
			switch (v)
			{
				case IDictionary<string, object> d: return d.ToDictionary(kv => kv.Key, kv => copy(kv.Value));
				case int i: return (long)i;
				case float f: return (double)f;
				default: return v;
			}
		}
	}
}
