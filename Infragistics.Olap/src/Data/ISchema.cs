namespace Infragistics.Olap.Data
{
	public interface IOlapConnection
	{
	}

	public interface IDataProvider
	{
	}

	public interface ISchema
	{
	}

	public interface IDatabase
	{
	}

	/// <summary>
	/// An element found by its unique name in an OlapElementCollection.
	/// </summary>
	public interface IOlapElement
	{
		string UniqueName { get; }
	}

	public interface ICube
	{
		string Name { get; }
	}

	public interface IDimension : IOlapElement
	{
		OlapElementCollection<IHierarchy> Hierarchies { get; }
	}

	public interface IHierarchy : IOlapElement
	{
		/// <summary>
		/// The unique name of the default member.
		/// </summary>
		string DefaultMember { get; }
		OlapElementCollection<ILevel> Levels { get; }
	}

	public interface ILevel : IOlapElement
	{
		int Depth { get; }
		IHierarchy ParentHierarchy { get; }
	}

	public interface IMeasure : IOlapElement
	{
	}

	public interface IMember : IOlapElement
	{
		string Name { get; }
		string Caption { get; }
		string ParentUniqueName { get; }
		/// <summary>
		/// The unique name of the member's level.
		/// </summary>
		string LevelName { get; }
		int LevelDepth { get; }
		ILevel ParentLevel { get; }
		int ChildCount { get; }
		bool DrilledDown { get; }
		bool ParentSameAsPrevious { get; }
		bool IsTotal { get; }
		/// <summary>
		/// Never null; empty when the member has no loaded children.
		/// </summary>
		OlapElementCollection<IMember> Members { get; }
	}

	/// <summary>
	/// The numbers are the aggregator codes the XMLA measures rowset sends.
	/// </summary>
	public enum MeasureAggregator
	{
		Unknown = 0,
		Sum = 1,
		Count = 2,
		Min = 3,
		Max = 4,
		Avg = 5,
		Var = 6,
		Std = 7,
		DistinctCount = 8,
		None = 9,
		AverageOfChildren = 10,
		FirstChild = 11,
		LastChild = 12,
		FirstNonEmpty = 13,
		LastNonEmpty = 14,
		ByAccount = 15,
		Calculated = 127
	}

	/// <summary>
	/// The flags the XMLA hierarchies rowset sends as HIERARCHY_ORIGIN.
	/// </summary>
	public enum HierarchyOrigin
	{
		UserDefined = 1,
		SystemEnabled = 2,
		SystemInternal = 4
	}
}
