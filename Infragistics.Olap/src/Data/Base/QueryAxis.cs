/*
 * Defines the pieces a query axis is built from: a tuple set with members to leave out, a member
 * set that also records whether parents come first, a set of measures, and the axis that holds its
 * sets next to a flat list of tuples. Each type only stores what its constructor receives, and
 * private setters keep those values fixed afterwards.
 */
using System.Collections.ObjectModel;
namespace Infragistics.Olap.Data.Base
{
	#region TuplesSet
	#region Implementation
	public class TuplesSet : ITuplesSet
	{
		public TuplesSet(ReadOnlyCollection<ITuple> tuples, OlapElementCollection<IMember> exceptMembers)
		{
			Tuples = tuples;
			ExceptMembers = exceptMembers;
		}
		public ReadOnlyCollection<ITuple> Tuples { get; private set; }
		public OlapElementCollection<IMember> ExceptMembers { get; private set; }
	}
	#endregion
	#endregion

	#region QueryMemberSet
	#region Implementation
	/// <summary>
	/// Holds the same tuple and excluded-member data as TuplesSet, plus the ParentInFront flag.
	/// </summary>
	public class QueryMemberSet : IMemberSet, IQuerySet
	{
		public QueryMemberSet(ReadOnlyCollection<ITuple> tuples, OlapElementCollection<IMember> exceptMembers, bool parentInFront)
		{
			Tuples = tuples;
			ExceptMembers = exceptMembers;
			ParentInFront = parentInFront;
		}
		public ReadOnlyCollection<ITuple> Tuples { get; private set; }
		public OlapElementCollection<IMember> ExceptMembers { get; private set; }
		public bool ParentInFront { get; private set; }
	}
	#endregion
	#endregion
	#region QueryAxis
	#region Implementation
	public class QueryAxis : IQueryAxis
	{
		public QueryAxis(ReadOnlyCollection<IQuerySet> sets, ReadOnlyCollection<ITuple> tuples)
		{
			Sets = sets;
			Tuples = tuples;
		}
		public ReadOnlyCollection<IQuerySet> Sets { get; private set; }
		public ReadOnlyCollection<ITuple> Tuples { get; private set; }
	}
	#endregion
	#endregion
	#region QueryMeasureSet
	#region Implementation
	/// <summary>
	/// Implements IQuerySet as QueryMemberSet does, so a QueryAxis's Sets can hold measure sets and
	/// member sets side by side.
	/// </summary>
	public class QueryMeasureSet : IMeasureSet, IQuerySet
	{
		public QueryMeasureSet(OlapElementCollection<IMeasure> measures)
		{
			Measures = measures;
		}
		public OlapElementCollection<IMeasure> Measures { get; private set; }
	}
	#endregion
	#endregion
}
