/*
 * Writes an enum value like the base converter but adds its numeric value under id; a value of 3
 * gives {"id":3,"type":...,"text":...}.
 */
using System;
using ObvaTo.Services.WebService.Infrastructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;

namespace ObvaTo.Services.WebService.JsonConverters
{
    internal class ExtendedEnumJsonConverter<T> : EnumJsonConverter<T> where T : struct
    {
        public override void WriteJson(JsonWriter writer, T itemType, JsonSerializer serializer)
        {
            Type type = itemType.GetType();

            var jobj = new JObject()
            {
                ["id"] = Convert.ToInt32(itemType),
                ["type"] = Enum.GetName(type, itemType).ToCamelCase(),
                ["text"] = Enum.GetName(type, itemType)
            };
      
            var desc = itemType.GetAttribute<T, DescriptionAttribute>();
            if (desc != null)
            {
                jobj["text"] = desc.Description;
            }

            jobj.WriteTo(writer);
        }
    }
}
