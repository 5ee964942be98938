/*
 * Shows one graph item on a symbol-scheme control. The caller sets TypePrm and then calls
 * FillWindow, which creates the graph item once, and only for DpzTime. FillDataWindow and the
 * Resize handler then size the graph to fill the control below the start-date picker.
 * FillDataWindow also reloads live data for DpzTime. Right-clicking a value item opens one
 * binary-value viewer at a time, and closing the form notifies FMainSchema.
 */
using DevExpress.XtraEditors.Mask;
using System;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public partial class ItemViewerGrph : VspForm, IItemValueViewer
    {

        SchemaItem FSchemaItem;
        public SchemaItem FItemGrph;
        public VspFormSymbolSchemeViewer FMainSchema;
        public TypeParameterViewSymbolSchemeEnum TypePrm;
        public int FId;
        private IItemValueViewer FIItemValueViewer;

        public SchemaItem SchemaItem
        {
            get { return FSchemaItem; }
            set
            {
                // Refills only when a different item is assigned, so setting the same item again
                // does not reload the graph.
                if (FSchemaItem != value)
                {
                    FSchemaItem = value;
                    FillDataWindow();
                }
            }
        }

        public bool ConvertMeasureUnits { get; set; }

        public void OnValuesChanged(object sender, EventArgs e)
        {
            // Other items share this handler, so only changes to the displayed item trigger a
            // refill.
            if (sender is SchemaItem && (SchemaItem)sender == FSchemaItem)
            {
                FillDataWindow();
            }
        }

        public ItemViewerGrph()
        {
            InitializeComponent();
            // FItemGrph is still null during construction, so this call returns at once.
            FillDataWindow();
        }

        public void FillWindow()
        {
            if (FItemGrph == null)
            {
                // For any other TypePrm no item is created, FItemGrph stays null, and
                // FillDataWindow and the Resize handler do nothing.
                if (TypePrm == TypeParameterViewSymbolSchemeEnum.DpzTime)
                {
                    // The item's time window ends now and starts DpzTime seconds earlier; for
                    // example, DpzTime 600 shows the last ten minutes.
                    FItemGrph = VspSymbolScheme.AddParamGrph(new System.Drawing.Point(0, 0), null, null, null);
                    VspSymbolScheme.textBoxDateHome.Visible = false;
                    VspSymbolScheme.textBoxDateEnd.Visible = false;
                    VspSymbolScheme.dateTimePickerHome.Visible = false;
                    VspSymbolScheme.dateTimePickerEnd.Visible = false;
                    VspSymbolScheme.dateTimeText.Visible = false;
                    ((SchemaItemGrph)FItemGrph).EndTime = DateTime.Now;
                    ((SchemaItemGrph)FItemGrph).StartTime = DateTime.Now.AddSeconds(-((SchemaItemGrph)FItemGrph).DpzTime);
                    ((SchemaItemLabel)FItemGrph).ToolTip = "";
                    ((SchemaItemLabel)FItemGrph).DisableSelected = true;
                }
                VspSymbolScheme.AutoScroll = false;
            }
            VspSymbolScheme.ParentFormWnd = this;
        }

        public void FillDataWindow()
        {
            if (FItemGrph == null)
                return;

            // The exact type check means subclasses of SchemaItemGrph are not laid out here.
            if (FItemGrph.GetType() == typeof(SchemaItemGrph))
            {
                VspSymbolScheme.Dock = System.Windows.Forms.DockStyle.Fill;
                // Layout is 3 pixels below the start-date picker with a 5-pixel margin. With
                // Bottom 30 and a control height of 693, Top is 33 and Height is 693 - 33 - 5 =
                // 655.
                FItemGrph.Top = VspSymbolScheme.dateTimePickerHome.Bottom + 3;
                FItemGrph.Width = VspSymbolScheme.Width - 5;
                FItemGrph.Height = VspSymbolScheme.Height - FItemGrph.Top - 5;

                if (TypePrm == TypeParameterViewSymbolSchemeEnum.DpzTime)
                {
                    ((SchemaItemGrph)FItemGrph).Grph_LoadRealData();
                }
            }
        }

        private void VspSymbolScheme_RightClickItem(object sender, VspSymbolScheme.ItemChangedEventArgs e)
        {
            if (e == null)
                return;

            if (e.Item == null)
                return;

            if (e.Item.GetType() == typeof(SchemaItemLabelValue) ||
                e.Item.GetType() == typeof(SchemaItemButValue) ||
                e.Item.GetType() == typeof(SchemaItemPictValue) ||
                e.Item.GetType() == typeof(SchemaItemGrphObjValue))
            {
                _ = e.Item.ItemStatus;

                // Closing the previous viewer first keeps at most one open.
                if (FIItemValueViewer != null)
                    FIItemValueViewer.Close();

                FIItemValueViewer = new ItemViewerBinary();
                FIItemValueViewer.Show(this);
                // The item is assigned after Show.
                FIItemValueViewer.SchemaItem = e.Item;
            }
        }

        private void ItemViewerGrph_Resize(object sender, EventArgs e)
        {
            if (FItemGrph == null)
                return;

            VspSymbolScheme.Dock = System.Windows.Forms.DockStyle.Fill;

            if (FItemGrph.GetType() == typeof(SchemaItemGrph))
            {
                FItemGrph.Top = VspSymbolScheme.dateTimePickerHome.Bottom + 3;
                FItemGrph.Width = VspSymbolScheme.Width - 5;
                FItemGrph.Height = VspSymbolScheme.Height - FItemGrph.Top - 5;
            }
        }

        private void ItemViewerGrph_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            // Lets the owning scheme viewer stop tracking this child form.
            if (FMainSchema != null)
                FMainSchema.ChildFormClosed(this);
        }
    }
}
