/*
 * Assigns entries of GroupValues to the children of a treemap node by splitting the children's
 * sorted values into groups at the largest gaps, with at most one group per entry. MapValue hands
 * the children to MapElementValues. MapElementValues gathers those with a readable ValuePath
 * property into MappedValues and sorts them with TreemapNodeComparer. It then asks
 * DetermineGroupStops for the nodes that open each new group and walks the sorted list, writing
 * each group's entry through SetTargetValue or calling ResetMappings on nodes that
 * ShouldValueMapNode rejects. Edits to GroupValues, or a change of Order, ask the attached Treemap
 * to redo all mappings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reflection;
using System.ComponentModel;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// Content written inside this element in XAML is placed into GroupValues, so entries can be
	/// listed directly as its children.
	/// </summary>
	[ContentProperty("GroupValues")]
	public class GroupValueMapper : ValueMapper
	{
		public static readonly DependencyProperty GroupValuesProperty = DependencyProperty.Register(
			"GroupValues",
			typeof(ObservableCollection<object>),
			typeof(GroupValueMapper),
			new PropertyMetadata(
				null,
				new PropertyChangedCallback(OnGroupValuesChanged)
			));

		public static readonly DependencyProperty OrderProperty = DependencyProperty.Register(
			"Order",
			typeof(ListSortDirection),
			typeof(GroupValueMapper),
			new PropertyMetadata(
				ListSortDirection.Ascending,
				new PropertyChangedCallback(OnOrderChanged)));


		private List<TreemapNodeInfo> _mappedValues;

		public GroupValueMapper()
			: base()
		{
			this.MappedValues = new List<TreemapNodeInfo>();

			// Assigning here runs OnGroupValuesChanged with a null old value, which subscribes to
			// the new collection; without that, entries added later would not trigger remapping.
			GroupValues = new ObservableCollection<object>();
		}

		#region GroupValues
		public ObservableCollection<object> GroupValues
		{
			get
			{
				return (ObservableCollection<object>)GetValue(GroupValuesProperty);
			}
			set
			{
				SetValue(GroupValuesProperty, value);
			}
		}
		private static void OnGroupValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((GroupValueMapper)d).OnGroupValuesChanged((ObservableCollection<object>)e.OldValue, (ObservableCollection<object>)e.NewValue);
		}
		/// <summary>
		/// Moves the CollectionChanged handler from the old collection to the new one, so only the
		/// current collection drives remapping; replacing the collection does not itself call
		/// UpdateMappings.
		/// </summary>
		private void OnGroupValuesChanged(ObservableCollection<object> oldValue, ObservableCollection<object> newValue)
		{
			if (oldValue != null)
			{
				oldValue.CollectionChanged -= new NotifyCollectionChangedEventHandler(GroupValues_CollectionChanged);
			}
			if (newValue != null)
			{
				newValue.CollectionChanged += new NotifyCollectionChangedEventHandler(GroupValues_CollectionChanged);
			}
		}
		#endregion //GroupValues


		#region Order
		public ListSortDirection Order
		{
			get
			{
				return (ListSortDirection)GetValue(OrderProperty);
			}
			set
			{
				SetValue(OrderProperty, value);
			}
		}
		private static void OnOrderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((GroupValueMapper)d).OnOrderChanged(e);
		}
		/// <summary>
		/// Called when <see cref="Order"/> has changed.
		/// </summary>
		/// <param name="e">Event information.</param>
		protected virtual void OnOrderChanged(DependencyPropertyChangedEventArgs e)
		{
			if (Treemap != null)
				Treemap.UpdateMappings();
		}
		#endregion //Order


		#region Event Handling Methods
		private void GroupValues_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// A Move action is not listed, so it falls through the switch and causes no remapping.
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Replace:
				case NotifyCollectionChangedAction.Reset:
					if (Treemap != null)
						Treemap.UpdateMappings();
					break;
			}
		}
		#endregion //Event Handling Methods


		internal override bool IsGroupMapping
		{
			get
			{
				return true;
			}
		}

		#region MappedValues

		private List<TreemapNodeInfo> MappedValues
		{
			get
			{
				return _mappedValues;
			}
			set
			{
				_mappedValues = value;
			}
		}

		#endregion //MappedValues

		#region Methods

		/// <summary>
		/// Only the node's children receive group values from this call, not the node itself.
		/// </summary>
		public override void MapValue(TreemapNode node)
		{
			MapElementValues(node.NodeInfo.Children);
		}

		/// <summary>
		/// MappedValues is shared working state and is cleared on entry and on every exit after
		/// filling, so each call starts empty, also after a call that threw.
		/// </summary>
		private void MapElementValues(IList<TreemapNodeInfo> children)
		{
			MappedValues.Clear();
			if (string.IsNullOrEmpty(ValuePath))
			{
				return;
			}

			foreach (TreemapNodeInfo nodeInfo in children)
			{
				// A child with a null DataContext has no value to map and is skipped.
				if (nodeInfo.DataContext == null)
				{
					continue;
				}

				Type dataType = nodeInfo.DataContext.GetType();
				if (!string.IsNullOrEmpty(ValueTypeName) && dataType.Name != ValueTypeName)
				{
					continue;
				}

				// Only the existence of the property is checked here; children without it are
				// neither mapped nor reset.
				PropertyInfo propInfo = dataType.GetProperty(ValuePath);
				if (propInfo != null)
				{
					MappedValues.Add(nodeInfo);
				}
			}
			if (MappedValues.Count == 0 || GroupValues.Count == 0)
			{
				MappedValues.Clear();
				return;
			}
			// With a single candidate there are no gaps to measure, so Ascending gives it the
			// first entry and Descending the last.
			if (MappedValues.Count == 1)
			{
				TreemapNodeInfo onlyNode = MappedValues[0];
				if (ShouldValueMapNode(onlyNode))
				{
					object value = null;
					if (Order == ListSortDirection.Ascending)
					{
						value = GroupValues[0];
					}
					else
					{
						value = GroupValues[GroupValues.Count - 1];
					}
					if (onlyNode.Node != null)
					{
						SetTargetValue(onlyNode.Node, value);
					}
				}
				else
				{
					onlyNode.ResetMappings(false, this);
				}
				MappedValues.Clear();
				return;
			}

			TreemapNodeComparer comparer = new TreemapNodeComparer(this);
			// Sorting by value puts the children in the order DetermineGroupStops measures gaps
			// in.
			MappedValues.Sort(new Comparison<TreemapNodeInfo>(comparer.CompareValue));

			List<TreemapNodeInfo> groupStopsList = new List<TreemapNodeInfo>();
			DetermineGroupStops(groupStopsList);
			// No stops means no gap between neighbours was positive, or GroupValues has a single
			// entry, so every candidate shares GroupValues[0].
			if (groupStopsList.Count == 0)
			{
				if (GroupValues.Count > 0)
				{
					foreach (TreemapNodeInfo nodeInfo in MappedValues)
					{
						if (ShouldValueMapNode(nodeInfo))
						{
							if (nodeInfo.Node != null)
							{
								SetTargetValue(nodeInfo.Node, GroupValues[0]);
							}
						}
						else
						{
							nodeInfo.ResetMappings(false, this);
						}
					}
				}
				MappedValues.Clear();
				return;
			}

			// index counts the stops passed so far, so it is the group number of the current node,
			// from 0 up to groupStopsList.Count, which is at most GroupValues.Count - 1 and keeps
			// both lookups in range. With three entries and two stops, Ascending gives the groups
			// GroupValues[2], [1] and [0]; Descending gives them [0], [1] and [2].
			int index = 0;
			foreach (TreemapNodeInfo nodeInfo in MappedValues)
			{
				// The stop is matched by reference, which relies on the stops having been sorted
				// with the same comparer so they appear in the same order as in MappedValues.
				if (index < groupStopsList.Count && nodeInfo == groupStopsList[index])
					index++;
				if (ShouldValueMapNode(nodeInfo))
				{
					object value = null;
					if (Order == ListSortDirection.Ascending)
					{
						value = GroupValues[GroupValues.Count - index - 1];
					}
					else
					{
						value = GroupValues[index];
					}
					if (nodeInfo.Node != null)
					{
						SetTargetValue(nodeInfo.Node, value);
					}
				}
				else
				{
					nodeInfo.ResetMappings(false, this);
				}
			}
			MappedValues.Clear();
		}

		/// <summary>
		/// Fills groupStops with the nodes that open a new group. Each gap is a NodeDistance
		/// between neighbours in the sorted MappedValues; gaps of zero or less are dropped, the
		/// rest are ordered by NodeDistance.Compare, and the second node of each of the first
		/// GroupValues.Count - 1 gaps becomes a stop. Five nodes with four positive gaps and three
		/// group values keep two gaps, giving two stops and three groups.
		/// </summary>
		private void DetermineGroupStops(List<TreemapNodeInfo> groupStops)
		{
			if (MappedValues.Count < 2)
			{
				return;
			}

			List<NodeDistance> distances = new List<NodeDistance>();
			for (int i = 0; i < MappedValues.Count - 1; i++)
			{
				NodeDistance distance = new NodeDistance(MappedValues[i], MappedValues[i + 1], this);
				if (distance.Distance() > 0)
				{
					distances.Add(distance);
				}
			}

			distances.Sort(NodeDistance.Compare);
			int maxIndex = Math.Min(GroupValues.Count - 1, distances.Count);
			if (maxIndex > 0)
			{
				for (int i = 0; i < maxIndex; i++)
				{
					groupStops.Add(distances[i].Node2);
				}
				TreemapNodeComparer comparer = new TreemapNodeComparer(this);
				// Stops come out in gap order, so they are resorted into value order for the
				// single forward pass in MapElementValues.
				groupStops.Sort(new Comparison<TreemapNodeInfo>(comparer.CompareValue));
			}
		}
		#endregion //Methods
	}
}
