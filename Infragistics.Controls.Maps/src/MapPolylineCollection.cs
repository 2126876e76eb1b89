using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.ComponentModel;

namespace Infragistics.Controls.Maps {

  /// <summary>
  /// A collection of polylines, which may be disconnected.  This class provides a wrapper and extended functionality around a <see cref="List{T}" /> collection.
  /// </summary>
  [TypeConverter(typeof(MapPolylineCollection.Converter))]
  public class MapPolylineCollection : List<MapPolyline> {

    /// <summary>
    /// Provides a text description of the polylines.
    /// </summary>
    public override string ToString() {
      // Polylines are separated by "; ", including after the last one. Two single-point polylines
      // give "1.00 2.00 ; 3.00 4.00 ; ".
      StringBuilder sb = new StringBuilder();
      foreach (MapPolyline polyline in this) {
        sb.Append(polyline.ToString());
        sb.Append("; ");
      }
      return sb.ToString();
    }

    /// <summary>
    /// Computes the union of the bounds of each polyline.
    /// </summary>
    /// <returns>The bounding rectangle (in World Space), or <see cref="Rect.Empty" /> if the collection contains no points.</returns>
    public Rect GetWorldRect() {
      // Starting from Rect.Empty works because Union with an empty rect returns the other rect. An
      // empty collection, or one with only empty polylines, returns Rect.Empty.
      Rect rect = Rect.Empty;
      foreach (MapPolyline polyline in this) {
        // Bounds are taken per polyline, so the result covers the gaps between disconnected
        // pieces.
        rect.Union(PointCollectionUtil.GetBounds(polyline));
      }
      return rect;
    }

    /// <summary>
    /// Provides functionality to convert a <see cref="MapPolylineCollection"/> to and from another type.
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
        // Only string sources are added here; other source types follow the base converter.
        return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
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
        // Only string targets are added here; other targets follow the base converter.
        return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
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
          // Culture is ignored; each polyline's text uses the current culture, as in
          // MapPolyline.ToString.
          return (value as MapPolylineCollection).ToString();
        }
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
          MapPolylineCollection polylines = new MapPolylineCollection();
          // Splitting on ';' matches the separator written by ToString. Each piece, including
          // surrounding spaces, is passed to the MapPolyline conversion.
          string[] polylineStrings = (value as string).Split(';');
          foreach (string polylineString in polylineStrings) {
            // Blank pieces, such as the one after the trailing "; ", hold no polyline.
            if (polylineString.Trim().Length == 0) continue;
            MapPolyline polyline = (MapPolyline)TypeUtil.ChangeType(typeof(MapPolyline), polylineString);
            polylines.Add(polyline);
          }
          return polylines;
        }
        // Non-string input defers to the base converter, which throws NotSupportedException when
        // unsupported.
        return base.ConvertFrom(context, culture, value);
      }
    }
  }
}
