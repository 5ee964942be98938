/*
 * Holds the status record of one system message, identified by an immutable key that pairs a
 * message object with a message code, plus receipt and event times, source type and a removal
 * flag. FromDb maps database rows into instances, and CompareTo orders them by key. The explicit
 * ISystemMessageObject and ISystemMessageCode members forward every read and write to the key's
 * object and code parts, so an instance can be passed wherever those interfaces are expected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class SystemMessageStatusDef : ICloneable, IComparable, ISystemMessageObject, ISystemMessageCode
    {
        public int? Id { get; set; }

        /// <summary>
        /// Set only by the constructors; MessageObject and Code read through it, so they always
        /// reflect this key.
        /// </summary>
        public SystemMessageKey Key { get; private set; }
        public SystemMessageObject MessageObject { get => this.Key.MessageObject; }
        public SystemMessageCode Code { get => this.Key.Code; }

        public DateTime TimeReceivedUtc { get; set; }
        public DateTime? TimeEvent { get; set; }                          // время события на устройстве/источнике
        public DateTime? TimeEventLast { get; set; }
        public SystemMessageSourceTypeEnum SourceType { get; set; }      // источник события 
        public bool IsRemoved { get; set; }



        public SystemMessageStatusDef(SystemMessageKey key)
        {
            this.Key = key;
        }

        public SystemMessageStatusDef(SystemMessageObject messageObject, SystemMessageCode code)
        {
            this.Key = new SystemMessageKey(messageObject, code);
        }


        /// <summary>
        /// Builds the key from the row via FromOther on both parts; a null SourceType becomes enum
        /// value 0, and IsRemoved is left false.
        /// </summary>
        public static SystemMessageStatusDef FromDb(DbSystemMessageStatus status)
        {
            return new SystemMessageStatusDef(SystemMessageObject.FromOther(status), SystemMessageCode.FromOther(status))
            {
                Id = status.Id,
                TimeReceivedUtc = status.TimeReceivedUtc,
                TimeEvent = status.TimeEvent,
                TimeEventLast = status.TimeEventLast,
                SourceType = (SystemMessageSourceTypeEnum)status.SourceType.GetValueOrDefault()
            };
        }
        /// <summary>
        /// ToArray runs the conversion immediately, so every row has been converted by the time
        /// this returns.
        /// </summary>
        public static SystemMessageStatusDef[] FromDb(IEnumerable<DbSystemMessageStatus> dbSystemMessageStatuses)
        {
            return dbSystemMessageStatuses.Select(it => { return FromDb(it); }).ToArray();
        }


        #region ICloneable
        /// <summary>
        /// MemberwiseClone copies fields one to one, so objects referenced by fields are shared
        /// with the original rather than duplicated.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion
        #region IComparable
        /// <summary>
        /// Anything that is not a SystemMessageStatusDef, including null, yields -1, so this
        /// instance sorts before it; otherwise the order follows the keys.
        /// </summary>
        public int CompareTo(object obj)
        {
            SystemMessageStatusDef o = obj as SystemMessageStatusDef;
            if (o == null) return -1;
            return this.Key.CompareTo(o.Key);
        }
        #endregion

        #region ISystemMessageObject
        SystemMessageObjectTypeEnum ISystemMessageObject.ObjectType => (this.MessageObject as ISystemMessageObject).ObjectType;
        int ISystemMessageObject.ObjectId => (this.MessageObject as ISystemMessageObject).ObjectId;
        #endregion
        #region ISystemMessageCode
        /// <summary>
        /// These setters write into the object returned by Code rather than into fields of this
        /// instance.
        /// </summary>
        SystemMessageTypeEnum ISystemMessageCode.Type { get => (this.Code as ISystemMessageCode).Type; set => (this.Code as ISystemMessageCode).Type = value; }
        string ISystemMessageCode.EventGroup { get => (this.Code as ISystemMessageCode).EventGroup; set => (this.Code as ISystemMessageCode).EventGroup = value; }
        short ISystemMessageCode.Code { get => (this.Code as ISystemMessageCode).Code; set => (this.Code as ISystemMessageCode).Code = value; }
        short? ISystemMessageCode.ScopeSystemType { get => (this.Code as ISystemMessageCode).ScopeSystemType; set => (this.Code as ISystemMessageCode).ScopeSystemType = value; }
        byte? ISystemMessageCode.ScopeChannelType { get => (this.Code as ISystemMessageCode).ScopeChannelType; set => (this.Code as ISystemMessageCode).ScopeChannelType = value; }
        byte? ISystemMessageCode.ScopeChannelNumber { get => (this.Code as ISystemMessageCode).ScopeChannelNumber; set => (this.Code as ISystemMessageCode).ScopeChannelNumber = value; }
        bool? ISystemMessageCode.ScopeChannelIsExclude { get => (this.Code as ISystemMessageCode).ScopeChannelIsExclude; set => (this.Code as ISystemMessageCode).ScopeChannelIsExclude = value; }
        #endregion
    }
}
