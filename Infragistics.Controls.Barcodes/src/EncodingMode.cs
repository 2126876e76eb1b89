namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// The QR Code data mode; Undefined lets the encoder choose.
    /// </summary>
    public enum EncodingMode
    {
        Undefined,
        Numeric,
        Alphanumeric,
        Byte,
        Kanji
    }
}
