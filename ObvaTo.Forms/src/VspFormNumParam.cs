/*
 * Edits one integer in Params: the stored value appears divided by ten in a spin editor, and
 * saving writes the editor value times ten to Params.Result. Cancel, or Escape through
 * CancelButton, closes without setting Result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

// ReSharper disable LocalizableElement

namespace ObvaTo.Forms
{
    public class VspFormNumParam : VspForm
    {
        private IContainer components;
        private SimpleButton butOk;
        private SimpleButton butCancel;
        private LabelControl labelControl1;
        private SpinEdit spinEdit1;

        public VspFormNumParam()
        {
            InitializeComponent();
        }

        #region Events handlers

        protected override void OnLoadData()
        {
            // Each non-null boxed int in Params.Objects is loaded in turn, so the last one wins;
            // other types are skipped, and with no int the editor keeps its designer default of
            // 100.
            foreach (var o in Params.Objects.Where(o => o != null))
            {
                if (o.GetType() == typeof(int))
                {
                    try
                    {
                        // Integer division truncates, so 255 shows as 25, and saving then returns
                        // 250.
                        var value = (int) o / 10;
                        spinEdit1.Value = value;
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The cast drops any fraction of the decimal editor value before scaling.
            Params.Result = (int) spinEdit1.Value * 10;
            Close();
        }

        private void ucControlPanel1_ButClickCancel(object sender, EventArgs e)
        {
            Close();
        }

        #endregion Events handlers

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(VspFormNumParam));
            butOk = new SimpleButton();
            butCancel = new SimpleButton();
            labelControl1 = new LabelControl();
            spinEdit1 = new SpinEdit();
            ((ISupportInitialize) spinEdit1.Properties).BeginInit();
            SuspendLayout();
            // 
            // butOk
            // 
            butOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            butOk.ImageOptions.Image = Properties.Resources.Action_Save;
            butOk.Location = new Point(22, 54);
            butOk.Name = "butOk";
            butOk.Size = new Size(100, 23);
            butOk.TabIndex = 2;
            butOk.Text = "Сохранить";
            butOk.Click += button1_Click;
            // 
            // butCancel
            // 
            butCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            butCancel.DialogResult = DialogResult.Cancel;
            butCancel.ImageOptions.Image = Properties.Resources.Action_Cancel;
            butCancel.Location = new Point(128, 54);
            butCancel.Name = "butCancel";
            butCancel.Size = new Size(100, 23);
            butCancel.TabIndex = 3;
            butCancel.Text = "Отмена";
            butCancel.Click += ucControlPanel1_ButClickCancel;
            // 
            // labelControl1
            // 
            labelControl1.Location = new Point(12, 19);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new Size(65, 13);
            labelControl1.TabIndex = 0;
            labelControl1.Text = "Размер узла:";
            // 
            // spinEdit1
            // 
            spinEdit1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            spinEdit1.EditValue = new decimal(new[] {100, 0, 0, 0});
            spinEdit1.Location = new Point(97, 16);
            spinEdit1.Name = "spinEdit1";
            spinEdit1.Properties.Buttons.AddRange(new[]
            {
                new EditorButton(ButtonPredefines.Combo)
            });
            spinEdit1.Properties.MaxValue = new decimal(new[] {10000, 0, 0, 0});
            spinEdit1.Properties.MinValue = new decimal(new[] {1, 0, 0, 0});
            spinEdit1.Size = new Size(131, 20);
            spinEdit1.TabIndex = 1;
            // 
            // VspFormNumParam
            // 
            AcceptButton = butOk;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = butCancel;
            ClientSize = new Size(234, 89);
            Controls.Add(spinEdit1);
            Controls.Add(labelControl1);
            Controls.Add(butOk);
            Controls.Add(butCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            LookAndFeel.Style = LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "VspFormNumParam";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Размер узла";
            ((ISupportInitialize) spinEdit1.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
