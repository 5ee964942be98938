/*
 * Edits the threshold percent and time shift in hours of leak analysis settings through two spin
 * editors. LoadData fills each editor from a group of settings only when every leak setting in the
 * group agrees on that value. ValidateData then requires both editors to be filled before SaveData
 * copies them into one setting. Settings of other types are ignored by both load and save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public class VspAnalysisSettingLeakControl : VspAnalysisSettingBaseControl
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.SpinEdit spinSetPoint;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.SpinEdit spinTimeShift;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl4;

        /// <summary>
        /// Both editors start empty, so ValidateData asks for both unless LoadData fills them.
        /// </summary>
        public VspAnalysisSettingLeakControl()
        {
            InitializeComponent();

            // This clears the designer defaults of 1 and 0 set in InitializeComponent.
            spinSetPoint.EditValue = null;
            spinTimeShift.EditValue = null;
        }

        /// <summary>
        /// Threshold and time shift are checked separately. One can be shown while the other stays
        /// empty because the settings disagree on it.
        /// </summary>
        public override void LoadData(IEnumerable<AnalysisSetting> settings)
        {
            // With no leak settings in the input, both editors keep whatever they currently show.
            IEnumerable<AnalysisSettingLeak> analysisSettings = settings.OfType<AnalysisSettingLeak>();
            if (analysisSettings.Count() > 0)
            {
                // Example: set points 5, 5 and 7.5 give two distinct values, so the threshold
                // editor is left unchanged, while a time shift of 3 shared by all is still shown.
                decimal[] setPoint = analysisSettings.Select(it => (decimal)it.SetPoint).Distinct().ToArray();
                int[] timeShift = analysisSettings.Select(it => it.TimeShift).Distinct().ToArray();
                if (setPoint.Length == 1)
                {
                    spinSetPoint.EditValue = setPoint[0];
                }

                if (timeShift.Length == 1)
                {
                    // The int is stored boxed as a decimal, because ValidateData and SaveData
                    // unbox it as decimal.
                    spinTimeShift.EditValue = (decimal)timeShift[0];
                }
            }
        }

        /// <summary>
        /// Reports the first empty field only, threshold before time shift, and moves focus to it.
        /// </summary>
        public override bool ValidateData()
        {
            // These casts accept null or a boxed decimal, which is what LoadData and the spin
            // editors store.
            decimal? setPoint = (decimal?)spinSetPoint.EditValue;
            decimal? timeShift = (decimal?)spinTimeShift.EditValue;

            if (setPoint == null)
            {
                spinSetPoint.Focus();
                DevExpress.XtraEditors.XtraMessageBox.Show(this, "Необходимо задать порог.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }

            if (timeShift == null)
            {
                spinTimeShift.Focus();
                DevExpress.XtraEditors.XtraMessageBox.Show(this, "Необходимо задать смещение времени.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The unboxing casts expect ValidateData to have passed. An empty editor would make them
        /// throw.
        /// </summary>
        public override void SaveData(AnalysisSetting setting)
        {
            AnalysisSettingLeak analysisSetting = setting as AnalysisSettingLeak;
            if (analysisSetting != null)
            {
                // Threshold is a percent, limited by the designer to a maximum of 100. Time shift
                // is in whole hours from -12 to 12; IsFloatValue is false and the mask is N00.
                analysisSetting.SetPoint = (double)(decimal)spinSetPoint.EditValue;
                analysisSetting.TimeShift = (int)(decimal)spinTimeShift.EditValue;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each row places a label, a spin editor and a unit label. In the decimal(int[]) form, the
        /// last int of MinValue carries the sign bit, so that bound is -12.
        /// </summary>
        private void InitializeComponent()
        {
            this.spinSetPoint = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.spinTimeShift = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.spinSetPoint.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTimeShift.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // spinSetPoint
            // 
            this.spinSetPoint.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinSetPoint.Location = new System.Drawing.Point(150, 0);
            this.spinSetPoint.Name = "spinSetPoint";
            this.spinSetPoint.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinSetPoint.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.spinSetPoint.Size = new System.Drawing.Size(100, 20);
            this.spinSetPoint.TabIndex = 1;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 3);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(34, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Порог:";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(256, 3);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(11, 13);
            this.labelControl3.TabIndex = 2;
            this.labelControl3.Text = "%";
            // 
            // spinTimeShift
            // 
            this.spinTimeShift.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinTimeShift.Location = new System.Drawing.Point(150, 26);
            this.spinTimeShift.Name = "spinTimeShift";
            this.spinTimeShift.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinTimeShift.Properties.IsFloatValue = false;
            this.spinTimeShift.Properties.Mask.EditMask = "N00";
            this.spinTimeShift.Properties.MaxValue = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.spinTimeShift.Properties.MinValue = new decimal(new int[] {
            12,
            0,
            0,
            -2147483648});
            this.spinTimeShift.Size = new System.Drawing.Size(100, 20);
            this.spinTimeShift.TabIndex = 1;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(12, 29);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(80, 13);
            this.labelControl2.TabIndex = 0;
            this.labelControl2.Text = "Сдвиг времени:";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(256, 29);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(10, 13);
            this.labelControl4.TabIndex = 2;
            this.labelControl4.Text = "ч.";
            // 
            // VspAnalysisSettingLeakControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.spinTimeShift);
            this.Controls.Add(this.spinSetPoint);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspAnalysisSettingLeakControl";
            this.Size = new System.Drawing.Size(307, 53);
            ((System.ComponentModel.ISupportInitialize)(this.spinSetPoint.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTimeShift.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
