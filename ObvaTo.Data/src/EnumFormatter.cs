/*
 * Custom formatter that renders an enum value as the text from VspCommonHelper.GetDescription and
 * ignores the format string. A null argument gives an empty string, and any non-enum argument
 * throws FormatException.
 */
using System;

namespace ObvaTo.Data
{
    public class EnumFormatter : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type formatType)
        {
            // Supplies itself only when asked for an ICustomFormatter.
            if (formatType != typeof(ICustomFormatter))
                return null;

            return this;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (arg == null)
                return string.Empty;

            if (arg is Enum)
            {
                return VspCommonHelper.GetDescription((Enum)arg);
            }

            throw new FormatException();
        }
    }
}
