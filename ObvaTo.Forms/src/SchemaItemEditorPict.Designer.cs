namespace ObvaTo.Forms
{
    partial class SchemaItemEditorPict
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchemaItemEditorPict));
            this.UpDownRotateText = new DevExpress.XtraEditors.LabelControl();
            this.groupBox1 = new DevExpress.XtraEditors.GroupControl();
            this.TextPictureFileNameText = new DevExpress.XtraEditors.LabelControl();
            this.ButPictureFileNameSet = new DevExpress.XtraEditors.SimpleButton();
            this.ButtonRotateCounterClockwize = new DevExpress.XtraEditors.SimpleButton();
            this.ButtonRotateClockwize = new DevExpress.XtraEditors.SimpleButton();
            this.FileOpenDialog = new System.Windows.Forms.OpenFileDialog();
            this.ElemSchemaItemEditorLabel = new SchemaItemEditorLabel();
            this.CheckAllowDefaultText = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CheckAllowDefaultText.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // UpDownRotateText
            // 
            this.UpDownRotateText.Location = new System.Drawing.Point(6, 31);
            this.UpDownRotateText.Name = "UpDownRotateText";
            this.UpDownRotateText.Size = new System.Drawing.Size(47, 13);
            this.UpDownRotateText.TabIndex = 0;
            this.UpDownRotateText.Text = "Поворот:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.TextPictureFileNameText);
            this.groupBox1.Controls.Add(this.ButPictureFileNameSet);
            this.groupBox1.Controls.Add(this.ButtonRotateCounterClockwize);
            this.groupBox1.Controls.Add(this.ButtonRotateClockwize);
            this.groupBox1.Controls.Add(this.UpDownRotateText);
            this.groupBox1.Location = new System.Drawing.Point(3, 371);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(355, 54);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.Text = "Стиль изображения";
            // 
            // TextPictureFileNameText
            // 
            this.TextPictureFileNameText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.TextPictureFileNameText.Location = new System.Drawing.Point(134, 31);
            this.TextPictureFileNameText.Name = "TextPictureFileNameText";
            this.TextPictureFileNameText.Size = new System.Drawing.Size(30, 13);
            this.TextPictureFileNameText.TabIndex = 3;
            this.TextPictureFileNameText.Text = "Файл:";
            // 
            // ButPictureFileNameSet
            // 
            this.ButPictureFileNameSet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ButPictureFileNameSet.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ButPictureFileNameSet.ImageOptions.Image")));
            this.ButPictureFileNameSet.Location = new System.Drawing.Point(179, 26);
            this.ButPictureFileNameSet.Name = "ButPictureFileNameSet";
            this.ButPictureFileNameSet.Size = new System.Drawing.Size(23, 23);
            this.ButPictureFileNameSet.TabIndex = 4;
            this.ButPictureFileNameSet.Text = "...";
            this.ButPictureFileNameSet.Click += new System.EventHandler(this.ButPictureFileNameSet_Click);
            // 
            // ButtonRotateCounterClockwize
            // 
            this.ButtonRotateCounterClockwize.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ButtonRotateCounterClockwize.ImageOptions.Image")));
            this.ButtonRotateCounterClockwize.Location = new System.Drawing.Point(108, 26);
            this.ButtonRotateCounterClockwize.Name = "ButtonRotateCounterClockwize";
            this.ButtonRotateCounterClockwize.Size = new System.Drawing.Size(23, 23);
            this.ButtonRotateCounterClockwize.TabIndex = 2;
            this.ButtonRotateCounterClockwize.Click += new System.EventHandler(this.ButtonRotateCounterClockwize_Click);
            // 
            // ButtonRotateClockwize
            // 
            this.ButtonRotateClockwize.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ButtonRotateClockwize.ImageOptions.Image")));
            this.ButtonRotateClockwize.Location = new System.Drawing.Point(78, 26);
            this.ButtonRotateClockwize.Name = "ButtonRotateClockwize";
            this.ButtonRotateClockwize.Size = new System.Drawing.Size(23, 23);
            this.ButtonRotateClockwize.TabIndex = 1;
            this.ButtonRotateClockwize.Click += new System.EventHandler(this.ButtonRotateClockwize_Click);
            // 
            // ElemSchemaItemEditorLabel
            // 
            this.ElemSchemaItemEditorLabel.AutoScroll = true;
            this.ElemSchemaItemEditorLabel.AutoSize = true;
            this.ElemSchemaItemEditorLabel.Location = new System.Drawing.Point(0, 0);
            this.ElemSchemaItemEditorLabel.Name = "ElemSchemaItemEditorLabel";
            this.ElemSchemaItemEditorLabel.SchemaItem = null;
            this.ElemSchemaItemEditorLabel.Size = new System.Drawing.Size(364, 345);
            this.ElemSchemaItemEditorLabel.TabIndex = 0;
            // 
            // CheckAllowDefaultText
            // 
            this.CheckAllowDefaultText.Location = new System.Drawing.Point(9, 348);
            this.CheckAllowDefaultText.Name = "CheckAllowDefaultText";
            this.CheckAllowDefaultText.Properties.AutoWidth = true;
            this.CheckAllowDefaultText.Properties.Caption = "Отображать текст";
            this.CheckAllowDefaultText.Size = new System.Drawing.Size(119, 20);
            this.CheckAllowDefaultText.TabIndex = 1;
            this.CheckAllowDefaultText.CheckedChanged += new System.EventHandler(this.CheckAllowDefaultText_CheckedChanged);
            // 
            // SchemaItemEditorPict
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.CheckAllowDefaultText);
            this.Controls.Add(this.ElemSchemaItemEditorLabel);
            this.Controls.Add(this.groupBox1);
            this.Name = "SchemaItemEditorPict";
            this.Size = new System.Drawing.Size(364, 428);
            this.VisibleChanged += new System.EventHandler(this.SchemaItemEditorPict_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CheckAllowDefaultText.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.LabelControl UpDownRotateText;
        private DevExpress.XtraEditors.GroupControl groupBox1;
        private DevExpress.XtraEditors.SimpleButton ButtonRotateClockwize;
        private DevExpress.XtraEditors.SimpleButton ButtonRotateCounterClockwize;
        private SchemaItemEditorLabel ElemSchemaItemEditorLabel;
        private DevExpress.XtraEditors.SimpleButton ButPictureFileNameSet;
        private DevExpress.XtraEditors.LabelControl TextPictureFileNameText;
        private System.Windows.Forms.OpenFileDialog FileOpenDialog;
        private DevExpress.XtraEditors.CheckEdit CheckAllowDefaultText;
    }
}
