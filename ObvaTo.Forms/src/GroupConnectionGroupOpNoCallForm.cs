/*
 * Confirmation dialog with a fixed message: the OK button records acceptance in Params.Result and
 * closes, while Cancel or Escape closes without touching it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
    public class GroupConnectionGroupOpNoCallForm : VspForm
    {
        private IContainer components;
        private PanelControl panelControl2;
        private SimpleButton butOk;
        private SimpleButton butCancel;
        private LabelControl labelControl1;

        public GroupConnectionGroupOpNoCallForm()
        {
            InitializeComponent();
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            // Escape also arrives here, because this button is the form's CancelButton.
            Close();
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            // Only this path sets Params.Result to true, so callers can treat any other close as a
            // refusal.
            Params.Result = true;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GroupConnectionGroupOpNoCallForm));
            panelControl2 = new PanelControl();
            butOk = new SimpleButton();
            butCancel = new SimpleButton();
            labelControl1 = new LabelControl();
            ((ISupportInitialize)panelControl2).BeginInit();
            panelControl2.SuspendLayout();
            SuspendLayout();
            // 
            // panelControl2
            // 
            panelControl2.Controls.Add(butOk);
            panelControl2.Controls.Add(butCancel);
            panelControl2.Dock = DockStyle.Bottom;
            panelControl2.Location = new Point(0, 36);
            panelControl2.Name = "panelControl2";
            panelControl2.Size = new Size(365, 47);
            panelControl2.TabIndex = 1;
            // 
            // butOk
            // 
            butOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            butOk.ImageOptions.Image = ObvaTo.Forms.Properties.Resources.Action_Save;
            butOk.Location = new Point(152, 12);
            butOk.Name = "butOk";
            butOk.Size = new Size(100, 23);
            butOk.TabIndex = 2;
            butOk.Text = "Установить";
            butOk.Click += new EventHandler(butOk_Click);
            // 
            // butCancel
            // 
            butCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            butCancel.DialogResult = DialogResult.Cancel;
            butCancel.ImageOptions.Image = ObvaTo.Forms.Properties.Resources.Action_Cancel;
            butCancel.Location = new Point(258, 12);
            butCancel.Name = "butCancel";
            butCancel.Size = new Size(100, 23);
            butCancel.TabIndex = 3;
            butCancel.Text = "Отмена";
            butCancel.Click += new EventHandler(butCancel_Click);
            // 
            // labelControl1
            // 
            labelControl1.Location = new Point(13, 13);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new Size(338, 13);
            labelControl1.TabIndex = 0;
            labelControl1.Text = "Для всех выбранных групп будет установлен режим \"Без вызова\"";
            // 
            // GroupConnectionGroupOpNoCallForm
            // 
            AcceptButton = butOk;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = butCancel;
            ClientSize = new Size(365, 83);
            Controls.Add(labelControl1);
            Controls.Add(panelControl2);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            IconOptions.Icon = (Icon)resources.GetObject("GroupConnectionGroupOpNoCallForm.IconOptions.Icon");
            LookAndFeel.Style = LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "GroupConnectionGroupOpNoCallForm";
            Text = "Режим \"Без вызова\"";
            ((ISupportInitialize)panelControl2).EndInit();
            panelControl2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
