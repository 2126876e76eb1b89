namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// The kind of Code 128 symbol.
    /// </summary>
    public enum Code128CodeType
    {
        /// <summary>Plain Code 128.</summary>
        Standard,

        /// <summary>GS1-128 (UCC/EAN-128): data given as (AI)value pairs, FNC1 after the start character.</summary>
        Ucc
    }
}
