/*
 * Backs the device pages of a web service. It shapes JSON for new-device and edit forms, writes
 * submitted forms back through XPO units of work, and serves setting snapshots, linked sets and
 * schemes, cold-water sources and poll statistics. Create and Edit read database rows and combine
 * them with EquipTypeHelper and ConnectionTypeHelper metadata. Save takes the same shapes back
 * and, like UpdateEquipSettings, commits once at the end. GetEquipTypes and GetConnectionTypes
 * decide what the forms may offer; the latter rebinds the shared GroupConnectionTypeService to a
 * system node, whose group list Edit then reads. The protected helpers batch-load custom
 * properties and statistics for many devices into dictionaries that the static readers query one
 * device at a time.
 */
namespace ObvaTo.Services.WebService.Infrastructure.Equip
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using DevExpress.Xpo;
    using Newtonsoft.Json.Linq;
    using ObvaTo.Api.Models.GroupConnection;
    using ObvaTo.Api.Services.Enums;
    using ObvaTo.Api.Services.GroupConnection;
    using ObvaTo.Api.Services.Models;
    using ObvaTo.Data;
    using ObvaTo.Data.SpDef;
    using ObvaTo.Services.Clients;
    using ObvaTo.Services.WebService.Infrastructure.Base;
    using ObvaTo.Services.WebService.Models.Equip;

    /// <summary>
    /// Device service built on BaseService, whose VspClient and StatusInfo the methods here use.
    /// Instance methods that take no session open their own unit of work and dispose it before
    /// returning, so no session outlives a call. The methods that accept a session leave its
    /// lifetime and any commit to the caller.
    /// </summary>
    internal class EquipService : BaseService
    {
        /// <summary>
        /// The group connection type service is built once per EquipService with default options.
        /// It is not bound to any system node until GetConnectionTypes calls Init on it.
        /// </summary>
        public EquipService(VspClient vspClient, StatusInfo statusInfo) : base(vspClient, statusInfo)
        {
            GroupConnectionTypeService = new GroupConnectionTypeService(vspClient, statusInfo, new GroupConnectionTypeServiceOptions());
        }

        /// <summary>
        /// Shared by every call on this instance. Its ConnectionGroupTypes list reflects the most
        /// recent Init, which is why Edit reads it only after calling GetConnectionTypes for the
        /// same device.
        /// </summary>
        private GroupConnectionTypeService GroupConnectionTypeService { get; set; }

        /// <summary>
        /// Builds the form data for a new device under the item given by id and type. It picks a
        /// default equipment type code, lists the types allowed under that parent and, for system
        /// nodes, the connection groups that can be offered. The result always has
        /// showGroupConnection, equipTypes, equipTypeCode and groupType, plus connectionTypes only
        /// for system nodes.
        /// </summary>
        public JObject Create(int id, ItemType type)
        {
            var equipTypes = new JArray();
            var connectionTypes = new JArray();
            // Stays Unknown unless a group connection parent yields an allowed code, or a system
            // node offers an Ethernet group.
            var groupType = ConnectionGroupTypeEnum.Unknown;
            // Starting code for every item type. Only an Equip parent or a GroupConnection parent
            // can replace it below.
            var code = EquipTypeHelper.DefaultEquipType.Code;
            // Without an open client no session is opened, and the caller receives empty type
            // lists, the starting code and group type Unknown.
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork())
                {
                    // Only Equip parents change the code at this point. A group connection may
                    // change it later, once the allowed list is known and the code can be checked
                    // against it.
                    if (type == ItemType.Equip)
                    {
                        // The parent is loaded by key only to read its equipment type row; the
                        // child default depends on nothing else.
                        var parent = session.GetObjectByKey<DbEquip>(id, true, true);
                        // A device placed under an existing device gets a default child type that
                        // depends on the parent's type.
                        if (parent.EquipTypeId.Code == (int)EquipTypeCodeEnum.Aspd051A)
                        {
                            code = EquipTypeHelper.DefaultAspd051AEquipType.Code;
                        }
                        else if (parent.EquipTypeId.Code == (int)EquipTypeCodeEnum.PulsarIoT)
                        {
                            code = EquipTypeHelper.DefaultPulsarIoTEquipType.Code;
                        }
                        else
                        {
                            // Every parent type other than the two above, including codes the
                            // helper does not know, falls to the gateway default.
                            code = EquipTypeHelper.DefaultLogikaGateWayEquipType.Code;
                        }
                    }

                    // The allowed types are listed for every item type. For an Equip parent, the
                    // default chosen above is sent whether or not it appears in this list, since
                    // no check is made for that case.
                    equipTypes = GetEquipTypes(session, id, type);
                    if (type == ItemType.SystemNode)
                    {
                        // The starting code is used here, because system nodes never change it. It
                        // narrows the connection groups to those allowed for that equipment type.
                        connectionTypes = GetConnectionTypes(session, id, type, code);
                    }
                    else if (type == ItemType.GroupConnection)
                    {
                        // The group row is looked up by id. It is used both to pick a maker by its
                        // connection type and to derive the group type sent back.
                        var group = session.Query<DbGroupConnection>().FirstOrDefault(r => r.Id == id);
                        // When the default type is not allowed under this group, the first active
                        // maker that supports the group's connection type is taken instead.
                        if (equipTypes.All(r => r.Value<int>("code") != (int)code))
                        {
                            // Group is dereferenced here before the null check below, so a missing
                            // group id throws.
                            var equipTypeMaker = EquipTypeHelper.EquipTypeMakers.Values.FirstOrDefault(c => c.State == UsageStateEnum.Active && c.EquipTypeInfo.ConnectionTypes.ContainsKey((ConnectionTypeEnum)group.Type));
                            // If no active maker supports the group's connection type, the code
                            // stays at the default even though it is not allowed. The group type
                            // check below then fails, so groupType stays Unknown.
                            if (equipTypeMaker != null)
                            {
                                code = equipTypeMaker.Code;
                            }
                        }

                        // The group type is reported only when the chosen code is among the
                        // allowed types.
                        if (group != null && equipTypes.Any(r => r.Value<int>("code") == (int)code))
                        {
                            // Maps the group's stored connection type to the connection group it
                            // belongs to, and sends that group's type.
                            groupType = ConnectionTypeHelper.FindConnectionType((ConnectionTypeEnum)group.Type).Group.Type;
                        }
                    }
                    else if (type == ItemType.RootNode)
                    {
                        // Root nodes get an empty list. It is never sent, since only system nodes
                        // include connectionTypes in the result.
                        connectionTypes = new JArray();
                    }
                }
            }

            // showGroupConnection is true only for system nodes, the one case where the client
            // also receives connectionTypes below.
            var result = new JObject
            {
                ["showGroupConnection"] = type == ItemType.SystemNode,
                ["equipTypes"] = equipTypes,
                ["equipTypeCode"] = (int)code
            };
            // Only system nodes receive connectionTypes and can have the group type overridden.
            // For other item types the connectionTypes key is absent from the result.
            if (type == ItemType.SystemNode)
            {
                result["connectionTypes"] = connectionTypes;
                // Any Ethernet group among the offered connection types overrides the group type
                // sent back.
                if (connectionTypes.Select(r => (int)r.SelectToken("type")).Any(r => r == (int)ConnectionGroupTypeEnum.Ethernet))
                {
                    groupType = ConnectionGroupTypeEnum.Ethernet;
                }
            }

            // Written last so that the Ethernet override above is included. For a system node
            // without an Ethernet offer, it stays Unknown.
            result["groupType"] = (int)groupType;
            return result;
        }

        /// <summary>
        /// Loads one device and returns everything its edit form needs: main fields, connection
        /// data for top-level devices, poll settings, analysis, cold-water, time zone and custom
        /// properties. All queries run inside a thread pool task that is awaited here. An unknown
        /// id returns an empty JObject.
        /// </summary>
        public async Task<JObject> Edit(int id)
        {
            // The unit of work is opened and disposed entirely inside this task, so nothing
            // database-bound is held by the caller afterwards.
            var result = await Task.Factory.StartNew(() =>
            {
                var result = new JObject();
                using (var session = VspClient.CreateUnitOfWork())
                {
                    var equip = session.Query<DbEquip>().FirstOrDefault(r => r.Id == id);
                    // An unknown id skips every section, and the empty object created above is
                    // returned.
                    if (equip != null)
                    {
                        // Type metadata is null when the device has no type row or the helper
                        // finds nothing for its code. The bus address and the allowed poll flags
                        // below fall back on that null.
                        var info = equip.EquipTypeId != null ? EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code) : null;
                        // The bus address is sent as null when type metadata is missing. A
                        // stop-bit count of 0 is sent as null. showGroup is true only for a
                        // top-level device in a standalone group. isEquipment is true when there
                        // is no group or the group's type is 0. The equipTypes list holds just the
                        // device's own type, in the same shape GetEquipTypes uses.
                        result = new JObject
                        {
                            ["id"] = id,
                            ["name"] = equip.Name,
                            ["note"] = equip.Note,
                            ["serialNumber"] = equip.SerialNumber,
                            ["busAddress"] = info == null ? (int?)null : equip.BusAddress,
                            ["equipTypeId"] = equip.EquipTypeId.Id,
                            ["equipTypeCode"] = equip.EquipTypeId.Code,
                            ["protocol"] = equip.Protocol,
                            ["password"] = equip.Password,
                            ["networkId"] = equip.NetworkId,
                            ["stopBit"] = equip.StopBits == 0 ? (int?)null : equip.StopBits,
                            ["parity"] = equip.Parity,
                            ["retry"] = equip.Retry,
                            ["showGroup"] = equip.GroupConnectionId != null && equip.EquipId == null && equip.GroupConnectionId.IsAlone,
                            ["equipTypes"] = new JArray(GetEquipType(equip.EquipTypeId)),
                            ["timeLastChecking"] = GetUnixDateTick(equip.TimeLastChecking),
                            ["timeNextChecking"] = GetUnixDateTick(equip.TimeNextChecking),
                            ["equipTypeModificationId"] = equip.EquipTypeModificationId?.Id,
                            ["isEquipment"] = equip.GroupConnectionId == null || equip.GroupConnectionId.Type == 0,
                        };

                        // Connection data is loaded only for top-level devices; child devices
                        // share their parent's connection.
                        if (equip.EquipId == null)
                        {
                            // Null when the device has no group or the helper returns nothing for
                            // the group's stored type. Both cases end with group type None.
                            var connectionInfo = equip.GroupConnectionId != null ? ConnectionTypeHelper.FindConnectionType((ConnectionTypeEnum)equip.GroupConnectionId.Type) : null;
                            // The offers are computed for the device itself, so its group's system
                            // node drives the list. This call also rebinds the shared
                            // GroupConnectionTypeService to that node, which must happen before
                            // the builder lookup below reads the service's group list.
                            result["connectionTypes"] = GetConnectionTypes(session, equip.Id, ItemType.Equip, (EquipTypeCodeEnum)equip.EquipTypeId.Code);
                            if (connectionInfo != null)
                            {
                                // First requires a builder for the device's group type to exist in
                                // the service's list for this node. The builder is used to read
                                // the stored group settings back.
                                var item = GroupConnectionTypeService.ConnectionGroupTypes.First(r => r.Type == connectionInfo.Group.Type);
                                // Finds the offered entry for the device's current group type. If
                                // that type is not among the offers, neither data nor groupType is
                                // set, so groupType is absent from the result.
                                var dict = result["connectionTypes"].FirstOrDefault(r => r["type"].Value<int>() == (int)connectionInfo.Group.Type);
                                if (dict != null)
                                {
                                    // Replaces the blank data that GetConnectionTypes created for
                                    // the offer with the device's stored group settings. The value
                                    // is wrapped under a data key to keep the same shape as the
                                    // other offered entries.
                                    dict["data"] = JObject.FromObject(new { data = item.Get(equip.GroupConnectionId) });
                                    result["groupType"] = (int)connectionInfo.Group.Type;
                                }
                            }
                            else
                            {
                                // None tells the client the device has no group connection.
                                result["groupType"] = (int)ConnectionGroupTypeEnum.None;
                            }
                        }

                        // Reads the device's stored archive, control and auto-request sections.
                        // Each section has an Enabled flag and properties that may be null, where
                        // null means the system settings apply.
                        var global = PollDataProperties.FromDb(session, equip);
                        // Device settings of null mean system defaults; the system values are then
                        // loaded so the form still shows real numbers.
                        var archiveProperties = global.PollData.Properties ?? PollDataProperties.FromDb(session).PollData.Properties;
                        // The control section falls back on its own, so a device may use system
                        // archive settings with its own control settings, or the reverse.
                        var controlProperties = global.Control.Properties ?? PollDataProperties.FromDb(session).Control.Properties;

                        // When type metadata is missing, every poll data flag counts as allowed.
                        var equipTypeAllowPollData = info != null ? info.GetAllowPollData() : PollDataTypeEnum.All;

                        // depth and dateStart start at 33 days and today minus 33 days; the one
                        // matching the archive depth type is replaced below. depthType is 0 for
                        // Depth and 1 for any other type. Hour and minute fields add the stored
                        // TimeSpan to midnight, so a span of 1.02:30:00 shows as 2 and 30 and any
                        // whole days are dropped. The useSystem, controlSystem and
                        // autoRequestSystem flags are true when the device's own properties are
                        // null.
                        result["pollData"] = new JObject
                        {
                            ["enabled"] = global.PollData.Enabled,
                            ["useSystem"] = global.PollData.Properties == null,
                            ["archiveMonth"] = null,
                            ["archiveDay"] = null,
                            ["archiveHour"] = null,
                            ["setParams"] = null,
                            ["equipEvents"] = null,
                            ["equipCustomizing"] = null,
                            ["depthType"] = archiveProperties.ArchiveDepth.Type != PollDataTimeTypeEnum.Depth ? 1 : 0,
                            ["depth"] = 33,
                            ["dateStart"] = (long)GetUnixDateTick(DateTime.Today.AddDays(-33)),
                            ["allowStartHour"] = (DateTime.Today + archiveProperties.AllowPollRange.Start).Hour,
                            ["allowStartMin"] = (DateTime.Today + archiveProperties.AllowPollRange.Start).Minute,
                            ["allowEndHour"] = (DateTime.Today + archiveProperties.AllowPollRange.End).Hour,
                            ["allowEndMin"] = (DateTime.Today + archiveProperties.AllowPollRange.End).Minute,
                            ["allowCaptureData"] = archiveProperties.AllowFillDataFar,
                            ["autoEnableControl"] = archiveProperties.AutoEnableControl,
                            ["control"] = global.Control.Enabled,
                            ["controlSystem"] = global.Control.Properties == null,
                            ["waitHour"] = (DateTime.Today + controlProperties.WaitingTime).Hour,
                            ["waitMin"] = (DateTime.Today + controlProperties.WaitingTime).Minute,
                            ["retryHour"] = (DateTime.Today + controlProperties.RetryTime).Hour,
                            ["retryMin"] = (DateTime.Today + controlProperties.RetryTime).Minute,
                            ["autoDisableControl"] = controlProperties.AutoDisableControl,
                            ["retryCount"] = controlProperties.RetryCount,
                            ["autoRequest"] = global.AutoRequest.Enabled,
                            ["autoRequestSystem"] = global.AutoRequest.Properties == null,
                            ["periodEquipSettings"] = archiveProperties.PeriodEquipSettings.Value,
                            ["periodArchive"] = controlProperties.PeriodArchive.ToJObject(),
                            ["periodSetParams"] = controlProperties.PeriodSetParams.ToJObject(),
                            ["periodEquipEvents"] = controlProperties.PeriodEquipEvents.ToJObject(),
                            ["periodEquipCustomizing"] = controlProperties.PeriodEquipCustomizing.ToJObject(),
                            ["periodSetDataColdWater"] = controlProperties.PeriodSetDataColdWater.ToJObject(),
                            ["periodColdWater"] = controlProperties.PeriodColdWater.ToJObject(),
                            ["periodEquipDatabaseParams"] = controlProperties.PeriodEquipDatabaseParams.ToJObject(),
                            ["periodTimeSync"] = controlProperties.PeriodTimeSync.ToJObject(),
                            ["periodJournalEvent"] = controlProperties.PeriodJournalEvent.ToJObject()
                        };

                        // Flags the equipment type cannot poll stay null so the client hides them;
                        // the later ones are added only when allowed.
                        if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.ArchiveMonth))
                        {
                            // Each checkbox shows the stored bit from archiveProperties. Those are
                            // the system properties when the device uses system settings, so the
                            // form shows the effective flags either way.
                            result["pollData"]["archiveMonth"] = archiveProperties.Data.HasFlag(PollDataTypeEnum.ArchiveMonth);
                        }

                        if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.ArchiveDay))
                        {
                            result["pollData"]["archiveDay"] = archiveProperties.Data.HasFlag(PollDataTypeEnum.ArchiveDay);
                        }

                        if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.ArchiveHour))
                        {
                            result["pollData"]["archiveHour"] = archiveProperties.Data.HasFlag(PollDataTypeEnum.ArchiveHour);
                        }

                        if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.SetParams))
                        {
                            result["pollData"]["setParams"] = archiveProperties.Data.HasFlag(PollDataTypeEnum.SetParams);
                        }

                        if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.EquipEvents))
                        {
                            result["pollData"]["equipEvents"] = archiveProperties.Data.HasFlag(PollDataTypeEnum.EquipEvents);
                        }

                        if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.EquipCustomizing))
                        {
                            result["pollData"]["equipCustomizing"] = archiveProperties.Data.HasFlag(PollDataTypeEnum.EquipCustomizing);
                        }

                        if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.SetDataColdWater))
                        {
                            result["pollData"]["setDataColdWater"] = archiveProperties.Data.HasFlag(PollDataTypeEnum.SetDataColdWater);
                        }

                        if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.ColdWater))
                        {
                            result["pollData"]["coldWater"] = archiveProperties.Data.HasFlag(PollDataTypeEnum.ColdWater);
                        }

                        if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.EquipDatabaseParams))
                        {
                            result["pollData"]["equipDatabaseParams"] = archiveProperties.Data.HasFlag(PollDataTypeEnum.EquipDatabaseParams);
                        }

                        if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.TimeSync))
                        {
                            result["pollData"]["timeSync"] = archiveProperties.Data.HasFlag(PollDataTypeEnum.TimeSync);
                        }

                        if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.JournalEvent))
                        {
                            result["pollData"]["journalEvent"] = archiveProperties.Data.HasFlag(PollDataTypeEnum.JournalEvent);
                        }

                        // For a Depth type, the span is sent in whole days, so a depth of
                        // 40.12:00:00 sends 40.
                        if (archiveProperties.ArchiveDepth.Type == PollDataTimeTypeEnum.Depth)
                        {
                            result["pollData"]["depth"] = ((PollDataTimeDepth)archiveProperties.ArchiveDepth).Depth.Days;
                        }
                        else
                        {
                            // Any type other than Depth is read as an interval. Its start, passed
                            // through GetUnixDateTick, replaces the today-minus-33 default.
                            result["pollData"]["dateStart"] = (long)GetUnixDateTick(((PollDataTimeInterval)archiveProperties.ArchiveDepth).TimeStart);
                        }

                        // Analysis counts as checked when either set id is stored. Each set name
                        // is looked up by key and is null when no id is stored or the row is not
                        // found.
                        var analyzeProperties = EquipPropertiesAnalysisCustomizing.FromDb(session, equip);
                        result["analyze"] = new JObject
                        {
                            ["checked"] = analyzeProperties.SetIdStandart != null || analyzeProperties.SetIdProject != null,
                            ["standard"] = new JObject { ["id"] = analyzeProperties.SetIdStandart, ["name"] = analyzeProperties.SetIdStandart == null ? null : session.GetObjectByKey<DbSet>((int)analyzeProperties.SetIdStandart)?.Name },
                            ["project"] = new JObject { ["id"] = analyzeProperties.SetIdProject, ["name"] = analyzeProperties.SetIdProject == null ? null : session.GetObjectByKey<DbSet>((int)analyzeProperties.SetIdProject)?.Name },
                            ["margin"] = analyzeProperties.MarginOfError
                        };

                        // The source name is null when no source id is stored or its row is not
                        // found. The two checkbox flags are sent as stored.
                        var coldWaterProperties = EquipPropertiesSetDataColdWater.FromDb(session, equip);
                        result["coldWater"] = new JObject
                        {
                            ["checkedTemperature"] = coldWaterProperties.TemperatureEnable,
                            ["checkedPressure"] = coldWaterProperties.PressureEnable,
                            ["source"] = new JObject { ["id"] = coldWaterProperties.SetDataSourceId, ["name"] = coldWaterProperties.SetDataSourceId == null ? null : session.GetObjectByKey<DbSetDataSource>((int)coldWaterProperties.SetDataSourceId)?.Name }
                        };

                        // The stored zone index is sent unchanged. Save writes it back from
                        // TimeZonesType.
                        var timeZoneProperties = EquipPropertiesTimeZone.FromDb(session, equip);
                        result["timeZone"] = new JObject
                        {
                            ["id"] = timeZoneProperties.TimeZoneIndex
                        };

                        // All custom properties are loaded and filtered in memory, since the flag
                        // test on ObjectTypes runs in code, not in the query.
                        var props = session.Query<DbCustomProperty>().ToList().Where(r => ((CustomPropertyObjectTypeEnum)r.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.Equip)).OrderBy(r => r.Name);
                        // customProps is left out of the result entirely when no property applies
                        // to devices.
                        if (props.Any())
                        {
                            // Holds the device's stored values. Each property below looks up its
                            // own row among them.
                            var customEquipProps = session.Query<DbEquipCustomProperty>().Where(c => c.EquipId == equip);
                            result["customProps"] = JArray.FromObject(props.Select(r =>
                            {
                                // Every applicable property appears, with value null by default,
                                // so the client lists all of them even without stored values.
                                var customProp = new JObject
                                {
                                    ["id"] = r.Id,
                                    ["name"] = r.Name,
                                    ["type"] = r.DataType,
                                    ["value"] = null
                                };

                                // Matched by property object. A property with no stored row for
                                // this device keeps value null.
                                var dbProp = customEquipProps.FirstOrDefault(prop => prop.CustomPropertyId == r);
                                // Values of list-based properties are not converted here and stay
                                // null.
                                if (dbProp != null && !r.UseValues)
                                {
                                    try
                                    {
                                        // The stored text is converted to the property's data
                                        // type. Any exception goes to the catch below rather than
                                        // failing the form.
                                        customProp["value"] = new JValue(CustomPropertyHelper.ConvertToValue(dbProp.Value, r.DataType, true));
                                    }
                                    catch (Exception e)
                                    {
                                        // On failure the raw stored text is sent together with the
                                        // exception message, so one bad value does not fail the
                                        // whole form.
                                        customProp["value"] = dbProp.Value;
                                        customProp["error"] = e.Message;
                                    }
                                }

                                return customProp;
                            }));
                        }
                    }
                }

                return result;
            });
            return result;
        }

        /// <summary>
        /// Writes a submitted device form. It finds or creates the device and, for a new device,
        /// its group connection, then writes main fields, analysis, cold-water, time zone, poll
        /// settings and custom properties. Everything is committed together at the end. A null
        /// props.Id means create, with props.Type and props.ParentId saying where the new device
        /// goes.
        /// </summary>
        public async Task Save(Equip props)
        {
            await Task.Run(() =>
            {
                using (var session = VspClient.CreateUnitOfWork())
                {
                    // Both are filled by the branches below. When creating under a device, equip
                    // first holds that parent device and is then replaced by the new child.
                    DbGroupConnection groupConnection = null;
                    DbEquip equip = null;
                    // The type row is found by the submitted id. The metadata on the next line is
                    // looked up by the separately submitted code, not by this row's code.
                    var type = session.Query<DbEquipType>().FirstOrDefault(r => r.Id == (int)props.EquipTypeId);
                    // Null when the type row is missing. The poll flags then fall back to all
                    // allowed.
                    var equipType = type != null ? EquipTypeHelper.FindEquipType(props.EquipTypeCode) : null;
                    var boss = new GroupConnectionService(VspClient, StatusInfo);
                    // A fresh group type service for this save, separate from the shared one that
                    // GetConnectionTypes rebinds.
                    var groupConnectionTypeService = new GroupConnectionTypeService(VspClient, StatusInfo, new GroupConnectionTypeServiceOptions());
                    // A group type of None means only the connection group is being built, so
                    // analysis, cold-water and poll settings are skipped.
                    var buildGroup = props.GroupType == ConnectionGroupTypeEnum.None;
                    if (props.Id == null)
                    {
                        // Placement of a new device: under a system node it gets its own new
                        // group, under a group it joins that group, under a device it joins the
                        // parent's group, and under the root node it has no group.
                        if (props.Type == ItemType.SystemNode)
                        {
                            // For a new device under a system node, a new standalone group is
                            // created and named after the device.
                            var builder = groupConnectionTypeService.ConnectionGroupTypes.FirstOrDefault(r => r.Type == ConnectionTypeHelper.ConnectionTypes[props.Group.Type].Group.Type);
                            // The new group takes the device's name before the builder saves it.
                            props.Group.Name = props.Name;
                            // The new group row is attached to the system node found by ParentId
                            // and marked standalone.
                            var parentType = new DbGroupConnection(session) { SystemNodeId = session.Query<DbSystemNode>().FirstOrDefault(r => r.Id == props.ParentId), IsAlone = true };
                            groupConnection = parentType;
                            // The builder writes the submitted group settings onto the new row.
                            // Its return value is used as the device's group from here on.
                            groupConnection = builder.Save(groupConnection, props.Group);
                        }
                        else if (props.Type == ItemType.GroupConnection)
                        {
                            // Joins an existing group. A ParentId that matches no group leaves
                            // groupConnection null, so no device row is made in this branch.
                            groupConnection = session.Query<DbGroupConnection>().FirstOrDefault(r => r.Id == props.ParentId);
                        }
                        else if (props.Type == ItemType.Equip)
                        {
                            // The parent device is held in equip so that the new child can point
                            // to it below.
                            equip = session.Query<DbEquip>().FirstOrDefault(r => r.Id == props.ParentId);
                            if (equip != null)
                            {
                                // The child joins its parent's group, read again by that group's
                                // id.
                                groupConnection = session.Query<DbGroupConnection>().FirstOrDefault(r => r.Id == equip.GroupConnectionId.Id);
                            }
                        }

                        // A group found or built above is required to make a device for every item
                        // type except the root node.
                        if (groupConnection != null)
                        {
                            // A group that has no name yet takes the device's name.
                            if (groupConnection.Name == null)
                            {
                                groupConnection.Name = props.Name;
                            }

                            // A new device keeps the parent device when created under one, and
                            // always joins the group found or built above.
                            equip = new DbEquip(session) { EquipTypeId = type, EquipId = equip, GroupConnectionId = groupConnection };
                        }
                        else if (props.Type == ItemType.RootNode)
                        {
                            // Root node devices have neither a group nor a parent device.
                            equip = new DbEquip(session) { EquipTypeId = type };
                        }
                    }
                    else
                    {
                        // Existing device: the fields below overwrite this row.
                        equip = session.Query<DbEquip>().FirstOrDefault(r => r.Id == props.Id);
                        if (equip != null)
                        {
                            // The device keeps its current group. The edit path has no step that
                            // moves a device to another group.
                            groupConnection = equip.GroupConnectionId;
                            // Only top-level devices may change their connection group settings,
                            // and only with an existing group.
                            if (props.Group != null && equip.EquipId == null && groupConnection != null)
                            {
                                // The builder is looked up for the submitted group's connection
                                // type, through that type's connection group.
                                var builder = groupConnectionTypeService.ConnectionGroupTypes.FirstOrDefault(r => r.Type == ConnectionTypeHelper.ConnectionTypes[props.Group.Type].Group.Type);

                                // With no builder for that type, the group is left as it is, while
                                // the device fields below are still saved.
                                if (builder != null)
                                {
                                    // The group keeps its own id and is renamed after the device,
                                    // just as on creation.
                                    props.Group.Id = groupConnection.Id;
                                    props.Group.Name = props.Name;
                                    // Unlike the creation path, the return value is not used.
                                    // groupConnection keeps pointing at the device's current
                                    // group.
                                    builder.Save(groupConnection, props.Group);
                                }
                            }
                        }
                    }

                    // Main fields are written only when the device has a place: the root node, a
                    // group, or a group-only build.
                    if (props.Type == ItemType.RootNode || groupConnection != null || buildGroup)
                    {
                        // Database server time, used for both the creation and edit stamps, so a
                        // new device gets the same value in each.
                        var currentTime = session.GetSystemTimeUtc();
                        equip.Name = props.Name;
                        equip.Note = props.Note;
                        equip.SerialNumber = props.SerialNumber;
                        // For types whose bus address equals the serial number, the serial must be
                        // a whole number or int.Parse throws and nothing is saved.
                        if (EquipTypeHelper.UnavailableBusAddressEqualsSerialNumberEquipTypes.Contains((EquipTypeCodeEnum)equip.EquipTypeId.Code))
                        {
                            // The choice depends on the device's own type row, not on the
                            // submitted code. For example, serial 12345 gives bus address 12345,
                            // and the submitted BusAddress is ignored.
                            equip.BusAddress = int.Parse(props.SerialNumber);
                        }
                        else
                        {
                            // Every other type takes the submitted address as sent.
                            equip.BusAddress = props.BusAddress;
                        }

                        // A password equal to the default value is stored as null.
                        equip.Password = props.Password.IsNullOrDefaultValue() ? null : props.Password;
                        equip.Protocol = props.Protocol;
                        if (props.Id == null)
                        {
                            // The creation time is set only when a device is being created.
                            equip.TimeCreateUtc = currentTime;
                        }

                        // The edit time and the editing user are updated on every save that
                        // reaches this block.
                        equip.TimeLastEditUtc = currentTime;
                        // The editing user is the client's current user, loaded by key.
                        equip.UserIdLastEdit = session.GetObjectByKey<DbUser>(VspClient.UserId);
                        equip.NetworkId = props.NetworkId;
                        // Stored as sent. Edit sends a stored 0 back as null.
                        equip.StopBits = props.StopBit;
                        equip.Parity = props.Parity;
                        equip.Retry = props.Retry;
                        // A timestamp of 0 or null means no date; others are read as Unix
                        // milliseconds in UTC and cut to the date, so 1700000000000 becomes
                        // 2023-11-14.
                        var timeLastChecking = props.TimeLastChecking != 0 && props.TimeLastChecking != null ? DateTimeOffset.FromUnixTimeMilliseconds((long)props.TimeLastChecking).UtcDateTime : (DateTime?)null;
                        equip.TimeLastChecking = timeLastChecking == null ? (DateTime?)null : new DateTime(timeLastChecking.Value.Year, timeLastChecking.Value.Month, timeLastChecking.Value.Day);
                        var timeNextChecking = props.TimeNextChecking != 0 && props.TimeNextChecking != null ? DateTimeOffset.FromUnixTimeMilliseconds((long)props.TimeNextChecking).UtcDateTime : (DateTime?)null;
                        // The next check date follows the same rule: 0 or null clears it, and
                        // anything else is cut to its UTC date.
                        equip.TimeNextChecking = timeNextChecking == null ? (DateTime?)null : new DateTime(timeNextChecking.Value.Year, timeNextChecking.Value.Month, timeNextChecking.Value.Day);
                        // A null modification id clears the link to a modification.
                        equip.EquipTypeModificationId = props.EquipTypeModificationId != null ? session.GetObjectByKey<DbEquipTypeModification>(props.EquipTypeModificationId.Value) : null;
                    }

                    // Skipped for group-only builds and when the form sent no analysis section. In
                    // those cases the stored analysis settings stay untouched.
                    if (!buildGroup && props.Analyze != null)
                    {
                        // Loaded for this device, changed in three fields below and saved back
                        // into the same unit of work.
                        var property = EquipPropertiesAnalysisCustomizing.FromDb(session, equip);
                        // Unchecked analysis clears both sets and restores the margin of 0.1;
                        // checked with no margin gives 0.
                        property.SetIdStandart = props.Analyze.Checked && props.Analyze != null ? props.Analyze.Standard : (int?)null;
                        property.SetIdProject = props.Analyze.Checked && props.Analyze != null ? props.Analyze.Project : (int?)null;
                        property.MarginOfError = props.Analyze.Checked && props.Analyze != null ? (props.Analyze.Margin.HasValue ? props.Analyze.Margin.Value : decimal.Zero) : 0.1m;
                        property.Save(session);
                    }

                    // Same rule as for analysis: skipped for group-only builds or when the form
                    // sent no cold-water section.
                    if (!buildGroup && props.ColdWater != null)
                    {
                        var property = EquipPropertiesSetDataColdWater.FromDb(session, equip);
                        property.TemperatureEnable = props.ColdWater.CheckedTemperature;
                        property.PressureEnable = props.ColdWater.CheckedPressure;
                        // The source id is stored exactly as sent, so null clears it.
                        property.SetDataSourceId = props.ColdWater.Source;
                        property.Save(session);
                    }

                    // The time zone is saved on every call, even for group-only builds, so a null
                    // TimeZonesType overwrites any stored zone.
                    var timeZoneProperty = EquipPropertiesTimeZone.FromDb(session, equip);
                    timeZoneProperty.TimeZoneIndex = props.TimeZonesType;
                    timeZoneProperty.Save(session);

                    // The whole poll section is skipped when absent, so a save without it keeps
                    // every stored poll setting.
                    if (!buildGroup && props.PollData != null)
                    {
                        var archive = PollDataProperties.FromDb(session, equip);
                        // The enabled flag is written whether the device uses system settings or
                        // its own.
                        archive.PollData.Enabled = props.PollData.Enabled;
                        // Using the system settings drops the device's own properties so the
                        // defaults apply.
                        if (props.PollData.UseSystem)
                        {
                            archive.PollData.Properties = null;
                        }
                        else
                        {
                            // When the device used system settings before, its own properties
                            // start from a new object. Otherwise the stored ones are changed in
                            // place, so any fields not set below keep their values.
                            if (archive.PollData.Properties == null)
                            {
                                archive.PollData.Properties = new PollDataProperties.DataProperties();
                            }

                            // DepthType 0 means a depth in days, matching the 0 that Edit sends
                            // for Depth. Any other value means an interval start.
                            if (props.PollData.DepthType == 0)
                            {
                                // Depth is taken as whole days.
                                archive.PollData.Properties.ArchiveDepth = new PollDataTimeDepth(new TimeSpan(props.PollData.Depth, 0, 0, 0));
                            }
                            else
                            {
                                // An interval start is kept as a date only; the time of day is
                                // dropped.
                                var date = UnixTimeStampToDateTime(props.PollData.DateStart);
                                archive.PollData.Properties.ArchiveDepth = new PollDataTimeInterval(date.Date);
                            }

                            // The flag set is rebuilt from scratch, so a type that forbids a flag
                            // always clears it even if the request set it.
                            PollDataTypeEnum archiveData = 0;
                            // Uses the metadata found from the submitted code. Without it, every
                            // flag is allowed.
                            var equipTypeAllowPollData = equipType != null ? equipType.GetAllowPollData() : PollDataTypeEnum.All;
                            if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.ArchiveMonth))
                            {
                                // A null or false request value leaves the bit clear, and this
                                // pattern repeats for each flag below. For example, ArchiveDay
                                // true with ArchiveHour null, on a type that allows both, stores
                                // just ArchiveDay.
                                if (props.PollData.ArchiveMonth != null)
                                {
                                    if ((bool)props.PollData.ArchiveMonth)
                                    {
                                        archiveData = archiveData | PollDataTypeEnum.ArchiveMonth;
                                    }
                                }
                            }

                            if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.ArchiveDay))
                            {
                                if (props.PollData.ArchiveDay != null)
                                {
                                    if ((bool)props.PollData.ArchiveDay)
                                    {
                                        archiveData = archiveData | PollDataTypeEnum.ArchiveDay;
                                    }
                                }
                            }

                            if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.ArchiveHour))
                            {
                                if (props.PollData.ArchiveHour != null)
                                {
                                    if ((bool)props.PollData.ArchiveHour)
                                    {
                                        archiveData = archiveData | PollDataTypeEnum.ArchiveHour;
                                    }
                                }
                            }

                            if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.SetParams))
                            {
                                if (props.PollData.SetParams != null)
                                {
                                    if ((bool)props.PollData.SetParams)
                                    {
                                        archiveData = archiveData | PollDataTypeEnum.SetParams;
                                    }
                                }
                            }

                            if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.EquipEvents))
                            {
                                if (props.PollData.EquipEvents != null)
                                {
                                    if ((bool)props.PollData.EquipEvents)
                                    {
                                        archiveData = archiveData | PollDataTypeEnum.EquipEvents;
                                    }
                                }
                            }

                            if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.EquipCustomizing))
                            {
                                if (props.PollData.EquipCustomizing != null)
                                {
                                    if ((bool)props.PollData.EquipCustomizing)
                                    {
                                        archiveData = archiveData | PollDataTypeEnum.EquipCustomizing;
                                    }
                                }
                            }

                            if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.SetDataColdWater))
                            {
                                if (props.PollData.SetDataColdWater != null)
                                {
                                    if ((bool)props.PollData.SetDataColdWater)
                                    {
                                        archiveData = archiveData | PollDataTypeEnum.SetDataColdWater;
                                    }
                                }
                            }

                            if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.ColdWater))
                            {
                                if (props.PollData.ColdWater != null)
                                {
                                    if ((bool)props.PollData.ColdWater)
                                    {
                                        archiveData = archiveData | PollDataTypeEnum.ColdWater;
                                    }
                                }
                            }

                            if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.EquipDatabaseParams))
                            {
                                if (props.PollData.EquipDatabaseParams != null)
                                {
                                    if ((bool)props.PollData.EquipDatabaseParams)
                                    {
                                        archiveData = archiveData | PollDataTypeEnum.EquipDatabaseParams;
                                    }
                                }
                            }

                            if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.TimeSync))
                            {
                                if (props.PollData.TimeSync != null)
                                {
                                    if ((bool)props.PollData.TimeSync)
                                    {
                                        archiveData = archiveData | PollDataTypeEnum.TimeSync;
                                    }
                                }
                            }

                            if (equipTypeAllowPollData.HasFlag(PollDataTypeEnum.JournalEvent))
                            {
                                if (props.PollData.JournalEvent != null)
                                {
                                    if ((bool)props.PollData.JournalEvent)
                                    {
                                        archiveData = archiveData | PollDataTypeEnum.JournalEvent;
                                    }
                                }
                            }

                            // Replaces the stored flag set as a whole.
                            archive.PollData.Properties.Data = archiveData;
                            // The equipment settings period type is the fixed EveryDay value; only
                            // its value comes from the request.
                            archive.PollData.Properties.PeriodEquipSettings = new PollDataPeriod(PollDataPeriodTypeEnum.EveryDay, props.PollData.PeriodEquipSettings);
                            // The end of the allowed range gets 59 seconds so the whole last
                            // minute is included; 08:00–17:30 becomes 08:00:00–17:30:59.
                            archive.PollData.Properties.AllowPollRange = new TimeSpanRange(new TimeSpan(props.PollData.AllowStartHour, props.PollData.AllowStartMin, 0), new TimeSpan(props.PollData.AllowEndHour, props.PollData.AllowEndMin, 59));
                            archive.PollData.Properties.AllowFillDataFar = props.PollData.AllowCaptureData;
                            archive.PollData.Properties.AutoEnableControl = props.PollData.AutoEnableControl;
                        }

                        // Control and auto-request are handled even when the archive section uses
                        // system settings.
                        archive.Control.Enabled = props.PollData.Control;
                        // ControlSystem drops the device's own control properties, the same way
                        // UseSystem does for the archive properties.
                        if (props.PollData.ControlSystem)
                        {
                            archive.Control.Properties = null;
                        }
                        else
                        {
                            if (archive.Control.Properties == null)
                            {
                                // Created only when missing, so stored control properties that are
                                // not set below keep their values.
                                archive.Control.Properties = new PollDataProperties.ControlProperties();
                            }

                            // Each period bag is filled in place from the request, so existing
                            // settings are updated instead of replaced.
                            props.PollData.PeriodArchive.FillPollDataPeriodBag(archive.Control.Properties.PeriodArchive);
                            props.PollData.PeriodSetParams.FillPollDataPeriodBag(archive.Control.Properties.PeriodSetParams);
                            props.PollData.PeriodEquipEvents.FillPollDataPeriodBag(archive.Control.Properties.PeriodEquipEvents);
                            props.PollData.PeriodEquipCustomizing.FillPollDataPeriodBag(archive.Control.Properties.PeriodEquipCustomizing);
                            props.PollData.PeriodSetDataColdWater.FillPollDataPeriodBag(archive.Control.Properties.PeriodSetDataColdWater);
                            props.PollData.PeriodColdWater.FillPollDataPeriodBag(archive.Control.Properties.PeriodColdWater);
                            props.PollData.PeriodEquipDatabaseParams.FillPollDataPeriodBag(archive.Control.Properties.PeriodEquipDatabaseParams);
                            props.PollData.PeriodTimeSync.FillPollDataPeriodBag(archive.Control.Properties.PeriodTimeSync);
                            props.PollData.PeriodJournalEvent.FillPollDataPeriodBag(archive.Control.Properties.PeriodJournalEvent);

                            // Waiting and retry times are built from hours and minutes with 0
                            // seconds. For example, 1 and 15 become 01:15:00.
                            archive.Control.Properties.WaitingTime = new TimeSpan(props.PollData.WaitHour, props.PollData.WaitMin, 0);
                            archive.Control.Properties.RetryTime = new TimeSpan(props.PollData.RetryHour, props.PollData.RetryMin, 0);
                            archive.Control.Properties.RetryCount = props.PollData.RetryCount;
                            archive.Control.Properties.AutoDisableControl = props.PollData.AutoDisableControl;
                        }

                        // Auto-request has only an enabled flag and a system-or-own switch on this
                        // form.
                        archive.AutoRequest.Enabled = props.PollData.AutoRequest;
                        if (props.PollData.AutoRequestSystem)
                        {
                            archive.AutoRequest.Properties = null;
                        }
                        else if (archive.AutoRequest.Properties == null)
                        {
                            // Own auto-request properties are only created empty; no values are
                            // taken from the request.
                            archive.AutoRequest.Properties = new PollDataProperties.AutoRequestProperties();
                        }

                        // All three sections are written back to the device together in this one
                        // call.
                        archive.ToDb(session, equip);
                    }

                    // Skipped when the form sent no custom properties. Otherwise only the ids that
                    // were sent are changed, and other stored values remain.
                    if (props.CustomProps != null)
                    {
                        // Custom properties are loaded and filtered in memory as in Edit; request
                        // ids not tied to devices are ignored.
                        var customProps = session.Query<DbCustomProperty>().ToList().Where(r => ((CustomPropertyObjectTypeEnum)r.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.Equip));
                        var customEquipProps = session.Query<DbEquipCustomProperty>().Where(c => c.EquipId == equip);
                        foreach (var customProp in props.CustomProps)
                        {
                            // Matched on the property id of the stored row.
                            var customEquipProp = customEquipProps.FirstOrDefault(r => r.CustomPropertyId.Id == customProp.Id);
                            // Empty or null values delete the stored value; otherwise the row is
                            // created on first use and then overwritten.
                            if (customProp.Value != null && customProp.Value != string.Empty)
                            {
                                // Ids not in the list of properties that apply to devices are
                                // skipped, even when they carry a value.
                                var dbCustomProp = customProps.FirstOrDefault(r => r.Id == customProp.Id);
                                if (dbCustomProp != null)
                                {
                                    if (customEquipProp == null)
                                    {
                                        // A new row is created only for a property that applies to
                                        // devices and only when a value is sent.
                                        customEquipProp = new DbEquipCustomProperty(session) { EquipId = equip, CustomPropertyId = dbCustomProp };
                                    }

                                    // The submitted value is turned into stored text by the
                                    // request model.
                                    customEquipProp.Value = customProp.ValueToString();
                                }
                            }
                            else if (customEquipProp != null)
                            {
                                // The row is deleted inside this unit of work and the deletion is
                                // stored by the commit below.
                                customEquipProp.Delete();
                            }
                        }
                    }

                    // All changes above go through one commit, so a failure anywhere leaves
                    // nothing stored.
                    session.CommitChanges();
                }
            });
        }

        /// <summary>
        /// Creates or updates one setting snapshot of a device and its named values, committing
        /// once. Returns true when the work ran and false when there was nothing to store, in which
        /// case the database is not touched.
        /// </summary>
        public async Task<bool> UpdateEquipSettings(RequestData props)
        {
            // Nothing is written unless there are values to store or a start time is set; a null
            // EquipSettings list counts as having no values.
            if ((props.EquipSettings != null && props.EquipSettings.Count > 0) || props.EquipSettingTable.TimeStart.Ticks > 0)
            {
                return await Task.Run(() =>
                {
                    using (var session = VspClient.CreateUnitOfWork())
                    {
                        DbEquipSetting dbEquipSetting = null;
                        // Stays null for a new snapshot, which sends every submitted name down the
                        // new-row path below.
                        Dictionary<string, DbEquipSettingValue> equipSettingDictionary = null;
                        // Id 0 or an add/create action always starts a new snapshot, even when an
                        // id is given.
                        if (props.EquipSettingTable.EquipSettingId == 0 || props.EquipSettingTable.action == "add" || props.EquipSettingTable.action == "create")
                        {
                            // The device is loaded by key and attached to the new snapshot header.
                            var equip = session.GetObjectByKey<DbEquip>(props.EquipSettingTable.EquipId);
                            dbEquipSetting = new DbEquipSetting(session)
                            {
                                EquipId = equip
                            };
                        }
                        else
                        {
                            // The existing snapshot header is loaded by key, and its stored values
                            // are indexed by name. Duplicate stored names would make ToDictionary
                            // throw.
                            dbEquipSetting = session.GetObjectByKey<DbEquipSetting>(props.EquipSettingTable.EquipSettingId);
                            equipSettingDictionary = session
                                .Query<DbEquipSettingValue>()
                                .Where(it => it.EquipSettingId == dbEquipSetting)
                                .ToArray()
                                .ToDictionary(it => it.Name);
                        }

                        // The snapshot start is cut to the whole hour; minutes and seconds are
                        // dropped.
                        dbEquipSetting.TimeStart = new DateTime(props.EquipSettingTable.TimeStart.Year, props.EquipSettingTable.TimeStart.Month, props.EquipSettingTable.TimeStart.Day, props.EquipSettingTable.TimeStart.Hour, 0, 0);
                        // Properties is stored as 1 unless the flag is exactly false, so a null
                        // flag also gives 1.
                        dbEquipSetting.Properties = props.EquipSettingTable.Properties != false ? 1 : 0;

                        // A start time alone, with no values, still creates or updates the
                        // snapshot header.
                        if (props.EquipSettings != null)
                        {
                            foreach (var equipSetting in props.EquipSettings)
                            {
                                DbEquipSettingValue equipSettingValue;
                                // Existing values are updated by name; names not yet stored get
                                // new rows, and stored names absent from the request are left
                                // untouched.
                                if (equipSettingDictionary == null || !equipSettingDictionary.TryGetValue(equipSetting.Name, out equipSettingValue))
                                {
                                    equipSettingValue = new DbEquipSettingValue(session)
                                    {
                                        EquipSettingId = dbEquipSetting,
                                        Name = equipSetting.Name
                                    };
                                }

                                // When a name repeats in the request, an already stored row gets
                                // the last value, while a name not yet stored gets one new row for
                                // each occurrence.
                                equipSettingValue.Value = equipSetting.Value;
                            }
                        }

                        // The header and its values are committed together.
                        session.CommitChanges();
                    }

                    // Reached only after the commit. Any exception comes out of the awaited task
                    // instead.
                    return true;
                });
            }

            // Nothing to store: no unit of work is opened.
            return false;
        }

        /// <summary>
        /// Lists the equipment types that may be offered under the given item, as JObjects sorted
        /// by name. All type rows are loaded and filtered in memory by maker state, the debug
        /// setting and the parent rules.
        /// </summary>
        private JArray GetEquipTypes(UnitOfWork session, int id, ItemType type)
        {
            var equipTypes = new JArray();
            // Read once and used for the debug check of every type row below.
            var commonProperties = CommonProperties.FromDb(session);
            // Stays null for Root, RootNode and any id that is not found. That lets every enabled
            // maker through the parent check.
            object parent = null;
            switch (type)
            {
                case ItemType.SystemNode:
                    parent = session.Query<DbSystemNode>().FirstOrDefault(r => r.Id == id);
                    break;
                case ItemType.GroupConnection:
                    parent = session.Query<DbGroupConnection>().FirstOrDefault(r => r.Id == id);
                    break;
                case ItemType.Equip:
                    parent = session.Query<DbEquip>().FirstOrDefault(r => r.Id == id);
                    break;
            }

            foreach (var equipType in session.Query<DbEquipType>().ToList().Where(r =>
            {
                // Code 0 marks an entry without a maker; it is offered only under the root, the
                // root node or when flagged as system.
                if (r.Code != 0)
                {
                    // Makers are found by the row's code. A code the helper does not know is never
                    // offered.
                    var equipTypeMaker = EquipTypeHelper.FindEquipTypeMaker((EquipTypeCodeEnum)r.Code);
                    if (equipTypeMaker == null)
                    {
                        return false;
                    }

                    // Disabled makers are never offered; debug makers only when debug equipment is
                    // allowed in the common properties.
                    switch (equipTypeMaker.State)
                    {
                        case UsageStateEnum.Disabled:
                            return false;
                        case UsageStateEnum.Debug:
                            if (commonProperties == null || !commonProperties.AllowDebugEquips)
                            {
                                return false;
                            }

                            break;
                    }

                    // With a known parent, the final say is whether this maker may sit under that
                    // parent; with no parent found, every remaining type passes.
                    if (parent != null)
                    {
                        return EquipTypeHelper.AllowEquipType(equipTypeMaker, parent);
                    }
                }
                else
                {
                    if (type != ItemType.Root && type != ItemType.RootNode && !r.IsSystem)
                    {
                        return false;
                    }
                }

                return true;
            }).OrderBy(r => r.Name))
            {
                // Each passing type is shaped by GetEquipType, the same shape Edit uses for the
                // device's current type.
                equipTypes.Add(GetEquipType(equipType));
            }

            return equipTypes;
        }

        /// <summary>
        /// Shapes one type row for the client. When the helper knows the code, the name, default
        /// bus address, password and protocols come from its metadata. Otherwise only the row's id,
        /// code and name are sent, with a null defaultBusAddress.
        /// </summary>
        private JObject GetEquipType(DbEquipType equipType)
        {
            var info = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equipType.Code);
            // The helper's name wins over the row's name whenever the code is known.
            var name = info != null ? info.Name : equipType.Name;
            // Debug types carry a visible suffix so they are told apart in the list.
            if (info != null && info.State == UsageStateEnum.Debug)
            {
                name += " (Отладка)";
            }

            var result = new JObject
            {
                ["id"] = equipType.Id,
                ["code"] = equipType.Code,
                ["name"] = name,
                ["defaultBusAddress"] = info?.DefaultBusAddress
            };
            if (info != null && !info.DefaultPassword.IsNullOrWhiteSpace())
            {
                // The password key is omitted, not sent as null, when the type has no default
                // password.
                result["password"] = info.DefaultPassword;
            }

            if (info != null && info.Protocols != null && info.Protocols.Count > 0)
            {
                // The protocols key is omitted when the type has no protocols.
                result["protocols"] = new JObject();
                foreach (var item in info.Protocols)
                {
                    // Protocol keys are written as text since JSON property names must be strings.
                    result["protocols"][item.Key.ToString()] = item.Value;
                }
            }

            return result;
        }

        /// <summary>
        /// Opens its own unit of work for callers that have no session. Returns an empty array when
        /// the client is not open.
        /// </summary>
        public JArray GetConnectionTypes(int id, ItemType type, EquipTypeCodeEnum code)
        {
            var result = new JArray();
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork())
                {
                    result = GetConnectionTypes(session, id, type, code);
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves the system node for the item, then lists that node's connection groups that are
        /// allowed for the equipment code. Each group comes with blank data from its builder. The
        /// shared service is rebound along the way.
        /// </summary>
        private JArray GetConnectionTypes(UnitOfWork session, int id, ItemType type, EquipTypeCodeEnum code)
        {
            var result = new JArray();
            // Root and RootNode items leave this null, as does any id whose row or group is not
            // found.
            int? systemNodeId = null;
            switch (type)
            {
                case ItemType.SystemNode:
                    systemNodeId = id;
                    break;
                case ItemType.GroupConnection:
                    var groupConnection = session.Query<DbGroupConnection>().FirstOrDefault(r => r.Id == id);
                    if (groupConnection != null)
                    {
                        // A group connection's system node is taken directly from the group.
                        systemNodeId = groupConnection.SystemNodeId.Id;
                    }

                    break;
                case ItemType.Equip:
                    var equip = session.Query<DbEquip>().FirstOrDefault(r => r.Id == id);
                    if (equip != null && equip.GroupConnectionId != null)
                    {
                        // A device without a group resolves no node, so it gets no connection
                        // types.
                        systemNodeId = equip.GroupConnectionId.SystemNodeId.Id;
                    }

                    break;
            }

            // Without a resolvable system node, such as a root node or a missing parent, no
            // connection types are returned.
            if (systemNodeId != null)
            {
                var commonProperties = CommonProperties.FromDb(session);
                // May be null for a code the helper does not know. It is passed on unchanged to
                // find the allowed connection types.
                var info = EquipTypeHelper.FindEquipType(code);
                var availableTypes = ConnectionTypeHelper.GetConnectionTypes(info, ConnectionTypeCaseEnum.None);
                // Init rebinds the shared group type service to this system node before its groups
                // are read, so calls for different nodes must not overlap.
                GroupConnectionTypeService.Init((int)systemNodeId);
                // Walks the groups of the node that Init has just set.
                foreach (var group in GroupConnectionTypeService.ConnectionGroupTypes)
                {
                    var groupType = ConnectionTypeHelper.FindConnectionGroupType(group.Type);
                    // Group types the helper does not find, or that have no connection types, are
                    // skipped.
                    if (groupType != null && groupType.ConnectionTypes.Count != 0)
                    {
                        // A group is offered if any of its connection types is active, or is debug
                        // while debug mode or the debug-equipment option is on, and it is allowed
                        // for the given equipment type.
                        if (groupType.ConnectionTypes.Any(c => c.State == UsageStateEnum.Active || (c.State == UsageStateEnum.Debug && (VspGlobal.IsDebug || (commonProperties != null && commonProperties.AllowDebugEquips)))) && availableTypes.Contains(group.Type))
                        {
                            // The name comes from the enum's description and the component from
                            // the enum's name. data holds a fresh default made by the builder for
                            // this node.
                            var item = new JObject { ["type"] = (int)group.Type, ["name"] = VspCommonHelper.GetDescription(group.Type), ["component"] = group.Type.ToString(), ["data"] = JObject.FromObject(new { data = group.Create((int)systemNodeId) }) };
                            result.Add(item);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a device's setting snapshots, each with one detail row per visible parameter.
        /// Data.values stays an empty array when the client is closed, the device or its type
        /// metadata is missing, or no parameter qualifies.
        /// </summary>
        public Result EquipSettings(int equipId)
        {
            // values exists from the start, so the client always receives an array.
            var result = new Result { Data = new JObject { ["values"] = new JArray() } };
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork())
                {
                    var equip = session.GetObjectByKey<DbEquip>(equipId);
                    if (equip != null)
                    {
                        var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                        if (equipTypeInfo != null)
                        {
                            // Only stored, visible, named settings are shown, excluding the serial
                            // number, with editable ones before read-only ones and each group
                            // sorted by caption.
                            var equipSettingsParams = equipTypeInfo
                                .EquipSettings
                                .Where(c => c.Stored && c.Visible && !c.Name.IsNullOrWhiteSpace() && c.Name != "SerialNumber")
                                .OrderBy(c => c.ReadOnly).ThenBy(c => c.Caption).ToArray();
                            if (equipSettingsParams.Length > 0)
                            {
                                // Each snapshot is named by its start formatted with day, month,
                                // year and hour. Minutes never appear, matching the whole-hour
                                // start that UpdateEquipSettings stores.
                                var equipSettings = session.Query<DbEquipSetting>().Where(r => r.EquipId.Id == equipId).ToArray().Select(r => new JObject
                                {
                                    ["id"] = r.Id,
                                    ["name"] = r.TimeStart.ToString("dd-MM-yyyy HH"),
                                    ["equipId"] = r.EquipId.Id,
                                    ["timeStart"] = r.TimeStart,
                                    ["properties"] = r.Properties,
                                    ["detailArray"] = GetEquipSettingValueArray(session, r.Id, equipTypeInfo, equipSettingsParams)
                                });
                                // Assigned before the emptiness check, and replaced by the single
                                // blank entry when no snapshot exists.
                                result.Data["values"] = JArray.FromObject(equipSettings);
                                // With no saved snapshot, one blank entry with id 0 is returned so
                                // the client still gets the full parameter list with default
                                // values.
                                if (!equipSettings.Any())
                                {
                                    equipSettings = equipSettings.Concat(new JObject[]
                                    {
                                    new JObject
                                    {
                                        // Details are built for snapshot id 0, so every parameter
                                        // without a row stored under that id shows its type
                                        // default.
                                        ["id"] = 0,
                                        ["name"] = string.Empty,
                                        ["equipId"] = 0,
                                        ["timeStart"] = DateTime.Now,
                                        ["properties"] = 0,
                                        ["detailArray"] = GetEquipSettingValueArray(session, 0, equipTypeInfo, equipSettingsParams)
                                    }
                                    }).ToArray();

                                    result.Data["values"] = JArray.FromObject(equipSettings);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds one JObject per parameter, in the order given, with the display text of its
        /// stored or default value. List parameters show the caption for their value, and other
        /// kinds show the raw value. A blank value shows an empty string.
        /// </summary>
        private JArray GetEquipSettingValueArray(Session session, int equipSettingId, EquipTypeInfo equipTypeInfo, EquipSettingParam[] equipSettingsParams)
        {
            var result = new JArray();
            var settingValues = session
                .Query<DbEquipSettingValue>()
                .Where(r => r.EquipSettingId.Id == equipSettingId)
                .ToArray()
                .ToDictionary(r => r.Name);
            foreach (var param in equipSettingsParams)
            {
                string value = null;
                var displayValue = string.Empty;
                // The sorted choices are sent as paramValues whatever the current value is.
                var sortedValues = param.GetSortedValues();
                // A stored value wins; a missing one falls back to the type's default for that
                // parameter.
                if (settingValues.TryGetValue(param.Name, out var settingValue))
                {
                    value = settingValue.Value;
                }
                else
                {
                    // The default comes from the type metadata for this parameter.
                    value = equipTypeInfo.GetDefaultEquipSettingValue(param);
                }

                // A blank value, whether stored or default, leaves the display text empty.
                if (!value.IsNullOrWhiteSpace())
                {
                    if (param.ValueType == EquipSettingParamValueTypeEnum.List)
                    {
                        // Version values are matched by version group rather than exact key, so
                        // any version in the same group shows the first caption of that group.
                        if (param.Name == "Version")
                        {
                            var versionGroup = equipTypeInfo.GetVersionGroup(value);
                            // A group of -1 means the version is not in any group, and the display
                            // text stays empty.
                            if (versionGroup != -1)
                            {
                                foreach (var pair in param.Values)
                                {
                                    // Each choice key is mapped to its version group. The first
                                    // choice in the matching group, in the order of param.Values,
                                    // gives the caption.
                                    if (equipTypeInfo.GetVersionGroup(pair.Key) == versionGroup)
                                    {
                                        displayValue = pair.Value;
                                        break;
                                    }
                                }
                            }
                        }
                        else if (param.Values.TryGetValue(value, out var text))
                        {
                            displayValue = text;
                        }
                    }
                    else
                    {
                        displayValue = value;
                    }
                }

                // value carries the display text rather than the raw stored value, so list
                // parameters send captions.
                result.Add(new JObject
                {
                    ["id"] = param.ParamId,
                    ["name"] = param.Name,
                    ["caption"] = param.Caption,
                    ["value"] = displayValue,
                    ["paramValues"] = new JObject(sortedValues.Select(pair => new JProperty(pair.Key, pair.Value))),
                    ["valueType"] = param.ValueType.ToString(),
                    ["readOnly"] = param.ReadOnly,
                    ["defaultValue"] = param.DefaultValue
                });
            }

            return result;
        }

        /// <summary>
        /// Lists the sets and symbol schemes available to a device: those linked to it and those
        /// open to all devices of its type, merged and sorted by lower-cased name. equipTypeId and
        /// equipType are added only when the device exists.
        /// </summary>
        public Result GetSetsAndSchemas(int equipId)
        {
            var result = new Result { Data = new JObject { ["values"] = new JArray() } };
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork())
                {
                    var equip = session.GetObjectByKey<DbEquip>(equipId);
                    if (equip != null)
                    {
                        // Sets linked to the device come first and keep their link id; the Union
                        // with the comparer on "id" drops an open-to-all set already linked, so
                        // the linked entry with setEquipId survives.
                        var sets = JArray.FromObject(session
                            .Query<DbSetEquip>()
                            .Where(r => r.EquipId == equip)
                            .ToList()
                            .Select(r => new JObject
                            {
                                ["id"] = r.SetId.Id,
                                ["setEquipId"] = r.Id,
                                ["equipId"] = r.EquipId.Id,
                                ["type"] = 24,
                                ["name"] = r.SetId.Name,
                                ["setType"] = r.SetId.Type
                            })
                            .Union(session.Query<DbSet>().Where(r => r.AvailableForAll && r.EquipTypeId == equip.EquipTypeId).ToList()
                            .Select(r => new JObject
                            {
                                ["id"] = r.Id,
                                ["type"] = 23,
                                ["name"] = r.Name,
                                ["setType"] = r.Type,
                                ["availableForAll"] = true
                            }), new JObjectComparer("id")).OrderBy(r => r["name"]));
                        // Schemes are built in the same way. Linked and open-to-all entries have
                        // the same shape here, and the union uses the same comparison on id.
                        var schemes = JArray.FromObject(session
                            .Query<DbSymbolSchemeEquip>()
                            .Where(r => r.EquipId == equip)
                            .ToList()
                            .Select(r => new JObject
                            {
                                ["id"] = r.SymbolSchemeId.Id,
                                ["type"] = 22,
                                ["name"] = r.SymbolSchemeId.Name,
                                ["setType"] = r.SymbolSchemeId.PurposeGroup,
                                ["equipTypeId"] = equip?.EquipTypeId.Id
                            })
                            .Union(session.Query<DbSymbolScheme>().Where(it => it.AvailableForAll && it.EquipTypeId == equip.EquipTypeId).ToList().Select(r => new JObject
                            {
                                ["id"] = r.Id,
                                ["type"] = 22,
                                ["name"] = r.Name,
                                ["setType"] = r.PurposeGroup,
                                ["equipTypeId"] = equip?.EquipTypeId.Id
                            }), new JObjectComparer("id")).OrderBy(r => r["name"]));
                        // Merge appends the sets after the schemes; the final list is re-sorted by
                        // lower-cased name across both kinds.
                        schemes.Merge(sets);
                        result.Data["equipTypeId"] = equip.EquipTypeId.Id;
                        result.Data["equipType"] = equip.EquipTypeId.Name;
                        // This sort mixes schemes and sets together. The earlier sorts by name
                        // only order each list before the Merge.
                        result.Data["values"] = new JArray(schemes.OrderBy(r => r["name"].ToString().ToLower()));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Links a set to a device once. It returns an empty Result whether or not a link was
        /// created.
        /// </summary>
        public Result AddSet(int equipId, int setId)
        {
            var result = new Result();
            using (var session = VspClient.CreateUnitOfWork())
            {
                var equip = session.GetObjectByKey<DbEquip>(equipId);
                var set = session.GetObjectByKey<DbSet>(setId);
                // The link is created only once; a repeated call for the same pair commits nothing
                // and still returns an empty result.
                var isAlreadyExists = session.Query<DbSetEquip>().FirstOrDefault(r => r.EquipId == equip && r.SetId == set) != null;
                if (!isAlreadyExists)
                {
                    // The new link row is committed straight away.
                    var setOfEquip = new DbSetEquip(session);
                    setOfEquip.SetId = set;
                    setOfEquip.EquipId = equip;
                    session.CommitChanges();
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes setting snapshot rows by id in one commit. With a closed client nothing happens,
        /// and an empty Result is returned.
        /// </summary>
        public Result RemoveEquipSetting(int[] ids)
        {
            var result = new Result();
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork())
                {
                    // Keys with no matching row yield no object, so unknown ids are passed over.
                    var equipSettings = session.GetObjectsByKeys<DbEquipSetting>(ids, true, false);
                    foreach (var equipSetting in equipSettings)
                    {
                        equipSetting.Delete();
                    }

                    session.CommitChanges();
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes device-set link rows by their own ids, which are the setEquipId values from
        /// GetSetsAndSchemas, not by set id. Everything is done in one commit.
        /// </summary>
        public Result RemoveSet(int[] ids)
        {
            var result = new Result();
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork())
                {
                    // The same keys are fetched a second time for the loop below, so this first
                    // result is not used.
                    var sets = session.GetObjectsByKeys<DbSetEquip>(ids, true, false);
                    foreach (var set in session.GetObjectsByKeys<DbSetEquip>(ids, true, false))
                    {
                        set.Delete();
                    }

                    session.CommitChanges();
                }
            }

            return result;
        }

        /// <summary>
        /// Lists the sets offered for device analysis. Returns an empty array when the device is
        /// not found.
        /// </summary>
        public JArray AnalyzeSets(int id)
        {
            var result = new JArray();
            using (var session = VspClient.CreateUnitOfWork())
            {
                var equip = session.GetObjectByKey<DbEquip>(id);
                if (equip != null)
                {
                    // Set ids linked to the device; the list is evaluated again on each Contains
                    // call below.
                    var equipSets = session.Query<DbSetEquip>().Where(r => r.EquipId.Id == id).ToArray().Distinct().Select(r => r.SetId.Id);
                    // All set rows are loaded and filtered in memory. A set passes when it has the
                    // customizing flag, set type 1, the device's equipment type, permission from
                    // StatusInfo, and is either open to all or linked to the device.
                    result = JArray.FromObject(session.Query<DbSet>().ToArray()
                        .Where(r => r.IsCustomizing && r.Type == 1 && r.EquipTypeId == equip.EquipTypeId && StatusInfo.IsAllowedSet(r.Id) && (r.AvailableForAll || equipSets.Contains(r.Id)))
                        .Select(r => new JObject
                        {
                            ["id"] = r.Id,
                            ["type"] = 23,
                            ["name"] = r.Name,
                            ["setType"] = r.Type
                        }));
                }
            }

            return result;
        }

        /// <summary>
        /// Lists the data sources whose purpose is cold water, as id and name pairs for the
        /// cold-water form.
        /// </summary>
        public JArray ColdWaterSource()
        {
            var result = new JArray();
            using (var session = VspClient.CreateUnitOfWork())
            {
                var coldWaterSets = session.Query<DbSetDataSource>().Where(r => r.Purpose == (int)SetDataPurposeEnum.ColdWater).ToArray().Select(r => new JObject
                {
                    ["id"] = r.Id,
                    ["name"] = r.Name
                });
                result = JArray.FromObject(coldWaterSets);
            }

            return result;
        }

        /// <summary>
        /// Loads custom property values for many devices in one query, keyed first by device and
        /// then by property, for lookups through GetEquipPropertyValue. A device with two rows for
        /// the same property would make the inner ToDictionary throw.
        /// </summary>
        protected Dictionary<DbEquip, Dictionary<DbCustomProperty, DbEquipCustomProperty>> GetEquipProperties(Session session, IEnumerable<DbEquip> equips)
        {
            // One entry per device that has any custom property value; devices with none are
            // absent, and GetEquipPropertyValue then returns null for them.
            return session
                .Query<DbEquipCustomProperty>()
                .Where(it => equips.Contains(it.EquipId)).ToArray()
                .GroupBy(it => it.EquipId)
                .ToDictionary(it => it.Key, it => it.ToDictionary(a => a.CustomPropertyId));
        }

        /// <summary>
        /// Returns the stored text for one device and property, or null when either level has no
        /// entry.
        /// </summary>
        protected string GetEquipPropertyValue(Dictionary<DbEquip, Dictionary<DbCustomProperty, DbEquipCustomProperty>> equipProperties, DbEquip equip, DbCustomProperty customProperty)
        {
            if (equipProperties.TryGetValue(equip, out var customProperties) && customProperties.TryGetValue(customProperty, out var dbCustomProperty))
            {
                return dbCustomProperty.Value;
            }

            return null;
        }

        /// <summary>
        /// Loads the poll statistic rows of many devices in one query and parses each device's rows
        /// with the private overload. The result is what GetLastArchiveTime, GetCurrentRange,
        /// GetJournalEventRange and GetPollDataSource read.
        /// </summary>
        protected Dictionary<DbEquip, Dictionary<VspObjectKey, IVspObjectKeySupport>> GetStatistic(Session session, IEnumerable<DbEquip> equips)
        {
            // The prefixes here must match those in the per-device parser below, or rows are
            // loaded and then discarded.
            return session
                .Query<DbEquipProperty>()
                .Where(r => equips.Contains(r.EquipId) && (
                    r.Name.StartsWith($"{nameof(PollDataTableStatistic)}.{ArchiveTableTypeEnum.Present}") ||
                    r.Name.StartsWith(nameof(PollDataCurrentStatistic)) ||
                    r.Name.StartsWith(nameof(PollDataJournalEventStatistic)) || r.Name.StartsWith("LastEquipPollDataSource"))).ToHashSet()
                .GroupBy(r => r.EquipId)
                .ToDictionary(r => r.Key, r => GetStatistic(r.AsEnumerable()));
        }

        /// <summary>
        /// Parses one device's property rows into statistic objects keyed by their object keys,
        /// copying each row id onto its object. Rows are matched by name prefix, in the order the
        /// branches test them.
        /// </summary>
        private Dictionary<VspObjectKey, IVspObjectKeySupport> GetStatistic(IEnumerable<DbEquipProperty> properties)
        {
            var result = new Dictionary<VspObjectKey, IVspObjectKeySupport>();
            foreach (var property in properties)
            {
                // The name prefix pre-filters; the parsed key is checked again so only Present
                // archive tables enter the result.
                if (property.Name.StartsWith($"{nameof(PollDataTableStatistic)}.{ArchiveTableTypeEnum.Present}"))
                {
                    // Rows that do not parse give null and are skipped.
                    var tableStatistic = PollDataTableStatistic.FromEquipProperty(property);
                    if (tableStatistic != null && tableStatistic.ObjectKey.ArchiveTableType == ArchiveTableTypeEnum.Present)
                    {
                        tableStatistic.Id = property.Id;
                        // Dictionary.Add throws on a duplicate key, so two properties that parse
                        // to the same statistic key fail the whole call.
                        result.Add(tableStatistic.ObjectKey, tableStatistic);
                    }
                }
                else if (property.Name.StartsWith(nameof(PollDataCurrentStatistic)))
                {
                    // Current statistics are kept whenever they parse, with no further key check.
                    var currentStatistic = PollDataCurrentStatistic.FromEquipProperty(property);
                    if (currentStatistic != null)
                    {
                        currentStatistic.Id = property.Id;
                        result.Add(currentStatistic.ObjectKey, currentStatistic);
                    }
                }
                else if (property.Name.StartsWith(nameof(PollDataJournalEventStatistic)))
                {
                    // Journal event statistics follow the same rule as current statistics.
                    var journalEventStatistic = PollDataJournalEventStatistic.FromEquipProperty(property);
                    if (journalEventStatistic != null)
                    {
                        journalEventStatistic.Id = property.Id;
                        result.Add(journalEventStatistic.ObjectKey, journalEventStatistic);
                    }
                }
                else
                {
                    if (property.Name.StartsWith("LastEquipPollDataSource"))
                    {
                        // Unparsable source values are dropped without error.
                        if (Enum.TryParse(property.Value, out PollDataSourceEnum pollDataSource))
                        {
                            // The key is the device id alone, matching the lookup in
                            // GetPollDataSource.
                            var lastStatistic = new PollDataLastStatistic(new PollDataLastStatistic.Key(property.EquipId.Id), pollDataSource) { Id = property.Id };
                            result.Add(lastStatistic.ObjectKey, lastStatistic);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the latest archived time for one archive type of a device. It is null when the
        /// type metadata is missing, the type does not allow that archive, no table exists for it,
        /// or no interval is stored.
        /// </summary>
        protected static DateTime? GetLastArchiveTime(DbEquip equip, ArchiveTypeEnum archiveType, Dictionary<VspObjectKey, IVspObjectKeySupport> statistic)
        {
            DateTime? result = null;
            var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
            if (equipType != null && equipType.AllowPollDataArchive(archiveType))
            {
                var tableInfo = equipType.FindArchiveTable(archiveType);
                if (tableInfo != null)
                {
                    // Looks for the Present table statistic, the only table kind that GetStatistic
                    // keeps.
                    var key = new PollDataTableStatistic.Key(equip.Id, tableInfo, ArchiveTableTypeEnum.Present);
                    // No statistic for this table means nothing was archived yet, so null is
                    // returned instead of a time.
                    if (!statistic.ContainsKey(key))
                    {
                        return null;
                    }

                    // The exact type is compared, so a subclass of PollDataTableStatistic under
                    // the same key is not read.
                    if (statistic[key].GetType() == typeof(PollDataTableStatistic))
                    {
                        var tableStatistic = (PollDataTableStatistic)statistic[key];
                        if (tableStatistic.ExistIntervals != null && tableStatistic.ExistIntervals.Any())
                        {
                            // The latest end among all stored intervals is taken as the last
                            // archive time; with no intervals the result stays null.
                            result = tableStatistic.ExistIntervals.Select(r => r.TimeEnd.Time).Max();
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Merges all current-data statistics of a device into one overall time range.
        /// </summary>
        protected static TimeRange GetCurrentRange(DbEquip equip, Dictionary<VspObjectKey, IVspObjectKeySupport> statistic)
        {
            DateTime? min = null;
            DateTime? max = null;
            // Min and max are taken across every current-data type; the range is null unless at
            // least one type has a stored range.
            foreach (var pollDataTypeCurrent in PollDataCommonHelper.CurrentTypesAtPollOrder)
            {
                var key = new PollDataCurrentStatistic.Key(equip.Id, pollDataTypeCurrent);
                // Only entries of the current statistic type count. A missing key or a null range
                // adds nothing.
                if (statistic.TryGetValue(key, out var result) && result is PollDataCurrentStatistic currentStatistic && currentStatistic.ExistRange != null)
                {
                    // Widens the range as types are visited. For example, ranges of 01:00–03:00
                    // and 02:00–05:00 end as 01:00–05:00.
                    if (min == null || currentStatistic.ExistRange.Min < min)
                    {
                        min = currentStatistic.ExistRange.Min;
                    }

                    if (max == null || max.Value < currentStatistic.ExistRange.Max)
                    {
                        max = currentStatistic.ExistRange.Max;
                    }
                }
            }

            // Min and max are set together, so checking both only guards against no range having
            // been found.
            if (min == null || max == null)
            {
                return null;
            }

            return new TimeRange(min.Value, max.Value);
        }

        /// <summary>
        /// Same merge as GetCurrentRange, but over journal event statistics only. Returns null when
        /// the type metadata is missing or the type does not allow journal events.
        /// </summary>
        protected static TimeRange GetJournalEventRange(DbEquip equip, Dictionary<VspObjectKey, IVspObjectKeySupport> statistic)
        {
            DateTime? min = null;
            DateTime? max = null;
            var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
            if (equipType != null && equipType.AllowJournalEvent())
            {
                // Only the journal event types of this equipment type are looked up, so stored
                // statistics of other types are ignored.
                foreach (var pollDataJournalEventType in equipType.GetJournalEventParams())
                {
                    // Journal keys are built per event type of this equipment type, from the
                    // device id and that event type.
                    var key = new JournalEventKey(equip.Id, pollDataJournalEventType);
                    if (statistic.TryGetValue(key, out var result) && result is PollDataJournalEventStatistic currentStatistic && currentStatistic.ExistRange != null)
                    {
                        if (min == null || currentStatistic.ExistRange.Min < min)
                        {
                            min = currentStatistic.ExistRange.Min;
                        }

                        if (max == null || max.Value < currentStatistic.ExistRange.Max)
                        {
                            max = currentStatistic.ExistRange.Max;
                        }
                    }
                }
            }

            if (min == null || max == null)
            {
                return null;
            }

            return new TimeRange(min.Value, max.Value);
        }

        /// <summary>
        /// Reads the last poll data source that GetStatistic parsed for this device.
        /// </summary>
        protected static PollDataSourceEnum GetPollDataSource(DbEquip equip, Dictionary<VspObjectKey, IVspObjectKeySupport> statistic)
        {
            var result = PollDataSourceEnum.Unknown;
            var key = new PollDataLastStatistic.Key(equip.Id);
            // Devices without a parsed last-source record report PollDataSourceEnum.Unknown.
            if (statistic.ContainsKey(key) && statistic[key].GetType() == typeof(PollDataLastStatistic))
            {
                var lastStatistic = (PollDataLastStatistic)statistic[key];
                result = lastStatistic.PollDataSource;
            }

            return result;
        }

        /// <summary>
        /// Builds a map from device id to its last stored UTC offset, relative to the server's, in
        /// hours. It reads all given devices in one query.
        /// </summary>
        public static Dictionary<int, double> GetTimeOffsets(Session session, IEnumerable<DbEquip> equips)
        {
            // The server's own UTC offset, subtracted from each stored offset below.
            var timeLocalOffset = session.GetSystemTimeUtcSpanOffset();
            var offsetEquipsProperties = session
                .Query<DbEquipProperty>()
                .Where(it => equips.Contains(it.EquipId) && it.Name.StartsWith("LastEquipTimeUtcOffset")).ToArray();
            // When a device has several matching rows, the last one parsed wins, because the
            // indexer overwrites earlier entries.
            var timeOffsets = new Dictionary<int, double>();
            foreach (var offsetEquipProperty in offsetEquipsProperties)
            {
                // Only the invariant "c" TimeSpan form is accepted; values that fail to parse are
                // skipped, so such a device has no entry and GetTimeOffset returns null for it.
                if (TimeSpan.TryParseExact(offsetEquipProperty.Value, "c", CultureInfo.InvariantCulture, out var offset))
                {
                    // Stored offset minus the server's own UTC offset, in hours to two places; a
                    // stored 03:00:00 against a server offset of 05:00:00 gives -2.0.
                    timeOffsets[offsetEquipProperty.EquipId.Id] = offset.Subtract(timeLocalOffset).TotalHours.Round(2);
                }
            }

            return timeOffsets;
        }

        /// <summary>
        /// Null for a null id or for a device without a parsed offset.
        /// </summary>
        public static double? GetTimeOffset(Dictionary<int, double> timeOffsets, int? equipId)
        {
            if (equipId == null || !timeOffsets.TryGetValue((int)equipId, out var result))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Statistic entry holding the last poll data source of a device, built from a
        /// LastEquipPollDataSource property row.
        /// </summary>
        private class PollDataLastStatistic : IVspObjectKeySupport
        {
            public PollDataLastStatistic(Key key, PollDataSourceEnum pollDataSource)
            {
                ObjectKey = key;
                PollDataSource = pollDataSource;
            }

            public Key ObjectKey { get; private set; }

            /// <summary>
            /// Exposes the typed key through the interface, which is the key type the statistic
            /// dictionaries use.
            /// </summary>
            VspObjectKey IVspObjectKeySupport.ObjectKey => ObjectKey;

            /// <summary>
            /// Id of the property row this entry came from, set by GetStatistic.
            /// </summary>
            public int? Id { get; set; }

            public PollDataSourceEnum PollDataSource { get; private set; }

            /// <summary>
            /// Key identified by the equip id alone.
            /// </summary>
            public class Key : VspObjectKey
            {
                public Key(int equipId)
                {
                    EquipId = equipId;
                }

                public int EquipId { get; private set; }

                /// <summary>
                /// The equip id is the whole key, so at most one last-source entry exists per
                /// device in a statistic dictionary.
                /// </summary>
                protected override int OnGetHashCode()
                {
                    return EquipId;
                }

                protected override int OnCompare(VspObjectKey other)
                {
                    // The cast throws for any other key type.
                    var item = (Key)other;
                    if (EquipId == item.EquipId)
                    {
                        return 0;
                    }

                    // Difference of the two ids; with ids of opposite sign near the int range ends
                    // this subtraction can wrap, so only its sign and zero carry meaning.
                    return EquipId - item.EquipId;
                }
            }
        }
    }
}
