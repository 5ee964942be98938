/*
 * A two-pane WinForms control for choosing setpoint parameters. The upper tree lists parameter
 * sources: a device-type node, devices, or both. The lower tree lists the parameters of the chosen
 * type, read from Session. SetType selects the branch taken by the fill methods and the drag-drop
 * handlers. The caller sets SetType, EquipType, ObjectEquips, AvailableForAll and Session, then
 * calls LoadData. Devices are added by dropping selections on the upper tree and removed with
 * Delete, which is reported through OnChanged and OnRemovedEquips, while selected parameters are
 * dragged out as a VspDragObject.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

using ObvaTo.Api;
using ObvaTo.Data;
using ObvaTo.Forms.Properties;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using SpDef = ObvaTo.Data.SpDef;

namespace ObvaTo.Forms.Controls.Set
{
	public class VspEquipTypeParamControl : VspUserControl
	{
		/// <summary>
		/// The type whose parameters are currently shown in treeParams. FillTreeParams compares the
		/// newly chosen type against this field and rebuilds the list only when it differs, so
		/// reselecting a device of the same type causes no query.
		/// </summary>
		private EquipTypeDef currentEquipType;

		/// <summary>
		/// Must be set before LoadData. The fill methods and drag handlers handle
		/// CLIENT_TYPE_DEFAULT and CLIENT_SITUATION, and FillTreeSources also handles
		/// CLIENT_DEVICE_PARAM. Any other value leaves the source list empty.
		/// </summary>
		internal SetTypeEnum SetType { get; set; }

		/// <summary>
		/// В данной реализации определяет единственный прибор уставки.
		/// </summary>
		internal EquipTypeDef EquipType { get; set; }

		/// <summary>
		/// Keyed by device Id. Removed devices stay in the dictionary with IsRemoved set, so a
		/// later drop can restore the same wrapper instead of creating a new one.
		/// </summary>
		internal Dictionary<int, WrapObjectEquip> ObjectEquips { get; set; }

		/// <summary>
		/// в данной реализации определяет наличие заглушки-прибора "Для всех" в левой таблице источников параметров.
		/// </summary>
		internal bool AvailableForAll { get; set; }

		/// <summary>
		/// Raised after a drop adds or revives at least one device, and after every confirmed
		/// delete.
		/// </summary>
		public event EventHandler OnChanged;
		/// <summary>
		/// Carries the Ids of the devices just flagged as removed by the Delete action.
		/// </summary>
		public event EventHandler<ListEquipEventArgs> OnRemovedEquips;

		public VspEquipTypeParamControl()
		{
			InitializeComponent();

			// When the debug flag is set, the Id column is shown first and Ctrl+C copies the
			// focused parameter's Id as text, independent of the moderator check in LoadData.
			if (VspGlobal.IsDebug)
			{
				colId.Visible = true;
				colId.VisibleIndex = 0;

				treeParams.OptionsClipboard.AllowCopy = DevExpress.Utils.DefaultBoolean.True;
				treeParams.KeyDown += (sender, e) => { if (treeParams.FocusedNode != null && e.Control && e.KeyCode == Keys.C) Clipboard.SetText(treeParams.FocusedNode.GetValue(colId).ToString()); };
			}

			barItemFilter.Caption = "Показать/скрыть строку авто-фильтра";
		}

		/// <summary>
		/// Sources are filled before parameters because, for a situation, FillTreeParams reads the
		/// source selection that FillTreeSources has just focused. Delete enabling is refreshed
		/// last for the same reason.
		/// </summary>
		public void LoadData()
		{
			// Session must already be assigned, because the shared properties are read from it on
			// every call.
			var commonProps = CommonProperties.FromDb(Session);

			// Только модератор может видеть ID
			if (VspClient.Default.UserRights.IsModerator() && commonProps.ShowIds)
			{
				colId.Visible = true;
				colId.VisibleIndex = 0;
			}

			FillTreeSources();
			FillTreeParams();
			SetEnableBarItems();

			treeSources.OnAfterLoadData();
			treeParams.OnAfterLoadData();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Session = null;

				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}

		public void FillTreeSources()
		{
			// The source tree is rebuilt from scratch on each call, so repeated calls do not
			// duplicate rows.
			treeSources.Nodes.Clear();

			TreeListNode parentNode = null;
			switch (SetType)
			{
				// A per-device setpoint has no source list; only the parameter list is refreshed.
				case SetTypeEnum.CLIENT_DEVICE_PARAM:
					FillTreeParams();
					return;

				case SetTypeEnum.CLIENT_TYPE_DEFAULT:
					// Типовая уставка прибора.
					if (EquipType != null)
					{
						// The maker is looked up by the type's Code, and its Name becomes the
						// caption of the type node.
						var make = EquipTypeHelper.FindEquipTypeMaker(EquipType.Code);
						if (make != null)
						{
							// The type node is added only when a maker is found; otherwise devices
							// go in at the root.
							parentNode = treeSources.ObjectNodes.Add(EquipType, null, 4, make.Name);
						}

						// With AvailableForAll set, only the type node, if a maker was found, is
						// listed and no devices are added.
						if (!AvailableForAll)
						{
							// Типовая уставка для конкретного прибора.
							FillEquips(parentNode);
						}
					}
					break;

				case SetTypeEnum.CLIENT_SITUATION:
					// Ситуация. Совместная уставка параметров для всех приборов в списке.
					FillEquips();
					break;
			}

			// Focusing the first node, or null when the list is empty, lets the parameter list
			// follow the source list.
			treeSources.FocusedNode = treeSources.Nodes.FirstNode;
		}

		/// <summary>
		/// Adds every non-removed wrapper from ObjectEquips under parentNode, using image 4.
		/// Batching the adds between BeginUnboundLoad and EndUnboundLoad keeps the tree from
		/// redrawing after each node.
		/// </summary>
		private void FillEquips(TreeListNode parentNode = null)
		{
			treeSources.BeginUnboundLoad();

			foreach (var equip in ObjectEquips.Values)
			{
				if (equip.IsRemoved)
					continue;

				treeSources.ObjectNodes.Add(equip, parentNode, 4, equip.FullName);
			}

			treeSources.EndUnboundLoad();
		}

		/// <summary>
		/// Обновляет типовая уставка в зависимости от типа текущей уставки.
		/// </summary>
		private void FillTreeParams()
		{
			// equipType stays null for CLIENT_DEVICE_PARAM. In a situation it also stays null when
			// zero or several sources are selected or the single one is not a device. For example,
			// selecting two devices yields null, and if a type was shown before, the parameter
			// list is cleared.
			EquipTypeDef equipType = null;

			switch (SetType)
			{
				case SetTypeEnum.CLIENT_TYPE_DEFAULT:
					equipType = EquipType;
					break;

				case SetTypeEnum.CLIENT_SITUATION:
					var focusedObjects = treeSources.GetSelectedObjects();

					if (focusedObjects.Length == 1 && focusedObjects[0] is WrapObjectEquip equip)
						equipType = equip.EquipType;

					break;
			}

			// Если источник параметров выбран, обновить типовая уставка параметров.
			if (currentEquipType != equipType)
			{
				currentEquipType = equipType;
				UpdateParams();
			}
		}

		/// <summary>
		/// Обновить список типовых параметров текущего типа.
		/// </summary>
		private void UpdateParams()
		{
			// The finally block makes sure EndUnboundLoad runs even if the query throws, so the
			// tree is not left in batch-load mode.
			try
			{
				treeParams.BeginUnboundLoad();
				treeParams.ClearNodes();

				if (currentEquipType != null)
				{
					// The query loads every parameter of the type on each refresh; the filters
					// below are applied in memory.
					var query = Session.Query<SpDef.DbEquipTypeParam>().Where(it => it.EquipTypeId.Id == currentEquipType.Id).ToList();

					foreach (var param in query)
					{
                        // Уставка на весь массив канала нам не нужна.
                        if (param.ArrayCode != null && param.ArrayCode != 0)
							continue;

						// Bit 4 of Property excludes the parameter from the list entirely; bit 1
						// marks it as a service parameter, otherwise it counts as a user
						// parameter. Each group is shown only while its toolbar check item is on.
						if ((param.Property & 4) <= 0)
						{
							int backColor;
							if ((param.Property & 1) > 0)
							{
								if (!barItemShowServiceParams.Checked)
									continue;

								backColor = 1;
							}
							else
							{
								if (!barItemShowUserParams.Checked)
									continue;

								backColor = 0;
							}

							// Channel numbers of 1024 and above are shown as "?". The parameter
							// number is appended only outside 1000..3000, so channel 5 with
							// parameter 500 reads "5, 500", while parameter 1500 reads just "5".
							var channel = param.ChannelNumber < 1024 ? param.ChannelNumber.ToString(CultureInfo.InvariantCulture) : "?";
							// Both bounds are inclusive: parameter 1000 and parameter 3000 show
							// the channel alone.
							if (param.ParamNumber < 1000 || param.ParamNumber > 3000)
							{
								channel += ", " + param.ParamNumber.ToString(CultureInfo.InvariantCulture);
							}

							// The image index doubles as the row marker: 0 is the user-parameter
							// image, 1 the service-parameter image.
							treeParams.ObjectNodes.Add(param, null, backColor, param.Id, param.Name, channel);
						}
					}
				}
			}
			finally
			{
				treeParams.EndUnboundLoad();
			}
		}

		private void treeParams_BeforeDragNode(object sender, BeforeDragNodeEventArgs e)
		{
			// The tree's own node dragging is always cancelled; parameters leave this control only
			// through the DoDragDrop below, carrying every selected parameter node.
			e.CanDrag = false;

			// Stays null for a typical setpoint and whenever the focused source is the type node.
			SpDef.DbEquip equip = null;

			// Only a situation ties the dragged parameters to a device, and only when the focused
			// source is a device; otherwise the drag object carries a null device.
			if (SetType == SetTypeEnum.CLIENT_SITUATION && treeSources.GetFocusedObject() is WrapObjectEquip wrapEquip)
				equip = Session.GetObjectByKey<SpDef.DbEquip>(wrapEquip.EquipId);

			VspDragEquipTypeParams dragObject = new VspDragEquipTypeParams(equip);

			// Selected nodes whose Tag is not a parameter are skipped. If none qualify, the count
			// check below stops the drag from starting.
			foreach (TreeListNode node in treeParams.Selection)
			{
				if (node.Tag is SpDef.DbEquipTypeParam item)
				{
					dragObject.EquipTypeParams.Add(item);
				}
			}

			if (dragObject.EquipTypeParams.Count > 0)
			{
				// The control passes itself as the drag source, together with the optional device
				// and the parameter list.
				DoDragDrop(
					new VspDragObject(this, dragObject),
					DragDropEffects.All);
			}
		}

		private void treeParams_DragOver(object sender, DragEventArgs e)
		{
			// The parameter list never accepts drops.
			e.Effect = DragDropEffects.None;
		}

		private void treeParams_CalcNodeDragImageIndex(object sender, CalcNodeDragImageIndexEventArgs e)
		{
			// An index of -1 suppresses the tree's own drag indicator image.
			e.ImageIndex = -1;
		}

		/// <summary>
		/// Only equip.Id is read from the argument. The text written into the device column comes
		/// from the stored wrapper's FullName.
		/// </summary>
		public void UpdateEquip(SpDef.DbEquip equip)
		{
			TreeListNode node = null;
			// Devices that are unknown or marked removed are ignored, so a rename never brings a
			// removed device back into view.
			if (ObjectEquips.TryGetValue(equip.Id, out var wrapEquip) && !wrapEquip.IsRemoved)
			{
				// Nothing happens when the wrapper has no node in the tree.
				if ((node = treeSources.ObjectNodes[wrapEquip]) != null)
				{
					node.SetValue(treeListColumn2, wrapEquip.FullName);
				}
			}
		}

		/// <summary>
		/// Unlike the Delete button, this drops the device from ObjectEquips altogether, so it
		/// raises neither OnRemovedEquips nor OnChanged.
		/// </summary>
		public void RemoveEquip(int equipId)
		{
			// An unknown Id is ignored. For a known Id, both the node and the dictionary entry are
			// removed.
			if (ObjectEquips.TryGetValue(equipId, out var wrapEquip))
			{
				treeSources.ObjectNodes.Remove(wrapEquip);
				ObjectEquips.Remove(equipId);
			}
		}

		/// <summary>
		/// Toggles the auto-filter row. Hiding it also clears any column filter, so a hidden row
		/// never leaves the list silently filtered.
		/// </summary>
		private void BarItemFilter_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Если отображается строка автофильтра или есть данные в фильтре, то убираем данные в строке автофильтра и скрываем ее.
			if (!treeParams.ActiveFilterString.IsNullOrWhiteSpace() || treeParams.OptionsView.ShowAutoFilterRow)
			{
				treeParams.ClearColumnsFilter();
				treeParams.OptionsView.ShowAutoFilterRow = false;
			}
			else
			{
				// Отображаем строку автофильтра.
				treeParams.OptionsView.ShowAutoFilterRow = true;
				// Focus moves onto the filter row so the user can type into it at once.
				treeParams.FocusedNode = (TreeListNode)treeParams.Nodes.AutoFilterNode;
			}
		}

		private void treeParams_ColumnFilterChanged(object sender, EventArgs e)
		{
			// Image 6 means a filter is active and image 5 means none is.
			barItemFilter.ImageIndex = !treeParams.ActiveFilterString.IsNullOrWhiteSpace() ? 6 : 5;
		}

		/// <summary>
		/// Both check items share this handler. It calls UpdateParams directly, bypassing the
		/// currentEquipType comparison, so the list is rebuilt with the new visibility flags even
		/// though the type has not changed.
		/// </summary>
		private void barItemShowServiceParams_CheckedChanged(object sender, ItemClickEventArgs e)
		{
			UpdateParams();
		}

		private void treeSources_DragOver(object sender, DragEventArgs e)
		{
			// Drops are accepted only with the edit right and only for selections that hold
			// devices. A typical setpoint further requires at least one device of this control's
			// type, and none when AvailableForAll is set.
			if (VspClient.Default.UserRights.Allow(UserRightEnum.SET_TYPE_PARAM_EDIT) && VspDragObject.GetData(e.Data) is var dragObject && dragObject != null && dragObject.DragObject is VspSelectedData dragSelectedData)
			{
				switch (SetType)
				{
					case SetTypeEnum.CLIENT_TYPE_DEFAULT:
						// For a typical setpoint, EquipType is the control's only type, and
						// FillTreeParams copies it into currentEquipType, which DragDrop filters
						// by.
						if (!AvailableForAll && dragSelectedData.TotalEquips(Session).Any(it => it.EquipTypeId.Id == EquipType.Id))
						{
							e.Effect = DragDropEffects.Copy;
							return;
						}
						break;

					case SetTypeEnum.CLIENT_SITUATION:
						// A situation accepts any selection that holds a device, whatever its
						// type.
						if (dragSelectedData.HasAnyEquip)
						{
							e.Effect = DragDropEffects.Copy;
							return;
						}
						break;
				}
			}

			// Reached when the right is missing, the data is not a selection, or no case above
			// accepted it.
			e.Effect = DragDropEffects.None;
		}

		private void treeSources_DragDrop(object sender, DragEventArgs e)
		{
			// The right is checked again because DragOver only sets the cursor effect and does not
			// block the drop.
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.SET_TYPE_PARAM_EDIT);

			if (VspDragObject.GetData(e.Data) is var dragObject && dragObject != null && dragObject.DragObject is VspSelectedData dragSelectedData)
			{
				// Stays null for a typical setpoint with AvailableForAll set, so the
				// null-conditional count check below skips the drop entirely.
				var newEquips = default(HashSet<SpDef.DbEquip>);

				TreeListNode сhildNode = null;
				switch (SetType)
				{
					case SetTypeEnum.CLIENT_TYPE_DEFAULT:
						if (!AvailableForAll)
						{
							// Only devices of the current type are taken. They are placed under
							// the type node, which is null when no maker node was created.
							newEquips = dragSelectedData.TotalEquips(Session).Where(it => it.EquipTypeId.Id == currentEquipType.Id).ToHashSet();
							// Looks up the node that FillTreeSources created for EquipType.
							сhildNode = treeSources.ObjectNodes[EquipType];
						}
						break;

					case SetTypeEnum.CLIENT_SITUATION:
						newEquips = dragSelectedData.TotalEquips(Session);
						break;
				}

				// A null set or an empty one both fail this check, leaving the tree and events
				// untouched.
				if (newEquips?.Count > 0)
				{
					var isChanged = false;

					treeSources.BeginUnboundLoad();

                    foreach (var newEquip in newEquips)
					{
						// A device already listed is skipped; a removed one is revived and its
						// node re-added, so a repeated drop does not create duplicate rows.
						if (!ObjectEquips.TryGetValue(newEquip.Id, out var wrapEquip))
						{
							// The new wrapper is stored before its node is added, so ObjectEquips
							// and the tree stay in step.
							wrapEquip = ObjectEquips[newEquip.Id] = new WrapObjectEquip(newEquip);
						}
						else
						{
							if (!wrapEquip.IsRemoved)
								continue;

							wrapEquip.IsRemoved = false;
						}

						treeSources.ObjectNodes.Add(wrapEquip, сhildNode, 4, newEquip.FullName);

						isChanged = true;
					}

					treeSources.EndUnboundLoad();

					// Focus moves to the first dropped device. Its entry exists in ObjectEquips
					// because the loop above either found or created it.
					var focusedNode = treeSources.ObjectNodes[ObjectEquips[newEquips.First().Id]];
					treeSources.FocusedNode = focusedNode;

					// OnChanged fires only if at least one row was actually added or revived.
					if (OnChanged != null && isChanged)
						OnChanged(this, EventArgs.Empty);
				}
			}
		}

		private void treeSources_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
		{
		}

		/// <summary>
		/// A selection change re-evaluates the delete button and the parameter source. In a
		/// situation, selecting a device of a different type rebuilds the parameter list.
		/// </summary>
		private void treeSources_SelectionChanged(object sender, EventArgs e)
		{
			SetEnableBarItems();

			FillTreeParams();
		}

		private void barItemDelete_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Throws when the user lacks the edit right, before any confirmation is shown.
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.SET_TYPE_PARAM_EDIT);

			var selectedEquips = treeSources.GetSelectedObjects();
			if (selectedEquips.Length > 0)
			{
				// Rows are removed only when every selected row is a device, which excludes the
				// type node, and only after the user confirms.
				if (selectedEquips.All(it => it is WrapObjectEquip) && XtraMessageBox.Show(ParentForm, "Вы действительно хотите удалить выбранные приборы из списка?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
				{
					treeSources.BeginUnboundLoad();

					// The cast in this loop holds because of the All check above.
					foreach (WrapObjectEquip equip in selectedEquips)
					{
						treeSources.ObjectNodes.Remove(equip);
						// The wrapper is flagged rather than removed, so a later drop can restore
						// it.
						equip.IsRemoved = true;
					}

					treeSources.EndUnboundLoad();

					// Удаляем все параметры выбранных приборов.
					OnRemovedEquips?.Invoke(this, new ListEquipEventArgs(selectedEquips.Select(it => ((WrapObjectEquip)it).EquipId).ToList()));

					// Событие на генерируем тут т.к. удаляемые приборы могут не иметь параметров.
					OnChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The Delete key goes through the same right check, confirmation and events as the toolbar
		/// button.
		/// </summary>
		private void treeSources_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				// Passes null sender and args; the handler uses neither.
				barItemDelete_ItemClick(null, null);
			}
		}

		/// <summary>
		/// Called from LoadData and on every selection change in the source tree.
		/// </summary>
		private void SetEnableBarItems()
		{
			var selectedObject = treeSources.GetSelectedObjects();
			// Deleting is enabled under the same condition the delete handler checks.
			barItemDelete.Enabled = selectedObject.Length > 0 && selectedObject.All(it => it is WrapObjectEquip);
		}

		/// <summary>
		/// Shared by both trees. The columns use SortMode Custom, so sorting in both trees goes
		/// through SmartComparer.
		/// </summary>
		private void сompareNodeValues(object sender, CompareNodeValuesEventArgs e)
		{
			e.Result = SmartComparer.Value.Compare(e.NodeValue1, e.NodeValue2);
		}
		/// <summary>
		/// An index of -1 hides the drag image while dragging over the source tree.
		/// </summary>
		private void treeSources_CalcNodeDragImageIndex(object sender, CalcNodeDragImageIndexEventArgs e)
		{
			e.ImageIndex = -1;
		}

		#region Component Designer generated code

		/// <summary>
		/// Owns the image collection, bar manager and popup menus, which Dispose releases.
		/// </summary>
		private IContainer components;

		private VspSplitContainerControl vspSplitContainerControl1;
		private VspTreeList treeSources;
		/// <summary>
		/// The device name column. UpdateEquip writes renamed devices into it.
		/// </summary>
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
		private VspTreeList treeParams;
		private DevExpress.XtraTreeList.Columns.TreeListColumn colName;
		private DevExpress.Utils.ImageCollection images;
		private DevExpress.XtraTreeList.Columns.TreeListColumn colChannel;
		private PopupMenu popupMenu1;
		private BarManager barManager1;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		private BarButtonItem barItemFilter;
		private StandaloneBarDockControl standaloneBarDockControl1;
		private Bar bar1;
		private BarCheckItem barItemShowServiceParams;
		private BarCheckItem barItemShowUserParams;
		private Bar bar2;
		private BarButtonItem barItemDelete;
		private PopupMenu popupMenu2;
		/// <summary>
		/// Hidden by default. It is shown first when the debug flag is set, or for a moderator with
		/// ShowIds enabled.
		/// </summary>
		private DevExpress.XtraTreeList.Columns.TreeListColumn colId;

		/// <summary>
		/// The image indices set here are used elsewhere: 0 and 1 for user and service parameter
		/// rows, 2 and 3 for the check items, 4 for type and device nodes, 5 and 6 for the filter
		/// button, and 7 for delete. User parameters start checked and service parameters
		/// unchecked.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspEquipTypeParamControl));
			this.vspSplitContainerControl1 = new VspSplitContainerControl();
			this.treeSources = new VspTreeList();
			this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.images = new DevExpress.Utils.ImageCollection(this.components);
			this.treeParams = new VspTreeList();
			this.colId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.colChannel = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.standaloneBarDockControl1 = new DevExpress.XtraBars.StandaloneBarDockControl();
			this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
			this.bar1 = new DevExpress.XtraBars.Bar();
			this.barItemShowUserParams = new DevExpress.XtraBars.BarCheckItem();
			this.barItemShowServiceParams = new DevExpress.XtraBars.BarCheckItem();
			this.barItemFilter = new DevExpress.XtraBars.BarButtonItem();
			this.bar2 = new DevExpress.XtraBars.Bar();
			this.barItemDelete = new DevExpress.XtraBars.BarButtonItem();
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
			this.popupMenu2 = new DevExpress.XtraBars.PopupMenu(this.components);
			((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1)).BeginInit();
			this.vspSplitContainerControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.treeSources)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.images)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.treeParams)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu2)).BeginInit();
			this.SuspendLayout();
			// 
			// vspSplitContainerControl1
			// 
			this.vspSplitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.vspSplitContainerControl1.Horizontal = false;
			this.vspSplitContainerControl1.Location = new System.Drawing.Point(0, 24);
			this.vspSplitContainerControl1.Name = "vspSplitContainerControl1";
			// 
			// vspSplitContainerControl1.Panel1
			// 
			this.vspSplitContainerControl1.Panel1.Controls.Add(this.treeSources);
			this.vspSplitContainerControl1.Panel1.Text = "Panel1";
			// 
			// vspSplitContainerControl1.Panel2
			// 
			this.vspSplitContainerControl1.Panel2.Controls.Add(this.treeParams);
			this.vspSplitContainerControl1.Panel2.Controls.Add(this.standaloneBarDockControl1);
			this.vspSplitContainerControl1.Panel2.Text = "Panel2";
			this.vspSplitContainerControl1.Size = new System.Drawing.Size(348, 298);
			this.vspSplitContainerControl1.SplitterPosition = 136;
			this.vspSplitContainerControl1.TabIndex = 2;
			this.vspSplitContainerControl1.Text = "vspSplitContainerControl1";
			// 
			// treeSources
			// 
			this.treeSources.AllowDrop = true;
			this.treeSources.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn2});
			this.treeSources.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeSources.Location = new System.Drawing.Point(0, 0);
			this.treeSources.Name = "treeSources";
			this.treeSources.OptionsBehavior.Editable = false;
			this.treeSources.OptionsCustomization.AllowBandMoving = false;
			this.treeSources.OptionsCustomization.AllowColumnMoving = false;
			this.treeSources.OptionsCustomization.AllowQuickHideColumns = false;
			this.treeSources.OptionsMenu.EnableFooterMenu = false;
			this.treeSources.OptionsMenu.ShowAutoFilterRowItem = false;
			this.treeSources.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.treeSources.OptionsSelection.MultiSelect = true;
			this.treeSources.OptionsView.AutoWidth = false;
			this.treeSources.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
			this.treeSources.OptionsView.ShowHorzLines = false;
			this.treeSources.OptionsView.ShowIndentAsRowStyle = true;
			this.treeSources.OptionsView.ShowIndicator = false;
			this.treeSources.OptionsView.ShowVertLines = false;
			this.treeSources.Size = new System.Drawing.Size(348, 136);
			this.treeSources.StateImageList = this.images;
			this.treeSources.TabIndex = 1;
			this.treeSources.CompareNodeValues += new DevExpress.XtraTreeList.CompareNodeValuesEventHandler(this.сompareNodeValues);
			this.treeSources.CalcNodeDragImageIndex += new DevExpress.XtraTreeList.CalcNodeDragImageIndexEventHandler(this.treeSources_CalcNodeDragImageIndex);
			this.treeSources.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeSources_FocusedNodeChanged);
			this.treeSources.SelectionChanged += new System.EventHandler(this.treeSources_SelectionChanged);
			this.treeSources.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeSources_DragDrop);
			this.treeSources.DragOver += new System.Windows.Forms.DragEventHandler(this.treeSources_DragOver);
			this.treeSources.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeSources_KeyDown);
			// 
			// treeListColumn2
			// 
			this.treeListColumn2.Caption = "Прибор";
			this.treeListColumn2.FieldName = "treeListColumn1";
			this.treeListColumn2.MinWidth = 34;
			this.treeListColumn2.Name = "treeListColumn2";
			this.treeListColumn2.OptionsColumn.AllowMoveToCustomizationForm = false;
			this.treeListColumn2.OptionsColumn.ShowInCustomizationForm = false;
			this.treeListColumn2.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
			this.treeListColumn2.SortOrder = System.Windows.Forms.SortOrder.Ascending;
			this.treeListColumn2.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
			this.treeListColumn2.Visible = true;
			this.treeListColumn2.VisibleIndex = 0;
			this.treeListColumn2.Width = 283;
			// 
			// images
			// 
			this.images.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("images.ImageStream")));
			this.images.InsertImage(global::ObvaTo.Forms.Properties.Resources.Set_ParamUser, "Set_ParamUser", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
			this.images.Images.SetKeyName(0, "Set_ParamUser");
			this.images.InsertImage(global::ObvaTo.Forms.Properties.Resources.Set_ParamService, "Set_ParamService", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
			this.images.Images.SetKeyName(1, "Set_ParamService");
			this.images.InsertImage(global::ObvaTo.Forms.Properties.Resources.Set_ShowUserParams, "Set_ShowUserParams", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
			this.images.Images.SetKeyName(2, "Set_ShowUserParams");
			this.images.InsertImage(global::ObvaTo.Forms.Properties.Resources.Set_ShowServiceParams, "Set_ShowServiceParams", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
			this.images.Images.SetKeyName(3, "Set_ShowServiceParams");
			this.images.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
			this.images.Images.SetKeyName(4, "EquipType_Common_16x16");
			this.images.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_Filter_16x16, "Action_Filter_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 5);
			this.images.Images.SetKeyName(5, "Action_Filter_16x16");
			this.images.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_FilterClear_16x16, "Action_FilterClear_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 6);
			this.images.Images.SetKeyName(6, "Action_FilterClear_16x16");
			this.images.InsertImage(global::ObvaTo.Forms.Properties.Resources.Item_Delete_16x16, "Item_Delete_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 7);
			this.images.Images.SetKeyName(7, "Item_Delete_16x16");
			// 
			// treeParams
			// 
			this.treeParams.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colId,
            this.colName,
            this.colChannel});
			this.treeParams.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeParams.Location = new System.Drawing.Point(0, 31);
			this.treeParams.Name = "treeParams";
			this.treeParams.OptionsBehavior.Editable = false;
			this.treeParams.OptionsCustomization.AllowBandMoving = false;
			this.treeParams.OptionsCustomization.AllowColumnMoving = false;
			this.treeParams.OptionsCustomization.AllowQuickHideColumns = false;
			this.treeParams.OptionsDragAndDrop.DragNodesMode = DevExpress.XtraTreeList.DragNodesMode.Single;
			this.treeParams.OptionsMenu.EnableFooterMenu = false;
			this.treeParams.OptionsMenu.ShowAutoFilterRowItem = false;
			this.treeParams.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.treeParams.OptionsSelection.MultiSelect = true;
			this.treeParams.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
			this.treeParams.OptionsView.ShowHorzLines = false;
			this.treeParams.OptionsView.ShowIndentAsRowStyle = true;
			this.treeParams.OptionsView.ShowIndicator = false;
			this.treeParams.OptionsView.ShowVertLines = false;
			this.treeParams.Size = new System.Drawing.Size(348, 121);
			this.treeParams.StateImageList = this.images;
			this.treeParams.TabIndex = 0;
			this.treeParams.CompareNodeValues += new DevExpress.XtraTreeList.CompareNodeValuesEventHandler(this.сompareNodeValues);
			this.treeParams.BeforeDragNode += new DevExpress.XtraTreeList.BeforeDragNodeEventHandler(this.treeParams_BeforeDragNode);
			this.treeParams.CalcNodeDragImageIndex += new DevExpress.XtraTreeList.CalcNodeDragImageIndexEventHandler(this.treeParams_CalcNodeDragImageIndex);
			this.treeParams.ColumnFilterChanged += new System.EventHandler(this.treeParams_ColumnFilterChanged);
			this.treeParams.DragOver += new System.Windows.Forms.DragEventHandler(this.treeParams_DragOver);
			// 
			// colId
			// 
			this.colId.Caption = "Id";
			this.colId.FieldName = "Id";
			this.colId.MinWidth = 34;
			this.colId.Name = "colId";
			this.colId.OptionsColumn.AllowMoveToCustomizationForm = false;
			this.colId.OptionsColumn.ShowInCustomizationForm = false;
			this.colId.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
			this.colId.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
			this.colId.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Integer;
			this.colId.Width = 102;
			// 
			// colName
			// 
			this.colName.Caption = "Наименование параметра";
			this.colName.FieldName = "treeListColumn1";
			this.colName.MinWidth = 34;
			this.colName.Name = "colName";
			this.colName.OptionsColumn.AllowMoveToCustomizationForm = false;
			this.colName.OptionsColumn.ShowInCustomizationForm = false;
			this.colName.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
			this.colName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
			this.colName.SortOrder = System.Windows.Forms.SortOrder.Ascending;
			this.colName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
			this.colName.Visible = true;
			this.colName.VisibleIndex = 0;
			this.colName.Width = 189;
			// 
			// colChannel
			// 
			this.colChannel.Caption = "КанПар";
			this.colChannel.FieldName = "КанПар";
			this.colChannel.Name = "colChannel";
			this.colChannel.OptionsColumn.AllowMoveToCustomizationForm = false;
			this.colChannel.OptionsColumn.ShowInCustomizationForm = false;
			this.colChannel.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
			this.colChannel.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
			this.colChannel.SortOrder = System.Windows.Forms.SortOrder.Ascending;
			this.colChannel.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
			this.colChannel.Visible = true;
			this.colChannel.VisibleIndex = 1;
			this.colChannel.Width = 55;
			// 
			// standaloneBarDockControl1
			// 
			this.standaloneBarDockControl1.CausesValidation = false;
			this.standaloneBarDockControl1.Dock = System.Windows.Forms.DockStyle.Top;
			this.standaloneBarDockControl1.Location = new System.Drawing.Point(0, 0);
			this.standaloneBarDockControl1.Manager = this.barManager1;
			this.standaloneBarDockControl1.Name = "standaloneBarDockControl1";
			this.standaloneBarDockControl1.Size = new System.Drawing.Size(348, 31);
			this.standaloneBarDockControl1.Text = "standaloneBarDockControl1";
			// 
			// barManager1
			// 
			this.barManager1.AllowCustomization = false;
			this.barManager1.AllowItemAnimatedHighlighting = false;
			this.barManager1.AllowMoveBarOnToolbar = false;
			this.barManager1.AllowQuickCustomization = false;
			this.barManager1.AllowShowToolbarsPopup = false;
			this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2});
			this.barManager1.DockControls.Add(this.barDockControlTop);
			this.barManager1.DockControls.Add(this.barDockControlBottom);
			this.barManager1.DockControls.Add(this.barDockControlLeft);
			this.barManager1.DockControls.Add(this.barDockControlRight);
			this.barManager1.DockControls.Add(this.standaloneBarDockControl1);
			this.barManager1.Form = this;
			this.barManager1.Images = this.images;
			this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barItemFilter,
            this.barItemShowServiceParams,
            this.barItemShowUserParams,
            this.barItemDelete});
			this.barManager1.MaxItemId = 6;
			// 
			// bar1
			// 
			this.bar1.BarName = "Пользовательская 1";
			this.bar1.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Standalone;
			this.bar1.DockCol = 0;
			this.bar1.DockRow = 0;
			this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
			this.bar1.FloatLocation = new System.Drawing.Point(84, 271);
			this.bar1.FloatSize = new System.Drawing.Size(120, 31);
			this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemShowUserParams),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemShowServiceParams, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemFilter, true)});
			this.bar1.OptionsBar.AllowQuickCustomization = false;
			this.bar1.OptionsBar.DisableCustomization = true;
			this.bar1.OptionsBar.DrawDragBorder = false;
			this.bar1.OptionsBar.UseWholeRow = true;
			this.bar1.StandaloneBarDockControl = this.standaloneBarDockControl1;
			this.bar1.Text = "Пользовательская 1";
			// 
			// barItemShowUserParams
			// 
			this.barItemShowUserParams.BindableChecked = true;
			this.barItemShowUserParams.Caption = "Показывать пользовательские параметры";
			this.barItemShowUserParams.Checked = true;
			this.barItemShowUserParams.Id = 4;
			this.barItemShowUserParams.ImageOptions.ImageIndex = 2;
			this.barItemShowUserParams.Name = "barItemShowUserParams";
			this.barItemShowUserParams.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemShowServiceParams_CheckedChanged);
			// 
			// barItemShowServiceParams
			// 
			this.barItemShowServiceParams.Caption = "Показывать служебные параметры";
			this.barItemShowServiceParams.Id = 3;
			this.barItemShowServiceParams.ImageOptions.ImageIndex = 3;
			this.barItemShowServiceParams.Name = "barItemShowServiceParams";
			this.barItemShowServiceParams.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemShowServiceParams_CheckedChanged);
			// 
			// barItemFilter
			// 
			this.barItemFilter.Caption = "Фильтр";
			this.barItemFilter.Id = 0;
			this.barItemFilter.ImageOptions.ImageIndex = 5;
			this.barItemFilter.Name = "barItemFilter";
			this.barItemFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarItemFilter_ItemClick);
			// 
			// bar2
			// 
			this.bar2.BarName = "Пользовательская 3";
			this.bar2.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
			this.bar2.DockCol = 0;
			this.bar2.DockRow = 0;
			this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemDelete)});
			this.bar2.OptionsBar.AllowQuickCustomization = false;
			this.bar2.OptionsBar.DisableCustomization = true;
			this.bar2.OptionsBar.DrawDragBorder = false;
			this.bar2.OptionsBar.UseWholeRow = true;
			this.bar2.Text = "Пользовательская 3";
			// 
			// barItemDelete
			// 
			this.barItemDelete.Caption = "Удалить";
			this.barItemDelete.Id = 5;
			this.barItemDelete.ImageOptions.ImageIndex = 7;
			this.barItemDelete.Name = "barItemDelete";
			this.barItemDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemDelete_ItemClick);
			// 
			// barDockControlTop
			// 
			this.barDockControlTop.CausesValidation = false;
			this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
			this.barDockControlTop.Manager = this.barManager1;
			this.barDockControlTop.Size = new System.Drawing.Size(348, 24);
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.CausesValidation = false;
			this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barDockControlBottom.Location = new System.Drawing.Point(0, 322);
			this.barDockControlBottom.Manager = this.barManager1;
			this.barDockControlBottom.Size = new System.Drawing.Size(348, 0);
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.CausesValidation = false;
			this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
			this.barDockControlLeft.Manager = this.barManager1;
			this.barDockControlLeft.Size = new System.Drawing.Size(0, 298);
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.CausesValidation = false;
			this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.barDockControlRight.Location = new System.Drawing.Point(348, 24);
			this.barDockControlRight.Manager = this.barManager1;
			this.barDockControlRight.Size = new System.Drawing.Size(0, 298);
			// 
			// popupMenu1
			// 
			this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemShowUserParams),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemShowServiceParams, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemFilter, true)});
			this.popupMenu1.Manager = this.barManager1;
			this.popupMenu1.Name = "popupMenu1";
			// 
			// popupMenu2
			// 
			this.popupMenu2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemDelete)});
			this.popupMenu2.Manager = this.barManager1;
			this.popupMenu2.Name = "popupMenu2";
			// 
			// VspEquipTypeParamControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.vspSplitContainerControl1);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Name = "VspEquipTypeParamControl";
			this.Size = new System.Drawing.Size(348, 322);
			((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1)).EndInit();
			this.vspSplitContainerControl1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.treeSources)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.images)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.treeParams)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu2)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
