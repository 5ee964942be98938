/*
 * Identifies a scheme channel by its type, number and control (IsExclude) flag. It also converts
 * that identity to and from a display name, an XML element and a JSON object with camel-case
 * names. Equality and the hash use all three values. Ordering is delegated to the shared
 * SchemeChannelComparer. SystemType and Direction are looked up from the channel type's info and
 * stored after the first read.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace ObvaTo.Data
{
    /// <summary>
    /// Only the members marked JsonProperty are serialized, so the cached SystemType and Direction
    /// are not written.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn, NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class SchemeChannelKey : ISchemeChannelKey, IComparable
    {
        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
        public SchemeChannelTypeEnum ChannelType { get; set; }
        [JsonProperty]
        public int Number { get; set; }
        [JsonProperty]
        public bool IsExclude { get; set; }

        /// <summary>
        /// Null until the first read of SystemType; it then holds the looked-up value, or 0 when no
        /// type info is found.
        /// </summary>
        private SchemeSystemTypeEnum? systemType;
        public SchemeSystemTypeEnum SystemType
        {
            get
            {
                if (systemType == null)
                {
                    var info = SchemeHelper.FindSchemeChannelTypeInfo(ChannelType);
                    systemType = info?.SystemType ?? 0;
                }
                return systemType ?? 0;
            }
        }

        /// <summary>
        /// Null until the first read of Direction; it then holds the looked-up value, or 0 when no
        /// type info is found.
        /// </summary>
        private SchemeChannelDirectionEnum? direction;
        public SchemeChannelDirectionEnum Direction
        {
            get
            {
                if (direction == null)
                {
                    var info = SchemeHelper.FindSchemeChannelTypeInfo(ChannelType);
                    direction = info?.Direction ?? 0;
                }
                return direction ?? 0;
            }
        }

        public SchemeChannelKey()
        {

        }

        /// <summary>
        /// A key built from the type alone gets number 1 and is not a control channel.
        /// </summary>
        public SchemeChannelKey(SchemeChannelTypeEnum channelType) : this(channelType, 1, false)
        {
            
        }

        public SchemeChannelKey(SchemeChannelTypeEnum channelType, int number, bool isExclude = false)
        {
            ChannelType = channelType;
            Number = number;
            IsExclude = isExclude;
        }

        #region Equals

        public override int GetHashCode()
        {
            return ChannelType.GetHashCode() ^ Number.GetHashCode() ^ IsExclude.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Equality requires the exact type SchemeChannelKey, so an instance of a derived type
            // never equals a key.
            if (obj == null || obj.GetType() != typeof(SchemeChannelKey)) return false;
            return EqualsInternal(this, (SchemeChannelKey)obj);
        }

        static bool EqualsInternal(SchemeChannelKey left, SchemeChannelKey right)
        {
            // Casting to object makes these checks compare references and skips the overloaded ==,
            // which would call back into this method.
            if ((object)left == null && (object)right == null)
                return true;

            if ((object)left != null && (object)right != null)
                return (left.ChannelType == right.ChannelType) && (left.Number == right.Number) && (left.IsExclude == right.IsExclude);

            return false;
        }

        static public bool operator == (SchemeChannelKey left, SchemeChannelKey right)
        {
            return EqualsInternal(left, right);
        }

        static public bool operator != (SchemeChannelKey left, SchemeChannelKey right)
        {
            return EqualsInternal(left, right) == false;
        }
        #endregion

        /// <summary>
        /// Technical form, e.g. type SO_in, number 2, control flag set gives "SO_in_IsExclude#2".
        /// </summary>
        public override string ToString()
        {
            string res = ChannelType.ToString();
            if (IsExclude) res = res + "_IsExclude";
            res = res + "#" + Number.ToString();
            return res;
        }

        /// <summary>
        /// Display form: the type's description, then ", N" only when the number is not 1, then "
        /// (контрольный)" for a control key. ParseByName reads this form back.
        /// </summary>
        public string Name
        {
            get
            {
                string res = ChannelType.GetDescription();
                if (Number != 1) res = res + ", " + Number.ToString();
                if (IsExclude) res = res + " (контрольный)";
                return res;
            }
        }

        /// <summary>
        /// Takes the first enum value whose description starts the name. The control suffix is
        /// stripped, then a ", N" suffix is read as the number. If the number text does not parse,
        /// the number stays 1. E.g. "&lt;description&gt;, 3 (контрольный)" gives number 3 with
        /// IsExclude true.
        /// </summary>
        public static SchemeChannelKey ParseByName(string name)
        {
            SchemeChannelTypeEnum channelType = Enum.GetValues(typeof(SchemeChannelTypeEnum)).OfType<SchemeChannelTypeEnum>().FirstOrDefault(it => name.StartsWith(it.GetDescription()));

            // A name matched only as Unknown yields null rather than a key.
            if (channelType == SchemeChannelTypeEnum.Unknown)
                return null;

            string suffix = name.Replace(channelType.GetDescription(), "");

            bool isExlude = false;
            if (suffix.EndsWith(" (контрольный)"))
            {
                isExlude = true;
                suffix = suffix.Replace(" (контрольный)", "");
            }

            int number = 1;

            if (suffix.StartsWith(", "))
            {
                suffix = suffix.Replace(", ", "");
                if (int.TryParse(suffix, out int res))
                {
                    number = res;
                }
            }

            return new SchemeChannelKey(channelType, number, isExlude);
        }

        #region схема

        /// <summary>
        /// The type is written as its integer value, so FromXml depends on the enum's numeric
        /// values staying the same.
        /// </summary>
        public XElement ToXml(string name)
        {
            return new XElement(name,
                new XAttribute("Type", (int)ChannelType),
                new XAttribute("Number", Number),
                new XAttribute("IsExclude", IsExclude)
            );
        }

        /// <summary>
        /// All three attributes must be present and parse, or an exception is thrown.
        /// </summary>
        public static SchemeChannelKey FromXml(XElement xElement)
        {
            return new SchemeChannelKey(
                (SchemeChannelTypeEnum)int.Parse(xElement.Attribute("Type").Value),
                int.Parse(xElement.Attribute("Number").Value),
                bool.Parse(xElement.Attribute("IsExclude").Value)
            );
        }

        public static SchemeChannelKey FormOther(ISchemeChannelKey other)
        {
            return new SchemeChannelKey(other.ChannelType, other.Number, other.IsExclude);
        }

        #endregion

        public int CompareTo(object obj)
        {
            SchemeChannelKey o = obj as SchemeChannelKey;
            // An object that is not a SchemeChannelKey, including null, ranks after this key.
            if (o == null) return -1;
            return SchemeChannelComparer.Value.Compare(this, o);
        }

    }
}
