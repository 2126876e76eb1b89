// Stand-in for the licensing library of the barcode controls (UltraLicenseAttribute), which can't be had here.
// It only names the licensed control and its product; it grants nothing.
using System;

namespace Infragistics.Windows.Licensing
{
    /// <summary>
    /// Names the product a licensed control belongs to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class UltraLicenseAttribute : Attribute
    {
        /// <summary>
        /// The products a control may belong to.
        /// </summary>
        public enum WpfProductType
        {
            DataVisualization,
            Professional,
            XamBarcode
        }

        public UltraLicenseAttribute(string name, WpfProductType productType)
        {
        }
    }
}
