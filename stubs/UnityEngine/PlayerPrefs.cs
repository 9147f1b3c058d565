// Stand-in for the Unity engine (not rebuilt): PlayerPrefs kept in PlayerPrefs.txt under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>One "type TAB key TAB value" line per key (i/f/s), tabs, newlines and backslashes escaped; written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> cache;

		internal static void ClearCache() { cache = null; }

		static string FilePath
		{
			get { return string.IsNullOrEmpty(Application.persistentDataPath) ? null : Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, object> Data
		{
			get
			{
				if (cache != null)
					return cache;
				cache = new Dictionary<string, object>();
				string path = FilePath;
				if (path == null || !File.Exists(path))
					return cache;
				foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
				{
					string[] parts = line.Split('\t');
					if (parts.Length != 3)
						continue;
					string key = Unescape(parts[1]), value = Unescape(parts[2]);
					if (parts[0] == "i")
						cache[key] = int.Parse(value, CultureInfo.InvariantCulture);
					else if (parts[0] == "f")
						cache[key] = float.Parse(value, CultureInfo.InvariantCulture);
					else
						cache[key] = value;
				}
				return cache;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			object value;
			return Data.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		static void Set(string key, object value)
		{
			Data[key] = value;
			Save();
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { return Data.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Data.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Data.Clear();
			Save();
		}

		public static void Save()
		{
			string path = FilePath;
			if (path == null || cache == null)
				return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in cache)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			string temp = path + ".tmp";
			File.WriteAllText(temp, sb.ToString(), new UTF8Encoding(false));
			File.Move(temp, path, true);
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char ch = s[i];
				if (ch == '\\' && i + 1 < s.Length)
				{
					ch = s[++i];
					ch = ch == 't' ? '\t' : ch == 'n' ? '\n' : ch == 'r' ? '\r' : ch;
				}
				sb.Append(ch);
			}
			return sb.ToString();
		}
	}
}
