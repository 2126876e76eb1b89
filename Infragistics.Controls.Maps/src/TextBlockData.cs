/*
 * Bundles a visibility flag with an origin point in a value type.
 */
using System.Windows;

namespace Infragistics.Controls.Maps {
  internal struct TextBlockData {
    public bool IsVisible { get; set; }
    public Point Origin { get; set; }

    /// <summary>
    /// Without an origin, (0, 0) is used.
    /// </summary>
    public TextBlockData(bool isVisible) : this(isVisible, new Point(0, 0)) { }

    public TextBlockData(bool isVisible, Point origin) : this() { IsVisible = isVisible; Origin = origin; }
  }
}
