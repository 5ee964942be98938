/*
 * Shows a single grid of custom properties filling the window. Loading first checks the
 * OpenTablesList right, then fills the grid, then subscribes to rights changes so that a later
 * denial closes the window.
 */
using System.ComponentModel;

using ObvaTo.Services.Clients;
using ObvaTo.Data;

namespace ObvaTo.Forms {
    public class VspFormCustomProperties : VspForm {
        private IContainer components = null;
        private VspControlCustomProperties gridCustomProperties;

        public VspFormCustomProperties() {
            InitializeComponent();
        }

        protected override void OnLoadData() {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.OpenTablesList);

            gridCustomProperties.LoadData();
            // This runs only after the check and the load succeed, so a denied user throws before
            // any subscription is made.
            SubscribeToUserRightsChanged();
        }

        protected override void OnUserRightsChanged() {
            if (VspClient.Default.UserRights.Deny(UserRightEnum.OpenTablesList)) { Close(); }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormCustomProperties));
            gridCustomProperties = new VspControlCustomProperties();
            SuspendLayout();
            // 
            // gridCustomProperties
            // 
            gridCustomProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            gridCustomProperties.ExportFileName = "Document";
            gridCustomProperties.Location = new System.Drawing.Point(0, 0);
            gridCustomProperties.LookAndFeel.UseDefaultLookAndFeel = false;
            gridCustomProperties.LookAndFeel.UseWindowsXPTheme = true;
            gridCustomProperties.Name = "gridCustomProperties";
            gridCustomProperties.Size = new System.Drawing.Size(476, 262);
            gridCustomProperties.TabIndex = 0;
            // 
            // VspFormCustomPropertyList
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(476, 262);
            Controls.Add(gridCustomProperties);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            Name = "VspFormCustomPropertyList";
            Text = "Пользовательские параметры";
            ResumeLayout(false);
        }
    }
}
