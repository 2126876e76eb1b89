/*
 * Checks four helpers used by map code: caption formatting with named placeholders, culture-aware
 * type conversion for property setting, colour lightening and blending, and clamping. Formatting
 * pulls each value through a lookup delegate. Number parsing and formatting follow the current
 * culture, so the tests that depend on it set the culture and then restore it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Infragistics.Controls.Maps;
using Xunit;

namespace Tests.Maps
{
	public class MapHelperTests
	{
		static readonly Dictionary<string, object> Values = new Dictionary<string, object>
		{
			{ "Name", "Ohio" },
			{ "Value", 2.345 },
		};

		/// <summary>
		/// Resolves a placeholder name from the fixed table and ignores the source object. An
		/// unknown name gives null.
		/// </summary>
		static object Lookup(object source, string name)
		{
			object value;
			return Values.TryGetValue(name, out value) ? value : null;
		}

		[Fact]
		public void CaptionFormatFillsNamedValues()
		{
			CultureInfo saved = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			// Invariant culture makes F1 render 2.345 as 2.3 with a dot. Doubled braces come out
			// as single literal braces.
			Assert.Equal("Ohio: 2.3 {x}", StringFormatUtil.Format("{Name}: {Value:F1} {{x}}", null, Lookup));
			Assert.Equal("2.345", StringFormatUtil.Format("{ Value }", null, Lookup));
			CultureInfo.CurrentCulture = saved;
		}

		[Fact]
		public void CaptionFormatOfNullOrUnknownNameIsEmpty()
		{
			Assert.Equal("", StringFormatUtil.Format(null, null, Lookup));
			// An unknown name looks up null and renders as nothing. A brace with no closing
			// partner is kept as text.
			Assert.Equal("[]", StringFormatUtil.Format("[{Population}]", null, Lookup));
			Assert.Equal("open {", StringFormatUtil.Format("open {", null, Lookup));
		}

		[Fact]
		public void SetPropertyConversionUsesTheCurrentCulture()
		{
			CultureInfo saved = CultureInfo.CurrentCulture;
			try
			{
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				// German culture uses a comma as the decimal separator, so "2,5" parses to 2.5.
				Assert.Equal(2.5, TypeUtil.ChangeType(typeof(double), "2,5"));
				Assert.Equal(3, TypeUtil.ChangeType(typeof(int?), "3"));
				Assert.Equal(DayOfWeek.Monday, TypeUtil.ChangeType(typeof(DayOfWeek), "Monday"));
				Assert.Equal(4.0, TypeUtil.ChangeType(typeof(double), 4));
				Assert.Null(TypeUtil.ChangeType(typeof(double), null));
			}
			finally
			{
				CultureInfo.CurrentCulture = saved;
			}
		}

		[Fact]
		public void HoverColourLightensAndBlendsTheShortWayRound()
		{
			double[] red = { 1, 1, 0, 0 };
			// Colours are four-element arrays with alpha first. Lightening by 0.5 moves each
			// colour channel halfway to 1, so 0 becomes 0.5 and alpha stays at 1.
			Assert.Equal(new double[] { 1, 1, 0.5, 0.5 }, ColorUtil.Lighten(red, 0.5));

			// Red (0 degrees) to magenta (300 degrees) passes 330 degrees, not green-blue.
			double[] magenta = { 1, 1, 0, 1 };
			double[] mid = ColorUtil.ToHsv(ColorUtil.Interpolate(red, 0.5, magenta, true));
			// Index 1 of the HSV array is the hue in degrees. Hues 0 and 300 are 60 degrees apart
			// going downward, so the midpoint is 330.
			Assert.Equal(330, mid[1], 6);

			// A grey end keeps the other's hue: only saturation and value move.
			double[] grey = { 1, 0.5, 0.5, 0.5 };
			double[] toGrey = ColorUtil.ToHsv(ColorUtil.Interpolate(red, 0.5, grey, true));
			Assert.Equal(0, toGrey[1], 6);
			Assert.Equal(0.5, toGrey[2], 6);

			// With the flag false the blend is per channel, so blue moves from 0 to 0.5.
			Assert.Equal(new double[] { 1, 1, 0, 0.5 }, ColorUtil.Interpolate(red, 0.5, magenta, false));
		}

		[Fact]
		public void AnimationProgressIsClamped()
		{
			Assert.Equal(1.0, MathUtil.Clamp(1.7, 0, 1));
			Assert.Equal(0.0, MathUtil.Clamp(-0.2, 0, 1));
			Assert.Equal(5.0, MathUtil.Hypot(3, 4));
		}
	}
}
