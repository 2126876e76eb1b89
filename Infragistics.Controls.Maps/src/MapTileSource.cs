namespace Infragistics.Controls.Maps {

  /// <summary>
  /// Represents a geographic data-provider backed by servers.
  /// </summary>
  public abstract class MapTileSource : XamMultiScaleTileSource {

    /// <summary>
    /// Initializes a new instance of the <see cref="MapTileSource"/> class.
    /// </summary>
    /// <param name="imageWidth">Width of the image.</param>
    /// <param name="imageHeight">Height of the image.</param>
    /// <param name="tileWidth">Width of the tile.</param>
    /// <param name="tileHeight">Height of the tile.</param>
    /// <param name="tileOverlap">The tile overlap.</param>
    protected MapTileSource(int imageWidth, int imageHeight, int tileWidth, int tileHeight, int tileOverlap)
      : base(imageWidth, imageHeight, tileWidth, tileHeight, tileOverlap) {
    }
  }
}
