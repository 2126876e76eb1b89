/*
 * Turns raw mouse, keyboard and timer triggers from the map viewport and its elements into map
 * actions through a five-state machine. Dispatch first forwards every left-button and move trigger
 * to the map's own mouse events, then hands the trigger to the handler of the current state, whose
 * return value becomes the next state. None reacts to hover, wheel, keys and presses. A press on a
 * clickable element enters Arm, which raises a click on release, and a press on the viewport
 * enters Zoom, Pan or Select depending on the modifier keys. The anchor, saved window center, last
 * pointer point and auto-pan timer are shared between these states.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Input;

namespace Infragistics.Controls.Maps
{
	/// <summary>
	/// Tracks the states of the map.
	/// </summary>
	internal class MapStateMachine
	{
		/// <summary>
		/// The map whose events, window and viewport every handler reads and updates; it is set
		/// once by the constructor.
		/// </summary>
		private XamMap Map;

		/// <summary>
		/// Initializes the state machine with a map.
		/// </summary>
		/// <param name="map"></param>

		public MapStateMachine(XamMap map)
		{
			Map = map;
		}

		/// <summary>
		/// Dispatches a state machine trigger.
		/// </summary>
		/// <param name="trigger"></param>
		/// <param name="sender"></param>
		/// <param name="e"></param>

		public void Dispatch(MapStateTrigger trigger, object sender, EventArgs e)
		{

			// Until the map has a viewport matrix, nothing is forwarded and the state does not
			// change, so earlier triggers are dropped rather than queued.
			if (!Map.HasViewportMatrix)
			{
				return;
			}

			if (trigger == MapStateTrigger.Element_MouseLeftButtonDown ||
				trigger == MapStateTrigger.MouseLeftButtonDown)
			{
				// The casts assume each mouse trigger arrives with the matching event args. The
				// position is taken relative to the viewport, and the element is null when the
				// sender is the map itself.
				MapMouseButtonEventArgs mouseDownEventArgs = new MapMouseButtonEventArgs((e as MouseButtonEventArgs).GetPosition(Map.Viewport),
					sender as MapElement);
				Map.OnMapMouseLeftButtonDown(mouseDownEventArgs);
			}

			if (trigger == MapStateTrigger.Element_MouseMove ||
				trigger == MapStateTrigger.MouseMove)
			{
				MapMouseEventArgs mouseEventArgs = new MapMouseEventArgs((e as MouseEventArgs).GetPosition(Map.Viewport),
					sender as MapElement);
				Map.OnMapMouseMove(mouseEventArgs);
			}

			if (trigger == MapStateTrigger.Element_MouseLeftButtonUp ||
				trigger == MapStateTrigger.MouseLeftButtonUp)
			{
				MapMouseButtonEventArgs mouseUpEventArgs = new MapMouseButtonEventArgs((e as MouseButtonEventArgs).GetPosition(Map.Viewport),
					sender as MapElement);
				Map.OnMapMouseLeftButtonUp(mouseUpEventArgs);
			}
			
			// Each handler returns the next state, so a trigger is handled by exactly one state
			// and a transition takes effect from the next Dispatch call on.
			switch (state)
			{
				case State.None:
					state = None(trigger, sender, e);
					break;
				case State.Arm:
					state = Arm(trigger, sender, e);
					break;
				case State.Zoom:
					state = Zoom(trigger, sender, e);
					break;
				case State.Select:
					state = Select(trigger, sender, e);
					break;
				case State.Pan:
					state = Pan(trigger, sender, e);
					break;	
			}
		}

		#region DispatcherTimer

		/// <summary>
		/// Created on first use with a 500 ms interval. While it runs, each tick re-enters Dispatch
		/// with a Tick trigger, which only Zoom and Select act on by auto-panning.
		/// </summary>
		private DispatcherTimer DispatcherTimer
		{
			get
			{
				if (dispatcherTimer == null)
				{
					dispatcherTimer = new DispatcherTimer();
					dispatcherTimer.Interval = TimeSpan.FromMilliseconds(500.0d);
					dispatcherTimer.Tick += new EventHandler(DispatcherTimer_Tick);
				}

				return dispatcherTimer;
			}
		}

		void DispatcherTimer_Tick(object sender, EventArgs e)
		{
			// The map is passed as sender, matching the sender of viewport-level triggers.
			Dispatch(MapStateTrigger.Tick, Map, null);
		}

		/// <summary>
		/// Moves the window center one fixed step toward the pointer. The point is mapped back
		/// through the inverse viewport matrix into window coordinates, and its offset from the
		/// center is rescaled to a tenth of the window width. For example, with a width of 100 and
		/// an offset of (30, 40), the length is 50, d is 100 / 500 = 0.2, and the center moves by
		/// (6, 8), a step of 10 whatever the distance.
		/// </summary>
		void AutoPan(Point mouse)
		{
			if (Map.IsPannable)
			{
				var center = Map.WindowCenter;
				var inverse = MatrixUtil.GetInverse(Map.ViewportMatrix(center, Map.WindowScale));
				mouse = inverse.Transform(mouse);

				var offset = new Point(mouse.X - center.X, mouse.Y - center.Y);                

				var d = Map.WindowRect.Width / (10 * MathUtil.Hypot(offset.X, offset.Y));

				center.X += offset.X * d;
				center.Y += offset.Y * d;

				Map.WindowCenter = center;
			}
		}

		#endregion

		#region State

		/// <summary>
		/// Starts as None, the enum's default value.
		/// </summary>
		private MapStateMachine.State state;

		private enum State
		{
			None,   // The base state.
			Arm,    // Armed for transition.
			Zoom,   // Zooming in/out.
			Select, // Selecting area.
			Pan,    // Panning.
		}

		#endregion
		#region State.None

		/// <summary>
		/// The element the pointer is currently over, or null. It is kept across states so Arm can
		/// tell whether a release happens over the pressed element, and so entering a drag can
		/// raise an unhover for it.
		/// </summary>
		private MapElement hover;

		private State None(MapStateTrigger trigger, object sender, EventArgs e)
		{
			
			// The sender is either a map element or the map. For an element, the map is reached
			// through its layer, and the viewport stays null if the sender is neither.
			MapElement element = sender as MapElement;
			XamMap map = (element != null) ? element.Layer.Map : sender as XamMap;
			MapViewport viewport = (map != null) ? map.Viewport : null;

			MouseEventArgs mouseEventArgs = e as MouseEventArgs;
			MouseButtonEventArgs mouseButtonEventArgs = e as MouseButtonEventArgs;
			KeyEventArgs keyEventArgs = e as KeyEventArgs;
			MouseWheelEventArgs mouseWheelEventArgs = e as MouseWheelEventArgs;

			switch (trigger)
			{
				case MapStateTrigger.Element_MouseEnter:
					{
						hover = element;
						Map.OnElementHover(new MapElementHoverEventArgs(element));

						return State.None;
					}

				case MapStateTrigger.Element_MouseLeave:
					{
						hover = null;
						Map.OnElementUnhover(new MapElementHoverEventArgs(element));

						return State.None;
					}

				case MapStateTrigger.Element_MouseLeftButtonDown:
					{
						// Modifiers are compared exactly with None, so a press with any modifier
						// held is not treated as a click candidate.
						if (element.ActualIsClickable &&
							Keyboard.Modifiers == ModifierKeys.None)
						{
							// Capture keeps this element's mouse events coming while the button is
							// down, including the button-up that Arm waits for.
							bool hasMouseCapture = element.CaptureMouse();

							if (hasMouseCapture)
							{
								arm = element;

								mouseButtonEventArgs.Handled = true;

								return State.Arm;
							}
							else
							{
								// The press is still marked handled when capture fails, so later
								// handlers of the routed event skip it, but no click can follow.
								mouseButtonEventArgs.Handled = true;

								return State.None;
							}

						}
						else
						{
							// Left unhandled so the routed event continues to later handlers.
							mouseButtonEventArgs.Handled = false;

							return State.None;
						}
					}

				case MapStateTrigger.MouseLeftButtonDown:
					{
						// Modifiers are compared exactly and tested in this order: Shift zooms, no
						// modifier or Control pans, and Alt selects. Any other combination, such
						// as Shift with Control, does nothing, and each branch also needs the
						// matching flag on the map.
						if (Map.IsZoomable &&
							Keyboard.Modifiers == ModifierKeys.Shift)
						{
							// Only the unhover event is raised; hover keeps its value during the
							// drag.
							if (hover != null)
							{
								Map.OnElementUnhover(new MapElementHoverEventArgs(hover));
							}

							// Capturing the viewport keeps move and release events coming after
							// the pointer leaves it, which the auto-pan in Zoom and Select depends
							// on.
							viewport.CaptureMouse();

							// The anchor is one corner of the drag rectangle in RootCanvas
							// coordinates, and the saved window center is what Escape restores.
							anchor = mouseEventArgs.GetPosition(viewport.RootCanvas);
							windowCenter = map.WindowCenter;

							mouseButtonEventArgs.Handled = true;

							VisualStateManager.GoToState(viewport, MapViewport.ZoomingState, true);

							return State.Zoom;
						}
						else if (Map.IsPannable &&
							( Keyboard.Modifiers == ModifierKeys.None||
								Keyboard.Modifiers == ModifierKeys.Control))
						{
							if (hover != null)
							{
								Map.OnElementUnhover(new MapElementHoverEventArgs(hover));
							}

							viewport.CaptureMouse();

							anchor = mouseEventArgs.GetPosition(viewport.RootCanvas);
							windowCenter = map.WindowCenter;

							mouseButtonEventArgs.Handled = true;

							VisualStateManager.GoToState(viewport, MapViewport.PanningState, true);

							return State.Pan;
						}
						else if (Map.IsSelectable &&
							Keyboard.Modifiers == ModifierKeys.Alt)
						{
							if (hover != null)
							{
								Map.OnElementUnhover(new MapElementHoverEventArgs(hover));
							}

							viewport.CaptureMouse();

							anchor = mouseEventArgs.GetPosition(viewport.RootCanvas);
							windowCenter = map.WindowCenter;

							mouseButtonEventArgs.Handled = true;

							VisualStateManager.GoToState(viewport, MapViewport.SelectingState, true);

							return State.Select;
						}
						else return State.None;
					}

				case MapStateTrigger.KeyDown:
					{
						// Each key is tested separately, and only keys that are acted on are
						// marked handled.
						if (Map.IsPannable)
						{
							if (keyEventArgs.Key == Key.Up)
							{
								Map.WindowPanNorth();
								keyEventArgs.Handled = true;
							}
							if (keyEventArgs.Key == Key.Left)
							{
								Map.WindowPanWest();
								keyEventArgs.Handled = true;
							}
							if (keyEventArgs.Key == Key.Down)
							{
								Map.WindowPanSouth();
								keyEventArgs.Handled = true;
							}
							if (keyEventArgs.Key == Key.Right)
							{
								Map.WindowPanEast();
								keyEventArgs.Handled = true;
							}
						}

						if (Map.IsZoomable)
						{
							if (keyEventArgs.Key == Key.PageUp)
							{
								Map.ZoomIn();
								keyEventArgs.Handled = true;
							}
							if (keyEventArgs.Key == Key.PageDown)
							{
								Map.ZoomOut();
								keyEventArgs.Handled = true;
							}
							if (keyEventArgs.Key == Key.Home)
							{
								Map.WindowFit();
								keyEventArgs.Handled = true;
							}
						}

						return State.None;
					}

				case MapStateTrigger.MouseWheel:
					{
						
						if (Map.IsZoomable)
						{
							
							// Both operands are integers, so the step is truncated. With the usual
							// 120 per line, a delta of 240 adds 2, and a delta smaller than one
							// line adds nothing.
							Map.WindowZoom = Map.WindowZoom + mouseWheelEventArgs.Delta / Mouse.MouseWheelDeltaForOneLine;
							mouseWheelEventArgs.Handled = true;
						}
						return State.None;
					}

				case MapStateTrigger.MouseEnter:
					{
						VisualStateManager.GoToState(viewport, MapViewport.MouseOverState, true);
						// Focus goes to the viewport on enter, so keyboard input goes to it while
						// the pointer is over the map.
						viewport.Focus();

						return State.None;
					}

				case MapStateTrigger.KeyUp:
					return State.None;
					
				case MapStateTrigger.Element_MouseMove:
					return State.None;

				case MapStateTrigger.MouseMove:
					return State.None;
					
				case MapStateTrigger.MouseLeave:
					{
						VisualStateManager.GoToState(viewport, MapViewport.NormalState, true);
						return State.None;
					}
			}

			return State.None;
		}

		#endregion
		#region State.Arm

		/// <summary>
		/// The element pressed and captured in None. It is set only while in Arm and cleared on
		/// every exit from it.
		/// </summary>
		MapElement arm;

		private State Arm(MapStateTrigger trigger, object sender, EventArgs e)
		{
			XamMap map = sender as XamMap;
			MapElement element = sender as MapElement;

			MapViewport view = (map != null) ? map.Viewport : null;

			MouseButtonEventArgs mouseButtonEventArgs = e as MouseButtonEventArgs;
			KeyEventArgs keyEventArgs = e as KeyEventArgs;

			switch (trigger)
			{
				case MapStateTrigger.Element_MouseEnter:
					{
						hover = element;
						Map.OnElementHover(new MapElementHoverEventArgs(element));

						return State.Arm;
					}

				case MapStateTrigger.Element_MouseLeave:
					{
						// Hover is cleared, so a release after leaving no longer matches arm and
						// raises no click.
						hover = null;
						Map.OnElementUnhover(new MapElementHoverEventArgs(element));

						return State.Arm;
					}

				case MapStateTrigger.Element_MouseLeftButtonUp:
					{
						// A click is raised only if the pointer is still over the pressed element
						// at release. Leaving the element clears hover, and re-entering it sets
						// hover again.
						if (hover == arm)
						{
							Map.OnElementClick(new MapElementClickEventArgs(arm));
						}

						// Capture is released whether or not a click was raised, before returning
						// to None.
						arm.ReleaseMouseCapture();
						arm = null;

						mouseButtonEventArgs.Handled = true;

						return State.None;
					}

				case MapStateTrigger.Element_LostMouseCapture:
					{
						// Capture was lost, so the machine returns to None without a click and
						// treats the sender as the hovered element.
						hover = element;
						arm = null;

						return State.None;
					}

				case MapStateTrigger.KeyDown:
					{
						// Escape cancels the pending click; any other key leaves the element
						// armed.
						if (keyEventArgs.Key == Key.Escape)
						{
							arm.ReleaseMouseCapture();
							arm = null;

							keyEventArgs.Handled = true;

							return State.None;
						}

						return State.Arm;
					}

				default:
					{
						return State.Arm;
					}
			}
		}

		#endregion
		#region State.Zoom

		/// <summary>
		/// Last pointer point, read by auto-pan on each tick. Zoom and Select store it in viewport
		/// coordinates, and Pan also writes it.
		/// </summary>
		private Point mouse;
		/// <summary>
		/// The press point in RootCanvas coordinates, set on entering Zoom, Pan or Select.
		/// </summary>
		private Point anchor;
		/// <summary>
		/// The window center at the press, restored on Escape.
		/// </summary>
		private Point windowCenter;

		DispatcherTimer dispatcherTimer;

		private State Zoom(MapStateTrigger trigger, object sender, EventArgs e)
		{
			XamMap map = sender as XamMap;

			MapViewport view = (map != null) ? map.Viewport : null;

			MouseEventArgs mouseEventArgs = e as MouseEventArgs;
			MouseButtonEventArgs mouseButtonEventArgs = e as MouseButtonEventArgs;
			KeyEventArgs keyEventArgs = e as KeyEventArgs;

			switch (trigger)
			{
				case MapStateTrigger.Tick:
					{
						AutoPan(mouse);
						return State.Zoom;
					}

				case MapStateTrigger.MouseMove:
					{
						// The pointer is tested against the viewport rectangle. Leaving it starts
						// the auto-pan timer and re-entering it stops the timer, and a move that
						// toggles the timer returns early without updating the rectangle.
						mouse = mouseEventArgs.GetPosition(view);

						if (!DispatcherTimer.IsEnabled)
						{
							if (!map.ViewportRect.Contains(mouse))
							{
								DispatcherTimer.Start();

								return State.Zoom;
							}
						}
						else
						{
							if (map.ViewportRect.Contains(mouse))
							{
								DispatcherTimer.Stop();

								return State.Zoom;
							}
						}

						// The rectangle is normalised from the anchor and the current point, so
						// its width and height are never negative. For example, an anchor of (100,
						// 50) and a point of (40, 80) give x 40, y 50, width 60 and height 30.
						Point eventPoint = mouseEventArgs.GetPosition(view.RootCanvas);

						// Drag rectangle.

						Rect zoomRect = new Rect(
							Math.Min(anchor.X, eventPoint.X),
							Math.Min(anchor.Y, eventPoint.Y),
							Math.Abs(anchor.X - eventPoint.X),
							Math.Abs(anchor.Y - eventPoint.Y));

						// The same rectangle drives both the drag outline and the zoom preview.
						Map.DragRect = zoomRect;

						// Zoom rectangle.

						Map.ZoomRect = zoomRect;

						return State.Zoom;
					}

				case MapStateTrigger.MouseLeftButtonUp:
					{
						mouseButtonEventArgs.Handled = true;
						// A release outside the viewport ends the auto-pan as well.
						DispatcherTimer.Stop();

						// The capture taken in None is released here, which ends the drag.
						view.ReleaseMouseCapture();
						view.Cursor = null;

						Point eventPoint = mouseEventArgs.GetPosition(view.RootCanvas);

						Rect zoomRect = new Rect(
							Math.Min(anchor.X, eventPoint.X),
							Math.Min(anchor.Y, eventPoint.Y),
							Math.Abs(anchor.X - eventPoint.X),
							Math.Abs(anchor.Y - eventPoint.Y));

						Map.DragRect = Rect.Empty;

						Map.ZoomRect = Rect.Empty;

						// Both previews are cleared, and the final rectangle, in RootCanvas
						// coordinates, becomes the new window.
						Map.WindowRect = zoomRect;

						VisualStateManager.GoToState(view, MapViewport.IdleState, true);

						return State.None;
					}

				case MapStateTrigger.KeyDown:
					{
						if (keyEventArgs.Key == Key.Escape)
						{
							keyEventArgs.Handled = true;
							DispatcherTimer.Stop();

							Map.DragRect = Rect.Empty;

							Map.ZoomRect = Rect.Empty;

							view.ReleaseMouseCapture();
							view.Cursor = null;

							// Restoring the saved center undoes any auto-pan done during the drag;
							// the window rectangle is set only on release.
							Map.WindowCenter = windowCenter;

							VisualStateManager.GoToState(view, MapViewport.IdleState, true);

							return State.None;
						}
						
						return State.Zoom;
					}

				default:
					{
						return State.Zoom;
					}
			}
		}

		#endregion
		#region State.Select

		private State Select(MapStateTrigger trigger, object sender, EventArgs e)
		{
			XamMap map = sender as XamMap;

			MapViewport view = (map != null) ? map.Viewport : null;

			MouseEventArgs mouseEventArgs = e as MouseEventArgs;
			MouseButtonEventArgs mouseButtonEventArgs = e as MouseButtonEventArgs;
			KeyEventArgs keyEventArgs = e as KeyEventArgs;

			switch (trigger)
			{
				case MapStateTrigger.Tick:
					{
						AutoPan(mouse);
						return State.Select;
					}

				case MapStateTrigger.MouseMove:
					{
						mouse = mouseEventArgs.GetPosition(view);

						if (!DispatcherTimer.IsEnabled)
						{
							if (!map.ViewportRect.Contains(mouse))
							{
								DispatcherTimer.Start();

								return State.Select;
							}
						}
						else
						{
							if (map.ViewportRect.Contains(mouse))
							{
								DispatcherTimer.Stop();

								return State.Select;
							}
						}

						Point eventPoint = mouseEventArgs.GetPosition(view.RootCanvas);

						// Drag rectangle.

						Rect selectRect = new Rect(
							Math.Min(anchor.X, eventPoint.X),
							Math.Min(anchor.Y, eventPoint.Y),
							Math.Abs(anchor.X - eventPoint.X),
							Math.Abs(anchor.Y - eventPoint.Y));

						// Only the drag outline is shown while selecting.
						Map.DragRect = selectRect;
						
						return State.Select;
					}

				case MapStateTrigger.MouseLeftButtonUp:
					{
						mouseButtonEventArgs.Handled = true;
						// A release outside the viewport ends the auto-pan as well.
						DispatcherTimer.Stop();

						view.ReleaseMouseCapture();
						view.Cursor = null;

						Point eventPoint = mouseEventArgs.GetPosition(view.RootCanvas);

						Rect selectRect = new Rect(
							Math.Min(anchor.X, eventPoint.X),
							Math.Min(anchor.Y, eventPoint.Y),
							Math.Abs(anchor.X - eventPoint.X),
							Math.Abs(anchor.Y - eventPoint.Y));

						Map.DragRect = Rect.Empty;
						
						// Release clears the outline and returns to None without changing the
						// window.
						VisualStateManager.GoToState(view, MapViewport.IdleState, true);

						return State.None;
					}

				case MapStateTrigger.KeyDown:
					{
						if (keyEventArgs.Key == Key.Escape)
						{
							keyEventArgs.Handled = true;

							DispatcherTimer.Stop();

							Map.DragRect = Rect.Empty;
							Map.ZoomRect = Rect.Empty;

							view.ReleaseMouseCapture();
							view.Cursor = null;
							
							// Escape puts the center back where it was at the press, undoing
							// auto-pan.
							Map.WindowCenter = windowCenter;

							VisualStateManager.GoToState(view, MapViewport.IdleState, true);

							return State.None;
						}
						return State.Select;
					}

				default:
					{
						return State.Select;
					}
			}
		}		
		
		#endregion
		#region State.Pan

		private State Pan(MapStateTrigger trigger, object sender, EventArgs e)
		{
			XamMap map = sender as XamMap;

			MapViewport view = (map != null) ? map.Viewport : null;

			MouseEventArgs mouseEventArgs = e as MouseEventArgs;
			MouseButtonEventArgs mouseButtonEventArgs = e as MouseButtonEventArgs;
			KeyEventArgs keyEventArgs = e as KeyEventArgs;

			switch (trigger)
			{
				case MapStateTrigger.MouseMove:
					{
						// The pointer is mapped back through the matrix of the center at the
						// press, not the current center, so its offset from the anchor measures
						// the whole drag since the press.
						mouse = MatrixUtil.GetInverse(map.ViewportMatrix(windowCenter, map.WindowScale)).Transform(mouseEventArgs.GetPosition(view));

						// The center moves opposite to the drag, so the grabbed point stays under
						// the pointer. For example, with a saved center of (50, 50), an anchor of
						// (10, 10) and a pointer at (14, 7), the new center is (46, 53).
						map.WindowCenter = new Point(
							windowCenter.X - (mouse.X - anchor.X),
							windowCenter.Y - (mouse.Y - anchor.Y));

						return State.Pan;
					}

				case MapStateTrigger.MouseLeftButtonUp:
					{
						view.ReleaseMouseCapture();
						view.Cursor = null;

						mouseButtonEventArgs.Handled = true;

						// Release here goes to the normal visual state, whereas Zoom and Select go
						// to the idle state.
						VisualStateManager.GoToState(view, MapViewport.NormalState, true);

						return State.None;
					}
					
				case MapStateTrigger.KeyDown:
					{
						if (keyEventArgs.Key == Key.Escape)
						{
							keyEventArgs.Handled = true;

							DispatcherTimer.Stop();

							Map.DragRect = Rect.Empty;

							Map.ZoomRect = Rect.Empty;

							view.ReleaseMouseCapture();
							view.Cursor = null;

							// Escape puts the window back where it was at the press.
							Map.WindowCenter = windowCenter;

							VisualStateManager.GoToState(view, MapViewport.IdleState, true);							

							return State.None;
						}

						return State.Pan;
					}

				default:
					{
						return State.Pan;
					}
			}
		}

		#endregion
	}
}
