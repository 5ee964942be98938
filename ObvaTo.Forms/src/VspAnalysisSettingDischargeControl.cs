/*
 * Editor for the set point of discharge analysis settings, with one spin editor between two
 * labels. The host calls LoadData first, then ValidateData, and calls SaveData only after
 * validation passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public class VspAnalysisSettingDischargeControl : VspAnalysisSettingBaseControl
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.SpinEdit spinSetPoint;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl3;

        public VspAnalysisSettingDischargeControl()
        {
            InitializeComponent();

            // Clears the designer's initial value of 1, so the editor starts empty until LoadData
            // finds a value.
            spinSetPoint.EditValue = null;
        }

        public override void LoadData(IEnumerable<AnalysisSetting> settings)
        {
            IEnumerable<AnalysisSettingDischarge> analysisSettings = settings.OfType<AnalysisSettingDischarge>();
            if (analysisSettings.Count() > 0)
            {
                // A value is shown only when all discharge settings share it. For example, set
                // points 2 and 3 give two distinct values, so the editor stays empty and
                // validation makes the user enter one.
                decimal?[] setPoint = analysisSettings.Select(it => (decimal?)it.SetPoint).Distinct().ToArray();
                if (setPoint.Length == 1)
                {
                    spinSetPoint.EditValue = setPoint[0];
                }
            }
        }

        public override bool ValidateData()
        {
            // An empty editor yields null, which focuses the editor, shows a warning and blocks
            // saving.
            decimal? setPoint = (decimal?)spinSetPoint.EditValue;
            if (setPoint == null)
            {
                spinSetPoint.Focus();
                DevExpress.XtraEditors.XtraMessageBox.Show(this, "Необходимо задать порог.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        public override void SaveData(AnalysisSetting setting)
        {
            AnalysisSettingDischarge analysisSetting = setting as AnalysisSettingDischarge;
            if (analysisSetting != null)
            {
                // The unboxing cast expects a non-null value, which ValidateData guarantees.
                // Settings of any other type are left unchanged.
                analysisSetting.SetPoint = (double)(decimal)spinSetPoint.EditValue;
            }
        }

        /// <summary>
        /// Disposes the designer container when called from Dispose, then lets the base control
        /// dispose its child controls.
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
        /// Places the label at the left, the spin editor at x=150 with null input allowed and a
        /// maximum of 1000, and a unit label to its right.
        /// </summary>
        private void InitializeComponent()
        {
            this.spinSetPoint = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.spinSetPoint.Properties)).BeginInit();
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
            this.spinSetPoint.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.spinSetPoint.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinSetPoint.Properties.MaxValue = new decimal(new int[] {
            1000,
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
            this.labelControl3.Size = new System.Drawing.Size(23, 13);
            this.labelControl3.TabIndex = 2;
            this.labelControl3.Text = "раза";
            // 
            // VspAnalysisSettingDischargeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.spinSetPoint);
            this.Name = "VspAnalysisSettingDischargeControl";
            this.Size = new System.Drawing.Size(307, 27);
            ((System.ComponentModel.ISupportInitialize)(this.spinSetPoint.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
