namespace ObvaTo.Forms
{
	partial class VspDataControlReportsGrid
	{
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;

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
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.SuspendLayout();
			// 
			// VspDataControlReportsGrid
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ExportFileName = "Отчетные формы";
			this.Name = "VspDataControlReportsGrid";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
