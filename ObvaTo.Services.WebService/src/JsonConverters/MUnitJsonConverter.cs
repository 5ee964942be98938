/*
 * Serializes a MeasureUnitInfo as an object with its unit number, the camel-cased type name, its
 * base unit number and its name. The conversion to the base unit and the group number are added
 * only when they are present.
 */
using System;
using System.Linq;
using System.Reflection;
using ObvaTo.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObvaTo.Services.WebService.JsonConverters
{
    internal class MUnitJsonConverter : JsonConverter<MeasureUnitInfo>
    {
        public override void WriteJson(JsonWriter writer, MeasureUnitInfo unit, JsonSerializer serializer)
        {
            // First() throws InvalidOperationException if unit.Type matches no declared field,
            // such as a combined or out-of-range value.
            JObject jobj = new()
            {
                ["value"] = (int)unit.Type,
                // The first declared name: a name appended later that points at the unit is not
                // its name, and Enum.GetName may give either.
                ["type"] = typeof(MeasureUnitTypeEnum).GetFields(BindingFlags.Public | BindingFlags.Static).First(it => unit.Type.Equals(it.GetValue(null))).Name.ToCamelCase(),
                ["base"] = (int)unit.BaseType,
                ["text"] = unit.Name
            };

            // Without BaseConvert, the keys convertType and ratio are left out entirely rather
            // than written as null.
            if(unit.BaseConvert != null)
            {
                jobj["convertType"] = Enum.GetName(unit.BaseConvert.Type.GetType(), unit.BaseConvert.Type).ToCamelCase();
                jobj["ratio"] = unit.BaseConvert.Value;
            }

            // group is likewise omitted when the unit has no group. When present, it holds the
            // same number that MuGroupJsonConverter writes under value for that group.
            if(unit.Group != null)
            {
                jobj["group"] = (int)unit.Group.Type;
            }

            jobj.WriteTo(writer);
        }

        public override MeasureUnitInfo ReadJson(JsonReader reader, Type objectType, MeasureUnitInfo existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}
