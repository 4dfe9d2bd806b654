using System.ComponentModel;

namespace Bytescout.SpreadsheetTools
{
	/// <summary>
	/// Turns a setting into text and back through its TypeConverter, the way Config stores it.
	/// </summary>
	public static class Utils
	{
		public static T FromStr<T>(string value)
		{
			return (T)GetConverter(typeof(T)).ConvertFromString(value);
		}

		public static string ToStr(object value)
		{
			return (value == null) ? "" : GetConverter(value.GetType()).ConvertToString(value);
		}

		static TypeConverter GetConverter(System.Type type)
		{
			if (type == typeof(int[]))
			{
				return new IntegerArrayConverter();
			}
			return TypeDescriptor.GetConverter(type);
		}
	}
}
