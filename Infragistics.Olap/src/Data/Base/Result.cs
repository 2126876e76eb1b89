/*
 * Holds a query result as a row axis, a column axis and a two-dimensional cell grid. The Empty
 * properties build a placeholder with one cell and one empty tuple per axis.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace Infragistics.Olap.Data.Base
{
	#region Result
	#region Implementation
	public class Result : IResult
	{
		public Result(IResultAxis rowAxis, IResultAxis columnAxis, ICell[,] cells)
		{
			RowAxis = rowAxis;
			ColumnAxis = columnAxis;
			Cells = cells;
		}

		/// <summary>
		/// Each read builds a new 1x1 result. The row and column axes are the same ResultAxis
		/// instance, and the only cell is Cell.Empty.
		/// </summary>
		public static Result Empty
		{
			get
			{
				ICell[,] cells = new ICell[1, 1];
				cells[0, 0] = Cell.Empty;
				IResultAxis axis = ResultAxis.Empty;
				return new Result(axis, axis, cells);
			}
		}

		public IResultAxis RowAxis { get; private set; }
		public IResultAxis ColumnAxis { get; private set; }
		public ICell[,] Cells { get; private set; }
	}
	#endregion
	#endregion
	#region ResultAxis
	#region Implementation
	public class ResultAxis : IResultAxis
	{
		public ResultAxis(ReadOnlyCollection<ITuple> tuples, int[] maxDepthAxis)
		{
			Tuples = tuples;
			MaxDepthAxis = maxDepthAxis;
		}

		/// <summary>
		/// A new axis is built on every read, holding one Tuple.Empty with a max depth array of { 1
		/// }, so two reads give different objects.
		/// </summary>
		public static ResultAxis Empty
		{
			get
			{
				List<ITuple> tuples = new List<ITuple>();
				tuples.Add(Tuple.Empty);
				return new ResultAxis(new ReadOnlyCollection<ITuple>(tuples), new int[] { 1 });
			}
		}

		public ReadOnlyCollection<ITuple> Tuples { get; private set; }
		public int[] MaxDepthAxis { get; private set; }
	} 
	#endregion
	#endregion
}
