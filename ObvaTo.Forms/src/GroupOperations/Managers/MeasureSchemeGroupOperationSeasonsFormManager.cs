/*
 * Shows and edits seasonal switch dates for a group of measure schemes inside a group-operation
 * form. InitTable adds four columns. UpdateDataDict picks schemes that have a node equipment id
 * and whose scheme file has the single or three system-type flag, then loads their seasons in one
 * batch into DataDict. FillDataRow turns each scheme's seasons into the latest confirmed and the
 * latest suggested start and mode. OnOpen opens the scheme's own form when one item is selected,
 * or a settings dialog when several are. OnProcessResult passes the dialog's settings to
 * UpdateSeasons, which writes the seasons in its own unit of work and reports a warning if any
 * scheme was skipped.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Forms.Properties;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    /// <summary>
    /// <see cref="MeasureSchemeGroupOperationFormManager{DbMeasureSchemeSeason}"/> с форматом данных дат сезонных переходов (<see cref="DbMeasureSchemeSeason"/>)
    /// </summary>
    public class MeasureSchemeGroupOperationSeasonsFormManager : MeasureSchemeGroupOperationFormManager<IEnumerable<DbMeasureSchemeSeason>>
    {
        /// <summary>
        /// Carries the dialog settings and the selection from OnOpen to OnProcessResult through
        /// GroupOperationManagerFormResult.Data.
        /// </summary>
        internal class SeasonSettingsManagerFormResult
        {
            internal MeasureSchemeSeasonSettingsForGroupOperation SeasonSettings { get; set; }
            internal IEnumerable<DbMeasureScheme> SelectedSchemes { get; set; }
        }

        #region данные таблицы

        /// <summary>
        /// These columns are assigned in InitTable and written for every row in FillDataRow, so
        /// InitTable must run before any row is filled.
        /// </summary>
        private DataColumn cConfirmedStart;
        private DataColumn cConfirmedMode;
        private DataColumn cSuggestedStart;
        private DataColumn cSuggestedMode;

        #endregion
        public override Image GetFormIcon() => Resources.Seasons;

        public override void InitTable()
        {
            base.InitTable();
            cConfirmedStart = Table.AddColumn("ConfrmedStart", "Текущая дата начала", typeof(DateTime), true, false);
            cConfirmedMode = Table.AddColumn("ConfirmedMode", "Текущий режим", typeof(string), true, false);
            cSuggestedStart = Table.AddColumn("SuggestedStart", "Предложенная дата начала", typeof(DateTime), true, false);
            cSuggestedMode = Table.AddColumn("SuggestedMode", "Предложенный режим", typeof(string), true, false);
        }

        protected override void UpdateDataDict()
        {
            // Duplicates are removed first, so each scheme is checked and its seasons loaded only
            // once per call.
            var list = this.DataSet.Distinct().ToHashSet();
            var schemes = new List<DbMeasureScheme>(); // те точки учета, которые могут иметь применимую схему
            foreach (var scheme in list)
            {
                if (scheme.NodeEquipId != null)
                {
                    // A scheme already in DataDict passed the system-type check earlier, so its
                    // scheme file is not read again, but its seasons are still reloaded below.
                    if (!DataDict.ContainsKey(scheme))
                    {
                        var schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(scheme.SchemeId));
                        // A scheme whose file loads as null or has neither flag is left out and
                        // gets no new DataDict entry from this call.
                        if ((schemeInfo != null) &&
                            (
                                schemeInfo.SystemType.HasFlag(SchemeSystemTypeEnum.Single) ||
                                schemeInfo.SystemType.HasFlag(SchemeSystemTypeEnum.Three)
                            )
                        )
                        {
                            schemes.Add(scheme);
                        }
                    }
                    else
                    {
                        schemes.Add(scheme);
                    }
                }
            }
            // With no eligible schemes, the batch load is skipped and DataDict stays as it was.
            if (schemes.Count == 0) { return; }
            // One batch call on the form's session covers all eligible schemes.
            Dictionary<DbMeasureScheme, DbMeasureSchemeSeason[]> result = SeasonInfo.LoadSeasons(Form.Session, schemes);
            foreach (var scheme in schemes)
            {
                if (result.TryGetValue(scheme, out DbMeasureSchemeSeason[] seasons))
                {
                    DataDict[scheme] = seasons;
                }
                else
                {
                    // A scheme with no seasons in the result still gets an entry, as an empty
                    // array, so FillDataRow leaves its season columns blank.
                    DataDict[scheme] = Array.Empty<DbMeasureSchemeSeason>();
                }
            }
        }

        /// <summary>
        /// Returns the season of the given confirm type with the latest TimeStart, or null if there
        /// is none.
        /// </summary>
        private DbMeasureSchemeSeason GetLastSeason(SeasonConfirmEnum confirmType, IEnumerable<DbMeasureSchemeSeason> seasons)
        {
            return seasons
                .Where(s => s.ConfirmType == (int)confirmType)
                .OrderByDescending(s => s.TimeStart)
                .FirstOrDefault();
        }

        protected override void FillDataRow(DataRow row, DbMeasureScheme measureScheme, IEnumerable<DbMeasureSchemeSeason> seasons)
        {
            // These defaults, DBNull for dates and an empty string for modes, are written when no
            // season of that kind qualifies.
            object confirmedStart = DBNull.Value;
            string confirmedMode = string.Empty;

            object suggestedStart = DBNull.Value;
            string suggestedMode = string.Empty;

            base.FillDataRow(row, measureScheme, seasons);
            if ((seasons != null) && seasons.Any())
            {
                var lastConfirmedSeason = GetLastSeason(SeasonConfirmEnum.ManualConfirm, seasons);
                if (lastConfirmedSeason != null)
                {
                    confirmedStart = lastConfirmedSeason.TimeStart;
                    confirmedMode = ((SeasonTypeEnum)lastConfirmedSeason.SeasonType).GetDescription();
                }

                var lastSuggestedSeason = GetLastSeason(SeasonConfirmEnum.Suggestion, seasons);
                if (lastSuggestedSeason != null)
                {
                    // A suggestion is shown only when it starts strictly after the latest
                    // confirmed season; one starting at the same time or earlier leaves the
                    // suggested columns blank.
                    if ((lastConfirmedSeason == null) || (lastSuggestedSeason.TimeStart > lastConfirmedSeason.TimeStart
                    ))
                    {
                        suggestedStart = lastSuggestedSeason.TimeStart;
                        suggestedMode = ((SeasonTypeEnum)lastSuggestedSeason.SeasonType).GetDescription();
                    }
                }
            }
            row.SetValue(cConfirmedStart, confirmedStart);
            row.SetValue(cConfirmedMode, confirmedMode);
            row.SetValue(cSuggestedStart, suggestedStart);
            row.SetValue(cSuggestedMode, suggestedMode);
        }

        /// <summary>
        /// Returns true when at least one scheme already had a season at the same TimeStart and
        /// OverwriteExisting was false.
        /// </summary>
        private bool UpdateSeasons(MeasureSchemeSeasonSettingsForGroupOperation seasonSettings, IEnumerable<DbMeasureScheme> selected, VspThread worker)
        {
            bool notAllUpdated = false;
            // All edits go into this separate unit of work and are saved only by CommitChanges at
            // the end, so an exception before that point saves nothing.
            using var dc = VspClient.Default.CreateUnitOfWork(true);
            var now = dc.GetSystemTimeUtc();
            var user = dc.GetObjectByKey<DbUser>(VspClient.Default.UserId);
            var ids = selected.Select(s => s.Id).ToArray();
            // The schemes are re-queried by id so the edits attach to objects of this unit of
            // work; ids that are not found are simply absent from the loop.
            var schemes = dc.Query<DbMeasureScheme>().Where(s => ids.Contains(s.Id)).ToArray();
            var changedSchemes = new HashSet<DbMeasureScheme>();
            int i = 0;
            foreach (var scheme in schemes)
            {
                i++;
                // With 3 schemes, the progress is 33, 66 and 100, because the cast truncates 33.3
                // and 66.7.
                double progress = (i * 100.0 / schemes.Length);
                worker.SetProgress((int)progress);
                if (scheme != null)
                {
                    // The match is on the exact TimeStart, so a season already at that start is
                    // edited in place rather than duplicated.
                    var season = dc.Query<DbMeasureSchemeSeason>().Where(s => s.MeasureSchemeId == scheme && s.TimeStart == seasonSettings.TimeStart).FirstOrDefault();
                    if (season == null)
                    {
                        season = new DbMeasureSchemeSeason(dc)
                        {
                            SourceType = (int)PollDataTypeEnum.PowerHour, // as VspFormMeasureSchemeSeason gives a season entered by hand
                            MeasureSchemeId = scheme
                        };
                    }
                    else if (!seasonSettings.OverwriteExisting)
                    {
                        notAllUpdated = true;
                        continue;
                    }

                    season.TimeStart = seasonSettings.TimeStart;
                    season.ConfirmType = (int)seasonSettings.ConfirmType;
                    season.SeasonType = (int)seasonSettings.SeasonType;

                    // Collecting the schemes in a set means UpdateItemStatus runs once per changed
                    // scheme.
                    changedSchemes.Add(season.MeasureSchemeId);
                }
            }

            foreach (var scheme in changedSchemes)
            {
                // The status updates share the unit of work and are committed together with the
                // seasons.
                UpdateItemStatus(scheme, now, user);
            }
            dc.CommitChanges();

            return notAllUpdated;
        }

        public override GroupOperationManagerFormResult OnOpen()
        {
            var selected = GetSelectedItems();
            var selectedCount = selected.Count();
            if (selectedCount > 0)
            {
                if (selectedCount == 1)
                {
                    DbMeasureScheme ms = selected.First();
                    // For a single scheme the edit happens in its own form opened at "Seasons",
                    // and NoResult below means nothing is processed afterwards.
                    VspFormManager.OpenForm<VspFormMeasureScheme>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, ms, "Seasons");
                }
                else
                {
                    // A cancelled dialog, or any other return type, falls through to NoResult.
                    if (VspFormManager.OpenForm<MeasureSchemeGroupSetScheduleModal>(Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New) is MeasureSchemeSeasonSettingsForGroupOperation seasonSettings)
                    {
                        return new GroupOperationManagerFormResult(
                            new SeasonSettingsManagerFormResult()
                            {
                                SeasonSettings = seasonSettings,
                                SelectedSchemes = selected
                            }, true);
                    }
                }
            }
            return GroupOperationManagerFormResult.NoResult();
        }

        public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker)
        {
            // The cast relies on the Data object built in OnOpen.
            var data = result.Data as SeasonSettingsManagerFormResult;
            if (UpdateSeasons(data.SeasonSettings, data.SelectedSchemes, worker))
            {
                return GroupOperationManagerProcessingResult.Warning("Для некоторых точек учета не удалось обновить режим работы.");
            }
            return GroupOperationManagerProcessingResult.Ok();
        }
    }
}
