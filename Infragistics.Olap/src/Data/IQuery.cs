/*
 * Declares the read-only shape of a query and its result: a query names a cube and has row, column
 * and slicer axes, each holding sets; a result gives tuples along its row and column axes and a
 * two-dimensional grid of cells. Member and measure lists are OlapElementCollections, so they can
 * be searched by unique name.
 */
using System.Collections.ObjectModel;
namespace Infragistics.Olap.Data
{
	public interface ITuple
	{
		OlapElementCollection<IMember> Members { get; }
	}

	public interface IQuerySet
	{
	}

	public interface ITuplesSet
	{
		ReadOnlyCollection<ITuple> Tuples { get; }
		OlapElementCollection<IMember> ExceptMembers { get; }
	}

	public interface IMemberSet : ITuplesSet
	{
		bool ParentInFront { get; }
	}

	public interface IMeasureSet
	{
		OlapElementCollection<IMeasure> Measures { get; }
	}

	public interface IQueryAxis
	{
		ReadOnlyCollection<IQuerySet> Sets { get; }
	}

	public interface IQuery
	{
		IQueryAxis RowAxis { get; }
		IQueryAxis ColumnAxis { get; }
		IQueryAxis SlicerAxis { get; }
		ICube Cube { get; }
	}

	public interface IResultAxis
	{
		ReadOnlyCollection<ITuple> Tuples { get; }
	}

	public interface ICell
	{
		string Value { get; }
		string FormattedValue { get; }
	}

	public interface IResult
	{
		IResultAxis RowAxis { get; }
		IResultAxis ColumnAxis { get; }
		ICell[,] Cells { get; }
	}
}
