/*
 * Identifies a kind of system message by a type and a numeric code, optionally refined by an event
 * group name and a scheme scope (system type, channel type, channel number and exclude flag).
 * Equality, hashing and ordering all use the same seven values, so instances work as dictionary
 * keys and in sorted collections. Static factories build codes from the message enums, equipment
 * events and scheme events. ToOther and FromOther copy the seven values to and from any
 * ISystemMessageCode, and ToXml and FromXml round-trip them as attributes, writing only the values
 * that are set.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    public class SystemMessageCode : IComparable, ISystemMessageCode
    {
        public SystemMessageTypeEnum Type { get; set; }
        public short Code { get; set; }
        /// <summary>
        /// This is set only by FromEquipEvent, or when read back from XML or another
        /// ISystemMessageCode.
        /// </summary>
        public string EventGroup { get; set; }
        /// <summary>
        /// A null here means the code is not limited to a system type. FromSchemeEvent maps
        /// SchemeSystemTypeEnum.None to null.
        /// </summary>
        public short? ScopeSystemType { get; set; }
        public byte? ScopeChannelType { get; set; }
        public byte? ScopeChannelNumber { get; set; }
        public bool? ScopeChannelIsExclude { get; set; }

        /// <summary>
        /// Only FromXml uses this constructor, and it fills the fields from the attributes one at a
        /// time.
        /// </summary>
        private SystemMessageCode() { }
        public SystemMessageCode(SystemMessageTypeEnum type, short code) 
        { 
            Type = type;
            Code = code;
        }

        /// <summary>
        /// Uses object.Equals, so two nulls compare equal and a null against a non-null
        /// compares unequal.
        /// </summary>
        public static bool operator ==(SystemMessageCode left, SystemMessageCode right) 
        {
            return object.Equals(left, right);
        }
        public static bool operator !=(SystemMessageCode left, SystemMessageCode right)
        {
            return !object.Equals(left, right);
        }
        public override bool Equals(object obj)
        {            
            // Null, or any object that is not a SystemMessageCode, is unequal.
            if(!(obj is SystemMessageCode other))
                return false;
            // object.Equals treats two nulls as equal. So an unscoped code equals only another
            // unscoped code with the same type, group and code.
            return object.Equals(this.Type, other.Type) &&
                object.Equals(this.EventGroup, other.EventGroup) &&
                object.Equals(this.Code, other.Code) &&
                object.Equals(this.ScopeSystemType, other.ScopeSystemType) &&
                object.Equals(this.ScopeChannelType, other.ScopeChannelType) &&
                object.Equals(this.ScopeChannelNumber, other.ScopeChannelNumber) &&
                object.Equals(this.ScopeChannelIsExclude, other.ScopeChannelIsExclude);
        }

        public override int GetHashCode()
        {
            // The fields are combined with XOR, and a null EventGroup or unset nullable
            // contributes 0. Objects that are Equal match field by field, so they always get equal
            // hashes.
            unchecked
            {
                return 
                    Type.GetHashCode() ^
                    (EventGroup != null ? EventGroup.GetHashCode() : 0) ^
                    Code.GetHashCode() ^
                    ScopeSystemType.GetHashCode() ^
                    ScopeChannelType.GetHashCode() ^
                    ScopeChannelNumber.GetHashCode() ^
                    ScopeChannelIsExclude.GetHashCode();
            }
        }


        public int CompareTo(object obj)
        {
            // Null, or any object that is not a SystemMessageCode, makes this instance sort first.
            if(!(obj is SystemMessageCode other))
                return -1;
            // Ordering is by Type, then Code, then EventGroup, then each scope field in turn. The
            // first difference decides the result.
            int result = this.Type.CompareTo(other.Type);
            if (result != 0)
                return result;

            result = this.Code.CompareTo(other.Code);
            if (result != 0)
                return result;

            // String.Compare places a null group before any string.
            result = String.Compare(EventGroup, other.EventGroup);
            if (result != 0)
                return result;

            // Nullable.Compare places null before any value, so an unscoped code sorts ahead of a
            // scoped one with the same type, code and group.
            result = Nullable.Compare(this.ScopeSystemType, other.ScopeSystemType);
            if (result != 0)
                return result;

            result = Nullable.Compare(this.ScopeChannelType, other.ScopeChannelType);
            if (result != 0)
                return result;

            result = Nullable.Compare(this.ScopeChannelNumber, other.ScopeChannelNumber);
            if (result != 0)
                return result;

            // Among set flags, false sorts before true.
            result = Nullable.Compare(this.ScopeChannelIsExclude, other.ScopeChannelIsExclude);
            if (result != 0)
                return result;

            return 0;
        }

        /// <summary>
        /// All seven values of the target are overwritten, so scope values that are unset here
        /// become null there.
        /// </summary>
        public void ToOther(ISystemMessageCode systemMessageCode) 
        {
            systemMessageCode.Type = this.Type;
            systemMessageCode.EventGroup = this.EventGroup;
            systemMessageCode.Code = this.Code;
            systemMessageCode.ScopeSystemType = this.ScopeSystemType;
            systemMessageCode.ScopeChannelType = this.ScopeChannelType;
            systemMessageCode.ScopeChannelNumber = this.ScopeChannelNumber;
            systemMessageCode.ScopeChannelIsExclude = this.ScopeChannelIsExclude;
        }

        public static SystemMessageCode FromOther(ISystemMessageCode systemMessageCode) 
        {
            return new SystemMessageCode(systemMessageCode.Type, systemMessageCode.Code)
            {
                EventGroup = systemMessageCode.EventGroup,
                ScopeSystemType = systemMessageCode.ScopeSystemType,
                ScopeChannelType = systemMessageCode.ScopeChannelType,
                ScopeChannelNumber = systemMessageCode.ScopeChannelNumber,
                ScopeChannelIsExclude = systemMessageCode.ScopeChannelIsExclude
            };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SystemMessageCode FromSpd(short code)
        {
            return new SystemMessageCode(SystemMessageTypeEnum.Spd, code);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SystemMessageCode FromAssv(short code)
        {
            return new SystemMessageCode(SystemMessageTypeEnum.Assv, code);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SystemMessageCode FromAssv2(short code)
        {
            return new SystemMessageCode(SystemMessageTypeEnum.Assv2, code);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SystemMessageCode FromEquipEvent(EquipEvent equipEvent)
        {
            return FromEquipEvent(equipEvent.Group.Name, equipEvent.Number);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SystemMessageCode FromEquipEvent(string eventGroup, int code)
        {
            // In an unchecked context the short cast wraps values outside the short range. For
            // example, 40000 becomes -25536.
            return new SystemMessageCode(SystemMessageTypeEnum.EquipEvent, (short)code)
            {
                EventGroup = eventGroup
            };
        }
        public static SystemMessageCode FromSchemeEvent(SchemeEventMeaning schemeEvent)
        {
            // The code is the common event type. A missing channel makes all three channel values
            // null through the null-conditional access.
            return new SystemMessageCode(SystemMessageTypeEnum.SchemeEventMeaning, (short)schemeEvent.CommonEvent.Type)
            {
                ScopeSystemType = schemeEvent.Scope.SystemType == SchemeSystemTypeEnum.None ? null : (short)schemeEvent.Scope.SystemType,
                ScopeChannelType = schemeEvent.Scope.Channel?.ChannelType == null ? null : (byte)schemeEvent.Scope.Channel?.ChannelType,
                ScopeChannelNumber = schemeEvent.Scope.Channel?.Number == null ? null : (byte)schemeEvent.Scope.Channel?.Number,
                ScopeChannelIsExclude = schemeEvent.Scope.Channel?.IsExclude
            };
        }

        /// <summary>
        /// Each FromEnum overload pairs the enum value with its own message type. The same number
        /// in two enums therefore gives two different codes.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SystemMessageCode FromEnum(ErrorMessageEnum message) 
        {
            return new SystemMessageCode(SystemMessageTypeEnum.Error, (short)message);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SystemMessageCode FromEnum(PollDataControlMessageEnum message) 
        {
            return new SystemMessageCode(SystemMessageTypeEnum.PollDataControl, (short)message);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SystemMessageCode FromEnum(CheckingMessageEnum message)
        {
            return new SystemMessageCode(SystemMessageTypeEnum.Checking, (short)message);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SystemMessageCode FromEnum(EquipCustomizingMessageEnum message)
        {
            return new SystemMessageCode(SystemMessageTypeEnum.EquipCustomizing, (short)message);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SystemMessageCode FromEnum(PollDataMessageEnum message)
        {
            return new SystemMessageCode(SystemMessageTypeEnum.PollData, (short)message);
        }



        public XElement ToXml(string name) 
        {
            XElement element = new XElement(name);
            // Type is written as a byte number and FromXml reads it back with byte.Parse, so Type
            // values must fit in a byte.
            element.Add(new XAttribute("Type", ((byte)this.Type).ToString()));
            // Unset values are left out, and FromXml leaves an absent attribute unset. An unscoped
            // code therefore round-trips with its scope still null.
            if (this.EventGroup != null)
                element.Add(new XAttribute("EventGroup", this.EventGroup));
            element.Add(new XAttribute("Code", this.Code));
            if (this.ScopeSystemType.HasValue)
                element.Add(new XAttribute("ScopeSystemType", this.ScopeSystemType));
            if (this.ScopeChannelType.HasValue)
                element.Add(new XAttribute("ScopeChannelType", this.ScopeChannelType));
            if (this.ScopeChannelNumber.HasValue)
                element.Add(new XAttribute("ScopeChannelNumber", this.ScopeChannelNumber));
            if (this.ScopeChannelIsExclude.HasValue)
                element.Add(new XAttribute("ScopeChannelIsExclude", this.ScopeChannelIsExclude));
            return element;
        }
        public static SystemMessageCode FromXml(XElement element) 
        {
            SystemMessageCode systemMessageCode = new SystemMessageCode();
            string attributeValue;
            // A missing Type or Code attribute leaves it at 0. Malformed text makes the Parse call
            // throw.
            if(element.TryGetAttributeValue("Type", out attributeValue))
                systemMessageCode.Type = (SystemMessageTypeEnum)byte.Parse(attributeValue);
            if (element.TryGetAttributeValue("EventGroup", out attributeValue))
                systemMessageCode.EventGroup = attributeValue;
            if (element.TryGetAttributeValue("Code", out attributeValue))
                systemMessageCode.Code = short.Parse(attributeValue);
            if (element.TryGetAttributeValue("ScopeSystemType", out attributeValue))
                systemMessageCode.ScopeSystemType = short.Parse(attributeValue);
            if (element.TryGetAttributeValue("ScopeChannelType", out attributeValue))
                systemMessageCode.ScopeChannelType = byte.Parse(attributeValue);
            if (element.TryGetAttributeValue("ScopeChannelNumber", out attributeValue))
                systemMessageCode.ScopeChannelNumber = byte.Parse(attributeValue);
            // XAttribute writes a bool as "true" or "false", and bool.Parse accepts either case.
            if (element.TryGetAttributeValue("ScopeChannelIsExclude", out attributeValue))
                systemMessageCode.ScopeChannelIsExclude = bool.Parse(attributeValue);
            return systemMessageCode;
        }
    }
}
