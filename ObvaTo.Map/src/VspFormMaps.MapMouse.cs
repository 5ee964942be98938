/*
 * Handles mouse, menu and drag interaction on the map form. A click or hover turns the map object
 * ID under the cursor into a database record. It first finds the link row for that ID on the
 * user's default map, then loads the linked node, measure scheme or address by its Id. Clicks
 * store the record in SelectedItem, refresh the bar items and status caption, and may open a
 * context menu. The shared isShowPopup flag is set whenever a popup opens and blocks hover hints
 * until a click or a mode item clears it. Grid commands and drag-enter checks only act while
 * MapState is Init.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraTab;
using DevExpress.XtraEditors;
using DevExpress.XtraTabbedMdi;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Forms;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using DevExpress.Xpo;
using DevExpress.XtraMap;
using System.Drawing;
using ZuluLib;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Map
{
	public partial class VspFormMaps : VspForm, ISubscriberToCollection
	{
		/// <summary>
		/// Edit mode resolves objects only on a visible work level. View mode skips the visibility
		/// check and lets a left click on other level types drill down a level.
		/// </summary>
		private void Map_MapMouseClick(object sender, MapMouseEventArgs e)
		{
			if (mapControl1.Map == null) return;
			else
			{
				switch (this.mapMode)
				{
					case MapMode.Edit:
						if (e.MapObjectID != "" && mapControl1.Map.CurrentWorkLevel != null && mapControl1.Map.GetWorkLevelVisible(mapControl1.Map.CurrentWorkLevel))
						{
							DevExpress.Xpo.XPBaseObject item = null;

							if (this.mapControl1.Map.CurrentWorkLevel.TypeLevel == (int)TypeLevelEnum.Node)
							{
								// Two queries run in order. The first finds the link row for this
								// object ID on the default map, and the second loads the linked
								// entity by Id. If no link row exists, item stays null.
								var itemMapNode = Session.Query<DbMapNode>().FirstOrDefault(it => it.MapObjectId == e.MapObjectID && it.MapId.Id == userPropertiesDefaultGis.MapId);
								if (itemMapNode != null)
									item = Session.Query<DbNode>().Where(c => c.Id == itemMapNode.NodeId.Id).FirstOrDefault();
							}
							else if (this.mapControl1.Map.CurrentWorkLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme)
							{
								var itemMapNode = Session.Query<DbMapMeasureScheme>().FirstOrDefault(it => it.MapObjectId == e.MapObjectID && it.MapId.Id == userPropertiesDefaultGis.MapId);
								if (itemMapNode != null)
									item = Session.Query<DbMeasureScheme>().Where(c => c.Id == itemMapNode.MeasureSchemeId.Id).FirstOrDefault();
							}
							else if (this.mapControl1.Map.CurrentWorkLevel.TypeLevel == (int)TypeLevelEnum.MapArea)
							{
								var itemMapArea = Session.Query<DbMapArea>().FirstOrDefault(it => it.MapObjectId == e.MapObjectID && it.MapId.Id == userPropertiesDefaultGis.MapId);
								if (itemMapArea != null)
									item = Session.Query<DbAddress>().Where(c => c.Id == itemMapArea.AddressId.Id).FirstOrDefault();
							}

							// The selection changes when the ID is blank, a record was found, or
							// the map is not a ZuluMap8. A ZuluMap8 object with no linked record
							// leaves the selection and popup state untouched.
							if (StringHelper.IsNullOrWhiteSpace(e.MapObjectID) || item != null || !(mapControl1.Map is ZuluMap8))
							{
								this.isShowPopup = false;
								this.SelectedItem = item;
								this.UpdateEnabledBarItems();
								// Item is only non-null on Node, MeasureScheme or MapArea levels.
								// So the popup only opens for a right click on a linked object
								// there.
								if (e.Button == System.Windows.Forms.MouseButtons.Right && item != null
									&& mapControl1.Map.CurrentWorkLevel.TypeLevel != (int)TypeLevelEnum.Station)
								{
									popupMenu1.ShowPopup(new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y));
									this.isShowPopup = true;
								}
							}
						}
						else
						{
							this.isShowPopup = false;
							this.SelectedItem = null;
						}
						break;
					case MapMode.View:
					default:
						// Null passes the != "" test as well. A null ID is later treated as blank
						// by StringHelper.IsNullOrWhiteSpace.
						if (e.MapObjectID != "" && mapControl1.Map.CurrentWorkLevel != null)
						{
							XPBaseObject item = null;
							if (this.mapControl1.Map.CurrentWorkLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme)
							{
								var itemMapNode = Session.Query<DbMapMeasureScheme>().FirstOrDefault(it => it.MapObjectId == e.MapObjectID && it.MapId.Id == userPropertiesDefaultGis.MapId);
								if (itemMapNode != null)
									item = Session.Query<DbMeasureScheme>().Where(c => c.Id == itemMapNode.MeasureSchemeId.Id).FirstOrDefault();
							}
							else if (this.mapControl1.Map.CurrentWorkLevel.TypeLevel == (int)TypeLevelEnum.Node)
							{
								var itemMapNode = Session.Query<DbMapNode>().FirstOrDefault(it => it.MapObjectId == e.MapObjectID && it.MapId.Id == userPropertiesDefaultGis.MapId);
								if (itemMapNode != null)
									item = Session.Query<DbNode>().Where(c => c.Id == itemMapNode.NodeId.Id).FirstOrDefault();
							}
							else if (e.Button == MouseButtons.Left)
							{
								if (mapControl1.Map.IndexCurrentWorkLevel > 0)
								{
									mapControl1.Map.ZoomToObject(e.MapObjectID);
									this.mapControl1.Map.IndexCurrentWorkLevel--;
									if (this.mapControl1.Map.IndexCurrentWorkLevel != -1)
									{
										this.mapLevelControl1.SelectItem(this.mapControl1.Map.WorkLevels[this.mapControl1.Map.IndexCurrentWorkLevel]);
									}
								}
							}
							else if (e.Button == MouseButtons.Right && this.mapControl1.Map.CurrentWorkLevel.TypeLevel == (int)TypeLevelEnum.MapArea)
							{
								var itemMapArea = Session.Query<DbMapArea>().FirstOrDefault(it => it.MapObjectId == e.MapObjectID && it.MapId.Id == userPropertiesDefaultGis.MapId);
								if (itemMapArea != null)
									item = Session.Query<DbAddress>().Where(c => c.Id == itemMapArea.AddressId.Id).FirstOrDefault();
							}
							// A ZuluMap8 object with no linked record gets a mode menu on a right
							// click. A left click on such an object changes nothing here.
							if (!StringHelper.IsNullOrWhiteSpace(e.MapObjectID) && item == null && mapControl1.Map is ZuluMap8)
							{
								if (e.Button == System.Windows.Forms.MouseButtons.Right)
								{
									var menu = new PopupMenu();
									menu.Manager = barManager1;
									if (e.Object != null)
									{
										// The cast assumes the ZuluMap8 object is a
										// ZuluLib.Element. The menu needs both the element's
										// current mode and that mode's ObjectType.
										var eObj = (ZuluLib.Element)e.Object;
										var eObjMode = eObj.get_Mode();
										if (eObjMode != null)
										{
											var eObjType = eObjMode.ObjectType;
											if (eObjType != null)
											{
												var list = new System.Collections.Generic.List<BarCheckItem>();

												// The loop runs from 1 to Count inclusive, so Modes
												// is read with 1-based indexes.
												for (int i = 1; i <= eObjType.Modes.Count; i++)
												{
													var oldString = eObjType.Modes[i].Name;
													var newItem = new BarCheckItem(barManager1);
													newItem.Caption = eObjType.Modes[i].Name;
													newItem.ItemClick += ItemClick;
													// The whole event args are stored in the item's Tag.
													// This lets ItemClick later reach both the clicked
													// element and its layer.
													newItem.Tag = e;
													// Modes are matched by name, so the item whose name
													// equals the current mode is shown checked.
													if (oldString == eObjMode.Name)
													{
														newItem.Checked = true;
													}
													list.Add(newItem);
												}
												var bar = new BarSubItem(barManager1, "Режим");
												bar.AddItems(list.ToArray());
												menu.ItemLinks.Add(bar);
												menu.ShowPopup(new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y));
												// Hover hints stay suppressed until a mode item is
												// clicked or a later click resets the flag.
												this.isShowPopup = true;
											}
										}
									}
								}
							}
							else
							{
								this.SelectedItem = item;
								this.isShowPopup = false;
								this.UpdateEnabledBarItems();
								if (e.Button == System.Windows.Forms.MouseButtons.Right)
								{
									popupMenu1.ShowPopup(new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y));
									this.isShowPopup = true;
								}
							}
						}
						else
						{
							this.SelectedItem = null;
							this.isShowPopup = false;
						}
						break;
				}
			}
			// This runs after both modes so the bar items and caption reflect the final
			// SelectedItem. It is skipped only when there is no map.
			this.UpdateEnabledBarItems();
			this.UpdateCaptionSelectedObject(e);
		}
		/// <summary>
		/// The item caption is used as the new mode name for the element. The layer's network is
		/// then recalculated, presumably so the mode change takes effect. Clearing the flag lets
		/// hover hints show again.
		/// </summary>
		private void ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if (e.Item.Tag != null)
			{
				var eObj = (ZuluLib.Element)((MapMouseEventArgs)e.Item.Tag).Object;
				var eObjLayer = (ZuluLib.Layer)((MapMouseEventArgs)e.Item.Tag).Layer;
				if (eObj != null)
				{
					eObj.set_Mode(e.Item.Caption);
				}
				if (eObjLayer != null)
				{
					eObjLayer.NetWorkRecalc();
				}
			}
			this.isShowPopup = false;
		}
		/// <summary>
		/// The raw ZuluLib element from the event takes priority over SelectedItem. If the event
		/// object is not an element, or lacks a type or mode, the caption is left empty. A selected
		/// DbAddress also gives an empty caption, since only measure schemes and nodes are named.
		/// The 'not selected' text appears only when there is neither an event object nor a
		/// selection.
		/// </summary>
		private void UpdateCaptionSelectedObject(MapMouseEventArgs e = null)
		{
			string status = string.Empty;
			if (e != null && e.Object != null && e.Layer != null)
			{
				if (e.Object is ZuluLib.Element obj)
				{
					if (obj.get_Type() != null && obj.get_Mode() != null)
					{
						status = $"Выделен: {obj.get_Type().Name.ToString()} , режим {obj.get_Mode().Name.ToString()}";
					}
				}
			}
			else if (SelectedItem != null)
			{
				if (SelectedItem is DbMeasureScheme itemMeasure)
				{
					status = $"Выделен: {((DbMeasureScheme)SelectedItem).FullName}";
				}
				else if (SelectedItem is DbNode itemNode)
				{
					status = $"Выделен: {((DbNode)SelectedItem).FullName}";
				}
			}
			else
			{
				status = $"Объект не выбран";
			}
			barStatusSelection.Caption = status;
		}
		/// <summary>
		/// P holds the last cursor location, so repeated move events at the same point do not query
		/// the database again.
		/// </summary>
		private void Map_MapMouseMove(object sender, MapMouseEventArgs e)
		{
			if (mapControl1.Map == null)
				return;
			if (e.Location != P)
			{
				P = e.Location;
				if (this.isShowPopup == false
						&& e.MapObjectID != ""
						&& mapControl1.Map.CurrentWorkLevel != null
						&& mapControl1.Map.GetWorkLevelVisible(mapControl1.Map.CurrentWorkLevel))
				{
					// The fallback text uses the name supplied by the event, or marks the object
					// as unknown. The DbNode, DbMeasureScheme or DbAddress FullName replaces it
					// when a linked record exists.
					string nameObj = "Неизвестный объект ID - " + e.MapObjectID;
					if (!StringHelper.IsNullOrWhiteSpace(e.NameObject))
						nameObj = e.NameObject + " ID - " + e.MapObjectID;
					// Only Node, MeasureScheme and MapArea levels show a hint. On other levels an
					// earlier hint is neither refreshed nor hidden.
					if (this.mapControl1.Map.CurrentWorkLevel.TypeLevel == (int)TypeLevelEnum.Node)
					{
						var itemMapNode = Session.Query<DbMapNode>().Where(c => c.MapObjectId == e.MapObjectID && c.MapId.Id == userPropertiesDefaultGis.MapId).FirstOrDefault();
						if (itemMapNode != null)
							nameObj = Session.Query<DbNode>().Where(c => c.Id == itemMapNode.NodeId.Id).FirstOrDefault()?.FullName ?? nameObj;
						toolTipController1.ShowHint(nameObj, new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y));
					}
					else if (this.mapControl1.Map.CurrentWorkLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme)
					{
						var itemMapNode = Session.Query<DbMapMeasureScheme>().Where(c => c.MapObjectId == e.MapObjectID && c.MapId.Id == userPropertiesDefaultGis.MapId).FirstOrDefault();
						if (itemMapNode != null)
							nameObj = Session.Query<DbMeasureScheme>().Where(c => c.Id == itemMapNode.MeasureSchemeId.Id).FirstOrDefault()?.FullName ?? nameObj;
						toolTipController1.ShowHint(nameObj, new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y));
					}
					else if (this.mapControl1.Map.CurrentWorkLevel.TypeLevel == (int)TypeLevelEnum.MapArea)
					{
						var itemMapArea = Session.Query<DbMapArea>().Where(it => it.MapObjectId == e.MapObjectID && it.MapId.Id == userPropertiesDefaultGis.MapId).FirstOrDefault();
						if (itemMapArea != null)
							nameObj = Session.Query<DbAddress>().Where(c => c.Id == itemMapArea.AddressId.Id).FirstOrDefault()?.FullName ?? nameObj;
						toolTipController1.ShowHint(nameObj, new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y));
					}
				}
				else
				{
					// The hint is hidden while a popup is open, over empty map space, or when the
					// current level is missing or hidden.
					toolTipController1.HideHint();
				}
			}
		}
		private void Filter()
		{
		}
		/// <summary>
		/// The level change only records isGisCon as true when the map is in the Init state, and
		/// false otherwise.
		/// </summary>
		private void mapLevelControl1_SelectedLevelItemChange(object sender, EventArgs e)
		{
			Filter();
			if (mapControl1.MapState == MapState.Init)
			{
				this.isGisCon = true;
			}
			else
			{
				this.isGisCon = false;
			}
			this.UpdateCurrentLevelString();
		}
		/// <summary>
		/// Squares are added only once; isCreateSquares blocks a second grid. The form is disabled
		/// while AddSquares runs, then re-enabled and activated before the map is saved.
		/// </summary>
		private void MenuAddGrid_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (mapControl1.MapState == MapState.Init && !mapControl1.Map.isCreateSquares)
			{
				this.Enabled = false;
				this.mapControl1.Map.AddSquares();
				this.Enabled = true;
				this.Activate();
				this.isGisCon = true;
				this.SaveMap();
			}
		}
		/// <summary>
		/// Removal needs an existing grid and a Yes answer to the confirmation. The form is
		/// disabled and re-enabled around RemoveSquares in the same way as when adding a grid.
		/// </summary>
		private void barButtonItem1_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (mapControl1.MapState == MapState.Init && this.mapControl1.Map.isCreateSquares)
			{
				if (XtraMessageBox.Show(ParentForm, "Вы действительно хотите удалить сетку?", VspFormManager.AppCaptionName,
						MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
				{
					this.Enabled = false;
					this.mapControl1.Map.RemoveSquares();
					this.Enabled = true;
					this.Activate();
					GC.Collect();
					this.isGisCon = true;
					this.SaveMap();
				}
			}
		}
		private void barButtonItem2_ItemClick(object sender, ItemClickEventArgs e)
		{
			mapControl1.OpenSetScale();
		}
		private void barButtonItem3_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (mapControl1.Map != null)
			{
				mapControl1.Map.ZoomToArea();
			}
			this.UpdateCurrentLevelString();
		}

		/// <summary>
		/// A drop is offered as Copy only when all of these hold: the user has the Maps right,
		/// MapState is Init, and the form is in Edit mode. The drag must also come from another
		/// control and carry exactly one object of the type the current level holds. That object
		/// must not already be linked on the default map.
		/// </summary>
		private void VspFormMaps_DragEnter(object sender, DragEventArgs e)
		{
			if (mapControl1.Map == null || mapControl1.Map.CurrentWorkLevel == null)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			if (VspClient.Default.UserRights.Allow(UserRightEnum.Maps) && mapControl1.MapState == MapState.Init && mapMode == MapMode.Edit)
			{
				var dragObj = VspDragObject.GetData(e.Data);
				if (dragObj != null && dragObj.SourceControl != this && dragObj.DragObject is VspSelectedData)
				{
					var dragData = (VspSelectedData)dragObj.DragObject;
					var map = mapControl1.Map.CurrentWorkLevel;
					// An address also needs the level's AddressType to match its Type. If this
					// test fails, the node and measure scheme checks are still tried on the same
					// data.
					if (dragData.TryGetSingleObject<DbAddress>(Session, out var address) && map.TypeLevel == (int)TypeLevelEnum.MapArea && map.AddressType == address.Type)
					{
						if (Session.Query<DbMapArea>().FirstOrDefault(it => it.AddressId.Id == address.Id && it.MapId.Id == userPropertiesDefaultGis.MapId) == null)
						{
							e.Effect = DragDropEffects.Copy;
							return;
						}
					}
					else if (dragData.TryGetSingleObject<DbNode>(Session, out var node) && map.TypeLevel == (int)TypeLevelEnum.Node)
					{
						if (Session.Query<DbMapNode>().FirstOrDefault(it => it.NodeId.Id == node.Id && it.MapId.Id == userPropertiesDefaultGis.MapId) == null)
						{
							e.Effect = DragDropEffects.Copy;
							return;
						}
					}
					else if (dragData.TryGetSingleObject<DbMeasureScheme>(Session, out var measureScheme) && map.TypeLevel == (int)TypeLevelEnum.MeasureScheme)
					{
						if (Session.Query<DbMapMeasureScheme>().FirstOrDefault(it => it.MeasureSchemeId.Id == measureScheme.Id && it.MapId.Id == userPropertiesDefaultGis.MapId) == null)
						{
							e.Effect = DragDropEffects.Copy;
							return;
						}
					}
				}
			}

			// Every rejected case falls through to here, including an object that is already
			// linked on this map.
			e.Effect = DragDropEffects.None;
		}
	}
}
