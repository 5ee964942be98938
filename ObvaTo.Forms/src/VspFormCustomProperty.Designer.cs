namespace ObvaTo.Forms
{
    partial class VspFormCustomProperty
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormCustomProperty));
            this.labName = new DevExpress.XtraEditors.LabelControl();
            this.labCode = new DevExpress.XtraEditors.LabelControl();
            this.labDataType = new DevExpress.XtraEditors.LabelControl();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.checkEquip = new DevExpress.XtraEditors.CheckEdit();
            this.checkMeasureScheme = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.textName = new DevExpress.XtraEditors.TextEdit();
            this.textCode = new DevExpress.XtraEditors.TextEdit();
            this.comboDataType = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.checkList = new DevExpress.XtraEditors.CheckEdit();
            this.checkCounter = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.checkTGA = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEquip.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkMeasureScheme.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textCode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboDataType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkList.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkCounter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkTGA.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labName
            // 
            this.labName.Location = new System.Drawing.Point(16, 13);
            this.labName.Name = "labName";
            this.labName.Size = new System.Drawing.Size(77, 13);
            this.labName.TabIndex = 0;
            this.labName.Text = "Наименование:";
            // 
            // labCode
            // 
            this.labCode.Location = new System.Drawing.Point(16, 39);
            this.labCode.Name = "labCode";
            this.labCode.Size = new System.Drawing.Size(24, 13);
            this.labCode.TabIndex = 0;
            this.labCode.Text = "Код:";
            // 
            // labDataType
            // 
            this.labDataType.Location = new System.Drawing.Point(16, 65);
            this.labDataType.Name = "labDataType";
            this.labDataType.Size = new System.Drawing.Size(64, 13);
            this.labDataType.TabIndex = 0;
            this.labDataType.Text = "Тип данных:";
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.butOk);
            this.panelControl2.Controls.Add(this.butCancel);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl2.Location = new System.Drawing.Point(0, 164);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(510, 45);
            this.panelControl2.TabIndex = 7;
            // 
            // butOk
            // 
            this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Save;
            this.butOk.Location = new System.Drawing.Point(292, 10);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 0;
            this.butOk.Text = "Сохранить";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(398, 10);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 1;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // checkEquip
            // 
            this.checkEquip.Location = new System.Drawing.Point(118, 88);
            this.checkEquip.Name = "checkEquip";
            this.checkEquip.Properties.Caption = "прибор";
            this.checkEquip.Size = new System.Drawing.Size(100, 17);
            this.checkEquip.TabIndex = 3;
            // 
            // checkMeasureScheme
            // 
            this.checkMeasureScheme.Location = new System.Drawing.Point(224, 88);
            this.checkMeasureScheme.Name = "checkMeasureScheme";
            this.checkMeasureScheme.Properties.Caption = "точка учета";
            this.checkMeasureScheme.Size = new System.Drawing.Size(100, 17);
            this.checkMeasureScheme.TabIndex = 4;
            this.checkMeasureScheme.CheckedChanged += new System.EventHandler(this.checkMeasureScheme_CheckedChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(16, 90);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(68, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Тип объекта:";
            // 
            // textName
            // 
            this.textName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textName.Location = new System.Drawing.Point(118, 10);
            this.textName.Name = "textName";
            this.textName.Size = new System.Drawing.Size(380, 20);
            this.textName.TabIndex = 0;
            this.textName.EditValueChanged += new System.EventHandler(this.textName_EditValueChanged);
            // 
            // textCode
            // 
            this.textCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textCode.Location = new System.Drawing.Point(118, 36);
            this.textCode.Name = "textCode";
            this.textCode.Size = new System.Drawing.Size(380, 20);
            this.textCode.TabIndex = 1;
            // 
            // comboDataType
            // 
            this.comboDataType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboDataType.Location = new System.Drawing.Point(118, 62);
            this.comboDataType.Name = "comboDataType";
            this.comboDataType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboDataType.Size = new System.Drawing.Size(380, 20);
            this.comboDataType.TabIndex = 2;
            // 
            // checkList
            // 
            this.checkList.Location = new System.Drawing.Point(118, 111);
            this.checkList.Name = "checkList";
            this.checkList.Properties.Caption = "списки";
            this.checkList.Size = new System.Drawing.Size(100, 17);
            this.checkList.TabIndex = 5;
            // 
            // checkCounter
            // 
            this.checkCounter.Location = new System.Drawing.Point(224, 111);
            this.checkCounter.Name = "checkCounter";
            this.checkCounter.Properties.AutoWidth = true;
            this.checkCounter.Properties.Caption = "показания счетчиков";
            this.checkCounter.Size = new System.Drawing.Size(129, 17);
            this.checkCounter.TabIndex = 6;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(16, 113);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(74, 13);
            this.labelControl2.TabIndex = 0;
            this.labelControl2.Text = "Отображение:";
            // 
            // checkTGA
            // 
            this.checkTGA.Location = new System.Drawing.Point(118, 134);
            this.checkTGA.Name = "checkTGA";
            this.checkTGA.Properties.AutoWidth = true;
            this.checkTGA.Properties.Caption = "анализ температурных графиков";
            this.checkTGA.Size = new System.Drawing.Size(190, 17);
            this.checkTGA.TabIndex = 8;
            // 
            // VspFormCustomProperty
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(510, 209);
            this.Controls.Add(this.checkTGA);
            this.Controls.Add(this.comboDataType);
            this.Controls.Add(this.textCode);
            this.Controls.Add(this.textName);
            this.Controls.Add(this.checkCounter);
            this.Controls.Add(this.checkMeasureScheme);
            this.Controls.Add(this.checkList);
            this.Controls.Add(this.checkEquip);
            this.Controls.Add(this.panelControl2);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.labDataType);
            this.Controls.Add(this.labCode);
            this.Controls.Add(this.labName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormCustomProperty.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.Name = "VspFormCustomProperty";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Пользовательский параметр";
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEquip.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkMeasureScheme.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textCode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboDataType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkList.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkCounter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkTGA.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labName;
        private DevExpress.XtraEditors.LabelControl labCode;
        private DevExpress.XtraEditors.LabelControl labDataType;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.SimpleButton butOk;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        private DevExpress.XtraEditors.CheckEdit checkEquip;
        private DevExpress.XtraEditors.CheckEdit checkMeasureScheme;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.TextEdit textName;
        private DevExpress.XtraEditors.TextEdit textCode;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboDataType;
        private DevExpress.XtraEditors.CheckEdit checkList;
        private DevExpress.XtraEditors.CheckEdit checkCounter;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.CheckEdit checkTGA;
    }
}
