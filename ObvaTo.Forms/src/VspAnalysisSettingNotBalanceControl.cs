/*
 * Editor for the allowed imbalance value of not-balance analysis settings, shown as a percentage
 * with a spin editor capped at 10. Like the other setting controls, it loads values, validates
 * that one is set and writes it into each setting passed to SaveData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public class VspAnalysisSettingNotBalanceControl : VspAnalysisSettingBaseControl
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.SpinEdit spinValue;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;

        public VspAnalysisSettingNotBalanceControl()
        {
            InitializeComponent();

            // Clears the designer's initial value of 0, so a missing value can be told apart from
            // a real zero.
            spinValue.EditValue = null;
        }

        public override void LoadData(IEnumerable<AnalysisSetting> settings)
        {
            IEnumerable<AnalysisSettingNotBalance> analysisSettings = settings.OfType<AnalysisSettingNotBalance>();
            if (analysisSettings.Count() > 0)
            {
                // The editor is filled only when every not-balance setting has the same value. For
                // example, values 5 and 5 collapse to one value, 5, which is shown, while 5 and 7
                // leave the editor empty.
                decimal[] values = analysisSettings.Select(it => (decimal)it.Value).Distinct().ToArray();
                if (values.Length == 1)
                {
                    spinValue.Value = values[0];
                }
            }
        }

        public override bool ValidateData()
        {
            // A null EditValue means nothing was entered or loaded, so saving is blocked with a
            // warning and focus moves to the editor.
            if (spinValue.EditValue == null)
            {
                spinValue.Focus();
                DevExpress.XtraEditors.XtraMessageBox.Show(this, "Необходимо задать значение.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        public override void SaveData(AnalysisSetting setting)
        {
            AnalysisSettingNotBalance analysisSetting = setting as AnalysisSettingNotBalance;
            if (analysisSetting != null)
            {
                // The decimal editor value is converted to the setting's double. Settings of other
                // types are skipped.
                analysisSetting.Value = (double)spinValue.Value;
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
        /// Places the label at the left, the spin editor at x=150 with a maximum of 10, and a
        /// percent label to its right.
        /// </summary>
        private void InitializeComponent()
        {
            this.spinValue = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.spinValue.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // spinValue
            // 
            this.spinValue.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinValue.Location = new System.Drawing.Point(150, 0);
            this.spinValue.Name = "spinValue";
            this.spinValue.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinValue.Properties.MaxValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spinValue.Size = new System.Drawing.Size(100, 20);
            this.spinValue.TabIndex = 1;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 3);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(117, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Допустимый небаланс:";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(256, 3);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(11, 13);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "%";
            // 
            // VspAnalysisSettingNotBalanceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.spinValue);
            this.Name = "VspAnalysisSettingNotBalanceControl";
            this.Size = new System.Drawing.Size(281, 28);
            ((System.ComponentModel.ISupportInitialize)(this.spinValue.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
