/*
 * Drives an ActiveX map control for the IMap interface: each database map level is bound to a file
 * layer plus an in-memory Temp layer (alarm colours, labels, flag, View-mode grid) and an
 * in-memory Edit layer (drag copies, vertex markers). Objects are addressed by strings "<layer
 * user name>_<element key>", which GetLocalID resolves to a work layer and a key. Mouse and key
 * events from the control drive the FCurOp state machine, which shares FEditID, FtempID, FdX/FdY
 * and FListEditPoint. A one-second one-shot timer repaints blinking alarm colours.
 * XmlConnectParams must be set before OpenMap, and InitWork, which needs ItemMap, must run before
 * any level work.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using ObvaTo.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Map
{
    /// <summary>
    /// Карта ЗУЛУ
    /// </summary>
    public partial class ZuluMap : IMap
    {
        /// <summary>
        /// Database record of the open map. Its Id filters the level, node, measure-scheme and area
        /// queries here. RemoveSquares and RemoveWorkLevel write the serialised FMapObjectParams
        /// into its MapObjectParams before committing the session.
        /// </summary>
        public DbMap ItemMap { get; set; }

        /// <summary>
        /// Unit of work used for the XPO queries here. RemoveSquares and RemoveWorkLevel commit it,
        /// so any other pending changes in the same unit of work are committed along with the
        /// square parameters.
        /// </summary>
        public UnitOfWork session;

        /// <summary>
        /// Label text per node, keyed by the node record's NodeId.Id and not by element key. Lines
        /// are separated by "\r\n", and InitParams uses the line count to set the label's
        /// horizontal offset. InitParams and RemovePaintObject call ContainsKey on it without a
        /// null check, so it has to be assigned before they reach a painted node.
        /// </summary>
        public SortedList<int, StringBuilder> NodeListTextParams { get; set; }

        /// <summary>
        /// Counterpart of NodeListTextParams for measure schemes, keyed by MeasureSchemeId.Id. It
        /// is read in the same way by the second pass of InitParams and by RemovePaintObject.
        /// </summary>
        public SortedList<int, StringBuilder> MeasureListTextParams { get; set; }

        #region Важные переменные

        /// <summary>
        /// One WorkLayer per loaded map level, in the order AddWorkLevel appended them. FLevel is
        /// an index into this list. The list is also looked up by DbMapLevel record, by layer user
        /// name in GetLocalID, and by level type through GetNodeLayer, GetMeasureSchemeLayer and
        /// GetSquareLayer. Each entry bundles the source layer, its Temp and Edit layers, the
        /// painted-object and label lists, and the flag state.
        /// </summary>
        protected WorkLayers<WorkLayer> WorkLayers = new WorkLayers<WorkLayer>();

        /// <summary>
        /// Directory prefix for layer files, including the trailing separator. AddWorkLevel,
        /// AddLevel and CreateLevel append layer names to it directly when they open or create
        /// layers, so it must be set through XmlConnectParams first. It stays empty otherwise.
        /// </summary>
        protected string FMapPath = "";

        /// <summary>
        /// Connection settings. OpenMap loads FullFilePath into the control. CreateLevel checks
        /// FilePath for the remote scheme to choose the layer type. OCXVersion decides whether
        /// GetFilds and FillTable close the layer database afterwards.
        /// </summary>
        protected ZuluConnectParams FConnectParams = new ZuluConnectParams();

        protected bool FAllowParams;

        /// <summary>
        /// Map-wide parameters: the stored view area (Xmin..Ymax), the square grid bounds and cell
        /// size (Square*), the node size behind SizeUzl, the layer-name list and a version. A zero
        /// Xmax or SquareXmax means no stored area or grid bounds, and AddSquares and ZoomToArea
        /// then fall back to the map extents. Only MapObjectParamsVersion null-checks it, so
        /// XmlMapObjectParams must be set before use.
        /// </summary>
        protected MapObjectParams FMapObjectParams;

        /// <summary>
        /// Edit works on the source layers and their edit markers. View hides them and works on the
        /// Temp copies, which carry alarm colours, labels and flags. Set it through the MapMode
        /// property so that layer visibility is updated too.
        /// </summary>
        protected MapMode FMapMode;

        /// <summary>
        /// Index of the current work layer in WorkLayers, or -1 for none. Mouse handlers,
        /// AddEditObject, AddEditPoint and Cancel all act on WorkLayers[FLevel]. An operation
        /// started on one level must therefore be finished or cancelled before the index changes,
        /// which the Level setter does.
        /// </summary>
        protected int FLevel = -1;

        /// <summary>
        /// Edit state shared by the mouse handlers and Cancel. FEditID is the key of the element
        /// being moved or edited in the source layer. FtempID is the key of its transparent drag
        /// copy on the edit layer. FListEditPoint holds the vertex-marker keys on the edit layer in
        /// vertex order (list index = vertex number - 1). FEditPoint is the 1-based vertex being
        /// dragged. -1 marks an unset key.
        /// </summary>
        protected int FEditID = -1;
        protected int FtempID = -1;
        protected List<int> FListEditPoint = new List<int>();
        protected int FEditPoint = -1;

        /// <summary>
        /// Street search configuration. Layer[0] names the layer whose attribute database holds the
        /// address table. TableName, FieldID and FieldStreet are required by InitTable, and
        /// FieldArea, FieldToun and FieldRegion each add an optional column.
        /// </summary>
        protected StreetDefines FStreetDefines;

        /// <summary>
        /// Label font colour. InitParams stores it with red and blue swapped so that it matches the
        /// byte order GetColor produces.
        /// </summary>
        protected Color FTextColor;

        /// <summary>
        /// Label height factor. InitParams sets TextHeight to SizeUzl * FTextSize, so a node size
        /// of 20 and a factor of 1.5 give 30, and the label offset grows with it.
        /// </summary>
        protected double FTextSize;

        /// <summary>
        /// Size of the vertex-marker symbol. It is used both to build the symbol contour and as the
        /// size passed to AddSimpleSymbol.
        /// </summary>
        protected int FSizeEditPoint = 25;
        /// <summary>
        /// Pick tolerance of GetContourInfo. A vertex or edge point counts as hit when its map
        /// distance divided by the view's MapScale is below this value.
        /// </summary>
        protected int FRadius = 10;

        /// <summary>
        /// Current interactive operation. None lets mouse events through as MapMouse* events. From
        /// BeginMove, a left click records the grab offset and goes to EndMove, and the next left
        /// click places the element and returns to None. EditContour shows vertex markers; a press
        /// on a marker enters MovePoint, and releasing returns to EditContour. Cancel(true) ends
        /// any operation, and Cancel(false) ends only the step in progress.
        /// </summary>
        protected CupOp FCurOp;
        /// <summary>
        /// Grab offset between the cursor and the dragged element's centre (for a move) or the
        /// dragged vertex (for a vertex drag). It is subtracted from the cursor so the dragged
        /// shape keeps its position relative to the pointer.
        /// </summary>
        protected double FdX;
        protected double FdY;

        /// <summary>
        /// Blink phase. timer_Elapsed passes it to GetColor and flips it after each pass, so
        /// blinking elements alternate between two shades of their alarm colour.
        /// </summary>
        protected bool forBlink;

        /// <summary>
        /// Street table built by InitTable and FillTable, with columns ID, Улица and the optional
        /// area, town and region columns. FisTableInit becomes true only after a successful fill,
        /// and FindStreet refuses to search otherwise.
        /// </summary>
        protected DataTable FTable;
        protected bool FisTableInit;

        /// <summary>
        /// FisInitWork is true from InitWork until StopModule or UnInitWork, and it guards
        /// StopModule's teardown. FStop makes timer_Elapsed return without calling Start, which
        /// ends the one-shot timer chain.
        /// </summary>
        protected bool FisInitWork;
        protected bool FStop;

        /// <summary>
        /// Lifecycle state: OpenMap sets Open, InitWork sets Init, UnInitWork returns Init to Open,
        /// and StopModule sets None.
        /// </summary>
        protected MapState FMapState;

        /// <summary>
        /// Set by BeginUpdate and cleared by EndUpdate. While it is set, timer passes only re-arm
        /// the timer and repaint nothing.
        /// </summary>
        protected bool isUpdate;

        /// <summary>
        /// When true, the next CurIDChanged event keeps the control's current element instead of
        /// clearing it, and the flag then resets.
        /// </summary>
        protected bool blockUnselect;

        /// <summary>
        /// At most one find-street form exists. FindStreet reuses it while it is open, and its
        /// FormClosing handler sets this field back to null.
        /// </summary>
        protected FormFindStreet formFindStreet;
        protected AxZuluOcx.AxMapCtrl axZuluMap;

        /// <summary>
        /// Created and started in InitWork. StopModule and UnInitWork stop it and detach its
        /// handler.
        /// </summary>
        protected System.Timers.Timer timer;

        /// <summary>
        /// OpenMapComplete follows a successful OpenMap, and DataLoad raises DataLoadComplete. The
        /// MapMouse* events fire only while no operation is running. Add/RemoveWorkLevelEvent
        /// follow a successful level add or removal, and UpdateObjectEvent reports an element whose
        /// geometry was committed.
        /// </summary>
        public event System.EventHandler OpenMapComplete;
        public event System.EventHandler DataLoadComplete;
        public event MapMouseEventHandler MapMouseClick;
        public event MapMouseEventHandler MapMouseDoubleClick;
        public event MapMouseEventHandler MapMouseMove;
        public event AddWorkLevelHandler AddWorkLevelEvent;
        public event RemoveWorkLevelHandler RemoveWorkLevelEvent;
        public event UpdateObjectHandler UpdateObjectEvent;
        public event KeyEventHandler MapKeyDown;
        #endregion

        /// <summary>
        /// The map control is the embedded control. Init docks it to fill the host, and message
        /// boxes and the find-street form use it as their owner.
        /// </summary>
        public Control Control
        {
            get { return axZuluMap; }
        }

        /// <summary>
        /// FMapPath is the directory part of FilePath, including the trailing separator, so layer
        /// names can be appended directly. With no separator, LastIndexOfAny gives -1 and the path
        /// is empty.
        /// </summary>
        public string XmlConnectParams
        {
            get { return XML.Serialize(FConnectParams); }
            set
            {
                // The whole parameter object is replaced. FMapPath is recomputed only for a
                // non-blank FilePath, so a blank FilePath keeps the previous directory prefix.
                FConnectParams = XML.Deserialize<ZuluConnectParams>(value);
                if (!StringHelper.IsNullOrWhiteSpace(FConnectParams.FilePath))
                {
                    var i = FConnectParams.FilePath.LastIndexOfAny(VspUtils.DirSeparatorsAll);
                    FMapPath = FConnectParams.FilePath.Substring(0, i + 1);
                }
            }
        }

        public string XmlMapObjectParams
        {
            // ToString and MapObjectParams.Parse form the round-trip format. RemoveSquares and
            // RemoveWorkLevel store the same ToString output into ItemMap.MapObjectParams.
            get { return FMapObjectParams.ToString(); }
            set { FMapObjectParams = MapObjectParams.Parse(value); }
        }

        public string XmlStreetDefines
        {
            get { return XML.Serialize(FStreetDefines); }
            // Replacing the definitions does not rebuild the street table. That happens in
            // InitTable, which is called from InitWork and after OpenStreetDefines returns OK.
            set { FStreetDefines = XML.Deserialize<StreetDefines>(value); }
        }

        public string NameObject
        {
            set { }
        }

        public string[] NamesLevel
        {
            // Returns a copy of the layer-name list, so changes to the array do not reach
            // FMapObjectParams. The *_old methods edit the list itself.
            get { return FMapObjectParams.ListLayerName.ToArray(); }
        }

        /// <summary>
        /// In Edit mode the source layers and edit layers are shown and temp layers hidden. In Main
        /// mode the source layers are hidden. Entering Main mode rebuilds the square grid if its
        /// size is known.
        /// </summary>
        public MapMode MapMode
        {
            get { return FMapMode; }
            set
            {
                FMapMode = value;
                var levels = session.Query<DbMapLevel>().Where(c => c.MapId.Id == ItemMap.Id).ToArray();
                // Each work layer is handled in turn. View mode hides only the source and edit
                // layers; the Level setter decides temp-layer visibility there, layer by layer
                // according to its position.
                foreach (WorkLayer WorkLayer in WorkLayers)
                {
                    // In Edit mode the temp layer is hidden, so painted colours, labels and flags
                    // do not cover the source elements being edited.
                    if (FMapMode == MapMode.Edit)
                    {
                        WorkLayer.Layer.Visible = true;
                        WorkLayer.EditLayer.Visible = true;
                        WorkLayer.TempLayer.Visible = false;
                    }
                    else if (FMapMode == MapMode.View)
                    {
                        WorkLayer.Layer.Visible = false;
                        WorkLayer.EditLayer.Visible = false;
                    }

                    if (WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Square && FMapMode == MapMode.View)
                    {
                        if (FMapObjectParams.SquareHeight != 0)
                        {
                            AddSquares();
                        }
                    }
                }
            }
        }

        public MapState MapState
        {
            get { return FMapState; }
        }

        public bool AllowParams
        {
            get { return FAllowParams; }
        }

        public int SizeUzl
        {
            get { return FMapObjectParams.UzlSize; }
            set { FMapObjectParams.UzlSize = value; }
        }

        public Color TextColor
        {
            get { return FTextColor; }
            set { FTextColor = value; }
        }

        public double TextSize
        {
            get { return FTextSize; }
            set { FTextSize = value; }
        }

        /// <summary>
        /// Changing the level first clears selection and cancels any edit. Cancel works on
        /// WorkLayers[Level], so this has to happen while Level still points at the old layer. An
        /// index that is not a work layer leaves Level at -1.
        /// </summary>
        public int Level
        {
            get { return FLevel; }
            set
            {
                // ClearSelectobject also removes the node and measure-scheme flag, so a level
                // change never leaves a flag from the previous level.
                ClearSelectobject();
                if (FCurOp != CupOp.None)
                {
                    Cancel(true);
                }

                FLevel = value;
                if (!WorkLayers.Exist(value))
                {
                    FLevel = -1;
                    return;
                }
                // In Main mode, layers below the chosen index have their temp layer hidden. The
                // chosen one is drawn filled and made active. Layers above are drawn transparent,
                // except node and measure-scheme layers, which are hidden.
                if (FMapMode == MapMode.View)
                {
                    // From here on Level reads the new index, so each layer is compared by its
                    // position against the chosen one.
                    for (int i = 0; i < WorkLayers.Count; i++)
                    {
                        WorkLayer WorkLayer = WorkLayers[i];
                        if (WorkLayer.TempLayer != null)
                        {
                            if (i < Level)
                            {
                                if (WorkLayer.TempLayer != null) { WorkLayer.TempLayer.Visible = false; }
                            }
                            else if (i == Level)
                            {
                                // SetNormalView re-applies the stored alarm colour of every
                                // painted element. This restores fills that an earlier
                                // SetTranspentView made transparent while this layer sat above a
                                // previously chosen level.
                                if (WorkLayer.itemMapLevel != null && WorkLayer.itemMapLevel.TypeLevel != (int)TypeLevelEnum.Node && WorkLayer.itemMapLevel.TypeLevel != (int)TypeLevelEnum.MeasureScheme)
                                {
                                    SetNormalView(WorkLayer);
                                }
                                if (WorkLayer.TempLayer != null) {
                                    WorkLayer.TempLayer.Visible = true;
                                    WorkLayer.TempLayer.Active = true;
                                }
                            }
                            else
                            {
                                if (WorkLayer.itemMapLevel.TypeLevel != (int)TypeLevelEnum.Node && WorkLayer.itemMapLevel.TypeLevel != (int)TypeLevelEnum.MeasureScheme)
                                {
                                    // Layers above the chosen one keep their painted outlines but
                                    // lose their fill, so they draw as outlines over the chosen
                                    // level.
                                    SetTranspentView(WorkLayer);
                                    if (WorkLayer.TempLayer != null) { WorkLayer.TempLayer.Visible = true; }
                                }
                                else {
                                    if (WorkLayer.TempLayer != null) { WorkLayer.TempLayer.Visible = false; }
                                }
                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts the alarm colour from MyColor into the byte order the map styles use by
        /// swapping the first and third bytes of the low 24 bits. For example, 0x112233 is masked,
        /// read as bytes 33 22 11 00, reversed to 00 11 22 33, read back as 0x33221100 and shifted
        /// to 0x332211.
        /// </summary>
        internal int GetColor(int level, bool blink = false)
        {
            return BitConverter.ToInt32(BitConverter.GetBytes(MyColor.GetColor(level, blink) & 0xffffff)
                .Reverse().ToArray(), 0) >> 8;
        }

        private void SetNormalView(WorkLayer WorkLayer)
        {
            if (WorkLayer == null || WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Node ||
                WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme)
                return;
            
            // Painted elements are grouped by AlarmLevel, so each colour is applied by one
            // SetElemStyle call over all keys at that level. For example, keys 3 and 8 at level 2
            // plus key 5 at level 0 give two calls.
            var list = WorkLayer.SListPaintNodeObjects.Values.GroupBy(it => it.AlarmLevel, it => it.ID).ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                // A fresh base style is created for every group, so the pattern colour of one
                // group cannot carry into the next.
                ZuluLib.ElemStyle style = GetBaseStyle((TypeLevelEnum)WorkLayer.itemMapLevel.TypeLevel);

                style.FillStyle = (short)ZuluLib.eElemFill.eFillMono;
                int colorFPatColor = GetColor(list[i].Key, false);

                style.PatColor = colorFPatColor;
                WorkLayer.TempLayer.SetElemStyle(list[i].ToArray(), style, ZuluLib.eElemGraphType.eGraphTypePrimSquare);
            }
        }

        private void SetTranspentView(WorkLayer WorkLayer)
        {
            if (WorkLayer == null || WorkLayer.itemMapLevel == null || WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Node)
                return;

            ZuluLib.ElemStyle style = GetBaseStyle((TypeLevelEnum)WorkLayer.itemMapLevel.TypeLevel);

            // Only the fill changes; colour and border come from the type's base style. Any
            // per-element alarm colour is therefore replaced, and SetNormalView has to run to
            // bring it back.
            style.FillStyle = (short)ZuluLib.eElemFill.eFillTransparent;

            WorkLayer.TempLayer.SetElemStyle(WorkLayer.SListPaintNodeObjects.Keys.ToArray(), style, ZuluLib.eElemGraphType.eGraphTypePrimSquare);
        }

        internal ZuluLib.ElemStyle GetBaseStyle(TypeLevelEnum typeLevel)
        {
            // Each call creates a new ElemStyle COM object from its class id, so callers can
            // change the returned style without affecting other elements.
            ZuluLib.ElemStyle style = (ZuluLib.ElemStyle)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507096-0B01-11D2-B55D-444553540000")));

            // Areas and squares take the level-0 alarm colour as their base fill. Nodes and
            // measure schemes use a fixed opaque colour. Any other type returns the style with its
            // defaults.
            int colorBase = GetColor(0, false);

            switch (typeLevel)
            {
                case TypeLevelEnum.MapArea:
                    style.PatColor = colorBase;
                    style.BorderColor = 0;
                    style.BorderStyle = 0;
                    style.BorderWidth = 3;
                    style.FillStyle = (int)ZuluLib.eElemFill.eFillMono;
                    style.Transparency = 30;
                    break;
                case TypeLevelEnum.Square:
                    style.PatColor = colorBase;
                    style.BorderColor = 0;
                    style.BorderStyle = 0;
                    style.BorderWidth = 1;
                    style.FillStyle = (int)ZuluLib.eElemFill.eFillMono;
                    style.Transparency = 30;
                    break;
                case TypeLevelEnum.MeasureScheme:
                case TypeLevelEnum.Node:
                    style.FillStyle = (int)ZuluLib.eElemFill.eFillMono;
                    style.PatColor = 12632256;
                    style.LineStyle = (short)ZuluLib.eElemLine.eLineSolid;
                    style.BorderWidth = 3;
                    style.Transparency = 0;
                    break;
            }
            return style;
        }

        /// <summary>
        /// Counts levels from the last layer. LevelInvert 0 is the last work layer.
        /// </summary>
        public int LevelInvert
        {
            // For example, with 4 work layers, Level 1 reads as LevelInvert 2. Setting LevelInvert
            // 0 sets Level 3 through the Level setter, with all of its side effects.
            get { return WorkLayers.Count - FLevel - 1; }
            set { Level = WorkLayers.Count - value - 1; }
        }

        /// <summary>
        /// The grid is treated as existing when the square layer's first element has a real key,
        /// neither 0 nor -1.
        /// </summary>
        public bool isCreateSquares
        {
            get
            {
                WorkLayer WorkLayer = WorkLayers.GetSquareLayer();

                if (WorkLayer == null)
                    return false;
                // The source layer is checked, not the temp layer, so this reflects cells written
                // permanently by AddSquares in Edit mode. View-mode cells exist only in the temp
                // layer.
                ZuluLib.Element El = WorkLayer.Layer.Elements.FirstItem;
                return (El.Key != 0 && El.Key != -1);
            }
        }

        public bool isTableInit
        {
            get { return FisTableInit; }
        }

        public DataTable Table
        {
            get { return FTable; }
        }

        public ZuluMap(VspUserControl control, UnitOfWork Session)
        {
            // The caller's unit of work is used, so RemoveSquares and RemoveWorkLevel commit
            // within it.
            this.session = Session;
            Init(control);
        }

        public ZuluMap(VspUserControl control)
        {
            // A private unit of work is created through the default client.
            this.session = VspClient.Default.CreateUnitOfWork(true);
            Init(control);
        }
        
        private void Init(VspUserControl control)
        {
            // The control is added to the host and configured between BeginInit and EndInit.
            // CreateControl forces its creation so the later property assignments reach a live
            // control. Event handlers are not attached here; InitWork attaches them.
            axZuluMap = new AxZuluOcx.AxMapCtrl();

            control.Controls.Add(axZuluMap);

            axZuluMap.BeginInit();
            axZuluMap.SuspendLayout();

            axZuluMap.CreateControl();
            axZuluMap.Dock = DockStyle.Fill;
            axZuluMap.Location = new System.Drawing.Point(0, 0);
            axZuluMap.Name = "axZuluMap";
            axZuluMap.Size = new System.Drawing.Size(372, 320);
            axZuluMap.TabIndex = 0;
            axZuluMap.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            axZuluMap.CausesValidation = false;


            axZuluMap.ResumeLayout();
            axZuluMap.EndInit();


            // The context menu holds one item. It is shown on right button up while a contour is
            // being edited, and clicking the item ends that edit.
            ConMenu = new ContextMenuStrip();
            ConMenuEndEdit = new ToolStripMenuItem();

            ConMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { ConMenuEndEdit });
            ConMenu.Name = "ConMenu";
            ConMenu.Size = new System.Drawing.Size(248, 48);

            ConMenuEndEdit.Name = "ConMenuEndEdit";
            ConMenuEndEdit.Size = new System.Drawing.Size(247, 22);
            ConMenuEndEdit.Text = "Завершить редактирование";
            ConMenuEndEdit.Click += new System.EventHandler(ConMenuEndEdit_Click);
        }

        public ContextMenuStrip ConMenu;
        public ToolStripMenuItem ConMenuEndEdit;
        private void ConMenuEndEdit_Click(object sender, System.EventArgs e)
        {
            // Only contour editing can be ended from the menu. Cancel(true) raises
            // UpdateObjectEvent for the edited element and deletes its vertex markers.
            if (FCurOp == CupOp.EditContour)
            {
                Cancel(true);
            }
        }

        /// <summary>
        /// Each raiser invokes its event only when it has subscribers.
        /// </summary>
        protected void OnMapMouseMove(MapMouseEventArgs e)
        {
            if (MapMouseMove != null)
                MapMouseMove(this, e);
        }

        protected void OnMapMouseClick(MapMouseEventArgs e)
        {
            if (MapMouseClick != null)
                MapMouseClick(this, e);
        }

        protected void OnMapMouseDoubleClick(MapMouseEventArgs e)
        {
            if (MapMouseDoubleClick != null)
                MapMouseDoubleClick(this, e);
        }

        /// <summary>
        /// UpdateObjectEvent is raised after a move is placed, after a vertex is dropped, inserted
        /// or deleted, and when Cancel(true) ends contour editing. Its ID is the source layer's
        /// user name plus FEditID.
        /// </summary>
        protected void OnUpdateObjectEvent(UpdateObjectEventArgs e)
        {
            if (UpdateObjectEvent != null)
                UpdateObjectEvent(this, e);
        }

        /// <summary>
        /// During a move, the drag copy follows the cursor offset by FdX/FdY, which were captured
        /// when the move started, so the object does not jump to the cursor.
        /// </summary>
        protected virtual void axZuluMap_OnMouseMove(object sender, AxZuluOcx._DMapCtlEvents_OnMouseMoveEvent e)
        {
            // Without a current level the move is ignored, and no MapMouseMove is raised.
            WorkLayer WorkLayer = WorkLayers[Level];
            if (WorkLayer == null) return;

            double realX = e.realX;
            double realY = e.realY;
            switch (FCurOp)
            {
                case CupOp.None:
                    {
                        if (MapMouseMove != null)
                        {
                            MapMouseEventArgs MEE = new MapMouseEventArgs { Button = MouseButtons.None, X = e.x, Y = e.y };
                            long Id;
                            // Edit mode hit-tests the source layer, and View mode hit-tests the
                            // temp layer, which is the one visible in that mode.
                            if (FMapMode == MapMode.Edit)
                            {
                                Id = WorkLayer.Layer.ElemIDByXY(realX, realY);
                            }
                            else
                            {
                                Id = WorkLayer.TempLayer.ElemIDByXY(realX, realY);
                                // In Main mode, a hit on the flag symbol is reported as the
                                // flagged object, so clicks on the flag act on the node beneath
                                // it.
                                if (WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Node && WorkLayer.ElemFlagID == Id)
                                {
                                    Id = WorkLayer.IDObjectToFlag;
                                }
                                else if (WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme && WorkLayer.ElemFlagID == Id)
                                {
                                    Id = WorkLayer.IDObjectToFlag;
                                }
                            }
                            // ElemIDByXY returns -1 when no element is under the point, and the
                            // event then carries an empty ID.
                            if (Id == -1)
                            {
                                MEE.MapObjectID = "";
                            }
                            else
                            {
                                // Temp copies keep the source keys, so the ID is always built from
                                // the source layer's user name and can be passed back to
                                // GetLocalID.
                                MEE.MapObjectID = WorkLayer.Layer.UserName + "_" + Id.ToString();
                            }
                            MapMouseMove(this, MEE);
                        }
                    }
                    break;
                // While waiting for the first click of a move, the cursor is not followed.
                case CupOp.BeginMove:
                    return;
                case CupOp.EndMove:
                    {
                        if (WorkLayer.TempLayer.Elements.Count != -1)
                            throw new Exception("Доступ к элементам слоя не по ключу");
                        // Only the drag copy follows the cursor. The source element stays where it
                        // is until the next left button up.
                        ZuluLib.Element El = MyZuluTools.GetElement(WorkLayer.EditLayer, FtempID);
                        El.MoveToXY(realX - FdX, realY - FdY, false, false);
                    }
                    break;
                case CupOp.MovePoint:
                    // Releasing the left button during a vertex drag commits the dragged contour
                    // (the drag copy on the edit layer) to the source element and returns to
                    // contour editing.
                    if (e.state != ZuluOcx.eMouseState.eLeftButton)
                    {
                        if (WorkLayer.TempLayer.Elements.Count != -1)
                            throw new Exception("Доступ к элементам слоя не по ключу");
                        ZuluLib.Element El = MyZuluTools.GetElement(WorkLayer.EditLayer, FtempID);
                        ZuluLib.Contour Contour = El.Contour;
                        El = MyZuluTools.GetElement(WorkLayer.Layer, FEditID);
                        El.SetContour(Contour);
                        El = MyZuluTools.GetElement(WorkLayer.EditLayer, FListEditPoint[FEditPoint - 1]);
                        El.MoveToXY(Contour.GetX(FEditPoint), Contour.GetY(FEditPoint), false, false);
                        WorkLayer.EditLayer.DeleteElement(FtempID);
                        FtempID = -1;
                        FEditPoint = -1;
                        FCurOp = CupOp.EditContour;
                    }
                    else
                    {
                        if (WorkLayer.TempLayer.Elements.Count != -1)
                            throw new Exception("Доступ к элементам слоя не по ключу");
                        // While the button is held, the drag copy's contour is rebuilt on each
                        // move from its current vertices, so only the latest cursor position
                        // counts for the dragged vertex.
                        ZuluLib.Element El = MyZuluTools.GetElement(WorkLayer.EditLayer, FtempID);
                        ZuluLib.Contour Contour = El.Contour;

                        // A new Contour COM object is created from its class id to receive the
                        // rebuilt vertices.
                        ZuluLib.Contour NewContour = (ZuluLib.Contour)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507071-0B01-11D2-B55D-444553540000")));

                        // Rebuilds the contour with only the dragged vertex (1-based FEditPoint)
                        // replaced by the cursor position minus the grab offset.
                        for (int i = 1; i <= Contour.NumTops; i++)
                        {
                            if (i != FEditPoint)
                            {
                                NewContour.AddPoint(Contour.GetX(i), Contour.GetY(i));
                            }
                            else
                            {
                                NewContour.AddPoint(realX - FdX, realY - FdY);
                            }
                        }
                        El.SetContour(NewContour);
                    }
                    break;
                // Contour editing does nothing on hover; vertex drags start in OnMouseLeftDown.
                case CupOp.EditContour:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Creates or refreshes text labels next to nodes and measure schemes. When key is a
        /// painted element, only that element is processed. Otherwise every painted element is. A
        /// label is added once and later only has its text replaced when the text changed.
        /// SListNodeTextObjects maps label id to element key.
        /// </summary>
        public virtual void InitParams(int? key = null)
        {
            // Only the first node-type work layer is labelled, as FirstOrDefault picks one layer.
            var nodeLayer = WorkLayers.FirstOrDefault(it => it.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Node);
            if (nodeLayer != null)
            {
                for (int i = 0; i < nodeLayer.SListPaintNodeObjects.Count; i++)
                {
                    // Every element lookup here goes by key through MyZuluTools.GetElement. The
                    // layer reports Count == -1 in that mode, and any other value is treated as an
                    // error.
                    if (nodeLayer.TempLayer.Elements.Count != -1)
                        throw new Exception("Доступ к элементам слоя не по ключу");

                    // A key that is not painted is ignored, and every painted element is then
                    // processed. For example, InitParams(999) with 999 unpainted refreshes all
                    // labels.
                    if (key != null && nodeLayer.SListPaintNodeObjects.ContainsKey((int) key))
                    {
                        if (nodeLayer.SListPaintNodeObjects.Keys[i] != key)
                            continue;
                    }

                    // The label is anchored to the centre of the painted temp copy. An element the
                    // temp layer no longer holds is skipped.
                    ZuluLib.Element El = MyZuluTools.GetElement(nodeLayer.TempLayer, nodeLayer.SListPaintNodeObjects.Keys[i]);
                    if (El != null)
                    {
                        ZuluLib.ElemStyle ES = GetBaseStyle((TypeLevelEnum)nodeLayer.itemMapLevel.TypeLevel);
                        ES.TextHeight = SizeUzl * FTextSize;
                        // Color.FromArgb receives B, G, R in its R, G, B slots, so the integer
                        // holds red and blue swapped, the same byte order GetColor gives. For
                        // example, R 0x11, G 0x22, B 0x33 yields 0x332211.
                        ES.FontColor = Color.FromArgb(0, FTextColor.B, FTextColor.G, FTextColor.R).ToArgb();
                        ES.TextAlignment = (int)ZuluLib.eTextAlign.eCenterLeft;
                        // No label maps to this element yet. Its map node record is looked up, and
                        // a label is created only when that node has text parameters.
                        if (!nodeLayer.SListNodeTextObjects.ContainsValue(nodeLayer.SListPaintNodeObjects.Keys[i]))
                        {
                            // MapObjectId is matched exactly on "<layer user name>_<key>", the
                            // same composite form GetLocalID parses.
                            DbMapNode selectedMapNodeEntity =
                                session.Query<DbMapNode>().Where(
                                    c =>
                                        c.MapId.Id == ItemMap.Id &&
                                        c.MapObjectId == nodeLayer.Layer.UserName + "_" +
                                        nodeLayer.SListPaintNodeObjects.Keys[i]).FirstOrDefault();
                            if (selectedMapNodeEntity != null && NodeListTextParams.ContainsKey(selectedMapNodeEntity.NodeId.Id))
                            {
                                var strings = NodeListTextParams[selectedMapNodeEntity.NodeId.Id].ToString().Split(new string[] { "\r\n" }, StringSplitOptions.None);
                                int stringCount = strings.Count();
                                // Labels are shifted right by TextHeight * lineCount * 0.65 so
                                // multi-line text clears the node symbol. For example, TextHeight
                                // 20 with 3 lines gives an offset of 39.
                                int Id = nodeLayer.TempLayer.AddText(El.GetCenter().X + ES.TextHeight * stringCount * 0.65,
                                    El.GetCenter().Y, NodeListTextParams[selectedMapNodeEntity.NodeId.Id].ToString(), ES);
                                // The label id is stored with the element key as its value. The
                                // update branch and RemovePaintObject find the label by searching
                                // these values.
                                nodeLayer.SListNodeTextObjects.Add(Id, nodeLayer.SListPaintNodeObjects.Keys[i]);
                                MyZuluTools.GetElement(nodeLayer.TempLayer, Id).MoveToXY(El.GetCenter().X + ES.TextHeight * stringCount * 0.65,
                                    El.GetCenter().Y, false, false);
                            }
                        }
                        else
                        {
                            // A label already exists for this element, so the node's current text
                            // is compared with it instead.
                            DbMapNode selectedMapNodeEntity =
                                session.Query<DbMapNode>().Where(
                                    c =>
                                        c.MapId.Id == ItemMap.Id &&
                                        c.MapObjectId == nodeLayer.Layer.UserName + "_" +
                                        nodeLayer.SListPaintNodeObjects.Keys[i]).FirstOrDefault();
                            if (selectedMapNodeEntity != null && NodeListTextParams.ContainsKey(selectedMapNodeEntity.NodeId.Id))
                            {
                                int? IDText = null;
                                // The same search over label entries runs once to test for a match
                                // and once to take the first match, whose Key is the label id.
                                if (nodeLayer.SListNodeTextObjects.Where((it) => it.Value == nodeLayer.SListPaintNodeObjects.Keys[i]).Count() > 0)
                                {
                                    IDText = nodeLayer.SListNodeTextObjects.Where((it) => it.Value == nodeLayer.SListPaintNodeObjects.Keys[i]).FirstOrDefault().Key;
                                }

                                if (IDText != null && nodeLayer.SListNodeTextObjects.ContainsKey((int)IDText))
                                {
                                    var strings = NodeListTextParams[selectedMapNodeEntity.NodeId.Id].ToString().Split(new string[] { "\r\n" }, StringSplitOptions.None);
                                    int stringCount = strings.Count();

                                    if (nodeLayer.TempLayer.Elements[(int)IDText] != null)
                                    {
                                        var Text = MyZuluTools.GetElement(nodeLayer.TempLayer, (int)IDText);
                                        // The label is moved only when its text changed, because
                                        // the offset depends on the line count.
                                        if (!Text.ElemText.Equals(NodeListTextParams[selectedMapNodeEntity.NodeId.Id].ToString()))
                                        {
                                            Text.ElemText = NodeListTextParams[selectedMapNodeEntity.NodeId.Id].ToString();
                                            Text.MoveToXY(El.GetCenter().X + ES.TextHeight * stringCount * 0.65, El.GetCenter().Y, false, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The measure-scheme pass repeats the node pass on the first measure-scheme layer. It
            // uses DbMapMeasureScheme records and MeasureListTextParams keyed by
            // MeasureSchemeId.Id.
            nodeLayer = WorkLayers.FirstOrDefault(it => it.itemMapLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme);
            if (nodeLayer != null)
            {
                for (int i = 0; i < nodeLayer.SListPaintNodeObjects.Count; i++)
                {
                    if (nodeLayer.TempLayer.Elements.Count != -1)
                        throw new Exception("Доступ к элементам слоя не по ключу");

                    if (key != null && nodeLayer.SListPaintNodeObjects.ContainsKey((int)key))
                    {
                        if (nodeLayer.SListPaintNodeObjects.Keys[i] != key)
                            continue;
                    }

                    ZuluLib.Element El = MyZuluTools.GetElement(nodeLayer.TempLayer, nodeLayer.SListPaintNodeObjects.Keys[i]);
                    if (El != null)
                    {
                        ZuluLib.ElemStyle ES = GetBaseStyle((TypeLevelEnum)nodeLayer.itemMapLevel.TypeLevel);
                        ES.TextHeight = SizeUzl * FTextSize;
                        ES.FontColor = Color.FromArgb(0, FTextColor.B, FTextColor.G, FTextColor.R).ToArgb();
                        ES.TextAlignment = (int)ZuluLib.eTextAlign.eCenterLeft;
                        if (!nodeLayer.SListNodeTextObjects.ContainsValue(nodeLayer.SListPaintNodeObjects.Keys[i]))
                        {
                            DbMapMeasureScheme selectedMapNodeEntity =
                                session.Query<DbMapMeasureScheme>().Where(
                                    c =>
                                        c.MapId.Id == ItemMap.Id &&
                                        c.MapObjectId == nodeLayer.Layer.UserName + "_" +
                                        nodeLayer.SListPaintNodeObjects.Keys[i]).FirstOrDefault();
                            if (selectedMapNodeEntity != null && MeasureListTextParams.ContainsKey(selectedMapNodeEntity.MeasureSchemeId.Id))
                            {
                                var strings = MeasureListTextParams[selectedMapNodeEntity.MeasureSchemeId.Id].ToString().Split(new string[] { "\r\n" }, StringSplitOptions.None);
                                int stringCount = strings.Count();
                                int Id = nodeLayer.TempLayer.AddText(El.GetCenter().X + ES.TextHeight * stringCount * 0.65,
                                    El.GetCenter().Y, MeasureListTextParams[selectedMapNodeEntity.MeasureSchemeId.Id].ToString(), ES);
                                nodeLayer.SListNodeTextObjects.Add(Id, nodeLayer.SListPaintNodeObjects.Keys[i]);
                                MyZuluTools.GetElement(nodeLayer.TempLayer, Id).MoveToXY(El.GetCenter().X + ES.TextHeight * stringCount * 0.65,
                                    El.GetCenter().Y, false, false);
                            }
                        }
                        else
                        {
                            DbMapMeasureScheme selectedMapNodeEntity =
                                session.Query<DbMapMeasureScheme>().Where(
                                    c =>
                                        c.MapId.Id == ItemMap.Id &&
                                        c.MapObjectId == nodeLayer.Layer.UserName + "_" +
                                        nodeLayer.SListPaintNodeObjects.Keys[i]).FirstOrDefault();
                            if (selectedMapNodeEntity != null && MeasureListTextParams.ContainsKey(selectedMapNodeEntity.MeasureSchemeId.Id))
                            {
                                int? IDText = null;
                                if (nodeLayer.SListNodeTextObjects.Where((it) => it.Value == nodeLayer.SListPaintNodeObjects.Keys[i]).Count() > 0)
                                {
                                    IDText = nodeLayer.SListNodeTextObjects.Where((it) => it.Value == nodeLayer.SListPaintNodeObjects.Keys[i]).FirstOrDefault().Key;
                                }

                                if (IDText != null && nodeLayer.SListNodeTextObjects.ContainsKey((int)IDText))
                                {
                                    var strings = MeasureListTextParams[selectedMapNodeEntity.MeasureSchemeId.Id].ToString().Split(new string[] { "\r\n" }, StringSplitOptions.None);
                                    int stringCount = strings.Count();

                                    if (nodeLayer.TempLayer.Elements[(int)IDText] != null)
                                    {
                                        var Text = MyZuluTools.GetElement(nodeLayer.TempLayer, (int)IDText);
                                        if (!Text.ElemText.Equals(MeasureListTextParams[selectedMapNodeEntity.MeasureSchemeId.Id].ToString()))
                                        {
                                            Text.ElemText = MeasureListTextParams[selectedMapNodeEntity.MeasureSchemeId.Id].ToString();
                                            Text.MoveToXY(El.GetCenter().X + ES.TextHeight * stringCount * 0.65, El.GetCenter().Y, false, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void axZuluMap_OnMouseLeftDblClick(object sender, AxZuluOcx._DMapCtlEvents_OnMouseLeftDblClickEvent e)
        {
            WorkLayer WorkLayer = WorkLayers[Level];
            if (WorkLayer == null) return;

            double realX = e.realX;
            double realY = e.realY;
            // With no operation running, a double click reports the element under the cursor just
            // like a single click, including the flag redirection in View mode. During contour
            // editing it ends and commits the edit. Other operations ignore it.
            switch (FCurOp)
            {
                case CupOp.None:
                    {
                        if (MapMouseDoubleClick != null)
                        {
                            MapMouseEventArgs MEE = new MapMouseEventArgs { Button = MouseButtons.Left, X = e.x, Y = e.y };
                            long Id;
                            if (FMapMode == MapMode.Edit)
                            {
                                Id = WorkLayer.Layer.ElemIDByXY(realX, realY);
                            }
                            else
                            {
                                Id = WorkLayer.TempLayer.ElemIDByXY(realX, realY);
                                if (WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Node && WorkLayer.ElemFlagID == Id)
                                {
                                    Id = WorkLayer.IDObjectToFlag;
                                }
                                else if (WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme && WorkLayer.ElemFlagID == Id)
                                {
                                    Id = WorkLayer.IDObjectToFlag;
                                }
                            }
                            if (Id == -1)
                            {
                                MEE.MapObjectID = "";
                            }
                            else
                            {
                                MEE.MapObjectID = WorkLayer.Layer.UserName + "_" + Id.ToString();
                            }
                            MapMouseDoubleClick(this, MEE);
                        }
                    }
                    break;
                case CupOp.EditContour:
                    Cancel(true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The control's own current-element highlight is cleared on every change. blockUnselect
        /// lets exactly one change through and then resets.
        /// </summary>
        private void axZuluMap_CurIDChanged(object sender, System.EventArgs e)
        {
            if (blockUnselect)
            {
                blockUnselect = false;
                return;
            }
            axZuluMap.CurrentID = -1;
        }

        protected virtual void axZuluMap_OnMouseRightUp(object sender, AxZuluOcx._DMapCtlEvents_OnMouseRightUpEvent e)
        {
            WorkLayer WorkLayer = WorkLayers[Level];
            if (WorkLayer == null) return;

            double realX = e.realX;
            double realY = e.realY;
            // An idle right button up is reported as a click with Button Right. During contour
            // editing the end-edit menu opens at the cursor. A move in progress ignores it.
            if (FCurOp == CupOp.None)
            {
                if (MapMouseClick != null)
                {
                    MapMouseEventArgs MEE = new MapMouseEventArgs { Button = MouseButtons.Right, X = e.x, Y = e.y };
                    long Id;
                    if (FMapMode == MapMode.Edit)
                    {
                        Id = WorkLayer.Layer.ElemIDByXY(realX, realY);
                    }
                    else
                    {
                        Id = WorkLayer.TempLayer.ElemIDByXY(realX, realY);
                        if (WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Node && WorkLayer.ElemFlagID == Id)
                        {
                            Id = WorkLayer.IDObjectToFlag;
                        }
                        else if (WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme && WorkLayer.ElemFlagID == Id)
                        {
                            Id = WorkLayer.IDObjectToFlag;
                        }
                    }
                    if (Id == -1)
                    {
                        MEE.MapObjectID = "";
                    }
                    else
                    {
                        MEE.MapObjectID = WorkLayer.Layer.UserName + "_" + Id.ToString();
                    }
                    MapMouseClick(this, MEE);
                }
            }
            else if (FCurOp == CupOp.EditContour)
            {
                ConMenu.Show(axZuluMap, e.x, e.y);
            }
        }

        protected virtual void axZuluMap_OnMouseLeftUp(object sender, AxZuluOcx._DMapCtlEvents_OnMouseLeftUpEvent e)
        {
            WorkLayer WorkLayer = WorkLayers[Level];
            if (WorkLayer == null) return;

            double realX = e.realX;
            double realY = e.realY;
            switch (FCurOp)
            {
                case CupOp.None:
                    {
                        if (MapMouseClick != null)
                        {
                            MapMouseEventArgs MEE = new MapMouseEventArgs { Button = MouseButtons.Left, X = e.x, Y = e.y };
                            long Id;
                            if (FMapMode == MapMode.Edit)
                            {
                                Id = WorkLayer.Layer.ElemIDByXY(realX, realY);
                            }
                            else
                            {
                                Id = WorkLayer.TempLayer.ElemIDByXY(realX, realY);
                                if (WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Node && WorkLayer.ElemFlagID == Id)
                                {
                                    Id = WorkLayer.IDObjectToFlag;
                                }
                                else if (WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme && WorkLayer.ElemFlagID == Id)
                                {
                                    Id = WorkLayer.IDObjectToFlag;
                                }
                            }
                            // Nothing on the work level was hit, so the plain map layers are
                            // searched, except those whose name contains "ВЗЛЕТСП". The first hit
                            // is used. The MapObjectID assigned in the else branch is not set for
                            // such a hit.
                            if (Id == -1)
                            {

                                foreach (var level in GetMapLevels().Where(c => !c.Name.Contains("ВЗЛЕТСП")))
                                {
                                    // Map layer indices start at 1, so j runs from 1 through
                                    // Count.
                                    for (short j = 1; j < axZuluMap.Map.Layers.Count + 1; j++)
                                    {
                                        if (axZuluMap.Map.Layers[j].UserName == level.Name)
                                        {
                                            Id = axZuluMap.Map.Layers[j].ElemIDByXY(realX, realY);
                                            break;
                                        }
                                    }
                                    if (Id != -1)
                                    {
                                        break;
                                    }
                                }
                                if (Id == -1)
                                {
                                    MEE.MapObjectID = "";
                                }
                            }
                            else
                            {
                                MEE.MapObjectID = WorkLayer.Layer.UserName + "_" + Id.ToString();
                            }
                            MapMouseClick(this, MEE);
                        }
                    }
                    break;
                case CupOp.BeginMove:
                    if (WorkLayer.Layer.Elements.Count != -1)
                        throw new Exception("Доступ к элементам слоя не по ключу");
                    // A move is two clicks. This one records the grab offset from the element's
                    // centre and creates a drag copy. The next click (EndMove) places the real
                    // element.
                    ZuluLib.Element El = MyZuluTools.GetElement(WorkLayer.Layer, FEditID);
                    // For example, a click at (105, 210) on an element centred at (100, 200) gives
                    // FdX 5 and FdY 10. Later positions are the cursor minus this offset.
                    FdX = realX - El.GetCenter().X;
                    FdY = realY - El.GetCenter().Y;
                    FtempID = AddEditObject(El);
                    FCurOp = CupOp.EndMove;
                    break;
                case CupOp.EndMove:
                    {
                        if (WorkLayer.Layer.Elements.Count != -1)
                            throw new Exception("Доступ к элементам слоя не по ключу");
                        // The second click removes the drag copy, moves the source element by the
                        // same offset, reports the change and resets all move state to idle.
                        WorkLayer.EditLayer.DeleteElement(FtempID);
                        MyZuluTools.GetElement(WorkLayer.Layer, FEditID).MoveToXY(realX - FdX, realY - FdY, false, false);
                        OnUpdateObjectEvent(new UpdateObjectEventArgs { item = WorkLayer.itemMapLevel, IDObject = WorkLayer.Layer.UserName + "_" + FEditID.ToString() });
                        FCurOp = CupOp.None;
                        FtempID = -1;
                        FEditID = -1;
                    }
                    break;
                case CupOp.MovePoint:
                    if (WorkLayer.TempLayer.Elements.Count != -1)
                        throw new Exception("Доступ к элементам слоя не по ключу");
                    // Left button up ends a vertex drag as the mouse-move release does. The
                    // dragged contour goes into the source element, the marker moves, and the copy
                    // is deleted. FEditPoint - 1 turns the 1-based vertex into the marker index.
                    ZuluLib.Element El1 = MyZuluTools.GetElement(WorkLayer.EditLayer, FtempID);
                    ZuluLib.Contour Contour = El1.Contour;
                    El1 = MyZuluTools.GetElement(WorkLayer.Layer, FEditID);
                    El1.SetContour(Contour);
                    El1 = MyZuluTools.GetElement(WorkLayer.EditLayer, FListEditPoint[FEditPoint - 1]);
                    // The marker goes to the cursor minus the grab offset, the same formula the
                    // drag used to place the dragged vertex.
                    El1.MoveToXY(realX - FdX, realY - FdY, false, false);
                    WorkLayer.EditLayer.DeleteElement(FtempID);
                    FtempID = -1;
                    FEditPoint = -1;
                    FCurOp = CupOp.EditContour;
                    // Raised after FEditID is used in the ID, while it still holds the edited
                    // element.
                    OnUpdateObjectEvent(new UpdateObjectEventArgs { item = WorkLayer.itemMapLevel, IDObject = WorkLayer.Layer.UserName + "_" + FEditID.ToString() });
                    break;
                case CupOp.EditContour:
                    // Ctrl+click on a vertex deletes it, and Ctrl+click on an edge inserts a
                    // vertex there. A contour keeps at least 3 vertices.
                    if (e.state == ZuluOcx.eMouseState.eCtrlKey)
                    {
                        // GetContourInfo resolves the Ctrl+click to the nearest vertex or, failing
                        // that, the nearest edge point within tolerance. Null means nothing is
                        // near.
                        ContourInfo CInfo = GetContourInfo(MyZuluTools.GetElement(WorkLayer.Layer, FEditID).Contour, realX, realY);
                        if (CInfo != null && CInfo.isPoint)
                        {
                            ZuluLib.Element El2 = MyZuluTools.GetElement(WorkLayer.Layer, FEditID);
                            ZuluLib.Contour Contour1 = El2.Contour;
                            if (Contour1.NumTops > 3)
                            {
                                // Deletion builds a new contour from every vertex except TopNum.
                                // For example, 5 vertices without vertex 2 give vertices 1, 3, 4
                                // and 5, renumbered 1 to 4.
                                ZuluLib.Contour NewContour = (ZuluLib.Contour)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507071-0B01-11D2-B55D-444553540000")));

                                for (int i = 1; i <= Contour1.NumTops; i++)
                                {
                                    if (i != CInfo.TopNum)
                                    {
                                        NewContour.AddPoint(Contour1.GetX(i), Contour1.GetY(i));
                                    }
                                }
                                El2.SetContour(NewContour);
                                // FListEditPoint is indexed TopNum - 1 because contour vertices
                                // are 1-based. The marker list must stay in step with the vertex
                                // order.
                                WorkLayer.EditLayer.DeleteElement(FListEditPoint[CInfo.TopNum - 1]);
                                FListEditPoint.RemoveAt(CInfo.TopNum - 1);
                                OnUpdateObjectEvent(new UpdateObjectEventArgs { item = WorkLayer.itemMapLevel, IDObject = WorkLayer.Layer.UserName + "_" + FEditID.ToString() });
                            }
                        }

                        if (CInfo != null && !CInfo.isPoint)
                        {
                            ZuluLib.Element El2 = MyZuluTools.GetElement(WorkLayer.Layer, FEditID);
                            ZuluLib.Contour Contour1 = El2.Contour;
                            // InsertPoint at TopNum puts the new vertex where the edge's end
                            // vertex was and shifts that vertex and later ones up by one. For
                            // example, a click on edge 2→3 gives TopNum 3, and the new vertex
                            // becomes number 3.
                            Contour1.InsertPoint(CInfo.realX, CInfo.realY, CInfo.TopNum);
                            El2.SetContour(Contour1);

                            // The new marker is inserted at index TopNum - 1, so the markers stay
                            // in vertex order.
                            FListEditPoint.Insert(CInfo.TopNum - 1, AddEditPoint(CInfo.realX, CInfo.realY));

                            OnUpdateObjectEvent(new UpdateObjectEventArgs { item = WorkLayer.itemMapLevel, IDObject = WorkLayer.Layer.UserName + "_" + FEditID.ToString() });
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        private void axZuluMap_OnKeyPress(object sender, AxZuluOcx._DMapCtlEvents_OnKeyPressEvent e)
        {
            // Esc (27) undoes only the step in progress, such as a vertex drag. Enter (13)
            // finishes contour editing.
            if (e.keyAscii == 27)
            {
                if (FCurOp != CupOp.None)
                {
                    Cancel(false);
                }
            }
            else if (e.keyAscii == 13)
            {
                if (FCurOp == CupOp.EditContour)
                {
                    Cancel(true);
                }
            }
        }

        protected virtual void axZuluMap_OnMouseLeftDown(object sender, AxZuluOcx._DMapCtlEvents_OnMouseLeftDownEvent e)
        {
            // Presses matter only during contour editing. A press near a vertex starts a vertex
            // drag unless bit 8 is set; a press anywhere else does nothing.
            if (!WorkLayers.Exist(Level)) return;
            if (FCurOp == CupOp.EditContour)
            {
                ContourInfo CInfo = GetContourInfo(MyZuluTools.GetElement(WorkLayers[Level].Layer, FEditID).Contour, e.realX, e.realY);
                if (CInfo != null && CInfo.isPoint)
                {
                    if (WorkLayers[Level].Layer.Elements.Count != -1)
                        throw new Exception("Доступ к элементам слоя не по ключу");
                    // When bit 8 of the mouse state is set, the press does not start a drag. That
                    // combination is handled on button up.
                    if ((e.state & 8) != 8)
                    {
                        ZuluLib.Element El = MyZuluTools.GetElement(WorkLayers[Level].Layer, FEditID);
                        // The offset is taken from the vertex, not from the element centre. For
                        // example, a press at (51, 49) on vertex (50, 50) gives FdX 1 and FdY -1,
                        // so the vertex keeps the same position relative to the cursor.
                        FdX = e.realX - CInfo.realX;
                        FdY = e.realY - CInfo.realY;
                        FtempID = AddEditObject(El);
                        FEditPoint = CInfo.TopNum;
                        FCurOp = CupOp.MovePoint;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread because SynchronizingObject is the map control. AutoReset is false
        /// and every exit path calls Start, so passes never overlap and one runs about once per
        /// second. SelectObject calls it with (null, null). That call repaints every painted
        /// object, blinking or not, in its steady colour (forBlink = false).
        /// </summary>
        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Once StopModule or UnInitWork has set FStop, the pass returns without calling Start,
            // and the timer chain ends.
            if (FStop) return;
            WorkLayer WorkLayer = WorkLayers[Level];
            // While updates are suspended, in Edit mode, or with no current level, the pass only
            // re-arms the timer so blinking resumes later.
            if (WorkLayer == null || isUpdate || this.MapMode == MapMode.Edit)
            {
                timer.Start();
                return;
            }

            // Only the current level's painted objects are refreshed. Other levels keep the colour
            // they were last given.
            for (int i = 0; i < WorkLayer.SListPaintNodeObjects.Count; i++)
            {
                if (WorkLayer.SListPaintNodeObjects.Values[i].Blink || (sender == null && e == null))
                {
                    if (WorkLayer.TempLayer.Elements.Count != -1)
                        throw new Exception("Доступ к элементам слоя не по ключу");
                    ZuluLib.Element El = MyZuluTools.GetElement(WorkLayer.TempLayer, WorkLayer.SListPaintNodeObjects.Keys[i]);
                    if (El != null)
                    {
                        // The forced repaint uses the steady shade. The toggle at the end then
                        // sets forBlink to true, so the next tick shows the other shade.
                        if (sender == null && e == null)
                            forBlink = false;

                        int colorFont = GetColor(WorkLayer.SListPaintNodeObjects.Values[i].AlarmLevel, forBlink);
                        ZuluLib.ElemStyle Style = El.ElemStyle;
                        if (WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Node || WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme)
                        {
                            // A selected node or measure scheme keeps a black border so the
                            // selection stays visible while the fill blinks.
                            if (WorkLayer.Layer.Selection.ElementKeys.Find(WorkLayer.SListPaintNodeObjects.Keys[i]) > 0)
                            {
                                Style.PatColor = colorFont;
                                Style.BorderColor = System.Drawing.Color.Black.ToArgb();
                            }
                            else
                            {
                                Style.PatColor = colorFont;
                                Style.BorderColor = colorFont;
                            }
                        }
                        else
                        {
                            // Areas and squares blink only their fill; their border keeps the base
                            // style.
                            Style.PatColor = colorFont;
                        }
                        El.ElemStyle = Style;
                    }
                }
            }
            // Toggling after the pass makes blinking objects alternate between the two shades of
            // their alarm colour on each tick.
            forBlink = !forBlink;
            timer.Start();
        }

        private void formFindStreet_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The handler unhooks itself and drops the form, so FindStreet creates a new one next
            // time.
            formFindStreet.FormClosing -= new FormClosingEventHandler(formFindStreet_FormClosing);
            formFindStreet = null;
        }

        public bool OpenMap()
        {
            try
            {
                // The control's own context menu is turned off.
                axZuluMap.Map.ContextMenuAvailable = false;
                axZuluMap.BorderStyle = 0;
                // Assigning MapPath loads the map, and a non-empty MapName afterwards is taken as
                // success. Any exception returns false without raising OpenMapComplete or changing
                // the state.
                axZuluMap.MapPath = FConnectParams.FullFilePath;
                if (axZuluMap.MapName != "")
                {
                    FMapState = MapState.Open;
                    if (OpenMapComplete != null) { OpenMapComplete(this, new EventArgs()); }
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public void DataLoad()
        {
            // Only raises DataLoadComplete.
            if (DataLoadComplete != null) { DataLoadComplete(this, new EventArgs()); }
        }

        /// <summary>
        /// Binds a map level record to its map layer and opens the layer from FMapPath if the map
        /// does not contain it yet. It then creates the in-memory Temp and Edit layers and their
        /// symbols. Any failure shows a warning and leaves the level out of WorkLayers, so later
        /// lookups treat it as absent.
        /// </summary>
        public void AddWorkLevel(DbMapLevel itemMapLevel)
        {
            WorkLayer WorkLayer = new WorkLayer();
            WorkLayer.itemMapLevel = itemMapLevel;
            // If the map already holds a layer whose user name equals the level's MapObjectId,
            // that layer is reused. Layer indices are 1-based.
            for (short i = 1; i < axZuluMap.Map.Layers.Count + 1; i++)
            {
                if (axZuluMap.Map.Layers[i].UserName == itemMapLevel.MapObjectId)
                {
                    WorkLayer.Layer = axZuluMap.Map.Layers[i];
                    break;
                }
            }
            if (WorkLayer.Layer == null)
            {
                 try
                 {
                    // Open, add and save failures are swallowed. Layer is then left null, so the
                    // warning below is shown.
                    ZuluLib.Layer L = (ZuluLib.Layer)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507025-0B01-11D2-B55D-444553540000")));
                    L.Open(FMapPath + itemMapLevel.MapObjectId);
                    axZuluMap.Map.Layers.Add(L);
                    // Saved right after adding so the map file keeps the newly attached layer.
                    SaveMap();

                    for (short i = 1; i < axZuluMap.Map.Layers.Count + 1; i++)
                    {
                        if (axZuluMap.Map.Layers[i].UserName == itemMapLevel.MapObjectId)
                        {
                            WorkLayer.Layer = axZuluMap.Map.Layers[i];
                            break;
                        }
                    }
                 }
                 catch
                 {

                 }
            }
            if (WorkLayer.Layer == null)
            {
                XtraMessageBox.Show(axZuluMap, "Не найден слой '" + itemMapLevel.MapObjectId + "'.", VspFormManager.AppCaptionName, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            // The source layer is hidden in View mode, as the MapMode setter does for existing
            // layers.
            if (FMapMode == MapMode.View)
            {
                WorkLayer.Layer.Visible = false;
            }
            else
            {
                WorkLayer.Layer.Visible = true;
            }

            // Temp and Edit are in-memory layers named after the source layer's user name plus
            // "Temp" or "Edit". SaveMap keeps them out of the map file.
            WorkLayer.TempLayer = CreateTempLayer(WorkLayer.Layer);
            if (WorkLayer.TempLayer == null)
            {
                XtraMessageBox.Show(axZuluMap, "Не удалось создать временный слой '" + itemMapLevel.MapObjectId + "Temp'.", VspFormManager.AppCaptionName, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            if (itemMapLevel.TypeLevel == (int)TypeLevelEnum.Node)
            {
                // Node and measure-scheme layers get a flag symbol on their temp layer, and
                // AddFlag places it by SymbolFlagID.
                WorkLayer.SymbolFlagID = CreateFlagSymbol(WorkLayer.TempLayer);
                if (WorkLayer.SymbolFlagID == -1)
                {
                    XtraMessageBox.Show(axZuluMap, "Ошибка при создании флага - символа.", VspFormManager.AppCaptionName, MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }
            }
            if (itemMapLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme)
            {
                WorkLayer.SymbolFlagID = CreateFlagSymbol(WorkLayer.TempLayer);
                if (WorkLayer.SymbolFlagID == -1)
                {
                    XtraMessageBox.Show(axZuluMap, "Ошибка при создании флага - символа.", VspFormManager.AppCaptionName, MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }
            }
            WorkLayer.EditLayer = CreateEditLayer(WorkLayer.Layer);
            if (WorkLayer.EditLayer == null)
            {
                XtraMessageBox.Show(axZuluMap, "Не удалось создать временный слой '" + itemMapLevel.MapObjectId + "Edit'.", VspFormManager.AppCaptionName, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }
            // The vertex-marker symbol is stored on the edit layer, where AddEditPoint places it.
            WorkLayer.SymbolEditPointID = CreateTempPointSymbol(WorkLayer.EditLayer);
            if (WorkLayer.SymbolEditPointID == -1)
            {
                XtraMessageBox.Show(axZuluMap, "Ошибка при создании точки - символа", VspFormManager.AppCaptionName, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            // The layer is listed only after every step above has succeeded, so each listed entry
            // has its source, Temp and Edit layers.
            WorkLayers.Add(WorkLayer);
            if (itemMapLevel.TypeLevel == (int)TypeLevelEnum.Square && FMapMode == MapMode.View)
            {
                if (FMapObjectParams.SquareHeight != 0)
                {
                    AddSquares();
                }
            }
            if (AddWorkLevelEvent != null) { AddWorkLevelEvent(this, new WorkLevelEventArgs { item = itemMapLevel }); }
        }

        /// <summary>
        /// If the current level is removed, LevelInvert = 0 selects the last remaining layer.
        /// Otherwise the same layer is reselected at its new index. When no square layer remains,
        /// the square parameters are zeroed and committed.
        /// </summary>
        public void RemoveWorkLevel(DbMapLevel itemMapLevel)
        {
            WorkLayer WorkLayer = WorkLayers.FirstOrDefault(it => it.itemMapLevel == itemMapLevel);
            // The current layer is captured before removal so it can be reselected at its new
            // index.
            WorkLayer workLayerCurrent = WorkLayers[Level];
            if (WorkLayer != null)
            {
                bool bLevel = false;
                if (WorkLayer == workLayerCurrent)
                {
                    if (FCurOp != CupOp.None)
                    {
                        Cancel(true);
                    }
                    bLevel = true;
                }
                // Only the temp layer is taken off the map. The source layer stays loaded.
                axZuluMap.Map.Layers.Remove(WorkLayer.TempLayer);
                WorkLayers.Remove(WorkLayer);

                if (bLevel)
                {
                    LevelInvert = 0;
                }
                else
                {
                    // IndexOf returns the surviving layer's new position, which is one lower when
                    // an earlier layer was removed. Setting Level also redraws the layer views.
                    Level = WorkLayers.IndexOf(workLayerCurrent);
                }

                if (WorkLayers.GetSquareLayer() == null)
                {
                    FMapObjectParams.SquareXmin = 0;
                    FMapObjectParams.SquareXmax = 0;
                    FMapObjectParams.SquareYmin = 0;
                    FMapObjectParams.SquareYmax = 0;
                    FMapObjectParams.SquareWidth = 0;
                    FMapObjectParams.SquareHeight = 0;
                    ItemMap.MapObjectParams = FMapObjectParams.ToString();
                    session.CommitChanges();
                }
                if (RemoveWorkLevelEvent != null) { RemoveWorkLevelEvent(this, new WorkLevelEventArgs { item = itemMapLevel }); }
            }
        }

        /// <summary>
        /// Handlers are attached only after all levels are added. The timer is created here, so
        /// StopModule and UnInitWork assume InitWork has run.
        /// </summary>
        public bool InitWork()
        {
            FStop = false;

            // Every DbMapLevel of this map becomes a work layer in query order. A level whose
            // layer cannot be found or prepared is skipped after a warning.
            var items = session.Query<DbMapLevel>().Where(c => c.MapId.Id == ItemMap.Id).ToArray();
            for (int i = 0; i < items.Length; i++)
            {
                AddWorkLevel(items[i]);
            }

            axZuluMap.OnMouseMove += new AxZuluOcx._DMapCtlEvents_OnMouseMoveEventHandler(axZuluMap_OnMouseMove);
            axZuluMap.OnMouseLeftUp += new AxZuluOcx._DMapCtlEvents_OnMouseLeftUpEventHandler(axZuluMap_OnMouseLeftUp);
            axZuluMap.OnMouseRightUp += new AxZuluOcx._DMapCtlEvents_OnMouseRightUpEventHandler(axZuluMap_OnMouseRightUp);
            axZuluMap.OnMouseLeftDown += new AxZuluOcx._DMapCtlEvents_OnMouseLeftDownEventHandler(axZuluMap_OnMouseLeftDown);
            axZuluMap.OnKeyPress += new AxZuluOcx._DMapCtlEvents_OnKeyPressEventHandler(axZuluMap_OnKeyPress);
            axZuluMap.CurIDChanged += new System.EventHandler(axZuluMap_CurIDChanged);
            axZuluMap.OnMouseLeftDblClick += new AxZuluOcx._DMapCtlEvents_OnMouseLeftDblClickEventHandler(axZuluMap_OnMouseLeftDblClick);

            // One-shot one-second timer. timer_Elapsed re-arms it itself.
            timer = new System.Timers.Timer(1000);
            timer.AutoReset = false;
            timer.SynchronizingObject = axZuluMap;

            timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
            timer.Start();

            FisInitWork = true;

            InitTable();

            FMapState = MapState.Init;
            return true;
        }

        public bool AddLevel_old(string Name)
        {
            // The *_old methods only edit the stored layer-name list; no map layer is opened or
            // created.
            FMapObjectParams.ListLayerName.Add(Name);
            return true;
        }

        public bool InsertLevel_old(int Index, string Name)
        {
            FMapObjectParams.ListLayerName.Insert(Index, Name);
            return true;
        }

        public bool RemoveLevel_old(int Index)
        {
            // An index at or past the end returns false instead of removing anything.
            if (Index < FMapObjectParams.ListLayerName.Count)
            {
                FMapObjectParams.ListLayerName.RemoveAt(Index);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Re-draws every node and measure-scheme element as a 90-point circle (4° step) of
        /// diameter SizeUzl around its current centre.
        /// </summary>
        public virtual void UpdateUzlSize()
        {
            WorkLayer WorkLayer = WorkLayers.GetNodeLayer();
            if (WorkLayer != null)
            {
                ZuluLib.IZEnumElements EnumElements = WorkLayer.Layer.EnumElements();
                EnumElements.MoveFirst();
                // The radius and the circle-point offsets are computed once per layer and added to
                // each element's centre. For example, SizeUzl 20 gives radius 10, so the first
                // point is (cx + 10, cy).
                double Rx = ((double)SizeUzl / 2);
                double Waa = 2 * Math.PI;
                double Step = 4 * (Waa / 360);
                List<double> X = new List<double>();
                List<double> Y = new List<double>();
                for (double j = 0; j < Waa; j += Step)
                {
                    X.Add(Rx * Math.Cos(j));
                    Y.Add(Rx * Math.Sin(j));
                }
                while (!EnumElements.IsEOF())
                {
                    // Each element is reshaped in place. Only its centre survives; any earlier
                    // shape is replaced by the circle.
                    ZuluLib.Element El = MyZuluTools.GetElement(WorkLayer.Layer, EnumElements.ElemID);
                    ZuluLib.ZPoint ZPoint = El.GetCenter();

                    ZuluLib.Contour Contour = (ZuluLib.Contour)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507071-0B01-11D2-B55D-444553540000")));

                    for (int i = 0; i < X.Count; i++)
                    {
                        double x = X[i] + ZPoint.X;
                        double y = Y[i] + ZPoint.Y;
                        Contour.AddPoint(x, y);
                    }
                    El.SetContour(Contour);
                    EnumElements.MoveNext();
                }
            }
            // Measure schemes get the same treatment on their own layer.
            WorkLayer = WorkLayers.GetMeasureSchemeLayer();
            if (WorkLayer != null)
            {
                ZuluLib.IZEnumElements EnumElements = WorkLayer.Layer.EnumElements();
                EnumElements.MoveFirst();
                double Rx = ((double)SizeUzl / 2);
                double Waa = 2 * Math.PI;
                double Step = 4 * (Waa / 360);
                List<double> X = new List<double>();
                List<double> Y = new List<double>();
                for (double j = 0; j < Waa; j += Step)
                {
                    X.Add(Rx * Math.Cos(j));
                    Y.Add(Rx * Math.Sin(j));
                }
                while (!EnumElements.IsEOF())
                {
                    ZuluLib.Element El = MyZuluTools.GetElement(WorkLayer.Layer, EnumElements.ElemID);
                    ZuluLib.ZPoint ZPoint = El.GetCenter();

                    ZuluLib.Contour Contour = (ZuluLib.Contour)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507071-0B01-11D2-B55D-444553540000")));

                    for (int i = 0; i < X.Count; i++)
                    {
                        double x = X[i] + ZPoint.X;
                        double y = Y[i] + ZPoint.Y;
                        Contour.AddPoint(x, y);
                    }
                    El.SetContour(Contour);
                    EnumElements.MoveNext();
                }
            }
        }

        /// <summary>
        /// Adds a circle of diameter SizeUzl at the given screen point to the node or
        /// measure-scheme layer. It returns the new object ID, or null on failure or when the layer
        /// is missing.
        /// </summary>
        public virtual string AddUzl(int X, int Y, TypeLevelEnum type, DevExpress.Xpo.XPBaseObject dbObject)
        {
            WorkLayer WorkLayer = null;
            if (type == TypeLevelEnum.Node)
            {
                WorkLayer = WorkLayers.GetNodeLayer();
            }
            else
            {
                WorkLayer = WorkLayers.GetMeasureSchemeLayer();
            }
            if (WorkLayer == null) return null;
            try
            {
                // The new circle gets an opaque mono fill in a fixed colour and a solid border of
                // width 2, independent of GetBaseStyle.
                ZuluLib.ElemStyle Style = (ZuluLib.ElemStyle)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507096-0B01-11D2-B55D-444553540000")));
                Style.FillStyle = (int)ZuluLib.eElemFill.eFillMono;
                Style.PatColor = 12632256;
                Style.LineStyle = (short)ZuluLib.eElemLine.eLineSolid;
                Style.BorderWidth = 2;
                Style.Transparency = 0;

                ZuluLib.Contour Contour = (ZuluLib.Contour)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507071-0B01-11D2-B55D-444553540000")));

                // The view converts the Y argument to world X and the X argument to world Y, the
                // same pairing as in FindObjectsByPoint and AddArea.
                double WorldX = axZuluMap.Map.Views.Active.GetRealX(Y);
                double WorldY = axZuluMap.Map.Views.Active.GetRealY(X);

                double Rx = ((double)SizeUzl / 2);
                double Waa = 2 * Math.PI;
                double Step = 4 * (Waa / 360);
                for (double i = 0; i < Waa; i += Step)
                {
                    double x = Rx * Math.Cos(i) + WorldX;
                    double y = Rx * Math.Sin(i) + WorldY;
                    Contour.AddPoint(x, y);
                }
                // The circle is written to the source layer, not the temp copy, so in View mode it
                // appears only after AddPaintObject copies it.
                int NewID = WorkLayer.Layer.AddContour(Contour, Style, (int)ZuluLib.eElemIndexCoordSys.eElemIndexCoordSysNone, (int)ZuluLib.eElemIndexCoordSys.eElemIndexCoordSysNone);
                if (NewID != -1)
                {
                    return WorkLayer.Layer.UserName + "_" + NewID.ToString();
                }
                return null;
            }
            catch (Exception E)
            {
                // Errors are shown to the user and reported as null.
                XtraMessageBox.Show(Control, E.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        public void SetLevelVisible(int Level, bool Value)
        {
            // Only the source layer is toggled. Temp-layer visibility follows Level and MapMode.
            if (!WorkLayers.Exist(Level)) return;
            WorkLayers[Level].Layer.Visible = Value;
        }

        public bool GetLevelVisible(int Level)
        {
            if (!WorkLayers.Exist(Level)) return false;
            return WorkLayers[Level].Layer.Visible;
        }

        /// <summary>
        /// Moves one level deeper, stopping at the last layer. With no valid level, it zooms to the
        /// area and selects the last layer.
        /// </summary>
        public virtual void ZoomUp()
        {
            if (!WorkLayers.Exist(Level))
            {
                ZoomToArea();
                LevelInvert = 0;
            }
            else
            {
                if (Level + 2 < WorkLayers.Count)
                {
                    Level++;
                    return;
                }
                if (Level + 1 < WorkLayers.Count)
                {
                    Level++;
                    return;
                }
            }
        }

        /// <summary>
        /// Xmax == 0 means no stored area, so the whole map extent is shown.
        /// </summary>
        public virtual void ZoomToArea()
        {
            if (FMapObjectParams.Xmax == 0)
            {
                axZuluMap.DrawInMapExtents();
                return;
            }

            // The stored area becomes a four-corner contour whose extents the control fits into
            // the view.
            ZuluLib.Contour Contour = (ZuluLib.Contour)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507071-0B01-11D2-B55D-444553540000")));
            Contour.AddPoint(FMapObjectParams.Xmax, FMapObjectParams.Ymin);
            Contour.AddPoint(FMapObjectParams.Xmax, FMapObjectParams.Ymax);
            Contour.AddPoint(FMapObjectParams.Xmin, FMapObjectParams.Ymax);
            Contour.AddPoint(FMapObjectParams.Xmin, FMapObjectParams.Ymin);

            axZuluMap.DrawInContourExtents(Contour);
        }

        public bool ZoomToObject(string ID)
        {
            WorkLayer WorkLayer;
            long IDObject;
            if (GetLocalID(ID, out WorkLayer, out IDObject))
            {
                try
                {
                    // In View mode grid cells exist only in the temp layer, so squares zoom on the
                    // temp element and other types on the source element.
                    if (WorkLayer.itemMapLevel.TypeLevel != (int)TypeLevelEnum.Square)
                        axZuluMap.DrawInElementExtents(WorkLayer.Layer, (int)IDObject);
                    else
                        axZuluMap.DrawInElementExtents(WorkLayer.TempLayer, (int)IDObject);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        public virtual bool ZoomToObject(string ID, double Scale)
        {
            WorkLayer WorkLayer = null;
            long IDObject;
            if (GetLocalID(ID, out WorkLayer, out IDObject))
            {
                if (WorkLayer.Layer.Elements.Count != -1)
                    throw new Exception("Доступ к элементам слоя не по ключу");
                try
                {
                    ZuluLib.Element El = MyZuluTools.GetElement(WorkLayer.Layer, (int)IDObject);
                    // The rectangle is sized from the element's area and Scale and shaped like the
                    // control; GetGontourForScale shows the arithmetic.
                    ZuluLib.Contour Contour = GetGontourForScale(El, Scale);

                    axZuluMap.DrawInContourExtents(Contour);
                    if (FMapMode == MapMode.View)
                    {
                        // In View mode, zooming to a node or measure scheme also makes its level
                        // current, which shows its temp layer and makes it active.
                        if (WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Node || WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme)
                        {
                            Level = WorkLayers.IndexOf(WorkLayer);
                        }
                    }

                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Zooms to the square that contains the node's centre, or to the node itself at scale 3000
        /// when no square holds it. It then marks the node with the flag.
        /// </summary>
        public virtual bool ZoomToSq(string ID)
        {
            WorkLayer WorkLayer;
            long IDObject;
            if (GetLocalID(ID, out WorkLayer, out IDObject))
            {
                if (WorkLayer.itemMapLevel.TypeLevel != (int)TypeLevelEnum.Node && WorkLayer.itemMapLevel.TypeLevel != (int)TypeLevelEnum.MeasureScheme)
                    return false;
                if (WorkLayer.Layer.Elements.Count != -1)
                    throw new Exception("Доступ к элементам слоя не по ключу");
                try
                {
                    ZuluLib.Element El = MyZuluTools.GetElement(WorkLayer.Layer, (int)IDObject);
                    int SqID = -1;
                    WorkLayer squareLayer = WorkLayers.GetSquareLayer();
                    if (squareLayer != null)
                    {
                        SqID = squareLayer.TempLayer.ElemIDByXY(El.GetCenter().X, El.GetCenter().Y);
                    }
                    if (SqID != -1)
                    {
                        // Level 0 is set in both branches. Its ClearSelectobject removes any old
                        // flag before AddFlag places the new one.
                        Level = 0;
                        axZuluMap.DrawInElementExtents(squareLayer.TempLayer, SqID);
                        axZuluMap.MapX = El.GetCenter().X;
                        axZuluMap.MapY = El.GetCenter().Y;
 
                    }
                    else
                    {
                        Level = 0;
                        ZoomToObject(ID, 3000);
                    }
                    AddFlag((int)IDObject);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// An edit on this element is cancelled first so no markers remain pointing at a deleted
        /// key. Returns true only when DeleteElement returns 0.
        /// </summary>
        public bool DeleteMapObject(string anObjectID, XPBaseObject dbObject = null)
        {
            WorkLayer WorkLayer = null;
            long Id;
            if (GetLocalID(anObjectID, out WorkLayer, out Id))
            {
                // An edit is cancelled only when it is on the current level and concerns this very
                // element; other operations keep running.
                if (WorkLayers.IndexOf(WorkLayer) == Level && FCurOp != CupOp.None)
                {
                    if (FEditID == Id)
                    {
                        Cancel(true);
                    }
                }
                if (WorkLayer.Layer.Elements.Count != -1)
                    throw new Exception("Доступ к элементам слоя не по ключу");
                try
                {
                    // A return of 0 from DeleteElement counts as success; any other code, or an
                    // exception, gives false.
                    return WorkLayer.Layer.DeleteElement((int)Id) == 0;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Starts a move without a first click. The offset is zero, so the element's copy is
        /// aligned to the cursor from the first mouse move.
        /// </summary>
        public void MoveMapObject(string ID, XPBaseObject dbObject = null)
        {
            WorkLayer WorkLayer;
            long Id;
            if (GetLocalID(ID, out WorkLayer, out Id))
            {
                FEditID = (int)Id;
                if (Level != WorkLayers.IndexOf(WorkLayer))
                {
                    Level = WorkLayers.IndexOf(WorkLayer);
                }
                if (WorkLayer.Layer.Elements.Count != -1)
                    throw new Exception("Доступ к элементам слоя не по ключу");
                try
                {
                    ZuluLib.Element El = MyZuluTools.GetElement(WorkLayer.Layer, FEditID);
                    FdX = 0;
                    FdY = 0;
                    FtempID = AddEditObject(El);
                }
                catch
                {
                    return;
                }
                // EndMove is entered directly, skipping BeginMove, so the next left click drops
                // the element.
                FCurOp = CupOp.EndMove;
            }
        }

        /// <summary>
        /// Builds the grid of squares. In Edit mode the cell size is the current view's extent, and
        /// the cells are written permanently into the square layer with a cancellable progress
        /// form. In Main mode the grid is rebuilt in the temp layer from the saved Square* bounds
        /// and cell size, and each cell is registered as a paint object. For example, bounds 10000
        /// wide with a 2500-wide view give IkX = 4 and Xs = 2500.
        /// </summary>
        public virtual void AddSquares()
        {
            WorkLayer WorkLayer = WorkLayers.GetSquareLayer();
            if (WorkLayer == null) return;
            FormPrBar FormPrBar = null;
            try
            {
                double IkX;
                double IkY;

                ZuluLib.ZRectangle Rect = null;
                ZuluLib.ZRectangle ViewRect = (ZuluLib.ZRectangle)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("125070E7-0B01-11D2-B55D-444553540000")));

                if (FMapMode == MapMode.Edit)
                {
                    FormPrBar = new FormPrBar();
                    // Sequential write mode brackets the bulk AddContour calls, and the finally
                    // block always finishes it.
                    WorkLayer.Layer.StartSequentialWriteMode();

                    if (FMapObjectParams.Xmax == 0)
                    {
                        // Without a stored area, the map's full bounds are used. Whichever bounds
                        // are chosen are saved as Square*, so View mode can rebuild the same grid.
                        Rect = axZuluMap.Map.GetBoundsRectangle();
                    }
                    else
                    {
                        Rect = (ZuluLib.ZRectangle)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("125070E7-0B01-11D2-B55D-444553540000")));
                        Rect.SetRectangle(FMapObjectParams.Xmin, FMapObjectParams.Ymin, FMapObjectParams.Xmax, FMapObjectParams.Ymax);
                    }

                    FMapObjectParams.SquareXmin = Rect.Xmin;
                    FMapObjectParams.SquareXmax = Rect.Xmax;
                    FMapObjectParams.SquareYmin = Rect.Ymin;
                    FMapObjectParams.SquareYmax = Rect.Ymax;
                }
                else
                {
                    if (FMapObjectParams.SquareXmax == 0)
                    {
                        // View mode prefers the saved Square* bounds and falls back to the map
                        // bounds when none are stored.
                        Rect = axZuluMap.Map.GetBoundsRectangle();
                    }
                    else
                    {
                        Rect = (ZuluLib.ZRectangle)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("125070E7-0B01-11D2-B55D-444553540000")));
                        Rect.SetRectangle(FMapObjectParams.SquareXmin, FMapObjectParams.SquareYmin, FMapObjectParams.SquareXmax, FMapObjectParams.SquareYmax);
                    }
                }
                if (FMapMode == MapMode.Edit)
                {
                    MyZuluTools.GetViewBoundsRectangle(axZuluMap, ref ViewRect);
                    // IkX and IkY are the numbers of cells across the bounds, which may be
                    // fractional.
                    IkX = (Rect.Xmax - Rect.Xmin) / (ViewRect.Xmax - ViewRect.Xmin);
                    IkY = (Rect.Ymax - Rect.Ymin) / (ViewRect.Ymax - ViewRect.Ymin);
                    // The current view's width and height are stored as the cell size for later
                    // View-mode rebuilds.
                    FMapObjectParams.SquareWidth = ViewRect.Xmax - ViewRect.Xmin;
                    FMapObjectParams.SquareHeight = ViewRect.Ymax - ViewRect.Ymin;
                }
                else if (FMapObjectParams.SquareWidth == 0 || FMapObjectParams.SquareHeight == 0)
                {
                    MyZuluTools.GetViewBoundsRectangle(axZuluMap, ref ViewRect);
                    IkX = (Rect.Xmax - Rect.Xmin) / (ViewRect.Xmax - ViewRect.Xmin);
                    IkY = (Rect.Ymax - Rect.Ymin) / (ViewRect.Ymax - ViewRect.Ymin);
                }
                else
                {
                    // Main mode divides by the stored SquareWidth and SquareHeight when both are
                    // set; otherwise the current view's extent is the cell size, as in Edit mode.
                    IkX = (Rect.Xmax - Rect.Xmin) / FMapObjectParams.SquareWidth;
                    IkY = (Rect.Ymax - Rect.Ymin) / FMapObjectParams.SquareHeight;
                }
                if (FMapMode == MapMode.Edit)
                {
                    FormPrBar.Text = "Создание сетки...";
                    FormPrBar.MinValue = 0;
                    // The progress maximum rounds each count down and adds one. For example, IkX
                    // 4.3 and IkY 2 give 5 * 3 = 15.
                    FormPrBar.MaxValue = ((int)IkX + 1) * ((int)IkY + 1);
                    FormPrBar.Show(axZuluMap);
                }

                // Xs and Ys come back to the cell width and height: the span divided by the cell
                // count.
                double Xs = (Rect.Xmax - Rect.Xmin) / IkX;
                double Ys = (Rect.Ymax - Rect.Ymin) / IkY;

                ZuluLib.ElemStyle Style = (ZuluLib.ElemStyle)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507096-0B01-11D2-B55D-444553540000")));
                int colorFont = GetColor(0, false);
                // Cells use the level-0 alarm colour, border colour 0 with style 0 and width 1,
                // transparency 30, and a transparent fill in both modes.
                Style.PatColor = colorFont;
                Style.BorderColor = 0;
                Style.BorderStyle = 0;
                Style.BorderWidth = 1;
                if (FMapMode == MapMode.Edit)
                {
                    Style.FillStyle = (int)ZuluLib.eElemFill.eFillTransparent;
                }
                else
                {
                    Style.FillStyle = (int)ZuluLib.eElemFill.eFillTransparent;

                    // The temp layer is detached while cells are added and re-attached in finally,
                    // which runs even if an exception occurs.
                    axZuluMap.Map.Layers.Remove(WorkLayer.TempLayer);
                    WorkLayer.Layer.StartSequentialWriteMode();
                }
                Style.Transparency = 30;

                int k = 0;
                // The loop runs while the cell's start is below the max, so the last column or row
                // may extend past the bounds to cover a fractional remainder.
                for (double i = Rect.Xmin; i < Rect.Xmax; i += Xs)
                {
                    for (double j = Rect.Ymin; j < Rect.Ymax; j += Ys)
                    {
                        ZuluLib.Contour Contour = (ZuluLib.Contour)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507071-0B01-11D2-B55D-444553540000")));
                        Contour.AddPoint(i, j);
                        Contour.AddPoint(i + Xs, j);
                        Contour.AddPoint(i + Xs, j + Ys);
                        Contour.AddPoint(i, j + Ys);

                        if (FMapMode == MapMode.Edit)
                        {
                            WorkLayer.Layer.AddContour(Contour, Style, (int)ZuluLib.eElemIndexCoordSys.eElemIndexCoordSysNone, (int)ZuluLib.eElemIndexCoordSys.eElemIndexCoordSysNone);
                        }
                        else
                        {
                            int id =
                                WorkLayer.TempLayer.AddContour(Contour, Style,
                                    (int) ZuluLib.eElemIndexCoordSys.eElemIndexCoordSysNone,
                                    (int) ZuluLib.eElemIndexCoordSys.eElemIndexCoordSysNone);
                            // Each View-mode cell is registered with alarm level
                            // MyColor.CountLevel and no blink. SetNormalView, SetObjectColor and
                            // the timer then treat it like any painted element.
                            WorkLayer.SListPaintNodeObjects.Add(id,
                                new MapPaintObject(id, MyColor.CountLevel, false));
                        }
                        if (FMapMode == MapMode.Edit)
                        {
                            k++;
                            FormPrBar.Value = k;
                            // Cancelling returns at once. The finally block still finishes writing
                            // and then wipes the partial grid.
                            if (FormPrBar.cancel)
                                return;
                        }
                    }
                }



            }
            finally
            {
                // On cancel in Edit mode, squares already written are wiped by RemoveSquares,
                // which also zeroes the saved square parameters.
                if (FMapMode == MapMode.Edit)
                {
                    FormPrBar.CloseNow();
                    WorkLayer.Layer.FinishSequentialWriteMode();
                    if (FormPrBar.cancel)
                        RemoveSquares();
                    // The view is redrawn after a cancel as well, so the wiped grid disappears
                    // from the screen.
                    axZuluMap.Redraw();
                }
                else
                {
                    WorkLayer.Layer.FinishSequentialWriteMode();
                    axZuluMap.Map.Layers.Add(WorkLayer.TempLayer);
                }
            }
        }

        public bool RemoveSquares()
        {
            WorkLayer WorkLayer = WorkLayers.GetSquareLayer();
            if (WorkLayer == null) return false;

            // LayerEmpty is applied to the square source layer by name, which clears every cell
            // written in Edit mode. Its result becomes the return value.
            ZuluLib.ZuluTools zT = (ZuluLib.ZuluTools)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("1250709A-0B01-11D2-B55D-444553540000")));
            bool Result = zT.LayerEmpty(WorkLayer.Layer.Name);

            FMapObjectParams.SquareXmin = 0;
            FMapObjectParams.SquareXmax = 0;
            FMapObjectParams.SquareYmin = 0;
            FMapObjectParams.SquareYmax = 0;
            FMapObjectParams.SquareWidth = 0;
            FMapObjectParams.SquareHeight = 0;

            ItemMap.MapObjectParams = FMapObjectParams.ToString();
            // The zeroed square parameters are saved to the map record and committed, so View mode
            // no longer rebuilds the grid.
            session.CommitChanges();

            axZuluMap.Redraw();
            return Result;
        }

        /// <summary>
        /// Copies the listed elements into their temp layers under the same keys. A copy is kept
        /// only when its key matches the source key, so one key addresses both layers. Existing
        /// flags are removed before copying and put back afterwards.
        /// </summary>
        public bool AddPaintObjects(string[] IDs, TypeGroup typeGroup, XPBaseObject dbObject = null)
        {
            var items = new List<MapObject>();
            for (int i = 0; i < IDs.Length; i++)
            {
                MapObject item = new MapObject();

                // IDs that do not resolve to a work layer are skipped without notice.
                if (GetLocalID(IDs[i], out item.WorkLayer, out item.IDObject))
                {
                    items.Add(item);
                }
            }

            WorkLayer WorkLayer = WorkLayers.GetNodeLayer();
            bool bNodeFlag = false;
            if (WorkLayer != null && WorkLayer.ElemFlagID != -1 && WorkLayer.IDObjectToFlag != -1)
            {
                bNodeFlag = true;
            }
            int NodeID = -1;
            if (bNodeFlag)
            {
                NodeID = WorkLayer.IDObjectToFlag;
                RemoveFlag();
            }

            var measureSchemeLayer = WorkLayers.GetMeasureSchemeLayer();
            bool bMeasureSchemeFlag = false;
            if (measureSchemeLayer != null && measureSchemeLayer.ElemFlagID != -1 && measureSchemeLayer.IDObjectToFlag != -1)
            {
                bMeasureSchemeFlag = true;
            }
            int MeasureScheme = -1;
            if (bMeasureSchemeFlag)
            {
                MeasureScheme = measureSchemeLayer.IDObjectToFlag;
                RemoveFlag();
            }

            var wl = items.GroupBy(it => it.WorkLayer).ToArray();
            for (int i = 0; i < wl.Length; i++)
            {
                if (wl[i].Key.Layer.Elements.Count != -1)
                    throw new Exception("Доступ к элементам слоя не по ключу");
                var enumElem = wl[i].Key.Layer.EnumElements();

                // The wanted keys of one layer go into a dictionary, so the single enumeration
                // pass checks each element in constant time. Distinct drops duplicate IDs.
                Dictionary<long, long> dict = wl[i].Select(it => it.IDObject).Distinct().ToDictionary(it => it, it => it);

                enumElem.MoveFirst();

                while (!enumElem.IsEOF())
                {
                    if (dict.ContainsKey(enumElem.ElemID))
                    {
                        // The enumerator's current element is copied to the temp layer with the
                        // requested key.
                        int elemTempID = wl[i].Key.TempLayer.AddEnumElement(enumElem, enumElem.ElemID, 0);
                        if (elemTempID != -1 && elemTempID == enumElem.ElemID)
                        {
                            var ElemTemp = MyZuluTools.GetElement(wl[i].Key.TempLayer, elemTempID);

                            var ElemTempStyle = ElemTemp.ElemStyle;
                            int colorFont = GetColor(0, false);
                            // Nodes and measure schemes take the base colour on their border, and
                            // areas and squares take it on their fill.
                            if (wl[i].Key.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Node || wl[i].Key.itemMapLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme)
                            {
                                ElemTempStyle.BorderColor = colorFont;
                            }
                            else
                            {
                                ElemTempStyle.PatColor = colorFont;
                            }
                            
                            ElemTemp.ElemStyle = ElemTempStyle;

                            // An element that was painted before keeps its stored alarm level and
                            // blink state.
                            if (!wl[i].Key.SListPaintNodeObjects.ContainsKey(elemTempID))
                            {
                                wl[i].Key.SListPaintNodeObjects.Add(elemTempID, new MapPaintObject(elemTempID, MyColor.CountLevel, false));

                            }
                        }
                    }
                    
                    enumElem.MoveNext();
                }
            }
            if (bNodeFlag)
            {
                AddFlag(NodeID);
            }
            if (bMeasureSchemeFlag)
            {
                AddFlag(MeasureScheme);
            }

            
            return true;
        }

        public bool AddPaintObject(string ID, TypeGroup typeGroup, XPBaseObject dbObject = null)
        {
            WorkLayer WorkLayer = null;
            long IDObject;
            if (GetLocalID(ID, out WorkLayer, out IDObject))
            {
                if (WorkLayer.Layer.Elements.Count != -1)
                    throw new Exception("Доступ к элементам слоя не по ключу");
                ZuluLib.Element Elem;
                try
                {
                    Elem = MyZuluTools.GetElement(WorkLayer.Layer, (int)IDObject);
                }
                catch
                {
                    return false;
                }

                // The flag is taken off before the element is copied and restored afterwards.
                bool bflag = ((WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Node || WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme) &&
                    WorkLayer.ElemFlagID != -1 && WorkLayer.IDObjectToFlag != -1);
                int OldFlagToID = -1;
                if (bflag)
                {
                    OldFlagToID = WorkLayer.IDObjectToFlag;
                    RemoveFlag();
                }

                // AddElementEx is asked to keep the source key, so the copy is read back from the
                // temp layer by that same key.
                int elemTempID = WorkLayer.TempLayer.AddElementEx(Elem, Elem.Key, 0);
                if (elemTempID == -1)
                {
                    return false;
                }

                if (bflag)
                {
                    AddFlag(OldFlagToID);
                }

                Elem = MyZuluTools.GetElement(WorkLayer.TempLayer, Elem.Key);

                ZuluLib.ElemStyle ESElem = Elem.ElemStyle;
                int colorFont = GetColor(0, false);
                if (WorkLayer.itemMapLevel.TypeLevel != (int)TypeLevelEnum.Node && WorkLayer.itemMapLevel.TypeLevel != (int)TypeLevelEnum.MeasureScheme)
                {
                    ESElem.PatColor = colorFont;
                    // Areas and squares outside the current level get no fill, as the Level setter
                    // would draw them.
                    if (WorkLayers.IndexOf(WorkLayer) != Level)
                    {
                        ESElem.FillStyle = (int)ZuluLib.eElemFill.eFillTransparent;
                    }
                }
                Elem.ElemStyle = ESElem;

                // Data for a newly painted object is loaded once. The layer user name decides
                // whether it is a measure scheme, a node or an area.
                if (!WorkLayer.SListPaintNodeObjects.ContainsKey((int)IDObject))
                {
                    // MyColor.CountLevel and false are the initial alarm level and blink state of
                    // a new paint entry.
                    WorkLayer.SListPaintNodeObjects.Add((int)IDObject, new MapPaintObject((int)IDObject, MyColor.CountLevel, false));

                    string m = WorkLayer.Layer.UserName + "_" + WorkLayer.SListPaintNodeObjects[(int)IDObject].ID;
                    // The type check is a substring match of the type description anywhere in the
                    // composite ID. MapObjectId.Contains(m) is likewise a substring match. The
                    // first matching record's id is passed to the parent MapControl's LoadDataMap.
                    if (m.Contains(VspCommonHelper.GetDescription(TypeLevelEnum.MeasureScheme)))
                    {
                        DbMapMeasureScheme selectedMapMeasureSchemeEntity =
                                session.Query<DbMapMeasureScheme>().Where(
                                    c =>
                                        c.MapId.Id == ItemMap.Id &&
                                        c.MapObjectId.Contains(m)).FirstOrDefault();
                        if (selectedMapMeasureSchemeEntity != null)
                        {
                            ((Control.Parent as MapControl)).LoadDataMap(selectedMapMeasureSchemeEntity.MeasureSchemeId.Id);
                        }
                    }
                    else if (m.Contains(VspCommonHelper.GetDescription(TypeLevelEnum.Node)))
                    {
                        DbMapNode selectedMapNodeEntity =
                                session.Query<DbMapNode>().Where(
                                    c =>
                                        c.MapId.Id == ItemMap.Id &&
                                        c.MapObjectId.Contains(m)).FirstOrDefault();
                        if (selectedMapNodeEntity != null)
                        {
                            ((Control.Parent as MapControl)).LoadDataMap(selectedMapNodeEntity.NodeId.Id);
                        }
                    }
                    else
                    {
                        DbMapArea selectedMapAreaEntity =
                                session.Query<DbMapArea>().Where(
                                    c =>
                                        c.MapId.Id == ItemMap.Id &&
                                        c.MapObjectId.Contains(m)).FirstOrDefault();
                        if (selectedMapAreaEntity != null)
                        {
                            ((Control.Parent as MapControl)).LoadDataMap(selectedMapAreaEntity.AddressId.Id);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes the element's label only if a text parameter exists for its node or scheme. The
        /// flag is removed if it pointed at this element.
        /// </summary>
        public void RemovePaintObject(string ID)
        {
            WorkLayer WorkLayer = null;
            long IDObgect;
            if (GetLocalID(ID, out WorkLayer, out IDObgect))
            {
                if (WorkLayer.SListPaintNodeObjects.ContainsKey((int)IDObgect))
                {
                    int? TextID = null;
                    
                    // The label is found by searching the label entries for this element's key.
                    if (WorkLayer.SListNodeTextObjects.Where((it) => it.Value == WorkLayer.SListPaintNodeObjects[(int)IDObgect].ID).Count() > 0)
                    {
                        TextID = WorkLayer.SListNodeTextObjects.Where((it) => it.Value == WorkLayer.SListPaintNodeObjects[(int)IDObgect].ID).FirstOrDefault().Key;
                    }

                    if (TextID != null)
                    {
                        // Both node and measure-scheme records are looked up, since the element's
                        // type is not checked here. The label is deleted only if one of them has
                        // text parameters.
                        DbMapNode selectedMapNodeEntity = session.Query<DbMapNode>().Where(c =>
                            c.MapId.Id == ItemMap.Id &&
                            c.MapObjectId == WorkLayer.Layer.UserName + "_" + WorkLayer.SListPaintNodeObjects[(int)IDObgect].ID)
                            .FirstOrDefault();
                        if (selectedMapNodeEntity != null)
                        {
                            if (NodeListTextParams.ContainsKey(selectedMapNodeEntity.NodeId.Id))
                            {
                                if (WorkLayer.SListNodeTextObjects.ContainsKey((int)TextID))
                                {
                                    WorkLayer.TempLayer.DeleteElement((int)TextID);
                                }
                            }
                        }

                        DbMapMeasureScheme selectedMapMeasureSchrmeEntity = session.Query<DbMapMeasureScheme>().Where(c =>
                            c.MapId.Id == ItemMap.Id &&
                            c.MapObjectId == WorkLayer.Layer.UserName + "_" + WorkLayer.SListPaintNodeObjects[(int)IDObgect].ID)
                            .FirstOrDefault();
                        if (selectedMapMeasureSchrmeEntity != null)
                        {
                            if (MeasureListTextParams.ContainsKey(selectedMapMeasureSchrmeEntity.MeasureSchemeId.Id))
                            {
                                if (WorkLayer.SListNodeTextObjects.ContainsKey((int)TextID))
                                {
                                    WorkLayer.TempLayer.DeleteElement((int)TextID);
                                }
                            }
                        }

                    }


                    WorkLayer.SListPaintNodeObjects.Remove((int)IDObgect);
                }
                // The temp copy is deleted even when the key was never painted.
                WorkLayer.TempLayer.DeleteElement((int)IDObgect);
                if (WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Node || WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme)
                {
                    if (WorkLayer.ElemFlagID != -1 && WorkLayer.IDObjectToFlag == IDObgect)
                    {
                        RemoveFlag();
                    }
                }

                axZuluMap.Redraw();
            }
        }

        /// <summary>
        /// Puts the single flag symbol at the element's centre on the node layer, then on the
        /// measure-scheme layer. RemoveFlag runs before each one, so at most one flag exists. If
        /// the key is missing in the node layer, the method returns before the measure-scheme layer
        /// is tried.
        /// </summary>
        protected void AddFlag(int key)
        {
            WorkLayer WorkLayer = WorkLayers.GetNodeLayer();
            if (WorkLayer != null)
            {
                RemoveFlag();
                ZuluLib.Element Elem;
                try
                {
                    Elem = MyZuluTools.GetElement(WorkLayer.TempLayer, key);
                }
                catch { return; }
                // The flag symbol goes at the element's centre with size 150. ElemFlagID remembers
                // the symbol element so that mouse hits on it can be redirected to IDObjectToFlag.
                WorkLayer.ElemFlagID = WorkLayer.TempLayer.AddSimpleSymbol(Elem.GetCenter().X, Elem.GetCenter().Y, 0, WorkLayer.SymbolFlagID, 150, 0);

                WorkLayer.IDObjectToFlag = key;
            }
            WorkLayer = WorkLayers.GetMeasureSchemeLayer();
            if (WorkLayer != null)
            {
                RemoveFlag();
                ZuluLib.Element Elem;
                try
                {
                    Elem = MyZuluTools.GetElement(WorkLayer.TempLayer, key);
                }
                catch { return; }
                WorkLayer.ElemFlagID = WorkLayer.TempLayer.AddSimpleSymbol(Elem.GetCenter().X, Elem.GetCenter().Y, 0, WorkLayer.SymbolFlagID, 150, 0);

                WorkLayer.IDObjectToFlag = key;
            }
        }

        protected void RemoveFlag()
        {
            WorkLayer WorkLayer = WorkLayers.GetNodeLayer();
            // For each flagged layer, the symbol is deleted and both IDs are reset to -1, the
            // value every check here reads as no flag.
            if (WorkLayer != null && WorkLayer.ElemFlagID != -1)
            {
                WorkLayer.TempLayer.DeleteElement(WorkLayer.ElemFlagID);
                WorkLayer.ElemFlagID = -1;
                WorkLayer.IDObjectToFlag = -1;
            }
            WorkLayer = WorkLayers.GetMeasureSchemeLayer();
            if (WorkLayer != null && WorkLayer.ElemFlagID != -1)
            {
                WorkLayer.TempLayer.DeleteElement(WorkLayer.ElemFlagID);
                WorkLayer.ElemFlagID = -1;
                WorkLayer.IDObjectToFlag = -1;
            }
        }

        /// <summary>
        /// Edit mode ignores alarm colours and reports success. An unpainted object is painted
        /// first so its alarm level and blink state can be stored.
        /// </summary>
        public bool SetObjectColor(string ID, int LevelAlarm, bool Blink, XPBaseObject dbObject = null)
        {
            if (this.MapMode == MapMode.Edit) return true;
            WorkLayer WorkLayer = null;
            long IDObject;
            if (GetLocalID(ID, out WorkLayer, out IDObject))
            {
                if (WorkLayer.TempLayer.Elements.Count != -1)
                    throw new Exception("Доступ к элементам слоя не по ключу");
                if (!WorkLayer.SListPaintNodeObjects.ContainsKey((int)IDObject))
                {
                    AddPaintObject(ID, TypeGroup.None);
                }
                ZuluLib.Element Elem;
                try
                {
                    Elem = MyZuluTools.GetElement(WorkLayer.TempLayer, (int)IDObject);
                }
                catch
                {
                    return false;
                }
                ZuluLib.ElemStyle Style = Elem.ElemStyle;
                // The steady shade is applied now. The timer alternates shades later, and only
                // when Blink is true.
                int colorFont = GetColor(LevelAlarm, false);

                if (WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Node || WorkLayer.itemMapLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme)
                {
                    Style.PatColor = colorFont;
                    Style.BorderColor = colorFont;
                }
                else
                {
                    Style.PatColor = colorFont;
                }
                Elem.ElemStyle = Style;

                if (WorkLayer.SListPaintNodeObjects.ContainsKey((int)IDObject))
                {
                    WorkLayer.SListPaintNodeObjects[(int)IDObject].AlarmLevel = LevelAlarm;
                    WorkLayer.SListPaintNodeObjects[(int)IDObject].Blink = Blink;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// IDs are element keys in the first street layer. Selection is cleared and re-added after
        /// zooming. Scale = false keeps the current map scale, so the view only pans. An unparsable
        /// ID makes the method return false.
        /// </summary>
        public bool ShowObject(string[] anObjectIDs, bool Scale)
        {
            // Layer[0] names the street layer. -1 means the map has no layer of that name.
            int i = MyZuluTools.GetIndexByUserNameEx(axZuluMap.Map.Layers, FStreetDefines.Layer[0]);

            if (i == -1)
                return false;

            var L = axZuluMap.Map.Layers[(short)i];

            L.Selection.Clear();
            try
            {
                if (this.MapMode == MapMode.View)
                {
                    // In View mode Level 0 is set first, and its ClearSelectobject clears every
                    // layer's selection.
                    Level = 0;
                }

                for (int j = 0; j < anObjectIDs.Length; j++)
                {
                    L.Selection.AddElem(Int32.Parse(anObjectIDs[j]));
                }

                // The scale is saved before DrawInSelectionExtents changes it, so it can be
                // restored when Scale is false.
                double scale = axZuluMap.MapScale;
                axZuluMap.DrawInSelectionExtents(i);
                if (!Scale)
                {
                    axZuluMap.MapScale = scale;
                }
                L.Selection.Clear();
                for (int j = 0; j < anObjectIDs.Length; j++)
                {
                    L.Selection.AddElem(Int32.Parse(anObjectIDs[j]));
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void EditObject(string ID)
        {
            WorkLayer WorkLayer = null;
            long Id;
            if (GetLocalID(ID, out WorkLayer, out Id))
            {
                if (FCurOp != CupOp.None)
                {
                    // Any running operation is committed or cancelled before the new edit starts.
                    Cancel(true);
                }
                try
                {
                    // Fetching the element only checks that it exists. A failure leaves the state
                    // idle.
                    ZuluLib.Element El = MyZuluTools.GetElement(WorkLayer.Layer, (int)Id);
                }
                catch
                {
                    return;
                }
                // Level is set before FEditID and FCurOp, because the Level setter cancels a
                // running operation and would reset them.
                Level = WorkLayers.IndexOf(WorkLayer);
                FEditID = (int)Id;
                FCurOp = CupOp.EditContour;
                UpdateEditPoint();
            }
        }

        /// <summary>
        /// Replaces all vertex markers with one per vertex of the edited contour, in vertex order.
        /// </summary>
        protected void UpdateEditPoint()
        {
            WorkLayer WorkLayer = WorkLayers[Level];
            if (WorkLayer == null) return;
            if (FCurOp == CupOp.EditContour)
            {
                for (int i = 0; i < FListEditPoint.Count; i++)
                {
                    WorkLayer.EditLayer.DeleteElement(FListEditPoint[i]);
                }
                FListEditPoint.Clear();
                // The markers are rebuilt from the source element's current contour; vertex
                // numbers are 1-based.
                ZuluLib.Contour Contour = MyZuluTools.GetElement(WorkLayer.Layer, FEditID).Contour;
                for (int i = 1; i <= Contour.NumTops; i++)
                {
                    FListEditPoint.Add(AddEditPoint(Contour.GetX(i), Contour.GetY(i)));
                }
            }
        }

        public string[,] GetLayersName()
        {
            List<string> L = new List<string>();
            for (int i = 0; i < axZuluMap.Map.Layers.Count; i++)
            {
                // The index is i + 1 because layer indices start at 1. In-memory Temp and Edit
                // layers are skipped.
                if (!axZuluMap.Map.Layers[(short)(i + 1)].InMemory)
                    L.Add(axZuluMap.Map.Layers[(short)(i + 1)].UserName);
            }
            // Each layer name appears in both columns.
            string[,] Result = new string[L.Count, 2];
            for (int i = 0; i < L.Count; i++)
            {
                Result[i, 0] = L[i];
                Result[i, 1] = L[i];
            }
            return Result;
        }

        public string[] GetTables(string LayerID)
        {
            if (!string.IsNullOrEmpty(LayerID))
            {
                int i = MyZuluTools.GetIndexByUserNameEx(axZuluMap.Map.Layers, LayerID);
                if (i == -1)
                    return new string[0];
                ZuluLib.Layer L = axZuluMap.Map.Layers[(short)i];

                // The layer's attribute database is opened by BaseName, and the names of its
                // queries are returned. An empty or unknown layer ID, or a failed open, gives an
                // empty array.
                ZB.ZbDatabase Db = (ZB.ZbDatabase)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507363-0B01-11D2-B55D-444553540000")));
                if (Db.Open(L.BaseName))
                {
                    string[] Result = new string[Db.Queries.Count];
                    for (short j = 0; j < Db.Queries.Count; j++)
                    {
                        Result[j] = Db.Queries[j].Name;
                    }
                    return Result;
                }
            }
            return new string[0];
        }

        public string[] GetFilds(string LayerID, string TableName)
        {
            int i = MyZuluTools.GetIndexByUserNameEx(axZuluMap.Map.Layers, LayerID);
            if (i == -1)
                return new string[0];
            ZuluLib.Layer L = axZuluMap.Map.Layers[(short)i];
            ZB.ZbDatabase Db = (ZB.ZbDatabase)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507363-0B01-11D2-B55D-444553540000")));
            try
            {
                if (Db.Open(L.BaseName))
                {
                    i = Db.Queries.GetIndexByName(ZB.zbNameType.zbShortName, TableName);
                    ZB.IZbQueryInfo qi = Db.Queries[(short)i];

                    int RowCount = 0;
                    ZB.IZbDataset ds = null;
                    // An unfiltered query is run only to learn the dataset's field names. Errors
                    // give an empty array.
                    qi.QueryByExample("", null, ref RowCount, ref ds);
                    string[] Result = new string[ds.FieldCount];
                    for (int j = 0; j < ds.FieldCount; j++)
                    {
                        Result[j] = ds.GetFieldInfo(j).Name;
                    }
                    return Result;
                }
            }
            catch
            {

            }
            finally
            {
                // The database is closed only for version V8 of the control.
                if (FConnectParams.OCXVersion == ZuluOCXVersion.V8) { if (Db != null) { Db.Close(true); } }
            }
            return new string[0];
        }

        public DialogResult OpenStreetDefines()
        {
            FormFieldsStreet Form = new FormFieldsStreet(this);
            DialogResult Result = Form.ShowDialog(axZuluMap);
            Form.Dispose();
            if (Result == DialogResult.OK)
            {
                // After OK the street table is rebuilt. InitTable itself also closes an open
                // find-street form.
                if (formFindStreet != null)
                    formFindStreet.Close();
                InitTable();
            }
            return Result; ;
        }

        public void FindStreet(string Street)
        {
            if (isTableInit)
            {
                if (Street != "")
                {
                    // Single quotes are doubled for the DataTable filter syntax. A single match
                    // jumps straight to it, and anything else opens the search form.
                    DataRow[] DRs = Table.Select("Улица = '" + Street?.Replace("'", "''") + "'");
                    if (DRs.Length == 1)
                    {
                        // The ID cell holds element keys joined with '_' by FillTable, so
                        // splitting gives all keys of that address for ShowObject.
                        string[] S = DRs[0][0].ToString().Split('_');
                        ShowObject(S, true);
                        return;
                    }
                }
                if (formFindStreet != null)
                {
                    formFindStreet.WindowState = FormWindowState.Normal;
                    formFindStreet.Activate();
                }
                else
                {
                    formFindStreet = new FormFindStreet(this);
                    formFindStreet.Show(axZuluMap);
                    formFindStreet.FormClosing += new FormClosingEventHandler(formFindStreet_FormClosing);
                }
                // The form receives the typed street whether it was newly shown or re-activated.
                formFindStreet.Street = Street;

            }
            else
            {
                XtraMessageBox.Show(Control, "Не настроена таблица адресов.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        public List<string> GetAllObjectByLevel(int Level)
        {
            List<string> Result = new List<string>();

            // Composite IDs are produced for every element of the level's source layer, in
            // enumeration order.
            ZuluLib.IZEnumElements EnumElements = WorkLayers[Level].Layer.EnumElements();
            EnumElements.MoveFirst();
            while (!EnumElements.IsEOF())
            {
                Result.Add(WorkLayers[Level].Layer.UserName + "_" + EnumElements.ElemID);
                EnumElements.MoveNext();
            }
            return Result;
        }

        public bool AddSelectObject(string ID)
        {
            throw new NotImplementedException();
        }

        public void SelectObject(string ID)
        {
            WorkLayer WorkLayer = null;
            ClearSelectobject();
            long IDObject;
            if (GetLocalID(ID, out WorkLayer, out IDObject))
            {
                // Only an element on the current level is selected. For any other element, the
                // call just clears the old selection.
                if (WorkLayers.IndexOf(WorkLayer) == Level)
                {
                    try
                    {
                        WorkLayer.Layer.Selection.AddElem((int)IDObject);
                        if (FCurOp != CupOp.None)
                        {
                            Redraw();
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // The forced timer pass repaints steady colours and gives a selected node or measure
            // scheme its black border. In Edit mode, or while updates are suspended, it only
            // re-arms the timer.
            timer_Elapsed(null, null);
            return;
        }

        /// <summary>
        /// Clearing MapPath closes the map. Handlers and the timer are released only when InitWork
        /// ran.
        /// </summary>
        public void StopModule()
        {

            axZuluMap.MapPath = "";
            if (FisInitWork)
            {
                FStop = true;
                axZuluMap.OnMouseMove -= new AxZuluOcx._DMapCtlEvents_OnMouseMoveEventHandler(axZuluMap_OnMouseMove);
                axZuluMap.OnMouseLeftUp -= new AxZuluOcx._DMapCtlEvents_OnMouseLeftUpEventHandler(axZuluMap_OnMouseLeftUp);
                axZuluMap.OnMouseRightUp -= new AxZuluOcx._DMapCtlEvents_OnMouseRightUpEventHandler(axZuluMap_OnMouseRightUp);
                axZuluMap.OnMouseLeftDown -= new AxZuluOcx._DMapCtlEvents_OnMouseLeftDownEventHandler(axZuluMap_OnMouseLeftDown);
                axZuluMap.OnKeyPress -= new AxZuluOcx._DMapCtlEvents_OnKeyPressEventHandler(axZuluMap_OnKeyPress);

                timer.Elapsed -= new System.Timers.ElapsedEventHandler(timer_Elapsed);
                timer.Stop();

                WorkLayers.Clear();
                FisInitWork = false;
                FMapState = MapState.None;
            }
            if (formFindStreet != null) { formFindStreet.Close(); }
        }

        /// <summary>
        /// The view converts the screen Y argument to world X and screen X to world Y in this call
        /// order.
        /// </summary>
        public virtual string FindObjectsByPoint(int aX, int aY, int Level)
        {
            double WorldX = axZuluMap.Map.Views.Active.GetRealX(aY);
            double WorldY = axZuluMap.Map.Views.Active.GetRealY(aX);
            // The point is hit-tested on the given level's source layer, in View mode as well.
            long Id = WorkLayers[Level].Layer.ElemIDByXY(WorldX, WorldY);
            if (Id == -1)
            {
                return "";
            }
            return WorkLayers[Level].Layer.UserName + "_" + Id.ToString();
        }

        public void SetMapSize()
        {
            ZuluLib.ZRectangle zR = (ZuluLib.ZRectangle)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("125070E7-0B01-11D2-B55D-444553540000")));
            // The active view's current bounds become the stored area used by ZoomToArea and by
            // Edit-mode AddSquares. The map record is not updated here.
            zR = axZuluMap.Map.Views.Active.GetBoundsRectangle();
            FMapObjectParams.Xmin = zR.Xmin;
            FMapObjectParams.Ymin = zR.Ymin;
            FMapObjectParams.Xmax = zR.Xmax;
            FMapObjectParams.Ymax = zR.Ymax;
        }

        public void ClearSelectobject()
        {
            // The flag is removed first. The IsDisposed check lets this run during teardown
            // without touching a disposed control.
            RemoveFlag();

            if (axZuluMap.IsDisposed)
                return;
            for (short i = 1; i < axZuluMap.Map.Layers.Count + 1; i++)
            {
                axZuluMap.Map.Layers[i].Selection.Clear();
            }
        }

        /// <summary>
        /// Creates a rectangle half the view's size with its corner at the click and opens it for
        /// contour editing. Only area levels are accepted.
        /// </summary>
        public virtual string AddArea(int aX, int aY, int Level)
        {
            WorkLayer WorkLayer = WorkLayers[Level];
            if (WorkLayer == null || WorkLayer.itemMapLevel.TypeLevel != (int)TypeLevelEnum.MapArea)
                return "";

            ZuluLib.ElemStyle Style = (ZuluLib.ElemStyle)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507096-0B01-11D2-B55D-444553540000")));
            Style.PatColor = 12632256;
            Style.BorderColor = 0;
            Style.BorderStyle = 0;
            Style.BorderWidth = 2;
            Style.FillStyle = (int)ZuluLib.eElemFill.eFillMono;
            Style.Transparency = 30;

            double WorldX = axZuluMap.Map.Views.Active.GetRealX(aY);
            double WorldY = axZuluMap.Map.Views.Active.GetRealY(aX);

            ZuluLib.ZRectangle Rect = (ZuluLib.ZRectangle)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("125070E7-0B01-11D2-B55D-444553540000")));
            MyZuluTools.GetViewBoundsRectangle(axZuluMap, ref Rect);

            // For example, a view 800 wide and 600 high with the click at world (1000, 500) gives
            // a rectangle spanning x 600..1000 and y 500..800.
            double Xs = (Rect.Xmax - Rect.Xmin) / 2;
            double Ys = (Rect.Ymax - Rect.Ymin) / 2;

            ZuluLib.Contour Contour = (ZuluLib.Contour)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507071-0B01-11D2-B55D-444553540000")));
            Contour.AddPoint(WorldX, WorldY);
            Contour.AddPoint(WorldX, WorldY + Ys);
            Contour.AddPoint(WorldX - Xs, WorldY + Ys);
            Contour.AddPoint(WorldX - Xs, WorldY);
            // The area is written to the source layer and opened for contour editing at once.
            int NewID = WorkLayer.Layer.AddContour(Contour, Style, (int)ZuluLib.eElemIndexCoordSys.eElemIndexCoordSysNone, (int)ZuluLib.eElemIndexCoordSys.eElemIndexCoordSysNone);
            if (NewID != -1)
            {
                string IDObject = WorkLayer.Layer.UserName + "_" + NewID.ToString();
                EditObject(IDObject);
                return IDObject;
            }
            return "";
        }

        public virtual string FindSquare(string ID)
        {
            WorkLayer WorkLayer = null;
            WorkLayer WorkLayerSquare = WorkLayers.GetSquareLayer();
            if (WorkLayerSquare == null)
                return "";
            long IDObject;
            if (GetLocalID(ID, out WorkLayer, out IDObject))
            {
                if (WorkLayer.itemMapLevel.TypeLevel != (int)TypeLevelEnum.Node && WorkLayer.itemMapLevel.TypeLevel != (int)TypeLevelEnum.MeasureScheme)
                    return "";
                if (WorkLayer.TempLayer.Elements.Count != -1)
                    throw new Exception("Доступ к элементам слоя не по ключу");
                try
                {
                    ZuluLib.Element El = MyZuluTools.GetElement(WorkLayer.Layer, (int)IDObject);
                    // The cell is hit-tested in the square temp layer, where View-mode cells
                    // exist, but it is named with the square source layer's user name.
                    int SqID = WorkLayerSquare.TempLayer.ElemIDByXY(El.GetCenter().X, El.GetCenter().Y);
                    if (SqID != -1)
                    {
                        return WorkLayerSquare.Layer.UserName + "_" + SqID;
                    }
                }
                catch
                {
                    return "";
                }
            }
            return "";
        }

        public void Redraw()
        {
            axZuluMap.Redraw();
        }

        #region Доп Функции

        private void RemoveLayer(ZuluLib.Layer Layer)
        {
            try
            {
                // The name is read first because the layer is removed from the map before its
                // files are deleted. The map is saved in between, so it no longer lists the layer.
                // Errors are swallowed.
                string Name = Layer.Name;
                axZuluMap.Map.Layers.Remove(Layer);
                SaveMap();
                ZuluLib.ZuluTools ZT = (ZuluLib.ZuluTools)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("1250709A-0B01-11D2-B55D-444553540000")));
                ZT.LayerDelete(Name);
            }
            catch
            {

            }
        }

        protected virtual ZuluLib.Layer CreateTempLayer(ZuluLib.Layer L)
        {
            try
            {
                // AddInMemory returns the new layer's index or -1. Either -1 or an exception gives
                // null, which AddWorkLevel reports.
                int i = axZuluMap.Map.Layers.AddInMemory(L.UserName + "Temp");
                if (i != -1)
                {
                    return axZuluMap.Map.Layers[(short)i];
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        protected virtual ZuluLib.Layer CreateEditLayer(ZuluLib.Layer L)
        {
            try
            {
                // Same pattern as CreateTempLayer, with the "Edit" suffix.
                int i = axZuluMap.Map.Layers.AddInMemory(L.UserName + "Edit");
                if (i != -1)
                {
                    return axZuluMap.Map.Layers[(short)i];
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a rectangle around the element whose area is El.Area * Scale * 100000000, with
        /// side ratio ik1 : ik2 equal to the control's height/width ratio. For example, a square
        /// area of 400 with ik = 0.25 gives ik1 = 10 and ik2 = 40.
        /// </summary>
        private ZuluLib.Contour GetGontourForScale(ZuluLib.Element El, double Scale)
        {
            ZuluLib.ZPoint Center = El.GetCenter();
            double Square = El.Area * Scale * 100000000;

            double ik = ((double)axZuluMap.Height / (double)axZuluMap.Width);

            double ik1 = Math.Sqrt(ik * Square);
            double ik2 = ik1 / ik;

            ZuluLib.Contour Contour = (ZuluLib.Contour)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507071-0B01-11D2-B55D-444553540000")));
            Contour.AddPoint(Center.X + ik1 / 2, Center.Y - ik2 / 2);
            Contour.AddPoint(Center.X + ik1 / 2, Center.Y + ik2 / 2);
            Contour.AddPoint(Center.X - ik1 / 2, Center.Y + ik2 / 2);
            Contour.AddPoint(Center.X - ik1 / 2, Center.Y - ik2 / 2);

            return Contour;
        }

        protected int AddTempObject(ZuluLib.Element El)
        {
            WorkLayer WorkLayer = WorkLayers[Level];
            if (WorkLayer == null) return -1;
            ZuluLib.ElemStyle Style = (ZuluLib.ElemStyle)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507096-0B01-11D2-B55D-444553540000")));
            Style.FillStyle = (int)ZuluLib.eElemFill.eFillTransparent;
            // A transparent-fill copy of the element's contour goes into the current level's temp
            // layer. Its key is returned, or -1 without a current level.
            return WorkLayer.TempLayer.AddContour(El.Contour, Style, -1, -1);
        }

        protected int AddEditObject(ZuluLib.Element El)
        {
            WorkLayer WorkLayer = WorkLayers[Level];
            if (WorkLayer == null) return -1;
            ZuluLib.ElemStyle Style = (ZuluLib.ElemStyle)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507096-0B01-11D2-B55D-444553540000")));
            Style.FillStyle = (int)ZuluLib.eElemFill.eFillTransparent;
            // The copy on the edit layer is the drag copy, and callers store its key in FtempID.
            return WorkLayer.EditLayer.AddContour(El.Contour, Style, -1, -1);
        }

        /// <summary>
        /// With all = true, any operation is ended. Contour editing raises UpdateObjectEvent, and
        /// the drag copy and vertex markers are deleted. With false, only a move or vertex drag is
        /// undone. Vertex drag returns to EditContour, and contour editing itself is left active.
        /// </summary>
        private void Cancel(bool all)
        {
            WorkLayer WorkLayer = WorkLayers[Level];
            if (all)
            {
                if (WorkLayer != null)
                {
                    if (FCurOp == CupOp.EditContour)
                    {
                        OnUpdateObjectEvent(new UpdateObjectEventArgs { item = WorkLayer.itemMapLevel, IDObject = WorkLayer.Layer.UserName + "_" + FEditID.ToString() });
                    }
                    // The drag copy and every marker are deleted, and then all edit state is
                    // reset.
                    WorkLayer.EditLayer.DeleteElement(FtempID);
                    for (int i = 0; i < FListEditPoint.Count; i++)
                    {
                        WorkLayer.EditLayer.DeleteElement(FListEditPoint[i]);
                    }
                }
                FListEditPoint.Clear();
                FtempID = -1;
                FEditID = -1;
                FCurOp = CupOp.None;
                Redraw();
                return;
            }
            switch (FCurOp)
            {
                case CupOp.MovePoint:
                    if (WorkLayer != null)
                    {
                        WorkLayer.EditLayer.DeleteElement(FtempID);
                    }
                    FtempID = -1;
                    FEditPoint = -1;
                    FCurOp = CupOp.EditContour;
                    Redraw();
                    break;
                case CupOp.BeginMove:
                case CupOp.EndMove:
                    if (WorkLayer != null)
                    {
                        WorkLayer.EditLayer.DeleteElement(FtempID);
                    }
                    FtempID = -1;
                    FCurOp = CupOp.None;
                    Redraw();
                    break;
                case CupOp.EditContour: break;
            }
        }

        /// <summary>
        /// Rebuilds the street table from scratch. It stays uninitialised unless table, ID field
        /// and street field are all configured and the read succeeds.
        /// </summary>
        public void InitTable()
        {
            if (formFindStreet != null)
                formFindStreet.Close();
            List<string> ListFilds = new List<string>();
            FisTableInit = false;
            if (FTable == null)
            {
                FTable = new DataTable();
            }
            else
            {
                Table.Clear();
                // A new DataTable replaces the old one, so columns from an earlier configuration
                // do not remain.
                FTable = new DataTable();
            }
            if (string.IsNullOrEmpty(FStreetDefines.TableName) || string.IsNullOrEmpty(FStreetDefines.FieldID) || string.IsNullOrEmpty(FStreetDefines.FieldStreet))
            {
                return;
            }
            // ID and Улица are required. The optional columns follow in this order, and ListFilds
            // is built in the same order, so FillTable fills both tables by position.
            AddColumn(Table, "ID", typeof(string), false, false);
            AddColumn(Table, "Улица", typeof(string), false, false);
            ListFilds.Add(FStreetDefines.FieldID);
            ListFilds.Add(FStreetDefines.FieldStreet);
            if (!string.IsNullOrEmpty(FStreetDefines.FieldArea))
            {
                AddColumn(Table, "Район", typeof(string), true, false);
                ListFilds.Add(FStreetDefines.FieldArea);
            }
            if (!string.IsNullOrEmpty(FStreetDefines.FieldToun))
            {
                AddColumn(Table, "Населенный пункт", typeof(string), true, false);
                ListFilds.Add(FStreetDefines.FieldToun);
            }
            if (!string.IsNullOrEmpty(FStreetDefines.FieldRegion))
            {
                AddColumn(Table, "Регион", typeof(string), true, false);
                ListFilds.Add(FStreetDefines.FieldRegion);
            }
            if (FillTable(ListFilds))
            {
                FisTableInit = true;
            }
        }

        /// <summary>
        /// Reads the street table of the configured layer into Table. The street field must be
        /// non-blank for a row to be kept. Rows that agree on every field except ID are merged into
        /// one row, and their IDs are joined with '_'. FindStreet later splits them back for
        /// ShowObject.
        /// </summary>
        protected virtual bool FillTable(List<string> ListFilds)
        {
            int i = MyZuluTools.GetIndexByUserNameEx(axZuluMap.Map.Layers, FStreetDefines.Layer[0]);
            if (i == -1)
            {
                return false;
            }

            ZuluLib.Layer L = axZuluMap.Map.Layers[(short)i];

            ZB.ZbDatabase Db = null;
            try
            {
                Db = (ZB.ZbDatabase)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507363-0B01-11D2-B55D-444553540000")));
                Imports.ClearFloatError();
                if (Db.Open(L.BaseName))
                {
                    DataTable GilzasTable = new DataTable();

                    ZB.IZbDataset ds = null;
                    // The configured table is found among the database's queries by short name; -1
                    // means it is absent.
                    i = Db.Queries.GetIndexByName(ZB.zbNameType.zbShortName, FStreetDefines.TableName);
                    if (i == -1)
                    {
                        return false;
                    }
                    ZB.IZbQueryInfo qi = Db.Queries[(short)i];
                    List<int> ListFildsID = new List<int>();
                    int RowCount = 0;
                    // An unfiltered query returns every row of the table.
                    qi.QueryByExample("", null, ref RowCount, ref ds);
                    if (ds == null)
                    {
                        return false;
                    }

                    int j;
                    for (j = 0; j < ListFilds.Count; j++)
                    {
                        // Field indexes are resolved once. ListFildsID[1] is the street field that
                        // is tested for blank rows.
                        ListFildsID.Add(ds.GetFieldIndexByName(ZB.zbNameType.zbShortName, ListFilds[j]));
                        AddColumn(GilzasTable, ListFilds[j], typeof(string), false, false);
                    }

                    ds.MoveFirst();
                    while (!ds.Eof)
                    {

                        if (!StringHelper.IsNullOrWhiteSpace(ds[ListFildsID[1]]))
                        {
                            DataRow DR = GilzasTable.NewRow();
                            for (int k = 0; k < ListFilds.Count; k++)
                            {
                                // Display values are stored, not raw values.
                                DR[k] = ds.get_FieldDisplayValue(ListFildsID[k]);
                            }
                            GilzasTable.Rows.Add(DR);
                        }
                        ds.MoveNext();
                    }

                    // The sort runs from the last configured field down to the street field (index
                    // 1), so equal rows become adjacent before merging. With fields [ID, Street,
                    // Area], the sort is "Area,Street".
                    string DefaultViewSort = ListFilds[ListFilds.Count - 1];
                    for (j = ListFilds.Count - 2; j > 0; j--)
                    {
                        DefaultViewSort += "," + ListFilds[j];
                    }
                    GilzasTable.DefaultView.Sort = DefaultViewSort;

                    bool Add = false;

                    string[] S = new string[ListFilds.Count];

                    if (GilzasTable.Rows.Count > 0)
                    {
                        // The first sorted row opens the first group.
                        for (j = 0; j < S.Length; j++)
                        {
                            S[j] = GilzasTable.DefaultView[0].Row[j].ToString();
                        }
                        Add = true;
                    }
                    for (j = 1; j < GilzasTable.Rows.Count; j++)
                    {
                        bool New = false;
                        // k starts at 1 so the ID column is ignored when deciding whether a row
                        // starts a new group.
                        for (int k = 1; k < S.Length; k++)
                        {
                            if (S[k] != GilzasTable.DefaultView[j].Row[k].ToString())
                            {
                                New = true;
                                break;
                            }
                        }
                        if (New)
                        {
                            // A different address flushes the pending group into Table and starts
                            // a new group from this row.
                            Table.Rows.Add(S);
                            for (int k = 0; k < S.Length; k++)
                            {
                                S[k] = GilzasTable.DefaultView[j].Row[k].ToString();
                            }
                        }
                        else
                        {
                            // Same address as the previous row: append this ID, e.g. "15" becomes
                            // "15_27".
                            S[0] += "_" + GilzasTable.DefaultView[j].Row[0].ToString();
                        }
                    }
                    // Writes out the last pending group, which the loop never flushes. Add is
                    // false when no rows qualified, and Table then stays empty.
                    if (Add)
                    {
                        Table.Rows.Add(S);
                    }
                    GilzasTable.Clear();

                    return true;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                if (FConnectParams.OCXVersion == ZuluOCXVersion.V8) { if (Db != null) { Db.Close(true); } }
            }
            return false;
        }

        protected void AddColumn(DataTable Table, string Name, Type type, bool AllowDBNull, bool PrimaryKey)
        {
            DataColumn DC = new DataColumn();
            // PrimaryKey replaces any existing key with this single column.
            DC.DataType = type;
            DC.ColumnName = Name;
            DC.AllowDBNull = AllowDBNull;
            Table.Columns.Add(DC);
            if (PrimaryKey)
                Table.PrimaryKey = new DataColumn[] { DC };
        }

        protected int AddEditPoint(double realX, double realY)
        {
            WorkLayer WorkLayer = WorkLayers[Level];
            if (WorkLayer == null) return -1;
            // The vertex marker is placed at size FSizeEditPoint. Its key is returned for
            // FListEditPoint, or -1 without a current level.
            return WorkLayer.EditLayer.AddSimpleSymbol(realX, realY, 0, WorkLayer.SymbolEditPointID, FSizeEditPoint, 0);
        }
        #endregion

        /// <summary>
        /// Finds the contour spot nearest the click. It checks vertices first. If the nearest
        /// vertex lies within FRadius after dividing the distance by the view's MapScale, the
        /// result has isPoint = true and the 1-based vertex number. Otherwise it searches the
        /// edges. Returns null when nothing is within range.
        /// </summary>
        protected virtual ContourInfo GetContourInfo(ZuluLib.Contour C, double realX, double realY)
        {
            ContourInfo Result = new ContourInfo();
            int TopNum = -1;
            double KF = -1;
            for (int i = 1; i <= C.NumTops; i++)
            {
                double X = C.GetX(i);
                double Y = C.GetY(i);
                // Plain Euclidean distance. For example, a click at (3, 4) from a vertex at (0, 0)
                // gives 5.
                double Ik = (Math.Sqrt(Math.Pow((realX - X), 2) + Math.Pow((realY - Y), 2)));
                if (KF == -1 || KF > Ik)
                {
                    KF = Ik;
                    TopNum = i;
                }
            }

            ZuluLib.IMapView MapView = axZuluMap.Map.Views.Active;

            // KF is a map distance. Dividing by MapScale puts it in the same units as FRadius (10)
            // before the comparison.
            if ((KF / MapView.MapScale) < FRadius)
            {
                Result.isPoint = true;
                Result.TopNum = TopNum;
                Result.realX = C.GetX(TopNum);
                Result.realY = C.GetY(TopNum);
                return Result;
            }

            int TopNumCont = -1;
            double LastX = -1, LasyY = -1;
            double LastKF = -1;
            // i = 0 is the closing edge from the last vertex back to vertex 1, and so is i =
            // NumTops. Every other i is the edge from vertex i to vertex i + 1.
            for (int i = 0; i <= C.NumTops; i++)
            {
                double X;
                double Y;

                double X1;
                double Y1;

                if (i < 1)
                {
                    X = C.GetX(C.NumTops);
                    Y = C.GetY(C.NumTops);
                }
                else
                {
                    X = C.GetX(i);
                    Y = C.GetY(i);
                }
                if (i < C.NumTops)
                {
                    X1 = C.GetX(i + 1);
                    Y1 = C.GetY(i + 1);
                }
                else
                {
                    X1 = C.GetX(1);
                    Y1 = C.GetY(1);
                }
                // The edge is sampled in 100 steps along X, so the nearest edge point is only as
                // precise as one hundredth of the edge's X span.
                double Dx = (X1 - X) / 100;
                // A vertical edge has no slope, so the point is found by clamping realY to the
                // edge's Y range instead of walking along X.
                if (X == X1)
                {
                    double Ik1 = X;

                    double Ik2;
                    if (Y < Y1)
                    {
                        if (realY >= Y && realY <= Y1)
                        {
                            Ik2 = realY;
                        }
                        else if (realY < Y)
                        {
                            Ik2 = Y;
                        }
                        else
                        {
                            Ik2 = Y1;
                        }
                    }
                    else
                    {
                        if (realY >= Y1 && realY <= Y)
                        {
                            Ik2 = realY;
                        }
                        else if (realY > Y)
                        {
                            Ik2 = Y;
                        }
                        else
                        {
                            Ik2 = Y1;
                        }
                    }


                    double Ik = (Math.Sqrt(Math.Pow((realX - Ik1), 2) + Math.Pow((realY - Ik2), 2)));
                    // KF still holds the nearest-vertex distance from the first pass, so an edge
                    // point wins only if it is closer than every vertex.
                    if (KF == -1 || KF > Ik)
                    {
                        KF = Ik;
                        LastX = Ik1;
                        LasyY = Ik2;
                        // TopNumCont is the number of the edge's end vertex. Contour.InsertPoint
                        // and FListEditPoint.Insert(TopNum - 1) then put the new vertex between
                        // the edge's two ends.
                        if (i < C.NumTops)
                        {
                            TopNumCont = i + 1;
                        }
                        else
                        {
                            TopNumCont = 1;
                        }
                    }
                }
                else
                {
                    double Ii = X;
                    // Ii walks from X toward X1 in steps of Dx, in either direction, and stops
                    // once it passes X1.
                    while ((Ii >= X && Ii <= X1) || (Ii <= X && Ii >= X1))
                    {
                        // Slope and intercept of the edge line. For example, edge (0, 0)-(10, 5)
                        // gives A1 0.5 and B1 0, so Ii 4 maps to Ik2 2.
                        double A1 = (Y - Y1) / (X - X1);
                        double B1 = Y - A1 * X;
                        double Ik1 = Ii;
                        double Ik2 = A1 * Ik1 + B1;
                        double Ik = (Math.Sqrt(Math.Pow((realX - Ik1), 2) + Math.Pow((realY - Ik2), 2)));
                        if (KF == -1 || KF > Ik)
                        {
                            if (i < C.NumTops)
                            {
                                TopNumCont = i + 1;
                            }
                            else
                            {
                                TopNumCont = 1;
                            }
                            KF = Ik;
                            LastX = Ik1;
                            LasyY = Ik2;
                        }

                        Ii += Dx;
                    }
                }
            }
            // The nearest edge point must pass the same scaled tolerance as a vertex.
            if ((KF / MapView.MapScale) < FRadius)
            {
                Result.isPoint = false;
                Result.TopNum = TopNumCont;
                Result.realX = LastX;
                Result.realY = LasyY;
                return Result;
            }
            return null;
        }

        /// <summary>
        /// Only an initialised map is torn down. The state returns to Open, so InitWork can run
        /// again.
        /// </summary>
        public bool UnInitWork()
        {
            if (FMapState == MapState.Init)
            {
                FStop = true;
                try
                {
                    // Temp layers are removed from the map. Removal errors are swallowed so that
                    // teardown continues.
                    for (int i = 0; i < WorkLayers.Count; i++)
                    {
                        axZuluMap.Map.Layers.Remove(WorkLayers[i].TempLayer);
                    }
                }
                catch
                {

                }
                axZuluMap.OnMouseMove -= new AxZuluOcx._DMapCtlEvents_OnMouseMoveEventHandler(axZuluMap_OnMouseMove);
                axZuluMap.OnMouseLeftUp -= new AxZuluOcx._DMapCtlEvents_OnMouseLeftUpEventHandler(axZuluMap_OnMouseLeftUp);
                axZuluMap.OnMouseRightUp -= new AxZuluOcx._DMapCtlEvents_OnMouseRightUpEventHandler(axZuluMap_OnMouseRightUp);
                axZuluMap.OnMouseLeftDown -= new AxZuluOcx._DMapCtlEvents_OnMouseLeftDownEventHandler(axZuluMap_OnMouseLeftDown);
                axZuluMap.OnKeyPress -= new AxZuluOcx._DMapCtlEvents_OnKeyPressEventHandler(axZuluMap_OnKeyPress);
                axZuluMap.CurIDChanged -= new System.EventHandler(axZuluMap_CurIDChanged);

                timer.Elapsed -= new System.Timers.ElapsedEventHandler(timer_Elapsed);
                axZuluMap.OnMouseLeftDblClick -= new AxZuluOcx._DMapCtlEvents_OnMouseLeftDblClickEventHandler(axZuluMap_OnMouseLeftDblClick);
                timer.Stop();

                WorkLayers.Clear();
                FisInitWork = false;
                FMapState = MapState.Open;
                if (formFindStreet != null) { formFindStreet.Close(); }
            }
            return true;
        }

        public void BeginUpdate()
        {
            // Suspends blink repainting without stopping the timer. After EndUpdate, repainting
            // resumes on the next tick.
            isUpdate = true;
        }

        public void EndUpdate()
        {
            isUpdate = false;
        }

        /// <summary>
        /// The flag outline is drawn upward from (0, 0), so that point is what AddSimpleSymbol
        /// places at the element centre.
        /// </summary>
        protected int CreateFlagSymbol(ZuluLib.Layer L)
        {
            ZuluLib.Symbol Symbol = (ZuluLib.Symbol)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("125070B2-0B01-11D2-B55D-444553540000")));
            ZuluLib.ElemStyle Style = (ZuluLib.ElemStyle)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507096-0B01-11D2-B55D-444553540000")));
            Style.FillStyle = (int)ZuluLib.eElemFill.eFillMono;
            Style.PatColor = 16776960;
            ZuluLib.Contour C = (ZuluLib.Contour)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507071-0B01-11D2-B55D-444553540000")));
            C.AddPoint(0, 0);
            C.AddPoint(0, -14);
            C.AddPoint(10, -14);
            C.AddPoint(7, -11);
            C.AddPoint(10, -8);
            C.AddPoint(0, -8);
            Symbol.AddContour(C, Style, -1, -1);
            Symbol.Name = "Флаг";
            // AddItem returns the symbol's number in the layer's symbol list, and AddWorkLevel
            // treats -1 as failure.
            return L.Symbols.AddItem(Symbol);
        }

        /// <summary>
        /// A square of side FSizeEditPoint, 25, centred on the vertex.
        /// </summary>
        protected int CreateTempPointSymbol(ZuluLib.Layer L)
        {
            ZuluLib.Symbol Symbol = (ZuluLib.Symbol)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("125070B2-0B01-11D2-B55D-444553540000")));
            ZuluLib.ElemStyle Style = (ZuluLib.ElemStyle)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507096-0B01-11D2-B55D-444553540000")));
            Style.FillStyle = (int)ZuluLib.eElemFill.eFillMono;
            Style.PatColor = 16776960;
            ZuluLib.Contour C = (ZuluLib.Contour)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507071-0B01-11D2-B55D-444553540000")));
            // FSizeEditPoint / 2 is integer division: 25 / 2 gives 12, so the square spans
            // -12..12.
            C.AddPoint(-FSizeEditPoint / 2, -FSizeEditPoint / 2);
            C.AddPoint(-FSizeEditPoint / 2, FSizeEditPoint / 2);
            C.AddPoint(FSizeEditPoint / 2, FSizeEditPoint / 2);
            C.AddPoint(FSizeEditPoint / 2, -FSizeEditPoint / 2);
            Symbol.AddContour(C, Style, -1, -1);
            Symbol.Name = "Точка";
            return L.Symbols.AddItem(Symbol);
        }

        /// <summary>
        /// Scale is the reciprocal of MapScale. For example, MapScale 2000 gives 0.0005.
        /// </summary>
        public double Scale
        {
            get
            {
                return 1 / axZuluMap.MapScale;
            }
            set
            {
                axZuluMap.MapScale = 1 / value;
            }
        }

        /// <summary>
        /// Opens an existing layer file first. If that throws, a new mixed layer file
        /// "&lt;name&gt;.zl" is created and opened.
        /// </summary>
        public string AddLevel(string Name)
        {
            try
            {
                try
                {
                    ZuluLib.Layer Layer = (ZuluLib.Layer)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507025-0B01-11D2-B55D-444553540000")));
                    Layer.Open(FMapPath + Name);
                    axZuluMap.Map.Layers.Add(Layer);
                    SaveMap();
                    return Name;
                }
                catch
                {

                }

                ZuluLib.ZuluTools ZT = (ZuluLib.ZuluTools)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("1250709A-0B01-11D2-B55D-444553540000")));

                // The new layer file is created as a mixed layer named after Name. It is then
                // opened and added like an existing layer.
                if (ZT.LayerCreate(FMapPath + Name + ".zl", Name, ZuluLib.eLayerType.eMixedLayer))
                {
                    ZuluLib.Layer Layer = (ZuluLib.Layer)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507025-0B01-11D2-B55D-444553540000")));
                    Layer.Open(FMapPath + Name);
                    axZuluMap.Map.Layers.Add(Layer);
                    SaveMap();
                    return Name;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        private ZuluLib.Layer LayerByIDObject(string IDObject)
        {
            // Linear search over 1-based layer indices by user name. Returns null when no layer
            // matches.
            for (short i = 1; i < axZuluMap.Map.Layers.Count + 1; i++)
            {
                if (axZuluMap.Map.Layers[i].UserName == IDObject)
                {
                    return axZuluMap.Map.Layers[i];
                }
            }
            return null;
        }

        public int CountWorkLevel
        {
            get { return WorkLayers.Count; }
        }

        public Version MapObjectParamsVersion
        {
            get
            {
                // Without parameters the version is null, and setting it is then ignored.
                if (FMapObjectParams != null)
                {
                    return FMapObjectParams.Version;
                }
                return null;
            }
            set
            {
                if (FMapObjectParams != null)
                {
                    FMapObjectParams.Version = value;
                }
            }
        }

        public MapLevelInfo[] GetMapLevels()
        {
            List<MapLevelInfo> Result = new List<MapLevelInfo>();
            for (int j = 0; j < axZuluMap.Map.Layers.Count; j++)
            {
                // Only file-backed layers are listed, and both ID and Name hold the user name.
                // OnMouseLeftUp searches these layers for a fallback hit.
                if (!axZuluMap.Map.Layers[(short)(j + 1)].InMemory)
                {
                    Result.Add(new MapLevelInfo
                    {
                        ID = axZuluMap.Map.Layers[(short)(j + 1)].UserName,
                        Name = axZuluMap.Map.Layers[(short)(j + 1)].UserName,
                    });
                }
            }
            return Result.ToArray();
        }

        public DbMapLevel CurrentWorkLevel
        {
            get
            {
                WorkLayer WorkLayer = WorkLayers[Level];
                if (WorkLayer != null)
                {
                    return WorkLayer.itemMapLevel;
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    // The work layer is looked up by its record and selected through Level, with
                    // all of Level's side effects.
                    WorkLayer WorkLayer = WorkLayers[value];
                    Level = WorkLayers.IndexOf(WorkLayer);
                }
                else
                {
                    Level = -1;
                }
            }
        }

        public bool WorkLevelExist(DbMapLevel itemMapLevel)
        {
            return (WorkLayers[itemMapLevel] != null);
        }

        public bool GetWorkLevelVisible(DbMapLevel itemMapLevel)
        {
            WorkLayer WorkLayer = WorkLayers[itemMapLevel];
            if (WorkLayer == null)
                return false;
            // Edit mode reports the source layer's visibility and View mode the temp layer's,
            // matching what MapMode shows.
            if (MapMode == MapMode.Edit) return WorkLayer.Layer.Visible;
            return WorkLayer.TempLayer.Visible;
        }

        public void SetLevelVisible(MapLevelInfo itemMapLevel, bool Visible)
        {
            // Hiding first clears the selection and ends any running operation.
            if (!Visible)
            {
                ClearSelectobject();
                if (FCurOp != CupOp.None)
                {
                    Cancel(true);
                }
            }
            for (int i = 0; i < axZuluMap.Map.Layers.Count; i++)
            {
                // Only the first file-backed layer with that user name is changed.
                if (!axZuluMap.Map.Layers[(short)(i + 1)].InMemory && axZuluMap.Map.Layers[(short)(i + 1)].UserName == itemMapLevel.Name)
                {
                    axZuluMap.Map.Layers[(short)(i + 1)].Visible = Visible;
                    return;
                }
            }
        }

        public bool GetLevelVisible(MapLevelInfo itemMapLevel)
        {
            bool Result = false;
            for (int i = 0; i < axZuluMap.Map.Layers.Count; i++)
            {
                if (!axZuluMap.Map.Layers[(short)(i + 1)].InMemory && axZuluMap.Map.Layers[(short)(i + 1)].UserName == itemMapLevel.Name)
                {
                    Result = axZuluMap.Map.Layers[(short)(i + 1)].Visible;
                    break;
                }
            }
            return Result;
        }

        public void SetWorkLevelVisible(DbMapLevel itemMapLevel, bool Visible)
        {
            WorkLayer WorkLayer = WorkLayers[itemMapLevel];
            if (WorkLayer == null)
                return;

            // Hiding first clears the selection and ends any running operation. Then both the
            // source and the temp layer follow the flag.
            if (Visible == false)
            {
                ClearSelectobject();
                if (FCurOp != CupOp.None)
                {
                    Cancel(true);
                }
            }
            WorkLayer.Layer.Visible = Visible;
            WorkLayer.TempLayer.Visible = Visible;
        }

        public virtual string FindObjectsByPoint(int aX, int aY, DbMapLevel itemMapLevel)
        {
            double WorldX = axZuluMap.Map.Views.Active.GetRealX(aY);
            double WorldY = axZuluMap.Map.Views.Active.GetRealY(aX);
            // The record is resolved to its index first, then the point is hit-tested on the
            // source layer, as in the index overload.
            int indexByItem = WorkLayers.IndexOf(WorkLayers[itemMapLevel]);
            long Id = WorkLayers[indexByItem].Layer.ElemIDByXY(WorldX, WorldY);
            if (Id == -1)
            {
                return "";
            }
            return WorkLayers[indexByItem].Layer.UserName + "_" + Id.ToString();
        }

        public virtual string AddArea(int aX, int aY, DbMapLevel itemMapLevel)
        {
            // Same as the index overload of AddArea, but the work layer is found by its record.
            WorkLayer WorkLayer = WorkLayers[itemMapLevel];
            if (WorkLayer == null || WorkLayer.itemMapLevel.TypeLevel != (int)TypeLevelEnum.MapArea)
                return "";

            ZuluLib.ElemStyle Style = (ZuluLib.ElemStyle)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507096-0B01-11D2-B55D-444553540000")));
            Style.PatColor = 12632256;
            Style.BorderColor = 0;
            Style.BorderStyle = 0;
            Style.BorderWidth = 2;
            Style.FillStyle = (int)ZuluLib.eElemFill.eFillMono;
            Style.Transparency = 30;

            double WorldX = axZuluMap.Map.Views.Active.GetRealX(aY);
            double WorldY = axZuluMap.Map.Views.Active.GetRealY(aX);

            ZuluLib.ZRectangle Rect = (ZuluLib.ZRectangle)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("125070E7-0B01-11D2-B55D-444553540000")));
            MyZuluTools.GetViewBoundsRectangle(axZuluMap, ref Rect);

            double Xs = (Rect.Xmax - Rect.Xmin) / 2;
            double Ys = (Rect.Ymax - Rect.Ymin) / 2;

            ZuluLib.Contour Contour = (ZuluLib.Contour)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507071-0B01-11D2-B55D-444553540000")));
            Contour.AddPoint(WorldX, WorldY);
            Contour.AddPoint(WorldX, WorldY + Ys);
            Contour.AddPoint(WorldX - Xs, WorldY + Ys);
            Contour.AddPoint(WorldX - Xs, WorldY);
            int NewID = WorkLayer.Layer.AddContour(Contour, Style, (int)ZuluLib.eElemIndexCoordSys.eElemIndexCoordSysNone, (int)ZuluLib.eElemIndexCoordSys.eElemIndexCoordSysNone);
            if (NewID != -1)
            {
                string IDObject = WorkLayer.Layer.UserName + "_" + NewID.ToString();
                EditObject(IDObject);
                return IDObject;
            }
            return "";
        }

        public List<string> GetAllObjectByLevel(DbMapLevel itemMapLevel)
        {
            List<string> Result = new List<string>();
            WorkLayer WorkLayer = WorkLayers[itemMapLevel];
            // An unknown record gives an empty list.
            if (WorkLayer != null)
            {
                ZuluLib.IZEnumElements EnumElements = WorkLayer.Layer.EnumElements();
                EnumElements.MoveFirst();
                while (!EnumElements.IsEOF())
                {
                    Result.Add(WorkLayer.Layer.UserName + "_" + EnumElements.ElemID);
                    EnumElements.MoveNext();
                }
            }
            return Result;
        }

        public void CreateLevel(LevelItem LevelItem)
        {
            try
            {
                ZuluLib.eLayerType eLT;
                // A FilePath that holds the remote scheme selects a remote layer; any other path
                // selects a mixed layer.
                if (FConnectParams.FilePath.Contains(@"zulu://")) { eLT = ZuluLib.eLayerType.eRemoteLayer; } else { eLT = ZuluLib.eLayerType.eMixedLayer; }

                try
                {
                    // First attempt: open the layer file for the level's default name if it is not
                    // already loaded, then save the level record and add it as a work level. Any
                    // exception falls through to creating the layer.
                    if (MyZuluTools.GetIndexByUserNameEx(axZuluMap.Map.Layers, LevelItem.GetDefLevelName()) == -1)
                    {
                        ZuluLib.Layer Layer = (ZuluLib.Layer)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507025-0B01-11D2-B55D-444553540000")));
                        Layer.Open(FMapPath + LevelItem.GetDefLevelName());
                        axZuluMap.Map.Layers.Add(Layer);
                        SaveMap();
                    }

                    int id = LevelItem.Save(LevelItem.GetDefLevelName());
                    AddWorkLevel(session.Query<DbMapLevel>().Where(c => c.Id == id).FirstOrDefault());
                    return;
                }
                catch
                {

                }

                string FileName = FMapPath + LevelItem.GetDefLevelName();
                // For a remote path, the new layer file name gets the ".zl" suffix.
                if (FConnectParams.FilePath.Contains(@"zulu://")) { FileName += ".zl"; }

                ZuluLib.ZuluTools ZT = (ZuluLib.ZuluTools)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("1250709A-0B01-11D2-B55D-444553540000")));

                // A created layer is opened, added, saved into the map and registered as in the
                // first attempt. All errors are swallowed.
                if (ZT.LayerCreate(FileName, LevelItem.GetDefLevelName(), eLT))
                {
                    ZuluLib.Layer Layer = (ZuluLib.Layer)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("12507025-0B01-11D2-B55D-444553540000")));
                    Layer.Open(FMapPath + LevelItem.GetDefLevelName());
                    axZuluMap.Map.Layers.Add(Layer);
                    SaveMap();
                    int id = LevelItem.Save(LevelItem.GetDefLevelName());
                    AddWorkLevel(session.Query<DbMapLevel>().Where(c => c.Id == id).FirstOrDefault());
                }
            }
            catch
            {

            }
        }

        public string GetWorkLevelName(DbMapLevel itemMapLevel)
        {
            WorkLayer WorkLayer = WorkLayers[itemMapLevel];
            if (WorkLayer != null)
            {
                return WorkLayer.Layer.UserName;
            }
            return null;
        }

        public void RemoveLevel(DbMapLevel itemMapLevel)
        {
            WorkLayer WorkLayer = WorkLayers[itemMapLevel];
            if (WorkLayer != null)
            {
                // RemoveLayer takes the layer off the map and deletes its files, and the work
                // layer entry is then dropped.
                ZuluLib.Layer Layer = WorkLayer.Layer;
                RemoveLayer(Layer);
                WorkLayers.Remove(WorkLayer);
            }
        }

        /// <summary>
        /// In-memory layers (Temp and Edit) are taken off the map before Map.Save so they are not
        /// written into the map file, then put back. Save errors are swallowed, so the layers are
        /// always restored.
        /// </summary>
        private void SaveMap()
        {
            List<ZuluLib.Layer> LayersInMemory = new List<ZuluLib.Layer>();
            for (short i = 1; i <= axZuluMap.Map.Layers.Count; i++)
            {
                if (axZuluMap.Map.Layers[i].InMemory)
                {
                    LayersInMemory.Add(axZuluMap.Map.Layers[i]);
                }
            }
            for (int j = 0; j < LayersInMemory.Count; j++)
            {
                axZuluMap.Map.Layers.Remove(LayersInMemory[j]);
            }

            try
            {
                axZuluMap.Map.Save();
            }
            catch
            {
            }

            for (int j = 0; j < LayersInMemory.Count; j++)
            {
                axZuluMap.Map.Layers.Add(LayersInMemory[j]);
            }

        }
        public DbMapLevel[] WorkLevels
        {
            // Records are returned in WorkLayers order, so an index here equals a Level value.
            get { return (from it in WorkLayers select it.itemMapLevel).ToArray(); }
        }

        public int IndexCurrentWorkLevel
        {
            get { return Level; }
            set { Level = value; }
        }

        public string GetMoveEditObject()
        {
            WorkLayer WorkLayer = WorkLayers[Level];
            // Empty when idle or without a current level. Otherwise, the composite ID of the
            // element being moved or edited.
            if (WorkLayer == null || FCurOp == CupOp.None) return string.Empty;
            return WorkLayer.Layer.UserName + "_" + FEditID.ToString();
        }

        public void CancelMoveEdit()
        {
            if (FCurOp != CupOp.None)
            {
                Cancel(true);
            }
        }

        public void UpdateMoveEdit()
        {
            // Rebuilds the vertex markers after the edited contour was changed from outside.
            if (FCurOp == CupOp.EditContour)
            {
                UpdateEditPoint();
            }
        }

        /// <summary>
        /// Map object IDs have the form "&lt;layer user name&gt;_&lt;element key&gt;". The string
        /// must split into exactly two parts on '_', so a layer user name containing '_' is never
        /// resolved. The key must parse as long.
        /// </summary>
        public bool GetLocalID(string ID, out WorkLayer WorkLayer, out long IDObject)
        {
            WorkLayer = null;
            IDObject = -1;
            if (string.IsNullOrEmpty(ID))
            {
                return false;
            }
            // For example, "Layer1_42" splits into "Layer1" and "42", giving that work layer and
            // key 42.
            string[] r = ID.Split('_');
            if (r.Length != 2)
            {
                return false;
            }
            // The layer part is matched against work layers by user name.
            WorkLayer = WorkLayers[r[0]];
            if (WorkLayer == null)
            {
                return false;
            }
            if (long.TryParse(r[1], out IDObject))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hiding means a transparent fill with a zero border, and showing restores a solid fill
        /// with a border width of 3.
        /// </summary>
        public void SetMapObjectVisible(string anObjectID, bool visible)
        {
            WorkLayer WorkLayer = WorkLayers[Level];
            long IDObject;
            if (GetLocalID(anObjectID, out WorkLayer, out IDObject))
            {
                if (WorkLayer.Layer.Elements.Count != -1)
                    throw new Exception("Доступ к элементам слоя не по ключу");
                try
                {
                    // The source-layer element is restyled, not its temp copy. Errors are
                    // swallowed.
                    ZuluLib.Element El = MyZuluTools.GetElement(WorkLayer.Layer, (int)IDObject);
                    if (El != null)
                    {
                        ZuluLib.ElemStyle Style = El.ElemStyle;
                        if (visible == false)
                        {
                            Style.FillStyle = (short)ZuluLib.eElemFill.eFillTransparent;
                            Style.BorderWidth = 0;
                        }
                        else
                        {
                            Style.FillStyle = (short)ZuluLib.eElemFill.eFillMono;
                            Style.BorderWidth = 3;
                        }
                        El.ElemStyle = Style;
                    }
                }
                catch 
                {
                }
            }
        }
        /// <summary>
        /// Pairs a resolved work layer with an element key. Because the struct has plain fields, a
        /// local copy's fields can be passed straight to GetLocalID's out parameters.
        /// </summary>
        private struct MapObject
        {
            public WorkLayer WorkLayer;
            public long IDObject;
        }
    }
}
