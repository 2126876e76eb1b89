/*
 * Groups the cube, axes and cell metadata of an XMLA result in one object, with each part set once
 * through the constructor.
 */
namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
	public class OlapInfo
	{
		public CubeInfo CubeInfo { get; private set; }
		public AxesInfo AxesInfo { get; private set; }
		public CellInfo CellInfo { get; private set; }

		public OlapInfo(CubeInfo cubeInfo, AxesInfo axesInfo, CellInfo cellInfo)
		{
			this.CubeInfo = cubeInfo;
			this.AxesInfo = axesInfo;
			this.CellInfo = cellInfo;
		}
	}
}
