/*
 * Writes a Color as a lowercase #rrggbb string, dropping alpha, so R=255, G=128, B=0 gives
 * "#ff8000"; reading throws NotSupportedException, so the format is output-only.
 */
using System;
using System.Drawing;
using Newtonsoft.Json;

namespace ObvaTo.Data.SymbolSchema.JsonConverters
{
    class ColorJsonConverter : JsonConverter<Color>
    {
        public override void WriteJson(JsonWriter writer, Color color, JsonSerializer serializer)
        {
            writer.WriteValue($"#{color.R:x2}{color.G:x2}{color.B:x2}");
        }

        public override Color ReadJson(JsonReader reader, Type objectType, Color existingValue, bool hasExistingValue,
            JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
