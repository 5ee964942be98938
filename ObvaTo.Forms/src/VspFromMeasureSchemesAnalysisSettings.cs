/*
 * Collects the analysis settings of every measure scheme reached through the VspSelectedData in
 * Params and groups them into one Row per scheme event, leaving out the Season event. OnLoadData
 * checks rights, opens a unit of work and calls FillEvents, which rebuilds the list from that
 * session. The buttons and a double-click go through EditSelected, which hands the chosen row's
 * dictionary to the single-criterion dialog. When that dialog returns OK, EditSelected replaces
 * the session and rebuilds every row. UpdateEnables keeps the two edit buttons in step with the
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Analysis settings of several measure schemes (opened with a VspSelectedData): lists the
    /// analysis criteria of the selected schemes with their state (on, off, mixed) and opens
    /// VspFromMeasureSchemesAnalysisSetting for one criterion over all schemes that have it
    /// ("Изменить" for the main season, "Межсезонье" for the summer one).
    /// </summary>
    public class VspFromMeasureSchemesAnalysisSettings : VspForm
    {
        /// <summary>
        /// Main maps each scheme to its setting for this event. Summer holds entries only for
        /// schemes whose tuple carries a summer setting, so it can be smaller than Main or empty.
        /// </summary>
        private sealed class Row
        {
            public SchemeEventMeaning SchemeEvent;
            public Dictionary<DbMeasureScheme, AnalysisSetting> Main = new Dictionary<DbMeasureScheme, AnalysisSetting>();
            public Dictionary<DbMeasureScheme, AnalysisSetting> Summer = new Dictionary<DbMeasureScheme, AnalysisSetting>();

            public override string ToString()
            {
                // State is taken from Main only. For example, schemes with Enable true, true,
                // false give two distinct values and the mixed text, while all true gives one
                // value and the "on" text. Rows built by FillEvents always have at least one Main
                // entry, because a row gets one as soon as it is created.
                var states = Main.Values.Select(it => it.Enable).Distinct().ToArray();
                var state = states.Length == 1 ? (states[0] ? "включен" : "отключен") : "разные значения";
                return $"{SchemeEvent} ({state})";
            }
        }

        private readonly ListBoxControl listEvents = new ListBoxControl();
        private readonly SimpleButton butEdit = new SimpleButton();
        private readonly SimpleButton butEditSummer = new SimpleButton();
        private readonly SimpleButton butClose = new SimpleButton();
        private VspSelectedData selectedData;

        public VspFromMeasureSchemesAnalysisSettings()
        {
            Text = "Параметры анализа";
            ClientSize = new Size(560, 420);
            var panel = new PanelControl { Dock = DockStyle.Bottom, Height = 40 };
            butEdit.Text = "Изменить";
            butEditSummer.Text = "Межсезонье";
            butClose.Text = "Закрыть";
            // The buttons are laid out left to right at x = 8, 116 and 224: each is 100 px wide
            // with an 8 px gap.
            int x = 8;
            foreach (var button in new[] { butEdit, butEditSummer, butClose })
            {
                button.Size = new Size(100, 24);
                button.Location = new Point(x, 8);
                x += 108;
                panel.Controls.Add(button);
            }
            listEvents.Dock = DockStyle.Fill;
            Controls.Add(listEvents);
            Controls.Add(panel);
            butEdit.Click += (s, e) => EditSelected(false);
            butEditSummer.Click += (s, e) => EditSelected(true);
            butClose.Click += (s, e) => Close();
            // A double-click edits the main season, the same as butEdit.
            listEvents.DoubleClick += (s, e) => EditSelected(false);
            listEvents.SelectedIndexChanged += (s, e) => UpdateEnables();
        }

        protected override void OnLoadData()
        {
            // The rights check runs before any session exists, so a denied user gets neither a
            // session nor a list.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Analysis_UseCommon, UserRightEnum.MeasureScheme_EditCommon);
            Session = VspClient.Default.CreateUnitOfWork(true);
            // Only the first VspSelectedData in Params is used; if there is none, this throws.
            selectedData = Params.Objects.OfType<VspSelectedData>().FirstOrDefault() ?? throw new ArgumentNullException(nameof(VspSelectedData));
            FillEvents();
        }

        private void FillEvents()
        {
            var rows = new Dictionary<SchemeEventMeaning, Row>();
            foreach (var measureScheme in selectedData.TotalMeasureSchemes(Session))
            {
                // Schemes whose scheme file yields no SchemeInfo are skipped and appear in no row.
                var schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(measureScheme.SchemeId));
                if (schemeInfo == null)
                    continue;
                var settings = AnalysisSettingsTuple.FromDb(measureScheme, schemeInfo);
                foreach (var tuple in settings.GetSettings(PollDataTypeEnum.None))
                {
                    if (tuple.SchemeEvent.CommonEvent == CommonEventHelper.Season)
                        continue;
                    // Rows are keyed by SchemeEvent, so schemes sharing an event merge into one
                    // row. The indexer assignments below overwrite any earlier entry for the same
                    // scheme.
                    if (!rows.TryGetValue(tuple.SchemeEvent, out var row))
                        rows.Add(tuple.SchemeEvent, row = new Row { SchemeEvent = tuple.SchemeEvent });
                    row.Main[measureScheme] = tuple.Main;
                    if (tuple.Summer != null)
                        row.Summer[measureScheme] = tuple.Summer;
                }
            }
            listEvents.Items.Clear();
            // Rows are ordered by the event text alone, not by the state suffix.
            foreach (var row in rows.Values.OrderBy(it => it.SchemeEvent.ToString()))
                listEvents.Items.Add(row);
            // The list has just been rebuilt, so the buttons are refreshed to match the current
            // selection.
            UpdateEnables();
        }

        private void UpdateEnables()
        {
            var row = listEvents.SelectedItem as Row;
            butEdit.Enabled = row != null;
            // The summer button is enabled only when at least one scheme in the selected row has a
            // summer setting.
            butEditSummer.Enabled = row != null && row.Summer.Count > 0;
        }

        private void EditSelected(bool summer)
        {
            if (!(listEvents.SelectedItem is Row row))
                return;
            var settings = summer ? row.Summer : row.Main;
            if (settings.Count == 0)
                return;
            // The dialog receives the event, the season flag and this row's live dictionary of
            // setting objects from the current session.
            var result = VspFormManager.OpenForm<VspFromMeasureSchemesAnalysisSetting>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify, row.SchemeEvent, summer, settings);
            if (result is DialogResult dialogResult && dialogResult == DialogResult.OK)
            {
                // The old unit of work is disposed and a new one opened, so FillEvents rereads
                // schemes and settings through a fresh session instead of the disposed one's
                // objects.
                Session.Dispose();
                Session = VspClient.Default.CreateUnitOfWork(true);
                FillEvents();
            }
        }
    }
}
