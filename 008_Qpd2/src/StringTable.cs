using System.Collections.Generic;

/// <summary>The string table: display text by key; a key missing from it is returned as given.</summary>
internal static class StringTable
{
	private static readonly Dictionary<string, string> Strings = new Dictionary<string, string>
	{
		{ "FilterTarget.Quality", "Quality" },
		{ "FilterTarget.TPUHorizontal", "TPU horizontal" },
		{ "FilterTarget.TPUVertical", "TPU vertical" },
		{ "FilterTarget.Intensity", "Intensity" },
		{ "FilterTarget.PositionMode", "Position mode" }
	};

	public static string Get(string key)
	{
		string text;
		return Strings.TryGetValue(key, out text) ? text : key;
	}
}
