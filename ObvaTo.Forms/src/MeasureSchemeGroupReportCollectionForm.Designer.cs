namespace ObvaTo.Forms
{
    partial class MeasureSchemeGroupReportCollectionForm
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasureSchemeGroupReportCollectionForm));
            butOk = new global::DevExpress.XtraEditors.SimpleButton();
            butCancel = new global::DevExpress.XtraEditors.SimpleButton();
            panelControl2 = new global::DevExpress.XtraEditors.PanelControl();
            msReports = new VspMeasureSchemeReportsControl();
            ((System.ComponentModel.ISupportInitialize)panelControl2).BeginInit();
            panelControl2.SuspendLayout();
            SuspendLayout();
            // 
            // butOk
            // 
            butOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            butOk.ImageOptions.Image = Properties.Resources.Action_Save;
            butOk.Location = new System.Drawing.Point(583, 14);
            butOk.Name = "butOk";
            butOk.Size = new System.Drawing.Size(100, 23);
            butOk.TabIndex = 2;
            butOk.Text = "Сохранить";
            butOk.Click += butOk_Click;
            // 
            // butCancel
            // 
            butCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            butCancel.ImageOptions.Image = Properties.Resources.Action_Cancel;
            butCancel.Location = new System.Drawing.Point(689, 14);
            butCancel.Name = "butCancel";
            butCancel.Size = new System.Drawing.Size(100, 23);
            butCancel.TabIndex = 3;
            butCancel.Text = "Отмена";
            butCancel.Click += butCancel_Click;
            // 
            // panelControl2
            // 
            panelControl2.Controls.Add(butOk);
            panelControl2.Controls.Add(butCancel);
            panelControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            panelControl2.Location = new System.Drawing.Point(0, 401);
            panelControl2.Name = "panelControl2";
            panelControl2.Size = new System.Drawing.Size(800, 49);
            panelControl2.TabIndex = 8;
            // 
            // msReports
            // 
            msReports.Dock = System.Windows.Forms.DockStyle.Fill;
            msReports.ExportFileName = "Document";
            msReports.Location = new System.Drawing.Point(0, 0);
            msReports.LookAndFeel.UseDefaultLookAndFeel = false;
            msReports.LookAndFeel.UseWindowsXPTheme = true;
            msReports.Name = "msReports";
            msReports.Size = new System.Drawing.Size(800, 401);
            msReports.TabIndex = 9;
            // 
            // MeasureSchemeGroupReportCollectionForm
            // 
            AcceptButton = butOk;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            CancelButton = butCancel;
            ClientSize = new System.Drawing.Size(800, 450);
            Controls.Add(msReports);
            Controls.Add(panelControl2);
            IconOptions.Icon = ((System.Drawing.Icon)resources.GetObject("MeasureSchemeGroupReportCollectionForm.IconOptions.Icon"));
            IconOptions.Image = ((System.Drawing.Image)resources.GetObject("MeasureSchemeGroupReportCollectionForm.IconOptions.Image"));
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            Name = "MeasureSchemeGroupReportCollectionForm";
            Text = "Отчетные формы для точек учета";
            ((System.ComponentModel.ISupportInitialize)panelControl2).EndInit();
            panelControl2.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton butOk;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        private global::DevExpress.XtraEditors.PanelControl panelControl2;
        private VspMeasureSchemeReportsControl msReports;
    }
}
