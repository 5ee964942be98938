/*
 * Base WinForms control for entering database connection settings: server, database, user and
 * password, plus an attached setup-info object. The properties are virtual so derived controls can
 * supply values from their own editors. ValidateData checks the required fields and reports the
 * first gap in a message box.
 */
using ObvaTo;
using ObvaTo.Forms;
using ComponentModel = System.ComponentModel;
using DevExpress.XtraEditors;
using Drawing = System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ObvaTo.Update.Setup {
    public class VspBaseConnectionControl : VspUserControl
    {
        /// <summary>
        /// Backing fields used only while the virtual properties are not overridden.
        /// </summary>
        private string server;
        private string user;
        private string password;
        private string dataBase;
        private ObvaToSetupInfo setupInfo;
        /// <summary>
        /// Designer container. Dispose frees it only when disposing is true.
        /// </summary>
        private ComponentModel.IContainer components;

        public virtual string Server {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return server;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                server = value;
            }
        }

        public virtual string User {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return user;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                user = value;
            }
        }

        public virtual string Password {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return password;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                password = value;
            }
        }

        public virtual string DataBase
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return dataBase;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                dataBase = value;
            }
        }

        public ObvaToSetupInfo SetupInfo {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return setupInfo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                setupInfo = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VspBaseConnectionControl() {
            InitializeComponent();
        }

        /// <summary>
        /// Checks Server, then DataBase, then User, using the possibly overridden properties. It
        /// shows a message for the first blank one and returns false at once, so at most one
        /// message appears per call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool ValidateData() {
            if (StringHelper.IsNullOrWhiteSpace(Server)) {
                XtraMessageBox.Show((IWin32Window)this, "Пожалуйста, введите имя или ip-адрес сервера базы данных.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            if (StringHelper.IsNullOrWhiteSpace(DataBase)) {
                XtraMessageBox.Show((IWin32Window)this, "Пожалуйста, введите имя базы данных.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            if (StringHelper.IsNullOrWhiteSpace(User)) {
                XtraMessageBox.Show((IWin32Window)this, "Пожалуйста, введите имя пользователя.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // Password is not checked, so an empty password passes validation.
            return true;
        }

        /// <summary>
        /// Disposes the designer components before letting the base control release its own
        /// resources.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing) {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: a 516×164 control that scales with font size from a 6×13 baseline.
        /// Layout is suspended so the size and scaling settings apply together.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent() {
            this.SuspendLayout();
            this.AutoScaleDimensions = new Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "VspBaseConnectionControl";
            this.Size = new Drawing.Size(516, 164);
            this.ResumeLayout(false);
        }
    }
}
