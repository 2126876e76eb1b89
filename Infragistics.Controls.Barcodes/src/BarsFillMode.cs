namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// How the bars of a grid barcode fill the space they are given.
    /// </summary>
    public enum BarsFillMode
    {
        /// <summary>Bars are widened to whole pixels so together they fill the space.</summary>
        FillSpace,

        /// <summary>Every narrow bar gets the same whole-pixel width.</summary>
        EnsureEqualSize
    }
}
