// Stand-in for the Unity engine: the platform, saved preferences, the log and the content folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Stands in for the device and the app services, with saved preferences and the log kept under
	/// one folder.
	/// </summary>
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, WP8Player = 20 }

	public static class Application
	{
		/// <summary>
		/// A fixed folder under the system temp path, shared by every run, rather than Unity's
		/// per-application folder.
		/// </summary>
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool runInBackground;
		/// <summary>
		/// Prints the URL through Host instead of opening it, as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Host.Show("Open URL: " + url); }
	}

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
		public static bool autorotateToPortrait;
		public static bool autorotateToPortraitUpsideDown;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in phone"; } }
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	// Kept in a file under persistentDataPath, so the values last between runs.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(FilePath)
						? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1]))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		/// <summary>
		/// Writes the file on every change, while Unity keeps changes in memory until Save is
		/// called or the application quits.
		/// </summary>
		static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value)));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
	}

	// Writes Player.log under persistentDataPath, as a phone keeps its log away from the screen.
	public static class Debug
	{
		static void Write(string kind, object message)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"), kind + message + "\n");
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }

		public static void LogException(Exception e)
		{
			Host.exceptions.Add(e);
			Write("Exception: ", e);
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	public static class Resources
	{
		// Only text and binary data ship: there is no art, so a sprite loads as a blank placeholder named
		// by its path, and any other asset as null.
		public static Object Load(string path)
		{
			var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(folder)) return null;
			var file = Directory.GetFiles(folder, Path.GetFileName(path) + ".*")
				.FirstOrDefault(f => f.EndsWith(".txt") || f.EndsWith(".bytes"));
			return file == null ? null : new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
		}

		public static T Load<T>(string path) where T : Object { return typeof(T) == typeof(Sprite) ? new Sprite { name = path } as T : Load(path) as T; }
	}
}
