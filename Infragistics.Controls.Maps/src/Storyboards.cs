/*
 * Drives element animations from a DispatcherTimer: each tick adds Step to Progress and hands the
 * new value to the subclass's Frame. A subclass supplies three hooks: Store captures the element's
 * original values, Frame applies the state for a progress value, and Restore puts the originals
 * back. Begin and Forward run toward 1 and hold the final frame. Reverse runs toward 0, where the
 * tick restores the element. HoverStoryboard uses this to lighten a MapElement's fill and thicken
 * its stroke.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace Infragistics.Controls.Maps
{
	#region MapStoryboard

	/// <summary>
	/// Timer-driven animation with Progress in [0,1] stepped by Step every 30 ms; a Step of 0.2
	/// reaches either end in 5 ticks, about 150 ms. The sign of Step sets the direction.
	/// </summary>
	internal abstract class MapStoryboard
	{
		#region Private Member Variables

		/// <summary>
		/// Backing delegate for UltraStoryboardEnd; the event accessors only ever replace it
		/// through compare-exchange loops.
		/// </summary>
		MapStoryboardEndEventHandler storyboardEnd;

		#endregion // Private Member Variables

		#region Constructor

		protected MapStoryboard(MapElement element)
		{
			this.Progress = 0.0;
			this.Step = 0.2;
			this.Element = element;
			// A DispatcherTimer raises Tick on the dispatcher it was created with, so Frame and
			// Restore touch the element on that thread.
			this.Timer = new DispatcherTimer();
			this.Timer.Interval = System.TimeSpan.FromMilliseconds(30);
			this.Timer.Tick += this.Timer_Tick;
		}

		#endregion // Constructor

		/// <summary>
		/// Store captures state before the first Frame, Frame gets progress in [0,1], and Restore
		/// undoes everything Frame applied.
		/// </summary>
		protected abstract void Store();
		protected abstract void Frame(double p);
		protected abstract void Restore();

		#region Properties (Public)

		public MapElement Element { get; private set; }

		#endregion // Properties (Public)

		#region Methods (Public)

		/// <summary>
		/// Restarts in the forward direction; Store runs only when the timer is idle at progress 0,
		/// so original values are not overwritten by an animated state, whether mid-animation or
		/// held at full progress.
		/// </summary>
		public void Begin()
		{
			// Begin forces Step back to +0.2 whatever its value was, while Forward below only
			// flips the sign and keeps the current magnitude.
			this.Step = 0.2;
			if (!this.Timer.IsEnabled)
			{
				if (this.Progress == 0.0)
					this.Store();
				this.Timer.Start();
			}
		}

		public void Forward()
		{
			if (this.Step < 0.0)
				this.Step = -this.Step;
			if (!this.Timer.IsEnabled)
			{
				if (this.Progress == 0.0)
					this.Store();
				this.Timer.Start();
			}
		}

		public void Reverse()
		{
			// Reverse never stores; from 0.6 with Step -0.2 it takes three ticks to reach 0, where
			// Timer_Tick restores and raises the end event.
			if (this.Step > 0.0)
				this.Step = -this.Step;
			if (!this.Timer.IsEnabled)
				this.Timer.Start();
		}

		public void End()
		{
			// End stops at once and restores whatever the progress is, raising the end event even
			// if the timer was idle; Progress itself is left unchanged.
			if (this.Timer.IsEnabled)
				this.Timer.Stop();
			this.Restore();
			this.OnEnd(new MapStoryboardEndEventArgs());
		}

		public event MapStoryboardEndEventHandler UltraStoryboardEnd
		{
			add
			{
				// Lock-free add: combine with a snapshot, publish only if the field still holds
				// that snapshot, otherwise retry with the value another thread wrote.
				MapStoryboardEndEventHandler eventHandler = this.storyboardEnd;
				MapStoryboardEndEventHandler eventHandlers;
				do
				{
					eventHandlers = eventHandler;
					MapStoryboardEndEventHandler eventHandlerNew = (MapStoryboardEndEventHandler)System.Delegate.Combine(eventHandlers, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<MapStoryboardEndEventHandler>(ref this.storyboardEnd, eventHandlerNew, eventHandlers);
				} while (eventHandler != eventHandlers);
			}
			remove
			{
				MapStoryboardEndEventHandler eventHandler = this.storyboardEnd;
				MapStoryboardEndEventHandler eventHandlers;
				do
				{
					eventHandlers = eventHandler;
					MapStoryboardEndEventHandler eventHandlerNew = (MapStoryboardEndEventHandler)System.Delegate.Remove(eventHandlers, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<MapStoryboardEndEventHandler>(ref this.storyboardEnd, eventHandlerNew, eventHandlers);
				} while (eventHandler != eventHandlers);
			}
		}

		protected void OnEnd(MapStoryboardEndEventArgs e)
		{
			if (this.storyboardEnd != null)
				this.storyboardEnd(this, e);
		}

		#endregion // Methods (Public)

		#region Methods (Private)

		void Timer_Tick(object sender, System.EventArgs e)
		{
			// Clamping makes the exact equality checks below reliable, since an overshoot past
			// either end lands on exactly 1.0 or 0.0.
			this.Progress = MathUtil.Clamp(this.Progress + this.Step, 0.0, 1.0);

			// Perform a realtime frame evaluation with the new progress value
			this.Frame(this.Progress);

			// At full progress the animated state stays on the element; only the return to 0 calls
			// Restore.
			if (this.Progress == 1.0)
			{
				this.Timer.Stop();
				this.OnEnd(new MapStoryboardEndEventArgs());
				return;
			}

			if (this.Progress == 0.0)
			{
				this.Timer.Stop();
				this.Restore();
				this.OnEnd(new MapStoryboardEndEventArgs());
			}
		}

		#endregion // Methods (Private)

		#region Properties (Private)

		private DispatcherTimer Timer { get; set; }
		private double Progress { get; set; }
		private double Step { get; set; }

		#endregion // Properties (Private)
	}

	#endregion // MapStoryboard

	#region HoverStoryboard

	internal class HoverStoryboard : MapStoryboard
	{
		#region Member Variables

		private Brush fillStore;
		private Brush fillBegin;
		private Brush fillEnd;
		private double strokeThicknessStore;
		private double strokeThicknessBegin;
		private double strokeThicknessEnd;

		#endregion // Member Variables

		#region Constructor

		public HoverStoryboard(MapElement element)
			: base(element)
		{
		}

		#endregion // Constructor

		#region Methods (Overridden Protected)

		protected override void Store()
		{
			// The raw Fill and StrokeThickness, possibly null or 0, are saved so Restore returns
			// any inherited or default value, not the resolved ActualFill or ActualStrokeThickness.
			this.fillStore = this.Element.Fill;
			this.strokeThicknessStore = this.Element.StrokeThickness;
			// The interpolation runs from the resolved brush to a copy lightened by
			// BrushUtil.GetLightened with factor 0.5.
			this.fillBegin = BrushUtil.Duplicate(this.Element.ActualFill);
			this.fillEnd = BrushUtil.GetLightened(this.fillBegin, 0.5);
			this.strokeThicknessBegin = this.Element.ActualStrokeThickness;
			// The end thickness is fixed at 4.0 whatever the start is, so a thinner stroke grows
			// and a thicker one shrinks.
			this.strokeThicknessEnd = 4.0;
		}

		protected override void Frame(double p)
		{
			this.Element.SetValue(MapElement.FillProperty, BrushUtil.GetInterpolation(this.fillBegin, p, this.fillEnd, InterpolationMode.HSV));
			// Linear blend: with a start of 1.0 and p = 0.5, the thickness is 1.0 + 0.5 * 3.0 =
			// 2.5.
			this.Element.SetValue(MapElement.StrokeThicknessProperty, this.strokeThicknessBegin + p * (this.strokeThicknessEnd - this.strokeThicknessBegin));
		}

		protected override void Restore()
		{
			this.Element.SetValue(MapElement.FillProperty, this.fillStore);
			this.Element.SetValue(MapElement.StrokeThicknessProperty, this.strokeThicknessStore);
		}

		#endregion // Methods (Overridden Protected)
	}

	#endregion // HoverStoryboard
}
