// Stand-in for the Unity engine (not rebuilt): PlayerPrefs (strings) kept in PlayerPrefs.txt under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>One "key TAB value" line per key, tabs, newlines and backslashes escaped; written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> cache;

		internal static void ClearCache() { cache = null; }

		static string FilePath
		{
			// Unity keeps prefs in a platform store, such as the Windows registry, not this file.
			get { return string.IsNullOrEmpty(Application.persistentDataPath) ? null : Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, string> Data
		{
			get
			{
				if (cache != null)
					return cache;
				cache = new Dictionary<string, string>();
				string path = FilePath;
				if (path != null && File.Exists(path))
					foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
					{
						string[] parts = line.Split('\t');
						if (parts.Length == 2)
							cache[Unescape(parts[0])] = Unescape(parts[1]);
					}
				return cache;
			}
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Data.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Data[key] = value ?? "";
			// This stub writes the file on every set; Unity holds changes in memory until Save or
			// a normal quit.
			Save();
		}

		public static bool HasKey(string key) { return Data.ContainsKey(key); }

		public static void Save()
		{
			string path = FilePath;
			if (path == null || cache == null)
				return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> pair in cache)
				sb.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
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
