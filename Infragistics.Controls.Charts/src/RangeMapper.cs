using System.Windows;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// Abstract class the represents a mapper with ranged values for the data source and appearance.
	/// </summary>
	public abstract class RangeMapper : ValueMapper
	{
		/// <summary>
		/// Identifies the DataMinimum dependency property.
		/// </summary>
		public static readonly DependencyProperty DataMinimumProperty = DependencyProperty.Register("DataMinimum", typeof(double), typeof(RangeMapper), new PropertyMetadata(double.NaN, OnDataMinimumChanged));

		private static void OnDataMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((RangeMapper)d).OnDataMinimumChanged(e);
		}

		/// <summary>
		/// Called when DataMinimum has changed.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnDataMinimumChanged(DependencyPropertyChangedEventArgs e)
		{
			if (Treemap != null)
				Treemap.UpdateMappings();
		}

		/// <summary>
		/// Identifies the DataMaximum dependency property.
		/// </summary>
		public static readonly DependencyProperty DataMaximumProperty = DependencyProperty.Register("DataMaximum", typeof(double), typeof(RangeMapper), new PropertyMetadata(double.NaN, OnDataMaximumChanged));

		private static void OnDataMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((RangeMapper)d).OnDataMaximumChanged(e);
		}

		/// <summary>
		/// Called when DataMaximum has changed.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnDataMaximumChanged(DependencyPropertyChangedEventArgs e)
		{
			if (Treemap != null)
				Treemap.UpdateMappings();
		}


		/// <summary>
		/// Initializes a new instance of the RangeMapper class.
		/// </summary>
		protected RangeMapper()
			: base()
		{
		}

		/// <summary>
		/// Gets or sets the value that represents the minimum of the data range.
		/// </summary>
		public double DataMinimum
		{
			get
			{
				return (double)this.GetValue(DataMinimumProperty);
			}
			set
			{
				this.SetValue(DataMinimumProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the value that represents the maximum of the data range.
		/// </summary>
		public double DataMaximum
		{
			get
			{
				return (double)this.GetValue(DataMaximumProperty);
			}
			set
			{
				this.SetValue(DataMaximumProperty, value);
			}
		}

		/// <summary>
		/// These start as an inverted range (MaxValue and MinValue) so the first observed value
		/// replaces both ends in UpdateDataRange.
		/// </summary>
		private double _actualDataMinimum = double.MaxValue;

		/// <summary>
		/// Gets the minumum of the data range of the applied object source..
		/// </summary>
		public double ActualDataMinimum
		{
			get
			{
				return _actualDataMinimum;
			}
			internal set
			{
				_actualDataMinimum = value;
			}
		}

		private double _actualDataMaximum = double.MinValue;

		/// <summary>
		/// Gets the maximum of the data range of the applied object source.
		/// </summary>
		public double ActualDataMaximum
		{
			get
			{
				return _actualDataMaximum;
			}
			internal set
			{
				_actualDataMaximum = value;
			}
		}

		internal override bool IsGroupMapping
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Maps a value to a 0..1 fraction of the effective range. An explicit DataMinimum or
		/// DataMaximum wins over the value observed from the data.
		/// </summary>
		internal virtual double GetRelativeValue(double value)
		{
			double range = 0;
			// NaN is the default of both limits and means "take the limit from the data".
			double min = double.IsNaN(this.DataMinimum) ? ActualDataMinimum : this.DataMinimum;
			double max = double.IsNaN(this.DataMaximum) ? ActualDataMaximum : this.DataMaximum;

			// If the minimum is set above the maximum, the fraction is measured from the maximum.
			// For example, min 10, max 0 and value 2 give 0.2.
			if (max > min)
				range = (value - min) / (max - min);
			else if (min > max)
				range = (value - max) / (min - max);
			else
				range = 0;

			// Values outside the range are clamped, so callers can rely on 0 <= result <= 1.
			if (range < 0)
				range = 0;
			if (range > 1)
				range = 1;
			return range;
		}

		internal double GetRelativeValue(TreemapNodeInfo node)
		{
			double value = this.GetDoubleValue(node.DataContext);

			return GetRelativeValue(value);
		}

		/// <summary>
		/// This must run before the nodes are passed through PrepareMapping, or the range from the
		/// previous data would widen the new one.
		/// </summary>
		internal override void ResetMappingValues()
		{
			ActualDataMinimum = double.MaxValue;
			ActualDataMaximum = double.MinValue;
		}

		internal override void PrepareMapping(TreemapNodeInfo nodeInfo)
		{
			// With both limits set explicitly, the observed range is never read, so scanning the
			// data is skipped.
			if (!double.IsNaN(DataMinimum) && !double.IsNaN(DataMaximum))
				return;

			if (nodeInfo.DataContext != null)
			{
				double value = GetDoubleValue(nodeInfo.DataContext);
				// NaN values are left out so they cannot make the range NaN.
				if (!double.IsNaN(value))
					UpdateDataRange(value);
			}
		}

		/// <summary>
		/// Each end is tracked only while its explicit limit is unset.
		/// </summary>
		internal virtual void UpdateDataRange(double value)
		{
			if (double.IsNaN(DataMinimum) && ActualDataMinimum > value)
				ActualDataMinimum = value;
			if (double.IsNaN(DataMaximum) && ActualDataMaximum < value)
				ActualDataMaximum = value;
		}
	}
}
