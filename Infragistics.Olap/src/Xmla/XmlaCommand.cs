using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Infragistics.Olap.Data;
using Infragistics.Olap.Data.Base;
using Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008;
using Mddataset = Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008;
using SqlAnalysisServices2008 = Infragistics.Olap.Data.Xmla.SqlAnalysisServices2008;

namespace Infragistics.Olap.Xmla
{
	/// <summary>
	/// Runs a query as an XMLA Execute and turns the mddataset it returns into an IResult.
	/// Subclasses write the MDX.
	/// </summary>
	public abstract class XmlaCommand
	{
		private const string ColumnAxisName = "Axis0";
		private const string RowAxisName = "Axis1";
		private const int DrilledDownFlag = 0x10000;
		private const int ParentSameAsPreviousFlag = 0x20000;

		private readonly XmlaConnection _connection;

		protected XmlaCommand(XmlaConnection connection)
		{
			_connection = connection;
		}

		public event EventHandler<ExecuteCommandCompletedEventArgs> ExecuteCommandCompleted;

		/// <summary>
		/// Set by ExecuteCommandCancelAsync; a pending cancel completes with no result.
		/// </summary>
		protected bool CancelPending { get; private set; }

		/// <summary>
		/// Runs the query on the connection the command was made for.
		/// </summary>
		public void ExecuteCommandAsync(IQuery query)
		{
			ExecuteCommandAsync(query, _connection);
		}

		public abstract void ExecuteCommandAsync(IQuery query, XmlaConnection connection);

		public void ExecuteCommandCancelAsync()
		{
			CancelPending = true;
		}

		/// <summary>
		/// Raises ExecuteCommandCompleted once per request; the query is the request's user state.
		/// </summary>
		protected void OnXmlaServiceExecuteCompleted(RequestCompletedEventArgs<ExecuteResponseResult> e)
		{
			IResult result = null;
			Exception error = e.Error;
			bool cancelled = e.Cancelled || CancelPending;

			if (error == null && !cancelled && e.Result != null)
			{
				try
				{
					result = CreateResult(e.Result.Return, e.UserState as IQuery);
				}
				catch (Exception exception)
				{
					error = exception;
				}
			}

			if (ExecuteCommandCompleted != null)
				ExecuteCommandCompleted(this, new ExecuteCommandCompletedEventArgs(result, error, cancelled, e.UserState));
		}

		/// <summary>
		/// Axis0 holds the columns and Axis1 the rows, except for a query with no column axis,
		/// whose rows are sent ON COLUMNS. The cell ordinal runs along Axis0 first.
		/// </summary>
		private static IResult CreateResult(XElement root, IQuery query)
		{
			var axes = Deserializer.GetAxes(root).AxesCollection.ToList();
			var cube = query == null ? null : query.Cube as Data.Base.Cube;
			ResultAxis axis0 = CreateAxis(axes.FirstOrDefault(a => a.Name == ColumnAxisName), cube);
			ResultAxis axis1 = CreateAxis(axes.FirstOrDefault(a => a.Name == RowAxisName), cube);
			bool rowsOnAxis0 = query != null && query.ColumnAxis == null;
			IResultAxis rowAxis = rowsOnAxis0 ? axis0 : axis1;
			IResultAxis columnAxis = rowsOnAxis0 ? axis1 : axis0;

			int count0 = axis0.Tuples.Count;
			var cells = new ICell[rowAxis.Tuples.Count, columnAxis.Tuples.Count];
			for (int row = 0; row < cells.GetLength(0); row++)
				for (int column = 0; column < cells.GetLength(1); column++)
					cells[row, column] = Data.Base.Cell.Empty;

			foreach (var cell in Deserializer.GetCellData(root).Cells)
			{
				int index0 = cell.CellOrdinal % count0;
				int index1 = cell.CellOrdinal / count0;
				var values = cell.Properties.ToDictionary(p => p.Name, p => p.Value);
				var resultCell = new Data.Base.Cell(Value(values, Mddataset.Cell.PropertyNameValue),
					Value(values, Mddataset.Cell.PropertyNameFormattedValue));
				if (rowsOnAxis0)
					cells[index0, index1] = resultCell;
				else
					cells[index1, index0] = resultCell;
			}

			return new Result(rowAxis, columnAxis, cells);
		}

		/// <summary>
		/// A missing axis stands as one empty position, so the cell grid keeps one row or column.
		/// </summary>
		private static ResultAxis CreateAxis(Axis axis, Data.Base.Cube cube)
		{
			if (axis == null)
				return ResultAxis.Empty;

			var tuples = new List<ITuple>();
			foreach (var tuple in axis.SetTypes.OfType<Tuples>().SelectMany(t => t.Children))
			{
				var members = tuple.Members.Select(m => (IMember)CreateMember(m, cube)).ToList();
				tuples.Add(new Data.Base.Tuple(new OlapElementCollection<IMember>(members)));
			}

			// The deepest level, counted from one, seen at each member position of the tuples.
			int positions = tuples.Count == 0 ? 0 : tuples.Max(t => t.Members.Count);
			var maxDepth = new int[positions];
			foreach (var tuple in tuples)
				for (int i = 0; i < tuple.Members.Count; i++)
					maxDepth[i] = Math.Max(maxDepth[i], tuple.Members[i].LevelDepth + 1);

			return new ResultAxis(new ReadOnlyCollection<ITuple>(tuples), maxDepth);
		}

		/// <summary>
		/// The member's level is the queried cube's level of that unique name, so its children
		/// load as those of any member of the cube.
		/// </summary>
		private static SqlAnalysisServices2008.Member CreateMember(Mddataset.Member member, Data.Base.Cube cube)
		{
			var values = member.Properties.ToDictionary(p => p.Name, p => p.Value);
			int displayInfo = Number(values, Mddataset.Member.PropertyNameDisplayInfo);
			string caption = Value(values, Mddataset.Member.PropertyNameCaption);
			string levelName = Value(values, Mddataset.Member.PropertyNameLName);

			return new SqlAnalysisServices2008.Member(caption,
				Value(values, Mddataset.Member.PropertyNameUniqueName),
				caption,
				Value(values, Mddataset.Member.PropertyNameParentUniqueName),
				levelName,
				Number(values, Mddataset.Member.PropertyNameLNumber),
				cube == null ? null : cube.Dimensions.SelectMany(d => d.Hierarchies).Select(h => h.Levels[levelName]).FirstOrDefault(l => l != null),
				Number(values, Mddataset.Member.PropertyNameChildrenCardinality),
				(displayInfo & DrilledDownFlag) != 0,
				(displayInfo & ParentSameAsPreviousFlag) != 0,
				false);
		}

		private static string Value(Dictionary<string, string> values, string name)
		{
			string value;
			return values.TryGetValue(name, out value) ? value : null;
		}

		private static int Number(Dictionary<string, string> values, string name)
		{
			string value = Value(values, name);
			return String.IsNullOrEmpty(value) ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
		}
	}
}
