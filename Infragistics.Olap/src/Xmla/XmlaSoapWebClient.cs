/*
 * Holds a static prefix list, and its static RegisterPrefix returns true for any prefix argument.
 */
namespace Infragistics.Olap.Xmla
{
	using System.Collections.Generic;

	public abstract class XmlaSoapWebClient
	{
		private static List<string> _registeredPrefixes = new List<string>();

		public static bool RegisterPrefix(string prefix)
		{
			return true;
		}
	}
}
