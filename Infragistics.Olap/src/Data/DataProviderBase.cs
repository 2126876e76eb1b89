/*
 * Defines the loading contract of a data provider and a shared way to store and report results. A
 * subclass starts each load through an abstract method, fills the model through the static
 * helpers, which reach the internal lists of OlapSchema, Cube, Dimension, Hierarchy, Level,
 * MeasureGroup and Member, and announces completion through the matching protected raiser. The
 * public collections wrap those same lists, so event handlers read the new items from objects they
 * already hold. Those lists and Member's IsTotal setter are internal; the protected helpers give
 * subclasses in other assemblies access to them.
 */
using System;
using System.ComponentModel;
using Infragistics.Olap.Data.Base;
namespace Infragistics.Olap.Data
{
	/// <summary>
	/// Base of the data providers: the asynchronous loads, their completed events, and the helpers
	/// that attach loaded items to the model.
	/// </summary>
	public abstract class DataProviderBase : IDataProvider
	{
		public event EventHandler<LoadSchemaCompletedEventArgs> LoadSchemaCompleted;
		public event EventHandler<LoadCubesCompletedEventArgs> LoadCubesCompleted;
		/// <summary>
		/// Measures, dimensions, measure groups and members complete with plain
		/// AsyncCompletedEventArgs, which carry only error, cancel and user state; the loaded items
		/// are read from the cube itself.
		/// </summary>
		public event EventHandler<AsyncCompletedEventArgs> LoadMeasuresCompleted;
		public event EventHandler<AsyncCompletedEventArgs> LoadDimensionsCompleted;
		public event EventHandler<AsyncCompletedEventArgs> LoadMeasureGroupsCompleted;
		public event EventHandler<AsyncCompletedEventArgs> LoadMeasureGroupDimensionsCompleted;
		public event EventHandler<AsyncCompletedEventArgs> LoadMembersCompleted;

		public abstract IConnectionSettings ConnectionSettings { get; }

		public abstract void LoadSchemaAsync();
		public abstract void LoadCubesAsync(string catalogName);
		public abstract void LoadMeasuresAsync(ICube cube);
		public abstract void LoadDimensionsAsync(ICube cube);
		public abstract void LoadMeasureGroupDimensionsAsync(ICube cube);
		public abstract void LoadMeasureGroupsAsync(ICube cube);
		public abstract void LoadMembersAsync(ICube cube, ILevel level);
		public abstract void LoadMembersAsync(ICube cube, IFilterMember filterMember);
		public abstract void LoadMembersAsync(ICube cube, IMember member);
		/// <summary>
		/// Passes its result to the given action, along with the filter view model, rather than to
		/// a completed event.
		/// </summary>
		public abstract void LoadMembers(ICube cube, IFilterViewModel filterViewModel, string memberUniqueName, int treeOpValue, Action<IFilterViewModel, PrefilteredMemberInfo> action);

		#region Raisers
		/// <summary>
		/// Handlers run synchronously on whichever thread the subclass raises from; an override can
		/// add work or hold the event back.
		/// </summary>
		protected virtual void OnLoadSchemaCompleted(LoadSchemaCompletedEventArgs e)
		{
			if (LoadSchemaCompleted != null)
				LoadSchemaCompleted(this, e);
		}

		protected virtual void OnLoadCubesCompleted(LoadCubesCompletedEventArgs e)
		{
			if (LoadCubesCompleted != null)
				LoadCubesCompleted(this, e);
		}

		protected virtual void OnLoadMeasuresCompleted(AsyncCompletedEventArgs e)
		{
			if (LoadMeasuresCompleted != null)
				LoadMeasuresCompleted(this, e);
		}

		protected virtual void OnLoadDimensionsCompleted(AsyncCompletedEventArgs e)
		{
			if (LoadDimensionsCompleted != null)
				LoadDimensionsCompleted(this, e);
		}

		protected virtual void OnLoadMeasureGroupsCompleted(AsyncCompletedEventArgs e)
		{
			if (LoadMeasureGroupsCompleted != null)
				LoadMeasureGroupsCompleted(this, e);
		}

		protected virtual void OnLoadMeasureGroupDimensionsCompleted(AsyncCompletedEventArgs e)
		{
			if (LoadMeasureGroupDimensionsCompleted != null)
				LoadMeasureGroupDimensionsCompleted(this, e);
		}

		protected virtual void OnLoadMembersCompleted(AsyncCompletedEventArgs e)
		{
			if (LoadMembersCompleted != null)
				LoadMembersCompleted(this, e);
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Empties the list in place, so a Cubes collection a caller holds turns empty too.
		/// </summary>
		protected static void ClearCubes(OlapSchema schema)
		{
			schema.CubesList.Clear();
		}

		protected static void AddCube(OlapSchema schema, ICube cube)
		{
			// AddCube does not check for an existing cube, so loading again without ClearCubes
			// first lists each cube twice.
			schema.CubesList.Add(cube);
		}

		protected static void AddMeasure(Cube cube, IMeasure measure)
		{
			// No duplicate check; the collection's string indexer returns the first of any
			// duplicates.
			cube.MeasuresList.Add(measure);
		}

		protected static void AddDimension(Cube cube, IDimension dimension)
		{
			cube.DimensionsList.Add(dimension);
		}

		protected static void AddHierarchy(Dimension dimension, IHierarchy hierarchy)
		{
			dimension.HierarchiesList.Add(hierarchy);
		}

		/// <summary>
		/// Levels arrive in depth order, so a level's index is its depth.
		/// </summary>
		protected static void AddLevel(Hierarchy hierarchy, ILevel level)
		{
			// Nothing here checks the depth; the index equals the depth only if the caller keeps
			// that order.
			hierarchy.LevelsList.Add(level);
		}

		protected static void AddMeasureGroup(Cube cube, MeasureGroup measureGroup)
		{
			cube.MeasureGroupsList.Add(measureGroup);
		}

		/// <summary>
		/// Links a dimension to the cube's measure group of the given name; an unknown group is
		/// passed over.
		/// </summary>
		protected static void AddMeasureGroupDimensions(Cube cube, string measureGroupName, string dimensionUniqueName)
		{
			// Every group with that name receives the dimension; string == is ordinal and
			// case-sensitive, so for name "Sales" a group named "sales" is skipped.
			foreach (MeasureGroup measureGroup in cube.MeasureGroupsList)
			{
				if (measureGroup.Name == measureGroupName)
					measureGroup.DimensionsList.Add(dimensionUniqueName);
			}
		}

		/// <summary>
		/// Adds a child under a member; the overload below adds a member to a level.
		/// </summary>
		protected static void AddMember(Member parentMember, IMember member)
		{
			parentMember.MembersList.Add(member);
		}

		protected static void AddMember(Level level, IMember member)
		{
			level.MembersList.Add(member);
		}

		protected static void ClearMemberChildren(Member member)
		{
			// Clears before children are loaded again, so a reload replaces them instead of
			// appending; the Members collection stays the same object.
			member.MembersList.Clear();
		}

		protected static void ClearMemberChildren(Level level)
		{
			level.MembersList.Clear();
		}

		protected static void SetMemberIsTotal(Member member, bool isTotal)
		{
			// Subclasses outside this assembly cannot use the internal setter, so they set the
			// flag through this helper.
			member.IsTotal = isTotal;
		}
		#endregion
	}
}
