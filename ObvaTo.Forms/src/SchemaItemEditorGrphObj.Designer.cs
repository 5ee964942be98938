namespace ObvaTo.Forms
{
    partial class SchemaItemEditorGrphObj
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchemaItemEditorGrphObj));
            this.ElemSchemaItemEditorLabel = new SchemaItemEditorLabel();
            this.CheckAllowDefaultText = new DevExpress.XtraEditors.CheckEdit();
            this.UpDownRotateText = new DevExpress.XtraEditors.LabelControl();
            this.ButtonRotateClockwize = new DevExpress.XtraEditors.SimpleButton();
            this.PanelBackColorText = new DevExpress.XtraEditors.LabelControl();
            this.ButtonRotateCounterClockwize = new DevExpress.XtraEditors.SimpleButton();
            this.UpDownDepthGradient = new DevExpress.XtraEditors.SpinEdit();
            this.UpDownDepthGradientText = new DevExpress.XtraEditors.LabelControl();
            this.UpDownParityLengths = new DevExpress.XtraEditors.SpinEdit();
            this.UpDownParityLengthsText = new DevExpress.XtraEditors.LabelControl();
            this.ComboboxObjectType = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.ObjectTypeText = new DevExpress.XtraEditors.LabelControl();
            this.DepthGradientDpzText = new DevExpress.XtraEditors.LabelControl();
            this.ParityLengthsDpzText = new DevExpress.XtraEditors.LabelControl();
            this.groupBox1 = new DevExpress.XtraEditors.GroupControl();
            this.colorEditBackColor = new DevExpress.XtraEditors.ColorEdit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckAllowDefaultText.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownDepthGradient.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownParityLengths.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboboxObjectType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBackColor.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // ElemSchemaItemEditorLabel
            // 
            this.ElemSchemaItemEditorLabel.AutoScroll = true;
            this.ElemSchemaItemEditorLabel.AutoSize = true;
            this.ElemSchemaItemEditorLabel.Location = new System.Drawing.Point(0, 0);
            this.ElemSchemaItemEditorLabel.Name = "ElemSchemaItemEditorLabel";
            this.ElemSchemaItemEditorLabel.SchemaItem = null;
            this.ElemSchemaItemEditorLabel.Size = new System.Drawing.Size(361, 345);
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
            // UpDownRotateText
            // 
            this.UpDownRotateText.Location = new System.Drawing.Point(3, 31);
            this.UpDownRotateText.Name = "UpDownRotateText";
            this.UpDownRotateText.Size = new System.Drawing.Size(47, 13);
            this.UpDownRotateText.TabIndex = 0;
            this.UpDownRotateText.Text = "Поворот:";
            // 
            // ButtonRotateClockwize
            // 
            this.ButtonRotateClockwize.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ButtonRotateClockwize.ImageOptions.Image")));
            this.ButtonRotateClockwize.Location = new System.Drawing.Point(75, 26);
            this.ButtonRotateClockwize.Name = "ButtonRotateClockwize";
            this.ButtonRotateClockwize.Size = new System.Drawing.Size(23, 23);
            this.ButtonRotateClockwize.TabIndex = 1;
            this.ButtonRotateClockwize.Click += new System.EventHandler(this.ButtonRotateClockwize_Click);
            // 
            // PanelBackColorText
            // 
            this.PanelBackColorText.Location = new System.Drawing.Point(137, 31);
            this.PanelBackColorText.Name = "PanelBackColorText";
            this.PanelBackColorText.Size = new System.Drawing.Size(30, 13);
            this.PanelBackColorText.TabIndex = 3;
            this.PanelBackColorText.Text = "Цвет:";
            // 
            // ButtonRotateCounterClockwize
            // 
            this.ButtonRotateCounterClockwize.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ButtonRotateCounterClockwize.ImageOptions.Image")));
            this.ButtonRotateCounterClockwize.Location = new System.Drawing.Point(105, 26);
            this.ButtonRotateCounterClockwize.Name = "ButtonRotateCounterClockwize";
            this.ButtonRotateCounterClockwize.Size = new System.Drawing.Size(23, 23);
            this.ButtonRotateCounterClockwize.TabIndex = 2;
            this.ButtonRotateCounterClockwize.Click += new System.EventHandler(this.ButtonRotateCounterClockwize_Click);
            // 
            // UpDownDepthGradient
            // 
            this.UpDownDepthGradient.EditValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.UpDownDepthGradient.Location = new System.Drawing.Point(153, 83);
            this.UpDownDepthGradient.Name = "UpDownDepthGradient";
            this.UpDownDepthGradient.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.SpinUp)});
            this.UpDownDepthGradient.Properties.Mask.EditMask = "d";
            this.UpDownDepthGradient.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.UpDownDepthGradient.Properties.MinValue = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this.UpDownDepthGradient.Size = new System.Drawing.Size(58, 20);
            this.UpDownDepthGradient.TabIndex = 8;
            this.UpDownDepthGradient.ValueChanged += new System.EventHandler(this.UpDownDepthGradient_ValueChanged);
            // 
            // UpDownDepthGradientText
            // 
            this.UpDownDepthGradientText.Location = new System.Drawing.Point(3, 86);
            this.UpDownDepthGradientText.Name = "UpDownDepthGradientText";
            this.UpDownDepthGradientText.Size = new System.Drawing.Size(124, 13);
            this.UpDownDepthGradientText.TabIndex = 7;
            this.UpDownDepthGradientText.Text = "Глубина градиента, %: ";
            // 
            // UpDownParityLengths
            // 
            this.UpDownParityLengths.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.UpDownParityLengths.Location = new System.Drawing.Point(153, 109);
            this.UpDownParityLengths.Name = "UpDownParityLengths";
            this.UpDownParityLengths.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.SpinUp)});
            this.UpDownParityLengths.Properties.Mask.EditMask = "d";
            this.UpDownParityLengths.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.UpDownParityLengths.Size = new System.Drawing.Size(58, 20);
            this.UpDownParityLengths.TabIndex = 11;
            this.UpDownParityLengths.ValueChanged += new System.EventHandler(this.UpDownParityLengths_ValueChanged);
            // 
            // UpDownParityLengthsText
            // 
            this.UpDownParityLengthsText.Location = new System.Drawing.Point(3, 111);
            this.UpDownParityLengthsText.Name = "UpDownParityLengthsText";
            this.UpDownParityLengthsText.Size = new System.Drawing.Size(132, 13);
            this.UpDownParityLengthsText.TabIndex = 10;
            this.UpDownParityLengthsText.Text = "Соотношение сторон, %: ";
            // 
            // ComboboxObjectType
            // 
            this.ComboboxObjectType.Location = new System.Drawing.Point(153, 58);
            this.ComboboxObjectType.Name = "ComboboxObjectType";
            this.ComboboxObjectType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ComboboxObjectType.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Дуга", 0, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Конус", 1, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Сфера", 2, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Полусфера", 3, -1)});
            this.ComboboxObjectType.Size = new System.Drawing.Size(188, 20);
            this.ComboboxObjectType.TabIndex = 6;
            this.ComboboxObjectType.SelectedIndexChanged += new System.EventHandler(this.ComboboxObjectType_SelectedIndexChanged);
            // 
            // ObjectTypeText
            // 
            this.ObjectTypeText.Location = new System.Drawing.Point(3, 61);
            this.ObjectTypeText.Name = "ObjectTypeText";
            this.ObjectTypeText.Size = new System.Drawing.Size(68, 13);
            this.ObjectTypeText.TabIndex = 5;
            this.ObjectTypeText.Text = "Тип объекта:";
            // 
            // DepthGradientDpzText
            // 
            this.DepthGradientDpzText.Location = new System.Drawing.Point(217, 86);
            this.DepthGradientDpzText.Name = "DepthGradientDpzText";
            this.DepthGradientDpzText.Size = new System.Drawing.Size(58, 13);
            this.DepthGradientDpzText.TabIndex = 9;
            this.DepthGradientDpzText.Text = "(-100 : 100)";
            // 
            // ParityLengthsDpzText
            // 
            this.ParityLengthsDpzText.Location = new System.Drawing.Point(217, 111);
            this.ParityLengthsDpzText.Name = "ParityLengthsDpzText";
            this.ParityLengthsDpzText.Size = new System.Drawing.Size(42, 13);
            this.ParityLengthsDpzText.TabIndex = 12;
            this.ParityLengthsDpzText.Text = "(0 : 100)";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.colorEditBackColor);
            this.groupBox1.Controls.Add(this.ParityLengthsDpzText);
            this.groupBox1.Controls.Add(this.DepthGradientDpzText);
            this.groupBox1.Controls.Add(this.ObjectTypeText);
            this.groupBox1.Controls.Add(this.ComboboxObjectType);
            this.groupBox1.Controls.Add(this.UpDownParityLengthsText);
            this.groupBox1.Controls.Add(this.UpDownParityLengths);
            this.groupBox1.Controls.Add(this.UpDownDepthGradientText);
            this.groupBox1.Controls.Add(this.UpDownDepthGradient);
            this.groupBox1.Controls.Add(this.ButtonRotateCounterClockwize);
            this.groupBox1.Controls.Add(this.PanelBackColorText);
            this.groupBox1.Controls.Add(this.ButtonRotateClockwize);
            this.groupBox1.Controls.Add(this.UpDownRotateText);
            this.groupBox1.Location = new System.Drawing.Point(3, 371);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(355, 136);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.Text = "Стиль изображения";
            // 
            // colorEditBackColor
            // 
            this.colorEditBackColor.EditValue = System.Drawing.Color.Empty;
            this.colorEditBackColor.Location = new System.Drawing.Point(178, 28);
            this.colorEditBackColor.Name = "colorEditBackColor";
            this.colorEditBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditBackColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditBackColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditBackColor.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditBackColor.Size = new System.Drawing.Size(163, 20);
            this.colorEditBackColor.TabIndex = 4;
            this.colorEditBackColor.EditValueChanged += new System.EventHandler(this.colorEditBackColor_EditValueChanged);
            // 
            // SchemaItemEditorGrphObj
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.CheckAllowDefaultText);
            this.Controls.Add(this.ElemSchemaItemEditorLabel);
            this.Controls.Add(this.groupBox1);
            this.Name = "SchemaItemEditorGrphObj";
            this.Size = new System.Drawing.Size(364, 512);
            this.VisibleChanged += new System.EventHandler(this.SchemaItemEditorSimpleGrphObj_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.CheckAllowDefaultText.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownDepthGradient.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownParityLengths.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboboxObjectType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBackColor.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private SchemaItemEditorLabel ElemSchemaItemEditorLabel;
        private DevExpress.XtraEditors.CheckEdit CheckAllowDefaultText;
        private DevExpress.XtraEditors.LabelControl UpDownRotateText;
        private DevExpress.XtraEditors.SimpleButton ButtonRotateClockwize;
        private DevExpress.XtraEditors.LabelControl PanelBackColorText;
        private DevExpress.XtraEditors.SimpleButton ButtonRotateCounterClockwize;
        private DevExpress.XtraEditors.SpinEdit UpDownDepthGradient;
        private DevExpress.XtraEditors.LabelControl UpDownDepthGradientText;
        private DevExpress.XtraEditors.SpinEdit UpDownParityLengths;
        private DevExpress.XtraEditors.LabelControl UpDownParityLengthsText;
        private DevExpress.XtraEditors.ImageComboBoxEdit ComboboxObjectType;
        private DevExpress.XtraEditors.LabelControl ObjectTypeText;
        private DevExpress.XtraEditors.LabelControl DepthGradientDpzText;
        private DevExpress.XtraEditors.LabelControl ParityLengthsDpzText;
        private DevExpress.XtraEditors.GroupControl groupBox1;
        private DevExpress.XtraEditors.ColorEdit colorEditBackColor;
    }
}
