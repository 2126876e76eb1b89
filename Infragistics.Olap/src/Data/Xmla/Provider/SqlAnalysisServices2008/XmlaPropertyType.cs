/*
 * Declares one property by name and the type text held under the attribute name "type".
 */
namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
    public class XmlaPropertyType
    {
		public const string TypeAttributeName = "type";

		public XmlaPropertyType(string name, string type)
		{
			Name = name;
			PropertyType = type;
		}

		public string Name { get; private set; }
		public string PropertyType { get; private set; }
    }
}
