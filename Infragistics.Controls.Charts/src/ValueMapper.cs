/*
 * Base element for mappers that copy a value from each node's data object onto a property of the
 * node's visual. Its dependency properties choose the data property and type, the target element
 * and property, and whether only leaves are mapped; any change asks the attached Treemap to redo
 * its mappings. Subclasses implement MapValue with the helpers here. GetObjectValue and
 * GetDoubleValue read data by reflection, and SetTargetValue finds the target, writes to it and
 * records a MappingInfo so the write can be undone.
 */
using System;
using System.Text;
using System.Windows;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Controls.Charts
{
	public abstract class ValueMapper : FrameworkElement
	{
		/// <summary>
		/// Has an internal setter; while it is null, every change callback here does nothing.
		/// </summary>
		private XamTreemap _treemap;

		public static readonly DependencyProperty TargetNameProperty = DependencyProperty.Register(
			"TargetName",
			typeof(string),
			typeof(ValueMapper),
			new PropertyMetadata(
				null,
				new PropertyChangedCallback(OnTargetNameChanged)));

		public static readonly DependencyProperty TargetPropertyProperty = DependencyProperty.Register(
			"TargetProperty",
			typeof(string),
			typeof(ValueMapper),
			new PropertyMetadata(
				null,
				new PropertyChangedCallback(OnTargetPropertyChanged)));

		public static readonly DependencyProperty ValueTypeNameProperty = DependencyProperty.Register(
			"ValueTypeName",
			typeof(string),
			typeof(ValueMapper),
			new PropertyMetadata(
				null,
				new PropertyChangedCallback(OnValueTypeNameChanged)));

		/// <summary>
		/// ValuePath defaults to an empty string, and while it is empty GetObjectValue returns
		/// null.
		/// </summary>
		public static readonly DependencyProperty ValuePathProperty = DependencyProperty.Register(
			"ValuePath",
			typeof(string),
			typeof(ValueMapper),
			new PropertyMetadata(
				string.Empty,
				new PropertyChangedCallback(OnValuePathChanged)));

		/// <summary>
		/// Defaults to LeafNodesOnly, so ShouldValueMapNode accepts only nodes without children
		/// unless AllNodes is chosen.
		/// </summary>
		public static readonly DependencyProperty MappingModeProperty = DependencyProperty.Register(
			"MappingMode",
			typeof(MappingMode),
			typeof(ValueMapper),
			new PropertyMetadata(
				MappingMode.LeafNodesOnly,
				new PropertyChangedCallback(OnMappingModeChanged)));

		public abstract void MapValue(TreemapNode node);

		protected ValueMapper()
		{
		}

		public XamTreemap Treemap
		{
			get
			{
				return _treemap;
			}
			internal set
			{
				_treemap = value;
			}
		}


		#region TargetName
		public string TargetName
		{
			get
			{
				return (string)GetValue(TargetNameProperty);
			}
			set
			{
				SetValue(TargetNameProperty, value);
			}
		}
		private static void OnTargetNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ValueMapper)d).OnTargetNameChanged((string)e.OldValue, (string)e.NewValue);
		}
		private void OnTargetNameChanged(string oldValue, string newValue)
		{
			if (Treemap != null)
				Treemap.UpdateMappings();
		}
		#endregion //TargetName


		#region TargetProperty
		public string TargetProperty
		{
			get
			{
				return (string)GetValue(TargetPropertyProperty);
			}
			set
			{
				SetValue(TargetPropertyProperty, value);
			}
		}
		private static void OnTargetPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ValueMapper)d).OnTargetPropertyChanged((string)e.OldValue, (string)e.NewValue);
		}
		private void OnTargetPropertyChanged(string oldValue, string newValue)
		{
			if (Treemap != null)
				Treemap.UpdateMappings();
		}
		#endregion //TargetProperty


		#region ValueTypeName
		public string ValueTypeName
		{
			get
			{
				return (string)GetValue(ValueTypeNameProperty);
			}
			set
			{
				SetValue(ValueTypeNameProperty, value);
			}
		}
		private static void OnValueTypeNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ValueMapper)d).OnValueTypeNameChanged((string)e.OldValue, (string)e.NewValue);
		}
		private void OnValueTypeNameChanged(string oldValue, string newValue)
		{
			if (Treemap != null)
				Treemap.UpdateMappings();
		}
		#endregion //ValueTypeName


		#region ValuePath
		public string ValuePath
		{
			get
			{
				return (string)GetValue(ValuePathProperty);
			}
			set
			{
				SetValue(ValuePathProperty, value);
			}
		}
		private static void OnValuePathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ValueMapper)d).OnValuePathChanged((string)e.OldValue, (string)e.NewValue);
		}
		private void OnValuePathChanged(string oldValue, string newValue)
		{
			if (Treemap != null)
				Treemap.UpdateMappings();
		}
		#endregion //ValuePath


		#region MappingMode
		public MappingMode MappingMode
		{
			get
			{
				return (MappingMode)GetValue(MappingModeProperty);
			}
			set
			{
				SetValue(MappingModeProperty, value);
			}
		}
		private static void OnMappingModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ValueMapper)d).OnMappingModeChanged((MappingMode)e.OldValue, (MappingMode)e.NewValue);
		}
		private void OnMappingModeChanged(MappingMode oldValue, MappingMode newValue)
		{
			if (Treemap != null)
				Treemap.UpdateMappings();
		}
		#endregion //MappingMode


		internal virtual bool IsGroupMapping
		{
			get
			{
				return false;
			}
		}

		#region Helper Methods


		#region GetValue Methods
		/// <summary>
		/// dataContext must not be null, since its type is read directly. ValuePath is a single
		/// property name looked up with Type.GetProperty, and ValueTypeName is compared with
		/// Type.Name, which has no namespace. Returns null when the path is empty, the type name
		/// differs or the property is missing.
		/// </summary>
		internal object GetObjectValue(object dataContext)
		{
			object nodeValue = null;
			if (!string.IsNullOrEmpty(ValuePath))
			{
				Type type = dataContext.GetType();
				if (!string.IsNullOrEmpty(ValueTypeName) && type.Name != ValueTypeName)
				{
					return null;
				}

				PropertyInfo propInfo = type.GetProperty(ValuePath);
				if (propInfo != null)
				{
					nodeValue = propInfo.GetValue(dataContext, null);
				}
			}
			return nodeValue;
		}

		internal double GetDoubleValue(object dataContext)
		{
			if (dataContext != null)
			{
				object nodeValue = this.GetObjectValue(dataContext);
				if (nodeValue is double)
				{
					return (double)nodeValue;
				}
				if (nodeValue is int)
				{
					return (double)(int)nodeValue;
				}
				if (nodeValue is IConvertible)
				{
					try
					{
						return Convert.ToDouble(nodeValue);
					}
					catch
					{
						string error = string.Format(SR.GetString("NonNumericValue"), this.ValuePath, dataContext.GetType().Name);
						throw new ArgumentException(error);
					}
				}
			}
			return double.NaN;
		}
		#endregion //GetValue Methods


		/// <summary>
		/// Nothing happens when TargetName finds no element or TargetProperty is empty, and a
		/// missing property throws from FindTargetProperty. The old value is read before the write
		/// so MappingInfo can restore it; a null typed value skips the write but is still recorded.
		/// </summary>
		internal void SetTargetValue(TreemapNode node, object value)
		{
			FrameworkElement target = FindTargetElement(node);
			if (target != null && !string.IsNullOrEmpty(this.TargetProperty))
			{
				PropertyInfo targetProp = FindTargetProperty(target);
				object typedValue = ConstructTypedValue(targetProp, value);
				object oldValue = targetProp.GetValue(target, null);
				if (typedValue != null)
				{
					targetProp.SetValue(target, typedValue, null);
				}
				node.NodeInfo.MappingInfos.Add(new MappingInfo{ TargetElement = target, PropInfo = targetProp, OldValue = oldValue, Value = typedValue, Mapper = this });
			}
		}

		/// <summary>
		/// A node is mapped in AllNodes mode, or when it is a leaf in either mode.
		/// </summary>
		internal bool ShouldValueMapNode(TreemapNodeInfo node)
		{
			if (this.MappingMode == MappingMode.AllNodes || node.Children.Count == 0)
			{
				return true;
			}
			return false;
		}



		#region Virtual Methods
		internal virtual void ResetMappingValues()
		{
		}

		internal virtual void PrepareMapping(TreemapNodeInfo nodeInfo)
		{
		}

		/// <summary>
		/// Subclasses can convert the value to the target property's type; the base returns it
		/// unchanged.
		/// </summary>
		internal virtual object ConstructTypedValue(PropertyInfo propInfo, object value)
		{
			return value;
		}
		#endregion //Virtual Methods



		#region Find Methods

		/// <summary>
		/// With no TargetName the node itself is the target; a name that is not found yields null,
		/// so nothing is written.
		/// </summary>
		private FrameworkElement FindTargetElement(TreemapNode node)
		{
			FrameworkElement target = node;
			if (!string.IsNullOrEmpty(TargetName))
			{
				FrameworkElement targetElement = FindNameRecursively(node, TargetName);
				if (targetElement != null)
				{
					target = targetElement;
				}
				else
				{
					target = null;
				}
			}
			return target;
		}

		/// <summary>
		/// Throws ArgumentException with a localized message when the element's type has no public
		/// property of that name.
		/// </summary>
		private PropertyInfo FindTargetProperty(FrameworkElement targetElement)
		{
			Type targetType = targetElement.GetType();
			PropertyInfo targetProp = targetType.GetProperty(TargetProperty);
			if (targetProp == null)
			{
				string error = string.Format(SR.GetString("PropertyDoesNotExist"), TargetProperty, targetType.Name);
				throw new ArgumentException(error);
			}
			return targetProp;
		}

		/// <summary>
		/// Depth-first search of the visual tree for the first FrameworkElement with the given
		/// Name. It does not enter NodesPanel elements, so names inside nested child nodes are not
		/// matched, and children that are not FrameworkElements are skipped with everything below
		/// them.
		/// </summary>
		private FrameworkElement FindNameRecursively(FrameworkElement parent, string name)
		{
			for (int i = 0, count = VisualTreeHelper.GetChildrenCount(parent); i < count; i++)
			{
				FrameworkElement child = VisualTreeHelper.GetChild(parent, i) as FrameworkElement;
				if (child != null && !(child is NodesPanel))
				{
					if (child.Name == name)
					{
						return child;
					}
					FrameworkElement find = FindNameRecursively(child, name);
					if (find != null)
					{
						return find;
					}
				}
			}
			return null;
		}
		#endregion //Find Methods


		#endregion //Helper Methods
	}
}
