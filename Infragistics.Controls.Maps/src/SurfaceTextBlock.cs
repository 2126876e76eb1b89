using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Maps {
  /// <summary>
  /// Represents a <c>TextBlock</c> that is positioned on the map, but where the layout is relative to two points.
  /// </summary>
  internal class SurfaceTextBlock : SmartTextBlock {
    /// <summary>
    /// This overrides with its own array, so edits here do not affect SmartTextBlock's candidate
    /// list.
    /// </summary>
    public override SmartPosition[] GetSmartPositions() { return smartPositions; }

    private static SmartPosition[] smartPositions = new SmartPosition[9] { 
      SmartPosition.Center, 
      SmartPosition.East, 
      SmartPosition.NorthEast, 
      SmartPosition.North, 
      SmartPosition.SouthEast,
      SmartPosition.South,
      SmartPosition.NorthWest, 
      SmartPosition.West,
      SmartPosition.SouthWest
    };
  }
}
