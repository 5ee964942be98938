namespace ObvaTo.Forms {
  partial class SchemaItemGrphObj {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.GrphObjBox = new System.Windows.Forms.Panel();
      this.SuspendLayout();
      // 
      // ElemTextBox
      // 
      this.ElemTextBox.AutoEllipsis = true;
      this.ElemTextBox.BackColor = System.Drawing.Color.Transparent;
      this.ElemTextBox.ForeColor = System.Drawing.Color.Gray;
      this.ElemTextBox.Location = new System.Drawing.Point(26, 20);
      this.ElemTextBox.Visible = false;
      // 
      // GrphObjBox
      // 
      this.GrphObjBox.Location = new System.Drawing.Point(0, 5);
      this.GrphObjBox.MinimumSize = new System.Drawing.Size(5, 5);
      this.GrphObjBox.Name = "GrphObjBox";
      this.GrphObjBox.Size = new System.Drawing.Size(51, 51);
      this.GrphObjBox.TabIndex = 10;
      this.GrphObjBox.Click += new System.EventHandler(this.ChildElement_Click);
      this.GrphObjBox.Paint += new System.Windows.Forms.PaintEventHandler(this.GrphObjBox_Paint);
      this.GrphObjBox.DoubleClick += new System.EventHandler(this.ChildElement_DoubleClick);
      this.GrphObjBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ChildElement_MouseClick);
      this.GrphObjBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ChildElement_MouseDown);
      this.GrphObjBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ChildElement_MouseMove);
      this.GrphObjBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ChildElement_MouseUp);
      // 
      // SchemaItemGrphObj
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96.0F, 96.0F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.GrphObjBox);
      this.Name = "SchemaItemGrphObj";
      this.Size = new System.Drawing.Size(53, 53);
      this.BackColorChanged += new System.EventHandler(this.SchemaItemGrphObj_BackColorChanged);
      this.VisibleChanged += new System.EventHandler(this.SchemaItemGrphObj_VisibleChanged);
      this.Resize += new System.EventHandler(this.SchemaItemGrphObj_Resize);
      this.Controls.SetChildIndex(this.GrphObjBox, 0);
      this.Controls.SetChildIndex(this.ElemTextBox, 0);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Panel GrphObjBox;

  }
}
