/*
 * Shows a SchemaItem's position and size in four spin editors and writes user edits back to it.
 * Assigning SchemaItem runs FillData, which clamps the item to the spinners' minimums and loads
 * the values while FSavingChanges is false. Every spinner's ValueChanged goes to SaveChanges,
 * which records an undo entry and then applies all four values through SetBounds.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
    public class SchemaItemEditor : VspUserControl, ISchemaItemEditor
    {
        private SchemaItem FSchemaItem;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.GroupControl groupBox2;
        private DevExpress.XtraEditors.LabelControl UpDownLeftText;
        private DevExpress.XtraEditors.SpinEdit UpDownHeight;
        private DevExpress.XtraEditors.SpinEdit UpDownWidth;
        private DevExpress.XtraEditors.LabelControl UpDownHeightText;
        private DevExpress.XtraEditors.LabelControl UpDownWidthText;
        private DevExpress.XtraEditors.SpinEdit UpDownTop;
        private DevExpress.XtraEditors.SpinEdit UpDownLeft;
        private DevExpress.XtraEditors.LabelControl UpDownTopText;

        public SchemaItem SchemaItem {
            get => FSchemaItem;
            set {
                FSchemaItem = value;
                FillData();
            }
        }

        /// <summary>
        /// While false, SaveChanges ignores ValueChanged events, so loading values in FillData does
        /// not write them back or add undo entries.
        /// </summary>
        private bool FSavingChanges = true;

        public SchemaItemEditor()
        {
            InitializeComponent();
        }

        public void FillData()
        {
            if (FSchemaItem is null)
                return;

            FSavingChanges = false;

            UpDownLeft.Visible = true;
            UpDownTop.Visible = true;
            UpDownWidth.Visible = true;
            UpDownHeight.Visible = true;

            var left = Convert.ToDecimal(FSchemaItem.Left);
            var top = Convert.ToDecimal(FSchemaItem.Top);
            var width = Convert.ToDecimal(FSchemaItem.Width);
            var height = Convert.ToDecimal(FSchemaItem.Height);

            // The minimums are set from the item before clamping, so the item's MinimumSize limits
            // both the spinners and the stored size.
            UpDownWidth.Properties.MinValue = Convert.ToDecimal(FSchemaItem.MinimumSize.Width);
            UpDownHeight.Properties.MinValue = Convert.ToDecimal(FSchemaItem.MinimumSize.Height);

            // Values below a minimum are raised on the item directly, with no undo entry; e.g.
            // Width 10 with MinimumSize.Width 20 sets both the item and the spinner to 20.
            if (left < UpDownLeft.Properties.MinValue)
                FSchemaItem.Left = Convert.ToInt32(left = UpDownLeft.Properties.MinValue);
            if (top < UpDownTop.Properties.MinValue)
                FSchemaItem.Top = Convert.ToInt32(top = UpDownTop.Properties.MinValue);
            if (width < UpDownWidth.Properties.MinValue)
                FSchemaItem.Width = Convert.ToInt32(width = UpDownWidth.Properties.MinValue);
            if (height < UpDownHeight.Properties.MinValue)
                FSchemaItem.Height = Convert.ToInt32(height = UpDownHeight.Properties.MinValue);

            UpDownLeft.Value = left;
            UpDownTop.Value = top;
            UpDownWidth.Value = width;
            UpDownHeight.Value = height;

            FSavingChanges = true;
        }

        private void SaveChanges(object sender, EventArgs e)
        {
            if (FSchemaItem is null)
                return;
            if (!FSavingChanges)
                return;

            // The undo entry holds the list entries equal to the edited item and is recorded
            // before SetBounds, so it captures the state before the change.
            if (FSchemaItem.FUzelSchema is not null) {
                //запоминаем состояние до изменения
                SchemaItem[] PrevItem = FSchemaItem.FUzelSchema.ItemsSchema
                    .Where(it => it == FSchemaItem)
                    .ToArray();
                FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, PrevItem);
            }

            // Any single spinner change reapplies all four bounds; the "d" mask and the 32767
            // maximum keep the values integral and within Int32.
            FSchemaItem.SetBounds(Convert.ToInt32(UpDownLeft.Value),
                Convert.ToInt32(UpDownTop.Value),
                Convert.ToInt32(UpDownWidth.Value),
                Convert.ToInt32(UpDownHeight.Value),
                BoundsSpecified.All);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Width and Height start with a minimum of 4, which FillData replaces with the item's
        /// MinimumSize.
        /// </summary>
        private void InitializeComponent()
        {
            groupBox2 = new DevExpress.XtraEditors.GroupControl();
            UpDownLeftText = new DevExpress.XtraEditors.LabelControl();
            UpDownHeight = new DevExpress.XtraEditors.SpinEdit();
            UpDownWidth = new DevExpress.XtraEditors.SpinEdit();
            UpDownHeightText = new DevExpress.XtraEditors.LabelControl();
            UpDownWidthText = new DevExpress.XtraEditors.LabelControl();
            UpDownTop = new DevExpress.XtraEditors.SpinEdit();
            UpDownLeft = new DevExpress.XtraEditors.SpinEdit();
            UpDownTopText = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)groupBox2).BeginInit();
            groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)UpDownHeight.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)UpDownWidth.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)UpDownTop.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)UpDownLeft.Properties).BeginInit();
            SuspendLayout();
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(UpDownLeftText);
            groupBox2.Controls.Add(UpDownHeight);
            groupBox2.Controls.Add(UpDownWidth);
            groupBox2.Controls.Add(UpDownHeightText);
            groupBox2.Controls.Add(UpDownWidthText);
            groupBox2.Controls.Add(UpDownTop);
            groupBox2.Controls.Add(UpDownLeft);
            groupBox2.Controls.Add(UpDownTopText);
            groupBox2.Location = new System.Drawing.Point(1, 0);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(355, 77);
            groupBox2.TabIndex = 0;
            groupBox2.Text = "Макет";
            // 
            // UpDownLeftText
            // 
            UpDownLeftText.Location = new System.Drawing.Point(7, 27);
            UpDownLeftText.Name = "UpDownLeftText";
            UpDownLeftText.Size = new System.Drawing.Size(35, 13);
            UpDownLeftText.TabIndex = 0;
            UpDownLeftText.Text = "Слева:";
            // 
            // UpDownHeight
            // 
            UpDownHeight.EditValue = new decimal(new int[] { 4, 0, 0, 0 });
            UpDownHeight.Location = new System.Drawing.Point(251, 50);
            UpDownHeight.Name = "UpDownHeight";
            UpDownHeight.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            UpDownHeight.Properties.Mask.EditMask = "d";
            UpDownHeight.Properties.MaxValue = new decimal(new int[] { 32767, 0, 0, 0 });
            UpDownHeight.Properties.MinValue = new decimal(new int[] { 4, 0, 0, 0 });
            UpDownHeight.Size = new System.Drawing.Size(98, 20);
            UpDownHeight.TabIndex = 7;
            UpDownHeight.ValueChanged += SaveChanges;
            // 
            // UpDownWidth
            // 
            UpDownWidth.EditValue = new decimal(new int[] { 4, 0, 0, 0 });
            UpDownWidth.Location = new System.Drawing.Point(65, 50);
            UpDownWidth.Name = "UpDownWidth";
            UpDownWidth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            UpDownWidth.Properties.Mask.EditMask = "d";
            UpDownWidth.Properties.MaxValue = new decimal(new int[] { 32767, 0, 0, 0 });
            UpDownWidth.Properties.MinValue = new decimal(new int[] { 4, 0, 0, 0 });
            UpDownWidth.Size = new System.Drawing.Size(98, 20);
            UpDownWidth.TabIndex = 5;
            UpDownWidth.ValueChanged += SaveChanges;
            // 
            // UpDownHeightText
            // 
            UpDownHeightText.AllowDrop = true;
            UpDownHeightText.Location = new System.Drawing.Point(196, 52);
            UpDownHeightText.Name = "UpDownHeightText";
            UpDownHeightText.Size = new System.Drawing.Size(41, 13);
            UpDownHeightText.TabIndex = 6;
            UpDownHeightText.Text = "Высота:";
            // 
            // UpDownWidthText
            // 
            UpDownWidthText.Location = new System.Drawing.Point(7, 52);
            UpDownWidthText.Name = "UpDownWidthText";
            UpDownWidthText.Size = new System.Drawing.Size(44, 13);
            UpDownWidthText.TabIndex = 4;
            UpDownWidthText.Text = "Ширина:";
            // 
            // UpDownTop
            // 
            UpDownTop.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            UpDownTop.Location = new System.Drawing.Point(251, 25);
            UpDownTop.Name = "UpDownTop";
            UpDownTop.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            UpDownTop.Properties.Mask.EditMask = "d";
            UpDownTop.Properties.MaxValue = new decimal(new int[] { 32767, 0, 0, 0 });
            UpDownTop.Size = new System.Drawing.Size(98, 20);
            UpDownTop.TabIndex = 3;
            UpDownTop.ValueChanged += SaveChanges;
            // 
            // UpDownLeft
            // 
            UpDownLeft.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            UpDownLeft.Location = new System.Drawing.Point(65, 25);
            UpDownLeft.Name = "UpDownLeft";
            UpDownLeft.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            UpDownLeft.Properties.Mask.EditMask = "d";
            UpDownLeft.Properties.MaxValue = new decimal(new int[] { 32767, 0, 0, 0 });
            UpDownLeft.Size = new System.Drawing.Size(98, 20);
            UpDownLeft.TabIndex = 1;
            UpDownLeft.ValueChanged += SaveChanges;
            // 
            // UpDownTopText
            // 
            UpDownTopText.Location = new System.Drawing.Point(196, 27);
            UpDownTopText.Name = "UpDownTopText";
            UpDownTopText.Size = new System.Drawing.Size(41, 13);
            UpDownTopText.TabIndex = 2;
            UpDownTopText.Text = "Сверху:";
            // 
            // SchemaItemEditor
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(groupBox2);
            Name = "SchemaItemEditor";
            Size = new System.Drawing.Size(356, 80);
            ((System.ComponentModel.ISupportInitialize)groupBox2).EndInit();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)UpDownHeight.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)UpDownWidth.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)UpDownTop.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)UpDownLeft.Properties).EndInit();
            ResumeLayout(false);
        }
    }
}
