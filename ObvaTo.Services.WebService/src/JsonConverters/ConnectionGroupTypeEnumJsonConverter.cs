/*
 * Serializes a ConnectionGroupTypeEnum value as a JSON object with a camel-cased type key, a
 * display text and an icon class, where the text is the member name unless a Description attribute
 * supplies one.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;

namespace ObvaTo.Services.WebService.JsonConverters
{
    // ReSharper disable once ClassNeverInstantiated.Global
    class ConnectionGroupTypeEnumJsonConverter : EnumJsonConverter<ConnectionGroupTypeEnum>
    {
        public override void WriteJson(JsonWriter writer, ConnectionGroupTypeEnum itemType, JsonSerializer serializer)
        {
            Type type = itemType.GetType();
            var o = new JObject
            {
                ["type"] = StringHelper.ToCamelCase(Enum.GetName(type, itemType)),
                ["text"] = Enum.GetName(type, itemType),
                ["image"] = GetImage(itemType)
            };

            var attr = itemType.GetAttribute<ConnectionGroupTypeEnum, DescriptionAttribute>();
            if (attr != null)
            {
                o["text"] = attr.Description;
            }

            o.WriteTo(writer);
        }

        /// <summary>
        /// Returns the same icon class string for every value; the argument does not change the
        /// result.
        /// </summary>
        private string GetImage(ConnectionGroupTypeEnum type)
        {
            return $"fas fa-tablet-alt icon";
        }
    }
}
