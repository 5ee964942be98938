using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
	partial class ItemViewerTbl
	{
		private System.ComponentModel.IContainer components = null;
		internal VspSymbolScheme VspSymbolScheme;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItemViewerTbl));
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
			this.VspSymbolScheme.Name = "VspSymbolScheme";
			this.VspSymbolScheme.Size = new System.Drawing.Size(912, 693);
			this.VspSymbolScheme.SQLConnectionString = "";
			this.VspSymbolScheme.TabIndex = 11;
			this.VspSymbolScheme.UseGrid = false;
			this.VspSymbolScheme.RightClickItem += new VspSymbolScheme.SelectedItemChangedEventHandler(this.VspSymbolScheme_RightClickItem);
			// 
			// ItemViewerTbl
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
			this.Name = "ItemViewerTbl";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Таблица";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ItemViewerTbl_FormClosed);
			this.Resize += new System.EventHandler(this.ItemViewerTbl_Resize);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
