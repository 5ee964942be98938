/*
 * Caches the database objects that system messages point to, keyed first by object type and then
 * by id, so a batch of messages can be rendered without loading each target separately. FromDb
 * groups the references by type and resolves each type's persistent class through
 * SystemMessageHelper.GetClassInfo. It then loads all distinct ids of that type in one
 * GetObjectsByKey call. GetObject and its typed variants only read the nested dictionaries. Types
 * without class info and ids with no loaded object are absent, so lookups for them return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class SystemMessageObjectData : Dictionary<SystemMessageObjectTypeEnum, Dictionary<int, XPBaseObject>>
    {
        public XPBaseObject GetObject(ISystemMessageObject systemMessage)
        {
            // Returns null instead of throwing when either the type or the id has no entry.
            if (this.TryGetValue(systemMessage.ObjectType, out var dictById)
                 && dictById.TryGetValue(systemMessage.ObjectId, out var obj))
            {
                return obj;
            }
            return null;
        }

        public T GetObject<T>(ISystemMessageObject systemMessage) where T : XPBaseObject
        {
            // A missing entry gives null. A stored object that is not a T throws
            // InvalidCastException.
            return (T)GetObject(systemMessage);
        }

        public bool TryGetObject<T>(ISystemMessageObject systemMessage, out T obj) where T : XPBaseObject
        {
            obj = GetObject<T>(systemMessage);
            // False only for a missing entry; a stored object of the wrong type throws rather than
            // returning false.
            return obj != null;
        }

        public static SystemMessageObjectData FromDb(ISystemMessageObject systemMessage, Session session)
        {
            return FromDb(new[] { systemMessage }, session);
        }

        public static SystemMessageObjectData FromDb(IEnumerable<ISystemMessageObject> systemMessages, Session session)
        {
            var result = new SystemMessageObjectData();

            // Empty input or a null session gives an empty result instead of an error.
            if (systemMessages.Count() > 0 && session != null)
            {
                var groups = systemMessages.GroupBy(it => it.ObjectType);

                foreach (var group in groups)
                {
                    var classInfo = SystemMessageHelper.GetClassInfo(group.Key);
                    if (classInfo != null)
                    {
                        var idMemberInfo = classInfo.FindMember("Id");
                        // Distinct, so a target referenced by many messages is requested once and
                        // ToDictionary sees no duplicate keys.
                        var ids = group.Select(it => it.ObjectId).Distinct().ToArray();

                        var objects = session
                            .GetObjectsByKey(classInfo, ids, true)
                            .Cast<XPBaseObject>()
                            .Where(it => it != null);

                        // The key is read back through the "Id" member and unboxed to int, which
                        // throws if that member is not an int.
                        var dict = objects.ToDictionary(it => (int)idMemberInfo.GetValue(it), it => it);
                        result[group.Key] = dict;
                    }
                }
            }

            return result;
        }
    }
}
