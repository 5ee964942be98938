namespace ObvaTo.Forms
{
	partial class VspFormSets
	{
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormSets));
			this.gridSets = new ObvaTo.Forms.VspDataControlSetsGrid();
			this.SuspendLayout();
			// 
			// gridSets
			// 
			this.gridSets.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridSets.ExportFileName = "Document";
			this.gridSets.Filter = null;
			this.gridSets.Location = new System.Drawing.Point(0, 0);
			this.gridSets.LookAndFeel.UseDefaultLookAndFeel = false;
			this.gridSets.LookAndFeel.UseWindowsXPTheme = true;
			this.gridSets.Name = "gridSets";
			this.gridSets.Size = new System.Drawing.Size(800, 450);
			this.gridSets.TabIndex = 0;
			this.gridSets.ItemGet += new System.EventHandler<ObvaTo.Forms.VspDataControlItemGetEventArgs>(this.gridSets_ItemGet);
			// 
			// VspFormSets
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(800, 450);
			this.Controls.Add(this.gridSets);
			this.IconOptions.Image = global::ObvaTo.Forms.Properties.Resources.EquipType_Set_16x16;
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.Name = "VspFormSets";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Наборы";
			this.ResumeLayout(false);

		}

		#endregion

		private System.ComponentModel.IContainer components;
		private VspDataControlSetsGrid gridSets;
	}
}
