using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Infragistics.Controls.Maps
{
	/// <summary>
	/// The map's drawing surface. Its root canvas holds the layers in world coordinates and is
	/// moved to the pixels by the window animator; its mouse and key input goes to the map's
	/// state machine with the map as sender.
	/// </summary>
	internal class MapViewport : Control
	{
		public const string NormalState = "Normal";
		public const string MouseOverState = "MouseOver";
		public const string IdleState = "Idle";
		public const string ZoomingState = "Zooming";
		public const string PanningState = "Panning";
		public const string SelectingState = "Selecting";

		internal MapViewport(XamMap map)
		{
			this.Map = map;
			this.Focusable = true;
			this.ClipToBounds = true;

			this.RootCanvas = new Canvas();
			this.DragShape = new Rectangle
			{
				Stroke = Brushes.Black,
				Fill = new SolidColorBrush(Color.FromArgb(0x20, 0, 0, 0)),
				IsHitTestVisible = false,
				Visibility = Visibility.Collapsed,
			};
			Panel.SetZIndex(this.DragShape, int.MaxValue);
			this.RootCanvas.Children.Add(this.DragShape);
			this.AddVisualChild(this.RootCanvas);

			this.MouseEnter += (sender, e) => this.Dispatch(MapStateTrigger.MouseEnter, e);
			this.MouseLeave += (sender, e) => this.Dispatch(MapStateTrigger.MouseLeave, e);
			this.MouseMove += (sender, e) => { if (!this.IsFromElement(e)) this.Dispatch(MapStateTrigger.MouseMove, e); };
			this.MouseLeftButtonDown += (sender, e) =>
			{
				// An element's press left unhandled still starts a drag here, but the map already
				// reported it when the element dispatched it.
				this.PressFromElement = this.IsFromElement(e);
				this.Dispatch(MapStateTrigger.MouseLeftButtonDown, e);
				this.PressFromElement = false;
			};
			this.MouseLeftButtonUp += (sender, e) => { if (!this.IsFromElement(e)) this.Dispatch(MapStateTrigger.MouseLeftButtonUp, e); };
			this.MouseWheel += (sender, e) => this.Dispatch(MapStateTrigger.MouseWheel, e);
			this.KeyDown += (sender, e) => this.Dispatch(MapStateTrigger.KeyDown, e);
			this.KeyUp += (sender, e) => this.Dispatch(MapStateTrigger.KeyUp, e);
			this.SizeChanged += (sender, e) => this.Map.RefreshWindow();
		}

		public XamMap Map { get; private set; }

		/// <summary>
		/// Holds the layers' canvases and the drag rectangle, in world coordinates.
		/// </summary>
		public Canvas RootCanvas { get; private set; }

		internal Rectangle DragShape { get; private set; }

		/// <summary>
		/// True while a press that an element has dispatched is dispatched again from here.
		/// </summary>
		internal bool PressFromElement { get; private set; }

		/// <summary>
		/// The viewport in pixels.
		/// </summary>
		public Rect Rect
		{
			get { return new Rect(0, 0, this.ActualWidth, this.ActualHeight); }
		}

		/// <summary>
		/// The tile image. No tile viewer exists here, so it stays null and nothing is drawn
		/// under the layers.
		/// </summary>
		internal FrameworkElement MultiScaleImage
		{
			get { return null; }
		}

		internal void UpdateMultiScaleImageViewport(Rect window)
		{
		}

		void Dispatch(MapStateTrigger trigger, EventArgs e)
		{
			this.Map.StateMachine.Dispatch(trigger, this.Map, e);
		}

		/// <summary>
		/// Moves and releases over an element's shape (a child of a layer's shape canvas) were
		/// already dispatched by the element; the copies that bubble up here are not dispatched
		/// again unless the viewport holds the mouse. Shapes inside a value viewer are not elements.
		/// </summary>
		bool IsFromElement(RoutedEventArgs e)
		{
			Shape shape = e.OriginalSource as Shape;
			return !this.IsMouseCaptured && shape != null && shape.Parent is Canvas && (shape.Parent as Canvas).Parent == this.RootCanvas;
		}

		protected override int VisualChildrenCount
		{
			get { return 1; }
		}

		protected override Visual GetVisualChild(int index)
		{
			return this.RootCanvas;
		}

		protected override Size MeasureOverride(Size constraint)
		{
			this.RootCanvas.Measure(constraint);
			return new Size(double.IsInfinity(constraint.Width) ? 0 : constraint.Width,
				double.IsInfinity(constraint.Height) ? 0 : constraint.Height);
		}

		protected override Size ArrangeOverride(Size arrangeSize)
		{
			this.RootCanvas.Arrange(new Rect(arrangeSize));
			return arrangeSize;
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			// A transparent background so that presses on empty map areas reach the viewport.
			drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(this.RenderSize));
		}
	}
}
