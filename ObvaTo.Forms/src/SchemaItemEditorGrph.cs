/*
 * Edits a graph schema item. Assigning SchemaItem, or showing the control, runs FillData, which
 * copies the item's values into the spin, color, combo and check editors. Editor change events
 * then go to SaveChanges, which records an undo entry and writes the grid, range, buffer and check
 * values back into the item. FSavingChanges is cleared during FillData so those programmatic
 * updates neither write back nor add undo entries. The graph type combo writes only TypeGrph,
 * without an undo entry.
 */
using System;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
    public partial class SchemaItemEditorGrph : VspUserControl, ISchemaItemEditor
    {
        private SchemaItemGrph FSchemaItem;
        public SchemaItem SchemaItem
        {
            get => FSchemaItem;
            set
            {
                // The label's current item is compared, not FSchemaItem, so reassigning the same
                // item does not reload the editors.
                if (ElemSchemaItemEditorLabel.SchemaItem != value)
                {
                    ElemSchemaItemEditorLabel.SchemaItem = value;
                    // The value must be a SchemaItemGrph or null; any other SchemaItem subtype
                    // makes this cast throw.
                    FSchemaItem = (SchemaItemGrph)value;
                    // VspSymbolScheme must be set before SchemaItem, since it is passed on here
                    // and FillData reads its ItemsSchema.
                    ElemSchemaItemEditorLabel.VspSymbolScheme = VspSymbolScheme;
                    FillData();
                }
            }
        }
        /// <summary>
        /// True except while FillData is running; SaveChanges does nothing while it is false.
        /// </summary>
        private bool FSavingChanges = true;
        public VspSymbolScheme VspSymbolScheme;

        #region Initialize
        public SchemaItemEditorGrph()
        {
            InitializeComponent();
        }

        public void FillData()
        {
            if (FSchemaItem == null) return;

            FSavingChanges = false;

            if (FSchemaItem.EditRealArch)
            {
                TextUpDownDpz.Visible = true;
                UpDownDpz.Visible = true;
                TextUpDownBuf.Visible = true;
                UpDownBuf.Visible = true;
            }
            else
            {
                TextUpDownDpz.Visible = false;
                UpDownDpz.Visible = false;
                TextUpDownBuf.Visible = false;
                UpDownBuf.Visible = false;
            }

            // Only the lower bound is enforced, and the item itself is corrected. For example, a
            // BufVal of 50 becomes 100 in both the item and the spin editor.
            decimal Buf = Convert.ToDecimal(FSchemaItem.BufVal);
            decimal Dpz = Convert.ToDecimal(FSchemaItem.DpzTime);
            if (Buf < UpDownBuf.Properties.MinValue)
                FSchemaItem.BufVal = Convert.ToInt32(Buf = UpDownBuf.Properties.MinValue);
            if (Dpz < UpDownDpz.Properties.MinValue)
                FSchemaItem.DpzTime = Convert.ToInt32(Dpz = UpDownDpz.Properties.MinValue);
            UpDownBuf.Value = Buf;
            UpDownDpz.Value = Dpz;
            colorEditMajorGridColor.EditValue = FSchemaItem.MajorGridColor;
            colorEditMinorGridColor.EditValue = FSchemaItem.MinorGridColor;
            UpDownMinorGridHeight.Value = FSchemaItem.CountMinorGridHeight;
            UpDownMinorGridWidth.Value = FSchemaItem.CountMinorGridWidth;

            // Only "GrphA" and "GrphD" select a combo item; any other value leaves the previous
            // selection.
            if (FSchemaItem.TypeGrph == "GrphA")
            { comboBoxTypeGrph.SelectedItem = comboBoxTypeGrph.Properties.Items.GetItem(0); }
            if (FSchemaItem.TypeGrph == "GrphD")
            { comboBoxTypeGrph.SelectedItem = comboBoxTypeGrph.Properties.Items.GetItem(1); }

            // Counts items whose IDParentItem is -1. With two or more, auto-size is forced off and
            // disabled. That forced value reaches the item only on a later SaveChanges.
            if (VspSymbolScheme.ItemsSchema.Where(it => it.IDParentItem == -1).ToArray().Length > 1)
            {
                AutoSizeCheckBox.Checked = false;
                AutoSizeCheckBox.Enabled = false;
            }
            else
            {
                AutoSizeCheckBox.Enabled = true;
                AutoSizeCheckBox.Checked = FSchemaItem.AutoSizeCheck;
            }

            AutoSortCheckBox.Checked = FSchemaItem.AutoSortCheck;

            FSavingChanges = true;
        }

        private void SaveChanges(object sender, EventArgs e)
        {
            if (!FSavingChanges) return;
            // The undo entry is taken before any property is overwritten, so it holds the item's
            // previous state.
            if (FSchemaItem.FUzelSchema != null)
            {
                SchemaItem[] SchemaItemArray =
                    FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
                FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, SchemaItemArray);
            }

            // The color editors start at Color.Empty, so EditValue is expected to hold a Color
            // here.
            FSchemaItem.MajorGridColor = (Color)colorEditMajorGridColor.EditValue;
            FSchemaItem.MinorGridColor = (Color)colorEditMinorGridColor.EditValue;
            FSchemaItem.CountMinorGridHeight = Convert.ToInt32(UpDownMinorGridHeight.Value);
            FSchemaItem.CountMinorGridWidth = Convert.ToInt32(UpDownMinorGridWidth.Value);
            FSchemaItem.DpzTime = Convert.ToInt32(UpDownDpz.Value);
            FSchemaItem.BufVal = Convert.ToInt32(UpDownBuf.Value);
            FSchemaItem.AutoSizeCheck = AutoSizeCheckBox.Checked;
            FSchemaItem.AutoSortCheck = AutoSortCheckBox.Checked;
        }

        private void colorEditMajorGridColor_ColorChanged(object sender, EventArgs e)
        {
            SaveChanges(sender, e);
        }

        private void colorEditMinorGridColor_ColorChanged(object sender, EventArgs e)
        {
            SaveChanges(sender, e);
        }

        private void comboBoxTypeGrph_SelectedIndexChanged(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.Controls.ImageComboBoxItem SelectTypeGrph =
                comboBoxTypeGrph.SelectedItem as DevExpress.XtraEditors.Controls.ImageComboBoxItem;
            if (SelectTypeGrph != null)
            {
                // The values 0 and 1 are the values given to the two combo items.
                if ((int)(SelectTypeGrph.Value) == 0)
                    FSchemaItem.TypeGrph = "GrphA";
                if ((int)(SelectTypeGrph.Value) == 1)
                    FSchemaItem.TypeGrph = "GrphD";
            }
        }
        #endregion

        private void SchemaEditorGrph_VisibleChanged(object sender, EventArgs e)
        {
            // Reloads on show so the editors reflect changes made to the item while the control
            // was hidden.
            if (Visible)
                FillData();
        }
    }
}
