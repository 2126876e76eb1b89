// OLAP example: loads the schema of an XMLA server (the stand-in in stubs/XmlaServer will do),
// puts one hierarchy on rows and one measure, runs the query through the SAP data source and
// prints the grid.
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Infragistics.Olap;
using Infragistics.Olap.Data;
using Infragistics.Olap.Xmla;
using Infragistics.Olap.Xmla.Sap;
using SqlAnalysisServices2008 = Infragistics.Olap.Data.Xmla.SqlAnalysisServices2008;

namespace OlapExample
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			// Returns 2 without touching the network when no address is given.
			if (args.Length < 1)
			{
				Console.WriteLine("usage: Olap <XMLA address>, e.g. http://127.0.0.1:8085/xmla/");
				return 2;
			}

			var settings = new XmlaSapConnectionSettings { ServerUri = new Uri(args[0]) };
			// The cast assumes the container builds an XmlaDataProvider for these settings.
			var provider = (XmlaDataProvider)OlapContainer<IDataProvider>.Instance.Resolve(settings);

			// The handler is attached before the load starts, so a completion raised during the
			// call is still caught.
			var schema = Wait<LoadSchemaCompletedEventArgs>(done => { provider.LoadSchemaCompleted += (s, e) => done(e); provider.LoadSchemaAsync(); });
			// Uses the first catalog only; First throws when the schema lists none.
			var catalog = (SqlAnalysisServices2008.Database)((SqlAnalysisServices2008.OlapSchema)schema.Result).DatabasesCollection.First();
			Console.WriteLine("Catalog: " + catalog.Name);

			var cubes = Wait<LoadCubesCompletedEventArgs>(done => { provider.LoadCubesCompleted += (s, e) => done(e); provider.LoadCubesAsync(catalog.Name); });
			var cube = (SqlAnalysisServices2008.Cube)((SqlAnalysisServices2008.OlapSchema)cubes.Result).Cubes.First();
			Console.WriteLine("Cube: " + cube.Name);

			Check(Wait<AsyncCompletedEventArgs>(done => { provider.LoadDimensionsCompleted += (s, e) => done(e); provider.LoadDimensionsAsync(cube); }));
			Check(Wait<AsyncCompletedEventArgs>(done => { provider.LoadMeasuresCompleted += (s, e) => done(e); provider.LoadMeasuresAsync(cube); }));
			Console.WriteLine("Dimensions: " + string.Join(", ", cube.Dimensions.Select(d => d.UniqueName)));
			Console.WriteLine("Measures: " + string.Join(", ", cube.Measures.Select(m => m.UniqueName)));

			// The first hierarchy goes on rows with the members of its first level below the top.
			var hierarchy = cube.Dimensions[0].Hierarchies[0];
			// Takes index 1 when the hierarchy has two or more levels, else 0: with three levels
			// it takes Levels[1], and with one level it takes Levels[0].
			var level = (SqlAnalysisServices2008.Level)hierarchy.Levels[Math.Min(1, hierarchy.Levels.Count - 1)];
			Check(Wait<AsyncCompletedEventArgs>(done => { provider.LoadMembersCompleted += (s, e) => done(e); provider.LoadMembersAsync(cube, level); }));

			var dataSource = (XmlaSapDataSource)OlapContainer<IOlapViewModel>.Instance.Resolve(settings, provider);
			var rows = (FilterViewModelBase)OlapContainer<IFilterViewModel>.Instance.Resolve(settings, provider, cube, hierarchy, dataSource.ParentInFront);
			// Every loaded member is selected, collapsed and without child filter members.
			rows.FilterMembers = level.Members.Select(m => (IFilterMember)new FilterMember(m, true, false, null)).ToList();
			var measure = OlapContainer<IMeasureViewModel>.Instance.Resolve(settings, dataSource, provider, cube, cube.Measures[0]);

			// Cube must be set before BuildDataAsync, which makes the query from it and the area
			// lists.
			dataSource.Cube = cube;
			dataSource.Rows.Add(rows);
			dataSource.Measures.Add(measure);
			var built = Wait<ExecuteCommandCompletedEventArgs>(done => { dataSource.BuildDataCompleted += (s, e) => done(e); dataSource.BuildDataAsync(); });
			Check(built);

			IResult result = built.Result;
			Console.WriteLine();
			// Prints a header of two 24-wide columns, the hierarchy left-aligned and the measure
			// right-aligned.
			Console.WriteLine("{0,-24}{1,24}", hierarchy.UniqueName, measure.Measure.UniqueName);
			for (int row = 0; row < result.Cells.GetLength(0); row++)
			{
				// Reads column 0 only, since one measure gives one column, and takes the first
				// member of each row tuple.
				Console.WriteLine("{0,-24}{1,24}", result.RowAxis.Tuples[row].Members[0].Caption, result.Cells[row, 0].FormattedValue);
			}
			return 0;
		}

		/// <summary>
		/// Blocks the calling thread on Task.Result until the callback fires; handlers are never
		/// detached, and TrySetResult ignores any later completion.
		/// </summary>
		private static T Wait<T>(Action<Action<T>> start)
		{
			var completion = new TaskCompletionSource<T>();
			start(e => completion.TrySetResult(e));
			return completion.Task.Result;
		}

		/// <summary>
		/// throw e.Error rethrows the stored exception with its stack trace reset to this line.
		/// </summary>
		private static void Check(AsyncCompletedEventArgs e)
		{
			if (e.Error != null)
				throw e.Error;
		}
	}
}
