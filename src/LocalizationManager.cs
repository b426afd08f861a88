using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts of the Localization resource, one "key&lt;TAB&gt;text" a line; "\n" in a text is a line break.
/// </summary>
public static class LocalizationManager
{
	static Dictionary<string, string> strings;

	public static void Initialize() {
		strings = new Dictionary<string, string>();
		var asset = Resources.Load("Localization") as TextAsset;
		foreach (var line in asset.text.Split('\n')) {
			int tab = line.IndexOf('\t');
			if (tab < 0)
				continue;
			strings[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
		}
	}

	public static string GetString(string key) {
		if (strings == null)
			Initialize();
		string text;
		return strings.TryGetValue(key, out text) ? text : key;
	}
}
