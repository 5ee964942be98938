using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
namespace ObvaTo.Forms
{
    partial class ItemViewerList
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItemViewerList));
            this.ComboValueText = new DevExpress.XtraEditors.LabelControl();
            this.ComboValue = new System.Windows.Forms.ComboBox();
            this.ButCancel = new DevExpress.XtraEditors.SimpleButton();
            this.ButOK = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // ComboValueText
            // 
            this.ComboValueText.AutoSize = true;
            this.ComboValueText.Location = new System.Drawing.Point(12, 9);
            this.ComboValueText.Name = "ComboValueText";
            this.ComboValueText.Size = new System.Drawing.Size(162, 13);
            this.ComboValueText.TabIndex = 0;
            this.ComboValueText.Text = "Выберите значение из списка:";
            // 
            // ComboValue
            // 
            this.ComboValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ComboValue.DisplayMember = "Value";
            this.ComboValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboValue.FormattingEnabled = true;
            this.ComboValue.Location = new System.Drawing.Point(12, 25);
            this.ComboValue.Name = "ComboValue";
            this.ComboValue.Size = new System.Drawing.Size(367, 21);
            this.ComboValue.Sorted = true;
            this.ComboValue.TabIndex = 0;
            // 
            // ButCancel
            // 
            this.ButCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButCancel.Location = new System.Drawing.Point(305, 53);
            this.ButCancel.Name = "ButCancel";
            this.ButCancel.Size = new System.Drawing.Size(75, 23);
            this.ButCancel.TabIndex = 2;
            this.ButCancel.Text = "Отмена";
            this.ButCancel.Click += new System.EventHandler(this.ButCancel_Click);
            // 
            // ButOK
            // 
            this.ButOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButOK.Location = new System.Drawing.Point(224, 53);
            this.ButOK.Name = "ButOK";
            this.ButOK.Size = new System.Drawing.Size(75, 23);
            this.ButOK.TabIndex = 1;
            this.ButOK.Text = "Записать";
            this.ButOK.Click += new System.EventHandler(this.ButOK_Click);
            // 
            // ItemViewerList
            // 
            this.AcceptButton = this.ButOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.ButCancel;
            this.ClientSize = new System.Drawing.Size(392, 88);
            this.Controls.Add(this.ButCancel);
            this.Controls.Add(this.ButOK);
            this.Controls.Add(this.ComboValue);
            this.Controls.Add(this.ComboValueText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("ItemViewerList.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 115);
            this.Name = "ItemViewerList";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Запись нового значения";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl ComboValueText;
        private System.Windows.Forms.ComboBox ComboValue;
        public DevExpress.XtraEditors.SimpleButton ButCancel;
        public DevExpress.XtraEditors.SimpleButton ButOK;

    }
}
