/*
 * Keeps a layer of map elements, draws those that meet the map window and supplies the brushes,
 * fonts and symbols they take from the layer. Adding an element sets its parent, updates the
 * layer's value range and renders it. Rendering culls each element against the window, draws or
 * removes it, and then lets every element place its label through one shared placer. The fields
 * valueMin and valueMax hold the range of all non-NaN element values, from which each element's
 * ScaledValue and its choropleth brush are derived. Nothing is drawn until the layer has a map
 * with a viewport matrix, and a change to the brushes or to any registered property redraws the
 * whole window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace Infragistics.Controls.Maps
{
	/// <summary>
	/// A layer of map elements. It draws its elements on two canvases in the map's root canvas
	/// (shapes below, labels above) and gives them the appearance they do not set themselves.
	/// </summary>
	[ContentProperty("Elements")]
	public class MapLayer : DependencyObject, ILogicalObject
	{
		/// <summary>
		/// Both canvases and both collections are created here, and their setters are private, so
		/// Elements and Brushes are not null once the constructor has run.
		/// </summary>
		public MapLayer()
		{
			this.ShapeCanvas = new Canvas();
			this.TextCanvas = new Canvas();
			this.Elements = new MapElementCollection();
			this.Elements.Owner = this;
			this.Brushes = new BrushCollection();
			// A change to the brush list first tells listeners, passing the list and the change,
			// and then redraws the whole window, because random and choropleth fills read their
			// brush from this list.
			this.Brushes.CollectionChanged += (sender, e) =>
			{
				if (this.BrushesChanged != null)
					this.BrushesChanged(this, new MapBrushesChangedEventArgs(this.Brushes, e));
				this.RenderWindow();
			};
		}

		#region Map and elements

		public XamMap Map { get; internal set; }

		public ILogicalObject LogicalParent { get; internal set; }

		/// <summary>
		/// The elements of the layer; adding one makes this layer its parent and draws it.
		/// </summary>
		public MapElementCollection Elements { get; private set; }

		internal Canvas ShapeCanvas { get; private set; }

		internal Canvas TextCanvas { get; private set; }

		internal void Attach(MapElement element)
		{
			element.LogicalParent = this;
			// A value inside the current range only needs scaling; one outside it moves the range.
			double value = element.Value;
			// Before any value is known, valueMin and valueMax are NaN, so both comparisons fail
			// and a non-NaN value rebuilds the range, while a NaN value leaves the range and
			// ScaledValue untouched. Example: with range 10 to 30, a value of 20 only gets
			// ScaledValue 0.5, but 40 rescans all elements and makes the range 10 to 40.
			if (value >= this.valueMin && value <= this.valueMax)
				element.ScaledValue = this.GetScaledValue(value);
			else if (!double.IsNaN(value))
				this.OnElementValueChanged(element);
			// RenderElement returns at once while the layer cannot render, so an element attached
			// before the map has a viewport matrix is drawn only when a later render call reaches
			// it.
			this.RenderElement(element);
		}

		internal void Detach(MapElement element)
		{
			// The element is taken off the canvases before it loses its parent. A non-NaN value
			// then triggers a rescan of the range, because the removed value may have been the
			// minimum or the maximum.
			element.Derender();
			element.LogicalParent = null;
			if (!double.IsNaN(element.Value))
				this.OnElementValueChanged(element);
		}

		#endregion

		#region Window

		/// <summary>
		/// The total world-to-pixel scale: the map's base scale times its window scale.
		/// </summary>
		public double ViewportScale
		{
			// Without a map the scale is 0, which makes Resolution and MinimumPolylineLength
			// infinite.
			get { return this.Map == null ? 0.0 : this.Map.ViewportScale * this.Map.WindowScale; }
		}

		public Rect WindowRect
		{
			get { return this.Map == null ? Rect.Empty : this.Map.WindowRect; }
		}

		/// <summary>
		/// The world area of one pixel; smaller regions and windows are not drawn.
		/// </summary>
		internal double Resolution
		{
			// Example: a total scale of 2 pixels per world unit gives 1 / 4 = 0.25 world units of
			// area per pixel, so MinimumLabelArea is 400 × 0.25 = 100 and MinimumPolylineLength is
			// 1 / 2 = 0.5.
			get { return 1.0 / (this.ViewportScale * this.ViewportScale); }
		}

		/// <summary>
		/// The least area (20 by 20 pixels) a region figure needs for a label.
		/// </summary>
		internal double MinimumLabelArea
		{
			get { return 400.0 * this.Resolution; }
		}

		/// <summary>
		/// The least length (one pixel) a line needs to be drawn.
		/// </summary>
		internal double MinimumPolylineLength
		{
			get { return 1.0 / this.ViewportScale; }
		}

		bool CanRender
		{
			get { return this.Map != null && this.Map.HasViewportMatrix; }
		}

		/// <summary>
		/// Draws the element if it lies in the window, removes it otherwise, and places the
		/// layer's labels again.
		/// </summary>
		public void RenderElement(MapElement element)
		{
			if (!this.CanRender)
				return;
			// Labels are placed again for every element, not only this one, because all of them
			// share one new placer.
			this.Render(element, this.WindowRect);
			this.PlaceLabels();
		}

		/// <summary>
		/// Culls and draws every element for the current window, then places the labels.
		/// </summary>
		public void RenderWindow()
		{
			if (!this.CanRender)
				return;
			Rect window = this.WindowRect;
			// Each element is culled against the same window rect, which is read once before the
			// loop.
			foreach (MapElement element in this.Elements)
				this.Render(element, window);
			this.PlaceLabels();
		}

		void Render(MapElement element, Rect window)
		{
			// Elements that intersect the window and elements inside it are both rendered, and the
			// map is told of each render. A culled element is derendered, so an element that
			// leaves the window is taken down on the next pass.
			if (element.Cull(window) != MapCullFlag.Culled)
			{
				element.Render();
				this.Map.OnElementRender(element);
			}
			else
				element.Derender();
		}

		void PlaceLabels()
		{
			// A new placer on each pass means that no placement carries over from an earlier pass.
			// Elements are handed the placer in collection order.
			SmartPlacer placer = new SmartPlacer();
			foreach (MapElement element in this.Elements)
				element.Place(placer);
		}

		internal void Derender()
		{
			foreach (MapElement element in this.Elements)
				element.Derender();
		}

		#endregion

		#region Values

		double valueMin = double.NaN;
		double valueMax = double.NaN;

		public event EventHandler<MapValueScaleChangedEventArgs> ValueScaleChanged;

		/// <summary>
		/// Finds the range of the element values again and scales each value into 0 to 1.
		/// </summary>
		public void OnElementValueChanged(MapElement element)
		{
			// The range is rebuilt from all elements, skipping NaN values, so it stays NaN when no
			// element has a value. Example: values 5, 8, NaN and 20 give the range 5 to 20.
			double min = double.NaN, max = double.NaN;
			foreach (MapElement e in this.Elements)
			{
				double v = e.Value;
				if (double.IsNaN(v))
					continue;
				if (double.IsNaN(min) || v < min) min = v;
				if (double.IsNaN(max) || v > max) max = v;
			}

			// double.Equals treats NaN as equal to NaN, so a layer that still has no values does
			// not report a change.
			bool changed = !min.Equals(this.valueMin) || !max.Equals(this.valueMax);
			this.valueMin = min;
			this.valueMax = max;

			// Every element is rescaled, not only the one that changed, because a new minimum or
			// maximum moves all scaled values.
			foreach (MapElement e in this.Elements)
				e.ScaledValue = this.GetScaledValue(e.Value);

			if (changed && this.ValueScaleChanged != null)
				this.ValueScaleChanged(this, new MapValueScaleChangedEventArgs());
		}

		double GetScaledValue(double value)
		{
			if (double.IsNaN(value) || double.IsNaN(this.valueMin))
				return double.NaN;
			// When all values are equal, max equals min and every element gets 0 instead of a
			// division by zero. Example: range 10 to 30 and value 25 give 15 / 20 = 0.75. Values
			// outside the range give results below 0 or above 1.
			return this.valueMax > this.valueMin ? (value - this.valueMin) / (this.valueMax - this.valueMin) : 0.0;
		}

		#endregion

		#region Brushes

		/// <summary>
		/// The brushes of the random and choropleth fill modes.
		/// </summary>
		public BrushCollection Brushes { get; private set; }

		public event EventHandler<MapBrushesChangedEventArgs> BrushesChanged;

		/// <summary>
		/// The brush at position t (0 to 1) along the brushes, blended between neighbours.
		/// </summary>
		Brush GetBrushAt(double t)
		{
			int n = this.Brushes.Count;
			// With no brushes, or no value to place, the layer's Fill is used; a single brush is
			// returned as it is.
			if (n == 0 || double.IsNaN(t))
				return this.Fill;
			if (n == 1)
				return this.Brushes[0];
			// Example: three brushes and t = 0.75 give x = 1.5 and i = 1, blending brush 1 and
			// brush 2 half and half. Capping i at n - 2 makes t = 1 give x = 2 and i = 1, a blend
			// fully at brush 2, instead of indexing past the list.
			double x = MathUtil.Clamp(t, 0.0, 1.0) * (n - 1);
			int i = Math.Min((int)x, n - 2);
			// Blending is done in RGB. Brushes of different kinds, or gradients with different
			// stop counts, come back as the nearer one rather than as a blend.
			return BrushUtil.GetInterpolation(this.Brushes[i], x - i, this.Brushes[i + 1], InterpolationMode.RGB);
		}

		public Brush GetRandomInterpolateBrush(float number)
		{
			return this.GetBrushAt(number);
		}

		public Brush GetRandomSelectBrush(float number)
		{
			int n = this.Brushes.Count;
			// Example: with 4 brushes, 0.6 picks index 2 (0.6 × 4 = 2.4), and 1.0 gives 4, which
			// is capped to the last brush, index 3.
			return n == 0 ? this.Fill : this.Brushes[Math.Min((int)(number * n), n - 1)];
		}

		/// <summary>
		/// The brush for an element value, scaled over the range of the layer's values.
		/// </summary>
		public Brush GetScaledBrush(double value)
		{
			// The value is scaled over the layer's current range first, so values outside it clamp
			// to the first or last brush, and a NaN value or an empty range falls back to Fill.
			return this.GetBrushAt(this.GetScaledValue(value));
		}

		#endregion

		#region Symbols

		/// <summary>
		/// A null or unlisted type yields null, and each call builds a new geometry.
		/// </summary>
		public static Geometry GetSymbolGeometry(MapSymbolType? symbolType)
		{
			// Unit size, centred on (0, 0): the element scales and moves it.
			switch (symbolType)
			{
				case MapSymbolType.Bubble:
					return new EllipseGeometry(new Point(0, 0), 0.5, 0.5);
				case MapSymbolType.Square:
					return new RectangleGeometry(new Rect(-0.5, -0.5, 1, 1));
				case MapSymbolType.Diamond:
					return Geometry.Parse("M 0,-0.5 L 0.5,0 L 0,0.5 L -0.5,0 Z");
				case MapSymbolType.Triangle:
					return Geometry.Parse("M 0,-0.5 L 0.5,0.5 L -0.5,0.5 Z");
			}
			return null;
		}

		public Geometry ActualSymbolGeometry
		{
			// A SymbolGeometry set on the layer takes precedence over the built-in shape for
			// SymbolType.
			get { return this.SymbolGeometry ?? GetSymbolGeometry(this.SymbolType); }
		}

		#endregion

		#region Properties

		static DependencyProperty Register(string name, Type type, object defaultValue)
		{
			// Every property registered through this helper redraws the whole window when its
			// value changes.
			return DependencyProperty.Register(name, type, typeof(MapLayer), new PropertyMetadata(defaultValue,
				(d, e) => (d as MapLayer).RenderWindow()));
		}

		public static readonly DependencyProperty LayerNameProperty = Register("LayerName", typeof(string), null);
		public string LayerName { get { return (string)GetValue(LayerNameProperty); } set { SetValue(LayerNameProperty, value); } }

		public static readonly DependencyProperty SymbolTypeProperty = Register("SymbolType", typeof(MapSymbolType), MapSymbolType.Bubble);
		public MapSymbolType SymbolType { get { return (MapSymbolType)GetValue(SymbolTypeProperty); } set { SetValue(SymbolTypeProperty, value); } }

		public static readonly DependencyProperty SymbolSizeProperty = Register("SymbolSize", typeof(double), 10.0);
		public double SymbolSize { get { return (double)GetValue(SymbolSizeProperty); } set { SetValue(SymbolSizeProperty, value); } }

		public static readonly DependencyProperty SymbolGeometryProperty = Register("SymbolGeometry", typeof(Geometry), null);
		public Geometry SymbolGeometry { get { return (Geometry)GetValue(SymbolGeometryProperty); } set { SetValue(SymbolGeometryProperty, value); } }

		public static readonly DependencyProperty ToolTipProperty = Register("ToolTip", typeof(object), null);
		public object ToolTip { get { return GetValue(ToolTipProperty); } set { SetValue(ToolTipProperty, value); } }

		public static readonly DependencyProperty ValueTemplateProperty = Register("ValueTemplate", typeof(DataTemplate), null);
		public DataTemplate ValueTemplate { get { return (DataTemplate)GetValue(ValueTemplateProperty); } set { SetValue(ValueTemplateProperty, value); } }

		public static readonly DependencyProperty FillModeProperty = Register("FillMode", typeof(MapFillMode), MapFillMode.None);
		public MapFillMode FillMode { get { return (MapFillMode)GetValue(FillModeProperty); } set { SetValue(FillModeProperty, value); } }

		public static readonly DependencyProperty CaptionProperty = Register("Caption", typeof(string), null);
		public string Caption { get { return (string)GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }

		public static readonly DependencyProperty IsSensitiveProperty = Register("IsSensitive", typeof(bool), true);
		public bool IsSensitive { get { return (bool)GetValue(IsSensitiveProperty); } set { SetValue(IsSensitiveProperty, value); } }
		/// <summary>
		/// Each Actual property returns the layer's own setting unchanged.
		/// </summary>
		public bool ActualIsSensitive { get { return this.IsSensitive; } }

		public static readonly DependencyProperty IsSelectableProperty = Register("IsSelectable", typeof(bool), true);
		public bool IsSelectable { get { return (bool)GetValue(IsSelectableProperty); } set { SetValue(IsSelectableProperty, value); } }
		public bool ActualIsSelectable { get { return this.IsSelectable; } }

		public static readonly DependencyProperty IsClickableProperty = Register("IsClickable", typeof(bool), true);
		public bool IsClickable { get { return (bool)GetValue(IsClickableProperty); } set { SetValue(IsClickableProperty, value); } }
		public bool ActualIsClickable { get { return this.IsClickable; } }

		/// <summary>
		/// The default font family is the system message font, read once when the static field is
		/// initialized.
		/// </summary>
		public static readonly DependencyProperty FontFamilyProperty = Register("FontFamily", typeof(FontFamily), SystemFonts.MessageFontFamily);
		public FontFamily FontFamily { get { return (FontFamily)GetValue(FontFamilyProperty); } set { SetValue(FontFamilyProperty, value); } }

		public static readonly DependencyProperty FontSizeProperty = Register("FontSize", typeof(double), 10.0);
		public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }

		public static readonly DependencyProperty FontStyleProperty = Register("FontStyle", typeof(FontStyle), FontStyles.Normal);
		public FontStyle FontStyle { get { return (FontStyle)GetValue(FontStyleProperty); } set { SetValue(FontStyleProperty, value); } }

		public static readonly DependencyProperty FontWeightProperty = Register("FontWeight", typeof(FontWeight), FontWeights.Normal);
		public FontWeight FontWeight { get { return (FontWeight)GetValue(FontWeightProperty); } set { SetValue(FontWeightProperty, value); } }

		public static readonly DependencyProperty ForegroundProperty = Register("Foreground", typeof(Brush), System.Windows.Media.Brushes.Black);
		public Brush Foreground { get { return (Brush)GetValue(ForegroundProperty); } set { SetValue(ForegroundProperty, value); } }

		public static readonly DependencyProperty ShadowFillProperty = Register("ShadowFill", typeof(Brush), null);
		public Brush ShadowFill { get { return (Brush)GetValue(ShadowFillProperty); } set { SetValue(ShadowFillProperty, value); } }

		public static readonly DependencyProperty ShadowStrokeProperty = Register("ShadowStroke", typeof(Brush), null);
		public Brush ShadowStroke { get { return (Brush)GetValue(ShadowStrokeProperty); } set { SetValue(ShadowStrokeProperty, value); } }

		public static readonly DependencyProperty ShadowOffsetProperty = Register("ShadowOffset", typeof(Point), new Point(0, 0));
		public Point ShadowOffset { get { return (Point)GetValue(ShadowOffsetProperty); } set { SetValue(ShadowOffsetProperty, value); } }

		/// <summary>
		/// Fill is also the fallback brush of GetBrushAt and GetRandomSelectBrush when the brush
		/// list is empty or there is no value to place.
		/// </summary>
		public static readonly DependencyProperty FillProperty = Register("Fill", typeof(Brush), System.Windows.Media.Brushes.LightGray);
		public Brush Fill { get { return (Brush)GetValue(FillProperty); } set { SetValue(FillProperty, value); } }

		public static readonly DependencyProperty StrokeProperty = Register("Stroke", typeof(Brush), System.Windows.Media.Brushes.DimGray);
		public Brush Stroke { get { return (Brush)GetValue(StrokeProperty); } set { SetValue(StrokeProperty, value); } }

		public static readonly DependencyProperty StrokeDashArrayProperty = Register("StrokeDashArray", typeof(DoubleCollection), null);
		public DoubleCollection StrokeDashArray { get { return (DoubleCollection)GetValue(StrokeDashArrayProperty); } set { SetValue(StrokeDashArrayProperty, value); } }

		public static readonly DependencyProperty StrokeDashCapProperty = Register("StrokeDashCap", typeof(PenLineCap), PenLineCap.Flat);
		public PenLineCap StrokeDashCap { get { return (PenLineCap)GetValue(StrokeDashCapProperty); } set { SetValue(StrokeDashCapProperty, value); } }

		public static readonly DependencyProperty StrokeStartLineCapProperty = Register("StrokeStartLineCap", typeof(PenLineCap), PenLineCap.Flat);
		public PenLineCap StrokeStartLineCap { get { return (PenLineCap)GetValue(StrokeStartLineCapProperty); } set { SetValue(StrokeStartLineCapProperty, value); } }

		public static readonly DependencyProperty StrokeEndLineCapProperty = Register("StrokeEndLineCap", typeof(PenLineCap), PenLineCap.Flat);
		public PenLineCap StrokeEndLineCap { get { return (PenLineCap)GetValue(StrokeEndLineCapProperty); } set { SetValue(StrokeEndLineCapProperty, value); } }

		public static readonly DependencyProperty StrokeLineJoinProperty = Register("StrokeLineJoin", typeof(PenLineJoin), PenLineJoin.Miter);
		public PenLineJoin StrokeLineJoin { get { return (PenLineJoin)GetValue(StrokeLineJoinProperty); } set { SetValue(StrokeLineJoinProperty, value); } }

		public static readonly DependencyProperty StrokeMiterLimitProperty = Register("StrokeMiterLimit", typeof(double), 10.0);
		public double StrokeMiterLimit { get { return (double)GetValue(StrokeMiterLimitProperty); } set { SetValue(StrokeMiterLimitProperty, value); } }

		/// <summary>
		/// The stroke defaults (thickness 1, miter limit 10, flat caps and miter joins) match those
		/// of the WPF Shape stroke properties.
		/// </summary>
		public static readonly DependencyProperty StrokeThicknessProperty = Register("StrokeThickness", typeof(double), 1.0);
		public double StrokeThickness { get { return (double)GetValue(StrokeThicknessProperty); } set { SetValue(StrokeThicknessProperty, value); } }

		#endregion
	}
}
