/*
 * Holds the per-axis metadata of an OlapInfo as a sequence of AxisInfo.
 */
using System.Collections.Generic;

namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
	public class AxesInfo
	{
		public AxesInfo(IEnumerable<AxisInfo> axes)
		{
			this.Axes = axes;
		}

		public IEnumerable<AxisInfo> Axes { get; private set; }
	}
}
