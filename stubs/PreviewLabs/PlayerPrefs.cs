// Stand-in for PreviewLabs.PlayerPrefs (a faster replacement for Unity's PlayerPrefs; not rebuilt): a store of
// strings and ints, kept in memory and written to one file under Application.persistentDataPath on Flush.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;
		static bool s_changed;

		static string FilePath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "PreviewLabsPlayerPrefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
				{
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllBytes(FilePath)))
						foreach (JsonProperty p in doc.RootElement.EnumerateObject())
							s_values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString();
				}
				return s_values;
			}
		}

		public static string GetString(string key)
		{
			return Values.TryGetValue(key, out object v) && v is string s ? s : "";
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			s_changed = true;
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			s_changed = true;
		}

		// Writes the store to its file.
		public static void Flush()
		{
			if (!s_changed) return;
			string tmp = FilePath + ".tmp";
			File.WriteAllBytes(tmp, JsonSerializer.SerializeToUtf8Bytes(Values));
			File.Move(tmp, FilePath, true);
			s_changed = false;
		}

		// Deletes the file and everything in the store.
		public static void DeleteSaveFile()
		{
			File.Delete(FilePath);
			s_values = new Dictionary<string, object>();
			s_changed = false;
		}
	}
}
