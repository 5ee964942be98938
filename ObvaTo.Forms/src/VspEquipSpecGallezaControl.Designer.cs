using System.Windows.Forms;

namespace ObvaTo.Forms
{
    partial class VspEquipSpecGallezaControl
    {
        /// <summary>
        /// Требуется переменная конструктора.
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
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkAllowControl = new DevExpress.XtraEditors.CheckEdit();
            this.checkOpen = new DevExpress.XtraEditors.CheckEdit();
            this.checkClose = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.checkAllowControl.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOpen.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkClose.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // checkAllowControl
            // 
            this.checkAllowControl.EditValue = true;
            this.checkAllowControl.Location = new System.Drawing.Point(13, 13);
            this.checkAllowControl.Name = "checkAllowControl";
            this.checkAllowControl.Properties.AutoWidth = true;
            this.checkAllowControl.Properties.Caption = "Автоматически устанавить положение задвижки:";
            this.checkAllowControl.Size = new System.Drawing.Size(278, 19);
            this.checkAllowControl.TabIndex = 0;
            this.checkAllowControl.Tag = "pollDataProperties";
            this.checkAllowControl.CheckedChanged += new System.EventHandler(this.checkAllowControl_CheckedChanged);
            // 
            // checkOpen
            // 
            this.checkOpen.Location = new System.Drawing.Point(35, 42);
            this.checkOpen.Name = "checkOpen";
            this.checkOpen.Properties.AutoWidth = true;
            this.checkOpen.Properties.Caption = "в состояние \"Открыто\"";
            this.checkOpen.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkOpen.Properties.RadioGroupIndex = 0;
            this.checkOpen.Size = new System.Drawing.Size(140, 19);
            this.checkOpen.TabIndex = 1;
            this.checkOpen.TabStop = false;
            // 
            // checkClose
            // 
            this.checkClose.Location = new System.Drawing.Point(35, 69);
            this.checkClose.Name = "checkClose";
            this.checkClose.Properties.AutoWidth = true;
            this.checkClose.Properties.Caption = "в состояние \"Закрыто\"";
            this.checkClose.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkClose.Properties.RadioGroupIndex = 0;
            this.checkClose.Size = new System.Drawing.Size(138, 19);
            this.checkClose.TabIndex = 2;
            this.checkClose.TabStop = false;
            // 
            // VspEquipSpecGallezaControl
            // 
            this.Controls.Add(this.checkClose);
            this.Controls.Add(this.checkOpen);
            this.Controls.Add(this.checkAllowControl);
            this.Name = "VspEquipSpecGallezaControl";
            this.Size = new System.Drawing.Size(335, 105);
            ((System.ComponentModel.ISupportInitialize)(this.checkAllowControl.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOpen.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkClose.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.CheckEdit checkAllowControl;
        private DevExpress.XtraEditors.CheckEdit checkOpen;
        private DevExpress.XtraEditors.CheckEdit checkClose;
    }
}
