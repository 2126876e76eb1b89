using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Reflection;
using System.Windows.Input;

namespace Infragistics.Controls.Maps
{
	/// <summary>
	/// Represents the base class for geometric elements within a shape layer or marker layer.
	/// </summary>
    public abstract class MapElement : DependencyObject, 
		Infragistics.ILogicalObject,
		System.ComponentModel.INotifyPropertyChanged
    {
        #region Members

        private ILogicalObject logicalParent;
		static Random random = new Random();
        private Dictionary<string, object> customProperties;
		/// <summary>
		/// The bases are 10 apart; RefreshVisibilityProperties adds offsets of at most 4 on top of
		/// ActualZIndex.
		/// </summary>
		internal static readonly int SurfaceZIndexBase = 10;
        internal static readonly int PathZIndexBase = 20;
        internal static readonly int SymbolZIndexBase = 30;

        #endregion //Members

        #region Constructor
        /// <summary>
        /// Constructor for MapElement
        /// </summary>
        protected MapElement()
        {
            // Elements start Culled until Cull first runs, so before that OnPropertyChanged does
            // not refresh caption or tooltip and Place skips the element.
            CullFlag = MapCullFlag.Culled;
        }
        #endregion //Constructor

        #region non-public properties

        /// <summary>
        /// Gets and sets the logical parent of this element.
        /// </summary>
        public ILogicalObject LogicalParent
        {
            get
            {
                return this.logicalParent;
            }
            set
            {
                this.logicalParent = value;
            }
        }

        /// <summary>
        /// Gets the layer of this element.
        /// </summary>
        public MapLayer Layer
        {
            get
            {
                // Walks up the logical parents and returns the nearest MapLayer, or null when the
                // element is not under one. The walk is repeated on every access.
                for (ILogicalObject node = this.logicalParent;
                    node != null;
                    node = node.LogicalParent)
                {
                    if (node is MapLayer)
                    {
                        return node as MapLayer;
                    }
                }
                return null;
            }
        }

        #endregion //non-public properties

        #region WorldPosition

        #region WorldRect

        /// <summary>
        /// Gets and sets the 'Rect' that encloses this element.
        /// </summary>
        public abstract Rect WorldRect
        {
            get;
            set;
        }

        #endregion //WorldRect

		#endregion //WorldPosition

		#region CustomProperty

        #region SetProperty

		/// <summary>
		/// Set a named property value.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public bool SetProperty(string name, Object value)
        {
			// Public CLR properties take priority. A writable one is set after conversion by
			// TypeUtil.ChangeType, and a failed conversion or set is swallowed. Any other name,
			// including a read-only property, is stored as a custom property and raises a change
			// with no dependency property. The method returns true in every case.
			var pi = this.GetType().GetProperty(name);

            if (pi != null && pi.CanWrite)
            {
                try
                {
                    value = TypeUtil.ChangeType(pi.PropertyType, value);
                    pi.SetValue(this, value, null);
                }
                catch
                {
                }
            }
            else
            {
                if (this.customProperties == null)
                {
                    this.customProperties = new Dictionary<string, object>();
                }

                object oldValue = null;

                // oldValue stays null for a new name.
                this.customProperties.TryGetValue(name, out oldValue);

                this.customProperties[name] = value;

				this.OnPropertyChanged(null, name, oldValue, value);
            }
            return true;
        }

        #endregion //SetProperty

        #region HasCustomProperty

		/// <summary>
		/// Indicates whether a named property value exists.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public bool HasCustomProperty(string name)
        {
			return this.customProperties != null && this.customProperties.ContainsKey(name);
        }

        #endregion //HasCustomProperty

        #region HasCustomProperties

		/// <summary>
		/// Indicates whether any named property values exist.
		/// </summary>
        public bool HasCustomProperties
        {
			get 
			{ 
				return (this.customProperties != null);
			}
        }

        #endregion //HasCustomProperties

        #region RemoveCustomProperty

		/// <summary>
		/// Removes the named property value if it exists.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public bool RemoveCustomProperty(string name)
        {
            bool result = false;

            if (this.customProperties != null)
            {
                object oldValue = null;

                this.customProperties.TryGetValue(name, out oldValue);

                result = this.customProperties.Remove(name);

                if (result)
                {
					this.OnPropertyChanged(null, name, oldValue, null);
                    // Dropping the empty dictionary makes HasCustomProperties false again.
                    if (this.customProperties.Count == 0)
                    {
                        this.customProperties = null;
                    }
                }
            }

			return result;
        }

        #endregion //RemoveCustomProperty

        #region GetProperty

		/// <summary>
		/// Returns the value of the named property.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public object GetProperty(string name)
        {
            // A CLR property with this name is read before any custom value, so a custom value
            // stored under a read-only property name is not returned here. The result is null when
            // neither exists.
            var pi = this.GetType().GetProperty(name);

            object result = null;

            if (pi != null)
            {
                result = pi.GetValue(this, null);
            }
            else if (this.customProperties != null)
            {
                this.customProperties.TryGetValue(name, out result);
            }

            return result;
        }

        #endregion //GetProperty

        #region CustomProperties
        private Dictionary<string, object> CustomProperties
        {
            get
            {
                return this.customProperties ?? (this.customProperties = new Dictionary<string, object>());
            }
        }
        #endregion //CustomProperties

		#endregion //CustomProperty

		#region SymbolOrigin
        protected const double FLATTENING_RESOLUTION = 0.25;

		/// <summary>
		/// Gets the point position for symbols used as the basis for item placement calculations.
		/// </summary>
		public virtual Point ActualSymbolOrigin
        {
            get
            {
                // Both coordinates must be numbers; with only one of them set, the centre of
                // WorldRect is used instead.
                if ( !double.IsNaN( this.SymbolOrigin.X ) && !double.IsNaN( this.SymbolOrigin.Y ) )
                {
                    return this.SymbolOrigin;
                }

                return this.WorldRect.GetCenter();
            }
        }

        /// <summary>
		/// Gets and sets the point position for symbols used as the basis for item placement calculations.
        /// </summary>
        public virtual Point SymbolOrigin
        {
            get
            {
                return this.symbolOrigin;
            }
            set
            {
                this.symbolOrigin = value;

                // Every set re-renders the element through its layer, even when the value is
                // unchanged; with no layer only the field changes.
                if (this.Layer != null)
                {
                    this.Layer.RenderElement(this);
                }
            }
        }

        #endregion //SymbolOrigin

		#region Methods

		#region Contains

		/// <summary>
		/// Indicates whether the specified point lays within the coordinates for the element.
		/// </summary>
		/// <param name="pt"></param>
		/// <returns></returns>
        public virtual bool Contains(Point pt)
        {
            return this.WorldRect.Contains(pt);
        }

        #endregion //Contains

		#endregion //Methods

		#region Properties

		#region Name
		/// <summary>
		/// Identifies the <see cref="Name"/> dependency property
		/// </summary>
		public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			// sender is always a MapElement, because the property is registered on this type.
			var map = sender as MapElement;
			map.OnPropertyChanged(e.Property, "Name", e.OldValue, e.NewValue);
		}));

		/// <summary>
		/// Returns or sets the Name of a map surface element.
		/// </summary>
		public string Name
		{
			get
			{
				return (string)this.GetValue(NameProperty);
			}
			set
			{
				this.SetValue(NameProperty, value);
			}
		}
		#endregion //NameProperty

		#region ToolTip
		/// <summary>
		/// Identifies the <see cref="ToolTip"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ToolTipProperty = DependencyProperty.Register("ToolTip", typeof(object), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var map = sender as MapElement;
			map.OnPropertyChanged(e.Property, "ToolTip", e.OldValue, e.NewValue);
		}));

		/// <summary>
		/// Gets or sets the content of the map element tool tip.
		/// </summary>
		public object ToolTip
		{
			get
			{
				return this.GetValue(ToolTipProperty);
			}
			set
			{
				this.SetValue(ToolTipProperty, value);
			}
		}

		/// <summary>
		/// Gets the content used as the tool tip for the map element.
		/// </summary>
		public object ActualToolTip
		{
			get
			{
				// Null means not set; any non-null local tooltip, including an empty string, is
				// used as is and hides the layer's tooltip.
				if (this.ToolTip != null)
				{
					return this.ToolTip;
				}

				if (this.Layer != null)
				{
					return this.Layer.ToolTip;
				}

				return null;
			}
		}
        #endregion //ToolTip

		#region Visibility
		/// <summary>
		/// Identifies the <see cref="Visibility"/> dependency property
		/// </summary>
		public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register("Visibility", typeof(System.Windows.Visibility), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			// Also reapplies z-order, since one method handles both.
			element.RefreshVisibilityProperties();

			element.OnPropertyChanged(e.Property, "Visibility", e.OldValue, e.NewValue);
		}));


		/// <summary>
		/// Returns or sets the visibility of a map surface element.
		/// </summary>
		/// <returns>The visibility of a map surface element. If this element is being excluded from rendering by the parent map layer, returns Visibility.Visible. To determine whether this element is visible for rendering use ActualVisibility.</returns>
        public System.Windows.Visibility Visibility
        {
            get
            {
				return (System.Windows.Visibility)this.GetValue(MapElement.VisibilityProperty);
            }
            set
            {
				this.SetValue(MapElement.VisibilityProperty, value);
            }
        }

		/// <summary>
		/// Returns the visibility of the map element as displayed, allowing for parent visibility.
		/// </summary>
		public System.Windows.Visibility ActualVisibility
		{
			get
			{
				return this.Visibility;
			}
		}
        #endregion //Visibility

		#region ZIndex
		/// <summary>
		/// Identifies the <see cref="ZIndex"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ZIndexProperty = DependencyProperty.Register("ZIndex", typeof(int), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			element.RefreshVisibilityProperties();

			element.OnPropertyChanged(e.Property, "ZIndex", e.OldValue, e.NewValue);
		}));

		/// <summary>
		/// Returns or sets a value that determines the ordinal position of a map element in stacking order.
		/// </summary>
		public int ZIndex
        {
            get
            {
				return (int)this.GetValue(ZIndexProperty);
            }
            set
            {
				this.SetValue(ZIndexProperty, value);
            }
        }

		/// <summary>
		/// Returns the effective ZIndex of the map position as used to determine rendering stacking order.
		/// </summary>
		public virtual int ActualZIndex
		{
			get
			{
				return this.ZIndex;
			}
		}
        #endregion //ZIndex
 
        #region ValueTemplateProperty

        internal static readonly DependencyProperty ValueTemplateProperty = DependencyProperty.Register("ValueTemplate", typeof(DataTemplate), typeof(MapElement), new PropertyMetadata(null, new PropertyChangedCallback(OnValueTemplateChanged)));

		/// <summary>
		/// For internal use.
		/// </summary>
		/// <value></value>
		/// <returns></returns>
		public DataTemplate ActualValueTemplate 
		{
			get
			{

				object local = this.ReadLocalValue(MapElement.ValueTemplateProperty);

				if (local == null || local == DependencyProperty.UnsetValue)
				{
					if (this.Layer == null)
					{
						return null;
					}

					return this.Layer.ValueTemplate;
				}
				
				return (DataTemplate)local;
			}
		}

		internal DataTemplate ValueTemplate 
		{
			get
			{
				return (DataTemplate)this.GetValue(MapElement.ValueTemplateProperty);
			}
			set
			{
				this.SetValue(MapElement.ValueTemplateProperty, value);
			}
		}

		internal static void OnValueTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}
        #endregion //ValueTemplateProperty

        #region ValueProperty
        /// <summary>
        /// Identifies the <see cref="Value"/> dependency property
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(MapElement), new PropertyMetadata(
        Double.NaN, 
        delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = sender as MapElement;

            element.OnPropertyChanged(e.Property, "Value", e.OldValue, e.NewValue);

            if (element.Layer != null)
            {
                // The layer is told after the map and PropertyChanged listeners have been
                // notified.
                element.Layer.OnElementValueChanged(element);
            }
        }));


        /// <summary>
        /// Returns or sets the value associated with a map element.
        /// </summary>
        public double Value
        {
            get
            {
                return (double)this.GetValue(MapElement.ValueProperty);
            }
            set
            {
                this.SetValue(MapElement.ValueProperty, value);
            }
        }
        #endregion //ValueProperty

        #region ScaledValueProperty
        /// <summary>
        /// Identifies the <see cref="ScaledValue"/> dependency property
        /// </summary>
        public static readonly DependencyProperty ScaledValueProperty = DependencyProperty.Register("ScaledValue", typeof(double), typeof(MapElement), new PropertyMetadata( 
		Double.NaN,
        delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = sender as MapElement;

			// Fill brushes are recomputed on this change only in Choropleth mode.
			if (element.ActualFillMode == MapFillMode.Choropleth)
			{
				element.RefreshFillProperties();
			}

            element.OnPropertyChanged(e.Property, "ScaledValue", e.OldValue, e.NewValue);
		}));

		/// <summary>
		/// Returns a value, scaled 0 to 1, associated with a map element.
		/// </summary>
		public double ScaledValue
		{
			get
			{
				return (double)this.GetValue(ScaledValueProperty);
			}
            internal set
            {
                this.SetValue(ScaledValueProperty, value);
            }
		}

		#endregion //ScaledValueProperty

        #region ActualFillMode
        public MapFillMode ActualFillMode
        {
            get
            {
                if (this.Layer == null)
                {
                    return MapFillMode.None;
                }

                return this.Layer.FillMode;
            }
        }
        #endregion //ActualFillMode

        #region Caption
        /// <summary>
		/// Identifies the <see cref="Caption"/> dependency property
		/// </summary>
		public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			element.OnPropertyChanged(e.Property, "Caption", e.OldValue, e.NewValue);
		}));


		/// <summary>
		/// Returns or sets the text used as a caption for this map element.
		/// </summary>
		public String Caption
		{
			get
			{
				return this.GetValue(CaptionProperty) as string;
			}
			set
			{
				this.SetValue(CaptionProperty, value);
			}
		}

		/// <summary>
		/// Returns the caption to render for this element.
		/// </summary>
		public virtual string ActualCaption
		{
			get
			{
				// Null means not set; an empty local caption is kept and hides the layer's
				// caption.
				if (this.Caption != null)
				{
					return this.Caption;
				}

				if (this.Layer != null)
				{
					return this.Layer.Caption;
				}

				return null;
			}
		}
        #endregion //Caption

        #region IsSensitive


		/// <summary>
		/// Gets the IsSensistive flag allowing for parent sensitivity.
		/// </summary>
        public virtual bool ActualIsSensitive
        {
            get
            {
                // The element's own flag and the layer's effective flag must both be true; without
                // a layer the element's flag alone decides.
                return this.IsSensitive &&
                    (this.Layer == null || this.Layer.ActualIsSensitive);
            }
        }

        /// <summary>
        /// Identifies the <see cref="IsSensitive"/> dependency property
        /// </summary>
        public static readonly DependencyProperty IsSensitiveProperty = DependencyProperty.Register("IsSensitive", typeof(bool), typeof(MapElement), new PropertyMetadata(true,
        delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = sender as MapElement;
            element.RefreshInteractivityProperties();
            element.OnPropertyChanged(e.Property, "IsSensitive", e.OldValue, e.NewValue);
        }));


		/// <summary>
		/// Returns or sets a value that identifies whether the map element is sensitive to MouseMove and related events.
		/// </summary>
		/// <returns>An indication whether this map element is sensitive to MouseMove and related events. If this element is being excluded from rendering by the parent map layer, returns True. To determine whether this element is visible for rendering use IsSensitive.</returns>
		public virtual bool IsSensitive
		{
			get
			{
				return (bool)this.GetValue(IsSensitiveProperty);
			}
			set
			{
				this.SetValue(IsSensitiveProperty, value);
			}
		}
        #endregion //IsSensitive

        #region IsSelectable

		/// <summary>
		/// Gets the IsSelectable flag allowing for parent siblity.
		/// </summary>
        public virtual bool ActualIsSelectable
        {
            get
            {
                return this.IsSelectable &&
                    (this.Layer == null || this.Layer.ActualIsSelectable);
            }
        }

        /// <summary>
        /// Identifies the <see cref="IsSelectable"/> dependency property
        /// </summary>
        public static readonly DependencyProperty IsSelectableProperty = DependencyProperty.Register("IsSelectable", typeof(bool), typeof(MapElement), new PropertyMetadata(true,
        delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = sender as MapElement;
            element.RefreshInteractivityProperties();
            element.OnPropertyChanged(e.Property, "IsSelectable", e.OldValue, e.NewValue);
        }));


		/// <summary>
		/// Returns or sets a value that identifies whether the element is selectable.
		/// </summary>
        public virtual bool IsSelectable
        {
            get
            {
                return (bool)this.GetValue(IsSelectableProperty);
            }
            set
            {
                this.SetValue(IsSelectableProperty, value);
            }
        }
        #endregion //IsSelectable

        #region IsClickable

		/// <summary>
		/// Gets the IsClickable flag which allows for inheritance from the parent.
		/// </summary>
        public virtual bool ActualIsClickable
        {
            get
            {
                return this.IsClickable &&
                    (this.Layer == null || this.Layer.ActualIsClickable);
            }
        }

        /// <summary>
        /// Identifies the <see cref="IsClickable"/> dependency property
        /// </summary>
        public static readonly DependencyProperty IsClickableProperty = DependencyProperty.Register("IsClickable", typeof(bool), typeof(MapElement), new PropertyMetadata(true,
        delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = sender as MapElement;
            element.RefreshInteractivityProperties();
            element.OnPropertyChanged(e.Property, "IsClickable", e.OldValue, e.NewValue);
        }));


		/// <summary>
		/// Returns or sets a value that identifies whether the element is clickable.
		/// </summary>
        public virtual bool IsClickable
        {
            get
            {
                return (bool)this.GetValue(IsClickableProperty);
            }
            set
            {
                this.SetValue(IsClickableProperty, value);
            }
        }
        #endregion //IsClickable

        #region FontFamily
        /// <summary>
		/// Identifies the <see cref="FontFamily"/> dependency property
		/// </summary>
		public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			element.RefreshTextProperties();

			element.OnPropertyChanged(e.Property, "FontFamily", e.OldValue, e.NewValue);
		}));


		/// <summary>
		/// Returns or sets a font for the label that displays a map element.
		/// </summary>
		public FontFamily FontFamily
		{
			get
			{
				return this.GetValue(FontFamilyProperty) as FontFamily;
			}
			set
			{
				this.SetValue(FontFamilyProperty, value);
			}
		}

		/// <summary>
		/// Returns the actual font family to render for the text of this element.
		/// </summary>
        public virtual FontFamily ActualFontFamily
		{
 
			get
			{
				if (this.FontFamily != null)
				{
					return this.FontFamily;
				}

				if (this.Layer != null)
				{
					return this.Layer.FontFamily;
				}

				return null;
			}
		}
        #endregion //FontFamily

        #region FontSize
        /// <summary>
		/// Identifies the <see cref="FontSize"/> dependency property
		/// </summary>
		public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			element.RefreshTextProperties();

			element.OnPropertyChanged(e.Property, "FontSize", e.OldValue, e.NewValue);
		}));


		/// <summary>
		/// Returns or sets the font size for the label that displays a map element.
		/// </summary>
		public double FontSize
		{
			get
			{
				return (double)this.GetValue(FontSizeProperty);
			}
			set
			{
				this.SetValue(FontSizeProperty, value);
			}
		}

		/// <summary>
		/// Returns the actual font size to render for the text of this element.
		/// </summary>
        public virtual double ActualFontSize
		{
			get
			{
				// Zero counts as unset, being the default of a double dependency property. A local
				// size of 0 therefore still inherits the layer's size, and without a layer the
				// result is 10.
				if (this.FontSize != 0)
				{
					return this.FontSize;
				}

				if (this.Layer != null)
				{
					return this.Layer.FontSize;
				}

				return 10;
			}
		}
        #endregion //FontSize

        #region FontStyle
        /// <summary>
		/// Identifies the <see cref="FontStyle"/> dependency property
		/// </summary>
		public static readonly DependencyProperty FontStyleProperty = DependencyProperty.Register("FontStyle", typeof(FontStyle), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			element.RefreshTextProperties();

			element.OnPropertyChanged(e.Property, "FontStyle", e.OldValue, e.NewValue);
		}));

		/// <summary>
		/// Returns or sets the font style for the label that displays a map element.
		/// </summary>
		public FontStyle FontStyle
		{
			get
			{
				return (FontStyle)this.GetValue(FontStyleProperty);
			}
			set
			{
				this.SetValue(FontStyleProperty, value);
			}
		}
		/// <summary>
		/// Returns the actual font style to render for the text of this element.
		/// </summary>
        public virtual FontStyle ActualFontStyle
		{
			get
			{
				// A local value wins even when it is Normal, so setting Normal explicitly
				// overrides a layer's italic style. Only a Normal that was never set locally falls
				// through to the layer.
				var local = this.ReadLocalValue(FontStyleProperty);

				if (local != DependencyProperty.UnsetValue)
				{
					return (FontStyle)local;
				}

				if (this.FontStyle != FontStyles.Normal)
				{
					return this.FontStyle;
				}

				if (this.Layer != null)
				{
					return this.Layer.FontStyle;
				}

				return FontStyles.Normal;
			}
		}

        #endregion //FontStyle

        #region FontWeight
        /// <summary>
		/// Identifies the <see cref="FontWeight"/> dependency property
		/// </summary>
		public static readonly DependencyProperty FontWeightProperty = DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			element.RefreshTextProperties();

			element.OnPropertyChanged(e.Property, "FontWeight", e.OldValue, e.NewValue);
		}));


		/// <summary>
		/// Returns or sets the font weight for the label that displays a map element.
		/// </summary>
		public FontWeight FontWeight
		{
			get
			{
				return (FontWeight)this.GetValue(FontWeightProperty);
			}
			set
			{
				this.SetValue(FontWeightProperty, value);
			}
		}
		/// <summary>
		/// Returns the actual font weight to render for the text of this element.
		/// </summary>
        public virtual FontWeight ActualFontWeight
		{
			get
			{
				// Same order as ActualFontStyle: local value, then a non-Normal effective value,
				// then the layer, then Normal.
				var local = this.ReadLocalValue(FontWeightProperty);

				if (local != DependencyProperty.UnsetValue)
				{
					return (FontWeight)local;
				}

				if (this.FontWeight != FontWeights.Normal)
				{
					return this.FontWeight;
				}

				if (this.Layer != null)
				{
					return this.Layer.FontWeight;
				}

				return FontWeights.Normal;
			}
		}
        #endregion //FontWeight

        #region Foreground
        /// <summary>
		/// Identifies the <see cref="Foreground"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(System.Windows.Media.Brush), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			element.RefreshTextProperties();

			element.OnPropertyChanged(e.Property, "Foreground", e.OldValue, e.NewValue);
		}));


		/// <summary>
		/// Returns or sets a brush that is used to fill text labels for this element.
		/// </summary>
		public System.Windows.Media.Brush Foreground
		{
			get
			{
                return (Brush)this.GetValue(ForegroundProperty);
			}
			set
			{
				this.SetValue(ForegroundProperty, value);
			}
		}
		/// <summary>
		/// Returns the actual brush used to fill test labels for this element, allowing for parent inheritence.
		/// </summary>
        public virtual System.Windows.Media.Brush ActualForeground
		{
			get
			{
                if (this.Foreground != null)
				{
					return this.Foreground;
				}

				if (this.Layer != null)
				{
					return this.Layer.Foreground;
				}

				return null;
			}
		}
        #endregion //Foreground



        #region ShadowFill
        /// <summary>
		/// Identifies the <see cref="ShadowFill"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ShadowFillProperty = DependencyProperty.Register("ShadowFill", typeof(System.Windows.Media.Brush), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			element.RefreshShadowProperties();

			// The line above may create or remove shadow parts, so visibility and z-order are
			// reapplied afterwards to cover them.
			element.RefreshVisibilityProperties();

			element.OnPropertyChanged(e.Property, "ShadowFill", e.OldValue, e.NewValue);
		}));


		/// <summary>
		/// Returns or sets a shadow brush to use for element drawing in this map layer.
		/// </summary>
		public System.Windows.Media.Brush ShadowFill
		{
			get
			{
				return (Brush)this.GetValue(ShadowFillProperty);
			}
			set
			{
				this.SetValue(ShadowFillProperty, value);
			}
		}
		/// <summary>
		/// Returns the actual shadow fill to render for this element.
		/// </summary>
        public virtual System.Windows.Media.Brush ActualShadowFill
		{
			get
			{
                if (this.ShadowFill != null)
				{
					return this.ShadowFill;
				}

				if (this.Layer != null)
				{
					return this.Layer.ShadowFill;
				}

				return null;
			}
		}
        #endregion //ShadowFill

        #region ActualShadowStroke
        /// <summary>
        /// Returns the actual shadow stroke to apply to rendered regions.
        /// </summary>
        public virtual System.Windows.Media.Brush ActualShadowStroke
        {
            get
            {
                // A local ShadowFill gives a stroke at half its opacity, so 0.8 becomes 0.4,
                // applied to the brush returned by BrushUtil.Duplicate. Otherwise the layer's
                // ShadowStroke is used, or null without a layer.
                var localFill = ReadLocalValue(ShadowFillProperty);
                
                Brush shadowStroke = null;

                if ( localFill != null && localFill != DependencyProperty.UnsetValue)
                {
                    shadowStroke = BrushUtil.Duplicate(localFill as Brush);

                    shadowStroke.Opacity = shadowStroke.Opacity * 0.5;
                }
                else
                {
                    shadowStroke = this.Layer != null ? this.Layer.ShadowStroke : null;
                }

                return shadowStroke;
            }
        }
        #endregion //ActualShadowStroke

        #region ShadowOffset
        /// <summary>
		/// Identifies the <see cref="ShadowOffset"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ShadowOffsetProperty = DependencyProperty.Register("ShadowOffset", typeof(Point), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			element.RefreshShadowProperties();

			// Same order as for ShadowFill: shadow parts first, then their visibility and z-order.
			element.RefreshVisibilityProperties();

			element.OnPropertyChanged(e.Property, "ShadowOffset", e.OldValue, e.NewValue);
		}));


		/// <summary>
		/// Returns or sets an offset at which to render a shadow for this element.
		/// </summary>
		public Point ShadowOffset
		{
			get
			{
				return (Point)this.GetValue(ShadowOffsetProperty);
			}
			set
			{
				this.SetValue(ShadowOffsetProperty, value);
			}
		}
		/// <summary>
		/// Returns the actual offset at which element shadows  are to be rendered.
		/// </summary>
        public virtual Point ActualShadowOffset
		{
			get
			{
				// A local value wins even when it is (0,0), so an explicit (0,0) switches off the
				// layer's shadow for this element.
				var local = this.ReadLocalValue(ShadowOffsetProperty);

				if (local != DependencyProperty.UnsetValue)
				{
					return (Point)local;
				}

				if (this.ShadowOffset != new Point(0,0))
				{
					return this.ShadowOffset;
				}

				if (this.Layer != null)
				{
					return this.Layer.ShadowOffset;
				}

				return new Point(0 , 0);
			}
		}
        #endregion //ShadowOffset

        #region Fill
        /// <summary>
		/// Identifies the <see cref="Fill"/> dependency property
		/// </summary>
		public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(System.Windows.Media.Brush), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			element.RefreshFillProperties();

			element.OnPropertyChanged(e.Property, "Fill", e.OldValue, e.NewValue);
		}));

		/// <summary>
		/// Returns or sets a brush used to render regions and symbols in a map layer.
		/// </summary>
		public System.Windows.Media.Brush Fill
		{
			get
			{
                return (Brush)this.GetValue(FillProperty);
			}
			set
			{
				this.SetValue(FillProperty, value);
			}
		}
		/// <summary>
		/// Returns the actual brush used to render regions in this layer allowing for parent inheritence.
		/// </summary>
        public virtual System.Windows.Media.Brush ActualFill
		{
			get
			{
                // A local Fill always wins. Without one, the layer's FillMode picks the brush: the
                // layer's Fill, a brush from this element's fixed random number, or a brush scaled
                // from Value. With no layer, or a mode not listed, the result is the null Fill.
                if (this.Fill == null && this.Layer != null)
				{
					switch (this.ActualFillMode)
					{
						case MapFillMode.None:
							return this.Layer.Fill;

						case MapFillMode.RandomInterpolate:
							return this.Layer.GetRandomInterpolateBrush(this.randomNumber);

						case MapFillMode.RandomSelect:
							return this.Layer.GetRandomSelectBrush(this.randomNumber);

						case MapFillMode.Choropleth:
							return this.Layer.GetScaledBrush(this.Value);
					}
				}

				return this.Fill;
			}
		}
        #endregion //Fill

        #region Stroke
        /// <summary>
		/// Identifies the <see cref="Stroke"/> dependency property
		/// </summary>
		public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(System.Windows.Media.Brush), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
            var element = sender as MapElement;

            element.RefreshStrokeProperties();

			element.OnPropertyChanged(e.Property, "Stroke", e.OldValue, e.NewValue);
		}));


		/// <summary>
		/// Returns or sets a stroke to use for element rendering.
		/// </summary>
		public System.Windows.Media.Brush Stroke
		{
			get
			{
				return (Brush)this.GetValue(StrokeProperty);
			}
			set
			{
				this.SetValue(StrokeProperty, value);
			}
		}
		/// <summary>
		/// Returns an actual brush used to render strokes in this element allowing for inherited properties.
		/// </summary>
        public virtual System.Windows.Media.Brush ActualStroke
		{
			get
			{
                if (this.Stroke != null)
				{
					return this.Stroke;
				}

				if (this.Layer != null)
				{
					return this.Layer.Stroke;
				}

				return null;
			}
		}
        #endregion //Stroke


        #region StrokeDashArray
        /// <summary>
		/// Identifies the <see cref="StrokeDashArray"/> dependency property
		/// </summary>
		public static readonly DependencyProperty StrokeDashArrayProperty = DependencyProperty.Register("StrokeDashArray", typeof(System.Windows.Media.DoubleCollection), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			element.RefreshStrokeProperties();

			element.OnPropertyChanged(e.Property, "StrokeDashArray", e.OldValue, e.NewValue);
		}));

		/// <summary>
		/// Returns or sets the pattern of dashes and gaps that is used to outline element shapes.
		/// </summary>
		public System.Windows.Media.DoubleCollection StrokeDashArray
		{
			get
			{
				return (DoubleCollection)this.GetValue(StrokeDashArrayProperty);
			}
			set
			{
				this.SetValue(StrokeDashArrayProperty, value);
			}
		}
		/// <summary>
		/// Returns an actual pattern of dashes and gaps that is used to outline element shapes allowing for inherited properties from parents.
		/// </summary>
        public virtual System.Windows.Media.DoubleCollection ActualStrokeDashArray
		{
			get
			{
                if (this.StrokeDashArray != null)
				{
					return this.StrokeDashArray;
				}

				if (this.Layer != null)
				{
                    // The layer's array goes through ShapeUtil.Duplicate before reaching a shape;
                    // a local array is returned as is.
                    return ShapeUtil.Duplicate(this.Layer.StrokeDashArray);
				}

				return null;
			}
		}
        #endregion //StrokeDashArray

        #region StrokeDashCap
        /// <summary>
		/// Identifies the <see cref="StrokeDashCap"/> dependency property
		/// </summary>
		public static readonly DependencyProperty StrokeDashCapProperty = DependencyProperty.Register("StrokeDashCap", typeof(System.Windows.Media.PenLineCap), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			element.RefreshStrokeProperties();

			element.OnPropertyChanged(e.Property, "StrokeDashCap", e.OldValue, e.NewValue);
		}));


		/// <summary>
		/// Returns or sets how the ends of dashes that are drawn within the Stroke are drawn.
		/// </summary>
        public System.Windows.Media.PenLineCap StrokeDashCap
        {
            get
            {
				return (PenLineCap)this.GetValue(StrokeDashCapProperty);
            }
            set
            {
				this.SetValue(StrokeDashCapProperty, value);
            }
        }
		/// <summary>
		/// Returns the way in which the ends of dashes that are drawn within the Stroke are drawn, allowing for inherited properties from parents.
		/// </summary>
        public virtual System.Windows.Media.PenLineCap ActualStrokeDashCap
        {
            get
            {
				// Local value first, even if Flat, then a non-Flat effective value, then the
				// layer, then Flat.
				var local = this.ReadLocalValue(StrokeDashCapProperty);

				if (local != DependencyProperty.UnsetValue)
				{
					return (PenLineCap)local;
				}

				if (this.StrokeDashCap != PenLineCap.Flat)
				{
					return this.StrokeDashCap;
				}

				if (this.Layer != null)
				{
					return this.Layer.StrokeDashCap;
				}

				return PenLineCap.Flat;
            }
        }
        #endregion //StrokeDashCap

        #region StrokeStartLineCap
        /// <summary>
		/// Identifies the <see cref="StrokeStartLineCap"/> dependency property
		/// </summary>
		public static readonly DependencyProperty StrokeStartLineCapProperty = DependencyProperty.Register("StrokeStartLineCap", typeof(System.Windows.Media.PenLineCap), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			element.RefreshStrokeProperties();

			element.OnPropertyChanged(e.Property, "StrokeStartLineCap", e.OldValue, e.NewValue);
		}));

		/// <summary>
		/// Returns or sets how the start of the Stroke is drawn.
		/// </summary>
        public System.Windows.Media.PenLineCap StrokeStartLineCap
        {
            get
            {
				return (PenLineCap)this.GetValue(StrokeStartLineCapProperty);
            }
            set
            {
				this.SetValue(StrokeStartLineCapProperty, value);
            }
        }
		/// <summary>
		/// Returns the way in which the start of the Stroke is drawn allowing for inherited properties from parent.
		/// </summary>
        public virtual System.Windows.Media.PenLineCap ActualStrokeStartLineCap
        {
            get
            {
				// Local value first, even if Flat, then a non-Flat effective value, then the
				// layer, then Flat.
				var local = this.ReadLocalValue(StrokeStartLineCapProperty);

				if (local != DependencyProperty.UnsetValue)
				{
					return (PenLineCap)local;
				}
				
				if (this.StrokeStartLineCap != PenLineCap.Flat)
				{
					return this.StrokeStartLineCap;
				}

				if (this.Layer != null)
				{
					return this.Layer.StrokeStartLineCap;
				}

				return PenLineCap.Flat;
            }
        }
        #endregion //StrokeStartLineCap

        #region StrokeEndLineCap
        /// <summary>
		/// Identifies the <see cref="StrokeEndLineCap"/> dependency property
		/// </summary>
        public static readonly DependencyProperty StrokeEndLineCapProperty = DependencyProperty.Register("StrokeEndLineCap", typeof(System.Windows.Media.PenLineCap), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			element.RefreshStrokeProperties();

			element.OnPropertyChanged(e.Property, "StrokeEndLineCap", e.OldValue, e.NewValue);
		}));

		/// <summary>
		/// Returns or sets how the end of the Stroke is drawn.
		/// </summary>
        public System.Windows.Media.PenLineCap StrokeEndLineCap
        {
            get
            {
				return (PenLineCap)this.GetValue(StrokeEndLineCapProperty);
            }
            set
            {
				this.SetValue(StrokeEndLineCapProperty, value);
            }
        }
		/// <summary>
		/// Returns the way in which the end of the Stroke is drawn allowing for inherited properties from parent.
		/// </summary>
        public virtual System.Windows.Media.PenLineCap ActualStrokeEndLineCap
        {
            get
            {
				// Local value first, even if Flat, then a non-Flat effective value, then the
				// layer, then Flat.
				var local = this.ReadLocalValue(StrokeEndLineCapProperty);

				if (local != DependencyProperty.UnsetValue)
				{
					return (PenLineCap)local;
				}

				if (this.StrokeEndLineCap != PenLineCap.Flat)
				{
					return this.StrokeEndLineCap;
				}

				if (this.Layer != null)
				{
					return this.Layer.StrokeEndLineCap;
				}

				return PenLineCap.Flat;
            }
        }
        #endregion //StrokeEndLineCap

        #region StrokeLineJoin
        /// <summary>
		/// Identifies the <see cref="StrokeLineJoin"/> dependency property
		/// </summary>
		public static readonly DependencyProperty StrokeLineJoinProperty = DependencyProperty.Register("StrokeLineJoin", typeof(System.Windows.Media.PenLineJoin), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			element.RefreshStrokeProperties();

			element.OnPropertyChanged(e.Property, "StrokeLineJoin", e.OldValue, e.NewValue);
		}));

		/// <summary>
		/// Returns or sets the type of joint that is used at the vertices of a Shape
		/// </summary>
        public System.Windows.Media.PenLineJoin StrokeLineJoin
        {
            get
            {
				return (PenLineJoin)this.GetValue(StrokeLineJoinProperty);
            }
            set
            {
				this.SetValue(StrokeLineJoinProperty, value);
            }
        }
		/// <summary>
		/// Returns the type of joint that is used at the vertices of a Shape, allowing for inherited properties from parent.
		/// </summary>
        public virtual System.Windows.Media.PenLineJoin ActualStrokeLineJoin
        {
            get
            {
				// Local value first, even if Miter, then a non-Miter effective value, then the
				// layer, then Miter.
				var local = this.ReadLocalValue(StrokeLineJoinProperty);

				if (local != DependencyProperty.UnsetValue)
				{
					return (PenLineJoin)local;
				}

				if (this.StrokeLineJoin != PenLineJoin.Miter)
				{
					return this.StrokeLineJoin;
				}

				if (this.Layer != null)
				{
					return this.Layer.StrokeLineJoin;
				}

				return PenLineJoin.Miter;
            }
        }
        #endregion //StrokeLineJoin

        #region StrokeMiterLimit
        /// <summary>
		/// Identifies the <see cref="StrokeMiterLimit"/> dependency property
		/// </summary>
		public static readonly DependencyProperty StrokeMiterLimitProperty = DependencyProperty.Register("StrokeMiterLimit", typeof(double), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			element.RefreshStrokeProperties();

			element.OnPropertyChanged(e.Property, "StrokeMiterLimit", e.OldValue, e.NewValue);
		}));

		/// <summary>
		/// Returns or sets the limit within which a miter joint can fall before it is truncated.
		/// </summary>
        public double StrokeMiterLimit
        {
            get
            {
				return (double)this.GetValue(StrokeMiterLimitProperty);
            }
            set
            {
				this.SetValue(StrokeMiterLimitProperty, value);
            }
        }
		/// <summary>
		/// Returns the limit within which a miter joint can fall before it is truncated, allowing for inherited properties from parent.
		/// </summary>
        public virtual double ActualStrokeMiterLimit
        {
            get
            {
				// Zero counts as unset, falling through to the layer and then to 0.
				if (this.StrokeMiterLimit != 0)
				{
					return this.StrokeMiterLimit;
				}

				if (this.Layer != null)
				{
					return this.Layer.StrokeMiterLimit;
				}

				return 0;
            }
        }
        #endregion //StrokeMiterLimit

        #region StrokeThickness
        /// <summary>
		/// Identifies the <see cref="StrokeThickness"/> dependency property
		/// </summary>
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(MapElement), new PropertyMetadata(
		delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as MapElement;

			element.RefreshStrokeProperties();

			element.OnPropertyChanged(e.Property, "StrokeThickness", e.OldValue, e.NewValue);
		}));

		/// <summary>
		/// Returns or sets the stroke thickness for drawing element outlines.
		/// </summary>
        public double StrokeThickness
        {
            get
            {
				return (double)this.GetValue(StrokeThicknessProperty);
            }
            set
            {
				this.SetValue(StrokeThicknessProperty, value);
            }
        }
		/// <summary>
		/// Returns the stroke thickness for drawing element outlines, allowing for inherited properties from parent.
		/// </summary>
        public virtual double ActualStrokeThickness
		{
			get
			{
				// Zero counts as unset, so a local thickness of 0 still inherits the layer's
				// thickness; without a layer the result is 1.
				if (this.StrokeThickness != 0)
				{
					return this.StrokeThickness;
				}

				if (this.Layer != null)
				{
					return this.Layer.StrokeThickness;
				}

				return 1;
			}
        }

		#endregion //StrokeThickness		

		#endregion //Properties

        #region Events

        #region MouseLeftButtonUp

        /// <summary>
        /// The mouse and focus handlers assume the element sits in a layer attached to a map. They
        /// dispatch to its state machine with this element as the source.
        /// </summary>
        internal void Visual_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.Layer.Map.StateMachine.Dispatch(MapStateTrigger.Element_MouseLeftButtonUp, this, e);
        }
        #endregion //MouseLeftButtonUp

        #region MouseLeftButtonDown

        internal void Visual_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Layer.Map.StateMachine.Dispatch(MapStateTrigger.Element_MouseLeftButtonDown, this, e);
        }
        #endregion //MouseLeftButtonDown

        #region MouseLeave

        internal void Visual_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Layer.Map.StateMachine.Dispatch(MapStateTrigger.Element_MouseLeave, this, e);
        }
        #endregion //MouseLeave

        #region MouseEnter

        internal void Visual_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Layer.Map.StateMachine.Dispatch(MapStateTrigger.Element_MouseEnter, this, e);
        }
        #endregion //MouseEnter

        #region MouseMove

        internal void Visual_MouseMove(object sender, MouseEventArgs e)
        {
            this.Layer.Map.StateMachine.Dispatch(MapStateTrigger.Element_MouseMove, this, e);
        }
        #endregion //MouseMove

        #region GotFocus

        internal void Visual_GotFocus(object sender, RoutedEventArgs e)
        {
            this.Layer.Map.StateMachine.Dispatch(MapStateTrigger.Element_GotFocus, this, e);
        }
        #endregion //GotFocus

        #region LostFocus

        internal void Visual_LostFocus(object sender, RoutedEventArgs e)
        {
            this.Layer.Map.StateMachine.Dispatch(MapStateTrigger.Element_LostFocus, this, e);
        }
        #endregion //LostFocus

        #region LostMouseCapture

        internal void Visual_LostMouseCapture(object sender, RoutedEventArgs e)
        {
            this.Layer.Map.StateMachine.Dispatch(MapStateTrigger.Element_LostMouseCapture, this, e);
        }
        #endregion //LostMouseCapture

        internal bool CaptureMouse()
        {
            // Returns false when there is no rendered shape, without attempting capture.
            return this.Visual != null && this.Visual.Shape != null && this.Visual.Shape.CaptureMouse();
        }

        internal void ReleaseMouseCapture()
        {
            if (this.Visual != null && this.Visual.Shape != null)
            {
                this.Visual.Shape.ReleaseMouseCapture();
            }
        }

        #endregion //Events

        #region Rendering

        #region CullFlag

        internal MapCullFlag CullFlag { get; set; }

        #endregion //CullFlag

        #region Visual

        /// <summary>
        /// Gets or sets the visual elements associated with this MapElement.
        /// </summary>
        internal MapElementVisual Visual { get; set; }

        #endregion //Visual

        #region Cull

        /// <summary>
        /// Evaluates the degree to which this element is visible within the viewport.
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        internal virtual MapCullFlag Cull(Rect rect)
        {
            // Fully inside the viewport gives Contains, partly inside gives Intersects, and
            // anything else gives Culled. Either way the element is also Culled when the viewport
            // area is not greater than Layer.Resolution: a 10 by 10 viewport (area 100) with
            // Resolution 100 culls everything. The result is stored in CullFlag as well as
            // returned, and Layer must not be null.
            if (rect.Contains(this.WorldRect))
            {
                return this.CullFlag = 
                    ( rect.GetArea() > this.Layer.Resolution ) 
                    ?  MapCullFlag.Contains 
                    :  MapCullFlag.Culled;
            }
            else if (rect.IntersectsWith(this.WorldRect))
            {
                return this.CullFlag = 
                    ( rect.GetArea() > this.Layer.Resolution ) 
                    ?  MapCullFlag.Intersects 
                    :  MapCullFlag.Culled;
            }

            return this.CullFlag = MapCullFlag.Culled;
        }

		#endregion //Cull

		#region Render
		/// <summary>
		/// Creates the visual elements for this element.
		/// </summary>
		internal abstract void RenderOverride();

		internal virtual void Render()
		{
			if (this.Visual != null)
			{
				// An existing visual is torn down first so its event handlers and canvas children
				// are not left attached next to the new ones.
				this.Derender();
				this.Visual = null;
			}

			// If RenderOverride leaves Visual null, every Refresh call below returns without doing
			// anything.
			this.RenderOverride();

			if (this.Visual != null && this.Visual.Shape != null)
			{
				this.Visual.Shape.MouseLeftButtonUp += new MouseButtonEventHandler(Visual_MouseLeftButtonUp);
				this.Visual.Shape.MouseLeftButtonDown += new MouseButtonEventHandler(Visual_MouseLeftButtonDown);
				this.Visual.Shape.MouseMove += new MouseEventHandler(Visual_MouseMove);
				this.Visual.Shape.MouseEnter += new MouseEventHandler(Visual_MouseEnter);
				this.Visual.Shape.MouseLeave += new MouseEventHandler(Visual_MouseLeave);
				this.Visual.Shape.LostMouseCapture += new MouseEventHandler(Visual_LostMouseCapture);
				
				// Layer must be set here; the shape joins the canvas only after its handlers are
				// attached.
				this.Layer.ShapeCanvas.Children.Add(this.Visual.Shape);
			}

			if (this.Visual != null && this.Visual.TextBlocks != null)
			{
				foreach (var block in this.Visual.TextBlocks)
				{
					this.Layer.TextCanvas.Children.Add(block.Element);
				}

				// Caption text is assigned here, so each block holds its text when the placer
				// measures it later.
				this.RefreshCaptionText();
			}


			this.RefreshTextProperties();
			// This runs after RenderOverride so any shadow shape is built from the new shape's
			// geometry. It also runs before RefreshVisibilityProperties so new shadow parts get
			// visibility and z-order in the same pass.
			this.RefreshShadowProperties();
			this.RefreshStrokeProperties();
			this.RefreshFillProperties();
			this.RefreshVisibilityProperties();
			this.RefreshInteractivityProperties();
			this.RefreshToolTip();
			this.RefreshValueViewer();
		}
		#endregion //Render

		#region Derender
		internal virtual void Derender()
		{
			if (this.Visual != null && this.Visual.HoverStoryboard != null)
			{
				this.Visual.HoverStoryboard.End();
				this.Visual.HoverStoryboard = null;
			}

			if (this.Visual != null && this.Visual.Shape != null)
			{
				// The tooltip is hidden and its DataContext cleared before the shape goes, as in
				// the replacement step of RefreshToolTip.
				var toolTip = System.Windows.Controls.ToolTipService.GetToolTip(this.Visual.Shape);

				if (toolTip is FrameworkElement)
				{
					var frameworkElement = toolTip as FrameworkElement;

					if (frameworkElement.Parent is ToolTip)
					{
						(frameworkElement.Parent as ToolTip).Visibility = Visibility.Collapsed;
					}
				}

				if (toolTip is ToolTip)
				{
					(toolTip as ToolTip).Visibility = Visibility.Collapsed;
				}

				if (toolTip is ContentControl)
				{
					(toolTip as ContentControl).DataContext = null;
				}



				// Removing with new delegate instances works because delegates compare equal when
				// target and method match. This list must mirror the subscriptions in Render.
				this.Visual.Shape.MouseLeftButtonUp -= new MouseButtonEventHandler(Visual_MouseLeftButtonUp);
				this.Visual.Shape.MouseLeftButtonDown -= new MouseButtonEventHandler(Visual_MouseLeftButtonDown);
				this.Visual.Shape.MouseMove -= new MouseEventHandler(Visual_MouseMove);
				this.Visual.Shape.MouseEnter -= new MouseEventHandler(Visual_MouseEnter);
				this.Visual.Shape.MouseLeave -= new MouseEventHandler(Visual_MouseLeave);
				this.Visual.Shape.LostMouseCapture -= new MouseEventHandler(Visual_LostMouseCapture);


				this.Layer.ShapeCanvas.Children.Remove(this.Visual.Shape);
				this.Visual.Shape = null;
			}


			if (this.Visual != null && this.Visual.ShadowShape != null)
			{
				this.Layer.ShapeCanvas.Children.Remove(this.Visual.ShadowShape);
				this.Visual.ShadowShape = null;
			}

			if (this.Visual != null && this.Visual.TextBlocks != null)
			{
				foreach (var block in this.Visual.TextBlocks)
				{
					if (block.ShadowElement != null)
					{
						this.Layer.TextCanvas.Children.Remove(block.ShadowElement);
					}

					this.Layer.TextCanvas.Children.Remove(block.Element);
				}

				this.Visual.TextBlocks = null;
			}


			if (this.Visual != null && this.Visual.ValueViewer != null)
			{
				this.Visual.ValueViewer.DataContext = null;
				this.Layer.TextCanvas.Children.Remove(this.Visual.ValueViewer);
				this.Visual.ValueViewer = null;
			}

			// Visual is always null after this call, whichever parts existed.
			this.Visual = null;
		}
		#endregion //Derender

		#region RefreshRenderTransformProperties
		internal void RefreshRenderTransformProperties()
        {
        }
        #endregion //RefreshRenderTransformProperties

        #region RefreshInteractivityProperties
        internal void RefreshInteractivityProperties()
        {
            if (this.Visual != null && this.Visual.Shape != null)
            {
                // Only sensitivity affects hit testing here. IsSelectable and IsClickable changes
                // also call this method but do not change what it sets.
                this.Visual.Shape.IsHitTestVisible = this.ActualIsSensitive;
            }
        }
        #endregion //RefreshInteractivityProperties

        #region RefreshVisibilityProperties
        internal void RefreshVisibilityProperties()
        {
            // Each part is stacked at ActualZIndex plus a fixed offset: shadow 0, shape 1, text
            // shadow 3, text 4. With ZIndex 20 that gives 20, 21, 23 and 24, so the element's text
            // always sits above its shapes.
            var zIndex = this.ActualZIndex;
            var zOrderShadow = 0;
            var zOrderShape = 1;
            var zOrderTextShadow = 3;
            var zOrderTextShape = 4;

            if (this.Visual != null && this.Visual.Shape != null)
            {
                this.Visual.Shape.Visibility = this.ActualVisibility;
                Canvas.SetZIndex(this.Visual.Shape, zIndex + zOrderShape);
            }

            if (this.Visual != null && this.Visual.ShadowShape != null)
            {
                this.Visual.ShadowShape.Visibility = this.ActualVisibility;
                Canvas.SetZIndex(this.Visual.ShadowShape, zIndex + zOrderShadow);
            }

            if (this.Visual != null && this.Visual.TextBlocks != null)
            {
                foreach (var block in this.Visual.TextBlocks)
                {
                    block.Element.Visibility = this.ActualVisibility;
                    Canvas.SetZIndex(block.Element, zIndex + zOrderTextShape);

                    if (block.ShadowElement != null)
                    {
                        block.ShadowElement.Visibility = this.ActualVisibility;
                        Canvas.SetZIndex(block.ShadowElement, zIndex + zOrderTextShadow);
                    }
                }
            }
        }
        #endregion //RefreshVisibilityProperties

        #region RefreshTextProperties
        internal void RefreshTextProperties()
        {
            // Text is scaled by 1 over ViewportScale about each block's top-left corner, as the
            // value viewer is, so the box a block is placed by is the box drawn: at ViewportScale 2
            // a 40 by 10 block shows 20 by 5. Hit testing is switched off so text never receives
            // mouse input.
            if (this.Visual != null && this.Visual.TextBlocks != null && this.Layer.ViewportScale > 0)
            {
                foreach (var block in this.Visual.TextBlocks)
                {
                    block.Element.IsHitTestVisible = false;

                    block.Element.FontFamily = this.ActualFontFamily;
                    block.Element.FontWeight = this.ActualFontWeight;
                    block.Element.FontStyle = this.ActualFontStyle;
                    block.Element.Foreground = this.ActualForeground;
                    block.Element.FontSize = this.ActualFontSize;

                    var transform = new ScaleTransform();

                    transform.ScaleX = transform.ScaleY = 1 / this.Layer.ViewportScale;

                    block.Element.RenderTransform = transform;

                    if (block.ShadowElement != null)
                    {
                        block.ShadowElement.IsHitTestVisible = false;
                        block.ShadowElement.FontFamily = block.Element.FontFamily;
                        block.ShadowElement.FontWeight = block.Element.FontWeight;
                        block.ShadowElement.FontStyle = block.Element.FontStyle;
                        // The shadow block shares the main block's transform instance.
                        block.ShadowElement.RenderTransform = transform;
                        block.ShadowElement.FontSize = this.ActualFontSize;
                    }

                }
            }
        }
        #endregion //RefreshTextProperties

        #region RefreshShadowProperties
        internal void RefreshShadowProperties()
        {
            if (this.Visual == null)
            {
                return;
            }

            var shadowOffset = this.ActualShadowOffset;
            var shadowFill = this.ActualShadowFill;

            // A shadow is shown only when the offset has no NaN and is not (0,0), and the brush is
            // set with non-zero opacity. Otherwise the code after the if block removes any
            // existing shadow parts.
            var needShadows =
                (!double.IsNaN(shadowOffset.X) &&
                !double.IsNaN(shadowOffset.Y) &&
                (shadowOffset.X != 0 || shadowOffset.Y != 0) &&
                shadowFill != null && shadowFill.Opacity != 0d);

            // A zero or negative ViewportScale also takes the removal path, since the shadow scale
            // divides by it.
            if ( needShadows && this.Layer.ViewportScale > 0 )
            {
                // Offsets and thicknesses are divided by the viewport scale; at ViewportScale 4 an
                // offset of (8, 8) becomes (2, 2).
                var shadowScale = 1 / this.Layer.ViewportScale;

                if (this.Visual.TextBlocks != null)
                {
                    foreach (var block in this.Visual.TextBlocks)
                    {
                        // The shadow text block is created on first need and takes the main
                        // block's current font, text and scale transform. RefreshTextProperties
                        // and RefreshCaptionText keep those in step when they run again.
                        if (block.ShadowElement == null)
                        {
                            block.ShadowElement = new TextBlock();

                            block.ShadowElement.IsHitTestVisible = false;

                            block.ShadowElement.FontFamily = block.Element.FontFamily;
                            block.ShadowElement.FontWeight = block.Element.FontWeight;
                            block.ShadowElement.FontStyle = block.Element.FontStyle;

                            block.ShadowElement.Text = block.Element.Text;
                            block.ShadowElement.FontSize = block.Element.FontSize;
                            block.ShadowElement.RenderTransform = block.Element.RenderTransform;

                            this.Layer.TextCanvas.Children.Add(block.ShadowElement);
                        }

                        // The text shadow offset is stored on the block in scaled units; the block
                        // itself is not moved here.
                        block.ShadowOffset = new System.Windows.Point()
                            {
                                X = shadowOffset.X * shadowScale,
                                Y = shadowOffset.Y * shadowScale,
                            };

						block.ShadowElement.Foreground = shadowFill;
                    }
                }

                if ( this.Visual.Shape != null )
                {
                    // The shadow shape is built only once, from the geometry the shape has at that
                    // moment. Later calls update its brushes and transform but not its geometry.
                    if (this.Visual.ShadowShape == null)
                    {
                        if (this.Visual.Shape is Polygon)
                        {
                            this.Visual.ShadowShape = new Polygon()
                            {
                                Points = ShapeUtil.Duplicate((this.Visual.Shape as Polygon).Points),
                            };
                        }

                        if (this.Visual.Shape is Polyline)
                        {
                            this.Visual.ShadowShape = new Polyline()
                            {
                                Points = ShapeUtil.Duplicate((this.Visual.Shape as Polyline).Points),
                            };
                        }

                        if (this.Visual.Shape is Path)
                        {
                            this.Visual.ShadowShape = new Path()
                            {
                                Data = GeometryUtil.Duplicate((this.Visual.Shape as Path).Data),
                            };
                        }

                        if ( this.Visual.ShadowShape != null )
						{
							this.Visual.ShadowShape.StrokeMiterLimit = 0;
						}
                        this.Layer.ShapeCanvas.Children.Add(this.Visual.ShadowShape);
                    }

                    // A PathElement's visible colour is carried by Stroke (see
                    // RefreshFillProperties), so its shadow is a stroke at the element's own
                    // thickness. Other shapes get a filled shadow with an outline of 3 before
                    // scaling.
                    if (this is PathElement)
                    {
                        this.Visual.ShadowShape.Fill = null;
                        this.Visual.ShadowShape.Stroke = shadowFill;
                        this.Visual.ShadowShape.StrokeThickness = this.ActualStrokeThickness * shadowScale;
                    }
                    else
                    {
                        this.Visual.ShadowShape.Fill = shadowFill;
                        this.Visual.ShadowShape.Stroke = this.ActualShadowStroke;
                        this.Visual.ShadowShape.StrokeThickness = 3 * shadowScale;
                    }

					this.Visual.ShadowShape.IsHitTestVisible = false;

					this.Visual.ShadowShape.RenderTransform = new TranslateTransform()
                    {
                        X = shadowOffset.X * shadowScale,
                        Y = shadowOffset.Y * shadowScale,
                    };
                }

                return;
            }

            if (this.Visual.TextBlocks != null)
            {
                foreach (var block in this.Visual.TextBlocks)
                {
                    if (block.ShadowElement != null)
                    {
                        this.Layer.TextCanvas.Children.Remove(block.ShadowElement);
                        block.ShadowElement = null;
                    }
                }
            }

            if (this.Visual.ShadowShape != null)
            {
                this.Layer.ShapeCanvas.Children.Remove(this.Visual.ShadowShape);
                this.Visual.ShadowShape = null;
            }
        }
        #endregion //RefreshShadowProperties

        #region RefreshStrokeProperties
        internal void RefreshStrokeProperties()
        {
            if (this.Visual != null && this.Visual.Shape != null && this.Layer.ViewportScale > 0)
            {
                // Miter limit and thickness are divided by ViewportScale: at ViewportScale 2 a
                // thickness of 3 becomes 1.5. A zero or negative scale skips the whole update.
                var scale = 1 / this.Layer.ViewportScale;

                // For a PathElement, Stroke carries the fill brush set by RefreshFillProperties,
                // and setting it here would overwrite that.
                if (!(this is PathElement))
                {
                    this.Visual.Shape.Stroke = this.ActualStroke;
                }

                this.Visual.Shape.StrokeDashArray = this.ActualStrokeDashArray;
                this.Visual.Shape.StrokeDashCap = this.ActualStrokeDashCap;
                this.Visual.Shape.StrokeEndLineCap = this.ActualStrokeEndLineCap;
                this.Visual.Shape.StrokeLineJoin = this.ActualStrokeLineJoin;
                this.Visual.Shape.StrokeMiterLimit = this.ActualStrokeMiterLimit * scale;
                this.Visual.Shape.StrokeStartLineCap = this.ActualStrokeStartLineCap;
                this.Visual.Shape.StrokeThickness = this.ActualStrokeThickness * scale;
            }
        }
        #endregion //RefreshStrokeProperties

        #region RefreshFillProperties
        internal void RefreshFillProperties()
        {
            if (this.Visual != null && this.Visual.Shape != null)
            {
                // A PathElement is drawn by its stroke, so its fill brush goes to Stroke.
                if (this is PathElement)
                {
                    this.Visual.Shape.Stroke = this.ActualFill;
                }
                else
                {
                    this.Visual.Shape.Fill = this.ActualFill;
                }
            }
        }
        #endregion //RefreshFillProperties

        #region RefreshValueViewer
        internal void RefreshValueViewer()
        {
            if (this.Visual != null && this.Visual.ValueViewer != null)
            {
                // Any previous viewer is removed first, so each call leaves at most one viewer on
                // the TextCanvas.
                this.Visual.ValueViewer.DataContext = null;
                this.Layer.TextCanvas.Children.Remove(this.Visual.ValueViewer);
                this.Visual.ValueViewer = null;
            }

            if (this.Visual != null && this.ActualValueTemplate != null)
            {
                // A viewer is created only while the symbol origin lies inside the layer's
                // WindowRect.
                if (this.Layer.WindowRect.Contains(this.ActualSymbolOrigin))
                {
                    try
                    {
                        this.Visual.ValueViewer = new MapValueViewer(this);
                        this.Visual.ValueViewer.DataContext = this;
                        this.Visual.ValueViewer.Content = (this.ActualValueTemplate).LoadContent();
                        this.Layer.TextCanvas.Children.Add(this.Visual.ValueViewer);
                        this.Visual.ValueViewer.Origin = this.ActualSymbolOrigin;

                        // Measuring with unlimited space gives the viewer its natural size, which
                        // Arrange then uses at (0, 0).
                        this.Visual.ValueViewer.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        this.Visual.ValueViewer.Arrange(new Rect(0, 0, this.Visual.ValueViewer.DesiredSize.Width, this.Visual.ValueViewer.DesiredSize.Height));

                    }
                    catch
                    {
                        // If building the viewer throws, no viewer is kept on Visual and no scale
                        // is applied below.
                        this.Visual.ValueViewer = null;
                    }
                }
            }

            if ( this.Visual != null && this.Visual.ValueViewer != null && this.Layer.ViewportScale > 0 )
            {
                var scale = 1 / this.Layer.ViewportScale;

                var transform = new ScaleTransform()
                    {
                        ScaleX = scale,
                        ScaleY = scale,
                    };

                this.Visual.ValueViewer.RenderTransform = transform;
            }
        }
        #endregion //RefreshValueViewer

        #region ElementPropertyValue
        internal object ElementPropertyValue(object obj, string propertyName)
        {
			// Reads a readable CLR property of obj first; otherwise it looks the name up in this
			// element's custom properties, whatever obj is. The result is null when neither has
			// it.
			var pi = obj.GetType().GetProperty(propertyName);

            if (pi != null && pi.CanRead)
            {
                return pi.GetValue(obj, null);
            }
            else if (this.customProperties != null && this.customProperties.TryGetValue(propertyName, out obj))
            {
                return obj;
            }

            return null;
        }
        #endregion //ElementPropertyValue

        #region RefreshToolTip
        internal void RefreshToolTip()
        {
            if (this.Visual != null && this.Visual.Shape != null)
            {
                var oldToolTip = System.Windows.Controls.ToolTipService.GetToolTip(this.Visual.Shape);

                var newToolTip = this.ActualToolTip;

                // String tooltips go through StringFormatUtil with ElementPropertyValue, so they
                // can refer to element and custom properties by name.
                if (newToolTip is string)
                {
                    newToolTip = StringFormatUtil.Format(newToolTip as string, this, (obj, propertyName) => this.ElementPropertyValue(obj, propertyName));
                }

                // The old tooltip is hidden and its DataContext cleared before the new one is set,
                // so a replaced tooltip does not stay open or keep pointing at this element.
                if (oldToolTip != newToolTip)
                {
                    if (oldToolTip is FrameworkElement)
                    {
                        var element = oldToolTip as FrameworkElement;

                        if (element.Parent is System.Windows.Controls.ToolTip)
                        {
                            (element.Parent as System.Windows.Controls.ToolTip).Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }

                    if (oldToolTip is System.Windows.Controls.ToolTip)
                    {
                        (oldToolTip as System.Windows.Controls.ToolTip).Visibility = System.Windows.Visibility.Collapsed;
                    }

                    if (oldToolTip is ContentControl)
                    {
                        (oldToolTip as ContentControl).DataContext = null;
                    }

                    if (newToolTip is System.Windows.Controls.ToolTip)
                    {
                        (newToolTip as System.Windows.Controls.ToolTip).Visibility = System.Windows.Visibility.Visible;
                    }

                    if (newToolTip is FrameworkElement)
                    {
                        var element = newToolTip as FrameworkElement;

                        if (element.Parent is System.Windows.Controls.ToolTip)
                        {
                            (element.Parent as System.Windows.Controls.ToolTip).Visibility = System.Windows.Visibility.Visible;
                        }

                        System.Windows.Controls.ToolTipService.SetToolTip(this.Visual.Shape, newToolTip);
                    }
                    else if (newToolTip is DataTemplate)
                    {
                        // A ContentControl already on the shape is kept, and takes this element as
                        // its DataContext again, since the step above cleared it. A new one is
                        // built from the template only when none is there.
                        var contentControl = System.Windows.Controls.ToolTipService.GetToolTip(this.Visual.Shape) as ContentControl;

                        if (contentControl == null)
                        {
                            contentControl = new ContentControl();
                            contentControl.Content = (newToolTip as DataTemplate).LoadContent();
                        }

                        contentControl.DataContext = this;

                        System.Windows.Controls.ToolTipService.SetToolTip(this.Visual.Shape, contentControl);
                    }
                    else
                    {
                        System.Windows.Controls.ToolTipService.SetToolTip(this.Visual.Shape, newToolTip);
                    }

                }
            }
        }
        #endregion //RefreshToolTip

        #region RefreshCaptionText
        internal void RefreshCaptionText()
        {
            if (this.Visual != null && this.Visual.TextBlocks != null)
            {
                var caption = StringFormatUtil.Format(this.ActualCaption, this, (obj, propertyName) => this.ElementPropertyValue(obj, propertyName));

                foreach (var block in this.Visual.TextBlocks)
                {
                    block.Element.Text = caption;

                    if (block.ShadowElement != null)
                    {
                        block.ShadowElement.Text = caption;
                    }
                }
            }
        }
        #endregion //RefreshCaptionText

        #endregion //Rendering

        #region Place

        internal virtual void Place(SmartPlacer placer)
        {
            // Culled elements and elements without visuals take no part in label placement.
            if (this.Visual != null && this.CullFlag != MapCullFlag.Culled)
            {
                if (this.Visual.ValueViewer != null)
                {
                    placer.Place(this.Visual.ValueViewer);
                }

                if (this.Visual.TextBlocks != null)
                {
                    foreach (var block in this.Visual.TextBlocks)
                    {
                        if (block != null)
                        {
                            placer.Place(block);
                        }
                    }
                }
            }
        }

        #endregion //Place

        #region INotifyPropertyChanged Members

        private void OnPropertyChanged(DependencyProperty dp, string name, object oldValue, object newValue)
        {
            var layer = this.Layer;

            var map = layer == null ? null : layer.Map;

            if (map != null)
            {
                // The map hears about every change, rendered or not, before any visual refresh or
                // PropertyChanged handler runs.
                map.OnElementPropertyChanged(this, name, oldValue, newValue);
            }

            // Caption and tooltip are rebuilt only for rendered, non-culled elements, and only for
            // properties they can show. Those are Value, ScaledValue, Caption, ToolTip, or a
            // custom property (dp null), whether set or removed.
            if (this.CullFlag != MapCullFlag.Culled && layer != null && this.Visual != null)
            {
                if (dp == MapElement.ValueProperty ||
                    dp == MapElement.ScaledValueProperty ||
                    dp == MapElement.CaptionProperty ||
                    dp == MapElement.ToolTipProperty ||
                    dp == null)
                {
                    this.RefreshCaptionText();
                    this.RefreshToolTip();
                }
            }

            // Notify the world of our property change
            //
            if (this.propertyChanged != null)
            {
                this.propertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

		#region PropertyChanged
		private PropertyChangedEventHandler propertyChanged;
		/// <summary>
		/// This event provides INotifyPropertyChanged support
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				// Combine is retried until CompareExchange finds the field unchanged, so
				// concurrent subscriptions are not lost.
				PropertyChangedEventHandler eventHandler = this.propertyChanged;
				PropertyChangedEventHandler eventHandlers;

				do
				{
					eventHandlers = eventHandler;
					PropertyChangedEventHandler eventHandlerNew = (PropertyChangedEventHandler)Delegate.Combine(eventHandlers, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, eventHandlerNew, eventHandlers);
				}

				while (eventHandler != eventHandlers);
			}

			remove
			{
				// Same retry loop for removal.
				PropertyChangedEventHandler eventHandler = this.propertyChanged;
				PropertyChangedEventHandler eventHandlers;

				do
				{
					eventHandlers = eventHandler;
					PropertyChangedEventHandler eventHandlerNew = (PropertyChangedEventHandler)Delegate.Remove(eventHandlers, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, eventHandlerNew, eventHandlers);
				}

				while (eventHandler != eventHandlers);
			}
		}
		#endregion //PropertyChanged

		#endregion //INotifyPropertyChanged Members

		#region Private Members
        /// <summary>
        /// Drawn once per instance from the shared static Random, in the range 0 to just under 1,
        /// and never changed afterwards. RandomInterpolate and RandomSelect therefore pass the same
        /// number to the layer on every render.
        /// </summary>
        private float randomNumber = (float)random.NextDouble();
        /// <summary>
        /// NaN in either coordinate means no origin was set; ActualSymbolOrigin then falls back to
        /// the centre of WorldRect.
        /// </summary>
        private Point symbolOrigin = new Point(double.NaN, double.NaN);
        #endregion //Private Members
    }
}
