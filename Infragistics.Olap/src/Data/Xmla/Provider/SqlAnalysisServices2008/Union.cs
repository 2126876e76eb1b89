/*
 * Set type for a union of other set types, each kept in SetTypes as given.
 */
using System.Collections.Generic;
using System.Collections;

namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
	public class Union : ISetType
	{
		public IEnumerable<ISetType> SetTypes { get; private set; }

		public Union(IEnumerable<ISetType> setTypes)
		{
			SetTypes = setTypes;
		}
	}
}
