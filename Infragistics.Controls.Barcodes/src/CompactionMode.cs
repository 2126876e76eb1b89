namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// The PDF417 compaction mode; Unspecified lets the encoder choose.
    /// </summary>
    public enum CompactionMode
    {
        Unspecified,
        Byte,
        Numeric,
        Text
    }
}
