namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// The GS1 DataBar symbol to draw.
    /// </summary>
    public enum GS1CodeType
    {
        Omnidirectional,
        StackedOmnidirectional,
        Truncated,
        Stacked,
        Limited,
        Expanded
    }
}
