/*
 * Edits four chart display flags in a modal dialog. OnLoadData copies a bool array from
 * Params.Objects into the check boxes. OK packs the boxes back into a new four-element array in
 * Params.Result, and Cancel stores null there. Loading and saving share one index order: 0 GD, 1
 * AG, 2 RG, 3 null level.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace ObvaTo.Forms;

public class VspGrphSettingEditor : VspForm
{
    public VspGrphSettingEditor()
    {
        InitializeComponent();
    }

    protected override void OnLoadData()
    {
        foreach (var item in Params.Objects.Where(obj => obj != null))
        {
            // The type must match exactly. If several bool arrays are present, the last one wins,
            // and an array shorter than four throws.
            if (item.GetType() == typeof(bool[]))
            {
                var bs = (bool[])item;
                checkBoxGD.Checked = bs[0];
                checkBoxAG.Checked = bs[1];
                checkBoxRG.Checked = bs[2];
                checkBoxNullLevel.Checked = bs[3];
            }
        }
    }

    private void ButOK_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.OK;

        var result = new bool[4];
        result[0] = checkBoxGD.Checked;
        result[1] = checkBoxAG.Checked;
        result[2] = checkBoxRG.Checked;
        result[3] = checkBoxNullLevel.Checked;
        // Keep the index order identical to OnLoadData so a value saved here reloads into the same
        // box.
        Params.Result = result;

        Close();
    }

    private void ButCancel_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        // Null tells callers nothing was chosen, as distinct from an array of all-false flags.
        Params.Result = null;
        Close();
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(VspGrphSettingEditor));
        this.OKButton = new DevExpress.XtraEditors.SimpleButton();
        this.CancelBut = new DevExpress.XtraEditors.SimpleButton();
        this.groupBox1 = new DevExpress.XtraEditors.GroupControl();
        this.checkBoxNullLevel = new DevExpress.XtraEditors.CheckEdit();
        this.checkBoxRG = new DevExpress.XtraEditors.CheckEdit();
        this.checkBoxAG = new DevExpress.XtraEditors.CheckEdit();
        this.checkBoxGD = new DevExpress.XtraEditors.CheckEdit();
        ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).BeginInit();
        this.groupBox1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.checkBoxNullLevel.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkBoxRG.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkBoxAG.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkBoxGD.Properties)).BeginInit();
        this.SuspendLayout();
        // 
        // OKButton
        // 
        this.OKButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.OKButton.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Ok;
        this.OKButton.Location = new System.Drawing.Point(111, 176);
        this.OKButton.Name = "OKButton";
        this.OKButton.Size = new System.Drawing.Size(100, 23);
        this.OKButton.TabIndex = 1;
        this.OKButton.Text = "OK";
        this.OKButton.Click += new System.EventHandler(this.ButOK_Click);
        // 
        // CancelBut
        // 
        this.CancelBut.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.CancelBut.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.CancelBut.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
        this.CancelBut.Location = new System.Drawing.Point(217, 176);
        this.CancelBut.Name = "CancelBut";
        this.CancelBut.Size = new System.Drawing.Size(100, 23);
        this.CancelBut.TabIndex = 2;
        this.CancelBut.Text = "Отмена";
        this.CancelBut.Click += new System.EventHandler(this.ButCancel_Click);
        // 
        // groupBox1
        // 
        this.groupBox1.Controls.Add(this.checkBoxNullLevel);
        this.groupBox1.Controls.Add(this.checkBoxRG);
        this.groupBox1.Controls.Add(this.checkBoxAG);
        this.groupBox1.Controls.Add(this.checkBoxGD);
        this.groupBox1.Location = new System.Drawing.Point(11, 9);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new System.Drawing.Size(300, 148);
        this.groupBox1.TabIndex = 0;
        this.groupBox1.Text = "Параметры";
        // 
        // checkBoxNullLevel
        // 
        this.checkBoxNullLevel.Location = new System.Drawing.Point(17, 101);
        this.checkBoxNullLevel.Name = "checkBoxNullLevel";
        this.checkBoxNullLevel.Properties.AutoWidth = true;
        this.checkBoxNullLevel.Properties.Caption = "Показать нулевой уровень";
        this.checkBoxNullLevel.Size = new System.Drawing.Size(158, 17);
        this.checkBoxNullLevel.TabIndex = 3;
        // 
        // checkBoxRG
        // 
        this.checkBoxRG.Location = new System.Drawing.Point(17, 78);
        this.checkBoxRG.Name = "checkBoxRG";
        this.checkBoxRG.Properties.AutoWidth = true;
        this.checkBoxRG.Properties.Caption = "Показать регламентные границы";
        this.checkBoxRG.Size = new System.Drawing.Size(190, 17);
        this.checkBoxRG.TabIndex = 2;
        // 
        // checkBoxAG
        // 
        this.checkBoxAG.Location = new System.Drawing.Point(17, 55);
        this.checkBoxAG.Name = "checkBoxAG";
        this.checkBoxAG.Properties.AutoWidth = true;
        this.checkBoxAG.Properties.Caption = "Показать аварийные границы";
        this.checkBoxAG.Size = new System.Drawing.Size(173, 17);
        this.checkBoxAG.TabIndex = 1;
        // 
        // checkBoxGD
        // 
        this.checkBoxGD.Location = new System.Drawing.Point(17, 32);
        this.checkBoxGD.Name = "checkBoxGD";
        this.checkBoxGD.Properties.AutoWidth = true;
        this.checkBoxGD.Properties.Caption = "Показать границы диапазонов";
        this.checkBoxGD.Size = new System.Drawing.Size(177, 17);
        this.checkBoxGD.TabIndex = 0;
        // 
        // VspGrphSettingEditor
        // 
        this.AcceptButton = this.OKButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.CancelBut;
        this.ClientSize = new System.Drawing.Size(323, 211);
        this.Controls.Add(this.groupBox1);
        this.Controls.Add(this.OKButton);
        this.Controls.Add(this.CancelBut);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
        this.LookAndFeel.UseDefaultLookAndFeel = false;
        this.LookAndFeel.UseWindowsXPTheme = true;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(230, 175);
        this.Name = "VspGrphSettingEditor";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Параметры графика";
        ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).EndInit();
        this.groupBox1.ResumeLayout(false);
        this.groupBox1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.checkBoxNullLevel.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkBoxRG.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkBoxAG.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkBoxGD.Properties)).EndInit();
        this.ResumeLayout(false);

    }
    #endregion

    private System.ComponentModel.IContainer components;
    private DevExpress.XtraEditors.SimpleButton OKButton;
    private DevExpress.XtraEditors.SimpleButton CancelBut;
    private DevExpress.XtraEditors.GroupControl groupBox1;
    private DevExpress.XtraEditors.CheckEdit checkBoxNullLevel;
    private DevExpress.XtraEditors.CheckEdit checkBoxRG;
    private DevExpress.XtraEditors.CheckEdit checkBoxAG;
    private DevExpress.XtraEditors.CheckEdit checkBoxGD;
}
