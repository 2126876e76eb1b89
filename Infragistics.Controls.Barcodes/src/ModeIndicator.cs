namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// The MaxiCode mode; each value is the mode number.
    /// </summary>
    public enum ModeIndicator
    {
        Mode2 = 2,
        Mode3 = 3,
        Mode4 = 4,
        Mode5 = 5,
        Mode6 = 6
    }
}
