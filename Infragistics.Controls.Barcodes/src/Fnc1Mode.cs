namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// The QR Code FNC1 mode.
    /// </summary>
    public enum Fnc1Mode
    {
        /// <summary>No FNC1.</summary>
        None,

        /// <summary>FNC1 in the first position: GS1 data.</summary>
        Gs1,

        /// <summary>FNC1 in the second position: industry data with an application indicator.</summary>
        Industry
    }
}
