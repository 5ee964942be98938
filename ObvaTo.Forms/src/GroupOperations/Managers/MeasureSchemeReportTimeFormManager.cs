/*
 * Manages a group operation that sets the contract report time for several measure schemes. The
 * grid columns, icon, dialogs, reset and processing are delegated to a shared
 * ReportTimeFormManagerHelper. UpdateDataDict loads the system-wide report period properties and
 * each eligible scheme's own report period. The system properties are kept in a field and passed
 * to the helper when rows are filled and when the dialog opens. Changes are written through
 * UpdateItem, which the helper receives as a callback.
 */
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    public class MeasureSchemeReportTimeFormManager : MeasureSchemeGroupOperationFormManager<ReportTimeFormManagerDataItem>
    {
        /// <summary>
        /// Null until UpdateDataDict runs with at least one eligible scheme; FillDataRow and OnOpen
        /// pass whatever it holds.
        /// </summary>
        private IReportPeriodProperties _systemReportPeriodProperties;

        public MeasureSchemeReportTimeFormManager() :
            base()
        {
            _helper = new ReportTimeFormManagerHelper<DbMeasureScheme>();
        }

        #region Helper
        private ReportTimeFormManagerHelper<DbMeasureScheme> _helper;
        #endregion

        #region MeasureSchemeGroupOperationFormManager members
        public override void InitTable()
        {
            base.InitTable();
            _helper.InitTable(Table);
        }
 
        protected override void FillDataRow(DataRow row, DbMeasureScheme measureScheme, ReportTimeFormManagerDataItem dataItem)
        {
            base.FillDataRow(row, measureScheme, dataItem);

            _helper.FillDataRow(row, measureScheme, dataItem, _systemReportPeriodProperties);
        }

        public override Image GetFormIcon()
        {
            return _helper.GetFormIcon();
        }

        /// <summary>
        /// Eligible schemes need a NodeEquipId; a scheme not yet cached also needs a loadable
        /// scheme file. Every eligible entry, new or cached, is then rebuilt from freshly loaded
        /// properties.
        /// </summary>
        protected override void UpdateDataDict()
        {
            var schemes = DataSet.Distinct().ToHashSet();

            var filtered = new List<DbMeasureScheme>();

            foreach (var scheme in schemes)
            {
                if (scheme.NodeEquipId != null)
                {
                    if (!DataDict.ContainsKey(scheme))
                    {
                        var schemeInfoData = SchemeInfo.Load(FileStore.FromDatabase(scheme.SchemeId));
                        if (schemeInfoData != null)
                        {
                            filtered.Add(scheme);
                        }
                    }
                    else
                    {
                        filtered.Add(scheme);
                    }
                }
            }

            // With no eligible schemes, the system properties are not loaded and the cache is left
            // as it was.
            if (filtered.Count == 0)
            {
                return;
            }

            // System-wide report properties are loaded once per refresh, before the per-scheme
            // loop.
            var systemReportPeriodPropertiesScope = new SystemPropertiesScope("ReportProperties", true);
            systemReportPeriodPropertiesScope.Load(Form.Session);
            _systemReportPeriodProperties = SystemPropertiesReportPeriod.FromScope(systemReportPeriodPropertiesScope);

            foreach (var scheme in filtered)
            {
                var schemePropertiesScope = new MeasureSchemePropertiesScope(scheme, "ReportProperties", true);
                schemePropertiesScope.Load(Form.Session);
                var reportPeriod = MeasureSchemePropertiesReportPeriod.FromScope(schemePropertiesScope);

                // IsSystem is true when the scheme has no ContractTime of its own.
                DataDict[scheme] = new ReportTimeFormManagerDataItem()
                {
                    ReportPeriod = reportPeriod,
                    IsSystem = reportPeriod.ContractTime == null
                };
            }
        }
        #endregion

        #region GroupOperationFormManager members
        public override GroupOperationManagerFormResult OnOpen()
        {
            return _helper.OnOpen<VspFormMeasureScheme>(GetSelectedItems(), DataDict, _systemReportPeriodProperties, Form.ParentForm);
        }

        public override GroupOperationManagerFormResult OnReset()
        {
            return _helper.OnReset(GetSelectedItems(), Form.ParentForm, "Сбросить настройки для выбранных точек учета?");
        }

        public override bool IsResetEnabled()
        {
            return true;
        }

        /// <summary>
        /// Loads the scheme's report-property scope in the supplied session and replaces only
        /// ContractTime with the given data. It then writes the period into the scope and the scope
        /// into the session, in that order. Committing is left to the caller.
        /// </summary>
        private void UpdateItem(DbMeasureScheme item, UnitOfWork session, ContractTimeInfo data)
        {
            var scope = new MeasureSchemePropertiesScope(item, "ReportProperties", true);
            scope.Load(session);

            var reportPeriod = MeasureSchemePropertiesReportPeriod.FromScope(scope);
            reportPeriod.ContractTime = data;
            reportPeriod.Save(scope);

            scope.Save(session);
        }

        public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker)
        {
            // The helper receives UpdateItem and the base UpdateItemStatus as callbacks.
            return _helper.OnProcessResult(result, worker, UpdateItem, UpdateItemStatus);
        }
        #endregion
    }
}
