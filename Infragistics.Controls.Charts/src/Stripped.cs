/*
 * Lays out the children of a treemap node in strips that keep the children's own order. Horizontal
 * strips span the width and stack downward, and vertical ones span the height and run rightward,
 * as LayoutOrientation says. Children join a testing strip until one raises its average aspect
 * ratio. Then the held strip is placed, the testing strip without that child becomes the held one,
 * and the child starts a new testing strip. Holding one strip back lets the last two be merged at
 * the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace Infragistics.Controls.Charts
{
	internal class Stripped : LayoutBase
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

			Thickness padding = (node.Node != null ? node.Node.Padding : new Thickness(4));
			Rect container = new Rect(0, 0, node.Bounds.Width, node.Bounds.Height);
			Orientation orientation = treemap.LayoutOrientation;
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

			DetermineTooSamllItems(node.Children, container);
			double remainingArea = CalculateItemsArea(node.Children, true);
			// Pixels per unit of data area, so strip thickness can be taken from data areas
			// directly.
			double sizeCoef = (container.Width * container.Height / remainingArea);
			// Horizontal strips only shrink the container's height and vertical ones only its
			// width, so this length stays the strip length for every strip.
			double componentLength = orientation == Orientation.Horizontal ? container.Width : container.Height;

			List<TreemapNodeInfo> holdingStrip = new List<TreemapNodeInfo>();
			List<TreemapNodeInfo> testingStrip = new List<TreemapNodeInfo>();
			foreach (TreemapNodeInfo child in node.Children)
			{
				if (child.DisplayMode == TreemapNodeDisplayMode.TooSmall)
					continue;
				if (Double.IsNaN(child.Area))
					continue;

				double averageRatioBefore = CalculateAverageStripRatio(testingStrip, componentLength, sizeCoef);
				testingStrip.Add(child);
				double averageRatioAfter = CalculateAverageStripRatio(testingStrip, componentLength, sizeCoef);
				// An empty strip scores Double.MaxValue, so the first child never closes a strip.
				if (averageRatioBefore < averageRatioAfter)
				{
					// Nothing is held on the first split, so there is nothing to place yet.
					if (holdingStrip.Count > 0)
					{
						AddStrip(treemap, holdingStrip, sizeCoef, ref container, orientation, false);
					}

					testingStrip.RemoveAt(testingStrip.Count - 1);
					// The placed strip was emptied by AddStrip, so holdingStrip now contains only
					// the strip that just closed.
					holdingStrip.AddRange(testingStrip);
					testingStrip.Clear();
					testingStrip.Add(child);
				}
			}

			// The held strip and the open testing strip are scored apart and together to decide
			// whether they end as one strip or two.
			double averageRatioBeforeLast = CalculateAverageStripRatio(holdingStrip, componentLength, sizeCoef);
			double averageRatioLast = CalculateAverageStripRatio(testingStrip, componentLength, sizeCoef);

			List<TreemapNodeInfo> combinedStrip = new List<TreemapNodeInfo>();
			combinedStrip.AddRange(holdingStrip);
			combinedStrip.AddRange(testingStrip);
			double averageRatioCombined = CalculateAverageStripRatio(combinedStrip, componentLength, sizeCoef);
			// The last two strips are merged when merging lowers the average ratio, or always when
			// under 6 pixels are left across the strips: height for horizontal ones, width for vertical.
			if (averageRatioCombined < ((averageRatioBeforeLast + averageRatioLast) / 2) || (orientation == Orientation.Horizontal ? container.Height : container.Width) < 6)
			{
				AddStrip(treemap, combinedStrip, sizeCoef, ref container, orientation, true);
			}
			else
			{
				AddStrip(treemap, holdingStrip, sizeCoef, ref container, orientation, false);
				AddStrip(treemap, testingStrip, sizeCoef, ref container, orientation, true);
			}
		}

		private static void AddStrip(XamTreemap treemap, List<TreemapNodeInfo> strip, double sizeCoef , ref Rect container, Orientation direction, bool lastStrip)
		{
			if (strip.Count == 0)
				return;

			if (direction == Orientation.Horizontal)
			{
				AddHorizontalStrip(treemap, strip, sizeCoef, ref container, lastStrip);
			}
			else
			{
				AddVerticalStrip(treemap, strip, sizeCoef, ref container, lastStrip);
			}
		}

		private static void AddHorizontalStrip(XamTreemap treemap, List<TreemapNodeInfo> strip, double sizeCoef, ref Rect container, bool lastStrip)
		{
			double stripArea = CalculateStripArea(strip);
			if (stripArea <= 0)
				return;
			double stripLength = container.Width;
			// Thickness is the strip's pixel area spread over the container width: area 50 with
			// sizeCoef 10 over 100 pixels gives 5. It is not rounded, while item widths are
			// floored.
			double thickness = stripArea * sizeCoef / stripLength;

			double curX = container.X;
			for (int i = 0; i < strip.Count; i++)
			{
				TreemapNodeInfo node = strip[i];
				double itemWidth = Math.Floor((node.Area / stripArea) * stripLength);
				Rect bounds = new Rect(curX, container.Y, itemWidth, thickness);
				node.Bounds = bounds;
				node.DetermineDisplayMode();
				// A child that DetermineDisplayMode marks TooSmall takes no width: curX stays put
				// and its area leaves stripArea, so later children get larger shares of the strip.
				if (node.DisplayMode == TreemapNodeDisplayMode.TooSmall)
				{
					stripArea -= node.Area;
				}
				else
				{
					curX += itemWidth;
				}
			}

			// Pixels lost to flooring go to DistributeRemainingWidth.
			DistributeRemainingWidth(strip, container.Right - curX);

			// The container moves below the strip, and its height is clamped at zero rather than
			// going negative.
			container.Y += thickness;
			if (container.Height < thickness)
			{
				container.Height = 0;
			}
			else
			{
				container.Height -= thickness;
			}

			strip.Clear();
		}

		/// <summary>
		/// Mirror of AddHorizontalStrip with x and y swapped: children stack down a column of width
		/// thickness, and the container moves right.
		/// </summary>
		private static void AddVerticalStrip(XamTreemap treemap, List<TreemapNodeInfo> strip, double sizeCoef, ref Rect container, bool lastStrip)
		{
			double stripArea = CalculateStripArea(strip);
			if (stripArea <= 0)
				return;
			double stripLength = container.Height;
			double thickness = stripArea * sizeCoef / stripLength;

			double curY = container.Y;
			for (int i = 0; i < strip.Count; i++)
			{
				TreemapNodeInfo node = strip[i];
				double itemHeight = Math.Floor((node.Area / stripArea) * stripLength);
				Rect bounds = new Rect(container.X, curY, thickness, itemHeight);
				node.Bounds = bounds;
				node.DetermineDisplayMode();
				if (node.DisplayMode == TreemapNodeDisplayMode.TooSmall)
				{
					stripArea -= node.Area;
				}
				else
				{
					curY += itemHeight;
				}
			}

			DistributeRemainingHeight(strip, container.Bottom - curY);

			container.X += thickness;
			if (container.Width < thickness)
			{
				container.Width = 0;
			}
			else
			{
				container.Width -= thickness;
			}
			strip.Clear();
		}

		/// <summary>
		/// Averages, over the strip's children, each child's longer side divided by its shorter
		/// one, so 1 means square. Strip length 100, sizeCoef 10 and areas 20 and 30 give thickness
		/// 5, lengths 40 and 60, ratios 8 and 12, and an average of 10.
		/// </summary>
		private static double CalculateAverageStripRatio(List<TreemapNodeInfo> strip, double stripLength, double sizeCoef)
		{
			if (strip.Count == 0)
				return Double.MaxValue;

			double stripArea = CalculateStripArea(strip);
			double thickness = stripArea * sizeCoef / stripLength;

			double ratioSum = 0;
			foreach (TreemapNodeInfo node in strip)
			{
				double length = node.Area / stripArea * stripLength;
				ratioSum += Math.Max(length / thickness, thickness / length);
			}
			ratioSum /= strip.Count;
			return ratioSum;
		}

		private static double CalculateStripArea(List<TreemapNodeInfo> strip)
		{
			double stripArea = 0;
			foreach (TreemapNodeInfo node in strip)
			{
				stripArea += node.Area;
			}
			return stripArea;
		}

		private static void DetermineTooSamllItems(IList<TreemapNodeInfo> items, Rect container)
		{
			double startingArea = CalculateItemsArea(items, false);
			// The limit is 9 pixels divided by the padded container's area, compared with each
			// child's share of the total; children at or above it are reset to UIElement.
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
