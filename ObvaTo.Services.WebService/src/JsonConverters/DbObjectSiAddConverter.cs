/*
 * Turns data-layer records into the JSON objects the client application receives, each written
 * through WriteJson. The method compares the value's exact runtime type against a fixed set of
 * record types. For tree records it first asks the shared StatusInfo whether the item is allowed,
 * then builds a UI tree item, attaches a Parent reference made of an id and a type, and serializes
 * it with camelCase names. Other records are copied field by field into a JObject, and when no
 * branch fills the object an empty JSON object is written. StatusInfo comes from the base class
 * constructor, so every call on one converter sees the same permission and status state.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Infrastructure;

namespace ObvaTo.Services.WebService.JsonConverters
{
    /// <summary>
    /// Преобразование объектов базы данных в JSON объекты для работы с клиентским приложением.
    /// </summary>
    class DbObjectSiAddConverter : DbObjectSiConverter
    {
        /// <summary>
        /// Конструктор объекта DbObjectSiAddConverter.
        /// </summary>
        public DbObjectSiAddConverter(StatusInfo statusInfo) : base(statusInfo) { }

        /// <summary>
        /// Записывает JSON объект по указанному типу.
        /// </summary>          
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A fresh serializer is made on each call. Property names become camelCase and null
            // properties are dropped, but only for objects passed to JObject.FromObject; fields
            // set by hand below keep nulls as JSON null.
            var serializerForJson = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver(), NullValueHandling = NullValueHandling.Ignore });
            // Starts empty so that a type with no branch, or an item that StatusInfo rejects,
            // still produces {} rather than nothing.
            var jObject = new JObject();

            // Exact type comparison, so a subclass of any of these records matches no branch. Each
            // branch tests one distinct type, so only the branch for the value's own type runs.
            var type = value.GetType();
            if (type == typeof(DbEquipList))
            {
                var item = (DbEquipList)value;
                // Permission check by id. When it fails, the item is not serialized and the empty
                // object is written.
                if (StatusInfo.IsAllowedEquipList(item.Id))
                {
                    var treeItem = TreeService.GetEquipList(item, StatusInfo);
                    // The parent is the list catalog root, whose id is 0 from the base class, so
                    // the client places the new list under that root.
                    treeItem.Parent = new { EquipLists.Id, EquipLists.Type };
                    jObject = JObject.FromObject(treeItem, serializerForJson);
                }
            }
            if (type == typeof(DbMeasureSchemeGroup))
            {
                var item = (DbMeasureSchemeGroup)value;
                if (StatusInfo.IsAllowedMeasureSchemeGroup(item.Id))
                {
                    // Measure scheme groups get no Parent here, unlike the neighbouring tree
                    // items.
                    var treeItem = new Models.UI.PointGroupTreeItem(item, StatusInfo);
                    jObject = JObject.FromObject(treeItem, serializerForJson);
                }
            }
            if (type == typeof(DbBalanceGroup))
            {
                var item = (DbBalanceGroup)value;
                if (StatusInfo.IsAllowedBalanceGroup(item.Id))
                {
                    var treeItem = new Models.UI.BalanceGroupTreeItem(item, StatusInfo);
                    jObject = JObject.FromObject(treeItem, serializerForJson);
                }
            }
            else if (type == typeof(DbSystemNode))
            {
                var item = (DbSystemNode)value;
                if (StatusInfo.IsAllowedSystemNode(item.Id))
                {
                    var treeItem = TreeService.GetSystemNode(item, StatusInfo);
                    // New system nodes attach to the equipment catalog root, which has id 0.
                    treeItem.Parent = new { Equips.Id, Equips.Type };
                    jObject = JObject.FromObject(treeItem, serializerForJson);
                }
            }
            else if (type == typeof(DbGroupConnection))
            {
                var item = (DbGroupConnection)value;
                if (StatusInfo.IsAllowedGroupConnection(item.Id))
                {
                    var treeItem = TreeService.GetGroupConnection(item, StatusInfo);
                    // A group connection's parent is the system node it references, typed as
                    // SystemNode.
                    treeItem.Parent = new { item.SystemNodeId.Id, Type = ItemType.SystemNode };
                    jObject = JObject.FromObject(treeItem, serializerForJson);
                }
            }
            else if (type == typeof(DbEquip))
            {
                var item = (DbEquip)value;
                if (StatusInfo.IsAllowedEquip(item.Id))
                {
                    // Equipment that belongs to a group connection is sent as a tree item.
                    // Equipment without one is sent as a collection event payload with no Parent.
                    if (item.GroupConnectionId != null)
                    {
                        var treeItem = new Models.UI.EquipTreeItem(item, StatusInfo);
                        // The parent is chosen by the first rule that matches. Equipment with
                        // EquipId set nests under that equipment. Otherwise it goes under the
                        // group connection, unless the connection is marked alone; in that case it
                        // hangs directly on the connection's system node. Example: EquipId null,
                        // IsAlone true and system node 7 give Parent {Id 7, Type SystemNode}.
                        if (item.EquipId != null) treeItem.Parent = new { item.EquipId.Id, Type = ItemType.Equip };
                        else if (!item.GroupConnectionId.IsAlone) treeItem.Parent = new { item.GroupConnectionId.Id, Type = ItemType.GroupConnection };
                        else treeItem.Parent = new { item.GroupConnectionId.SystemNodeId.Id, Type = ItemType.SystemNode };
                        jObject = JObject.FromObject(treeItem, serializerForJson);
                    }
                    else
                    {
                        var r = new Models.UI.EquipmentCollectionItemEventData(item, StatusInfo);
                        jObject = JObject.FromObject(r, serializerForJson);
                    }
                }
            }
            else if (type == typeof(DbMeasureSchemeList))
            {
                var item = (DbMeasureSchemeList)value;
                if (StatusInfo.IsAllowedMeasureSchemeList(item.Id))
                {
                    var treeItem = TreeService.GetPointList(item, StatusInfo);
                    // Measure scheme lists attach to the point-list catalog root.
                    treeItem.Parent = new { PointLists.Id, PointLists.Type };
                    jObject = JObject.FromObject(treeItem, serializerForJson);
                }
            }
            else if (type == typeof(DbAddress))
            {
                var item = (DbAddress)value;
                if (StatusInfo.IsAllowedAddress(item.Id))
                {
                    var treeItem = new Models.UI.AddressTreeItem(item, StatusInfo);
                    // Top-level addresses, where AddressId is null, hang on the points catalog
                    // root with id 0; nested addresses go under their parent address.
                    treeItem.Parent = item.AddressId == null ? new { Points.Id, Points.Type } : new { item.AddressId.Id, Type = ItemType.Address };
                    jObject = JObject.FromObject(treeItem, serializerForJson);
                }
            }
            else if (type == typeof(DbNode))
            {
                var item = (DbNode)value;
                if (StatusInfo.IsAllowedNode(item.Id))
                {
                    // Nodes use the same parent rule as addresses.
                    var treeItem = new Models.UI.NodeTreeItem(item, StatusInfo)
                    {
                        Parent = item.AddressId == null ? new { Points.Id, Points.Type } : new { item.AddressId.Id, Type = ItemType.Address }
                    };
                    jObject = JObject.FromObject(treeItem, serializerForJson);
                }
            }
            else if (type == typeof(DbMeasureScheme))
            {
                var item = (DbMeasureScheme)value;
                if (StatusInfo.IsAllowedMeasureScheme(item.Id))
                {
                    // A measure scheme always hangs under its node, so NodeId must be set.
                    var treeItem = new Models.UI.PointTreeItem(item, StatusInfo) { Parent = new { item.NodeId.Id, Type = ItemType.Node } };
                    jObject = JObject.FromObject(treeItem, serializerForJson);
                }
            }
            else if (type == typeof(DbReport))
            {
                var item = (DbReport)value;
                if (StatusInfo.IsAllowedReport(item.Id))
                {
                    // Hand-built object. Here type is the CLR type name string, not an ItemType
                    // number.
                    jObject["id"] = item.Id;
                    jObject["type"] = type.Name;
                    jObject["name"] = item.Name;
                }
            }
            else if (type == typeof(DbReportTask))
            {
                var item = (DbReportTask)value;
                // From here on, each branch builds the JSON directly from the record's fields with
                // no allow check, and type is the ItemType value cast to int.
                jObject["id"] = item.Id;
                jObject["type"] = (int)ItemType.ReportTask;
                jObject["name"] = item.Name;
                jObject["active"] = item.Active;
            }
            else if (type == typeof(DbUser))
            {
                var item = (DbUser)value;
                jObject["id"] = item.Id;
                jObject["type"] = (int)ItemType.User;
                jObject["name"] = item.FullName;
                // One entry per user-group link: id is the link record's id, and name is the
                // linked group's name.
                jObject["groups"] = JArray.FromObject(item.UserGroupItems.Select((r) => new JObject
                {
                    ["id"] = r.Id,
                    ["name"] = r.UserGroupId.Name
                }));
                jObject["desc"] = item.Note;
                jObject["enabled"] = item.Enabled;
            }
            else if (type == typeof(DbUserGroupItem))
            {
                var item = (DbUserGroupItem)value;
                jObject["id"] = item.Id;
                // Carries both ends of the link, the user id and the group id, along with the
                // link's own id.
                jObject["userId"] = item.UserId.Id;
                jObject["userGroupId"] = item.UserGroupId.Id;
                jObject["type"] = (int)ItemType.Role;
                jObject["name"] = item.UserGroupId.Name;
            }
            else if (type == typeof(DbSet))
            {
                var item = (DbSet)value;
                // The set name is sent twice, as both name and text.
                jObject["id"] = item.Id;
                jObject["type"] = (int)ItemType.Set;
                jObject["name"] = item.Name;
                jObject["text"] = item.Name;
                jObject["setType"] = item.Type;
                jObject["availableForAll"] = item.AvailableForAll;
                jObject["isCustomizing"] = item.IsCustomizing;
                // The equip type fields are left out entirely, not written as null, when the set
                // has no equip type.
                if (item.EquipTypeId != null)
                {
                    jObject["equipTypeId"] = item.EquipTypeId.Id;
                    jObject["equipTypeText"] = item.EquipTypeId.Name;
                }
            }
            else if (type == typeof(DbSetEquip))
            {
                var item = (DbSetEquip)value;
                // id is the parent set's id, so the entry looks like the set itself; the link's
                // own id goes in setEquipId.
                jObject["id"] = item.SetId.Id;
                jObject["setEquipId"] = item.Id;
                jObject["equipId"] = item.EquipId.Id;
                jObject["type"] = (int)ItemType.SetEquip;
                jObject["name"] = item.SetId.Name;
                jObject["text"] = item.SetId.Name;
                jObject["setType"] = item.SetId.Type;
                jObject["availableForAll"] = item.SetId.AvailableForAll;
                if (item.SetId.EquipTypeId != null)
                {
                    jObject["equipTypeId"] = item.SetId.EquipTypeId.Id;
                    jObject["equipTypeText"] = item.SetId.EquipTypeId.Name;
                }
            }
            else if (type == typeof(DbUserGroup))
            {
                var item = (DbUserGroup)value;
                jObject["id"] = item.Id;
                jObject["type"] = (int)ItemType.Group;
                jObject["name"] = item.Name;
                // The numeric Code is cast to UserGroupEnum, and the enum name is camelCased by
                // ToCamelCase.
                jObject["code"] = ((UserGroupEnum)item.Code).ToString().ToCamelCase();
            }
            else if (type == typeof(DbCustomProperty))
            {
                var item = (DbCustomProperty)value;
                jObject["id"] = item.Id;
                jObject["type"] = (int)ItemType.CustomProperty;
                jObject["code"] = item.Code;
                jObject["name"] = item.Name;
                jObject["dataType"] = item.DataType;
                jObject["objectType"] = item.ObjectTypes;
                jObject["displayIn"] = item.DisplayIn;
            }
            else if (type == typeof(DbEquipReport))
            {
                var item = (DbEquipReport)value;
                // Season is a flag set built from the two booleans, starting from default, which
                // has no flags. Winter only gives Winter, both give Winter | Summer, and neither
                // leaves the default value.
                var flagEquipReportSeasonType = default(SeasonTypeEnum);
                if (item.IsWorkInWinter) flagEquipReportSeasonType |= SeasonTypeEnum.Winter;
                if (item.IsWorkInSummer) flagEquipReportSeasonType |= SeasonTypeEnum.Summer;
                jObject["id"] = item.Id;
                jObject["type"] = (int)ItemType.EquipReport;
                jObject["report"] = item.ReportId.Id;
                jObject["pattern"] = item.ReportTemplateName;
                jObject["isBase"] = item.ReportId.ReportIsBase();
                jObject["source"] = item.DataSource;
                jObject["season"] = (int)flagEquipReportSeasonType;
                jObject["winter"] = item.IsWorkInWinter;
                jObject["summer"] = item.IsWorkInSummer;
                // A missing Landscape value is sent as true.
                jObject["landscape"] = item.Landscape.GetValueOrDefault(true);
            }
            else if (type == typeof(DbMeasureSchemeReport))
            {
                var item = (DbMeasureSchemeReport)value;
                // Same season and field mapping as the equipment report branch, applied to
                // measure-scheme report links.
                var flagMeasureSchemeReportSeasonType = default(SeasonTypeEnum);
                if (item.IsWorkInWinter) flagMeasureSchemeReportSeasonType |= SeasonTypeEnum.Winter;
                if (item.IsWorkInSummer) flagMeasureSchemeReportSeasonType |= SeasonTypeEnum.Summer;
                jObject["id"] = item.Id;
                jObject["type"] = (int)ItemType.MeasureSchemeReport;
                jObject["report"] = item.ReportId.Id;
                jObject["pattern"] = item.ReportTemplateName;
                jObject["isBase"] = item.ReportId.ReportIsBase();
                jObject["source"] = item.DataSource;
                jObject["season"] = (int)flagMeasureSchemeReportSeasonType;
                jObject["winter"] = item.IsWorkInWinter;
                jObject["summer"] = item.IsWorkInSummer;
                jObject["landscape"] = item.Landscape.GetValueOrDefault(true);
            }
            else if (type == typeof(DbSymbolScheme))
            {
                var item = (DbSymbolScheme)value;
                jObject["id"] = item.Id;
                jObject["type"] = (int)ItemType.SymbolScheme;
                jObject["name"] = item.Name;
                jObject["purposeGroup"] = item.PurposeGroup;
                // With no equip type, the null-conditional yields JSON null for equipTypeText.
                jObject["equipTypeText"] = item.EquipTypeId?.Name;
                jObject["isSystem"] = item.IsSystem;
                jObject["availableForAll"] = item.AvailableForAll;
            }
            else if (type == typeof(DbReportFile))
            {
                var item = (DbReportFile)value;
                jObject["id"] = item.Id;
                jObject["type"] = (int)ItemType.ReportFile;
                // A report file belongs to either a measure scheme or a piece of equipment. A set
                // MeasureSchemeId wins; otherwise EquipId is read.
                jObject["objectType"] = (int)(item.MeasureSchemeId != null ? ItemType.MeasureScheme : ItemType.Equip);
                jObject["objectName"] = item.MeasureSchemeId != null ? item.MeasureSchemeId.FullName : item.EquipId.FullName;
                // A base report with a non-blank template name shows both names. For example,
                // report "Daily" and template "Short" give "Daily, Short"; otherwise only the
                // report name is shown.
                jObject["reportName"] = item.ReportId.ReportIsBase() && !item.ReportTemplateName.IsNullOrWhiteSpace()
                    ? $"{item.ReportId.Name}, {item.ReportTemplateName}"
                    : item.ReportId.Name;
                jObject["taskName"] = item.ReportTaskId?.Name;
                jObject["source"] = item.DataSource;
                jObject["timeStart"] = item.TimeStart;
                jObject["timeEnd"] = item.TimeEnd;
                // The state is the highest common status that StatusInfo reports for the owning
                // measure scheme or equipment, cast to int.
                jObject["state"] = (int)(item.MeasureSchemeId != null
                    ? StatusInfo.GetMeasureSchemeCommonStatus(item.MeasureSchemeId.Id).GetMaxCommonStatus()
                    : StatusInfo.GetEquipCommonStatus(item.EquipId.Id).GetMaxCommonStatus());
                jObject["isSigned"] = item.SignFile != null;
                // Unsigned files get an empty subject string rather than null.
                jObject["subject"] = item.SignFile != null ? CryptSignHelper.GetSignerName(item.SignFile) : "";
                if (item.MeasureSchemeId != null)
                {
                    // systemType is written only for files that belong to a measure scheme.
                    jObject["systemType"] = item.MeasureSchemeId.SchemeId.SystemType;
                }
                if (item.EquipId?.GroupConnectionId != null)
                {
                    // Written only when the file's equipment belongs to a group connection. The
                    // connection's numeric Type is cast to ConnectionTypeEnum and looked up in
                    // ConnectionTypeHelper.ConnectionTypes, and that entry's group type is sent as
                    // an int.
                    jObject["connectionGroupType"] = (int)ConnectionTypeHelper.ConnectionTypes[(ConnectionTypeEnum)item.EquipId.GroupConnectionId.Type].Group.Type;
                }
            }
            else if (type == typeof(DbEquipType))
            {
                var item = (DbEquipType)value;
                // Looks up the static info for the record's code. When FindEquipType returns null,
                // purpose and schemas are sent as JSON null.
                var eqInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)item.Code);
                jObject = new JObject
                {
                    ["id"] = item.Id,
                    ["type"] = (int)ItemType.EquipType,
                    ["name"] = item.Name,
                    ["purpose"] = eqInfo?.Purpose.ToString().ToCamelCase(),
                    ["interval"] = item.CheckingInterval, //межповерочный интервал
                    ["schemas"] = (int?)eqInfo?.SchemeSystemType, //тип исполнительной схемы
                    ["isTemperature"] = item.IsTemperatureSensor,
                    ["isPressure"] = item.IsPressureSensor,
                    ["isVolume"] = item.IsExpenseVolumeSensor,
                    ["isWeight"] = item.IsExpenseWeightSensor,
                    ["isSystem"] = item.IsSystem,
                };
            }
            else if (type == typeof(DbTemperatureOutside))
            {
                var tOut = (DbTemperatureOutside)value;
                // Outdoor temperature records and temperature graphs replace jObject with a new
                // object carrying id, name and type; only the outdoor record adds calculateValue.
                jObject = new JObject
                {
                    ["id"] = tOut.Id,
                    ["name"] = tOut.Name,
                    ["calculateValue"] = tOut.CalculateValue,
                    ["type"] = (int)ItemType.TemperatureOutside,
                };
            }
            else if (type == typeof(DbTemperatureGraph))
            {
                var tOut = (DbTemperatureGraph)value;
                jObject = new JObject
                {
                    ["id"] = tOut.Id,
                    ["name"] = tOut.Name,
                    ["type"] = (int)ItemType.TemperatureGraph,
                };
            }
            // Writes the built object, which may be empty, to the caller's writer.
            jObject.WriteTo(writer);
        }
    }
}
