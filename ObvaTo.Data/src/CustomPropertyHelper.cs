/*
 * Converts custom property values between their stored text and typed values. The property's
 * numeric data type code selects integer, double, date-time, boolean or string, and any other code
 * is treated as string. GetValue takes the raw text from the object's own Value, or from the
 * chosen list entry when the definition uses a value list, and parses it through ConvertToValue.
 * ConvertToString writes integers, booleans and dates in invariant culture with a fixed day-first
 * date pattern, which the date branch of ConvertToValue reads back.
 */
using System;
using System.Globalization;
using ObvaTo.Data.SpDef;
using CPT = ObvaTo.Data.CustomPropertyTypeEnum;

namespace ObvaTo.Data
{
    public static class CustomPropertyHelper
    {
        public static Type GetType(DbCustomProperty dbCustomProperty) => GetType((CPT)dbCustomProperty.DataType);
        public static object GetValue(IObjectCustomProperty objectCustomProperty)
        {
            string value = null;

            // Without a value list the free-text Value is parsed. With one, the selected entry's
            // Name is parsed, and if no entry is selected the value stays null, so the result is
            // null.
            if (!objectCustomProperty.CustomPropertyId.UseValues) {
                value = objectCustomProperty.Value;
            }
            else if(objectCustomProperty.CustomPropertyValueId != null) {
                value = objectCustomProperty.CustomPropertyValueId.Name;
            }
            return ConvertToValue(value, (CPT)objectCustomProperty.CustomPropertyId.DataType);
        }

        /// <summary>
        /// Maps the type code to a CLR type. Unknown codes fall through to string, as in both
        /// converters.
        /// </summary>
        private static Type GetType(CPT customPropertyType)
        {
            switch (customPropertyType) {
            case CPT.Integer:
                return typeof(int);
            case CPT.Double:
                return typeof(double);
            case CPT.DateTime:
                return typeof(DateTime);
            case CPT.Boolean:
                return typeof(bool);
            case CPT.String:
            default:
                return typeof(string);
            }
        }

        public static string ConvertToString(object value, int customPropertyType) => ConvertToString(value, (CPT)customPropertyType);
        public static string ConvertToString(object value, CPT customPropertyType)
        {
            if (value == null) {
                return null;
            }
            switch (customPropertyType) {
            case CPT.Integer:
                return Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture);
            case CPT.Double:
                // "R" is the round-trip format, so the text keeps enough digits for the exact
                // double.
                return Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture);
            case CPT.DateTime:
                return Convert.ToDateTime(value).ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            case CPT.Boolean:
                // Produces "True" or "False", which bool.TryParse in ConvertToValue accepts.
                return Convert.ToBoolean(value).ToString(CultureInfo.InvariantCulture);
            case CPT.String:
            default:
                return value.ToString();
            }
        }

        public static object ConvertToValue(string value, int customPropertyType, bool throwOnEx = false) => ConvertToValue(value, (CPT)customPropertyType, throwOnEx);
        /// <summary>
        /// Returns a boxed int, double, DateTime, bool or the string itself. Text that cannot be
        /// parsed gives null, or an InvalidCastException when throwOnEx is true. A null input
        /// always returns null, even with throwOnEx.
        /// </summary>
        public static object ConvertToValue(string value, CPT customPropertyType, bool throwOnEx = false)
        {
            if (value == null) {
                return null;
            }
            switch (customPropertyType) {
            case CPT.Integer:
                // NumberStyles.Integer allows surrounding whitespace and a leading sign, so " -7 "
                // gives -7. Text such as "1.5", or a number beyond the int range, fails.
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var iValue)) {
                    return iValue;
                }
                if (throwOnEx) {
                    throw new InvalidCastException($"Не удалось преобразовать '{value}' в целое число");
                }
                return null;

            case CPT.Double: {
                    var dValue = value.StringToDouble();
                    if (dValue != null) {
                        return dValue.Value;
                    }
                    if (throwOnEx) {
                        throw new InvalidCastException($"Не удалось преобразовать '{value}' в число");
                    }
                    return null;
                }

            case CPT.DateTime:
                // Only the exact pattern that ConvertToString writes is accepted. Any other
                // layout, or a date without its time part, fails.
                if (DateTime.TryParseExact(value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var tValue)) {
                    return tValue;
                }
                if (throwOnEx) {
                    throw new InvalidCastException($"Не удалось преобразовать '{value}' в дату и время");
                }
                return null;

            case CPT.Boolean:
                if (bool.TryParse(value, out var bValue)) {
                    return bValue;
                }
                if (throwOnEx) {
                    throw new InvalidCastException($"Не удалось преобразовать '{value}' в логическое значение");
                }
                return null;

            case CPT.String:
            default:
                return value;
            }
        }
    }
}
