/*
 * Writes a NodeTypeEnum value with type and text the way EnumJsonConverter does, plus an image
 * field holding icon class names chosen by node type. WriteJson replaces the base version entirely
 * rather than calling it.
 */
using System;
using System.ComponentModel;
using ObvaTo.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObvaTo.Services.WebService.JsonConverters
{
    internal class NodeTypeEnumJsonConverter : EnumJsonConverter<NodeTypeEnum>
    {
        public override void WriteJson(JsonWriter writer, NodeTypeEnum nodeType, JsonSerializer serializer)
        {
            Type type = nodeType.GetType();

            var jobj = new JObject()
            {
                ["type"] = Enum.GetName(type, nodeType).ToCamelCase(),
                ["text"] = Enum.GetName(type, nodeType),
                ["image"] = GetNodeImage(nodeType)
            };

            var desc = nodeType.GetAttribute<NodeTypeEnum, DescriptionAttribute>();
            if (desc != null)
            {
                jobj["text"] = desc.Description;
            }
            jobj.WriteTo(writer);
        }

        public override NodeTypeEnum ReadJson(JsonReader reader, Type objectType, NodeTypeEnum existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only Object and Consumer get their own icon; every other node type, including any value
        /// not listed here, falls through to the default string.
        /// </summary>
        private string GetNodeImage(NodeTypeEnum type)
        {
            switch (type)
            {
                case NodeTypeEnum.Object:
                    return "fa-house";
                case NodeTypeEnum.Consumer:
                    return "fa-house-user";
                default:
                    return "fa-solid fa-weight-scale";
            }
        }
    }
}
