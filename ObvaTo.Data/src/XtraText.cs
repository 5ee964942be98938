/*
 * Contracts for system message codes, scheme channel keys, event meanings and message targets.
 * ISystemMessageCode and ISchemeEventMeaning share the same four nullable Scope members, where
 * null leaves that part of the scope unset, while ISchemeChannelKey holds read-only, non-null
 * channel type, number and exclusion.
 */
using System;

namespace ObvaTo.Data
{
    public interface ISystemMessageCode
    {
        SystemMessageTypeEnum Type { get; set; }
        string EventGroup { get; set; }
        /// <summary>
        /// Code is a short, so it holds values from -32768 to 32767.
        /// </summary>
        short Code { get; set; }
        short? ScopeSystemType { get; set; }
        byte? ScopeChannelType { get; set; }
        byte? ScopeChannelNumber { get; set; }
        bool? ScopeChannelIsExclude { get; set; }
    }

    public interface ISchemeChannelKey
    {
        SchemeChannelTypeEnum ChannelType { get; }
        int Number { get; }
        bool IsExclude { get; }
    }

    public interface ISchemeEventMeaning
    {
        CommonEventTypeEnum CommonEvent { get; set; }


        short? ScopeSystemType { get; set; }
        byte? ScopeChannelType { get; set; }
        byte? ScopeChannelNumber { get; set; }
        bool? ScopeChannelIsExclude { get; set; }
    }

    public interface ISystemMessageObject
    {
        SystemMessageObjectTypeEnum ObjectType { get; }
        int ObjectId { get; }
    }
}
