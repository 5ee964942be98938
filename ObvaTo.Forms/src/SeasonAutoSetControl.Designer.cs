namespace ObvaTo.Forms
{
	partial class SeasonAutoSetControl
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

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.comboPollDataType = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.comboWinterMonth2 = new DevExpress.XtraEditors.ComboBoxEdit();
			this.comboSummerMonth2 = new DevExpress.XtraEditors.ComboBoxEdit();
			this.comboWinterConditionType = new DevExpress.XtraEditors.ComboBoxEdit();
			this.comboSummerConditionType = new DevExpress.XtraEditors.ComboBoxEdit();
			this.comboWinterMonth1 = new DevExpress.XtraEditors.ComboBoxEdit();
			this.comboSummerMonth1 = new DevExpress.XtraEditors.ComboBoxEdit();
			this.labelControl14 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl13 = new DevExpress.XtraEditors.LabelControl();
			this.labelPollDataType = new DevExpress.XtraEditors.LabelControl();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.spinWinterDay2 = new DevExpress.XtraEditors.SpinEdit();
			this.spinSummerDay2 = new DevExpress.XtraEditors.SpinEdit();
			this.spinWinterDay1 = new DevExpress.XtraEditors.SpinEdit();
			this.spinSummerDay1 = new DevExpress.XtraEditors.SpinEdit();
			this.spinWinterM2 = new DevExpress.XtraEditors.SpinEdit();
			this.spinSummerM2 = new DevExpress.XtraEditors.SpinEdit();
			this.spinWinterT2 = new DevExpress.XtraEditors.SpinEdit();
			this.spinSummerT2 = new DevExpress.XtraEditors.SpinEdit();
			this.spinWinterM1 = new DevExpress.XtraEditors.SpinEdit();
			this.spinSummerM1 = new DevExpress.XtraEditors.SpinEdit();
			this.spinWinterT1 = new DevExpress.XtraEditors.SpinEdit();
			this.spinSummerT1 = new DevExpress.XtraEditors.SpinEdit();
			this.spinWinterDays = new DevExpress.XtraEditors.SpinEdit();
			this.spinSummerDays = new DevExpress.XtraEditors.SpinEdit();
			this.checkWinterByM2 = new DevExpress.XtraEditors.CheckEdit();
			this.checkSummerByM2 = new DevExpress.XtraEditors.CheckEdit();
			this.checkWinterByT2 = new DevExpress.XtraEditors.CheckEdit();
			this.checkSummerByT2 = new DevExpress.XtraEditors.CheckEdit();
			this.checkWinterByM1 = new DevExpress.XtraEditors.CheckEdit();
			this.checkSummerByM1 = new DevExpress.XtraEditors.CheckEdit();
			this.checkWinterByT1 = new DevExpress.XtraEditors.CheckEdit();
			this.checkSummerByT1 = new DevExpress.XtraEditors.CheckEdit();
			this.checkWinterUsePeriod = new DevExpress.XtraEditors.CheckEdit();
			this.checkSummerUsePeriod = new DevExpress.XtraEditors.CheckEdit();
			this.checkUseSuggest = new DevExpress.XtraEditors.CheckEdit();
			this.checkWinterEnable = new DevExpress.XtraEditors.CheckEdit();
			this.checkSummerEnable = new DevExpress.XtraEditors.CheckEdit();
			((System.ComponentModel.ISupportInitialize)(this.comboPollDataType.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboWinterMonth2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboSummerMonth2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboWinterConditionType.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboSummerConditionType.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboWinterMonth1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboSummerMonth1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinWinterDay2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinSummerDay2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinWinterDay1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinSummerDay1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinWinterM2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinSummerM2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinWinterT2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinSummerT2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinWinterM1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinSummerM1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinWinterT1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinSummerT1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinWinterDays.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinSummerDays.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWinterByM2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkSummerByM2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWinterByT2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkSummerByT2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWinterByM1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkSummerByM1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWinterByT1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkSummerByT1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWinterUsePeriod.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkSummerUsePeriod.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkUseSuggest.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWinterEnable.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkSummerEnable.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// comboPollDataType
			// 
			this.comboPollDataType.Location = new System.Drawing.Point(72, 387);
			this.comboPollDataType.Name = "comboPollDataType";
			this.comboPollDataType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboPollDataType.Size = new System.Drawing.Size(193, 20);
			this.comboPollDataType.TabIndex = 48;
			// 
			// comboWinterMonth2
			// 
			this.comboWinterMonth2.Location = new System.Drawing.Point(421, 208);
			this.comboWinterMonth2.Name = "comboWinterMonth2";
			this.comboWinterMonth2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboWinterMonth2.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.comboWinterMonth2.Size = new System.Drawing.Size(100, 20);
			this.comboWinterMonth2.TabIndex = 32;
			// 
			// comboSummerMonth2
			// 
			this.comboSummerMonth2.Location = new System.Drawing.Point(421, 26);
			this.comboSummerMonth2.Name = "comboSummerMonth2";
			this.comboSummerMonth2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboSummerMonth2.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.comboSummerMonth2.Size = new System.Drawing.Size(100, 20);
			this.comboSummerMonth2.TabIndex = 9;
			// 
			// comboWinterConditionType
			// 
			this.comboWinterConditionType.Location = new System.Drawing.Point(45, 286);
			this.comboWinterConditionType.Name = "comboWinterConditionType";
			this.comboWinterConditionType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboWinterConditionType.Properties.Items.AddRange(new object[] {
			"И",
			"Или"});
			this.comboWinterConditionType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.comboWinterConditionType.Size = new System.Drawing.Size(68, 20);
			this.comboWinterConditionType.TabIndex = 39;
			// 
			// comboSummerConditionType
			// 
			this.comboSummerConditionType.Location = new System.Drawing.Point(45, 104);
			this.comboSummerConditionType.Name = "comboSummerConditionType";
			this.comboSummerConditionType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboSummerConditionType.Properties.Items.AddRange(new object[] {
			"И",
			"Или"});
			this.comboSummerConditionType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.comboSummerConditionType.Size = new System.Drawing.Size(68, 20);
			this.comboSummerConditionType.TabIndex = 16;
			// 
			// comboWinterMonth1
			// 
			this.comboWinterMonth1.Location = new System.Drawing.Point(237, 208);
			this.comboWinterMonth1.Name = "comboWinterMonth1";
			this.comboWinterMonth1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboWinterMonth1.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.comboWinterMonth1.Size = new System.Drawing.Size(100, 20);
			this.comboWinterMonth1.TabIndex = 29;
			// 
			// comboSummerMonth1
			// 
			this.comboSummerMonth1.Location = new System.Drawing.Point(237, 26);
			this.comboSummerMonth1.Name = "comboSummerMonth1";
			this.comboSummerMonth1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboSummerMonth1.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.comboSummerMonth1.Size = new System.Drawing.Size(100, 20);
			this.comboSummerMonth1.TabIndex = 6;
			// 
			// labelControl14
			// 
			this.labelControl14.Location = new System.Drawing.Point(343, 211);
			this.labelControl14.Name = "labelControl14";
			this.labelControl14.Size = new System.Drawing.Size(16, 13);
			this.labelControl14.TabIndex = 30;
			this.labelControl14.Text = "по:";
			// 
			// labelControl3
			// 
			this.labelControl3.Location = new System.Drawing.Point(343, 29);
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new System.Drawing.Size(16, 13);
			this.labelControl3.TabIndex = 7;
			this.labelControl3.Text = "по:";
			// 
			// labelControl13
			// 
			this.labelControl13.Location = new System.Drawing.Point(166, 211);
			this.labelControl13.Name = "labelControl13";
			this.labelControl13.Size = new System.Drawing.Size(9, 13);
			this.labelControl13.TabIndex = 27;
			this.labelControl13.Text = "c:";
			// 
			// labelPollDataType
			// 
			this.labelPollDataType.Location = new System.Drawing.Point(22, 390);
			this.labelPollDataType.Name = "labelPollDataType";
			this.labelPollDataType.Size = new System.Drawing.Size(44, 13);
			this.labelPollDataType.TabIndex = 47;
			this.labelPollDataType.Text = "Данные:";
			// 
			// labelControl2
			// 
			this.labelControl2.Location = new System.Drawing.Point(166, 29);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(9, 13);
			this.labelControl2.TabIndex = 4;
			this.labelControl2.Text = "c:";
			// 
			// labelControl12
			// 
			this.labelControl12.Location = new System.Drawing.Point(466, 341);
			this.labelControl12.Name = "labelControl12";
			this.labelControl12.Size = new System.Drawing.Size(27, 13);
			this.labelControl12.TabIndex = 45;
			this.labelControl12.Text = "т/час";
			// 
			// labelControl7
			// 
			this.labelControl7.Location = new System.Drawing.Point(466, 159);
			this.labelControl7.Name = "labelControl7";
			this.labelControl7.Size = new System.Drawing.Size(27, 13);
			this.labelControl7.TabIndex = 22;
			this.labelControl7.Text = "т/час";
			// 
			// labelControl11
			// 
			this.labelControl11.Location = new System.Drawing.Point(466, 263);
			this.labelControl11.Name = "labelControl11";
			this.labelControl11.Size = new System.Drawing.Size(27, 13);
			this.labelControl11.TabIndex = 38;
			this.labelControl11.Text = "т/час";
			// 
			// labelControl5
			// 
			this.labelControl5.Location = new System.Drawing.Point(466, 81);
			this.labelControl5.Name = "labelControl5";
			this.labelControl5.Size = new System.Drawing.Size(27, 13);
			this.labelControl5.TabIndex = 15;
			this.labelControl5.Text = "т/час";
			// 
			// labelControl10
			// 
			this.labelControl10.Location = new System.Drawing.Point(466, 315);
			this.labelControl10.Name = "labelControl10";
			this.labelControl10.Size = new System.Drawing.Size(12, 13);
			this.labelControl10.TabIndex = 42;
			this.labelControl10.Text = "°С";
			// 
			// labelControl6
			// 
			this.labelControl6.Location = new System.Drawing.Point(466, 133);
			this.labelControl6.Name = "labelControl6";
			this.labelControl6.Size = new System.Drawing.Size(12, 13);
			this.labelControl6.TabIndex = 19;
			this.labelControl6.Text = "°С";
			// 
			// labelControl9
			// 
			this.labelControl9.Location = new System.Drawing.Point(466, 237);
			this.labelControl9.Name = "labelControl9";
			this.labelControl9.Size = new System.Drawing.Size(12, 13);
			this.labelControl9.TabIndex = 35;
			this.labelControl9.Text = "°С";
			// 
			// labelControl4
			// 
			this.labelControl4.Location = new System.Drawing.Point(466, 55);
			this.labelControl4.Name = "labelControl4";
			this.labelControl4.Size = new System.Drawing.Size(12, 13);
			this.labelControl4.TabIndex = 12;
			this.labelControl4.Text = "°С";
			// 
			// labelControl8
			// 
			this.labelControl8.Location = new System.Drawing.Point(466, 185);
			this.labelControl8.Name = "labelControl8";
			this.labelControl8.Size = new System.Drawing.Size(29, 13);
			this.labelControl8.TabIndex = 25;
			this.labelControl8.Text = "суток";
			// 
			// labelControl1
			// 
			this.labelControl1.Location = new System.Drawing.Point(466, 3);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(29, 13);
			this.labelControl1.TabIndex = 2;
			this.labelControl1.Text = "суток";
			// 
			// spinWinterDay2
			// 
			this.spinWinterDay2.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
			this.spinWinterDay2.Location = new System.Drawing.Point(365, 208);
			this.spinWinterDay2.Name = "spinWinterDay2";
			this.spinWinterDay2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinWinterDay2.Properties.IsFloatValue = false;
			this.spinWinterDay2.Properties.MaskSettings.Set("mask", "d");
			this.spinWinterDay2.Properties.MaxValue = new decimal(new int[] { 31, 0, 0, 0 });
			this.spinWinterDay2.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
			this.spinWinterDay2.Size = new System.Drawing.Size(50, 20);
			this.spinWinterDay2.TabIndex = 31;
			// 
			// spinSummerDay2
			// 
			this.spinSummerDay2.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
			this.spinSummerDay2.Location = new System.Drawing.Point(365, 26);
			this.spinSummerDay2.Name = "spinSummerDay2";
			this.spinSummerDay2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinSummerDay2.Properties.IsFloatValue = false;
			this.spinSummerDay2.Properties.MaskSettings.Set("mask", "d");
			this.spinSummerDay2.Properties.MaxValue = new decimal(new int[] { 31, 0, 0, 0 });
			this.spinSummerDay2.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
			this.spinSummerDay2.Size = new System.Drawing.Size(50, 20);
			this.spinSummerDay2.TabIndex = 8;
			// 
			// spinWinterDay1
			// 
			this.spinWinterDay1.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
			this.spinWinterDay1.Location = new System.Drawing.Point(181, 208);
			this.spinWinterDay1.Name = "spinWinterDay1";
			this.spinWinterDay1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinWinterDay1.Properties.IsFloatValue = false;
			this.spinWinterDay1.Properties.MaskSettings.Set("mask", "d");
			this.spinWinterDay1.Properties.MaxValue = new decimal(new int[] { 31, 0, 0, 0 });
			this.spinWinterDay1.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
			this.spinWinterDay1.Size = new System.Drawing.Size(50, 20);
			this.spinWinterDay1.TabIndex = 28;
			// 
			// spinSummerDay1
			// 
			this.spinSummerDay1.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
			this.spinSummerDay1.Location = new System.Drawing.Point(181, 26);
			this.spinSummerDay1.Name = "spinSummerDay1";
			this.spinSummerDay1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinSummerDay1.Properties.IsFloatValue = false;
			this.spinSummerDay1.Properties.MaskSettings.Set("mask", "d");
			this.spinSummerDay1.Properties.MaxValue = new decimal(new int[] { 31, 0, 0, 0 });
			this.spinSummerDay1.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
			this.spinSummerDay1.Size = new System.Drawing.Size(50, 20);
			this.spinSummerDay1.TabIndex = 5;
			// 
			// spinWinterM2
			// 
			this.spinWinterM2.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
			this.spinWinterM2.Location = new System.Drawing.Point(380, 338);
			this.spinWinterM2.Name = "spinWinterM2";
			this.spinWinterM2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinWinterM2.Properties.MaskSettings.Set("mask", "f");
			this.spinWinterM2.Properties.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
			this.spinWinterM2.Size = new System.Drawing.Size(80, 20);
			this.spinWinterM2.TabIndex = 44;
			// 
			// spinSummerM2
			// 
			this.spinSummerM2.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
			this.spinSummerM2.Location = new System.Drawing.Point(380, 156);
			this.spinSummerM2.Name = "spinSummerM2";
			this.spinSummerM2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinSummerM2.Properties.MaskSettings.Set("mask", "f");
			this.spinSummerM2.Properties.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
			this.spinSummerM2.Size = new System.Drawing.Size(80, 20);
			this.spinSummerM2.TabIndex = 21;
			// 
			// spinWinterT2
			// 
			this.spinWinterT2.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
			this.spinWinterT2.Location = new System.Drawing.Point(380, 312);
			this.spinWinterT2.Name = "spinWinterT2";
			this.spinWinterT2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinWinterT2.Properties.MaskSettings.Set("mask", "f");
			this.spinWinterT2.Properties.MaxValue = new decimal(new int[] { 150, 0, 0, 0 });
			this.spinWinterT2.Size = new System.Drawing.Size(80, 20);
			this.spinWinterT2.TabIndex = 41;
			// 
			// spinSummerT2
			// 
			this.spinSummerT2.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
			this.spinSummerT2.Location = new System.Drawing.Point(380, 130);
			this.spinSummerT2.Name = "spinSummerT2";
			this.spinSummerT2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinSummerT2.Properties.MaskSettings.Set("mask", "f");
			this.spinSummerT2.Properties.MaxValue = new decimal(new int[] { 150, 0, 0, 0 });
			this.spinSummerT2.Size = new System.Drawing.Size(80, 20);
			this.spinSummerT2.TabIndex = 18;
			// 
			// spinWinterM1
			// 
			this.spinWinterM1.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
			this.spinWinterM1.Location = new System.Drawing.Point(380, 260);
			this.spinWinterM1.Name = "spinWinterM1";
			this.spinWinterM1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinWinterM1.Properties.MaskSettings.Set("mask", "f");
			this.spinWinterM1.Properties.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
			this.spinWinterM1.Size = new System.Drawing.Size(80, 20);
			this.spinWinterM1.TabIndex = 37;
			// 
			// spinSummerM1
			// 
			this.spinSummerM1.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
			this.spinSummerM1.Location = new System.Drawing.Point(380, 78);
			this.spinSummerM1.Name = "spinSummerM1";
			this.spinSummerM1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinSummerM1.Properties.MaskSettings.Set("mask", "f");
			this.spinSummerM1.Properties.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
			this.spinSummerM1.Size = new System.Drawing.Size(80, 20);
			this.spinSummerM1.TabIndex = 14;
			// 
			// spinWinterT1
			// 
			this.spinWinterT1.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
			this.spinWinterT1.Location = new System.Drawing.Point(380, 234);
			this.spinWinterT1.Name = "spinWinterT1";
			this.spinWinterT1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinWinterT1.Properties.MaskSettings.Set("mask", "f");
			this.spinWinterT1.Properties.MaxValue = new decimal(new int[] { 150, 0, 0, 0 });
			this.spinWinterT1.Size = new System.Drawing.Size(80, 20);
			this.spinWinterT1.TabIndex = 34;
			// 
			// spinSummerT1
			// 
			this.spinSummerT1.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
			this.spinSummerT1.Location = new System.Drawing.Point(380, 52);
			this.spinSummerT1.Name = "spinSummerT1";
			this.spinSummerT1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinSummerT1.Properties.MaskSettings.Set("mask", "f");
			this.spinSummerT1.Properties.MaxValue = new decimal(new int[] { 150, 0, 0, 0 });
			this.spinSummerT1.Size = new System.Drawing.Size(80, 20);
			this.spinSummerT1.TabIndex = 11;
			// 
			// spinWinterDays
			// 
			this.spinWinterDays.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
			this.spinWinterDays.Location = new System.Drawing.Point(380, 182);
			this.spinWinterDays.Name = "spinWinterDays";
			this.spinWinterDays.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinWinterDays.Properties.IsFloatValue = false;
			this.spinWinterDays.Properties.MaskSettings.Set("mask", "d");
			this.spinWinterDays.Properties.MaxValue = new decimal(new int[] { 10, 0, 0, 0 });
			this.spinWinterDays.Size = new System.Drawing.Size(80, 20);
			this.spinWinterDays.TabIndex = 24;
			// 
			// spinSummerDays
			// 
			this.spinSummerDays.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
			this.spinSummerDays.Location = new System.Drawing.Point(380, 0);
			this.spinSummerDays.Name = "spinSummerDays";
			this.spinSummerDays.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinSummerDays.Properties.IsFloatValue = false;
			this.spinSummerDays.Properties.MaskSettings.Set("mask", "d");
			this.spinSummerDays.Properties.MaxValue = new decimal(new int[] { 10, 0, 0, 0 });
			this.spinSummerDays.Size = new System.Drawing.Size(80, 20);
			this.spinSummerDays.TabIndex = 1;
			// 
			// checkWinterByM2
			// 
			this.checkWinterByM2.Location = new System.Drawing.Point(22, 338);
			this.checkWinterByM2.Name = "checkWinterByM2";
			this.checkWinterByM2.Properties.AutoWidth = true;
			this.checkWinterByM2.Properties.Caption = "массовый расход в обратном канале больше или равен:";
			this.checkWinterByM2.Size = new System.Drawing.Size(305, 17);
			this.checkWinterByM2.TabIndex = 43;
			this.checkWinterByM2.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// checkSummerByM2
			// 
			this.checkSummerByM2.Location = new System.Drawing.Point(22, 156);
			this.checkSummerByM2.Name = "checkSummerByM2";
			this.checkSummerByM2.Properties.AutoWidth = true;
			this.checkSummerByM2.Properties.Caption = "массовый расход в обратном канале менее:";
			this.checkSummerByM2.Size = new System.Drawing.Size(243, 17);
			this.checkSummerByM2.TabIndex = 20;
			this.checkSummerByM2.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// checkWinterByT2
			// 
			this.checkWinterByT2.Location = new System.Drawing.Point(22, 312);
			this.checkWinterByT2.Name = "checkWinterByT2";
			this.checkWinterByT2.Properties.AutoWidth = true;
			this.checkWinterByT2.Properties.Caption = "температура в обратном канале больше или равна:";
			this.checkWinterByT2.Size = new System.Drawing.Size(284, 17);
			this.checkWinterByT2.TabIndex = 40;
			this.checkWinterByT2.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// checkSummerByT2
			// 
			this.checkSummerByT2.Location = new System.Drawing.Point(22, 130);
			this.checkSummerByT2.Name = "checkSummerByT2";
			this.checkSummerByT2.Properties.AutoWidth = true;
			this.checkSummerByT2.Properties.Caption = "температура в обратном канале менее:";
			this.checkSummerByT2.Size = new System.Drawing.Size(222, 17);
			this.checkSummerByT2.TabIndex = 17;
			this.checkSummerByT2.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// checkWinterByM1
			// 
			this.checkWinterByM1.Location = new System.Drawing.Point(22, 260);
			this.checkWinterByM1.Name = "checkWinterByM1";
			this.checkWinterByM1.Properties.AutoWidth = true;
			this.checkWinterByM1.Properties.Caption = "массовый расход в подающем канале больше или равен:";
			this.checkWinterByM1.Size = new System.Drawing.Size(312, 17);
			this.checkWinterByM1.TabIndex = 36;
			this.checkWinterByM1.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// checkSummerByM1
			// 
			this.checkSummerByM1.Location = new System.Drawing.Point(22, 78);
			this.checkSummerByM1.Name = "checkSummerByM1";
			this.checkSummerByM1.Properties.AutoWidth = true;
			this.checkSummerByM1.Properties.Caption = "массовый расход в подающем канале менее:";
			this.checkSummerByM1.Size = new System.Drawing.Size(250, 17);
			this.checkSummerByM1.TabIndex = 13;
			this.checkSummerByM1.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// checkWinterByT1
			// 
			this.checkWinterByT1.Location = new System.Drawing.Point(22, 234);
			this.checkWinterByT1.Name = "checkWinterByT1";
			this.checkWinterByT1.Properties.AutoWidth = true;
			this.checkWinterByT1.Properties.Caption = "температура в подающем канале больше или равна:";
			this.checkWinterByT1.Size = new System.Drawing.Size(291, 17);
			this.checkWinterByT1.TabIndex = 33;
			this.checkWinterByT1.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// checkSummerByT1
			// 
			this.checkSummerByT1.Location = new System.Drawing.Point(22, 52);
			this.checkSummerByT1.Name = "checkSummerByT1";
			this.checkSummerByT1.Properties.AutoWidth = true;
			this.checkSummerByT1.Properties.Caption = "температура в подающем канале менее:";
			this.checkSummerByT1.Size = new System.Drawing.Size(229, 17);
			this.checkSummerByT1.TabIndex = 10;
			this.checkSummerByT1.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// checkWinterUsePeriod
			// 
			this.checkWinterUsePeriod.Location = new System.Drawing.Point(22, 208);
			this.checkWinterUsePeriod.Name = "checkWinterUsePeriod";
			this.checkWinterUsePeriod.Properties.AutoWidth = true;
			this.checkWinterUsePeriod.Properties.Caption = "во временном периоде";
			this.checkWinterUsePeriod.Size = new System.Drawing.Size(135, 17);
			this.checkWinterUsePeriod.TabIndex = 26;
			this.checkWinterUsePeriod.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// checkSummerUsePeriod
			// 
			this.checkSummerUsePeriod.Location = new System.Drawing.Point(22, 26);
			this.checkSummerUsePeriod.Name = "checkSummerUsePeriod";
			this.checkSummerUsePeriod.Properties.AutoWidth = true;
			this.checkSummerUsePeriod.Properties.Caption = "во временном периоде";
			this.checkSummerUsePeriod.Size = new System.Drawing.Size(135, 17);
			this.checkSummerUsePeriod.TabIndex = 3;
			this.checkSummerUsePeriod.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// checkUseSuggest
			// 
			this.checkUseSuggest.Location = new System.Drawing.Point(0, 364);
			this.checkUseSuggest.Name = "checkUseSuggest";
			this.checkUseSuggest.Properties.AutoWidth = true;
			this.checkUseSuggest.Properties.Caption = "Запрашивать подтверждение для предложенных режимов";
			this.checkUseSuggest.Size = new System.Drawing.Size(322, 17);
			this.checkUseSuggest.TabIndex = 46;
			this.checkUseSuggest.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// checkWinterEnable
			// 
			this.checkWinterEnable.Location = new System.Drawing.Point(0, 181);
			this.checkWinterEnable.Name = "checkWinterEnable";
			this.checkWinterEnable.Properties.AutoWidth = true;
			this.checkWinterEnable.Properties.Caption = "Включение отопительного режима работы, если на протяжении:";
			this.checkWinterEnable.Size = new System.Drawing.Size(353, 17);
			this.checkWinterEnable.TabIndex = 23;
			this.checkWinterEnable.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// checkSummerEnable
			// 
			this.checkSummerEnable.Location = new System.Drawing.Point(0, 1);
			this.checkSummerEnable.Name = "checkSummerEnable";
			this.checkSummerEnable.Properties.AutoWidth = true;
			this.checkSummerEnable.Properties.Caption = "Включение межотопительного режима работы, если на протяжении:";
			this.checkSummerEnable.Size = new System.Drawing.Size(373, 17);
			this.checkSummerEnable.TabIndex = 0;
			this.checkSummerEnable.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// SeasonAutoSetControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.comboPollDataType);
			this.Controls.Add(this.comboWinterMonth2);
			this.Controls.Add(this.comboSummerMonth2);
			this.Controls.Add(this.comboWinterConditionType);
			this.Controls.Add(this.comboSummerConditionType);
			this.Controls.Add(this.comboWinterMonth1);
			this.Controls.Add(this.comboSummerMonth1);
			this.Controls.Add(this.labelControl14);
			this.Controls.Add(this.labelControl3);
			this.Controls.Add(this.labelControl13);
			this.Controls.Add(this.labelPollDataType);
			this.Controls.Add(this.labelControl2);
			this.Controls.Add(this.labelControl12);
			this.Controls.Add(this.labelControl7);
			this.Controls.Add(this.labelControl11);
			this.Controls.Add(this.labelControl5);
			this.Controls.Add(this.labelControl10);
			this.Controls.Add(this.labelControl6);
			this.Controls.Add(this.labelControl9);
			this.Controls.Add(this.labelControl4);
			this.Controls.Add(this.labelControl8);
			this.Controls.Add(this.labelControl1);
			this.Controls.Add(this.spinWinterDay2);
			this.Controls.Add(this.spinSummerDay2);
			this.Controls.Add(this.spinWinterDay1);
			this.Controls.Add(this.spinSummerDay1);
			this.Controls.Add(this.spinWinterM2);
			this.Controls.Add(this.spinSummerM2);
			this.Controls.Add(this.spinWinterT2);
			this.Controls.Add(this.spinSummerT2);
			this.Controls.Add(this.spinWinterM1);
			this.Controls.Add(this.spinSummerM1);
			this.Controls.Add(this.spinWinterT1);
			this.Controls.Add(this.spinSummerT1);
			this.Controls.Add(this.spinWinterDays);
			this.Controls.Add(this.spinSummerDays);
			this.Controls.Add(this.checkWinterByM2);
			this.Controls.Add(this.checkSummerByM2);
			this.Controls.Add(this.checkWinterByT2);
			this.Controls.Add(this.checkSummerByT2);
			this.Controls.Add(this.checkWinterByM1);
			this.Controls.Add(this.checkSummerByM1);
			this.Controls.Add(this.checkWinterByT1);
			this.Controls.Add(this.checkSummerByT1);
			this.Controls.Add(this.checkWinterUsePeriod);
			this.Controls.Add(this.checkSummerUsePeriod);
			this.Controls.Add(this.checkUseSuggest);
			this.Controls.Add(this.checkWinterEnable);
			this.Controls.Add(this.checkSummerEnable);
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.Name = "SeasonAutoSetControl";
			this.Size = new System.Drawing.Size(524, 432);
			((System.ComponentModel.ISupportInitialize)(this.comboPollDataType.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboWinterMonth2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboSummerMonth2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboWinterConditionType.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboSummerConditionType.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboWinterMonth1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboSummerMonth1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinWinterDay2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinSummerDay2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinWinterDay1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinSummerDay1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinWinterM2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinSummerM2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinWinterT2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinSummerT2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinWinterM1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinSummerM1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinWinterT1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinSummerT1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinWinterDays.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinSummerDays.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWinterByM2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkSummerByM2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWinterByT2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkSummerByT2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWinterByM1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkSummerByM1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWinterByT1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkSummerByT1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWinterUsePeriod.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkSummerUsePeriod.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkUseSuggest.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWinterEnable.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkSummerEnable.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private DevExpress.XtraEditors.ImageComboBoxEdit comboPollDataType;
		private DevExpress.XtraEditors.ComboBoxEdit comboWinterMonth2;
		private DevExpress.XtraEditors.ComboBoxEdit comboSummerMonth2;
		private DevExpress.XtraEditors.ComboBoxEdit comboWinterConditionType;
		private DevExpress.XtraEditors.ComboBoxEdit comboSummerConditionType;
		private DevExpress.XtraEditors.ComboBoxEdit comboWinterMonth1;
		private DevExpress.XtraEditors.ComboBoxEdit comboSummerMonth1;
		private DevExpress.XtraEditors.LabelControl labelControl14;
		private DevExpress.XtraEditors.LabelControl labelControl3;
		private DevExpress.XtraEditors.LabelControl labelControl13;
		private DevExpress.XtraEditors.LabelControl labelPollDataType;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.LabelControl labelControl12;
		private DevExpress.XtraEditors.LabelControl labelControl7;
		private DevExpress.XtraEditors.LabelControl labelControl11;
		private DevExpress.XtraEditors.LabelControl labelControl5;
		private DevExpress.XtraEditors.LabelControl labelControl10;
		private DevExpress.XtraEditors.LabelControl labelControl6;
		private DevExpress.XtraEditors.LabelControl labelControl9;
		private DevExpress.XtraEditors.LabelControl labelControl4;
		private DevExpress.XtraEditors.LabelControl labelControl8;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraEditors.SpinEdit spinWinterDay2;
		private DevExpress.XtraEditors.SpinEdit spinSummerDay2;
		private DevExpress.XtraEditors.SpinEdit spinWinterDay1;
		private DevExpress.XtraEditors.SpinEdit spinSummerDay1;
		private DevExpress.XtraEditors.SpinEdit spinWinterM2;
		private DevExpress.XtraEditors.SpinEdit spinSummerM2;
		private DevExpress.XtraEditors.SpinEdit spinWinterT2;
		private DevExpress.XtraEditors.SpinEdit spinSummerT2;
		private DevExpress.XtraEditors.SpinEdit spinWinterM1;
		private DevExpress.XtraEditors.SpinEdit spinSummerM1;
		private DevExpress.XtraEditors.SpinEdit spinWinterT1;
		private DevExpress.XtraEditors.SpinEdit spinSummerT1;
		private DevExpress.XtraEditors.SpinEdit spinWinterDays;
		private DevExpress.XtraEditors.SpinEdit spinSummerDays;
		private DevExpress.XtraEditors.CheckEdit checkWinterByM2;
		private DevExpress.XtraEditors.CheckEdit checkSummerByM2;
		private DevExpress.XtraEditors.CheckEdit checkWinterByT2;
		private DevExpress.XtraEditors.CheckEdit checkSummerByT2;
		private DevExpress.XtraEditors.CheckEdit checkWinterByM1;
		private DevExpress.XtraEditors.CheckEdit checkSummerByM1;
		private DevExpress.XtraEditors.CheckEdit checkWinterByT1;
		private DevExpress.XtraEditors.CheckEdit checkSummerByT1;
		private DevExpress.XtraEditors.CheckEdit checkWinterUsePeriod;
		private DevExpress.XtraEditors.CheckEdit checkSummerUsePeriod;
		private DevExpress.XtraEditors.CheckEdit checkUseSuggest;
		private DevExpress.XtraEditors.CheckEdit checkWinterEnable;
		private DevExpress.XtraEditors.CheckEdit checkSummerEnable;
	}
}
