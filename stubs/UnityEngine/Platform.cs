// A plain stand-in of the Unity engine, not Unity itself: written from the calls that src/, example/ and
// tests/ make, with only those members. This file: time, input, the GUI, the application, the log,
// PlayerPrefs and URL escaping.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode { Space, Escape, UpArrow, DownArrow, RightArrow, LeftArrow }

	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	// Keys and touches are the ones the host fed for the current frame.
	public static class Input
	{
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly List<Touch> frameTouches = new List<Touch>();

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static int touchCount => frameTouches.Count;
		public static Touch[] touches => frameTouches.ToArray();
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}

	public class GUIStyle
	{
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	// One box, label or button drawn in a frame.
	public class GUIItem
	{
		public string kind, text;
		public Rect rect;
		public GUIStyle style;
	}

	public static class GUI
	{
		internal static readonly List<GUIItem> drawn = new List<GUIItem>();
		internal static Vector2? click;

		static void Draw(string kind, Rect position, string text, GUIStyle style) =>
			drawn.Add(new GUIItem { kind = kind, rect = position, text = text, style = style });

		public static void Box(Rect position, string text, GUIStyle style = null) => Draw("Box", position, text, style);
		public static void Label(Rect position, string text, GUIStyle style) => Draw("Label", position, text, style);

		// True when the frame's click lies in the button; a click presses one button only.
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Draw("Button", position, text, style);
			if (click is Vector2 p && position.Contains(p))
			{
				click = null;
				return true;
			}
			return false;
		}
	}

	public enum SystemLanguage { English, Turkish }

	public static class Application
	{
		// Follows the environment's language: Turkish for tr, else English.
		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable("LC_ALL");
				if (string.IsNullOrEmpty(lang))
					lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				return lang.StartsWith("tr") ? SystemLanguage.Turkish : SystemLanguage.English;
			}
		}

		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
		public static void ExternalEval(string script) => Console.WriteLine("ExternalEval: " + script);
		public static void Quit() => Engine.quit = true;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
	}

	// Keys live in a plain text file, one "key=value" a line: PLAYERPREFS_FILE, or a default under the home folder.
	public static class PlayerPrefs
	{
		static Dictionary<string, int> keys;

		internal static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				return string.IsNullOrEmpty(path)
					? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin", "playerprefs.txt")
					: path;
			}
		}

		static Dictionary<string, int> Keys
		{
			get
			{
				if (keys == null)
				{
					keys = new Dictionary<string, int>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int eq = line.IndexOf('=');
							if (eq > 0 && int.TryParse(line.Substring(eq + 1), out int value))
								keys[line.Substring(0, eq)] = value;
						}
				}
				return keys;
			}
		}

		internal static void Forget() => keys = null;

		public static bool HasKey(string key) => Keys.ContainsKey(key);
		public static int GetInt(string key) => Keys.TryGetValue(key, out int value) ? value : 0;
		public static void SetInt(string key, int value) => Keys[key] = value;

		public static void Save()
		{
			string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			Directory.CreateDirectory(dir);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in Keys)
				lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(FilePath, lines);
		}
	}

	public static class WWW
	{
		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}
}
