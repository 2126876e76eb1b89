using System.Windows;

namespace Infragistics.Controls.Maps
{
    /// <summary>
    /// Base class representing a spherical coordinate system.
    /// </summary>
    public class Geocs : DependencyObject
    {
        #region Constructors

		/// <summary>
		/// Initializes a Geocs instance.
		/// </summary>
		public Geocs()
        {
			// The Ellipsoid default is null, so the constructor sets the one of the default
			// EllipsoidType, which in turn runs Update through the Ellipsoid callback.
			this.Ellipsoid = new Ellipsoid(this.EllipsoidType);
        }

		#endregion

        #region Public properties
		
		#region EllipsoidType

		/// <summary>
		/// Gets or sets the ellipsoid type used by the coordinate system.
		/// </summary>
		public EllipsoidType EllipsoidType
		{
			get { return (EllipsoidType)GetValue(EllipsoidTypeProperty); }
			set { SetValue(EllipsoidTypeProperty, value); }
		}
				
		/// <summary>
		/// Identifies the EllipsoidType dependency property.
		/// </summary>
		public static readonly DependencyProperty EllipsoidTypeProperty = DependencyProperty.Register(
			"EllipsoidType",
			typeof(EllipsoidType),
			typeof(Geocs),
			new PropertyMetadata(EllipsoidType.GRS1980, 
				new PropertyChangedCallback(UpdateEllipsoidType)));


		/// <summary>
		/// Changing the type replaces Ellipsoid with a new instance, which in turn runs Update
		/// through the Ellipsoid callback.
		/// </summary>
		protected static void UpdateEllipsoidType(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as Geocs).Ellipsoid = new Ellipsoid((EllipsoidType)e.NewValue);
		}

        /// <summary>
        /// Gets or sets the ellipsoid of the coordinate system.
        /// </summary>
		public Ellipsoid Ellipsoid
        {
            get { return (Ellipsoid)GetValue(EllipsoidProperty); }
            set { SetValue(EllipsoidProperty, value); }
        }

		/// <summary>
		/// Identifies the Ellipsoid dependency property.
		/// </summary>
		public static readonly DependencyProperty EllipsoidProperty = DependencyProperty.Register(
			"Ellipsoid",
			typeof(Ellipsoid),
			typeof(Geocs),
			new PropertyMetadata(null, new PropertyChangedCallback(Update)));

		protected static void Update(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as Geocs).Update();
		}

		protected void Update()
		{
		}

		#endregion

		#endregion
	}
}
