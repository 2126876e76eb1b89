namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// The PDF417 error correction (security) level; the value is the level 0 to 8.
    /// </summary>
    public enum Pdf417ErrorCorrectionLevel
    {
        Level0,
        Level1,
        Level2,
        Level3,
        Level4,
        Level5,
        Level6,
        Level7,
        Level8
    }
}
