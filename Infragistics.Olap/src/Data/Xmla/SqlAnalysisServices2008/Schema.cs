/*
 * Schema objects for an Analysis Services 2008 catalog: a schema that lists databases, plus cubes,
 * dimensions, hierarchies, levels, measures and members, each filled once through its constructor.
 * Properties declared here have private setters, so their values stay fixed once built. The lists
 * made in constructors start empty and are filled by callers, as the Olap example does when it
 * reads DatabasesCollection after a schema load.
 */
using System;
using System.Collections.Generic;
namespace Infragistics.Olap.Data.Xmla.SqlAnalysisServices2008
{
	/// <summary>
	/// No explicit values are given, so Cube is 0, Dimension 1 and Generic 2.
	/// </summary>
	public enum CubeType
	{
		Cube,
		Dimension,
		Generic
	}

	/// <summary>
	/// The numbers are the dimension types the XMLA dimensions rowset sends.
	/// </summary>
	public enum DimensionType
	{
		Unknown = 0,
		Time = 1,
		Measure = 2,
		Other = 3,
		/// <summary>
		/// No member has the value 4; casting 4 to DimensionType still succeeds, and ToString then
		/// prints the number.
		/// </summary>
		Quantitative = 5,
		Accounts = 6,
		Customers = 7,
		Products = 8,
		Scenario = 9,
		Utility = 10,
		Currency = 11,
		Rates = 12,
		Channel = 13,
		Promotion = 14,
		Organization = 15,
		BillOfMaterials = 16,
		Geography = 17
	}

	public class OlapSchema : Base.OlapSchema
	{
		public OlapSchema()
		{
			// Made here so DatabasesCollection is never null, even before any database is added.
			DatabasesCollection = new List<IDatabase>();
		}

		public List<IDatabase> DatabasesCollection { get; private set; }
	}

	/// <summary>
	/// A catalog of the server.
	/// </summary>
	public class Database : IDatabase
	{
		public Database(string name, string uniqueName, string caption, string description)
		{
			Name = name;
			UniqueName = uniqueName;
			Caption = caption;
			Description = description;
		}

		public string Name { get; private set; }
		public string UniqueName { get; private set; }
		public string Caption { get; private set; }
		public string Description { get; private set; }
	}

	/// <summary>
	/// Has no members; it serves as the element type of a cube's KPI list.
	/// </summary>
	public class KeyPerformanceIndicator
	{
	}

	public class Cube : Base.Cube
	{
		public Cube(string name, string caption, string description, CubeType cubeType, string catalogName, DateTime lastDataUpdate, DateTime lastSchemaUpdate)
		{
			Name = name;
			Caption = caption;
			Description = description;
			CubeType = cubeType;
			CatalogName = catalogName;
			LastDataUpdate = lastDataUpdate;
			LastSchemaUpdate = lastSchemaUpdate;
			// Starts empty; no code here adds to it.
			KeyPerformanceIndicatorsCollection = new List<KeyPerformanceIndicator>();
		}

		public CubeType CubeType { get; private set; }
		public string CatalogName { get; private set; }
		public DateTime LastDataUpdate { get; private set; }
		public DateTime LastSchemaUpdate { get; private set; }
		public List<KeyPerformanceIndicator> KeyPerformanceIndicatorsCollection { get; private set; }
	}

	public class Dimension : Base.Dimension
	{
		public Dimension(string name, string uniqueName, string caption, string description, DimensionType dimensionType)
		{
			Name = name;
			UniqueName = uniqueName;
			Caption = caption;
			Description = description;
			DimensionType = dimensionType;
		}

		public DimensionType DimensionType { get; private set; }
	}

	public class Hierarchy : Base.Hierarchy
	{
		/// <summary>
		/// The parent dimension is passed in, not looked up, so the caller ties the hierarchy to
		/// its dimension.
		/// </summary>
		public Hierarchy(string name, string uniqueName, string caption, string description, string defaultMember, string allMember,
			IDimension parentDimension, string displayFolder, HierarchyOrigin hierarchyOrigin)
		{
			Name = name;
			UniqueName = uniqueName;
			Caption = caption;
			Description = description;
			DefaultMember = defaultMember;
			AllMember = allMember;
			ParentDimension = parentDimension;
			DisplayFolder = displayFolder;
			HierarchyOrigin = hierarchyOrigin;
		}
	}

	public class Level : Base.Level
	{
		/// <summary>
		/// The caption comes before the unique name here, unlike the other schema classes.
		/// </summary>
		public Level(string name, string caption, string uniqueName, string description, int levelNumber, IHierarchy parentHierarchy)
		{
			Name = name;
			Caption = caption;
			UniqueName = uniqueName;
			Description = description;
			// Depth takes the level number as given, with no shift.
			Depth = levelNumber;
			ParentHierarchy = parentHierarchy;
		}
	}

	public class Measure : Base.Measure
	{
		public Measure(string name, string uniqueName, string caption, string description, string defaultFormatString,
			string measureGroupName, MeasureAggregator aggregator)
		{
			Name = name;
			UniqueName = uniqueName;
			Caption = caption;
			Description = description;
			DefaultFormatString = defaultFormatString;
			MeasureGroupName = measureGroupName;
			Aggregator = aggregator;
		}
	}

	public class Member : Base.Member
	{
		/// <summary>
		/// Every argument is forwarded to the base; when a member comes from an mddataset, the
		/// caption is passed as both name and caption and isTotal is false.
		/// </summary>
		public Member(string name, string uniqueName, string caption, string parentUniqueName, string levelName, int levelDepth,
			ILevel parentLevel, int childCount, bool drilledDown, bool parentSameAsPrevious, bool isTotal)
			: base(name, uniqueName, caption, parentUniqueName, levelName, levelDepth, parentLevel, childCount, drilledDown, parentSameAsPrevious, isTotal)
		{
		}
	}
}
