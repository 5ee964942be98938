/*
 * Builds a grid of measure schemes that shows each scheme's on/off journal record count and its
 * latest record, and applies a single on/off record to many selected schemes at once. The shared
 * helper fills DataDict, GetDataItem turns each scheme's ordered records into a count plus latest
 * record, and FillDataRow copies that into table columns created by InitTable. OnOpen gathers the
 * selection: one scheme opens its own form, while several open a dialog prefilled from
 * GetCommonValues. The dialog's options then reach OnProcessResult, which hands them to the
 * helper, and the helper uses CreateNewRecord or UpdateRecord to write the journal entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.BandedGrid;
using ObvaTo.Data;
using ObvaTo.Data.Common;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Forms.Properties;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    /// <summary>
    /// Values the selected schemes' latest records share, used to prefill the group dialog; a
    /// property stays None unless every considered scheme agrees on it.
    /// </summary>
    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    public class OnOffRecordCommonValues
    {
        public VspOptional<DateTime> PeriodStart { get; set; }
        public VspOptional<DateTime?> PeriodEnd { get; set; }
        public VspOptional<OnOffKindEnum> OnOffKind { get; set; }
        public VspOptional<OnOffTypeEnum> OnOffType { get; set; }
    }

    /// <summary>
    /// Options returned by the group dialog: the record fields to write plus the Operation that
    /// says how the journal is changed.
    /// </summary>
    public class OnOffRecordGroupUpdateOptions : MeasureSchemeOnOffRecord, IJournalRecordGroupUpdateOptions, ISimpleTimeInterval
    {
        public JournalRecordGroupOperationEnum Operation { get; set; }
    }

    /// <summary>
    /// Carries the dialog's options together with the schemes they apply to, from OnOpen to
    /// OnProcessResult through GroupOperationManagerFormResult.Data.
    /// </summary>
    public class OnOffJournalFormManagerFormResult
    {
        public IEnumerable<DbMeasureScheme> SelectedSchemes { get; set; }
        public OnOffRecordGroupUpdateOptions Options { get; set; }
    }

    /// <summary>
    /// Per-scheme entry of DataDict: the record taken as latest and how many records the scheme has
    /// in total.
    /// </summary>
    public class OnOffRecordDataDictItem
    {
        public MeasureSchemeOnOffRecord LastRecord { get; set; }
        public int TotalRecordCount { get; set; }
    }

    public class OnOffJournalFormManager : MeasureSchemeGroupOperationFormManager<OnOffRecordDataDictItem>, IJournalFormManager<DbMeasureSchemeOnOffRecord, OnOffRecordGroupUpdateOptions, OnOffRecordDataDictItem>
    {
        /// <summary>
        /// Created in the constructor with this manager, whose type is one of its type arguments;
        /// UpdateDataDict and UpdateJournal are delegated to it.
        /// </summary>
        private JornalManagerHelper<DbMeasureSchemeOnOffRecord, OnOffRecordGroupUpdateOptions, OnOffRecordDataDictItem, OnOffJournalFormManager> _helper;

        public OnOffJournalFormManager()
        {
            _helper = new JornalManagerHelper<DbMeasureSchemeOnOffRecord, OnOffRecordGroupUpdateOptions, OnOffRecordDataDictItem, OnOffJournalFormManager>(this);
        }

        #region Переменные

        /// <summary>
        /// Table columns kept so that FillDataRow can address them directly; they are only set once
        /// InitTable has run.
        /// </summary>
        private System.Data.DataColumn cCount;
        private System.Data.DataColumn cPeriodStart;
        private System.Data.DataColumn cPeriodEnd;
        private System.Data.DataColumn cOnOffKind;
        private System.Data.DataColumn cOnOffType;

        #endregion

        public override Image GetFormIcon()
        {
            return Resources.BOReport2_16x16;
        }

        /// <summary>
        /// The first record of the ordered sequence becomes LastRecord, so which record counts as
        /// latest depends on the ordering the caller applies. Count() and FirstOrDefault() each
        /// enumerate the sequence separately.
        /// </summary>
        public OnOffRecordDataDictItem GetDataItem(IOrderedEnumerable<DbMeasureSchemeOnOffRecord> records)
        {
            var recordCount = records.Count();
            var item = new MeasureSchemeOnOffRecord(records.FirstOrDefault());
            var dataItem = new OnOffRecordDataDictItem()
                {
                    LastRecord = item,
                    TotalRecordCount = recordCount
                };
            return dataItem;
        }

        protected override void UpdateDataDict()
        {
            _helper.UpdateDataDict(Form.Session, DataSet, DataDict);
        }

        public override void InitTable()
        {
            base.InitTable();

            // All added columns are read-only, so the grid only displays journal data; edits go
            // through the group dialog.
            cCount = Table.AddColumn("Count", "Всего записей", typeof(int), @readonly: true);
            cPeriodStart = Table.AddColumn("PeriodStart", "Дата начала", typeof(DateTime), @readonly: true);
            cPeriodEnd = Table.AddColumn("PeriodEnd", "Дата окончания", typeof(DateTime), @readonly: true);
            cOnOffKind = Table.AddColumn("Kind", "Вид", typeof(OnOffKindEnum), @readonly: true);
            cOnOffType = Table.AddColumn("Type", "Тип", typeof(OnOffTypeEnum), @readonly: true);
            // These names must match the column names added above, because the bands are filled by
            // column name; Count sits with the scheme columns, not the last-record band.
            var schemeColumCaptions = new string[] { "Object", "MeasureScheme", "Node", "Count" };
            var lastRecordColumCaptions = new string[] { "PeriodStart", "PeriodEnd", "Kind", "Type" };
            PopulateBand(GridView.Bands.First(), schemeColumCaptions);
            AddBandToView(CreateAndPopulateBand("Последняя запись в журнале", lastRecordColumCaptions, true));

            GridView.OptionsView.ShowBands = true;
        }

        public override void InitGrid()
        {
            base.InitGrid();

            // Both period columns are shown to minute accuracy, using the application's shared
            // view format for that level.
            GridView.Columns["PeriodStart"].DisplayFormat.FormatType = FormatType.DateTime;
            GridView.Columns["PeriodStart"].DisplayFormat.FormatString = VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Minute].ViewFormat;
            GridView.Columns["PeriodEnd"].DisplayFormat.FormatType = FormatType.DateTime;
            GridView.Columns["PeriodEnd"].DisplayFormat.FormatString = VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Minute].ViewFormat;
        }

        protected override void FillDataRow(System.Data.DataRow row, DbMeasureScheme measureScheme, OnOffRecordDataDictItem dataItem)
        {
            base.FillDataRow(row, measureScheme, dataItem);

            // A scheme that has no DataDict entry, or an entry without a latest record, reaches
            // the else branch.
            var lastRecord = dataItem?.LastRecord;
            if (lastRecord != null)
            {
                row.SetValue(cCount, dataItem.TotalRecordCount);
                row.SetValue(cPeriodStart, lastRecord.PeriodStart);
                // A DataRow stores a missing value as DBNull rather than null, so an open-ended
                // period is written that way.
                row.SetValue(cPeriodEnd, lastRecord.PeriodEnd != null ? lastRecord.PeriodEnd.Value : (object) DBNull.Value);
                row.SetValue(cOnOffKind, lastRecord.OnOffKind);
                row.SetValue(cOnOffType, lastRecord.OnOffType);
            }
            else
            {
                // Without a latest record the count is shown as 0 and every record cell is DBNull.
                row.SetValue(cCount, 0);
                row.SetValue(cPeriodStart, DBNull.Value);
                row.SetValue(cPeriodEnd, DBNull.Value);
                row.SetValue(cOnOffKind, DBNull.Value);
                row.SetValue(cOnOffType, DBNull.Value);
            }
        }

        public override GroupOperationManagerFormResult OnOpen()
        {
            // Zero selected schemes, a cancelled dialog (null) or a result of another type all
            // fall through to NoResult.
            var selectedSchemes = GetSelectedItems();
            var selectedSchemesCount = selectedSchemes.Count();
            if (selectedSchemesCount > 0)
            {
                if (selectedSchemesCount == 1)
                {
                    var firstScheme = selectedSchemes.First();
                    // A single scheme is edited in its own form, opened alone on the OnOffJournal
                    // section, and no group result is returned.
                    VspFormManager.OpenForm<VspFormMeasureScheme>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, firstScheme, "OnOffJournal");
                }
                else
                {
                    var commonValues = GetCommonValues(selectedSchemes);
                    var formResult = VspFormManager.OpenForm<MeasureSchemeGroupOnOffRecordForm>(Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, commonValues);
                    if (formResult != null)
                    {
                        var ongOffRecordOptions = formResult as OnOffRecordGroupUpdateOptions;
                        if (ongOffRecordOptions != null)
                        {
                            var res = new OnOffJournalFormManagerFormResult()
                                {
                                    Options = ongOffRecordOptions,
                                    SelectedSchemes = selectedSchemes,
                                };
                            return new GroupOperationManagerFormResult(res, true);
                        }
                    }
                }
            }

            return GroupOperationManagerFormResult.NoResult();
        }

        private OnOffRecordCommonValues GetCommonValues(IEnumerable<DbMeasureScheme> selectedSchemes)
        {
            // Schemes missing from DataDict, or whose entry has no latest record, are left out of
            // the comparison; if none remain, all four values stay None.
            var dataDictItems = selectedSchemes.Select(s =>
                                                       {
                                                           OnOffRecordDataDictItem dataDictItem;
                                                           if (DataDict.TryGetValue(s, out dataDictItem) == false)
                                                               return null;
                                                           return dataDictItem;
                                                       })
                                               .Where(i => i != null && i.LastRecord != null).ToArray();
            var commonValues = new OnOffRecordCommonValues()
                {
                    PeriodStart = VspOptional.None<DateTime>(),
                    PeriodEnd = VspOptional.None<DateTime?>(),
                    OnOffKind = VspOptional.None<OnOffKindEnum>(),
                    OnOffType = VspOptional.None<OnOffTypeEnum>()
                };
            if (dataDictItems.Any())
            {
                var onOffKinds = dataDictItems.SelectDistinctArray(i => i.LastRecord.OnOffKind);
                var onOffTypes = dataDictItems.SelectDistinctArray(i => i.LastRecord.OnOffType);
                var periodsStart = dataDictItems.SelectDistinctArray(i => i.LastRecord.PeriodStart);
                var periodsStartDate = dataDictItems.SelectDistinctArray(i => i.LastRecord.PeriodStart.Date);
                // The two-argument form takes only records that have an end, so open-ended records
                // never make the end values differ.
                var periodsEnd = dataDictItems.SelectDistinctArray(i => i.LastRecord.PeriodEnd != null, i => i.LastRecord.PeriodEnd.Value);
                var periodsEndDate = dataDictItems.SelectDistinctArray(i => i.LastRecord.PeriodEnd != null, i => i.LastRecord.PeriodEnd.Value.Date);

                // Exact times win; failing that, a shared calendar day is used. Example: starts at
                // 10:00, 10:00 and 14:30 on the same day give two exact values but one date, so
                // PeriodStart becomes that day at midnight.
                if (periodsStart.Length == 1)
                    commonValues.PeriodStart = VspOptional.Some(periodsStart[0]);
                else if (periodsStartDate.Length == 1)
                    commonValues.PeriodStart = VspOptional.Some(periodsStartDate[0]);
                // When end times differ but fall on one day, the end is set to that day's end via
                // ToEndOfDay, not midnight as for the start. Example: ends at 09:00 and 17:00 on
                // one day give that day's end.
                if (periodsEnd.Length == 1)
                    commonValues.PeriodEnd = VspOptional.Some((DateTime?) periodsEnd[0]);
                else if (periodsEndDate.Length == 1)
                    commonValues.PeriodEnd = VspOptional.Some((DateTime?) periodsEndDate[0].ToEndOfDay());
                if (onOffKinds.Length == 1)
                    commonValues.OnOffKind = VspOptional.Some(onOffKinds[0]);
                if (onOffTypes.Length == 1)
                    commonValues.OnOffType = VspOptional.Some(onOffTypes[0]);
            }

            return commonValues;
        }

        public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker)
        {
            // Expects the Data that OnOpen stored, so this must follow a successful OnOpen for a
            // group of schemes.
            var operationOptions = result.Data as OnOffJournalFormManagerFormResult;
            var updateRes = _helper.UpdateJournal(operationOptions.Options, operationOptions.SelectedSchemes, worker);
            // A true result from UpdateJournal is reported as a warning that the journal could not
            // be updated for some schemes; false reports success.
            if (updateRes)
            {
                return GroupOperationManagerProcessingResult.Warning("Для некоторых точек учета не удалось обновить журнал отключений.");
            }

            return GroupOperationManagerProcessingResult.Ok();
        }

        /// <summary>
        /// Builds the record in the caller's temporary unit of work, so nothing is stored until
        /// that session is committed. Creation and last-edit times get the same currentTime, the
        /// enums are stored as ints, and the result is always UPDATED.
        /// </summary>
        public JournalRecordGroupOperationUpdateResult CreateNewRecord(DevExpress.Xpo.UnitOfWork tempSession, DbUser user, DateTime currentTime, DbMeasureScheme scheme, OnOffRecordGroupUpdateOptions options)
        {
            var newRecord = new DbMeasureSchemeOnOffRecord(tempSession);
            newRecord.TimeCreateUtc = currentTime;
            newRecord.MeasureSchemeId = scheme;
            newRecord.OnOffKind = (int) options.OnOffKind;
            newRecord.OnOffType = (int) options.OnOffType;
            newRecord.PeriodStart = options.PeriodStart;
            newRecord.PeriodEnd = options.PeriodEnd;
            newRecord.UserIdLastEdit = user;
            newRecord.TimeLastEditUtc = currentTime;
            return JournalRecordGroupOperationUpdateResult.UPDATED;
        }

        /// <summary>
        /// Changes the same fields as CreateNewRecord but keeps the record's scheme and creation
        /// time; only the last-edit user and time are refreshed.
        /// </summary>
        public void UpdateRecord(DbUser user, DateTime currentTime, OnOffRecordGroupUpdateOptions options, DbMeasureSchemeOnOffRecord item)
        {
            item.OnOffKind = (int) options.OnOffKind;
            item.OnOffType = (int) options.OnOffType;
            item.PeriodStart = options.PeriodStart;
            item.PeriodEnd = options.PeriodEnd;
            item.UserIdLastEdit = user;
            item.TimeLastEditUtc = currentTime;
        }
    }
}
