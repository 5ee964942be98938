/*
 * Dialog that picks a new value for a SchemaItemLabelValue from its BinaryValueVariants. The item
 * arrives through the SchemaItem setter or through OnLoadData, and both paths call FillData.
 * FillData fills the sorted list and preselects the current value. OK stores the choice on the
 * item, flags it for writing and returns it in Params.Result, while Cancel returns null.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
    public partial class ItemViewerList : VspForm
    {
        private SchemaItemLabelValue FSchemaItem;

        public SchemaItem SchemaItem
        {
            get { return FSchemaItem; }
            set
            {
                if (FSchemaItem != value)
                {
                    // A non-null item of any other SchemaItem type makes this cast throw.
                    FSchemaItem = (SchemaItemLabelValue)value;
                    FillData();
                }
            }
        }

        /// <summary>
        /// Класс окна данных...
        /// </summary>
        public ItemViewerList()
            : base()
        {
            InitializeComponent();
            // No item is assigned yet, so this returns at once. FillData sets the title later.
            FillWindow();
        }

        protected override void OnLoadData()
        {
            // If several objects qualify, the last SchemaItemLabelValue wins. If none does, the
            // previous item is kept.
            foreach (var item in Params.Objects)
            {
                if (item != null)
                {
                    if (item is SchemaItemLabelValue)
                        FSchemaItem = (SchemaItemLabelValue)item;
                }
            }

            FillData();
            IsDataLoaded = true;
        }

        public void FillWindow()
        {
            if (SchemaItem == null)
                return;

            this.Text = SchemaItem.ToolTip;
        }

        public void FillData()
        {
            // Suspends repainting while the list is rebuilt.
            ComboValue.BeginUpdate();
            ComboValue.Items.Clear();
            for (int i = 0; i < FSchemaItem.BinaryValueVariants.Count; i++)
            {
                ComboValue.Items.Add(FSchemaItem.BinaryValueVariants[i]);
            }
            if (FSchemaItem.ListValue != null)
                ComboValue.SelectedItem = FSchemaItem.ListValue;
            ComboValue.EndUpdate();
            this.Text = SchemaItem.ToolTip;
        }


        private void ButCancel_Click(object sender, EventArgs e)
        {
            Params.Result = null;
            Close();
        }

        private void ButOK_Click(object sender, EventArgs e)
        {
            // This also covers an item with no variants.
            if (ComboValue.SelectedItem == null)
            {
                XtraMessageBox.Show(this, "Значение не может быть пустым.", "Ввод значения", MessageBoxButtons.OK, MessageBoxIcon.Information);
                ComboValue.Select();
                return;
            }
            // Every variant must be a PAMelvizaItemValue, or this cast throws. Its Code is stored as a
            // string.
            FSchemaItem.ValueToWrite = ((PAMelvizaItemValue)ComboValue.SelectedItem).Code.ToString();
            // Marks the item so the caller performs the write.
            FSchemaItem.DoWrite = true;
            Params.Result = FSchemaItem;
            Close();
        }
    }
}
