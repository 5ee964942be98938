namespace ObvaTo.Forms
	{
	partial class VspReportCalcControl
		{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
			{
			if(disposing && (components != null))
				{
				components.Dispose();
				}
			base.Dispose(disposing);
			}

		#region Component Designer generated code

		private void InitializeComponent()
			{
			this.groupMain = new DevExpress.XtraEditors.GroupControl();
			this.panelLosses = new DevExpress.XtraEditors.PanelControl();
			this.checkEnableLosses = new DevExpress.XtraEditors.CheckEdit();
			this.panelTimeWork = new DevExpress.XtraEditors.PanelControl();
			this.labTimeWork = new DevExpress.XtraEditors.LabelControl();
			this.spinTimeWork = new DevExpress.XtraEditors.SpinEdit();
			this.panelCalcByContract = new DevExpress.XtraEditors.PanelControl();
			this.checkEnableCalcByContract = new DevExpress.XtraEditors.CheckEdit();
			this.panelAvgToPeriod = new DevExpress.XtraEditors.PanelControl();
			this.spinTimeIdleForAvgToPeriod = new DevExpress.XtraEditors.SpinEdit();
			this.checkEnableAvgToPeriod = new DevExpress.XtraEditors.CheckEdit();
			this.panelCorrection = new DevExpress.XtraEditors.PanelControl();
			this.spinTimeIdleForCorrection = new DevExpress.XtraEditors.SpinEdit();
			this.checkEnableCorrection = new DevExpress.XtraEditors.CheckEdit();
			this.panelSystem = new DevExpress.XtraEditors.PanelControl();
			this.checkSystem = new DevExpress.XtraEditors.CheckEdit();
			((System.ComponentModel.ISupportInitialize)(this.groupMain)).BeginInit();
			this.groupMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.panelLosses)).BeginInit();
			this.panelLosses.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.checkEnableLosses.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelTimeWork)).BeginInit();
			this.panelTimeWork.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinTimeWork.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelCalcByContract)).BeginInit();
			this.panelCalcByContract.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.checkEnableCalcByContract.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelAvgToPeriod)).BeginInit();
			this.panelAvgToPeriod.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinTimeIdleForAvgToPeriod.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEnableAvgToPeriod.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelCorrection)).BeginInit();
			this.panelCorrection.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinTimeIdleForCorrection.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEnableCorrection.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelSystem)).BeginInit();
			this.panelSystem.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.checkSystem.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// groupMain
			// 
			this.groupMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupMain.Controls.Add(this.panelLosses);
			this.groupMain.Controls.Add(this.panelTimeWork);
			this.groupMain.Controls.Add(this.panelCalcByContract);
			this.groupMain.Controls.Add(this.panelAvgToPeriod);
			this.groupMain.Controls.Add(this.panelCorrection);
			this.groupMain.Controls.Add(this.panelSystem);
			this.groupMain.Location = new System.Drawing.Point(3, 3);
			this.groupMain.Name = "groupMain";
			this.groupMain.Size = new System.Drawing.Size(490, 190);
			this.groupMain.TabIndex = 0;
			this.groupMain.Text = "Расчет потребления тепла и горячей воды";
			// 
			// panelLosses
			// 
			this.panelLosses.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelLosses.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelLosses.Controls.Add(this.checkEnableLosses);
			this.panelLosses.Location = new System.Drawing.Point(14, 53);
			this.panelLosses.Name = "panelLosses";
			this.panelLosses.Size = new System.Drawing.Size(456, 20);
			this.panelLosses.TabIndex = 1;
			// 
			// checkEnableLosses
			// 
			this.checkEnableLosses.Location = new System.Drawing.Point(0, 0);
			this.checkEnableLosses.Name = "checkEnableLosses";
			this.checkEnableLosses.Properties.AutoWidth = true;
			this.checkEnableLosses.Properties.Caption = "Учитывать тепловые потери";
			this.checkEnableLosses.Size = new System.Drawing.Size(171, 19);
			this.checkEnableLosses.TabIndex = 0;
			// 
			// panelTimeWork
			// 
			this.panelTimeWork.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelTimeWork.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelTimeWork.Controls.Add(this.labTimeWork);
			this.panelTimeWork.Controls.Add(this.spinTimeWork);
			this.panelTimeWork.Location = new System.Drawing.Point(14, 157);
			this.panelTimeWork.Name = "panelTimeWork";
			this.panelTimeWork.Size = new System.Drawing.Size(456, 20);
			this.panelTimeWork.TabIndex = 5;
			// 
			// labTimeWork
			// 
			this.labTimeWork.Location = new System.Drawing.Point(0, 3);
			this.labTimeWork.Name = "labTimeWork";
			this.labTimeWork.Size = new System.Drawing.Size(287, 13);
			this.labTimeWork.TabIndex = 0;
			this.labTimeWork.Text = "Рассчитывать средние значения при Tраб не менее, дн.:";
			// 
			// spinTimeWork
			// 
			this.spinTimeWork.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.spinTimeWork.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.spinTimeWork.Location = new System.Drawing.Point(356, 0);
			this.spinTimeWork.Name = "spinTimeWork";
			this.spinTimeWork.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinTimeWork.Properties.IsFloatValue = false;
			this.spinTimeWork.Properties.Mask.EditMask = "N00";
			this.spinTimeWork.Properties.MaxValue = new decimal(new int[] {
            31,
            0,
            0,
            0});
			this.spinTimeWork.Size = new System.Drawing.Size(100, 20);
			this.spinTimeWork.TabIndex = 1;
			// 
			// panelCalcByContract
			// 
			this.panelCalcByContract.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelCalcByContract.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelCalcByContract.Controls.Add(this.checkEnableCalcByContract);
			this.panelCalcByContract.Location = new System.Drawing.Point(14, 131);
			this.panelCalcByContract.Name = "panelCalcByContract";
			this.panelCalcByContract.Size = new System.Drawing.Size(456, 20);
			this.panelCalcByContract.TabIndex = 4;
			// 
			// checkEnableCalcByContract
			// 
			this.checkEnableCalcByContract.Location = new System.Drawing.Point(0, 0);
			this.checkEnableCalcByContract.Name = "checkEnableCalcByContract";
			this.checkEnableCalcByContract.Properties.AutoWidth = true;
			this.checkEnableCalcByContract.Properties.Caption = "Рассчитывать по договорным нагрузкам";
			this.checkEnableCalcByContract.Size = new System.Drawing.Size(229, 19);
			this.checkEnableCalcByContract.TabIndex = 0;
			// 
			// panelAvgToPeriod
			// 
			this.panelAvgToPeriod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelAvgToPeriod.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelAvgToPeriod.Controls.Add(this.spinTimeIdleForAvgToPeriod);
			this.panelAvgToPeriod.Controls.Add(this.checkEnableAvgToPeriod);
			this.panelAvgToPeriod.Location = new System.Drawing.Point(14, 105);
			this.panelAvgToPeriod.Name = "panelAvgToPeriod";
			this.panelAvgToPeriod.Size = new System.Drawing.Size(456, 20);
			this.panelAvgToPeriod.TabIndex = 3;
			// 
			// spinTimeIdleForAvgToPeriod
			// 
			this.spinTimeIdleForAvgToPeriod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.spinTimeIdleForAvgToPeriod.EditValue = new decimal(new int[] {
            30,
            0,
            0,
            0});
			this.spinTimeIdleForAvgToPeriod.Location = new System.Drawing.Point(356, 0);
			this.spinTimeIdleForAvgToPeriod.Name = "spinTimeIdleForAvgToPeriod";
			this.spinTimeIdleForAvgToPeriod.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinTimeIdleForAvgToPeriod.Properties.IsFloatValue = false;
			this.spinTimeIdleForAvgToPeriod.Properties.Mask.EditMask = "N00";
			this.spinTimeIdleForAvgToPeriod.Properties.MaxValue = new decimal(new int[] {
            31,
            0,
            0,
            0});
			this.spinTimeIdleForAvgToPeriod.Size = new System.Drawing.Size(100, 20);
			this.spinTimeIdleForAvgToPeriod.TabIndex = 1;
			// 
			// checkEnableAvgToPeriod
			// 
			this.checkEnableAvgToPeriod.Location = new System.Drawing.Point(0, 0);
			this.checkEnableAvgToPeriod.Name = "checkEnableAvgToPeriod";
			this.checkEnableAvgToPeriod.Properties.AutoWidth = true;
			this.checkEnableAvgToPeriod.Properties.Caption = "Рассчитывать по среднему при Тнш не более, дн.:";
			this.checkEnableAvgToPeriod.Size = new System.Drawing.Size(280, 19);
			this.checkEnableAvgToPeriod.TabIndex = 0;
			this.checkEnableAvgToPeriod.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
			// 
			// panelCorrection
			// 
			this.panelCorrection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelCorrection.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelCorrection.Controls.Add(this.spinTimeIdleForCorrection);
			this.panelCorrection.Controls.Add(this.checkEnableCorrection);
			this.panelCorrection.Location = new System.Drawing.Point(14, 79);
			this.panelCorrection.Name = "panelCorrection";
			this.panelCorrection.Size = new System.Drawing.Size(456, 20);
			this.panelCorrection.TabIndex = 2;
			// 
			// spinTimeIdleForCorrection
			// 
			this.spinTimeIdleForCorrection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.spinTimeIdleForCorrection.EditValue = new decimal(new int[] {
            15,
            0,
            0,
            0});
			this.spinTimeIdleForCorrection.Location = new System.Drawing.Point(356, 0);
			this.spinTimeIdleForCorrection.Name = "spinTimeIdleForCorrection";
			this.spinTimeIdleForCorrection.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinTimeIdleForCorrection.Properties.IsFloatValue = false;
			this.spinTimeIdleForCorrection.Properties.Mask.EditMask = "N00";
			this.spinTimeIdleForCorrection.Properties.MaxValue = new decimal(new int[] {
            31,
            0,
            0,
            0});
			this.spinTimeIdleForCorrection.Size = new System.Drawing.Size(100, 20);
			this.spinTimeIdleForCorrection.TabIndex = 1;
			// 
			// checkEnableCorrection
			// 
			this.checkEnableCorrection.Location = new System.Drawing.Point(0, 0);
			this.checkEnableCorrection.Name = "checkEnableCorrection";
			this.checkEnableCorrection.Properties.AutoWidth = true;
			this.checkEnableCorrection.Properties.Caption = "Использовать корректировку при Тнш не более, дн.:";
			this.checkEnableCorrection.Size = new System.Drawing.Size(294, 19);
			this.checkEnableCorrection.TabIndex = 0;
			this.checkEnableCorrection.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
			// 
			// panelSystem
			// 
			this.panelSystem.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelSystem.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelSystem.Controls.Add(this.checkSystem);
			this.panelSystem.Location = new System.Drawing.Point(14, 27);
			this.panelSystem.Name = "panelSystem";
			this.panelSystem.Size = new System.Drawing.Size(456, 20);
			this.panelSystem.TabIndex = 0;
			// 
			// checkSystem
			// 
			this.checkSystem.EditValue = true;
			this.checkSystem.Location = new System.Drawing.Point(0, 0);
			this.checkSystem.Name = "checkSystem";
			this.checkSystem.Properties.Caption = "использовать параметры системы";
			this.checkSystem.Size = new System.Drawing.Size(237, 19);
			this.checkSystem.TabIndex = 0;
			this.checkSystem.Tag = "";
			this.checkSystem.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
			// 
			// VspReportCalcControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.groupMain);
			this.Name = "VspReportCalcControl";
			this.Size = new System.Drawing.Size(496, 196);
			((System.ComponentModel.ISupportInitialize)(this.groupMain)).EndInit();
			this.groupMain.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.panelLosses)).EndInit();
			this.panelLosses.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.checkEnableLosses.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelTimeWork)).EndInit();
			this.panelTimeWork.ResumeLayout(false);
			this.panelTimeWork.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinTimeWork.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelCalcByContract)).EndInit();
			this.panelCalcByContract.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.checkEnableCalcByContract.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelAvgToPeriod)).EndInit();
			this.panelAvgToPeriod.ResumeLayout(false);
			this.panelAvgToPeriod.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinTimeIdleForAvgToPeriod.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEnableAvgToPeriod.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelCorrection)).EndInit();
			this.panelCorrection.ResumeLayout(false);
			this.panelCorrection.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinTimeIdleForCorrection.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEnableCorrection.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelSystem)).EndInit();
			this.panelSystem.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.checkSystem.Properties)).EndInit();
			this.ResumeLayout(false);
			}

		#endregion

		private DevExpress.XtraEditors.GroupControl groupMain;
		private DevExpress.XtraEditors.CheckEdit checkSystem;
		private DevExpress.XtraEditors.CheckEdit checkEnableCorrection;
		private DevExpress.XtraEditors.LabelControl labTimeWork;
		private DevExpress.XtraEditors.SpinEdit spinTimeIdleForCorrection;
		private DevExpress.XtraEditors.CheckEdit checkEnableCalcByContract;
		private DevExpress.XtraEditors.SpinEdit spinTimeWork;
		private DevExpress.XtraEditors.SpinEdit spinTimeIdleForAvgToPeriod;
		private DevExpress.XtraEditors.CheckEdit checkEnableAvgToPeriod;
		private DevExpress.XtraEditors.PanelControl panelSystem;
		private DevExpress.XtraEditors.PanelControl panelTimeWork;
		private DevExpress.XtraEditors.PanelControl panelCalcByContract;
		private DevExpress.XtraEditors.PanelControl panelAvgToPeriod;
		private DevExpress.XtraEditors.PanelControl panelCorrection;
		private DevExpress.XtraEditors.PanelControl panelLosses;
		private DevExpress.XtraEditors.CheckEdit checkEnableLosses;
		}
	}
