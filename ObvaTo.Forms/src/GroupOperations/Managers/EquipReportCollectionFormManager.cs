/*
 * Lists, per equipment that keeps archives, how many report forms are attached, and lets the user
 * copy one shared report set onto several equipments of one model or clear their reports.
 * UpdateDataDict counts reports for each eligible equipment, and OnOpen either opens the
 * single-equipment editor or offers the reports common to the whole selection in a group dialog.
 * OnReset builds a result with no reports. OnProcessResult then deletes every existing report of
 * the selected equipment, recreates the chosen set (none after a reset), and stamps each equipment
 * with the edit time and user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Forms.EquipReport;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Forms.Properties;
using ObvaTo.Services.Clients;
using ObvaTo.Data.SpDef;
using DevExpress.XtraEditors;
using ObvaTo.Drivers;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    public class EquipReportCollectionFormManager : EquipGroupOperationFormManager<EquipReportCollectionFormManagerDataItem>
    {
        private DataColumn cReportsCount;

        public override void InitTable()
        {
            base.InitTable();
            cReportsCount = Table.AddColumn("ReportsCount", "Кол-во", typeof(int), true);
        }

        protected override void FillDataRow(DataRow row, DbEquip equip, EquipReportCollectionFormManagerDataItem dataItem)
        {
            base.FillDataRow(row, equip, dataItem);
            if (dataItem != null)
            {
                // The count is read from DataDict rather than from dataItem, so it reflects the
                // last UpdateDataDict refresh.
                row.SetValue(cReportsCount, DataDict[equip].ReportsCount);
            }
        }

        public override Image GetFormIcon()
        {
            return Resources.Report_16x16;
        }

        protected override void UpdateDataDict()
        {
            var distinctEquip = DataSet.Distinct().ToHashSet();

            foreach (var item in distinctEquip)
            {
                // Equipment with no type, or whose type has no archives, never gets an entry and
                // so cannot be selected for this operation.
                if (item.EquipTypeId != null)
                {
                    if (!DataDict.ContainsKey(item))
                    {
                        var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)item.EquipTypeId.Code);
                        if (equipType != null && equipType.IsHaveArchives)
                        {
                            DataDict[item] = new EquipReportCollectionFormManagerDataItem
                            {
                                EquipTypeInfoData = equipType,
                                ReportsCount = GetEquipReportsCount(item),
                            };
                        }
                    }
                    else
                    {
                        // Existing entries keep their type info and only refresh the count, which
                        // picks up reports changed since the last load.
                        DataDict[item].ReportsCount = GetEquipReportsCount(item);
                    }
                }
            }
        }

        private int GetEquipReportsCount(DbEquip item)
        {
            // Runs one count query per equipment against the form's session.
            return Form.Session.Query<DbEquipReport>().Where(r => r.EquipId == item).Count();
        }

        public override GroupOperationManagerFormResult OnOpen()
        {
            var selected = GetSelectedItems().Where(item => DataDict.ContainsKey(item)).ToArray();
            if (selected.Length != 0)
            {
                if (selected.Length == 1)
                {
                    DbEquip item = selected.First();
                    // A single equipment is edited in its own form, opened on the "Reports"
                    // section, and no result is returned.
                    VspFormManager.OpenForm<VspFormEquip>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, item, "Reports");
                }
                else
                {
                    // Distinct compares EquipTypeInfo objects, so the group dialog opens only when
                    // all selected equipment shares one model; otherwise the user is shown a
                    // message.
                    EquipTypeInfo[] equipTypes = selected.Select(item => DataDict[item].EquipTypeInfoData).Distinct().ToArray();
                    if (equipTypes.Length == 1)
                    {
                        var commonReports = GetCommonReports(selected);
                        var result = VspFormManager.OpenForm<EquipGroupReportCollectionForm>(Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New,
                            selected, equipTypes[0], commonReports);
                        // A cancelled dialog or any other return value leads to NoResult.
                        if (result != null && result is List<WrapEquipReport>)
                        {
                            return new GroupOperationManagerFormResult(
                                new EquipReportCollectionManagerFormResult
                                {
                                    Reports = result as List<WrapEquipReport>,
                                    SelectedItems = selected,
                                },
                                true);
                        }
                    }
                    else
                    {
                        XtraMessageBox.Show(Form.ParentForm, "Модель прибора должна совпадать!", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }

            return GroupOperationManagerFormResult.NoResult();
        }

        protected List<WrapEquipReport> GetCommonReports(DbEquip[] selectedItems)
        {
            int[] selectedIds = selectedItems.Select(s => s.Id).ToArray();
            // Loads the reports of all selected equipment at once and wraps each one for
            // comparison.
            var reports = Form.Session.Query<DbEquipReport>().Where(r => selectedIds.Contains(r.EquipId.Id)).Select(r => new WrapEquipReport(r)).ToArray();

            if (reports.Length == 0)
            {
                return new List<WrapEquipReport>();
            }

            // Keeps only reports present on every selected equipment. For example, with 3
            // selected, a report found on all 3 forms a group of 3 and is kept, while one found on
            // 2 is dropped. Keys are cloned so the dialog edits copies.
            return reports.GroupBy(r => r, new WrapEquipReportComparer()).ToArray().Where(g => g.Count() == selectedItems.Length).Select(g => g.Key.Clone()).ToList();
        }

        public override GroupOperationManagerFormResult OnReset()
        {
            var selected = GetSelectedItems().Where(item => DataDict.ContainsKey(item));
            if (selected.Any())
            {
                // Clearing runs only after the user confirms; a null Reports value is what later
                // tells OnProcessResult to delete without recreating.
                if (XtraMessageBox.Show(Form.ParentForm, "Очистить список отчетных форм для всех выбранных приборов?", VspFormManager.AppCaptionName,
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    return new GroupOperationManagerFormResult(
                        new EquipReportCollectionManagerFormResult
                        {
                            Reports = null,
                            SelectedItems = selected,
                        },
                        true);
                }
            }

            return GroupOperationManagerFormResult.NoResult();
        }

        public override bool IsResetEnabled()
        {
            return true;
        }

        public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker)
        {
            if (result != null && result.Data != null)
            {
                var formResult = result.Data as EquipReportCollectionManagerFormResult;
                if (formResult != null)
                {
                    using (var session = VspClient.Default.CreateUnitOfWork())
                    {
                        DateTime timeUtc = session.GetSystemTimeUtc();
                        var user = session.GetObjectByKey<DbUser>(VspClient.Default.UserId);

                        int[] ids = formResult.SelectedItems.Select(s => s.Id).ToArray();

                        // Every existing report of the selected equipment is deleted first, so the
                        // result replaces the old set rather than adding to it.
                        DbEquipReport[] reportsQuery = session.Query<DbEquipReport>().Where(r => ids.Contains(r.EquipId.Id)).ToArray();
                        DbEquip[] equipQuery = session.Query<DbEquip>().Where(s => ids.Contains(s.Id)).ToArray();

                        foreach (var report in reportsQuery)
                        {
                            report.Delete();
                        }

                        int loop = 0;
                        // A single cache dictionary is passed to every CreateNewObject call for
                        // the whole batch.
                        var reportCache = new Dictionary<int, DbReport>();
                        foreach (var equip in equipQuery)
                        {
                            loop++;
                            // Progress is the share of equipment handled so far. For example, with
                            // 4 equipment the first pass reports 25.
                            double progress = (loop * 100.0) / equipQuery.Length;

                            if (formResult.Reports != null)
                            {
                                CreateEquipReports(session, formResult.Reports, equip, reportCache);
                            }

                            equip.TimeLastEditUtc = timeUtc;
                            equip.UserIdLastEdit = user;

                            worker.SetProgress((int)progress);
                        }

                        // Deletions, new reports and edit stamps are all saved together in this
                        // one commit.
                        session.CommitChanges();
                    }
                }
            }

            return GroupOperationManagerProcessingResult.Ok();
        }

        private void CreateEquipReports(UnitOfWork session, List<WrapEquipReport> reports, DbEquip equip, Dictionary<int, DbReport> reportCache)
        {
            foreach (var report in reports)
            {
                report.CreateNewObject(session, equip, reportCache);
            }
        }

        /// <summary>
        /// Treats two wrapped reports as the same when their report, table info, equipment type,
        /// data source, summer and winter flags and landscape setting all match; two nulls count as
        /// equal.
        /// </summary>
        internal class WrapEquipReportComparer : EqualityComparer<WrapEquipReport>
        {
            public override bool Equals(WrapEquipReport x, WrapEquipReport y)
            {
                if (x == null && y == null)
                {
                    return true;
                }

                if (x == null && y != null)
                {
                    return false;
                }

                if (x != null && y == null)
                {
                    return false;
                }

                if (x.ReportId != y.ReportId)
                {
                    return false;
                }

                if (x.ReportTableInfo != y.ReportTableInfo)
                {
                    return false;
                }

                if (x.EquipTypeInfo != y.EquipTypeInfo)
                {
                    return false;
                }

                if (x.DataSource != y.DataSource)
                {
                    return false;
                }

                if (x.IsWorkInSummer != y.IsWorkInSummer)
                {
                    return false;
                }

                if (x.IsWorkInWinter != y.IsWorkInWinter)
                {
                    return false;
                }

                if (x.Landscape != y.Landscape)
                {
                    return false;
                }

                return true;
            }

            public override int GetHashCode(WrapEquipReport obj)
            {
                // Every wrapper hashes to the same value, so GroupBy in GetCommonReports separates
                // groups only through Equals.
                return -1;
            }
        }
    }

    /// <summary>
    /// Carries the edited or cleared report set and the equipment it applies to; a null Reports
    /// means delete only.
    /// </summary>
    public class EquipReportCollectionManagerFormResult
    {
        public List<WrapEquipReport> Reports { get; set; }
        public IEnumerable<DbEquip> SelectedItems { get; set; }
    }
}
