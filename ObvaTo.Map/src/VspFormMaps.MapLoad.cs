/*
 * Loads the user's assigned GIS map into the form and keeps its objects coloured by monitoring
 * status. ReInitMap resolves the map record and connection from the user's GIS properties, then
 * acts on mapControl1.MapState: it first initialises and opens the map, or else only reapplies the
 * mode and repaints. Map events continue the setup later: OpenMapComplete runs MapInitWork, which
 * prepares work levels and the level control, and DataLoadComplete runs UpdateGisInfo, which
 * paints every linked measure scheme, node and address. OnUserObjectsChanged repaints only the
 * changed objects, and only in view mode. The code shares userPropertiesDefaultGis (its MapId
 * scopes every query), mapMode, isGisCon and the allXxxObject dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.Xpo;
using DevExpress.XtraMap;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using System.Drawing.Imaging;
using System.Linq;
using AxZuluOcx;


namespace ObvaTo.Map
  {
  public partial class VspFormMaps : VspForm, ISubscriberToCollection
    {
    /// <summary>
    /// Every exit path ends in UpdateAll, so bar items and visibility match the outcome. Any
    /// exception calls StopGIS first, then sets the error caption and shows the message in a box.
    /// </summary>
    private void ReInitMap()
      {
      try
        {
        StatusLabel.Caption = "Загрузка карты...";
        // userPropertiesDefaultGis is reloaded on each call for the current user id. It must be
        // set before any other method here runs, because they all filter by its MapId.
        userPropertiesDefaultGis = UserPropertiesDefaultGis.FromDb(Session, Session.GetObjectByKey<DbUser>(VspClient.Default.UserId, true));
        // With no properties at all, no map is queried and the form stays without a GIS.
        if (userPropertiesDefaultGis.Properties.Count() == 0)
          {
          StatusLabel.Caption = "ГИС не назначена пользователю.";
          this.UpdateAll();
          return;
          }
        DbMap itemMap = Session.Query<DbMap>().Where(c => c.Id == userPropertiesDefaultGis.MapId).FirstOrDefault();
        if (itemMap == null)
          {
          StatusLabel.Caption = "ГИС настроена неверно.";
          this.UpdateAll();
          return;
          }
        // ConnectParams holds a list of named connections. The one whose Name equals the user's
        // ConnectionName is used, and if several match, the first one wins.
        MapConnectParam connectParam = MapConnectParams.Parse(itemMap.ConnectParams).Params.ToArray().FirstOrDefault(it => it.Name == userPropertiesDefaultGis.ConnectionName);
        if (connectParam == null)
          {
          StatusLabel.Caption = "ГИС не назначена пользователю.";
          this.UpdateAll();
          return;
          }
        // The Session is committed right after the sync and before the map is opened, so whatever
        // the sync left pending is saved first.
        MapsHelper.SincMapObjects(itemMap);
        Session.CommitChanges();
        if (connectParam != null)
          {
          // None means a first load, which configures, initialises and opens the map. Init means
          // the map already works, so only the mode, levels and colours are refreshed. Open falls
          // through with nothing to do and waits for OpenMapComplete to run MapInitWork.
          switch (mapControl1.MapState)
            {
            case MapState.None:
              // All four connection settings are assigned before Init(Session) is called.
              mapControl1.IDMap = userPropertiesDefaultGis.MapId;
              mapControl1.MapType = (TypeMapEnum)itemMap.GISType;
              mapControl1.XmlConnectParams = connectParam.Data;
              mapControl1.FullXmlConnectParams = itemMap.ConnectParams;
              if (!mapControl1.Init(Session))
                {
                StatusLabel.Caption = "Ошибка при загрузке карты.";
                this.UpdateAll();
                return;
                }
              if (mapControl1.Map != null)
                {
                mapControl1.Map.MapMode = mapMode;
                mapControl1.Map.XmlMapObjectParams = itemMap.MapObjectParams;
                mapControl1.Map.XmlStreetDefines = itemMap.StreetDefines;
                mapControl1.Map.NameObject = "Velvetro";
                // Handlers are attached only on the None path. MapInitWork and UpdateGisInfo are
                // reached through OpenMapComplete and DataLoadComplete when the map raises them,
                // not directly from ReInitMap.
                mapControl1.Map.MapMouseMove += Map_MapMouseMove;
                mapControl1.Map.MapMouseClick += Map_MapMouseClick;
                mapControl1.Map.MapMouseDoubleClick += Map_MapMouseDoubleClick;
                mapControl1.Map.OpenMapComplete += Map_OpenMapComplete;
                mapControl1.Map.DataLoadComplete += Map_DataLoadComplete;
                mapControl1.Map.MapKeyDown += new KeyEventHandler(Map_KeyDown);
                mapControl1.Map.AddWorkLevelEvent += Map_AddWorkLevelEvent;
                mapControl1.Map.RemoveWorkLevelEvent += Map_RemoveWorkLevelEvent;
                }
              // When OpenMap succeeds, the map is left for the OpenMapComplete handler to finish.
              if (!mapControl1.OpenMap())
                {
                StatusLabel.Caption = "Ошибка при загрузке карты.";
                this.UpdateAll();
                return;
                }
              break;
            case MapState.Init:
              mapControl1.Map.MapMode = mapMode;
              if (mapMode == MapMode.Edit)
                {
                // In Edit mode the last work level becomes current. With CountWorkLevel 3 the
                // index is 2; with 0 it is -1, which the check below guards against.
                mapControl1.Map.IndexCurrentWorkLevel = mapControl1.Map.CountWorkLevel - 1;
                }
              // Colours are repainted before the level control is rebuilt for the new mode.
              UpdateGisInfo();
              mapLevelControl1.Init(Session, mapMode);
              if (mapControl1.Map.IndexCurrentWorkLevel != -1)
                {
                mapLevelControl1.SelectItem(mapControl1.Map.WorkLevels[mapControl1.Map.IndexCurrentWorkLevel]);
                }
              mapControl1.Map.Redraw();
              break;
            case MapState.Open:
            default:
              break;
            }
          StatusLabel.Caption = "Готово";
          }
        else
          {
          StatusLabel.Caption = "ГИС настроена неверно.";
          this.UpdateAll();
          return;
          }
        }
      catch (Exception e)
        {
        this.StopGIS();
        StatusLabel.Caption = "Ошибка при загрузке карты.";
        this.UpdateAll();
        XtraMessageBox.Show(this, e.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
        }
      this.UpdateAll();
      }

    /// <summary>
    /// Passing null clears the selected-object caption, so no stale selection text survives a
    /// reload or failure.
    /// </summary>
    private void UpdateAll()
      {
      this.UpdateVisibility();
      this.UpdateEnabledBarItems();
      this.UpdateProgressBar();
      this.UpdateCaptionSelectedObject(null);
      this.UpdateCurrentLevelString();
      }

    /// <summary>
    /// Delete routes to the same handler as the context-menu Delete item, passing null event
    /// arguments.
    /// </summary>
    private void Map_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
      {
      if (e.KeyCode == System.Windows.Forms.Keys.Delete)
        {
        this.ConMenuDelete_ItemClick(sender, null);
        }
      }

    /// <summary>
    /// e.ItemsToUpdated maps a persistent class key to the ids changed in this notification. Each
    /// class is repainted inside its own BeginUpdate/EndUpdate batch. Edit mode is skipped so that
    /// editing isn't disturbed by status repaints.
    /// </summary>
    protected override void OnUserObjectsChanged(StatusInfoEventArgs e)
      {
      if (mapMode == MapMode.Edit)
        {
        return;
        }
      if (mapControl1.Map == null)
        {
        return;
        }
      if (e.ItemsToUpdated.Any())
        {
        foreach (var onClassEntry in e.ItemsToUpdated)
          {
          if (onClassEntry.Key == VspDataHelper.XpoClasses.DbMeasureScheme)
            {
            // This table only covers schemes changed in this event; touched squares are then
            // recoloured from everything inside them by a full repaint.
            Dictionary<string, int> squareColors = new Dictionary<string, int>();
            bool squareTouched = false;
            mapControl1.Map.BeginUpdate();
            foreach (var id in onClassEntry.Value)
              {
              // Ids the user may not see are skipped and keep whatever paint they had before.
              if (StatusInfo.Default.IsAllowedMeasureScheme(id))
                {
                // Only the link row for the current map counts. A scheme that isn't placed on this
                // map is ignored.
                DbMapMeasureScheme map = Session.Query<DbMapMeasureScheme>().Where(c => c.MeasureSchemeId.Id == id && c.MapId.Id == userPropertiesDefaultGis.MapId).FirstOrDefault();
                if (map != null)
                  {
                  DbMeasureScheme measureScheme = Session.Query<DbMeasureScheme>().FirstOrDefault(c => c.Id == id);
                  var objectId = map.MapObjectId;
                  mapControl1.Map.AddPaintObject(objectId, TypeGroup.Uzl, measureScheme);
                  mapControl1.Map.SetObjectColor(objectId, this.GetStatusIndexMeasureScheme(id), GetMeasureSchemeBlink(id), measureScheme);
                    // Filter visibility is set after colouring, so a hidden object still carries
                    // its current colour.
                    if (IsAllowedFilter(measureScheme))
                    {
                        mapControl1.Map.SetMapObjectVisible(map.MapObjectId, true);
                    }
                    else
                    {
                        mapControl1.Map.SetMapObjectVisible(map.MapObjectId, false);
                    }
                    // FindSquare yields String.Empty when the object lies in no square. In that
                    // case only the object itself is painted.
                    var square = mapControl1.Map.FindSquare(objectId);
                  if (square != String.Empty)
                    {
                    squareTouched = true;
                    var color = GetStatusIndexMeasureScheme(id);
                    var blink = GetMeasureSchemeBlink(id);
                    mapControl1.Map.AddPaintObject(square, TypeGroup.Square, null);
                    // A square keeps the highest status index among its changed schemes. Example:
                    // in square "A", a first scheme with index 1 sets 1, a second with 3 raises it
                    // to 3, and a third with 2 leaves 3. The blink flag is taken from whichever
                    // scheme set the current maximum.
                    if (!squareColors.ContainsKey(square))
                      {
                      squareColors.Add(square, color);
                      mapControl1.Map.SetObjectColor(square, color, blink, null);
                      }
                    else
                      {
                      if (squareColors[square] < color)
                        {
                        squareColors[square] = color;
                        mapControl1.Map.SetObjectColor(square, color, blink, null);
                        }
                      }
                      }
                  }
                }
              }
            mapControl1.Map.EndUpdate();
            if (squareTouched)
              {
              UpdateGisInfo();
              }
            }

          // Nodes are recoloured without filter visibility and without square propagation, unlike
          // measure schemes.
          if (onClassEntry.Key == VspDataHelper.XpoClasses.DbNode)
            {
            mapControl1.Map.BeginUpdate();
            foreach (var id in onClassEntry.Value)
              {
              if (StatusInfo.Default.IsAllowedNode(id))
                {
                DbMapNode map = Session.Query<DbMapNode>().Where(c => c.NodeId.Id == id && c.MapId.Id == userPropertiesDefaultGis.MapId).FirstOrDefault();
                DbNode node = Session.Query<DbNode>().FirstOrDefault(c => c.Id == id);
                if (map != null)
                  {
                  var objectId = map.MapObjectId;
                  mapControl1.Map.AddPaintObject(objectId, TypeGroup.Uzl, node);
                  mapControl1.Map.SetObjectColor(objectId, this.GetStatusIndexNode(id), GetNodeBlink(id), node);
                  }
                }
              }
            mapControl1.Map.EndUpdate();
            }

          // Addresses are painted as areas (TypeGroup.Area) and also have no square step.
          if (onClassEntry.Key == VspDataHelper.XpoClasses.DbAddress)
            {
            mapControl1.Map.BeginUpdate();
            foreach (var id in onClassEntry.Value)
              {
              if (StatusInfo.Default.IsAllowedAddress(id))
                {
                DbMapArea map = Session.Query<DbMapArea>().Where(c => c.AddressId.Id == id && c.MapId.Id == userPropertiesDefaultGis.MapId).FirstOrDefault();
                DbAddress address = Session.Query<DbAddress>().FirstOrDefault(c => c.Id == id);
                if (map != null)
                  {
                  var objectId = map.MapObjectId;
                  mapControl1.Map.AddPaintObject(objectId, TypeGroup.Area, address);
                  mapControl1.Map.SetObjectColor(objectId, this.GetStatusIndexAddress(id), GetAddressBlink(id), address);
                  }
                }
              }
            mapControl1.Map.EndUpdate();
            }
          }
        }
      }

    /// <summary>
    /// Each blink helper passes the object's combined status to SystemMessageHelper.GetNotConfirm
    /// and returns its result unchanged.
    /// </summary>
    private bool GetMeasureSchemeBlink(int measureSchemeId)
      {
      return SystemMessageHelper.GetNotConfirm(StatusInfo.Default.GetMeasureSchemeCommonStatus(measureSchemeId));
      }
    private bool GetNodeBlink(int node)
      {
      return SystemMessageHelper.GetNotConfirm(StatusInfo.Default.GetNodeCommonStatus(node));
      }
    private bool GetAddressBlink(int address)
      {
      return SystemMessageHelper.GetNotConfirm(StatusInfo.Default.GetAddressCommonStatus(address));
      }

    /// <summary>
    /// The combined status is reduced by GetMaxCommonStatus and then looked up in
    /// StatusIconIndexes. A missing entry gives -1, which is below every non-negative index, so in
    /// square comparisons it never overrides a status that is listed.
    /// </summary>
    private int GetStatusIndexMeasureScheme(int measureSchemeId)
      {
      CommonStatusEnum state = StatusInfo.Default.GetMeasureSchemeCommonStatus(measureSchemeId);
      int result;
      if (!StatusIconIndexes.TryGetValue(SystemMessageHelper.GetMaxCommonStatus(state), out result))
        {
        result = -1;
        }
      return result;
      }

    /// <summary>
    /// Same lookup as for measure schemes, using the node's combined status.
    /// </summary>
    private int GetStatusIndexNode(int node)
      {
      CommonStatusEnum state = StatusInfo.Default.GetNodeCommonStatus(node);
      int result;
      if (!StatusIconIndexes.TryGetValue(SystemMessageHelper.GetMaxCommonStatus(state), out result))
        {
        result = -1;
        }
      return result;
      }

    /// <summary>
    /// Same lookup as for measure schemes, using the address's combined status.
    /// </summary>
    private int GetStatusIndexAddress(int address)
      {
      CommonStatusEnum state = StatusInfo.Default.GetAddressCommonStatus(address);
      int result;
      if (!StatusIconIndexes.TryGetValue(SystemMessageHelper.GetMaxCommonStatus(state), out result))
        {
        result = -1;
        }
      return result;
      }

    /// <summary>
    /// Adding or removing a work level is handled the same way: only while in Init, the map zooms
    /// to its area and the last level becomes current.
    /// </summary>
    private void Map_RemoveWorkLevelEvent(object sendet, WorkLevelEventArgs e)
      {
      if (mapControl1.MapState == MapState.Init)
        {
        mapControl1.Map.ZoomToArea();
        mapControl1.Map.IndexCurrentWorkLevel = mapControl1.Map.CountWorkLevel - 1;
        }
      }

    private void Map_AddWorkLevelEvent(object sendet, WorkLevelEventArgs e)
      {
      if (mapControl1.MapState == MapState.Init)
        {
        mapControl1.Map.ZoomToArea();
        mapControl1.Map.IndexCurrentWorkLevel = mapControl1.Map.CountWorkLevel - 1;
        }
      }

    /// <summary>
    /// The level control is uninitialised before the map stops. Filter is then reapplied, and
    /// isGisCon is cleared so later code treats the GIS as disconnected.
    /// </summary>
    public void StopGIS()
      {
      mapLevelControl1.UnInit();
      mapControl1.Stop();
      Filter();
      isGisCon = false;      
      }

    /// <summary>
    /// The map's object parameters and street definitions are written back only while the map is in
    /// Init and AllowSinStreet is set. The commit happens only if either XML text actually differs.
    /// </summary>
    private void SaveMap()
      {
      DbMap itemMap = Session.Query<DbMap>().FirstOrDefault(c=>c.Id==userPropertiesDefaultGis.MapId);
      if (itemMap != null)
        {
        if (mapControl1.MapState == MapState.Init && this.AllowSinStreet)
          {
          if (itemMap.MapObjectParams != mapControl1.Map.XmlMapObjectParams ||
              itemMap.StreetDefines != mapControl1.Map.XmlStreetDefines)
            {
            itemMap.MapObjectParams = mapControl1.Map.XmlMapObjectParams;
            itemMap.StreetDefines = mapControl1.Map.XmlStreetDefines;
            Session.CommitChanges();
            }
          }
        }
      }

    private void CloseFormAddressStreetList()
      {
      }

    /// <summary>
    /// In Edit mode InitWork is called whatever the map state is; in view mode only from Open.
    /// isGisCon is set only when InitWork succeeds. The level control is rebuilt afterwards in
    /// every case, with a fresh MapData.
    /// </summary>
    private void MapInitWork()
      {
      if (mapMode == MapMode.Edit)
        {
        if (mapControl1.Map.InitWork())
          {
          mapControl1.Map.ZoomToArea();
          isGisCon = true;
          if (mapControl1.Map.isTableInit)
            {
            this.CloseFormAddressStreetList();
            }
          }
        }
      else
        {
        if (mapControl1.MapState == MapState.Open)
          {
          if (mapControl1.Map.InitWork())
            {
            // The level switch and zoom are batched so the map updates once.
            mapControl1.Map.BeginUpdate();
            mapControl1.Map.IndexCurrentWorkLevel = mapControl1.Map.CountWorkLevel - 1;
            mapControl1.Map.ZoomToArea();
            mapControl1.Map.EndUpdate();
            isGisCon = true;
            }
          }
        }
      mapLevelControl1.MapData = new MapData() {itemMap = Session.Query<DbMap>().FirstOrDefault(c=>c.Id == userPropertiesDefaultGis.MapId), Map = mapControl1.Map};
      mapLevelControl1.Init(Session, mapMode);
      // An index of -1 means no current work level, so nothing is selected in the level control.
      if (mapControl1.Map.IndexCurrentWorkLevel != -1)
        {
        mapLevelControl1.SelectItem(mapControl1.Map.WorkLevels[mapControl1.Map.IndexCurrentWorkLevel]);
        }
      }

    /// <summary>
    /// Full repaint, which does nothing unless the map is in Init. It runs in three passes: measure
    /// schemes, then nodes, then addresses. squareColors is shared by the first two passes, so a
    /// square shows the highest index over both schemes and nodes; addresses never touch squares.
    /// </summary>
    private void UpdateGisInfo()
      {
      if (mapControl1.MapState != MapState.Init)
        {
        return;
        }
      mapControl1.Map.BeginUpdate();
      DbMapMeasureScheme[] objectsMS = Session.Query<DbMapMeasureScheme>().Where(c => c.MapId.Id == userPropertiesDefaultGis.MapId).ToArray();
      Dictionary<string, int> squareColors = new Dictionary<string, int>();
      // All measure schemes are loaded into a dictionary keyed by Id in one query. The node and
      // address passes instead query once per row.
      Dictionary<int, DbMeasureScheme> MeasureSchemes = Session.Query<DbMeasureScheme>().ToDictionary(c=>c.Id);
      foreach (var obj in objectsMS)
        {
        DbMeasureScheme measureScheme = MeasureSchemes[obj.MeasureSchemeId.Id];
        if (StatusInfo.Default.IsAllowedMeasureScheme(measureScheme.Id))
          {
          if (IsAllowedFilter(measureScheme))
            {
            mapControl1.Map.SetMapObjectVisible(obj.MapObjectId, true);
            }
          else
            {
            mapControl1.Map.SetMapObjectVisible(obj.MapObjectId, false);
            }
          mapControl1.Map.AddPaintObject(obj.MapObjectId, TypeGroup.Uzl, measureScheme);
          mapControl1.Map.SetObjectColor(obj.MapObjectId, this.GetStatusIndexMeasureScheme(obj.MeasureSchemeId.Id), GetMeasureSchemeBlink(obj.MeasureSchemeId.Id), measureScheme);
          // The allXxxObject maps are keyed by link row Id and map to the map object id. An entry
          // is added once and is never replaced here, even if the object id changes.
          if (!allMeasureSchemeObject.ContainsKey(obj.Id))
            {
            allMeasureSchemeObject.Add(obj.Id, obj.MapObjectId);
            }
          var square = mapControl1.Map.FindSquare(obj.MapObjectId);
          if (square != String.Empty)
            {
            var color = GetStatusIndexMeasureScheme(obj.MeasureSchemeId.Id);
            var blink = GetMeasureSchemeBlink(obj.MeasureSchemeId.Id);
            mapControl1.Map.AddPaintObject(square, TypeGroup.Square, null);
            if (!squareColors.ContainsKey(square))
              {
              squareColors.Add(square, color);
              mapControl1.Map.SetObjectColor(square, color, blink, null);
              }
            else
              {
              if (squareColors[square] < color)
                {
                squareColors[square] = color;
                mapControl1.Map.SetObjectColor(square, color, blink, null);
                }
              }
            }
          }
        }
      // OpenStreetMap gets an extra Redraw after the measure scheme pass, before nodes and areas
      // are painted; other map types get no extra Redraw here.
      if (mapControl1.Map is OpenStreetMap)
        {
        mapControl1.Map.Redraw();
        }
      
      DbMapNode[] objectsN = Session.Query<DbMapNode>().Where(c => c.MapId.Id == userPropertiesDefaultGis.MapId).ToArray();
      foreach (var node in objectsN)
        {
        DbNode bnode = Session.Query<DbNode>().FirstOrDefault(c => c.Id == node.NodeId.Id);
        if (StatusInfo.Default.IsAllowedNode(bnode.Id))
          {
          mapControl1.Map.AddPaintObject(node.MapObjectId, TypeGroup.Uzl, bnode);
          mapControl1.Map.SetObjectColor(node.MapObjectId, this.GetStatusIndexNode(node.NodeId.Id),GetNodeBlink(node.NodeId.Id), bnode);
          if (!allNodeObject.ContainsKey(node.Id))
            {
            allNodeObject.Add(node.Id, node.MapObjectId);
            }
          var square = mapControl1.Map.FindSquare(node.MapObjectId);
          if (square != String.Empty)
            {
            var color = GetStatusIndexNode(node.NodeId.Id);
            var blink = GetNodeBlink(node.NodeId.Id);
            mapControl1.Map.AddPaintObject(square, TypeGroup.Square, null);
            if (!squareColors.ContainsKey(square))
              {
              squareColors.Add(square, color);
              mapControl1.Map.SetObjectColor(square, color, blink, null);
              }
            else
              {
              if (squareColors[square] < color)
                {
                squareColors[square] = color;
                mapControl1.Map.SetObjectColor(square, color, blink, null);
                }
              }
            }
          }
        }

      DbMapArea[] objects = Session.Query<DbMapArea>().Where(c => c.MapId.Id == userPropertiesDefaultGis.MapId).ToArray();
      foreach (var area in objects)
        {
        DbAddress address = Session.Query<DbAddress>().FirstOrDefault(c => c.Id == area.AddressId.Id);
        if (StatusInfo.Default.IsAllowedAddress(address.Id))
          {
          mapControl1.Map.AddPaintObject(area.MapObjectId, TypeGroup.Area, address);
          mapControl1.Map.SetObjectColor(area.MapObjectId,this.GetStatusIndexAddress(area.AddressId.Id),GetAddressBlink(area.AddressId.Id), null);
          if (!allAddressObject.ContainsKey(area.Id))
            {
            allAddressObject.Add(area.Id, area.MapObjectId);
            }
          }
        }
      mapControl1.Map.EndUpdate();
      }

    private void Map_OpenMapComplete(object sender, EventArgs e)
      {
      MapInitWork();
      }

    private void Map_DataLoadComplete(object sender, EventArgs e)
      {
      UpdateGisInfo();
      }

    /// <summary>
    /// The rights check runs before the selection check, so a user without EditMeasureSchemes gets
    /// an exception even when nothing is selected. Selections other than a measure scheme or a node
    /// open nothing.
    /// </summary>
    private void OpenSettingMeasureScheme()
      {
      VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EditMeasureSchemes);
      if (FSelectedItem == null)
        {
        return;
        }
      if (FSelectedItem is DbMeasureScheme)
        {
        VspFormManager.OpenForm<VspFormMeasureScheme>(VspFormManager.MainForm, VspFormShowTypeEnum.Modal,
          VspFormReasonTypeEnum.Edit, new object[] {FSelectedItem});
        }
      else if (FSelectedItem is DbNode)
        {
        VspFormManager.OpenForm<VspFormNode>(VspFormManager.MainForm, VspFormShowTypeEnum.Modal,
          VspFormReasonTypeEnum.Edit, new object[] { FSelectedItem });
        }
      }

    /// <summary>
    /// The mouse position in e is unused: a double-click anywhere edits whatever is currently
    /// selected.
    /// </summary>
    private void Map_MapMouseDoubleClick(object sender, MapMouseEventArgs e)
      {
      if (FSelectedItem == null)
        {
        return;
        }
      this.OpenSettingMeasureScheme();
      }

    }
  }
