/*
 * Shows and edits the style, text, tooltip, alignment, border and jump link of one schema item,
 * whose type must be SchemaItemLabel or derive from it. Assigning SchemaItem passes the item to
 * the shared base editor at the top of the panel and then calls FillData, which copies the item's
 * values into the controls. Each edit handler first checks that an item is set and that
 * FSavingChanges is true. It then records an undo snapshot through the item's FUzelSchema, when
 * that is set, and writes the new value to the item. The link buttons either open a FormLinkScheme
 * dialog or clear the link, and then refill the panel. The panel is also refilled each time it
 * becomes visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Forms;
namespace ObvaTo.Forms
{
	/// <summary>
	/// Property panel for a label element on a schematic. It loads the item's style, text, tooltip
	/// and jump link into the controls and writes each user edit back to the item, recording an
	/// undo step first.
	/// </summary>
	public class SchemaItemEditorLabel : VspDataControl, ISchemaItemEditor
	{
		/// <summary>
		/// The item being edited. The edit handlers and FillData return at once while this is null.
		/// </summary>
		private SchemaItemLabel FSchemaItem = null;
		/// <summary>
		/// The getter returns the label item typed as the general SchemaItem. Setting it refills
		/// every control from the new item.
		/// </summary>
		public SchemaItem SchemaItem
		{
			get
			{
				return FSchemaItem;
			}
			set
			{
				// The shared base editor gets the item before the cast. A value that is not a
				// SchemaItemLabel throws InvalidCastException here, after the base editor already
				// holds it.
				ElemSchemaItemEditor.SchemaItem = value;
				FSchemaItem = (SchemaItemLabel)value;
				FillData();
			}
		}
		/// <summary>
		/// Scheme context set from outside the panel. ButLinkSchemeSet_Click does nothing while it
		/// is null.
		/// </summary>
		public VspSymbolScheme VspSymbolScheme;
		/// <summary>
		/// Shared guard between FillData and the edit handlers. It starts true, so a user edit is
		/// written as soon as an item is set and any fill has finished.
		/// </summary>
		bool FSavingChanges = true;

		private System.ComponentModel.IContainer components;
		private DevExpress.XtraEditors.GroupControl groupBoxStil;
		private System.Windows.Forms.FontDialog ElemFontDialog;
		private DevExpress.XtraEditors.LabelControl EditTextText;
		private DevExpress.XtraEditors.LabelControl PanelBackColorText;
		private DevExpress.XtraEditors.LabelControl ToolTipText;
		/// <summary>
		/// Base editor shown above the two group boxes. It receives the same item in the SchemaItem
		/// setter.
		/// </summary>
		private SchemaItemEditor ElemSchemaItemEditor;
		public DevExpress.XtraEditors.ImageComboBoxEdit ComboTextHAlign;
		public DevExpress.XtraEditors.ImageComboBoxEdit ComboTextVAlign;
		public DevExpress.XtraEditors.TextEdit EditText;
		private DevExpress.XtraEditors.TextEdit EditToolTip;
		private DevExpress.XtraEditors.SimpleButton ButLinkSchemaName;
		private DevExpress.XtraEditors.LabelControl LinkSchemaNameText;
		public DevExpress.XtraEditors.TextEdit LinkSchemaName;
		private DevExpress.XtraEditors.GroupControl groupBox1;
		private DevExpress.XtraEditors.SimpleButton ButRemoveLinkSchemaName;
		public DevExpress.XtraEditors.CheckEdit CheckAllowBorder;
		public DevExpress.XtraEditors.ColorEdit colorEditBackColor;
		private DevExpress.Utils.ToolTipController toolTipController;
		public DevExpress.XtraEditors.LabelControl HAlignText;
		public DevExpress.XtraEditors.LabelControl VAlignText;
		public DevExpress.XtraEditors.LabelControl ElemFontSample;

		public SchemaItemEditorLabel()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Opens a unit of work the first time data is loaded and skips this on later loads.
		/// FillData replaces Session with a fresh unit of work on every refill.
		/// </summary>
		protected override void OnLoadData()
		{
			if (IsDataLoaded)
				return;
			Session = ObvaTo.Services.Clients.VspClient.Default.CreateUnitOfWork(true);
		}

		/// <summary>
		/// Copies the current item into the controls and normalises its link ids, which can change
		/// the item even though no user edit took place. Callers include the SchemaItem setter, the
		/// visibility handler and both link buttons.
		/// </summary>
		public void FillData()
		{
			if (FSchemaItem == null)
				return;
			// Each fill opens a new unit of work, so the scheme-name lookup below reads from a
			// fresh session.
			Session = ObvaTo.Services.Clients.VspClient.Default.CreateUnitOfWork(true);
			// Handlers return early while this is false, so filling the controls neither records
			// undo steps nor writes values back to the item. It is set to true again at the end of
			// the method.
			FSavingChanges = false;
			// Tag keeps the exact Font object. ElemFontSample_Click seeds the font dialog from it,
			// and both style handlers rebuild the style from it.
			ElemFontSample.Tag = FSchemaItem.StyleNormal.Font;
			ElemFontSample.ForeColor = FSchemaItem.StyleNormal.ForeColor;
			// The size is rounded to a whole number for display only. For example, an 8.25 pt
			// Tahoma font shows as "Tahoma, 8". The exact Font object is kept in Tag.
			ElemFontSample.Text = FSchemaItem.StyleNormal.Font.Name + ", " + Convert.ToInt32(FSchemaItem.StyleNormal.Font.Size).ToString();
			EditText.Text = FSchemaItem.DefaultText;
			EditToolTip.Text = FSchemaItem.ToolTip;
			// The alignment controls are shown first because a previous item may have hidden them.
			// The type checks below hide them again where needed.
			ComboTextHAlign.Visible = true;
			ComboTextVAlign.Visible = true;
			HAlignText.Visible = true;
			VAlignText.Visible = true;
			// Spreadsheet, table and chart items cannot carry a jump link or a text alignment. The
			// link is cleared on the item itself, not just hidden.
			if (FSchemaItem is SchemaItemSpreadsheet || FSchemaItem is SchemaItemTbl || FSchemaItem is SchemaItemGrph)
			{
				LinkSchemaNameText.Visible = false;
				LinkSchemaName.Visible = false;
				ButLinkSchemaName.Visible = false;
				ButRemoveLinkSchemaName.Visible = false;
				FSchemaItem.LinkSchema = -1;
				FSchemaItem.LinkEquip = -1;
				ComboTextHAlign.Visible = false;
				ComboTextVAlign.Visible = false;
				HAlignText.Visible = false;
				VAlignText.Visible = false;
			}
			// A link counts only when both ids are non-negative. Otherwise both are reset to -1,
			// so a half-set link never survives a refill.
			if (FSchemaItem.LinkSchema < 0 || FSchemaItem.LinkEquip < 0)
			{
				LinkSchemaName.Text = "";
				// A parent SchemaItemEditorLabelValue is refilled in both branches, after the link
				// fields have been set.
				if (Parent is SchemaItemEditorLabelValue)
					(Parent as SchemaItemEditorLabelValue).FillData();
				FSchemaItem.LinkSchema = -1;
				FSchemaItem.LinkEquip = -1;
			}
			else
			{
				var DeviceReference = Session.Query<ObvaTo.Data.SpDef.DbEquip>().Where(c => c.Id == FSchemaItem.LinkEquip).FirstOrDefault();
				// Only link type 1 is resolved to a scheme name. Any other type clears the whole
				// link back to -1.
				if (FSchemaItem.LinkSchemaType == 1)
				{
					var s = Session.Query<ObvaTo.Data.SpDef.DbSymbolScheme>().Where(c => c.Id == FSchemaItem.LinkSchema).FirstOrDefault();
					if (s != null)
						LinkSchemaName.Text = s.Name;
				}
				else
				{
					FSchemaItem.LinkSchemaType = -1;
					FSchemaItem.LinkSchema = -1;
					FSchemaItem.LinkEquip = -1;
				}
				if (Parent is SchemaItemEditorLabelValue)
					(Parent as SchemaItemEditorLabelValue).FillData();
			}
			// This runs on every refill, whether or not the link changed, so listeners see the
			// normalised link.
			FSchemaItem.OnItemLinkSchemaChanged();

			// This assignment raises EditValueChanged, but the handler returns at once because
			// FSavingChanges is false.
			colorEditBackColor.EditValue = FSchemaItem.StyleNormal.BackColor;
			// The border option is hidden for spreadsheets, for items placed inside a table or
			// chart, and for value buttons.
			if (FSchemaItem is SchemaItemSpreadsheet || FSchemaItem.Parent is SchemaItemTbl || FSchemaItem.Parent is SchemaItemGrph || FSchemaItem is SchemaItemButValue)
			{
				CheckAllowBorder.Visible = false;
			}
			else
			{
				CheckAllowBorder.Visible = true;
			}

			// Items inside a chart lose the alignment controls even when the item itself is not a
			// chart.
			if (FSchemaItem.Parent is SchemaItemGrph)
			{
				ComboTextHAlign.Visible = false;
				ComboTextVAlign.Visible = false;
				HAlignText.Visible = false;
				VAlignText.Visible = false;
			}
			// The CheckedChanged handler returns early here in the same way. The combo selections
			// below are likewise not written back to the item.
			CheckAllowBorder.Checked = FSchemaItem.AllowBorder;
			// The combo items are ordered vertically as top=0, middle=1, bottom=2 and horizontally
			// as left=0, centre=1, right=2. For example, MiddleRight selects vertical 1 and
			// horizontal 2. ComboTextAlign_SelectedIndexChanged relies on the same order, so it
			// must stay in step with the designer item lists.
			switch (FSchemaItem.TextAlign)
			{
				case ContentAlignment.TopLeft:
					ComboTextVAlign.SelectedItem = ComboTextVAlign.Properties.Items.GetItem(0);
					ComboTextHAlign.SelectedItem = ComboTextHAlign.Properties.Items.GetItem(0);
					break;
				case ContentAlignment.MiddleLeft:
					ComboTextVAlign.SelectedItem = ComboTextVAlign.Properties.Items.GetItem(1);
					ComboTextHAlign.SelectedItem = ComboTextHAlign.Properties.Items.GetItem(0);
					break;
				case ContentAlignment.BottomLeft:
					ComboTextVAlign.SelectedItem = ComboTextVAlign.Properties.Items.GetItem(2);
					ComboTextHAlign.SelectedItem = ComboTextHAlign.Properties.Items.GetItem(0);
					break;
				case ContentAlignment.TopCenter:
					ComboTextVAlign.SelectedItem = ComboTextVAlign.Properties.Items.GetItem(0);
					ComboTextHAlign.SelectedItem = ComboTextHAlign.Properties.Items.GetItem(1);
					break;
				case ContentAlignment.MiddleCenter:
					ComboTextVAlign.SelectedItem = ComboTextVAlign.Properties.Items.GetItem(1);
					ComboTextHAlign.SelectedItem = ComboTextHAlign.Properties.Items.GetItem(1);
					break;
				case ContentAlignment.BottomCenter:
					ComboTextVAlign.SelectedItem = ComboTextVAlign.Properties.Items.GetItem(2);
					ComboTextHAlign.SelectedItem = ComboTextHAlign.Properties.Items.GetItem(1);
					break;
				case ContentAlignment.TopRight:
					ComboTextVAlign.SelectedItem = ComboTextVAlign.Properties.Items.GetItem(0);
					ComboTextHAlign.SelectedItem = ComboTextHAlign.Properties.Items.GetItem(2);
					break;
				case ContentAlignment.MiddleRight:
					ComboTextVAlign.SelectedItem = ComboTextVAlign.Properties.Items.GetItem(1);
					ComboTextHAlign.SelectedItem = ComboTextHAlign.Properties.Items.GetItem(2);
					break;
				case ContentAlignment.BottomRight:
					ComboTextVAlign.SelectedItem = ComboTextVAlign.Properties.Items.GetItem(2);
					ComboTextHAlign.SelectedItem = ComboTextHAlign.Properties.Items.GetItem(2);
					break;
			}
			// If anything above throws, the flag stays false, and every edit is ignored until a
			// later fill runs to completion.
			FSavingChanges = true;
		}


		/// <summary>
		/// Opens the font dialog seeded with the current font and fore colour. ShowColor lets one
		/// dialog set both, and a cancelled dialog leaves the item unchanged.
		/// </summary>
		private void ElemFontSample_Click(object sender, EventArgs e)
		{
			if (FSchemaItem == null)
				return;
			if (!FSavingChanges)
				return;
			ElemFontDialog.Font = (System.Drawing.Font)ElemFontSample.Tag;
			ElemFontDialog.Color = ElemFontSample.ForeColor;
			ElemFontDialog.ShowColor = true;
			// The dialog is owned by this panel, so it is modal to the form that contains it.
			if (ElemFontDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
			{
				if (FSchemaItem.FUzelSchema != null)
				{
					// The undo snapshot is taken before the item changes, so undo restores the
					// previous font. The array holds only this item, or is empty when the item is
					// not in the schema's list.
					var ItemsUndo = (from it in FSchemaItem.FUzelSchema.ItemsSchema
									 where it == FSchemaItem
									 select it).ToArray();
					FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, ItemsUndo);
				}
				ElemFontSample.Tag = ElemFontDialog.Font;
				ElemFontSample.ForeColor = ElemFontDialog.Color;
				ElemFontSample.Text = ElemFontDialog.Font.Name + ", " + Convert.ToInt32(ElemFontDialog.Font.Size).ToString();
				if (!FSavingChanges)
					return;
					// The style is replaced as a whole, combining the fore colour and font from
					// the dialog with the current background colour.
					FSchemaItem.StyleNormal = new SchemaItemStyle("StyleNormal", FSchemaItem, ElemFontSample.ForeColor, (Color)colorEditBackColor.EditValue, (Font)ElemFontSample.Tag);
			}
			
		}


		/// <summary>
		/// Rebuilds the whole normal style from the new background colour plus the font and fore
		/// colour kept on ElemFontSample. Those two must therefore already reflect the item, which
		/// FillData ensures.
		/// </summary>
		private void colorEditBackColor_EditValueChanged(object sender, EventArgs e)
		{
			if (FSchemaItem == null)
				return;
			if (!FSavingChanges)
				return;
			if (FSchemaItem.FUzelSchema != null)
			{
				var ItemsUndo = (from it in FSchemaItem.FUzelSchema.ItemsSchema
								 where it == FSchemaItem
								 select it).ToArray();
				FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, ItemsUndo);
			}
			// The unboxing cast requires EditValue to hold a Color. The designer initialises it to
			// Color.Empty, and FillData sets it from the item's style.
			FSchemaItem.StyleNormal = new SchemaItemStyle("StyleNormal", FSchemaItem, ElemFontSample.ForeColor, (Color)colorEditBackColor.EditValue, (Font)ElemFontSample.Tag);
		}


		/// <summary>
		/// Each time the panel is shown, it is reloaded from the item so the controls reflect any
		/// changes made elsewhere.
		/// </summary>
		private void SchemaItemEditorLabel_VisibleChanged(object sender, EventArgs e)
		{
			if (Visible)
				FillData();
		}

		/// <summary>
		/// TextChanged fires on every change to the text, so each change records its own undo
		/// snapshot. For example, typing "abc" records three snapshots and three separate writes.
		/// </summary>
		private void EditToolTip_TextChanged(object sender, EventArgs e)
		{
			if (FSchemaItem == null)
				return;
			if (!FSavingChanges)
				return;
			// The undo entry is recorded before the assignment below, so it captures the old
			// value.
			if (FSchemaItem.FUzelSchema != null)
			{
				var ItemsUndo = (from it in FSchemaItem.FUzelSchema.ItemsSchema
								 where it == FSchemaItem
								 select it).ToArray();
				FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, ItemsUndo);
			}
			// The item takes the edit box text as it is. The designer limits this text to 255
			// characters.
			FSchemaItem.ToolTip = EditToolTip.Text;
		}

		/// <summary>
		/// Writes the label text to DefaultText, the same property FillData reads. As with the
		/// tooltip, each keystroke records one undo step.
		/// </summary>
		private void EditText_TextChanged(object sender, EventArgs e)
		{
			if (FSchemaItem == null)
				return;
			if (!FSavingChanges)
				return;
			if (FSchemaItem.FUzelSchema != null)
			{
				var ItemsUndo = (from it in FSchemaItem.FUzelSchema.ItemsSchema
								 where it == FSchemaItem
								 select it).ToArray();
				FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, ItemsUndo);
			}
			FSchemaItem.DefaultText = EditText.Text;
		}
		
		/// <summary>
		/// Writes the border flag. FillData hides this check box for some item types, and a hidden
		/// check box raises no user edits.
		/// </summary>
		private void CheckAllowBorder_CheckedChanged(object sender, EventArgs e)
		{
			if (FSchemaItem == null)
				return;
			if (!FSavingChanges)
				return;
			if (FSchemaItem.FUzelSchema != null)
			{
				var ItemsUndo = (from it in FSchemaItem.FUzelSchema.ItemsSchema
								 where it == FSchemaItem
								 select it).ToArray();
				FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, ItemsUndo);
			}
			if (FSchemaItem != null)
			{
				FSchemaItem.AllowBorder = CheckAllowBorder.Checked;
			}
		}
		
		/// <summary>
		/// Both alignment combos use this handler. It reads both selections on every change, so
		/// changing only the horizontal combo still uses the current vertical row.
		/// </summary>
		private void ComboTextAlign_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (FSchemaItem == null)
				return;
			if (!FSavingChanges)
				return;
			if (FSchemaItem.FUzelSchema != null)
			{
				var ItemsUndo = (from it in FSchemaItem.FUzelSchema.ItemsSchema
								 where it == FSchemaItem
								 select it).ToArray();
				FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, ItemsUndo);
			}
			// The item values are the integers 0 to 2 set in InitializeComponent, so the cast to
			// int depends on that designer setup.
			var vAlignItem = ComboTextVAlign.SelectedItem as DevExpress.XtraEditors.Controls.ImageComboBoxItem;
			// When nothing is selected in a combo, its value is -1. No case matches -1, so
			// TextAlign is left unchanged.
			int vAlign = vAlignItem != null ? (int)vAlignItem.Value : -1;

			var hAlignItem = ComboTextHAlign.SelectedItem as DevExpress.XtraEditors.Controls.ImageComboBoxItem;
			int hAlign = hAlignItem != null ? (int)hAlignItem.Value : -1;

			
			// The vertical combo picks the row and the horizontal combo picks the column of
			// ContentAlignment. For example, vAlign=2 and hAlign=0 gives BottomLeft.
			switch (vAlign)
			{
				case 0:
					switch (hAlign)
					{
						case 0:
							FSchemaItem.TextAlign = ContentAlignment.TopLeft;
							break;
						case 1:
							FSchemaItem.TextAlign = ContentAlignment.TopCenter;
							break;
						case 2:
							FSchemaItem.TextAlign = ContentAlignment.TopRight;
							break;
					}
					break;
				case 1:
					switch (hAlign)
					{
						case 0:
							FSchemaItem.TextAlign = ContentAlignment.MiddleLeft;
							break;
						case 1:
							FSchemaItem.TextAlign = ContentAlignment.MiddleCenter;
							break;
						case 2:
							FSchemaItem.TextAlign = ContentAlignment.MiddleRight;
							break;
					}
					break;
				case 2:
					switch (hAlign)
					{
						case 0:
							FSchemaItem.TextAlign = ContentAlignment.BottomLeft;
							break;
						case 1:
							FSchemaItem.TextAlign = ContentAlignment.BottomCenter;
							break;
						case 2:
							FSchemaItem.TextAlign = ContentAlignment.BottomRight;
							break;
					}
					break;
			}

		}


		/// <summary>
		/// Runs only when VspSymbolScheme is set. FormLinkScheme receives the item and its three
		/// current link values as starting state.
		/// </summary>
		private void ButLinkSchemeSet_Click(object sender, EventArgs e)
		{
			if (VspSymbolScheme != null)
			{
				// The dialog is seeded with the current link. The item is updated only when the
				// user confirms with OK.
				FormLinkScheme editor = new FormLinkScheme {
															   SchemaItem = FSchemaItem, 
															   FItemEquipID = FSchemaItem.LinkEquip,
															   FItemSymbolSchemeType = FSchemaItem.LinkSchemaType,
															   FItemSymbolSchemeID = FSchemaItem.LinkSchema
															   
														   };
				// FillData on the dialog runs before ShowDialog, so the dialog opens already
				// populated from the seeded ids.
				editor.FillData();

				try
				{
					// The three link values are copied back only on OK. A cancelled dialog leaves
					// the item unchanged.
					if (editor.ShowDialog(ParentForm) == DialogResult.OK)
					{
						FSchemaItem.LinkSchemaType = editor.FItemSymbolSchemeType;
						FSchemaItem.LinkSchema = editor.FItemSymbolSchemeID;
						FSchemaItem.LinkEquip = editor.FItemEquipID;
						// FillData below raises OnItemLinkSchemaChanged again, so listeners are
						// notified twice for one confirmed change.
						FSchemaItem.OnItemLinkSchemaChanged();
						// The refill shows the new scheme name and applies the same link
						// normalisation as a load.
						FillData();
					}
				}
				finally
				{
					// The dialog is disposed whether it closes with OK, is cancelled, or throws.
					editor.Dispose();
				}

			}
		}

		/// <summary>
		/// Clears the link without recording an undo step, unlike the edit handlers. The refill at
		/// the end then raises OnItemLinkSchemaChanged a second time.
		/// </summary>
		private void ButRemoveLinkSchemaName_Click(object sender, EventArgs e)
		{
			// All three values set to -1 mean "no link". FillData treats any negative id the same
			// way.
			FSchemaItem.LinkSchemaType = -1;
			FSchemaItem.LinkSchema = -1;
			FSchemaItem.LinkEquip = -1;
			FSchemaItem.OnItemLinkSchemaChanged();
			// The refill empties the scheme-name box through the negative-id branch of FillData.
			FillData();
		}


		/// <summary>
		/// LinkSchemaName is read-only, so this hint is the only way to see a long scheme name in
		/// full. MousePosition is the cursor position in screen coordinates.
		/// </summary>
		private void LinkSchemaName_MouseEnter(object sender, EventArgs e)
		{
			// A hint is shown only for non-blank text, so long entries that do not fit the box can
			// be read in full.
			if (!StringHelper.IsNullOrWhiteSpace(LinkSchemaName.Text))
			{
				int x = MousePosition.X;
				int y = MousePosition.Y;
				toolTipController.ShowHint(LinkSchemaName.Text, new Point(x, y));
			}
			else
			{
				toolTipController.HideHint();
			}
		}

		/// <summary>
		/// Hides the hint as soon as the cursor leaves, so it does not stay over other controls.
		/// </summary>
		private void LinkSchemaName_MouseLeave(object sender, EventArgs e)
		{
			toolTipController.HideHint();
		}

		/// <summary>
		/// Same hint pattern as the link box, showing the full tooltip text while the cursor is
		/// over the edit box.
		/// </summary>
		private void EditToolTip_MouseEnter(object sender, EventArgs e)
		{
			if (!StringHelper.IsNullOrWhiteSpace(EditToolTip.Text))
			{
				int x = MousePosition.X;
				int y = MousePosition.Y;
				toolTipController.ShowHint(EditToolTip.Text, new Point(x, y));
			}
			else
			{
				toolTipController.HideHint();
			}
		}

		private void EditToolTip_MouseLeave(object sender, EventArgs e)
		{
			toolTipController.HideHint();
		}

		/// <summary>
		/// Same hint pattern for the label text box. Text that is empty or only spaces hides any
		/// hint that is showing.
		/// </summary>
		private void EditText_MouseEnter(object sender, EventArgs e)
		{
			if (!StringHelper.IsNullOrWhiteSpace(EditText.Text))
			{
				int x = MousePosition.X;
				int y = MousePosition.Y;
				toolTipController.ShowHint(EditText.Text, new Point(x, y));
			}
			else
			{
				toolTipController.HideHint();
			}
		}
		private void EditText_MouseLeave(object sender, EventArgs e)
		{
			toolTipController.HideHint();
		}

		/// <summary>
		/// The remove and create buttons show a fixed caption as their hint, whatever the current
		/// link state.
		/// </summary>
		private void ButRemoveLinkSchemaName_MouseEnter(object sender, EventArgs e)
		{
			int x = MousePosition.X;
			int y = MousePosition.Y;
			toolTipController.ShowHint("Удалить ссылку", new Point(x, y));
		}

		private void ButRemoveLinkSchemaName_MouseLeave(object sender, EventArgs e)
		{
			toolTipController.HideHint();
		}

		/// <summary>
		/// This hint describes the button that opens FormLinkScheme through ButLinkSchemeSet_Click.
		/// </summary>
		private void ButLinkSchemaName_MouseEnter(object sender, EventArgs e)
		{
			int x = MousePosition.X;
			int y = MousePosition.Y;
			toolTipController.ShowHint("Создать ссылку", new Point(x, y));
		}

		private void ButLinkSchemaName_MouseLeave(object sender, EventArgs e)
		{
			toolTipController.HideHint();
		}

		/// <summary>
		/// The components container owns the tooltip controller, which is created with it in
		/// InitializeComponent. Child controls are disposed by the base Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the panel's layout and wires its handlers. The alignment item values 0 to 2 must
		/// match the GetItem indices in FillData and the cases in
		/// ComboTextAlign_SelectedIndexChanged.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchemaItemEditorLabel));
			this.groupBoxStil = new DevExpress.XtraEditors.GroupControl();
			this.colorEditBackColor = new DevExpress.XtraEditors.ColorEdit();
			this.CheckAllowBorder = new DevExpress.XtraEditors.CheckEdit();
			this.PanelBackColorText = new DevExpress.XtraEditors.LabelControl();
			this.ElemFontSample = new DevExpress.XtraEditors.LabelControl();
			this.VAlignText = new DevExpress.XtraEditors.LabelControl();
			this.ComboTextVAlign = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.HAlignText = new DevExpress.XtraEditors.LabelControl();
			this.ComboTextHAlign = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.ButLinkSchemaName = new DevExpress.XtraEditors.SimpleButton();
			this.LinkSchemaNameText = new DevExpress.XtraEditors.LabelControl();
			this.EditTextText = new DevExpress.XtraEditors.LabelControl();
			this.EditText = new DevExpress.XtraEditors.TextEdit();
			this.LinkSchemaName = new DevExpress.XtraEditors.TextEdit();
			this.ToolTipText = new DevExpress.XtraEditors.LabelControl();
			this.EditToolTip = new DevExpress.XtraEditors.TextEdit();
			this.ElemFontDialog = new System.Windows.Forms.FontDialog();
			this.groupBox1 = new DevExpress.XtraEditors.GroupControl();
			this.ButRemoveLinkSchemaName = new DevExpress.XtraEditors.SimpleButton();
			this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
			this.ElemSchemaItemEditor = new SchemaItemEditor();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxStil)).BeginInit();
			this.groupBoxStil.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBackColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.CheckAllowBorder.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ComboTextVAlign.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ComboTextHAlign.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.EditText.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.LinkSchemaName.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.EditToolTip.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBox1)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxStil
			// 
			this.groupBoxStil.Controls.Add(this.colorEditBackColor);
			this.groupBoxStil.Controls.Add(this.CheckAllowBorder);
			this.groupBoxStil.Controls.Add(this.PanelBackColorText);
			this.groupBoxStil.Controls.Add(this.ElemFontSample);
			this.groupBoxStil.Controls.Add(this.VAlignText);
			this.groupBoxStil.Controls.Add(this.ComboTextVAlign);
			this.groupBoxStil.Controls.Add(this.HAlignText);
			this.groupBoxStil.Controls.Add(this.ComboTextHAlign);
			this.groupBoxStil.Location = new System.Drawing.Point(3, 89);
			this.groupBoxStil.Name = "groupBoxStil";
			this.groupBoxStil.Size = new System.Drawing.Size(355, 128);
			this.groupBoxStil.TabIndex = 1;
			this.groupBoxStil.Text = "Основной стиль";
			// 
			// colorEditBackColor
			// 
			this.colorEditBackColor.EditValue = System.Drawing.Color.Empty;
			this.colorEditBackColor.Location = new System.Drawing.Point(206, 29);
			this.colorEditBackColor.Name = "colorEditBackColor";
			this.colorEditBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.colorEditBackColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.colorEditBackColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.colorEditBackColor.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditBackColor.Size = new System.Drawing.Size(143, 20);
			this.colorEditBackColor.TabIndex = 2;
			this.colorEditBackColor.EditValueChanged += new System.EventHandler(this.colorEditBackColor_EditValueChanged);
			// 
			// CheckAllowBorder
			// 
			this.CheckAllowBorder.Location = new System.Drawing.Point(8, 51);
			this.CheckAllowBorder.Name = "CheckAllowBorder";
			this.CheckAllowBorder.Properties.AutoWidth = true;
			this.CheckAllowBorder.Properties.Caption = "Рамка";
			this.CheckAllowBorder.Size = new System.Drawing.Size(53, 20);
			this.CheckAllowBorder.TabIndex = 3;
			this.CheckAllowBorder.CheckedChanged += new System.EventHandler(this.CheckAllowBorder_CheckedChanged);
			// 
			// PanelBackColorText
			// 
			this.PanelBackColorText.Location = new System.Drawing.Point(167, 30);
			this.PanelBackColorText.Name = "PanelBackColorText";
			this.PanelBackColorText.Size = new System.Drawing.Size(24, 13);
			this.PanelBackColorText.TabIndex = 1;
			this.PanelBackColorText.Text = "Фон:";
			// 
			// ElemFontSample
			// 
			this.ElemFontSample.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.ElemFontSample.Location = new System.Drawing.Point(8, 28);
			this.ElemFontSample.Name = "ElemFontSample";
			this.ElemFontSample.Size = new System.Drawing.Size(38, 15);
			this.ElemFontSample.TabIndex = 0;
			this.ElemFontSample.Text = "Шрифт";
			this.ElemFontSample.Click += new System.EventHandler(this.ElemFontSample_Click);
			// 
			// VAlignText
			// 
			this.VAlignText.Location = new System.Drawing.Point(8, 104);
			this.VAlignText.Name = "VAlignText";
			this.VAlignText.Size = new System.Drawing.Size(150, 13);
			this.VAlignText.TabIndex = 6;
			this.VAlignText.Text = "Выравнивание по вертикали:";
			// 
			// ComboTextVAlign
			// 
			this.ComboTextVAlign.Location = new System.Drawing.Point(182, 101);
			this.ComboTextVAlign.Name = "ComboTextVAlign";
			this.ComboTextVAlign.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.ComboTextVAlign.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
				new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Сверху", 0, -1),
				new DevExpress.XtraEditors.Controls.ImageComboBoxItem("По центру", 1, -1),
				new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Снизу", 2, -1)});
			this.ComboTextVAlign.Size = new System.Drawing.Size(168, 20);
			this.ComboTextVAlign.TabIndex = 7;
			this.ComboTextVAlign.SelectedIndexChanged += new System.EventHandler(this.ComboTextAlign_SelectedIndexChanged);
			// 
			// HAlignText
			// 
			this.HAlignText.Location = new System.Drawing.Point(8, 80);
			this.HAlignText.Name = "HAlignText";
			this.HAlignText.Size = new System.Drawing.Size(160, 13);
			this.HAlignText.TabIndex = 4;
			this.HAlignText.Text = "Выравнивание по горизонтали:";
			// 
			// ComboTextHAlign
			// 
			this.ComboTextHAlign.Location = new System.Drawing.Point(182, 77);
			this.ComboTextHAlign.Name = "ComboTextHAlign";
			this.ComboTextHAlign.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.ComboTextHAlign.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
				new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Слева", 0, -1),
				new DevExpress.XtraEditors.Controls.ImageComboBoxItem("По центру", 1, -1),
				new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Справа", 2, -1)});
			this.ComboTextHAlign.Size = new System.Drawing.Size(168, 20);
			this.ComboTextHAlign.TabIndex = 5;
			this.ComboTextHAlign.SelectedIndexChanged += new System.EventHandler(this.ComboTextAlign_SelectedIndexChanged);
			// 
			// ButLinkSchemaName
			// 
			this.ButLinkSchemaName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ButLinkSchemaName.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ButLinkSchemaName.ImageOptions.Image")));
			this.ButLinkSchemaName.Location = new System.Drawing.Point(297, 87);
			this.ButLinkSchemaName.Name = "ButLinkSchemaName";
			this.ButLinkSchemaName.Size = new System.Drawing.Size(23, 26);
			this.ButLinkSchemaName.TabIndex = 6;
			this.ButLinkSchemaName.Text = "...";
			this.ButLinkSchemaName.Click += new System.EventHandler(this.ButLinkSchemeSet_Click);
			this.ButLinkSchemaName.MouseEnter += new System.EventHandler(this.ButLinkSchemaName_MouseEnter);
			this.ButLinkSchemaName.MouseLeave += new System.EventHandler(this.ButLinkSchemaName_MouseLeave);
			// 
			// LinkSchemaNameText
			// 
			this.LinkSchemaNameText.Location = new System.Drawing.Point(8, 75);
			this.LinkSchemaNameText.Name = "LinkSchemaNameText";
			this.LinkSchemaNameText.Size = new System.Drawing.Size(95, 13);
			this.LinkSchemaNameText.TabIndex = 4;
			this.LinkSchemaNameText.Text = "Переход на схему:";
			// 
			// EditTextText
			// 
			this.EditTextText.Location = new System.Drawing.Point(8, 55);
			this.EditTextText.Name = "EditTextText";
			this.EditTextText.Size = new System.Drawing.Size(33, 13);
			this.EditTextText.TabIndex = 2;
			this.EditTextText.Text = "Текст:";
			// 
			// EditText
			// 
			this.EditText.Location = new System.Drawing.Point(75, 52);
			this.EditText.Name = "EditText";
			this.EditText.Properties.MaxLength = 255;
			this.EditText.Size = new System.Drawing.Size(274, 20);
			this.EditText.TabIndex = 3;
			this.EditText.TextChanged += new System.EventHandler(this.EditText_TextChanged);
			this.EditText.MouseEnter += new System.EventHandler(this.EditText_MouseEnter);
			this.EditText.MouseLeave += new System.EventHandler(this.EditText_MouseLeave);
			// 
			// LinkSchemaName
			// 
			this.LinkSchemaName.Location = new System.Drawing.Point(5, 91);
			this.LinkSchemaName.Name = "LinkSchemaName";
			this.LinkSchemaName.Properties.ReadOnly = true;
			this.LinkSchemaName.Size = new System.Drawing.Size(288, 20);
			this.LinkSchemaName.TabIndex = 5;
			this.LinkSchemaName.MouseEnter += new System.EventHandler(this.LinkSchemaName_MouseEnter);
			this.LinkSchemaName.MouseLeave += new System.EventHandler(this.LinkSchemaName_MouseLeave);
			// 
			// ToolTipText
			// 
			this.ToolTipText.Appearance.ForeColor = System.Drawing.SystemColors.ControlText;
			this.ToolTipText.Appearance.Options.UseForeColor = true;
			this.ToolTipText.Location = new System.Drawing.Point(8, 29);
			this.ToolTipText.Name = "ToolTipText";
			this.ToolTipText.Size = new System.Drawing.Size(58, 13);
			this.ToolTipText.TabIndex = 0;
			this.ToolTipText.Text = "Подсказка:";
			// 
			// EditToolTip
			// 
			this.EditToolTip.Location = new System.Drawing.Point(75, 26);
			this.EditToolTip.Name = "EditToolTip";
			this.EditToolTip.Properties.MaxLength = 255;
			this.EditToolTip.Size = new System.Drawing.Size(274, 20);
			this.EditToolTip.TabIndex = 1;
			this.EditToolTip.TextChanged += new System.EventHandler(this.EditToolTip_TextChanged);
			this.EditToolTip.MouseEnter += new System.EventHandler(this.EditToolTip_MouseEnter);
			this.EditToolTip.MouseLeave += new System.EventHandler(this.EditToolTip_MouseLeave);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.ButRemoveLinkSchemaName);
			this.groupBox1.Controls.Add(this.ButLinkSchemaName);
			this.groupBox1.Controls.Add(this.EditText);
			this.groupBox1.Controls.Add(this.LinkSchemaNameText);
			this.groupBox1.Controls.Add(this.EditToolTip);
			this.groupBox1.Controls.Add(this.EditTextText);
			this.groupBox1.Controls.Add(this.ToolTipText);
			this.groupBox1.Controls.Add(this.LinkSchemaName);
			this.groupBox1.Location = new System.Drawing.Point(3, 223);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(355, 119);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.Text = "Основные параметры";
			// 
			// ButRemoveLinkSchemaName
			// 
			this.ButRemoveLinkSchemaName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ButRemoveLinkSchemaName.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ButRemoveLinkSchemaName.ImageOptions.Image")));
			this.ButRemoveLinkSchemaName.Location = new System.Drawing.Point(326, 87);
			this.ButRemoveLinkSchemaName.Name = "ButRemoveLinkSchemaName";
			this.ButRemoveLinkSchemaName.Size = new System.Drawing.Size(23, 26);
			this.ButRemoveLinkSchemaName.TabIndex = 7;
			this.ButRemoveLinkSchemaName.Text = "...";
			this.ButRemoveLinkSchemaName.Click += new System.EventHandler(this.ButRemoveLinkSchemaName_Click);
			this.ButRemoveLinkSchemaName.MouseEnter += new System.EventHandler(this.ButRemoveLinkSchemaName_MouseEnter);
			this.ButRemoveLinkSchemaName.MouseLeave += new System.EventHandler(this.ButRemoveLinkSchemaName_MouseLeave);
			// 
			// ElemSchemaItemEditor
			// 
			this.ElemSchemaItemEditor.Location = new System.Drawing.Point(2, 3);
			this.ElemSchemaItemEditor.Name = "ElemSchemaItemEditor";
			this.ElemSchemaItemEditor.SchemaItem = null;
			this.ElemSchemaItemEditor.Size = new System.Drawing.Size(356, 80);
			this.ElemSchemaItemEditor.TabIndex = 0;
			// 
			// SchemaItemEditorLabel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBoxStil);
			this.Controls.Add(this.ElemSchemaItemEditor);
			this.Name = "SchemaItemEditorLabel";
			this.Size = new System.Drawing.Size(362, 345);
			this.VisibleChanged += new System.EventHandler(this.SchemaItemEditorLabel_VisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.groupBoxStil)).EndInit();
			this.groupBoxStil.ResumeLayout(false);
			this.groupBoxStil.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBackColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.CheckAllowBorder.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ComboTextVAlign.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ComboTextHAlign.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.EditText.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.LinkSchemaName.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.EditToolTip.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBox1)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}

	}
}
