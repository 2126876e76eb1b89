using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Infragistics.Controls.Maps
{
	internal static class MathUtil
	{
		public static double Clamp(double value, double min, double max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static double Hypot(double x, double y)
		{
			return Math.Sqrt(x * x + y * y);
		}
	}

	internal static class RectUtil
	{
		public static Point GetCenter(this Rect rect)
		{
			return new Point(rect.X + 0.5 * rect.Width, rect.Y + 0.5 * rect.Height);
		}

		/// <summary>
		/// The area of the rect; 0 for Rect.Empty.
		/// </summary>
		public static double GetArea(this Rect rect)
		{
			return rect.IsEmpty ? 0.0 : rect.Width * rect.Height;
		}
	}

	internal static class MatrixUtil
	{
		/// <summary>
		/// The inverse of the matrix, or the matrix itself when it has none.
		/// </summary>
		public static Matrix GetInverse(Matrix matrix)
		{
			if (matrix.HasInverse)
				matrix.Invert();
			return matrix;
		}

		/// <summary>
		/// The bounds of the transformed rect.
		/// </summary>
		public static Rect Transform(Matrix matrix, Rect rect)
		{
			return Rect.Transform(rect, matrix);
		}
	}

	internal static class GeometryUtil
	{
		/// <summary>
		/// An unfrozen copy, so the caller may set its Transform.
		/// </summary>
		public static Geometry Duplicate(Geometry geometry)
		{
			return geometry == null ? null : geometry.Clone();
		}
	}

	internal static class ShapeUtil
	{
		public static DoubleCollection Duplicate(DoubleCollection collection)
		{
			return collection == null ? null : collection.Clone();
		}

		public static PointCollection Duplicate(PointCollection collection)
		{
			return collection == null ? null : collection.Clone();
		}
	}

	internal static class PointCollectionUtil
	{
		/// <summary>
		/// The bounds of the points, or Rect.Empty when there are none.
		/// </summary>
		public static Rect GetBounds(IEnumerable<Point> points)
		{
			double x0 = double.PositiveInfinity, y0 = double.PositiveInfinity;
			double x1 = double.NegativeInfinity, y1 = double.NegativeInfinity;
			foreach (Point p in points)
			{
				x0 = Math.Min(x0, p.X); y0 = Math.Min(y0, p.Y);
				x1 = Math.Max(x1, p.X); y1 = Math.Max(y1, p.Y);
			}
			return x0 > x1 ? Rect.Empty : new Rect(x0, y0, x1 - x0, y1 - y0);
		}

		/// <summary>
		/// Copies the points, dropping each one closer than tolerance to the last one kept; the
		/// first and the last point are always kept.
		/// </summary>
		public static void FlattenTo(IList<Point> source, ICollection<Point> target, double tolerance)
		{
			Point last = new Point();
			for (int i = 0; i < source.Count; i++)
			{
				Point p = source[i];
				if (i == 0 || i == source.Count - 1 || MathUtil.Hypot(p.X - last.X, p.Y - last.Y) >= tolerance)
				{
					target.Add(p);
					last = p;
				}
			}
		}
	}

	internal static class PolylineUtil
	{
		/// <summary>
		/// Clips each segment to the window (Liang-Barsky). The visible pieces go into one
		/// polyline; where a piece leaves the window and the next enters elsewhere, the two are
		/// joined along the edge of the window grown by its size on each side, so that the join
		/// lies outside the view and no line is drawn along the view's border.
		/// </summary>
		public static void ClipPolylineTo(IList<Point> source, IList<Point> target, Rect sourceBounds, Rect window)
		{
			window.Inflate(window.Width, window.Height);
			for (int i = 0; i + 1 < source.Count; i++)
			{
				Point a = source[i], b = source[i + 1];
				double t0 = 0.0, t1 = 1.0, dx = b.X - a.X, dy = b.Y - a.Y;
				if (!Clip(-dx, a.X - window.Left, ref t0, ref t1) || !Clip(dx, window.Right - a.X, ref t0, ref t1) ||
					!Clip(-dy, a.Y - window.Top, ref t0, ref t1) || !Clip(dy, window.Bottom - a.Y, ref t0, ref t1))
					continue;
				Point p = new Point(a.X + t0 * dx, a.Y + t0 * dy), q = new Point(a.X + t1 * dx, a.Y + t1 * dy);
				if (target.Count == 0)
					target.Add(p);
				else if (target[target.Count - 1] != p)
				{
					WalkEdge(target, target[target.Count - 1], p, window);
					target.Add(p);
				}
				target.Add(q);
			}
		}

		static bool Clip(double p, double q, ref double t0, ref double t1)
		{
			if (p == 0.0)
				return q >= 0.0;
			double r = q / p;
			if (p < 0.0)
			{
				if (r > t1) return false;
				if (r > t0) t0 = r;
			}
			else
			{
				if (r < t0) return false;
				if (r < t1) t1 = r;
			}
			return true;
		}

		/// <summary>
		/// Adds the window corners passed when going round the edge from one edge point to
		/// another, the shorter way.
		/// </summary>
		static void WalkEdge(IList<Point> target, Point from, Point to, Rect window)
		{
			double w = window.Width, h = window.Height, perimeter = 2 * (w + h);
			double s = EdgePosition(from, window);
			double d = EdgePosition(to, window) - s;
			if (d < 0) d += perimeter;
			bool forward = d <= perimeter / 2;
			double[] corners = { 0.0, w, w + h, 2 * w + h };
			Point[] points = { window.TopLeft, window.TopRight, window.BottomRight, window.BottomLeft };
			SortedList<double, Point> passed = new SortedList<double, Point>();
			for (int c = 0; c < 4; c++)
			{
				double dist = forward ? corners[c] - s : s - corners[c];
				if (dist < 0) dist += perimeter;
				if (dist > 0 && dist < (forward ? d : perimeter - d))
					passed[dist] = points[c];
			}
			foreach (Point p in passed.Values)
				target.Add(p);
		}

		/// <summary>
		/// The distance along the edge, clockwise from the top-left corner, of the edge point
		/// nearest to p.
		/// </summary>
		static double EdgePosition(Point p, Rect r)
		{
			double w = r.Width, h = r.Height, x = p.X - r.Left, y = p.Y - r.Top;
			double top = Math.Abs(y), right = Math.Abs(w - x), bottom = Math.Abs(h - y), left = Math.Abs(x);
			double nearest = Math.Min(Math.Min(top, right), Math.Min(bottom, left));
			if (nearest == top) return MathUtil.Clamp(x, 0, w);
			if (nearest == right) return w + MathUtil.Clamp(y, 0, h);
			if (nearest == bottom) return w + h + (w - MathUtil.Clamp(x, 0, w));
			return 2 * w + h + (h - MathUtil.Clamp(y, 0, h));
		}

		/// <summary>
		/// Whether the summed segment lengths are greater than length.
		/// </summary>
		public static bool PolylineLengthExceeds(IList<Point> polyline, double length)
		{
			double sum = 0.0;
			for (int i = 0; i + 1 < polyline.Count; i++)
			{
				sum += MathUtil.Hypot(polyline[i + 1].X - polyline[i].X, polyline[i + 1].Y - polyline[i].Y);
				if (sum > length)
					return true;
			}
			return false;
		}
	}

	internal static class PolygonUtil
	{
		/// <summary>
		/// Even-odd ray test.
		/// </summary>
		public static bool PolygonContainsPoint(IList<Point> polygon, Point pt)
		{
			bool inside = false;
			for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
			{
				Point a = polygon[i], b = polygon[j];
				if ((a.Y > pt.Y) != (b.Y > pt.Y) &&
					pt.X < (b.X - a.X) * (pt.Y - a.Y) / (b.Y - a.Y) + a.X)
					inside = !inside;
			}
			return inside;
		}

		public static bool PolygonHoldsPoint(IList<Point> polygon, Point pt, Rect polygonBounds)
		{
			return polygonBounds.Contains(pt) && PolygonContainsPoint(polygon, pt);
		}

		public static bool RectIntersectsRect(Rect a, Rect b)
		{
			return a.IntersectsWith(b);
		}

		/// <summary>
		/// Clips the polygon to the window (Sutherland-Hodgman, one window edge at a time).
		/// </summary>
		public static void ClipPolygonTo(IList<Point> source, IList<Point> target, Rect sourceBounds, Rect window)
		{
			List<Point> points = new List<Point>(source);
			for (int edge = 0; edge < 4 && points.Count > 0; edge++)
			{
				List<Point> output = new List<Point>();
				Point prev = points[points.Count - 1];
				foreach (Point cur in points)
				{
					bool curIn = Inside(cur, edge, window), prevIn = Inside(prev, edge, window);
					if (curIn != prevIn)
						output.Add(Intersect(prev, cur, edge, window));
					if (curIn)
						output.Add(cur);
					prev = cur;
				}
				points = output;
			}
			foreach (Point p in points)
				target.Add(p);
		}

		static bool Inside(Point p, int edge, Rect r)
		{
			switch (edge)
			{
				case 0: return p.X >= r.Left;
				case 1: return p.X <= r.Right;
				case 2: return p.Y >= r.Top;
				default: return p.Y <= r.Bottom;
			}
		}

		static Point Intersect(Point a, Point b, int edge, Rect r)
		{
			if (edge < 2)
			{
				double x = edge == 0 ? r.Left : r.Right;
				return new Point(x, a.Y + (b.Y - a.Y) * (x - a.X) / (b.X - a.X));
			}
			double y = edge == 2 ? r.Top : r.Bottom;
			return new Point(a.X + (b.X - a.X) * (y - a.Y) / (b.Y - a.Y), y);
		}

		static double SignedArea(IList<Point> polygon)
		{
			double sum = 0.0;
			for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
				sum += polygon[j].X * polygon[i].Y - polygon[i].X * polygon[j].Y;
			return 0.5 * sum;
		}

		public static double GetPolygonArea(IList<Point> polygon)
		{
			return Math.Abs(SignedArea(polygon));
		}

		/// <summary>
		/// The area centroid, or null when the area is 0.
		/// </summary>
		public static Point? GetPolygonCentroid(IList<Point> polygon)
		{
			double area = SignedArea(polygon);
			if (area == 0.0)
				return null;
			double cx = 0.0, cy = 0.0;
			for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
			{
				double f = polygon[j].X * polygon[i].Y - polygon[i].X * polygon[j].Y;
				cx += (polygon[j].X + polygon[i].X) * f;
				cy += (polygon[j].Y + polygon[i].Y) * f;
			}
			return new Point(cx / (6 * area), cy / (6 * area));
		}
	}
}
