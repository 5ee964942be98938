/*
 * Shows a users grid filling the form, only while the current client holds the Users right.
 * Loading checks that right before the grid loads its data, then subscribes to rights changes so
 * that a later revocation closes the form.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObvaTo.Data;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid;
using System.Security.Cryptography;
using DevExpress.LookAndFeel;
using Microsoft.Data.SqlClient;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspFormUsers : VspForm
    {
        private System.ComponentModel.IContainer components;
        private VspDataControlUsersGrid gridUsers;

        public VspFormUsers()
        {
            this.InitializeComponent();
        }

        protected override void OnLoadData()
        {
            // Throws when the right is denied, so the grid never loads without it.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Users);
            this.gridUsers.LoadData();
            this.SubscribeToUserRightsChanged();
        }

        protected override void OnUserRightsChanged()
        {
            // Reacts to the subscription made in OnLoadData.
            if(VspClient.Default.UserRights.Deny(UserRightEnum.Users))
                this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent does not create components, so it may still be null here.
            if(disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VspFormUsers));
            this.gridUsers = new VspDataControlUsersGrid();
            this.SuspendLayout();
            // 
            // gridUsers
            // 
            this.gridUsers.Dock = DockStyle.Fill;
            this.gridUsers.Location = new Point(0, 0);
            this.gridUsers.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gridUsers.LookAndFeel.UseWindowsXPTheme = true;
            this.gridUsers.Name = "gridUsers";
            this.gridUsers.Size = new Size(496, 239);
            this.gridUsers.TabIndex = 0;
            // 
            // VspFormUsers
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(496, 239);
            this.Controls.Add(this.gridUsers);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.LookAndFeel.Style = LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspFormUsers";
            this.Text = "Пользователи";
            this.ResumeLayout(false);
        }
    }
}
