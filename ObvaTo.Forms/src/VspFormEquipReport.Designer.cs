namespace ObvaTo.Forms
{
    partial class VspFormEquipReport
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(VspFormEquipReport));
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.reportEdit = new VspPopupContainerEdit();
            this.labelReportTable = new DevExpress.XtraEditors.LabelControl();
            this.checkDataSourceHour = new DevExpress.XtraEditors.CheckEdit();
            this.checkDataSourceDay = new DevExpress.XtraEditors.CheckEdit();
            this.checkDataSourceMonth = new DevExpress.XtraEditors.CheckEdit();
            this.labelPollDataRead = new DevExpress.XtraEditors.LabelControl();
            this.labelSeason = new DevExpress.XtraEditors.LabelControl();
            this.checkSummer = new DevExpress.XtraEditors.CheckEdit();
            this.checkWinter = new DevExpress.XtraEditors.CheckEdit();
            this.comboReportTableInfo = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.checkOrientationLandscape = new DevExpress.XtraEditors.CheckEdit();
            this.checkOrientationPortrait = new DevExpress.XtraEditors.CheckEdit();
            this.labelOrientation = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.reportEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDataSourceHour.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDataSourceDay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDataSourceMonth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSummer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkWinter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboReportTableInfo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOrientationLandscape.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOrientationPortrait.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 12);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(89, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Отчетная форма:";
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.butOk);
            this.panelControl2.Controls.Add(this.butCancel);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl2.Location = new System.Drawing.Point(0, 148);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(584, 45);
            this.panelControl2.TabIndex = 14;
            // 
            // butOk
            // 
            this.butOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.butOk.Image = global::ObvaTo.Forms.Properties.Resources.Action_Save;
            this.butOk.Location = new System.Drawing.Point(366, 10);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 0;
            this.butOk.Text = "Сохранить";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(472, 10);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 1;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // reportEdit
            // 
            this.reportEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.reportEdit.Location = new System.Drawing.Point(110, 9);
            this.reportEdit.Name = "reportEdit";
            this.reportEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.reportEdit.Size = new System.Drawing.Size(462, 20);
            this.reportEdit.TabIndex = 1;
            this.reportEdit.EditValueChanged += new System.EventHandler(this.reportEdit_EditValueChanged);
            // 
            // labelReportTable
            // 
            this.labelReportTable.Location = new System.Drawing.Point(12, 38);
            this.labelReportTable.Name = "labelReportTable";
            this.labelReportTable.Size = new System.Drawing.Size(44, 13);
            this.labelReportTable.TabIndex = 2;
            this.labelReportTable.Text = "Шаблон:";
            // 
            // checkDataSourceHour
            // 
            this.checkDataSourceHour.Location = new System.Drawing.Point(140, 88);
            this.checkDataSourceHour.Name = "checkDataSourceHour";
            this.checkDataSourceHour.Properties.AutoWidth = true;
            this.checkDataSourceHour.Properties.Caption = "часовые архивы";
            this.checkDataSourceHour.Size = new System.Drawing.Size(104, 17);
            this.checkDataSourceHour.TabIndex = 8;
            this.checkDataSourceHour.Tag = "pollDataProperties";
            // 
            // checkDataSourceDay
            // 
            this.checkDataSourceDay.Location = new System.Drawing.Point(262, 89);
            this.checkDataSourceDay.Name = "checkDataSourceDay";
            this.checkDataSourceDay.Properties.AutoWidth = true;
            this.checkDataSourceDay.Properties.Caption = "суточные архивы";
            this.checkDataSourceDay.Size = new System.Drawing.Size(110, 17);
            this.checkDataSourceDay.TabIndex = 9;
            this.checkDataSourceDay.Tag = "pollDataProperties";
            // 
            // checkDataSourceMonth
            // 
            this.checkDataSourceMonth.Location = new System.Drawing.Point(388, 89);
            this.checkDataSourceMonth.Name = "checkDataSourceMonth";
            this.checkDataSourceMonth.Properties.AutoWidth = true;
            this.checkDataSourceMonth.Properties.Caption = "месячные архивы";
            this.checkDataSourceMonth.Size = new System.Drawing.Size(110, 17);
            this.checkDataSourceMonth.TabIndex = 10;
            this.checkDataSourceMonth.Tag = "pollDataProperties";
            // 
            // labelPollDataRead
            // 
            this.labelPollDataRead.Location = new System.Drawing.Point(12, 90);
            this.labelPollDataRead.Name = "labelPollDataRead";
            this.labelPollDataRead.Size = new System.Drawing.Size(44, 13);
            this.labelPollDataRead.TabIndex = 7;
            this.labelPollDataRead.Tag = "pollDataProperties";
            this.labelPollDataRead.Text = "Данные:";
            // 
            // labelSeason
            // 
            this.labelSeason.Location = new System.Drawing.Point(12, 116);
            this.labelSeason.Name = "labelSeason";
            this.labelSeason.Size = new System.Drawing.Size(85, 13);
            this.labelSeason.TabIndex = 11;
            this.labelSeason.Tag = "pollDataProperties";
            this.labelSeason.Text = "Режимы работы:";
            // 
            // checkSummer
            // 
            this.checkSummer.Location = new System.Drawing.Point(262, 114);
            this.checkSummer.Name = "checkSummer";
            this.checkSummer.Properties.AutoWidth = true;
            this.checkSummer.Properties.Caption = "межотопительный";
            this.checkSummer.Size = new System.Drawing.Size(114, 17);
            this.checkSummer.TabIndex = 13;
            this.checkSummer.Tag = "pollDataProperties";
            // 
            // checkWinter
            // 
            this.checkWinter.Location = new System.Drawing.Point(140, 114);
            this.checkWinter.Name = "checkWinter";
            this.checkWinter.Properties.AutoWidth = true;
            this.checkWinter.Properties.Caption = "отопительный";
            this.checkWinter.Size = new System.Drawing.Size(94, 17);
            this.checkWinter.TabIndex = 12;
            this.checkWinter.Tag = "pollDataProperties";
            // 
            // comboReportTableInfo
            // 
            this.comboReportTableInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboReportTableInfo.Location = new System.Drawing.Point(110, 35);
            this.comboReportTableInfo.Name = "comboReportTableInfo";
            this.comboReportTableInfo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboReportTableInfo.Size = new System.Drawing.Size(462, 20);
            this.comboReportTableInfo.TabIndex = 3;
            this.comboReportTableInfo.EditValueChanged += new System.EventHandler(this.comboReportTableInfo_EditValueChanged);
            // 
            // checkOrientationLandscape
            // 
            this.checkOrientationLandscape.Location = new System.Drawing.Point(140, 62);
            this.checkOrientationLandscape.Name = "checkOrientationLandscape";
            this.checkOrientationLandscape.Properties.AutoWidth = true;
            this.checkOrientationLandscape.Properties.Caption = "альбомная";
            this.checkOrientationLandscape.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkOrientationLandscape.Properties.RadioGroupIndex = 0;
            this.checkOrientationLandscape.Size = new System.Drawing.Size(74, 17);
            this.checkOrientationLandscape.TabIndex = 5;
            this.checkOrientationLandscape.TabStop = false;
            this.checkOrientationLandscape.Tag = "pollDataProperties";
            // 
            // checkOrientationPortrait
            // 
            this.checkOrientationPortrait.Location = new System.Drawing.Point(262, 62);
            this.checkOrientationPortrait.Name = "checkOrientationPortrait";
            this.checkOrientationPortrait.Properties.AutoWidth = true;
            this.checkOrientationPortrait.Properties.Caption = "книжная";
            this.checkOrientationPortrait.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkOrientationPortrait.Properties.RadioGroupIndex = 0;
            this.checkOrientationPortrait.Size = new System.Drawing.Size(64, 17);
            this.checkOrientationPortrait.TabIndex = 6;
            this.checkOrientationPortrait.TabStop = false;
            this.checkOrientationPortrait.Tag = "pollDataProperties";
            // 
            // labelOrientation
            // 
            this.labelOrientation.Location = new System.Drawing.Point(12, 64);
            this.labelOrientation.Name = "labelOrientation";
            this.labelOrientation.Size = new System.Drawing.Size(118, 13);
            this.labelOrientation.TabIndex = 4;
            this.labelOrientation.Tag = "pollDataProperties";
            this.labelOrientation.Text = "Ориентация страницы:";
            // 
            // VspFormEquipReport
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(584, 193);
            this.Controls.Add(this.comboReportTableInfo);
            this.Controls.Add(this.checkWinter);
            this.Controls.Add(this.checkOrientationPortrait);
            this.Controls.Add(this.checkOrientationLandscape);
            this.Controls.Add(this.checkDataSourceHour);
            this.Controls.Add(this.checkSummer);
            this.Controls.Add(this.checkDataSourceDay);
            this.Controls.Add(this.labelSeason);
            this.Controls.Add(this.checkDataSourceMonth);
            this.Controls.Add(this.labelOrientation);
            this.Controls.Add(this.labelPollDataRead);
            this.Controls.Add(this.reportEdit);
            this.Controls.Add(this.panelControl2);
            this.Controls.Add(this.labelReportTable);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 150);
            this.Name = "VspFormEquipReport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Отчет на прибор";
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.reportEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDataSourceHour.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDataSourceDay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDataSourceMonth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSummer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkWinter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboReportTableInfo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOrientationLandscape.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOrientationPortrait.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.SimpleButton butOk;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        private VspPopupContainerEdit reportEdit;
        private DevExpress.XtraEditors.LabelControl labelReportTable;
        private DevExpress.XtraEditors.CheckEdit checkDataSourceHour;
        private DevExpress.XtraEditors.CheckEdit checkDataSourceDay;
        private DevExpress.XtraEditors.CheckEdit checkDataSourceMonth;
        private DevExpress.XtraEditors.LabelControl labelPollDataRead;
        private DevExpress.XtraEditors.LabelControl labelSeason;
        private DevExpress.XtraEditors.CheckEdit checkSummer;
        private DevExpress.XtraEditors.CheckEdit checkWinter;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboReportTableInfo;
        private DevExpress.XtraEditors.CheckEdit checkOrientationLandscape;
        private DevExpress.XtraEditors.CheckEdit checkOrientationPortrait;
        private DevExpress.XtraEditors.LabelControl labelOrientation;
    }
}
