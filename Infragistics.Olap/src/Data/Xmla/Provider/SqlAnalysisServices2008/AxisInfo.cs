/*
 * Describes one axis by name and the hierarchies whose properties that axis declares.
 */
using System.Collections.Generic;

namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
	public class AxisInfo
    {
		public AxisInfo(string name, IEnumerable<HierarchyInfo> hierarchies)
		{
			Hierarchies = hierarchies;
			Name = name;
		}

        public IEnumerable<HierarchyInfo> Hierarchies { get; private set; }
		public string Name { get; private set; }
	}
}
