/*
 * Set type that holds its Member objects directly, exposed as Children.
 */
using System.Collections.Generic;
using System.Collections;

namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
	public class Members : ISetType
	{
		public Members(IEnumerable<Member> members)
		{
			Children = members;
		}

		public IEnumerable<Member> Children { get; private set; }
	}
}
