using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Infragistics
{
	/// <summary>
	/// An object that knows its parent in the map's logical tree (element, layer, map).
	/// </summary>
	public interface ILogicalObject
	{
		ILogicalObject LogicalParent { get; }
	}
}

namespace Infragistics.Controls.Maps
{
	/// <summary>
	/// Label candidate positions. The symbol names and the value-viewer names are aliases of the
	/// compass names, whose offsets they share.
	/// </summary>
	internal enum SmartPosition
	{
		Center,
		North,
		South,
		West,
		East,
		NorthEast,
		NorthWest,
		SouthEast,
		SouthWest,

		RightCenter = East,
		RightTop = NorthEast,
		CenterTop = North,
		RightBottom = SouthEast,
		CenterBottom = South,
		LeftTop = NorthWest,
		LeftCenter = West,
		LeftBottom = SouthWest,

		BelowLeft = NorthWest,
		BelowCenter = North,
		BelowRight = NorthEast,
		Left = West,
		Right = East,
		AboveLeft = SouthWest,
		AboveCenter = South,
	}

	/// <summary>
	/// How much of an element lies in the window. Clipped, Fully and Outside are the names the
	/// renderers read for Intersects, Contains and Culled.
	/// </summary>
	internal enum MapCullFlag
	{
		Culled,
		Intersects,
		Contains,

		Clipped = Intersects,
		Fully = Contains,
		Outside = Culled,
	}

	/// <summary>
	/// How elements without a Fill of their own take their brush from the layer.
	/// </summary>
	public enum MapFillMode
	{
		None,
		RandomInterpolate,
		RandomSelect,
		Choropleth,
	}

	/// <summary>
	/// Easing of an animated window change.
	/// </summary>
	public enum MapWindowAnimationMode
	{
		None,
		Linear,
		Logarithmic,
		Trigonometric,
	}

	/// <summary>
	/// Built-in symbol shapes of a layer.
	/// </summary>
	public enum MapSymbolType
	{
		Bubble,
		Square,
		Diamond,
		Triangle,
	}

	/// <summary>
	/// Steps of a layer import. No import exists here and no file names a step, so none is declared.
	/// </summary>
	public enum MapLayerImportAction
	{
	}

	/// <summary>
	/// Reference ellipsoids.
	/// </summary>
	public enum EllipsoidType
	{
		GRS1980,
	}

	internal enum MapStateTrigger
	{
		MouseEnter,
		MouseLeave,
		MouseMove,
		MouseLeftButtonDown,
		MouseLeftButtonUp,
		MouseWheel,
		KeyDown,
		KeyUp,
		Tick,
		Element_MouseEnter,
		Element_MouseLeave,
		Element_MouseMove,
		Element_MouseLeftButtonDown,
		Element_MouseLeftButtonUp,
		Element_GotFocus,
		Element_LostFocus,
		Element_LostMouseCapture,
	}

	/// <summary>
	/// Colour space in which two brushes are blended.
	/// </summary>
	internal enum InterpolationMode
	{
		RGB,
		HSV,
	}

	internal delegate void MapStoryboardEndEventHandler(object sender, MapStoryboardEndEventArgs e);

	/// <summary>
	/// A label or viewer that the SmartPlacer can move between candidate positions.
	/// </summary>
	internal interface ISmartPlaceable
	{
		SmartPosition[] GetSmartPositions();
		System.Windows.Rect GetSmartBounds(SmartPosition position);
		SmartPosition SmartPosition { get; set; }
		double Opacity { get; set; }
	}

	/// <summary>
	/// The brushes a layer draws its random and choropleth fills from.
	/// </summary>
	public class BrushCollection : ObservableCollection<Brush>
	{
	}

	/// <summary>
	/// The WPF parts of one rendered element.
	/// </summary>
	internal class MapElementVisual
	{
		public Shape Shape { get; set; }
		public Shape ShadowShape { get; set; }
		public SmartTextBlock[] TextBlocks { get; set; }
		public MapValueViewer ValueViewer { get; set; }
		public HoverStoryboard HoverStoryboard { get; set; }
	}
}
