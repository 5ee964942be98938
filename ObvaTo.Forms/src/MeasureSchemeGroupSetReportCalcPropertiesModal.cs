/*
 * Lets the user edit report calculation settings for a set of measure schemes passed in
 * Params.Objects. OnLoadData opens a unit of work and loads the ReportProperties scope for the
 * first scheme's node type. It resolves each scheme's settings against that scope's defaults and,
 * field by field, shows the value every scheme shares or the default. The check boxes decide
 * through EnabledControls which day spins can be edited. Save builds a fresh ReportCalcInfo from
 * the controls; Cancel only closes the form.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Dialog for a group of measure schemes. It shows each calculation setting the schemes share,
    /// or the system default, and returns the edited settings in Params.Result only on save.
    /// </summary>
    public class MeasureSchemeGroupSetReportCalcPropertiesModal : VspForm
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Docked to the bottom of the form; holds the save and cancel buttons, both anchored
        /// bottom-right.
        /// </summary>
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.CheckEdit checkEnableLosses;
        private DevExpress.XtraEditors.CheckEdit checkEnableCorrection;
        private DevExpress.XtraEditors.CheckEdit checkEnableAvgToPeriod;
        private DevExpress.XtraEditors.CheckEdit checkEnableCalcByContract;
        private DevExpress.XtraEditors.SpinEdit spinTimeIdleForCorrection;
        private DevExpress.XtraEditors.SpinEdit spinTimeIdleForAvgToPeriod;
        private DevExpress.XtraEditors.LabelControl labTimeWork;
        /// <summary>
        /// The working-days spin is shared by correction and averaging, so its enabled state
        /// depends on both of those boxes.
        /// </summary>
        private DevExpress.XtraEditors.SpinEdit spinTimeWork;
        private DevExpress.XtraEditors.SimpleButton butOk;
        private DevExpress.XtraEditors.SimpleButton butCancel;

        /// <summary>
        /// Builds the controls only; the schemes are read later in OnLoadData.
        /// </summary>
        public MeasureSchemeGroupSetReportCalcPropertiesModal() : base()
        {
            InitializeComponent();
        }

        protected override void OnLoadData()
        {
            // Session is assigned before the scope is loaded, because scope.Load reads through it.
            Session = VspClient.Default.CreateUnitOfWork(true);

            // Параметры
            var dbMeasureSchemes = Params.Objects
                .Where(obj => obj != null && obj is IEnumerable<DbMeasureScheme>)
                .FirstOrDefault() as IEnumerable<DbMeasureScheme>;

            // Only the first parameter that is a scheme sequence is used. Without one, the form
            // keeps its designer defaults: averaging on, 15 and 30 idle days, 1 working day. The
            // sequence must not be empty, since First() would throw.
            if (dbMeasureSchemes != null)
            { 
                // Схемы должны обязательно быть одного типа
                var nodeType = (NodeTypeEnum)dbMeasureSchemes.First().NodeId.Type;

                // The node type comes from the first scheme alone, so every scheme in the group is
                // resolved against that type's defaults.
                var scope = new SystemPropertiesScope("ReportProperties", true);
                scope.Load(Session);

                // Расчет по свойствам теплосчетчика
                var rcPropsById = SystemPropertiesReportCalc.FromScope(scope, nodeType);
                // The fields below are overwritten. The scope's ReportCalc stays the fallback that
                // LoadFromDb gets for each scheme.
                var resultRci = rcPropsById.ReportCalc.Clone();

                // Т.к. грид может быть не заполнен - свойства расчета потребления давим из схем
                var rciList = new List<ReportCalcInfo>();

                // rciList gets one entry per scheme, in input order; a scheme's stored settings
                // win over the scope defaults passed in.
                foreach (var dbMeasureScheme in dbMeasureSchemes)
                {
                    // Раситываем свойства расчета для схемы
                    var rciById = ReportCalcInfo.LoadFromDb(dbMeasureScheme, rcPropsById.ReportCalc);
                    rciList.Add(rciById);
                }
                
                #region Отображаем свойства расчета по отдельности только в том случае если все схемы имеют одинаковые параметры, иначе к свойствам применяем параметры по умолчанию.

                // Each field is decided on its own, so the result can mix shared values with
                // defaults. For example, TimeWork of 5, 5, 7 shows the default, while 5, 5, 5
                // shows 5.
                resultRci.EnableLosses = rciList
                    .Select(v => v.EnableLosses)
                    .GetCommonValueOrDefault(resultRci.EnableLosses);

                resultRci.EnableContract = rciList
                    .Select(v => v.EnableContract)
                    .GetCommonValueOrDefault(resultRci.EnableContract);

                resultRci.EnableCorrection = rciList
                    .Select(v => v.EnableCorrection)
                    .GetCommonValueOrDefault(resultRci.EnableCorrection);

                resultRci.EnableAvgToPeriod = rciList
                    .Select(v => v.EnableAvgToPeriod)
                    .GetCommonValueOrDefault(resultRci.EnableAvgToPeriod);

                resultRci.TimeWork = rciList
                    .Select(v => v.TimeWork)
                    .GetCommonValueOrDefault(resultRci.TimeWork);

                resultRci.TimeIdleForCorrection = rciList
                    .Select(v => v.TimeIdleForCorrection)
                    .GetCommonValueOrDefault(resultRci.TimeIdleForCorrection);

                resultRci.TimeIdleForAvgToPeriod = rciList
                    .Select(v => v.TimeIdleForAvgToPeriod)
                    .GetCommonValueOrDefault(resultRci.TimeIdleForAvgToPeriod);

                #endregion

                // Runs only when a scheme sequence was found, so the controls show merged values
                // rather than designer defaults.
                LoadFromReportCalcInfo(resultRci);
            }

            // Set even when no schemes were passed, so the form still opens, showing its designer
            // defaults.
            IsDataLoaded = true;
        }

        /// <summary>
        /// Copies a settings object into the controls; a null argument leaves every control
        /// unchanged.
        /// </summary>
        private void LoadFromReportCalcInfo(ReportCalcInfo rci)
        {
            if (rci != null)
            {
                checkEnableLosses.Checked = rci.EnableLosses;
                checkEnableCorrection.Checked = rci.EnableCorrection;
                checkEnableCalcByContract.Checked = rci.EnableContract;
                checkEnableAvgToPeriod.Checked = rci.EnableAvgToPeriod;
                // The spins take whole days up to 31. A stored double that cannot convert to
                // decimal throws here.
                spinTimeIdleForCorrection.Value = (decimal)rci.TimeIdleForCorrection;
                spinTimeIdleForAvgToPeriod.Value = (decimal)rci.TimeIdleForAvgToPeriod;
                spinTimeWork.Value = (decimal)rci.TimeWork;

                // Called explicitly because CheckedChanged does not fire when a box keeps its
                // value, such as averaging already checked.
                EnabledControls();
            }
        }

        /// <summary>
        /// Works out the three spins' enabled state from two boxes. Losses and contract do not
        /// affect any control. For example, with correction off and averaging on, TimeWork and the
        /// averaging spin are enabled and the correction spin is disabled.
        /// </summary>
        private void EnabledControls()
        {
            // The working-days limit applies to both correction and averaging, so it stays enabled
            // if either is on.
            spinTimeWork.Enabled = checkEnableCorrection.Checked || checkEnableAvgToPeriod.Checked;
            spinTimeIdleForCorrection.Enabled = checkEnableCorrection.Checked;
            spinTimeIdleForAvgToPeriod.Enabled = checkEnableAvgToPeriod.Checked;
        }

        /// <summary>
        /// The spins hold whole numbers no larger than 31, so each decimal-to-double cast is exact.
        /// </summary>
        private ReportCalcInfo GetReportCalc()
        {
            // A new object holds only these seven fields; nothing else loaded into resultRci is
            // carried over. Values from disabled spins are still returned.
            return new ReportCalcInfo()
            {
                EnableLosses = this.checkEnableLosses.Checked,
                EnableCorrection = this.checkEnableCorrection.Checked,
                EnableAvgToPeriod = this.checkEnableAvgToPeriod.Checked,
                EnableContract = this.checkEnableCalcByContract.Checked,
                TimeIdleForCorrection = (double)this.spinTimeIdleForCorrection.Value,
                TimeIdleForAvgToPeriod = (double)this.spinTimeIdleForAvgToPeriod.Value,
                TimeWork = (double)this.spinTimeWork.Value,
            };
        }


        /// <summary>
        /// This button is also the form's CancelButton and has DialogResult.Cancel, so pressing
        /// Escape does the same thing.
        /// </summary>
        private void butCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// This is the form's AcceptButton, so Enter saves too; Params.Result is written before
        /// Close.
        /// </summary>
        private void butOk_Click(object sender, EventArgs e)
        {
            // Cancel and the window close button leave Params.Result unchanged.
            Params.Result = GetReportCalc();

            this.Close();
        }

        /// <summary>
        /// Toggling correction re-evaluates TimeWork and the correction spin.
        /// </summary>
        private void checkEnableCorrection_CheckedChanged(object sender, EventArgs e)
        {
            EnabledControls();
        }

        /// <summary>
        /// Toggling averaging re-evaluates TimeWork and the averaging spin.
        /// </summary>
        private void checkEnableAvgToPeriod_CheckedChanged(object sender, EventArgs e)
        {
            EnabledControls();
        }

        /// <summary>
        /// Disposes the designer container only when disposing is true, then lets the base form
        /// release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the designer defaults: averaging checked and correction unchecked, with idle days
        /// of 15 and 30 and 1 working day. Each spin accepts whole numbers only, up to 31, shown
        /// with the N00 mask. The BeginInit and EndInit pairs wrap the property setup so that each
        /// editor applies its settings together.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasureSchemeGroupSetReportCalcPropertiesModal));
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.checkEnableLosses = new DevExpress.XtraEditors.CheckEdit();
            this.checkEnableCorrection = new DevExpress.XtraEditors.CheckEdit();
            this.checkEnableAvgToPeriod = new DevExpress.XtraEditors.CheckEdit();
            this.checkEnableCalcByContract = new DevExpress.XtraEditors.CheckEdit();
            this.spinTimeIdleForCorrection = new DevExpress.XtraEditors.SpinEdit();
            this.spinTimeIdleForAvgToPeriod = new DevExpress.XtraEditors.SpinEdit();
            this.labTimeWork = new DevExpress.XtraEditors.LabelControl();
            this.spinTimeWork = new DevExpress.XtraEditors.SpinEdit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEnableLosses.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEnableCorrection.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEnableAvgToPeriod.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEnableCalcByContract.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTimeIdleForCorrection.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTimeIdleForAvgToPeriod.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTimeWork.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.butOk);
            this.panelControl2.Controls.Add(this.butCancel);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl2.Location = new System.Drawing.Point(0, 134);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(428, 48);
            this.panelControl2.TabIndex = 8;
            // 
            // butOk
            // 
            this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Save;
            this.butOk.Location = new System.Drawing.Point(213, 13);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 4;
            this.butOk.Text = "Сохранить";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(319, 13);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 5;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // checkEnableLosses
            // 
            this.checkEnableLosses.Location = new System.Drawing.Point(12, 12);
            this.checkEnableLosses.Name = "checkEnableLosses";
            this.checkEnableLosses.Properties.AutoWidth = true;
            this.checkEnableLosses.Properties.Caption = "Учитывать тепловые потери";
            this.checkEnableLosses.Size = new System.Drawing.Size(169, 17);
            this.checkEnableLosses.TabIndex = 9;
            // 
            // checkEnableCorrection
            // 
            this.checkEnableCorrection.Location = new System.Drawing.Point(12, 35);
            this.checkEnableCorrection.Name = "checkEnableCorrection";
            this.checkEnableCorrection.Properties.AutoWidth = true;
            this.checkEnableCorrection.Properties.Caption = "Использовать корректировку при Тнш не более, дн.:";
            this.checkEnableCorrection.Size = new System.Drawing.Size(292, 17);
            this.checkEnableCorrection.TabIndex = 10;
            this.checkEnableCorrection.CheckedChanged += new System.EventHandler(this.checkEnableCorrection_CheckedChanged);
            // 
            // checkEnableAvgToPeriod
            // 
            this.checkEnableAvgToPeriod.EditValue = true;
            this.checkEnableAvgToPeriod.Location = new System.Drawing.Point(12, 58);
            this.checkEnableAvgToPeriod.Name = "checkEnableAvgToPeriod";
            this.checkEnableAvgToPeriod.Properties.AutoWidth = true;
            this.checkEnableAvgToPeriod.Properties.Caption = "Рассчитывать по среднему при Тнш не более, дн.:";
            this.checkEnableAvgToPeriod.Size = new System.Drawing.Size(278, 17);
            this.checkEnableAvgToPeriod.TabIndex = 11;
            this.checkEnableAvgToPeriod.CheckedChanged += new System.EventHandler(this.checkEnableAvgToPeriod_CheckedChanged);
            // 
            // checkEnableCalcByContract
            // 
            this.checkEnableCalcByContract.Location = new System.Drawing.Point(12, 81);
            this.checkEnableCalcByContract.Name = "checkEnableCalcByContract";
            this.checkEnableCalcByContract.Properties.AutoWidth = true;
            this.checkEnableCalcByContract.Properties.Caption = "Рассчитывать по договорным нагрузкам";
            this.checkEnableCalcByContract.Size = new System.Drawing.Size(227, 17);
            this.checkEnableCalcByContract.TabIndex = 12;
            // 
            // spinTimeIdleForCorrection
            // 
            this.spinTimeIdleForCorrection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.spinTimeIdleForCorrection.EditValue = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.spinTimeIdleForCorrection.Location = new System.Drawing.Point(310, 34);
            this.spinTimeIdleForCorrection.Name = "spinTimeIdleForCorrection";
            this.spinTimeIdleForCorrection.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinTimeIdleForCorrection.Properties.IsFloatValue = false;
            this.spinTimeIdleForCorrection.Properties.MaskSettings.Set("mask", "N00");
            this.spinTimeIdleForCorrection.Properties.MaxValue = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this.spinTimeIdleForCorrection.Size = new System.Drawing.Size(100, 20);
            this.spinTimeIdleForCorrection.TabIndex = 13;
            // 
            // spinTimeIdleForAvgToPeriod
            // 
            this.spinTimeIdleForAvgToPeriod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.spinTimeIdleForAvgToPeriod.EditValue = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.spinTimeIdleForAvgToPeriod.Location = new System.Drawing.Point(310, 57);
            this.spinTimeIdleForAvgToPeriod.Name = "spinTimeIdleForAvgToPeriod";
            this.spinTimeIdleForAvgToPeriod.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinTimeIdleForAvgToPeriod.Properties.IsFloatValue = false;
            this.spinTimeIdleForAvgToPeriod.Properties.MaskSettings.Set("mask", "N00");
            this.spinTimeIdleForAvgToPeriod.Properties.MaxValue = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this.spinTimeIdleForAvgToPeriod.Size = new System.Drawing.Size(100, 20);
            this.spinTimeIdleForAvgToPeriod.TabIndex = 14;
            // 
            // labTimeWork
            // 
            this.labTimeWork.Location = new System.Drawing.Point(12, 104);
            this.labTimeWork.Name = "labTimeWork";
            this.labTimeWork.Size = new System.Drawing.Size(287, 13);
            this.labTimeWork.TabIndex = 15;
            this.labTimeWork.Text = "Рассчитывать средние значения при Tраб не менее, дн.:";
            // 
            // spinTimeWork
            // 
            this.spinTimeWork.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.spinTimeWork.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinTimeWork.Location = new System.Drawing.Point(310, 101);
            this.spinTimeWork.Name = "spinTimeWork";
            this.spinTimeWork.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinTimeWork.Properties.IsFloatValue = false;
            this.spinTimeWork.Properties.MaskSettings.Set("mask", "N00");
            this.spinTimeWork.Properties.MaxValue = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this.spinTimeWork.Size = new System.Drawing.Size(100, 20);
            this.spinTimeWork.TabIndex = 16;
            // 
            // MeasureSchemeGroupSetReportCalcPropertiesModal
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(428, 182);
            this.Controls.Add(this.spinTimeWork);
            this.Controls.Add(this.labTimeWork);
            this.Controls.Add(this.spinTimeIdleForAvgToPeriod);
            this.Controls.Add(this.spinTimeIdleForCorrection);
            this.Controls.Add(this.checkEnableCalcByContract);
            this.Controls.Add(this.checkEnableAvgToPeriod);
            this.Controls.Add(this.checkEnableCorrection);
            this.Controls.Add(this.checkEnableLosses);
            this.Controls.Add(this.panelControl2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("MeasureSchemeGroupSetReportCalcPropertiesModal.IconOptions.Icon")));
            this.IconOptions.Image = ((System.Drawing.Image)(resources.GetObject("MeasureSchemeGroupSetReportCalcPropertiesModal.IconOptions.Image")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MeasureSchemeGroupSetReportCalcPropertiesModal";
            this.Text = "Расчет потребления тепла и горячей воды";
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEnableLosses.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEnableCorrection.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEnableAvgToPeriod.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEnableCalcByContract.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTimeIdleForCorrection.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTimeIdleForAvgToPeriod.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTimeWork.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
