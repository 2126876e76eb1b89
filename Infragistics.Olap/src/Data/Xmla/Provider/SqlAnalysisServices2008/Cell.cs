/*
 * Holds one cell from an XMLA CellData section: its CellOrdinal attribute and its child elements
 * as name and value pairs, such as Value and FmtValue.
 */
using System.Collections.Generic;
using System.Collections;

namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
	public class Cell 
	{
		public const string TagName = "Cell";
		public const string CellOrdinalAttribute = "CellOrdinal";

		public const string PropertyNameValue = "Value";
		public const string PropertyNameFormattedValue = "FmtValue";

		public Cell(int cellOrdinal, IEnumerable<XmlaProperty> properties)
		{
			CellOrdinal = cellOrdinal;
			Properties = properties;
		}

		public int CellOrdinal { get; private set; }
		public IEnumerable<XmlaProperty> Properties { get; private set; }
	}
}
