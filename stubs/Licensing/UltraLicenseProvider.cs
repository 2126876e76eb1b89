// Stand-in for the licensing library of the barcode controls (UltraLicenseProvider), which can't be had here.
// It always refuses: no licence is ever granted, so LicenseManager.Validate throws LicenseException.
using System;
using System.ComponentModel;

namespace Infragistics.Windows.Licensing
{
    /// <summary>
    /// Licence provider that grants no licence.
    /// </summary>
    public class UltraLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Always refuses: throws when exceptions are allowed, else returns null.
        /// </summary>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (allowExceptions)
                throw new LicenseException(type, instance, "No licence is available for " + type.Name + ".");

            return null;
        }
    }
}
