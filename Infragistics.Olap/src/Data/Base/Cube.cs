/*
 * Holds the OLAP metadata model: a schema lists cubes, a cube its dimensions, measures and measure
 * groups, a dimension its hierarchies, a hierarchy its levels and a level its members. Each
 * container keeps an internal List and, in its constructor, wraps that same list in a read-only
 * collection that is never replaced, so items DataProviderBase later adds to the list show through
 * the public collection. The cube, dimension, hierarchy, level and measure classes set their
 * descriptive properties only through protected setters, so subclasses supply those values;
 * MeasureGroup takes its values in its constructor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace Infragistics.Olap.Data.Base
{
	public class OlapSchema : ISchema
	{
		/// <summary>
		/// Internal so DataProviderBase can fill it; Cubes wraps this list rather than a copy.
		/// </summary>
		internal readonly List<ICube> CubesList = new List<ICube>();

		public OlapSchema()
		{
			Cubes = new ReadOnlyCollection<ICube>(CubesList);
		}

		/// <summary>
		/// A private setter keeps the wrapper fixed, so a reference a caller holds stays live
		/// across loads.
		/// </summary>
		public ReadOnlyCollection<ICube> Cubes { get; private set; }
	}

	/// <summary>
	/// Cube has no UniqueName, so Cubes is a plain read-only wrapper; an OlapElementCollection
	/// indexer could never match a cube.
	/// </summary>
	public class Cube : ICube
	{
		internal readonly List<IDimension> DimensionsList = new List<IDimension>();
		internal readonly List<IMeasure> MeasuresList = new List<IMeasure>();
		/// <summary>
		/// Typed as MeasureGroup rather than an interface because AddMeasureGroupDimensions reaches
		/// each group's internal DimensionsList.
		/// </summary>
		internal readonly List<MeasureGroup> MeasureGroupsList = new List<MeasureGroup>();

		public Cube()
		{
			Dimensions = new OlapElementCollection<IDimension>(DimensionsList);
			Measures = new OlapElementCollection<IMeasure>(MeasuresList);
			// Also a plain wrapper: MeasureGroup has no UniqueName for an OlapElementCollection
			// indexer to match.
			MeasureGroups = new ReadOnlyCollection<MeasureGroup>(MeasureGroupsList);
		}

		public string Name { get; protected set; }
		public string Caption { get; protected set; }
		public string Description { get; protected set; }
		/// <summary>
		/// Dimensions["uniqueName"] returns the first dimension whose UniqueName matches, or null.
		/// </summary>
		public OlapElementCollection<IDimension> Dimensions { get; private set; }
		public OlapElementCollection<IMeasure> Measures { get; private set; }
		public ReadOnlyCollection<MeasureGroup> MeasureGroups { get; private set; }
	}

	public class Dimension : IDimension
	{
		internal readonly List<IHierarchy> HierarchiesList = new List<IHierarchy>();

		public Dimension()
		{
			Hierarchies = new OlapElementCollection<IHierarchy>(HierarchiesList);
		}

		public string Name { get; protected set; }
		public string UniqueName { get; protected set; }
		public string Caption { get; protected set; }
		public string Description { get; protected set; }
		public OlapElementCollection<IHierarchy> Hierarchies { get; private set; }
	}

	public class Hierarchy : IHierarchy
	{
		internal readonly List<ILevel> LevelsList = new List<ILevel>();

		public Hierarchy()
		{
			Levels = new OlapElementCollection<ILevel>(LevelsList);
		}

		public string Name { get; protected set; }
		public string UniqueName { get; protected set; }
		public string Caption { get; protected set; }
		public string Description { get; protected set; }
		public string DefaultMember { get; protected set; }
		public string AllMember { get; protected set; }
		public IDimension ParentDimension { get; protected set; }
		public string DisplayFolder { get; protected set; }
		/// <summary>
		/// Until set it reads 0, which matches no named HierarchyOrigin value.
		/// </summary>
		public HierarchyOrigin HierarchyOrigin { get; protected set; }
		/// <summary>
		/// Indexed by level depth.
		/// </summary>
		public OlapElementCollection<ILevel> Levels { get; private set; }
	}

	public class Level : ILevel
	{
		internal readonly List<IMember> MembersList = new List<IMember>();

		public Level()
		{
			Members = new OlapElementCollection<IMember>(MembersList);
		}

		public string Name { get; protected set; }
		public string Caption { get; protected set; }
		public string UniqueName { get; protected set; }
		public string Description { get; protected set; }
		/// <summary>
		/// Matches the level's index in its hierarchy's Levels only while levels are added in depth
		/// order.
		/// </summary>
		public int Depth { get; protected set; }
		public IHierarchy ParentHierarchy { get; protected set; }
		public OlapElementCollection<IMember> Members { get; private set; }
	}

	public class Measure : IMeasure
	{
		public string Name { get; protected set; }
		public string UniqueName { get; protected set; }
		public string Caption { get; protected set; }
		public string Description { get; protected set; }
		public string DefaultFormatString { get; protected set; }
		public string MeasureGroupName { get; protected set; }
		/// <summary>
		/// Reads Unknown until a subclass sets it.
		/// </summary>
		public MeasureAggregator Aggregator { get; protected set; }
	}

	public class MeasureGroup
	{
		/// <summary>
		/// Holds dimension unique names as strings, not dimension objects;
		/// AddMeasureGroupDimensions fills it.
		/// </summary>
		internal readonly List<string> DimensionsList = new List<string>();

		public MeasureGroup(string name, string caption, string description)
		{
			Name = name;
			Caption = caption;
			Description = description;
			// Wraps the same list, so names added later show through.
			DimensionUniqueNames = new ReadOnlyCollection<string>(DimensionsList);
		}

		/// <summary>
		/// The entry standing for all measure groups, returned new on each read.
		/// </summary>
		public static MeasureGroup AllMeasureGroup
		{
			// Its Name is empty, and two reads give two distinct objects, so match it by Name
			// rather than by reference.
			get { return new MeasureGroup(string.Empty, "All", null); }
		}

		public string Name { get; private set; }
		public string Caption { get; private set; }
		public string Description { get; private set; }
		/// <summary>
		/// The unique names of the dimensions the group is linked to.
		/// </summary>
		public ReadOnlyCollection<string> DimensionUniqueNames { get; private set; }
	}
}
