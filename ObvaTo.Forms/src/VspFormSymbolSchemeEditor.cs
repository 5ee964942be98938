/*
 * Lets a user build a symbol scheme and save it to the database. OnLoadData resolves Params into
 * the form's unit of work and loads the stored scheme info or creates a new one. LoadScheme then
 * puts the template into the VspSymbolScheme control in edit mode, and FillParams fills the
 * parameter tree. Adding, dragging, deleting and the control's events mostly end in the same
 * refresh chain: SetChanged, UpdateItemsStructNode (element list), ShowPropertisByItem (property
 * editor) and MenuEnableDisable. DisableUpdateItems stops the list and the scheme from re-entering
 * each other while one syncs the other's selection. Saving writes through a separate unit of work
 * and reloads the record into Session; ConfirmDiscard guards New and closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Editor of a symbol scheme: the parameters of the scheme's device model on the left (drag
	/// one onto the scheme, or choose it and add a value element), the scheme in edit mode in the
	/// middle, the properties of the selected elements and of the scheme on the right. Params: the
	/// DbSymbolScheme to edit (and a DbEquip to run it for), or, for a new scheme, its purpose
	/// (SetTypeEnum) with the device model (DbEquipType) or the devices (VspSelectedData).
	/// </summary>
	public class VspFormSymbolSchemeEditor : VspForm
	{
		private IContainer components;
		private BarManager barManager;
		private Bar bar1;
		private BarDockControl barDockControlTop;
		public BarButtonItem ButNew1, ButOpen1, ButSave1, ButUndo1, ButRedo1, ButRun1, ButSetting1, ButDelete1;
		public BarButtonItem ButAddLabel1, ButAddTimeLabel1, ButAddValue1, ButAddButton1, ButAddTable1, ButAddGroup1;
		private SplitContainer splitLeft, splitRight, splitParams;
		private TreeView treeParams;
		private ListBox listItems;
		public VspSymbolScheme VspSymbolScheme;
		private XtraTabControl tabProperties;
		private XtraTabPage pageItem, pageScheme;
		private TextEdit editName;
		private CheckEdit checkAvailableForAll;
		private SpinEdit editServerPause;
		private OpenFileDialog openFileDialog;

		/// <summary>
		/// Elements are being selected in a row: the element list and the property panel are
		/// refreshed once at the end (UpdateItemsStructNode).
		/// </summary>
		public bool DisableUpdateItems;

		/// <summary>
		/// Scheme record in Session, or the unsaved object passed in, or null for a new scheme
		/// until SaveSymbolScheme reloads the saved record here.
		/// </summary>
		private DbSymbolScheme FSymbolScheme;
		/// <summary>
		/// Header data and template written on save; its Guid is renewed only when a new record is
		/// created.
		/// </summary>
		private SymbolSchemeInfo FSchemeInfo;
		/// <summary>
		/// None keeps Run disabled; only EquipType enables the "available for all" check.
		/// </summary>
		private SetTypeEnum FPurpose = SetTypeEnum.None;
		private DbEquipType FEquipType;
		private DbEquip FEquip;
		/// <summary>
		/// Devices linked to the scheme on save; links are only added, never removed, by this form.
		/// </summary>
		private readonly List<DbEquip> FEquips = new List<DbEquip>();
		/// <summary>
		/// Mirrors the control's undo counts; count 0 with max -1 disables both undo and redo.
		/// </summary>
		private int FUndoRedoCount, FMaxUndoRedoCount = -1;
		/// <summary>
		/// Unsaved edits; drives the " *" in the caption and the discard question.
		/// </summary>
		private bool FChanged;
		/// <summary>
		/// Editor currently on pageItem; disposed when a different one replaces it.
		/// </summary>
		private Control FItemEditor;
		/// <summary>
		/// True while an element editor receives its element, so re-entrant calls to
		/// ShowPropertisByItem return at once.
		/// </summary>
		private bool FShowingItem;

		public VspFormSymbolSchemeEditor()
		{
			InitializeComponent();
			LookAndFeelComponents.Add(barManager);
		}

		/// <summary>
		/// Id of the scheme in the database (0 while it is not saved).
		/// </summary>
		public int SymbolSchemeId => FSymbolScheme != null && !Session.IsNewObject(FSymbolScheme) ? FSymbolScheme.Id : 0;

		/// <summary>
		/// Loads the data from Params, then the scheme, in this order: the Params pass, the scheme
		/// info (stored or new), then filling the editor controls.
		/// </summary>
		protected override void OnLoadData()
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipmentEdit);
			Session = VspClient.Default.CreateUnitOfWork(true);
			bool availableForAll = false;
			// Nulls are skipped and unrecognised objects ignored; a later object of the same kind
			// replaces an earlier one.
			foreach (var obj in Params.Objects.Where(it => it != null))
			{
				switch (obj)
				{
					case DbSymbolScheme scheme:
						FSymbolScheme = scheme.Id > 0 ? Session.GetObjectByKey<DbSymbolScheme>(scheme.Id, true) : scheme;
						break;
					case DbEquipType equipType:
						FEquipType = Session.GetObjectByKey<DbEquipType>(equipType.Id, true);
						break;
					case DbEquip equip:
						FEquip = Session.GetObjectByKey<DbEquip>(equip.Id, true);
						break;
					case VspSelectedData selectedData:
						FEquips.AddRange(selectedData.TotalEquips(Session));
						break;
					case SetTypeEnum purpose:
						FPurpose = purpose;
						break;
					case string text when text == "AvailibleForAll":
						availableForAll = true;
						break;
				}
			}

			if (FSymbolScheme != null)
			{
				// The stored info decides the purpose; its model wins over a DbEquipType from
				// Params, which is kept only when the info yields none.
				FSchemeInfo = SymbolSchemeInfo.Load(FileStore.FromDatabase(FSymbolScheme));
				FPurpose = FSchemeInfo.PurposeGroup;
				FEquipType = FSchemeInfo.GetDbEquipType(Session) ?? FEquipType;
				availableForAll = FSymbolScheme.AvailableForAll;
				if (FSymbolScheme.Session == Session)
					FEquips.AddRange(FSymbolScheme.SymbolSchemeEquips.Select(it => it.EquipId).Where(it => it != null));
			}
			else
			{
				FSchemeInfo = SymbolSchemeInfo.Creat();
				FSchemeInfo.Name = "Новая мнемосхема";
				FSchemeInfo.DataSource = TypeParameterViewSymbolSchemeEnum.CurrentValue;
				// Single becomes EquipType; EquipType and None stay; any other purpose becomes
				// EquipGroup.
				switch (FPurpose)
				{
					case SetTypeEnum.EquipType:
						break;
					case SetTypeEnum.Single:
						FPurpose = SetTypeEnum.EquipType;
						break;
					case SetTypeEnum.None:
						break;
					default:
						FPurpose = SetTypeEnum.EquipGroup;
						break;
				}
				if (FEquip != null && !FEquips.Contains(FEquip))
					FEquips.Add(FEquip);
				// With no model given, the model of FEquip, else of the first linked device, is
				// used; with no devices it stays null.
				if (FEquipType == null)
					FEquipType = (FEquip ?? FEquips.FirstOrDefault())?.EquipTypeId;
				// A per-model scheme cannot start without a model, so loading fails with a
				// message.
				if (FPurpose == SetTypeEnum.EquipType && FEquipType == null)
					throw new UserException("Не задана модель прибора.");
			}
			// FEquip falls back to the first linked device; FillParams reads its values and
			// RunScheme opens the scheme for it.
			if (FEquip == null)
				FEquip = FEquips.FirstOrDefault();

			editName.Text = FSchemeInfo.Name;
			checkAvailableForAll.Checked = availableForAll;
			checkAvailableForAll.Enabled = FPurpose == SetTypeEnum.EquipType;
			LoadScheme(FSchemeInfo.Template);
			FillParams();
			UpdateText();
			// SetChanged does nothing while IsDataLoaded is false, and FChanged is cleared here,
			// so filling the controls leaves the scheme unchanged.
			FChanged = false;
			IsDataLoaded = true;
		}

		/// <summary>
		/// Shows the scheme text (a new scheme when null) in edit mode.
		/// </summary>
		private void LoadScheme(string template)
		{
			VspSymbolScheme.UndoRedoStart = false;
			VspSymbolScheme.RemoveAll();
			VspSymbolScheme.UndoRedoUzelSchemaEditorList.Clear();
			VspSymbolScheme.SymbolSchemePurpose = FPurpose;
			// -1 binds the editor to no specific device.
			VspSymbolScheme.EquipId = -1;
			VspSymbolScheme.EquipIdAsoi = -1;
			// The model code is set before the load and again after it, so the editor's model is
			// what stands once LoadFromXmlString is done.
			VspSymbolScheme.EquipIdType = FEquipType?.Code ?? -1;
			// While Loading is true, VspSymbolScheme_ItemsChanged ignores the elements the
			// template adds.
			VspSymbolScheme.Loading = true;
			VspSymbolScheme.LoadFromXmlString(template, TypeXml.Vzbase);
			VspSymbolScheme.Loading = false;
			VspSymbolScheme.EquipIdType = FEquipType?.Code ?? -1;
			VspSymbolScheme.TypeParemeter = TypeParameterViewSymbolSchemeEnum.ParameterValue;
			VspSymbolScheme.EditMode = true;
			VspSymbolScheme.UndoRedoStart = true;
			editServerPause.Value = VspSymbolScheme.SymbolSchema.ServerPause;
			// Count 0 with max -1 disables undo and redo until the control reports its own counts.
			FUndoRedoCount = 0;
			FMaxUndoRedoCount = -1;
			UpdateItemsStructNode();
			ShowPropertisByItem(false);
			MenuEnableDisable();
		}

		/// <summary>
		/// Lists the current parameters of the scheme's device model by groups.
		/// </summary>
		private void FillParams()
		{
			// BeginUpdate/EndUpdate keep the tree from redrawing on every node added.
			treeParams.BeginUpdate();
			treeParams.Nodes.Clear();
			// Without a model the tree stays empty.
			if (FEquipType != null)
			{
				// A null result is treated as no groups; groups with no parameters get no node.
				var groups = SymbolSchemeHelper.GetCurrentItems(Session, FEquipType, FEquip) ?? new List<PAMelvizaParam>();
				foreach (var group in groups.Where(it => it.Params.Count > 0))
				{
					var node = treeParams.Nodes.Add(group.Name);
					foreach (var param in group.Params)
					{
						// Each parameter carries the editor's device name, or an empty string when
						// there is none.
						param.FullEquipName = FEquip?.FullName ?? string.Empty;
						// A channel above 0 is appended to the name; the node's Tag holds the
						// parameter read by SelectedParam, double-click and drag.
						node.Nodes.Add(new TreeNode(param.Channel > 0 ? param.ParamName + ", канал:" + param.Channel : param.ParamName) { Tag = param });
					}
					node.Expand();
				}
			}
			treeParams.EndUpdate();
		}

		private void UpdateText()
		{
			Text = "Редактор мнемосхемы - " + editName.Text + (FChanged ? " *" : "");
		}

		#region Elements

		/// <summary>
		/// Place for a new element: where the scheme was clicked last, else below the elements.
		/// </summary>
		private Point NextLocation()
		{
			// The last clicked point is reused only if no element lies there.
			if (VspSymbolScheme.MouseStartPoint is Point point && VspSymbolScheme.GetItemAtPoint(point.X, point.Y) == null)
				return point;
			// Only top-level elements count, since nested ones have IDParentItem >= 0. With
			// bottoms 40 and 90 the result is (20, 95); with no elements DefaultIfEmpty gives 20,
			// so (20, 25).
			int top = VspSymbolScheme.ItemsSchema.Where(it => it.IDParentItem < 0).Select(it => it.Bottom).DefaultIfEmpty(20).Max() + 5;
			return new Point(20, top);
		}

		/// <summary>
		/// Adds an element of the kind, bound to the parameter (for the elements that show one),
		/// at the location or inside the target container.
		/// </summary>
		private SchemaItem AddItem(SchemaItemType itemType, PAMelvizaParamItem param, Point location, SchemaItem target)
		{
			// Only groups and tables take children; any other target is treated as the bare
			// scheme.
			if (target != null && !(target is SchemaItemGroup || target is SchemaItemTbl))
				target = null;
			if (target != null)
				location = target.PointToClient(VspSymbolScheme.PointToScreen(location));
			SchemaItem item;
			switch (itemType)
			{
				case SchemaItemType.SimpleLabel:
					item = VspSymbolScheme.AddSimpleLabel(location, "Надпись", target);
					break;
				case SchemaItemType.SimpleTimeLabel:
					item = VspSymbolScheme.AddSimpleTimeLabel(location, "Время:", target);
					break;
				case SchemaItemType.ParamBut:
					item = VspSymbolScheme.AddParamBut(location, param, target);
					break;
				case SchemaItemType.ParamTbl:
					item = VspSymbolScheme.AddParamTbl(location, param, target);
					break;
				case SchemaItemType.ParamGroupBox:
					// A group box is always added at the top level with a null target, whatever
					// target was given.
					item = VspSymbolScheme.AddGroupBox(location, param, SchemaItemType.Group, null);
					break;
				default:
					item = VspSymbolScheme.AddParamLabel(location, param, target);
					break;
			}
			// Clearing the click point makes the next added element go below the others instead of
			// on top of this one.
			VspSymbolScheme.MouseStartPoint = null;
			// The new element becomes the only selected one.
			foreach (var other in VspSymbolScheme.ItemsSchema.Where(it => it != item))
				other.Selected = false;
			if (item != null)
				item.Selected = true;
			SetChanged();
			UpdateItemsStructNode();
			ShowPropertisByItem(false);
			MenuEnableDisable();
			return item;
		}

		/// <summary>
		/// Null when nothing is selected or a group node is selected, since group nodes carry no
		/// Tag.
		/// </summary>
		private PAMelvizaParamItem SelectedParam => treeParams.SelectedNode?.Tag as PAMelvizaParamItem;

		private void AddItem_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Each add button's Tag holds its SchemaItemType (set in InitializeComponent).
			var itemType = (SchemaItemType)e.Item.Tag;
			// Only value labels and buttons need a parameter; tables and groups are added unbound.
			bool bound = itemType == SchemaItemType.ParamLabel || itemType == SchemaItemType.ParamBut;
			if (bound && SelectedParam == null)
			{
				XtraMessageBox.Show(this, "Выберите параметр в списке параметров.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			AddItem(itemType, bound ? SelectedParam : null, NextLocation(), null);
		}

		private void treeParams_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			// Group nodes are ignored; a parameter becomes a value label.
			if (e.Node.Tag is PAMelvizaParamItem param)
				AddItem(SchemaItemType.ParamLabel, param, NextLocation(), null);
		}

		private void treeParams_ItemDrag(object sender, ItemDragEventArgs e)
		{
			// The payload type is the one VspSymbolScheme_DragOver accepts and the drop unpacks.
			if (((TreeNode)e.Item).Tag is PAMelvizaParamItem param)
				treeParams.DoDragDrop(new List<UzelSchemaItemStruct> { new UzelSchemaItemStruct(SchemaItemType.ParamLabel, param) }, DragDropEffects.Copy);
		}

		private void VspSymbolScheme_DragOver(object sender, DragEventArgs e)
		{
			e.Effect = e.Data.GetDataPresent(typeof(List<UzelSchemaItemStruct>)) ? DragDropEffects.Copy : DragDropEffects.None;
		}

		/// <summary>
		/// Parameters dragged from the list become value elements where they are dropped; elements
		/// dragged with Alt are copied there.
		/// </summary>
		private void VspSymbolScheme_DragDrop(object sender, DragEventArgs e)
		{
			// Any other dragged data is ignored.
			if (!(e.Data.GetData(typeof(List<UzelSchemaItemStruct>)) is List<UzelSchemaItemStruct> structs))
				return;
			// e.X and e.Y are screen coordinates; the target is the element under the drop point,
			// if any.
			var location = VspSymbolScheme.PointToClient(new Point(e.X, e.Y));
			var target = VspSymbolScheme.GetItemAtPoint(location.X, location.Y);
			// Entries that carry an element go through the control's clipboard and are pasted at
			// the drop point inside the target.
			if (structs.Any(it => it.Item != null))
			{
				VspSymbolScheme.CopyToClipboard(null);
				VspSymbolScheme.PasteFromClipboard(target, location);
				SetChanged();
				UpdateItemsStructNode();
				return;
			}
			foreach (var data in structs)
			{
				AddItem(data.ItemType, data.MelvizaParamItem, location, target);
				// Each next parameter lands 20 pixels lower; three dropped at (100, 50) get y =
				// 50, 70 and 90.
				location.Offset(0, 20);
			}
		}

		private void ButDelete_ItemClick(object sender, ItemClickEventArgs e)
		{
			// The selection is copied first because Remove changes ItemsSchema during the loop.
			foreach (var item in VspSymbolScheme.ItemsSchema.Where(it => it.Selected).ToArray())
			{
				// Skips entries that are no longer in the scheme by the time they are reached.
				if (VspSymbolScheme.ItemsSchema.Contains(item))
					VspSymbolScheme.Remove(item, true);
			}
			SetChanged();
			UpdateItemsStructNode();
			ShowPropertisByItem(false);
			MenuEnableDisable();
		}

		private void VspSymbolScheme_SelectedItemChanged(object sender, VspSymbolScheme.ItemChangedEventArgs e)
		{
			// While the flag is set, the code that set it refreshes the panel once at its end.
			if (DisableUpdateItems)
				return;
			ShowPropertisByItem(false);
			MenuEnableDisable();
		}

		private void VspSymbolScheme_SelectedItemMoved(object sender, VspSymbolScheme.ItemChangedEventArgs e)
		{
			if (DisableUpdateItems)
				return;
			SetChanged();
			// true: only the place or size changed, so a multi-element editor just refreshes its
			// data.
			ShowPropertisByItem(true);
		}

		private void VspSymbolScheme_ItemsChanged(object sender, VspSymbolScheme.ItemChangedEventArgs e)
		{
			// Elements added by a template load do not mark the scheme changed.
			if (DisableUpdateItems || VspSymbolScheme.Loading)
				return;
			SetChanged();
			UpdateItemsStructNode();
		}

		private void VspSymbolScheme_UndoRedoCountChanged(object sender, VspSymbolScheme.UndoRedoCountChangedEventArgs e)
		{
			// These counts drive the enabling in MenuEnableDisable.
			FUndoRedoCount = e.UndoRedoCount;
			FMaxUndoRedoCount = e.MaxUndoRedoCount;
			SetChanged();
			MenuEnableDisable();
		}

		private void listItems_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Also returns when UpdateItemsStructNode sets the list's selection itself.
			if (DisableUpdateItems || !(listItems.SelectedItem is ItemEntry entry))
				return;
			// Setting Selected raises SelectedItemChanged; the flag makes that handler return, so
			// the panel is rebuilt once below.
			DisableUpdateItems = true;
			foreach (var item in VspSymbolScheme.ItemsSchema)
				item.Selected = item == entry.Item;
			DisableUpdateItems = false;
			ShowPropertisByItem(false);
			MenuEnableDisable();
		}

		/// <summary>
		/// An element in the element list.
		/// </summary>
		private class ItemEntry
		{
			public SchemaItem Item;
			public override string ToString()
			{
				// Uses the label text, else the tooltip. A child is indented four spaces, e.g. "
				// Pressure (ParamLabel)".
				string text = (Item as SchemaItemLabel)?.DefaultText;
				if (StringHelper.IsNullOrWhiteSpace(text))
					text = Item.ToolTip;
				return (Item.IDParentItem >= 0 ? "    " : "") + text + " (" + Item.ItemType + ")";
			}
		}

		/// <summary>
		/// Lists the elements of the scheme, containers followed by their elements, and shows the
		/// selected one.
		/// </summary>
		public void UpdateItemsStructNode()
		{
			// Keeps listItems_SelectedIndexChanged from reselecting elements while the list is
			// rebuilt.
			DisableUpdateItems = true;
			listItems.BeginUpdate();
			listItems.Items.Clear();
			foreach (var item in VspSymbolScheme.ItemsSchema.Where(it => it.IDParentItem < 0))
			{
				listItems.Items.Add(new ItemEntry { Item = item });
				// A child must match both by IDParentItem and by its actual Parent; a nested
				// element whose container is not at the top level is not listed.
				foreach (var child in VspSymbolScheme.ItemsSchema.Where(it => it.IDParentItem == item.IDItem && it.Parent == item))
					listItems.Items.Add(new ItemEntry { Item = child });
			}
			var selected = VspSymbolScheme.ItemsSchema.Where(it => it.Selected).ToArray();
			// The list shows a selection only when exactly one element is selected.
			if (selected.Length == 1)
				listItems.SelectedItem = listItems.Items.Cast<ItemEntry>().FirstOrDefault(it => it.Item == selected[0]);
			listItems.EndUpdate();
			DisableUpdateItems = false;
		}

		/// <summary>
		/// Shows the editor of the selected element (of several selected ones together) on the
		/// properties page; moveOn - only its place or size changed.
		/// </summary>
		public void ShowPropertisByItem(bool moveOn)
		{
			var selected = VspSymbolScheme.ItemsSchema.Where(it => it.Selected).ToArray();
			// For a move, a multi-element editor only refreshes; a single-element editor falls
			// through to the same-element check below.
			if (moveOn && FItemEditor is SchemaItemsEditor itemsEditor)
			{
				itemsEditor.FillData(true);
				return;
			}
			// An element's editor that writes into it makes the element report itself selected
			// again (SchemaItem.OnChanged), also while the editor fills: the editor already
			// showing it stays.
			if (FShowingItem || selected.Length == 1 && FItemEditor is ISchemaItemEditor shown && shown.SchemaItem == selected[0])
				return;
			// With nothing selected the editor stays null, so the page is emptied and the old
			// editor disposed.
			Control editor = null;
			if (selected.Length > 1)
			{
				var multi = new SchemaItemsEditor { VspSymbolScheme = VspSymbolScheme };
				editor = multi;
			}
			else if (selected.Length == 1)
			{
				editor = CreateItemEditor(selected[0]);
			}
			// The old editor is removed from the page before it is disposed.
			pageItem.Controls.Clear();
			FItemEditor?.Dispose();
			FItemEditor = editor;
			if (editor == null)
				return;
			editor.Dock = DockStyle.Fill;
			pageItem.Controls.Add(editor);
			if (editor is SchemaItemsEditor items)
				items.FillData(moveOn);
			else
			{
				// Assigning SchemaItem can raise selection events; FShowingItem makes those calls
				// return.
				FShowingItem = true;
				try
				{
					((ISchemaItemEditor)editor).SchemaItem = selected[0];
				}
				finally
				{
					FShowingItem = false;
				}
			}
		}

		/// <summary>
		/// The editor of the element's kind.
		/// </summary>
		private Control CreateItemEditor(SchemaItem item)
		{
			// Cases are tested in order, and the first type the element matches picks its editor.
			switch (item)
			{
				case SchemaItemTemperatureLabelValue _:
					return new SchemaItemEditorLabelTemperatureValue { VspSymbolScheme = VspSymbolScheme };
				case SchemaItemLabelValue _:
					return new SchemaItemEditorLabelValue { VspSymbolScheme = VspSymbolScheme };
				case SchemaItemTempGraphLabelValue _:
					return new SchemaItemEditorTempGraphLabelValue { VspSymbolScheme = VspSymbolScheme };
				case SchemaItemButValue _:
					return new SchemaItemEditorButValue { VspSymbolScheme = VspSymbolScheme };
				case SchemaItemPict _:
					return new SchemaItemEditorPict { VspSymbolScheme = VspSymbolScheme };
				case SchemaItemGrphObjValue _:
					return new SchemaItemEditorGrphObjValue();
				case SchemaItemGrphObj _:
					return new SchemaItemEditorGrphObj { VspSymbolScheme = VspSymbolScheme };
				case SchemaItemGrph _:
					return new SchemaItemEditorGrph { VspSymbolScheme = VspSymbolScheme };
				case SchemaItemLabelTime _:
					return new SchemaItemEditorLabelTime { VspSymbolScheme = VspSymbolScheme };
				case SchemaItemLabel _:
					return new SchemaItemEditorLabel { VspSymbolScheme = VspSymbolScheme };
				default:
					// Elements of no listed type get the plain editor.
					return new SchemaItemEditor();
			}
		}

		/// <summary>
		/// Undo and redo while there is a step to take back or to repeat; delete while elements
		/// are selected.
		/// </summary>
		public void MenuEnableDisable()
		{
			ButUndo1.Enabled = FUndoRedoCount > 0;
			// Example: count 2 with max 3 enables redo; count 0 with max -1 does not.
			ButRedo1.Enabled = FUndoRedoCount >= 0 && FUndoRedoCount <= FMaxUndoRedoCount;
			ButDelete1.Enabled = VspSymbolScheme.ItemsSchema.Any(it => it.Selected);
			// Run needs a purpose to open the scheme for.
			ButRun1.Enabled = FPurpose != SetTypeEnum.None;
		}

		private void SetChanged()
		{
			// Nothing counts as a change until the data is loaded.
			if (!IsDataLoaded)
				return;
			FChanged = true;
			UpdateText();
		}

		#endregion

		#region Scheme

		/// <summary>
		/// Starts a new scheme of the same purpose and device model.
		/// </summary>
		public void NewSymbolScheme()
		{
			// Stops when the user cancels or the save fails. Purpose, model, devices and the
			// "available for all" check are kept.
			if (!ConfirmDiscard())
				return;
			FSymbolScheme = null;
			FSchemeInfo = SymbolSchemeInfo.Creat();
			FSchemeInfo.Name = "Новая мнемосхема";
			FSchemeInfo.DataSource = TypeParameterViewSymbolSchemeEnum.CurrentValue;
			editName.Text = FSchemeInfo.Name;
			// null loads an empty scheme; FChanged is cleared afterwards because the name change
			// above can set it.
			LoadScheme(null);
			FChanged = false;
			UpdateText();
		}

		/// <summary>
		/// Takes the elements of a scheme file as the scheme.
		/// </summary>
		public void OpenShablon()
		{
			if (openFileDialog.ShowDialog(this) != DialogResult.OK)
				return;
			try
			{
				// Only the file's template is taken; name, Guid and purpose stay those of the
				// current scheme.
				var info = SymbolSchemeInfo.Load(FileStore.FromFile(openFileDialog.FileName));
				LoadScheme(info.Template);
				SetChanged();
			}
			catch (Exception ex)
			{
				// A UserException shows its own text; any other error shows the generic file-load
				// message.
				XtraMessageBox.Show(this, ex is UserException ? ex.Message : ErrorEnum.FileLoadError.GetDescription(), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Saves the scheme to the database (as a new one when saveAs); false when it was not
		/// saved.
		/// </summary>
		public bool SaveSymbolScheme(bool saveAs)
		{
			// Switches to the settings page so the user sees the empty name field.
			if (StringHelper.IsNullOrWhiteSpace(editName.Text))
			{
				SelectSettingTab();
				XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}
			VspSymbolScheme.SymbolSchema.NameSchema = editName.Text;
			VspSymbolScheme.SymbolSchema.ServerPause = (int)editServerPause.Value;
			// Save-as or a never-saved scheme creates a new record.
			bool isNew = saveAs || SymbolSchemeId == 0;
			using (var uow = VspClient.Default.CreateUnitOfWork(true))
			{
				var dbSymbolScheme = isNew ? new DbSymbolScheme(uow) : uow.GetObjectByKey<DbSymbolScheme>(SymbolSchemeId, true);
				if (isNew)
					FSchemeInfo.Guid = Guid.NewGuid();
				FSchemeInfo.Name = editName.Text;
				FSchemeInfo.IsSystem = false;
				FSchemeInfo.PurposeGroup = FPurpose;
				FSchemeInfo.EquipTypeCode = FEquipType == null ? (EquipTypeCodeEnum?)null : (EquipTypeCodeEnum)FEquipType.Code;
				FSchemeInfo.Template = VspSymbolScheme.SaveToXmlString(TypeXml.Vzbase);
				FSchemeInfo.Save(FileStore.FromDatabase(dbSymbolScheme));
				// Only a per-model scheme can be available for all.
				dbSymbolScheme.AvailableForAll = FPurpose == SetTypeEnum.EquipType && checkAvailableForAll.Checked;
				// Device links are written only when the scheme is not available for all, and only
				// for devices not linked yet.
				if (FPurpose != SetTypeEnum.EquipType || !dbSymbolScheme.AvailableForAll)
				{
					var linked = uow.Query<DbSymbolSchemeEquip>().Where(it => it.SymbolSchemeId == dbSymbolScheme).Select(it => it.EquipId.Id).ToHashSet();
					foreach (var equip in FEquips.Where(it => !linked.Contains(it.Id)))
						new DbSymbolSchemeEquip(uow) { SymbolSchemeId = dbSymbolScheme, EquipId = uow.GetObjectByKey<DbEquip>(equip.Id) };
				}
				uow.CommitChanges();
				// Reloading into Session makes SymbolSchemeId nonzero, so the next save updates
				// this record.
				FSymbolScheme = Session.GetObjectByKey<DbSymbolScheme>(dbSymbolScheme.Id, true);
			}
			FChanged = false;
			UpdateText();
			return true;
		}

		/// <summary>
		/// Saves the scheme and opens it in the viewer (for the editor's device, else for a device
		/// the user chooses).
		/// </summary>
		public void RunScheme()
		{
			// Saves first when there are edits or no record yet; nothing opens if the save is
			// refused.
			if ((FChanged || SymbolSchemeId == 0) && !SaveSymbolScheme(false))
				return;
			SymbolSchemeHelper.OpenSymbolScheme(FSymbolScheme, FEquip);
		}

		/// <summary>
		/// Shows the scheme's settings.
		/// </summary>
		public void SelectSettingTab()
		{
			tabProperties.SelectedTabPage = pageScheme;
			editName.Focus();
		}

		private bool ConfirmDiscard()
		{
			if (!FChanged)
				return true;
			// Yes returns the save result, No discards, Cancel keeps the editor open.
			switch (XtraMessageBox.Show(this, "Мнемосхема была изменена. Сохранить изменения?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
			{
				case DialogResult.Yes:
					return SaveSymbolScheme(false);
				case DialogResult.No:
					return true;
				default:
					return false;
			}
		}

		private void VspFormSymbolSchemeEditor_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Only a close by the user asks; other close reasons close without asking.
			if (e.CloseReason == CloseReason.UserClosing && !ConfirmDiscard())
				e.Cancel = true;
		}

		private void BarItem_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (e.Item == ButNew1)
				NewSymbolScheme();
			else if (e.Item == ButOpen1)
				OpenShablon();
			else if (e.Item == ButSave1)
				SaveSymbolScheme(false);
			else if (e.Item == ButUndo1)
				VspSymbolScheme.Undo();
			else if (e.Item == ButRedo1)
				VspSymbolScheme.Redo();
			else if (e.Item == ButRun1)
				RunScheme();
			else if (e.Item == ButSetting1)
				SelectSettingTab();
			// Refreshes after every command, since undo, redo, open and new change the elements.
			UpdateItemsStructNode();
			MenuEnableDisable();
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls in code. Each add button's Tag holds the element kind for
		/// AddItem_ItemClick. Edits to the name, the check and the pause mark the scheme changed
		/// through SetChanged.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			barManager = new BarManager(components);
			bar1 = new Bar();
			barDockControlTop = new BarDockControl();
			splitLeft = new SplitContainer();
			splitRight = new SplitContainer();
			splitParams = new SplitContainer();
			treeParams = new TreeView();
			listItems = new ListBox();
			VspSymbolScheme = new VspSymbolScheme();
			tabProperties = new XtraTabControl();
			pageItem = new XtraTabPage();
			pageScheme = new XtraTabPage();
			editName = new TextEdit();
			checkAvailableForAll = new CheckEdit();
			editServerPause = new SpinEdit();
			openFileDialog = new OpenFileDialog();
			((ISupportInitialize)barManager).BeginInit();
			SuspendLayout();
			// 
			// barManager
			// 
			barManager.Bars.AddRange(new Bar[] { bar1 });
			barManager.DockControls.Add(barDockControlTop);
			barManager.Form = this;
			barManager.AllowCustomization = false;
			barManager.AllowQuickCustomization = false;
			ButNew1 = new BarButtonItem(barManager, "Новая");
			ButOpen1 = new BarButtonItem(barManager, "Открыть шаблон...");
			ButSave1 = new BarButtonItem(barManager, "Сохранить");
			ButUndo1 = new BarButtonItem(barManager, "Отменить");
			ButRedo1 = new BarButtonItem(barManager, "Повторить");
			ButRun1 = new BarButtonItem(barManager, "Запустить");
			ButSetting1 = new BarButtonItem(barManager, "Настройки мнемосхемы");
			ButDelete1 = new BarButtonItem(barManager, "Удалить");
			ButAddLabel1 = new BarButtonItem(barManager, "Надпись") { Tag = SchemaItemType.SimpleLabel };
			ButAddTimeLabel1 = new BarButtonItem(barManager, "Время") { Tag = SchemaItemType.SimpleTimeLabel };
			ButAddValue1 = new BarButtonItem(barManager, "Значение параметра") { Tag = SchemaItemType.ParamLabel };
			ButAddButton1 = new BarButtonItem(barManager, "Кнопка параметра") { Tag = SchemaItemType.ParamBut };
			ButAddTable1 = new BarButtonItem(barManager, "Таблица") { Tag = SchemaItemType.ParamTbl };
			ButAddGroup1 = new BarButtonItem(barManager, "Группа") { Tag = SchemaItemType.ParamGroupBox };
			foreach (var item in new[] { ButNew1, ButOpen1, ButSave1, ButUndo1, ButRedo1, ButRun1, ButSetting1 })
				item.ItemClick += BarItem_ItemClick;
			foreach (var item in new[] { ButAddLabel1, ButAddTimeLabel1, ButAddValue1, ButAddButton1, ButAddTable1, ButAddGroup1 })
				item.ItemClick += AddItem_ItemClick;
			ButDelete1.ItemClick += ButDelete_ItemClick;
			ButNew1.ItemShortcut = new BarShortcut(Keys.Control | Keys.N);
			ButSave1.ItemShortcut = new BarShortcut(Keys.Control | Keys.S);
			ButRun1.ItemShortcut = new BarShortcut(Keys.F5);
			// 
			// bar1
			// 
			bar1.BarName = "Tools";
			bar1.DockStyle = BarDockStyle.Top;
			bar1.Text = "Tools";
			bar1.AddItems(new BarItem[] { ButNew1, ButOpen1, ButSave1, ButUndo1, ButRedo1, ButRun1, ButSetting1, ButAddLabel1, ButAddTimeLabel1, ButAddValue1, ButAddButton1, ButAddTable1, ButAddGroup1, ButDelete1 });
			// 
			// barDockControlTop
			// 
			barDockControlTop.CausesValidation = false;
			barDockControlTop.Dock = DockStyle.Top;
			barDockControlTop.Manager = barManager;
			// 
			// splitParams: parameters above, elements below
			// 
			splitParams.Dock = DockStyle.Fill;
			splitParams.Orientation = Orientation.Horizontal;
			splitParams.Panel1.Controls.Add(treeParams);
			splitParams.Panel2.Controls.Add(listItems);
			treeParams.Dock = DockStyle.Fill;
			treeParams.Name = "treeParams";
			treeParams.HideSelection = false;
			treeParams.NodeMouseDoubleClick += treeParams_NodeMouseDoubleClick;
			treeParams.ItemDrag += treeParams_ItemDrag;
			listItems.Dock = DockStyle.Fill;
			listItems.Name = "listItems";
			listItems.SelectedIndexChanged += listItems_SelectedIndexChanged;
			// 
			// VspSymbolScheme
			// 
			VspSymbolScheme.Dock = DockStyle.Fill;
			VspSymbolScheme.Name = "VspSymbolScheme";
			VspSymbolScheme.AllowDrop = true;
			VspSymbolScheme.AutoScroll = true;
			VspSymbolScheme.ParentFormWnd = this;
			VspSymbolScheme.SelectedItemChanged += VspSymbolScheme_SelectedItemChanged;
			VspSymbolScheme.SelectedItemMoved += VspSymbolScheme_SelectedItemMoved;
			VspSymbolScheme.ItemAdded += VspSymbolScheme_ItemsChanged;
			VspSymbolScheme.ItemRemoved += VspSymbolScheme_ItemsChanged;
			VspSymbolScheme.UndoRedoCountChanged += VspSymbolScheme_UndoRedoCountChanged;
			VspSymbolScheme.DragOver += VspSymbolScheme_DragOver;
			VspSymbolScheme.DragDrop += VspSymbolScheme_DragDrop;
			// 
			// tabProperties
			// 
			tabProperties.Dock = DockStyle.Fill;
			tabProperties.TabPages.Add(pageItem);
			tabProperties.TabPages.Add(pageScheme);
			pageItem.Text = "Элемент";
			pageScheme.Text = "Мнемосхема";
			var labelName = new LabelControl { Text = "Наименование:", Location = new Point(8, 12), AutoSize = true };
			editName.Location = new Point(8, 30);
			editName.Size = new Size(280, 20);
			editName.EditValueChanged += (s, e) => { SetChanged(); };
			checkAvailableForAll.Location = new Point(8, 60);
			checkAvailableForAll.Size = new Size(280, 20);
			checkAvailableForAll.Properties.Caption = "Доступна для всех приборов модели";
			checkAvailableForAll.CheckedChanged += (s, e) => SetChanged();
			var labelPause = new LabelControl { Text = "Пауза между опросами, с:", Location = new Point(8, 92), AutoSize = true };
			editServerPause.Location = new Point(180, 88);
			editServerPause.Size = new Size(80, 20);
			editServerPause.Properties.MinValue = 0;
			editServerPause.Properties.MaxValue = 86400;
			editServerPause.EditValueChanged += (s, e) => SetChanged();
			pageScheme.Controls.AddRange(new Control[] { labelName, editName, checkAvailableForAll, labelPause, editServerPause });
			// 
			// splitRight: scheme | properties
			// 
			splitRight.Dock = DockStyle.Fill;
			splitRight.Panel1.Controls.Add(VspSymbolScheme);
			splitRight.Panel2.Controls.Add(tabProperties);
			// 
			// splitLeft: parameters and elements | scheme and properties
			// 
			splitLeft.Dock = DockStyle.Fill;
			splitLeft.Panel1.Controls.Add(splitParams);
			splitLeft.Panel2.Controls.Add(splitRight);
			openFileDialog.Filter = $"Файлы мнемосхем|*.{VspGlobal.FileExtentions.SymbolScheme}|Все файлы|*.*";
			// 
			// VspFormSymbolSchemeEditor
			// 
			ClientSize = new Size(1280, 720);
			Controls.Add(splitLeft);
			Controls.Add(barDockControlTop);
			Name = "VspFormSymbolSchemeEditor";
			Text = "Редактор мнемосхемы";
			FormClosing += VspFormSymbolSchemeEditor_FormClosing;
			((ISupportInitialize)barManager).EndInit();
			// The splitters are placed at the form's size; the parameters and the properties keep
			// their widths when the form is resized, the scheme takes the rest.
			splitLeft.Size = new Size(1280, 690);
			splitLeft.SplitterDistance = 260;
			splitLeft.FixedPanel = FixedPanel.Panel1;
			splitRight.Size = new Size(1016, 690);
			splitRight.SplitterDistance = 716;
			splitRight.FixedPanel = FixedPanel.Panel2;
			splitParams.Size = new Size(260, 690);
			splitParams.SplitterDistance = 420;
			ResumeLayout(false);
		}
	}
}
