/*
 * Builds one user's notification rule from a stored record and decides whether an event passes it.
 * FromDb turns the stored type and source codes into enums and picks the filter class for Selected
 * from the message type. AllowEvent checks Source first and passes the event to that filter only
 * when the source is Selected.
 */
using System;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class NotificationMessageTypeDef
    {
        public SystemMessageTypeEnum SystemMessageType { get; set; }
        public ObjectSourceEnum Source { get; set; }
        public EventFilterBase Selected { get; set; }

        public static NotificationMessageTypeDef FromDb(DbUserNotificationMessageType dbUserNotificationMessageType)
        {
            var def = new NotificationMessageTypeDef();
            def.SystemMessageType = (SystemMessageTypeEnum)(byte)dbUserNotificationMessageType.Type;
            def.Source = (ObjectSourceEnum)dbUserNotificationMessageType.Source;
            switch (def.SystemMessageType)
            {
                case SystemMessageTypeEnum.Error:
                case SystemMessageTypeEnum.PollData:
                case SystemMessageTypeEnum.SchemeEventMeaning:
                case SystemMessageTypeEnum.Assv:
                case SystemMessageTypeEnum.Spd:
                case SystemMessageTypeEnum.PollDataControl:
                case SystemMessageTypeEnum.Assv2:
                case SystemMessageTypeEnum.Checking:
                case SystemMessageTypeEnum.EquipCustomizing:
                    // Every listed type shares the general EventFilter, built from the same stored
                    // Selected value; only EquipEvent gets EquipEventFilter.
                    def.Selected = new EventFilter(dbUserNotificationMessageType.Selected);
                    break;
                case SystemMessageTypeEnum.EquipEvent:
                    def.Selected = new EquipEventFilter(dbUserNotificationMessageType.Selected);
                    break;
                default:
                    // An unlisted message type makes the whole load fail instead of returning a
                    // definition without a filter.
                    throw new Exception($"Неизвестный SystemMessageType: {def.SystemMessageType}");
            }
            return def;
        }

        public bool AllowEvent(EquipTypeCodeEnum equipTypeCode, string eventGroup, int? code)
        {
            switch (Source)
            {
                case ObjectSourceEnum.All:
                    return true;
                case ObjectSourceEnum.Selected:
                    // A Selected source with no filter falls through to false and rejects the
                    // event, as does any Source value other than All or Selected.
                    if (Selected != null)
                        return Selected.AllowEvent(equipTypeCode, eventGroup, code);
                    break;
            }
            return false;
        }
    }
}
