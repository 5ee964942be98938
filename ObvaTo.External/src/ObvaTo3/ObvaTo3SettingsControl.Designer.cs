namespace ObvaTo.External.ObvaTo3
{
    partial class ObvaTo3SettingsControl
    {
        private System.ComponentModel.IContainer components;

        private DevExpress.XtraEditors.XtraScrollableControl panelControlContainer;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboBoxEditSourceType;
        private DevExpress.XtraEditors.LabelControl labelControlSource;
        private DevExpress.Utils.ImageCollection imageCollectionSmall;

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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObvaTo3SettingsControl));
            this.panelControlContainer = new DevExpress.XtraEditors.XtraScrollableControl();
            this.comboBoxEditSourceType = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.imageCollectionSmall = new DevExpress.Utils.ImageCollection(this.components);
            this.labelControlSource = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditSourceType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollectionSmall)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControlContainer
            // 
            this.panelControlContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelControlContainer.Location = new System.Drawing.Point(12, 35);
            this.panelControlContainer.Name = "panelControlContainer";
            this.panelControlContainer.Size = new System.Drawing.Size(430, 273);
            this.panelControlContainer.TabIndex = 1;
            // 
            // comboBoxEditSourceType
            // 
            this.comboBoxEditSourceType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxEditSourceType.Location = new System.Drawing.Point(121, 9);
            this.comboBoxEditSourceType.Name = "comboBoxEditSourceType";
            this.comboBoxEditSourceType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditSourceType.Properties.SmallImages = this.imageCollectionSmall;
            this.comboBoxEditSourceType.Size = new System.Drawing.Size(321, 20);
            this.comboBoxEditSourceType.TabIndex = 2;
            this.comboBoxEditSourceType.SelectedIndexChanged += new System.EventHandler(this.comboBoxEditSourceType_SelectedIndexChanged);
            // 
            // imageCollectionSmall
            // 
			this.imageCollectionSmall.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollectionSmall.ImageStream")));
			this.imageCollectionSmall.RegisterAssemblies(new string[] { "ObvaTo.External" });
			this.imageCollectionSmall.InsertImage(global::ObvaTo.External.Properties.Resources.list_img_auto_16x16, "Auto", global::ObvaTo.External.Resources.ResourceListImg.Auto, 0);
			this.imageCollectionSmall.Images.SetKeyName(0, "Auto");
			this.imageCollectionSmall.InsertImage(global::ObvaTo.External.Properties.Resources.list_img_mssql_16x16, "MsSql", global::ObvaTo.External.Resources.ResourceListImg.MsSql, 1);
			this.imageCollectionSmall.Images.SetKeyName(1, "MsSql");
			this.imageCollectionSmall.InsertImage(global::ObvaTo.External.Properties.Resources.list_img_msaccess_16x16, "MsAccess", global::ObvaTo.External.Resources.ResourceListImg.MsAccess, 2);
			this.imageCollectionSmall.Images.SetKeyName(2, "MsAccess");
			// 
			// labelControlSource
			// 
			this.labelControlSource.Location = new System.Drawing.Point(12, 12);
			this.labelControlSource.Name = "labelControlSource";
			this.labelControlSource.Size = new System.Drawing.Size(103, 13);
			this.labelControlSource.TabIndex = 3;
			this.labelControlSource.Text = "Тип источника:";
			// 
			// ObvaTo3SettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.labelControlSource);
			this.Controls.Add(this.comboBoxEditSourceType);
			this.Controls.Add(this.panelControlContainer);
			this.Name = "ObvaTo3SettingsControl";
			this.Size = new System.Drawing.Size(453, 320);
			((System.ComponentModel.ISupportInitialize)(this.comboBoxEditSourceType.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imageCollectionSmall)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
        }

        #endregion
    }
}
