/*
 * Runs the login dialog for the application service. OnLoadData loads the shared client
 * configuration, adds a localhost entry if none exists, and fills the server and user lists.
 * butOK_Click validates the fields, builds connection settings and disables the form. It then
 * hands those settings to workerConnect, which connects the shared VspClient.Default on a
 * background thread. workerConnect_Complete either reports the failure (switching to a
 * password-change layout when the server demands one) or merges the server and user back into the
 * configuration, saves it, checks the product version, and closes with OK and Params.Result set.
 * Layout is computed by hand: UpdateDopLayout and the password-change methods move controls and
 * resize the client area relative to their current positions.
 */
using System;
using System.Linq;

using DevExpress.XtraEditors.Controls;

using ObvaTo.Data;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Modal login form whose only successful outcome is DialogResult.OK together with a non-null
    /// Params.Result.
    /// </summary>
    public class VspFormSystemEnter : VspForm
    {
        private DevExpress.XtraEditors.SimpleButton butOK;

        private DevExpress.XtraEditors.SimpleButton butCancel;

        private DevExpress.XtraEditors.MarqueeProgressBarControl progressBar1;

        private DevExpress.XtraEditors.SpinEdit numConnectPort;

        private DevExpress.XtraEditors.LabelControl labelControl3;

        private DevExpress.XtraEditors.LabelControl labelControl2;

        private DevExpress.XtraEditors.LabelControl labelControl1;

        private DevExpress.XtraEditors.SpinEdit numConnectTimeOut;

        private DevExpress.XtraEditors.TextEdit textPassword;

        private DevExpress.XtraEditors.CheckEdit checkPassword;

        private DevExpress.XtraEditors.SimpleButton butDop;

        private DevExpress.XtraEditors.ComboBoxEdit comboServer;

        private DevExpress.XtraEditors.ComboBoxEdit comboUser;

        private DevExpress.XtraEditors.LabelControl labelControl4;

        private DevExpress.XtraEditors.LabelControl label2;

        private DevExpress.XtraEditors.LabelControl label3;

        private DevExpress.XtraEditors.PictureEdit pictureEdit1;

        private DevExpress.XtraEditors.GroupControl groupDop;

        private DevExpress.XtraEditors.CheckEdit checkAutoLogon;

        /// <summary>
        /// Password policy sent by the server when it demands a password change; while null,
        /// ValidateNewPassword checks only that the two entries match.
        /// </summary>
        private AccountValidationSettings accountValidationSettings = null;
        /// <summary>
        /// Control that had focus when OK was pressed, so focus can return to it after a failed or
        /// cancelled connect.
        /// </summary>
        private System.Windows.Forms.Control lastActiveControl = null;

        private DevExpress.XtraEditors.GroupControl newPwGroup;

        private DevExpress.XtraEditors.LabelControl newPwLabel2;

        private DevExpress.XtraEditors.TextEdit newPwEdit2;

        private DevExpress.XtraEditors.LabelControl newPwLabel1;

        private DevExpress.XtraEditors.TextEdit newPwEdit1;

        public VspFormSystemEnter()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Order matters here: the configuration must be loaded before the localhost check, and the
        /// combo items must exist before the last host can be selected. The layout and enabled
        /// state are applied last.
        /// </summary>
        protected override void OnLoadData()
        {
            this.Text = VspFormManager.AppCaptionName;

            // Defaults only; comboServer_SelectedIndexChanged overwrites both with the selected
            // connection's saved port and timeout.
            this.numConnectPort.Value = 5511;
            this.numConnectTimeOut.Value = 5;

            // Kept for GetCurrentDomainUserFullName, which adds the signed-in domain user to the
            // user list.
            this.currentOsUserInfo = OsUserInfo.Collect();
            VspGlobal.ClientConfiguration.Load();

            // On first run there is no localhost entry, so one is built with a single default user
            // and made the last host. It lives only in memory until a successful login saves the
            // configuration.
            if (!VspGlobal.ClientConfiguration.Connections.TryGetValue(
                "localhost",
                out VspClientConfigurationConnection localConnectionInfo))
            {
                localConnectionInfo = new VspClientConfigurationConnection()
                {
                    Name = "localhost",
                    Address = "127.0.0.1",
                };

                var user = new VspClientConfigurationConnectionUser() { Name = "admin", Password = "admin", };
                localConnectionInfo.Users.Add(user);
                localConnectionInfo.LastUserName = user.Name;

                VspGlobal.ClientConfiguration.Connections.Add(localConnectionInfo.Name, localConnectionInfo);
                VspGlobal.ClientConfiguration.LastHostName = localConnectionInfo.Name;
            }

            // In the admin application the last host is always forced to localhost, and SetEnabled
            // keeps comboServer disabled, so this build can only use the local entry.
            if (VspGlobal.ApplicationType == VspApplicationEnum.VSPTSAdmin)
            {
                VspGlobal.ClientConfiguration.LastHostName = localConnectionInfo.Name;

                this.pictureEdit1.SvgImageSize = this.pictureEdit1.Size = new System.Drawing.Size(48, 48);
                this.pictureEdit1.SvgImage = ObvaTo.Forms.Properties.Resources.Common_SecurityKey;

                this.butCancel.ImageOptions.SvgImageSize = this.butOK.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
                this.butOK.ImageOptions.SvgImage = Properties.Resources.Common_Ok;
                this.butCancel.ImageOptions.SvgImage = Properties.Resources.Common_Cancel;

            }
            // The items are connection objects rather than strings. That is why butOK_Click can
            // read Address from SelectedItem, while typed text falls back to being used as the
            // address itself.
            this.comboServer.Properties.Items.AddRange(VspGlobal.ClientConfiguration.Connections.Values.OrderBy(c => c.Name).ToArray());
            if (!string.IsNullOrWhiteSpace(VspGlobal.ClientConfiguration.LastHostName))
            {
                if (VspGlobal.ClientConfiguration.Connections.TryGetValue(VspGlobal.ClientConfiguration.LastHostName,
                    out VspClientConfigurationConnection lastConnectionInfo))
                {
                    this.comboServer.SelectedItem = lastConnectionInfo;

                    // LastUserName is matched case-insensitively and only against users saved for
                    // that connection; an unknown name leaves the user box unselected.
                    var user = lastConnectionInfo.Users.FirstOrDefault(c => c.Name.EqualCompareIC(lastConnectionInfo.LastUserName));
                    if (user != null)
                        this.comboUser.SelectedItem = user.Name;

                }
            }
            // Auto-logon is restored only if the remember-password box ended up checked.
            if (this.checkPassword.Checked && VspGlobal.ClientConfiguration.AutoLogon)
                this.checkAutoLogon.Checked = true;

            // Called exactly once with false because the designer places groupDop as visible
            // space. The shift is -(65+4) = -69, so comboUser moves from 104 to 35 and
            // checkPassword from 156 to 87. The progress bar then sits at 87+17+4 = 108, and the
            // client height becomes 108+16+48 = 172.
            UpdateDopLayout(false);
            SetEnabled(true);
            
            // force bypasses the IsDataLoaded guard so the auto-logon rule is applied during
            // loading too.
            this.UpdateCheckPasswords(true);
        }

        /// <summary>
        /// Puts focus on the first empty field: server, then user, otherwise password.
        /// </summary>
        private void VspFormSystemEnter_Shown(object sender, EventArgs e)
        {
            if (this.comboServer.SelectedItem == null)
            {
                this.comboServer.Focus();
            }
            else
            {
                if (this.comboUser.SelectedItem == null)
                {
                    this.comboUser.Focus();
                }
                else
                {
                    this.textPassword.Focus();
                    if (!string.IsNullOrWhiteSpace(this.textPassword.Text))
                        this.textPassword.Select(this.textPassword.Text.Length, this.textPassword.Text.Length);
                }
            }
        }

        private OsUserInfo currentOsUserInfo = null;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Returns an empty string when no OS info or no domain was collected, so callers need not
        /// test for null.
        /// </summary>
        private string GetCurrentDomainUserFullName()
        {
            if (this.currentOsUserInfo == null || string.IsNullOrWhiteSpace(this.currentOsUserInfo.CurrentDomain)) return string.Empty;
            else return UserNameInfo.GetUserFullName(this.currentOsUserInfo.CurrentDomain, this.currentOsUserInfo.UserName);
        }

        /// <summary>
        /// Rebuilds the user list for the connection whose name equals the combo's text, clearing
        /// the password first. The user is chosen in this order: the connection's LastUserName,
        /// then the user typed before the switch, then the first item. The final direct call loads
        /// that user's saved password. Text that matches no saved connection leaves the list empty.
        /// </summary>
        private void comboServer_SelectedIndexChanged(object sender, EventArgs e)
        {
            var userText = this.comboUser.Text;
            this.comboUser.Properties.Items.Clear();
            this.comboUser.SelectedItem = null;
            this.textPassword.Text = "";
            if (VspGlobal.ClientConfiguration.Connections.TryGetValue(this.comboServer.Text,
                out VspClientConfigurationConnection connection))
            {
                this.numConnectPort.Value = connection.Port;
                this.numConnectTimeOut.Value = connection.ConnectTimeOut;
                this.comboUser.Properties.Items.AddRange(
                    (from c in connection.Users orderby c.Name select c.Name)
                     .ToArray());

                var currentDomainUser = this.GetCurrentDomainUserFullName();
                if (currentDomainUser != null && !string.IsNullOrWhiteSpace(currentDomainUser))
                {
                    // The domain user is added only if no saved user already has that name
                    // case-insensitively; it carries no stored password.
                    if (!(from c in this.comboUser.Properties.Items.Cast<string>()
                          where c.CompareIC(currentDomainUser) == 0 select c).Any())
                        this.comboUser.Properties.Items.Add(currentDomainUser);
                }

                if (!string.IsNullOrWhiteSpace(connection.LastUserName) && this.comboUser.Properties.Items.Contains(connection.LastUserName))
                    this.comboUser.SelectedItem = connection.LastUserName;
                else if (this.comboUser.Properties.Items.Contains(userText))
                    this.comboUser.SelectedItem = userText;
                else if (this.comboUser.Properties.Items.Count > 0)
                    this.comboUser.SelectedIndex = 0;
                this.comboUser_SelectedIndexChanged(null, null);
            }
        }

        /// <summary>
        /// Wired to EditValueChanged. The password box needs a user, and OK needs both a server and
        /// a user.
        /// </summary>
        private void comboUser_TextChanged(object sender, EventArgs e)
        {
            this.textPassword.Enabled = !string.IsNullOrWhiteSpace(this.comboUser.Text);
            this.butOK.Enabled = !string.IsNullOrWhiteSpace(this.comboServer.Text) && !string.IsNullOrWhiteSpace(this.comboUser.Text);
        }

        /// <summary>
        /// Fills the password from the saved user matched case-insensitively within the current
        /// server. The remember box is ticked when a password is stored or auto-logon is on. With
        /// no match the password is cleared and the box is left as it was.
        /// </summary>
        private void comboUser_SelectedIndexChanged(object sender, EventArgs e)
        {
            VspClientConfigurationConnectionUser user = null;
            if (VspGlobal.ClientConfiguration.Connections.TryGetValue(this.comboServer.Text, out VspClientConfigurationConnection connection))
            {
                user = connection.Users.FirstOrDefault(c => c.Name.EqualCompareIC(this.comboUser.Text));
            }
            if (user != null)
            {
                this.textPassword.Text = user.Password;
                this.checkPassword.Checked = user.Password != null || VspGlobal.ClientConfiguration.AutoLogon;
            }
            else
                this.textPassword.Text = "";
        }

        /// <summary>
        /// Passing the negated visibility keeps calls alternating, which the relative shifts in
        /// UpdateDopLayout depend on.
        /// </summary>
        private void butDop_Click(object sender, EventArgs e)
        {
            UpdateDopLayout(!this.groupDop.Visible);
        }

        /// <summary>
        /// Entered when the server says the password must change. The new-password group is placed
        /// under checkPassword, with the progress bar below it, and the window grows to fit.
        /// Remember-password, auto-logon and the current password are cleared, so the user must
        /// type the current password again.
        /// </summary>
        private void SetPwChangeLayout()
        {
            if (IsDataLoaded)
                Invalidate();
            this.newPwGroup.Top = this.checkPassword.Bottom + 4;
            this.progressBar1.Top = this.newPwGroup.Bottom + 4;
            this.checkPassword.Checked = false;
            this.checkAutoLogon.Checked = false;
            this.textPassword.Text = "";
            this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, this.progressBar1.Bottom + 48);
            this.newPwGroup.Visible = true;
        }

        /// <summary>
        /// Hides the new-password group and pulls the progress bar and window height back up. It
        /// does not restore the cleared checkboxes.
        /// </summary>
        private void UndoPwChangeLayout()
        {
            if (IsDataLoaded)
                Invalidate();
            this.newPwGroup.Visible = false;
            this.progressBar1.Top = this.checkPassword.Bottom + 4;
            this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, this.progressBar1.Bottom + 48);
        }

        /// <summary>
        /// Shifts the user-related controls by ±(groupDop.Height + 4) from where they are now, so
        /// two calls with the same argument would shift twice. With the designer height of 65,
        /// opening moves everything down 69 and places groupDop 4 below comboServer. Closing moves
        /// everything up 69.
        /// </summary>
        private void UpdateDopLayout(bool showDop)
        {
            if (IsDataLoaded)
                Invalidate();
            int delta = 0;
            if (showDop)
            {
                delta = this.groupDop.Height + 4;
                this.groupDop.Top = this.comboServer.Bottom + 4;
                this.butDop.Text = "-";
            }
            else
            {
                delta = -(this.groupDop.Height + 4);
                this.butDop.Text = "+";
            }

            this.label2.Top += delta;
            this.label3.Top += delta;
            this.comboUser.Top += delta;
            this.textPassword.Top += delta;
            this.checkPassword.Top += delta;
            this.checkAutoLogon.Top += delta;
            this.progressBar1.Top = this.checkPassword.Bottom + 4;
            this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, this.progressBar1.Bottom + 48);
            this.groupDop.Visible = showDop;
        }
        /// <summary>
        /// First requires both entries to be identical. Then, only if the server sent a policy,
        /// AccountSettingsHelper checks it and returns its message through the ref argument.
        /// </summary>
        private bool ValidateNewPassword()
        {
            if (this.newPwEdit1.Text != this.newPwEdit2.Text)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(this, "Новый пароль и его подтверждение должны совпадать!", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                return false;
            }
            string error = null;
            if (this.accountValidationSettings != null && !AccountSettingsHelper.ValidatePasswordSettings(this.accountValidationSettings, this.newPwEdit1.Text, ref error))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(this, error, VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The decimal-to-int casts sit in try blocks so any conversion exception becomes a message
        /// and focus on that field. The designer limits the ranges to 1–60 for the timeout and
        /// 1–65535 for the port.
        /// </summary>
        private bool ValidateData()
        {
            if (string.IsNullOrWhiteSpace(this.comboServer.Text))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(this,
                    "Имя сервера не может быть пустым.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                this.comboServer.Select();
                return false;
            }

            if (string.IsNullOrWhiteSpace(this.comboUser.Text))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(this,
                    "Имя пользователя не может быть пустым.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                this.comboUser.Select();
                return false;
            }

            try
            {
                int dummy = (int)this.numConnectTimeOut.Value;
            }
            catch
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(this,
                    "Неверно введен тайм-аут подключения.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                this.numConnectTimeOut.Select();
                return false;
            }
            try
            {
                int dummy = (int)this.numConnectPort.Value;
            }
            catch
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(this,
                    "Неверно введен порт службы приложений.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                this.numConnectPort.Select();
                return false;
            }
            return true;
        }

        /// <summary>
        /// false locks the inputs and shows the marquee during a connect; true reverses it. While
        /// the new-password group is visible, server, user, the extra settings and both checkboxes
        /// stay locked even when enabled is true, so only the passwords can be edited. The last
        /// call re-applies the auto-logon rule. In password-change mode it does nothing, because
        /// checkAutoLogon is disabled.
        /// </summary>
        private void SetEnabled(bool enabled)
        {
            this.comboServer.Enabled = enabled && VspGlobal.ApplicationType != VspApplicationEnum.VSPTSAdmin;
            this.comboUser.Enabled = enabled;
            this.butDop.Enabled = enabled;
            this.textPassword.Enabled = enabled;
            this.checkPassword.Enabled = enabled;
            this.checkAutoLogon.Enabled = enabled;
            this.butOK.Enabled = enabled;
            this.groupDop.Enabled = enabled;
            this.progressBar1.Visible = !enabled;
            if (this.newPwGroup.Visible)
            {
                this.newPwGroup.Enabled = enabled;
                this.newPwEdit1.Enabled = enabled;
                this.newPwEdit2.Enabled = enabled;
                this.checkPassword.Enabled = false;
                this.checkAutoLogon.Enabled = false;
                this.comboUser.Enabled = false;
                this.comboServer.Enabled = false;
                this.butDop.Enabled = false;
                this.groupDop.Enabled = false;
            }
            this.UpdateCheckPasswords(false);
        }

        /// <summary>
        /// Validation runs before any state changes. The password is passed to the server through
        /// AuthHelper together with the user name, and a new password is sent as a CryptHelper
        /// hash. SetEnabled(false) runs before Run so OK cannot be pressed again while the worker
        /// is busy.
        /// </summary>
        private void butOK_Click(object sender, EventArgs e)
        {
            if (!ValidateData()) return;
            if (this.newPwGroup.Visible)
            {
                if (!this.ValidateNewPassword()) return;
            }
            this.lastActiveControl = this.ActiveControl;
            var parameters = new VspClientConnectionSettings();
            parameters.Address = this.comboServer.SelectedItem != null && this.comboServer.SelectedItem.GetType() == typeof(VspClientConfigurationConnection)
                    ? ((VspClientConfigurationConnection)this.comboServer.SelectedItem).Address : this.comboServer.Text;
            parameters.Port = (int)this.numConnectPort.Value;
            parameters.ConnectTimeOut = (int)this.numConnectTimeOut.Value;
            parameters.User = this.comboUser.Text;
            parameters.Password = AuthHelper.PasswordClientToServer(this.comboUser.Text, this.textPassword.Text);
            parameters.OsUser = OsUserInfo.Collect();
            if (this.newPwGroup.Visible)
            {
                parameters.ChangePassword = true;
                parameters.NewPassword = CryptHelper.GetHashFromString(this.newPwEdit1.Text);
            }

            this.SetEnabled(false);

            this.workerConnect.Run(parameters);
        }

        /// <summary>
        /// Background runner created inside the components container; its Work and Complete
        /// handlers are wired in InitializeComponent.
        /// </summary>
        ObvaTo.VspThread workerConnect;

        /// <summary>
        /// Designer layout. UpdateDopLayout and the password-change methods move controls relative
        /// to the positions set here, so changing these coordinates changes every computed
        /// position.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormSystemEnter));
            this.numConnectTimeOut = new DevExpress.XtraEditors.SpinEdit();
            this.numConnectPort = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.butOK = new DevExpress.XtraEditors.SimpleButton();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.progressBar1 = new DevExpress.XtraEditors.MarqueeProgressBarControl();
            this.textPassword = new DevExpress.XtraEditors.TextEdit();
            this.checkPassword = new DevExpress.XtraEditors.CheckEdit();
            this.butDop = new DevExpress.XtraEditors.SimpleButton();
            this.comboServer = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboUser = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.label2 = new DevExpress.XtraEditors.LabelControl();
            this.label3 = new DevExpress.XtraEditors.LabelControl();
            this.pictureEdit1 = new DevExpress.XtraEditors.PictureEdit();
            this.groupDop = new DevExpress.XtraEditors.GroupControl();
            this.checkAutoLogon = new DevExpress.XtraEditors.CheckEdit();
            this.workerConnect = new ObvaTo.VspThread(this.components);
            this.newPwGroup = new DevExpress.XtraEditors.GroupControl();
            this.newPwLabel2 = new DevExpress.XtraEditors.LabelControl();
            this.newPwEdit2 = new DevExpress.XtraEditors.TextEdit();
            this.newPwLabel1 = new DevExpress.XtraEditors.LabelControl();
            this.newPwEdit1 = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.numConnectTimeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numConnectPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressBar1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboServer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboUser.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupDop)).BeginInit();
            this.groupDop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkAutoLogon.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.newPwGroup)).BeginInit();
            this.newPwGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.newPwEdit2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.newPwEdit1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // numConnectTimeOut
            // 
            this.numConnectTimeOut.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numConnectTimeOut.Location = new System.Drawing.Point(141, 33);
            this.numConnectTimeOut.Name = "numConnectTimeOut";
            this.numConnectTimeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.numConnectTimeOut.Properties.IsFloatValue = false;
            this.numConnectTimeOut.Properties.Mask.EditMask = "d";
            this.numConnectTimeOut.Properties.MaxValue = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.numConnectTimeOut.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numConnectTimeOut.Size = new System.Drawing.Size(62, 20);
            this.numConnectTimeOut.TabIndex = 3;
            // 
            // numConnectPort
            // 
            this.numConnectPort.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numConnectPort.Location = new System.Drawing.Point(141, 7);
            this.numConnectPort.Name = "numConnectPort";
            this.numConnectPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.numConnectPort.Properties.IsFloatValue = false;
            this.numConnectPort.Properties.Mask.EditMask = "d";
            this.numConnectPort.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numConnectPort.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numConnectPort.Size = new System.Drawing.Size(62, 20);
            this.numConnectPort.TabIndex = 1;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(209, 36);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(21, 13);
            this.labelControl3.TabIndex = 4;
            this.labelControl3.Text = "сек.";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(7, 10);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(29, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Порт:";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(7, 36);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(123, 13);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "Тайм-аут подключения:";
            // 
            // butOK
            // 
            this.butOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOK.Enabled = false;
            this.butOK.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Ok;
            this.butOK.Location = new System.Drawing.Point(262, 278);
            this.butOK.Name = "butOK";
            this.butOK.Size = new System.Drawing.Size(100, 24);
            this.butOK.TabIndex = 11;
            this.butOK.Text = "Войти";
            this.butOK.Click += new System.EventHandler(this.butOK_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(368, 278);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 24);
            this.butCancel.TabIndex = 12;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.EditValue = 0;
            this.progressBar1.Location = new System.Drawing.Point(176, 245);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(283, 16);
            this.progressBar1.TabIndex = 10;
            this.progressBar1.Visible = false;
            // 
            // textPassword
            // 
            this.textPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textPassword.Enabled = false;
            this.textPassword.Location = new System.Drawing.Point(176, 130);
            this.textPassword.Name = "textPassword";
            this.textPassword.Properties.UseSystemPasswordChar = true;
            this.textPassword.Size = new System.Drawing.Size(283, 20);
            this.textPassword.TabIndex = 7;
            // 
            // checkPassword
            // 
            this.checkPassword.Location = new System.Drawing.Point(176, 156);
            this.checkPassword.Name = "checkPassword";
            this.checkPassword.Properties.AutoWidth = true;
            this.checkPassword.Properties.Caption = "Запомнить пароль";
            this.checkPassword.Size = new System.Drawing.Size(113, 17);
            this.checkPassword.TabIndex = 8;
            // 
            // butDop
            // 
            this.butDop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.butDop.Location = new System.Drawing.Point(439, 9);
            this.butDop.Name = "butDop";
            this.butDop.Size = new System.Drawing.Size(20, 20);
            this.butDop.TabIndex = 13;
            this.butDop.Text = "+";
            this.butDop.Click += new System.EventHandler(this.butDop_Click);
            // 
            // comboServer
            // 
            this.comboServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboServer.Location = new System.Drawing.Point(176, 9);
            this.comboServer.Name = "comboServer";
            this.comboServer.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboServer.Properties.Closed += new DevExpress.XtraEditors.Controls.ClosedEventHandler(this.comboServer_Properties_Closed);
            this.comboServer.Size = new System.Drawing.Size(257, 20);
            this.comboServer.TabIndex = 2;
            this.comboServer.SelectedIndexChanged += new System.EventHandler(this.comboServer_SelectedIndexChanged);
            this.comboServer.EditValueChanged += new System.EventHandler(this.comboServer_EditValueChanged);
            // 
            // comboUser
            // 
            this.comboUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboUser.Location = new System.Drawing.Point(176, 104);
            this.comboUser.Name = "comboUser";
            this.comboUser.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboUser.Properties.Closed += new DevExpress.XtraEditors.Controls.ClosedEventHandler(this.comboUser_Properties_Closed);
            this.comboUser.Size = new System.Drawing.Size(283, 20);
            this.comboUser.TabIndex = 5;
            this.comboUser.SelectedIndexChanged += new System.EventHandler(this.comboUser_SelectedIndexChanged);
            this.comboUser.EditValueChanged += new System.EventHandler(this.comboUser_TextChanged);
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(73, 13);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(67, 13);
            this.labelControl4.TabIndex = 1;
            this.labelControl4.Text = "Имя сервера:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(73, 108);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(97, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Имя пользователя:";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(73, 134);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Пароль:";
            // 
            // pictureEdit1
            // 
            this.pictureEdit1.EditValue = global::ObvaTo.Forms.Properties.Resources.Picture_SystemEnter;
            this.pictureEdit1.Location = new System.Drawing.Point(10, 7);
            this.pictureEdit1.Name = "pictureEdit1";
            this.pictureEdit1.Properties.AllowFocused = false;
            this.pictureEdit1.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.pictureEdit1.Properties.Appearance.Options.UseBackColor = true;
            this.pictureEdit1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pictureEdit1.Properties.ReadOnly = true;
            this.pictureEdit1.Properties.ShowMenu = false;
            this.pictureEdit1.Size = new System.Drawing.Size(57, 59);
            this.pictureEdit1.TabIndex = 0;
            // 
            // groupDop
            // 
            this.groupDop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupDop.Controls.Add(this.numConnectTimeOut);
            this.groupDop.Controls.Add(this.labelControl1);
            this.groupDop.Controls.Add(this.numConnectPort);
            this.groupDop.Controls.Add(this.labelControl2);
            this.groupDop.Controls.Add(this.labelControl3);
            this.groupDop.Location = new System.Drawing.Point(176, 34);
            this.groupDop.Name = "groupDop";
            this.groupDop.ShowCaption = false;
            this.groupDop.Size = new System.Drawing.Size(283, 65);
            this.groupDop.TabIndex = 3;
            this.groupDop.Visible = false;
            // 
            // checkAutoLogon
            // 
            this.checkAutoLogon.Location = new System.Drawing.Point(302, 156);
            this.checkAutoLogon.Name = "checkAutoLogon";
            this.checkAutoLogon.Properties.AutoWidth = true;
            this.checkAutoLogon.Properties.Caption = "Больше не спрашивать";
            this.checkAutoLogon.Size = new System.Drawing.Size(137, 17);
            this.checkAutoLogon.TabIndex = 9;
            this.checkAutoLogon.CheckedChanged += new System.EventHandler(this.checkAutoLogon_CheckedChanged);
            // 
            // workerConnect
            // 
            this.workerConnect.Priority = System.Threading.ThreadPriority.Normal;
            this.workerConnect.ThreadName = "workerConnect";
            this.workerConnect.Work += new ObvaTo.VspThread.VspThreadWorkHandler(this.workerConnect_Work);
            this.workerConnect.Complete += new ObvaTo.VspThread.VspThreadCompleteHandler(this.workerConnect_Complete);
            // 
            // newPwGroup
            // 
            this.newPwGroup.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.newPwGroup.Controls.Add(this.newPwLabel2);
            this.newPwGroup.Controls.Add(this.newPwEdit2);
            this.newPwGroup.Controls.Add(this.newPwLabel1);
            this.newPwGroup.Controls.Add(this.newPwEdit1);
            this.newPwGroup.Location = new System.Drawing.Point(65, 179);
            this.newPwGroup.Name = "newPwGroup";
            this.newPwGroup.ShowCaption = false;
            this.newPwGroup.Size = new System.Drawing.Size(403, 60);
            this.newPwGroup.TabIndex = 14;
            this.newPwGroup.Visible = false;
            // 
            // newPwLabel2
            // 
            this.newPwLabel2.Location = new System.Drawing.Point(7, 35);
            this.newPwLabel2.Name = "newPwLabel2";
            this.newPwLabel2.Size = new System.Drawing.Size(87, 13);
            this.newPwLabel2.TabIndex = 10;
            this.newPwLabel2.Text = "Подтверждение:";
            // 
            // newPwEdit2
            // 
            this.newPwEdit2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.newPwEdit2.Enabled = false;
            this.newPwEdit2.Location = new System.Drawing.Point(110, 32);
            this.newPwEdit2.Name = "newPwEdit2";
            this.newPwEdit2.Properties.UseSystemPasswordChar = true;
            this.newPwEdit2.Size = new System.Drawing.Size(284, 20);
            this.newPwEdit2.TabIndex = 11;
            // 
            // newPwLabel1
            // 
            this.newPwLabel1.Location = new System.Drawing.Point(7, 10);
            this.newPwLabel1.Name = "newPwLabel1";
            this.newPwLabel1.Size = new System.Drawing.Size(76, 13);
            this.newPwLabel1.TabIndex = 8;
            this.newPwLabel1.Text = "Новый пароль:";
            // 
            // newPwEdit1
            // 
            this.newPwEdit1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.newPwEdit1.Enabled = false;
            this.newPwEdit1.Location = new System.Drawing.Point(110, 6);
            this.newPwEdit1.Name = "newPwEdit1";
            this.newPwEdit1.Properties.UseSystemPasswordChar = true;
            this.newPwEdit1.Size = new System.Drawing.Size(284, 20);
            this.newPwEdit1.TabIndex = 9;
            // 
            // VspFormSystemEnter
            // 
            this.AcceptButton = this.butOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(480, 314);
            this.Controls.Add(this.newPwGroup);
            this.Controls.Add(this.checkAutoLogon);
            this.Controls.Add(this.groupDop);
            this.Controls.Add(this.pictureEdit1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.comboUser);
            this.Controls.Add(this.comboServer);
            this.Controls.Add(this.butDop);
            this.Controls.Add(this.textPassword);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.butOK);
            this.Controls.Add(this.checkPassword);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormSystemEnter.IconOptions.Icon")));
            this.LookAndFeel.SkinName = "Office 2010 Blue";
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.Name = "VspFormSystemEnter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VspFormSystemEnter_FormClosing);
            this.Shown += new System.EventHandler(this.VspFormSystemEnter_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.numConnectTimeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numConnectPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressBar1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboServer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboUser.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupDop)).EndInit();
            this.groupDop.ResumeLayout(false);
            this.groupDop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkAutoLogon.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.newPwGroup)).EndInit();
            this.newPwGroup.ResumeLayout(false);
            this.newPwGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.newPwEdit2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.newPwEdit1.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        /// <summary>
        /// Disposing components also disposes workerConnect, which was created inside that
        /// container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs off the UI thread. Any open connection on the shared client is dropped first. The
        /// connect result becomes e.Result, which workerConnect_Complete reads.
        /// </summary>
        private void workerConnect_Work(object sender, ObvaTo.VspThreadWorkEventArgs e)
        {
            if (VspClient.Default.IsOpened)
                VspClient.Default.Disconnect();
            var parameters = (VspClientConnectionSettings)e.Argument;
            e.Result = VspClient.Default.Connect(parameters, e.CancellationToken, true);
        }

        /// <summary>
        /// The finally block restores the form whenever Params.Result is still null: a failure, a
        /// cancel, a non-connection result or a version rejection. It also disconnects any opened
        /// client, so only a fully accepted login keeps the session.
        /// </summary>
        private void workerConnect_Complete(object sender, ObvaTo.VspThreadCompleteEventArgs e)
        {
            try
            {
                if (!e.IsCanceled && e.Result is VspClientConnectResult connectResult)
                {
                    if (!VspClient.Default.IsOpened)
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show(this, connectResult.Error?.Message ?? "Нет подключения к службе приложений.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        // A forced password change keeps the policy from the result's Data (null
                        // when Data is another type) and shows the new-password fields. A password
                        // validation error drops the policy and hides them again.
                        if (connectResult.ErrorCode == ErrorEnum.AccountMustChangePassword0)
                        {
                            this.accountValidationSettings = connectResult.Data as AccountValidationSettings;
                            this.SetPwChangeLayout();
                        }
                        else
                        {
                            if (connectResult.ErrorCode == ErrorEnum.AuthPasswordValidationError)
                            {
                                this.accountValidationSettings = null;
                                this.UndoPwChangeLayout();
                            }
                        }
                        return;
                    }

                    // The configuration is reloaded before the server and user are merged in, and
                    // saved only after a successful connect.
                    VspGlobal.ClientConfiguration.Load();
                    // Сохраняем параметры подключения
                    if (!VspGlobal.ClientConfiguration.Connections.TryGetValue(this.comboServer.Text,
                        out VspClientConfigurationConnection connection))
                    {
                        connection = new VspClientConfigurationConnection()
                        {
                            Name = this.comboServer.Text,
                            Address = this.comboServer.SelectedItem != null && this.comboServer.SelectedItem.GetType() == typeof(VspClientConfigurationConnection)
                                    ? ((VspClientConfigurationConnection)this.comboServer.SelectedItem).Address : this.comboServer.Text,
                        };
                        VspGlobal.ClientConfiguration.Connections.Add(connection.Name, connection);
                    }
                    connection.Port = (int)this.numConnectPort.Value;
                    connection.ConnectTimeOut = (int)this.numConnectTimeOut.Value;

                    // An unsaved user name typed into the combo becomes a new saved user of this
                    // connection.
                    if (!(connection.Users.FirstOrDefault(c => c.Name.EqualCompareIC(this.comboUser.Text)) is VspClientConfigurationConnectionUser user))
                    {
                        user = new VspClientConfigurationConnectionUser { Name = this.comboUser.Text, };
                        connection.Users.Add(user);
                    }
                    // Stored only when remembering is on and text is present; otherwise null,
                    // which erases any previously saved password for this user.
                    user.Password = this.checkPassword.Checked && !string.IsNullOrWhiteSpace(this.textPassword.Text) ? this.textPassword.Text : null;
                    connection.LastUserName = user.Name;

                    VspGlobal.ClientConfiguration.AutoLogon = this.checkAutoLogon.Checked;
                    // Skipped for the admin application because OnLoadData always forces localhost
                    // there.
                    if (VspGlobal.ApplicationType != VspApplicationEnum.VSPTSAdmin)
                        VspGlobal.ClientConfiguration.LastHostName = connection.Name;
                    VspGlobal.ClientConfiguration.Save();

                    // On a version mismatch the admin application refuses outright, while others
                    // ask through ShowUpdateQuestion. Either return leaves Params.Result null, so
                    // the finally block disconnects.
                    if (!VspGlobal.SkipCheckProductVersion && VspGlobal.ProductVersion != connectResult.AuthorizationResult.ProductVersion)
                    {
                        if (VspGlobal.ApplicationType == VspApplicationEnum.VSPTSAdmin)
                        {
                            DevExpress.XtraEditors.XtraMessageBox.Show(
                                this,
                                "Несоответствующая версия сервера.",
                                VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                            return;
                        }
                        else if (!VspFormCommonHelper.ShowUpdateQuestion(this, connectResult))
                            return;
                    }
                    // Params.Result is set only here, just before closing, which is what tells the
                    // finally block to keep the connection.
                    this.Params.Result = connectResult;
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    this.Close();
                }
            }
            finally
            {
                if (this.Params.Result == null)
                {
                    if (VspClient.Default.IsOpened)
                        VspClient.Default.Disconnect();
                    this.SetEnabled(true);
                    this.lastActiveControl?.Focus();
                }
            }
        }

        /// <summary>
        /// Complete is unhooked before aborting so its handler cannot touch the form while it
        /// closes.
        /// </summary>
        private void VspFormSystemEnter_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (this.workerConnect.IsWork)
            {
                this.workerConnect.Complete -= this.workerConnect_Complete;
                this.workerConnect.Abort(false);
            }
        }

        /// <summary>
        /// butCancel carries DialogResult.Cancel from the designer. While connecting, resetting it
        /// to None aborts the worker but keeps the dialog open; otherwise the form closes with
        /// None, not OK.
        /// </summary>
        private void butCancel_Click(object sender, EventArgs e)
        {
            if (this.workerConnect.IsWork)
            {
                this.workerConnect.Abort(false);

                this.SetEnabled(true);
                this.lastActiveControl?.Focus();
                this.DialogResult = System.Windows.Forms.DialogResult.None;
            }
            else
            {
                this.DialogResult = System.Windows.Forms.DialogResult.None;
                this.Close();
            }
        }

        /// <summary>
        /// After a normal popup close the selected user's password is loaded again; an escaped
        /// popup changes nothing.
        /// </summary>
        private void comboUser_Properties_Closed(object sender, ClosedEventArgs e)
        {
            if (e.CloseMode == PopupCloseMode.Normal)
                this.comboUser_SelectedIndexChanged(null, null);
        }

        /// <summary>
        /// Typing a server name enables the user and password boxes only while that name is
        /// non-blank.
        /// </summary>
        private void comboServer_EditValueChanged(object sender, EventArgs e)
        {
            this.textPassword.Enabled = this.comboUser.Enabled = !string.IsNullOrWhiteSpace(this.comboServer.Text);
            this.butOK.Enabled = !string.IsNullOrWhiteSpace(this.comboServer.Text) && !string.IsNullOrWhiteSpace(this.comboUser.Text);
        }

        /// <summary>
        /// Applies the chosen server's users and settings after a normal popup close.
        /// </summary>
        private void comboServer_Properties_Closed(object sender, ClosedEventArgs e)
        {
            if (e.CloseMode == PopupCloseMode.Normal)
                this.comboServer_SelectedIndexChanged(null, null);
        }

        private void checkAutoLogon_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateCheckPasswords(false);
        }

        /// <summary>
        /// Auto-logon implies a remembered password: while auto-logon is checked, remember-password
        /// is forced on and locked. Unchecking it unlocks the box but leaves it checked. Nothing
        /// happens while auto-logon is disabled, or before data is loaded unless force is set.
        /// </summary>
        private void UpdateCheckPasswords(bool force)
        {
            if (!this.IsDataLoaded && !force) return;

            if (this.checkAutoLogon.Enabled)
            {
                if (this.checkAutoLogon.Checked)
                {
                    this.checkPassword.Enabled = false;
                    this.checkPassword.Checked = true;
                }
                else
                {
                    this.checkPassword.Enabled = true;
                }
            }
        }
    }
}
