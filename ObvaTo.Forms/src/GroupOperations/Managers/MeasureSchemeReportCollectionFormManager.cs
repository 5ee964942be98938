/*
 * Manages a group operation that gives several measure schemes one shared set of report forms, and
 * shows each scheme's report count in the grid. UpdateDataDict caches each eligible scheme's
 * scheme info, equipment type and report count. OnOpen and OnReset act only on selected schemes
 * found in that cache. OnOpen shows a group dialog pre-filled with the reports that all selected
 * schemes share. OnProcessResult then replaces every selected scheme's reports in one unit of
 * work; the null report list that OnReset produces only clears them.
 */
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Forms.MeasureSchemeReport;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    public class MeasureSchemeReportCollectionFormManager : MeasureSchemeGroupOperationFormManager<MeasureSchemeReportCollectionFormManagerDataItem>
    {
        #region Columns
        private DataColumn cReportsCount;
        #endregion

        #region MeasureSchemeGroupOperationFormManager members
        public override void InitTable()
        {
            base.InitTable();
            cReportsCount = Table.AddColumn("ReportsCount", "Кол-во", typeof(int), true, false);
        }
      
        protected override void FillDataRow(DataRow row, DbMeasureScheme measureScheme, MeasureSchemeReportCollectionFormManagerDataItem dataItem)
        {
            base.FillDataRow(row, measureScheme, dataItem);
            // Reads the count from DataDict by scheme, so it is the value UpdateDataDict last
            // queried, not a live count.
            row.SetValue(cReportsCount, DataDict[measureScheme].ReportsCount);
        }
        #endregion

        #region GroupOperationFormManager members
        public override GroupOperationManagerFormResult OnOpen()
        {
            // Only schemes that UpdateDataDict managed to cache count; schemes without equipment,
            // a loadable scheme file or a known equipment type are silently skipped.
            var schemes = GetSelectedItems().Where(scheme => DataDict.ContainsKey(scheme)).ToArray();
            if (schemes.Length > 0)
            {
                // A single scheme is edited in its own form, opened on the Reports page; execution
                // then falls through to NoResult, so nothing is processed afterwards.
                if (schemes.Length == 1)
                {
                    var scheme = schemes.First();
                    VspFormManager.OpenForm<VspFormMeasureScheme>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, scheme, "Reports");
                }
                else
                {
                    // Scheme infos are deduplicated by Guid: three schemes, two on scheme A and
                    // one on scheme B, give two entries, so the message below is shown instead of
                    // the dialog.
                    var schemeInfoData = schemes.Select(scheme => DataDict[scheme].SchemeInfoData).Distinct(new SchemeInfoComparer()).ToArray();
                    // Equipment types use default equality; if they differ, the dialog gets null
                    // instead of a common type.
                    var equipTypeInfoData = schemes.Select(scheme => DataDict[scheme].EquipTypeInfoData).Distinct().ToArray();

                    if (schemeInfoData.Length == 1)
                    {
                        object result = VspFormManager.OpenForm<MeasureSchemeGroupReportCollectionForm>(Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, schemes, schemeInfoData[0],
                            equipTypeInfoData.Length == 1 ? equipTypeInfoData[0] : null, GetCommonReports(schemes));

                        // Any other dialog return falls through to NoResult.
                        if (result is List<WrapMeasureSchemeReport> reports)
                        {
                            return new GroupOperationManagerFormResult(new MeasureSchemeReportCollectionManagerFormResult()
                            {
                                Reports = reports,
                                SelectedSchemes = schemes
                            }, true);
                        }
                    }
                    else
                    {
                        XtraMessageBox.Show(Form.ParentForm, "Схема подключения должна совпадать для всех выбранных точек учета!", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }

            return GroupOperationManagerFormResult.NoResult();
        }

        /// <summary>
        /// Loads and wraps the reports of all selected schemes in one query, then groups them with
        /// WrapMeasureSchemeReportComparer. A group is kept only if its size equals the number of
        /// selected schemes: with three schemes, a report found on all three is kept, one found on
        /// two is dropped. Each kept group's key is cloned for the result.
        /// </summary>
        protected List<WrapMeasureSchemeReport> GetCommonReports(DbMeasureScheme[] selectedSchemes)
        {
            var selectedIds = selectedSchemes.Select(s => s.Id).ToArray();

            var collection = Form.Session.Query<DbMeasureSchemeReport>().Where(r => selectedIds.Contains(r.MeasureSchemeId.Id)).Select(r => new WrapMeasureSchemeReport(r)).ToArray();
            if (collection.Length == 0)
            {
                return new List<WrapMeasureSchemeReport>();
            }

            var final = collection.GroupBy(r => r, new WrapMeasureSchemeReportComparer())
                .Where(g => g.Count() == selectedSchemes.Length)
                .Select(g => g.Key.Clone()).ToList();

            return final;
        }

        public override GroupOperationManagerFormResult OnReset()
        {
            // The filter is not materialized; it runs again whenever SelectedSchemes is
            // enumerated.
            var schemes = GetSelectedItems().Where(scheme => DataDict.ContainsKey(scheme));
            if (schemes.Any() && XtraMessageBox.Show(Form.ParentForm, "Очистить список отчетных форм для всех выбранных точек учета?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // Reports = null marks a reset: OnProcessResult still deletes the existing reports
                // but creates none.
                return new GroupOperationManagerFormResult(new MeasureSchemeReportCollectionManagerFormResult()
                {
                    Reports = null,
                    SelectedSchemes = schemes
                }, true);
            }

            return GroupOperationManagerFormResult.NoResult();
        }

        public override bool IsResetEnabled()
        {
            return true;
        }

        /// <summary>
        /// Schemes without NodeEquipId are skipped. A new scheme is cached only if its scheme file
        /// loads and its equipment type code maps to a known type. A scheme that is already cached
        /// only has its report count queried again.
        /// </summary>
        protected override void UpdateDataDict()
        {
            var schemes = DataSet.Distinct().ToHashSet();

            foreach (var scheme in schemes)
            {
                if (scheme.NodeEquipId != null)
                {
                    if (!DataDict.ContainsKey(scheme))
                    {
                        var schemeInfoData = SchemeInfo.Load(FileStore.FromDatabase(scheme.SchemeId));
                        if (schemeInfoData != null)
                        {
                            var equipTypeInfoData = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)scheme.NodeEquipId.EquipId.EquipTypeId.Code);
                            if (equipTypeInfoData != null)
                            {
                                DataDict[scheme] = new MeasureSchemeReportCollectionFormManagerDataItem()
                                {
                                    SchemeInfoData = schemeInfoData,
                                    EquipTypeInfoData = equipTypeInfoData,
                                    ReportsCount = GetSchemeReportsCount(scheme)
                                };
                            }
                        }
                    }
                    else
                    {
                        DataDict[scheme].ReportsCount = GetSchemeReportsCount(scheme);
                    }
                }
            }
        }

        private int GetSchemeReportsCount(DbMeasureScheme scheme)
        {
            // One count query per scheme in the form's session, matching reports by their scheme
            // reference.
            return Form.Session.Query<DbMeasureSchemeReport>().Count(r => r.MeasureSchemeId == scheme);
        }

        /// <summary>
        /// Fetches the selected schemes and their reports again by Id in a fresh unit of work. It
        /// deletes all existing reports, then recreates the chosen ones, if any, for each scheme.
        /// Nothing is committed until the single CommitChanges, so an exception before it leaves no
        /// change committed.
        /// </summary>
        public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker)
        {
            if (result != null && result.Data != null && result.Data is MeasureSchemeReportCollectionManagerFormResult reportCollectionModifyOperationResult)
            {
                using (var session = VspClient.Default.CreateUnitOfWork(true))
                {
                    var now = session.GetSystemTimeUtc();
                    var currentUser = session.GetObjectByKey<DbUser>(VspClient.Default.UserId);

                    var selectedSchemeIds = reportCollectionModifyOperationResult.SelectedSchemes.Select(s => s.Id).ToArray();
                    var schemeReports = session.Query<DbMeasureSchemeReport>().Where(r => selectedSchemeIds.Contains(r.MeasureSchemeId.Id)).ToArray();
                    var schemes = session.Query<DbMeasureScheme>().Where(s => selectedSchemeIds.Contains(s.Id)).ToArray();

                    // Every existing report is deleted, whether or not it is in the chosen list,
                    // so the result replaces rather than merges.
                    foreach (var scheme in schemeReports)
                    {
                        scheme.Delete();
                    }

                    int i = 0;
                    var reportCache = new Dictionary<int, DbReport>();

                    foreach (var scheme in schemes)
                    {
                        i++;
                        // Percent of schemes done: with four schemes, the steps are 25, 50, 75 and
                        // 100.
                        int progressValue = (int)(i * 100.0 / schemes.Length);

                        if (reportCollectionModifyOperationResult.Reports != null)
                        {
                            CreateMeasureSchemeReports(session, reportCollectionModifyOperationResult.Reports, scheme, reportCache);
                        }

                        // Stamped with the server time, which is read once, and with the current
                        // user, even on a reset.
                        scheme.TimeLastEditUtc = now;
                        scheme.UserIdLastEdit = currentUser;
                        worker.SetProgress(progressValue);
                    }

                    session.CommitChanges();
                }
            }

            // Ok is returned even when Data carried no report result and nothing was done.
            return GroupOperationManagerProcessingResult.Ok();
        }

        /// <summary>
        /// Each chosen wrapper creates its own new report object for the scheme in the given
        /// session, sharing one cache across all schemes.
        /// </summary>
        private void CreateMeasureSchemeReports(UnitOfWork session, List<WrapMeasureSchemeReport> reports, DbMeasureScheme scheme, Dictionary<int, DbReport> reportCache)
        {
            foreach (var report in reports)
            {
                report.CreateNewObject(session, scheme, reportCache);
            }
        }

        public override Image GetFormIcon()
        {
            return Properties.Resources.Report_16x16;
        }
        #endregion

        /// <summary>
        /// Scheme infos are equal when their Guids match; two nulls are equal, null and non-null
        /// are not, and null hashes to -1.
        /// </summary>
        internal class SchemeInfoComparer : EqualityComparer<SchemeInfo>
        {
            public override bool Equals(SchemeInfo x, SchemeInfo y)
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

                return x.Guid.Equals(y.Guid);
            }

            public override int GetHashCode(SchemeInfo obj)
            {
                if (obj == null)
                {
                    return -1;
                }

                return obj.Guid.GetHashCode();
            }
        }

        /// <summary>
        /// Two wrappers match when report id, table info, scheme info by Guid, equipment type, data
        /// source, summer flag, winter flag and landscape flag are all equal.
        /// </summary>
        internal class WrapMeasureSchemeReportComparer : EqualityComparer<WrapMeasureSchemeReport>
        {
            public override bool Equals(WrapMeasureSchemeReport x, WrapMeasureSchemeReport y)
            {
                var comparer = new SchemeInfoComparer();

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

                // ReportTableInfo, EquipTypeInfo and DataSource are compared with the != operator
                // of their types.
                if (x.ReportTableInfo != y.ReportTableInfo)
                {
                    return false;
                }

                if (!comparer.Equals(x.SchemeInfo, y.SchemeInfo))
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

            public override int GetHashCode(WrapMeasureSchemeReport obj)
            {
                // A constant hash puts every wrapper in one bucket, so GroupBy separates groups by
                // Equals alone.
                return -1;
            }
        }
    }
}
