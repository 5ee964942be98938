using System.ComponentModel;

namespace ObvaTo.Forms
{
    partial class SchemaItemEditorButValue
    {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Обязательный метод для поддержки конструктора - не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.ElemSchemaItemEditorLabel = new SchemaItemEditorLabel();
            this.ElemLegend = new DevExpress.XtraEditors.LabelControl();
            this.CheckAllowSave = new DevExpress.XtraEditors.CheckEdit();
            this.CheckAllowAck = new DevExpress.XtraEditors.CheckEdit();
            this.UpDownBitNumberText = new DevExpress.XtraEditors.LabelControl();
            this.UpDownBitNumber = new DevExpress.XtraEditors.SpinEdit();
            this.groupBox1 = new DevExpress.XtraEditors.GroupControl();
            this.textChanelNumber = new DevExpress.XtraEditors.TextEdit();
            this.LabelChanelNumber = new DevExpress.XtraEditors.LabelControl();
            this.ButRemoveLinkParam = new DevExpress.XtraEditors.SimpleButton();
            this.LinkParamName = new DevExpress.XtraEditors.TextEdit();
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.CheckAllowSave.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckAllowAck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownBitNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textChanelNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LinkParamName.Properties)).BeginInit();
            this.SuspendLayout();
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
            // ElemLegend
            // 
            this.ElemLegend.AutoEllipsis = true;
            this.ElemLegend.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.ElemLegend.Location = new System.Drawing.Point(3, 508);
            this.ElemLegend.Name = "ElemLegend";
            this.ElemLegend.Size = new System.Drawing.Size(104, 15);
            this.ElemLegend.TabIndex = 2;
            this.ElemLegend.Text = "Стили отображения";
            this.ElemLegend.Click += new System.EventHandler(this.ElemLegend_Click);
            // 
            // CheckAllowSave
            // 
            this.CheckAllowSave.Location = new System.Drawing.Point(5, 132);
            this.CheckAllowSave.Name = "CheckAllowSave";
            this.CheckAllowSave.Properties.AutoWidth = true;
            this.CheckAllowSave.Properties.Caption = "Разрешить сохранение";
            this.CheckAllowSave.Size = new System.Drawing.Size(140, 20);
            this.CheckAllowSave.TabIndex = 1;
            this.CheckAllowSave.Visible = false;
            this.CheckAllowSave.CheckedChanged += new System.EventHandler(this.SaveChanges);
            // 
            // CheckAllowAck
            // 
            this.CheckAllowAck.Location = new System.Drawing.Point(5, 83);
            this.CheckAllowAck.Name = "CheckAllowAck";
            this.CheckAllowAck.Properties.AutoWidth = true;
            this.CheckAllowAck.Properties.Caption = "Разрешить подтверждение";
            this.CheckAllowAck.Size = new System.Drawing.Size(163, 20);
            this.CheckAllowAck.TabIndex = 2;
            this.CheckAllowAck.CheckedChanged += new System.EventHandler(this.SaveChanges);
            // 
            // UpDownBitNumberText
            // 
            this.UpDownBitNumberText.Location = new System.Drawing.Point(5, 108);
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
            this.UpDownBitNumber.Location = new System.Drawing.Point(50, 106);
            this.UpDownBitNumber.Name = "UpDownBitNumber";
            this.UpDownBitNumber.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton((DevExpress.XtraEditors.Controls.ButtonPredefines)(-7))});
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
            // groupBox1
            // 
            this.groupBox1.AutoSize = true;
            this.groupBox1.Controls.Add(this.textChanelNumber);
            this.groupBox1.Controls.Add(this.LabelChanelNumber);
            this.groupBox1.Controls.Add(this.ButRemoveLinkParam);
            this.groupBox1.Controls.Add(this.LinkParamName);
            this.groupBox1.Controls.Add(this.CheckAllowAck);
            this.groupBox1.Controls.Add(this.UpDownBitNumberText);
            this.groupBox1.Controls.Add(this.UpDownBitNumber);
            this.groupBox1.Controls.Add(this.CheckAllowSave);
            this.groupBox1.Location = new System.Drawing.Point(3, 345);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(355, 157);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.Text = "Дополнительные параметры";
            // 
            // textChanelNumber
            // 
            this.textChanelNumber.EditValue = "0";
            this.textChanelNumber.Location = new System.Drawing.Point(78, 52);
            this.textChanelNumber.Name = "textChanelNumber";
            this.textChanelNumber.Size = new System.Drawing.Size(70, 20);
            this.textChanelNumber.TabIndex = 12;
            this.textChanelNumber.Leave += new System.EventHandler(this.SaveChanges);
            // 
            // LabelChanelNumber
            // 
            this.LabelChanelNumber.Location = new System.Drawing.Point(5, 55);
            this.LabelChanelNumber.Name = "LabelChanelNumber";
            this.LabelChanelNumber.Size = new System.Drawing.Size(35, 13);
            this.LabelChanelNumber.TabIndex = 11;
            this.LabelChanelNumber.Text = "Канал:";
            // 
            // ButRemoveLinkParam
            // 
            this.ButRemoveLinkParam.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ButRemoveLinkParam.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.ToolStripMenuItemDelete_Image;
            this.ButRemoveLinkParam.Location = new System.Drawing.Point(326, 22);
            this.ButRemoveLinkParam.Name = "ButRemoveLinkParam";
            this.ButRemoveLinkParam.Size = new System.Drawing.Size(23, 26);
            this.ButRemoveLinkParam.TabIndex = 5;
            this.ButRemoveLinkParam.Click += new System.EventHandler(this.ButRemoveLinkParam_Click);
            // 
            // LinkParamName
            // 
            this.LinkParamName.Location = new System.Drawing.Point(3, 26);
            this.LinkParamName.Name = "LinkParamName";
            this.LinkParamName.Properties.ReadOnly = true;
            this.LinkParamName.Size = new System.Drawing.Size(317, 20);
            this.LinkParamName.TabIndex = 0;
            this.LinkParamName.MouseEnter += new System.EventHandler(this.LinkParamName_MouseEnter);
            this.LinkParamName.MouseLeave += new System.EventHandler(this.LinkParamName_MouseLeave);
            // 
            // SchemaItemEditorButValue
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.ElemLegend);
            this.Controls.Add(this.ElemSchemaItemEditorLabel);
            this.Name = "SchemaItemEditorButValue";
            this.Size = new System.Drawing.Size(364, 526);
            this.VisibleChanged += new System.EventHandler(this.SchemaItemEditorButValue_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.CheckAllowSave.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckAllowAck.Properties)).EndInit();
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

        private SchemaItemEditorLabel ElemSchemaItemEditorLabel;
        private DevExpress.XtraEditors.LabelControl ElemLegend;
        private DevExpress.XtraEditors.CheckEdit CheckAllowSave;
        private DevExpress.XtraEditors.CheckEdit CheckAllowAck;
        private DevExpress.XtraEditors.LabelControl UpDownBitNumberText;
        private DevExpress.XtraEditors.SpinEdit UpDownBitNumber;
        private DevExpress.XtraEditors.GroupControl groupBox1;
        public DevExpress.XtraEditors.TextEdit LinkParamName;
        private DevExpress.Utils.ToolTipController toolTipController;
        private DevExpress.XtraEditors.SimpleButton ButRemoveLinkParam;
        private DevExpress.XtraEditors.TextEdit textChanelNumber;
        private DevExpress.XtraEditors.LabelControl LabelChanelNumber;
    }
}
