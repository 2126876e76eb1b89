using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.ComponentModel;

namespace Infragistics.Controls.Maps {

  /// <summary>
  /// Represents a collection of connected points in world space.
  /// </summary>
  [TypeConverter(typeof(MapPolyline.Converter))]
  public class MapPolyline : List<Point> {

    /// <summary>
    /// Gets a text description of the collection of points.
    /// </summary>
    public override string ToString() {
      StringBuilder sb = new StringBuilder();
      foreach (Point pt in this) {
        // Each coordinate uses the current culture's "F" format, and a trailing space follows
        // every pair. In a culture with two decimal digits, (1, 2.5) gives "1.00 2.50 ". An empty
        // polyline gives "".
        sb.Append(string.Format("{0:F} {1:F} ", pt.X, pt.Y));
      }
      return sb.ToString();
    }

    /// <summary>
    /// Provides functionality to convert a <see cref="MapPolyline"/> to and from another type.
    /// </summary>
    public class Converter : TypeConverter {

      /// <summary>
      /// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
      /// We override this method to allow string conversions.
      /// </summary>
      /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
      /// <param name="sourceType">A <see cref="T:System.Type"></see> that represents the type you want to convert from.</param>
      /// <returns>
      /// true if this converter can perform the conversion; otherwise, false.
      /// </returns>
      /// <exception cref="T:System.ArgumentNullException">The <paramref name="sourceType"></paramref> parameter is null.</exception>
      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
        // String and point-sequence sources are reported as convertible; everything else defers to
        // the base converter.
        return sourceType == typeof(string) ||
          typeof(IEnumerable<Point>).IsAssignableFrom(sourceType) ||
            base.CanConvertFrom(context, sourceType);
      }

      /// <summary>
      /// Returns whether this converter can convert the object to the specified type.
      /// We override this method to allow string conversions.
      /// </summary>
      /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
      /// <param name="destinationType">A <see cref="T:System.Type"></see> that represents the type you want to convert to.</param>
      /// <returns>
      /// true if this converter can perform the conversion; otherwise, false.
      /// </returns>
      /// <exception cref="T:System.ArgumentNullException">The <paramref name="destinationType"></paramref> parameter is null.</exception>
      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
        // Any Point collection type is offered as a target; the conversion itself creates an
        // instance of it.
        return destinationType == typeof(string)
          || typeof(ICollection<Point>).IsAssignableFrom(destinationType)
          || base.CanConvertTo(context, destinationType);
      }

      /// <summary>
      /// Converts the given value object to the specified type, using the specified context and culture information.
      /// We override this method to allow string conversions.
      /// </summary>
      /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
      /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"></see>. If null is passed, the current culture is assumed.</param>
      /// <param name="value">The <see cref="T:System.Object"></see> to convert.</param>
      /// <param name="destinationType">The <see cref="T:System.Type"></see> to convert the <paramref name="value"></paramref> parameter to.</param>
      /// <returns>
      /// An <see cref="T:System.Object"></see> that represents the converted value.
      /// </returns>
      /// <exception cref="T:System.ArgumentNullException">The <paramref name="destinationType"></paramref> parameter is null.</exception>
      public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
        if (value != null && destinationType == typeof(string)) {
          // value is expected to be a MapPolyline; the culture argument is not used, so the text
          // follows the current culture.
          return (value as MapPolyline).ToString();
        }
        if (value != null && typeof(ICollection<Point>).IsAssignableFrom(destinationType)) {
          // The destination type must have a public parameterless constructor, so a concrete type
          // such as List<Point> works; one without (an interface, say) goes to the base converter.
          // The points are copied one by one into the new instance.
          ICollection<Point> collection = destinationType.GetConstructor(Type.EmptyTypes)?.Invoke(null) as ICollection<Point>;
          if (collection != null) {
            foreach (Point pt in value as MapPolyline) {
              collection.Add(pt);
            }
            return collection;
          }
        }
        // Other targets fall through to the base converter, which throws NotSupportedException for
        // types it cannot handle.
        return base.ConvertTo(value, destinationType);
      }

      /// <summary>
      /// Converts the given object to the converter's type, using the specified context and culture information.
      /// We override this method to allow string conversions.
      /// </summary>
      /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
      /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo"></see> to use as the current culture.</param>
      /// <param name="value">The <see cref="T:System.Object"></see> to convert.</param>
      /// <returns>
      /// An <see cref="T:System.Object"></see> that represents the converted value.
      /// </returns>
      /// <exception cref="T:System.NotSupportedException">The conversion cannot be performed.</exception>
      public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
        if (value != null && value is string) {
          // The inverse of ToString: pairs of numbers in the given culture (the current one if
          // null), separated by white space.
          string[] parts = (value as string).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
          MapPolyline polyline = new MapPolyline();
          for (int i = 0; i + 1 < parts.Length; i += 2) {
            polyline.Add(new Point(double.Parse(parts[i], culture), double.Parse(parts[i + 1], culture)));
          }
          return polyline;
        }
        if (value is IEnumerable<Point>) {
          MapPolyline polyline = new MapPolyline();
          polyline.AddRange(value as IEnumerable<Point>);
          return polyline;
        }
        // Other input goes to the base converter, which throws NotSupportedException when it
        // cannot convert.
        return base.ConvertFrom(context, culture, value);
      }
    }
  }
}
