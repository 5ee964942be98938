/*
 * Builds a user's notification settings from database records and uses them to decide whether a
 * system message passes. FromDb takes the stored priority, intersects the notification's object
 * set with the user's objects, and builds a dictionary of per-message-type settings keyed by
 * SystemMessageType. AllowEvent checks a message against the object set, then the message type,
 * then the type-specific event filter, and rejects at the first failing check.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Данные для настройки уведомлений
    /// </summary>
    public class NotificationDef
    {
        /// <summary>
        /// Приоритет
        /// </summary>
        public NotificationPriorityEnum Priority { get; set; }
        /// <summary>
        /// Объекты оповещения
        /// </summary>
        public AccessObjects NotificationObjects { get; set; }
        /// <summary>
        /// Тип сообщений
        /// </summary>
        public Dictionary<SystemMessageTypeEnum, NotificationMessageTypeDef> MessageTypes { get; set; }

        public static NotificationDef FromDb(SpDef.DbUserNotification dbUserNotification, AccessObjectsData data, AccessObjects userObjects)
        {
            Session session = dbUserNotification.Session;
            NotificationDef result = new NotificationDef();
            result.Priority = (NotificationPriorityEnum)dbUserNotification.Priority;
            result.NotificationObjects = AccessObjects.Intersect(new AccessObjects(AccessObjectsSettings.FromDb(dbUserNotification), data), userObjects);
            // ToDictionary throws ArgumentException if two stored rows give the same
            // SystemMessageType, so each message type may appear only once per notification.
            result.MessageTypes = session.Query<SpDef.DbUserNotificationMessageType>().Where(it => it.UserNotificationId == dbUserNotification).Select(it => NotificationMessageTypeDef.FromDb(it)).ToDictionary(it => it.SystemMessageType);
            return result;
        }

        public bool AllowEvent(SpDef.DbSystemMessage dbSystemMessage)
        {
            EquipTypeCodeEnum equipTypeCode = EquipTypeCodeEnum.None;
            if(!NotificationObjects.IsAllowObject((SystemMessageObjectTypeEnum)dbSystemMessage.ObjectType, dbSystemMessage.ObjectId))
            {
                return false;
            }
            if (!MessageTypes.TryGetValue((SystemMessageTypeEnum)dbSystemMessage.Type, out NotificationMessageTypeDef notificationMessageTypeDef))
            {
                return false;
            }

            // Only equipment messages supply an equipment type. The equip is loaded by ObjectId
            // and its type code is used, with the enum value 0 if the record is missing. Other
            // object types are filtered with EquipTypeCodeEnum.None.
            if(dbSystemMessage.ObjectType == (int)SystemMessageObjectTypeEnum.Equip)
            {
                SpDef.DbEquip dbEquip = dbSystemMessage.Session.GetObjectByKey<SpDef.DbEquip>(dbSystemMessage.ObjectId);
                equipTypeCode = (EquipTypeCodeEnum)(dbEquip?.EquipTypeId.Code ?? 0);
            }

            if (!notificationMessageTypeDef.AllowEvent(equipTypeCode, dbSystemMessage.EventGroup, dbSystemMessage.Code))
            {
                return false;
            }

            return true;
        }
    }
}
