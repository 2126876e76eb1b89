// Stand-in for the licensing library of the barcode controls (Utilities.ValidateLicense), which can't be had here.
// It asks LicenseManager, whose provider (UltraLicenseProvider) always refuses, so it throws LicenseException.
using System;
using System.ComponentModel;

namespace Infragistics.Windows
{
    /// <summary>
    /// Licence check called last in every control constructor.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Validates the licence of <paramref name="type"/> through LicenseManager; throws LicenseException when refused.
        /// </summary>
        public static bool ValidateLicense(Type type, object instance)
        {
            LicenseManager.Validate(type, instance);
            return true;
        }
    }
}
