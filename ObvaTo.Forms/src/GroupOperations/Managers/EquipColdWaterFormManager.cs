/*
 * Runs the group operation that sets cold-water data sending for equipment. UpdateDataDict reads
 * the current temperature flag, pressure flag and data source only for equipment whose type allows
 * cold-water poll data. FillDataRow shows those values in three extra columns. OnOpen picks
 * between the single-equipment form and a group dialog. When the group dialog returns a result,
 * OnProcessResult passes it to UpdateEquips, which writes the same settings to every selected item
 * in a new unit of work and commits once. UpdateEquips also stamps the edit time and user on each
 * item.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    /// <summary>
    /// Pairs the cold-water properties read from the database with the data source object they
    /// reference, which may be null.
    /// </summary>
    public class EquipColdWaterFormManagerData 
    {
        public EquipPropertiesSetDataColdWater Properties { get; private set; }
        public DbSetDataSource SetDataSource { get; private set; }

        public EquipColdWaterFormManagerData(EquipPropertiesSetDataColdWater properties, DbSetDataSource setDataSource)
        {
            Properties = properties;
            SetDataSource = setDataSource;
        }
    }

    public class EquipColdWaterFormManager : EquipGroupOperationFormManager<EquipColdWaterFormManagerData>
    {
        /// <summary>
        /// These are assigned in InitTable, so FillDataRow relies on InitTable having run first.
        /// </summary>
        private DataColumn cSendTemperature;
        private DataColumn cSendPressure;
        private DataColumn cSource;

        public override Image GetFormIcon()
        {
            return Properties.Resources.water;
        }

        public override void InitTable()
        {
            base.InitTable();

            cSendTemperature = Table.AddColumn("SendTemperature", "Температура", typeof(String), true);
            cSendPressure = Table.AddColumn("SendPressure", "Давление", typeof(String), true);
            cSource = Table.AddColumn("Source", "Источник", typeof(String), true);
        }

        protected override void UpdateDataDict()
        {
            foreach (var equip in DataSet.Distinct().ToHashSet())
            {
                // Equipment with no type can't be checked for cold-water support, so it gets no
                // entry.
                if (equip.EquipTypeId == null) continue;

                var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                if (equipTypeInfo != null)
                {
                    var allowPollData = equipTypeInfo.GetAllowPollData();
                    // Only types whose allowed poll data includes the ColdWater flag get an entry.
                    // Other equipment is left out of DataDict.
                    if (allowPollData.HasFlag(PollDataTypeEnum.ColdWater))
                    {
                        var properties = EquipPropertiesSetDataColdWater.FromDb(Form.Session, equip);

                        // The source is loaded only when an Id is stored. Otherwise it stays null
                        // and shows as an empty string.
                        var setDataSource = properties.SetDataSourceId.HasValue
                            ? Form.Session.GetObjectByKey<DbSetDataSource>(properties.SetDataSourceId)
                            : null;

                        // The indexer overwrites any earlier entry for the same equipment, so
                        // calling this again replaces old data.
                        DataDict[equip] = new EquipColdWaterFormManagerData(properties, setDataSource);
                    }
                }
            }
        }

        protected override void FillDataRow(DataRow row, DbEquip equip, EquipColdWaterFormManagerData data)
        {
            var sSendTemperature = String.Empty;
            var sSendPressure = String.Empty;
            var sSource = String.Empty;

            base.FillDataRow(row, equip, data);

            // With no data, all three columns are still written, as empty strings, so old text
            // does not stay behind.
            if (data != null)
            {
                sSendTemperature = VspBoolHelper.GetString(data.Properties.TemperatureEnable);
                sSendPressure = VspBoolHelper.GetString(data.Properties.PressureEnable);
                sSource = (data.SetDataSource != null) ? data.SetDataSource.Name : String.Empty;
            }

            row.SetValue(cSendTemperature, sSendTemperature);
            row.SetValue(cSendPressure, sSendPressure);
            row.SetValue(cSource, sSource);
        }

        public override GroupOperationManagerFormResult OnOpen()
        {
            var selected = GetSelectedItems();
            
            int cSelected = selected.Count();
            if (cSelected > 0)
            {
                // A single item opens the full equipment edit form, with the "SetDataColdWater"
                // argument passed along. No result comes back here, so OnProcessResult has nothing
                // to process.
                if (cSelected == 1)
                {
                    var equip = selected.First();
                    VspFormManager.OpenForm<VspFormEquip>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone,
                        VspFormReasonTypeEnum.Modify, new object[] { equip, "SetDataColdWater" });
                }
                else
                {
                    // The cast yields null when the dialog returns nothing of this result type.
                    // Execution then falls through to NoResult.
                    var formResult = VspFormManager.OpenForm<VspEquipSetDataColdWaterForm>(Form.ParentForm) as VspEquipSetDataColdWaterFormResult;
                    if (formResult != null)
                    {
                        return new GroupOperationManagerFormResult(new ManagerFormResult { Selected = selected, Result = formResult }, true);
                    }
                }
            }

            return GroupOperationManagerFormResult.NoResult();
        }

        public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker)
        {
            // Data holds the ManagerFormResult that OnOpen built, carrying both the selection and
            // the dialog settings.
            var managerResult = result.Data as ManagerFormResult;

            // UpdateEquips returns true when at least one save failed, so true maps to the
            // warning.
            if (UpdateEquips(managerResult.Result, managerResult.Selected, worker))
            {
                return GroupOperationManagerProcessingResult.Warning("Для некоторых приборов не удалось обновить параметры.");
            }
            return GroupOperationManagerProcessingResult.Ok();
        }

        private bool UpdateEquips(VspEquipSetDataColdWaterFormResult formResult, IEnumerable<DbEquip> selected, VspThread worker)
        {
            bool hasErrors = false;

            // A separate unit of work is used, and items are reloaded in it by Id. Changes made
            // here are therefore kept apart from Form.Session until CommitChanges.
            using var session = VspClient.Default.CreateUnitOfWork(true);
            // The time is read once, so every item gets the same last-edit timestamp.
            var timestamp = session.GetSystemTimeUtc();

            var user = session.GetObjectByKey<DbUser>(VspClient.Default.UserId);

            var ids = selected.Select(e => e.Id).ToArray();
            var items = session.Query<DbEquip>().Where(e => ids.Contains(e.Id)).ToArray();

            int cur = 0;
            foreach (var item in items)
            {
                cur++;
                // Progress is the share of items handled so far. With 3 items, the values 33.3,
                // 66.7 and 100 become 33, 66 and 100 after the cast.
                var progress = cur * 100.0 / items.Length;
                worker.SetProgress((Int32)progress);

                EquipPropertiesSetDataColdWater properties = EquipPropertiesSetDataColdWater.FromDb(session, item);

                properties.TemperatureEnable = formResult.TemperatureEnable;
                properties.PressureEnable = formResult.PressureEnable;

                // The data source is kept only while at least one value is sent. With both flags
                // off, it is cleared to null.
                properties.SetDataSourceId = properties.TemperatureEnable || properties.PressureEnable
                    ? formResult.SetDataSourceId
                    : null;

                // Записываем свойства в БД
                if (!properties.Save(session))
                {
                    hasErrors = true;
                }
            }

            // Выставим признак изменения параметров
            foreach (var item in items)
            {
                // Status is stamped on every item, including those whose Save failed.
                UpdateItemStatus(item, timestamp, user);
            }

            // One commit writes all property and status changes together.
            session.CommitChanges();

            return hasErrors;
        }

        /// <summary>
        /// Carries the selection and the dialog result from OnOpen to OnProcessResult inside a
        /// GroupOperationManagerFormResult.
        /// </summary>
        internal class ManagerFormResult
        {
            internal IEnumerable<DbEquip> Selected { get; set; }
            internal VspEquipSetDataColdWaterFormResult Result { get; set; }
        }
    }
}
