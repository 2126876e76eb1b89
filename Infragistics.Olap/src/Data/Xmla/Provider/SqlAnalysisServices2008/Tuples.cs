/*
 * Set type whose Children are the Tuple objects read from one Tuples element of an axis.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
	public class Tuples : ISetType
	{
		public const string TagName = "Tuples";

		public Tuples(IEnumerable<Tuple> tuples)
		{
			Children = tuples;
		}

		public IEnumerable<Tuple> Children { get; private set; }
	}
}
