/*
 * Applies one commercial approval absence journal period to many measure schemes at once. For each
 * scheme it keeps the record count and the latest journal record, and shows them in a banded grid.
 * A helper built around this manager fills the data dictionary and runs the journal update, and it
 * reaches GetDataItem, CreateNewRecord and UpdateRecord through the IJournalFormManager interface.
 * OnOpen gathers the user's choice, and OnProcessResult receives that result and passes it to the
 * helper together with the worker.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Common;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    public class CAAJournalFormManager : MeasureSchemeGroupOperationFormManager<CAARecordDataDictItem>, IJournalFormManager<DbMeasureSchemeCommercialApprovalAbsenceRecord, CAARecordGroupUpdateOptions, CAARecordDataDictItem>
    {
        /// <summary>
        /// Shared helper typed on the record, options and data item types. It receives this manager
        /// in the constructor and does both the data dictionary refresh and the journal update.
        /// </summary>
        JornalManagerHelper<DbMeasureSchemeCommercialApprovalAbsenceRecord, CAARecordGroupUpdateOptions, CAARecordDataDictItem, CAAJournalFormManager> _helper;

        public CAAJournalFormManager()
        {
            this._helper = new JornalManagerHelper<DbMeasureSchemeCommercialApprovalAbsenceRecord, CAARecordGroupUpdateOptions, CAARecordDataDictItem, CAAJournalFormManager>(this);
        }
        public override Image GetFormIcon()
        {
            return Properties.Resources.BOReport2_16x16;
        }

        /// <summary>
        /// Turns one scheme's journal records into a dictionary item: the count of all records,
        /// plus the first element of the sequence as LastRecord. The caller's ordering therefore
        /// decides which record is shown as the latest. The sequence is enumerated twice, once by
        /// Count and once by FirstOrDefault.
        /// </summary>
        public CAARecordDataDictItem GetDataItem(IOrderedEnumerable<DbMeasureSchemeCommercialApprovalAbsenceRecord> records)
        {
            int totalRecordCount = records.Count();
            MeasureSchemeCommercialApprovalAbsenceRecord lastRecord = new MeasureSchemeCommercialApprovalAbsenceRecord(records.FirstOrDefault());
            return new CAARecordDataDictItem() { LastRecord = lastRecord, TotalRecordCount = totalRecordCount };
        }

        /// <summary>
        /// The refresh is fully delegated to the helper, which gets the form session, the data set
        /// and the dictionary to fill.
        /// </summary>
        protected override void UpdateDataDict()
        {
            _helper.UpdateDataDict(this.Form.Session, this.DataSet, this.DataDict);
        }

        /// <summary>
        /// Column handles are created by InitTable and used by FillDataRow, so rows can only be
        /// filled after InitTable has run.
        /// </summary>
        DataColumn cCount;
        DataColumn cPeriodStart;
        DataColumn cPeriodEnd;
        public override void InitTable()
        {
            base.InitTable();
            // These columns are added after the base columns. The names given here are the keys
            // used by the band lists below and by the column lookups in InitGrid.
            this.cCount = VspDataHelper.AddColumn(this.Table, "Count", "Всего записей", typeof(int), true, false);
            this.cPeriodStart = VspDataHelper.AddColumn(this.Table, "PeriodStart", "Дата начала", typeof(DateTime), true, false);
            this.cPeriodEnd = VspDataHelper.AddColumn(this.Table, "PeriodEnd", "Дата окончания", typeof(DateTime), true, false);

            // Count joins the base columns in the first band, while both period columns go into a
            // separate band titled for the last journal record. ShowBands makes the band headers
            // visible.
            String[] mainBandColumns = new String[] { "Object", "MeasureScheme", "Node", "Count" };
            String[] journalBandColumns = new String[] { "PeriodStart", "PeriodEnd" };
            PopulateBand(this.GridView.Bands.First(), mainBandColumns);
            this.AddBandToView(this.CreateAndPopulateBand("Последняя запись в журнале", journalBandColumns, true));
            this.GridView.OptionsView.ShowBands = true;
        }

        public override void InitGrid()
        {
            base.InitGrid();
            // Both period columns use the application's minute-accuracy view format.
            this.GridView.Columns["PeriodStart"].DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.GridView.Columns["PeriodStart"].DisplayFormat.FormatString = VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Minute].ViewFormat;
            this.GridView.Columns["PeriodEnd"].DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.GridView.Columns["PeriodEnd"].DisplayFormat.FormatString = VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Minute].ViewFormat;
        }

        protected override void FillDataRow(DataRow row, DbMeasureScheme measureScheme, CAARecordDataDictItem dataItem)
        {
            base.FillDataRow(row, measureScheme, dataItem);
            // A scheme with no dictionary item, or with an item whose LastRecord is null, falls to
            // the else branch. It then shows a count of 0 with empty dates, whatever
            // TotalRecordCount holds.
            MeasureSchemeCommercialApprovalAbsenceRecord lastRecord = dataItem?.LastRecord;
            if(lastRecord != null)
            {
                VspDataHelper.SetValue(row, this.cCount, dataItem.TotalRecordCount);
                VspDataHelper.SetValue(row, this.cPeriodStart, lastRecord.PeriodStart);
                // An open-ended period has no end value, so the cell gets DBNull instead of a
                // boxed null DateTime.
                VspDataHelper.SetValue(row, this.cPeriodEnd, lastRecord.PeriodEnd.HasValue ? (object)lastRecord.PeriodEnd.Value : DBNull.Value);
            }
            else
            {
                VspDataHelper.SetValue(row, this.cCount, 0);
                VspDataHelper.SetValue(row, this.cPeriodStart, DBNull.Value);
                VspDataHelper.SetValue(row, this.cPeriodEnd, DBNull.Value);
            }
        }

        public override GroupOperationManagerFormResult OnOpen()
        {
            // With no selection the method returns NoResult. Exactly one scheme opens that
            // scheme's own form with the "CAAJournal" argument and also returns NoResult, so no
            // processing runs. Two or more schemes open the group dialog instead.
            IEnumerable<DbMeasureScheme> selectedSchemes = this.GetSelectedItems();
            int selectedSchemeCount = selectedSchemes.Count();
            if (selectedSchemeCount > 0)
            {
                if (selectedSchemeCount == 1)
                {
                    DbMeasureScheme selectedScheme = selectedSchemes.First();
                    VspFormManager.OpenForm<VspFormMeasureScheme>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, selectedScheme, "CAAJournal");
                }
                else
                {
                    // The dialog is prefilled with the periods the selection shares. Processing
                    // starts only when the dialog returns a CAARecordGroupUpdateOptions; null or
                    // any other result type falls through to NoResult.
                    CAARecordCommonValues commonData = GetCommonValues(selectedSchemes);
                    Object result = VspFormManager.OpenForm<MeasureSchemeGroupCAARecordForm>(this.Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, commonData);
                    if (result != null)
                    {
                        CAARecordGroupUpdateOptions options = result as CAARecordGroupUpdateOptions;
                        if (options != null)
                        {
                            var data = new CAAJournalFormManagerFormResult() { Options = options, SelectedSchemes = selectedSchemes };
                            return new GroupOperationManagerFormResult(data, startProcessing: true);
                        }
                    }
                }
            }
            return GroupOperationManagerFormResult.NoResult();
        }

        /// <summary>
        /// Schemes without a dictionary entry or without a last record are left out. If none are
        /// left, both values stay None.
        /// </summary>
        private CAARecordCommonValues GetCommonValues(IEnumerable<DbMeasureScheme> selectedSchemes)
        {
            CAARecordDataDictItem[] dataItems = selectedSchemes
                .Select(s => { return this.DataDict.TryGetValue(s, out CAARecordDataDictItem item) ? item : null; })
                .Where(i => i != null && i.LastRecord != null)
                .ToArray();
            CAARecordCommonValues commonValues = new CAARecordCommonValues() { PeriodStart = VspOptional.None<DateTime>(), PeriodEnd = VspOptional.None<DateTime?>() };
            if (dataItems.Any())
            {
                // Starts and ends are each compared at two levels, the exact time and the calendar
                // day.
                DateTime[] distinctPeriodStarts = dataItems.SelectDistinctArray(i => i.LastRecord.PeriodStart);
                DateTime[] distinctDayStarts = dataItems.SelectDistinctArray(i => i.LastRecord.PeriodStart.Date);
                // The first lambda keeps only records that have an end, so schemes with an open
                // period do not block a common end. For example, one end at 18:00 plus one open
                // record gives 18:00.
                DateTime[] distinctPeriodEnds = dataItems.SelectDistinctArray(i => i.LastRecord.PeriodEnd.HasValue, i => i.LastRecord.PeriodEnd.Value);
                DateTime[] distinctDayEnds = dataItems.SelectDistinctArray(i => i.LastRecord.PeriodEnd.HasValue, i => i.LastRecord.PeriodEnd.Value.Date);
                // An exact common start wins; otherwise a common day gives that day at midnight.
                // For example, starts at 10:00 and 14:30 on the same day give that day at 00:00,
                // while starts on two different days leave PeriodStart as None.
                if (distinctPeriodStarts.Length == 1)
                {
                    commonValues.PeriodStart = VspOptional.Some(distinctPeriodStarts[0]);
                }
                else if (distinctDayStarts.Length == 1)
                {
                    commonValues.PeriodStart = VspOptional.Some(distinctDayStarts[0]);
                }
                if (distinctPeriodEnds.Length == 1)
                {
                    commonValues.PeriodEnd = VspOptional.Some((DateTime?)distinctPeriodEnds[0]);
                }
                else if (distinctDayEnds.Length == 1)
                {
                    // A common day with differing end times is widened to the end of that day,
                    // matching the start-of-day choice made for PeriodStart.
                    commonValues.PeriodEnd = VspOptional.Some<DateTime?>(distinctDayEnds[0].ToEndOfDay());
                }
            }
            return commonValues;
        }

        public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker)
        {
            // Data is expected to be the CAAJournalFormManagerFormResult built by OnOpen. The
            // helper applies the options to the selected schemes and returns true if any scheme
            // failed, which turns the result into a warning instead of Ok.
            CAAJournalFormManagerFormResult formResult = result.Data as CAAJournalFormManagerFormResult;
            bool anyError = this._helper.UpdateJournal(formResult.Options, formResult.SelectedSchemes, worker);
            if (anyError)
            {
                return GroupOperationManagerProcessingResult.Warning("Для некоторых точек учета не удалось обновить журнал отключений.");
            }
            return GroupOperationManagerProcessingResult.Ok();
        }

        /// <summary>
        /// Builds the new journal record in the given unit of work only, so it is saved only when
        /// that unit of work is committed. Creation and last-edit times both get currentTime, and
        /// the method always reports UPDATED.
        /// </summary>
        public JournalRecordGroupOperationUpdateResult CreateNewRecord(UnitOfWork tempSession, DbUser user, DateTime currentTime, DbMeasureScheme scheme, CAARecordGroupUpdateOptions options)
        {
            DbMeasureSchemeCommercialApprovalAbsenceRecord record = new DbMeasureSchemeCommercialApprovalAbsenceRecord(tempSession);
            record.TimeCreateUtc = currentTime;
            record.MeasureSchemeId = scheme;
            record.PeriodStart = options.PeriodStart;
            record.PeriodEnd = options.PeriodEnd;
            record.UserIdLastEdit = user;
            record.TimeLastEditUtc = currentTime;
            return JournalRecordGroupOperationUpdateResult.UPDATED;
        }

        /// <summary>
        /// Overwrites both period bounds, which sets PeriodEnd to null when the options have none.
        /// It also stamps the editor and edit time, while the creation time and the owning scheme
        /// stay as they were.
        /// </summary>
        public void UpdateRecord(DbUser user, DateTime currentTime, CAARecordGroupUpdateOptions options, DbMeasureSchemeCommercialApprovalAbsenceRecord item)
        {
            item.PeriodStart = options.PeriodStart;
            item.PeriodEnd = options.PeriodEnd;
            item.UserIdLastEdit = user;
            item.TimeLastEditUtc = currentTime;
        }
    }
}
