using WinForms = System.Windows.Forms;

namespace ObvaTo.Map.RasterMap
{
    partial class RasterMapControl
    {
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
            this.components = new System.ComponentModel.Container();
            this.hScrollBar1 = new DevExpress.XtraEditors.HScrollBar();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.vScrollBar1 = new DevExpress.XtraEditors.VScrollBar();
            this.ConMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ConMenuEndEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.ConMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // hScrollBar1
            // 
            this.hScrollBar1.Anchor = ((WinForms.AnchorStyles)(((WinForms.AnchorStyles.Bottom | WinForms.AnchorStyles.Left) | WinForms.AnchorStyles.Right)));
            this.hScrollBar1.Location = new System.Drawing.Point(13, 233);
            this.hScrollBar1.Maximum = 1000;
            this.hScrollBar1.Name = "hScrollBar1";
            this.hScrollBar1.Size = new System.Drawing.Size(80, 17);
            this.hScrollBar1.SmallChange = 5;
            this.hScrollBar1.TabIndex = 0;
            this.hScrollBar1.Scroll += new WinForms.ScrollEventHandler(this.hScrollBar1_Scroll);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Anchor = ((WinForms.AnchorStyles)(((WinForms.AnchorStyles.Top | WinForms.AnchorStyles.Bottom) | WinForms.AnchorStyles.Right)));
            this.vScrollBar1.Location = new System.Drawing.Point(470, 15);
            this.vScrollBar1.Maximum = 1000;
            this.vScrollBar1.Name = "vScrollBar1";
            this.vScrollBar1.Size = new System.Drawing.Size(17, 80);
            this.vScrollBar1.SmallChange = 5;
            this.vScrollBar1.TabIndex = 1;
            this.vScrollBar1.Scroll += new WinForms.ScrollEventHandler(this.vScrollBar1_Scroll);
            // 
            // ConMenu
            // 
            this.ConMenu.Items.AddRange(new WinForms.ToolStripItem[] {
            this.ConMenuEndEdit});
            this.ConMenu.Name = "ConMenu";
            this.ConMenu.Size = new System.Drawing.Size(248, 48);
            // 
            // ConMenuEndEdit
            // 
            this.ConMenuEndEdit.Name = "ConMenuEndEdit";
            this.ConMenuEndEdit.Size = new System.Drawing.Size(247, 22);
            this.ConMenuEndEdit.Text = "Завершить редактирование";
            // 
            // RasterMapControl
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.vScrollBar1);
            this.Controls.Add(this.hScrollBar1);
            this.Name = "RasterMapControl";
            this.Size = new System.Drawing.Size(500, 300);
            this.ConMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraEditors.HScrollBar hScrollBar1;
        private WinForms.Timer timer1;
        private DevExpress.XtraEditors.VScrollBar vScrollBar1;
        public WinForms.ContextMenuStrip ConMenu;
        public WinForms.ToolStripMenuItem ConMenuEndEdit;
    }
}
