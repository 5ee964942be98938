/*
 * Combines a message object and a message code into one key used for hashing, equality and
 * sorting. Both parts are also exposed through the ISystemMessageObject and ISystemMessageCode
 * interfaces, with every member forwarded to MessageObject or Code, so the key can be used
 * wherever either interface is expected.
 */
using System;
using System.Linq.Expressions;

namespace ObvaTo.Data
{
    /// <summary>
    /// типовой код события + канал устройства, на который распространяются параметры
    /// </summary>
    public class SystemMessageKey:IComparable,ISystemMessageObject,ISystemMessageCode
    {
        public SystemMessageObject MessageObject { get; set; }
        public SystemMessageCode Code { get; set; }
        SystemMessageObjectTypeEnum ISystemMessageObject.ObjectType { get { return ((ISystemMessageObject)MessageObject).ObjectType; } }
        int ISystemMessageObject.ObjectId { get { return ((ISystemMessageObject)MessageObject).ObjectId; } }

        /// <summary>
        /// These setters write through to the shared Code instance, so changing a value through the
        /// key also changes it for every other holder of that Code.
        /// </summary>
        SystemMessageTypeEnum ISystemMessageCode.Type { get { return ((ISystemMessageCode)Code).Type; } set { ((ISystemMessageCode)Code).Type = value; } }
        string ISystemMessageCode.EventGroup { get { return ((ISystemMessageCode)Code).EventGroup; } set { ((ISystemMessageCode)Code).EventGroup = value; } }
        short ISystemMessageCode.Code { get { return ((ISystemMessageCode)Code).Code; } set { ((ISystemMessageCode)Code).Code = value; } }
        short? ISystemMessageCode.ScopeSystemType { get { return ((ISystemMessageCode)Code).ScopeSystemType; } set { ((ISystemMessageCode)Code).ScopeSystemType = value; } }
        byte? ISystemMessageCode.ScopeChannelType { get { return ((ISystemMessageCode)Code).ScopeChannelType; } set { ((ISystemMessageCode)Code).ScopeChannelType = value; } }
        byte? ISystemMessageCode.ScopeChannelNumber { get { return ((ISystemMessageCode)Code).ScopeChannelNumber; } set { ((ISystemMessageCode)Code).ScopeChannelNumber = value; } }
        bool? ISystemMessageCode.ScopeChannelIsExclude { get { return ((ISystemMessageCode)Code).ScopeChannelIsExclude; } set { ((ISystemMessageCode)Code).ScopeChannelIsExclude = value; } }

        public SystemMessageKey(SystemMessageObject messageObject,SystemMessageCode code){
            MessageObject=messageObject;
            Code=code;
        }

        public override int GetHashCode()
        {
            // Hash and equality both use the two parts, so changing MessageObject or Code after
            // the key is stored in a hash container leaves it under a stale hash. A null part
            // throws here.
            return MessageObject.GetHashCode() ^ Code.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            SystemMessageKey key = obj as SystemMessageKey;
            if(key==null)
                return false;
            return MessageObject.Equals(key.MessageObject) && Code.Equals(key.Code);
        }

        public int CompareTo(object obj)
        {

            // Orders by MessageObject first and compares Code only on a tie; an argument that is
            // not a key, including null, returns -1.
            SystemMessageKey key = obj as SystemMessageKey;
            if(key==null)
                return -1;
        int result;
        result=MessageObject.CompareTo(key.MessageObject);
        if(result!=0)
            return result;
        result=Code.CompareTo(key.Code);
        return result;
        }


    }
}
