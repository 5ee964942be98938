/*
 * A settings editor for one group of analysis settings (a minimum temperature and a maximum mass,
 * each with its unit of measure) that can be edited for several settings at once. LoadData fills
 * the unit lists and shows each value only when every loaded setting agrees on it. ValidateData
 * requires all four editors to be filled. SaveData then writes the editor values into one setting
 * at a time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public class VspAnalysisSettingNullMassControl : VspAnalysisSettingBaseControl
    {
        private System.ComponentModel.IContainer components;
        private LabelControl labelControl2;
        private LabelControl labelControl1;
        private SpinEdit spinWeight;
        private SpinEdit spinTemperature;
        private ImageComboBoxEdit comboTemperatureMU;
        private ImageComboBoxEdit comboWeightMU;
        private LabelControl labelControl3;
        private LabelControl labelControl4;

        public VspAnalysisSettingNullMassControl()
        {
            InitializeComponent();

            // The designer gives both spin editors a starting value of zero; clearing them here
            // means ValidateData rejects a field the user never filled, unless LoadData supplies a
            // value.
            spinTemperature.EditValue = null;
            spinWeight.EditValue = null;
        }

        public override void LoadData(IEnumerable<AnalysisSetting> settings)
        {
            var model = settings.OfType<AnalysisSettingNullMass>();
            // OfType drops settings of any other type, so a list with no matching settings leaves
            // the editors empty.
            if (model == null || !model.Any()) return;

            var firstSetting = model.FirstOrDefault();
            if (firstSetting != null)
            {
                // The unit choices come only from the first setting's unit group, sorted by name,
                // on the assumption that every setting in the list shares the same groups.
                if (firstSetting.TemperatureParam.CommonParam.UnitGroup != null)
                    VspCommonHelper.ForEach(firstSetting.TemperatureParam.CommonParam.UnitGroup.MeasureUnits.OrderBy(c => c.Name),
                    it => comboTemperatureMU.Properties.Items.Add(it.Name, it, -1));

                if (firstSetting.WeightParam.CommonParam.UnitGroup != null)
                    VspCommonHelper.ForEach(firstSetting.WeightParam.CommonParam.UnitGroup.MeasureUnits.OrderBy(c => c.Name),
                    it => comboWeightMU.Properties.Items.Add(it.Name, it, -1));

                // Each editor is filled only when all settings hold one common value. For example,
                // temperatures 5 and 5 give one distinct value and the editor shows 5.
                // Temperatures 5 and 7, or 5 and no value, give two distinct values and the editor
                // stays empty.
                var temperatures = model.Select(it => it.Value.Temperature.HasValue ? (decimal?)it.Value.Temperature : null).Distinct().ToArray();
                var weights = model.Select(it => it.Value.Weight.HasValue ? (decimal?)it.Value.Weight : null).Distinct().ToArray();

                // Units are compared with the type's default equality, so two unit objects count
                // as one only if Distinct treats them as equal.
                var temperatureUnits = model.Select(it => it.Value.TemperatureMeasureUnit).Distinct().ToArray();
                var weightUnits = model.Select(it => it.Value.WeightMeasureUnit).Distinct().ToArray();

                if (temperatures.Length == 1)
                    spinTemperature.EditValue = temperatures[0];
                if (weights.Length == 1)
                    spinWeight.EditValue = weights[0];

                if (temperatureUnits.Length == 1)
                    comboTemperatureMU.EditValue = temperatureUnits[0];

                if (weightUnits.Length == 1)
                    comboWeightMU.EditValue = weightUnits[0];
            }
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, which focuses the editor at
        /// fault, shows a warning and returns false.
        /// </summary>
        public override bool ValidateData()
        {
            if (spinTemperature.EditValue == null)
            {
                spinTemperature.Focus();
                XtraMessageBox.Show(this, "Необходимо задать минимальное значение температуры.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (spinWeight.EditValue == null)
            {
                spinWeight.Focus();
                XtraMessageBox.Show(this, "Необходимо задать максимальное значение массы.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // Only mass is checked for a negative value; the minimum temperature may be below
            // zero.
            if ((decimal?)spinWeight.EditValue < 0)
            {
                spinWeight.Focus();
                XtraMessageBox.Show(this, "Значение массы не может быть меньше 0.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (comboTemperatureMU.EditValue == null)
            {
                comboTemperatureMU.Focus();
                XtraMessageBox.Show(this, "Необходимо задать единицу измерения температуры.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (comboWeightMU.EditValue == null)
            {
                comboWeightMU.Focus();
                XtraMessageBox.Show(this, "Необходимо задать единицу измерения массы.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any setting that is not an AnalysisSettingNullMass is left unchanged, with no error. The
        /// cast through decimal? keeps an empty editor as null instead of throwing.
        /// </summary>
        public override void SaveData(AnalysisSetting setting)
        {
            if (setting is AnalysisSettingNullMass model)
            {
                model.Value.Temperature = (double?)(decimal?)spinTemperature.EditValue;
                model.Value.Weight = (double?)(decimal?)spinWeight.EditValue;

                model.Value.TemperatureMeasureUnit = (MeasureUnitInfo)comboTemperatureMU.EditValue;
                model.Value.WeightMeasureUnit = (MeasureUnitInfo)comboWeightMU.EditValue;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The zero values set here are cleared again by the constructor right after this method
        /// returns.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelControl2 = new LabelControl();
            this.labelControl1 = new LabelControl();
            this.spinWeight = new SpinEdit();
            this.spinTemperature = new SpinEdit();
            this.comboTemperatureMU = new ImageComboBoxEdit();
            this.comboWeightMU = new ImageComboBoxEdit();
            this.labelControl3 = new LabelControl();
            this.labelControl4 = new LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.spinWeight.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTemperature.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboTemperatureMU.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboWeightMU.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(48, 26);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(49, 13);
            this.labelControl2.TabIndex = 3;
            this.labelControl2.Text = "Масса <=";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 3);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(85, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Температура >=";
            // 
            // spinWeight
            // 
            this.spinWeight.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.spinWeight.Location = new System.Drawing.Point(150, 23);
            this.spinWeight.Name = "spinWeight";
            this.spinWeight.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.spinWeight.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinWeight.Size = new System.Drawing.Size(100, 20);
            this.spinWeight.TabIndex = 4;
            // 
            // spinTemperature
            // 
            this.spinTemperature.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.spinTemperature.Location = new System.Drawing.Point(150, 0);
            this.spinTemperature.Name = "spinTemperature";
            this.spinTemperature.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.spinTemperature.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinTemperature.Size = new System.Drawing.Size(100, 20);
            this.spinTemperature.TabIndex = 1;
            // 
            // comboTemperatureMU
            // 
            this.comboTemperatureMU.Location = new System.Drawing.Point(350, 0);
            this.comboTemperatureMU.Name = "comboTemperatureMU";
            this.comboTemperatureMU.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.comboTemperatureMU.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboTemperatureMU.Size = new System.Drawing.Size(64, 20);
            this.comboTemperatureMU.TabIndex = 2;
            // 
            // comboWeightMU
            // 
            this.comboWeightMU.Location = new System.Drawing.Point(350, 23);
            this.comboWeightMU.Name = "comboWeightMU";
            this.comboWeightMU.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.comboWeightMU.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboWeightMU.Size = new System.Drawing.Size(64, 20);
            this.comboWeightMU.TabIndex = 5;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(267, 3);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(77, 13);
            this.labelControl3.TabIndex = 6;
            this.labelControl3.Text = "Ед. измерения:";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(267, 26);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(77, 13);
            this.labelControl4.TabIndex = 7;
            this.labelControl4.Text = "Ед. измерения:";
            // 
            // VspAnalysisSettingNullMassControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.comboWeightMU);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.spinWeight);
            this.Controls.Add(this.spinTemperature);
            this.Controls.Add(this.comboTemperatureMU);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspAnalysisSettingNullMass";
            this.Size = new System.Drawing.Size(485, 52);
            ((System.ComponentModel.ISupportInitialize)(this.spinWeight.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTemperature.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboTemperatureMU.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboWeightMU.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
