/*
 * Serializes decimal and nullable decimal values as plain JSON numbers through
 * JsonWriter.WriteValue. It only writes: ReadJson throws NotSupportedException, so it must never
 * be used when deserializing.
 */
using System;
using Newtonsoft.Json;

namespace ObvaTo.Services.WebService.JsonConverters
{
    /// <summary>
    /// Writes decimal values of the analysis rows as JSON numbers.
    /// </summary>
    internal class DecimalTireConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(decimal) || objectType == typeof(decimal?);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue((decimal)value);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) => throw new NotSupportedException();
    }
}
