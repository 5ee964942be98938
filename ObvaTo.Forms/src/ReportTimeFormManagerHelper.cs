/*
 * Shared logic for group operations that edit the contract time (day, month and time of day) of
 * report periods on items of type TItem. InitTable adds four text columns that FillDataRow then
 * fills with each item's effective values, using the system period wherever an item is marked as
 * system. OnOpen either opens the single item's own form or opens GroupOperationReportTimeForm,
 * seeded with the time the selection shares. OnReset builds a result with a null contract time
 * after the user confirms. OnProcessResult applies either result to freshly loaded items in one
 * unit of work.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Forms.Properties;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// When IsSystem is true the helper reads the system period instead, and ReportPeriod is not
    /// read.
    /// </summary>
    public class ReportTimeFormManagerDataItem
    {
        public IReportPeriodProperties ReportPeriod { get; set; }
        public bool IsSystem { get; set; }

        public ReportTimeFormManagerDataItem()
        { }
    }

    /// <summary>
    /// Passed into the group dialog and back through GroupOperationManagerFormResult; a null
    /// ContractTime is the value OnReset produces.
    /// </summary>
    class ReportTimeManagerFormResult<T> : IReportPeriodProperties
    {
        public ContractTimeInfo ContractTime { get; set; }
        internal IEnumerable<T> SelectedItems { get; set; }

        public ReportTimeManagerFormResult()
        { }
    }

    class ReportTimeFormManagerHelper<TItem>
        where TItem : IIdProvider
    {
        /// <summary>
        /// Set by InitTable, so InitTable must run on the table before FillDataRow writes any row.
        /// </summary>
        DataColumn cIsSystem;
        DataColumn cDayColumn;
        DataColumn cMonthColumn;
        DataColumn cTimeColumn;

        /// <summary>
        /// Items missing from dataDict are skipped. If every remaining item is system, or none
        /// remain (All is true on an empty array), the result is null. Otherwise the effective
        /// times are deduplicated through ContractTimeInfo equality, and a single distinct value is
        /// returned as a clone. When the values differ, each component is kept only if all items
        /// agree on it and is otherwise taken from the system time.
        /// </summary>
        public ContractTimeInfo GetCommonContractTimeInfo(IEnumerable<TItem> selectedItems, Dictionary<TItem, ReportTimeFormManagerDataItem> dataDict, IReportPeriodProperties systemReportPeriodProperties)
        {
            ReportTimeFormManagerDataItem[] dataItems = selectedItems.Where(item => dataDict.ContainsKey(item)).Select(item => dataDict[item]).ToArray();
            if (dataItems.All(i => i.IsSystem))
                return null;

            ContractTimeInfo[] ctiArray = dataItems.Select(i => i.IsSystem ? systemReportPeriodProperties.ContractTime : i.ReportPeriod.ContractTime).Distinct().ToArray();
            if (ctiArray.Length == 0)
                return null;

            if (ctiArray.Length == 1)
                return ctiArray[0].Clone();

            int[] daysArray = ctiArray.Select(i => i.Day).Distinct().ToArray();
            int[] monthsArray = ctiArray.Select(i => i.Month).Distinct().ToArray();
            TimeSpan[] timesArray = ctiArray.Select(i => i.TimeSpan).Distinct().ToArray();

            // Example: items at 15 March 10:00 and 15 April 10:00 with a system time of 1 January
            // 09:00 give day 15, month 1 and time 10:00.
            int day = daysArray.Length == 1 ? daysArray[0] : systemReportPeriodProperties.ContractTime.Day;
            int month = monthsArray.Length == 1 ? monthsArray[0] : systemReportPeriodProperties.ContractTime.Month;
            TimeSpan timeSpan = timesArray.Length == 1 ? timesArray[0] : systemReportPeriodProperties.ContractTime.TimeSpan;

            ContractTimeInfo result = new ContractTimeInfo(month, day, timeSpan);

            // A merged value equal to the system time is reported as null, the same as a selection
            // that is all system.
            if (result.Equals(systemReportPeriodProperties.ContractTime))
                return null;

            return result;
        }

        public void InitTable(DataTable table)
        {
            cIsSystem = VspDataHelper.AddColumn(table, "IsSystem", "Системные параметры?", typeof(string), true, false);
            cDayColumn = VspDataHelper.AddColumn(table, "Day", "День", typeof(string), true, false);
            cMonthColumn = VspDataHelper.AddColumn(table, "Month", "Месяц", typeof(string), true, false);
            cTimeColumn = VspDataHelper.AddColumn(table, "Time", "Время", typeof(string), true, false);
        }

        /// <summary>
        /// A null dataItem leaves all four cells as empty strings.
        /// </summary>
        public void FillDataRow(DataRow row, TItem item, ReportTimeFormManagerDataItem dataItem, IReportPeriodProperties systemReportPeriodProperties)
        {
            string isSystem = string.Empty;
            string day = string.Empty;
            string month = string.Empty;
            string time = string.Empty;

            if (dataItem != null)
            {
                int di = dataItem.IsSystem ? systemReportPeriodProperties.ContractTime.Day : dataItem.ReportPeriod.ContractTime.Day;
                int mi = dataItem.IsSystem ? systemReportPeriodProperties.ContractTime.Month : dataItem.ReportPeriod.ContractTime.Month;
                TimeSpan ts = dataItem.IsSystem ? systemReportPeriodProperties.ContractTime.TimeSpan : dataItem.ReportPeriod.ContractTime.TimeSpan;

                isSystem = VspBoolHelper.GetString(dataItem.IsSystem);
                day = di.ToString();
                // Months 1 through Months.Count become the matching VspGlobal.Months entry, so 3
                // gives the third entry; any other number is written as digits.
                month = mi >= 1 && mi <= VspGlobal.Months.Count ? VspGlobal.Months[mi - 1].ToString() : mi.ToString();
                // The colon is escaped as the custom TimeSpan format requires, and hh shows only
                // the hours component, so 1.02:30 is written as "02:30".
                time = ts.ToString(@"hh\:mm");
            }

            VspDataHelper.SetValue(row, cIsSystem, isSystem);
            VspDataHelper.SetValue(row, cDayColumn, day);
            VspDataHelper.SetValue(row, cMonthColumn, month);
            VspDataHelper.SetValue(row, cTimeColumn, time);
        }

        public Image GetFormIcon()
        {
            return Resources.Menu_ReportTasks_16x16;
        }

        /// <summary>
        /// An empty selection returns NoResult without asking the user. Cancel also returns
        /// NoResult.
        /// </summary>
        public GroupOperationManagerFormResult OnReset(IEnumerable<TItem> selectedItems, Form parentForm, string message)
        {
            if (selectedItems.Any() && XtraMessageBox.Show(parentForm, message, VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                return new GroupOperationManagerFormResult(new ReportTimeManagerFormResult<TItem>
                {
                    ContractTime = null,
                    SelectedItems = selectedItems,
                }, true);

            return GroupOperationManagerFormResult.NoResult();
        }

        /// <summary>
        /// One selected item opens its own TItemForm over VspFormManager.MainForm rather than
        /// parentForm, and NoResult is then returned. For several items, the dialog's return value
        /// is only type-checked, and the local result instance that was handed to it is what is
        /// returned.
        /// </summary>
        public GroupOperationManagerFormResult OnOpen<TItemForm>(IEnumerable<TItem> selectedItems, Dictionary<TItem, ReportTimeFormManagerDataItem> dataDict, IReportPeriodProperties systemReportPeriodProperties, Form parentForm) where TItemForm : Form, new()
        {
            int count = selectedItems.Count();
            if (count > 0)
            {
                if (count == 1)
                {
                    TItem item = selectedItems.First();
                    VspFormManager.OpenForm<TItemForm>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, item, "Reports");
                }
                else
                {
                    ReportTimeManagerFormResult<TItem> result = new ReportTimeManagerFormResult<TItem>
                    {
                        ContractTime = GetCommonContractTimeInfo(selectedItems, dataDict, systemReportPeriodProperties),
                        SelectedItems = selectedItems,
                    };
                    object dialogResult = VspFormManager.OpenForm<GroupOperationReportTimeForm>(parentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, systemReportPeriodProperties, result);
                    if (dialogResult != null && dialogResult is ReportTimeManagerFormResult<TItem>)
                        return new GroupOperationManagerFormResult(result, true);
                }
            }
            return GroupOperationManagerFormResult.NoResult();
        }

        /// <summary>
        /// A null result, null data or data of another type does nothing, but Ok is still returned.
        /// </summary>
        public GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker, Action<TItem, UnitOfWork, ContractTimeInfo> itemUpdater, Action<TItem, DateTime, DbUser> statusUpdater)
        {
            if (result != null && result.Data != null)
            {
                ReportTimeManagerFormResult<TItem> rtmfrec = result.Data as ReportTimeManagerFormResult<TItem>;
                if (rtmfrec != null)
                {
                    using (UnitOfWork uow = VspClient.Default.CreateUnitOfWork())
                    {
                        DateTime now = uow.GetSystemTimeUtc();
                        DbUser dbUser = uow.GetObjectByKey<DbUser>(VspClient.Default.UserId);

                        int[] ids = rtmfrec.SelectedItems.Select(s => s.Id).ToArray();
                        // Items are reloaded by Id inside this unit of work, so the changes apply
                        // to these copies; ids that no longer exist simply produce no item.
                        TItem[] items = uow.Query<TItem>().Where(s => ids.Contains(s.Id)).ToArray();

                        int counter = 0;
                        List<TItem> updatedItems = new List<TItem>();
                        foreach (TItem item in items)
                        {
                            counter++;
                            // Example: the 3rd of 8 items gives 37.5, which is reported as 37.
                            double percent = counter * 100.0 / items.Length;
                            worker.SetProgress((int)percent);

                            if (item != null)
                            {
                                // Each item gets its own clone of the chosen time, or null after a
                                // reset.
                                itemUpdater(item, uow, rtmfrec.ContractTime?.Clone());
                                updatedItems.Add(item);
                            }
                        }
                        // Status updates run only after every item has been updated and share one
                        // timestamp and user. If any updater throws, CommitChanges is never
                        // reached.
                        foreach (TItem item in updatedItems)
                            statusUpdater(item, now, dbUser);

                        uow.CommitChanges();
                    }
                }
            }
            return GroupOperationManagerProcessingResult.Ok();
        }
    }
}
