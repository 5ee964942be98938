/*
 * Writes an enum value as an object with its camel-cased name under type and a display text under
 * text. GetEnumObject builds lookup objects that map each value's integer, as a string key, to
 * that value serialized by a given converter.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObvaTo.Services.WebService.JsonConverters
{
    /// <summary>
    /// Преобразует Enum в Json
    /// </summary>
    internal class EnumJsonConverter<T> : JsonConverter<T> where T : struct
    {
        public override void WriteJson(JsonWriter writer, T itemType, JsonSerializer serializer)
        {
            Type type = itemType.GetType();

            // text starts as the raw name and is replaced below when the value carries a
            // DescriptionAttribute.
            var jobj = new JObject()
            {
                ["type"] = Enum.GetName(type, itemType).ToCamelCase(),
                ["text"] = Enum.GetName(type, itemType)
            };

            var desc = itemType.GetAttribute<T, DescriptionAttribute>();
            if(desc != null)
            {
                jobj["text"] = desc.Description;
            }

             jobj.WriteTo(writer);
        }

        public override T ReadJson(JsonReader reader, Type objectType, T existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        protected JObject GetEnumObject(JsonConverter<T> converter)
        {
            // An empty exclusion list means all values are included.
            return GetEnumObject(converter, new T[] { });
        }

        protected JObject GetEnumObject(JsonConverter<T> converter, params T[] exclude)
        {
            JObject jobj = new();
            Type type = typeof(T);

            var vals = ObvaTo.VspCommonHelper.ToHashSet<T>(Enum.GetValues(type));

            // A null exclude includes nothing and returns {}. An empty one includes every value.
            // Otherwise, values found in exclude are skipped.
            foreach (T val in vals.Where(r => (exclude != null) && ((!exclude.Any() || (exclude.Any()) && (!exclude.Contains(r))))))
            {
                // Keys are numeric values as strings; a value of 3 gives the key "3". The unboxing
                // cast to int needs an enum whose underlying type is int. The converter must write
                // a JSON object, since JObject.Parse rejects anything else.
                jobj[((int)Enum.Parse(type, val.ToString())).ToString()] = JObject.Parse(JsonConvert.SerializeObject(val, converter));
            }
            return jobj;
        }
    }
}
