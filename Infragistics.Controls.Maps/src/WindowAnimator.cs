/*
 * Animates the map viewport from the window it currently shows to a new center and scale by
 * rewriting the root canvas transform and clip. Start takes the last drawn frame as the starting
 * point and redraws the layers, then either jumps straight to the target or runs a 20 ms timer.
 * Each tick turns elapsed time over the map's animation duration into a progress from 0 to 1,
 * eases it by the animation mode and draws that frame. At 1, the timer is stopped and dropped.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace Infragistics.Controls.Maps
{
	/// <summary>
	/// Animates the interpolation of two values.
	/// </summary>
	internal class WindowAnimator
	{
		public WindowAnimator(MapViewport viewport)
		{
			Viewport = viewport;
		}

		MapViewport Viewport;

		Point CenterCurrent = new Point(0.0d, 0.0d);

		double ScaleCurrent = 1.0d;

		/// <summary>
		/// p runs from 0 at the start frame to 1 at the target. The scale is interpolated linearly,
		/// and the target center's screen point slides from where the start view drew it to the
		/// middle of the viewport; the matrix maps the target center onto that sliding point.
		/// </summary>
		void UpdateTransform(double p)
		{
			var matrix = new System.Windows.Media.Matrix();

			var scale = ScaleMin + p * (ScaleMax - ScaleMin);
			var c0 = CenterMax;
			var c1 = Viewport.Map.ViewportMatrix(CenterMin, ScaleMin).Transform(CenterMax);
			var c2 = RectUtil.GetCenter(Viewport.Map.ViewportRect);
			
			var c3 = new Point(c1.X + p * (c2.X - c1.X), c1.Y + p * (c2.Y - c1.Y));

			double viewportScale = Viewport.Map.ViewportScale * scale;

			matrix.M11 = viewportScale; matrix.M12 = 0;
			matrix.M21 = 0; matrix.M22 = viewportScale;

			matrix.OffsetX = -c0.X * viewportScale + c3.X;
			matrix.OffsetY = -c0.Y * viewportScale + c3.Y;

			// Inverting the matrix turns the viewport rectangle into the window rectangle now
			// visible, and its center and scale are kept for the next Start.
			var windowRect = MatrixUtil.Transform(MatrixUtil.GetInverse(matrix), Viewport.Rect);

			CenterCurrent = RectUtil.GetCenter(windowRect);
			ScaleCurrent = Viewport.Map.GetWindowScale(windowRect);
			
			Viewport.RootCanvas.Clip = new System.Windows.Media.RectangleGeometry() { Rect = windowRect };
			Viewport.RootCanvas.RenderTransform = new System.Windows.Media.MatrixTransform() { Matrix = matrix };
			
			if (Viewport.MultiScaleImage != null)
			{
				if (Viewport.Map.MapTileSource != null)
				{
					Viewport.UpdateMultiScaleImageViewport(windowRect);
				}
			}
		}

		Point CenterMin;
		Point CenterMax = new Point(0.0d, 0.0d);

		double ScaleMin;
		double ScaleMax = 1.0d;

		public void Start(Point centerMax, double scaleMax)
		{
			var map = Viewport.Map;
			var windowAnimationMode = (map != null) ? map.WindowAnimationMode : MapWindowAnimationMode.None;

			// The frame currently shown becomes the new start, so a Start call during an animation
			// goes on from there; after a finished animation that frame is the old target.
			CenterMin = CenterCurrent;
			ScaleMin = ScaleCurrent;

			CenterMax = centerMax;
			ScaleMax = scaleMax;

			// This is needed for the case when there's a WindowRectChanged event after.
			// We need the animation to be performed before that.
			foreach(var layer in Viewport.Map.Layers)
			{
				layer.RenderWindow();
			}

			if (windowAnimationMode == MapWindowAnimationMode.None)
			{
				// With no animation, any running timer is stopped and the target frame is drawn at
				// once.
				if (Timer != null)
				{
					Timer.Stop();
				}

				UpdateTransform(1.0d); 

				return;
			}
			
			if(Timer == null)
			{
				Timer = new DispatcherTimer();
			}
			
			// A Start during a running animation resets the clock and keeps the timer running.
			StartTime = DateTime.Now;

			if (!Timer.IsEnabled)
			{
				Timer.Start();
			}
		}

		DateTime StartTime;

		private DispatcherTimer _timer;

		/// <summary>
		/// Setting the timer moves the tick handler from the old timer to the new one, so setting
		/// null detaches it.
		/// </summary>
		private DispatcherTimer Timer
		{
			get { return _timer; }
			set 
			{
				var oldTimer = _timer;

				if (oldTimer != null)
				{
					oldTimer.Tick -= new EventHandler(windowTimer_Tick);
				}

				_timer = value;

				if (_timer != null)
				{
					_timer.Interval = TimeSpan.FromMilliseconds(20d);
					_timer.Tick += new EventHandler(windowTimer_Tick);
				}
			}
		}

		void windowTimer_Tick(object sender, EventArgs e)
		{
			XamMap map = Viewport.Map;

			// The timer is dropped if the map goes away or loses its viewport matrix.
			if (map == null || !map.HasViewportMatrix)
			{
				Timer.Stop(); Timer = null;
				return;
			}
						
			var elapsed = DateTime.Now - StartTime;
			var time = elapsed.Ticks / TimeSpan.TicksPerMillisecond;
			var duration = map.WindowAnimationDuration.TotalMilliseconds;

			// With a duration of 1 ms or less, progress is 1 at once. For example, 250 ms into 500
			// ms gives 0.5, which the trigonometric mode turns into 0.5 - 0.5 cos(π/2) = 0.5 while
			// easing in and out at both ends.
			var progress = (duration > 1) ? MathUtil.Clamp(time / duration, 0, 1) : 1;

            if (progress == 1 || map.WindowAnimationMode == MapWindowAnimationMode.None)
            {
                UpdateTransform(1.0);
            }
            else
            {
                switch (map.WindowAnimationMode)
                {
                    case MapWindowAnimationMode.Linear:
                        UpdateTransform(progress);
                        break;
                    case MapWindowAnimationMode.Logarithmic:
                        // ln(1 + p(e-1)) runs from 0 at p = 0 to 1 at p = 1, fast at first and
                        // slowing toward the end.
                        UpdateTransform(Math.Log(1.0 + progress * (Math.E - 1.0)));
                        break;
                    case MapWindowAnimationMode.Trigonometric:
                        UpdateTransform(0.5 - 0.5 * Math.Cos(Math.PI * progress));
                        break;
                }
            }

			if (progress == 1)
			{
				Timer.Stop(); 
				Timer = null;
			}
		}
	}
}
