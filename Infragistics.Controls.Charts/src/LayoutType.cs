namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// The algorithm that lays out the children of each node.
	/// </summary>
	public enum LayoutType
	{
		/// <summary>Largest first, in rows or columns kept close to square.</summary>
		Squarified,
		/// <summary>In their original order, in strips along LayoutOrientation.</summary>
		Stripped
	}
}
