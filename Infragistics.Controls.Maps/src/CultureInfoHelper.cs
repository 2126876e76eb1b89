using System.Globalization;

namespace Infragistics
{
	/// <summary>
	/// The culture used to format and measure text.
	/// </summary>
	internal static class CultureInfoHelper
	{
		public static CultureInfo CultureToUse
		{
			get { return CultureInfo.CurrentCulture; }
		}
	}
}
