/*
 * Edits the state colors of the selected items of one symbol scheme through a dialog of paired
 * text and background color editors. FillData copies colors from the selected items into the
 * editors and picks which groups to show. SaveChanges records an undo entry and then copies the
 * editors back into every selected item. The defaults button loads preset colors into the editors
 * only. The FSavingChanges flag links the first two, so that loading does not trigger a write
 * back, and all three dispatch on the exact runtime type of each item and skip every other type.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Forms.Controls;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Dialog that edits the state colors of every selected item in VspSymbolScheme. The editors
	/// hold a single set of colors that applies to the whole selection, not one set per item.
	/// </summary>
	public class SchemaItemsLegend : VspForm
	{
		/// <summary>
		/// Must be set before FillData, SaveChanges or the defaults button run. All three read the
		/// selection from it without a null check.
		/// </summary>
		public VspSymbolScheme VspSymbolScheme;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The form's AcceptButton is set to this button in InitializeComponent, so pressing Enter
		/// raises the same click handler as a mouse click.
		/// </summary>
		public DevExpress.XtraEditors.SimpleButton ButOK;
		/// <summary>
		/// Its click handler loads preset colors into the editors, chosen by the exact types in the
		/// selection, and does not touch the items themselves.
		/// </summary>
		public DevExpress.XtraEditors.SimpleButton ButLegendDefault;
		/// <summary>
		/// This is the form's CancelButton, so pressing Escape closes the dialog with
		/// DialogResult.Cancel.
		/// </summary>
		public DevExpress.XtraEditors.SimpleButton ButCancel;
		/// <summary>
		/// Each of the ten state groups follows one pattern: a GroupControl with a text color
		/// editor colorEditF…, a background editor colorEditB… and two labels. FillData never hides
		/// this group or the disabled, critical and not critical groups, so they show for every
		/// item type.
		/// </summary>
		private DevExpress.XtraEditors.GroupControl groupBoxFormatErr;
		/// <summary>
		/// Both editors of a group start at Color.Empty and only hold a real color once FillData or
		/// the defaults button writes to them. This pair maps to StyleBadFormat on all five handled
		/// types.
		/// </summary>
		private DevExpress.XtraEditors.ColorEdit colorEditBFormatErr;
		private DevExpress.XtraEditors.ColorEdit colorEditFFormatErr;
		private DevExpress.XtraEditors.LabelControl TextFFormatErr;
		private DevExpress.XtraEditors.LabelControl TextBFormatErr;
		/// <summary>
		/// Maps to StyleNotCriticalError on all five handled item types.
		/// </summary>
		private DevExpress.XtraEditors.GroupControl groupBoxNotCriticalErr;
		private DevExpress.XtraEditors.ColorEdit colorEditBNotCriticalErr;
		private DevExpress.XtraEditors.ColorEdit colorEditFNotCriticalErr;
		private DevExpress.XtraEditors.LabelControl TextFNotCriticalErr;
		private DevExpress.XtraEditors.LabelControl TextBNotCriticalErr;
		/// <summary>
		/// Maps to StyleCriticalError on all five handled item types.
		/// </summary>
		private DevExpress.XtraEditors.GroupControl groupBoxCriticalErr;
		private DevExpress.XtraEditors.ColorEdit colorEditBCriticalErr;
		private DevExpress.XtraEditors.ColorEdit colorEditFCriticalErr;
		private DevExpress.XtraEditors.LabelControl TextFCriticalErr;
		private DevExpress.XtraEditors.LabelControl TextBCriticalErr;
		/// <summary>
		/// Maps to StyleDisabled on all five handled item types.
		/// </summary>
		private DevExpress.XtraEditors.GroupControl groupBoxDisabled;
		private DevExpress.XtraEditors.ColorEdit colorEditBDisabled;
		private DevExpress.XtraEditors.ColorEdit colorEditFDisabled;
		private DevExpress.XtraEditors.LabelControl TextFDisabled;
		private DevExpress.XtraEditors.LabelControl TextBDisabled;
		/// <summary>
		/// Maps to StyleHLDFormat, which only the two label types carry, so FillData shows this
		/// group only after it loads a label item.
		/// </summary>
		private DevExpress.XtraEditors.GroupControl groupBoxHLD;
		private DevExpress.XtraEditors.ColorEdit colorEditBHLD;
		private DevExpress.XtraEditors.ColorEdit colorEditFHLD;
		private DevExpress.XtraEditors.LabelControl TextFHLD;
		private DevExpress.XtraEditors.LabelControl TextBHLD;
		/// <summary>
		/// Maps to StyleHLRGFormat. This pair is read and written only for the exact
		/// SchemaItemLabelValue type, never for the temperature variant.
		/// </summary>
		private DevExpress.XtraEditors.GroupControl groupBoxHLRG;
		private DevExpress.XtraEditors.ColorEdit colorEditBHLRG;
		private DevExpress.XtraEditors.ColorEdit colorEditFHLRG;
		private DevExpress.XtraEditors.LabelControl TextFHLRG;
		private DevExpress.XtraEditors.LabelControl TextBHLRG;
		/// <summary>
		/// Maps to StyleHLAGFormat on both label types.
		/// </summary>
		private DevExpress.XtraEditors.GroupControl groupBoxHLAG;
		private DevExpress.XtraEditors.ColorEdit colorEditBHLAG;
		private DevExpress.XtraEditors.ColorEdit colorEditFHLAG;
		private DevExpress.XtraEditors.LabelControl TextFHLAG;
		private DevExpress.XtraEditors.LabelControl TextBHLAG;
		/// <summary>
		/// Maps to StyleShowValue on both label types.
		/// </summary>
		private DevExpress.XtraEditors.GroupControl groupBoxShowValue;
		private DevExpress.XtraEditors.ColorEdit colorEditBShowValue;
		private DevExpress.XtraEditors.ColorEdit colorEditFShowValue;
		private DevExpress.XtraEditors.LabelControl TextFShowValue;
		private DevExpress.XtraEditors.LabelControl TextBShowValue;
		/// <summary>
		/// Maps to StyleOnFormat on picture, button and graphic items only.
		/// </summary>
		private DevExpress.XtraEditors.GroupControl groupBoxOn;
		private DevExpress.XtraEditors.ColorEdit colorEditBOn;
		private DevExpress.XtraEditors.ColorEdit colorEditFOn;
		private DevExpress.XtraEditors.LabelControl TextFOn;
		private DevExpress.XtraEditors.LabelControl TextBOn;
		/// <summary>
		/// Maps to StyleOffFormat on picture, button and graphic items only.
		/// </summary>
		private DevExpress.XtraEditors.GroupControl groupBoxOff;
		private DevExpress.XtraEditors.ColorEdit colorEditFOff;
		private DevExpress.XtraEditors.ColorEdit colorEditBOff;
		private DevExpress.XtraEditors.LabelControl TextFOff;
		private DevExpress.XtraEditors.LabelControl TextBOff;
		/// <summary>
		/// While false, SaveChanges returns at once. FillData clears it while it loads the editors,
		/// so values pushed in from the items are not written straight back to the items.
		/// </summary>
		private bool FSavingChanges = true;

		/// <summary>
		/// Only builds the controls and leaves every editor at Color.Empty. Nothing is read from a
		/// scheme until FillData runs.
		/// </summary>
		public SchemaItemsLegend()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Loads the editors from the selected items. Types are matched with GetType() ==, so a
		/// subclass of a listed type only takes part where its own type is named. Types that are
		/// not listed are skipped. With more than one item selected, each item overwrites the
		/// editors, so the last matching item in ItemsSchema order decides what is shown. With
		/// nothing selected, the editors keep their old values.
		/// </summary>
		public void FillData()
		{
			// Cleared before any EditValue is assigned, and set again at the end.
			FSavingChanges = false;

			// This is the layout for picture, button and graphic items. It is swapped below as
			// soon as one label item is found.
			groupBoxOn.Visible = true;
			groupBoxOff.Visible = true;
			// Either label branch below shows HLD and HLAG again.
			groupBoxHLD.Visible = false;
			groupBoxHLAG.Visible = false;
			groupBoxHLRG.Visible = false;
			// HLRG is hidden here and only the exact label branch shows it. A selection that holds
			// only temperature items therefore never shows the HLRG group.
			groupBoxShowValue.Visible = false;

			// ToArray takes a snapshot of the selection before the loop. Each item is tested
			// against five exact types in turn, and the continue statements stop at the first
			// match.
			foreach (var item in VspSymbolScheme.ItemsSchema.Where(it => it.Selected).ToArray())
			{
				// The temperature variant does not derive from SchemaItemLabelValue, so it is read
				// through its own type. It has no HLRG style.
				if (item.GetType() == typeof(SchemaItemTemperatureLabelValue))
				{
					// Casting once into a local gives the same object that the other branches
					// reach by casting on every line.
					var temperatureItem = (SchemaItemTemperatureLabelValue) item;
					// These visibility settings match the label branch, except that HLRG is left
					// as it was.
					groupBoxOn.Visible = false;
					groupBoxOff.Visible = false;
					groupBoxHLD.Visible = true;
					groupBoxHLAG.Visible = true;
					groupBoxShowValue.Visible = true;
					// Each style gives its ForeColor to an F editor and its BackColor to the
					// matching B editor. For example, if two temperature items have red and then
					// blue ShowValue text, the editor ends up blue, because the later item
					// overwrites it.
					colorEditFShowValue.EditValue = temperatureItem.StyleShowValue.ForeColor;
					colorEditBShowValue.EditValue = temperatureItem.StyleShowValue.BackColor;
					colorEditFDisabled.EditValue = temperatureItem.StyleDisabled.ForeColor;
					colorEditBDisabled.EditValue = temperatureItem.StyleDisabled.BackColor;
					colorEditFCriticalErr.EditValue = temperatureItem.StyleCriticalError.ForeColor;
					colorEditBCriticalErr.EditValue = temperatureItem.StyleCriticalError.BackColor;
					colorEditFNotCriticalErr.EditValue = temperatureItem.StyleNotCriticalError.ForeColor;
					colorEditBNotCriticalErr.EditValue = temperatureItem.StyleNotCriticalError.BackColor;
					colorEditFFormatErr.EditValue = temperatureItem.StyleBadFormat.ForeColor;
					colorEditBFormatErr.EditValue = temperatureItem.StyleBadFormat.BackColor;
					colorEditFHLD.EditValue = temperatureItem.StyleHLDFormat.ForeColor;
					colorEditBHLD.EditValue = temperatureItem.StyleHLDFormat.BackColor;
					colorEditFHLAG.EditValue = temperatureItem.StyleHLAGFormat.ForeColor;
					colorEditBHLAG.EditValue = temperatureItem.StyleHLAGFormat.BackColor;
					continue;
				}
				// An item whose type only derives from SchemaItemLabelValue fails this exact test
				// and reaches none of the branches meant for it.
				if (item.GetType() == typeof(SchemaItemLabelValue))
				{
					// Label items have no on or off state, but they do have the range and data
					// styles. Once any label item is in the selection, the On and Off groups stay
					// hidden for the rest of the loop, even if other item types follow.
					groupBoxOn.Visible = false;
					groupBoxOff.Visible = false;
					groupBoxHLD.Visible = true;
					groupBoxHLAG.Visible = true;
					groupBoxHLRG.Visible = true;
					groupBoxShowValue.Visible = true;
					colorEditFShowValue.EditValue = ((SchemaItemLabelValue) item).StyleShowValue.ForeColor;
					colorEditBShowValue.EditValue = ((SchemaItemLabelValue) item).StyleShowValue.BackColor;
					colorEditFDisabled.EditValue = ((SchemaItemLabelValue) item).StyleDisabled.ForeColor;
					colorEditBDisabled.EditValue = ((SchemaItemLabelValue) item).StyleDisabled.BackColor;
					colorEditFCriticalErr.EditValue = ((SchemaItemLabelValue) item).StyleCriticalError.ForeColor;
					colorEditBCriticalErr.EditValue = ((SchemaItemLabelValue) item).StyleCriticalError.BackColor;
					colorEditFNotCriticalErr.EditValue = ((SchemaItemLabelValue) item).StyleNotCriticalError.ForeColor;
					colorEditBNotCriticalErr.EditValue = ((SchemaItemLabelValue) item).StyleNotCriticalError.BackColor;
					colorEditFFormatErr.EditValue = ((SchemaItemLabelValue) item).StyleBadFormat.ForeColor;
					colorEditBFormatErr.EditValue = ((SchemaItemLabelValue) item).StyleBadFormat.BackColor;
					colorEditFHLD.EditValue = ((SchemaItemLabelValue) item).StyleHLDFormat.ForeColor;
					colorEditBHLD.EditValue = ((SchemaItemLabelValue) item).StyleHLDFormat.BackColor;
					colorEditFHLAG.EditValue = ((SchemaItemLabelValue) item).StyleHLAGFormat.ForeColor;
					colorEditBHLAG.EditValue = ((SchemaItemLabelValue) item).StyleHLAGFormat.BackColor;
					// Only this branch fills the HLRG editors. After a selection that holds only
					// temperature items, they keep whatever they held before.
					colorEditFHLRG.EditValue = ((SchemaItemLabelValue) item).StyleHLRGFormat.ForeColor;
					colorEditBHLRG.EditValue = ((SchemaItemLabelValue) item).StyleHLRGFormat.BackColor;
					continue;
				}
				// Picture, button and graphic items share the same six styles, so all three
				// branches fill the same editors.
				if (item.GetType() == typeof(SchemaItemPictValue))
				{
				
					// The On and Off editors are loaded here even when an earlier label item has
					// hidden their groups. SaveChanges then writes those hidden values back into
					// this item.
					colorEditFDisabled.EditValue = ((SchemaItemPictValue) item).StyleDisabled.ForeColor;
					colorEditBDisabled.EditValue = ((SchemaItemPictValue) item).StyleDisabled.BackColor;
					colorEditFCriticalErr.EditValue = ((SchemaItemPictValue) item).StyleCriticalError.ForeColor;
					colorEditBCriticalErr.EditValue = ((SchemaItemPictValue) item).StyleCriticalError.BackColor;
					colorEditFNotCriticalErr.EditValue = ((SchemaItemPictValue) item).StyleNotCriticalError.ForeColor;
					colorEditBNotCriticalErr.EditValue = ((SchemaItemPictValue) item).StyleNotCriticalError.BackColor;
					colorEditFFormatErr.EditValue = ((SchemaItemPictValue) item).StyleBadFormat.ForeColor;
					colorEditBFormatErr.EditValue = ((SchemaItemPictValue) item).StyleBadFormat.BackColor;
					// StyleOnFormat and StyleOffFormat are read only for these three types. They
					// are the only source for the On and Off editors in FillData.
					colorEditFOn.EditValue = ((SchemaItemPictValue) item).StyleOnFormat.ForeColor;
					colorEditBOn.EditValue = ((SchemaItemPictValue) item).StyleOnFormat.BackColor;
					colorEditFOff.EditValue = ((SchemaItemPictValue) item).StyleOffFormat.ForeColor;
					colorEditBOff.EditValue = ((SchemaItemPictValue) item).StyleOffFormat.BackColor;
					continue;
				}
				if (item.GetType() == typeof(SchemaItemButValue))
				{

					// Same as the picture branch apart from the cast. Any change to one of the
					// three branches has to be repeated in the other two, or mixed selections will
					// load differently.
					colorEditFDisabled.EditValue = ((SchemaItemButValue) item).StyleDisabled.ForeColor;
					colorEditBDisabled.EditValue = ((SchemaItemButValue) item).StyleDisabled.BackColor;
					colorEditFCriticalErr.EditValue = ((SchemaItemButValue) item).StyleCriticalError.ForeColor;
					colorEditBCriticalErr.EditValue = ((SchemaItemButValue) item).StyleCriticalError.BackColor;
					colorEditFNotCriticalErr.EditValue = ((SchemaItemButValue) item).StyleNotCriticalError.ForeColor;
					colorEditBNotCriticalErr.EditValue = ((SchemaItemButValue) item).StyleNotCriticalError.BackColor;
					colorEditFFormatErr.EditValue = ((SchemaItemButValue) item).StyleBadFormat.ForeColor;
					colorEditBFormatErr.EditValue = ((SchemaItemButValue) item).StyleBadFormat.BackColor;
					colorEditFOn.EditValue = ((SchemaItemButValue) item).StyleOnFormat.ForeColor;
					colorEditBOn.EditValue = ((SchemaItemButValue) item).StyleOnFormat.BackColor;
					colorEditFOff.EditValue = ((SchemaItemButValue) item).StyleOffFormat.ForeColor;
					colorEditBOff.EditValue = ((SchemaItemButValue) item).StyleOffFormat.BackColor;
					continue;
				}
				// No continue is needed here because nothing follows this branch in the loop body.
				if (item.GetType() == typeof(SchemaItemGrphObjValue))
				{
					colorEditFDisabled.EditValue = ((SchemaItemGrphObjValue) item).StyleDisabled.ForeColor;
					colorEditBDisabled.EditValue = ((SchemaItemGrphObjValue) item).StyleDisabled.BackColor;
					colorEditFCriticalErr.EditValue = ((SchemaItemGrphObjValue) item).StyleCriticalError.ForeColor;
					colorEditBCriticalErr.EditValue = ((SchemaItemGrphObjValue) item).StyleCriticalError.BackColor;
					colorEditFNotCriticalErr.EditValue = ((SchemaItemGrphObjValue) item).StyleNotCriticalError.ForeColor;
					colorEditBNotCriticalErr.EditValue = ((SchemaItemGrphObjValue) item).StyleNotCriticalError.BackColor;
					colorEditFFormatErr.EditValue = ((SchemaItemGrphObjValue) item).StyleBadFormat.ForeColor;
					colorEditBFormatErr.EditValue = ((SchemaItemGrphObjValue) item).StyleBadFormat.BackColor;
					colorEditFOn.EditValue = ((SchemaItemGrphObjValue) item).StyleOnFormat.ForeColor;
					colorEditBOn.EditValue = ((SchemaItemGrphObjValue) item).StyleOnFormat.BackColor;
					colorEditFOff.EditValue = ((SchemaItemGrphObjValue) item).StyleOffFormat.ForeColor;
					colorEditBOff.EditValue = ((SchemaItemGrphObjValue) item).StyleOffFormat.BackColor;
				}
			}

			// Saving is allowed again only after every editor holds a value that came from an
			// item.
			FSavingChanges = true;
		}

		/// <summary>
		/// Writes the editor colors into every selected item. The signature fits an event handler,
		/// and FSavingChanges stops it from running during FillData. The undo entry is added before
		/// any style changes, so it is recorded ahead of the new colors. The undo entry is added
		/// even when the selection is empty.
		/// </summary>
		public void SaveChanges(object sender, EventArgs e)
		{
			// Because of this early return, a call made while FillData is loading also adds no
			// undo entry.
			if (!FSavingChanges) return;

			// The selection is copied into an array, so the undo entry and the loop work on the
			// same set of items.
			var items = VspSymbolScheme.ItemsSchema.Where(it => it.Selected).ToArray();
			// The undo call receives the whole selection, including items whose types the loop
			// below skips.
			VspSymbolScheme.AddUndoRedoUzelSchemaEditorList(0, items);

			// Each item gets every color of its type from the editors, whether or not the user
			// touched that editor. For example, after FillData loads two label items with red and
			// blue ShowValue text, the editor shows blue, and saving turns both items blue.
			foreach (var item in items)
			{
				// The exact SchemaItemLabelValue type and its temperature variant, which does not
				// derive from it, are matched here. Every EditValue is unboxed to Color, so each
				// editor used must hold a Color rather than null. The designer starts each editor at
				// Color.Empty.
				if (item.GetType() == typeof(SchemaItemTemperatureLabelValue))
				{
					var temperatureItem = (SchemaItemTemperatureLabelValue)item;
					// If an editor holds null or a non-Color value, the cast throws
					// InvalidCastException. Items earlier in the array have already been changed
					// by then, and the undo entry is already recorded.
					temperatureItem.StyleShowValue.ForeColor = (System.Drawing.Color)colorEditFShowValue.EditValue;
					temperatureItem.StyleShowValue.BackColor = (System.Drawing.Color)colorEditBShowValue.EditValue;
					temperatureItem.StyleDisabled.ForeColor = (System.Drawing.Color)colorEditFDisabled.EditValue;
					temperatureItem.StyleDisabled.BackColor = (System.Drawing.Color)colorEditBDisabled.EditValue;
					temperatureItem.StyleCriticalError.ForeColor = (System.Drawing.Color)colorEditFCriticalErr.EditValue;
					temperatureItem.StyleCriticalError.BackColor = (System.Drawing.Color)colorEditBCriticalErr.EditValue;
					temperatureItem.StyleNotCriticalError.ForeColor = (System.Drawing.Color)colorEditFNotCriticalErr.EditValue;
					temperatureItem.StyleNotCriticalError.BackColor = (System.Drawing.Color)colorEditBNotCriticalErr.EditValue;
					temperatureItem.StyleBadFormat.ForeColor = (System.Drawing.Color)colorEditFFormatErr.EditValue;
					temperatureItem.StyleBadFormat.BackColor = (System.Drawing.Color)colorEditBFormatErr.EditValue;
					temperatureItem.StyleHLDFormat.ForeColor = (System.Drawing.Color)colorEditFHLD.EditValue;
					temperatureItem.StyleHLDFormat.BackColor = (System.Drawing.Color)colorEditBHLD.EditValue;
					temperatureItem.StyleHLAGFormat.ForeColor = (System.Drawing.Color)colorEditFHLAG.EditValue;
					temperatureItem.StyleHLAGFormat.BackColor = (System.Drawing.Color)colorEditBHLAG.EditValue;
					continue;
				}
				// The temperature branch above writes the same fields as this one, minus the HLRG
				// pair.
				if (item.GetType() == typeof(SchemaItemLabelValue))
				{
					((SchemaItemLabelValue)item).StyleShowValue.ForeColor = (System.Drawing.Color)colorEditFShowValue.EditValue;
					((SchemaItemLabelValue)item).StyleShowValue.BackColor = (System.Drawing.Color)colorEditBShowValue.EditValue;
					((SchemaItemLabelValue)item).StyleDisabled.ForeColor = (System.Drawing.Color)colorEditFDisabled.EditValue;
					((SchemaItemLabelValue)item).StyleDisabled.BackColor = (System.Drawing.Color)colorEditBDisabled.EditValue;
					((SchemaItemLabelValue)item).StyleCriticalError.ForeColor = (System.Drawing.Color)colorEditFCriticalErr.EditValue;
					((SchemaItemLabelValue)item).StyleCriticalError.BackColor = (System.Drawing.Color)colorEditBCriticalErr.EditValue;
					((SchemaItemLabelValue)item).StyleNotCriticalError.ForeColor = (System.Drawing.Color)colorEditFNotCriticalErr.EditValue;
					((SchemaItemLabelValue)item).StyleNotCriticalError.BackColor = (System.Drawing.Color)colorEditBNotCriticalErr.EditValue;
					((SchemaItemLabelValue)item).StyleBadFormat.ForeColor = (System.Drawing.Color)colorEditFFormatErr.EditValue;
					((SchemaItemLabelValue)item).StyleBadFormat.BackColor = (System.Drawing.Color)colorEditBFormatErr.EditValue;
					((SchemaItemLabelValue)item).StyleHLDFormat.ForeColor = (System.Drawing.Color)colorEditFHLD.EditValue;
					((SchemaItemLabelValue)item).StyleHLDFormat.BackColor = (System.Drawing.Color)colorEditBHLD.EditValue;
					((SchemaItemLabelValue)item).StyleHLAGFormat.ForeColor = (System.Drawing.Color)colorEditFHLAG.EditValue;
					((SchemaItemLabelValue)item).StyleHLAGFormat.BackColor = (System.Drawing.Color)colorEditBHLAG.EditValue;
					((SchemaItemLabelValue)item).StyleHLRGFormat.ForeColor = (System.Drawing.Color)colorEditFHLRG.EditValue;
					((SchemaItemLabelValue)item).StyleHLRGFormat.BackColor = (System.Drawing.Color)colorEditBHLRG.EditValue;
					// Without this continue, the later type checks would still run. They cannot
					// match once one has, but the continue keeps the branches exclusive.
					continue;
				}
				// Picture, button and graphic items take the same six color pairs from the shared
				// editors, so one edit changes all three kinds in the selection alike.
				if (item.GetType() == typeof(SchemaItemPictValue))
				{
					((SchemaItemPictValue)item).StyleDisabled.ForeColor = (System.Drawing.Color)colorEditFDisabled.EditValue;
					((SchemaItemPictValue)item).StyleDisabled.BackColor = (System.Drawing.Color)colorEditBDisabled.EditValue;
					((SchemaItemPictValue)item).StyleCriticalError.ForeColor = (System.Drawing.Color)colorEditFCriticalErr.EditValue;
					((SchemaItemPictValue)item).StyleCriticalError.BackColor = (System.Drawing.Color)colorEditBCriticalErr.EditValue;
					((SchemaItemPictValue)item).StyleNotCriticalError.ForeColor = (System.Drawing.Color)colorEditFNotCriticalErr.EditValue;
					((SchemaItemPictValue)item).StyleNotCriticalError.BackColor = (System.Drawing.Color)colorEditBNotCriticalErr.EditValue;
					((SchemaItemPictValue)item).StyleBadFormat.ForeColor = (System.Drawing.Color)colorEditFFormatErr.EditValue;
					((SchemaItemPictValue)item).StyleBadFormat.BackColor = (System.Drawing.Color)colorEditBFormatErr.EditValue;
					((SchemaItemPictValue)item).StyleOnFormat.ForeColor = (System.Drawing.Color)colorEditFOn.EditValue;
					((SchemaItemPictValue)item).StyleOnFormat.BackColor = (System.Drawing.Color)colorEditBOn.EditValue;
					((SchemaItemPictValue)item).StyleOffFormat.ForeColor = (System.Drawing.Color)colorEditFOff.EditValue;
					((SchemaItemPictValue)item).StyleOffFormat.BackColor = (System.Drawing.Color)colorEditBOff.EditValue;
					// The remaining type checks cannot match a picture item, so the loop moves on
					// to the next item.
					continue;
				}
				// The same twelve assignments as the picture branch, cast to the button type.
				if (item.GetType() == typeof(SchemaItemButValue))
				{
					((SchemaItemButValue)item).StyleDisabled.ForeColor = (System.Drawing.Color)colorEditFDisabled.EditValue;
					((SchemaItemButValue)item).StyleDisabled.BackColor = (System.Drawing.Color)colorEditBDisabled.EditValue;
					((SchemaItemButValue)item).StyleCriticalError.ForeColor = (System.Drawing.Color)colorEditFCriticalErr.EditValue;
					((SchemaItemButValue)item).StyleCriticalError.BackColor = (System.Drawing.Color)colorEditBCriticalErr.EditValue;
					((SchemaItemButValue)item).StyleNotCriticalError.ForeColor = (System.Drawing.Color)colorEditFNotCriticalErr.EditValue;
					((SchemaItemButValue)item).StyleNotCriticalError.BackColor = (System.Drawing.Color)colorEditBNotCriticalErr.EditValue;
					((SchemaItemButValue)item).StyleBadFormat.ForeColor = (System.Drawing.Color)colorEditFFormatErr.EditValue;
					((SchemaItemButValue)item).StyleBadFormat.BackColor = (System.Drawing.Color)colorEditBFormatErr.EditValue;
					((SchemaItemButValue)item).StyleOnFormat.ForeColor = (System.Drawing.Color)colorEditFOn.EditValue;
					((SchemaItemButValue)item).StyleOnFormat.BackColor = (System.Drawing.Color)colorEditBOn.EditValue;
					((SchemaItemButValue)item).StyleOffFormat.ForeColor = (System.Drawing.Color)colorEditFOff.EditValue;
					((SchemaItemButValue)item).StyleOffFormat.BackColor = (System.Drawing.Color)colorEditBOff.EditValue;
					continue;
				}
				// A third copy of the same twelve assignments, cast to the graphic type.
				if (item.GetType() == typeof(SchemaItemGrphObjValue))
				{
					((SchemaItemGrphObjValue)item).StyleDisabled.ForeColor = (System.Drawing.Color)colorEditFDisabled.EditValue;
					((SchemaItemGrphObjValue)item).StyleDisabled.BackColor = (System.Drawing.Color)colorEditBDisabled.EditValue;
					((SchemaItemGrphObjValue)item).StyleCriticalError.ForeColor = (System.Drawing.Color)colorEditFCriticalErr.EditValue;
					((SchemaItemGrphObjValue)item).StyleCriticalError.BackColor = (System.Drawing.Color)colorEditBCriticalErr.EditValue;
					((SchemaItemGrphObjValue)item).StyleNotCriticalError.ForeColor = (System.Drawing.Color)colorEditFNotCriticalErr.EditValue;
					((SchemaItemGrphObjValue)item).StyleNotCriticalError.BackColor = (System.Drawing.Color)colorEditBNotCriticalErr.EditValue;
					((SchemaItemGrphObjValue)item).StyleBadFormat.ForeColor = (System.Drawing.Color)colorEditFFormatErr.EditValue;
					((SchemaItemGrphObjValue)item).StyleBadFormat.BackColor = (System.Drawing.Color)colorEditBFormatErr.EditValue;
					((SchemaItemGrphObjValue)item).StyleOnFormat.ForeColor = (System.Drawing.Color)colorEditFOn.EditValue;
					((SchemaItemGrphObjValue)item).StyleOnFormat.BackColor = (System.Drawing.Color)colorEditBOn.EditValue;
					((SchemaItemGrphObjValue)item).StyleOffFormat.ForeColor = (System.Drawing.Color)colorEditFOff.EditValue;
					((SchemaItemGrphObjValue)item).StyleOffFormat.BackColor = (System.Drawing.Color)colorEditBOff.EditValue;
				}
			}
		}

		/// <summary>
		/// OK only closes the dialog. Item styles change only where SaveChanges is called.
		/// </summary>
		private void ButOK_Click(object sender, EventArgs e)
		{
			// A caller using ShowDialog gets DialogResult.OK back. No colors are saved by this
			// handler.
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// The designer also sets ButCancel.DialogResult to Cancel, so setting it here only repeats
		/// that value before closing.
		/// </summary>
		private void ButCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Fills the editors with the default colors for the types in the selection. The items
		/// themselves are not changed here; they change only when SaveChanges runs. An undo entry
		/// is still added first, even though no item changes at this point. With mixed types, the
		/// last matching item in the selection decides which set of defaults ends up in the
		/// editors.
		/// </summary>
		private void ButLegendDefault_Click(object sender, EventArgs e)
		{
			// The selection is read again here, so it reflects the items selected at the moment of
			// the click, not the ones FillData saw.
			var items = VspSymbolScheme.ItemsSchema.Where(it => it.Selected).ToArray();
			VspSymbolScheme.AddUndoRedoUzelSchemaEditorList(0, items);

			// Only the editors change in this loop. Each value is a Color built by FromArgb, so
			// the unboxing casts in SaveChanges stay valid afterwards.
			foreach (var it in items)
			{
				// Only the exact label type is matched here, so a temperature label item gets no
				// defaults from this branch. Every label default uses the same light gray
				// background (192, 192, 192), and only the text color differs by state.
				if (it.GetType() == typeof(SchemaItemLabelValue))
				{
					// All default colors are fully opaque (alpha 255). For example, FromArgb(255,
					// 0, 0, 192) gives dark blue text on the gray background.
					colorEditFShowValue.EditValue = System.Drawing.Color.FromArgb(255, 0, 0, 192);
					colorEditBShowValue.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					// Disabled text is mid gray (128, 128, 128), darker than the shared
					// background.
					colorEditFDisabled.EditValue = System.Drawing.Color.FromArgb(255, 128, 128, 128);
					colorEditBDisabled.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					// Critical error text (128, 0, 128) is a darker shade of the not critical
					// error text (255, 0, 255) set two lines below.
					colorEditFCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 128, 0, 128);
					colorEditBCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditFNotCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 255, 0, 255);
					colorEditBNotCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					// Bad format text (255, 128, 255) is a lighter shade of the not critical error
					// magenta.
					colorEditFFormatErr.EditValue = System.Drawing.Color.FromArgb(255, 255, 128, 255);
					colorEditBFormatErr.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					// The three range styles step from dark red for HLD (192, 0, 0), through red
					// for HLAG (255, 0, 0), to light red for HLRG (255, 128, 128).
					colorEditFHLD.EditValue = System.Drawing.Color.FromArgb(255, 192, 0, 0);
					colorEditBHLD.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditFHLAG.EditValue = System.Drawing.Color.FromArgb(255, 255, 0, 0);
					colorEditBHLAG.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditFHLRG.EditValue = System.Drawing.Color.FromArgb(255, 255, 128, 128);
					colorEditBHLRG.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					// This branch leaves the On and Off editors as they were.
					continue;
				}
				// For picture, button and graphic items the roles are reversed compared with
				// labels. The text is always light gray (192, 192, 192), and the background
				// carries the state. For example, On is green (0, 128, 0) and Off is dark gray
				// (64, 64, 64).
				if (it.GetType() == typeof(SchemaItemPictValue))
				{
					// Each state background here uses the color that the label branch gives to the
					// text of the same state: disabled 128, 128, 128; critical 128, 0, 128; not
					// critical 255, 0, 255; bad format 255, 128, 255.
					colorEditFDisabled.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBDisabled.EditValue = System.Drawing.Color.FromArgb(255, 128, 128, 128);
					colorEditFCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 128, 0, 128);
					colorEditFNotCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBNotCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 255, 0, 255);
					colorEditFFormatErr.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBFormatErr.EditValue = System.Drawing.Color.FromArgb(255, 255, 128, 255);
					// On and Off have no counterpart in the label branch, so only the three
					// branches for picture, button and graphic items set them.
					colorEditFOn.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBOn.EditValue = System.Drawing.Color.FromArgb(255, 0, 128, 0);
					colorEditFOff.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBOff.EditValue = System.Drawing.Color.FromArgb(255, 64, 64, 64);
					continue;
				}
				// Same defaults as the picture branch. Keep the three branches in step, or a mixed
				// selection will show different defaults depending on which item comes last.
				if (it.GetType() == typeof(SchemaItemButValue))
				{
					colorEditFDisabled.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBDisabled.EditValue = System.Drawing.Color.FromArgb(255, 128, 128, 128);
					colorEditFCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 128, 0, 128);
					colorEditFNotCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBNotCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 255, 0, 255);
					colorEditFFormatErr.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBFormatErr.EditValue = System.Drawing.Color.FromArgb(255, 255, 128, 255);
					colorEditFOn.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBOn.EditValue = System.Drawing.Color.FromArgb(255, 0, 128, 0);
					colorEditFOff.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBOff.EditValue = System.Drawing.Color.FromArgb(255, 64, 64, 64);
					continue;
				}
				// A third copy of the same twelve preset values, for graphic items.
				if (it.GetType() == typeof(SchemaItemGrphObjValue))
				{
					colorEditFDisabled.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBDisabled.EditValue = System.Drawing.Color.FromArgb(255, 128, 128, 128);
					colorEditFCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 128, 0, 128);
					colorEditFNotCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBNotCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 255, 0, 255);
					colorEditFFormatErr.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBFormatErr.EditValue = System.Drawing.Color.FromArgb(255, 255, 128, 255);
					colorEditFOn.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBOn.EditValue = System.Drawing.Color.FromArgb(255, 0, 128, 0);
					colorEditFOff.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
					colorEditBOff.EditValue = System.Drawing.Color.FromArgb(255, 64, 64, 64);
				}
			}
		}

		/// <summary>
		/// Standard designer disposal. components stays null unless the designer adds components to
		/// it, hence the null check.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// disposing is true only on an explicit Dispose call. On the finalizer path, managed
			// objects such as components are left alone.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// Called last and on every path, so the base class always runs its own disposal, even
			// when components is null.
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer-generated layout. Every color editor starts at Color.Empty, so the casts in
		/// SaveChanges succeed even for groups that are hidden. The Off group adds its foreground
		/// editor first, unlike the other groups, but tab order follows TabIndex, not the order in
		/// which controls are added.
		/// </summary>
		private void InitializeComponent()
		{
			this.ButOK = new DevExpress.XtraEditors.SimpleButton();
			this.ButLegendDefault = new DevExpress.XtraEditors.SimpleButton();
			this.ButCancel = new DevExpress.XtraEditors.SimpleButton();
			this.groupBoxFormatErr = new DevExpress.XtraEditors.GroupControl();
			this.colorEditBFormatErr = new DevExpress.XtraEditors.ColorEdit();
			this.colorEditFFormatErr = new DevExpress.XtraEditors.ColorEdit();
			this.TextFFormatErr = new DevExpress.XtraEditors.LabelControl();
			this.TextBFormatErr = new DevExpress.XtraEditors.LabelControl();
			this.groupBoxNotCriticalErr = new DevExpress.XtraEditors.GroupControl();
			this.colorEditBNotCriticalErr = new DevExpress.XtraEditors.ColorEdit();
			this.colorEditFNotCriticalErr = new DevExpress.XtraEditors.ColorEdit();
			this.TextFNotCriticalErr = new DevExpress.XtraEditors.LabelControl();
			this.TextBNotCriticalErr = new DevExpress.XtraEditors.LabelControl();
			this.groupBoxCriticalErr = new DevExpress.XtraEditors.GroupControl();
			this.colorEditBCriticalErr = new DevExpress.XtraEditors.ColorEdit();
			this.colorEditFCriticalErr = new DevExpress.XtraEditors.ColorEdit();
			this.TextFCriticalErr = new DevExpress.XtraEditors.LabelControl();
			this.TextBCriticalErr = new DevExpress.XtraEditors.LabelControl();
			this.groupBoxDisabled = new DevExpress.XtraEditors.GroupControl();
			this.colorEditBDisabled = new DevExpress.XtraEditors.ColorEdit();
			this.colorEditFDisabled = new DevExpress.XtraEditors.ColorEdit();
			this.TextFDisabled = new DevExpress.XtraEditors.LabelControl();
			this.TextBDisabled = new DevExpress.XtraEditors.LabelControl();
			this.groupBoxHLD = new DevExpress.XtraEditors.GroupControl();
			this.colorEditBHLD = new DevExpress.XtraEditors.ColorEdit();
			this.colorEditFHLD = new DevExpress.XtraEditors.ColorEdit();
			this.TextFHLD = new DevExpress.XtraEditors.LabelControl();
			this.TextBHLD = new DevExpress.XtraEditors.LabelControl();
			this.groupBoxHLRG = new DevExpress.XtraEditors.GroupControl();
			this.colorEditBHLRG = new DevExpress.XtraEditors.ColorEdit();
			this.colorEditFHLRG = new DevExpress.XtraEditors.ColorEdit();
			this.TextFHLRG = new DevExpress.XtraEditors.LabelControl();
			this.TextBHLRG = new DevExpress.XtraEditors.LabelControl();
			this.groupBoxHLAG = new DevExpress.XtraEditors.GroupControl();
			this.colorEditBHLAG = new DevExpress.XtraEditors.ColorEdit();
			this.colorEditFHLAG = new DevExpress.XtraEditors.ColorEdit();
			this.TextFHLAG = new DevExpress.XtraEditors.LabelControl();
			this.TextBHLAG = new DevExpress.XtraEditors.LabelControl();
			this.groupBoxShowValue = new DevExpress.XtraEditors.GroupControl();
			this.colorEditBShowValue = new DevExpress.XtraEditors.ColorEdit();
			this.colorEditFShowValue = new DevExpress.XtraEditors.ColorEdit();
			this.TextFShowValue = new DevExpress.XtraEditors.LabelControl();
			this.TextBShowValue = new DevExpress.XtraEditors.LabelControl();
			this.groupBoxOn = new DevExpress.XtraEditors.GroupControl();
			this.colorEditBOn = new DevExpress.XtraEditors.ColorEdit();
			this.colorEditFOn = new DevExpress.XtraEditors.ColorEdit();
			this.TextFOn = new DevExpress.XtraEditors.LabelControl();
			this.TextBOn = new DevExpress.XtraEditors.LabelControl();
			this.groupBoxOff = new DevExpress.XtraEditors.GroupControl();
			this.colorEditFOff = new DevExpress.XtraEditors.ColorEdit();
			this.colorEditBOff = new DevExpress.XtraEditors.ColorEdit();
			this.TextFOff = new DevExpress.XtraEditors.LabelControl();
			this.TextBOff = new DevExpress.XtraEditors.LabelControl();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxFormatErr)).BeginInit();
			this.groupBoxFormatErr.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBFormatErr.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFFormatErr.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxNotCriticalErr)).BeginInit();
			this.groupBoxNotCriticalErr.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBNotCriticalErr.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFNotCriticalErr.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxCriticalErr)).BeginInit();
			this.groupBoxCriticalErr.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBCriticalErr.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFCriticalErr.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxDisabled)).BeginInit();
			this.groupBoxDisabled.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBDisabled.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFDisabled.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxHLD)).BeginInit();
			this.groupBoxHLD.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBHLD.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFHLD.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxHLRG)).BeginInit();
			this.groupBoxHLRG.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBHLRG.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFHLRG.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxHLAG)).BeginInit();
			this.groupBoxHLAG.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBHLAG.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFHLAG.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxShowValue)).BeginInit();
			this.groupBoxShowValue.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBShowValue.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFShowValue.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxOn)).BeginInit();
			this.groupBoxOn.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBOn.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFOn.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxOff)).BeginInit();
			this.groupBoxOff.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFOff.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBOff.Properties)).BeginInit();
			this.SuspendLayout();
			//
			// ButOK
			//
			this.ButOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ButOK.Location = new System.Drawing.Point(591, 306);
			this.ButOK.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.ButOK.Name = "ButOK";
			this.ButOK.Size = new System.Drawing.Size(75, 23);
			this.ButOK.TabIndex = 11;
			this.ButOK.Text = "OK";
			this.ButOK.Click += new System.EventHandler(this.ButOK_Click);
			//
			// ButLegendDefault
			//
			this.ButLegendDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.ButLegendDefault.Location = new System.Drawing.Point(12, 306);
			this.ButLegendDefault.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.ButLegendDefault.Name = "ButLegendDefault";
			this.ButLegendDefault.Size = new System.Drawing.Size(100, 23);
			this.ButLegendDefault.TabIndex = 10;
			this.ButLegendDefault.Text = "По умолчанию";
			this.ButLegendDefault.Click += new System.EventHandler(this.ButLegendDefault_Click);
			//
			// ButCancel
			//
			this.ButCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ButCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ButCancel.Location = new System.Drawing.Point(672, 306);
			this.ButCancel.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.ButCancel.Name = "ButCancel";
			this.ButCancel.Size = new System.Drawing.Size(75, 23);
			this.ButCancel.TabIndex = 12;
			this.ButCancel.Text = "Отмена";
			this.ButCancel.Click += new System.EventHandler(this.ButCancel_Click);
			//
			// groupBoxFormatErr
			//
			this.groupBoxFormatErr.Controls.Add(this.colorEditBFormatErr);
			this.groupBoxFormatErr.Controls.Add(this.colorEditFFormatErr);
			this.groupBoxFormatErr.Controls.Add(this.TextFFormatErr);
			this.groupBoxFormatErr.Controls.Add(this.TextBFormatErr);
			this.groupBoxFormatErr.Location = new System.Drawing.Point(388, 124);
			this.groupBoxFormatErr.Name = "groupBoxFormatErr";
			this.groupBoxFormatErr.Size = new System.Drawing.Size(360, 52);
			this.groupBoxFormatErr.TabIndex = 7;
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
			this.colorEditBFormatErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditBFormatErr.Size = new System.Drawing.Size(125, 20);
			this.colorEditBFormatErr.TabIndex = 3;
			//
			// colorEditFFormatErr
			//
			this.colorEditFFormatErr.EditValue = System.Drawing.Color.Empty;
			this.colorEditFFormatErr.Location = new System.Drawing.Point(49, 23);
			this.colorEditFFormatErr.Name = "colorEditFFormatErr";
			this.colorEditFFormatErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.colorEditFFormatErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.colorEditFFormatErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditFFormatErr.Size = new System.Drawing.Size(125, 20);
			this.colorEditFFormatErr.TabIndex = 1;
			//
			// TextFFormatErr
			//
			this.TextFFormatErr.Location = new System.Drawing.Point(5, 26);
			this.TextFFormatErr.Name = "TextFFormatErr";
			this.TextFFormatErr.Size = new System.Drawing.Size(33, 13);
			this.TextFFormatErr.TabIndex = 0;
			this.TextFFormatErr.Text = "Текст:";
			//
			// TextBFormatErr
			//
			this.TextBFormatErr.Location = new System.Drawing.Point(190, 26);
			this.TextBFormatErr.Name = "TextBFormatErr";
			this.TextBFormatErr.Size = new System.Drawing.Size(24, 13);
			this.TextBFormatErr.TabIndex = 2;
			this.TextBFormatErr.Text = "Фон:";
			//
			// groupBoxNotCriticalErr
			//
			this.groupBoxNotCriticalErr.Controls.Add(this.colorEditBNotCriticalErr);
			this.groupBoxNotCriticalErr.Controls.Add(this.colorEditFNotCriticalErr);
			this.groupBoxNotCriticalErr.Controls.Add(this.TextFNotCriticalErr);
			this.groupBoxNotCriticalErr.Controls.Add(this.TextBNotCriticalErr);
			this.groupBoxNotCriticalErr.Location = new System.Drawing.Point(388, 68);
			this.groupBoxNotCriticalErr.Name = "groupBoxNotCriticalErr";
			this.groupBoxNotCriticalErr.Size = new System.Drawing.Size(360, 52);
			this.groupBoxNotCriticalErr.TabIndex = 6;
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
			this.colorEditBNotCriticalErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditBNotCriticalErr.Size = new System.Drawing.Size(125, 20);
			this.colorEditBNotCriticalErr.TabIndex = 3;
			//
			// colorEditFNotCriticalErr
			//
			this.colorEditFNotCriticalErr.EditValue = System.Drawing.Color.Empty;
			this.colorEditFNotCriticalErr.Location = new System.Drawing.Point(49, 23);
			this.colorEditFNotCriticalErr.Name = "colorEditFNotCriticalErr";
			this.colorEditFNotCriticalErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.colorEditFNotCriticalErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.colorEditFNotCriticalErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditFNotCriticalErr.Size = new System.Drawing.Size(125, 20);
			this.colorEditFNotCriticalErr.TabIndex = 1;
			//
			// TextFNotCriticalErr
			//
			this.TextFNotCriticalErr.Location = new System.Drawing.Point(5, 26);
			this.TextFNotCriticalErr.Name = "TextFNotCriticalErr";
			this.TextFNotCriticalErr.Size = new System.Drawing.Size(33, 13);
			this.TextFNotCriticalErr.TabIndex = 0;
			this.TextFNotCriticalErr.Text = "Текст:";
			//
			// TextBNotCriticalErr
			//
			this.TextBNotCriticalErr.Location = new System.Drawing.Point(190, 26);
			this.TextBNotCriticalErr.Name = "TextBNotCriticalErr";
			this.TextBNotCriticalErr.Size = new System.Drawing.Size(24, 13);
			this.TextBNotCriticalErr.TabIndex = 2;
			this.TextBNotCriticalErr.Text = "Фон:";
			//
			// groupBoxCriticalErr
			//
			this.groupBoxCriticalErr.Controls.Add(this.colorEditBCriticalErr);
			this.groupBoxCriticalErr.Controls.Add(this.colorEditFCriticalErr);
			this.groupBoxCriticalErr.Controls.Add(this.TextFCriticalErr);
			this.groupBoxCriticalErr.Controls.Add(this.TextBCriticalErr);
			this.groupBoxCriticalErr.Location = new System.Drawing.Point(388, 12);
			this.groupBoxCriticalErr.Name = "groupBoxCriticalErr";
			this.groupBoxCriticalErr.Size = new System.Drawing.Size(360, 52);
			this.groupBoxCriticalErr.TabIndex = 5;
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
			this.colorEditBCriticalErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditBCriticalErr.Size = new System.Drawing.Size(125, 20);
			this.colorEditBCriticalErr.TabIndex = 3;
			//
			// colorEditFCriticalErr
			//
			this.colorEditFCriticalErr.EditValue = System.Drawing.Color.Empty;
			this.colorEditFCriticalErr.Location = new System.Drawing.Point(49, 23);
			this.colorEditFCriticalErr.Name = "colorEditFCriticalErr";
			this.colorEditFCriticalErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.colorEditFCriticalErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.colorEditFCriticalErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditFCriticalErr.Size = new System.Drawing.Size(125, 20);
			this.colorEditFCriticalErr.TabIndex = 1;
			//
			// TextFCriticalErr
			//
			this.TextFCriticalErr.Location = new System.Drawing.Point(5, 26);
			this.TextFCriticalErr.Name = "TextFCriticalErr";
			this.TextFCriticalErr.Size = new System.Drawing.Size(33, 13);
			this.TextFCriticalErr.TabIndex = 0;
			this.TextFCriticalErr.Text = "Текст:";
			//
			// TextBCriticalErr
			//
			this.TextBCriticalErr.Location = new System.Drawing.Point(190, 26);
			this.TextBCriticalErr.Name = "TextBCriticalErr";
			this.TextBCriticalErr.Size = new System.Drawing.Size(24, 13);
			this.TextBCriticalErr.TabIndex = 2;
			this.TextBCriticalErr.Text = "Фон:";
			//
			// groupBoxDisabled
			//
			this.groupBoxDisabled.Controls.Add(this.colorEditBDisabled);
			this.groupBoxDisabled.Controls.Add(this.colorEditFDisabled);
			this.groupBoxDisabled.Controls.Add(this.TextFDisabled);
			this.groupBoxDisabled.Controls.Add(this.TextBDisabled);
			this.groupBoxDisabled.Location = new System.Drawing.Point(12, 236);
			this.groupBoxDisabled.Name = "groupBoxDisabled";
			this.groupBoxDisabled.Size = new System.Drawing.Size(360, 52);
			this.groupBoxDisabled.TabIndex = 4;
			this.groupBoxDisabled.Text = "Стиль при отсутствии обмена";
			//
			// colorEditBDisabled
			//
			this.colorEditBDisabled.EditValue = System.Drawing.Color.Empty;
			this.colorEditBDisabled.Location = new System.Drawing.Point(229, 23);
			this.colorEditBDisabled.Name = "colorEditBDisabled";
			this.colorEditBDisabled.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.colorEditBDisabled.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.colorEditBDisabled.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditBDisabled.Size = new System.Drawing.Size(125, 20);
			this.colorEditBDisabled.TabIndex = 3;
			//
			// colorEditFDisabled
			//
			this.colorEditFDisabled.EditValue = System.Drawing.Color.Empty;
			this.colorEditFDisabled.Location = new System.Drawing.Point(49, 23);
			this.colorEditFDisabled.Name = "colorEditFDisabled";
			this.colorEditFDisabled.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.colorEditFDisabled.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.colorEditFDisabled.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditFDisabled.Size = new System.Drawing.Size(125, 20);
			this.colorEditFDisabled.TabIndex = 1;
			//
			// TextFDisabled
			//
			this.TextFDisabled.Location = new System.Drawing.Point(5, 26);
			this.TextFDisabled.Name = "TextFDisabled";
			this.TextFDisabled.Size = new System.Drawing.Size(33, 13);
			this.TextFDisabled.TabIndex = 0;
			this.TextFDisabled.Text = "Текст:";
			//
			// TextBDisabled
			//
			this.TextBDisabled.Location = new System.Drawing.Point(190, 26);
			this.TextBDisabled.Name = "TextBDisabled";
			this.TextBDisabled.Size = new System.Drawing.Size(24, 13);
			this.TextBDisabled.TabIndex = 2;
			this.TextBDisabled.Text = "Фон:";
			//
			// groupBoxHLD
			//
			this.groupBoxHLD.Controls.Add(this.colorEditBHLD);
			this.groupBoxHLD.Controls.Add(this.colorEditFHLD);
			this.groupBoxHLD.Controls.Add(this.TextFHLD);
			this.groupBoxHLD.Controls.Add(this.TextBHLD);
			this.groupBoxHLD.Location = new System.Drawing.Point(12, 12);
			this.groupBoxHLD.Name = "groupBoxHLD";
			this.groupBoxHLD.Size = new System.Drawing.Size(360, 52);
			this.groupBoxHLD.TabIndex = 0;
			this.groupBoxHLD.Text = "Стиль при выходе за диапазон";
			//
			// colorEditBHLD
			//
			this.colorEditBHLD.EditValue = System.Drawing.Color.Empty;
			this.colorEditBHLD.Location = new System.Drawing.Point(229, 23);
			this.colorEditBHLD.Name = "colorEditBHLD";
			this.colorEditBHLD.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.colorEditBHLD.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.colorEditBHLD.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditBHLD.Size = new System.Drawing.Size(125, 20);
			this.colorEditBHLD.TabIndex = 3;
			//
			// colorEditFHLD
			//
			this.colorEditFHLD.EditValue = System.Drawing.Color.Empty;
			this.colorEditFHLD.Location = new System.Drawing.Point(49, 23);
			this.colorEditFHLD.Name = "colorEditFHLD";
			this.colorEditFHLD.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.colorEditFHLD.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.colorEditFHLD.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditFHLD.Size = new System.Drawing.Size(125, 20);
			this.colorEditFHLD.TabIndex = 1;
			//
			// TextFHLD
			//
			this.TextFHLD.Location = new System.Drawing.Point(5, 26);
			this.TextFHLD.Name = "TextFHLD";
			this.TextFHLD.Size = new System.Drawing.Size(33, 13);
			this.TextFHLD.TabIndex = 0;
			this.TextFHLD.Text = "Текст:";
			//
			// TextBHLD
			//
			this.TextBHLD.Location = new System.Drawing.Point(190, 26);
			this.TextBHLD.Name = "TextBHLD";
			this.TextBHLD.Size = new System.Drawing.Size(24, 13);
			this.TextBHLD.TabIndex = 2;
			this.TextBHLD.Text = "Фон:";
			//
			// groupBoxHLRG
			//
			this.groupBoxHLRG.Controls.Add(this.colorEditBHLRG);
			this.groupBoxHLRG.Controls.Add(this.colorEditFHLRG);
			this.groupBoxHLRG.Controls.Add(this.TextFHLRG);
			this.groupBoxHLRG.Controls.Add(this.TextBHLRG);
			this.groupBoxHLRG.Location = new System.Drawing.Point(12, 124);
			this.groupBoxHLRG.Name = "groupBoxHLRG";
			this.groupBoxHLRG.Size = new System.Drawing.Size(360, 52);
			this.groupBoxHLRG.TabIndex = 2;
			this.groupBoxHLRG.Text = "Стиль при выходе за регламентный диапазон";
			//
			// colorEditBHLRG
			//
			this.colorEditBHLRG.EditValue = System.Drawing.Color.Empty;
			this.colorEditBHLRG.Location = new System.Drawing.Point(229, 23);
			this.colorEditBHLRG.Name = "colorEditBHLRG";
			this.colorEditBHLRG.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.colorEditBHLRG.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.colorEditBHLRG.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditBHLRG.Size = new System.Drawing.Size(125, 20);
			this.colorEditBHLRG.TabIndex = 3;
			//
			// colorEditFHLRG
			//
			this.colorEditFHLRG.EditValue = System.Drawing.Color.Empty;
			this.colorEditFHLRG.Location = new System.Drawing.Point(49, 23);
			this.colorEditFHLRG.Name = "colorEditFHLRG";
			this.colorEditFHLRG.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.colorEditFHLRG.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.colorEditFHLRG.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditFHLRG.Size = new System.Drawing.Size(125, 20);
			this.colorEditFHLRG.TabIndex = 1;
			//
			// TextFHLRG
			//
			this.TextFHLRG.Location = new System.Drawing.Point(5, 26);
			this.TextFHLRG.Name = "TextFHLRG";
			this.TextFHLRG.Size = new System.Drawing.Size(33, 13);
			this.TextFHLRG.TabIndex = 0;
			this.TextFHLRG.Text = "Текст:";
			//
			// TextBHLRG
			//
			this.TextBHLRG.Location = new System.Drawing.Point(190, 26);
			this.TextBHLRG.Name = "TextBHLRG";
			this.TextBHLRG.Size = new System.Drawing.Size(24, 13);
			this.TextBHLRG.TabIndex = 2;
			this.TextBHLRG.Text = "Фон:";
			//
			// groupBoxHLAG
			//
			this.groupBoxHLAG.Controls.Add(this.colorEditBHLAG);
			this.groupBoxHLAG.Controls.Add(this.colorEditFHLAG);
			this.groupBoxHLAG.Controls.Add(this.TextFHLAG);
			this.groupBoxHLAG.Controls.Add(this.TextBHLAG);
			this.groupBoxHLAG.Location = new System.Drawing.Point(12, 68);
			this.groupBoxHLAG.Name = "groupBoxHLAG";
			this.groupBoxHLAG.Size = new System.Drawing.Size(360, 52);
			this.groupBoxHLAG.TabIndex = 1;
			this.groupBoxHLAG.Text = "Стиль при выходе за аварийный диапазон";
			//
			// colorEditBHLAG
			//
			this.colorEditBHLAG.EditValue = System.Drawing.Color.Empty;
			this.colorEditBHLAG.Location = new System.Drawing.Point(229, 23);
			this.colorEditBHLAG.Name = "colorEditBHLAG";
			this.colorEditBHLAG.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.colorEditBHLAG.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.colorEditBHLAG.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditBHLAG.Size = new System.Drawing.Size(125, 20);
			this.colorEditBHLAG.TabIndex = 3;
			//
			// colorEditFHLAG
			//
			this.colorEditFHLAG.EditValue = System.Drawing.Color.Empty;
			this.colorEditFHLAG.Location = new System.Drawing.Point(49, 23);
			this.colorEditFHLAG.Name = "colorEditFHLAG";
			this.colorEditFHLAG.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.colorEditFHLAG.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.colorEditFHLAG.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditFHLAG.Size = new System.Drawing.Size(125, 20);
			this.colorEditFHLAG.TabIndex = 1;
			//
			// TextFHLAG
			//
			this.TextFHLAG.Location = new System.Drawing.Point(5, 26);
			this.TextFHLAG.Name = "TextFHLAG";
			this.TextFHLAG.Size = new System.Drawing.Size(33, 13);
			this.TextFHLAG.TabIndex = 0;
			this.TextFHLAG.Text = "Текст:";
			//
			// TextBHLAG
			//
			this.TextBHLAG.Location = new System.Drawing.Point(190, 26);
			this.TextBHLAG.Name = "TextBHLAG";
			this.TextBHLAG.Size = new System.Drawing.Size(24, 13);
			this.TextBHLAG.TabIndex = 2;
			this.TextBHLAG.Text = "Фон:";
			//
			// groupBoxShowValue
			//
			this.groupBoxShowValue.Controls.Add(this.colorEditBShowValue);
			this.groupBoxShowValue.Controls.Add(this.colorEditFShowValue);
			this.groupBoxShowValue.Controls.Add(this.TextFShowValue);
			this.groupBoxShowValue.Controls.Add(this.TextBShowValue);
			this.groupBoxShowValue.Location = new System.Drawing.Point(12, 180);
			this.groupBoxShowValue.Name = "groupBoxShowValue";
			this.groupBoxShowValue.Size = new System.Drawing.Size(360, 52);
			this.groupBoxShowValue.TabIndex = 3;
			this.groupBoxShowValue.Text = "Стиль при приходе данных";
			//
			// colorEditBShowValue
			//
			this.colorEditBShowValue.EditValue = System.Drawing.Color.Empty;
			this.colorEditBShowValue.Location = new System.Drawing.Point(229, 23);
			this.colorEditBShowValue.Name = "colorEditBShowValue";
			this.colorEditBShowValue.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.colorEditBShowValue.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.colorEditBShowValue.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditBShowValue.Size = new System.Drawing.Size(125, 20);
			this.colorEditBShowValue.TabIndex = 3;
			//
			// colorEditFShowValue
			//
			this.colorEditFShowValue.EditValue = System.Drawing.Color.Empty;
			this.colorEditFShowValue.Location = new System.Drawing.Point(49, 23);
			this.colorEditFShowValue.Name = "colorEditFShowValue";
			this.colorEditFShowValue.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.colorEditFShowValue.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.colorEditFShowValue.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditFShowValue.Size = new System.Drawing.Size(125, 20);
			this.colorEditFShowValue.TabIndex = 1;
			//
			// TextFShowValue
			//
			this.TextFShowValue.Location = new System.Drawing.Point(5, 26);
			this.TextFShowValue.Name = "TextFShowValue";
			this.TextFShowValue.Size = new System.Drawing.Size(33, 13);
			this.TextFShowValue.TabIndex = 0;
			this.TextFShowValue.Text = "Текст:";
			//
			// TextBShowValue
			//
			this.TextBShowValue.Location = new System.Drawing.Point(190, 26);
			this.TextBShowValue.Name = "TextBShowValue";
			this.TextBShowValue.Size = new System.Drawing.Size(24, 13);
			this.TextBShowValue.TabIndex = 2;
			this.TextBShowValue.Text = "Фон:";
			//
			// groupBoxOn
			//
			this.groupBoxOn.Controls.Add(this.colorEditBOn);
			this.groupBoxOn.Controls.Add(this.colorEditFOn);
			this.groupBoxOn.Controls.Add(this.TextFOn);
			this.groupBoxOn.Controls.Add(this.TextBOn);
			this.groupBoxOn.Location = new System.Drawing.Point(388, 180);
			this.groupBoxOn.Name = "groupBoxOn";
			this.groupBoxOn.Size = new System.Drawing.Size(360, 52);
			this.groupBoxOn.TabIndex = 8;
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
			this.colorEditBOn.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditBOn.Size = new System.Drawing.Size(125, 20);
			this.colorEditBOn.TabIndex = 3;
			//
			// colorEditFOn
			//
			this.colorEditFOn.EditValue = System.Drawing.Color.Empty;
			this.colorEditFOn.Location = new System.Drawing.Point(49, 23);
			this.colorEditFOn.Name = "colorEditFOn";
			this.colorEditFOn.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.colorEditFOn.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.colorEditFOn.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditFOn.Size = new System.Drawing.Size(125, 20);
			this.colorEditFOn.TabIndex = 1;
			//
			// TextFOn
			//
			this.TextFOn.Location = new System.Drawing.Point(5, 26);
			this.TextFOn.Name = "TextFOn";
			this.TextFOn.Size = new System.Drawing.Size(33, 13);
			this.TextFOn.TabIndex = 0;
			this.TextFOn.Text = "Текст:";
			//
			// TextBOn
			//
			this.TextBOn.Location = new System.Drawing.Point(190, 26);
			this.TextBOn.Name = "TextBOn";
			this.TextBOn.Size = new System.Drawing.Size(24, 13);
			this.TextBOn.TabIndex = 2;
			this.TextBOn.Text = "Фон:";
			//
			// groupBoxOff
			//
			this.groupBoxOff.Controls.Add(this.colorEditFOff);
			this.groupBoxOff.Controls.Add(this.colorEditBOff);
			this.groupBoxOff.Controls.Add(this.TextFOff);
			this.groupBoxOff.Controls.Add(this.TextBOff);
			this.groupBoxOff.Location = new System.Drawing.Point(388, 236);
			this.groupBoxOff.Name = "groupBoxOff";
			this.groupBoxOff.Size = new System.Drawing.Size(360, 52);
			this.groupBoxOff.TabIndex = 9;
			this.groupBoxOff.Text = "Стиль при выключении";
			//
			// colorEditFOff
			//
			this.colorEditFOff.EditValue = System.Drawing.Color.Empty;
			this.colorEditFOff.Location = new System.Drawing.Point(49, 23);
			this.colorEditFOff.Name = "colorEditFOff";
			this.colorEditFOff.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.colorEditFOff.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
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
			this.colorEditBOff.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditBOff.Size = new System.Drawing.Size(125, 20);
			this.colorEditBOff.TabIndex = 3;
			//
			// TextFOff
			//
			this.TextFOff.Location = new System.Drawing.Point(5, 26);
			this.TextFOff.Name = "TextFOff";
			this.TextFOff.Size = new System.Drawing.Size(33, 13);
			this.TextFOff.TabIndex = 0;
			this.TextFOff.Text = "Текст:";
			//
			// TextBOff
			//
			this.TextBOff.Location = new System.Drawing.Point(190, 26);
			this.TextBOff.Name = "TextBOff";
			this.TextBOff.Size = new System.Drawing.Size(24, 13);
			this.TextBOff.TabIndex = 2;
			this.TextBOff.Text = "Фон:";
			//
			// SchemaItemsLegend
			//
			this.AcceptButton = this.ButOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.CancelButton = this.ButCancel;
			this.ClientSize = new System.Drawing.Size(759, 341);
			this.Controls.Add(this.groupBoxOn);
			this.Controls.Add(this.groupBoxOff);
			this.Controls.Add(this.groupBoxFormatErr);
			this.Controls.Add(this.groupBoxNotCriticalErr);
			this.Controls.Add(this.groupBoxCriticalErr);
			this.Controls.Add(this.groupBoxDisabled);
			this.Controls.Add(this.groupBoxHLD);
			this.Controls.Add(this.groupBoxHLRG);
			this.Controls.Add(this.groupBoxHLAG);
			this.Controls.Add(this.groupBoxShowValue);
			this.Controls.Add(this.ButCancel);
			this.Controls.Add(this.ButLegendDefault);
			this.Controls.Add(this.ButOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.MaximizeBox = false;
			this.Name = "SchemaItemsLegend";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Стили отображения";
			((System.ComponentModel.ISupportInitialize)(this.groupBoxFormatErr)).EndInit();
			this.groupBoxFormatErr.ResumeLayout(false);
			this.groupBoxFormatErr.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBFormatErr.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFFormatErr.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxNotCriticalErr)).EndInit();
			this.groupBoxNotCriticalErr.ResumeLayout(false);
			this.groupBoxNotCriticalErr.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBNotCriticalErr.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFNotCriticalErr.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxCriticalErr)).EndInit();
			this.groupBoxCriticalErr.ResumeLayout(false);
			this.groupBoxCriticalErr.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBCriticalErr.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFCriticalErr.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxDisabled)).EndInit();
			this.groupBoxDisabled.ResumeLayout(false);
			this.groupBoxDisabled.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBDisabled.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFDisabled.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxHLD)).EndInit();
			this.groupBoxHLD.ResumeLayout(false);
			this.groupBoxHLD.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBHLD.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFHLD.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxHLRG)).EndInit();
			this.groupBoxHLRG.ResumeLayout(false);
			this.groupBoxHLRG.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBHLRG.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFHLRG.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxHLAG)).EndInit();
			this.groupBoxHLAG.ResumeLayout(false);
			this.groupBoxHLAG.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBHLAG.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFHLAG.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxShowValue)).EndInit();
			this.groupBoxShowValue.ResumeLayout(false);
			this.groupBoxShowValue.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBShowValue.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFShowValue.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxOn)).EndInit();
			this.groupBoxOn.ResumeLayout(false);
			this.groupBoxOn.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBOn.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFOn.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxOff)).EndInit();
			this.groupBoxOff.ResumeLayout(false);
			this.groupBoxOff.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditFOff.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBOff.Properties)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
