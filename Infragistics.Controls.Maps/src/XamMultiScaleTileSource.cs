namespace Infragistics.Controls.Maps
{
	/// <summary>
	/// Base of tile sources, given the full image size and the tile size and overlap, in pixels.
	/// No tile viewer exists here, so nothing reads them.
	/// </summary>
	public abstract class XamMultiScaleTileSource
	{
		protected XamMultiScaleTileSource(int imageWidth, int imageHeight, int tileWidth, int tileHeight, int tileOverlap)
		{
		}
	}
}
