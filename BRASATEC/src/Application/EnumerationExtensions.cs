using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BRASATEC.Application
{
	public static class EnumerationExtensions
	{
		public static IEnumerable<T> GetValues<T>()
		{
			return Enum.GetValues(typeof(T)).Cast<T>();
		}

		/// <summary>
		/// The text of the member's [Description], or the member name when it has none.
		/// </summary>
		public static string ToDescription(this Enum value)
		{
			var field = value.GetType().GetField(value.ToString());
			var description = field == null ? null
				: (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
			return description == null ? value.ToString() : description.Description;
		}
	}
}
