using System;
using System.Collections.Generic;
using System.Windows;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// Helpers shared by the layouts.
	/// </summary>
	internal abstract class LayoutBase
	{
		/// <summary>
		/// Sums the areas of the items, leaving out NaN areas and, when skipTooSmall is set, the
		/// items marked TooSmall.
		/// </summary>
		protected static double CalculateItemsArea(IList<TreemapNodeInfo> items, bool skipTooSmall)
		{
			double area = 0;
			foreach (TreemapNodeInfo item in items)
			{
				if (double.IsNaN(item.Area) || (skipTooSmall && item.DisplayMode == TreemapNodeDisplayMode.TooSmall))
					continue;
				area += item.Area;
			}
			return area;
		}

		/// <summary>
		/// Spreads the pixels the floored widths left over across the shown items of the row,
		/// moving the items after each widened one, so the row fills its container.
		/// </summary>
		protected static void DistributeRemainingWidth(List<TreemapNodeInfo> row, double remaining)
		{
			DistributeRemaining(row, remaining, true);
		}

		/// <summary>
		/// As DistributeRemainingWidth, for the heights of a column.
		/// </summary>
		protected static void DistributeRemainingHeight(List<TreemapNodeInfo> column, double remaining)
		{
			DistributeRemaining(column, remaining, false);
		}

		private static void DistributeRemaining(List<TreemapNodeInfo> items, double remaining, bool horizontal)
		{
			int count = items.FindAll(item => item.DisplayMode != TreemapNodeDisplayMode.TooSmall).Count;
			if (count == 0 || remaining <= 0)
				return;

			// Whole pixels go one by one to the items in turn; a fraction left goes to the last.
			double whole = Math.Floor(remaining);
			double shift = 0;
			int index = 0;
			foreach (TreemapNodeInfo item in items)
			{
				Rect bounds = item.Bounds;
				double extra = 0;
				if (item.DisplayMode != TreemapNodeDisplayMode.TooSmall)
				{
					index++;
					extra = Math.Floor(whole * index / count) - Math.Floor(whole * (index - 1) / count);
					if (index == count)
						extra += remaining - whole;
				}
				if (horizontal)
				{
					bounds.X += shift;
					bounds.Width += extra;
				}
				else
				{
					bounds.Y += shift;
					bounds.Height += extra;
				}
				item.Bounds = bounds;
				shift += extra;
			}
		}
	}
}
