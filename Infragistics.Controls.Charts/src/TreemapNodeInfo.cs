using System.Collections.Generic;
using System.Windows;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// The model of one node: its data, its area, its children, its bounds inside its parent
	/// and the mappings made on it.
	/// </summary>
	internal class TreemapNodeInfo
	{
		private readonly List<TreemapNodeInfo> _children = new List<TreemapNodeInfo>();
		private readonly List<MappingInfo> _mappingInfos = new List<MappingInfo>();
		private readonly object _dataContext;
		private readonly int _level;
		private TreemapNode _node;
		private double _area = double.NaN;
		private Rect _bounds;
		private TreemapNodeDisplayMode _displayMode;

		internal TreemapNodeInfo(object dataContext, int level)
		{
			_dataContext = dataContext;
			_level = level;
		}

		internal List<TreemapNodeInfo> Children
		{
			get { return _children; }
		}

		/// <summary>
		/// The visual of this node; null while it has none.
		/// </summary>
		internal TreemapNode Node
		{
			get { return _node; }
			set { _node = value; }
		}

		internal object DataContext
		{
			get { return _dataContext; }
		}

		internal List<MappingInfo> MappingInfos
		{
			get { return _mappingInfos; }
		}

		/// <summary>
		/// The depth of the node; the root is level 0.
		/// </summary>
		internal int Level
		{
			get { return _level; }
		}

		/// <summary>
		/// The value that sizes the node; NaN when it has none, and the layouts skip it.
		/// </summary>
		internal double Area
		{
			get { return _area; }
			set { _area = value; }
		}

		/// <summary>
		/// The node's rectangle in the coordinates of its parent node.
		/// </summary>
		internal Rect Bounds
		{
			get { return _bounds; }
			set { _bounds = value; }
		}

		internal TreemapNodeDisplayMode DisplayMode
		{
			get { return _displayMode; }
			set { _displayMode = value; }
		}

		/// <summary>
		/// A node is TooSmall when its bounds cover less than 9 pixels, the limit the layouts use.
		/// </summary>
		internal void DetermineDisplayMode()
		{
			DisplayMode = Bounds.Width * Bounds.Height < 9 ? TreemapNodeDisplayMode.TooSmall : TreemapNodeDisplayMode.UIElement;
		}

		/// <summary>
		/// Undoes the mappings of <paramref name="mapper"/>, or all of them when <paramref name="all"/>
		/// is set, newest first, so each property ends with the value it held before them.
		/// </summary>
		internal void ResetMappings(bool all, ValueMapper mapper)
		{
			for (int i = _mappingInfos.Count - 1; i >= 0; i--)
			{
				if (all || _mappingInfos[i].Mapper == mapper)
				{
					_mappingInfos[i].Reset();
					_mappingInfos.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// True when the mapper would map every child: each passes its ValueTypeName filter and its
		/// MappingMode.
		/// </summary>
		internal bool IsMapperAppliedToChildren(ValueMapper mapper)
		{
			foreach (TreemapNodeInfo child in _children)
			{
				if (!string.IsNullOrEmpty(mapper.ValueTypeName) && child.DataContext != null && child.DataContext.GetType().Name != mapper.ValueTypeName)
					return false;
				if (!mapper.ShouldValueMapNode(child))
					return false;
			}
			return true;
		}
	}
}
