// Stand-in for Unity's application services: paths, language, links, screenshots, PlayerPrefs, the log and resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum SystemLanguage { English, Russian, Chinese, ChineseSimplified, ChineseTraditional }

	public static class Application
	{
		/// <summary>
		/// Always true here, whereas Unity gives true only when running inside the editor.
		/// </summary>
		public static bool isEditor => true;
		// The host names this folder (tests: a temporary one).
		public static string persistentDataPath { get; set; } = Path.GetFullPath("persistent_data");
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentUICulture;
				if (c.TwoLetterISOLanguageName == "ru") return SystemLanguage.Russian;
				if (c.TwoLetterISOLanguageName != "zh") return SystemLanguage.English;
				return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
			}
		}
		/// <summary>
		/// Only logs the link, where Unity opens it with the system's handler.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
		public static void Quit() => player_loop.quit = true;
		// A blank image of the screen's size, in persistentDataPath.
		public static void CaptureScreenshot(string file, int super_size = 1)
		{
			Directory.CreateDirectory(persistentDataPath);
			// super_size is ignored here, while Unity multiplies the resolution by it.
			File.WriteAllBytes(Path.Combine(persistentDataPath, file), new Texture2D(Screen.width, Screen.height).EncodeToJPG(100));
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 800 by 480, unlike Unity, which reports the real screen or window size.
		/// </summary>
		public static int width => 800;
		public static int height => 480;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier =>
			Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLower();
	}

	// The keys live in a file in persistentDataPath.
	public static class PlayerPrefs
	{
		static string loaded_from;
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		static Dictionary<string, string> all
		{
			get
			{
				if (loaded_from != file)
				{
					loaded_from = file;
					values.Clear();
					if (File.Exists(file))
						foreach (string[] kv in File.ReadAllLines(file).Select(l => l.Split('\t')))
							values[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv[1]);
				}
				return values;
			}
		}
		static void set(string key, string value)
		{
			all[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(file, values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
		}
		public static bool HasKey(string key) => all.ContainsKey(key);
		public static int GetInt(string key) => all.TryGetValue(key, out string v) && v.StartsWith("i") ? int.Parse(v.Substring(1)) : 0;
		public static string GetString(string key) => all.TryGetValue(key, out string v) && v.StartsWith("s") ? v.Substring(1) : "";
		public static void SetInt(string key, int value) => set(key, "i" + value);
		public static void SetString(string key, string value) => set(key, "s" + value);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
	}

	// A TextAsset from the file name.* of the Resources folder beside the program.
	public static class Resources
	{
		public static Object Load(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string found = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return found == null ? null : new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(found) };
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name => player_loop.active_scene;
	}
	public static class SceneManager
	{
		// Destroys every object and builds the scene again with the builder that the host registered.
		public static void LoadScene(string name) => player_loop.load_scene(name);
		public static Scene GetActiveScene() => new Scene();
	}
}
