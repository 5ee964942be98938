/*
 * Dialog that asks for a certificate password twice and returns it through Params.Result once both
 * entries are non-blank and match. OnLoadData reads one optional bool flag from the incoming
 * parameters. Cancel, or closing the window, leaves Result unset, so the caller can tell a
 * confirmed password from a cancelled dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
  /// <summary>
  /// Форма ввода пароля на сертификат.
  /// </summary>
  public class VspCertificateSetting : VspForm
  {
    /// <summary>
    /// Filled from the bool passed in Params.Objects; it stays false when no bool is supplied.
    /// </summary>
    private bool RootCertificate;

    private System.ComponentModel.IContainer components;
    private SimpleButton butOk;
    private SimpleButton butCancel;
    private TextEdit textPassword;
    private LabelControl labelControl2;
    private TextEdit textPassword1;
    private LabelControl labelControl1;

    public VspCertificateSetting()
    {
      this.InitializeComponent();
    }

    protected override void OnLoadData()
    {
      // Null entries are dropped first, so the GetType call below never sees null.
      List<object> listParams = this.Params.Objects.Where(obj => obj != null).ToList();

      // If several bools are passed, each one overwrites the last, so the final bool wins.
      foreach (var obj in listParams) {
        if (obj.GetType() == typeof(bool)) {
          this.RootCertificate = (bool)obj;
          continue;
        }
      }
    }

    private void butOk_Click(object sender, EventArgs e)
    {
      // Both fields are checked before comparing them, so a pair of blank entries never counts as
      // a match.
      if (this.textPassword.Text.IsNullOrWhiteSpace() || this.textPassword1.Text.IsNullOrWhiteSpace()) {
        XtraMessageBox.Show(this.ParentForm, "Пароли не могут быть пустыми.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      // The comparison is case-sensitive: "Abc" and "abc" are rejected as different.
      if (!string.Equals(this.textPassword.Text, this.textPassword1.Text, StringComparison.InvariantCulture)) {
        XtraMessageBox.Show(this.ParentForm, "Пароли не совпадают.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      // The password from the first field becomes the dialog result; the second field was only
      // there to confirm it.
      this.Params.Result = this.textPassword.Text;
      this.Close();
    }

    private void butCancel_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null) {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspCertificateSetting));
      this.butOk = new SimpleButton();
      this.butCancel = new SimpleButton();
      this.textPassword = new TextEdit();
      this.labelControl2 = new LabelControl();
      this.textPassword1 = new TextEdit();
      this.labelControl1 = new LabelControl();
      ((System.ComponentModel.ISupportInitialize)(this.textPassword.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.textPassword1.Properties)).BeginInit();
      this.SuspendLayout();

      this.butOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.butOk.ImageOptions.Image = ((Image)(resources.GetObject("butOk.ImageOptions.Image")));
      this.butOk.Location = new Point(165, 93);
      this.butOk.Name = "butOk";
      this.butOk.Size = new Size(100, 23);
      this.butOk.TabIndex = 2;
      this.butOk.Text = "Сохранить";
      this.butOk.Click += new EventHandler(this.butOk_Click);

      this.butCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.butCancel.DialogResult = DialogResult.Cancel;
      this.butCancel.ImageOptions.Image = Properties.Resources.Action_Cancel;
      this.butCancel.Location = new Point(271, 93);
      this.butCancel.Name = "butCancel";
      this.butCancel.Size = new Size(100, 23);
      this.butCancel.TabIndex = 3;
      this.butCancel.Text = "Отмена";
      this.butCancel.Click += new EventHandler(this.butCancel_Click);

      this.textPassword.Location = new Point(144, 18);
      this.textPassword.Name = "textPassword";
      this.textPassword.Properties.UseSystemPasswordChar = true;
      this.textPassword.Size = new Size(222, 20);
      this.textPassword.TabIndex = 5;

      this.labelControl2.Location = new Point(12, 21);
      this.labelControl2.Name = "labelControl2";
      this.labelControl2.Size = new Size(120, 13);
      this.labelControl2.TabIndex = 4;
      this.labelControl2.Text = "Пароль на сертификат:";

      this.textPassword1.Location = new Point(144, 48);
      this.textPassword1.Name = "textPassword1";
      this.textPassword1.Properties.UseSystemPasswordChar = true;
      this.textPassword1.Size = new Size(222, 20);
      this.textPassword1.TabIndex = 7;

      this.labelControl1.Location = new Point(12, 51);
      this.labelControl1.Name = "labelControl1";
      this.labelControl1.Size = new Size(126, 13);
      this.labelControl1.TabIndex = 6;
      this.labelControl1.Text = "Повторите ввод пароля:";

      this.AcceptButton = this.butOk;
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = this.butCancel;
      this.ClientSize = new Size(383, 128);
      this.Controls.Add(this.textPassword1);
      this.Controls.Add(this.labelControl1);
      this.Controls.Add(this.textPassword);
      this.Controls.Add(this.labelControl2);
      this.Controls.Add(this.butOk);
      this.Controls.Add(this.butCancel);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.IconOptions.Icon = ((Icon)(resources.GetObject("VspCertificateSetting.IconOptions.Icon")));
      this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.LookAndFeel.UseDefaultLookAndFeel = false;
      this.LookAndFeel.UseWindowsXPTheme = true;
      this.Name = "VspCertificateSetting";
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Ввод пароля";
      ((System.ComponentModel.ISupportInitialize)(this.textPassword.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.textPassword1.Properties)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
