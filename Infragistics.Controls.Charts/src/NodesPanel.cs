using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// Holds the child nodes of a node and places each at the bounds its layout gave it; nodes
	/// that are too small, too deep or without an area are collapsed.
	/// </summary>
	public class NodesPanel : Panel
	{
		protected override Size MeasureOverride(Size availableSize)
		{
			foreach (TreemapNode child in InternalChildren)
				child.Measure(child.NodeInfo.Bounds.Size);
			return new Size();
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			foreach (TreemapNode child in InternalChildren)
			{
				TreemapNodeInfo info = child.NodeInfo;
				bool shown = info.DisplayMode == TreemapNodeDisplayMode.UIElement && !double.IsNaN(info.Area);
				child.Visibility = shown ? Visibility.Visible : Visibility.Collapsed;
				if (shown)
					child.Arrange(info.Bounds);
			}
			return finalSize;
		}
	}
}
