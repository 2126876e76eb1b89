using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Controls.Maps {
  /// <summary>
  /// Represents a <see cref="FrameworkElement" /> that is part of a collection of callouts, and provides useful capabilities to coordinates and style their positions and appearances together, as a group.
  /// </summary>
  /// <typeparam name="T">The element type (e.g. <c>TextBlock</c>)</typeparam>
  internal class SmartFrameworkElement<T> : ISmartPlaceable where T: FrameworkElement {
    private T _element;
    public T Element { get { return _element; } set { _element = value; } }

    public T ShadowElement { get; set; }
    public Point Origin { get; set; }
    public double SmartSize { get; set; }
    public Point ShadowOffset { get; set; }

    /// <summary>
    /// Gets the candidate positions of the callout.
    /// </summary>
    public virtual SmartPosition[] GetSmartPositions() { return smartPositions; }

    /// <summary>
    /// Gets the callout size as drawn, in world units: the element's size times the scale of its
    /// RenderTransform (1 over ViewportScale), as MapValueViewer divides its size by ViewportScale.
    /// </summary>
    /// <returns>A <see cref="Size"/> corresponding roughly to the extents of the "Element".</returns>
    internal Size GetSmartElementSize() {
      // ActualWidth and ActualHeight stay 0 until a layout pass, so the element size is used only
      // for non-text elements.
      double w = Element.ActualWidth;
      double h = Element.ActualHeight;

      TextBlock tb = Element as TextBlock;
      if (tb != null) {
        // TextBlocks are measured from their text directly, so the size is known before layout.
        FormattedText ft = new FormattedText(tb.Text, CultureInfoHelper.CultureToUse, tb.FlowDirection, new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch), tb.FontSize, tb.Foreground);
        w = ft.Width;
        h = ft.Height;
      }

      ScaleTransform scale = Element.RenderTransform as ScaleTransform;
      if (scale != null) {
        w *= scale.ScaleX;
        h *= scale.ScaleY;
      }

      return new Size(w, h);
    }

    public Rect GetSmartBounds(SmartPosition position) {
      Size size = this.GetSmartElementSize();
      double width = size.Width;
      double height = size.Height;

      Point offset = this.GetOffset(position, width, height);
      Point origin = this.Origin;
      // The callout's rectangle for a candidate position, computed without moving the element.
      return new Rect(origin.X + offset.X, origin.Y + offset.Y, width, height);
    }

    /// <summary>
    /// Opacity property accessor. Propogates value to Element and ShadowElement.
    /// </summary>
    public double Opacity { 
      get { return Element.Opacity; } 
      set {
        Element.Opacity = value;
        // The shadow is optional; it is updated only when present.
        if (ShadowElement != null)
          ShadowElement.Opacity = value;
      }
    }

    /// <summary>
    /// Visibility property accessor. Propogates value to Element and ShadowElement.
    /// </summary>
    public Visibility Visibility {
      get { return Element.Visibility; }
      set {
        Element.Visibility = value;
        if (ShadowElement != null)
          ShadowElement.Visibility = value;
      }
    }

    private SmartPosition smartPosition;

    /// <summary>
    /// SmartPosition property accessor. Propogates value to Element and ShadowElement.
    /// </summary>
    public SmartPosition SmartPosition {
      get { return smartPosition; }
      set {
        // Placement is computed once, here. Set Origin, ShadowOffset, SmartSize and the text
        // before assigning this, because later changes do not move the element.
        smartPosition = value;
        
        Size size = this.GetSmartElementSize();
        Point offset = this.GetOffset(smartPosition, size.Width, size.Height);
        Canvas.SetLeft(Element, Origin.X + offset.X);
        Canvas.SetTop(Element, Origin.Y + offset.Y);
        if (ShadowElement != null) {
          // The shadow keeps the same placement, shifted by ShadowOffset.
          Canvas.SetLeft(ShadowElement, Origin.X + offset.X + ShadowOffset.X);
          Canvas.SetTop(ShadowElement, Origin.Y + offset.Y + ShadowOffset.Y);
        }
      }
    }

    /// <summary>
    /// Offsets run from Origin to the callout's top-left corner, with SmartSize as the gap. For
    /// w=40, h=10, SmartSize=5, North gives (-20, -15): centred horizontally, with the bottom edge
    /// 5 above the origin.
    /// </summary>
    private Point GetOffset(SmartPosition position, double w, double h) {
      switch (position) {
        case SmartPosition.North:
          return new Point(-0.5 * w, -h - this.SmartSize);

        case SmartPosition.South:
          return new Point(-0.5 * w, this.SmartSize);

        case SmartPosition.West:
          return new Point(-w - this.SmartSize, -0.5 * h);

        case SmartPosition.East:
          return new Point(this.SmartSize, -0.5 * h);

        case SmartPosition.Center:
          // Center ignores SmartSize and centres the callout on the origin.
          return new Point(-0.5 * w, -0.5 * h);

        case SmartPosition.NorthEast:
          return new Point(this.SmartSize, -h - this.SmartSize);

        case SmartPosition.NorthWest:
          return new Point(-w - this.SmartSize, -h - this.SmartSize);

        case SmartPosition.SouthEast:
          return new Point(this.SmartSize, this.SmartSize);

        case SmartPosition.SouthWest:
          return new Point(-w - this.SmartSize, this.SmartSize);

        default:
          // Unlisted values fall back to the SouthEast offset.
          return new Point(SmartSize, SmartSize);
      }
    }

    /// <summary>
    /// A single static array is shared by all instances and returned directly, so editing the
    /// returned array changes it for everyone.
    /// </summary>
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

  /// <summary>
  /// Represents a <c>TextBlock</c> that is part of a collection of callouts, and provides useful capabilities to coordinates and style their positions and appearances together, as a group.
  /// </summary>
  internal class SmartTextBlock : SmartFrameworkElement<TextBlock> {
    public SmartTextBlock() {
      this.Element = new TextBlock();
      this.ShadowElement = null;
    }
  }
}
