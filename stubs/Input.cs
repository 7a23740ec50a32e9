// Stand-in for UnityEngine's Input, Touch, TouchPhase, KeyCode, Screen, Application, QualitySettings
// and PlayerPrefs. There is no device: the host's part sets the input with the stand-in-only calls
// Input.acceleration's setter, Input.SetTouches and Input.SetKey. Application.OpenURL prints the URL
// and keeps it in the stand-in-only Application.lastOpenedURL; LoadLevel only sets loadedLevelName
// (building the scene is the host's part). PlayerPrefs keeps values in memory; the stand-in-only
// Save() writes them to one file, which the first read or write loads (once), and DeleteAll()
// clears them. The core calls the internal Reset()s (test reset) and Input.EndFrame() (end of frame).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { F1, F2, F3 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Touch[] touches = new Touch[0];
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode> ();
		static readonly HashSet<KeyCode> pressedThisFrame = new HashSet<KeyCode> ();

		// The setter is stand-in-only: the host's part sets the tilt.
		public static Vector3 acceleration { get; set; }
		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch (int index) { return touches[index]; }
		public static bool GetKey (KeyCode key) { return held.Contains (key); }
		public static bool GetKeyDown (KeyCode key) { return pressedThisFrame.Contains (key); }

		// Stand-in-only: the touches seen from now until the next call.
		public static void SetTouches (params Touch[] touches) { Input.touches = (Touch[])(touches ?? new Touch[0]).Clone (); }

		// Stand-in-only: presses (GetKeyDown for the coming frame, GetKey while held) or releases a key.
		public static void SetKey (KeyCode key, bool down)
		{
			if (down && held.Add (key)) pressedThisFrame.Add (key);
			if (!down) held.Remove (key);
		}

		internal static void EndFrame () { pressedThisFrame.Clear (); }

		internal static void Reset ()
		{
			acceleration = new Vector3 (0f, 0f, 0f);
			touches = new Touch[0];
			held.Clear ();
			pressedThisFrame.Clear ();
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;

		public static void SetResolution (int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}

		internal static void Reset () { width = 1280; height = 720; }
	}

	public static class Application
	{
		// Stand-in-only: the last URL given to OpenURL (null if none).
		public static string lastOpenedURL;

		public static string loadedLevelName { get; private set; } = "";

		public static void OpenURL (string url)
		{
			lastOpenedURL = url;
			Console.WriteLine ("OpenURL: " + url);
		}

		public static void LoadLevel (string name) { loadedLevelName = name; }

		internal static void Reset ()
		{
			lastOpenedURL = null;
			loadedLevelName = "";
		}
	}

	public static class QualitySettings
	{
		static int level;

		public static void SetQualityLevel (int index, bool applyExpensiveChanges) { level = index; }
		public static int GetQualityLevel () { return level; }

		internal static void Reset () { level = 0; }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object> ();
		static bool loaded;

		static string FilePath
		{
			get { return Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "RacingGame", "PlayerPrefs.txt"); }
		}

		// A value stored with another type reads as the default, as in Unity.
		public static int GetInt (string key, int defaultValue) { return Get (key) is int v ? v : defaultValue; }
		public static float GetFloat (string key, float defaultValue) { return Get (key) is float v ? v : defaultValue; }
		public static string GetString (string key, string defaultValue) { return Get (key) is string v ? v : defaultValue; }

		public static void SetInt (string key, int value) { Set (key, value); }
		public static void SetFloat (string key, float value) { Set (key, value); }
		public static void SetString (string key, string value) { Set (key, value ?? ""); }

		// Stand-in-only: forgets every value; the file is not read after this.
		public static void DeleteAll ()
		{
			values.Clear ();
			loaded = true;
		}

		// Stand-in-only: writes every value to the file (one line per key: key, type letter, value,
		// tab-separated, culture-invariant; tabs, line breaks and backslashes escaped).
		public static void Save ()
		{
			Load ();
			StringBuilder text = new StringBuilder ();
			foreach (KeyValuePair<string, object> pair in values) {
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float f ? f.ToString ("R", CultureInfo.InvariantCulture)
					: pair.Value is int i ? i.ToString (CultureInfo.InvariantCulture) : (string)pair.Value;
				text.Append (Escape (pair.Key)).Append ('\t').Append (type).Append ('\t').Append (Escape (value)).Append ('\n');
			}
			Directory.CreateDirectory (Path.GetDirectoryName (FilePath));
			File.WriteAllText (FilePath, text.ToString ());
		}

		internal static void Reset () { DeleteAll (); }

		static object Get (string key)
		{
			Load ();
			return values.TryGetValue (key, out object value) ? value : null;
		}

		static void Set (string key, object value)
		{
			Load ();
			values[key] = value;
		}

		static void Load ()
		{
			if (loaded) return;
			loaded = true;
			if (!File.Exists (FilePath)) return;
			foreach (string line in File.ReadAllLines (FilePath)) {
				string[] parts = line.Split ('\t');
				if (parts.Length != 3) continue;
				string key = Unescape (parts[0]), value = Unescape (parts[2]);
				switch (parts[1]) {
				case "i": if (int.TryParse (value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i; break;
				case "f": if (float.TryParse (value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f; break;
				case "s": values[key] = value; break;
				}
			}
		}

		static string Escape (string s)
		{
			return s.Replace ("\\", "\\\\").Replace ("\t", "\\t").Replace ("\n", "\\n").Replace ("\r", "\\r");
		}

		static string Unescape (string s)
		{
			StringBuilder result = new StringBuilder ();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { result.Append (s[i]); continue; }
				char c = s[++i];
				result.Append (c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return result.ToString ();
		}
	}
}
