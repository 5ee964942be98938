namespace ObvaTo.Forms {
    partial class VspDataControlSystemMessageStatusGrid {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Метод поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.dsHelper = new ObvaTo.Services.DsHelper(this.components);
            this.SuspendLayout();
            // 
            // dsHelper
            // 
            this.dsHelper.Request += new ObvaTo.Services.DsHelperStartedEventHandler(this.dsHelper_Started);
            this.dsHelper.Stopped += new ObvaTo.Services.DsHelperStoppedEventHandler(this.dsHelper_Stopped);
            // 
            // VspDataControlSystemMessageStatusGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "VspDataControlSystemMessageStatusGrid";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private ObvaTo.Services.DsHelper dsHelper;
    }
}
