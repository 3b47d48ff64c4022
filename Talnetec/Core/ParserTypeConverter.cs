/*
 * Converts Parser values to and from text for property grids and for Effect's XML loading and
 * saving. Incoming strings or floats become a Parser. When a descriptor context names the owning
 * object, the Parser already held by that property is updated in place and returned, so other
 * holders of that instance see the new expression. Going the other way, a Parser is written as its
 * Statement text. Five preset expressions are defined, but GetStandardValuesSupported reports
 * false, so lists that honour that flag do not offer them.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Talnetec.Core
{
    public class ParserTypeConverter : TypeConverter
    {
        private static readonly Parser[] StdValues = new Parser[] { new Parser("0"), 
                                                                    new Parser("1") ,
                                                                    new Parser("t") ,
                                                                    new Parser("s(t)"),
                                                                    new Parser("c(t)")
                                                                  };

         public override bool CanConvertFrom(ITypeDescriptorContext context,
             Type sourceType)
         {
             if (sourceType == typeof(string) ||
                 sourceType == typeof(float))
             {
                 return true;
             }
             return base.CanConvertFrom(context, sourceType);
         }

         public override bool CanConvertTo(ITypeDescriptorContext context,
             Type destinationType)
         {
             if (destinationType == typeof(string))
             {
                 return true;
             }
             return base.CanConvertTo(context, destinationType);
         }
  
         public override object ConvertFrom(ITypeDescriptorContext context,
             CultureInfo culture, object value)
         {
             // A float is turned into its string form first, so 0.5f becomes the expression "0.5".
             if (value is string || value is float)
             {
                 if (context != null)
                 {

                     // Assumes context.Instance is set whenever a context is given, because its
                     // runtime type is used to look up the property being edited.
                     var propertyDescriptor = context.PropertyDescriptor;
                     object parent = context.Instance;

                     PropertyInfo p = parent.GetType().GetProperty(propertyDescriptor.Name);
                     var origvalue = p.GetValue(parent, null);
                     if (origvalue is Parser)
                     {
                         Parser parser = (Parser)origvalue;
                         // Reuses the existing instance instead of replacing it, so anything
                         // already holding this Parser sees the new expression.
                         parser.ConvertFromString(value.ToString());
                         return parser;
                     }
                 }
                 // Used when there is no context or the property does not currently hold a Parser.
                 return new Parser(value.ToString());
             }
             return base.ConvertFrom(context, culture, value);
         }
                               /// Overrides the ConvertTo method of TypeConverter.
         public override object ConvertTo(ITypeDescriptorContext context,
             CultureInfo culture, object value, Type destinationType)
         {
             if ((destinationType == typeof(string)) &&
                 (value != null))
             {
                 try
                 {
                     // A value that is not a Parser fails the cast and is handed to the base
                     // converter instead.
                     Parser p = (Parser)value;
                     return p.Statement;
                 }
                 catch (Exception)
                 {
                     return base.ConvertTo(context, culture, value, destinationType);
                 }
             }
             return base.ConvertTo(context, culture, value, destinationType);
         }

         public override StandardValuesCollection GetStandardValues(
             ITypeDescriptorContext context)
         {
             return new StandardValuesCollection(StdValues);
         }

         public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
         {
             // Returning false means the StdValues presets are not advertised even though
             // GetStandardValues would return them.
             return false;
         }
    }
}
