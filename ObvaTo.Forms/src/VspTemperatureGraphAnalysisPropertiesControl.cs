/*
 * Edits four optional analysis thresholds for a temperature graph. Each threshold has a checkbox,
 * a spin editor capped at 100, and a unit combo whose edit value is a bool: true for percent,
 * false for °C. LoadData copies a TemperatureGraphAnalysisProperties into the editors, treating a
 * null threshold as unchecked, and then sets IsDataLoaded. SaveData builds a new properties object
 * and writes null for any unchecked threshold. The checkbox handler enables a threshold's spin and
 * combo only while its box is checked, and it only acts after LoadData has run.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public class VspTemperatureGraphAnalysisPropertiesControl : VspUserControl
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.CheckEdit checkT1more;
        private DevExpress.XtraEditors.CheckEdit checkT1less;
        private DevExpress.XtraEditors.CheckEdit checkT2more;
        private DevExpress.XtraEditors.CheckEdit checkT2less;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboT2less;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboT2more;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboT1less;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboT1more;
        private DevExpress.XtraEditors.SpinEdit spinT2less;
        private DevExpress.XtraEditors.SpinEdit spinT2more;
        private DevExpress.XtraEditors.SpinEdit spinT1less;
        private DevExpress.XtraEditors.SpinEdit spinT1more;

        public VspTemperatureGraphAnalysisPropertiesControl()
        {
            InitializeComponent();

            // Each combo gets two items whose values are booleans, false for degrees and true for
            // percent. SaveData casts EditValue straight to bool, so these item values must stay
            // booleans.
            foreach (var combo in new[] { comboT1more, comboT1less, comboT2more, comboT2less })
            {
                combo.Properties.Items.Add("°C", false, -1);
                combo.Properties.Items.Add("%", true, -1);
            }
        }

        public void LoadData(TemperatureGraphAnalysisProperties properties)
        {
            // A null threshold loads as unchecked but still fills the editors: the T1 pair
            // defaults to 3, the T2 pair to 5, and the unit defaults to percent (true).
            checkT1more.Checked = properties.T1more != null;
            spinT1more.Value = properties.T1more != null ? (decimal)properties.T1more.Value : 3M;
            comboT1more.EditValue = properties.T1more?.InPercent ?? true;

            checkT1less.Checked = properties.T1less != null;
            spinT1less.EditValue = properties.T1less != null ? (decimal)properties.T1less.Value : 3M;
            comboT1less.EditValue = properties.T1less?.InPercent ?? true;

            checkT2more.Checked = properties.T2more != null;
            spinT2more.EditValue = properties.T2more != null ? (decimal)properties.T2more.Value : 5M;
            comboT2more.EditValue = properties.T2more?.InPercent ?? true;

            checkT2less.Checked = properties.T2less != null;
            spinT2less.EditValue = properties.T2less != null ? (decimal)properties.T2less.Value : 5M;
            comboT2less.EditValue = properties.T2less?.InPercent ?? true;

            // Called directly because check_CheckedChanged ignores events until IsDataLoaded is
            // set, so the Checked assignments above do not refresh the enabled state.
            UpdateUnableControls();

            IsDataLoaded = true;
        }

        /// <summary>
        /// Accepts any input; the only limit on values is the spin editors' MaxValue of 100.
        /// </summary>
        public ValidateDataResult ValidateData()
        {
            return new ValidateDataResult(true);
        }

        /// <summary>
        /// An unchecked threshold becomes null even if its spin holds a value. For example, with
        /// checkT2more checked, the spin at 5 and the combo on percent, T2more becomes
        /// PropertyValue(5.0, true).
        /// </summary>
        public TemperatureGraphAnalysisProperties SaveData()
        {
            var properties = new TemperatureGraphAnalysisProperties()
            {
                T1more = checkT1more.Checked
                    ? new TemperatureGraphAnalysisProperties.PropertyValue((double)spinT1more.Value, (bool)comboT1more.EditValue)
                    : null,
                T1less = checkT1less.Checked
                    ? new TemperatureGraphAnalysisProperties.PropertyValue((double)spinT1less.Value, (bool)comboT1less.EditValue)
                    : null,
                T2more = checkT2more.Checked
                    ? new TemperatureGraphAnalysisProperties.PropertyValue((double)spinT2more.Value, (bool)comboT2more.EditValue)
                    : null,
                T2less = checkT2less.Checked
                    ? new TemperatureGraphAnalysisProperties.PropertyValue((double)spinT2less.Value, (bool)comboT2less.EditValue)
                    : null,
            };

            return properties;
        }

        private void check_CheckedChanged(object sender, EventArgs e)
        {
            // Skips CheckedChanged events raised before loading finishes, including those from the
            // Checked assignments inside LoadData.
            if (IsDataLoaded)
            {
                UpdateUnableControls();
            }
        }

        private void UpdateUnableControls()
        {
            // Chained assignment: both the spin and the combo take the checkbox's state.
            spinT1more.Enabled = comboT1more.Enabled = checkT1more.Checked;
            spinT1less.Enabled = comboT1less.Enabled = checkT1less.Checked;
            spinT2more.Enabled = comboT2more.Enabled = checkT2more.Checked;
            spinT2less.Enabled = comboT2less.Enabled = checkT2less.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit dispose, then defers to the base
            // control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkT1more = new DevExpress.XtraEditors.CheckEdit();
            this.checkT1less = new DevExpress.XtraEditors.CheckEdit();
            this.checkT2more = new DevExpress.XtraEditors.CheckEdit();
            this.checkT2less = new DevExpress.XtraEditors.CheckEdit();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.comboT2less = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.comboT2more = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.comboT1less = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.comboT1more = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.spinT2less = new DevExpress.XtraEditors.SpinEdit();
            this.spinT2more = new DevExpress.XtraEditors.SpinEdit();
            this.spinT1less = new DevExpress.XtraEditors.SpinEdit();
            this.spinT1more = new DevExpress.XtraEditors.SpinEdit();
            ((System.ComponentModel.ISupportInitialize)(this.checkT1more.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkT1less.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkT2more.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkT2less.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboT2less.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboT2more.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboT1less.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboT1more.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinT2less.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinT2more.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinT1less.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinT1more.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // checkT1more
            // 
            this.checkT1more.Location = new System.Drawing.Point(5, 23);
            this.checkT1more.Name = "checkT1more";
            this.checkT1more.Properties.AutoWidth = true;
            this.checkT1more.Properties.Caption = "Перегрев в подающем трубопроводе более:";
            this.checkT1more.Size = new System.Drawing.Size(250, 19);
            this.checkT1more.TabIndex = 0;
            this.checkT1more.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
            // 
            // checkT1less
            // 
            this.checkT1less.Location = new System.Drawing.Point(5, 48);
            this.checkT1less.Name = "checkT1less";
            this.checkT1less.Properties.AutoWidth = true;
            this.checkT1less.Properties.Caption = "Недогрев в подающем трубопроводе менее:";
            this.checkT1less.Size = new System.Drawing.Size(251, 19);
            this.checkT1less.TabIndex = 3;
            this.checkT1less.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
            // 
            // checkT2more
            // 
            this.checkT2more.Location = new System.Drawing.Point(5, 74);
            this.checkT2more.Name = "checkT2more";
            this.checkT2more.Properties.AutoWidth = true;
            this.checkT2more.Properties.Caption = "Перегрев в обратном трубопроводе более:";
            this.checkT2more.Size = new System.Drawing.Size(243, 19);
            this.checkT2more.TabIndex = 6;
            this.checkT2more.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
            // 
            // checkT2less
            // 
            this.checkT2less.Location = new System.Drawing.Point(5, 100);
            this.checkT2less.Name = "checkT2less";
            this.checkT2less.Properties.AutoWidth = true;
            this.checkT2less.Properties.Caption = "Недогрев в обратном трубопроводе менее:";
            this.checkT2less.Size = new System.Drawing.Size(244, 19);
            this.checkT2less.TabIndex = 9;
            this.checkT2less.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.comboT2less);
            this.groupControl1.Controls.Add(this.comboT2more);
            this.groupControl1.Controls.Add(this.comboT1less);
            this.groupControl1.Controls.Add(this.comboT1more);
            this.groupControl1.Controls.Add(this.spinT2less);
            this.groupControl1.Controls.Add(this.spinT2more);
            this.groupControl1.Controls.Add(this.spinT1less);
            this.groupControl1.Controls.Add(this.spinT1more);
            this.groupControl1.Controls.Add(this.checkT1more);
            this.groupControl1.Controls.Add(this.checkT1less);
            this.groupControl1.Controls.Add(this.checkT2more);
            this.groupControl1.Controls.Add(this.checkT2less);
            this.groupControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupControl1.Location = new System.Drawing.Point(0, 0);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(420, 130);
            this.groupControl1.TabIndex = 2;
            this.groupControl1.Text = "Критерии анализа температурного графика";
            // 
            // comboT2less
            // 
            this.comboT2less.Location = new System.Drawing.Point(334, 100);
            this.comboT2less.Name = "comboT2less";
            this.comboT2less.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboT2less.Size = new System.Drawing.Size(67, 20);
            this.comboT2less.TabIndex = 11;
            // 
            // comboT2more
            // 
            this.comboT2more.Location = new System.Drawing.Point(334, 74);
            this.comboT2more.Name = "comboT2more";
            this.comboT2more.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboT2more.Size = new System.Drawing.Size(67, 20);
            this.comboT2more.TabIndex = 8;
            // 
            // comboT1less
            // 
            this.comboT1less.Location = new System.Drawing.Point(334, 48);
            this.comboT1less.Name = "comboT1less";
            this.comboT1less.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboT1less.Size = new System.Drawing.Size(67, 20);
            this.comboT1less.TabIndex = 5;
            // 
            // comboT1more
            // 
            this.comboT1more.Location = new System.Drawing.Point(334, 23);
            this.comboT1more.Name = "comboT1more";
            this.comboT1more.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboT1more.Size = new System.Drawing.Size(67, 20);
            this.comboT1more.TabIndex = 2;
            // 
            // spinT2less
            // 
            this.spinT2less.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinT2less.Location = new System.Drawing.Point(261, 100);
            this.spinT2less.Name = "spinT2less";
            this.spinT2less.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinT2less.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.spinT2less.Size = new System.Drawing.Size(67, 20);
            this.spinT2less.TabIndex = 10;
            // 
            // spinT2more
            // 
            this.spinT2more.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinT2more.Location = new System.Drawing.Point(261, 74);
            this.spinT2more.Name = "spinT2more";
            this.spinT2more.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinT2more.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.spinT2more.Size = new System.Drawing.Size(67, 20);
            this.spinT2more.TabIndex = 7;
            // 
            // spinT1less
            // 
            this.spinT1less.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinT1less.Location = new System.Drawing.Point(261, 48);
            this.spinT1less.Name = "spinT1less";
            this.spinT1less.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinT1less.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.spinT1less.Size = new System.Drawing.Size(67, 20);
            this.spinT1less.TabIndex = 4;
            // 
            // spinT1more
            // 
            this.spinT1more.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinT1more.Location = new System.Drawing.Point(261, 23);
            this.spinT1more.Name = "spinT1more";
            this.spinT1more.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinT1more.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.spinT1more.Size = new System.Drawing.Size(67, 20);
            this.spinT1more.TabIndex = 1;
            // 
            // VspTemperatureGraphAnalysisPropertiesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.groupControl1);
            this.Name = "VspTemperatureGraphAnalysisPropertiesControl";
            this.Size = new System.Drawing.Size(420, 130);
            ((System.ComponentModel.ISupportInitialize)(this.checkT1more.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkT1less.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkT2more.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkT2less.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.comboT2less.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboT2more.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboT1less.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboT1more.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinT2less.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinT2more.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinT1less.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinT1more.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
