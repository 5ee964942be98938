/*
 * Holds custom property values as strings and turns them into display text. CustomProp pairs a
 * data type with a raw string value, and ValueToString parses that string according to the type
 * and formats it in the invariant culture. CustomProps describes a property definition instead,
 * with nullable id, data type and object type plus a display setting.
 */
using System;
using System.Globalization;
using System.Reflection;
using ObvaTo.Data;

namespace ObvaTo.Services.WebService.Models.CustomProp
{
    [Obfuscation]
    public class CustomProp
    {
        /// <summary>
        /// The Unix epoch in UTC; DateTime values in Value are read as milliseconds counted from
        /// this instant.
        /// </summary>
        private static readonly DateTime StartDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Название.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Тип.
        /// </summary>
        public CustomPropertyTypeEnum Type { get; set; }

        /// <summary>
        /// Значение.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// A null Value yields null, while a value that does not parse for its type makes
        /// double.Parse or bool.Parse throw.
        /// </summary>
        public string ValueToString()
        {
            if (Value == null)
            {
                return null;
            }
            else if (Type == CustomPropertyTypeEnum.Int32)
            {
                // Commas become dots so both decimal separators parse, and the cast truncates
                // toward zero, e.g. "12,7" becomes 12.7 and then "12".
                return ((int)double.Parse(Value.Replace(",", "."), CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
            }
            else if (Type == CustomPropertyTypeEnum.Float)
            {
                // The round-trip format "R" keeps enough digits to parse back to the same double,
                // e.g. "0,1" becomes "0.1".
                return double.Parse(Value.Replace(",", "."), CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture);
            }
            else if (Type == CustomPropertyTypeEnum.DateTime)
            {
                // E.g. "86400000" adds one day, giving 1970-01-02 00:00:00 UTC before the local
                // conversion.
                DateTime time = StartDateTime.AddMilliseconds(double.Parse(Value.Replace(",", "."), CultureInfo.InvariantCulture));
                // Converts to the machine's local time zone, so the same value prints differently
                // on hosts in other zones.
                time = time.ToLocalTime();
                return time.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            }
            else if (Type == CustomPropertyTypeEnum.Bool)
            {
                // bool.Parse accepts "true" or "false" in any letter case with surrounding
                // whitespace, and the output is "True" or "False".
                return bool.Parse(Value).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                // Any other type returns the raw string unchanged.
                return Value;
            }
        }
    }

    /// <summary>
    /// A property definition rather than a value; Id, DataType and ObjectType are nullable and can
    /// be left unset.
    /// </summary>
    [Obfuscation]
    public class CustomProps
    {
        /// <summary>
        /// Код.
        /// </summary>
        public int? Id { get; set; }

        /// <summary>
        /// Название.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Код.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Тип данных.
        /// </summary>
        public CustomPropertyTypeEnum? DataType { get; set; }

        /// <summary>
        /// Тип объекта.
        /// </summary>
        public CustomPropertyObjectTypeEnum? ObjectType { get; set; }

        /// <summary>
        /// Отображать в редакторе.
        /// </summary>
        public CustomPropertyDisplayInEnum DisplayIn { get; set; }
    }
}
