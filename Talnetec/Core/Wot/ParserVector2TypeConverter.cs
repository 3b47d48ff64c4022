/*
 * Lets property editors show a ParserVector2 as expandable and edit it as "x;y" text. Converting
 * from a string updates the vector already stored in the edited property when one is found, and
 * creates a new vector otherwise. Converting to a string returns the vector's Statement.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using OpenTK;

namespace Talnetec.Core.Wot
{
	public class ParserVector2TypeConverter : ExpandableObjectConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string)) {
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string)) {
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}
		
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string) {
				string s = value as string;
				if (context != null) {
					PropertyDescriptor sd = context.PropertyDescriptor;
					object o = context.Instance;
					// Let's get the Entry from which this TM itself came from=sd.Name !
					// Notice that we're assuming that o is also the Entry
					PropertyInfo pi = o.GetType().GetProperty(sd.Name);
					ParserVector2 ef = pi.GetValue(o, null) as ParserVector2;
					if (ef != null) {
						ef.ConvertFromString(s);
						return ef;
					}
				}
				// With no context, or no vector stored in the property, the text is parsed into a
				// new instance.
				return new ParserVector2(s);
			}

			return base.ConvertFrom(context, culture, value);
		}
		
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Non-string targets and null values go straight to the base converter.
			if (destinationType != typeof(string) || value == null) {
				return base.ConvertTo(context, culture, value, destinationType);
			}
			try {
				// A value that is not a ParserVector2 fails the cast and falls back to the base
				// conversion.
				ParserVector2 ef = (ParserVector2)value;
				return Convert.ToString(ef.Statement);
			} catch (Exception) {
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
