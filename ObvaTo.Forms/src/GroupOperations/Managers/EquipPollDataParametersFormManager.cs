/*
 * Builds a grid of polling, control, auto-call and poll-data settings for the selected equipment,
 * and writes edited settings back to the database. UpdateDataDict loads each equipment's stored
 * properties and the poll-data types its type allows into DataDict. FillDataRow turns each entry
 * into text cells under the bands that InitTable lays out. OnOpen either opens the
 * single-equipment editor or returns the properties from a group dialog. OnProcessResult then
 * writes those properties to every chosen equipment, clipping the poll-data flags to what each
 * equipment type allows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Xpo;

using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Forms.Properties;
using ObvaTo.Services.Clients;


namespace ObvaTo.Forms.GroupOperations.Managers
{
    public class EquipPollDataParametersFormManager :
        EquipGroupOperationFormManager<EquipPollDataParametersDataItem>
    {
        /// <summary>
        /// Column handles kept from InitTable so FillDataRow can set cells by column instead of by
        /// name string.
        /// </summary>
        DataColumn cPollEnabled;
        DataColumn cPollSystemSettingsEnabled;
        DataColumn cControlEnabled;
        DataColumn cControlSystemSettingsEnabled;
        DataColumn cAutoCallEnabled;
        DataColumn cHourArchive;
        DataColumn cDayArchive;
        DataColumn cMonthArchive;

        DataColumn cColdWaterParams;
        DataColumn cSetColdWater;
        DataColumn cSetParams;
        DataColumn cEquipEvents;
        DataColumn cEquipCustomizing;
        DataColumn cEquipDatabaseParams;
        DataColumn cTimeSync;

        public override void InitTable()
        {
            // The base call must come first: it creates Table and GridView and the columns grouped
            // into the first band below.
            base.InitTable();
            cPollEnabled = Table.AddColumn("PollEnabled", "Состояние", typeof(string));
            cPollSystemSettingsEnabled = Table.AddColumn("PollSystemSettingsEnabled", "Системные?", typeof(string));
            cControlEnabled = Table.AddColumn("ControlEnabled", "Состояние", typeof(string));
            cControlSystemSettingsEnabled = Table.AddColumn("ControlSystemSettingsEnabled", "Системные?", typeof(string));
            cAutoCallEnabled = Table.AddColumn("AutoCallEnabled", "Автовызов", typeof(string));

            cHourArchive = Table.AddColumn("HourArchiveEnabled", "Часовой", typeof(string));
            cDayArchive = Table.AddColumn("DayArchiveEnabled", "Суточный", typeof(string));
            cMonthArchive = Table.AddColumn("MonthArchiveEnabled", "Месячный", typeof(string));
            cColdWaterParams = Table.AddColumn("ColdWaterParams",
                "Параметры", typeof(string));
            cSetColdWater = Table.AddColumn("SetColdWater",
                "Рассылка", typeof(string));
            cSetParams = Table.AddColumn("SetParams",
                PollDataTypeEnum.Settings.GetDescription(), typeof(string));
            cEquipEvents = Table.AddColumn("EquipEvents",
               PollDataTypeEnum.EquipEvents.GetDescription(), typeof(string));
            cEquipCustomizing = Table.AddColumn("EquipCustomizing",
                PollDataTypeEnum.EquipCustomizing.GetDescription(), typeof(string));
            cEquipDatabaseParams = Table.AddColumn("EquipDatabaseParams",
                PollDataTypeEnum.EquipDatabaseParams.GetDescription(), typeof(string));
            cTimeSync = Table.AddColumn("TimeSync",
                PollDataTypeEnum.TimeSync.GetDescription(), typeof(string));

            // The strings in these groups must match the field names passed to AddColumn above;
            // renaming a column without updating its group leaves it out of its band.
            var g1 = new string[] { "Object", "Equip" };
            var g2 = new string[] { "PollEnabled", "PollSystemSettingsEnabled" };
            var g3 = new string[] { "ControlEnabled", "ControlSystemSettingsEnabled" };
            var g4 = new string[] { "AutoCallEnabled" };
            var g5 = new string[] { "HourArchiveEnabled", "DayArchiveEnabled", "MonthArchiveEnabled" };
            var g6 = new string[] { "ColdWaterParams", "SetColdWater" };
            var g7 = new string[] { "SetParams", "EquipEvents", "EquipCustomizing", "EquipDatabaseParams", "TimeSync" };

            // The first existing band only gets repopulated with the base columns; each further
            // group becomes a new band, and bands 4 and 7 have empty captions.
            PopulateBand(GridView.Bands.First(), g1);
            var band2 = CreateAndPopulateBand("Сбор и рассылка", g2, true);
            var band3 = CreateAndPopulateBand("Контроль", g3, true);
            var band4 = CreateAndPopulateBand("", g4, true);
            var band5 = CreateAndPopulateBand("Архивы", g5, true);
            var band6 = CreateAndPopulateBand("Холодная вода", g6, true);
            var band7 = CreateAndPopulateBand("", g7, true);

            AddBandToView(band2);
            AddBandToView(band3);
            AddBandToView(band4);
            AddBandToView(band5);
            AddBandToView(band6);
            AddBandToView(band7);

            // Without this the band headers stay hidden and the columns show as a flat list.
            GridView.OptionsView.ShowBands = true;
        }


        protected override void FillDataRow(DataRow row, DbEquip equip, EquipPollDataParametersDataItem data)
        {
            // When data is null the equipment has no DataDict entry, so only the base cells are
            // filled and the settings cells stay empty.
            base.FillDataRow(row, equip, data);
            if(data == null)
                return;

            row.SetValue(cPollEnabled, GetStringValue(data.IsPollEnabled));
            // The two system-settings columns go through VspBoolHelper, while the other flags use
            // the on/off labels from GetStringValue(bool).
            row.SetValue(cPollSystemSettingsEnabled, VspBoolHelper.GetString(data.IsPollSystemSettingsEnabled));
            row.SetValue(cControlEnabled, GetStringValue(data.IsControlEnabled));
            row.SetValue(cControlSystemSettingsEnabled, VspBoolHelper.GetString(data.IsControlSystemSettingsEnabled));
            row.SetValue(cAutoCallEnabled, GetStringValue(data.IsAutoCallEnabled));

            // Each poll-data cell is blank when the equipment type does not support that type, and
            // shows on or off otherwise.
            row.SetValue(cHourArchive, GetStringValue(data, PollDataTypeEnum.ArchiveHour));
            row.SetValue(cDayArchive, GetStringValue(data, PollDataTypeEnum.ArchiveDay));
            row.SetValue(cMonthArchive, GetStringValue(data, PollDataTypeEnum.ArchiveMonth));
            row.SetValue(cColdWaterParams, GetStringValue(data, PollDataTypeEnum.ColdWater));
            row.SetValue(cSetColdWater, GetStringValue(data, PollDataTypeEnum.SetColdWater));
            row.SetValue(cSetParams, GetStringValue(data, PollDataTypeEnum.Settings));
            row.SetValue(cEquipEvents, GetStringValue(data, PollDataTypeEnum.EquipEvents));
            row.SetValue(cEquipCustomizing, GetStringValue(data, PollDataTypeEnum.EquipCustomizing));
            row.SetValue(cEquipDatabaseParams, GetStringValue(data, PollDataTypeEnum.EquipDatabaseParams));
            row.SetValue(cTimeSync, GetStringValue(data, PollDataTypeEnum.TimeSync));
        }

        /// <summary>
        /// Tests two masks. For example, with allowed ArchiveHour|ArchiveDay and flags ArchiveHour,
        /// ArchiveHour gives on, ArchiveDay gives off, and ArchiveMonth gives an empty string.
        /// </summary>
        string GetStringValue(EquipPollDataParametersDataItem data, PollDataTypeEnum flag) =>
            data.AllowedPollDataTypes.HasFlag(flag) ?
            GetStringValue(data.PollDataFlags.HasFlag(flag)) : "";

        string GetStringValue(bool v) => v ? "Вкл." : "Выкл.";


        public override Image GetFormIcon() => Resources.Equip_Settings;

        protected override void UpdateDataDict()
        {
            // Duplicates in DataSet are removed so each equipment is loaded and stored once.
            var equips = DataSet.Distinct().ToHashSet();

            var temp = new List<DbEquip>();
            var flags = new Dictionary<int, Tuple<DbEquip, PollDataTypeEnum>>();
            foreach (var item in equips)
            {
                // Equipment whose type code resolves to no known type, or whose type allows no
                // poll data, is skipped and gets no DataDict entry.
                var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)item.EquipTypeId.Code);
                if (equipType == null)
                    continue;

                PollDataTypeEnum allowedTypes = equipType.GetAllowPollData();
                if (allowedTypes != PollDataTypeEnum.None)
                {
                    temp.Add(item);
                    // Keyed by Id because pollDatas below is looked up by equipment Id; the tuple
                    // keeps the entity together with its allowed types.
                    flags[item.Id] = new Tuple<DbEquip, PollDataTypeEnum>(item, allowedTypes);
                }
            }

            // With nothing eligible, the method returns before any database read and leaves
            // DataDict as it was.
            if (temp.Count == 0)
                return;

            //current flags
            var pollDatas = PollDataProperties.FromDb(Form.Session, temp);
            // The record loaded for a null equipment supplies the flags for equipment whose own
            // poll-data properties are null.
            var defaultPollDatas = PollDataProperties.FromDb(Form.Session, (DbEquip)null);

            foreach (int itemId in flags.Keys)
            {
                var (item, allowedTypes) = flags[itemId];
                // Equipment with no entry in pollDatas is left out of DataDict, so it shows no
                // settings and cannot be selected in OnOpen.
                if (pollDatas.ContainsKey(itemId))
                {
                    var properties = pollDatas[itemId];
                    // A null Properties object counts as using system settings, and PollDataFlags
                    // then comes from the null-equipment record loaded above.
                    DataDict[item] = new EquipPollDataParametersDataItem()
                    {
                        IsAutoCallEnabled = properties.AutoRequest.Enabled,
                        IsControlEnabled = properties.Control.Enabled,
                        IsControlSystemSettingsEnabled = properties.Control.Properties == null,
                        IsPollEnabled = properties.PollData.Enabled,
                        IsPollSystemSettingsEnabled = properties.PollData.Properties == null,
                        AllowedPollDataTypes = allowedTypes,
                        PollDataFlags = properties.PollData.Properties != null ?
                                properties.PollData.Properties.Data: defaultPollDatas.PollData.Properties.Data
                    };
                }
            }
        }

        public override GroupOperationManagerFormResult OnOpen()
        {
            // Only equipment with a DataDict entry counts, so types without poll-data support drop
            // out of the selection here.
            var selectedItems = GetSelectedItems().Where(item => DataDict.ContainsKey(item)).ToArray();
            if (selectedItems.Length == 0)
                return GroupOperationManagerFormResult.NoResult();

            if (selectedItems.Length == 1)
            {
                var equip = selectedItems.First();
                // A single equipment is edited in its own form, opened on the "PollData" section;
                // this path returns no result, so OnProcessResult does nothing.
                VspFormManager.OpenForm<VspFormEquip>(VspFormManager.MainForm, 
                    VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, equip, "PollData");
            }
            else
            {
                // Both halves of the pair passed to the dialog are loaded the same way, from the
                // null-equipment record.
                var defaultProperties = PollDataProperties.FromDb(Form.Session, (DbEquip)null);
                var currentProperties = PollDataProperties.FromDb(Form.Session, (DbEquip)null);
                var pollDataPair = new Tuple<PollDataProperties, PollDataProperties>(
                    defaultProperties, currentProperties);
                var dlg = VspFormManager.OpenForm<EquipGroupPollDataParametersForm>(Form.ParentForm, 
                    VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, pollDataPair);
                if (dlg != null)
                {
                    // Anything the dialog returns other than a PollDataProperties, including a
                    // cancel, falls through to NoResult.
                    if (dlg is PollDataProperties properties)
                        return new GroupOperationManagerFormResult(
                            new EquipPollDataParametersManagerFormResult(properties, selectedItems), true);
                }
            }
            return GroupOperationManagerFormResult.NoResult();
        }

        public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result,
            VspThread worker)
        {
            if (result != null && result.Data != null)
            {
                var resultData = result.Data as EquipPollDataParametersManagerFormResult;
                if (resultData != null)
                {
                    // The whole batch is written in one unit of work and saved by a single
                    // CommitChanges at the end.
                    using (var uow = VspClient.Default.CreateUnitOfWork(true))
                    {
                        var processedCount = 0;
                        var currentTime = uow.GetSystemTimeUtc();
                        var user = uow.GetObjectByKey<DbUser>(VspClient.Default.UserId);

                        var itemsCount = resultData.SelectedItems.Count();

                        // Local helper that counts each written equipment, stamps it with the time
                        // and user, and reports progress. For example, with 3 items selected, the
                        // second call reports 67.
                        void UpdateItemState(DbEquip item)
                        {
                            processedCount++;
                            UpdateItemStatus(item, currentTime, user);
                            worker.SetProgress(Convert.ToInt32(processedCount * 100.0 / itemsCount));
                        }

                        var allIds = resultData.SelectedItems.Select(s => s.Id).ToArray();
                        // Equipment no longer found in the database is absent from allItems and is
                        // skipped below, so progress can stop short of 100.
                        var allItems = uow.Query<DbEquip>().Where(s => allIds.Contains(s.Id)).ToDictionary(i => i.Id);

                        //if poll data, then split by allowed types
                        PollDataTypeEnum pollFlags = resultData.Properties.PollData.Enabled ?
                            (resultData.Properties.PollData.Properties != null ?
                                resultData.Properties.PollData.Properties.Data : PollDataTypeEnum.None) : PollDataTypeEnum.None;

                        // When poll data is enabled with explicit flags, equipment is grouped by
                        // allowed types so each group gets only the flags its type supports.
                        if (pollFlags != PollDataTypeEnum.None)
                        {
                            var equipGroups = resultData.SelectedItems
                                .Select(s => new
                                {
                                    Id = s.Id,
                                    AllowedPollDataTypes = DataDict[s].AllowedPollDataTypes
                                })
                                .Where(i => allItems.ContainsKey(i.Id))
                                .GroupBy(i => i.AllowedPollDataTypes,
                                        i => allItems[i.Id]).ToArray();

                            foreach (var grp in equipGroups)
                            {
                                // The shared Properties object is modified before each group is
                                // written. For example, chosen flags ArchiveHour|TimeSync on a
                                // group allowing ArchiveHour|ArchiveDay store ArchiveHour. Each
                                // group must be written before the next group overwrites the mask.
                                resultData.Properties.PollData.Properties.Data = pollFlags & grp.Key;
                                foreach (var equip in grp) { resultData.Properties.ToDb(uow, equip); UpdateItemState(equip); }
                            }
                        }
                        else
                        {
                            // With poll data off or left to system settings, nothing needs
                            // clipping, and the same properties go to every found equipment.
                            foreach (var equip in allItems.Values) { resultData.Properties.ToDb(uow, equip); UpdateItemState(equip); }
                        }

                        uow.CommitChanges();
                    }
                }
            }
            return GroupOperationManagerProcessingResult.Ok();
        }
    }
}
