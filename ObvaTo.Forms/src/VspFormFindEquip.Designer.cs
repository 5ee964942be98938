namespace ObvaTo.Forms
{
    using System.ComponentModel;
    using DevExpress.XtraEditors;
    using Properties;
    using ObvaTo.Services;

    public partial class VspFormFindEquip
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private VspProgressBar progressBar;
        public LabelControl StatusText;
        private SimpleButton butCancel;
        private TsHelper tsHelper;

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormFindEquip));
            this.progressBar = new VspProgressBar();
            this.StatusText = new DevExpress.XtraEditors.LabelControl();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.tsHelper = new ObvaTo.Services.TsHelper(this.components);
            this.SuspendLayout();

            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(12, 50);
            this.progressBar.Maximum = 0;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(460, 23);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 1;

            this.StatusText.Location = new System.Drawing.Point(12, 12);
            this.StatusText.Name = "StatusText";
            this.StatusText.Size = new System.Drawing.Size(63, 13);
            this.StatusText.TabIndex = 2;
            this.StatusText.Text = "labelControl1";

            this.butCancel.Cursor = System.Windows.Forms.Cursors.Default;
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = ((System.Drawing.Image)(Resources.Action_Cancel));
            this.butCancel.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.butCancel.Location = new System.Drawing.Point(354, 98);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(120, 25);
            this.butCancel.TabIndex = 6;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);

            this.tsHelper.Response += new ObvaTo.Services.TsHelperResponseEventHandler(this.TransportControl_OnAnalysisResponse);
            this.tsHelper.Stopped += new ObvaTo.Services.TsHelperStoppedEventHandler(this.TransportControl_OnStopRequest);

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(484, 132);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.StatusText);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VspFormFindEquip";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Поиск прибора";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.VspFormFindEquip_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
