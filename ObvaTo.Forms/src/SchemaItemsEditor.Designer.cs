namespace ObvaTo.Forms
{
  partial class SchemaItemsEditor
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
      if( disposing && (components != null) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      groupBoxStil = new DevExpress.XtraEditors.GroupControl();
      colorEditBackColor = new DevExpress.XtraEditors.ColorEdit();
      CheckAllowBorder = new DevExpress.XtraEditors.CheckEdit();
      PanelBackColorText = new DevExpress.XtraEditors.LabelControl();
      ElemFontSample = new DevExpress.XtraEditors.LabelControl();
      ComboTextVAlignText = new DevExpress.XtraEditors.LabelControl();
      ComboTextVAlign = new DevExpress.XtraEditors.ImageComboBoxEdit();
      ComboTextHAlignText = new DevExpress.XtraEditors.LabelControl();
      ComboTextHAlign = new DevExpress.XtraEditors.ImageComboBoxEdit();
      EditText = new DevExpress.XtraEditors.TextEdit();
      EditTextText = new DevExpress.XtraEditors.LabelControl();
      ElemFontDialog = new System.Windows.Forms.FontDialog();
      EditToolTip = new DevExpress.XtraEditors.TextEdit();
      ToolTipText = new DevExpress.XtraEditors.LabelControl();
      UpDownLeftText = new DevExpress.XtraEditors.LabelControl();
      groupBox2 = new DevExpress.XtraEditors.GroupControl();
      UpDownHeight = new DevExpress.XtraEditors.SpinEdit();
      UpDownWidth = new DevExpress.XtraEditors.SpinEdit();
      UpDownHeightText = new DevExpress.XtraEditors.LabelControl();
      UpDownWidthText = new DevExpress.XtraEditors.LabelControl();
      UpDownTop = new DevExpress.XtraEditors.SpinEdit();
      UpDownLeft = new DevExpress.XtraEditors.SpinEdit();
      UpDownTopText = new DevExpress.XtraEditors.LabelControl();
      ElemLegend = new DevExpress.XtraEditors.LabelControl();
      groupBox1 = new DevExpress.XtraEditors.GroupControl();
      ((System.ComponentModel.ISupportInitialize)groupBoxStil).BeginInit();
      groupBoxStil.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)colorEditBackColor.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize)CheckAllowBorder.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize)ComboTextVAlign.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize)ComboTextHAlign.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize)EditText.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize)EditToolTip.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize)groupBox2).BeginInit();
      groupBox2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)UpDownHeight.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize)UpDownWidth.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize)UpDownTop.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize)UpDownLeft.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize)groupBox1).BeginInit();
      groupBox1.SuspendLayout();
      SuspendLayout();
      // 
      // groupBoxStil
      // 
      groupBoxStil.Controls.Add( colorEditBackColor );
      groupBoxStil.Controls.Add( CheckAllowBorder );
      groupBoxStil.Controls.Add( PanelBackColorText );
      groupBoxStil.Controls.Add( ElemFontSample );
      groupBoxStil.Controls.Add( ComboTextVAlignText );
      groupBoxStil.Controls.Add( ComboTextVAlign );
      groupBoxStil.Controls.Add( ComboTextHAlignText );
      groupBoxStil.Controls.Add( ComboTextHAlign );
      groupBoxStil.Location = new System.Drawing.Point( 3, 89 );
      groupBoxStil.Name = "groupBoxStil";
      groupBoxStil.Size = new System.Drawing.Size( 355, 120 );
      groupBoxStil.TabIndex = 1;
      groupBoxStil.Text = "Основной стиль";
      // 
      // colorEditBackColor
      // 
      colorEditBackColor.EditValue = System.Drawing.Color.Empty;
      colorEditBackColor.Location = new System.Drawing.Point( 206, 27 );
      colorEditBackColor.Name = "colorEditBackColor";
      colorEditBackColor.Properties.Buttons.AddRange( new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton( DevExpress.XtraEditors.Controls.ButtonPredefines.Combo ) } );
      colorEditBackColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      colorEditBackColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      colorEditBackColor.Properties.LookAndFeel.UseWindowsXPTheme = true;
      colorEditBackColor.Size = new System.Drawing.Size( 143, 20 );
      colorEditBackColor.TabIndex = 2;
      colorEditBackColor.ColorChanged += colorEditBackColor_ColorChanged;
      // 
      // CheckAllowBorder
      // 
      CheckAllowBorder.Location = new System.Drawing.Point( 8, 47 );
      CheckAllowBorder.Name = "CheckAllowBorder";
      CheckAllowBorder.Properties.AutoWidth = true;
      CheckAllowBorder.Properties.Caption = "Рамка";
      CheckAllowBorder.Size = new System.Drawing.Size( 53, 20 );
      CheckAllowBorder.TabIndex = 3;
      CheckAllowBorder.CheckedChanged += CheckAllowBorder_CheckedChanged;
      // 
      // PanelBackColorText
      // 
      PanelBackColorText.Location = new System.Drawing.Point( 167, 28 );
      PanelBackColorText.Name = "PanelBackColorText";
      PanelBackColorText.Size = new System.Drawing.Size( 24, 13 );
      PanelBackColorText.TabIndex = 1;
      PanelBackColorText.Text = "Фон:";
      // 
      // ElemFontSample
      // 
      ElemFontSample.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
      ElemFontSample.Location = new System.Drawing.Point( 8, 26 );
      ElemFontSample.Name = "ElemFontSample";
      ElemFontSample.Size = new System.Drawing.Size( 38, 15 );
      ElemFontSample.TabIndex = 0;
      ElemFontSample.Text = "Шрифт";
      ElemFontSample.Click += ElemFontSample_Click;
      // 
      // ComboTextVAlignText
      // 
      ComboTextVAlignText.Location = new System.Drawing.Point( 6, 94 );
      ComboTextVAlignText.Name = "ComboTextVAlignText";
      ComboTextVAlignText.Size = new System.Drawing.Size( 150, 13 );
      ComboTextVAlignText.TabIndex = 6;
      ComboTextVAlignText.Text = "Выравнивание по вертикали:";
      // 
      // ComboTextVAlign
      // 
      ComboTextVAlign.Location = new System.Drawing.Point( 182, 91 );
      ComboTextVAlign.Name = "ComboTextVAlign";
      ComboTextVAlign.Properties.Buttons.AddRange( new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton( DevExpress.XtraEditors.Controls.ButtonPredefines.Combo ) } );
      ComboTextVAlign.Properties.Items.AddRange( new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] { new DevExpress.XtraEditors.Controls.ImageComboBoxItem( "Сверху", 0, -1 ), new DevExpress.XtraEditors.Controls.ImageComboBoxItem( "По центру", 1, -1 ), new DevExpress.XtraEditors.Controls.ImageComboBoxItem( "Снизу", 2, -1 ) } );
      ComboTextVAlign.Size = new System.Drawing.Size( 168, 20 );
      ComboTextVAlign.TabIndex = 7;
      ComboTextVAlign.SelectedIndexChanged += ComboTextAlignV_SelectedIndexChanged;
      // 
      // ComboTextHAlignText
      // 
      ComboTextHAlignText.Location = new System.Drawing.Point( 6, 70 );
      ComboTextHAlignText.Name = "ComboTextHAlignText";
      ComboTextHAlignText.Size = new System.Drawing.Size( 160, 13 );
      ComboTextHAlignText.TabIndex = 4;
      ComboTextHAlignText.Text = "Выравнивание по горизонтали:";
      // 
      // ComboTextHAlign
      // 
      ComboTextHAlign.Location = new System.Drawing.Point( 182, 67 );
      ComboTextHAlign.Name = "ComboTextHAlign";
      ComboTextHAlign.Properties.Buttons.AddRange( new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton( DevExpress.XtraEditors.Controls.ButtonPredefines.Combo ) } );
      ComboTextHAlign.Properties.Items.AddRange( new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] { new DevExpress.XtraEditors.Controls.ImageComboBoxItem( "Слева", 0, -1 ), new DevExpress.XtraEditors.Controls.ImageComboBoxItem( "По центру", 1, -1 ), new DevExpress.XtraEditors.Controls.ImageComboBoxItem( "Справа", 2, -1 ) } );
      ComboTextHAlign.Size = new System.Drawing.Size( 168, 20 );
      ComboTextHAlign.TabIndex = 5;
      ComboTextHAlign.SelectedIndexChanged += ComboTextAlignH_SelectedIndexChanged;
      // 
      // EditText
      // 
      EditText.Location = new System.Drawing.Point( 78, 52 );
      EditText.Name = "EditText";
      EditText.Size = new System.Drawing.Size( 272, 20 );
      EditText.TabIndex = 3;
      EditText.TextChanged += EditText_TextChanged;
      // 
      // EditTextText
      // 
      EditTextText.Location = new System.Drawing.Point( 6, 55 );
      EditTextText.Name = "EditTextText";
      EditTextText.Size = new System.Drawing.Size( 33, 13 );
      EditTextText.TabIndex = 2;
      EditTextText.Text = "Текст:";
      // 
      // EditToolTip
      // 
      EditToolTip.Location = new System.Drawing.Point( 78, 26 );
      EditToolTip.Name = "EditToolTip";
      EditToolTip.Size = new System.Drawing.Size( 271, 20 );
      EditToolTip.TabIndex = 1;
      EditToolTip.TextChanged += EditToolTip_TextChanged;
      // 
      // ToolTipText
      // 
      ToolTipText.Appearance.ForeColor = System.Drawing.SystemColors.ControlText;
      ToolTipText.Appearance.Options.UseForeColor = true;
      ToolTipText.Location = new System.Drawing.Point( 6, 29 );
      ToolTipText.Name = "ToolTipText";
      ToolTipText.Size = new System.Drawing.Size( 58, 13 );
      ToolTipText.TabIndex = 0;
      ToolTipText.Text = "Подсказка:";
      // 
      // UpDownLeftText
      // 
      UpDownLeftText.Location = new System.Drawing.Point( 7, 27 );
      UpDownLeftText.Name = "UpDownLeftText";
      UpDownLeftText.Size = new System.Drawing.Size( 35, 13 );
      UpDownLeftText.TabIndex = 0;
      UpDownLeftText.Text = "Слева:";
      // 
      // groupBox2
      // 
      groupBox2.Controls.Add( UpDownLeftText );
      groupBox2.Controls.Add( UpDownHeight );
      groupBox2.Controls.Add( UpDownWidth );
      groupBox2.Controls.Add( UpDownHeightText );
      groupBox2.Controls.Add( UpDownWidthText );
      groupBox2.Controls.Add( UpDownTop );
      groupBox2.Controls.Add( UpDownLeft );
      groupBox2.Controls.Add( UpDownTopText );
      groupBox2.Location = new System.Drawing.Point( 3, 3 );
      groupBox2.Name = "groupBox2";
      groupBox2.Size = new System.Drawing.Size( 355, 77 );
      groupBox2.TabIndex = 0;
      groupBox2.Text = "Макет";
      // 
      // UpDownHeight
      // 
      UpDownHeight.EditValue = new decimal( new int[] { 4, 0, 0, 0 } );
      UpDownHeight.Location = new System.Drawing.Point( 251, 50 );
      UpDownHeight.Name = "UpDownHeight";
      UpDownHeight.Properties.Buttons.AddRange( new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton( DevExpress.XtraEditors.Controls.ButtonPredefines.Up ) } );
      UpDownHeight.Properties.Mask.EditMask = "d";
      UpDownHeight.Properties.MaxValue = new decimal( new int[] { 32767, 0, 0, 0 } );
      UpDownHeight.Properties.MinValue = new decimal( new int[] { 4, 0, 0, 0 } );
      UpDownHeight.Size = new System.Drawing.Size( 98, 20 );
      UpDownHeight.TabIndex = 7;
      UpDownHeight.ValueChanged += UpDownHeight_ValueChanged;
      // 
      // UpDownWidth
      // 
      UpDownWidth.EditValue = new decimal( new int[] { 4, 0, 0, 0 } );
      UpDownWidth.Location = new System.Drawing.Point( 65, 50 );
      UpDownWidth.Name = "UpDownWidth";
      UpDownWidth.Properties.Buttons.AddRange( new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton( DevExpress.XtraEditors.Controls.ButtonPredefines.Up ) } );
      UpDownWidth.Properties.Mask.EditMask = "d";
      UpDownWidth.Properties.MaxValue = new decimal( new int[] { 32767, 0, 0, 0 } );
      UpDownWidth.Properties.MinValue = new decimal( new int[] { 4, 0, 0, 0 } );
      UpDownWidth.Size = new System.Drawing.Size( 98, 20 );
      UpDownWidth.TabIndex = 5;
      UpDownWidth.ValueChanged += UpDownWidth_ValueChanged;
      // 
      // UpDownHeightText
      // 
      UpDownHeightText.AllowDrop = true;
      UpDownHeightText.Location = new System.Drawing.Point( 196, 52 );
      UpDownHeightText.Name = "UpDownHeightText";
      UpDownHeightText.Size = new System.Drawing.Size( 41, 13 );
      UpDownHeightText.TabIndex = 6;
      UpDownHeightText.Text = "Высота:";
      // 
      // UpDownWidthText
      // 
      UpDownWidthText.Location = new System.Drawing.Point( 7, 52 );
      UpDownWidthText.Name = "UpDownWidthText";
      UpDownWidthText.Size = new System.Drawing.Size( 44, 13 );
      UpDownWidthText.TabIndex = 4;
      UpDownWidthText.Text = "Ширина:";
      // 
      // UpDownTop
      // 
      UpDownTop.EditValue = new decimal( new int[] { 0, 0, 0, 0 } );
      UpDownTop.Location = new System.Drawing.Point( 251, 25 );
      UpDownTop.Name = "UpDownTop";
      UpDownTop.Properties.Buttons.AddRange( new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton( DevExpress.XtraEditors.Controls.ButtonPredefines.Up ) } );
      UpDownTop.Properties.Mask.EditMask = "d";
      UpDownTop.Properties.MaxValue = new decimal( new int[] { 32767, 0, 0, 0 } );
      UpDownTop.Size = new System.Drawing.Size( 98, 20 );
      UpDownTop.TabIndex = 3;
      UpDownTop.ValueChanged += UpDownTop_ValueChanged;
      // 
      // UpDownLeft
      // 
      UpDownLeft.EditValue = new decimal( new int[] { 0, 0, 0, 0 } );
      UpDownLeft.Location = new System.Drawing.Point( 65, 25 );
      UpDownLeft.Name = "UpDownLeft";
      UpDownLeft.Properties.Buttons.AddRange( new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton( DevExpress.XtraEditors.Controls.ButtonPredefines.Up ) } );
      UpDownLeft.Properties.Mask.EditMask = "d";
      UpDownLeft.Properties.MaxValue = new decimal( new int[] { 32767, 0, 0, 0 } );
      UpDownLeft.Size = new System.Drawing.Size( 98, 20 );
      UpDownLeft.TabIndex = 1;
      UpDownLeft.ValueChanged += UpDownLeft_ValueChanged;
      // 
      // UpDownTopText
      // 
      UpDownTopText.Location = new System.Drawing.Point( 196, 27 );
      UpDownTopText.Name = "UpDownTopText";
      UpDownTopText.Size = new System.Drawing.Size( 41, 13 );
      UpDownTopText.TabIndex = 2;
      UpDownTopText.Text = "Сверху:";
      // 
      // ElemLegend
      // 
      ElemLegend.AutoEllipsis = true;
      ElemLegend.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
      ElemLegend.Location = new System.Drawing.Point( 3, 299 );
      ElemLegend.Name = "ElemLegend";
      ElemLegend.Size = new System.Drawing.Size( 104, 15 );
      ElemLegend.TabIndex = 2;
      ElemLegend.Text = "Стили отображения";
      ElemLegend.Click += ElemLegend_Click;
      // 
      // groupBox1
      // 
      groupBox1.Controls.Add( ToolTipText );
      groupBox1.Controls.Add( EditTextText );
      groupBox1.Controls.Add( EditText );
      groupBox1.Controls.Add( EditToolTip );
      groupBox1.Location = new System.Drawing.Point( 3, 215 );
      groupBox1.Name = "groupBox1";
      groupBox1.Size = new System.Drawing.Size( 355, 78 );
      groupBox1.TabIndex = 1;
      groupBox1.Text = "Основные параметры";
      // 
      // SchemaItemsEditor
      // 
      AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      Controls.Add( groupBox1 );
      Controls.Add( ElemLegend );
      Controls.Add( groupBox2 );
      Controls.Add( groupBoxStil );
      Name = "SchemaItemsEditor";
      Size = new System.Drawing.Size( 360, 318 );
      VisibleChanged += SchemaItemsEditor_VisibleChanged;
      ((System.ComponentModel.ISupportInitialize)groupBoxStil).EndInit();
      groupBoxStil.ResumeLayout( false );
      groupBoxStil.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)colorEditBackColor.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize)CheckAllowBorder.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize)ComboTextVAlign.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize)ComboTextHAlign.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize)EditText.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize)EditToolTip.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize)groupBox2).EndInit();
      groupBox2.ResumeLayout( false );
      groupBox2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)UpDownHeight.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize)UpDownWidth.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize)UpDownTop.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize)UpDownLeft.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize)groupBox1).EndInit();
      groupBox1.ResumeLayout( false );
      groupBox1.PerformLayout();
      ResumeLayout( false );
      PerformLayout();
    }

    #endregion
    private DevExpress.XtraEditors.GroupControl groupBoxStil;
    private DevExpress.XtraEditors.LabelControl ComboTextHAlignText;
    private DevExpress.XtraEditors.ImageComboBoxEdit ComboTextHAlign;
    private System.Windows.Forms.FontDialog ElemFontDialog;
    private DevExpress.XtraEditors.LabelControl ComboTextVAlignText;
    private DevExpress.XtraEditors.ImageComboBoxEdit ComboTextVAlign;
    private DevExpress.XtraEditors.LabelControl ElemFontSample;
    private DevExpress.XtraEditors.TextEdit EditText;
    private DevExpress.XtraEditors.LabelControl EditTextText;
    private DevExpress.XtraEditors.LabelControl PanelBackColorText;
    private DevExpress.XtraEditors.TextEdit EditToolTip;
    private DevExpress.XtraEditors.LabelControl ToolTipText;
    private DevExpress.XtraEditors.LabelControl UpDownLeftText;
    private DevExpress.XtraEditors.GroupControl groupBox2;
    private DevExpress.XtraEditors.SpinEdit UpDownHeight;
    private DevExpress.XtraEditors.SpinEdit UpDownWidth;
    private DevExpress.XtraEditors.LabelControl UpDownHeightText;
    private DevExpress.XtraEditors.LabelControl UpDownWidthText;
    private DevExpress.XtraEditors.SpinEdit UpDownTop;
    private DevExpress.XtraEditors.SpinEdit UpDownLeft;
    private DevExpress.XtraEditors.LabelControl UpDownTopText;
    private DevExpress.XtraEditors.LabelControl ElemLegend;
    private DevExpress.XtraEditors.CheckEdit CheckAllowBorder;
    private DevExpress.XtraEditors.ColorEdit colorEditBackColor;
    private DevExpress.XtraEditors.GroupControl groupBox1;
  }
}
