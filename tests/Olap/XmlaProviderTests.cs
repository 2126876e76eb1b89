/*
 * Tests how XmlaDataProvider loads schema objects from the fixture's server: catalogs, cubes,
 * measures, dimensions with hierarchies and levels, measure groups, members, and ancestor chains
 * for prefiltered members. It also checks how server faults and refused connections reach
 * completion events and callbacks. Each test builds its own provider and loads the cube first,
 * because later loads add their objects to that cube.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Xml.Linq;
using Infragistics.Olap;
using Infragistics.Olap.Data;
using Infragistics.Olap.Xmla;
using Xunit;
using S2008 = Infragistics.Olap.Data.Xmla.SqlAnalysisServices2008;

namespace Tests.Olap
{
	public class XmlaProviderTests : IClassFixture<StandInFixture>
	{
		private readonly Uri _address;

		public XmlaProviderTests(StandInFixture fixture)
		{
			_address = fixture.Server.Address;
		}

		/// <summary>
		/// Builds the provider directly rather than through the container. A null address means the
		/// fixture's server.
		/// </summary>
		private XmlaDataProvider Provider(Uri address = null)
		{
			return new XmlaDataProvider(new XmlaConnection(StandInFixture.Settings(address ?? _address)));
		}

		private S2008.Cube LoadDimensions(XmlaDataProvider provider)
		{
			var cube = StandInFixture.LoadCube(provider);
			// Dimensions are added to the cube object passed in, so the cube must be loaded first.
			var e = StandInFixture.Load(h => provider.LoadDimensionsCompleted += h, () => provider.LoadDimensionsAsync(cube));
			Assert.Null(e.Error);
			return cube;
		}

		[Fact]
		public void LoadSchemaListsCatalogs()
		{
			var provider = Provider();
			var e = StandInFixture.Await<LoadSchemaCompletedEventArgs>(t =>
			{
				provider.LoadSchemaCompleted += (s, a) => t.TrySetResult(a);
				provider.LoadSchemaAsync();
			});
			// The schema load lists databases, and this server exposes exactly one.
			var database = (S2008.Database)((S2008.OlapSchema)e.Result).DatabasesCollection.Single();
			Assert.Equal("SalesDB", database.Name);
		}

		[Fact]
		public void LoadCubesListsTheCubesOfACatalog()
		{
			var cube = StandInFixture.LoadCube(Provider());
			Assert.Equal("Sales", cube.Name);
			Assert.Equal("SalesDB", cube.CatalogName);
			Assert.Equal(S2008.CubeType.Cube, cube.CubeType);
			Assert.Equal(new DateTime(2026, 1, 1), cube.LastDataUpdate);
		}

		[Fact]
		public void LoadMeasuresAddsThemToTheCube()
		{
			var provider = Provider();
			var cube = StandInFixture.LoadCube(provider);
			var e = StandInFixture.Load(h => provider.LoadMeasuresCompleted += h, () => provider.LoadMeasuresAsync(cube));
			Assert.Null(e.Error);
			var amount = (S2008.Measure)cube.Measures["[Measures].[Amount]"];
			Assert.Equal(MeasureAggregator.Sum, amount.Aggregator);
			// Amount sums its values, and the cube holds two measures in all.
			Assert.Equal(2, cube.Measures.Count);
		}

		[Fact]
		public void LoadDimensionsBuildsHierarchiesAndLevelsAndSkipsMeasures()
		{
			var cube = LoadDimensions(Provider());
			Assert.Equal(new[] { "[Product]", "[Region]" }, cube.Dimensions.Select(d => d.UniqueName));
			// The server's Measures dimension is not added, so looking it up gives null.
			Assert.Null(cube.Dimensions["[Measures]"]);
			var hierarchy = (S2008.Hierarchy)cube.Dimensions["[Product]"].Hierarchies["[Product].[Category]"];
			Assert.Equal("[Product].[Category].[All]", hierarchy.DefaultMember);
			// Level 0 is All, 1 is Category and 2 is Subcategory.
			var level = (S2008.Level)hierarchy.Levels[2];
			Assert.Equal("[Product].[Category].[Subcategory]", level.UniqueName);
			Assert.Equal("Subcategory", level.Caption);
			Assert.Same(hierarchy, level.ParentHierarchy);
		}

		[Fact]
		public void LoadMeasureGroupsAndTheirDimensions()
		{
			var provider = Provider();
			var cube = StandInFixture.LoadCube(provider);
			StandInFixture.Load(h => provider.LoadMeasureGroupsCompleted += h, () => provider.LoadMeasureGroupsAsync(cube));
			// Group dimensions attach to groups already loaded. The completed event's UserState is
			// the cube's MeasureGroups collection itself.
			var e = StandInFixture.Load(h => provider.LoadMeasureGroupDimensionsCompleted += h, () => provider.LoadMeasureGroupDimensionsAsync(cube));
			Assert.Same(cube.MeasureGroups, e.UserState);
			Assert.Equal(new[] { "All", "Sales" }, cube.MeasureGroups.Select(g => g.Caption));
			// Group 1 is Sales, which uses both dimensions.
			Assert.Equal(new[] { "[Product]", "[Region]" }, cube.MeasureGroups[1].DimensionUniqueNames);
		}

		[Fact]
		public void LoadMembersOfALevelThenChildrenOfAMember()
		{
			var provider = Provider();
			var cube = LoadDimensions(provider);
			var level = (S2008.Level)cube.Dimensions["[Product]"].Hierarchies["[Product].[Category]"].Levels[1];
			StandInFixture.Load(h => provider.LoadMembersCompleted += h, () => provider.LoadMembersAsync(cube, level));
			Assert.Equal(new[] { "Bikes", "Accessories" }, level.Members.Select(m => m.Caption));

			var bikes = level.Members["[Product].[Category].[Bikes]"];
			// ChildCount is known before the children are loaded.
			Assert.Equal(2, bikes.ChildCount);
			// Passing a member instead of a level loads that member's children into its Members.
			var e = StandInFixture.Load(h => provider.LoadMembersCompleted += h, () => provider.LoadMembersAsync(cube, bikes));
			Assert.Null(e.Error);
			Assert.Equal(new[] { "[Product].[Category].[Bikes].[Road]", "[Product].[Category].[Bikes].[Mountain]" },
				bikes.Members.Select(m => m.UniqueName));
			// Children of a Category member sit at depth 2, on the Subcategory level.
			Assert.Equal(2, bikes.Members[0].LevelDepth);
			Assert.Equal("[Product].[Category].[Subcategory]", bikes.Members[0].ParentLevel.UniqueName);
		}

		[Fact]
		public void PrefilteredMemberGetsItsAncestorChain()
		{
			var provider = Provider();
			var cube = StandInFixture.LoadCube(provider);
			// LoadMembers reports through its callback, and the test completes with the info
			// passed there.
			var head = StandInFixture.Await<PrefilteredMemberInfo>(t =>
				provider.LoadMembers(cube, null, "[Product].[Category].[Bikes].[Road]", 32, (vm, info) => t.TrySetResult(info)));
			// The chain starts at the hierarchy's top member and runs through Bikes to Road, with
			// each child linked back by Parent. Only the requested member is selected.
			Assert.Equal("[Product].[Category].[All]", head.UniqueName);
			Assert.Equal("[Product].[Category].[Bikes]", head.Child.UniqueName);
			Assert.Same(head, head.Child.Parent);
			Assert.Equal("[Product].[Category].[Bikes].[Road]", head.Child.Child.UniqueName);
			Assert.True(head.Child.Child.IsSelected);
			Assert.False(head.IsSelected);
		}

		[Fact]
		public void FaultFromTheServerReachesTheCompletedEvent()
		{
			var provider = Provider();
			var e = StandInFixture.Await<LoadCubesCompletedEventArgs>(t =>
			{
				provider.LoadCubesCompleted += (s, a) => t.TrySetResult(a);
				provider.LoadCubesAsync("Nowhere");
			});
			var fault = Assert.IsType<FaultException<XmlaSoapFault>>(e.Error);
			// Both the fault string and the first error description name the unknown catalog.
			Assert.Contains("Nowhere", fault.Detail.FaultString);
			Assert.Contains("Nowhere", fault.Detail.FaultDetail.Error[0].Description);
		}

		[Fact]
		public void RefusedConnectionReachesTheCompletedEvents()
		{
			var provider = Provider();
			// The cube comes from a working provider, so the refused provider has a cube to load
			// into.
			var cube = StandInFixture.LoadCube(provider);
			// FreePort releases the port, so nothing listens there and the connection is refused.
			var refused = Provider(new Uri("http://127.0.0.1:" + StandInFixture.FreePort() + "/xmla/"));

			var e = StandInFixture.Load(h => refused.LoadDimensionsCompleted += h, () => refused.LoadDimensionsAsync(cube));
			// The connection failure arrives as a WebException in the event's Error rather than
			// being thrown.
			Assert.IsType<WebException>(e.Error);

			var chain = StandInFixture.Await<Tuple<PrefilteredMemberInfo>>(t =>
				refused.LoadMembers(cube, null, "[Product].[Category].[Bikes]", 32, (vm, info) => t.TrySetResult(Tuple.Create(info))));
			// The callback still runs, and it receives null when the chain cannot be loaded.
			Assert.Null(chain.Item1);
		}
	}
}
