using System.Globalization;

namespace Infragistics
{
    /// <summary>
    /// The culture used to format and parse the controls' numbers and messages.
    /// </summary>
    internal static class CultureInfoHelper
    {
        internal static CultureInfo CultureToUse
        {
            get { return CultureInfo.CurrentCulture; }
        }
    }
}
