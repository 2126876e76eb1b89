/*
 * Wraps the Axis objects read from an XMLA mddataset Axes element in one holder.
 */
using System.Collections.Generic;
using System.Collections;
namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
	public class Axes
	{
		public const string TagName = "Axes";

		public Axes(IEnumerable<Axis> axesCollection)
		{
			AxesCollection = axesCollection;
		}

		public IEnumerable<Axis> AxesCollection { get; private set; }
	}
}
