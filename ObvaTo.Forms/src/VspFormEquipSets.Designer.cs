
namespace ObvaTo.Forms
{
    public partial class VspFormEquipSets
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

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormEquipSets));
            this.vspControlEquipSets1 = new ObvaTo.Forms.Forms.EquipSets.VspControlEquipSets();
            this.SuspendLayout();
            // 
            // vspControlEquipSets1
            // 
            this.vspControlEquipSets1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vspControlEquipSets1.ExportFileName = "Document";
            this.vspControlEquipSets1.Location = new System.Drawing.Point(0, 0);
            this.vspControlEquipSets1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.vspControlEquipSets1.LookAndFeel.UseWindowsXPTheme = true;
            this.vspControlEquipSets1.Name = "vspControlEquipSets1";
            this.vspControlEquipSets1.Size = new System.Drawing.Size(484, 261);
            this.vspControlEquipSets1.TabIndex = 0;
            // 
            // VspFormEquipSets
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(484, 261);
            this.Controls.Add(this.vspControlEquipSets1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MinimumSize = new System.Drawing.Size(500, 300);
            this.Name = "VspFormEquipSets";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Наборы прибора";
            this.ResumeLayout(false);

        }

        #endregion

        private ObvaTo.Forms.Forms.EquipSets.VspControlEquipSets vspControlEquipSets1;
    }
}
