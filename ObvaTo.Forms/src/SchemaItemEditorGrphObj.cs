/*
 * Edits one graphic shape on a schema. Assigning SchemaItem stores the shape, passes it and the
 * current VspSymbolScheme to the embedded label editor, and copies the shape's values into the
 * controls through FillData, which runs again whenever the editor becomes visible. Each control
 * handler does nothing until a shape is set. Otherwise it first records an undo entry for the
 * shape through its owning schema, if there is one, and then writes the control's value back to
 * the shape. VspSymbolScheme must be assigned before SchemaItem, because the setter reads it only
 * at that moment.
 */
using System; // Convert
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Редактор свойств графического объекта
    /// </summary>
    public partial class SchemaItemEditorGrphObj : VspUserControl, ISchemaItemEditor
    {
        /// <summary>
        /// Графический объект
        /// </summary>
        private SchemaItemGrphObj FSchemaItem;

        /// <summary>
        /// Set while FillData copies values into the controls
        /// </summary>
        private bool FFilling;

        /// <summary>
        /// Редактируемый графический объект
        /// </summary>
        public SchemaItem SchemaItem
        {
            get
            {
                return FSchemaItem;
            }
            set
            {
                // The label editor receives the value before the cast below. A null value passes
                // the cast, and FillData then leaves the controls as they were. A non-null item of
                // another type makes the cast throw.
                ElemSchemaItemEditorLabel.SchemaItem = value;

                FSchemaItem = (SchemaItemGrphObj)value;
                ElemSchemaItemEditorLabel.VspSymbolScheme = VspSymbolScheme;

                FillData();
            }
        }

        public VspSymbolScheme VspSymbolScheme;

        public SchemaItemEditorGrphObj()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Copies the shape's values into the controls. While it runs FFilling is set, so the
        /// control handlers record no undo entry and write nothing back.
        /// </summary>
        public void FillData()
        {
            // With no shape the controls keep whatever values they showed before.
            if (FSchemaItem == null)
                return;

            // Setting the controls below raises their change events. This flag makes those
            // handlers return before they add an undo entry or write the same values back.
            FFilling = true;
            try
            {
                colorEditBackColor.EditValue = FSchemaItem.ObjBackColor;

                // The spin editors hold decimals, so the shape's values are converted. The
                // designer limits depth gradient to -100..100 and the side ratio to 0..100.
                decimal argParityLengths = Convert.ToDecimal(FSchemaItem.ParityLengths);
                decimal argDepthGradient = Convert.ToDecimal(FSchemaItem.DepthGradient);

                UpDownParityLengths.Value = argParityLengths;
                UpDownDepthGradient.Value = argDepthGradient;

                CheckAllowDefaultText.Checked = FSchemaItem.UseDefaultText;
                // GetItem matches on the item's Value, and the designer gives the four entries the
                // values 0 to 3.
                ComboboxObjectType.SelectedItem = ComboboxObjectType.Properties.Items.GetItem(FSchemaItem.TypeObj);
                // The side-ratio spinner is editable only for the entry whose value is 1.
                if (FSchemaItem.TypeObj == 1)
                    UpDownParityLengths.Enabled = true;
                else
                    UpDownParityLengths.Enabled = false;
            }
            finally
            {
                // Clearing the flag in finally keeps the handlers working even if a conversion
                // above throws.
                FFilling = false;
            }
        }

        private void ButtonRotateClockwize_Click(object sender, EventArgs e)
        {
            if (FSchemaItem == null)
                return;

            // The undo entry is taken before the change, so undoing brings back the previous
            // rotation. The array holds the shape only if it appears in its schema's item list,
            // and is empty otherwise.
            if (FSchemaItem.FUzelSchema != null)
            {
                SchemaItem[] arr = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
                FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, arr);
            }
            // Rotation steps through four positions, 0 to 3. For example, 3 becomes 4 and wraps
            // back to 0.
            int ObjRotate = FSchemaItem.RotateObj;
            ObjRotate++;
            if (ObjRotate > 3)
                ObjRotate = 0;
            FSchemaItem.RotateObj = ObjRotate;
        }

        private void ButtonRotateCounterClockwize_Click(object sender, EventArgs e)
        {
            if (FSchemaItem == null)
                return;

            if (FSchemaItem.FUzelSchema != null)
            {
                SchemaItem[] arr = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
                FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, arr);
            }
            // Stepping down wraps the other way, so 0 becomes -1 and then 3.
            int ObjRotate = FSchemaItem.RotateObj;
            ObjRotate--;
            if (ObjRotate < 0)
                ObjRotate = 3;
            FSchemaItem.RotateObj = ObjRotate;
        }

        private void colorEditBackColor_EditValueChanged(object sender, EventArgs e)
        {
            if (FSchemaItem == null || FFilling)
                return;

            if (FSchemaItem.FUzelSchema != null)
            {
                SchemaItem[] arr = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
                FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, arr);
            }
            FSchemaItem.ObjBackColor = (Color)colorEditBackColor.EditValue;
        }

        private void UpDownParityLengths_ValueChanged(object sender, EventArgs e)
        {
            if (FSchemaItem == null || FFilling)
                return;

            if (FSchemaItem.FUzelSchema != null)
            {
                SchemaItem[] arr = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
                FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, arr);
            }
            // The decimal from the spinner is converted back to the double the shape stores.
            FSchemaItem.ParityLengths = Convert.ToDouble(UpDownParityLengths.Value);
        }

        private void UpDownDepthGradient_ValueChanged(object sender, EventArgs e)
        {
            if (FSchemaItem == null || FFilling)
                return;

            if (FSchemaItem.FUzelSchema != null)
            {
                SchemaItem[] arr = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
                FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, arr);
            }
            FSchemaItem.DepthGradient = Convert.ToDouble(UpDownDepthGradient.Value);
        }

        private void CheckAllowDefaultText_CheckedChanged(object sender, EventArgs e)
        {
            if (FSchemaItem == null || FFilling)
                return;

            if (FSchemaItem.FUzelSchema != null)
            {
                SchemaItem[] arr = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
                FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, arr);
            }
            FSchemaItem.UseDefaultText = CheckAllowDefaultText.Checked;
        }

        private void ComboboxObjectType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (FSchemaItem == null || FFilling)
                return;

            if (FSchemaItem.FUzelSchema != null)
            {
                SchemaItem[] arr = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
                FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, arr);
            }
            // If nothing is selected, TypeObj stays unchanged, but the spinner's enabled state is
            // still recomputed from it.
            if (ComboboxObjectType.SelectedItem is ImageComboBoxItem ComboItem)
                FSchemaItem.TypeObj = (int)ComboItem.Value;
            if (FSchemaItem.TypeObj == 1)
                UpDownParityLengths.Enabled = true;
            else
                UpDownParityLengths.Enabled = false;
        }

        /// <summary>
        /// Refilling on show picks up any change made to the shape while the editor was hidden.
        /// </summary>
        private void SchemaItemEditorSimpleGrphObj_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
                FillData();
        }
    }
}
