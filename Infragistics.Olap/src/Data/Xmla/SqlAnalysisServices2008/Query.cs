/*
 * SQL Server Analysis Services 2008 forms of the query, axis, member set, measure set and tuple
 * types, each built by passing every constructor argument on to its Base class unchanged.
 */
using System.Collections.ObjectModel;
namespace Infragistics.Olap.Data.Xmla.SqlAnalysisServices2008
{
	public class Query : Base.Query
	{
		/// <summary>
		/// The axes come in the order rows, columns, slicer, and all three share IQueryAxis, so
		/// swapped arguments still compile.
		/// </summary>
		public Query(IQueryAxis rowAxis, IQueryAxis columnAxis, IQueryAxis slicerAxis, ICube cube)
			: base(rowAxis, columnAxis, slicerAxis, cube)
		{
		}
	}

	public class QueryAxis : Base.QueryAxis
	{
		public QueryAxis(ReadOnlyCollection<IQuerySet> sets, ReadOnlyCollection<ITuple> tuples)
			: base(sets, tuples)
		{
		}
	}

	public class QueryMemberSet : Base.QueryMemberSet
	{
		public QueryMemberSet(ReadOnlyCollection<ITuple> tuples, OlapElementCollection<IMember> exceptMembers, bool parentInFront)
			: base(tuples, exceptMembers, parentInFront)
		{
		}
	}

	public class QueryMeasureSet : Base.QueryMeasureSet
	{
		public QueryMeasureSet(OlapElementCollection<IMeasure> measures)
			: base(measures)
		{
		}
	}

	public class Tuple : Base.Tuple
	{
		public Tuple(OlapElementCollection<IMember> members)
			: base(members)
		{
		}
	}
}
