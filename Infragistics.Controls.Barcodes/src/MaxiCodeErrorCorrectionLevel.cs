namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// The MaxiCode error correction of the secondary message.
    /// </summary>
    public enum MaxiCodeErrorCorrectionLevel
    {
        /// <summary>Standard error correction (modes 2, 3, 4 and 6).</summary>
        Standard,

        /// <summary>Enhanced error correction (mode 5).</summary>
        Ecc4Sub
    }
}
