using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;

namespace ObvaTo.Forms
{
    partial class ItemViewerGrph
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItemViewerGrph));
            this.VspSymbolScheme = new VspSymbolScheme();
            this.SuspendLayout();
            // 
            // VspSymbolScheme
            // 
            this.VspSymbolScheme.AutoScrollMargin = new System.Drawing.Size(5, 5);
            this.VspSymbolScheme.AutoScrollMinSize = new System.Drawing.Size(5, 5);
            this.VspSymbolScheme.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.VspSymbolScheme.Dock = System.Windows.Forms.DockStyle.Fill;
            this.VspSymbolScheme.EditMode = false;
            this.VspSymbolScheme.EquipIdType = -1;
            this.VspSymbolScheme.GridSize = 5;
            this.VspSymbolScheme.Location = new System.Drawing.Point(0, 0);
            this.VspSymbolScheme.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.VspSymbolScheme.LookAndFeel.UseDefaultLookAndFeel = false;
            this.VspSymbolScheme.LookAndFeel.UseWindowsXPTheme = true;
            this.VspSymbolScheme.Name = "VspSymbolScheme";
            this.VspSymbolScheme.Size = new System.Drawing.Size(912, 693);
            this.VspSymbolScheme.SQLConnectionString = "";
            this.VspSymbolScheme.TabIndex = 0;
            this.VspSymbolScheme.UseGrid = false;
            this.VspSymbolScheme.RightClickItem += new VspSymbolScheme.SelectedItemChangedEventHandler(this.VspSymbolScheme_RightClickItem);
            // 
            // ItemViewerGrph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(912, 693);
            this.Controls.Add(this.VspSymbolScheme);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MinimumSize = new System.Drawing.Size(500, 300);
            this.Name = "ItemViewerGrph";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "График";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ItemViewerGrph_FormClosed);
            this.Resize += new System.EventHandler(this.ItemViewerGrph_Resize);
            this.ResumeLayout(false);

        }
        #endregion

        internal VspSymbolScheme VspSymbolScheme;
    }
}
