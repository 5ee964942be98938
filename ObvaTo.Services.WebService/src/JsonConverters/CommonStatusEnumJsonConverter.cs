/*
 * Serializes a CommonStatusEnum value as a JSON object rather than a bare name, with a camel-cased
 * type key, a display text, CSS class and image names, and a colour. The text starts as the member
 * name, is replaced by a Description attribute when one exists, and is finally forced to a fixed
 * label for Undefined, so the later step wins.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;

namespace ObvaTo.Services.WebService.JsonConverters
{
    // ReSharper disable once ClassNeverInstantiated.Global
    class CommonStatusEnumJsonConverter : EnumJsonConverter<CommonStatusEnum>
    {
        public override void WriteJson(JsonWriter writer, CommonStatusEnum statusType, JsonSerializer serializer)
        {
            Type type = statusType.GetType();
            // For Ok this yields class "color-ok", image "status-ok" and color "limegreen"; a
            // numeric value with no member name gets null from GetName, so class and image become
            // just "color-" and "status-".
            var o = new JObject
            {
                ["type"] = StringHelper.ToCamelCase(Enum.GetName(type, statusType)),
                ["text"] = Enum.GetName(type, statusType),
                ["class"] = "color-" + Enum.GetName(type, statusType)?.ToLower(),
                ["image"] = "status-" + Enum.GetName(type, statusType)?.ToLower(),
                ["color"] = GetColor(statusType)
            };

            var attr = statusType.GetAttribute<CommonStatusEnum, DescriptionAttribute>();
            if (attr != null)
            {
                o["text"] = attr.Description;
            }

            if (statusType == CommonStatusEnum.Undefined)
            {
                o["text"] = "(Все)";
            }

            o.WriteTo(writer);
        }

        private string GetColor(CommonStatusEnum type)
        {
            switch (type)
            {
                case CommonStatusEnum.Ok:
                    return "limegreen";
                case CommonStatusEnum.Outage:
                    return "blueviolet";
                case CommonStatusEnum.Deactivated:
                    return "dimgrey";
                case CommonStatusEnum.Debug:
                    return "orange";
                case CommonStatusEnum.Critical:
                    return "orangered";
                default:
                    return "";
            }
        }
    }
}
