/*
 * Set type combining other set types, each kept in SetTypes as given to the constructor.
 */
using System.Collections.Generic;
using System.Collections;

namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
	public class CrossProduct : ISetType
	{
		public IEnumerable<ISetType> SetTypes { get; private set; }

		public CrossProduct(IEnumerable<ISetType> setTypes)
		{
			SetTypes = setTypes;
		}
	}
}
