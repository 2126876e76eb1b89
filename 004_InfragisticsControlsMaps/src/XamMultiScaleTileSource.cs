namespace Infragistics.Controls.Maps
{
	/// <summary>
	/// Base of tile sources: the full image size and the tile size and overlap, in pixels.
	/// </summary>
	public abstract class XamMultiScaleTileSource
	{
		protected XamMultiScaleTileSource(int imageWidth, int imageHeight, int tileWidth, int tileHeight, int tileOverlap)
		{
			this.ImageWidth = imageWidth;
			this.ImageHeight = imageHeight;
			this.TileWidth = tileWidth;
			this.TileHeight = tileHeight;
			this.TileOverlap = tileOverlap;
		}

		public int ImageWidth { get; private set; }
		public int ImageHeight { get; private set; }
		public int TileWidth { get; private set; }
		public int TileHeight { get; private set; }
		public int TileOverlap { get; private set; }
	}
}
