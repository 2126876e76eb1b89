using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// The visual of one node of a XamTreemap. Its DataContext is the node's data item, and its
	/// template part NodesPanel holds the visuals of its children.
	/// </summary>
	[TemplatePart(Name = "NodesPanel", Type = typeof(NodesPanel))]
	public class TreemapNode : Control
	{
		private readonly XamTreemap _treemap;
		private readonly TreemapNodeInfo _nodeInfo;
		private NodesPanel _nodesPanel;

		static TreemapNode()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TreemapNode), new FrameworkPropertyMetadata(typeof(TreemapNode)));
		}

		internal TreemapNode(XamTreemap treemap, TreemapNodeInfo nodeInfo)
		{
			_treemap = treemap;
			_nodeInfo = nodeInfo;
			nodeInfo.Node = this;
			DataContext = nodeInfo.DataContext;
		}

		internal TreemapNodeInfo NodeInfo
		{
			get { return _nodeInfo; }
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			if (_nodesPanel != null)
				_nodesPanel.Children.Clear();
			_nodesPanel = GetTemplateChild("NodesPanel") as NodesPanel;
			if (_nodesPanel != null)
			{
				foreach (TreemapNodeInfo child in _nodeInfo.Children)
					_nodesPanel.Children.Add(child.Node);
			}
		}

		/// <summary>
		/// Lays the children out in the node's own size with the treemap's layout; the panel is
		/// arranged again, as the layout may show or hide children at an unchanged size.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			_nodeInfo.Bounds = new Rect(_nodeInfo.Bounds.Location, finalSize);
			_treemap.ArrangeNode(_nodeInfo);
			if (_nodesPanel != null)
				_nodesPanel.InvalidateArrange();
			return base.ArrangeOverride(finalSize);
		}
	}
}
