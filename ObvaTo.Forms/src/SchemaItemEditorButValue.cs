/*
 * Edits a button-value schema item. Assigning SchemaItem hands the item to the embedded label
 * editor and calls FillData, which copies the item's flags, bit number and linked parameter into
 * the controls. The check boxes, bit spinner and channel box are all wired to SaveChanges, which
 * first records an undo entry on the owning node schema and then writes the control values back
 * into the item. FillData clears FSavingChanges while it writes, so those events do not save
 * half-filled values.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public partial class SchemaItemEditorButValue : VspUserControl, ISchemaItemEditor
    {
        public SchemaItemEditorButValue()
        {
            InitializeComponent();
        }

        public SchemaItem SchemaItem
        {
            get { return FSchemaItem; }
            set
            {
                ElemSchemaItemEditorLabel.SchemaItem = value;
                // The label editor receives the value before this cast, so a value that is not a
                // SchemaItemButValue throws here after the label has already been updated.
                FSchemaItem = (SchemaItemButValue)value;
                // The field's current reference is copied at this point, so VspSymbolScheme must
                // be set before SchemaItem; reassigning the field later does not reach the label.
                ElemSchemaItemEditorLabel.VspSymbolScheme = VspSymbolScheme;
                FillData();
            }
        }


        public VspSymbolScheme VspSymbolScheme;

        private SchemaItemButValue FSchemaItem;

        /// <summary>
        /// While false, SaveChanges ignores the change events raised by FillData's own writes to
        /// the controls.
        /// </summary>
        private bool FSavingChanges = true;

        public void FillData()
        {
            if (FSchemaItem == null)
                return;

            FSavingChanges = false;
            CheckAllowSave.Enabled = true;
            CheckAllowAck.Enabled = true;
            CheckAllowSave.Checked = FSchemaItem.AllowSave;
            CheckAllowAck.Checked = FSchemaItem.AllowAck;
            UpDownBitNumber.Value = Convert.ToDecimal(FSchemaItem.BitNumber);

            // A negative IDParam means no linked parameter; ButRemoveLinkParam_Click stores -1 to
            // reach the else branch.
            if (FSchemaItem.IDParam >= 0)
            {
                LinkParamName.Text = FSchemaItem.FullEquipName + ". ID = " + FSchemaItem.IDParam.ToString();
                using (UnitOfWork unitOfWork = VspClient.Default.CreateUnitOfWork(true))
                {
                    var regis = unitOfWork.GetObjectByKey<DbEquipTypeParam>(FSchemaItem.IDParam);
                    // The channel can be edited only when the parameter exists in the database and
                    // its channel number needs entering.
                    var isChannelAvailable = regis != null && EquipTypeInfo.IsNeedEnterChannel(regis.ChannelNumber);
                    textChanelNumber.Enabled = isChannelAvailable;
                    LabelChanelNumber.Enabled = isChannelAvailable;
                }
                textChanelNumber.Text = FSchemaItem.ChanelNumberParam.ToString();
            }
            else
            {
                LinkParamName.Text = "";
                textChanelNumber.Text = string.Empty;
                textChanelNumber.Enabled = false;
                LabelChanelNumber.Enabled = false;
            }
            FSavingChanges = true;
        }

        private void SaveChanges(object sender, EventArgs e)
        {
            if (!FSavingChanges)
                return;
            if (FSchemaItem == null)
                return;

            // The undo entry is added before any new value is written into the item.
            if (FSchemaItem.FUzelSchema != null)
            {
                // Редактируемые элементы: текущий
                var NewEditorItems = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();

                // Добавляем данные для метода Undo
                FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, NewEditorItems);
            }

            FSchemaItem.AllowSave = CheckAllowSave.Checked;
            FSchemaItem.AllowAck = CheckAllowAck.Checked;
            FSchemaItem.BitNumber = Convert.ToInt32(UpDownBitNumber.Value);

            var id = 0;

            // Text that does not parse, such as "abc", leaves ChanelNumberParam unchanged, while
            // "7" stores 7.
            if (int.TryParse(textChanelNumber.Text, out id))
                FSchemaItem.ChanelNumberParam = id;

        }

        private void ElemLegend_Click(object sender, EventArgs e)
        {
            using (SchemaItemLegendBoolValue dial = new SchemaItemLegendBoolValue())
            {
                dial.SchemaItem = FSchemaItem;
                if (dial.ShowDialog(ParentForm) == DialogResult.OK)
                {
                    // The dialog's own save is run only when the user confirms with OK.
                    dial.SaveChanges(sender, e);
                    dial.FillData();
                }
            }
        }

        private void SchemaItemEditorButValue_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
                FillData();
        }

        private void LinkParamName_MouseEnter(object sender, EventArgs e)
        {
            // The hint shows the full link text only when there is some text to show.
            if (!StringHelper.IsNullOrWhiteSpace(LinkParamName.Text))
                toolTipController.ShowHint(LinkParamName.Text, Control.MousePosition);
            else
                toolTipController.HideHint();
        }

        private void LinkParamName_MouseLeave(object sender, EventArgs e)
        {
            toolTipController.HideHint();
        }

        private void ButRemoveLinkParam_Click(object sender, EventArgs e)
        {
            // After this, FillData clears the link text and disables the channel controls.
            FSchemaItem.IDParam = -1;
            LinkParamName.Text = "";
            FillData();
        }
    }
}
