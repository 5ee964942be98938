namespace ObvaTo.Forms
{
    partial class SchemaItemEditorGrph
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.GroupControl groupBoxStil;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxStil = new DevExpress.XtraEditors.GroupControl();
            this.groupBox2 = new DevExpress.XtraEditors.GroupControl();
            this.colorEditMinorGridColor = new DevExpress.XtraEditors.ColorEdit();
            this.TextMinorGridHeight = new DevExpress.XtraEditors.LabelControl();
            this.TextMinorGridColor = new DevExpress.XtraEditors.LabelControl();
            this.UpDownMinorGridHeight = new DevExpress.XtraEditors.SpinEdit();
            this.TextMinorGridWidth = new DevExpress.XtraEditors.LabelControl();
            this.UpDownMinorGridWidth = new DevExpress.XtraEditors.SpinEdit();
            this.comboBoxTypeGrph = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.groupBox1 = new DevExpress.XtraEditors.GroupControl();
            this.colorEditMajorGridColor = new DevExpress.XtraEditors.ColorEdit();
            this.TextMajorGridColor = new DevExpress.XtraEditors.LabelControl();
            this.TextUpDownDpz = new DevExpress.XtraEditors.LabelControl();
            this.UpDownDpz = new DevExpress.XtraEditors.SpinEdit();
            this.TextUpDownBuf = new DevExpress.XtraEditors.LabelControl();
            this.UpDownBuf = new DevExpress.XtraEditors.SpinEdit();
            this.AutoSizeCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.AutoSortCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.ElemSchemaItemEditorLabel = new ObvaTo.Forms.SchemaItemEditorLabel();
            this.groupBox3 = new DevExpress.XtraEditors.GroupControl();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxStil)).BeginInit();
            this.groupBoxStil.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox2)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditMinorGridColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownMinorGridHeight.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownMinorGridWidth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxTypeGrph.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditMajorGridColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownDpz.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownBuf.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AutoSizeCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AutoSortCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox3)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxStil
            // 
            this.groupBoxStil.Controls.Add(this.groupBox2);
            this.groupBoxStil.Controls.Add(this.comboBoxTypeGrph);
            this.groupBoxStil.Controls.Add(this.groupBox1);
            this.groupBoxStil.ImeMode = System.Windows.Forms.ImeMode.On;
            this.groupBoxStil.Location = new System.Drawing.Point(3, 345);
            this.groupBoxStil.Name = "groupBoxStil";
            this.groupBoxStil.Size = new System.Drawing.Size(355, 222);
            this.groupBoxStil.TabIndex = 1;
            this.groupBoxStil.Text = "Дополнительный стиль";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.colorEditMinorGridColor);
            this.groupBox2.Controls.Add(this.TextMinorGridHeight);
            this.groupBox2.Controls.Add(this.TextMinorGridColor);
            this.groupBox2.Controls.Add(this.UpDownMinorGridHeight);
            this.groupBox2.Controls.Add(this.TextMinorGridWidth);
            this.groupBox2.Controls.Add(this.UpDownMinorGridWidth);
            this.groupBox2.ImeMode = System.Windows.Forms.ImeMode.On;
            this.groupBox2.Location = new System.Drawing.Point(3, 110);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(346, 107);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.Text = "Дополнительная сетка";
            // 
            // colorEditMinorGridColor
            // 
            this.colorEditMinorGridColor.EditValue = System.Drawing.Color.Empty;
            this.colorEditMinorGridColor.Location = new System.Drawing.Point(160, 25);
            this.colorEditMinorGridColor.Name = "colorEditMinorGridColor";
            this.colorEditMinorGridColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditMinorGridColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditMinorGridColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditMinorGridColor.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditMinorGridColor.Size = new System.Drawing.Size(179, 20);
            this.colorEditMinorGridColor.TabIndex = 1;
            this.colorEditMinorGridColor.ColorChanged += new System.EventHandler(this.colorEditMinorGridColor_ColorChanged);
            // 
            // TextMinorGridHeight
            // 
            this.TextMinorGridHeight.Location = new System.Drawing.Point(6, 82);
            this.TextMinorGridHeight.Name = "TextMinorGridHeight";
            this.TextMinorGridHeight.Size = new System.Drawing.Size(120, 13);
            this.TextMinorGridHeight.TabIndex = 4;
            this.TextMinorGridHeight.Text = "Деления по вертикали:";
            // 
            // TextMinorGridColor
            // 
            this.TextMinorGridColor.Location = new System.Drawing.Point(6, 32);
            this.TextMinorGridColor.Name = "TextMinorGridColor";
            this.TextMinorGridColor.Size = new System.Drawing.Size(30, 13);
            this.TextMinorGridColor.TabIndex = 0;
            this.TextMinorGridColor.Text = "Цвет:";
            // 
            // UpDownMinorGridHeight
            // 
            this.UpDownMinorGridHeight.EditValue = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.UpDownMinorGridHeight.Location = new System.Drawing.Point(160, 80);
            this.UpDownMinorGridHeight.Name = "UpDownMinorGridHeight";
            this.UpDownMinorGridHeight.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Up)});
            this.UpDownMinorGridHeight.Properties.Mask.EditMask = "d";
            this.UpDownMinorGridHeight.Properties.MaxValue = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.UpDownMinorGridHeight.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.UpDownMinorGridHeight.Size = new System.Drawing.Size(98, 20);
            this.UpDownMinorGridHeight.TabIndex = 5;
            this.UpDownMinorGridHeight.ValueChanged += new System.EventHandler(this.SaveChanges);
            // 
            // TextMinorGridWidth
            // 
            this.TextMinorGridWidth.Location = new System.Drawing.Point(6, 57);
            this.TextMinorGridWidth.Name = "TextMinorGridWidth";
            this.TextMinorGridWidth.Size = new System.Drawing.Size(130, 13);
            this.TextMinorGridWidth.TabIndex = 2;
            this.TextMinorGridWidth.Text = "Деления по горизонтали:";
            // 
            // UpDownMinorGridWidth
            // 
            this.UpDownMinorGridWidth.EditValue = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.UpDownMinorGridWidth.Location = new System.Drawing.Point(160, 55);
            this.UpDownMinorGridWidth.Name = "UpDownMinorGridWidth";
            this.UpDownMinorGridWidth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Up)});
            this.UpDownMinorGridWidth.Properties.Mask.EditMask = "d";
            this.UpDownMinorGridWidth.Properties.MaxValue = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.UpDownMinorGridWidth.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.UpDownMinorGridWidth.Size = new System.Drawing.Size(98, 20);
            this.UpDownMinorGridWidth.TabIndex = 3;
            this.UpDownMinorGridWidth.ValueChanged += new System.EventHandler(this.SaveChanges);
            // 
            // comboBoxTypeGrph
            // 
            this.comboBoxTypeGrph.Location = new System.Drawing.Point(8, 28);
            this.comboBoxTypeGrph.Name = "comboBoxTypeGrph";
            this.comboBoxTypeGrph.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxTypeGrph.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Аналоговый график", 0, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Дискретный график", 1, -1)});
            this.comboBoxTypeGrph.Size = new System.Drawing.Size(153, 20);
            this.comboBoxTypeGrph.TabIndex = 0;
            this.comboBoxTypeGrph.SelectedIndexChanged += new System.EventHandler(this.comboBoxTypeGrph_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.colorEditMajorGridColor);
            this.groupBox1.Controls.Add(this.TextMajorGridColor);
            this.groupBox1.ImeMode = System.Windows.Forms.ImeMode.On;
            this.groupBox1.Location = new System.Drawing.Point(3, 53);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(347, 51);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.Text = "Основная сетка";
            // 
            // colorEditMajorGridColor
            // 
            this.colorEditMajorGridColor.EditValue = System.Drawing.Color.Empty;
            this.colorEditMajorGridColor.Location = new System.Drawing.Point(161, 25);
            this.colorEditMajorGridColor.Name = "colorEditMajorGridColor";
            this.colorEditMajorGridColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditMajorGridColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditMajorGridColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditMajorGridColor.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditMajorGridColor.Size = new System.Drawing.Size(179, 20);
            this.colorEditMajorGridColor.TabIndex = 1;
            this.colorEditMajorGridColor.ColorChanged += new System.EventHandler(this.colorEditMajorGridColor_ColorChanged);
            // 
            // TextMajorGridColor
            // 
            this.TextMajorGridColor.Location = new System.Drawing.Point(6, 32);
            this.TextMajorGridColor.Name = "TextMajorGridColor";
            this.TextMajorGridColor.Size = new System.Drawing.Size(30, 13);
            this.TextMajorGridColor.TabIndex = 0;
            this.TextMajorGridColor.Text = "Цвет:";
            // 
            // TextUpDownDpz
            // 
            this.TextUpDownDpz.Location = new System.Drawing.Point(3, 30);
            this.TextUpDownDpz.Name = "TextUpDownDpz";
            this.TextUpDownDpz.Size = new System.Drawing.Size(65, 13);
            this.TextUpDownDpz.TabIndex = 0;
            this.TextUpDownDpz.Text = "Диапазон, c:";
            // 
            // UpDownDpz
            // 
            this.UpDownDpz.EditValue = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.UpDownDpz.Location = new System.Drawing.Point(163, 28);
            this.UpDownDpz.Name = "UpDownDpz";
            this.UpDownDpz.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Up)});
            this.UpDownDpz.Properties.Mask.EditMask = "d";
            this.UpDownDpz.Properties.MaxValue = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
            this.UpDownDpz.Properties.MinValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.UpDownDpz.Size = new System.Drawing.Size(98, 20);
            this.UpDownDpz.TabIndex = 1;
            this.UpDownDpz.ValueChanged += new System.EventHandler(this.SaveChanges);
            // 
            // TextUpDownBuf
            // 
            this.TextUpDownBuf.Location = new System.Drawing.Point(3, 56);
            this.TextUpDownBuf.Name = "TextUpDownBuf";
            this.TextUpDownBuf.Size = new System.Drawing.Size(36, 13);
            this.TextUpDownBuf.TabIndex = 2;
            this.TextUpDownBuf.Text = "Буфер:";
            // 
            // UpDownBuf
            // 
            this.UpDownBuf.EditValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.UpDownBuf.Location = new System.Drawing.Point(164, 54);
            this.UpDownBuf.Name = "UpDownBuf";
            this.UpDownBuf.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Up)});
            this.UpDownBuf.Properties.Mask.EditMask = "d";
            this.UpDownBuf.Properties.MaxValue = new decimal(new int[] {
            64000,
            0,
            0,
            0});
            this.UpDownBuf.Properties.MinValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.UpDownBuf.Size = new System.Drawing.Size(98, 20);
            this.UpDownBuf.TabIndex = 3;
            this.UpDownBuf.ValueChanged += new System.EventHandler(this.SaveChanges);
            // 
            // AutoSizeCheckBox
            // 
            this.AutoSizeCheckBox.Location = new System.Drawing.Point(3, 80);
            this.AutoSizeCheckBox.Name = "AutoSizeCheckBox";
            this.AutoSizeCheckBox.Properties.AutoWidth = true;
            this.AutoSizeCheckBox.Properties.Caption = "Автоматическое изменение размера";
            this.AutoSizeCheckBox.Size = new System.Drawing.Size(207, 20);
            this.AutoSizeCheckBox.TabIndex = 4;
            this.AutoSizeCheckBox.CheckedChanged += new System.EventHandler(this.SaveChanges);
            // 
            // AutoSortCheckBox
            // 
            this.AutoSortCheckBox.Location = new System.Drawing.Point(3, 106);
            this.AutoSortCheckBox.Name = "AutoSortCheckBox";
            this.AutoSortCheckBox.Properties.AutoWidth = true;
            this.AutoSortCheckBox.Properties.Caption = "Автоматическая сортировка";
            this.AutoSortCheckBox.Size = new System.Drawing.Size(169, 20);
            this.AutoSortCheckBox.TabIndex = 5;
            this.AutoSortCheckBox.CheckedChanged += new System.EventHandler(this.SaveChanges);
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
            // groupBox3
            // 
            this.groupBox3.AutoSize = true;
            this.groupBox3.Controls.Add(this.TextUpDownDpz);
            this.groupBox3.Controls.Add(this.AutoSortCheckBox);
            this.groupBox3.Controls.Add(this.UpDownBuf);
            this.groupBox3.Controls.Add(this.AutoSizeCheckBox);
            this.groupBox3.Controls.Add(this.TextUpDownBuf);
            this.groupBox3.Controls.Add(this.UpDownDpz);
            this.groupBox3.Location = new System.Drawing.Point(3, 573);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(355, 139);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.Text = "Дополнительные параметры";
            // 
            // SchemaItemEditorGrph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.ElemSchemaItemEditorLabel);
            this.Controls.Add(this.groupBoxStil);
            this.Name = "SchemaItemEditorGrph";
            this.Size = new System.Drawing.Size(364, 715);
            this.VisibleChanged += new System.EventHandler(this.SchemaEditorGrph_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxStil)).EndInit();
            this.groupBoxStil.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupBox2)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditMinorGridColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownMinorGridHeight.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownMinorGridWidth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxTypeGrph.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditMajorGridColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownDpz.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownBuf.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AutoSizeCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AutoSortCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox3)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private DevExpress.XtraEditors.LabelControl TextMajorGridColor;
        private DevExpress.XtraEditors.LabelControl TextMinorGridColor;
        private DevExpress.XtraEditors.LabelControl TextUpDownDpz;
        private DevExpress.XtraEditors.SpinEdit UpDownDpz;
        private DevExpress.XtraEditors.LabelControl TextUpDownBuf;
        private DevExpress.XtraEditors.SpinEdit UpDownBuf;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboBoxTypeGrph;
        private SchemaItemEditorLabel ElemSchemaItemEditorLabel;
        private DevExpress.XtraEditors.GroupControl groupBox1;
        private DevExpress.XtraEditors.GroupControl groupBox2;
        private DevExpress.XtraEditors.LabelControl TextMinorGridHeight;
        private DevExpress.XtraEditors.SpinEdit UpDownMinorGridHeight;
        private DevExpress.XtraEditors.LabelControl TextMinorGridWidth;
        private DevExpress.XtraEditors.SpinEdit UpDownMinorGridWidth;
        private DevExpress.XtraEditors.CheckEdit AutoSizeCheckBox;
        private DevExpress.XtraEditors.CheckEdit AutoSortCheckBox;
        private DevExpress.XtraEditors.ColorEdit colorEditMinorGridColor;
        private DevExpress.XtraEditors.ColorEdit colorEditMajorGridColor;
        private DevExpress.XtraEditors.GroupControl groupBox3;
    }
}
