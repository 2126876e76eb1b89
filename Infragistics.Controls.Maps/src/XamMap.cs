using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace Infragistics.Controls.Maps
{
	/// <summary>
	/// The map control: a stack of layers shown through a window on the world. The window is
	/// given by its centre and scale (1 shows the whole WorldRect); mouse, wheel and keys move it
	/// through the state machine, and each change is animated by the window animator.
	/// </summary>
	[ContentProperty("Layers")]
	public class XamMap : Control, ILogicalObject
	{
		const double ZoomStep = 1.25;

		Point windowCenter;
		double windowScale = 1.0;
		bool hasWindow;

		public XamMap()
		{
			this.Viewport = new MapViewport(this);
			this.AddVisualChild(this.Viewport);
			this.StateMachine = new MapStateMachine(this);
			this.Animator = new WindowAnimator(this.Viewport);
			this.Layers = new MapLayerCollection();
			this.Layers.Owner = this;
			this.Layers.CollectionChanged += (sender, e) =>
			{
				if (this.LayersChanged != null)
					this.LayersChanged(this, new MapLayersChangedEventArgs(e.OldItems, e.NewItems));
			};
		}

		ILogicalObject ILogicalObject.LogicalParent
		{
			get { return null; }
		}

		internal MapViewport Viewport { get; private set; }

		internal MapStateMachine StateMachine { get; private set; }

		WindowAnimator Animator { get; set; }

		#region Layers

		public MapLayerCollection Layers { get; private set; }

		internal void Attach(MapLayer layer)
		{
			layer.Map = this;
			layer.LogicalParent = this;
			this.Viewport.RootCanvas.Children.Add(layer.ShapeCanvas);
			this.Viewport.RootCanvas.Children.Add(layer.TextCanvas);
			layer.RenderWindow();
		}

		internal void Detach(MapLayer layer)
		{
			layer.Derender();
			this.Viewport.RootCanvas.Children.Remove(layer.ShapeCanvas);
			this.Viewport.RootCanvas.Children.Remove(layer.TextCanvas);
			layer.Map = null;
			layer.LogicalParent = null;
		}

		#endregion

		#region Viewport and window

		/// <summary>
		/// The viewport in pixels.
		/// </summary>
		public Rect ViewportRect
		{
			get { return this.Viewport.Rect; }
		}

		/// <summary>
		/// Whether the viewport has a size and the world a rect, so that world and pixels map.
		/// </summary>
		public bool HasViewportMatrix
		{
			get
			{
				Rect world = this.WorldRect, viewport = this.ViewportRect;
				return !world.IsEmpty && world.Width > 0 && world.Height > 0 && viewport.Width > 0 && viewport.Height > 0;
			}
		}

		/// <summary>
		/// The pixels per world unit at window scale 1, where the whole WorldRect fits.
		/// </summary>
		public double ViewportScale
		{
			get
			{
				if (!this.HasViewportMatrix)
					return 0.0;
				Rect world = this.WorldRect, viewport = this.ViewportRect;
				return Math.Min(viewport.Width / world.Width, viewport.Height / world.Height);
			}
		}

		/// <summary>
		/// The world-to-pixel matrix that shows center in the middle of the viewport at the
		/// given window scale.
		/// </summary>
		public Matrix ViewportMatrix(Point center, double windowScale)
		{
			double k = this.ViewportScale * windowScale;
			Point middle = this.ViewportRect.GetCenter();
			return new Matrix(k, 0, 0, k, middle.X - center.X * k, middle.Y - center.Y * k);
		}

		/// <summary>
		/// The window scale at which rect just fits the viewport.
		/// </summary>
		public double GetWindowScale(Rect rect)
		{
			Rect viewport = this.ViewportRect;
			return Math.Min(viewport.Width / rect.Width, viewport.Height / rect.Height) / this.ViewportScale;
		}

		public Point WindowCenter
		{
			get { return this.windowCenter; }
			set { this.SetWindow(value, this.windowScale); }
		}

		public double WindowScale
		{
			get { return this.windowScale; }
			set { this.SetWindow(this.windowCenter, value); }
		}

		/// <summary>
		/// The window scale in zoom steps (each step zooms by 1.25).
		/// </summary>
		public double WindowZoom
		{
			get { return Math.Log(this.windowScale, ZoomStep); }
			set { this.SetWindow(this.windowCenter, Math.Pow(ZoomStep, value)); }
		}

		/// <summary>
		/// The world rect the viewport shows. Setting it centres the window on the rect and
		/// zooms until the rect fits; a rect without area is ignored.
		/// </summary>
		public Rect WindowRect
		{
			get
			{
				if (!this.HasViewportMatrix)
					return Rect.Empty;
				return MatrixUtil.Transform(MatrixUtil.GetInverse(this.ViewportMatrix(this.windowCenter, this.windowScale)), this.ViewportRect);
			}
			set
			{
				if (value.IsEmpty || value.Width <= 0 || value.Height <= 0 || !this.HasViewportMatrix)
					return;
				this.SetWindow(value.GetCenter(), this.GetWindowScale(value));
			}
		}

		public event EventHandler<MapWindowRectChangedEventArgs> WindowRectChanged;

		void SetWindow(Point center, double scale)
		{
			this.windowCenter = center;
			this.windowScale = scale;
			this.hasWindow = true;
			if (!this.HasViewportMatrix)
				return;
			this.RefreshWindow();
			if (this.WindowRectChanged != null)
				this.WindowRectChanged(this, new MapWindowRectChangedEventArgs(this.WindowRect, center, scale));
		}

		/// <summary>
		/// Shows the current window again (after a size or world change); the first time, the
		/// window fits the world.
		/// </summary>
		internal void RefreshWindow()
		{
			if (!this.HasViewportMatrix)
				return;
			if (!this.hasWindow)
			{
				this.windowCenter = this.WorldRect.GetCenter();
				this.windowScale = 1.0;
				this.hasWindow = true;
			}
			this.Animator.Start(this.windowCenter, this.windowScale);
		}

		/// <summary>
		/// Rectangle feedback of a zoom or select drag, in world coordinates; Rect.Empty hides it.
		/// </summary>
		public Rect DragRect
		{
			get { return this.dragRect; }
			set
			{
				this.dragRect = value;
				var shape = this.Viewport.DragShape;
				if (value.IsEmpty || this.ViewportScale <= 0)
				{
					shape.Visibility = Visibility.Collapsed;
					return;
				}
				Canvas.SetLeft(shape, value.X);
				Canvas.SetTop(shape, value.Y);
				shape.Width = value.Width;
				shape.Height = value.Height;
				shape.StrokeThickness = 1.0 / (this.ViewportScale * this.windowScale);
				shape.Visibility = Visibility.Visible;
			}
		}
		Rect dragRect = Rect.Empty;

		/// <summary>
		/// The rect a zoom drag would zoom to, while the drag lasts; Rect.Empty otherwise.
		/// </summary>
		public Rect ZoomRect
		{
			get { return this.zoomRect; }
			set { this.zoomRect = value; }
		}
		Rect zoomRect = Rect.Empty;

		public void WindowPanNorth() { this.Pan(0, -1); }
		public void WindowPanSouth() { this.Pan(0, 1); }
		public void WindowPanWest() { this.Pan(-1, 0); }
		public void WindowPanEast() { this.Pan(1, 0); }

		/// <summary>
		/// Moves the window by a tenth of its size.
		/// </summary>
		void Pan(double x, double y)
		{
			Rect window = this.WindowRect;
			if (!window.IsEmpty)
				this.WindowCenter = new Point(this.windowCenter.X + 0.1 * x * window.Width, this.windowCenter.Y + 0.1 * y * window.Height);
		}

		public void ZoomIn() { this.WindowZoom = this.WindowZoom + 1; }
		public void ZoomOut() { this.WindowZoom = this.WindowZoom - 1; }

		/// <summary>
		/// Shows the whole world.
		/// </summary>
		public void WindowFit()
		{
			if (!this.WorldRect.IsEmpty)
				this.SetWindow(this.WorldRect.GetCenter(), 1.0);
		}

		#endregion

		#region Properties

		public static readonly DependencyProperty WorldRectProperty = DependencyProperty.Register("WorldRect", typeof(Rect), typeof(XamMap),
			new PropertyMetadata(Rect.Empty, (d, e) =>
			{
				var map = d as XamMap;
				if (map.WorldRectChanged != null)
					map.WorldRectChanged(map, new MapWorldRectChangedEventArgs((Rect)e.OldValue, (Rect)e.NewValue));
				map.RefreshWindow();
			}));

		/// <summary>
		/// The world coordinates of the whole map; window scale 1 fits it to the viewport.
		/// </summary>
		public Rect WorldRect { get { return (Rect)GetValue(WorldRectProperty); } set { SetValue(WorldRectProperty, value); } }

		public event EventHandler<MapWorldRectChangedEventArgs> WorldRectChanged;

		public static readonly DependencyProperty WindowAnimationModeProperty = DependencyProperty.Register("WindowAnimationMode", typeof(MapWindowAnimationMode), typeof(XamMap), new PropertyMetadata(MapWindowAnimationMode.None));
		public MapWindowAnimationMode WindowAnimationMode { get { return (MapWindowAnimationMode)GetValue(WindowAnimationModeProperty); } set { SetValue(WindowAnimationModeProperty, value); } }

		public static readonly DependencyProperty WindowAnimationDurationProperty = DependencyProperty.Register("WindowAnimationDuration", typeof(TimeSpan), typeof(XamMap), new PropertyMetadata(TimeSpan.FromMilliseconds(500)));
		public TimeSpan WindowAnimationDuration { get { return (TimeSpan)GetValue(WindowAnimationDurationProperty); } set { SetValue(WindowAnimationDurationProperty, value); } }

		public static readonly DependencyProperty MapTileSourceProperty = DependencyProperty.Register("MapTileSource", typeof(MapTileSource), typeof(XamMap), new PropertyMetadata(null));
		public MapTileSource MapTileSource { get { return (MapTileSource)GetValue(MapTileSourceProperty); } set { SetValue(MapTileSourceProperty, value); } }

		public static readonly DependencyProperty IsPannableProperty = DependencyProperty.Register("IsPannable", typeof(bool), typeof(XamMap), new PropertyMetadata(true));
		public bool IsPannable { get { return (bool)GetValue(IsPannableProperty); } set { SetValue(IsPannableProperty, value); } }

		public static readonly DependencyProperty IsZoomableProperty = DependencyProperty.Register("IsZoomable", typeof(bool), typeof(XamMap), new PropertyMetadata(true));
		public bool IsZoomable { get { return (bool)GetValue(IsZoomableProperty); } set { SetValue(IsZoomableProperty, value); } }

		public static readonly DependencyProperty IsSelectableProperty = DependencyProperty.Register("IsSelectable", typeof(bool), typeof(XamMap), new PropertyMetadata(true));
		public bool IsSelectable { get { return (bool)GetValue(IsSelectableProperty); } set { SetValue(IsSelectableProperty, value); } }

		#endregion

		#region Events

		public event EventHandler<MapMouseButtonEventArgs> MapMouseLeftButtonDown;
		public event EventHandler<MapMouseButtonEventArgs> MapMouseLeftButtonUp;
		public event EventHandler<MapMouseEventArgs> MapMouseMove;
		public event EventHandler<MapElementHoverEventArgs> ElementHover;
		public event EventHandler<MapElementHoverEventArgs> ElementUnhover;
		public event EventHandler<MapElementClickEventArgs> ElementClick;
		public event EventHandler<MapLayersChangedEventArgs> LayersChanged;
		public event EventHandler<MapElementRenderEventArgs> ElementRender;

		/// <summary>
		/// Raised for every property change of an element on the map; the sender is the element.
		/// </summary>
		public event PropertyChangedEventHandler ElementPropertyChanged;

		internal void OnMapMouseLeftButtonDown(MapMouseButtonEventArgs e)
		{
			if (this.MapMouseLeftButtonDown != null && !this.Viewport.PressFromElement)
				this.MapMouseLeftButtonDown(this, e);
		}

		internal void OnMapMouseLeftButtonUp(MapMouseButtonEventArgs e)
		{
			if (this.MapMouseLeftButtonUp != null)
				this.MapMouseLeftButtonUp(this, e);
		}

		internal void OnMapMouseMove(MapMouseEventArgs e)
		{
			if (this.MapMouseMove != null)
				this.MapMouseMove(this, e);
		}

		/// <summary>
		/// Starts the element's hover animation, then raises ElementHover.
		/// </summary>
		internal void OnElementHover(MapElementHoverEventArgs e)
		{
			MapElementVisual visual = e.Element.Visual;
			if (visual != null)
			{
				if (visual.HoverStoryboard == null)
					visual.HoverStoryboard = new HoverStoryboard(e.Element);
				visual.HoverStoryboard.Begin();
			}
			if (this.ElementHover != null)
				this.ElementHover(this, e);
		}

		/// <summary>
		/// Runs the element's hover animation back, then raises ElementUnhover.
		/// </summary>
		internal void OnElementUnhover(MapElementHoverEventArgs e)
		{
			MapElementVisual visual = e.Element.Visual;
			if (visual != null && visual.HoverStoryboard != null)
				visual.HoverStoryboard.Reverse();
			if (this.ElementUnhover != null)
				this.ElementUnhover(this, e);
		}

		internal void OnElementRender(MapElement element)
		{
			if (this.ElementRender != null)
				this.ElementRender(this, new MapElementRenderEventArgs(element));
		}

		internal void OnElementClick(MapElementClickEventArgs e)
		{
			if (this.ElementClick != null)
				this.ElementClick(this, e);
		}

		internal void OnElementPropertyChanged(MapElement element, string name, object oldValue, object newValue)
		{
			if (this.ElementPropertyChanged != null)
				this.ElementPropertyChanged(element, new PropertyChangedEventArgs(name));
		}

		#endregion

		#region Layout

		protected override int VisualChildrenCount
		{
			get { return 1; }
		}

		protected override Visual GetVisualChild(int index)
		{
			return this.Viewport;
		}

		protected override Size MeasureOverride(Size constraint)
		{
			this.Viewport.Measure(constraint);
			return this.Viewport.DesiredSize;
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			this.Viewport.Arrange(new Rect(arrangeBounds));
			return arrangeBounds;
		}

		#endregion
	}
}
