/*
 * TypeConverter that maps between int[] and a comma-separated string, for example in a property
 * editor. It parses and formats with the invariant culture, so the text does not depend on the
 * user's locale. Any other source or destination type falls through to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Bytescout.SpreadsheetTools
{
	/// <summary>
	/// Converts an int[] option to a comma-separated list and back, e.g. { 1, 2, 3 } and "1,2,3".
	/// </summary>
	public class IntegerArrayConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
			{
				return base.ConvertFrom(context, culture, value);
			}
			// Empty entries are dropped and each item is trimmed, so " 1, ,2 " gives { 1, 2 }. A
			// non-integer item makes int.Parse throw FormatException.
			return text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(item => int.Parse(item.Trim(), CultureInfo.InvariantCulture)).ToArray();
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			int[] array = value as int[];
			// A null value, or one that is not an int[], goes to the base ConvertTo.
			if (destinationType == typeof(string) && array != null)
			{
				return string.Join(",", array.Select(item => item.ToString(CultureInfo.InvariantCulture)));
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
