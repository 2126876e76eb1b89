/*
 * One name and value pair, taken from a child element's local name and its text content.
 */
namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
	public class XmlaProperty
	{
		public XmlaProperty(string name, string value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }
		public string Value { get; private set; }
	}
}
