/*
 * Validates an equipment record, passed to a web action as the "props" argument, before the action
 * runs. Each failed rule adds a message to a JObject under the field's key. If any key is present,
 * the action is replaced by a JsonResult carrying those messages. The checks cover required
 * fields, poll and analysis settings, and serial-number uniqueness. The group and equipment
 * entities are then resolved or built in one unit of work, so that bus address or network id
 * clashes can be checked against the other devices that share the group.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services.GroupConnection;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.Equip;

namespace ObvaTo.Services.WebService.Filters.Equip
{
    /// <summary>
    /// Runs as an action filter through the Executing override; Client, StatusInfo and
    /// ValidationError are inherited members used here.
    /// </summary>
    internal class EquipAttribute : BaseActionFilterAttribute
    {
        protected override void Executing(ActionExecutingContext context)
        {
            // Every query below and every entity built below share this one unit of work, which is
            // disposed when the method returns.
            using (UnitOfWork unitOfWork = Client.CreateUnitOfWork(true))
            {
                DbEquipType dbEquipType = null;
                EquipTypeInfo equipTypeInfo = null;
                JObject errors = new JObject();
                // The result wraps the same errors object that later checks fill in, so it only
                // needs to be assigned at the end.
                JsonResult jsonResult = new JsonResult(errors) { StatusCode = ValidationError };

                // Dictionary indexing throws if the action has no "props" argument; an argument of
                // another type or a null skips all validation and lets the action run.
                if (context.ActionArguments["props"] is Models.Equip.Equip props)
                {
                    // For the Dcue group type, only the name, type, serial number and
                    // duplicate-serial checks apply; poll, analysis, cold-water, password, address
                    // and group checks are all skipped.
                    bool isDcue = props.GroupType == ConnectionGroupTypeEnum.Dcue;

                    // A zero or negative Id throws instead of adding an error entry; a null Id
                    // marks a new record.
                    if (props.Id != null && props.Id <= 0)
                        throw new ArgumentException("Идентификатор прибора должен быть положительным числом или null");

                    if (props.Name.IsNullOrEmpty())
                        errors["name"] = "Наименование не может быть пустым.";

                    if (props.EquipTypeId <= 0)
                    {
                        errors["equipTypeId"] = "Требуется выбрать тип прибора.";
                    }
                    else
                    {
                        // Type info is looked up only when the type row exists, and it is looked
                        // up by EquipTypeCode, not by the row found here; every later check that
                        // needs equipTypeInfo is skipped when it is null.
                        dbEquipType = unitOfWork.Query<DbEquipType>().FirstOrDefault(r => r.Id == props.EquipTypeId);
                        equipTypeInfo = dbEquipType != null ? EquipTypeHelper.FindEquipType(props.EquipTypeCode) : null;
                    }

                    if (props.SerialNumber.IsNullOrEmpty())
                        errors["serialNumber"] = "Требуется указать заводской номер.";

                    if (props.SerialNumber.IsNullOrEmpty())
                        errors["devEUI"] = "Требуется указать идентификатор DevEUI";

                    // The network id is required only for the LoRa group type.
                    if (!isDcue && props.NetworkId.IsNullOrEmpty() && props.GroupType == ConnectionGroupTypeEnum.LoRa)
                        errors["networkId"] = "Требуется указать сетевой адрес.";

                    // The bus address is required unless the group type is Lan or the type code is
                    // in any of the three exclusion lists from EquipTypeHelper.
                    if (!isDcue && props.BusAddress == null && props.GroupType != ConnectionGroupTypeEnum.Lan && !EquipTypeHelper.DisabledBusAddressEquipTypes.Contains(props.EquipTypeCode) && !EquipTypeHelper.UnavailableBusAddressEquipTypes.Contains(props.EquipTypeCode) && !EquipTypeHelper.UnavailableBusAddressEqualsSerialNumberEquipTypes.Contains(props.EquipTypeCode))
                        errors["busAddress"] = "Требуется указать сетевой адрес.";

                    // Poll settings are checked only once the equipment type has resolved.
                    if (!isDcue && props.PollData != null && equipTypeInfo != null)
                    {
                        if (props.PollData.Enabled)
                        {
                            var dataTypeAllow = (PollDataTypeEnum)(equipTypeInfo != null ? (int)equipTypeInfo.GetAllowPollData() : (int)(PollDataTypeEnum.ArchiveMonth | PollDataTypeEnum.ArchiveDay | PollDataTypeEnum.ArchiveHour | PollDataTypeEnum.SetParams | PollDataTypeEnum.EquipEvents | PollDataTypeEnum.EquipCustomizing | PollDataTypeEnum.SetDataColdWater | PollDataTypeEnum.ColdWater | PollDataTypeEnum.EquipDatabaseParams | PollDataTypeEnum.TimeSync | PollDataTypeEnum.JournalEvent));

                            // Passes if at least one data type is both allowed for the device and
                            // requested, or if UseSystem is set. Example: if only ArchiveDay is
                            // allowed and only ArchiveMonth is true with UseSystem false, every
                            // clause holds and the error is added.
                            if ((!dataTypeAllow.HasFlag(PollDataTypeEnum.ArchiveMonth) || props.PollData.ArchiveMonth != true) &&
                                (!dataTypeAllow.HasFlag(PollDataTypeEnum.ArchiveDay) || props.PollData.ArchiveDay != true) &&
                                (!dataTypeAllow.HasFlag(PollDataTypeEnum.ArchiveHour) || props.PollData.ArchiveHour != true) &&
                                (!dataTypeAllow.HasFlag(PollDataTypeEnum.SetParams) || props.PollData.SetParams != true) &&
                                (!dataTypeAllow.HasFlag(PollDataTypeEnum.EquipEvents) || props.PollData.EquipEvents != true) &&
                                (!dataTypeAllow.HasFlag(PollDataTypeEnum.EquipCustomizing) || props.PollData.EquipCustomizing != true) &&
                                (!dataTypeAllow.HasFlag(PollDataTypeEnum.SetDataColdWater) || props.PollData.SetDataColdWater != true) &&
                                (!dataTypeAllow.HasFlag(PollDataTypeEnum.ColdWater) || props.PollData.ColdWater != true) &&
                                (!dataTypeAllow.HasFlag(PollDataTypeEnum.EquipDatabaseParams) || props.PollData.EquipDatabaseParams != true) &&
                                (!dataTypeAllow.HasFlag(PollDataTypeEnum.TimeSync) || props.PollData.TimeSync != true) &&
                                (!dataTypeAllow.HasFlag(PollDataTypeEnum.JournalEvent) || props.PollData.JournalEvent != true) &&
                                !props.PollData.UseSystem)
                                errors["pollDataType"] = "Необходимо выбрать хотя бы один тип данных.";
                        }

                        if (props.PollData.Control)
                        { 
                            // The same message variable is reused as the out target, so each error
                            // entry gets the text from its own ValidateData call.
                            if (!props.PollData.PeriodArchive.ValidateData(false, out string message))
                                errors["periodArchive"] = message;

                            if (!props.PollData.PeriodSetParams.ValidateData(false, out message))
                                errors["periodSetParams"] = message;

                            if (!props.PollData.PeriodEquipEvents.ValidateData(false, out message))
                                errors["periodEquipEvents"] = message;

                            if (!props.PollData.PeriodEquipCustomizing.ValidateData(false, out message))
                                errors["periodEquipCustomizing"] = message;

                            if (!props.PollData.PeriodSetDataColdWater.ValidateData(true, out message))
                                errors["periodSetDataColdWater"] = message;

                            if (!props.PollData.PeriodColdWater.ValidateData(false, out message))
                                errors["periodColdWater"] = message;

                            if (!props.PollData.PeriodTimeSync.ValidateData(true, out message))
                                errors["periodTimeSync"] = message;
                        }
                    }

                    if ((!isDcue) && props.Analyze != null && props.Analyze.Checked)
                    {
                        // The two "set" checks cannot both fire: one needs both sets null, the
                        // other needs both non-null and equal.
                        if ((props.Analyze.Standard == null) && (props.Analyze.Project == null))
                            errors["set"] = "Необходимо выбрать хотя бы один набор.";

                        if ((props.Analyze.Standard != null) && (props.Analyze.Project != null) && ((props.Analyze.Standard) == (props.Analyze.Project)))
                            errors["set"] = "Необходимо выбирать разные наборы.";

                        // Bounds are inclusive, so 0 and 5 pass, while -0.1 and 5.1 fail.
                        if (props.Analyze.Margin < 0m || props.Analyze.Margin > 5m)
                            errors["margin"] = "Некорректное значение погрешности.";
                    }

                    if ((!isDcue) && props.ColdWater != null)
                    {
                        // A source is required once either pressure or temperature monitoring is
                        // checked.
                        if (props.ColdWater.CheckedPressure || props.ColdWater.CheckedTemperature)
                        {
                            if (props.ColdWater.Source == null)
                                errors["source"] = "Необходимо выбрать источник.";
                        }
                    }

                    // A new record uses -1, so the Id != tempEquipId filters exclude no row with a
                    // positive id; an edit excludes its own row from the duplicate search.
                    int tempEquipId = props.Id ?? -1;

                    //проверка существования оборудования
                    if (EquipTypeHelper.UnavailableBusAddressEqualsSerialNumberEquipTypes.Contains(props.EquipTypeCode))
                    {
                        if (!props.SerialNumber.CheckBetarSerial())
                        {
                            errors["serialNumber"] = "Указанный заводской номер нельзя использовать с оборудованием БЕТАР.";
                        }
                        else
                        {
                            List<DbEquip> existsEquips = EquipTypeHelper.FindEquipsBySerialNumberAndCode(unitOfWork, props.SerialNumber, EquipTypeHelper.UnavailableBusAddressEqualsSerialNumberEquipTypes.Cast<int>().ToArray());

                            if (existsEquips.Any(c => c.Id != tempEquipId))
                                errors["serialNumber"] = "Оборудование БЕТАР с указанным заводским номером уже существует.";
                        }
                    }
                    else
                    {
                        // Otherwise, uniqueness is checked only within the selected type, and both
                        // the serialNumber and devEUI keys get a message.
                        if (unitOfWork.Query<DbEquip>().Any(r => r.EquipTypeId.Id == props.EquipTypeId && r.SerialNumber == props.SerialNumber && r.Id != tempEquipId))
                        {
                            errors["serialNumber"] = "Оборудование выбранной модели с указанным заводским номером уже существует.";
                            errors["devEUI"] = "Оборудование выбранной модели с указанным идентификатором уже существует.";
                        }
                    }

                    // The service is used only to find the connection group type when a group is
                    // validated or created.
                    GroupConnectionTypeService groupConnectionTypeService = new GroupConnectionTypeService(Client, StatusInfo, new GroupConnectionTypeServiceOptions());

                    // A password is required only when the type defines a non-blank default
                    // password.
                    if (!isDcue && equipTypeInfo != null && props.Password.IsNullOrEmpty() && !equipTypeInfo.DefaultPassword.IsNullOrWhiteSpace())
                        errors["password"] = "Для выбранного типа прибора требуется указать пароль.";

                    DbGroupConnection group = null;
                    DbEquip equip = null;

                    // New equipment gets its group from props.Type. EquipAdd validates and builds
                    // a new group. Group treats ParentId as a group id. Subgroup treats ParentId
                    // as an equipment id, whose group is used and which becomes the new
                    // equipment's parent.
                    if (!isDcue && props.Id == null)
                    {
                        switch (props.Type)
                        {
                            //создаёт новое соединение, группу, прибор
                            case ItemType.EquipAdd:
                                {
                                    // The group type is found by mapping props.Group.Type through
                                    // ConnectionTypeHelper to its group type.
                                    GroupConnectionType groupConnectionType = groupConnectionTypeService.ConnectionGroupTypes.FirstOrDefault(r => r.Type == ConnectionTypeHelper.ConnectionTypes[props.Group.Type].Group.Type);

                                    JObject groupErrors = groupConnectionType.Validate(unitOfWork, props.Group);

                                    if (groupErrors.HasValues)
                                        errors["group"] = groupErrors;
                                    else
                                    {
                                        // The group takes the equipment's name before it is saved.
                                        props.Group.Name = props.Name;

                                        // The new group is attached to the system node whose id is
                                        // ParentId and is marked IsAlone.
                                        group = new DbGroupConnection(unitOfWork)
                                        {
                                            SystemNodeId = unitOfWork.Query<DbSystemNode>().FirstOrDefault(r => r.Id == props.ParentId),
                                            IsAlone = true
                                        };

                                        group = groupConnectionType.Save(group, props.Group);
                                    }
                                    break;
                                }
                            //выбор существующей группы
                            case ItemType.Group:
                                group = unitOfWork.Query<DbGroupConnection>().FirstOrDefault(r => r.Id == props.ParentId);
                                break;

                            //выбор существующей подгруппы
                            case ItemType.Subgroup:
                                equip = unitOfWork.Query<DbEquip>().FirstOrDefault(r => r.Id == props.ParentId);

                                if (equip != null)
                                    group = unitOfWork.Query<DbGroupConnection>().FirstOrDefault(r => r.Id == equip.GroupConnectionId.Id);

                                break;
                        }

                        if (group != null)
                        {
                            // A group without a name is named after the equipment.
                            if (group.Name == null)
                                group.Name = props.Name;

                            // In the Subgroup case, equip still holds the parent device here, so
                            // the new device is linked to it; otherwise EquipId is null.
                            equip = new DbEquip(unitOfWork)
                            {
                                EquipTypeId = dbEquipType,
                                EquipId = equip,
                                GroupConnectionId = group
                            };
                        }
                    }

                    //редактирование существующего прибора
                    if ((!isDcue) && props.Id != null)
                    {
                        // Editing loads the stored device and its group; a missing device leaves
                        // equip null and skips the later address checks.
                        equip = unitOfWork.Query<DbEquip>().FirstOrDefault(r => r.Id == props.Id);

                        if (equip != null)
                        {
                            group = unitOfWork.Query<DbGroupConnection>().FirstOrDefault(r => r.Id == equip.GroupConnectionId.Id);

                            if (props.Group != null)
                            {
                                GroupConnectionType groupConnectionType = groupConnectionTypeService.ConnectionGroupTypes.FirstOrDefault(r => r.Type == ConnectionTypeHelper.ConnectionTypes[props.Group.Type].Group.Type);

                                // Group settings are revalidated only for a top-level device.
                                // Props.Group.Id is set to the stored group's id first, so
                                // Validate receives the existing group's id.
                                if (equip.EquipId == null && group != null && props.Group != null)
                                {
                                    props.Group.Id = group.Id;

                                    JObject groupErrors = groupConnectionType.Validate(unitOfWork, props.Group);

                                    if (groupErrors.HasValues)
                                        errors["group"] = groupErrors;
                                }
                            }
                        }
                    }

                    if ((!isDcue) && group != null && equip != null && equipTypeInfo != null)
                    {
                        // Address rules depend on the group's connection type, the device type
                        // and, for a child device, its parent's type code.
                        ConnectionTypeEnum connectionType = (ConnectionTypeEnum)group.Type;
                        EquipTypeCodeEnum equipTypeCode = equipTypeInfo.Code;
                        EquipTypeCodeEnum? parentEquipTypeCode = (EquipTypeCodeEnum?)equip.EquipId?.EquipTypeId.Code;
                        BusAddressAvailability busAddressAvailability = EquipTypeHelper.GetBusAddressAvailability(connectionType, equipTypeCode, parentEquipTypeCode);

                        if (busAddressAvailability.Type != BusAddressTypeEnum.None && busAddressAvailability.Visible && busAddressAvailability.Enabled)
                        {
                            List<DbEquip> groupEquips = null;

                            // The peer set depends on the device's place. A top-level device is
                            // compared with every device in the group except children of an
                            // AssvLoopback parent. A child of AssvLoopback is compared only with
                            // its siblings. Any other child is compared with its siblings and its
                            // parent. ToArray makes the second filter run in memory.
                            if (equip.EquipId == null)
                                groupEquips = unitOfWork.Query<DbEquip>().Where(c => c.GroupConnectionId == group).ToArray().Where(c => c.EquipId == null || c.EquipId.EquipTypeId.Code != (int)EquipTypeCodeEnum.AssvLoopback).ToList();
                            else if (equip.EquipId.EquipTypeId.Code == (int)EquipTypeCodeEnum.AssvLoopback)
                                groupEquips = unitOfWork.Query<DbEquip>().Where(c => c.EquipId == equip.EquipId).ToList();
                            else
                                groupEquips = unitOfWork.Query<DbEquip>().Where(c => c.EquipId == equip.EquipId || c == equip.EquipId).ToList();

                            if (busAddressAvailability.Type == BusAddressTypeEnum.BusAddress)
                            {
                                // The device itself is left out of the comparison. If the address
                                // also fails the type's ValidateBusAddress, that message replaces
                                // the duplicate message under the same key.
                                if (groupEquips.Any(c => c != equip && c.BusAddress == props.BusAddress))
                                    errors["busAddress"] = "В группе уже есть прибор с таким сетевым адресом.";

                                if (props.BusAddress != null && !equipTypeInfo.ValidateBusAddress(props.BusAddress.Value))
                                    errors["busAddress"] = "Неверный сетевой адрес прибора.";
                            }
                            else if (busAddressAvailability.Type == BusAddressTypeEnum.NetworkId)
                            {
                                if (groupEquips.Any(c => c != equip && c.NetworkId == props.NetworkId))
                                    errors["networkId"] = "В группе уже есть прибор с таким сетевым адресом.";
                            }
                        }
                        else if (!busAddressAvailability.Visible && !busAddressAvailability.Enabled)
                        {
                            List<DbEquip> existingEquips = EquipTypeHelper.FindEquips(unitOfWork, props.SerialNumber, dbEquipType.Id);

                            if (existingEquips != null)
                            {
                                if (existingEquips.Any(c => c != equip) || existingEquips.Count == 0)
                                    if (unitOfWork.Query<DbEquip>().Where(c => c.GroupConnectionId == equip.GroupConnectionId).ToArray().Any(c => c.EquipTypeId != null && c.EquipTypeId.Code == (int)EquipTypeCodeEnum.Assv030V2))
                                        errors["equipType"] = "В группе уже есть адаптер АССВ-030 2.0";
                            }
                        }
                    }
                    
                    // Setting Result short-circuits the action and returns the collected messages;
                    // with no errors, the action runs normally.
                    if (errors.HasValues)
                        context.Result = jsonResult;
                }
            }
        }
    }
}
