/*
 * Shows report file name templates in a grid that fills the window, but only for users who hold
 * the report templates parameter right. The grid's data loads when the form loads, and the form
 * closes itself if that right is later withdrawn.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Data;
using ObvaTo.Forms.Properties;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspFormReportFileNameTemplates : VspForm
    {
        private IContainer components;

        protected override void OnLoadData()
        {
            // Checked before LoadData, so a denied user never triggers the grid's data load.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.ParametersReportTemplates);

            gridReportFileNameTemplates.LoadData();

            // Subscribing only after a successful load lets OnUserRightsChanged close the open
            // form when the right is revoked.
            SubscribeToUserRightsChanged();
        }

        protected override void OnUserRightsChanged()
        {
            if (VspClient.Default.UserRights.Deny(UserRightEnum.ParametersReportTemplates))
                Close();
        }

        private VspControlReportFileNameTemplates gridReportFileNameTemplates;

        public VspFormReportFileNameTemplates()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources =
                new ComponentResourceManager(typeof(VspFormReportFileNameTemplates));
            this.gridReportFileNameTemplates = new VspControlReportFileNameTemplates();
            this.SuspendLayout();

            this.gridReportFileNameTemplates.Dock = DockStyle.Fill;
            this.gridReportFileNameTemplates.ExportFileName = "Document";
            this.gridReportFileNameTemplates.Location = new System.Drawing.Point(0, 0);
            this.gridReportFileNameTemplates.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gridReportFileNameTemplates.LookAndFeel.UseWindowsXPTheme = true;
            this.gridReportFileNameTemplates.Name = "gridReportFileNameTemplates";
            this.gridReportFileNameTemplates.Size = new System.Drawing.Size(582, 294);
            this.gridReportFileNameTemplates.TabIndex = 0;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(582, 294);
            this.Controls.Add(this.gridReportFileNameTemplates);
            this.IconOptions.Image = Resources.NameTemplate;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = nameof(VspFormReportFileNameTemplates);
            this.Text = "Шаблоны имен файлов отчетов";
            this.ResumeLayout(false);
        }
    }
}
