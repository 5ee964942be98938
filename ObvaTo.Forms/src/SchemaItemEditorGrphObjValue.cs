/*
 * Editor panel for a SchemaItemGrphObjValue. Assigning SchemaItem hands the item to the embedded
 * general editor and loads this panel's fields through FillData. Edits in the checkbox, bit
 * spinner and channel box then flow back to the item through SaveChanges. FSavingChanges stops
 * those writes while FillData itself is setting the controls.
 */
using DevExpress.Xpo;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms {
	public partial class SchemaItemEditorGrphObjValue : VspUserControl, ISchemaItemEditor {
		/// <summary>
		/// Set only by the SchemaItem setter; the cast there throws if the value is a different
		/// SchemaItem subtype.
		/// </summary>
		private SchemaItemGrphObjValue FSchemaItem;

		public SchemaItem SchemaItem {
			set {
				ElemSchemaItemEditorGrphObj.SchemaItem            = value;
				FSchemaItem                                       = (SchemaItemGrphObjValue)value;
				// VspSymbolScheme is copied at this moment, so it must be assigned before
				// SchemaItem.
				ElemSchemaItemEditorGrphObj.VspSymbolScheme       = VspSymbolScheme;
				FillData();
			}
			get {
				return FSchemaItem;
			}
		}
		public  VspSymbolScheme VspSymbolScheme;

		/// <summary>
		/// False only while FillData runs, so SaveChanges ignores control events raised by filling.
		/// </summary>
		private bool FSavingChanges = true;

		public SchemaItemEditorGrphObjValue() {
			InitializeComponent();
		}

		public void FillData() {
			if (FSchemaItem == null)
				return;

			// Setting Checked and Value below raises CheckedChanged and ValueChanged; without
			// this, each fill would write back and push an undo entry.
			FSavingChanges              = false;
			CheckAllowSave.Enabled      = true;
			CheckAllowSave.Checked      = FSchemaItem.AllowSave;
			UpDownBitNumber.Value       = Convert.ToDecimal(FSchemaItem.BitNumber);

			// A negative IDParam means no linked parameter; ButRemoveLinkParam_Click sets -1.
			if (FSchemaItem.IDParam >= 0) {
				LinkParamName.Text              = FSchemaItem.FullEquipName + ". ID = " + FSchemaItem.IDParam;

				using (UnitOfWork MSupport = VspClient.Default.CreateUnitOfWork(true)) {
					DbEquipTypeParam pa        = MSupport.GetObjectByKey<DbEquipTypeParam>(FSchemaItem.IDParam);
					// Channel entry is enabled only when the parameter exists in the database and
					// its channel number requires input.
					textChanelNumber.Enabled  = LabelChanelNumber.Enabled = pa != null && EquipTypeInfo.IsNeedEnterChannel(pa.ChannelNumber);
					}
				
				textChanelNumber.Text = FSchemaItem.ChanelNumberParam.ToString();
				}
			else {
				LinkParamName.Text        = "";
				textChanelNumber.Text      = string.Empty;
				textChanelNumber.Enabled  = LabelChanelNumber.Enabled = false;
				}

			FSavingChanges              = true;
			}
		
		private void SaveChanges(object sender, System.EventArgs e) {
			if (!FSavingChanges)
				return;
			if (FSchemaItem == null)
				return;

			// Snapshots the item into the undo list before any field is changed.
			if (FSchemaItem.FUzelSchema != null) {
				SchemaItem[] oldSchemaItem  =
                    FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
				FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, oldSchemaItem);
				}

			FSchemaItem.AllowSave = CheckAllowSave.Checked;
			FSchemaItem.BitNumber = Convert.ToInt32(UpDownBitNumber.Value);

			int channel;
			// Text that is not an integer, e.g. "abc", leaves the stored channel unchanged.
			if (int.TryParse(textChanelNumber.Text, out channel)) {
                FSchemaItem.ChanelNumberParam = channel;
                }
            }
			
		private void ElemLegend_Click(object sender, System.EventArgs e) {
			using (SchemaItemLegendBoolValue ElemSchemaItemLegendBoolValue = new SchemaItemLegendBoolValue()) {
				ElemSchemaItemLegendBoolValue.SchemaItem = FSchemaItem;

				if (ElemSchemaItemLegendBoolValue.ShowDialog(ParentForm) == DialogResult.OK) {
					ElemSchemaItemLegendBoolValue.SaveChanges(sender, e);
					ElemSchemaItemLegendBoolValue.FillData();
					}
				}
			}
		
		private void SchemaItemEditorSimpleGrphObjValue_VisibleChanged(object sender, System.EventArgs e) {
			if (Visible)
				FillData();
			}

		private void LinkParamName_MouseEnter(object sender, EventArgs e) {
			if (!StringHelper.IsNullOrWhiteSpace(LinkParamName.Text))
				toolTipController.ShowHint(LinkParamName.Text, new Point(Control.MousePosition.X, Control.MousePosition.Y));
			else
				toolTipController.HideHint();
			}

		private void LinkParamName_MouseLeave(object sender, EventArgs e) {
			toolTipController.HideHint();
			}

		private void ButRemoveLinkParam_Click(object sender, EventArgs e) {
			// FillData shows the unlinked state (empty, disabled channel field) on its next run.
			FSchemaItem.IDParam = -1;
			LinkParamName.Text  = "";
			}

		private void ButRemoveLinkParam_MouseEnter(object sender, EventArgs e) {
			toolTipController.ShowHint("Удалить параметр", new Point(Control.MousePosition.X, Control.MousePosition.Y));
			}

		private void ButRemoveLinkParam_MouseLeave(object sender, EventArgs e) {
			toolTipController.HideHint();
			}
		}
	}
