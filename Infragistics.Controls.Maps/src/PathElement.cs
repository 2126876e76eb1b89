using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Shapes;
using System;

namespace Infragistics.Controls.Maps {
  /// <summary>
  /// A path element within the map.
  /// </summary>
  /// <remarks>
  /// PathElements generally represent lines or contours on the map.
  /// </remarks>
  public class PathElement : MapElement {
    public MapPolylineCollection Polylines { get; set; }

    public override Rect WorldRect { get; set; }

    public override int ActualZIndex {
      // Paths stack at an offset of PathZIndexBase, so ZIndex only orders them relative to other
      // path elements.
      get { return ZIndex + MapElement.PathZIndexBase; }
    }

    internal override void RenderOverride() {
      List<PointCollection> pieces = new List<PointCollection>();

      // Polylines must be set before rendering; each one is culled, clipped, filtered and
      // flattened separately.
      for (int i = 0; i < Polylines.Count; i++) {
        MapPolyline polyline = Polylines[i];
        // determine whether polyline partially, wholly, is out of view
        Rect rect = PointCollectionUtil.GetBounds(polyline);

        // Culling and clipping happen only for MapCullFlag.Clipped; other flags keep whole
        // polylines.
        if (CullFlag == MapCullFlag.Clipped) {
          if (!Layer.WindowRect.IntersectsWith(rect))
            continue;

          // Polylines fully inside the window skip the copy and clip.
          if (!Layer.WindowRect.Contains(rect)) {
            // some points are outside.  if the shape is visible, clip polyline
            MapPolyline clippedPolyline = new MapPolyline();
            PolylineUtil.ClipPolylineTo(polyline, clippedPolyline, rect, Layer.WindowRect);
            polyline = clippedPolyline;

            if (polyline.Count == 0) continue; // eliminated by clip process
          }
        }

        // filter tiny polylines
        if (PolylineUtil.PolylineLengthExceeds(polyline, Layer.MinimumPolylineLength)) {
          // flatten polyline
          PointCollection pointCollection = new PointCollection();
          // Dividing by ViewportScale makes the world-space tolerance shrink as the scale grows.
          // At a scale of 4 it is a quarter of FLATTENING_RESOLUTION.
          PointCollectionUtil.FlattenTo(polyline, pointCollection, FLATTENING_RESOLUTION / Layer.ViewportScale);
          pieces.Add(pointCollection);
        }
      }
      // If nothing survives culling and filtering, Visual is left untouched.
      if (pieces.Count == 0) return;

      Visual = new MapElementVisual();
      // A single piece uses a plain Polyline. Several pieces share one Path, so they render as one
      // shape.
      if (pieces.Count == 1) {
        Visual.Shape = new Polyline { Points = pieces[0] };
      }
      else {
        PathGeometry pg = new PathGeometry();
        foreach (PointCollection pointCollection in pieces) {
          PolyLineSegment pls = new PolyLineSegment { Points = pointCollection };
          PathFigure pf = new PathFigure();
          // Open, unfilled figures keep disconnected pieces from being joined or filled.
          // StartPoint assumes each flattened collection has at least one point.
          pf.IsFilled = false;
          pf.IsClosed = false;
          pf.StartPoint = pointCollection[0];
          pf.Segments.Add(pls);
          pg.Figures.Add(pf);
        }
        Visual.Shape = new Path { Data = pg };
      }
    }
  }
}
