namespace ObvaTo.Forms
{
    partial class VspViewPollDataInfoSettingsControl
    {
        /// <summary> 
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelPollDataStart = new DevExpress.XtraEditors.LabelControl();
            this.comboPollDataDepthType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.spinPollDataDepth = new DevExpress.XtraEditors.SpinEdit();
            this.depthDateStart = new ObvaTo.Forms.VspDateEdit();
            this.group = new DevExpress.XtraEditors.GroupControl();
            this.depthCheckEnd = new DevExpress.XtraEditors.CheckEdit();
            this.checkSystem = new DevExpress.XtraEditors.CheckEdit();
            this.depthDateEnd = new ObvaTo.Forms.VspDateEdit();
            ((System.ComponentModel.ISupportInitialize)(this.comboPollDataDepthType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinPollDataDepth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.depthDateStart.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.depthDateStart.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.group)).BeginInit();
            this.group.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.depthCheckEnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSystem.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.depthDateEnd.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.depthDateEnd.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(326, 30);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(17, 13);
            this.labelControl1.TabIndex = 7;
            this.labelControl1.Tag = "properties";
            this.labelControl1.Text = "дн.";
            this.labelControl1.Visible = false;
            // 
            // labelPollDataStart
            // 
            this.labelPollDataStart.Location = new System.Drawing.Point(16, 56);
            this.labelPollDataStart.Name = "labelPollDataStart";
            this.labelPollDataStart.Size = new System.Drawing.Size(124, 13);
            this.labelPollDataStart.TabIndex = 1;
            this.labelPollDataStart.Tag = "properties";
            this.labelPollDataStart.Text = "Диапазон отображения:";
            // 
            // comboPollDataDepthType
            // 
            this.comboPollDataDepthType.EditValue = "на глубину";
            this.comboPollDataDepthType.Location = new System.Drawing.Point(146, 53);
            this.comboPollDataDepthType.Name = "comboPollDataDepthType";
            this.comboPollDataDepthType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboPollDataDepthType.Properties.Items.AddRange(new object[] {
            "на глубину",
            "с даты"});
            this.comboPollDataDepthType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboPollDataDepthType.Size = new System.Drawing.Size(105, 20);
            this.comboPollDataDepthType.TabIndex = 2;
            this.comboPollDataDepthType.Tag = "properties";
            this.comboPollDataDepthType.SelectedIndexChanged += new System.EventHandler(this.comboPollDataDepthType_SelectedIndexChanged);
            // 
            // spinPollDataDepth
            // 
            this.spinPollDataDepth.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinPollDataDepth.Location = new System.Drawing.Point(251, 27);
            this.spinPollDataDepth.Name = "spinPollDataDepth";
            this.spinPollDataDepth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinPollDataDepth.Properties.IsFloatValue = false;
            this.spinPollDataDepth.Properties.Mask.EditMask = "N00";
            this.spinPollDataDepth.Properties.MaxValue = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.spinPollDataDepth.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinPollDataDepth.Size = new System.Drawing.Size(61, 20);
            this.spinPollDataDepth.TabIndex = 6;
            this.spinPollDataDepth.Tag = "properties";
            this.spinPollDataDepth.Visible = false;
            // 
            // depthDateStart
            // 
            this.depthDateStart.EditValue = null;
            this.depthDateStart.Location = new System.Drawing.Point(265, 53);
            this.depthDateStart.Name = "depthDateStart";
            this.depthDateStart.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.depthDateStart.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.depthDateStart.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.depthDateStart.Size = new System.Drawing.Size(92, 20);
            this.depthDateStart.TabIndex = 3;
            this.depthDateStart.Tag = "properties";
            // 
            // group
            // 
            this.group.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.group.Controls.Add(this.depthCheckEnd);
            this.group.Controls.Add(this.checkSystem);
            this.group.Controls.Add(this.labelPollDataStart);
            this.group.Controls.Add(this.labelControl1);
            this.group.Controls.Add(this.depthDateEnd);
            this.group.Controls.Add(this.depthDateStart);
            this.group.Controls.Add(this.spinPollDataDepth);
            this.group.Controls.Add(this.comboPollDataDepthType);
            this.group.Location = new System.Drawing.Point(0, 0);
            this.group.Name = "group";
            this.group.Size = new System.Drawing.Size(515, 87);
            this.group.TabIndex = 0;
            this.group.Text = "Индикация наличия собранных данных";
            // 
            // depthCheckEnd
            // 
            this.depthCheckEnd.Location = new System.Drawing.Point(365, 54);
            this.depthCheckEnd.Name = "depthCheckEnd";
            this.depthCheckEnd.Properties.AutoWidth = true;
            this.depthCheckEnd.Properties.Caption = "по:";
            this.depthCheckEnd.Size = new System.Drawing.Size(36, 17);
            this.depthCheckEnd.TabIndex = 4;
            this.depthCheckEnd.Tag = "properties";
            this.depthCheckEnd.CheckedChanged += new System.EventHandler(this.checkSystem_CheckedChanged);
            // 
            // checkSystem
            // 
            this.checkSystem.EditValue = true;
            this.checkSystem.Location = new System.Drawing.Point(14, 27);
            this.checkSystem.Name = "checkSystem";
            this.checkSystem.Properties.Caption = "использовать параметры системы";
            this.checkSystem.Size = new System.Drawing.Size(221, 17);
            this.checkSystem.TabIndex = 0;
            this.checkSystem.Tag = "";
            this.checkSystem.CheckedChanged += new System.EventHandler(this.checkSystem_CheckedChanged);
            // 
            // depthDateEnd
            // 
            this.depthDateEnd.EditValue = null;
            this.depthDateEnd.Location = new System.Drawing.Point(407, 53);
            this.depthDateEnd.Name = "depthDateEnd";
            this.depthDateEnd.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.depthDateEnd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.depthDateEnd.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.depthDateEnd.Size = new System.Drawing.Size(92, 20);
            this.depthDateEnd.TabIndex = 5;
            this.depthDateEnd.Tag = "";
            // 
            // VspViewPollDataInfoSettingsControl
            // 
            this.Controls.Add(this.group);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspViewPollDataInfoSettingsControl";
            this.Size = new System.Drawing.Size(515, 87);
            ((System.ComponentModel.ISupportInitialize)(this.comboPollDataDepthType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinPollDataDepth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.depthDateStart.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.depthDateStart.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.group)).EndInit();
            this.group.ResumeLayout(false);
            this.group.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.depthCheckEnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSystem.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.depthDateEnd.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.depthDateEnd.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelPollDataStart;
        private DevExpress.XtraEditors.ComboBoxEdit comboPollDataDepthType;
        private DevExpress.XtraEditors.SpinEdit spinPollDataDepth;
        private VspDateEdit depthDateStart;
        private DevExpress.XtraEditors.GroupControl group;
        private DevExpress.XtraEditors.CheckEdit checkSystem;
        private VspDateEdit depthDateEnd;
        private DevExpress.XtraEditors.CheckEdit depthCheckEnd;
    }
}
