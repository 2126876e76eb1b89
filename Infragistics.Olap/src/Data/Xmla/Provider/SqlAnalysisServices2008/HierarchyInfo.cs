/*
 * Describes one hierarchy on an axis by name and its property declarations, with constants for
 * property element names such as UName and Caption; only Name has a public setter.
 */
using System.Collections.Generic;

namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
	public class HierarchyInfo
	{
		public string Name { get; set; }
		public IEnumerable<XmlaPropertyType> Properties { get; private set; }

		public const string PropertyNameUniqueName = "UName";
		public const string PropertyNameCaption = "Caption";
		public const string PropertyNameLName = "LName";
		public const string PropertyNameLNumber = "LNum";
		public const string PropertyNameDisplayInfo = "DisplayInfo";

		public HierarchyInfo(string name, IEnumerable<XmlaPropertyType> properties)
		{
			Name = name;
			Properties = properties;
		}
	}
}
