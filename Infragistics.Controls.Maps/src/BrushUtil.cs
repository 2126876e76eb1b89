using System;
using System.Windows.Media;

namespace Infragistics.Controls.Maps
{
	internal static class BrushUtil
	{
		/// <summary>
		/// An unfrozen copy of the brush, or null.
		/// </summary>
		public static Brush Duplicate(Brush brush)
		{
			return brush == null ? null : brush.Clone();
		}

		/// <summary>
		/// The brush with its colour (or each gradient stop) moved toward white by amount.
		/// </summary>
		public static Brush GetLightened(Brush brush, double amount)
		{
			return Map(brush, c => ToColor(ColorUtil.Lighten(ToArgb(c), amount)));
		}

		/// <summary>
		/// The blend of two brushes at p (0 gives from, 1 gives to). Solid brushes, and gradients
		/// with as many stops, are blended colour by colour; otherwise the nearer one is returned.
		/// </summary>
		public static Brush GetInterpolation(Brush from, double p, Brush to, InterpolationMode mode)
		{
			SolidColorBrush s0 = from as SolidColorBrush, s1 = to as SolidColorBrush;
			if (s0 != null && s1 != null)
				return new SolidColorBrush(Blend(s0.Color, p, s1.Color, mode)) { Opacity = s0.Opacity + p * (s1.Opacity - s0.Opacity) };

			GradientBrush g0 = from as GradientBrush, g1 = to as GradientBrush;
			if (g0 != null && g1 != null && g0.GradientStops.Count == g1.GradientStops.Count)
			{
				GradientBrush result = g0.Clone();
				for (int i = 0; i < result.GradientStops.Count; i++)
					result.GradientStops[i].Color = Blend(g0.GradientStops[i].Color, p, g1.GradientStops[i].Color, mode);
				return result;
			}

			return p < 0.5 ? from : to;
		}

		static Color Blend(Color a, double p, Color b, InterpolationMode mode)
		{
			return ToColor(ColorUtil.Interpolate(ToArgb(a), p, ToArgb(b), mode == InterpolationMode.HSV));
		}

		static Brush Map(Brush brush, Func<Color, Color> f)
		{
			SolidColorBrush solid = brush as SolidColorBrush;
			if (solid != null)
				return new SolidColorBrush(f(solid.Color)) { Opacity = solid.Opacity };

			GradientBrush gradient = brush as GradientBrush;
			if (gradient != null)
			{
				gradient = gradient.Clone();
				foreach (GradientStop stop in gradient.GradientStops)
					stop.Color = f(stop.Color);
				return gradient;
			}

			return Duplicate(brush);
		}

		static double[] ToArgb(Color c)
		{
			return new double[] { c.A / 255.0, c.R / 255.0, c.G / 255.0, c.B / 255.0 };
		}

		static Color ToColor(double[] argb)
		{
			return Color.FromArgb(ToByte(argb[0]), ToByte(argb[1]), ToByte(argb[2]), ToByte(argb[3]));
		}

		static byte ToByte(double v)
		{
			return (byte)Math.Round(MathUtil.Clamp(v, 0.0, 1.0) * 255.0);
		}
	}

	/// <summary>
	/// Colour maths on ARGB values from 0 to 1.
	/// </summary>
	internal static class ColorUtil
	{
		public static double[] Lighten(double[] argb, double amount)
		{
			return new double[] { argb[0], argb[1] + amount * (1 - argb[1]), argb[2] + amount * (1 - argb[2]), argb[3] + amount * (1 - argb[3]) };
		}

		/// <summary>
		/// Blends two colours in RGB, or in HSV with the hue taking the shorter way round.
		/// </summary>
		public static double[] Interpolate(double[] from, double p, double[] to, bool hsv)
		{
			if (!hsv)
				return Lerp(from, p, to);
			double[] a = ToHsv(from), b = ToHsv(to);
			// A grey has no hue of its own: it takes the other colour's, so only S and V move.
			if (a[2] == 0) a[1] = b[1];
			if (b[2] == 0) b[1] = a[1];
			double dh = b[1] - a[1];
			if (dh > 180) a[1] += 360;
			else if (dh < -180) b[1] += 360;
			double[] c = Lerp(a, p, b);
			c[1] %= 360;
			return FromHsv(c);
		}

		static double[] Lerp(double[] a, double p, double[] b)
		{
			double[] c = new double[4];
			for (int i = 0; i < 4; i++)
				c[i] = a[i] + p * (b[i] - a[i]);
			return c;
		}

		/// <summary>
		/// ARGB to A, hue (degrees), saturation, value.
		/// </summary>
		public static double[] ToHsv(double[] argb)
		{
			double r = argb[1], g = argb[2], b = argb[3];
			double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b)), d = max - min;
			double h = 0;
			if (d > 0)
			{
				if (max == r) h = 60 * (((g - b) / d + 6) % 6);
				else if (max == g) h = 60 * ((b - r) / d + 2);
				else h = 60 * ((r - g) / d + 4);
			}
			return new double[] { argb[0], h, max == 0 ? 0 : d / max, max };
		}

		public static double[] FromHsv(double[] ahsv)
		{
			double h = ahsv[1] / 60, s = ahsv[2], v = ahsv[3];
			double c = v * s, x = c * (1 - Math.Abs(h % 2 - 1)), m = v - c;
			double r, g, b;
			switch ((int)Math.Floor(h) % 6)
			{
				case 0: r = c; g = x; b = 0; break;
				case 1: r = x; g = c; b = 0; break;
				case 2: r = 0; g = c; b = x; break;
				case 3: r = 0; g = x; b = c; break;
				case 4: r = x; g = 0; b = c; break;
				default: r = c; g = 0; b = x; break;
			}
			return new double[] { ahsv[0], r + m, g + m, b + m };
		}
	}
}
