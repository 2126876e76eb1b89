namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// The QR Code error correction level; the value indexes the per-level tables.
    /// </summary>
    public enum QRCodeErrorCorrectionLevel
    {
        Low,
        Medium,
        Quartile,
        High
    }
}
