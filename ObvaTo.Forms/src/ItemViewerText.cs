/*
 * Dialog for entering a new value for a label value item. The item comes from the SchemaItem
 * setter or from OnLoadData, after which FillData shows its current value and uses its tooltip as
 * the title. OK puts the text into ValueToWrite, sets DoWrite and returns the item through
 * Params.Result. Cancel sets Params.Result to null.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using System;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
	public partial class ItemViewerText : VspForm
	{
		private SchemaItemLabelValue FSchemaItem;

		public SchemaItem SchemaItem
		{
			get { return FSchemaItem; }
			set
			{
				if (FSchemaItem != value)
				{
					// The cast throws for any item type other than SchemaItemLabelValue.
					FSchemaItem = (SchemaItemLabelValue)value;
					FillData();
				}
			}
		}

		protected override void OnLoadData()
		{
			// When several label value items are present, the last one wins.
			foreach (var param in Params.Objects)
			{
				if (param != null)
					if (param is SchemaItemLabelValue)
						FSchemaItem = (SchemaItemLabelValue)param;
			}
			FillData();
			this.IsDataLoaded = true;
		}

		public ItemViewerText()
		{
			InitializeComponent();
			FillWindow();
		}

		public void FillWindow()
		{
			if (SchemaItem == null)
				return;
			this.Text = SchemaItem.ToolTip;
		}

		private void FillData()
		{
			EditValue.Text = FSchemaItem.Value;
			this.Text = this.SchemaItem.ToolTip;
		}

		private void ButCancel_Click(object sender, EventArgs e)
		{
			Params.Result = null;
			this.Close();
		}

		private void ButOK_Click(object sender, EventArgs e)
		{
			// Rejects empty input and keeps the dialog open.
			if (string.IsNullOrEmpty(EditValue.Text))
			{
				XtraMessageBox.Show(this, "Значение не может быть пустым.", "Ввод значения", MessageBoxButtons.OK, MessageBoxIcon.Information);
				EditValue.Select();
				return;
			}
			FSchemaItem.ValueToWrite = EditValue.Text;
			FSchemaItem.DoWrite = true;
			Params.Result = FSchemaItem;
			this.Close();
		}
	}
}
