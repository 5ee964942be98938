namespace ObvaTo.Forms
{
  partial class VspFormAddress
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose ( bool disposing )
    {
      if ( disposing && ( components != null ) )
      {
        components.Dispose ();
      }
      base.Dispose ( disposing );
    }

    private void InitializeComponent ()
    {
      this.butOk = new DevExpress.XtraEditors.SimpleButton ();
      this.butCancel = new DevExpress.XtraEditors.SimpleButton ();
      this.groupCommon = new DevExpress.XtraEditors.GroupControl ();
      this.checkHidden = new DevExpress.XtraEditors.CheckEdit ();
      this.groupHouse = new DevExpress.XtraEditors.GroupControl ();
      this.textBuilding = new DevExpress.XtraEditors.TextEdit ();
      this.labelControl3 = new DevExpress.XtraEditors.LabelControl ();
      this.textNote = new DevExpress.XtraEditors.TextEdit ();
      this.labelControl4 = new DevExpress.XtraEditors.LabelControl ();
      this.textLetter = new DevExpress.XtraEditors.TextEdit ();
      this.labelControl2 = new DevExpress.XtraEditors.LabelControl ();
      this.textConstruction = new DevExpress.XtraEditors.TextEdit ();
      this.labelControl5 = new DevExpress.XtraEditors.LabelControl ();
      this.labelControl6 = new DevExpress.XtraEditors.LabelControl ();
      this.textNumber = new DevExpress.XtraEditors.TextEdit ();
      this.groupName = new DevExpress.XtraEditors.GroupControl ();
      this.textName = new DevExpress.XtraEditors.TextEdit ();
      this.labelControl1 = new DevExpress.XtraEditors.LabelControl ();
      this.panelControl2 = new DevExpress.XtraEditors.PanelControl ();
      ( (System.ComponentModel.ISupportInitialize)( this.groupCommon ) ).BeginInit ();
      this.groupCommon.SuspendLayout ();
      ( (System.ComponentModel.ISupportInitialize)( this.checkHidden.Properties ) ).BeginInit ();
      ( (System.ComponentModel.ISupportInitialize)( this.groupHouse ) ).BeginInit ();
      this.groupHouse.SuspendLayout ();
      ( (System.ComponentModel.ISupportInitialize)( this.textBuilding.Properties ) ).BeginInit ();
      ( (System.ComponentModel.ISupportInitialize)( this.textNote.Properties ) ).BeginInit ();
      ( (System.ComponentModel.ISupportInitialize)( this.textLetter.Properties ) ).BeginInit ();
      ( (System.ComponentModel.ISupportInitialize)( this.textConstruction.Properties ) ).BeginInit ();
      ( (System.ComponentModel.ISupportInitialize)( this.textNumber.Properties ) ).BeginInit ();
      ( (System.ComponentModel.ISupportInitialize)( this.groupName ) ).BeginInit ();
      this.groupName.SuspendLayout ();
      ( (System.ComponentModel.ISupportInitialize)( this.textName.Properties ) ).BeginInit ();
      ( (System.ComponentModel.ISupportInitialize)( this.panelControl2 ) ).BeginInit ();
      this.panelControl2.SuspendLayout ();
      this.SuspendLayout ();
      // 
      // butOk
      // 
      this.butOk.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Save;
      this.butOk.Location = new System.Drawing.Point ( 398, 10 );
      this.butOk.Name = "butOk";
      this.butOk.Size = new System.Drawing.Size ( 100, 23 );
      this.butOk.TabIndex = 0;
      this.butOk.Text = "Сохранить";
      this.butOk.Click += new System.EventHandler ( this.butOk_Click );
      // 
      // butCancel
      // 
      this.butCancel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
      this.butCancel.Location = new System.Drawing.Point ( 504, 10 );
      this.butCancel.Name = "butCancel";
      this.butCancel.Size = new System.Drawing.Size ( 100, 23 );
      this.butCancel.TabIndex = 1;
      this.butCancel.Text = "Отмена";
      this.butCancel.Click += new System.EventHandler ( this.butCancel_Click );
      // 
      // groupCommon
      // 
      this.groupCommon.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.groupCommon.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.groupCommon.Controls.Add ( this.checkHidden );
      this.groupCommon.Location = new System.Drawing.Point ( 12, 108 );
      this.groupCommon.Name = "groupCommon";
      this.groupCommon.Size = new System.Drawing.Size ( 592, 23 );
      this.groupCommon.TabIndex = 2;
      // 
      // checkHidden
      // 
      this.checkHidden.Location = new System.Drawing.Point ( 88, 5 );
      this.checkHidden.Name = "checkHidden";
      this.checkHidden.Properties.AutoWidth = true;
      this.checkHidden.Properties.Caption = "Не отображать эту часть адреса";
      this.checkHidden.Size = new System.Drawing.Size ( 189, 17 );
      this.checkHidden.TabIndex = 0;
      // 
      // groupHouse
      // 
      this.groupHouse.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.groupHouse.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.groupHouse.Controls.Add ( this.textBuilding );
      this.groupHouse.Controls.Add ( this.labelControl3 );
      this.groupHouse.Controls.Add ( this.textNote );
      this.groupHouse.Controls.Add ( this.labelControl4 );
      this.groupHouse.Controls.Add ( this.textLetter );
      this.groupHouse.Controls.Add ( this.labelControl2 );
      this.groupHouse.Controls.Add ( this.textConstruction );
      this.groupHouse.Controls.Add ( this.labelControl5 );
      this.groupHouse.Controls.Add ( this.labelControl6 );
      this.groupHouse.Controls.Add ( this.textNumber );
      this.groupHouse.Location = new System.Drawing.Point ( 12, 45 );
      this.groupHouse.Name = "groupHouse";
      this.groupHouse.Size = new System.Drawing.Size ( 592, 51 );
      this.groupHouse.TabIndex = 1;
      // 
      // textBuilding
      // 
      this.textBuilding.Location = new System.Drawing.Point ( 220, 5 );
      this.textBuilding.Name = "textBuilding";
      this.textBuilding.Size = new System.Drawing.Size ( 80, 20 );
      this.textBuilding.TabIndex = 1;
      this.textBuilding.EditValueChanged += new System.EventHandler ( this.text_EditValueChanged );
      // 
      // labelControl3
      // 
      this.labelControl3.Location = new System.Drawing.Point ( 306, 8 );
      this.labelControl3.Name = "labelControl3";
      this.labelControl3.Size = new System.Drawing.Size ( 53, 13 );
      this.labelControl3.TabIndex = 8;
      this.labelControl3.Text = "Строение:";
      // 
      // textNote
      // 
      this.textNote.Location = new System.Drawing.Point ( 88, 31 );
      this.textNote.Name = "textNote";
      this.textNote.Size = new System.Drawing.Size ( 490, 20 );
      this.textNote.TabIndex = 4;
      this.textNote.EditValueChanged += new System.EventHandler ( this.text_EditValueChanged );
      // 
      // labelControl4
      // 
      this.labelControl4.Location = new System.Drawing.Point ( 451, 8 );
      this.labelControl4.Name = "labelControl4";
      this.labelControl4.Size = new System.Drawing.Size ( 41, 13 );
      this.labelControl4.TabIndex = 7;
      this.labelControl4.Text = "Литера:";
      // 
      // textLetter
      // 
      this.textLetter.Location = new System.Drawing.Point ( 498, 5 );
      this.textLetter.Name = "textLetter";
      this.textLetter.Size = new System.Drawing.Size ( 80, 20 );
      this.textLetter.TabIndex = 3;
      this.textLetter.EditValueChanged += new System.EventHandler ( this.text_EditValueChanged );
      // 
      // labelControl2
      // 
      this.labelControl2.Location = new System.Drawing.Point ( 174, 8 );
      this.labelControl2.Name = "labelControl2";
      this.labelControl2.Size = new System.Drawing.Size ( 40, 13 );
      this.labelControl2.TabIndex = 9;
      this.labelControl2.Text = "Корпус:";
      // 
      // textConstruction
      // 
      this.textConstruction.Location = new System.Drawing.Point ( 365, 5 );
      this.textConstruction.Name = "textConstruction";
      this.textConstruction.Size = new System.Drawing.Size ( 80, 20 );
      this.textConstruction.TabIndex = 2;
      this.textConstruction.EditValueChanged += new System.EventHandler ( this.text_EditValueChanged );
      // 
      // labelControl5
      // 
      this.labelControl5.Location = new System.Drawing.Point ( 17, 34 );
      this.labelControl5.Name = "labelControl5";
      this.labelControl5.Size = new System.Drawing.Size ( 65, 13 );
      this.labelControl5.TabIndex = 6;
      this.labelControl5.Text = "Примечание:";
      // 
      // labelControl6
      // 
      this.labelControl6.Location = new System.Drawing.Point ( 19, 8 );
      this.labelControl6.Name = "labelControl6";
      this.labelControl6.Size = new System.Drawing.Size ( 63, 13 );
      this.labelControl6.TabIndex = 10;
      this.labelControl6.Text = "Номер дома:";
      // 
      // textNumber
      // 
      this.textNumber.Location = new System.Drawing.Point ( 88, 5 );
      this.textNumber.Name = "textNumber";
      this.textNumber.Size = new System.Drawing.Size ( 80, 20 );
      this.textNumber.TabIndex = 0;
      this.textNumber.EditValueChanged += new System.EventHandler ( this.text_EditValueChanged );
      // 
      // groupName
      // 
      this.groupName.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.groupName.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.groupName.Controls.Add ( this.textName );
      this.groupName.Controls.Add ( this.labelControl1 );
      this.groupName.Location = new System.Drawing.Point ( 12, 12 );
      this.groupName.Name = "groupName";
      this.groupName.Size = new System.Drawing.Size ( 592, 25 );
      this.groupName.TabIndex = 0;
      // 
      // textName
      // 
      this.textName.Location = new System.Drawing.Point ( 88, 5 );
      this.textName.Name = "textName";
      this.textName.Size = new System.Drawing.Size ( 490, 20 );
      this.textName.TabIndex = 0;
      this.textName.EditValueChanged += new System.EventHandler ( this.text_EditValueChanged );
      // 
      // labelControl1
      // 
      this.labelControl1.Location = new System.Drawing.Point ( 5, 8 );
      this.labelControl1.Name = "labelControl1";
      this.labelControl1.Size = new System.Drawing.Size ( 77, 13 );
      this.labelControl1.TabIndex = 0;
      this.labelControl1.Text = "Наименование:";
      // 
      // panelControl2
      // 
      this.panelControl2.Controls.Add ( this.butOk );
      this.panelControl2.Controls.Add ( this.butCancel );
      this.panelControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panelControl2.Location = new System.Drawing.Point ( 0, 153 );
      this.panelControl2.Name = "panelControl2";
      this.panelControl2.Size = new System.Drawing.Size ( 616, 45 );
      this.panelControl2.TabIndex = 3;
      // 
      // VspFormAddress
      // 
      this.AcceptButton = this.butOk;
      this.AutoScaleDimensions = new System.Drawing.SizeF ( 96F, 96F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.CancelButton = this.butCancel;
      this.ClientSize = new System.Drawing.Size ( 616, 198 );
      this.Controls.Add ( this.groupCommon );
      this.Controls.Add ( this.groupHouse );
      this.Controls.Add ( this.groupName );
      this.Controls.Add ( this.panelControl2 );
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.LookAndFeel.UseDefaultLookAndFeel = false;
      this.LookAndFeel.UseWindowsXPTheme = true;
      this.MinimumSize = new System.Drawing.Size ( 400, 150 );
      this.Name = "VspFormAddress";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Адрес";
      this.Shown += new System.EventHandler ( this.VspFormAddress_Shown );
      ( (System.ComponentModel.ISupportInitialize)( this.groupCommon ) ).EndInit ();
      this.groupCommon.ResumeLayout ( false );
      this.groupCommon.PerformLayout ();
      ( (System.ComponentModel.ISupportInitialize)( this.checkHidden.Properties ) ).EndInit ();
      ( (System.ComponentModel.ISupportInitialize)( this.groupHouse ) ).EndInit ();
      this.groupHouse.ResumeLayout ( false );
      this.groupHouse.PerformLayout ();
      ( (System.ComponentModel.ISupportInitialize)( this.textBuilding.Properties ) ).EndInit ();
      ( (System.ComponentModel.ISupportInitialize)( this.textNote.Properties ) ).EndInit ();
      ( (System.ComponentModel.ISupportInitialize)( this.textLetter.Properties ) ).EndInit ();
      ( (System.ComponentModel.ISupportInitialize)( this.textConstruction.Properties ) ).EndInit ();
      ( (System.ComponentModel.ISupportInitialize)( this.textNumber.Properties ) ).EndInit ();
      ( (System.ComponentModel.ISupportInitialize)( this.groupName ) ).EndInit ();
      this.groupName.ResumeLayout ( false );
      this.groupName.PerformLayout ();
      ( (System.ComponentModel.ISupportInitialize)( this.textName.Properties ) ).EndInit ();
      ( (System.ComponentModel.ISupportInitialize)( this.panelControl2 ) ).EndInit ();
      this.panelControl2.ResumeLayout ( false );
      this.ResumeLayout ( false );
    }

    private DevExpress.XtraEditors.LabelControl labelControl1;
    private DevExpress.XtraEditors.TextEdit textName;
    private DevExpress.XtraEditors.PanelControl panelControl2;
    private DevExpress.XtraEditors.SimpleButton butOk;
    private DevExpress.XtraEditors.SimpleButton butCancel;
    private DevExpress.XtraEditors.CheckEdit checkHidden;
    private DevExpress.XtraEditors.TextEdit textNote;
    private DevExpress.XtraEditors.TextEdit textLetter;
    private DevExpress.XtraEditors.TextEdit textConstruction;
    private DevExpress.XtraEditors.TextEdit textBuilding;
    private DevExpress.XtraEditors.TextEdit textNumber;
    private DevExpress.XtraEditors.LabelControl labelControl5;
    private DevExpress.XtraEditors.LabelControl labelControl4;
    private DevExpress.XtraEditors.LabelControl labelControl3;
    private DevExpress.XtraEditors.LabelControl labelControl2;
    private DevExpress.XtraEditors.LabelControl labelControl6;
    private DevExpress.XtraEditors.GroupControl groupName;
    private DevExpress.XtraEditors.GroupControl groupHouse;
    private DevExpress.XtraEditors.GroupControl groupCommon;
  }
}
