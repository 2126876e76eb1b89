/*
 * Implements the member and cell values that the model and query results hold. A Member takes all
 * its values in its constructor and is read-only afterwards except for IsTotal, whose internal
 * setter DataProviderBase uses; its children go into an internal list that Members wraps, so
 * loaded children show through. A Cell pairs a raw value with a formatted one, both as strings.
 */
using System.Collections.Generic;
namespace Infragistics.Olap.Data.Base
{
	public class Member : IMember
	{
		/// <summary>
		/// Internal so DataProviderBase can add or clear children without replacing the Members
		/// collection.
		/// </summary>
		internal readonly List<IMember> MembersList = new List<IMember>();

		public Member(string name, string uniqueName, string caption, string parentUniqueName, string levelName, int levelDepth,
			ILevel parentLevel, int childCount, bool drilledDown, bool parentSameAsPrevious, bool isTotal)
		{
			Name = name;
			UniqueName = uniqueName;
			Caption = caption;
			ParentUniqueName = parentUniqueName;
			LevelName = levelName;
			LevelDepth = levelDepth;
			ParentLevel = parentLevel;
			ChildCount = childCount;
			DrilledDown = drilledDown;
			ParentSameAsPrevious = parentSameAsPrevious;
			IsTotal = isTotal;
			Members = new OlapElementCollection<IMember>(MembersList);
		}

		/// <summary>
		/// A member with no names, returned new on each read.
		/// </summary>
		public static Member Empty
		{
			// Has no unique name and no children, so a collection's string indexer matches it only
			// for a null name.
			get { return new Member(null, null, null, null, null, 0, null, 0, false, false, false); }
		}

		public string Name { get; private set; }
		public string UniqueName { get; private set; }
		public string Caption { get; private set; }
		public string ParentUniqueName { get; private set; }
		public string LevelName { get; private set; }
		public int LevelDepth { get; private set; }
		public ILevel ParentLevel { get; private set; }
		public int ChildCount { get; private set; }
		public bool DrilledDown { get; private set; }
		public bool ParentSameAsPrevious { get; private set; }
		/// <summary>
		/// The only value that can change after construction.
		/// </summary>
		public bool IsTotal { get; internal set; }
		public OlapElementCollection<IMember> Members { get; private set; }
	}

	public class Cell : ICell
	{
		public Cell(string value, string formattedValue)
		{
			Value = value;
			FormattedValue = formattedValue;
		}

		/// <summary>
		/// A cell with no value, returned new on each read.
		/// </summary>
		public static Cell Empty
		{
			// Both values are null.
			get { return new Cell(null, null); }
		}

		public string Value { get; private set; }
		public string FormattedValue { get; private set; }
	}
}
