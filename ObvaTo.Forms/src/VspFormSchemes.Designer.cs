namespace ObvaTo.Forms
{
	partial class VspFormSchemes
	{
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormSchemes));
            this.gridSchemes = new VspDataControlSchemes();
            this.SuspendLayout();
            // 
            // gridSchemes
            // 
            this.gridSchemes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridSchemes.ExportFileName = "Document";
            this.gridSchemes.Location = new System.Drawing.Point(0, 0);
            this.gridSchemes.Name = "gridSchemes";
            this.gridSchemes.Size = new System.Drawing.Size(699, 404);
            this.gridSchemes.TabIndex = 0;
            // 
            // VspFormSchemes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(699, 404);
            this.Controls.Add(this.gridSchemes);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormSchemes.IconOptions.Icon")));
            this.IconOptions.Image = global::ObvaTo.Forms.Properties.Resources.Scheme;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspFormSchemes";
            this.Text = "Схемы подключения";
            this.ResumeLayout(false);
		}
		
		private VspDataControlSchemes gridSchemes;
	}
}
