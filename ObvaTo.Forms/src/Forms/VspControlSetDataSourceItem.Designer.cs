namespace ObvaTo.Forms.Forms
{
    partial class VspControlSetDataSourceItem
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.group = new DevExpress.XtraEditors.GroupControl();
            this.labelParam = new DevExpress.XtraEditors.LabelControl();
            this.labelValue = new DevExpress.XtraEditors.LabelControl();
            this.labelEquip = new DevExpress.XtraEditors.LabelControl();
            this.comboParam = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.equipsEdit = new VspPopupContainerEdit();
            this.comboMeasureUnit = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.textValue = new DevExpress.XtraEditors.TextEdit();
            this.checkEquip = new DevExpress.XtraEditors.CheckEdit();
            this.checkConst = new DevExpress.XtraEditors.CheckEdit();
            this.checkNone = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.group)).BeginInit();
            this.group.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboParam.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.equipsEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboMeasureUnit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEquip.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkConst.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkNone.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // group
            // 
            this.group.Controls.Add(this.labelParam);
            this.group.Controls.Add(this.labelValue);
            this.group.Controls.Add(this.labelEquip);
            this.group.Controls.Add(this.comboParam);
            this.group.Controls.Add(this.equipsEdit);
            this.group.Controls.Add(this.comboMeasureUnit);
            this.group.Controls.Add(this.textValue);
            this.group.Controls.Add(this.checkEquip);
            this.group.Controls.Add(this.checkConst);
            this.group.Controls.Add(this.checkNone);
            this.group.Dock = System.Windows.Forms.DockStyle.Fill;
            this.group.Location = new System.Drawing.Point(0, 0);
            this.group.Name = "group";
            this.group.Size = new System.Drawing.Size(598, 184);
            this.group.TabIndex = 0;
            this.group.Text = "Параметр";
            // 
            // labelParam
            // 
            this.labelParam.Location = new System.Drawing.Point(42, 159);
            this.labelParam.Name = "labelParam";
            this.labelParam.Size = new System.Drawing.Size(52, 13);
            this.labelParam.TabIndex = 8;
            this.labelParam.Text = "параметр:";
            // 
            // labelValue
            // 
            this.labelValue.Location = new System.Drawing.Point(42, 81);
            this.labelValue.Name = "labelValue";
            this.labelValue.Size = new System.Drawing.Size(51, 13);
            this.labelValue.TabIndex = 2;
            this.labelValue.Text = "значение:";
            // 
            // labelEquip
            // 
            this.labelEquip.Location = new System.Drawing.Point(42, 133);
            this.labelEquip.Name = "labelEquip";
            this.labelEquip.Size = new System.Drawing.Size(40, 13);
            this.labelEquip.TabIndex = 6;
            this.labelEquip.Text = "прибор:";
            // 
            // comboParam
            // 
            this.comboParam.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboParam.Location = new System.Drawing.Point(99, 156);
            this.comboParam.Name = "comboParam";
            this.comboParam.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboParam.Size = new System.Drawing.Size(494, 20);
            this.comboParam.TabIndex = 9;
            // 
            // equipsEdit
            // 
            this.equipsEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.equipsEdit.Location = new System.Drawing.Point(99, 130);
            this.equipsEdit.Name = "equipsEdit";
            this.equipsEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.equipsEdit.Size = new System.Drawing.Size(494, 20);
            this.equipsEdit.TabIndex = 7;
            this.equipsEdit.EditValueChanged += new System.EventHandler(this.equipsEdit_EditValueChanged);
            // 
            // comboMeasureUnit
            // 
            this.comboMeasureUnit.Location = new System.Drawing.Point(205, 78);
            this.comboMeasureUnit.Name = "comboMeasureUnit";
            this.comboMeasureUnit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboMeasureUnit.Size = new System.Drawing.Size(72, 20);
            this.comboMeasureUnit.TabIndex = 4;
            // 
            // textValue
            // 
            this.textValue.Location = new System.Drawing.Point(99, 78);
            this.textValue.Name = "textValue";
            this.textValue.Size = new System.Drawing.Size(100, 20);
            this.textValue.TabIndex = 3;
            // 
            // checkEquip
            // 
            this.checkEquip.Location = new System.Drawing.Point(5, 104);
            this.checkEquip.Name = "checkEquip";
            this.checkEquip.Properties.Caption = "Взять с прибора";
            this.checkEquip.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
            this.checkEquip.Properties.RadioGroupIndex = 0;
            this.checkEquip.Size = new System.Drawing.Size(138, 20);
            this.checkEquip.TabIndex = 5;
            this.checkEquip.TabStop = false;
            this.checkEquip.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
            // 
            // checkConst
            // 
            this.checkConst.Location = new System.Drawing.Point(5, 52);
            this.checkConst.Name = "checkConst";
            this.checkConst.Properties.Caption = "Константа";
            this.checkConst.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
            this.checkConst.Properties.RadioGroupIndex = 0;
            this.checkConst.Size = new System.Drawing.Size(138, 20);
            this.checkConst.TabIndex = 1;
            this.checkConst.TabStop = false;
            this.checkConst.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
            // 
            // checkNone
            // 
            this.checkNone.Location = new System.Drawing.Point(5, 26);
            this.checkNone.Name = "checkNone";
            this.checkNone.Properties.Caption = "Нет";
            this.checkNone.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
            this.checkNone.Properties.RadioGroupIndex = 0;
            this.checkNone.Size = new System.Drawing.Size(138, 20);
            this.checkNone.TabIndex = 0;
            this.checkNone.TabStop = false;
            this.checkNone.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
            // 
            // VspControlSetDataSourceItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.group);
            this.Name = "VspControlSetDataSourceItem";
            this.Size = new System.Drawing.Size(598, 184);
            ((System.ComponentModel.ISupportInitialize)(this.group)).EndInit();
            this.group.ResumeLayout(false);
            this.group.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboParam.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.equipsEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboMeasureUnit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEquip.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkConst.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkNone.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.GroupControl group;
        private DevExpress.XtraEditors.CheckEdit checkEquip;
        private DevExpress.XtraEditors.CheckEdit checkConst;
        private DevExpress.XtraEditors.CheckEdit checkNone;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboMeasureUnit;
        private DevExpress.XtraEditors.TextEdit textValue;
        private DevExpress.XtraEditors.LabelControl labelParam;
        private DevExpress.XtraEditors.LabelControl labelValue;
        private DevExpress.XtraEditors.LabelControl labelEquip;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboParam;
        private VspPopupContainerEdit equipsEdit;
    }
}
