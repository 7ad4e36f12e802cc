/*
 * Loads key-to-text pairs from a semicolon-separated file under streaming assets once in Init and
 * answers lookups from that dictionary. Missing keys give an empty string, not an error.
 * GetStringInEditor rereads the whole file on every call.
 */
using System.Collections.Generic;
using System.IO;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Common.Localization
{
	public class LocalizationManager : ApplicationSingleton<LocalizationManager>
	{
		private Dictionary<string, string> _strings;

		protected override void Init()
		{
			_strings = LoadStrings();
		}

		public string GetString(string key)
		{
			return _strings.TryGetValue(key, out string value) ? value : string.Empty;
		}

		public static string GetStringInEditor(string key)
		{
			return LoadStrings().TryGetValue(key, out string value) ? value : string.Empty;
		}

		private static Dictionary<string, string> LoadStrings()
		{
			Dictionary<string, string> strings = new Dictionary<string, string>();
			foreach (string line in File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "Localization", "strings.csv")))
			{
				int separator = line.IndexOf(';');
				// Empty lines, lines starting with '#' and lines with no ';' are skipped.
				if (line.Length == 0 || line[0] == '#' || separator < 0)
				{
					continue;
				}
				// Splitting at the first ';' lets values contain ';': "a;b;c" gives key "a" and
				// value "b;c"; a repeated key keeps the later line.
				strings[line.Substring(0, separator)] = line.Substring(separator + 1);
			}
			return strings;
		}
	}
}
