namespace ObvaTo.Forms
{
  partial class SchemaItemEditorLabelValue
  {
    private System.ComponentModel.IContainer components;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      toolTipController = new DevExpress.Utils.ToolTipController(components);
      EditSeparator = new DevExpress.XtraEditors.TextEdit();
      EditStartText = new DevExpress.XtraEditors.TextEdit();
      EditStartTextText = new DevExpress.XtraEditors.LabelControl();
      EditSeparatorText = new DevExpress.XtraEditors.LabelControl();
      TextElemFormat = new DevExpress.XtraEditors.LabelControl();
      ElemFormat = new DevExpress.XtraEditors.LabelControl();
      FormatString = new DevExpress.XtraEditors.LabelControl();
      EditEndText = new DevExpress.XtraEditors.TextEdit();
      EditEndTextText = new DevExpress.XtraEditors.LabelControl();
      CheckMeasureUnitConvert = new DevExpress.XtraEditors.CheckEdit();
      EditStartValue = new DevExpress.XtraEditors.TextEdit();
      EditStartValueText = new DevExpress.XtraEditors.LabelControl();
      groupBox1 = new DevExpress.XtraEditors.GroupControl();
      CheckUseSpServerUnit = new DevExpress.XtraEditors.CheckEdit();
      comboMeasureUnit = new DevExpress.XtraEditors.ImageComboBoxEdit();
      ElemLegend = new DevExpress.XtraEditors.LabelControl();
      VRGText = new DevExpress.XtraEditors.LabelControl();
      EditVRG = new DevExpress.XtraEditors.TextEdit();
      NRGText = new DevExpress.XtraEditors.LabelControl();
      EditNRG = new DevExpress.XtraEditors.TextEdit();
      CheckRGOnOff = new DevExpress.XtraEditors.CheckEdit();
      groupBoxRG = new DevExpress.XtraEditors.GroupControl();
      label9 = new DevExpress.XtraEditors.LabelControl();
      butdeleteRG = new DevExpress.XtraEditors.SimpleButton();
      label3 = new DevExpress.XtraEditors.LabelControl();
      butplayRG = new DevExpress.XtraEditors.SimpleButton();
      label6 = new DevExpress.XtraEditors.LabelControl();
      button6 = new DevExpress.XtraEditors.SimpleButton();
      VAGText = new DevExpress.XtraEditors.LabelControl();
      EditVAG = new DevExpress.XtraEditors.TextEdit();
      NAGText = new DevExpress.XtraEditors.LabelControl();
      EditNAG = new DevExpress.XtraEditors.TextEdit();
      CheckAGOnOff = new DevExpress.XtraEditors.CheckEdit();
      groupBoxAG = new DevExpress.XtraEditors.GroupControl();
      label8 = new DevExpress.XtraEditors.LabelControl();
      butdeleteAG = new DevExpress.XtraEditors.SimpleButton();
      label1 = new DevExpress.XtraEditors.LabelControl();
      butplayAG = new DevExpress.XtraEditors.SimpleButton();
      label5 = new DevExpress.XtraEditors.LabelControl();
      button5 = new DevExpress.XtraEditors.SimpleButton();
      VGDText = new DevExpress.XtraEditors.LabelControl();
      EditVGD = new DevExpress.XtraEditors.TextEdit();
      NGDText = new DevExpress.XtraEditors.LabelControl();
      EditNGD = new DevExpress.XtraEditors.TextEdit();
      CheckGDOnOff = new DevExpress.XtraEditors.CheckEdit();
      groupBoxGD = new DevExpress.XtraEditors.GroupControl();
      label7 = new DevExpress.XtraEditors.LabelControl();
      butdeleteGD = new DevExpress.XtraEditors.SimpleButton();
      label4 = new DevExpress.XtraEditors.LabelControl();
      butplayGD = new DevExpress.XtraEditors.SimpleButton();
      label2 = new DevExpress.XtraEditors.LabelControl();
      button1 = new DevExpress.XtraEditors.SimpleButton();
      CheckAllowSave = new DevExpress.XtraEditors.CheckEdit();
      SummariValueText = new DevExpress.XtraEditors.LabelControl();
      ComboSummariValue = new DevExpress.XtraEditors.ImageComboBoxEdit();
      LinkParamName = new DevExpress.XtraEditors.TextEdit();
      CheckAllowWrite = new DevExpress.XtraEditors.CheckEdit();
      groupBox2 = new DevExpress.XtraEditors.GroupControl();
      textChanelNumber = new DevExpress.XtraEditors.TextEdit();
      LabelChanelNumber = new DevExpress.XtraEditors.LabelControl();
      ButRemoveLinkParam = new DevExpress.XtraEditors.SimpleButton();
      ElemSchemaItemEditorLabel = new SchemaItemEditorLabel();
      ((System.ComponentModel.ISupportInitialize)(EditSeparator.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(EditStartText.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(EditEndText.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(CheckMeasureUnitConvert.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(EditStartValue.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(groupBox1)).BeginInit();
      groupBox1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(CheckUseSpServerUnit.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(comboMeasureUnit.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(EditVRG.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(EditNRG.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(CheckRGOnOff.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(groupBoxRG)).BeginInit();
      groupBoxRG.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(EditVAG.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(EditNAG.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(CheckAGOnOff.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(groupBoxAG)).BeginInit();
      groupBoxAG.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(EditVGD.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(EditNGD.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(CheckGDOnOff.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(groupBoxGD)).BeginInit();
      groupBoxGD.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(CheckAllowSave.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(ComboSummariValue.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(LinkParamName.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(CheckAllowWrite.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(groupBox2)).BeginInit();
      groupBox2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(textChanelNumber.Properties)).BeginInit();
      SuspendLayout();
      // 
      // EditSeparator
      // 
      EditSeparator.Location = new System.Drawing.Point(145, 115);
      EditSeparator.Name = "EditSeparator";
      EditSeparator.Size = new System.Drawing.Size(204, 20);
      EditSeparator.TabIndex = 4;
      EditSeparator.TextChanged += SaveChanges;
      // 
      // EditStartText
      // 
      EditStartText.Location = new System.Drawing.Point(145, 65);
      EditStartText.Name = "EditStartText";
      EditStartText.Size = new System.Drawing.Size(204, 20);
      EditStartText.TabIndex = 2;
      EditStartText.TextChanged += SaveChanges;
      // 
      // EditStartTextText
      // 
      EditStartTextText.Location = new System.Drawing.Point(8, 65);
      EditStartTextText.Name = "EditStartTextText";
      EditStartTextText.Size = new System.Drawing.Size(111, 13);
      EditStartTextText.TabIndex = 3;
      EditStartTextText.Text = "Начальный текст (Н):";
      // 
      // EditSeparatorText
      // 
      EditSeparatorText.Location = new System.Drawing.Point(8, 115);
      EditSeparatorText.Name = "EditSeparatorText";
      EditSeparatorText.Size = new System.Drawing.Size(87, 13);
      EditSeparatorText.TabIndex = 7;
      EditSeparatorText.Text = "Разделитель (Р):";
      // 
      // TextElemFormat
      // 
      TextElemFormat.Location = new System.Drawing.Point(8, 230);
      TextElemFormat.Name = "TextElemFormat";
      TextElemFormat.Size = new System.Drawing.Size(144, 13);
      TextElemFormat.TabIndex = 11;
      TextElemFormat.Text = "Формат значения с сервера:";
      // 
      // ElemFormat
      // 
      ElemFormat.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
      ElemFormat.Location = new System.Drawing.Point(11, 255);
      ElemFormat.Name = "ElemFormat";
      ElemFormat.Size = new System.Drawing.Size(40, 15);
      ElemFormat.TabIndex = 8;
      ElemFormat.Text = "Формат";
      ElemFormat.Click += ElemFormat_Click;
      // 
      // FormatString
      // 
      FormatString.Enabled = false;
      FormatString.Location = new System.Drawing.Point(8, 25);
      FormatString.Name = "FormatString";
      FormatString.Size = new System.Drawing.Size(137, 13);
      FormatString.TabIndex = 0;
      FormatString.Text = "Формат: Н+Значение+Р+К";
      // 
      // EditEndText
      // 
      EditEndText.Location = new System.Drawing.Point(145, 90);
      EditEndText.Name = "EditEndText";
      EditEndText.Size = new System.Drawing.Size(204, 20);
      EditEndText.TabIndex = 3;
      EditEndText.TextChanged += SaveChanges;
      // 
      // EditEndTextText
      // 
      EditEndTextText.Location = new System.Drawing.Point(8, 90);
      EditEndTextText.Name = "EditEndTextText";
      EditEndTextText.Size = new System.Drawing.Size(105, 13);
      EditEndTextText.TabIndex = 5;
      EditEndTextText.Text = "Конечный текст (К):";
      // 
      // CheckMeasureUnitConvert
      // 
      CheckMeasureUnitConvert.Location = new System.Drawing.Point(9, 177);
      CheckMeasureUnitConvert.Name = "CheckMeasureUnitConvert";
      CheckMeasureUnitConvert.Properties.AutoWidth = true;
      CheckMeasureUnitConvert.Properties.Caption = "Выполнять преобразование единиц измерения";
      CheckMeasureUnitConvert.Size = new System.Drawing.Size(261, 20);
      CheckMeasureUnitConvert.TabIndex = 6;
      CheckMeasureUnitConvert.CheckedChanged += SaveChanges;
      // 
      // EditStartValue
      // 
      EditStartValue.Location = new System.Drawing.Point(145, 40);
      EditStartValue.Name = "EditStartValue";
      EditStartValue.Size = new System.Drawing.Size(204, 20);
      EditStartValue.TabIndex = 1;
      EditStartValue.TextChanged += SaveChanges;
      // 
      // EditStartValueText
      // 
      EditStartValueText.Location = new System.Drawing.Point(8, 40);
      EditStartValueText.Name = "EditStartValueText";
      EditStartValueText.Size = new System.Drawing.Size(109, 13);
      EditStartValueText.TabIndex = 1;
      EditStartValueText.Text = "Начальное значение:";
      // 
      // groupBox1
      // 
      groupBox1.Controls.Add(CheckUseSpServerUnit);
      groupBox1.Controls.Add(comboMeasureUnit);
      groupBox1.Controls.Add(EditStartValueText);
      groupBox1.Controls.Add(EditStartValue);
      groupBox1.Controls.Add(CheckMeasureUnitConvert);
      groupBox1.Controls.Add(EditEndTextText);
      groupBox1.Controls.Add(EditEndText);
      groupBox1.Controls.Add(FormatString);
      groupBox1.Controls.Add(ElemFormat);
      groupBox1.Controls.Add(TextElemFormat);
      groupBox1.Controls.Add(EditSeparatorText);
      groupBox1.Controls.Add(EditStartTextText);
      groupBox1.Controls.Add(EditStartText);
      groupBox1.Controls.Add(EditSeparator);
      groupBox1.Location = new System.Drawing.Point(3, 348);
      groupBox1.Name = "groupBox1";
      groupBox1.Size = new System.Drawing.Size(355, 273);
      groupBox1.TabIndex = 0;
      groupBox1.Text = "Форматирование";
      // 
      // CheckUseSpServerUnit
      // 
      CheckUseSpServerUnit.Location = new System.Drawing.Point(9, 154);
      CheckUseSpServerUnit.Name = "CheckUseSpServerUnit";
      CheckUseSpServerUnit.Properties.AutoWidth = true;
      CheckUseSpServerUnit.Properties.Caption = "Выводить единицы измерения";
      CheckUseSpServerUnit.Size = new System.Drawing.Size(178, 20);
      CheckUseSpServerUnit.TabIndex = 5;
      CheckUseSpServerUnit.CheckedChanged += SaveChanges;
      // 
      // comboMeasureUnit
      // 
      comboMeasureUnit.Location = new System.Drawing.Point(11, 200);
      comboMeasureUnit.Name = "comboMeasureUnit";
      comboMeasureUnit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
      comboMeasureUnit.Size = new System.Drawing.Size(91, 20);
      comboMeasureUnit.TabIndex = 7;
      comboMeasureUnit.SelectedIndexChanged += SaveChanges;
      // 
      // ElemLegend
      // 
      ElemLegend.AutoEllipsis = true;
      ElemLegend.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
      ElemLegend.Location = new System.Drawing.Point(3, 1065);
      ElemLegend.Name = "ElemLegend";
      ElemLegend.Size = new System.Drawing.Size(104, 15);
      ElemLegend.TabIndex = 37;
      ElemLegend.Text = "Стили отображения";
      ElemLegend.Click += ElemLegend_Click;
      // 
      // VRGText
      // 
      VRGText.Location = new System.Drawing.Point(178, 21);
      VRGText.Name = "VRGText";
      VRGText.Size = new System.Drawing.Size(90, 13);
      VRGText.TabIndex = 2;
      VRGText.Text = "Верхняя граница:";
      // 
      // EditVRG
      // 
      EditVRG.Location = new System.Drawing.Point(278, 24);
      EditVRG.Name = "EditVRG";
      EditVRG.Size = new System.Drawing.Size(71, 20);
      EditVRG.TabIndex = 32;
      EditVRG.Leave += SaveChanges;
      // 
      // NRGText
      // 
      NRGText.Location = new System.Drawing.Point(3, 29);
      NRGText.Name = "NRGText";
      NRGText.Size = new System.Drawing.Size(87, 13);
      NRGText.TabIndex = 0;
      NRGText.Text = "Нижняя граница:";
      // 
      // EditNRG
      // 
      EditNRG.Location = new System.Drawing.Point(99, 24);
      EditNRG.Name = "EditNRG";
      EditNRG.Size = new System.Drawing.Size(70, 20);
      EditNRG.TabIndex = 31;
      EditNRG.Leave += SaveChanges;
      // 
      // CheckRGOnOff
      // 
      CheckRGOnOff.Location = new System.Drawing.Point(6, 76);
      CheckRGOnOff.Name = "CheckRGOnOff";
      CheckRGOnOff.Properties.AutoWidth = true;
      CheckRGOnOff.Properties.Caption = "Контроль";
      CheckRGOnOff.Size = new System.Drawing.Size(72, 20);
      CheckRGOnOff.TabIndex = 36;
      CheckRGOnOff.CheckedChanged += SaveChanges;
      // 
      // groupBoxRG
      // 
      groupBoxRG.AutoSize = true;
      groupBoxRG.Controls.Add(label9);
      groupBoxRG.Controls.Add(butdeleteRG);
      groupBoxRG.Controls.Add(label3);
      groupBoxRG.Controls.Add(butplayRG);
      groupBoxRG.Controls.Add(label6);
      groupBoxRG.Controls.Add(button6);
      groupBoxRG.Controls.Add(CheckRGOnOff);
      groupBoxRG.Controls.Add(EditNRG);
      groupBoxRG.Controls.Add(NRGText);
      groupBoxRG.Controls.Add(EditVRG);
      groupBoxRG.Controls.Add(VRGText);
      groupBoxRG.Location = new System.Drawing.Point(3, 959);
      groupBoxRG.Name = "groupBoxRG";
      groupBoxRG.Size = new System.Drawing.Size(355, 102);
      groupBoxRG.TabIndex = 5;
      groupBoxRG.Text = "Регламентный диапазон";
      // 
      // label9
      // 
      label9.Location = new System.Drawing.Point(223, 57);
      label9.Name = "label9";
      label9.Size = new System.Drawing.Size(54, 13);
      label9.TabIndex = 18;
      label9.Text = "Отменить:";
      // 
      // butdeleteRG
      // 
      butdeleteRG.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      butdeleteRG.Enabled = false;
      butdeleteRG.ImageOptions.Image = Properties.Resources.ToolStripMenuItemDelete_Image;
      butdeleteRG.Location = new System.Drawing.Point(293, 50);
      butdeleteRG.Name = "butdeleteRG";
      butdeleteRG.Size = new System.Drawing.Size(23, 26);
      butdeleteRG.TabIndex = 35;
      butdeleteRG.Click += butdeleteRG_Click;
      // 
      // label3
      // 
      label3.Location = new System.Drawing.Point(124, 58);
      label3.Name = "label3";
      label3.Size = new System.Drawing.Size(58, 13);
      label3.TabIndex = 16;
      label3.Text = "Проиграть:";
      // 
      // butplayRG
      // 
      butplayRG.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      butplayRG.Enabled = false;
      butplayRG.ImageOptions.Image = Properties.Resources.Action_Write;
      butplayRG.Location = new System.Drawing.Point(194, 51);
      butplayRG.Name = "butplayRG";
      butplayRG.Size = new System.Drawing.Size(23, 26);
      butplayRG.TabIndex = 34;
      butplayRG.Click += butplayRG_Click;
      // 
      // label6
      // 
      label6.Location = new System.Drawing.Point(3, 58);
      label6.Name = "label6";
      label6.Size = new System.Drawing.Size(75, 13);
      label6.TabIndex = 14;
      label6.Text = "Звук: выбрать";
      // 
      // button6
      // 
      button6.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      button6.ImageOptions.Image = Properties.Resources.Action_Open_16x16;
      button6.Location = new System.Drawing.Point(92, 51);
      button6.Name = "button6";
      button6.Size = new System.Drawing.Size(23, 26);
      button6.TabIndex = 33;
      button6.Click += button6_Click;
      // 
      // VAGText
      // 
      VAGText.Location = new System.Drawing.Point(178, 29);
      VAGText.Name = "VAGText";
      VAGText.Size = new System.Drawing.Size(90, 13);
      VAGText.TabIndex = 2;
      VAGText.Text = "Верхняя граница:";
      // 
      // EditVAG
      // 
      EditVAG.Location = new System.Drawing.Point(276, 24);
      EditVAG.Name = "EditVAG";
      EditVAG.Size = new System.Drawing.Size(71, 20);
      EditVAG.TabIndex = 20;
      EditVAG.Leave += SaveChanges;
      // 
      // NAGText
      // 
      NAGText.Location = new System.Drawing.Point(3, 29);
      NAGText.Name = "NAGText";
      NAGText.Size = new System.Drawing.Size(87, 13);
      NAGText.TabIndex = 0;
      NAGText.Text = "Нижняя граница:";
      // 
      // EditNAG
      // 
      EditNAG.Location = new System.Drawing.Point(99, 24);
      EditNAG.Name = "EditNAG";
      EditNAG.Size = new System.Drawing.Size(70, 20);
      EditNAG.TabIndex = 19;
      EditNAG.Leave += SaveChanges;
      // 
      // CheckAGOnOff
      // 
      CheckAGOnOff.Location = new System.Drawing.Point(6, 74);
      CheckAGOnOff.Name = "CheckAGOnOff";
      CheckAGOnOff.Properties.AutoWidth = true;
      CheckAGOnOff.Properties.Caption = "Контроль";
      CheckAGOnOff.Size = new System.Drawing.Size(72, 20);
      CheckAGOnOff.TabIndex = 30;
      CheckAGOnOff.CheckedChanged += SaveChanges;
      // 
      // groupBoxAG
      // 
      groupBoxAG.Controls.Add(label8);
      groupBoxAG.Controls.Add(butdeleteAG);
      groupBoxAG.Controls.Add(label1);
      groupBoxAG.Controls.Add(butplayAG);
      groupBoxAG.Controls.Add(label5);
      groupBoxAG.Controls.Add(button5);
      groupBoxAG.Controls.Add(CheckAGOnOff);
      groupBoxAG.Controls.Add(EditNAG);
      groupBoxAG.Controls.Add(NAGText);
      groupBoxAG.Controls.Add(EditVAG);
      groupBoxAG.Controls.Add(VAGText);
      groupBoxAG.Location = new System.Drawing.Point(3, 858);
      groupBoxAG.Name = "groupBoxAG";
      groupBoxAG.Size = new System.Drawing.Size(355, 95);
      groupBoxAG.TabIndex = 4;
      groupBoxAG.Text = "Аварийный диапазон";
      // 
      // label8
      // 
      label8.Location = new System.Drawing.Point(223, 56);
      label8.Name = "label8";
      label8.Size = new System.Drawing.Size(54, 13);
      label8.TabIndex = 18;
      label8.Text = "Отменить:";
      // 
      // butdeleteAG
      // 
      butdeleteAG.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      butdeleteAG.Enabled = false;
      butdeleteAG.ImageOptions.Image = Properties.Resources.ToolStripMenuItemDelete_Image;
      butdeleteAG.Location = new System.Drawing.Point(293, 49);
      butdeleteAG.Name = "butdeleteAG";
      butdeleteAG.Size = new System.Drawing.Size(23, 26);
      butdeleteAG.TabIndex = 29;
      butdeleteAG.Click += butdeleteAG_Click;
      // 
      // label1
      // 
      label1.Location = new System.Drawing.Point(124, 56);
      label1.Name = "label1";
      label1.Size = new System.Drawing.Size(58, 13);
      label1.TabIndex = 16;
      label1.Text = "Проиграть:";
      // 
      // butplayAG
      // 
      butplayAG.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      butplayAG.Enabled = false;
      butplayAG.ImageOptions.Image = Properties.Resources.Action_Write;
      butplayAG.Location = new System.Drawing.Point(194, 49);
      butplayAG.Name = "butplayAG";
      butplayAG.Size = new System.Drawing.Size(23, 26);
      butplayAG.TabIndex = 28;
      butplayAG.Click += butplayAG_Click;
      // 
      // label5
      // 
      label5.Location = new System.Drawing.Point(3, 56);
      label5.Name = "label5";
      label5.Size = new System.Drawing.Size(75, 13);
      label5.TabIndex = 14;
      label5.Text = "Звук: выбрать";
      // 
      // button5
      // 
      button5.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      button5.ImageOptions.Image = Properties.Resources.Action_Open_16x16;
      button5.Location = new System.Drawing.Point(92, 49);
      button5.Name = "button5";
      button5.Size = new System.Drawing.Size(23, 26);
      button5.TabIndex = 27;
      button5.Click += button5_Click;
      // 
      // VGDText
      // 
      VGDText.Location = new System.Drawing.Point(178, 29);
      VGDText.Name = "VGDText";
      VGDText.Size = new System.Drawing.Size(90, 13);
      VGDText.TabIndex = 2;
      VGDText.Text = "Верхняя граница:";
      // 
      // EditVGD
      // 
      EditVGD.Location = new System.Drawing.Point(278, 24);
      EditVGD.Name = "EditVGD";
      EditVGD.Size = new System.Drawing.Size(71, 20);
      EditVGD.TabIndex = 15;
      EditVGD.Leave += SaveChanges;
      // 
      // NGDText
      // 
      NGDText.Location = new System.Drawing.Point(3, 29);
      NGDText.Name = "NGDText";
      NGDText.Size = new System.Drawing.Size(87, 13);
      NGDText.TabIndex = 0;
      NGDText.Text = "Нижняя граница:";
      // 
      // EditNGD
      // 
      EditNGD.Location = new System.Drawing.Point(99, 24);
      EditNGD.Name = "EditNGD";
      EditNGD.Size = new System.Drawing.Size(70, 20);
      EditNGD.TabIndex = 14;
      EditNGD.Leave += SaveChanges;
      // 
      // CheckGDOnOff
      // 
      CheckGDOnOff.Location = new System.Drawing.Point(6, 74);
      CheckGDOnOff.Name = "CheckGDOnOff";
      CheckGDOnOff.Properties.AutoWidth = true;
      CheckGDOnOff.Properties.Caption = "Контроль";
      CheckGDOnOff.Size = new System.Drawing.Size(72, 20);
      CheckGDOnOff.TabIndex = 4;
      CheckGDOnOff.CheckedChanged += SaveChanges;
      // 
      // groupBoxGD
      // 
      groupBoxGD.Controls.Add(label7);
      groupBoxGD.Controls.Add(butdeleteGD);
      groupBoxGD.Controls.Add(label4);
      groupBoxGD.Controls.Add(butplayGD);
      groupBoxGD.Controls.Add(label2);
      groupBoxGD.Controls.Add(button1);
      groupBoxGD.Controls.Add(CheckGDOnOff);
      groupBoxGD.Controls.Add(EditNGD);
      groupBoxGD.Controls.Add(NGDText);
      groupBoxGD.Controls.Add(EditVGD);
      groupBoxGD.Controls.Add(VGDText);
      groupBoxGD.Location = new System.Drawing.Point(3, 757);
      groupBoxGD.Name = "groupBoxGD";
      groupBoxGD.Size = new System.Drawing.Size(355, 95);
      groupBoxGD.TabIndex = 3;
      groupBoxGD.Text = "Диапазон";
      // 
      // label7
      // 
      label7.Location = new System.Drawing.Point(223, 55);
      label7.Name = "label7";
      label7.Size = new System.Drawing.Size(54, 13);
      label7.TabIndex = 14;
      label7.Text = "Отменить:";
      // 
      // butdeleteGD
      // 
      butdeleteGD.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      butdeleteGD.Enabled = false;
      butdeleteGD.ImageOptions.Image = Properties.Resources.ToolStripMenuItemDelete_Image;
      butdeleteGD.Location = new System.Drawing.Point(293, 48);
      butdeleteGD.Name = "butdeleteGD";
      butdeleteGD.Size = new System.Drawing.Size(23, 26);
      butdeleteGD.TabIndex = 18;
      butdeleteGD.Click += butdeleteGD_Click;
      // 
      // label4
      // 
      label4.Location = new System.Drawing.Point(124, 55);
      label4.Name = "label4";
      label4.Size = new System.Drawing.Size(58, 13);
      label4.TabIndex = 12;
      label4.Text = "Проиграть:";
      // 
      // butplayGD
      // 
      butplayGD.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      butplayGD.Enabled = false;
      butplayGD.ImageOptions.Image = Properties.Resources.Action_Write;
      butplayGD.Location = new System.Drawing.Point(194, 48);
      butplayGD.Name = "butplayGD";
      butplayGD.Size = new System.Drawing.Size(23, 26);
      butplayGD.TabIndex = 17;
      butplayGD.Click += button4_Click;
      // 
      // label2
      // 
      label2.Location = new System.Drawing.Point(3, 55);
      label2.Name = "label2";
      label2.Size = new System.Drawing.Size(75, 13);
      label2.TabIndex = 10;
      label2.Text = "Звук: выбрать";
      // 
      // button1
      // 
      button1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      button1.ImageOptions.Image = Properties.Resources.Action_Open_16x16;
      button1.Location = new System.Drawing.Point(92, 48);
      button1.Name = "button1";
      button1.Size = new System.Drawing.Size(23, 26);
      button1.TabIndex = 16;
      button1.Click += button1_Click;
      // 
      // CheckAllowSave
      // 
      CheckAllowSave.Location = new System.Drawing.Point(165, 76);
      CheckAllowSave.Name = "CheckAllowSave";
      CheckAllowSave.Properties.AutoWidth = true;
      CheckAllowSave.Properties.Caption = "Разрешить сохранение";
      CheckAllowSave.Size = new System.Drawing.Size(140, 20);
      CheckAllowSave.TabIndex = 12;
      CheckAllowSave.Visible = false;
      CheckAllowSave.CheckedChanged += SaveChanges;
      // 
      // SummariValueText
      // 
      SummariValueText.Location = new System.Drawing.Point(6, 102);
      SummariValueText.Name = "SummariValueText";
      SummariValueText.Size = new System.Drawing.Size(127, 13);
      SummariValueText.TabIndex = 4;
      SummariValueText.Text = "Тип итогового значения:";
      // 
      // ComboSummariValue
      // 
      ComboSummariValue.Location = new System.Drawing.Point(163, 99);
      ComboSummariValue.Name = "ComboSummariValue";
      ComboSummariValue.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
      ComboSummariValue.Size = new System.Drawing.Size(184, 20);
      ComboSummariValue.TabIndex = 12;
      ComboSummariValue.SelectedIndexChanged += SaveChanges;
      // 
      // LinkParamName
      // 
      LinkParamName.Location = new System.Drawing.Point(6, 26);
      LinkParamName.Name = "LinkParamName";
      LinkParamName.Properties.ReadOnly = true;
      LinkParamName.Size = new System.Drawing.Size(317, 20);
      LinkParamName.TabIndex = 9;
      LinkParamName.Enter += LinkParamName_Enter;
      LinkParamName.Leave += LinkParamName_Leave;
      LinkParamName.MouseEnter += LinkParamName_Enter;
      LinkParamName.MouseLeave += LinkParamName_Leave;
      // 
      // CheckAllowWrite
      // 
      CheckAllowWrite.Location = new System.Drawing.Point(6, 76);
      CheckAllowWrite.Name = "CheckAllowWrite";
      CheckAllowWrite.Properties.AutoWidth = true;
      CheckAllowWrite.Properties.Caption = "Разрешить запись";
      CheckAllowWrite.Size = new System.Drawing.Size(115, 20);
      CheckAllowWrite.TabIndex = 11;
      CheckAllowWrite.CheckedChanged += SaveChanges;
      // 
      // groupBox2
      // 
      groupBox2.Controls.Add(textChanelNumber);
      groupBox2.Controls.Add(LabelChanelNumber);
      groupBox2.Controls.Add(ButRemoveLinkParam);
      groupBox2.Controls.Add(CheckAllowWrite);
      groupBox2.Controls.Add(LinkParamName);
      groupBox2.Controls.Add(ComboSummariValue);
      groupBox2.Controls.Add(SummariValueText);
      groupBox2.Controls.Add(CheckAllowSave);
      groupBox2.Location = new System.Drawing.Point(3, 627);
      groupBox2.Name = "groupBox2";
      groupBox2.Size = new System.Drawing.Size(355, 124);
      groupBox2.TabIndex = 1;
      groupBox2.Text = "Дополнительные параметры";
      // 
      // textChanelNumber
      // 
      textChanelNumber.EditValue = "0";
      textChanelNumber.Location = new System.Drawing.Point(94, 50);
      textChanelNumber.Name = "textChanelNumber";
      textChanelNumber.Size = new System.Drawing.Size(70, 20);
      textChanelNumber.TabIndex = 10;
      textChanelNumber.Leave += SaveChanges;
      // 
      // LabelChanelNumber
      // 
      LabelChanelNumber.Location = new System.Drawing.Point(6, 56);
      LabelChanelNumber.Name = "LabelChanelNumber";
      LabelChanelNumber.Size = new System.Drawing.Size(35, 13);
      LabelChanelNumber.TabIndex = 6;
      LabelChanelNumber.Text = "Канал:";
      // 
      // ButRemoveLinkParam
      // 
      ButRemoveLinkParam.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      ButRemoveLinkParam.ImageOptions.Image = Properties.Resources.ToolStripMenuItemDelete_Image;
      ButRemoveLinkParam.Location = new System.Drawing.Point(329, 26);
      ButRemoveLinkParam.Name = "ButRemoveLinkParam";
      ButRemoveLinkParam.Size = new System.Drawing.Size(23, 26);
      ButRemoveLinkParam.TabIndex = 1;
      ButRemoveLinkParam.Click += ButRemoveLinkParam_Click;
      ButRemoveLinkParam.MouseEnter += ButRemoveLinkParam_MouseEnter;
      ButRemoveLinkParam.MouseLeave += ButRemoveLinkParam_MouseLeave;
      // 
      // ElemSchemaItemEditorLabel
      // 
      ElemSchemaItemEditorLabel.AutoScroll = true;
      ElemSchemaItemEditorLabel.AutoSize = true;
      ElemSchemaItemEditorLabel.Location = new System.Drawing.Point(0, 0);
      ElemSchemaItemEditorLabel.Name = "ElemSchemaItemEditorLabel";
      ElemSchemaItemEditorLabel.SchemaItem = null;
      ElemSchemaItemEditorLabel.Size = new System.Drawing.Size(364, 345);
      ElemSchemaItemEditorLabel.TabIndex = 0;
      // 
      // SchemaItemEditorLabelValue
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      Controls.Add(groupBox2);
      Controls.Add(ElemLegend);
      Controls.Add(groupBoxRG);
      Controls.Add(groupBoxAG);
      Controls.Add(groupBoxGD);
      Controls.Add(groupBox1);
      Controls.Add(ElemSchemaItemEditorLabel);
      Name = "SchemaItemEditorLabelValue";
      Size = new System.Drawing.Size(369, 1085);
      VisibleChanged += SchemaItemEditorLabelValue_VisibleChanged;
      ((System.ComponentModel.ISupportInitialize)(EditSeparator.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(EditStartText.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(EditEndText.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(CheckMeasureUnitConvert.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(EditStartValue.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(groupBox1)).EndInit();
      groupBox1.ResumeLayout(false);
      groupBox1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(CheckUseSpServerUnit.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(comboMeasureUnit.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(EditVRG.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(EditNRG.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(CheckRGOnOff.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(groupBoxRG)).EndInit();
      groupBoxRG.ResumeLayout(false);
      groupBoxRG.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(EditVAG.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(EditNAG.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(CheckAGOnOff.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(groupBoxAG)).EndInit();
      groupBoxAG.ResumeLayout(false);
      groupBoxAG.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(EditVGD.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(EditNGD.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(CheckGDOnOff.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(groupBoxGD)).EndInit();
      groupBoxGD.ResumeLayout(false);
      groupBoxGD.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(CheckAllowSave.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(ComboSummariValue.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(LinkParamName.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(CheckAllowWrite.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(groupBox2)).EndInit();
      groupBox2.ResumeLayout(false);
      groupBox2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(textChanelNumber.Properties)).EndInit();
      ResumeLayout(false);
      PerformLayout();

    }

    private SchemaItemEditorLabel ElemSchemaItemEditorLabel;
    private DevExpress.Utils.ToolTipController toolTipController;
    private DevExpress.XtraEditors.TextEdit EditSeparator;
    private DevExpress.XtraEditors.TextEdit EditStartText;
    private DevExpress.XtraEditors.LabelControl EditStartTextText;
    private DevExpress.XtraEditors.LabelControl EditSeparatorText;
    private DevExpress.XtraEditors.LabelControl TextElemFormat;
    private DevExpress.XtraEditors.LabelControl ElemFormat;
    private DevExpress.XtraEditors.LabelControl FormatString;
    private DevExpress.XtraEditors.TextEdit EditEndText;
    private DevExpress.XtraEditors.LabelControl EditEndTextText;
    private DevExpress.XtraEditors.CheckEdit CheckMeasureUnitConvert;
    private DevExpress.XtraEditors.TextEdit EditStartValue;
    private DevExpress.XtraEditors.LabelControl EditStartValueText;
    private DevExpress.XtraEditors.GroupControl groupBox1;
    private DevExpress.XtraEditors.LabelControl ElemLegend;
    private DevExpress.XtraEditors.LabelControl VRGText;
    private DevExpress.XtraEditors.TextEdit EditVRG;
    private DevExpress.XtraEditors.LabelControl NRGText;
    private DevExpress.XtraEditors.TextEdit EditNRG;
    private DevExpress.XtraEditors.CheckEdit CheckRGOnOff;
    private DevExpress.XtraEditors.GroupControl groupBoxRG;
    private DevExpress.XtraEditors.LabelControl VAGText;
    private DevExpress.XtraEditors.TextEdit EditVAG;
    private DevExpress.XtraEditors.LabelControl NAGText;
    private DevExpress.XtraEditors.TextEdit EditNAG;
    private DevExpress.XtraEditors.CheckEdit CheckAGOnOff;
    private DevExpress.XtraEditors.GroupControl groupBoxAG;
    private DevExpress.XtraEditors.LabelControl VGDText;
    private DevExpress.XtraEditors.TextEdit EditVGD;
    private DevExpress.XtraEditors.LabelControl NGDText;
    private DevExpress.XtraEditors.TextEdit EditNGD;
    private DevExpress.XtraEditors.CheckEdit CheckGDOnOff;
    private DevExpress.XtraEditors.GroupControl groupBoxGD;
    private DevExpress.XtraEditors.CheckEdit CheckAllowSave;
    private DevExpress.XtraEditors.LabelControl SummariValueText;
    public DevExpress.XtraEditors.ImageComboBoxEdit ComboSummariValue;
    public DevExpress.XtraEditors.TextEdit LinkParamName;
    public DevExpress.XtraEditors.CheckEdit CheckAllowWrite;
    private DevExpress.XtraEditors.SimpleButton ButRemoveLinkParam;
    private DevExpress.XtraEditors.GroupControl groupBox2;
    private DevExpress.XtraEditors.SimpleButton button1;
    private DevExpress.XtraEditors.LabelControl label2;
    private DevExpress.XtraEditors.SimpleButton butplayGD;
    private DevExpress.XtraEditors.LabelControl label3;
    private DevExpress.XtraEditors.SimpleButton butplayRG;
    private DevExpress.XtraEditors.LabelControl label6;
    private DevExpress.XtraEditors.SimpleButton button6;
    private DevExpress.XtraEditors.LabelControl label1;
    private DevExpress.XtraEditors.SimpleButton butplayAG;
    private DevExpress.XtraEditors.LabelControl label5;
    private DevExpress.XtraEditors.SimpleButton button5;
    private DevExpress.XtraEditors.LabelControl label4;
    private DevExpress.XtraEditors.LabelControl label9;
    private DevExpress.XtraEditors.SimpleButton butdeleteRG;
    private DevExpress.XtraEditors.LabelControl label8;
    private DevExpress.XtraEditors.SimpleButton butdeleteAG;
    private DevExpress.XtraEditors.LabelControl label7;
    private DevExpress.XtraEditors.SimpleButton butdeleteGD;
    public DevExpress.XtraEditors.ImageComboBoxEdit comboMeasureUnit;
    private DevExpress.XtraEditors.CheckEdit CheckUseSpServerUnit;
    private DevExpress.XtraEditors.TextEdit textChanelNumber;
    private DevExpress.XtraEditors.LabelControl LabelChanelNumber;
  }
}
