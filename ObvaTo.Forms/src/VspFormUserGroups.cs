/*
 * Shows a user-groups grid that fills the form. Loading checks the management right, turns on
 * admin features only for admin-group users, then watches rights changes so the form closes if
 * that right is lost.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ObvaTo.Data;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
 public class VspFormUserGroups : VspForm
 {
  private IContainer components = null;
  private VspDataControlUserGroupsGrid userGroupsGrid;

  public VspFormUserGroups()
  {
   InitializeComponent();
  }

  protected override void OnLoadData()
  {
   // Throws when the right is denied, so the grid is never loaded.
   VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.ManagementUserGroups);

   userGroupsGrid.AllowAdmin = (VspClient.Default.UserRights.UserGroup == UserGroupEnum.Admin);
   userGroupsGrid.LoadData();

   SubscribeToUserRightsChanged();
  }

  protected override void OnUserRightsChanged()
  {
   if (VspClient.Default.UserRights.Deny(UserRightEnum.ManagementUserGroups))
    Close();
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
   System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormUserGroups));
   this.userGroupsGrid = new VspDataControlUserGroupsGrid();
   this.SuspendLayout();
   // 
   // userGroupsGrid
   // 
   this.userGroupsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
   this.userGroupsGrid.ExportFileName = "Группы пользователей";
   this.userGroupsGrid.Location = new System.Drawing.Point(0, 0);
   this.userGroupsGrid.LookAndFeel.UseDefaultLookAndFeel = false;
   this.userGroupsGrid.LookAndFeel.UseWindowsXPTheme = true;
   this.userGroupsGrid.Name = "userGroupsGrid";
   this.userGroupsGrid.Size = new System.Drawing.Size(496, 239);
   this.userGroupsGrid.TabIndex = 0;
   // 
   // VspFormUserGroups
   // 
   this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
   this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
   this.ClientSize = new System.Drawing.Size(496, 239);
   this.Controls.Add(this.userGroupsGrid);
   this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormUserGroups.IconOptions.Icon")));
   this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
   this.LookAndFeel.UseDefaultLookAndFeel = false;
   this.LookAndFeel.UseWindowsXPTheme = true;
   this.Name = "VspFormUserGroups";
   this.Text = "Группы пользователей";
   this.ResumeLayout(false);
  }
 }
}
