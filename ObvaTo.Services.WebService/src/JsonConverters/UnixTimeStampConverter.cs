/*
 * Converts DateTime values to and from a count of milliseconds since 1970-01-01 00:00 UTC, written
 * as a bare JSON number.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ObvaTo.Services.WebService.JsonConverters
{
    internal class UnixTimeStampConverter : DateTimeConverterBase
    {
        private static readonly DateTime StartDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Subtraction ignores DateTimeKind, so a local time is counted as if it were UTC. For
        /// example, 1970-01-02 00:00 gives 86400000, and any fractional milliseconds stay in the
        /// number. The invariant culture keeps a dot as the decimal separator.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteRawValue(((DateTime)value - StartDateTime).TotalMilliseconds.ToString(CultureInfo.InvariantCulture));

        /// <summary>
        /// A null token gives null; any other result has Kind Utc.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            => (reader.Value == null) ? null : StartDateTime.AddMilliseconds(Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture));
    }
}
