/*
 * Writes a Font as a JSON object holding its family name, size and four style flags, for output
 * only. ReadJson throws NotSupportedException, so text written this way can't be read back through
 * this converter.
 */
using System;
using System.Drawing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObvaTo.Data.SymbolSchema.JsonConverters
{
    class FontJsonConverter : JsonConverter<Font>
    {
        public override void WriteJson(JsonWriter writer, Font font, JsonSerializer serializer)
        {
            // Size is in the font's own Unit, which is not written.
            var jobj = new JObject
            {
                { "Name", font.FontFamily.Name },
                { "Size", font.Size },
                { "Bold", font.Bold },
                { "Italic", font.Italic },
                { "Underline", font.Underline },
                { "Strikeout", font.Strikeout }
            };

            jobj.WriteTo(writer);
        }

        public override Font ReadJson(JsonReader reader, Type objectType, Font existingValue, bool hasExistingValue,
            JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
