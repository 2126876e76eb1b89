/*
 * Groups the Cube entries that make up the cube metadata of an OlapInfo.
 */
using System.Collections.Generic;

namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
	public class CubeInfo
	{
		public CubeInfo(IEnumerable<Cube> cubes)
		{
			Cubes = cubes;
		}

		public IEnumerable<Cube> Cubes { get; private set; }
	}
}
