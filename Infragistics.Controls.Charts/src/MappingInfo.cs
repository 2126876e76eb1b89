/*
 * Records one value a ValueMapper wrote: the element and property it set, the value before and
 * after, and the mapper that wrote it, so the write can be undone. ValueMapper.SetTargetValue
 * creates these and adds them to the node's MappingInfos.
 */
using System.Windows;
using System.Reflection;

namespace Infragistics.Controls.Charts
{
	#region MappingInfo Class
	internal class MappingInfo
	{
		private FrameworkElement _targetElement;
		private PropertyInfo _propInfo;
		private object _oldValue;
		private object _value;
		private ValueMapper _mapper;

		#region TargetElement
		internal FrameworkElement TargetElement
		{
			get
			{
				return _targetElement;
			}
			set
			{
				_targetElement = value;
			}
		}
		#endregion //TargetElement

		#region PropInfo
		internal PropertyInfo PropInfo
		{
			get
			{
				return _propInfo;
			}
			set
			{
				_propInfo = value;
			}
		}
		#endregion //PropInfo

		#region OldValue
		internal object OldValue
		{
			get
			{
				return _oldValue;
			}
			set
			{
				_oldValue = value;
			}
		}
		#endregion //OldValue

		#region Value
		internal object Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}
		#endregion //Value

		#region Mapper
		internal ValueMapper Mapper
		{
			get
			{
				return _mapper;
			}
			set
			{
				_mapper = value;
			}
		}
		#endregion //Mapper

		/// <summary>
		/// Writes OldValue back through reflection, so TargetElement and PropInfo must both be set;
		/// when the mapper skipped its write because the value was null, this stores the same value
		/// again.
		/// </summary>
		internal void Reset()
		{
			PropInfo.SetValue(TargetElement, OldValue, null);
		}
	}
	#endregion //MappingInfo Class
}
