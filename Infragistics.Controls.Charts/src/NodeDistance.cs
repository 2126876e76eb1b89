using System;
namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// This helper class stores pairs of siblings and the difference between their values.
	/// </summary>
	internal class NodeDistance
	{
		private TreemapNodeInfo _node1;
		private TreemapNodeInfo _node2;
		private ValueMapper _valueMapper;


		/// <summary>
		/// NodeDistance initializer
		/// </summary>
		public NodeDistance()
		{
		}

		/// <summary>
		/// NodeDistance initializer with parameters
		/// </summary>
		public NodeDistance(TreemapNodeInfo node1, TreemapNodeInfo node2, ValueMapper valueMapper)
		{
			Node1 = node1;
			Node2 = node2;
			ValueMapper = valueMapper;
		}


		internal TreemapNodeInfo Node1
		{
			get { return _node1; }
			set { _node1 = value; }

		}
		internal TreemapNodeInfo Node2
		{
			get { return _node2; }
			set { _node2 = value; }

		}

		private ValueMapper ValueMapper
		{
			get { return _valueMapper; }
			set { _valueMapper = value; }
		}

		/// <summary>
		/// Returns the difference between the values of the two nodes.
		/// </summary>
		internal double Distance()
		{
			double value1, value2;

				// Both values go through the same mapper, so the distance is measured in the
				// mapper's value units. A NaN value makes the distance NaN.
				value1 = ValueMapper.GetDoubleValue(Node1.DataContext);
				value2 = ValueMapper.GetDoubleValue(Node2.DataContext);

			// The sign is dropped, so the order of Node1 and Node2 does not affect the result.
			return Math.Abs(value1 - value2);
		}

		/// <summary>
		/// Sorts the collection of nodes by distance in the Treemap
		/// </summary>
		/// <param name="distance1">First NodeDistance.</param>
		/// <param name="distance2">Second NodeDistance.</param>
		internal static int Compare(NodeDistance distance1, NodeDistance distance2)
		{
			// This orders pairs by descending distance, so the siblings furthest apart come first.
			// For example, distances 7 and 2 return -1, which puts the 7 pair ahead.
			double result1 = distance1.Distance();
			double result2 = distance2.Distance();
			if (result1 > result2)
				return -1;
			else if (result1 < result2)
				return 1;
			else 
				return 0;
		}

	}
}
