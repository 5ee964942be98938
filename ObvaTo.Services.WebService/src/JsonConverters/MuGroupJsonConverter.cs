/*
 * Serializes a MeasureUnitGroupInfo as an object in which default and units hold unit numbers
 * rather than nested unit objects. These are the same numbers MUnitJsonConverter writes under
 * value.
 */
using System;
using System.Linq;
using ObvaTo.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObvaTo.Services.WebService.JsonConverters
{
    internal class MuGroupJsonConverter : JsonConverter<MeasureUnitGroupInfo>
    {
        public override void WriteJson(JsonWriter writer, MeasureUnitGroupInfo group, JsonSerializer serializer)
        {
            // units keeps the order of MeasureUnits; three units numbered 1, 2 and 5 give [1,2,5].
            JObject jobj = new()
            {
                ["value"] = (int)group.Type,
                ["type"] = Enum.GetName(group.Type.GetType(), group.Type).ToCamelCase(),
                ["text"] = group.Caption,
                ["default"] = (int)group.BaseMeasureUnit.Type,
                ["units"] = JArray.FromObject(group.MeasureUnits.Select(r => (int)r.Type))
            };

            jobj.WriteTo(writer);
        }

        public override MeasureUnitGroupInfo ReadJson(JsonReader reader, Type objectType, MeasureUnitGroupInfo existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}
