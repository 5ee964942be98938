namespace ObvaTo.Forms
{
    partial class VspAnalysisSettingOutOfSetPointControl
    {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть установлен; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.spinLo = new DevExpress.XtraEditors.SpinEdit();
            this.comboMU = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.spinHi = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.spinLo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboMU.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinHi.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // spinLo
            // 
            this.spinLo.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinLo.Location = new System.Drawing.Point(150, 0);
            this.spinLo.Name = "spinLo";
            this.spinLo.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.spinLo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinLo.Size = new System.Drawing.Size(100, 20);
            this.spinLo.TabIndex = 1;
            // 
            // comboMU
            // 
            this.comboMU.Location = new System.Drawing.Point(150, 52);
            this.comboMU.Name = "comboMU";
            this.comboMU.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.comboMU.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboMU.Size = new System.Drawing.Size(100, 20);
            this.comboMU.TabIndex = 5;
            // 
            // spinHi
            // 
            this.spinHi.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinHi.Location = new System.Drawing.Point(150, 26);
            this.spinHi.Name = "spinHi";
            this.spinHi.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.spinHi.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinHi.Size = new System.Drawing.Size(100, 20);
            this.spinHi.TabIndex = 3;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 3);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(18, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "От:";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(12, 29);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(18, 13);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "До:";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(12, 55);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(103, 13);
            this.labelControl3.TabIndex = 4;
            this.labelControl3.Text = "Единица измерения:";
            // 
            // VspAnalysisSettingOutOfSetPointControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.spinHi);
            this.Controls.Add(this.spinLo);
            this.Controls.Add(this.comboMU);
            this.Name = "VspAnalysisSettingOutOfSetPointControl";
            this.Size = new System.Drawing.Size(266, 75);
            ((System.ComponentModel.ISupportInitialize)(this.spinLo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboMU.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinHi.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.SpinEdit spinLo;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboMU;
        private DevExpress.XtraEditors.SpinEdit spinHi;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
    }
}
