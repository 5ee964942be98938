namespace ObvaTo.Forms
{
    public partial class VspFormWorker
    {
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraEditors.SimpleButton butCancel;
        public DevExpress.XtraEditors.LabelControl StatusText;
        private ObvaTo.Forms.VspProgressBar progressBar;
        private DevExpress.Utils.SvgImageCollection svgImages;
        private ObvaTo.VspThread worker;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObvaTo.Forms.VspFormWorker));
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.svgImages = new DevExpress.Utils.SvgImageCollection(this.components);
            this.StatusText = new DevExpress.XtraEditors.LabelControl();
            this.progressBar = new ObvaTo.Forms.VspProgressBar();
            this.worker = new ObvaTo.VspThread(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.svgImages)).BeginInit();
            this.SuspendLayout();
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.Cursor = System.Windows.Forms.Cursors.Default;
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.ImageIndex = 0;
            this.butCancel.ImageOptions.ImageList = this.svgImages;
            this.butCancel.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.butCancel.Location = new System.Drawing.Point(354, 98);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(120, 25);
            this.butCancel.TabIndex = 9;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // svgImages
            // 
            this.svgImages.Add("Cancel", "ObvaTo.Forms.Resources.Common.Cancel.svg", "ObvaTo.Forms");
            // 
            // StatusText
            // 
            this.StatusText.Location = new System.Drawing.Point(12, 12);
            this.StatusText.Name = "StatusText";
            this.StatusText.Size = new System.Drawing.Size(90, 13);
            this.StatusText.TabIndex = 8;
            this.StatusText.Text = "Инициализация...";
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(12, 50);
            this.progressBar.Maximum = 0;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(460, 23);
            this.progressBar.TabIndex = 7;
            // 
            // worker
            // 
            this.worker.Priority = System.Threading.ThreadPriority.Normal;
            this.worker.ThreadName = "VspFormWorker";
            this.worker.Work += new ObvaTo.VspThread.VspThreadWorkHandler(this.worker_Work);
            this.worker.Complete += new ObvaTo.VspThread.VspThreadCompleteHandler(this.worker_Complete);
            this.worker.ProgressChanged += new ObvaTo.VspThread.VspThreadProgressChangedHandler(this.worker_ProgressChanged);
            // 
            // VspFormWorker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(484, 132);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.StatusText);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("FormWorker.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.Name = "VspFormWorker";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormWorker_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormWorker_FormClosed);
            this.Shown += new System.EventHandler(this.FormWorker_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.svgImages)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
