/*
 * Lays out the children of a treemap node with the squarified method. Children are taken largest
 * area first and added to a row while the row's worst aspect ratio keeps falling. The row is then
 * placed along the shorter side of the free rectangle, which shrinks by the row's thickness.
 * Layout stops early with every child marked TooDeep beyond ShowingDepth, or TooSmall when padding
 * leaves no room; bounds are in the node's own coordinates, starting inside its padding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace Infragistics.Controls.Charts
{
	internal class Squarified : LayoutBase
	{
		#region ArrangeTreemapNode
		internal static void ArrangeTreemapNode(XamTreemap treemap, TreemapNodeInfo node)
		{
			int rootLevel = treemap.CalculateRootLevel();
			if (treemap.ShowingDepth >= 0 && node.Level - rootLevel >= treemap.ShowingDepth)
			{
				foreach (TreemapNodeInfo child in node.Children)
				{
					child.DisplayMode = TreemapNodeDisplayMode.TooDeep;
				}
				return;
			}

			// Nodes without a visual use 4 pixels of padding on each side.
			Thickness padding = (node.Node != null ? node.Node.Padding : new Thickness(4));
			Rect container = new Rect(0, 0, node.Bounds.Width, node.Bounds.Height);
			double paddingHOffset = padding.Left + padding.Right;
			double paddingVOffset = padding.Top + padding.Bottom;
			if (paddingHOffset >= container.Width || paddingVOffset >= container.Height)
			{
				foreach (TreemapNodeInfo child in node.Children)
				{
					child.DisplayMode = TreemapNodeDisplayMode.TooSmall;
				}
				return;
			}
			container.X = padding.Left;
			container.Width -= paddingHOffset;
			container.Y = padding.Top;
			container.Height -= paddingVOffset;

			List<TreemapNodeInfo> row = new List<TreemapNodeInfo>();
			DetermineTooSamllItems(node.Children, container);
			double remainingArea = CalculateItemsArea(node.Children, true);
			// sizeCoef turns data area into pixels: a 200 by 100 container holding a total area of
			// 400 gives 50 pixels per unit.
			double sizeCoef = (container.Width * container.Height / remainingArea);
			List<TreemapNodeInfo> sortedItemsList = new List<TreemapNodeInfo>();
			sortedItemsList.AddRange(node.Children);
			// Children are placed largest area first; node.Children itself keeps its order.
			sortedItemsList = sortedItemsList.OrderByDescending(el => el.Area).ToList();
			foreach (TreemapNodeInfo item in sortedItemsList)
			{
				if (item.DisplayMode == TreemapNodeDisplayMode.TooSmall)
					continue;
				if (Double.IsNaN(item.Area))
					continue;

				// The row runs along the shorter side, matching AddItems, which builds a column
				// when the container is wider than tall.
				double layoutSize = Math.Min(container.Width, container.Height);
				double rowRatioBefore = WorstRatio(row, layoutSize, sizeCoef);
				row.Add(item);
				double rowRatioAfter = WorstRatio(row, layoutSize, sizeCoef);

				// An empty row scores Double.MaxValue, so the first item of a row is always kept.
				// When adding an item does not lower the worst ratio, the row is placed without it
				// and the item starts the next row, which AddItems has emptied.
				if (rowRatioBefore <= rowRatioAfter)
				{
					row.RemoveAt(row.Count - 1);
					AddItems(treemap, row, ref container, ref remainingArea);
					row.Add(item);
				}
			}
			// Places the row still open when the loop ends.
			AddItems(treemap, row, ref container, ref remainingArea);
		}

		/// <summary>
		/// Worst aspect ratio of a row laid along a side of layoutSize pixels: with pixel areas
		/// summing to s, the largest item gives side squared times max over s squared, and the
		/// smallest gives s squared over side squared times min. Side 10 with two items of 50
		/// pixels gives 0.5 and 2, so 2.
		/// </summary>
		private static double WorstRatio(List<TreemapNodeInfo> items, double layoutSize, double sizeCoef)
		{
			if (items.Count == 0)
			{
				return Double.MaxValue;
			}

			double rowArea = 0;
			double minArea = Double.MaxValue;
			double maxArea = Double.MinValue;

			foreach (TreemapNodeInfo node in items)
			{
				double area = node.Area * sizeCoef;
				if (minArea > area)
				{
					minArea = area;
				}
				if (maxArea < area)
				{
					maxArea = area;
				}

				rowArea += area;
			}
			double aspectRatio1 = (layoutSize * layoutSize * maxArea) / (rowArea * rowArea);
			double aspectRatio2 = (rowArea * rowArea) / (layoutSize * layoutSize * minArea);
			return Math.Max(aspectRatio1, aspectRatio2);
		}

		private static void AddItems(XamTreemap treemap, List<TreemapNodeInfo> items, ref Rect container, ref double remainingArea)
		{
			if (items.Count < 1)
			{
				return;
			}
			double itemsArea = 0;
			for (int i = 0; i < items.Count; i++)
			{
				itemsArea += items[i].Area;
			}

			// A row with no positive area leaves the container and remainingArea unchanged.
			if (itemsArea <= 0)
				return;

			if (container.Width > container.Height)
			{
				AddColumn(treemap, items, itemsArea, ref container, ref remainingArea);
			}
			else
			{
				AddRow(treemap, items, itemsArea, ref container, ref remainingArea);
			}
		}

		private static void AddRow(XamTreemap treemap, List<TreemapNodeInfo> row, double rowArea, ref Rect container, ref double remainingArea)
		{
			// Row height is the row's share of the remaining area times the container height,
			// rounded: 100 of 400 remaining in an 80 pixel container gives 20. Widths are floored,
			// and the pixels lost go to DistributeRemainingWidth.
			double rowHeight = Math.Round(rowArea / remainingArea * container.Height);
			double curX = container.X;
			for (int i = 0; i < row.Count; i++)
			{
				TreemapNodeInfo rowItem = row[i];
				// Items starting past the right edge keep their earlier bounds.
				if (container.Right < curX)
					continue;
				double itemWidth = Math.Floor(rowItem.Area / rowArea * container.Width);
				Rect bounds = new Rect(curX, container.Y, itemWidth, rowHeight);
				rowItem.Bounds = bounds;
				rowItem.DetermineDisplayMode();
				curX += bounds.Width;
			}

			DistributeRemainingWidth(row, container.Right - curX);

			container.Y += rowHeight;
			if (container.Height < rowHeight)
			{
				container.Height = 0;
			}
			else
			{
				container.Height -= rowHeight;
			}
			// Lowering remainingArea keeps the next row's share relative to the space still free.
			remainingArea -= rowArea;

			// Clearing lets the caller reuse the same list for the next row.
			row.Clear();
		}

		private static void AddColumn(XamTreemap treemap, List<TreemapNodeInfo> column, double columnArea, ref Rect container, ref double remainingArea)
		{
			// Mirror of AddRow: column width is the column's share of the remaining area times the
			// container width, and heights are floored down the column.
			double columnWidth = Math.Round(columnArea / remainingArea * container.Width);
			double curY = container.Y;
			for (int i = 0; i < column.Count; i++)
			{
				TreemapNodeInfo columnItem = column[i];
				if (container.Bottom < curY)
					continue;
				double itemHeight = Math.Floor(columnItem.Area / columnArea * container.Height);
				Rect bounds = new Rect(container.X, curY, columnWidth, itemHeight);
				columnItem.Bounds = bounds;
				columnItem.DetermineDisplayMode();
				curY += bounds.Height;
			}

			DistributeRemainingHeight(column, container.Bottom - curY);

			container.X += columnWidth;
			if (container.Width < columnWidth)
			{
				container.Width = 0;
			}
			else
			{

				container.Width -= columnWidth;
			}
			remainingArea -= columnArea;

			column.Clear();
		}

		private static void DetermineTooSamllItems(IList<TreemapNodeInfo> items, Rect container)
		{
			double startingArea = CalculateItemsArea(items, false);
			// A child is TooSmall when its share of the total would cover fewer than 9 pixels of
			// the padded container. For 100 by 90 the limit is 0.001, so 1 unit out of 2000, a
			// share of 0.0005, is TooSmall; every other child is reset to UIElement.
			double tooSmallLimit = 9d / (container.Width * container.Height);
			foreach (TreemapNodeInfo item in items)
			{
				if (item.Area / startingArea < tooSmallLimit)
				{
					item.DisplayMode = TreemapNodeDisplayMode.TooSmall;
				}
				else
				{
					item.DisplayMode = TreemapNodeDisplayMode.UIElement;
				}
			}
		}
		#endregion //ArrangeTreemapNode
	}
}
