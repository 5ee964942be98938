/*
 * Serializes objects of ten database types as small status objects. The exact runtime type picks a
 * pair of StatusInfo calls: one checks whether the id is allowed, the other gives the id's common
 * status. StatusInfo comes from the base class constructor. An allowed object becomes {id, state,
 * news}. Any other object, whether its id is not allowed or its type is not listed, is written as
 * an empty object {}.
 */
using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObvaTo.Services.WebService.JsonConverters
{
    internal class DbObjectSiStateConverter : DbObjectSiConverter
    {
        public DbObjectSiStateConverter(StatusInfo statusInfo):base(statusInfo)
        {
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Starts empty, so a branch that fails its check still writes {} rather than nothing
            // and the output stays valid JSON.
            JObject jobj = new();

            // Types are compared with ==, so only an exact type matches. A class derived from
            // DbEquip, for example, falls through every branch and is written as {}.
            Type type = value.GetType();
            if (type == typeof(DbEquipList))
            {
                var item = (DbEquipList)value;
                if (StatusInfo.IsAllowedEquipList(item.Id))
                {
                    jobj = GetJObject(item.Id, StatusInfo.GetEquipListCommonStatus(item.Id));
                }
            }
            else if (type == typeof(DbSystemNode))
            {
                var item = (DbSystemNode)value;
                if (StatusInfo.IsAllowedSystemNode(item.Id))
                {
                    jobj = GetJObject(item.Id, StatusInfo.GetSystemNodeCommonStatus(item.Id));
                }
            }
            else if (type == typeof(DbGroupConnection))
            {
                var item = (DbGroupConnection)value;
                if (StatusInfo.IsAllowedGroupConnection(item.Id))
                {
                    jobj = GetJObject(item.Id, StatusInfo.GetGroupConnectionCommonStatus(item.Id));
                }
            }
            else if (type == typeof(DbEquip))
            {
                var item = (DbEquip)value;
                if (StatusInfo.IsAllowedEquip(item.Id))
                {
                    jobj = GetJObject(item.Id, StatusInfo.GetEquipCommonStatus(item.Id));
                }
            }
            else if (type == typeof(DbMeasureSchemeList))
            {
                var item = (DbMeasureSchemeList)value;
                if (StatusInfo.IsAllowedMeasureSchemeList(item.Id))
                {
                    jobj = GetJObject(item.Id, StatusInfo.GetMeasureSchemeListCommonStatus(item.Id));
                }
            }
            else if (type == typeof(DbAddress))
            {
                var item = (DbAddress)value;
                if (StatusInfo.IsAllowedAddress(item.Id))
                {
                    jobj = GetJObject(item.Id, StatusInfo.GetAddressCommonStatus(item.Id));
                }
            }
            else if (type == typeof(DbNode))
            {
                var item = (DbNode)value;
                if (StatusInfo.IsAllowedNode(item.Id))
                {
                    jobj = GetJObject(item.Id, StatusInfo.GetNodeCommonStatus(item.Id));
                }
            }
            else if (type == typeof(DbMeasureScheme))
            {
                var item = (DbMeasureScheme)value;
                if (StatusInfo.IsAllowedMeasureScheme(item.Id))
                {
                    jobj = GetJObject(item.Id, StatusInfo.GetMeasureSchemeCommonStatus(item.Id));
                }
            }
            else if (type == typeof(DbBalanceGroup))
            {
                var item = (DbBalanceGroup)value;
                if (StatusInfo.IsAllowedBalanceGroup(item.Id))
                {
                    jobj = GetJObject(item.Id, StatusInfo.GetBalanceGroupCommonStatus(item.Id));
                }
            }
            else if (type == typeof(DbMeasureSchemeGroup))
            {
                var item = (DbMeasureSchemeGroup)value;
                if (StatusInfo.IsAllowedMeasureSchemeGroup(item.Id))
                {
                    jobj = GetJObject(item.Id, StatusInfo.GetMeasureSchemeGroupCommonStatus(item.Id));
                }
            }

            // Reached on every path, so exactly one value is written for each call.
            jobj.WriteTo(writer);
        }

        /// <summary>
        /// Turns one raw status into the fields the client gets: state is the int of
        /// GetMaxCommonStatus, and news is 1 when GetNotConfirm is true and 0 otherwise. For id 42
        /// with a status where GetNotConfirm is false, the output is {"id":42,"state":&lt;that max
        /// status as int&gt;,"news":0}.
        /// </summary>
        private JObject GetJObject(int id, CommonStatusEnum state)
        {
            return new JObject()
            {
                ["id"] = id,
                ["state"] = (int)SystemMessageHelper.GetMaxCommonStatus(state),
                ["news"] = SystemMessageHelper.GetNotConfirm(state) ? 1 : 0
            };
        }
    }
}
