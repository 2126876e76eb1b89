/*
 * Looks up the barcode controls' message texts by key. GetString returns the text stored for a
 * key, or the key itself when none is stored, so an unknown key shows as its own name instead of
 * failing. Texts with {0}-style placeholders come back unformatted; filling them in is left to the
 * caller.
 */
using System.Collections.Generic;

/// <summary>
/// The texts of the barcode controls' messages, by key.
/// </summary>
internal static class SR
{
    /// <summary>
    /// The dictionary uses its default case-sensitive ordinal comparer, so "invaliddata" misses the
    /// "InvalidData" entry.
    /// </summary>
    private static readonly Dictionary<string, string> Strings = new Dictionary<string, string>
    {
        { "InvalidAI", "The data holds an application identifier that is unknown or whose value has the wrong length or characters. Write it as (AI)value, for example (01)12345678901234." },
        { "InvalidPropertyValue", "The value of {0} must be between {1} and {2}." },
        { "InvalidDimension", "The X dimension is smaller than one pixel; with BarsFillMode EnsureEqualSize and Stretch None every bar needs at least one whole pixel." },
        { "InvalidHeight", "The barcode needs {0} rows of at least one pixel, but its height is {1}." },
        { "InvalidWidth", "The barcode needs {0} columns of at least one pixel, but its width is {1}." },
        { "SmallSize", "The size {0} x {1} is too small to draw every bar with whole pixels." },
        { "InvalidPostalCode", "The postal code is not valid for the selected mode." },
        { "PDF417InvalidRowsColumnsCombination", "{0} rows by {1} columns hold more than 928 codewords." },
        { "InvalidData", "The data is empty, or holds characters or a length this barcode cannot encode." },
        { "InvalidParameters", "A property of the barcode has a value outside its range." },
    };

    /// <summary>
    /// Returns the text of <paramref name="key"/>, or the key itself when there is none.
    /// </summary>
    internal static string GetString(string key)
    {
        string text;
        // For example, "InvalidData" yields its sentence and "Unknown" yields "Unknown"; a null
        // key makes TryGetValue throw ArgumentNullException.
        return Strings.TryGetValue(key, out text) ? text : key;
    }
}
