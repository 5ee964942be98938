/*
 * Dialog that collects a new server address, port and password and returns them as a
 * ChangeAdressAssvParamResult in Params.Result. Address and port are remembered in static fields
 * between openings within the process. The password is always cleared. Only a non-blank address is
 * required.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
  
  public class VspFormChangeAdressAssvBySMS : VspForm
  {
        /// <summary>
        /// Static fields are shared by every instance, so the next opening of the dialog starts
        /// with the values last confirmed.
        /// </summary>
        private static string lastNewAdress = string.Empty;
        private static string lastPort = string.Empty;

        private System.ComponentModel.IContainer components;
        private LabelControl labelControl1;
        private TextEdit textNewAdress;
        private PanelControl panelControl1;
        private SimpleButton butCancel;
        private SimpleButton butOk;
        private TextEdit textNewPort;
        private LabelControl labelControl2;
        private TextEdit textPassword;
        private LabelControl labelControl3;
        private LabelControl labelControl4;
        private LabelControl labelControl5;
        private LabelControl labelControl6;

        public VspFormChangeAdressAssvBySMS()
    {
      this.InitializeComponent();
    }

    protected override void OnLoadData()
    {
        this.textNewAdress.Text = lastNewAdress;
        this.textNewPort.Text = lastPort;
        // The password is never remembered and has to be typed again each time.
        this.textPassword.Text = string.Empty;
    }

    private void butOk_Click(object sender, EventArgs e)
    {
        // The port and password may stay empty; the address-change form then builds a shorter
        // command from them.
        if (this.textNewAdress.Text.IsNullOrWhiteSpace())
        {
            this.textNewAdress.Select();
            XtraMessageBox.Show((IWin32Window)this, "Необходимо задать адрес нового сервера.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // The values are stored only on OK, so a cancelled dialog keeps the previous values.
        lastNewAdress = this.textNewAdress.Text;
        lastPort = this.textNewPort.Text;

        // The result carries the raw texts. Whitespace-only checks on the port and password are
        // left to the code that reads them.
        this.Params.Result = new ChangeAdressAssvParamResult(this.textNewAdress.Text, this.textNewPort.Text, this.textPassword.Text);
        this.Close();
    }

    private void butCancel_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormChangeAdressAssvBySMS));
      this.labelControl1 = new LabelControl();
      this.textNewAdress = new TextEdit();
      this.panelControl1 = new PanelControl();
      this.butCancel = new SimpleButton();
      this.butOk = new SimpleButton();
      this.textNewPort = new TextEdit();
      this.labelControl2 = new LabelControl();
      this.textPassword = new TextEdit();
      this.labelControl3 = new LabelControl();
      this.labelControl4 = new LabelControl();
      this.labelControl5 = new LabelControl();
      this.labelControl6 = new LabelControl();
      ((System.ComponentModel.ISupportInitialize)(this.textNewAdress.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
      this.panelControl1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.textNewPort.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.textPassword.Properties)).BeginInit();
      this.SuspendLayout();

      this.labelControl1.Location = new Point(12, 15);
      this.labelControl1.Name = "labelControl1";
      this.labelControl1.Size = new Size(70, 13);
      this.labelControl1.TabIndex = 0;
      this.labelControl1.Text = "Новый адрес:";

      this.textNewAdress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.textNewAdress.Location = new Point(88, 12);
      this.textNewAdress.Name = "textNewAdress";
      this.textNewAdress.Size = new Size(163, 20);
      this.textNewAdress.TabIndex = 1;

      this.panelControl1.Controls.Add(this.butCancel);
      this.panelControl1.Controls.Add(this.butOk);
      this.panelControl1.Dock = DockStyle.Bottom;
      this.panelControl1.Location = new Point(0, 91);
      this.panelControl1.Name = "panelControl1";
      this.panelControl1.Size = new Size(417, 45);
      this.panelControl1.TabIndex = 2;

      this.butCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.butCancel.DialogResult = DialogResult.Cancel;
      this.butCancel.ImageOptions.Image = Properties.Resources.Action_Cancel;
      this.butCancel.Location = new Point(305, 14);
      this.butCancel.Name = "butCancel";
      this.butCancel.Size = new Size(100, 23);
      this.butCancel.TabIndex = 1;
      this.butCancel.Tag = "4";
      this.butCancel.Text = "Отмена";
      this.butCancel.Click += new EventHandler(this.butCancel_Click);

      this.butOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.butOk.ImageOptions.Image = Properties.Resources.Action_Ok;
      this.butOk.Location = new Point(199, 14);
      this.butOk.Name = "butOk";
      this.butOk.Size = new Size(100, 23);
      this.butOk.TabIndex = 0;
      this.butOk.Tag = "4";
      this.butOk.Text = "ОК";
      this.butOk.Click += new EventHandler(this.butOk_Click);

      this.textNewPort.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.textNewPort.Location = new Point(333, 12);
      this.textNewPort.Name = "textNewPort";
      this.textNewPort.Properties.Mask.EditMask = "(6553[0-5]|655[0-2][0-9]\\d|65[0-4](\\d){2}|6[0-4](\\d){3}|[1-5](\\d){4}|[1-9](\\d){0,3})";
      this.textNewPort.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.textNewPort.Size = new Size(72, 20);
      this.textNewPort.TabIndex = 4;

      this.labelControl2.Location = new Point(257, 15);
      this.labelControl2.Name = "labelControl2";
      this.labelControl2.Size = new Size(64, 13);
      this.labelControl2.TabIndex = 3;
      this.labelControl2.Text = "Новый порт:";

      this.textPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.textPassword.Location = new Point(88, 42);
      this.textPassword.Name = "textPassword";
      this.textPassword.Properties.UseSystemPasswordChar = true;
      this.textPassword.Size = new Size(317, 20);
      this.textPassword.TabIndex = 6;

      this.labelControl3.Location = new Point(12, 45);
      this.labelControl3.Name = "labelControl3";
      this.labelControl3.Size = new Size(41, 13);
      this.labelControl3.TabIndex = 5;
      this.labelControl3.Text = "Пароль:";

      this.labelControl4.Location = new Point(409, 15);
      this.labelControl4.Name = "labelControl4";
      this.labelControl4.Size = new Size(6, 13);
      this.labelControl4.TabIndex = 7;
      this.labelControl4.Text = "*";

      this.labelControl5.Location = new Point(409, 45);
      this.labelControl5.Name = "labelControl5";
      this.labelControl5.Size = new Size(6, 13);
      this.labelControl5.TabIndex = 8;
      this.labelControl5.Text = "*";

      this.labelControl6.Location = new Point(12, 70);
      this.labelControl6.Name = "labelControl6";
      this.labelControl6.Size = new Size(197, 13);
      this.labelControl6.TabIndex = 9;
      this.labelControl6.Text = "* - только для адаптера АССВ-030 2.0";

      this.AcceptButton = this.butOk;
      this.AutoScaleDimensions = new SizeF(96F, 96F);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.CancelButton = this.butCancel;
      this.ClientSize = new Size(417, 136);
      this.Controls.Add(this.labelControl6);
      this.Controls.Add(this.labelControl5);
      this.Controls.Add(this.labelControl4);
      this.Controls.Add(this.textPassword);
      this.Controls.Add(this.labelControl3);
      this.Controls.Add(this.textNewPort);
      this.Controls.Add(this.labelControl2);
      this.Controls.Add(this.panelControl1);
      this.Controls.Add(this.textNewAdress);
      this.Controls.Add(this.labelControl1);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.IconOptions.Icon = ((Icon)(resources.GetObject("VspFormChangeAdressAssvBySMS.IconOptions.Icon")));
      this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.LookAndFeel.UseDefaultLookAndFeel = false;
      this.LookAndFeel.UseWindowsXPTheme = true;
      this.MaximizeBox = false;
      this.Name = "VspFormChangeAdressAssvBySMS";
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Смена адреса сервера";
      ((System.ComponentModel.ISupportInitialize)(this.textNewAdress.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
      this.panelControl1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.textNewPort.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.textPassword.Properties)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }

    /// <summary>
    /// Read-only holder for the three values entered in the dialog. The setters are private, so the
    /// values can only be supplied through the constructor.
    /// </summary>
    public class ChangeAdressAssvParamResult
    {
        public ChangeAdressAssvParamResult(string address, string port, string password)
        {
            this.ServerAddress = address;
            this.ServerPort = port;
            this.Password = password;
        }

        public string ServerAddress { get; private set; }

        public string ServerPort { get; private set; }

        public string Password { get; private set; }
    }
}
