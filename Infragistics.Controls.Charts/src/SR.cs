using System.Collections.Generic;

/// <summary>
/// The texts of the treemap's messages, by key.
/// </summary>
internal static class SR
{
	private static readonly Dictionary<string, string> Strings = new Dictionary<string, string>
	{
		{ "NonNumericValue", "The value of '{0}' on a {1} is not a number." },
		{ "PropertyDoesNotExist", "The property '{0}' does not exist on {1}." },
	};

	/// <summary>
	/// Returns the text of <paramref name="key"/>, or the key itself when there is none.
	/// </summary>
	internal static string GetString(string key)
	{
		string text;
		return Strings.TryGetValue(key, out text) ? text : key;
	}
}
