/*
 * Dialog that lets the user choose a location and a temperature schedule, and whether compliance
 * with that schedule is checked and by which temperature. OnLoadData takes its starting values
 * from a TGFormParams in Params.Objects, builds two single-select popup lookups and restores the
 * check states. Changes to the schedule editor or the master check re-run
 * UpdateTemperatureGraphEnable, so the analysis checks follow the schedule choice. On save,
 * butOk_Click turns the edit values back into database objects through Session, derives the
 * analysis type from the checks, stores a TGFormResult in Params.Result and closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Uses Params, Session, OnLoadData and CreateDataControlPopupContainer, which are not declared
    /// in this class and so come from VspForm.
    /// </summary>
    public class MeasureSchemeGroupTemperatureGraphForm : VspForm
    {
        /// <summary>
        /// Carries the dialog's input. TGFormResult carries the same three fields back out as the
        /// result.
        /// </summary>
        public class TGFormParams
        {
            public DbTemperatureGraph TemperatureGraph;
            public DbTemperatureOutside TemperatureOutside;
            public TemperatureGraphAnalysisTypeEnum AnalysisType;
        };
        /// <summary>
        /// Adds no members, so only its type tells a result apart from the input.
        /// </summary>
        public class TGFormResult : TGFormParams
        {
        }

        /// <summary>
        /// Working copies of the input. OnLoadData fills them, and butOk_Click overwrites them
        /// before building the result.
        /// </summary>
        private DbTemperatureGraph TemperatureGraph;
        private DbTemperatureOutside TemperatureOutside;
        private TemperatureGraphAnalysisTypeEnum AnalysisType;
        /// <summary>
        /// The two popup data controls are not created in InitializeComponent. They stay null until
        /// OnLoadData runs.
        /// </summary>
        private VspControlTemperatureGraphs temperatureGraphsControl;
        private VspControlTerritories territoryControl;

        private IContainer components;
        private PanelControl panelControl2;
        private SimpleButton butOk;
        private SimpleButton butCancel;
        private CheckEdit checkTemperatureGraphAnalysisByT1;
        private CheckEdit checkTemperatureGraphAnalysis;
        private VspPopupContainerEdit territoryEdit;
        private CheckEdit checkTemperatureGraphAnalysisByTnv;
        private VspPopupContainerEdit temperatureGraphEdit;
        private LabelControl labelControl9;
        private LabelControl labelControl8;

        #region Constructors

        public MeasureSchemeGroupTemperatureGraphForm()
            : base()
        {
            InitializeComponent();

            // Runs after InitializeComponent, so the designer's icon settings are already in place
            // when this image is set.
            IconOptions.Image = Properties.Resources.Menu_TemperatureGraph_16x16;
        }

        #endregion

        protected override void OnLoadData()
        {
            // If several entries match, the last one wins. If none match, the fields keep their
            // defaults.
            foreach (var param in Params.Objects)
            {
                // Null entries are skipped, and entries of any other type fail the as-cast below
                // and are ignored.
                if (param == null)
                    continue;

                var tgFormParams = param as TGFormParams;
                if (tgFormParams != null)
                {
                    TemperatureGraph = tgFormParams.TemperatureGraph;
                    TemperatureOutside = tgFormParams.TemperatureOutside;
                    AnalysisType = tgFormParams.AnalysisType;
                }
            }

            // Графики температур
            temperatureGraphsControl = new VspControlTemperatureGraphs();
            // Single mode so that one schedule is picked, which FromEditValue casts to one
            // DbTemperatureGraph on save.
            temperatureGraphsControl.GettingMode = VspDataControlGettingModeEnum.Single;
            temperatureGraphsControl.Name = "temperatureGraphsControl";
            temperatureGraphEdit.Properties.PopupControl =
                CreateDataControlPopupContainer(temperatureGraphsControl);
            // The popup is as wide as the editor and has a fixed height of 240.
            temperatureGraphEdit.Properties.PopupFormSize =
                new Size(temperatureGraphEdit.Width, 240);
            // The popup closes when focus leaves it or the user clicks outside it.
            temperatureGraphEdit.Properties.CloseOnLostFocus = true;
            temperatureGraphEdit.Properties.CloseOnOuterMouseClick = true;
            temperatureGraphEdit.Properties.SetButtonVisible(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, true);
            // With no matching params, TemperatureGraph is still null here, so the editor starts
            // empty and the analysis check is disabled.
            temperatureGraphEdit.EditValue = temperatureGraphEdit.Properties.ToEditValue(TemperatureGraph);
            // NONE leaves the master check cleared. The radio pair then keeps its designer
            // default, outside air.
            switch (AnalysisType)
            {
                case TemperatureGraphAnalysisTypeEnum.None:
                    break;

                // For example, BY_OUTSIDE_AIR ticks the master check and the outside-air radio.
                // The enable update at the end then enables both radios, provided a schedule was
                // loaded.
                case TemperatureGraphAnalysisTypeEnum.BY_OUTSIDE_AIR:
                    checkTemperatureGraphAnalysis.Checked = true;
                    // Both radios share RadioGroupIndex 0, so checking one clears the other.
                    checkTemperatureGraphAnalysisByTnv.Checked = true;
                    break;

                case TemperatureGraphAnalysisTypeEnum.BY_HOT_WATER:
                    checkTemperatureGraphAnalysis.Checked = true;
                    checkTemperatureGraphAnalysisByT1.Checked = true;
                    break;
            }

            // Территории
            territoryControl = new VspControlTerritories();
            // Single mode here too, so FromEditValue yields one DbTemperatureOutside on save.
            territoryControl.GettingMode = VspDataControlGettingModeEnum.Single;
            territoryControl.Name = "territoryControl";
            territoryEdit.Properties.PopupControl =
                CreateDataControlPopupContainer(territoryControl);
            territoryEdit.Properties.PopupFormSize =
                new Size(territoryEdit.Width, 240);
            territoryEdit.Properties.CloseOnLostFocus = true;
            territoryEdit.Properties.CloseOnOuterMouseClick = true;
            territoryEdit.Properties.SetButtonVisible(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, true);
            // An empty location is allowed at this point. It is enforced only on save, and only
            // for outside-air analysis.
            territoryEdit.EditValue = territoryEdit.Properties.ToEditValue(TemperatureOutside);

            // Called directly because the enable state must be set even when loading changed no
            // values and so fired no handler.
            UpdateTemperatureGraphEnable();
        }


        #region Controls event handlers

        private void temperatureGraphEdit_EditValueChanged(object sender, EventArgs e)
        {
            UpdateTemperatureGraphEnable();
        }

        private void checkTemperatureGraph_CheckedChanged(object sender, EventArgs e)
        {
            UpdateTemperatureGraphEnable();
        }

        /// <summary>
        /// Analysis can be turned on only once a schedule is chosen. The method of analysis can be
        /// picked only while analysis is on.
        /// </summary>
        private void UpdateTemperatureGraphEnable()
        {
            // Example: with no schedule, all three checks are disabled. With a schedule chosen and
            // the master check cleared, only the master check is enabled. Once it is ticked, both
            // radios become enabled.
            checkTemperatureGraphAnalysis.Enabled =
                temperatureGraphEdit.EditValue != null;

            checkTemperatureGraphAnalysisByTnv.Enabled =
                checkTemperatureGraphAnalysis.Enabled && checkTemperatureGraphAnalysis.Checked;

            checkTemperatureGraphAnalysisByT1.Enabled =
                checkTemperatureGraphAnalysis.Enabled && checkTemperatureGraphAnalysis.Checked;
        }

        /// <summary>
        /// Esc also arrives here, because this button is the form's CancelButton.
        /// </summary>
        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            // A location is required only for outside-air analysis. Enabled already implies that a
            // schedule is chosen and analysis is on.
            if (checkTemperatureGraphAnalysisByTnv.Enabled && checkTemperatureGraphAnalysisByTnv.Checked
                && territoryEdit.EditValue == null)
            {
                // Focus moves to the missing field before the warning, so the user lands on it
                // after closing the message.
                territoryEdit.Focus();
                XtraMessageBox.Show(this, "Требуется выбрать размещение.", VspFormManager.AppCaptionName,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Returning here keeps the dialog open and leaves Params.Result untouched.
                return;
            }

            // Edit values are turned back into objects in this form's Session.
            TemperatureGraph = (DbTemperatureGraph)temperatureGraphEdit.Properties.FromEditValue(Session, temperatureGraphEdit.EditValue);
            // An empty location editor gives a null TemperatureOutside when hot-water or no
            // analysis is chosen.
            TemperatureOutside = (DbTemperatureOutside)territoryEdit.Properties.FromEditValue(Session, territoryEdit.EditValue);

            // Тип анализа
            TemperatureGraphAnalysisTypeEnum anType = TemperatureGraphAnalysisTypeEnum.None;
            // The Enabled test drops a check that stays ticked after the schedule is cleared. If
            // neither radio is checked, the type stays NONE.
            if (checkTemperatureGraphAnalysis.Enabled && checkTemperatureGraphAnalysis.Checked)
            {
                // Outside air is tested first. Because the radios share a group, at most one of
                // them can be checked.
                if (checkTemperatureGraphAnalysisByTnv.Checked)
                    anType = TemperatureGraphAnalysisTypeEnum.BY_OUTSIDE_AIR;
                else if (checkTemperatureGraphAnalysisByT1.Checked)
                    anType = TemperatureGraphAnalysisTypeEnum.BY_HOT_WATER;
            }

            // A result is written only on save. Cancel closes without writing one.
            Params.Result = new TGFormResult()
            {
                TemperatureGraph = TemperatureGraph,
                TemperatureOutside = TemperatureOutside,
                AnalysisType = anType
            };

            // The saved TGFormResult stays in Params.Result after the form closes.
            Close();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the handlers. butOk is the AcceptButton, so Enter also runs
        /// butOk_Click. The outside-air radio starts checked through EditValue true. Only the
        /// master check and the schedule editor trigger UpdateTemperatureGraphEnable.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MeasureSchemeGroupTemperatureGraphForm));
            panelControl2 = new PanelControl();
            butOk = new SimpleButton();
            butCancel = new SimpleButton();
            checkTemperatureGraphAnalysisByT1 = new CheckEdit();
            checkTemperatureGraphAnalysis = new CheckEdit();
            territoryEdit = new VspPopupContainerEdit();
            checkTemperatureGraphAnalysisByTnv = new CheckEdit();
            temperatureGraphEdit = new VspPopupContainerEdit();
            labelControl9 = new LabelControl();
            labelControl8 = new LabelControl();
            ((ISupportInitialize)panelControl2).BeginInit();
            panelControl2.SuspendLayout();
            ((ISupportInitialize)checkTemperatureGraphAnalysisByT1.Properties).BeginInit();
            ((ISupportInitialize)checkTemperatureGraphAnalysis.Properties).BeginInit();
            ((ISupportInitialize)territoryEdit.Properties).BeginInit();
            ((ISupportInitialize)checkTemperatureGraphAnalysisByTnv.Properties).BeginInit();
            ((ISupportInitialize)temperatureGraphEdit.Properties).BeginInit();
            SuspendLayout();
            // 
            // panelControl2
            // 
            panelControl2.Controls.Add(butOk);
            panelControl2.Controls.Add(butCancel);
            panelControl2.Dock = DockStyle.Bottom;
            panelControl2.Location = new Point(0, 137);
            panelControl2.Name = "panelControl2";
            panelControl2.Size = new Size(510, 49);
            panelControl2.TabIndex = 9;
            // 
            // butOk
            // 
            butOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            butOk.ImageOptions.Image = Properties.Resources.Action_Save;
            butOk.Location = new Point(292, 14);
            butOk.Name = "butOk";
            butOk.Size = new Size(100, 23);
            butOk.TabIndex = 2;
            butOk.Text = "Сохранить";
            butOk.Click += new EventHandler(butOk_Click);
            // 
            // butCancel
            // 
            butCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            butCancel.DialogResult = DialogResult.Cancel;
            butCancel.ImageOptions.Image = Properties.Resources.Action_Cancel;
            butCancel.Location = new Point(398, 14);
            butCancel.Name = "butCancel";
            butCancel.Size = new Size(100, 23);
            butCancel.TabIndex = 3;
            butCancel.Text = "Отмена";
            butCancel.Click += new EventHandler(butCancel_Click);
            // 
            // checkTemperatureGraphAnalysisByT1
            // 
            checkTemperatureGraphAnalysisByT1.Location = new Point(45, 107);
            checkTemperatureGraphAnalysisByT1.Name = "checkTemperatureGraphAnalysisByT1";
            checkTemperatureGraphAnalysisByT1.Properties.AutoWidth = true;
            checkTemperatureGraphAnalysisByT1.Properties.Caption = "по температуре подающего трубопровода";
            checkTemperatureGraphAnalysisByT1.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkTemperatureGraphAnalysisByT1.Properties.RadioGroupIndex = 0;
            checkTemperatureGraphAnalysisByT1.Size = new Size(240, 17);
            checkTemperatureGraphAnalysisByT1.TabIndex = 16;
            checkTemperatureGraphAnalysisByT1.TabStop = false;
            // 
            // checkTemperatureGraphAnalysis
            // 
            checkTemperatureGraphAnalysis.Location = new Point(12, 61);
            checkTemperatureGraphAnalysis.Name = "checkTemperatureGraphAnalysis";
            checkTemperatureGraphAnalysis.Properties.AutoWidth = true;
            checkTemperatureGraphAnalysis.Properties.Caption = "Контролировать соблюдение температурного графика";
            checkTemperatureGraphAnalysis.Size = new Size(303, 17);
            checkTemperatureGraphAnalysis.TabIndex = 14;
            checkTemperatureGraphAnalysis.CheckedChanged += new EventHandler(checkTemperatureGraph_CheckedChanged);
            // 
            // territoryEdit
            // 
            territoryEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            territoryEdit.Location = new Point(191, 9);
            territoryEdit.Name = "territoryEdit";
            territoryEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown)});
            territoryEdit.Size = new Size(307, 20);
            territoryEdit.TabIndex = 11;
            // 
            // checkTemperatureGraphAnalysisByTnv
            // 
            checkTemperatureGraphAnalysisByTnv.EditValue = true;
            checkTemperatureGraphAnalysisByTnv.Location = new Point(45, 84);
            checkTemperatureGraphAnalysisByTnv.Name = "checkTemperatureGraphAnalysisByTnv";
            checkTemperatureGraphAnalysisByTnv.Properties.AutoWidth = true;
            checkTemperatureGraphAnalysisByTnv.Properties.Caption = "по температуре наружного воздуха";
            checkTemperatureGraphAnalysisByTnv.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkTemperatureGraphAnalysisByTnv.Properties.RadioGroupIndex = 0;
            checkTemperatureGraphAnalysisByTnv.Size = new Size(204, 17);
            checkTemperatureGraphAnalysisByTnv.TabIndex = 15;
            // 
            // temperatureGraphEdit
            // 
            temperatureGraphEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            temperatureGraphEdit.Location = new Point(191, 35);
            temperatureGraphEdit.Name = "temperatureGraphEdit";
            temperatureGraphEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown)});
            temperatureGraphEdit.Size = new Size(307, 20);
            temperatureGraphEdit.TabIndex = 13;
            temperatureGraphEdit.EditValueChanged += new EventHandler(temperatureGraphEdit_EditValueChanged);
            // 
            // labelControl9
            // 
            labelControl9.Location = new Point(12, 12);
            labelControl9.Name = "labelControl9";
            labelControl9.Size = new Size(66, 13);
            labelControl9.TabIndex = 10;
            labelControl9.Text = "Размещение:";
            // 
            // labelControl8
            // 
            labelControl8.Location = new Point(12, 38);
            labelControl8.Name = "labelControl8";
            labelControl8.Size = new Size(124, 13);
            labelControl8.TabIndex = 12;
            labelControl8.Text = "Температурный график:";
            // 
            // MeasureSchemeGroupTemperatureGraphForm
            // 
            AcceptButton = butOk;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = butCancel;
            ClientSize = new Size(510, 186);
            Controls.Add(checkTemperatureGraphAnalysisByT1);
            Controls.Add(checkTemperatureGraphAnalysis);
            Controls.Add(territoryEdit);
            Controls.Add(checkTemperatureGraphAnalysisByTnv);
            Controls.Add(temperatureGraphEdit);
            Controls.Add(labelControl9);
            Controls.Add(labelControl8);
            Controls.Add(panelControl2);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            IconOptions.Icon = (Icon)resources.GetObject("MeasureSchemeGroupTemperatureGraphForm.IconOptions.Icon");
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "MeasureSchemeGroupTemperatureGraphForm";
            Text = "Параметры размещения и температурного графика";
            ((ISupportInitialize)panelControl2).EndInit();
            panelControl2.ResumeLayout(false);
            ((ISupportInitialize)checkTemperatureGraphAnalysisByT1.Properties).EndInit();
            ((ISupportInitialize)checkTemperatureGraphAnalysis.Properties).EndInit();
            ((ISupportInitialize)territoryEdit.Properties).EndInit();
            ((ISupportInitialize)checkTemperatureGraphAnalysisByTnv.Properties).EndInit();
            ((ISupportInitialize)temperatureGraphEdit.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
