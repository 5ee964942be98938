/*
 * Shows one docked VspMeasureSchemesSeasonsControl grid in a data form that requires the
 * program-schemes assignment right. Loading checks that right, sets the grid's OnlySuggest flag,
 * loads the grid, names its exports after the form caption, then subscribes to rights changes so
 * the form can close itself later.
 */
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspFormMeasureSchemesSeasons : VspDataForm
    {
        private IContainer components = null;

        private VspMeasureSchemesSeasonsControl grid;


        public VspFormMeasureSchemesSeasons()
        {
            InitializeComponent();
        }


        protected override void OnLoadData()
        {
            // Throws when the user lacks the right, so the grid never loads.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.GallezaLiteProgramSchemesAssignment);

            // OnlySuggest is on only when the form parameters contain the string "OnlySuggest".
            grid.OnlySuggest = Params.Objects.Any(it => object.Equals(it, nameof(grid.OnlySuggest)));
            grid.LoadData();
            // Replaces the designer default "Document", so exported files take the form's caption.
            grid.ExportFileName = Text;
            // Reached only after the rights check above passes, so a denied load never subscribes.
            SubscribeToUserRightsChanged();
        }

        protected override void OnUserRightsChanged()
        {
            // Closes the open form as soon as the right is revoked.
            if (VspClient.Default.UserRights.Deny(UserRightEnum.GallezaLiteProgramSchemesAssignment))
            {
                Close();
            }
        }

        protected override void OnFormFound()
        {
            // A form that is found again refreshes its existing grid instead of running OnLoadData
            // again.
            grid.UpdateData();
        }

        /// <summary>
        /// Any parameters match, so OnlySuggest never tells instances apart.
        /// </summary>
        protected override bool OnIsSuch(VspFormParams otherFormParams)
        {
            return true;
        }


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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormMeasureSchemesSeasons));
            this.grid = new ObvaTo.Forms.VspMeasureSchemesSeasonsControl();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.ExportFileName = "Document";
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.LookAndFeel.UseDefaultLookAndFeel = false;
            this.grid.LookAndFeel.UseWindowsXPTheme = true;
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(800, 450);
            this.grid.TabIndex = 0;
            // 
            // VspFormMeasureSchemesSeasons
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.grid);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormMeasureSchemesSeasons.IconOptions.Icon")));
            this.IconOptions.Image = global::ObvaTo.Forms.Properties.Resources.Seasons;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspFormMeasureSchemesSeasons";
            this.Text = "Режимы работы точек учета";
            this.ResumeLayout(false);

        }
    }
}
