using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Infragistics;

namespace Infragistics.Controls.Maps
{
	/// <summary>
	/// Map region drawn as one or more polylines; each polyline that survives culling becomes a
	/// filled figure and may carry a label at its centroid.
	/// </summary>
	public class SurfaceElement : MapElement
	{
		#region Members (Rendering)

		public override int ActualZIndex { get { return ZIndex + SurfaceZIndexBase; } }

		#endregion // Members (Rendering)

		#region Members (Properties)

		public MapPolylineCollection Polylines { get; set; }

		public override Rect WorldRect { get; set; }

		#endregion // Members (Properties)

		#region Methods (Overridden Public)

		public override bool Contains(Point pt)
		{
			// The base test runs first so the per-polygon tests are only reached when it passes;
			// with no polylines the result is false.
			if (base.Contains(pt))
				foreach (MapPolyline polyline in this.Polylines)
					if (PolygonUtil.PolygonContainsPoint(polyline, pt))
						return true;
			return false;
		}

		#endregion // Methods (Overridden Public)

		#region Methods (Overridden Internal)

		/// <summary>
		/// Rebuilds Visual from the polylines. Nothing is assigned when every polyline is dropped,
		/// so a region that shrinks below resolution keeps no new visual.
		/// </summary>
		internal override void RenderOverride()
		{
			MapLayer layer = this.Layer;

			List<PointCollection> pointsSet = new List<PointCollection>();
			List<SmartTextBlock> smartTextBlocks = new List<SmartTextBlock>();
			// pointsSet and textBlockDataSet are filled in step, one entry each per kept polyline,
			// so index i refers to the same figure in both.
			List<TextBlockData> textBlockDataSet = new List<TextBlockData>(3);
			for (int i = 0; i < this.Polylines.Count; ++i)
			{
				MapPolyline polyline = this.Polylines[i];

				// Performance
				// If the figure is too small, don't even bother generating the points.
				Rect bounds = PointCollectionUtil.GetBounds(polyline);
				// A cheap bounding-box test before clipping; the polygon area is tested again
				// after clipping because clipping can only shrink it.
				if (RectUtil.GetArea(bounds) < layer.Resolution)
					continue;

				// Only partly visible elements are clipped; fully visible ones keep their original
				// polyline.
				if (this.CullFlag == MapCullFlag.Clipped)
				{
					Rect windowRect = layer.WindowRect;
					if (!windowRect.IntersectsWith(bounds))
						continue;
					// NOTE: The "Contains" here is a bit wierd because "Contains" returns false if the rectangle is empty.
					if (!layer.WindowRect.Contains(bounds))
					{
						MapPolyline clippingPolyline = new MapPolyline();
						// Clipping writes into a new polyline so the element's own Polylines are
						// never changed by a render pass.
						PolygonUtil.ClipPolygonTo(polyline, clippingPolyline, bounds, layer.WindowRect);
						polyline = clippingPolyline;
					}
				}

				// Performance
				// If the figure is too small, don't even bother generating the points.
				double figureArea = PolygonUtil.GetPolygonArea(polyline);
				if (figureArea < layer.Resolution)
					continue;

				// Point spacing is divided by the viewport scale, so zooming in by 2 halves the
				// spacing and doubles the detail in world units.
				double pointDistance = FLATTENING_RESOLUTION / layer.ViewportScale;
				PointCollection points = new PointCollection();
				PointCollectionUtil.FlattenTo(polyline, points, pointDistance);

				// Fewer than three points cannot form a filled polygon.
				if (points.Count < 3) // Shouldn't happen.
					continue;

				// Let's add the points.
				// Even if we don't have any blocks, the shape might be big 
				// enough to contain a block deep inside its containing shape in the tree.
				pointsSet.Add(points);

				// Only figures larger than MinimumLabelArea get a label anchor; smaller ones still
				// get an entry so the indexes stay aligned.
				if (figureArea > layer.MinimumLabelArea)
				{
					Point? origin = PolygonUtil.GetPolygonCentroid(polyline);
					textBlockDataSet.Add(new TextBlockData(origin.HasValue, origin.GetValueOrDefault()));
					continue;
				}

				textBlockDataSet.Add(new TextBlockData(false));
			}

			// Performance
			if (pointsSet.Count == 0)
				return;

			// Now that we have all the points, go ahead and create the shapes
			this.Visual = new MapElementVisual();
			// A single figure is drawn as a plain Polygon; several figures share one PathGeometry
			// so they fill as one shape.
			if (pointsSet.Count == 1)
			{
				TextBlockData textBlockData = textBlockDataSet[0];
				if (textBlockData.IsVisible)
				{
					SmartTextBlock textBlock = new SmartTextBlock();
					textBlock.Origin = textBlockDataSet[0].Origin;
					smartTextBlocks.Add(textBlock);
				}

				this.Visual.Shape = new Polygon { Points = pointsSet[0] };
			}
			else
			{
				PathGeometry geometry = new PathGeometry();

				for (int i = 0; i < pointsSet.Count; ++i)
				{
					PolyLineSegment polyLineSegment = new PolyLineSegment { Points = pointsSet[i] };

					PathFigure figure = new PathFigure();
					figure.IsFilled = true;
					figure.IsClosed = true;
					// Without StartPoint the figure would begin at the origin and draw a spurious
					// edge from there.
					figure.StartPoint = pointsSet[i][0]; // The startpoint is NOT optional!
					figure.Segments.Add(polyLineSegment);

					geometry.Figures.Add(figure);

					TextBlockData textBlockData = textBlockDataSet[i];
					if (textBlockData.IsVisible)
					{

						// Now determine if we should add the label to this shape.
						// - if the bounding box DOES NOT OVERLAP any larger bounding box, add it
						// - if the bounding box DOES OVERLAP and FULLY CONTAINS another larger bounding box, don't add it
						bool hasLabel = true;
						Rect bounds1 = PointCollectionUtil.GetBounds(pointsSet[i]);
						// A label is dropped when this figure lies wholly inside an earlier
						// figure, tested against every earlier one, so nested shapes do not repeat
						// a label.
						for (int j = 0; j < i; ++j)
						{
							Rect bounds2 = PointCollectionUtil.GetBounds(pointsSet[j]);

							if (PolygonUtil.RectIntersectsRect(bounds1, bounds2))
							{
								// Determine if poly 1 is fully contained in poly 2
								bool isContained = true;
								foreach (Point p in pointsSet[i])
								{
									// Every vertex must be inside; a single vertex outside means
									// this figure is not contained.
									if (!PolygonUtil.PolygonHoldsPoint(pointsSet[j], p, bounds2))
									{
										isContained = false;
										break;
									}
								}

								if (isContained)
								{
									hasLabel = false;
									break;
								}
							}
						}

						if (hasLabel)
						{
							SmartTextBlock textBlock = new SmartTextBlock();
							textBlock.Origin = textBlockDataSet[i].Origin;
							smartTextBlocks.Add(textBlock);
						}
					}
				}

				this.Visual.Shape = new Path { Data = geometry };
			}
			// TextBlocks is left unset when no figure earned a label.
			if (smartTextBlocks.Count > 0)
			{
				this.Visual.TextBlocks = new SmartTextBlock[smartTextBlocks.Count];
				smartTextBlocks.CopyTo(this.Visual.TextBlocks, 0);
			}
		}

		#endregion // Methods (Overridden Internal)
	}
}
