namespace ObvaTo.Forms
{
  partial class VspFormEquipsV2
  {
    private System.ComponentModel.IContainer components = null;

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
      this.gridEquips = new VspGridControlEquipsV2();
      this.SuspendLayout();
      // 
      // gridEquips
      // 
      this.gridEquips.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gridEquips.ExportFileName = "Document";
      this.gridEquips.Location = new System.Drawing.Point(0, 0);
      this.gridEquips.LookAndFeel.UseDefaultLookAndFeel = false;
      this.gridEquips.LookAndFeel.UseWindowsXPTheme = true;
      this.gridEquips.Name = "gridEquips";
      this.gridEquips.Size = new System.Drawing.Size(553, 283);
      this.gridEquips.TabIndex = 0;
      this.gridEquips.ItemGet += new System.EventHandler<VspDataControlItemGetEventArgs>(this.gridEquips_ItemGet);
      // 
      // VspFormEquipsV2
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.ClientSize = new System.Drawing.Size(553, 283);
      this.Controls.Add(this.gridEquips);
      this.IconOptions.Image = global::ObvaTo.Forms.Properties.Resources.EquipType_Common_16x16;
      this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.LookAndFeel.UseDefaultLookAndFeel = false;
      this.LookAndFeel.UseWindowsXPTheme = true;
      this.Name = "VspFormEquipsV2";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Приборы";
      this.ResumeLayout(false);
    }

    private VspGridControlEquipsV2 gridEquips;
  }
}
