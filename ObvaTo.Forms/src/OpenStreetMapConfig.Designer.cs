namespace ObvaTo.Forms
{
    partial class OpenStreetMapConfig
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
            this.textRefer = new DevExpress.XtraEditors.TextEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.textUserAgent = new DevExpress.XtraEditors.TextEdit();
            this.label = new DevExpress.XtraEditors.LabelControl();
            this.textDiskExpireTimeDays = new DevExpress.XtraEditors.TextEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.textMemoryLimit = new DevExpress.XtraEditors.TextEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.textDiskLimit = new DevExpress.XtraEditors.TextEdit();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.textRefer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textUserAgent.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textDiskExpireTimeDays.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textMemoryLimit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textDiskLimit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // textRefer
            // 
            this.textRefer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textRefer.Location = new System.Drawing.Point(146, 15);
            this.textRefer.Name = "textRefer";
            this.textRefer.Size = new System.Drawing.Size(229, 20);
            this.textRefer.TabIndex = 3;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(14, 18);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(42, 13);
            this.labelControl3.TabIndex = 7;
            this.labelControl3.Text = "Ссылка:";
            // 
            // textUserAgent
            // 
            this.textUserAgent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textUserAgent.Location = new System.Drawing.Point(146, 45);
            this.textUserAgent.Name = "textUserAgent";
            this.textUserAgent.Size = new System.Drawing.Size(229, 20);
            this.textUserAgent.TabIndex = 4;
            // 
            // label
            // 
            this.label.Location = new System.Drawing.Point(14, 48);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(61, 13);
            this.label.TabIndex = 9;
            this.label.Text = "Имя агента:";
            // 
            // textDiskExpireTimeDays
            // 
            this.textDiskExpireTimeDays.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textDiskExpireTimeDays.Location = new System.Drawing.Point(146, 76);
            this.textDiskExpireTimeDays.Name = "textDiskExpireTimeDays";
            this.textDiskExpireTimeDays.Size = new System.Drawing.Size(79, 20);
            this.textDiskExpireTimeDays.TabIndex = 5;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(14, 79);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(80, 13);
            this.labelControl1.TabIndex = 11;
            this.labelControl1.Text = "Срок действия:";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(234, 79);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(25, 13);
            this.labelControl2.TabIndex = 13;
            this.labelControl2.Text = "дней";
            // 
            // textMemoryLimit
            // 
            this.textMemoryLimit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textMemoryLimit.Location = new System.Drawing.Point(146, 105);
            this.textMemoryLimit.Name = "textMemoryLimit";
            this.textMemoryLimit.Size = new System.Drawing.Size(79, 20);
            this.textMemoryLimit.TabIndex = 6;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(14, 108);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(78, 13);
            this.labelControl4.TabIndex = 14;
            this.labelControl4.Text = "Размер памяти:";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(234, 108);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(14, 13);
            this.labelControl5.TabIndex = 16;
            this.labelControl5.Text = "Мб";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(234, 136);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(14, 13);
            this.labelControl6.TabIndex = 19;
            this.labelControl6.Text = "Мб";
            // 
            // textDiskLimit
            // 
            this.textDiskLimit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textDiskLimit.Location = new System.Drawing.Point(146, 133);
            this.textDiskLimit.Name = "textDiskLimit";
            this.textDiskLimit.Size = new System.Drawing.Size(79, 20);
            this.textDiskLimit.TabIndex = 7;
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(14, 136);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(72, 13);
            this.labelControl7.TabIndex = 17;
            this.labelControl7.Text = "Размер диска:";
            // 
            // OpenStreetMapConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.labelControl6);
            this.Controls.Add(this.textDiskLimit);
            this.Controls.Add(this.labelControl7);
            this.Controls.Add(this.labelControl5);
            this.Controls.Add(this.textMemoryLimit);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.textDiskExpireTimeDays);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.textUserAgent);
            this.Controls.Add(this.label);
            this.Controls.Add(this.textRefer);
            this.Controls.Add(this.labelControl3);
            this.Name = "OpenStreetMapConfig";
            this.Size = new System.Drawing.Size(440, 200);
            ((System.ComponentModel.ISupportInitialize)(this.textRefer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textUserAgent.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textDiskExpireTimeDays.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textMemoryLimit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textDiskLimit.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.TextEdit textRefer;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.TextEdit textUserAgent;
        private DevExpress.XtraEditors.LabelControl label;
        private DevExpress.XtraEditors.TextEdit textDiskExpireTimeDays;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.TextEdit textMemoryLimit;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.TextEdit textDiskLimit;
        private DevExpress.XtraEditors.LabelControl labelControl7;
    }
}
