namespace ObvaTo.Forms
{
    partial class VspExternalConnectionControl
    {
        private System.ComponentModel.IContainer components = null;

        private DevExpress.Utils.ImageCollection images;
        private DevExpress.XtraEditors.GroupControl groupSettings;
        private DevExpress.XtraEditors.XtraScrollableControl scrollableControl;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboConnectionTypes;
        private DevExpress.XtraEditors.LabelControl labelConnectionTypes;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspExternalConnectionControl));
            this.images = new DevExpress.Utils.ImageCollection();
            this.groupSettings = new DevExpress.XtraEditors.GroupControl();
            this.scrollableControl = new DevExpress.XtraEditors.XtraScrollableControl();
            this.comboConnectionTypes = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.labelConnectionTypes = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.images)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupSettings)).BeginInit();
            this.groupSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboConnectionTypes.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // images
            // 
            this.images.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("images.ImageStream")));
            this.images.RegisterAssemblies(new string[] { "ObvaTo.Forms" });
            this.images.InsertImage(1, "Galleza.png", "ObvaTo.Forms.Resources.Images.Others.Galleza.png", 0);
            this.images.Images.SetKeyName(0, "Galleza.png");
            // 
            // groupSettings
            // 
            this.groupSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupSettings.Controls.Add(this.scrollableControl);
            this.groupSettings.Location = new System.Drawing.Point(12, 33);
            this.groupSettings.Name = "groupSettings";
            this.groupSettings.Size = new System.Drawing.Size(393, 208);
            this.groupSettings.TabIndex = 4;
            this.groupSettings.Text = "Настройки источника данных";
            // 
            // scrollableControl
            // 
            this.scrollableControl.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.scrollableControl.Appearance.Options.UseBackColor = true;
            this.scrollableControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scrollableControl.Location = new System.Drawing.Point(4, 19);
            this.scrollableControl.Name = "scrollableControl";
            this.scrollableControl.Size = new System.Drawing.Size(385, 184);
            this.scrollableControl.TabIndex = 0;
            this.scrollableControl.TabStop = false;
            // 
            // comboConnectionTypes
            // 
            this.comboConnectionTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboConnectionTypes.Location = new System.Drawing.Point(112, 7);
            this.comboConnectionTypes.Name = "comboConnectionTypes";
            this.comboConnectionTypes.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboConnectionTypes.Properties.DropDownRows = 10;
            this.comboConnectionTypes.Properties.SmallImages = this.images;
            this.comboConnectionTypes.Size = new System.Drawing.Size(293, 20);
            this.comboConnectionTypes.TabIndex = 3;
            this.comboConnectionTypes.SelectedValueChanged += new System.EventHandler(this.comboConnectionTypes_SelectedValueChanged);
            // 
            // labelConnectionTypes
            // 
            this.labelConnectionTypes.Location = new System.Drawing.Point(10, 10);
            this.labelConnectionTypes.Name = "labelConnectionTypes";
            this.labelConnectionTypes.Size = new System.Drawing.Size(94, 13);
            this.labelConnectionTypes.TabIndex = 2;
            this.labelConnectionTypes.Text = "Источник данных:";
            // 
            // VspExternalConnectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.Controls.Add(this.labelConnectionTypes);
            this.Controls.Add(this.groupSettings);
            this.Controls.Add(this.comboConnectionTypes);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspExternalConnectionControl";
            this.Size = new System.Drawing.Size(415, 253);
            ((System.ComponentModel.ISupportInitialize)(this.images)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupSettings)).EndInit();
            this.groupSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.comboConnectionTypes.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
