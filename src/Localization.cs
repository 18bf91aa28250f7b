using System.Collections.Generic;

/// <summary>
/// The texts shown for the game's keys.
/// </summary>
public static class Localization {
	public static readonly Dictionary<string, string> texts = new Dictionary<string, string>();

	public static string Get(string _key) {
		string text;
		return texts.TryGetValue(_key, out text) ? text : _key;
	}
}
