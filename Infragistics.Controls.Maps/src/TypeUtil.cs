using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace Infragistics.Controls.Maps
{
	internal static class TypeUtil
	{
		/// <summary>
		/// Converts value to the target type: through the target's TypeConverter, then the
		/// source's, then Convert.ChangeType, all in the culture the polyline text uses.
		/// </summary>
		public static object ChangeType(Type target, object value)
		{
			if (value == null || target.IsInstanceOfType(value))
				return value;

			CultureInfo culture = CultureInfoHelper.CultureToUse;
			TypeConverter converter = TypeDescriptor.GetConverter(target);
			if (converter.CanConvertFrom(value.GetType()))
				return converter.ConvertFrom(null, culture, value);

			converter = TypeDescriptor.GetConverter(value.GetType());
			if (converter.CanConvertTo(target))
				return converter.ConvertTo(null, culture, value, target);

			return Convert.ChangeType(value, Nullable.GetUnderlyingType(target) ?? target, culture);
		}
	}

	internal static class StringFormatUtil
	{
		/// <summary>
		/// Replaces each {Name} or {Name:format} by getValue(source, "Name"), formatted; {{ and }}
		/// stand for braces. A null format gives "".
		/// </summary>
		public static string Format(string format, object source, Func<object, string, object> getValue)
		{
			if (format == null)
				return string.Empty;

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < format.Length; i++)
			{
				char c = format[i];
				if ((c == '{' || c == '}') && i + 1 < format.Length && format[i + 1] == c)
				{
					sb.Append(c);
					i++;
					continue;
				}
				int end = c == '{' ? format.IndexOf('}', i + 1) : -1;
				if (end < 0)
				{
					sb.Append(c);
					continue;
				}
				string field = format.Substring(i + 1, end - i - 1);
				int colon = field.IndexOf(':');
				string name = (colon < 0 ? field : field.Substring(0, colon)).Trim();
				object value = getValue(source, name);
				IFormattable formattable = value as IFormattable;
				if (colon >= 0 && formattable != null)
					sb.Append(formattable.ToString(field.Substring(colon + 1), CultureInfoHelper.CultureToUse));
				else if (value != null)
					sb.Append(Convert.ToString(value, CultureInfoHelper.CultureToUse));
				i = end;
			}
			return sb.ToString();
		}
	}
}
