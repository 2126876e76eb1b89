// Stand-in for an OLAP server's XMLA endpoint: the one small cube it serves (catalog SalesDB,
// cube Sales), held as data. The rowsets and cell values are computed from it.
using System.Collections.Generic;
using System.Linq;

namespace XmlaServer
{
	public sealed class CubeMember
	{
		public string Hierarchy;
		public string UniqueName;
		public string Caption;
		public CubeMember Parent;
		public int LevelNumber;

		public bool IsSelfOrAncestorOf(CubeMember member)
		{
			for (var m = member; m != null; m = m.Parent)
				if (m == this)
					return true;
			return false;
		}
	}

	public static class CubeData
	{
		public const string Catalog = "SalesDB";
		public const string Cube = "Sales";
		public const string MeasureGroup = "Sales";

		/// <summary>Unique name, caption, type (2 = measures, 8 = products, 17 = geography).</summary>
		public static readonly string[][] Dimensions =
		{
			new[] { "[Measures]", "Measures", "2" },
			new[] { "[Product]", "Product", "8" },
			new[] { "[Region]", "Region", "17" }
		};

		/// <summary>Hierarchy unique name, caption, then its levels' names in depth order.</summary>
		public static readonly string[][] Hierarchies =
		{
			new[] { "[Measures]", "Measures", "MeasuresLevel" },
			new[] { "[Product].[Category]", "Category", "(All)", "Category", "Subcategory" },
			new[] { "[Region].[Country]", "Country", "(All)", "Country" }
		};

		/// <summary>Unique name, caption.</summary>
		public static readonly string[][] Measures =
		{
			new[] { "[Measures].[Amount]", "Amount" },
			new[] { "[Measures].[Quantity]", "Quantity" }
		};

		public static readonly List<CubeMember> Members = new List<CubeMember>();

		/// <summary>Product leaf, region leaf, then one value per measure.</summary>
		public static readonly List<object[]> Facts = new List<object[]>();

		static CubeData()
		{
			var allProducts = Add("[Product].[Category]", "All", null);
			var bikes = Add("[Product].[Category]", "Bikes", allProducts);
			var road = Add("[Product].[Category]", "Road", bikes);
			var mountain = Add("[Product].[Category]", "Mountain", bikes);
			var accessories = Add("[Product].[Category]", "Accessories", allProducts);
			var helmets = Add("[Product].[Category]", "Helmets", accessories);
			var locks = Add("[Product].[Category]", "Locks", accessories);
			var allRegions = Add("[Region].[Country]", "All", null);
			var north = Add("[Region].[Country]", "North", allRegions);
			var south = Add("[Region].[Country]", "South", allRegions);

			Facts.Add(new object[] { road, north, 100m, 2m });
			Facts.Add(new object[] { road, south, 150m, 3m });
			Facts.Add(new object[] { mountain, north, 200m, 4m });
			Facts.Add(new object[] { helmets, north, 30m, 6m });
			Facts.Add(new object[] { helmets, south, 20m, 4m });
			Facts.Add(new object[] { locks, south, 10m, 5m });
		}

		/// <summary>
		/// Unique names follow the caption path, except that a child of a top member leaves out the
		/// top member's name: All gives [Product].[Category].[All], Bikes gives
		/// [Product].[Category].[Bikes], and Road, under Bikes, gives
		/// [Product].[Category].[Bikes].[Road].
		/// </summary>
		private static CubeMember Add(string hierarchy, string caption, CubeMember parent)
		{
			var member = new CubeMember
			{
				Hierarchy = hierarchy,
				Caption = caption,
				Parent = parent,
				LevelNumber = parent == null ? 0 : parent.LevelNumber + 1,
				UniqueName = (parent == null || parent.Parent == null ? hierarchy : parent.UniqueName) + ".[" + caption + "]"
			};
			Members.Add(member);
			return member;
		}

		public static string[] HierarchyOf(string hierarchyUniqueName)
		{
			return Hierarchies.First(h => h[0] == hierarchyUniqueName);
		}

		public static string LevelUniqueName(string hierarchyUniqueName, int levelNumber)
		{
			return hierarchyUniqueName + ".[" + HierarchyOf(hierarchyUniqueName)[2 + levelNumber] + "]";
		}
	}
}
