namespace ObvaTo.Forms {
	partial class SchemaItemEditorGrphObjValue {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>

		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchemaItemEditorGrphObjValue));
            this.ElemLegend = new DevExpress.XtraEditors.LabelControl();
            this.CheckAllowSave = new DevExpress.XtraEditors.CheckEdit();
            this.UpDownBitNumberText = new DevExpress.XtraEditors.LabelControl();
            this.UpDownBitNumber = new DevExpress.XtraEditors.SpinEdit();
            this.ElemSchemaItemEditorGrphObj = new ObvaTo.Forms.SchemaItemEditorGrphObj();
            this.groupBox1 = new DevExpress.XtraEditors.GroupControl();
            this.textChanelNumber = new DevExpress.XtraEditors.TextEdit();
            this.LabelChanelNumber = new DevExpress.XtraEditors.LabelControl();
            this.ButRemoveLinkParam = new DevExpress.XtraEditors.SimpleButton();
            this.LinkParamName = new DevExpress.XtraEditors.TextEdit();
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.CheckAllowSave.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownBitNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textChanelNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LinkParamName.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // ElemLegend
            // 
            this.ElemLegend.AutoEllipsis = true;
            this.ElemLegend.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.ElemLegend.Location = new System.Drawing.Point(3, 664);
            this.ElemLegend.Name = "ElemLegend";
            this.ElemLegend.Size = new System.Drawing.Size(104, 15);
            this.ElemLegend.TabIndex = 2;
            this.ElemLegend.Text = "Стили отображения";
            this.ElemLegend.Click += new System.EventHandler(this.ElemLegend_Click);
            // 
            // CheckAllowSave
            // 
            this.CheckAllowSave.Location = new System.Drawing.Point(9, 109);
            this.CheckAllowSave.Name = "CheckAllowSave";
            this.CheckAllowSave.Properties.AutoWidth = true;
            this.CheckAllowSave.Properties.Caption = "Разрешить сохранение";
            this.CheckAllowSave.Size = new System.Drawing.Size(140, 20);
            this.CheckAllowSave.TabIndex = 2;
            this.CheckAllowSave.Visible = false;
            this.CheckAllowSave.CheckedChanged += new System.EventHandler(this.SaveChanges);
            // 
            // UpDownBitNumberText
            // 
            this.UpDownBitNumberText.Location = new System.Drawing.Point(9, 86);
            this.UpDownBitNumberText.Name = "UpDownBitNumberText";
            this.UpDownBitNumberText.Size = new System.Drawing.Size(34, 13);
            this.UpDownBitNumberText.TabIndex = 3;
            this.UpDownBitNumberText.Text = "Бит №";
            // 
            // UpDownBitNumber
            // 
            this.UpDownBitNumber.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.UpDownBitNumber.Location = new System.Drawing.Point(82, 83);
            this.UpDownBitNumber.Name = "UpDownBitNumber";
            this.UpDownBitNumber.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.UpDownBitNumber.Properties.Mask.EditMask = "d";
            this.UpDownBitNumber.Properties.MaxValue = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.UpDownBitNumber.Size = new System.Drawing.Size(98, 20);
            this.UpDownBitNumber.TabIndex = 4;
            this.UpDownBitNumber.ValueChanged += new System.EventHandler(this.SaveChanges);
            // 
            // ElemSchemaItemEditorGrphObj
            // 
            this.ElemSchemaItemEditorGrphObj.AutoScroll = true;
            this.ElemSchemaItemEditorGrphObj.AutoSize = true;
            this.ElemSchemaItemEditorGrphObj.Location = new System.Drawing.Point(0, 0);
            this.ElemSchemaItemEditorGrphObj.Name = "ElemSchemaItemEditorGrphObj";
            this.ElemSchemaItemEditorGrphObj.SchemaItem = null;
            this.ElemSchemaItemEditorGrphObj.Size = new System.Drawing.Size(364, 510);
            this.ElemSchemaItemEditorGrphObj.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.AutoSize = true;
            this.groupBox1.Controls.Add(this.textChanelNumber);
            this.groupBox1.Controls.Add(this.LabelChanelNumber);
            this.groupBox1.Controls.Add(this.ButRemoveLinkParam);
            this.groupBox1.Controls.Add(this.LinkParamName);
            this.groupBox1.Controls.Add(this.CheckAllowSave);
            this.groupBox1.Controls.Add(this.UpDownBitNumber);
            this.groupBox1.Controls.Add(this.UpDownBitNumberText);
            this.groupBox1.Location = new System.Drawing.Point(3, 516);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(355, 142);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.Text = "Дополнительные параметры";
            // 
            // textChanelNumber
            // 
            this.textChanelNumber.EditValue = "0";
            this.textChanelNumber.Location = new System.Drawing.Point(82, 52);
            this.textChanelNumber.Name = "textChanelNumber";
            this.textChanelNumber.Size = new System.Drawing.Size(70, 20);
            this.textChanelNumber.TabIndex = 14;
            this.textChanelNumber.Leave += new System.EventHandler(this.SaveChanges);
            // 
            // LabelChanelNumber
            // 
            this.LabelChanelNumber.Location = new System.Drawing.Point(9, 55);
            this.LabelChanelNumber.Name = "LabelChanelNumber";
            this.LabelChanelNumber.Size = new System.Drawing.Size(35, 13);
            this.LabelChanelNumber.TabIndex = 13;
            this.LabelChanelNumber.Text = "Канал:";
            // 
            // ButRemoveLinkParam
            // 
            this.ButRemoveLinkParam.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ButRemoveLinkParam.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ButRemoveLinkParam.ImageOptions.Image")));
            this.ButRemoveLinkParam.Location = new System.Drawing.Point(329, 26);
            this.ButRemoveLinkParam.Name = "ButRemoveLinkParam";
            this.ButRemoveLinkParam.Size = new System.Drawing.Size(23, 26);
            this.ButRemoveLinkParam.TabIndex = 1;
            this.ButRemoveLinkParam.Text = "...";
            this.ButRemoveLinkParam.Click += new System.EventHandler(this.ButRemoveLinkParam_Click);
            this.ButRemoveLinkParam.MouseEnter += new System.EventHandler(this.ButRemoveLinkParam_MouseEnter);
            this.ButRemoveLinkParam.MouseLeave += new System.EventHandler(this.ButRemoveLinkParam_MouseLeave);
            // 
            // LinkParamName
            // 
            this.LinkParamName.Location = new System.Drawing.Point(6, 26);
            this.LinkParamName.Name = "LinkParamName";
            this.LinkParamName.Properties.ReadOnly = true;
            this.LinkParamName.Size = new System.Drawing.Size(317, 20);
            this.LinkParamName.TabIndex = 0;
            this.LinkParamName.MouseEnter += new System.EventHandler(this.LinkParamName_MouseEnter);
            this.LinkParamName.MouseLeave += new System.EventHandler(this.LinkParamName_MouseLeave);
            // 
            // SchemaItemEditorGrphObjValue
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.ElemSchemaItemEditorGrphObj);
            this.Controls.Add(this.ElemLegend);
            this.Name = "SchemaItemEditorGrphObjValue";
            this.Size = new System.Drawing.Size(364, 688);
            this.VisibleChanged += new System.EventHandler(this.SchemaItemEditorSimpleGrphObjValue_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.CheckAllowSave.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownBitNumber.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textChanelNumber.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LinkParamName.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private DevExpress.XtraEditors.LabelControl ElemLegend;
		private DevExpress.XtraEditors.CheckEdit CheckAllowSave;
		private DevExpress.XtraEditors.LabelControl UpDownBitNumberText;
		private DevExpress.XtraEditors.SpinEdit UpDownBitNumber;
		private ObvaTo.Forms.SchemaItemEditorGrphObj ElemSchemaItemEditorGrphObj;
		private DevExpress.XtraEditors.GroupControl groupBox1;
		private DevExpress.Utils.ToolTipController toolTipController;
		private DevExpress.XtraEditors.SimpleButton ButRemoveLinkParam;
		public DevExpress.XtraEditors.TextEdit LinkParamName;
		private DevExpress.XtraEditors.TextEdit textChanelNumber;
		private DevExpress.XtraEditors.LabelControl LabelChanelNumber;
	}
}
