namespace ObvaTo.Forms.ObvaTo4
{
    partial class ObvaTo4SettingsControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObvaTo4SettingsControl));
            this.scrollableControl = new DevExpress.XtraEditors.XtraScrollableControl();
            this.comboDataSources = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.imagesDataSources = new DevExpress.Utils.ImageCollection();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.comboDataSources.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesDataSources)).BeginInit();
            this.SuspendLayout();
            // 
            // scrollableControl
            // 
            this.scrollableControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scrollableControl.Location = new System.Drawing.Point(12, 35);
            this.scrollableControl.Name = "scrollableControl";
            this.scrollableControl.Size = new System.Drawing.Size(507, 265);
            this.scrollableControl.TabIndex = 1;
            // 
            // comboDataSources
            // 
            this.comboDataSources.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboDataSources.Location = new System.Drawing.Point(121, 9);
            this.comboDataSources.Name = "comboDataSources";
            this.comboDataSources.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboDataSources.Properties.SmallImages = this.imagesDataSources;
            this.comboDataSources.Size = new System.Drawing.Size(398, 20);
            this.comboDataSources.TabIndex = 1;
            this.comboDataSources.SelectedIndexChanged += new System.EventHandler(this.comboDataSources_SelectedIndexChanged);
            // 
            // imagesDataSources
            // 
            this.imagesDataSources.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesDataSources.ImageStream")));
            this.imagesDataSources.RegisterAssemblies(new string[] { "ObvaTo.Forms" });
            this.imagesDataSources.InsertImage(1, "SystemNode.png", "ObvaTo.Forms.Resources.Images.EquipType.SystemNode.png", 0);
            this.imagesDataSources.Images.SetKeyName(0, "SystemNode.png");
            this.imagesDataSources.InsertImage(1, "MSSql_16x16.png", "ObvaTo.Forms.Resources.Images.DataSources.MSSql_16x16.png", 1);
            this.imagesDataSources.Images.SetKeyName(1, "MSSql_16x16.png");
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 12);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(103, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Хранилище данных:";
            // 
            // ObvaTo4SettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.comboDataSources);
            this.Controls.Add(this.scrollableControl);
            this.Name = "ObvaTo4SettingsControl";
            this.Size = new System.Drawing.Size(530, 315);
            ((System.ComponentModel.ISupportInitialize)(this.comboDataSources.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesDataSources)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.XtraScrollableControl scrollableControl;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboDataSources;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.Utils.ImageCollection imagesDataSources;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
    }
}
