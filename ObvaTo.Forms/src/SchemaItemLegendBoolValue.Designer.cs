namespace ObvaTo.Forms
{
    using DevExpress.XtraEditors;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Grid;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class SchemaItemLegendBoolValue : VspForm
    {
        private SchemaItemLabel FSchemaItem=null;
        public SchemaItemLabel SchemaItem
        {
            get => FSchemaItem;
            set
            {
                FSchemaItem = value;
                FillData();
            }
        }
        private IContainer components;
        private GroupControl groupBoxDisabled;
        private LabelControl TextFDisabled;
        private LabelControl TextBDisabled;
        private ColorEdit colorEditFDisabled;
        private ColorEdit colorEditBDisabled;
        private GroupControl groupBoxCriticalErr;
        private ColorEdit colorEditBCriticalErr;
        private ColorEdit colorEditFCriticalErr;
        private LabelControl TextFCriticalErr;
        private LabelControl TextBCriticalErr;
        private GroupControl groupBoxNotCriticalErr;
        private ColorEdit colorEditBNotCriticalErr;
        private ColorEdit colorEditFNotCriticalErr;
        private LabelControl TextFNotCriticalErr;
        private LabelControl TextBNotCriticalErr;
        private GroupControl groupBoxFormatErr;
        private ColorEdit colorEditBFormatErr;
        private ColorEdit colorEditFFormatErr;
        private LabelControl TextFFormatErr;
        private LabelControl TextBFormatErr;
        private GroupControl groupBoxOff;
        private ColorEdit colorEditFOff;
        private ColorEdit colorEditBOff;
        private LabelControl TextFOff;
        private LabelControl TextBOff;
        public SimpleButton ButOK;
        private LabelControl TextBOn;
        private LabelControl TextFOn;
        private GroupControl groupBoxOn;
        private ColorEdit colorEditBOn;
        private ColorEdit colorEditFOn;
        public SimpleButton ButLegendDefault;
        public SimpleButton ButCancel;
        private bool FSavingChanges = true;
        public SchemaItemLegendBoolValue()
        {
            InitializeComponent();
            FillData();
        }

        public void PanelDisable()
        {
            colorEditFDisabled.Enabled = false;
            colorEditBDisabled.Enabled = false;
            colorEditFCriticalErr.Enabled = false;
            colorEditBCriticalErr.Enabled = false;
            colorEditFNotCriticalErr.Enabled = false;
            colorEditBNotCriticalErr.Enabled = false;
            colorEditFFormatErr.Enabled = false;
            colorEditBFormatErr.Enabled = false;
            colorEditFOn.Enabled = false;
            colorEditBOn.Enabled = false;
            colorEditFOn.Enabled = false;
            colorEditBOn.Enabled = false;
            colorEditFOff.Enabled = false;
            colorEditBOff.Enabled = false;
            ButLegendDefault.Visible = false;
        }
        public void FillData()
        {
            if (FSchemaItem == null)
                return;
            FSavingChanges = false;
            if (FSchemaItem is SchemaItemButValue)
            {
                colorEditFDisabled.EditValue = ((SchemaItemButValue)FSchemaItem).StyleDisabled.ForeColor;
                colorEditBDisabled.EditValue = ((SchemaItemButValue)FSchemaItem).StyleDisabled.BackColor;
                colorEditFCriticalErr.EditValue = ((SchemaItemButValue)FSchemaItem).StyleCriticalError.ForeColor;
                colorEditBCriticalErr.EditValue = ((SchemaItemButValue)FSchemaItem).StyleCriticalError.BackColor;
                colorEditFNotCriticalErr.EditValue = ((SchemaItemButValue)FSchemaItem).StyleNotCriticalError.ForeColor;
                colorEditBNotCriticalErr.EditValue = ((SchemaItemButValue)FSchemaItem).StyleNotCriticalError.BackColor;
                colorEditFFormatErr.EditValue = ((SchemaItemButValue)FSchemaItem).StyleBadFormat.ForeColor;
                colorEditBFormatErr.EditValue = ((SchemaItemButValue)FSchemaItem).StyleBadFormat.BackColor;
                colorEditFOn.EditValue = ((SchemaItemButValue)FSchemaItem).StyleOnFormat.ForeColor;
                colorEditBOn.EditValue = ((SchemaItemButValue)FSchemaItem).StyleOnFormat.BackColor;
                colorEditFOff.EditValue = ((SchemaItemButValue)FSchemaItem).StyleOffFormat.ForeColor;
                colorEditBOff.EditValue = ((SchemaItemButValue)FSchemaItem).StyleOffFormat.BackColor;
            }
            else if (FSchemaItem is SchemaItemPictValue)
            {
                colorEditFDisabled.EditValue = ((SchemaItemPictValue)FSchemaItem).StyleDisabled.ForeColor;
                colorEditBDisabled.EditValue = ((SchemaItemPictValue)FSchemaItem).StyleDisabled.BackColor;
                colorEditFCriticalErr.EditValue = ((SchemaItemPictValue)FSchemaItem).StyleCriticalError.ForeColor;
                colorEditBCriticalErr.EditValue = ((SchemaItemPictValue)FSchemaItem).StyleCriticalError.BackColor;
                colorEditFNotCriticalErr.EditValue = ((SchemaItemPictValue)FSchemaItem).StyleNotCriticalError.ForeColor;
                colorEditBNotCriticalErr.EditValue = ((SchemaItemPictValue)FSchemaItem).StyleNotCriticalError.BackColor;
                colorEditFFormatErr.EditValue = ((SchemaItemPictValue)FSchemaItem).StyleBadFormat.ForeColor;
                colorEditBFormatErr.EditValue = ((SchemaItemPictValue)FSchemaItem).StyleBadFormat.BackColor;
                colorEditFOn.EditValue = ((SchemaItemPictValue)FSchemaItem).StyleOnFormat.ForeColor;
                colorEditBOn.EditValue = ((SchemaItemPictValue)FSchemaItem).StyleOnFormat.BackColor;
                colorEditFOff.EditValue = ((SchemaItemPictValue)FSchemaItem).StyleOffFormat.ForeColor;
                colorEditBOff.EditValue = ((SchemaItemPictValue)FSchemaItem).StyleOffFormat.BackColor;
            }
            else if (FSchemaItem is SchemaItemGrphObjValue)
            {
                colorEditFDisabled.EditValue = ((SchemaItemGrphObjValue)FSchemaItem).StyleDisabled.ForeColor;
                colorEditBDisabled.EditValue = ((SchemaItemGrphObjValue)FSchemaItem).StyleDisabled.BackColor;
                colorEditFCriticalErr.EditValue = ((SchemaItemGrphObjValue)FSchemaItem).StyleCriticalError.ForeColor;
                colorEditBCriticalErr.EditValue = ((SchemaItemGrphObjValue)FSchemaItem).StyleCriticalError.BackColor;
                colorEditFNotCriticalErr.EditValue = ((SchemaItemGrphObjValue)FSchemaItem).StyleNotCriticalError.ForeColor;
                colorEditBNotCriticalErr.EditValue = ((SchemaItemGrphObjValue)FSchemaItem).StyleNotCriticalError.BackColor;
                colorEditFFormatErr.EditValue = ((SchemaItemGrphObjValue)FSchemaItem).StyleBadFormat.ForeColor;
                colorEditBFormatErr.EditValue = ((SchemaItemGrphObjValue)FSchemaItem).StyleBadFormat.BackColor;
                colorEditFOn.EditValue = ((SchemaItemGrphObjValue)FSchemaItem).StyleOnFormat.ForeColor;
                colorEditBOn.EditValue = ((SchemaItemGrphObjValue)FSchemaItem).StyleOnFormat.BackColor;
                colorEditFOff.EditValue = ((SchemaItemGrphObjValue)FSchemaItem).StyleOffFormat.ForeColor;
                colorEditBOff.EditValue = ((SchemaItemGrphObjValue)FSchemaItem).StyleOffFormat.BackColor;
            }
            FSavingChanges = true;

        }
        public void SaveChanges(Object sender, EventArgs e)
        {
            if (FSchemaItem == null)
                return;
            if (!FSavingChanges)
                return;
            if (FSchemaItem.FUzelSchema != null)
            {
                SchemaItem[] FChangesSchemaItemArray = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
                FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, FChangesSchemaItemArray);
            }
            if (FSchemaItem is SchemaItemButValue)
            {
                ((SchemaItemButValue)FSchemaItem).StyleDisabled.ForeColor = (Color)colorEditFDisabled.EditValue;
                ((SchemaItemButValue)FSchemaItem).StyleDisabled.BackColor = (Color)colorEditBDisabled.EditValue;

                ((SchemaItemButValue)FSchemaItem).StyleCriticalError.ForeColor = (Color)colorEditFCriticalErr.EditValue;
                ((SchemaItemButValue)FSchemaItem).StyleCriticalError.BackColor = (Color)colorEditBCriticalErr.EditValue;

                ((SchemaItemButValue)FSchemaItem).StyleNotCriticalError.ForeColor = (Color)colorEditFNotCriticalErr.EditValue;
                ((SchemaItemButValue)FSchemaItem).StyleNotCriticalError.BackColor = (Color)colorEditBNotCriticalErr.EditValue;

                ((SchemaItemButValue)FSchemaItem).StyleBadFormat.ForeColor = (Color)colorEditFFormatErr.EditValue;
                ((SchemaItemButValue)FSchemaItem).StyleBadFormat.BackColor = (Color)colorEditBFormatErr.EditValue;

                ((SchemaItemButValue)FSchemaItem).StyleOnFormat.ForeColor = (Color)colorEditFOn.EditValue;
                ((SchemaItemButValue)FSchemaItem).StyleOnFormat.BackColor = (Color)colorEditBOn.EditValue;

                ((SchemaItemButValue)FSchemaItem).StyleOffFormat.ForeColor = (Color)colorEditFOff.EditValue;
                ((SchemaItemButValue)FSchemaItem).StyleOffFormat.BackColor = (Color)colorEditBOff.EditValue;
            }
            else if (FSchemaItem is SchemaItemPictValue)
            {
                ((SchemaItemPictValue)FSchemaItem).StyleDisabled.ForeColor = (Color)colorEditFDisabled.EditValue;
                ((SchemaItemPictValue)FSchemaItem).StyleDisabled.BackColor = (Color)colorEditBDisabled.EditValue;

                ((SchemaItemPictValue)FSchemaItem).StyleCriticalError.ForeColor = (Color)colorEditFCriticalErr.EditValue;
                ((SchemaItemPictValue)FSchemaItem).StyleCriticalError.BackColor = (Color)colorEditBCriticalErr.EditValue;

                ((SchemaItemPictValue)FSchemaItem).StyleNotCriticalError.ForeColor = (Color)colorEditFNotCriticalErr.EditValue;
                ((SchemaItemPictValue)FSchemaItem).StyleNotCriticalError.BackColor = (Color)colorEditBNotCriticalErr.EditValue;

                ((SchemaItemPictValue)FSchemaItem).StyleBadFormat.ForeColor = (Color)colorEditFFormatErr.EditValue;
                ((SchemaItemPictValue)FSchemaItem).StyleBadFormat.BackColor = (Color)colorEditBFormatErr.EditValue;

                ((SchemaItemPictValue)FSchemaItem).StyleOnFormat.ForeColor = (Color)colorEditFOn.EditValue;
                ((SchemaItemPictValue)FSchemaItem).StyleOnFormat.BackColor = (Color)colorEditBOn.EditValue;

                ((SchemaItemPictValue)FSchemaItem).StyleOffFormat.ForeColor = (Color)colorEditFOff.EditValue;
                ((SchemaItemPictValue)FSchemaItem).StyleOffFormat.BackColor = (Color)colorEditBOff.EditValue;
            }
            else if (FSchemaItem is SchemaItemGrphObjValue)
            {
                ((SchemaItemGrphObjValue)FSchemaItem).StyleDisabled.ForeColor = (Color)colorEditFDisabled.EditValue;
                ((SchemaItemGrphObjValue)FSchemaItem).StyleDisabled.BackColor = (Color)colorEditBDisabled.EditValue;

                ((SchemaItemGrphObjValue)FSchemaItem).StyleCriticalError.ForeColor = (Color)colorEditFCriticalErr.EditValue;
                ((SchemaItemGrphObjValue)FSchemaItem).StyleCriticalError.BackColor = (Color)colorEditBCriticalErr.EditValue;

                ((SchemaItemGrphObjValue)FSchemaItem).StyleNotCriticalError.ForeColor = (Color)colorEditFNotCriticalErr.EditValue;
                ((SchemaItemGrphObjValue)FSchemaItem).StyleNotCriticalError.BackColor = (Color)colorEditBNotCriticalErr.EditValue;

                ((SchemaItemGrphObjValue)FSchemaItem).StyleBadFormat.ForeColor = (Color)colorEditFFormatErr.EditValue;
                ((SchemaItemGrphObjValue)FSchemaItem).StyleBadFormat.BackColor = (Color)colorEditBFormatErr.EditValue;

                ((SchemaItemGrphObjValue)FSchemaItem).StyleOnFormat.ForeColor = (Color)colorEditFOn.EditValue;
                ((SchemaItemGrphObjValue)FSchemaItem).StyleOnFormat.BackColor = (Color)colorEditBOn.EditValue;

                ((SchemaItemGrphObjValue)FSchemaItem).StyleOffFormat.ForeColor = (Color)colorEditFOff.EditValue;
                ((SchemaItemGrphObjValue)FSchemaItem).StyleOffFormat.BackColor = (Color)colorEditBOff.EditValue;
            }
        }
        private void ButOK_Click(Object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            Close();
        }
        private void ButCancel_Click(Object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }
        private void ButLegendDefault_Click(Object sender, EventArgs e)
        {
            if (FSchemaItem == null)
                return;
            colorEditFDisabled.EditValue = Color.FromArgb(255, 192, 192, 192);
            colorEditBDisabled.EditValue = Color.FromArgb(255, 128, 128, 128);

            colorEditFCriticalErr.EditValue = Color.FromArgb(255, 192, 192, 192);
            colorEditBCriticalErr.EditValue = Color.FromArgb(255, 128, 0, 128);

            colorEditFNotCriticalErr.EditValue = Color.FromArgb(255, 192, 192, 192);
            colorEditBNotCriticalErr.EditValue = Color.FromArgb(255, 255, 0, 255);

            colorEditFFormatErr.EditValue = Color.FromArgb(255, 192, 192, 192);
            colorEditBFormatErr.EditValue = Color.FromArgb(255, 255, 128, 255);

            colorEditFOn.EditValue = Color.FromArgb(255, 192, 192, 192);
            colorEditBOn.EditValue = Color.FromArgb(255, 0, 128, 0);

            colorEditFOff.EditValue = Color.FromArgb(255, 192, 192, 192);
            colorEditBOff.EditValue = Color.FromArgb(255, 64, 64, 64);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObvaTo.Forms.SchemaItemLegendBoolValue));
            this.groupBoxDisabled = new DevExpress.XtraEditors.GroupControl();
            this.colorEditBDisabled = new DevExpress.XtraEditors.ColorEdit();
            this.colorEditFDisabled = new DevExpress.XtraEditors.ColorEdit();
            this.TextFDisabled = new DevExpress.XtraEditors.LabelControl();
            this.TextBDisabled = new DevExpress.XtraEditors.LabelControl();
            this.groupBoxCriticalErr = new DevExpress.XtraEditors.GroupControl();
            this.colorEditBCriticalErr = new DevExpress.XtraEditors.ColorEdit();
            this.colorEditFCriticalErr = new DevExpress.XtraEditors.ColorEdit();
            this.TextFCriticalErr = new DevExpress.XtraEditors.LabelControl();
            this.TextBCriticalErr = new DevExpress.XtraEditors.LabelControl();
            this.groupBoxNotCriticalErr = new DevExpress.XtraEditors.GroupControl();
            this.colorEditBNotCriticalErr = new DevExpress.XtraEditors.ColorEdit();
            this.colorEditFNotCriticalErr = new DevExpress.XtraEditors.ColorEdit();
            this.TextFNotCriticalErr = new DevExpress.XtraEditors.LabelControl();
            this.TextBNotCriticalErr = new DevExpress.XtraEditors.LabelControl();
            this.groupBoxFormatErr = new DevExpress.XtraEditors.GroupControl();
            this.colorEditBFormatErr = new DevExpress.XtraEditors.ColorEdit();
            this.colorEditFFormatErr = new DevExpress.XtraEditors.ColorEdit();
            this.TextFFormatErr = new DevExpress.XtraEditors.LabelControl();
            this.TextBFormatErr = new DevExpress.XtraEditors.LabelControl();
            this.groupBoxOff = new DevExpress.XtraEditors.GroupControl();
            this.colorEditFOff = new DevExpress.XtraEditors.ColorEdit();
            this.colorEditBOff = new DevExpress.XtraEditors.ColorEdit();
            this.TextFOff = new DevExpress.XtraEditors.LabelControl();
            this.TextBOff = new DevExpress.XtraEditors.LabelControl();
            this.ButOK = new DevExpress.XtraEditors.SimpleButton();
            this.TextBOn = new DevExpress.XtraEditors.LabelControl();
            this.TextFOn = new DevExpress.XtraEditors.LabelControl();
            this.groupBoxOn = new DevExpress.XtraEditors.GroupControl();
            this.colorEditBOn = new DevExpress.XtraEditors.ColorEdit();
            this.colorEditFOn = new DevExpress.XtraEditors.ColorEdit();
            this.ButLegendDefault = new DevExpress.XtraEditors.SimpleButton();
            this.ButCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxDisabled)).BeginInit();
            this.groupBoxDisabled.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBDisabled.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFDisabled.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxCriticalErr)).BeginInit();
            this.groupBoxCriticalErr.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBCriticalErr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFCriticalErr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxNotCriticalErr)).BeginInit();
            this.groupBoxNotCriticalErr.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBNotCriticalErr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFNotCriticalErr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxFormatErr)).BeginInit();
            this.groupBoxFormatErr.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBFormatErr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFFormatErr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxOff)).BeginInit();
            this.groupBoxOff.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFOff.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBOff.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxOn)).BeginInit();
            this.groupBoxOn.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBOn.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFOn.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxDisabled
            // 
            this.groupBoxDisabled.Controls.Add(this.colorEditBDisabled);
            this.groupBoxDisabled.Controls.Add(this.colorEditFDisabled);
            this.groupBoxDisabled.Controls.Add(this.TextFDisabled);
            this.groupBoxDisabled.Controls.Add(this.TextBDisabled);
            this.groupBoxDisabled.Location = new System.Drawing.Point(12, 124);
            this.groupBoxDisabled.Name = "groupBoxDisabled";
            this.groupBoxDisabled.Size = new System.Drawing.Size(360, 52);
            this.groupBoxDisabled.TabIndex = 2;
            this.groupBoxDisabled.Text = "Стиль при отсутствии связи";
            // 
            // colorEditBDisabled
            // 
            this.colorEditBDisabled.EditValue = System.Drawing.Color.Empty;
            this.colorEditBDisabled.Location = new System.Drawing.Point(229, 23);
            this.colorEditBDisabled.Name = "colorEditBDisabled";
            this.colorEditBDisabled.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditBDisabled.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditBDisabled.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditBDisabled.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditBDisabled.Size = new System.Drawing.Size(125, 20);
            this.colorEditBDisabled.TabIndex = 3;
            // 
            // colorEditFDisabled
            // 
            this.colorEditFDisabled.EditValue = System.Drawing.Color.Empty;
            this.colorEditFDisabled.Location = new System.Drawing.Point(53, 23);
            this.colorEditFDisabled.Name = "colorEditFDisabled";
            this.colorEditFDisabled.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditFDisabled.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditFDisabled.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditFDisabled.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditFDisabled.Size = new System.Drawing.Size(125, 20);
            this.colorEditFDisabled.TabIndex = 1;
            // 
            // TextFDisabled
            // 
            this.TextFDisabled.Location = new System.Drawing.Point(5, 25);
            this.TextFDisabled.Name = "TextFDisabled";
            this.TextFDisabled.Size = new System.Drawing.Size(33, 13);
            this.TextFDisabled.TabIndex = 0;
            this.TextFDisabled.Text = "Текст:";
            // 
            // TextBDisabled
            // 
            this.TextBDisabled.Location = new System.Drawing.Point(190, 25);
            this.TextBDisabled.Name = "TextBDisabled";
            this.TextBDisabled.Size = new System.Drawing.Size(24, 13);
            this.TextBDisabled.TabIndex = 2;
            this.TextBDisabled.Text = "Фон:";
            // 
            // groupBoxCriticalErr
            // 
            this.groupBoxCriticalErr.Controls.Add(this.colorEditBCriticalErr);
            this.groupBoxCriticalErr.Controls.Add(this.colorEditFCriticalErr);
            this.groupBoxCriticalErr.Controls.Add(this.TextFCriticalErr);
            this.groupBoxCriticalErr.Controls.Add(this.TextBCriticalErr);
            this.groupBoxCriticalErr.Location = new System.Drawing.Point(12, 180);
            this.groupBoxCriticalErr.Name = "groupBoxCriticalErr";
            this.groupBoxCriticalErr.Size = new System.Drawing.Size(360, 52);
            this.groupBoxCriticalErr.TabIndex = 3;
            this.groupBoxCriticalErr.Text = "Стиль при критической ошибке";
            // 
            // colorEditBCriticalErr
            // 
            this.colorEditBCriticalErr.EditValue = System.Drawing.Color.Empty;
            this.colorEditBCriticalErr.Location = new System.Drawing.Point(229, 23);
            this.colorEditBCriticalErr.Name = "colorEditBCriticalErr";
            this.colorEditBCriticalErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditBCriticalErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditBCriticalErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditBCriticalErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditBCriticalErr.Size = new System.Drawing.Size(125, 20);
            this.colorEditBCriticalErr.TabIndex = 3;
            // 
            // colorEditFCriticalErr
            // 
            this.colorEditFCriticalErr.EditValue = System.Drawing.Color.Empty;
            this.colorEditFCriticalErr.Location = new System.Drawing.Point(53, 23);
            this.colorEditFCriticalErr.Name = "colorEditFCriticalErr";
            this.colorEditFCriticalErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditFCriticalErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditFCriticalErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditFCriticalErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditFCriticalErr.Size = new System.Drawing.Size(125, 20);
            this.colorEditFCriticalErr.TabIndex = 1;
            // 
            // TextFCriticalErr
            // 
            this.TextFCriticalErr.Location = new System.Drawing.Point(5, 25);
            this.TextFCriticalErr.Name = "TextFCriticalErr";
            this.TextFCriticalErr.Size = new System.Drawing.Size(33, 13);
            this.TextFCriticalErr.TabIndex = 0;
            this.TextFCriticalErr.Text = "Текст:";
            // 
            // TextBCriticalErr
            // 
            this.TextBCriticalErr.Location = new System.Drawing.Point(190, 25);
            this.TextBCriticalErr.Name = "TextBCriticalErr";
            this.TextBCriticalErr.Size = new System.Drawing.Size(24, 13);
            this.TextBCriticalErr.TabIndex = 2;
            this.TextBCriticalErr.Text = "Фон:";
            // 
            // groupBoxNotCriticalErr
            // 
            this.groupBoxNotCriticalErr.Controls.Add(this.colorEditBNotCriticalErr);
            this.groupBoxNotCriticalErr.Controls.Add(this.colorEditFNotCriticalErr);
            this.groupBoxNotCriticalErr.Controls.Add(this.TextFNotCriticalErr);
            this.groupBoxNotCriticalErr.Controls.Add(this.TextBNotCriticalErr);
            this.groupBoxNotCriticalErr.Location = new System.Drawing.Point(12, 236);
            this.groupBoxNotCriticalErr.Name = "groupBoxNotCriticalErr";
            this.groupBoxNotCriticalErr.Size = new System.Drawing.Size(360, 52);
            this.groupBoxNotCriticalErr.TabIndex = 4;
            this.groupBoxNotCriticalErr.Text = "Стиль при некритической ошибке";
            // 
            // colorEditBNotCriticalErr
            // 
            this.colorEditBNotCriticalErr.EditValue = System.Drawing.Color.Empty;
            this.colorEditBNotCriticalErr.Location = new System.Drawing.Point(229, 23);
            this.colorEditBNotCriticalErr.Name = "colorEditBNotCriticalErr";
            this.colorEditBNotCriticalErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditBNotCriticalErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditBNotCriticalErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditBNotCriticalErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditBNotCriticalErr.Size = new System.Drawing.Size(125, 20);
            this.colorEditBNotCriticalErr.TabIndex = 3;
            // 
            // colorEditFNotCriticalErr
            // 
            this.colorEditFNotCriticalErr.EditValue = System.Drawing.Color.Empty;
            this.colorEditFNotCriticalErr.Location = new System.Drawing.Point(53, 23);
            this.colorEditFNotCriticalErr.Name = "colorEditFNotCriticalErr";
            this.colorEditFNotCriticalErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditFNotCriticalErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditFNotCriticalErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditFNotCriticalErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditFNotCriticalErr.Size = new System.Drawing.Size(125, 20);
            this.colorEditFNotCriticalErr.TabIndex = 1;
            // 
            // TextFNotCriticalErr
            // 
            this.TextFNotCriticalErr.Location = new System.Drawing.Point(5, 25);
            this.TextFNotCriticalErr.Name = "TextFNotCriticalErr";
            this.TextFNotCriticalErr.Size = new System.Drawing.Size(33, 13);
            this.TextFNotCriticalErr.TabIndex = 0;
            this.TextFNotCriticalErr.Text = "Текст:";
            // 
            // TextBNotCriticalErr
            // 
            this.TextBNotCriticalErr.Location = new System.Drawing.Point(190, 25);
            this.TextBNotCriticalErr.Name = "TextBNotCriticalErr";
            this.TextBNotCriticalErr.Size = new System.Drawing.Size(24, 13);
            this.TextBNotCriticalErr.TabIndex = 2;
            this.TextBNotCriticalErr.Text = "Фон:";
            // 
            // groupBoxFormatErr
            // 
            this.groupBoxFormatErr.Controls.Add(this.colorEditBFormatErr);
            this.groupBoxFormatErr.Controls.Add(this.colorEditFFormatErr);
            this.groupBoxFormatErr.Controls.Add(this.TextFFormatErr);
            this.groupBoxFormatErr.Controls.Add(this.TextBFormatErr);
            this.groupBoxFormatErr.Location = new System.Drawing.Point(12, 292);
            this.groupBoxFormatErr.Name = "groupBoxFormatErr";
            this.groupBoxFormatErr.Size = new System.Drawing.Size(360, 52);
            this.groupBoxFormatErr.TabIndex = 5;
            this.groupBoxFormatErr.Text = "Стиль при неверном формате";
            // 
            // colorEditBFormatErr
            // 
            this.colorEditBFormatErr.EditValue = System.Drawing.Color.Empty;
            this.colorEditBFormatErr.Location = new System.Drawing.Point(229, 23);
            this.colorEditBFormatErr.Name = "colorEditBFormatErr";
            this.colorEditBFormatErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditBFormatErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditBFormatErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditBFormatErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditBFormatErr.Size = new System.Drawing.Size(125, 20);
            this.colorEditBFormatErr.TabIndex = 3;
            // 
            // colorEditFFormatErr
            // 
            this.colorEditFFormatErr.EditValue = System.Drawing.Color.Empty;
            this.colorEditFFormatErr.Location = new System.Drawing.Point(53, 23);
            this.colorEditFFormatErr.Name = "colorEditFFormatErr";
            this.colorEditFFormatErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditFFormatErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditFFormatErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditFFormatErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditFFormatErr.Size = new System.Drawing.Size(125, 20);
            this.colorEditFFormatErr.TabIndex = 1;
            // 
            // TextFFormatErr
            // 
            this.TextFFormatErr.Location = new System.Drawing.Point(5, 25);
            this.TextFFormatErr.Name = "TextFFormatErr";
            this.TextFFormatErr.Size = new System.Drawing.Size(33, 13);
            this.TextFFormatErr.TabIndex = 0;
            this.TextFFormatErr.Text = "Текст:";
            // 
            // TextBFormatErr
            // 
            this.TextBFormatErr.Location = new System.Drawing.Point(190, 25);
            this.TextBFormatErr.Name = "TextBFormatErr";
            this.TextBFormatErr.Size = new System.Drawing.Size(24, 13);
            this.TextBFormatErr.TabIndex = 2;
            this.TextBFormatErr.Text = "Фон:";
            // 
            // groupBoxOff
            // 
            this.groupBoxOff.Controls.Add(this.colorEditFOff);
            this.groupBoxOff.Controls.Add(this.colorEditBOff);
            this.groupBoxOff.Controls.Add(this.TextFOff);
            this.groupBoxOff.Controls.Add(this.TextBOff);
            this.groupBoxOff.Location = new System.Drawing.Point(12, 68);
            this.groupBoxOff.Name = "groupBoxOff";
            this.groupBoxOff.Size = new System.Drawing.Size(360, 52);
            this.groupBoxOff.TabIndex = 1;
            this.groupBoxOff.Text = "Стиль при выключении";
            // 
            // colorEditFOff
            // 
            this.colorEditFOff.EditValue = System.Drawing.Color.Empty;
            this.colorEditFOff.Location = new System.Drawing.Point(53, 23);
            this.colorEditFOff.Name = "colorEditFOff";
            this.colorEditFOff.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditFOff.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditFOff.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditFOff.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditFOff.Size = new System.Drawing.Size(125, 20);
            this.colorEditFOff.TabIndex = 1;
            // 
            // colorEditBOff
            // 
            this.colorEditBOff.EditValue = System.Drawing.Color.Empty;
            this.colorEditBOff.Location = new System.Drawing.Point(229, 23);
            this.colorEditBOff.Name = "colorEditBOff";
            this.colorEditBOff.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditBOff.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditBOff.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditBOff.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditBOff.Size = new System.Drawing.Size(125, 20);
            this.colorEditBOff.TabIndex = 3;
            // 
            // TextFOff
            // 
            this.TextFOff.Location = new System.Drawing.Point(5, 25);
            this.TextFOff.Name = "TextFOff";
            this.TextFOff.Size = new System.Drawing.Size(33, 13);
            this.TextFOff.TabIndex = 0;
            this.TextFOff.Text = "Текст:";
            // 
            // TextBOff
            // 
            this.TextBOff.Location = new System.Drawing.Point(190, 25);
            this.TextBOff.Name = "TextBOff";
            this.TextBOff.Size = new System.Drawing.Size(24, 13);
            this.TextBOff.TabIndex = 2;
            this.TextBOff.Text = "Фон:";
            // 
            // ButOK
            // 
            this.ButOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButOK.Location = new System.Drawing.Point(212, 358);
            this.ButOK.Name = "ButOK";
            this.ButOK.Size = new System.Drawing.Size(75, 23);
            this.ButOK.TabIndex = 7;
            this.ButOK.Text = "OK";
            this.ButOK.Click += new System.EventHandler(this.ButOK_Click);
            // 
            // TextBOn
            // 
            this.TextBOn.Location = new System.Drawing.Point(190, 25);
            this.TextBOn.Name = "TextBOn";
            this.TextBOn.Size = new System.Drawing.Size(24, 13);
            this.TextBOn.TabIndex = 2;
            this.TextBOn.Text = "Фон:";
            // 
            // TextFOn
            // 
            this.TextFOn.Location = new System.Drawing.Point(5, 25);
            this.TextFOn.Name = "TextFOn";
            this.TextFOn.Size = new System.Drawing.Size(33, 13);
            this.TextFOn.TabIndex = 0;
            this.TextFOn.Text = "Текст:";
            // 
            // groupBoxOn
            // 
            this.groupBoxOn.Controls.Add(this.colorEditBOn);
            this.groupBoxOn.Controls.Add(this.colorEditFOn);
            this.groupBoxOn.Controls.Add(this.TextFOn);
            this.groupBoxOn.Controls.Add(this.TextBOn);
            this.groupBoxOn.Location = new System.Drawing.Point(12, 12);
            this.groupBoxOn.Name = "groupBoxOn";
            this.groupBoxOn.Size = new System.Drawing.Size(360, 52);
            this.groupBoxOn.TabIndex = 0;
            this.groupBoxOn.Text = "Стиль при включении";
            // 
            // colorEditBOn
            // 
            this.colorEditBOn.EditValue = System.Drawing.Color.Empty;
            this.colorEditBOn.Location = new System.Drawing.Point(229, 23);
            this.colorEditBOn.Name = "colorEditBOn";
            this.colorEditBOn.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditBOn.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditBOn.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditBOn.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditBOn.Size = new System.Drawing.Size(125, 20);
            this.colorEditBOn.TabIndex = 3;
            // 
            // colorEditFOn
            // 
            this.colorEditFOn.EditValue = System.Drawing.Color.Empty;
            this.colorEditFOn.Location = new System.Drawing.Point(53, 23);
            this.colorEditFOn.Name = "colorEditFOn";
            this.colorEditFOn.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditFOn.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditFOn.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditFOn.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditFOn.Size = new System.Drawing.Size(125, 20);
            this.colorEditFOn.TabIndex = 1;
            // 
            // ButLegendDefault
            // 
            this.ButLegendDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ButLegendDefault.Location = new System.Drawing.Point(12, 358);
            this.ButLegendDefault.Name = "ButLegendDefault";
            this.ButLegendDefault.Size = new System.Drawing.Size(100, 23);
            this.ButLegendDefault.TabIndex = 6;
            this.ButLegendDefault.Text = "По умолчанию";
            this.ButLegendDefault.Click += new System.EventHandler(this.ButLegendDefault_Click);
            // 
            // ButCancel
            // 
            this.ButCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButCancel.Location = new System.Drawing.Point(297, 358);
            this.ButCancel.Name = "ButCancel";
            this.ButCancel.Size = new System.Drawing.Size(75, 23);
            this.ButCancel.TabIndex = 8;
            this.ButCancel.Text = "Отмена";
            this.ButCancel.Click += new System.EventHandler(this.ButCancel_Click);
            // 
            // SchemaItemLegendBoolValue
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(380, 393);
            this.Controls.Add(this.ButCancel);
            this.Controls.Add(this.ButLegendDefault);
            this.Controls.Add(this.ButOK);
            this.Controls.Add(this.groupBoxOn);
            this.Controls.Add(this.groupBoxOff);
            this.Controls.Add(this.groupBoxFormatErr);
            this.Controls.Add(this.groupBoxNotCriticalErr);
            this.Controls.Add(this.groupBoxCriticalErr);
            this.Controls.Add(this.groupBoxDisabled);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(350, 348);
            this.Name = "SchemaItemLegendBoolValue";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Стили отображения";
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxDisabled)).EndInit();
            this.groupBoxDisabled.ResumeLayout(false);
            this.groupBoxDisabled.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBDisabled.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFDisabled.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxCriticalErr)).EndInit();
            this.groupBoxCriticalErr.ResumeLayout(false);
            this.groupBoxCriticalErr.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBCriticalErr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFCriticalErr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxNotCriticalErr)).EndInit();
            this.groupBoxNotCriticalErr.ResumeLayout(false);
            this.groupBoxNotCriticalErr.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBNotCriticalErr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFNotCriticalErr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxFormatErr)).EndInit();
            this.groupBoxFormatErr.ResumeLayout(false);
            this.groupBoxFormatErr.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBFormatErr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFFormatErr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxOff)).EndInit();
            this.groupBoxOff.ResumeLayout(false);
            this.groupBoxOff.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFOff.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBOff.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxOn)).EndInit();
            this.groupBoxOn.ResumeLayout(false);
            this.groupBoxOn.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBOn.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFOn.Properties)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
