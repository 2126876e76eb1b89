namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// The EAN/UPC symbol to draw.
    /// </summary>
    public enum EanUpcCodeType
    {
        Ean13,
        Ean8,
        UpcA,
        UpcE
    }
}
