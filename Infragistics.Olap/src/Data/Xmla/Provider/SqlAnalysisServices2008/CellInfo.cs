/*
 * Holds the cell property declarations of an OlapInfo as name and type pairs, with the local names
 * Value, FmtValue and CellOrdinal as constants.
 */
using System.Collections.Generic;

namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
	public class CellInfo
	{
		public const string PropertyNameValue = "Value";
		public const string PropertyNameFormattedValue = "FmtValue";
		public const string PropertyNameCellOrdinal = "CellOrdinal";

		public CellInfo(IEnumerable<XmlaPropertyType> properties)
		{
			Properties = properties;
		}

		public IEnumerable<XmlaPropertyType> Properties { get; private set; }
	}
}
