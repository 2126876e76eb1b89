/*
 * Looks up fixed English messages by resource name; GetString returns the name itself when no
 * entry matches, so an unknown key shows up as text instead of throwing.
 */
using System.Collections.Generic;

/// <summary>
/// The string table behind OlapResources and XmlaResources; the texts are plain English.
/// </summary>
internal static class SR
{
	/// <summary>
	/// Keys match case-sensitively, by the dictionary's default string comparer.
	/// </summary>
	private static readonly Dictionary<string, string> Strings = new Dictionary<string, string>
	{
		{ "ClassRequired", "The part must be a class." },
		{ "MissingConstructor", "The part has no public constructor taking the given types." },
		{ "NotSupportedObjectType", "No composition can build an object from the given parameters." },
		{ "WrongCube", "The item belongs to another cube." },
		{ "NullElementException", "An expected element is missing from the response." },
		{ "NullElementExceptionWithTag", "The element {0} is missing from the response." }
	};

	public static string GetString(string name)
	{
		string value;
		return Strings.TryGetValue(name, out value) ? value : name;
	}
}
