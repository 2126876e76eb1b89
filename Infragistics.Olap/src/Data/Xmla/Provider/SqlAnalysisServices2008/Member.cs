/*
 * Holds one tuple member: its Hierarchy attribute and its child elements as name and value pairs,
 * as built by Deserializer.DeserializeTuple and DeserializeMember. The constants hold the Member
 * element name, the attribute name and property local names.
 */
using System.Collections.Generic;

namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
	public class Member
	{
		public const string PropertyNameUniqueName = "UName";
		public const string PropertyNameCaption = "Caption";
		public const string PropertyNameLName = "LName";
		public const string PropertyNameLNumber = "LNum";
		public const string PropertyNameDisplayInfo = "DisplayInfo";
		/// <summary>
		/// These two names are upper case, unlike the abbreviated ones above, so a case-sensitive
		/// match against XmlaProperty.Name needs exactly this form.
		/// </summary>
		public const string PropertyNameParentUniqueName = "PARENT_UNIQUE_NAME";
		public const string PropertyNameChildrenCardinality = "CHILDREN_CARDINALITY";
		public const string TagName = "Member";
		public const string HierarchyAttributeName = "Hierarchy";
		

		public Member(string hierarchy, IEnumerable<XmlaProperty> properties)
		{
			Hierarchy = hierarchy;
			Properties = properties;
		}
		
		public string Hierarchy { get; private set; }
		public IEnumerable<XmlaProperty> Properties { get; private set; }
	}
}
