using System.Collections.Generic;
using System.Windows;

namespace Infragistics.Controls.Maps
{
	/// <summary>
	/// Places labels one after the other: each takes its first candidate position whose bounds
	/// overlap no label placed before; a label with no free position is hidden.
	/// </summary>
	internal class SmartPlacer
	{
		private readonly List<Rect> placed = new List<Rect>();

		public void Place(ISmartPlaceable item)
		{
			SmartPosition[] positions = item.GetSmartPositions();
			foreach (SmartPosition position in positions)
			{
				Rect bounds = item.GetSmartBounds(position);
				if (!this.placed.Exists(r => r.IntersectsWith(bounds)))
				{
					item.SmartPosition = position;
					item.Opacity = 1.0;
					this.placed.Add(bounds);
					return;
				}
			}

			if (positions.Length > 0)
				item.SmartPosition = positions[0];
			item.Opacity = 0.0;
		}
	}
}
