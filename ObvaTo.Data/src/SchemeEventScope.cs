/*
 * Describes where an event applies: a channel, a measuring system type, or the whole scheme when
 * neither is set. The channel wins over the system type in Type, ToString and ExistInSystemType,
 * while Equals and GetHashCode compare both fields. The same two fields go to JSON (opt-in, camel
 * case, system type as a string) and to XML, where an unset system type or channel is simply
 * omitted.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

using System;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    [JsonObject(MemberSerialization.OptIn, ItemNullValueHandling = NullValueHandling.Ignore, NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class SchemeEventScope
    {
        /// <summary>
        /// Тип измерительной системы события
        /// </summary>
        [JsonProperty, JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
        public SchemeSystemTypeEnum SystemType { get; set; }

        /// <summary>
        /// Тип и номер канала (вместе с правилом исключения) события.
        /// Т.к. событий типа "Измерительный канал K1" может быть несколько (например "Измерительный канал K1" или "Измерительный канал K1, kроме K1.1"),
        /// то это правило необходимо для различия их в базе данных.
        /// </summary>
        [JsonProperty]
        public SchemeChannelKey Channel { get; set; }

        /// <summary>
        /// Тип события
        /// </summary>
        public SchemeEventScopeTypeEnum Type
        {
            get
            {
                // Priority order: a set channel hides any system type, and None with no channel
                // means scheme-wide.
                if (Channel != null) return SchemeEventScopeTypeEnum.Channel;
                if (SystemType != SchemeSystemTypeEnum.None) return SchemeEventScopeTypeEnum.SystemType;
                return SchemeEventScopeTypeEnum.Scheme;
            }
        }

        public SchemeEventScope() { }

        public SchemeEventScope(SchemeChannelKey channel)
        {
            Channel = channel;
        }

        public SchemeEventScope(SchemeSystemTypeEnum systemType)
        {
            SystemType = systemType;
        }

        public bool ExistInSystemType(SchemeSystemTypeEnum systemType)
        {
            // A channel scope matches only its channel's own system, and a system scope matches
            // only that system. A scheme-wide scope matches every system, so a scope for system A
            // matches A but not B, while a scheme-wide one matches both.
            if (Channel != null)
                return Channel.SystemType == systemType;
            else
                return SystemType == SchemeSystemTypeEnum.None || SystemType == systemType;
        }

        #region Equals and hash methods

        public override string ToString()
        {
            if (Channel != null)
                return Channel.Name;
            else if (SystemType != SchemeSystemTypeEnum.None)
                return SystemType.GetDescription();
            else
                return "ТУ";
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }

            // Because both fields are compared, a scope with a channel plus a system type differs
            // from one with the same channel alone, even though both report the same Type and
            // text.
            return object.Equals(SystemType, ((SchemeEventScope)obj).SystemType) && object.Equals(Channel, ((SchemeEventScope)obj).Channel);
        }

        public override int GetHashCode()
        {
            var result = SystemType.GetHashCode();
            if (Channel != null)
            {
                result ^= Channel.GetHashCode();
            }
            return result;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Сериализует экземпляр класса SchemeEventScope
        /// </summary>
        /// <returns></returns>
        public XElement ToXml(string xName)
        {
            XElement xObject = new XElement(xName);

            // Omitting None and a null channel lets FromXml fall back to the defaults of a new
            // scope.
            if (SystemType != SchemeSystemTypeEnum.None) xObject.Add(new XAttribute("SystemType", (int)SystemType));
            if (Channel != null) xObject.Add(Channel.ToXml("Channel"));

            return xObject;
        }

        /// <summary>
        /// Десериализует экземпляр класса SchemeEventScope
        /// </summary>
        /// <param name="xObject"></param>
        /// <returns></returns>
        public static SchemeEventScope FromXml(XElement xObject)
        {
            var scope = new SchemeEventScope();

            // A non-numeric SystemType attribute makes int.Parse throw. A missing attribute or
            // Channel element leaves that field at its default.
            if (xObject.TryGetAttributeValue("SystemType", out string xSystemType)) scope.SystemType = (SchemeSystemTypeEnum)int.Parse(xSystemType);
            if (xObject.TryGetElement("Channel", out var xChannel)) scope.Channel = SchemeChannelKey.FromXml(xChannel);

            return scope;
        }

        #endregion
    }
}
