using System.Windows;
using System;

using System.Reflection;
namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// Linearly maps the relative value of an object source to a range of values..
	/// </summary>
	public class DoubleMapper : RangeMapper
	{
		/// <summary>
		/// Identifies the From dependency property.
		/// </summary>
		public static readonly DependencyProperty FromProperty = DependencyProperty.Register("From", typeof(double), typeof(DoubleMapper), new PropertyMetadata((double)0, OnFromChanged));

		private static void OnFromChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DoubleMapper)d).OnFromChanged(e);
		}

		/// <summary>
		/// Called when From has changed.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnFromChanged(DependencyPropertyChangedEventArgs e)
		{
			if (Treemap != null)
				Treemap.UpdateMappings();
		}

		/// <summary>
		/// Identifies the To dependency property.
		/// </summary>
		public static readonly DependencyProperty ToProperty = DependencyProperty.Register("To", typeof(double), typeof(DoubleMapper), new PropertyMetadata((double)0, OnToChanged));

		private static void OnToChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DoubleMapper)d).OnToChanged(e);
		}

		/// <summary>
		/// Called when To has changed.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnToChanged(DependencyPropertyChangedEventArgs e)
		{
			if (Treemap != null)
				Treemap.UpdateMappings();
		}


		/// <summary>
		/// Initializes a new instance of the DoubleMapper class.
		/// </summary>
		public DoubleMapper()
			: base()
		{
		}

		/// <summary>
		/// Gets or sets the value that represents the minimum of the property range.
		/// </summary>
		public double From
		{
			get
			{
				return (double)this.GetValue(FromProperty);
			}
			set
			{
				if (FromProperty != null)
					this.SetValue(FromProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the value that represents the maximum of the property range.
		/// </summary>
		public double To
		{
			get
			{
				return (double)this.GetValue(ToProperty);
			}
			set
			{
				if (ToProperty != null)
					this.SetValue(ToProperty, value);
			}
		}

		/// <summary>
		/// For treemap internal use only - Maps the value based on the given node.
		/// </summary>
		/// <param name="node">The Node to be mapped.</param>
		public override void MapValue(TreemapNode node)
		{
			// When ValueTypeName is set, nodes whose data is of another type are left untouched.
			if (!string.IsNullOrEmpty(ValueTypeName) && node.DataContext != null && node.DataContext.GetType().Name != ValueTypeName)
				return;

			if (ShouldValueMapNode(node.NodeInfo))
			{
				double value = GetDoubleValue(node.DataContext);
				if (double.IsNaN(value))
				{
					// The target is cleared explicitly before the mappings are reset.
					SetTargetValue(node, null);
					node.NodeInfo.ResetMappings(false, this);
					return;
				}

				double range = GetRelativeValue(value);
				// This is a linear interpolation. For example, From 10, To 30 and range 0.25 give
				// 15.
				double result = this.From + range * (this.To - this.From);

				// The children's targets are cleared before the parent's value is set, and their
				// mappings are reset only after it. This keeps the parent's value from being
				// carried over as a child's own mapped value.
				foreach (TreemapNodeInfo nodeInfo in node.NodeInfo.Children)
				{
					if (nodeInfo.Node != null)
						SetTargetValue(nodeInfo.Node, null);
				}
				SetTargetValue(node, result);

				foreach (TreemapNodeInfo nodeInfo in node.NodeInfo.Children)
				{
					if (nodeInfo.Node != null)
						nodeInfo.ResetMappings(false, this);
				}
				return;
			}

			node.NodeInfo.ResetMappings(false, this);
		}

		/// <summary>
		/// A target property that is not of type double gets an instance of its own type, built
		/// from the value through a one-argument constructor. Double targets receive the value as
		/// it is.
		/// </summary>
		internal override object ConstructTypedValue(PropertyInfo propInfo, object value)
		{
			object result = null;
			if (propInfo.PropertyType != typeof(double))
			{
				result = Activator.CreateInstance(propInfo.PropertyType, new object[] { value });
			}
			// If the constructed result is null, the raw value is returned instead.
			if (result != null)
				return result;

			return value;
		}
	}
}
