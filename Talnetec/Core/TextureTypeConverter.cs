/*
 * Lets a TypeConverter user, such as a property grid or serializer, name a texture with a string.
 * ConvertFrom looks the name up in Manager<Texture> and returns the stored texture, and ConvertTo
 * writes back the texture's ToString. Other types go to the base converter.
 */
using System;
using System.Drawing.Imaging;

using System.ComponentModel;
using System.Globalization;

using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core {
    public class TextureTypeConverter : TypeConverter {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            if (sourceType == typeof(string)) {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            if (destinationType == typeof(string)) {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            if (value is string) {
                // An unknown name throws NotSupportedException instead of creating a texture.
                if (!Manager<Texture>.ContainsKey((string)value)) {
                    throw new NotSupportedException("nie gevonden [" + (string)value + "]");
                }
                return Manager<Texture>.Get((string)value);
            }
            return base.ConvertFrom(context, culture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            // A null value skips this branch and goes to the base converter.
            if (destinationType == typeof(string) && value != null) {
                Texture t = (Texture)value;
                return t.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
