namespace ObvaTo.Forms
{
    partial class VspDataControlAnalysisSettings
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
            DevExpress.Utils.SuperToolTip superToolTip1 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem1 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem1 = new DevExpress.Utils.ToolTipItem();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspDataControlAnalysisSettings));
            DevExpress.Utils.SuperToolTip superToolTip2 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem2 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem2 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip3 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem3 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem3 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip4 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem4 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.SuperToolTip superToolTip5 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem5 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.SuperToolTip superToolTip6 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem6 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.SuperToolTip superToolTip7 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem7 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.SuperToolTip superToolTip8 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem8 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.SuperToolTip superToolTip9 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem9 = new DevExpress.Utils.ToolTipTitleItem();
            this.pages = new DevExpress.XtraTab.XtraTabControl();
            this.pageOutOfSetPoint = new DevExpress.XtraTab.XtraTabPage();
            this.outOfSetControl = new VspDataControlAnalysisSettingsOutOfSet();
            this.pageOutOfSetPointDay = new DevExpress.XtraTab.XtraTabPage();
            this.outOfSetDayControl = new VspDataControlAnalysisSettingsOutOfSet();
            this.pageOutOfAvgDay = new DevExpress.XtraTab.XtraTabPage();
            this.outOfAvgDayControl = new VspDataControlAnalysisSettingsOutOfAvg();
            this.pageLeak = new DevExpress.XtraTab.XtraTabPage();
            this.leakControl = new VspDataControlAnalysisSettingsLeak();
            this.pageDischarge = new DevExpress.XtraTab.XtraTabPage();
            this.dischargeControl = new VspDataControlAnalysisSettingsDischarge();
            this.pageNullMass = new DevExpress.XtraTab.XtraTabPage();
            this.pageCommon = new DevExpress.XtraTab.XtraTabPage();
            this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            this.spinTimeWork = new DevExpress.XtraEditors.SpinEdit();
            this.spinNotBalanceWeight = new DevExpress.XtraEditors.SpinEdit();
            this.spinReverseMoreDirectWeightGVS = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.spinReverseMoreDirectWeightSO = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.comboTimeWorkMU = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.checkNotBalanceWeight = new DevExpress.XtraEditors.CheckEdit();
            this.checkTimeWork = new DevExpress.XtraEditors.CheckEdit();
            this.checkReverceMoreDirectWeightGVS = new DevExpress.XtraEditors.CheckEdit();
            this.checkReverceMoreDirectWeightSO = new DevExpress.XtraEditors.CheckEdit();
            this.checkMinusAnyChannelWeight = new DevExpress.XtraEditors.CheckEdit();
            this.checkMinusThermalEnergyConsumedTS = new DevExpress.XtraEditors.CheckEdit();
            this.checkMinusThermalEnergyConsumedSO = new DevExpress.XtraEditors.CheckEdit();
            this.checkMinusThermalEnergyConsumedGVS = new DevExpress.XtraEditors.CheckEdit();
            this.checkBadData = new DevExpress.XtraEditors.CheckEdit();
            this.checkOutOfTemperatureGraph = new DevExpress.XtraEditors.CheckEdit();
            this.analysisNullMassSettings = new AnalysisNullMassSettings();
            ((System.ComponentModel.ISupportInitialize)(this.pages)).BeginInit();
            this.pages.SuspendLayout();
            this.pageOutOfSetPoint.SuspendLayout();
            this.pageOutOfSetPointDay.SuspendLayout();
            this.pageOutOfAvgDay.SuspendLayout();
            this.pageLeak.SuspendLayout();
            this.pageDischarge.SuspendLayout();
            this.pageNullMass.SuspendLayout();
            this.pageCommon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
            this.tablePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinTimeWork.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinNotBalanceWeight.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinReverseMoreDirectWeightGVS.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinReverseMoreDirectWeightSO.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboTimeWorkMU.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkNotBalanceWeight.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkTimeWork.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkReverceMoreDirectWeightGVS.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkReverceMoreDirectWeightSO.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkMinusAnyChannelWeight.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkMinusThermalEnergyConsumedTS.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkMinusThermalEnergyConsumedSO.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkMinusThermalEnergyConsumedGVS.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkBadData.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOutOfTemperatureGraph.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // pages
            // 
            this.pages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pages.HeaderAutoFill = DevExpress.Utils.DefaultBoolean.False;
            this.pages.Location = new System.Drawing.Point(0, 0);
            this.pages.MultiLine = DevExpress.Utils.DefaultBoolean.True;
            this.pages.Name = "pages";
            this.pages.SelectedTabPage = this.pageOutOfSetPoint;
            this.pages.Size = new System.Drawing.Size(682, 476);
            this.pages.TabIndex = 0;
            this.pages.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.pageOutOfSetPoint,
            this.pageOutOfSetPointDay,
            this.pageOutOfAvgDay,
            this.pageLeak,
            this.pageDischarge,
            this.pageNullMass,
            this.pageCommon});
            // 
            // pageOutOfSetPoint
            // 
            this.pageOutOfSetPoint.Controls.Add(this.outOfSetControl);
            this.pageOutOfSetPoint.Name = "pageOutOfSetPoint";
            this.pageOutOfSetPoint.Size = new System.Drawing.Size(674, 428);
            this.pageOutOfSetPoint.Text = "Уставки";
            // 
            // outOfSetControl
            // 
            this.outOfSetControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.outOfSetControl.ExportFileName = "Document";
            this.outOfSetControl.Location = new System.Drawing.Point(0, 0);
            this.outOfSetControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.outOfSetControl.LookAndFeel.UseWindowsXPTheme = true;
            this.outOfSetControl.Name = "outOfSetControl";
            this.outOfSetControl.Size = new System.Drawing.Size(674, 428);
            this.outOfSetControl.TabIndex = 0;
            // 
            // pageOutOfSetPointDay
            // 
            this.pageOutOfSetPointDay.Controls.Add(this.outOfSetDayControl);
            this.pageOutOfSetPointDay.Name = "pageOutOfSetPointDay";
            this.pageOutOfSetPointDay.Size = new System.Drawing.Size(674, 428);
            this.pageOutOfSetPointDay.Text = "Суточные уставки";
            // 
            // outOfSetDayControl
            // 
            this.outOfSetDayControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.outOfSetDayControl.ExportFileName = "Document";
            this.outOfSetDayControl.Location = new System.Drawing.Point(0, 0);
            this.outOfSetDayControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.outOfSetDayControl.LookAndFeel.UseWindowsXPTheme = true;
            this.outOfSetDayControl.Name = "outOfSetDayControl";
            this.outOfSetDayControl.Size = new System.Drawing.Size(674, 428);
            this.outOfSetDayControl.TabIndex = 0;
            // 
            // pageOutOfAvgDay
            // 
            this.pageOutOfAvgDay.Controls.Add(this.outOfAvgDayControl);
            this.pageOutOfAvgDay.Name = "pageOutOfAvgDay";
            this.pageOutOfAvgDay.Size = new System.Drawing.Size(674, 428);
            this.pageOutOfAvgDay.Text = "Отклонение от среднесуточного потребления";
            // 
            // outOfAvgDayControl
            // 
            this.outOfAvgDayControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.outOfAvgDayControl.ExportFileName = "Document";
            this.outOfAvgDayControl.Location = new System.Drawing.Point(0, 0);
            this.outOfAvgDayControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.outOfAvgDayControl.LookAndFeel.UseWindowsXPTheme = true;
            this.outOfAvgDayControl.Name = "outOfAvgDayControl";
            this.outOfAvgDayControl.Size = new System.Drawing.Size(674, 428);
            this.outOfAvgDayControl.TabIndex = 0;
            // 
            // pageLeak
            // 
            this.pageLeak.Controls.Add(this.leakControl);
            this.pageLeak.Name = "pageLeak";
            this.pageLeak.Size = new System.Drawing.Size(674, 428);
            this.pageLeak.Text = "Утечки";
            // 
            // leakControl
            // 
            this.leakControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leakControl.ExportFileName = "Document";
            this.leakControl.Location = new System.Drawing.Point(0, 0);
            this.leakControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.leakControl.LookAndFeel.UseWindowsXPTheme = true;
            this.leakControl.Name = "leakControl";
            this.leakControl.Size = new System.Drawing.Size(674, 428);
            this.leakControl.TabIndex = 0;
            // 
            // pageDischarge
            // 
            this.pageDischarge.Controls.Add(this.dischargeControl);
            this.pageDischarge.Name = "pageDischarge";
            this.pageDischarge.Size = new System.Drawing.Size(674, 428);
            this.pageDischarge.Text = "Прорывы";
            // 
            // dischargeControl
            // 
            this.dischargeControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dischargeControl.ExportFileName = "Document";
            this.dischargeControl.Location = new System.Drawing.Point(0, 0);
            this.dischargeControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.dischargeControl.LookAndFeel.UseWindowsXPTheme = true;
            this.dischargeControl.Name = "dischargeControl";
            this.dischargeControl.Size = new System.Drawing.Size(674, 428);
            this.dischargeControl.TabIndex = 0;
            // 
            // pageNullMass
            // 
            this.pageNullMass.Controls.Add(this.analysisNullMassSettings);
            this.pageNullMass.Name = "pageTemperatureAndMassInconsistency";
            this.pageNullMass.Size = new System.Drawing.Size(674, 428);
            this.pageNullMass.Text = "Нулевая масса";
            // 
            // pageCommon
            // 
            this.pageCommon.Controls.Add(this.tablePanel1);
            this.pageCommon.Name = "pageCommon";
            this.pageCommon.Size = new System.Drawing.Size(674, 428);
            this.pageCommon.Text = "Прочее";
            // 
            // tablePanel1
            // 
            this.tablePanel1.AutoSize = true;
            this.tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 170F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 70F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 100F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 70F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 50F)});
            this.tablePanel1.Controls.Add(this.spinTimeWork);
            this.tablePanel1.Controls.Add(this.spinNotBalanceWeight);
            this.tablePanel1.Controls.Add(this.spinReverseMoreDirectWeightGVS);
            this.tablePanel1.Controls.Add(this.labelControl3);
            this.tablePanel1.Controls.Add(this.spinReverseMoreDirectWeightSO);
            this.tablePanel1.Controls.Add(this.labelControl1);
            this.tablePanel1.Controls.Add(this.labelControl2);
            this.tablePanel1.Controls.Add(this.comboTimeWorkMU);
            this.tablePanel1.Controls.Add(this.checkNotBalanceWeight);
            this.tablePanel1.Controls.Add(this.checkTimeWork);
            this.tablePanel1.Controls.Add(this.checkReverceMoreDirectWeightGVS);
            this.tablePanel1.Controls.Add(this.checkReverceMoreDirectWeightSO);
            this.tablePanel1.Controls.Add(this.checkMinusAnyChannelWeight);
            this.tablePanel1.Controls.Add(this.checkMinusThermalEnergyConsumedTS);
            this.tablePanel1.Controls.Add(this.checkMinusThermalEnergyConsumedSO);
            this.tablePanel1.Controls.Add(this.checkMinusThermalEnergyConsumedGVS);
            this.tablePanel1.Controls.Add(this.checkBadData);
            this.tablePanel1.Controls.Add(this.checkOutOfTemperatureGraph);
            this.tablePanel1.Location = new System.Drawing.Point(3, 3);
            this.tablePanel1.Name = "tablePanel1";
            this.tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
            this.tablePanel1.Size = new System.Drawing.Size(546, 410);
            this.tablePanel1.TabIndex = 5;
            // 
            // spinTimeWork
            // 
            this.tablePanel1.SetColumn(this.spinTimeWork, 1);
            this.spinTimeWork.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinTimeWork.Location = new System.Drawing.Point(173, 3);
            this.spinTimeWork.Name = "spinTimeWork";
            this.spinTimeWork.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinTimeWork.Properties.MaxValue = new decimal(new int[] {
            24,
            0,
            0,
            0});
            this.spinTimeWork.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.tablePanel1.SetRow(this.spinTimeWork, 0);
            this.spinTimeWork.Size = new System.Drawing.Size(64, 20);
            this.spinTimeWork.TabIndex = 1;
            // 
            // spinNotBalanceWeight
            // 
            this.tablePanel1.SetColumn(this.spinNotBalanceWeight, 1);
            this.spinNotBalanceWeight.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinNotBalanceWeight.Location = new System.Drawing.Point(173, 81);
            this.spinNotBalanceWeight.Name = "spinNotBalanceWeight";
            this.spinNotBalanceWeight.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinNotBalanceWeight.Properties.MaxValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.tablePanel1.SetRow(this.spinNotBalanceWeight, 3);
            this.spinNotBalanceWeight.Size = new System.Drawing.Size(64, 20);
            this.spinNotBalanceWeight.TabIndex = 10;
            // 
            // spinReverseMoreDirectWeightGVS
            // 
            this.tablePanel1.SetColumn(this.spinReverseMoreDirectWeightGVS, 1);
            this.spinReverseMoreDirectWeightGVS.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinReverseMoreDirectWeightGVS.Location = new System.Drawing.Point(173, 55);
            this.spinReverseMoreDirectWeightGVS.Name = "spinReverseMoreDirectWeightGVS";
            this.spinReverseMoreDirectWeightGVS.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinReverseMoreDirectWeightGVS.Properties.MaxValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.tablePanel1.SetRow(this.spinReverseMoreDirectWeightGVS, 2);
            this.spinReverseMoreDirectWeightGVS.Size = new System.Drawing.Size(64, 20);
            this.spinReverseMoreDirectWeightGVS.TabIndex = 7;
            // 
            // labelControl3
            // 
            this.tablePanel1.SetColumn(this.labelControl3, 2);
            this.labelControl3.Location = new System.Drawing.Point(243, 84);
            this.labelControl3.Name = "labelControl3";
            this.tablePanel1.SetRow(this.labelControl3, 3);
            this.labelControl3.Size = new System.Drawing.Size(11, 13);
            this.labelControl3.TabIndex = 11;
            this.labelControl3.Text = "%";
            // 
            // spinReverseMoreDirectWeightSO
            // 
            this.tablePanel1.SetColumn(this.spinReverseMoreDirectWeightSO, 1);
            this.spinReverseMoreDirectWeightSO.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinReverseMoreDirectWeightSO.Location = new System.Drawing.Point(173, 29);
            this.spinReverseMoreDirectWeightSO.Name = "spinReverseMoreDirectWeightSO";
            this.spinReverseMoreDirectWeightSO.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinReverseMoreDirectWeightSO.Properties.MaxValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.tablePanel1.SetRow(this.spinReverseMoreDirectWeightSO, 1);
            this.spinReverseMoreDirectWeightSO.Size = new System.Drawing.Size(64, 20);
            this.spinReverseMoreDirectWeightSO.TabIndex = 4;
            // 
            // labelControl1
            // 
            this.tablePanel1.SetColumn(this.labelControl1, 2);
            this.labelControl1.Location = new System.Drawing.Point(243, 58);
            this.labelControl1.Name = "labelControl1";
            this.tablePanel1.SetRow(this.labelControl1, 2);
            this.labelControl1.Size = new System.Drawing.Size(11, 13);
            this.labelControl1.TabIndex = 8;
            this.labelControl1.Text = "%";
            // 
            // labelControl2
            // 
            this.tablePanel1.SetColumn(this.labelControl2, 2);
            this.labelControl2.Location = new System.Drawing.Point(243, 32);
            this.labelControl2.Name = "labelControl2";
            this.tablePanel1.SetRow(this.labelControl2, 1);
            this.labelControl2.Size = new System.Drawing.Size(11, 13);
            this.labelControl2.TabIndex = 5;
            this.labelControl2.Text = "%";
            // 
            // comboTimeWorkMU
            // 
            this.tablePanel1.SetColumn(this.comboTimeWorkMU, 2);
            this.comboTimeWorkMU.Location = new System.Drawing.Point(243, 3);
            this.comboTimeWorkMU.Name = "comboTimeWorkMU";
            this.comboTimeWorkMU.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.comboTimeWorkMU.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.tablePanel1.SetRow(this.comboTimeWorkMU, 0);
            this.comboTimeWorkMU.Size = new System.Drawing.Size(44, 20);
            this.comboTimeWorkMU.TabIndex = 2;
            this.comboTimeWorkMU.EditValueChanged += new System.EventHandler(this.comboTimeWorkMU_EditValueChanged);
            // 
            // checkNotBalanceWeight
            // 
            this.tablePanel1.SetColumn(this.checkNotBalanceWeight, 0);
            this.checkNotBalanceWeight.Location = new System.Drawing.Point(3, 82);
            this.checkNotBalanceWeight.Name = "checkNotBalanceWeight";
            this.checkNotBalanceWeight.Properties.AutoWidth = true;
            this.checkNotBalanceWeight.Properties.Caption = "Небаланс масс";
            this.tablePanel1.SetRow(this.checkNotBalanceWeight, 3);
            this.checkNotBalanceWeight.Size = new System.Drawing.Size(93, 17);
            toolTipTitleItem1.Text = "Небаланс масс";
            toolTipItem1.Text = resources.GetString("toolTipItem1.Text");
            superToolTip1.Items.Add(toolTipTitleItem1);
            superToolTip1.Items.Add(toolTipItem1);
            this.checkNotBalanceWeight.SuperTip = superToolTip1;
            this.checkNotBalanceWeight.TabIndex = 9;
            // 
            // checkTimeWork
            // 
            this.tablePanel1.SetColumn(this.checkTimeWork, 0);
            this.checkTimeWork.Location = new System.Drawing.Point(3, 4);
            this.checkTimeWork.Name = "checkTimeWork";
            this.checkTimeWork.Properties.AutoWidth = true;
            this.checkTimeWork.Properties.Caption = "Траб <";
            this.tablePanel1.SetRow(this.checkTimeWork, 0);
            this.checkTimeWork.Size = new System.Drawing.Size(55, 17);
            this.checkTimeWork.TabIndex = 0;
            // 
            // checkReverceMoreDirectWeightGVS
            // 
            this.tablePanel1.SetColumn(this.checkReverceMoreDirectWeightGVS, 0);
            this.checkReverceMoreDirectWeightGVS.Location = new System.Drawing.Point(3, 56);
            this.checkReverceMoreDirectWeightGVS.Name = "checkReverceMoreDirectWeightGVS";
            this.checkReverceMoreDirectWeightGVS.Properties.AutoWidth = true;
            this.checkReverceMoreDirectWeightGVS.Properties.Caption = "dMгвс < 0";
            this.tablePanel1.SetRow(this.checkReverceMoreDirectWeightGVS, 2);
            this.checkReverceMoreDirectWeightGVS.Size = new System.Drawing.Size(70, 17);
            toolTipTitleItem2.Text = "Масса по обратному трубопроводу больше чем по подающему";
            toolTipItem2.Text = "Возникает при 100 * (Mпод - Mобр)/Mпод < - НМ,\r\nгде Mпод - масса по подающему трубопроводу;\r\nMобр - масса по обратному трубопроводу;\r\nНМ - допустимая погрешность, %.";
            superToolTip2.Items.Add(toolTipTitleItem2);
            superToolTip2.Items.Add(toolTipItem2);
            this.checkReverceMoreDirectWeightGVS.SuperTip = superToolTip2;
            this.checkReverceMoreDirectWeightGVS.TabIndex = 6;
            // 
            // checkReverceMoreDirectWeightSO
            // 
            this.tablePanel1.SetColumn(this.checkReverceMoreDirectWeightSO, 0);
            this.checkReverceMoreDirectWeightSO.Location = new System.Drawing.Point(3, 30);
            this.checkReverceMoreDirectWeightSO.Name = "checkReverceMoreDirectWeightSO";
            this.checkReverceMoreDirectWeightSO.Properties.AutoWidth = true;
            this.checkReverceMoreDirectWeightSO.Properties.Caption = "dMсо < 0";
            this.tablePanel1.SetRow(this.checkReverceMoreDirectWeightSO, 1);
            this.checkReverceMoreDirectWeightSO.Size = new System.Drawing.Size(65, 17);
            toolTipTitleItem3.Text = "Масса по обратному трубопроводу больше чем по подающему";
            toolTipItem3.Text = "Возникает при 100 * (Mпод - Mобр)/Mпод < - НМ,\r\nгде Mпод - масса по подающему трубопроводу;\r\nMобр - масса по обратному трубопроводу;\r\nНМ - допустимая погрешность, %.";
            superToolTip3.Items.Add(toolTipTitleItem3);
            superToolTip3.Items.Add(toolTipItem3);
            this.checkReverceMoreDirectWeightSO.SuperTip = superToolTip3;
            this.checkReverceMoreDirectWeightSO.TabIndex = 3;
            // 
            // checkMinusAnyChannelWeight
            // 
            this.tablePanel1.SetColumn(this.checkMinusAnyChannelWeight, 0);
            this.checkMinusAnyChannelWeight.Location = new System.Drawing.Point(3, 108);
            this.checkMinusAnyChannelWeight.Name = "checkMinusAnyChannelWeight";
            this.checkMinusAnyChannelWeight.Properties.AutoWidth = true;
            this.checkMinusAnyChannelWeight.Properties.Caption = "M < 0";
            this.tablePanel1.SetRow(this.checkMinusAnyChannelWeight, 4);
            this.checkMinusAnyChannelWeight.Size = new System.Drawing.Size(48, 17);
            toolTipTitleItem4.Text = "Отрицательное значение массы в одном из каналов";
            superToolTip4.Items.Add(toolTipTitleItem4);
            this.checkMinusAnyChannelWeight.SuperTip = superToolTip4;
            this.checkMinusAnyChannelWeight.TabIndex = 12;
            // 
            // checkMinusThermalEnergyConsumedTS
            // 
            this.tablePanel1.SetColumn(this.checkMinusThermalEnergyConsumedTS, 0);
            this.checkMinusThermalEnergyConsumedTS.Location = new System.Drawing.Point(3, 134);
            this.checkMinusThermalEnergyConsumedTS.Name = "checkMinusThermalEnergyConsumedTS";
            this.checkMinusThermalEnergyConsumedTS.Properties.AutoWidth = true;
            this.checkMinusThermalEnergyConsumedTS.Properties.Caption = "Qтс < 0";
            this.tablePanel1.SetRow(this.checkMinusThermalEnergyConsumedTS, 5);
            this.checkMinusThermalEnergyConsumedTS.Size = new System.Drawing.Size(59, 17);
            toolTipTitleItem5.Text = "Отрицательное значение потребленной тепловой энергии ТС";
            superToolTip5.Items.Add(toolTipTitleItem5);
            this.checkMinusThermalEnergyConsumedTS.SuperTip = superToolTip5;
            this.checkMinusThermalEnergyConsumedTS.TabIndex = 13;
            // 
            // checkMinusThermalEnergyConsumedSO
            // 
            this.tablePanel1.SetColumn(this.checkMinusThermalEnergyConsumedSO, 0);
            this.checkMinusThermalEnergyConsumedSO.Location = new System.Drawing.Point(3, 160);
            this.checkMinusThermalEnergyConsumedSO.Name = "checkMinusThermalEnergyConsumedSO";
            this.checkMinusThermalEnergyConsumedSO.Properties.AutoWidth = true;
            this.checkMinusThermalEnergyConsumedSO.Properties.Caption = "Qсо < 0";
            this.tablePanel1.SetRow(this.checkMinusThermalEnergyConsumedSO, 6);
            this.checkMinusThermalEnergyConsumedSO.Size = new System.Drawing.Size(59, 17);
            toolTipTitleItem6.Text = "Отрицательное значение потребленной тепловой энергии СО";
            superToolTip6.Items.Add(toolTipTitleItem6);
            this.checkMinusThermalEnergyConsumedSO.SuperTip = superToolTip6;
            this.checkMinusThermalEnergyConsumedSO.TabIndex = 14;
            // 
            // checkMinusThermalEnergyConsumedGVS
            // 
            this.tablePanel1.SetColumn(this.checkMinusThermalEnergyConsumedGVS, 0);
            this.checkMinusThermalEnergyConsumedGVS.Location = new System.Drawing.Point(3, 186);
            this.checkMinusThermalEnergyConsumedGVS.Name = "checkMinusThermalEnergyConsumedGVS";
            this.checkMinusThermalEnergyConsumedGVS.Properties.AutoWidth = true;
            this.checkMinusThermalEnergyConsumedGVS.Properties.Caption = "Qгвс < 0";
            this.tablePanel1.SetRow(this.checkMinusThermalEnergyConsumedGVS, 7);
            this.checkMinusThermalEnergyConsumedGVS.Size = new System.Drawing.Size(64, 17);
            toolTipTitleItem7.Text = "Отрицательное значение потребленной тепловой энергии ГВС";
            superToolTip7.Items.Add(toolTipTitleItem7);
            this.checkMinusThermalEnergyConsumedGVS.SuperTip = superToolTip7;
            this.checkMinusThermalEnergyConsumedGVS.TabIndex = 15;
            // 
            // checkBadData
            // 
            this.tablePanel1.SetColumn(this.checkBadData, 0);
            this.checkBadData.Location = new System.Drawing.Point(3, 212);
            this.checkBadData.Name = "checkBadData";
            this.checkBadData.Properties.AutoWidth = true;
            this.checkBadData.Properties.Caption = "Недостоверные данные";
            this.tablePanel1.SetRow(this.checkBadData, 8);
            this.checkBadData.Size = new System.Drawing.Size(143, 17);
            toolTipTitleItem8.Text = "Недостоверные данные\r\n";
            superToolTip8.Items.Add(toolTipTitleItem8);
            this.checkBadData.SuperTip = superToolTip8;
            this.checkBadData.TabIndex = 16;
            // 
            // checkOutOfTemperatureGraph
            // 
            this.tablePanel1.SetColumn(this.checkOutOfTemperatureGraph, 0);
            this.checkOutOfTemperatureGraph.Location = new System.Drawing.Point(3, 238);
            this.checkOutOfTemperatureGraph.Name = "checkOutOfTemperatureGraph";
            this.checkOutOfTemperatureGraph.Properties.AutoWidth = true;
            this.checkOutOfTemperatureGraph.Properties.Caption = "Нарушение температурного графика";
            this.tablePanel1.SetRow(this.checkOutOfTemperatureGraph, 9);
            this.checkOutOfTemperatureGraph.Size = new System.Drawing.Size(209, 17);
            toolTipTitleItem9.Text = "Нарушение температурного графика";
            superToolTip9.Items.Add(toolTipTitleItem9);
            this.checkOutOfTemperatureGraph.SuperTip = superToolTip9;
            this.checkOutOfTemperatureGraph.TabIndex = 17;
            // 
            // analysisNullMassSettings
            // 
            this.analysisNullMassSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.analysisNullMassSettings.ExportFileName = "Document";
            this.analysisNullMassSettings.Location = new System.Drawing.Point(0, 0);
            this.analysisNullMassSettings.LookAndFeel.UseDefaultLookAndFeel = false;
            this.analysisNullMassSettings.LookAndFeel.UseWindowsXPTheme = true;
            this.analysisNullMassSettings.Name = "analysisTempMassInconsistencySettings1";
            this.analysisNullMassSettings.Size = new System.Drawing.Size(674, 428);
            this.analysisNullMassSettings.TabIndex = 0;
            // 
            // VspDataControlAnalysisSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pages);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspDataControlAnalysisSettings";
            this.Size = new System.Drawing.Size(682, 476);
            ((System.ComponentModel.ISupportInitialize)(this.pages)).EndInit();
            this.pages.ResumeLayout(false);
            this.pageOutOfSetPoint.ResumeLayout(false);
            this.pageOutOfSetPointDay.ResumeLayout(false);
            this.pageOutOfAvgDay.ResumeLayout(false);
            this.pageLeak.ResumeLayout(false);
            this.pageDischarge.ResumeLayout(false);
            this.pageNullMass.ResumeLayout(false);
            this.pageCommon.ResumeLayout(false);
            this.pageCommon.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
            this.tablePanel1.ResumeLayout(false);
            this.tablePanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinTimeWork.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinNotBalanceWeight.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinReverseMoreDirectWeightGVS.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinReverseMoreDirectWeightSO.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboTimeWorkMU.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkNotBalanceWeight.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkTimeWork.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkReverceMoreDirectWeightGVS.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkReverceMoreDirectWeightSO.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkMinusAnyChannelWeight.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkMinusThermalEnergyConsumedTS.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkMinusThermalEnergyConsumedSO.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkMinusThermalEnergyConsumedGVS.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkBadData.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOutOfTemperatureGraph.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraTab.XtraTabControl pages;
        private DevExpress.XtraTab.XtraTabPage pageOutOfSetPoint;
        private DevExpress.XtraTab.XtraTabPage pageOutOfSetPointDay;
        private VspDataControlAnalysisSettingsOutOfSet outOfSetControl;
        private VspDataControlAnalysisSettingsOutOfSet outOfSetDayControl;
        private DevExpress.XtraTab.XtraTabPage pageCommon;
        private DevExpress.XtraEditors.CheckEdit checkTimeWork;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboTimeWorkMU;
        private DevExpress.XtraEditors.CheckEdit checkReverceMoreDirectWeightGVS;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.CheckEdit checkNotBalanceWeight;
        private DevExpress.XtraEditors.SpinEdit spinNotBalanceWeight;
        private DevExpress.XtraEditors.SpinEdit spinReverseMoreDirectWeightSO;
        private DevExpress.XtraEditors.SpinEdit spinReverseMoreDirectWeightGVS;
        private DevExpress.XtraEditors.CheckEdit checkReverceMoreDirectWeightSO;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.Utils.Layout.TablePanel tablePanel1;
        private DevExpress.XtraEditors.SpinEdit spinTimeWork;
        private DevExpress.XtraEditors.CheckEdit checkMinusAnyChannelWeight;
        private DevExpress.XtraEditors.CheckEdit checkMinusThermalEnergyConsumedTS;
        private DevExpress.XtraEditors.CheckEdit checkMinusThermalEnergyConsumedSO;
        private DevExpress.XtraEditors.CheckEdit checkMinusThermalEnergyConsumedGVS;
        private DevExpress.XtraEditors.CheckEdit checkBadData;
        private DevExpress.XtraEditors.CheckEdit checkOutOfTemperatureGraph;
        private DevExpress.XtraTab.XtraTabPage pageOutOfAvgDay;
        private VspDataControlAnalysisSettingsOutOfAvg outOfAvgDayControl;
        private DevExpress.XtraTab.XtraTabPage pageDischarge;
        private VspDataControlAnalysisSettingsDischarge dischargeControl;
        private DevExpress.XtraTab.XtraTabPage pageLeak;
        private VspDataControlAnalysisSettingsLeak leakControl;
        private DevExpress.XtraTab.XtraTabPage pageNullMass;
        private AnalysisNullMassSettings analysisNullMassSettings;
    }
}
