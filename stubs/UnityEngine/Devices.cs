// Stand-in for the Unity engine: touch input, the GPS, the network, the social platform and the
// Android bridge. The host feeds touches and the GPS fix, and registers stand-in servers by host name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		// Set by the host for one frame.
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static LocationService location = new LocationService();
	}

	public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

	public struct LocationInfo
	{
		public float latitude;
		public float longitude;
	}

	// The GPS: the host gives it a fix, or it reports Failed.
	public class LocationService
	{
		LocationInfo? fix;
		public LocationServiceStatus status { get; private set; }
		public LocationInfo lastData { get { return fix ?? new LocationInfo(); } }
		public void SetFix(float latitude, float longitude) { fix = new LocationInfo { latitude = latitude, longitude = longitude }; }
		public void Start() { status = fix.HasValue ? LocationServiceStatus.Running : LocationServiceStatus.Failed; }
		public void Stop() { status = LocationServiceStatus.Stopped; }
	}

	// file:// URLs are read from disk; other hosts are answered by the stand-in server registered for them.
	public class WWW
	{
		static Dictionary<string, Func<string, string>> servers = new Dictionary<string, Func<string, string>>();

		public static void RegisterServer(string hostName, Func<string, string> answer) { servers[hostName] = answer; }

		public string url { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

		public WWW(string url)
		{
			this.url = url;
			try
			{
				var uri = new Uri(url);
				if (uri.IsFile) bytes = File.ReadAllBytes(uri.LocalPath);
				else if (servers.TryGetValue(uri.Host, out var answer)) bytes = Encoding.UTF8.GetBytes(answer(url));
				else error = "Cannot resolve destination host";
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		// No image is decoded: the texture is blank, as Unity gives on an error.
		public Texture2D texture { get { return new Texture2D(8, 8); } }
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
		string userName { get; }
		void Authenticate(Action<bool> callback);
	}

	// Unity's local social platform, used outside the stores: it keeps what is reported (a board keeps its
	// best score) in a file under persistentDataPath, as the player's account keeps it between runs.
	public class LocalPlatform
	{
		class User : ILocalUser
		{
			public bool authenticated { get; private set; }
			public string userName { get { return "Player"; } }
			public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
		}

		public ILocalUser localUser = new User();
		Dictionary<string, long> keptScores;
		Dictionary<string, double> keptProgress;
		string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "Social.txt"); } }

		// Lines "score<TAB>board<TAB>value" and "progress<TAB>achievement<TAB>percent".
		void Load()
		{
			if (loadedFrom == FilePath) return;
			loadedFrom = FilePath;
			keptScores = new Dictionary<string, long>();
			keptProgress = new Dictionary<string, double>();
			if (!File.Exists(FilePath)) return;
			foreach (var p in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 3))
				if (p[0] == "score") keptScores[p[1]] = long.Parse(p[2], CultureInfo.InvariantCulture);
				else keptProgress[p[1]] = double.Parse(p[2], CultureInfo.InvariantCulture);
		}

		public Dictionary<string, long> scores { get { Load(); return keptScores; } }
		public Dictionary<string, double> progress { get { Load(); return keptProgress; } }

		internal void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, scores.Select(p => "score\t" + p.Key + "\t" + p.Value.ToString(CultureInfo.InvariantCulture))
				.Concat(progress.Select(p => "progress\t" + p.Key + "\t" + p.Value.ToString(CultureInfo.InvariantCulture))));
		}

		public override string ToString() { return "Local"; }
	}

	public static class Social
	{
		public static LocalPlatform Active = new LocalPlatform();
		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			long best;
			if (!Active.scores.TryGetValue(board, out best) || score > best)
			{
				Active.scores[board] = score;
				Active.Save();
			}
			callback(true);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.progress[achievementID] = progress;
			Active.Save();
			callback(true);
		}

		public static void ShowLeaderboardUI()
		{
			Host.Show("Leaderboards: " + (Active.scores.Count == 0 ? "no scores" : string.Join(", ", Active.scores.Select(p => p.Key + " " + p.Value))));
		}

		public static void ShowAchievementsUI()
		{
			Host.Show("Achievements: " + (Active.progress.Count == 0 ? "none" : string.Join(", ", Active.progress.Select(p => p.Key + " " + p.Value + "%"))));
		}
	}

	// Calls the static methods of the C# stand-in whose full name is the Java class name.
	public class AndroidJavaClass
	{
		Type type;

		public AndroidJavaClass(string className)
		{
			type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
			if (type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
		}

		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }

		object Invoke(string methodName, object[] args)
		{
			var m = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static, null, args.Select(a => a.GetType()).ToArray(), null);
			if (m == null) throw new Exception("java.lang.NoSuchMethodError: " + methodName);
			try { return m.Invoke(null, args); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
	}
}
