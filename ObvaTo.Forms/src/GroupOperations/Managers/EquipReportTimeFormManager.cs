/*
 * Manages a group operation that edits the report time (contract time) of equipment. Table setup,
 * icon, opening, reset and processing are delegated to a ReportTimeFormManagerHelper<DbEquip>.
 * UpdateDataDict first loads the system-wide report period settings and then the settings of each
 * equipment whose type has archives. Those system settings are passed to FillDataRow and OnOpen,
 * so UpdateDataDict must run before them. During processing the helper calls back UpdateItem and
 * UpdateItemStatus for each item.
 */
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using ObvaTo.Forms.GroupOperations.Shared;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    public class EquipReportTimeFormManager : EquipGroupOperationFormManager<ReportTimeFormManagerDataItem>
    {
        /// <summary>
        /// Created in the constructor; it receives every table, open, reset and processing call.
        /// </summary>
        ReportTimeFormManagerHelper<DbEquip> _helper;
        /// <summary>
        /// Assigned only in UpdateDataDict, so it is null until that method has run.
        /// </summary>
        IReportPeriodProperties _systemReportPeriodProperties;

        public EquipReportTimeFormManager() : base()
        {
            _helper = new ReportTimeFormManagerHelper<DbEquip>();
        }

        public override void InitTable()
        {
            base.InitTable();
            _helper.InitTable(Table);
        }

        protected override void FillDataRow(DataRow row, DbEquip Equip, ReportTimeFormManagerDataItem dataItem)
        {
            base.FillDataRow(row, Equip, dataItem);

            // The system settings are passed along with the equipment's own data.
            _helper.FillDataRow(row, Equip, dataItem, _systemReportPeriodProperties);
        }

        public override Image GetFormIcon()
        {
            return _helper.GetFormIcon();
        }

        protected override void UpdateDataDict()
        {
            HashSet<DbEquip> dataSet = DataSet.Distinct().ToHashSet();
            var systemReportPropertiesScope = new SystemPropertiesScope("ReportProperties", true);
            systemReportPropertiesScope.Load(Form.Session);
            // The system settings are loaded once per refresh, before the equipment loop, so every
            // item is compared with the same values.
            this._systemReportPeriodProperties = SystemPropertiesReportPeriod.FromScope(systemReportPropertiesScope);

            foreach (var item in dataSet)
            {
                // пропускаем если нет типа оборудования (нечего грузить)
                if (item.EquipTypeId != null)
                {                    
                    // получаем информацию о типе оборудования
                    EquipTypeInfo equipInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)item.EquipTypeId.Code);

                    // если архивы для этого типа оборудования не предусмотрены, то не загружаем эту информацию
                    if (equipInfo != null && equipInfo.IsHaveArchives)
                    {
                        var equipProperties = new EquipPropertiesScope(item, "ReportProperties", true);
                        equipProperties.Load(Form.Session);
                        var val = EquipPropertiesReportPeriod.FromScope(equipProperties);

                        // IsSystem is true when the equipment has no contract time of its own.
                        DataDict[item] = new ReportTimeFormManagerDataItem
                        {
                            ReportPeriod = val,
                            IsSystem = (val.ContractTime is null),
                        };
                    }
                }
            }
        }

        // открытие формы с настройками Времени для отчета
        public override GroupOperationManagerFormResult OnOpen()
        {
            // Works on the selected items together with DataDict and the system settings loaded in
            // UpdateDataDict.
            return _helper.OnOpen<VspFormEquip>(GetSelectedItems(), DataDict, _systemReportPeriodProperties, Form.ParentForm);
        }

        public override GroupOperationManagerFormResult OnReset()
        {
            // The helper is given the confirmation text shown before a reset.
            return _helper.OnReset(GetSelectedItems(), Form.ParentForm, "Сбросить настройки для выбранных точек учета?");
        }

        public override bool IsResetEnabled()
        {
            return true;
        }

        /// <summary>
        /// Reloads the equipment's current report period settings and replaces only ContractTime,
        /// keeping all other settings. It writes them back into the scope and saves the scope in
        /// the given session without committing; the commit is left to the caller.
        /// </summary>
        void UpdateItem(DbEquip item, UnitOfWork session, ContractTimeInfo data)
        {
            var equipProperties = new EquipPropertiesScope(item, "ReportProperties", true);
            equipProperties.Load(session);
            var currentSettings = EquipPropertiesReportPeriod.FromScope(equipProperties);
            currentSettings.ContractTime = data;
            currentSettings.Save(equipProperties);
            equipProperties.Save(session);
        }

        public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker)
        {
            // UpdateItem and UpdateItemStatus are handed to the helper as the per-item callbacks.
            return _helper.OnProcessResult(result, worker, UpdateItem, UpdateItemStatus);
        }
    }
}
