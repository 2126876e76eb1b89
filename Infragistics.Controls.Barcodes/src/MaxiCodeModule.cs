/*
 * Provides a templated control for one MaxiCode module. Its appearance comes from the default
 * style keyed on its own type, and it exposes its grid position as Row and Column dependency
 * properties, both starting at 0.
 */
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Represents the MaxiCode module for a <see cref="XamMaxiCodeBarcode"/>.
    /// </summary>
    public class MaxiCodeModule : Control
    {
        #region Constructors
        #region Public
        /// <summary>
        /// Instantiates a new instance of a <see cref="MaxiCodeModule"/>.
        /// </summary>
        public MaxiCodeModule()
        {
            // Keying the default style on this type makes the control pick up the theme style
            // written for MaxiCodeModule rather than one for Control.
            this.DefaultStyleKey = typeof(MaxiCodeModule);
        }
        #endregion Public
        #endregion Constructors

        #region Properties
        #region Public

        #region Row

        /// <summary>
        /// Identifies the Row dependency property; as a dependency property, the value can be bound
        /// or read by the module's template and styles.
        /// </summary>
        public static readonly DependencyProperty RowProperty =
            DependencyProperty.Register("Row",
                                        typeof(int),
                                        typeof(MaxiCodeModule),
                                        new PropertyMetadata(0));

        public int Row
        {
            get
            {
                return (int)this.GetValue(RowProperty);
            }
            set
            {
                this.SetValue(RowProperty, value);
            }
        }
        #endregion Row

        #region Column

        /// <summary>
        /// Identifies the Column dependency property, which defaults to 0 like Row.
        /// </summary>
        public static readonly DependencyProperty ColumnProperty =
            DependencyProperty.Register("Column",
                                        typeof(int),
                                        typeof(MaxiCodeModule),
                                        new PropertyMetadata(0));

        public int Column
        {
            get
            {
                return (int)this.GetValue(ColumnProperty);
            }
            set
            {
                this.SetValue(ColumnProperty, value);
            }
        }

        #endregion Column
    
        #endregion Public
        #endregion Properties
    }
}
