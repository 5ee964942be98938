/*
 * A modal dialog for editing the text and background colours of the seven display styles of a
 * SchemaItemTemperatureLabelValue, with one ColorEdit pair for each style. Assigning SchemaItem
 * calls FillData, which copies the item's style colours into the fourteen editors. SaveChanges
 * registers the item with its schema's undo/redo list and then writes the editor colours back into
 * the item's styles. FSavingChanges is cleared while FillData runs, so SaveChanges does nothing
 * during loading if it is hooked to editor change events. The default, OK and Cancel buttons
 * change only the editors or the dialog result, never the item itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace ObvaTo.Forms
{
  public class SchemaItemLegendLabelTemperatureValue : VspForm
  {
    #region DevExpress
    private System.ComponentModel.IContainer components;
    private DevExpress.XtraEditors.GroupControl groupBoxShowValue;
    private DevExpress.XtraEditors.LabelControl TextBShowValue;
    private DevExpress.XtraEditors.LabelControl TextFShowValue;
    private DevExpress.XtraEditors.GroupControl groupBoxHLD;
    private DevExpress.XtraEditors.LabelControl TextBHLD;
    private DevExpress.XtraEditors.GroupControl groupBoxHLAG;
    private DevExpress.XtraEditors.LabelControl TextFHLAG;
    private DevExpress.XtraEditors.LabelControl TextBHLAG;
    private DevExpress.XtraEditors.LabelControl TextFHLD;
    public DevExpress.XtraEditors.SimpleButton ButOK;
    public DevExpress.XtraEditors.SimpleButton ButLegendDefault;
    public DevExpress.XtraEditors.SimpleButton ButCancel;
    private DevExpress.XtraEditors.ColorEdit colorEditBHLD;
    private DevExpress.XtraEditors.ColorEdit colorEditFHLD;
    private DevExpress.XtraEditors.ColorEdit colorEditBHLAG;
    private DevExpress.XtraEditors.ColorEdit colorEditFHLAG;
    private DevExpress.XtraEditors.GroupControl groupBoxFormatErr;
    private DevExpress.XtraEditors.ColorEdit colorEditBFormatErr;
    private DevExpress.XtraEditors.ColorEdit colorEditFFormatErr;
    private DevExpress.XtraEditors.LabelControl TextFFormatErr;
    private DevExpress.XtraEditors.LabelControl TextBFormatErr;
    private DevExpress.XtraEditors.GroupControl groupBoxNotCriticalErr;
    private DevExpress.XtraEditors.ColorEdit colorEditBNotCriticalErr;
    private DevExpress.XtraEditors.ColorEdit colorEditFNotCriticalErr;
    private DevExpress.XtraEditors.LabelControl TextFNotCriticalErr;
    private DevExpress.XtraEditors.LabelControl TextBNotCriticalErr;
    private DevExpress.XtraEditors.GroupControl groupBoxCriticalErr;
    private DevExpress.XtraEditors.ColorEdit colorEditBCriticalErr;
    private DevExpress.XtraEditors.ColorEdit colorEditFCriticalErr;
    private DevExpress.XtraEditors.LabelControl TextFCriticalErr;
    private DevExpress.XtraEditors.LabelControl TextBCriticalErr;
    private DevExpress.XtraEditors.GroupControl groupBoxDisabled;
    private DevExpress.XtraEditors.ColorEdit colorEditBDisabled;
    private DevExpress.XtraEditors.ColorEdit colorEditFDisabled;
    private DevExpress.XtraEditors.LabelControl TextFDisabled;
    private DevExpress.XtraEditors.LabelControl TextBDisabled;
    private DevExpress.XtraEditors.ColorEdit colorEditBShowValue;
    private DevExpress.XtraEditors.ColorEdit colorEditFShowValue;

    /// <summary>
    /// The setter reloads the editors right away. A null value leaves the editors as they are,
    /// because FillData returns early.
    /// </summary>
    public SchemaItemTemperatureLabelValue SchemaItem
    {
      get { return FSchemaItem; }
      set
      {
        FSchemaItem = value;
        FillData();
      }
    }
    #endregion

    private SchemaItemTemperatureLabelValue FSchemaItem;
    /// <summary>
    /// Starts true. FillData turns it off only while it loads the editors, and SaveChanges returns
    /// early while it is false.
    /// </summary>
    private bool FSavingChanges = true;

    public SchemaItemLegendLabelTemperatureValue() : base()
    {
      InitializeComponent();
      // FSchemaItem is still null here, so this call returns at once. The editors keep the
      // Color.Empty values set in InitializeComponent until SchemaItem is assigned.
      FillData();
    }

    /// <summary>
    /// Puts the dialog into a view-only mode. It disables all fourteen colour editors and hides the
    /// defaults button, but OK and Cancel stay usable.
    /// </summary>
    public void PanelDisable()
    {
      colorEditFShowValue.Enabled = false;
      colorEditBShowValue.Enabled = false;
      colorEditFDisabled.Enabled = false;
      colorEditBDisabled.Enabled = false;
      colorEditFCriticalErr.Enabled = false;
      colorEditBCriticalErr.Enabled = false;
      colorEditFNotCriticalErr.Enabled = false;
      colorEditBNotCriticalErr.Enabled = false;
      colorEditFFormatErr.Enabled = false;
      colorEditBFormatErr.Enabled = false;
      colorEditFHLD.Enabled = false;
      colorEditBHLD.Enabled = false;
      colorEditFHLAG.Enabled = false;
      colorEditBHLAG.Enabled = false;
      ButLegendDefault.Visible = false;
    }

    /// <summary>
    /// Does nothing without an item. Each of the seven styles must be non-null, because both its
    /// ForeColor and BackColor are read.
    /// </summary>
    public void FillData()
    {
      if (FSchemaItem == null) return;
      // Setting EditValue below can raise editor change events. With the flag off, a SaveChanges
      // attached to them returns early instead of writing partly loaded colours back into the
      // item.
      FSavingChanges = false;
      colorEditFShowValue.EditValue = FSchemaItem.StyleShowValue.ForeColor;
      colorEditBShowValue.EditValue = FSchemaItem.StyleShowValue.BackColor;
      colorEditFDisabled.EditValue = FSchemaItem.StyleDisabled.ForeColor;
      colorEditBDisabled.EditValue = FSchemaItem.StyleDisabled.BackColor;
      colorEditFCriticalErr.EditValue = FSchemaItem.StyleCriticalError.ForeColor;
      colorEditBCriticalErr.EditValue = FSchemaItem.StyleCriticalError.BackColor;
      colorEditFNotCriticalErr.EditValue = FSchemaItem.StyleNotCriticalError.ForeColor;
      colorEditBNotCriticalErr.EditValue = FSchemaItem.StyleNotCriticalError.BackColor;
      colorEditFFormatErr.EditValue = FSchemaItem.StyleBadFormat.ForeColor;
      colorEditBFormatErr.EditValue = FSchemaItem.StyleBadFormat.BackColor;
      colorEditFHLD.EditValue = FSchemaItem.StyleHLDFormat.ForeColor;
      colorEditBHLD.EditValue = FSchemaItem.StyleHLDFormat.BackColor;
      colorEditFHLAG.EditValue = FSchemaItem.StyleHLAGFormat.ForeColor;
      colorEditBHLAG.EditValue = FSchemaItem.StyleHLAGFormat.BackColor;
      FSavingChanges = true;
    }

    /// <summary>
    /// Has an event-handler signature so it can be attached to editor events. It returns without
    /// effect when there is no item or while FillData is running.
    /// </summary>
    public void SaveChanges(object sender, EventArgs e)
    {
      if (FSchemaItem == null) return;
      if (!FSavingChanges) return;

      // регистрируем объект в undo/redo
      if (FSchemaItem.FUzelSchema != null)
      {
        // Picks the entries of ItemsSchema that compare equal to this item, normally a one-element
        // array holding the item. The array is empty if the item is not in the list.
        SchemaItem[] arrControlRect = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
        // The undo/redo entry is added before the styles are changed below, so it is recorded
        // while the item still has its old colours.
        FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, arrControlRect);
      }

      // Each EditValue is unboxed to Color. The designer seeds the editors with Color.Empty, so
      // the casts hold as long as the editors hold Color values.
      FSchemaItem.StyleShowValue.ForeColor = (Color)colorEditFShowValue.EditValue;
      FSchemaItem.StyleShowValue.BackColor = (Color)colorEditBShowValue.EditValue;
      FSchemaItem.StyleDisabled.ForeColor = (Color)colorEditFDisabled.EditValue;
      FSchemaItem.StyleDisabled.BackColor = (Color)colorEditBDisabled.EditValue;
      FSchemaItem.StyleCriticalError.ForeColor = (Color)colorEditFCriticalErr.EditValue;
      FSchemaItem.StyleCriticalError.BackColor = (Color)colorEditBCriticalErr.EditValue;
      FSchemaItem.StyleNotCriticalError.ForeColor = (Color)colorEditFNotCriticalErr.EditValue;
      FSchemaItem.StyleNotCriticalError.BackColor = (Color)colorEditBNotCriticalErr.EditValue;
      FSchemaItem.StyleBadFormat.ForeColor = (Color)colorEditFFormatErr.EditValue;
      FSchemaItem.StyleBadFormat.BackColor = (Color)colorEditBFormatErr.EditValue;
      FSchemaItem.StyleHLDFormat.ForeColor = (Color)colorEditFHLD.EditValue;
      FSchemaItem.StyleHLDFormat.BackColor = (Color)colorEditBHLD.EditValue;
      FSchemaItem.StyleHLAGFormat.ForeColor = (Color)colorEditFHLAG.EditValue;
      FSchemaItem.StyleHLAGFormat.BackColor = (Color)colorEditBHLAG.EditValue;
    }

    #region Textboxes
    /// <summary>
    /// Only sets the result and closes the dialog. It does not call SaveChanges itself.
    /// </summary>
    private void ButOK_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.OK;
      Close();
    }

    /// <summary>
    /// ButCancel is also the form's CancelButton and carries DialogResult.Cancel from the designer,
    /// so pressing Esc ends the same way.
    /// </summary>
    private void ButCancel_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }
    #endregion

    /// <summary>
    /// Resets only the editors. The item changes only when SaveChanges later copies these values.
    /// Every background becomes opaque (192, 192, 192). The text colours are set per style, for
    /// example Color.Yellow for the HLD style and Color.Red for the HLAG style.
    /// </summary>
    private void ButLegendDefault_Click(object sender, EventArgs e)
    {
      if (FSchemaItem == null) return;
      colorEditFShowValue.EditValue = Color.FromArgb(255, 0, 0, 192);
      colorEditBShowValue.EditValue = Color.FromArgb(255, 192, 192, 192);
      colorEditFDisabled.EditValue = Color.FromArgb(255, 128, 128, 128);
      colorEditBDisabled.EditValue = Color.FromArgb(255, 192, 192, 192);
      colorEditFCriticalErr.EditValue = Color.FromArgb(255, 128, 0, 128);
      colorEditBCriticalErr.EditValue = Color.FromArgb(255, 192, 192, 192);
      colorEditFNotCriticalErr.EditValue = Color.FromArgb(255, 255, 0, 255);
      colorEditBNotCriticalErr.EditValue = Color.FromArgb(255, 192, 192, 192);
      colorEditFFormatErr.EditValue = Color.FromArgb(255, 255, 128, 255);
      colorEditBFormatErr.EditValue = Color.FromArgb(255, 192, 192, 192);
      colorEditFHLD.EditValue = Color.Yellow;
      colorEditBHLD.EditValue = Color.FromArgb(255, 192, 192, 192);
      colorEditFHLAG.EditValue = Color.Red;
      colorEditBHLAG.EditValue = Color.FromArgb(255, 192, 192, 192);
    }

    #region Component Designer generated code
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Disposes the designer's component container, if one was created, only when called with
      // disposing true.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchemaItemLegendLabelTemperatureValue));
      this.groupBoxShowValue = new DevExpress.XtraEditors.GroupControl();
      this.colorEditBShowValue = new DevExpress.XtraEditors.ColorEdit();
      this.colorEditFShowValue = new DevExpress.XtraEditors.ColorEdit();
      this.TextFShowValue = new DevExpress.XtraEditors.LabelControl();
      this.TextBShowValue = new DevExpress.XtraEditors.LabelControl();
      this.groupBoxHLD = new DevExpress.XtraEditors.GroupControl();
      this.colorEditBHLD = new DevExpress.XtraEditors.ColorEdit();
      this.colorEditFHLD = new DevExpress.XtraEditors.ColorEdit();
      this.TextFHLD = new DevExpress.XtraEditors.LabelControl();
      this.TextBHLD = new DevExpress.XtraEditors.LabelControl();
      this.groupBoxHLAG = new DevExpress.XtraEditors.GroupControl();
      this.colorEditBHLAG = new DevExpress.XtraEditors.ColorEdit();
      this.colorEditFHLAG = new DevExpress.XtraEditors.ColorEdit();
      this.TextFHLAG = new DevExpress.XtraEditors.LabelControl();
      this.TextBHLAG = new DevExpress.XtraEditors.LabelControl();
      this.ButOK = new DevExpress.XtraEditors.SimpleButton();
      this.ButLegendDefault = new DevExpress.XtraEditors.SimpleButton();
      this.ButCancel = new DevExpress.XtraEditors.SimpleButton();
      this.groupBoxFormatErr = new DevExpress.XtraEditors.GroupControl();
      this.colorEditBFormatErr = new DevExpress.XtraEditors.ColorEdit();
      this.colorEditFFormatErr = new DevExpress.XtraEditors.ColorEdit();
      this.TextFFormatErr = new DevExpress.XtraEditors.LabelControl();
      this.TextBFormatErr = new DevExpress.XtraEditors.LabelControl();
      this.groupBoxNotCriticalErr = new DevExpress.XtraEditors.GroupControl();
      this.colorEditBNotCriticalErr = new DevExpress.XtraEditors.ColorEdit();
      this.colorEditFNotCriticalErr = new DevExpress.XtraEditors.ColorEdit();
      this.TextFNotCriticalErr = new DevExpress.XtraEditors.LabelControl();
      this.TextBNotCriticalErr = new DevExpress.XtraEditors.LabelControl();
      this.groupBoxCriticalErr = new DevExpress.XtraEditors.GroupControl();
      this.colorEditBCriticalErr = new DevExpress.XtraEditors.ColorEdit();
      this.colorEditFCriticalErr = new DevExpress.XtraEditors.ColorEdit();
      this.TextFCriticalErr = new DevExpress.XtraEditors.LabelControl();
      this.TextBCriticalErr = new DevExpress.XtraEditors.LabelControl();
      this.groupBoxDisabled = new DevExpress.XtraEditors.GroupControl();
      this.colorEditBDisabled = new DevExpress.XtraEditors.ColorEdit();
      this.colorEditFDisabled = new DevExpress.XtraEditors.ColorEdit();
      this.TextFDisabled = new DevExpress.XtraEditors.LabelControl();
      this.TextBDisabled = new DevExpress.XtraEditors.LabelControl();
      ((System.ComponentModel.ISupportInitialize)(this.groupBoxShowValue)).BeginInit();
      this.groupBoxShowValue.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditBShowValue.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditFShowValue.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupBoxHLD)).BeginInit();
      this.groupBoxHLD.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditBHLD.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditFHLD.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupBoxHLAG)).BeginInit();
      this.groupBoxHLAG.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditBHLAG.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditFHLAG.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupBoxFormatErr)).BeginInit();
      this.groupBoxFormatErr.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditBFormatErr.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditFFormatErr.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupBoxNotCriticalErr)).BeginInit();
      this.groupBoxNotCriticalErr.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditBNotCriticalErr.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditFNotCriticalErr.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupBoxCriticalErr)).BeginInit();
      this.groupBoxCriticalErr.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditBCriticalErr.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditFCriticalErr.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupBoxDisabled)).BeginInit();
      this.groupBoxDisabled.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditBDisabled.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditFDisabled.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // groupBoxShowValue
      // 
      this.groupBoxShowValue.Controls.Add(this.colorEditBShowValue);
      this.groupBoxShowValue.Controls.Add(this.colorEditFShowValue);
      this.groupBoxShowValue.Controls.Add(this.TextFShowValue);
      this.groupBoxShowValue.Controls.Add(this.TextBShowValue);
      this.groupBoxShowValue.Location = new System.Drawing.Point(10, 142);
      this.groupBoxShowValue.Margin = new System.Windows.Forms.Padding(5);
      this.groupBoxShowValue.Name = "groupBoxShowValue";
      this.groupBoxShowValue.Size = new System.Drawing.Size(351, 55);
      this.groupBoxShowValue.TabIndex = 3;
      this.groupBoxShowValue.Text = "Стиль при приходе данных";
      // 
      // colorEditBShowValue
      // 
      this.colorEditBShowValue.EditValue = System.Drawing.Color.Empty;
      this.colorEditBShowValue.Location = new System.Drawing.Point(221, 24);
      this.colorEditBShowValue.Margin = new System.Windows.Forms.Padding(5);
      this.colorEditBShowValue.Name = "colorEditBShowValue";
      this.colorEditBShowValue.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.colorEditBShowValue.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.colorEditBShowValue.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.colorEditBShowValue.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.colorEditBShowValue.Size = new System.Drawing.Size(122, 20);
      this.colorEditBShowValue.TabIndex = 3;
      // 
      // colorEditFShowValue
      // 
      this.colorEditFShowValue.EditValue = System.Drawing.Color.Empty;
      this.colorEditFShowValue.Location = new System.Drawing.Point(55, 24);
      this.colorEditFShowValue.Margin = new System.Windows.Forms.Padding(5);
      this.colorEditFShowValue.Name = "colorEditFShowValue";
      this.colorEditFShowValue.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.colorEditFShowValue.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.colorEditFShowValue.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.colorEditFShowValue.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.colorEditFShowValue.Size = new System.Drawing.Size(122, 20);
      this.colorEditFShowValue.TabIndex = 1;
      // 
      // TextFShowValue
      // 
      this.TextFShowValue.Location = new System.Drawing.Point(12, 24);
      this.TextFShowValue.Margin = new System.Windows.Forms.Padding(5);
      this.TextFShowValue.Name = "TextFShowValue";
      this.TextFShowValue.Size = new System.Drawing.Size(33, 13);
      this.TextFShowValue.TabIndex = 0;
      this.TextFShowValue.Text = "Текст:";
      // 
      // TextBShowValue
      // 
      this.TextBShowValue.Location = new System.Drawing.Point(187, 27);
      this.TextBShowValue.Margin = new System.Windows.Forms.Padding(5);
      this.TextBShowValue.Name = "TextBShowValue";
      this.TextBShowValue.Size = new System.Drawing.Size(24, 13);
      this.TextBShowValue.TabIndex = 2;
      this.TextBShowValue.Text = "Фон:";
      // 
      // groupBoxHLD
      // 
      this.groupBoxHLD.Controls.Add(this.colorEditBHLD);
      this.groupBoxHLD.Controls.Add(this.colorEditFHLD);
      this.groupBoxHLD.Controls.Add(this.TextFHLD);
      this.groupBoxHLD.Controls.Add(this.TextBHLD);
      this.groupBoxHLD.Location = new System.Drawing.Point(10, 14);
      this.groupBoxHLD.Margin = new System.Windows.Forms.Padding(5);
      this.groupBoxHLD.Name = "groupBoxHLD";
      this.groupBoxHLD.Size = new System.Drawing.Size(351, 55);
      this.groupBoxHLD.TabIndex = 0;
      this.groupBoxHLD.Text = "Стиль при выходе за Уставку 1";
      // 
      // colorEditBHLD
      // 
      this.colorEditBHLD.EditValue = System.Drawing.Color.Empty;
      this.colorEditBHLD.Location = new System.Drawing.Point(221, 21);
      this.colorEditBHLD.Margin = new System.Windows.Forms.Padding(5);
      this.colorEditBHLD.Name = "colorEditBHLD";
      this.colorEditBHLD.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.colorEditBHLD.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.colorEditBHLD.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.colorEditBHLD.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.colorEditBHLD.Size = new System.Drawing.Size(122, 20);
      this.colorEditBHLD.TabIndex = 3;
      // 
      // colorEditFHLD
      // 
      this.colorEditFHLD.EditValue = System.Drawing.Color.Empty;
      this.colorEditFHLD.Location = new System.Drawing.Point(55, 21);
      this.colorEditFHLD.Margin = new System.Windows.Forms.Padding(5);
      this.colorEditFHLD.Name = "colorEditFHLD";
      this.colorEditFHLD.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.colorEditFHLD.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.colorEditFHLD.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.colorEditFHLD.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.colorEditFHLD.Size = new System.Drawing.Size(122, 20);
      this.colorEditFHLD.TabIndex = 1;
      // 
      // TextFHLD
      // 
      this.TextFHLD.Location = new System.Drawing.Point(12, 24);
      this.TextFHLD.Margin = new System.Windows.Forms.Padding(5);
      this.TextFHLD.Name = "TextFHLD";
      this.TextFHLD.Size = new System.Drawing.Size(33, 13);
      this.TextFHLD.TabIndex = 0;
      this.TextFHLD.Text = "Текст:";
      // 
      // TextBHLD
      // 
      this.TextBHLD.Location = new System.Drawing.Point(187, 24);
      this.TextBHLD.Margin = new System.Windows.Forms.Padding(5);
      this.TextBHLD.Name = "TextBHLD";
      this.TextBHLD.Size = new System.Drawing.Size(24, 13);
      this.TextBHLD.TabIndex = 2;
      this.TextBHLD.Text = "Фон:";
      // 
      // groupBoxHLAG
      // 
      this.groupBoxHLAG.Controls.Add(this.colorEditBHLAG);
      this.groupBoxHLAG.Controls.Add(this.colorEditFHLAG);
      this.groupBoxHLAG.Controls.Add(this.TextFHLAG);
      this.groupBoxHLAG.Controls.Add(this.TextBHLAG);
      this.groupBoxHLAG.Location = new System.Drawing.Point(10, 77);
      this.groupBoxHLAG.Margin = new System.Windows.Forms.Padding(5);
      this.groupBoxHLAG.Name = "groupBoxHLAG";
      this.groupBoxHLAG.Size = new System.Drawing.Size(351, 55);
      this.groupBoxHLAG.TabIndex = 1;
      this.groupBoxHLAG.Text = "Стиль при выходе за Уставку 2";
      // 
      // colorEditBHLAG
      // 
      this.colorEditBHLAG.EditValue = System.Drawing.Color.Empty;
      this.colorEditBHLAG.Location = new System.Drawing.Point(221, 24);
      this.colorEditBHLAG.Margin = new System.Windows.Forms.Padding(5);
      this.colorEditBHLAG.Name = "colorEditBHLAG";
      this.colorEditBHLAG.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.colorEditBHLAG.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.colorEditBHLAG.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.colorEditBHLAG.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.colorEditBHLAG.Size = new System.Drawing.Size(122, 20);
      this.colorEditBHLAG.TabIndex = 3;
      // 
      // colorEditFHLAG
      // 
      this.colorEditFHLAG.EditValue = System.Drawing.Color.Empty;
      this.colorEditFHLAG.Location = new System.Drawing.Point(55, 24);
      this.colorEditFHLAG.Margin = new System.Windows.Forms.Padding(5);
      this.colorEditFHLAG.Name = "colorEditFHLAG";
      this.colorEditFHLAG.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.colorEditFHLAG.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.colorEditFHLAG.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.colorEditFHLAG.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.colorEditFHLAG.Size = new System.Drawing.Size(122, 20);
      this.colorEditFHLAG.TabIndex = 1;
      // 
      // TextFHLAG
      // 
      this.TextFHLAG.Location = new System.Drawing.Point(12, 24);
      this.TextFHLAG.Margin = new System.Windows.Forms.Padding(5);
      this.TextFHLAG.Name = "TextFHLAG";
      this.TextFHLAG.Size = new System.Drawing.Size(33, 13);
      this.TextFHLAG.TabIndex = 0;
      this.TextFHLAG.Text = "Текст:";
      // 
      // TextBHLAG
      // 
      this.TextBHLAG.Location = new System.Drawing.Point(187, 27);
      this.TextBHLAG.Margin = new System.Windows.Forms.Padding(5);
      this.TextBHLAG.Name = "TextBHLAG";
      this.TextBHLAG.Size = new System.Drawing.Size(24, 13);
      this.TextBHLAG.TabIndex = 2;
      this.TextBHLAG.Text = "Фон:";
      // 
      // ButOK
      // 
      this.ButOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.ButOK.Location = new System.Drawing.Point(201, 467);
      this.ButOK.Margin = new System.Windows.Forms.Padding(5);
      this.ButOK.Name = "ButOK";
      this.ButOK.Size = new System.Drawing.Size(75, 23);
      this.ButOK.TabIndex = 9;
      this.ButOK.Text = "OK";
      this.ButOK.Click += new System.EventHandler(this.ButOK_Click);
      // 
      // ButLegendDefault
      // 
      this.ButLegendDefault.Location = new System.Drawing.Point(10, 467);
      this.ButLegendDefault.Margin = new System.Windows.Forms.Padding(5);
      this.ButLegendDefault.Name = "ButLegendDefault";
      this.ButLegendDefault.Size = new System.Drawing.Size(100, 23);
      this.ButLegendDefault.TabIndex = 8;
      this.ButLegendDefault.Text = "По умолчанию";
      this.ButLegendDefault.Click += new System.EventHandler(this.ButLegendDefault_Click);
      // 
      // ButCancel
      // 
      this.ButCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.ButCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.ButCancel.Location = new System.Drawing.Point(286, 467);
      this.ButCancel.Margin = new System.Windows.Forms.Padding(5);
      this.ButCancel.Name = "ButCancel";
      this.ButCancel.Size = new System.Drawing.Size(75, 23);
      this.ButCancel.TabIndex = 10;
      this.ButCancel.Text = "Отмена";
      this.ButCancel.Click += new System.EventHandler(this.ButCancel_Click);
      // 
      // groupBoxFormatErr
      // 
      this.groupBoxFormatErr.Controls.Add(this.colorEditBFormatErr);
      this.groupBoxFormatErr.Controls.Add(this.colorEditFFormatErr);
      this.groupBoxFormatErr.Controls.Add(this.TextFFormatErr);
      this.groupBoxFormatErr.Controls.Add(this.TextBFormatErr);
      this.groupBoxFormatErr.Location = new System.Drawing.Point(10, 402);
      this.groupBoxFormatErr.Margin = new System.Windows.Forms.Padding(5);
      this.groupBoxFormatErr.Name = "groupBoxFormatErr";
      this.groupBoxFormatErr.Size = new System.Drawing.Size(351, 55);
      this.groupBoxFormatErr.TabIndex = 7;
      this.groupBoxFormatErr.Text = "Стиль при неверном формате";
      // 
      // colorEditBFormatErr
      // 
      this.colorEditBFormatErr.EditValue = System.Drawing.Color.Empty;
      this.colorEditBFormatErr.Location = new System.Drawing.Point(221, 24);
      this.colorEditBFormatErr.Margin = new System.Windows.Forms.Padding(5);
      this.colorEditBFormatErr.Name = "colorEditBFormatErr";
      this.colorEditBFormatErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.colorEditBFormatErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.colorEditBFormatErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.colorEditBFormatErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.colorEditBFormatErr.Size = new System.Drawing.Size(122, 20);
      this.colorEditBFormatErr.TabIndex = 3;
      // 
      // colorEditFFormatErr
      // 
      this.colorEditFFormatErr.EditValue = System.Drawing.Color.Empty;
      this.colorEditFFormatErr.Location = new System.Drawing.Point(55, 24);
      this.colorEditFFormatErr.Margin = new System.Windows.Forms.Padding(5);
      this.colorEditFFormatErr.Name = "colorEditFFormatErr";
      this.colorEditFFormatErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.colorEditFFormatErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.colorEditFFormatErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.colorEditFFormatErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.colorEditFFormatErr.Size = new System.Drawing.Size(122, 20);
      this.colorEditFFormatErr.TabIndex = 1;
      // 
      // TextFFormatErr
      // 
      this.TextFFormatErr.Location = new System.Drawing.Point(12, 27);
      this.TextFFormatErr.Margin = new System.Windows.Forms.Padding(5);
      this.TextFFormatErr.Name = "TextFFormatErr";
      this.TextFFormatErr.Size = new System.Drawing.Size(33, 13);
      this.TextFFormatErr.TabIndex = 0;
      this.TextFFormatErr.Text = "Текст:";
      // 
      // TextBFormatErr
      // 
      this.TextBFormatErr.Location = new System.Drawing.Point(187, 27);
      this.TextBFormatErr.Margin = new System.Windows.Forms.Padding(5);
      this.TextBFormatErr.Name = "TextBFormatErr";
      this.TextBFormatErr.Size = new System.Drawing.Size(24, 13);
      this.TextBFormatErr.TabIndex = 2;
      this.TextBFormatErr.Text = "Фон:";
      // 
      // groupBoxNotCriticalErr
      // 
      this.groupBoxNotCriticalErr.Controls.Add(this.colorEditBNotCriticalErr);
      this.groupBoxNotCriticalErr.Controls.Add(this.colorEditFNotCriticalErr);
      this.groupBoxNotCriticalErr.Controls.Add(this.TextFNotCriticalErr);
      this.groupBoxNotCriticalErr.Controls.Add(this.TextBNotCriticalErr);
      this.groupBoxNotCriticalErr.Location = new System.Drawing.Point(10, 337);
      this.groupBoxNotCriticalErr.Margin = new System.Windows.Forms.Padding(5);
      this.groupBoxNotCriticalErr.Name = "groupBoxNotCriticalErr";
      this.groupBoxNotCriticalErr.Size = new System.Drawing.Size(351, 55);
      this.groupBoxNotCriticalErr.TabIndex = 6;
      this.groupBoxNotCriticalErr.Text = "Стиль при некритической ошибке";
      // 
      // colorEditBNotCriticalErr
      // 
      this.colorEditBNotCriticalErr.EditValue = System.Drawing.Color.Empty;
      this.colorEditBNotCriticalErr.Location = new System.Drawing.Point(221, 25);
      this.colorEditBNotCriticalErr.Margin = new System.Windows.Forms.Padding(5);
      this.colorEditBNotCriticalErr.Name = "colorEditBNotCriticalErr";
      this.colorEditBNotCriticalErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.colorEditBNotCriticalErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.colorEditBNotCriticalErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.colorEditBNotCriticalErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.colorEditBNotCriticalErr.Size = new System.Drawing.Size(122, 20);
      this.colorEditBNotCriticalErr.TabIndex = 3;
      // 
      // colorEditFNotCriticalErr
      // 
      this.colorEditFNotCriticalErr.EditValue = System.Drawing.Color.Empty;
      this.colorEditFNotCriticalErr.Location = new System.Drawing.Point(55, 25);
      this.colorEditFNotCriticalErr.Margin = new System.Windows.Forms.Padding(5);
      this.colorEditFNotCriticalErr.Name = "colorEditFNotCriticalErr";
      this.colorEditFNotCriticalErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.colorEditFNotCriticalErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.colorEditFNotCriticalErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.colorEditFNotCriticalErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.colorEditFNotCriticalErr.Size = new System.Drawing.Size(122, 20);
      this.colorEditFNotCriticalErr.TabIndex = 1;
      // 
      // TextFNotCriticalErr
      // 
      this.TextFNotCriticalErr.Location = new System.Drawing.Point(12, 28);
      this.TextFNotCriticalErr.Margin = new System.Windows.Forms.Padding(5);
      this.TextFNotCriticalErr.Name = "TextFNotCriticalErr";
      this.TextFNotCriticalErr.Size = new System.Drawing.Size(33, 13);
      this.TextFNotCriticalErr.TabIndex = 0;
      this.TextFNotCriticalErr.Text = "Текст:";
      // 
      // TextBNotCriticalErr
      // 
      this.TextBNotCriticalErr.Location = new System.Drawing.Point(187, 28);
      this.TextBNotCriticalErr.Margin = new System.Windows.Forms.Padding(5);
      this.TextBNotCriticalErr.Name = "TextBNotCriticalErr";
      this.TextBNotCriticalErr.Size = new System.Drawing.Size(24, 13);
      this.TextBNotCriticalErr.TabIndex = 2;
      this.TextBNotCriticalErr.Text = "Фон:";
      // 
      // groupBoxCriticalErr
      // 
      this.groupBoxCriticalErr.Controls.Add(this.colorEditBCriticalErr);
      this.groupBoxCriticalErr.Controls.Add(this.colorEditFCriticalErr);
      this.groupBoxCriticalErr.Controls.Add(this.TextFCriticalErr);
      this.groupBoxCriticalErr.Controls.Add(this.TextBCriticalErr);
      this.groupBoxCriticalErr.Location = new System.Drawing.Point(10, 272);
      this.groupBoxCriticalErr.Margin = new System.Windows.Forms.Padding(5);
      this.groupBoxCriticalErr.Name = "groupBoxCriticalErr";
      this.groupBoxCriticalErr.Size = new System.Drawing.Size(351, 55);
      this.groupBoxCriticalErr.TabIndex = 5;
      this.groupBoxCriticalErr.Text = "Стиль при критической ошибке";
      // 
      // colorEditBCriticalErr
      // 
      this.colorEditBCriticalErr.EditValue = System.Drawing.Color.Empty;
      this.colorEditBCriticalErr.Location = new System.Drawing.Point(221, 24);
      this.colorEditBCriticalErr.Margin = new System.Windows.Forms.Padding(5);
      this.colorEditBCriticalErr.Name = "colorEditBCriticalErr";
      this.colorEditBCriticalErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.colorEditBCriticalErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.colorEditBCriticalErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.colorEditBCriticalErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.colorEditBCriticalErr.Size = new System.Drawing.Size(122, 20);
      this.colorEditBCriticalErr.TabIndex = 3;
      // 
      // colorEditFCriticalErr
      // 
      this.colorEditFCriticalErr.EditValue = System.Drawing.Color.Empty;
      this.colorEditFCriticalErr.Location = new System.Drawing.Point(55, 24);
      this.colorEditFCriticalErr.Margin = new System.Windows.Forms.Padding(5);
      this.colorEditFCriticalErr.Name = "colorEditFCriticalErr";
      this.colorEditFCriticalErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.colorEditFCriticalErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.colorEditFCriticalErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.colorEditFCriticalErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.colorEditFCriticalErr.Size = new System.Drawing.Size(122, 20);
      this.colorEditFCriticalErr.TabIndex = 1;
      // 
      // TextFCriticalErr
      // 
      this.TextFCriticalErr.Location = new System.Drawing.Point(12, 27);
      this.TextFCriticalErr.Margin = new System.Windows.Forms.Padding(5);
      this.TextFCriticalErr.Name = "TextFCriticalErr";
      this.TextFCriticalErr.Size = new System.Drawing.Size(33, 13);
      this.TextFCriticalErr.TabIndex = 0;
      this.TextFCriticalErr.Text = "Текст:";
      // 
      // TextBCriticalErr
      // 
      this.TextBCriticalErr.Location = new System.Drawing.Point(187, 27);
      this.TextBCriticalErr.Margin = new System.Windows.Forms.Padding(5);
      this.TextBCriticalErr.Name = "TextBCriticalErr";
      this.TextBCriticalErr.Size = new System.Drawing.Size(24, 13);
      this.TextBCriticalErr.TabIndex = 2;
      this.TextBCriticalErr.Text = "Фон:";
      // 
      // groupBoxDisabled
      // 
      this.groupBoxDisabled.Controls.Add(this.colorEditBDisabled);
      this.groupBoxDisabled.Controls.Add(this.colorEditFDisabled);
      this.groupBoxDisabled.Controls.Add(this.TextFDisabled);
      this.groupBoxDisabled.Controls.Add(this.TextBDisabled);
      this.groupBoxDisabled.Location = new System.Drawing.Point(10, 207);
      this.groupBoxDisabled.Margin = new System.Windows.Forms.Padding(5);
      this.groupBoxDisabled.Name = "groupBoxDisabled";
      this.groupBoxDisabled.Size = new System.Drawing.Size(351, 55);
      this.groupBoxDisabled.TabIndex = 4;
      this.groupBoxDisabled.Text = "Стиль при отсутствии связи";
      // 
      // colorEditBDisabled
      // 
      this.colorEditBDisabled.EditValue = System.Drawing.Color.Empty;
      this.colorEditBDisabled.Location = new System.Drawing.Point(221, 20);
      this.colorEditBDisabled.Margin = new System.Windows.Forms.Padding(5);
      this.colorEditBDisabled.Name = "colorEditBDisabled";
      this.colorEditBDisabled.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.colorEditBDisabled.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.colorEditBDisabled.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.colorEditBDisabled.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.colorEditBDisabled.Size = new System.Drawing.Size(122, 20);
      this.colorEditBDisabled.TabIndex = 3;
      // 
      // colorEditFDisabled
      // 
      this.colorEditFDisabled.EditValue = System.Drawing.Color.Empty;
      this.colorEditFDisabled.Location = new System.Drawing.Point(55, 24);
      this.colorEditFDisabled.Margin = new System.Windows.Forms.Padding(5);
      this.colorEditFDisabled.Name = "colorEditFDisabled";
      this.colorEditFDisabled.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.colorEditFDisabled.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.colorEditFDisabled.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.colorEditFDisabled.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.colorEditFDisabled.Size = new System.Drawing.Size(122, 20);
      this.colorEditFDisabled.TabIndex = 1;
      // 
      // TextFDisabled
      // 
      this.TextFDisabled.Location = new System.Drawing.Point(12, 27);
      this.TextFDisabled.Margin = new System.Windows.Forms.Padding(5);
      this.TextFDisabled.Name = "TextFDisabled";
      this.TextFDisabled.Size = new System.Drawing.Size(33, 13);
      this.TextFDisabled.TabIndex = 0;
      this.TextFDisabled.Text = "Текст:";
      // 
      // TextBDisabled
      // 
      this.TextBDisabled.Location = new System.Drawing.Point(187, 27);
      this.TextBDisabled.Margin = new System.Windows.Forms.Padding(5);
      this.TextBDisabled.Name = "TextBDisabled";
      this.TextBDisabled.Size = new System.Drawing.Size(24, 13);
      this.TextBDisabled.TabIndex = 2;
      this.TextBDisabled.Text = "Фон:";
      // 
      // SchemaItemLegendLabelTemperatureValue
      // 
      this.AcceptButton = this.ButOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoScroll = true;
      this.CancelButton = this.ButCancel;
      this.ClientSize = new System.Drawing.Size(369, 496);
      this.Controls.Add(this.groupBoxFormatErr);
      this.Controls.Add(this.groupBoxNotCriticalErr);
      this.Controls.Add(this.groupBoxCriticalErr);
      this.Controls.Add(this.groupBoxDisabled);
      this.Controls.Add(this.groupBoxHLD);
      this.Controls.Add(this.ButCancel);
      this.Controls.Add(this.ButLegendDefault);
      this.Controls.Add(this.ButOK);
      this.Controls.Add(this.groupBoxHLAG);
      this.Controls.Add(this.groupBoxShowValue);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.LookAndFeel.UseDefaultLookAndFeel = false;
      this.LookAndFeel.UseWindowsXPTheme = true;
      this.Margin = new System.Windows.Forms.Padding(8, 9, 8, 9);
      this.MaximizeBox = false;
      this.MinimumSize = new System.Drawing.Size(350, 440);
      this.Name = "SchemaItemLegendLabelTemperatureValue";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Стили отображения";
      ((System.ComponentModel.ISupportInitialize)(this.groupBoxShowValue)).EndInit();
      this.groupBoxShowValue.ResumeLayout(false);
      this.groupBoxShowValue.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditBShowValue.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditFShowValue.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupBoxHLD)).EndInit();
      this.groupBoxHLD.ResumeLayout(false);
      this.groupBoxHLD.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditBHLD.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditFHLD.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupBoxHLAG)).EndInit();
      this.groupBoxHLAG.ResumeLayout(false);
      this.groupBoxHLAG.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditBHLAG.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditFHLAG.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupBoxFormatErr)).EndInit();
      this.groupBoxFormatErr.ResumeLayout(false);
      this.groupBoxFormatErr.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditBFormatErr.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditFFormatErr.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupBoxNotCriticalErr)).EndInit();
      this.groupBoxNotCriticalErr.ResumeLayout(false);
      this.groupBoxNotCriticalErr.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditBNotCriticalErr.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditFNotCriticalErr.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupBoxCriticalErr)).EndInit();
      this.groupBoxCriticalErr.ResumeLayout(false);
      this.groupBoxCriticalErr.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditBCriticalErr.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditFCriticalErr.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupBoxDisabled)).EndInit();
      this.groupBoxDisabled.ResumeLayout(false);
      this.groupBoxDisabled.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditBDisabled.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEditFDisabled.Properties)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
