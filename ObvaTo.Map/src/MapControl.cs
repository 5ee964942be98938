/*
 * Hosts one interchangeable map implementation inside a WinForms user control and relays the map's
 * mouse and key events to this control's own events, with the control as sender. Callers set
 * MapType, MapMode and IDMap, call Init with a database session to build the map and its parameter
 * table, and then call OpenMap to load it; Stop tears the map down again. The session, IDMap and
 * the FMap* display settings are shared by LoadDataMap, the toolbar handlers and the
 * OnItemAdded/Updated/Removed callbacks. Those callbacks reload the text labels of a single node
 * or measure scheme when the database changes. Toolbar visibility follows MapMode and the
 * view-parameters flag, and FExchangeType switches the exchange buttons between enabled and
 * disabled.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Microsoft.Data.SqlClient;

using DevExpress.Xpo;
using DevExpress.XtraEditors;

using ObvaTo;
using ObvaTo.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Map
{
    /// <summary>
    /// FMap is null until Init picks a map type, and null again after Stop or a failed OpenMap.
    /// Most members that touch it check for null first or require MapState.Init, which implies a
    /// map exists.
    /// </summary>
    public class MapControl : VspUserControl
    {
        #region Serialize methods

        /// <summary>
        /// The event is static, so one subscription receives raises from any instance, and it is
        /// raised with a null sender.
        /// </summary>
        public static event EventHandler NeedRestartApp;
        /// <summary>
        /// Subscribers get a null sender and an empty EventArgs, so they cannot tell which control
        /// asked for the restart.
        /// </summary>
        public static void OnNeedRestartApp()
        {
            // With no subscribers the delegate is null, and invoking it directly would throw
            // NullReferenceException.
            if (NeedRestartApp != null)
                NeedRestartApp(null, new EventArgs());
        }

        #endregion

        #region Serialize verbs

        private ExchangeType FExchangeType
        {
            get
            {
                return exchangeType;
            }
            set
            {
                // Assigning the current value again does nothing, so UnBlockControls does not
                // repeat its two database count queries.
                if (exchangeType != value)
                {
                    exchangeType = value;

                    // None means no exchange is running and the buttons are recomputed from the
                    // map's contents; any other value locks everything except Stop.
                    if (exchangeType == ExchangeType.None)
                    {
                        UnBlockControls();
                    }
                    else
                    {
                        BlockControls();
                    }
                }
            }
        }

        /// <summary>
        /// Each map event is raised by a relay handler below with this control as sender, so
        /// subscribers never see the inner map object.
        /// </summary>
        [System.ComponentModel.Category("Map")]
        public event MapMouseEventHandler MapMouseClick;
        [System.ComponentModel.Category("Map")]
        public event MapMouseEventHandler MapMouseDoubleClick;
        [System.ComponentModel.Category("Map")]
        public event MapMouseEventHandler MapMouseMove;
        [System.ComponentModel.Category("Map")]
        public event KeyEventHandler MapKeyDown;

        #endregion

        #region Public

        /// <summary>
        /// Returns null before Init, after Stop, after a failed OpenMap, or when MapType selected
        /// no implementation.
        /// </summary>
        public IMap Map
        {
            get
            {
                return FMap;
            }
        }

        /// <summary>
        /// Only Init reads this value, so changing it on a live control has no effect until Init
        /// runs again.
        /// </summary>
        [Browsable(true)]
        public TypeMapEnum MapType
        {
            get
            {
                return FTypeMap;
            }
            set
            {
                FTypeMap = value;
            }
        }

        /// <summary>
        /// Init shows the toolbar only when this is MapMode.View.
        /// </summary>
        public MapMode MapMode
        {
            get
            {
                return FMapMode;
            }
            set
            {
                FMapMode = value;
            }
        }

        /// <summary>
        /// OpenMap copies this string into the map on every call, so it must be set before OpenMap;
        /// it starts as an empty string.
        /// </summary>
        public string XmlConnectParams
        {
            get
            {
                return FXmlConnectParams;
            }
            set
            {
                FXmlConnectParams = value;
            }
        }
        public string FullXmlConnectParams
        {
            get;
            set;
        }

        /// <summary>
        /// Without a map this returns a new empty array rather than null, so callers can enumerate
        /// the result without a null check.
        /// </summary>
        public string[] NamesLevel
        {
            get
            {
                if (FMap != null)
                {
                    return FMap.NamesLevel;
                }
                else
                {
                    return new string[0];
                }
            }
        }

        /// <summary>
        /// Reports MapState.None without a map; OpenSetScale and the map-level callbacks act only
        /// when this is MapState.Init.
        /// </summary>
        public MapState MapState
        {
            get
            {
                if (FMap != null)
                {
                    return FMap.MapState;
                }
                else
                {
                    return MapState.None;
                }
            }
        }

        /// <summary>
        /// Key of the DbMap row that Init loads. It also filters DbMapNode, DbMapMeasureScheme and
        /// DbMapLevel queries, so set it before Init.
        /// </summary>
        public int IDMap
        {
            get;
            set;
        }

        /// <summary>
        /// Reads from the map when one exists and otherwise from the cached FMapTextColorEx. The
        /// setter drops writes while there is no map, so a value assigned before Init is lost and
        /// the getter keeps returning the opaque black default.
        /// </summary>
        public Color FMapTextColor
        {
            get
            {
                if (FMap != null)
                {
                    return FMap.TextColor;
                }
                else
                {
                    return FMapTextColorEx;
                }
            }
            set
            {
                if (FMap != null)
                {
                    FMap.TextColor = value;
                    FMapTextColorEx = value;
                }
            }
        }
        /// <summary>
        /// Works like FMapTextColor. Without a map the getter returns FMapTextSizeEx, which starts
        /// at 0.5, and writes are ignored.
        /// </summary>
        public double FMapTextSize
        {
            get
            {
                if (FMap != null)
                {
                    return FMap.TextSize;
                }
                else
                {
                    return FMapTextSizeEx;
                }
            }
            set
            {
                if (FMap != null)
                {
                    FMap.TextSize = value;
                    FMapTextSizeEx = value;
                }
            }
        }

        public List<int> IDEnabledCommonFields = new List<int>();
        public List<int> IDEnabledCommonFieldsCurr = new List<int>();
        public SortedList<int, int> IDWorkCommonFields = new SortedList<int, int>();
        public List<int> IDWorkCommonFieldsCurr = new List<int>();
        public List<int> IDEnabledMeasureChannels = new List<int>();
        public List<int> IDEnabledMeasureChannelsCurr = new List<int>();
        public List<int> IDWorkMeasureChannels = new List<int>();
        public List<int> IDWorkMeasureChannelsCurr = new List<int>();
        public List<int> IDEnabledCalculateSources = new List<int>();
        public SortedList<int, int> IDWorkCalculateSources = new SortedList<int, int>();
        #endregion

        #region Private
        /// <summary>
        /// Rebuilt by each Init that creates a map, with the ten columns added there.
        /// </summary>
        private DataTable FDataTable;
        /// <summary>
        /// Only one log window is kept. ButLogWork_Click replaces it and carries its position over.
        /// </summary>
        private ItemViewerLog ViewerLog;
        private ExchangeType exchangeType;
        private IMap FMap;
        private TypeMapEnum FTypeMap;
        private MapMode FMapMode;
        private SortedList<int, int> FRequestSetStepCount = new SortedList<int, int>();
        private SortedList<int, int> FTimeOutSetCount = new SortedList<int, int>();
        /// <summary>
        /// The same list is handed to every log window ButLogWork_Click opens, so its entries
        /// outlive any single window.
        /// </summary>
        private BindingList<string> Warnings = new BindingList<string>();
        private Color FMapTextColorEx = Color.FromArgb(255, 0, 0, 0);
        public double FMapTextSizeEx = 0.5;
        private string FXmlConnectParams = "";
        #endregion

        /// <summary>
        /// Double buffering plus AllPaintingInWmPaint makes WinForms paint into an off-screen
        /// buffer during WM_PAINT, which reduces flicker. The toolbar stays hidden until Init
        /// creates a map in View mode.
        /// </summary>
        public MapControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            InitializeComponent();
            menuStrip.Visible = false;
        }
        /// <summary>
        /// Returns false only for the Zulu type, after telling the user. Any other outcome returns
        /// true, even when the type matched no case and FMap stays null.
        /// </summary>
        public bool Init(UnitOfWork Session)
        {
            // The session is stored first because the map constructors, the DbMap lookup and every
            // later query use it.
            session = Session;

            // When Init runs again on a live map, the old map is detached first: its handlers are
            // removed and its control leaves Controls, so it can no longer raise events here.
            if (FMap != null)
            {
                FMap.OpenMapComplete -= new EventHandler(FMap_OpenMapComplete);
                FMap.MapMouseClick -= new MapMouseEventHandler(FMap_MapMouseClick);
                FMap.MapMouseDoubleClick -= new MapMouseEventHandler(FMap_MapMouseDoubleClick);
                FMap.MapMouseMove -= new MapMouseEventHandler(FMap_MapMouseMove);
                FMap.UpdateObjectEvent -= new UpdateObjectHandler(FMap_UpdateObjectEvent);
                FMap.MapKeyDown -= new KeyEventHandler(FMap_KeyDown);

                Controls.Remove(FMap.Control);
                FMap = null;
                menuStrip.Visible = false;
            }

            // An enum value with no case leaves FMap null; the else branch below then hides the
            // toolbar and the method still returns true.
            switch (FTypeMap)
            {
                case TypeMapEnum.Zulu:
                    // FMap is already null at this point, so returning false leaves the control
                    // with no map.
                    XtraMessageBox.Show(this.ParentForm,
                        "Компоненты ГИС Zulu больше не поддерживаются в ТеплоМонитор.",
                        VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                case TypeMapEnum.RasterMap:
                    FMap = new RasterMap.RasterIMap(session);
                    break;
                case TypeMapEnum.OpenStreetMap:
                    FMap = new OpenStreetMap(session);
                    break;
                case TypeMapEnum.BingMap:
                    FMap = new BingMap(session);
                    break;
                case TypeMapEnum.WmsMap:
                    FMap = new WmsMap(session);
                    break;
            }

            if (FMap != null)
            {
                // FirstOrDefault yields null when no DbMap row has IDMap, and the map is still
                // added to the control in that case.
                FMap.ItemMap = session.Query<DbMap>().Where(c => c.Id == IDMap).FirstOrDefault();
                Controls.Add(FMap.Control);
                FMap.OpenMapComplete += new EventHandler(FMap_OpenMapComplete);
                FMap.MapMouseClick += new MapMouseEventHandler(FMap_MapMouseClick);
                FMap.MapMouseDoubleClick += new MapMouseEventHandler(FMap_MapMouseDoubleClick);
                FMap.MapMouseMove += new MapMouseEventHandler(FMap_MapMouseMove);
                FMap.UpdateObjectEvent += new UpdateObjectHandler(FMap_UpdateObjectEvent);
                FMap.MapKeyDown += new KeyEventHandler(FMap_KeyDown);

                // A fresh table is used on every Init so the same column names are never added
                // twice to one table.
                if (FDataTable == null)
                {
                    FDataTable = new DataTable();
                }
                else
                {
                    FDataTable.Dispose();
                    FDataTable = new DataTable();
                }

                FDataTable.AddColumn("ID", typeof(int));
                FDataTable.AddColumn("IDCP", typeof(int));
                FDataTable.AddColumn("IDSPCP", typeof(int));
                FDataTable.AddColumn("IDNode", typeof(int));
                FDataTable.AddColumn("IDEquip", typeof(int));
                FDataTable.AddColumn("IDEquipAssignSchemes", typeof(int));
                FDataTable.AddColumn("IDEquipAssignSchemeMeasureChannels", typeof(int), true);
                FDataTable.AddColumn("Параметр", typeof(string), true);
                FDataTable.AddColumn("Значение параметра", typeof(string), true);
                FDataTable.AddColumn("Единицы измерения", typeof(string), true);
                // The toolbar appears only in View mode; in any other mode the map shows without
                // it.
                menuStrip.Visible = (FMapMode == MapMode.View);
            }
            else
            {
                menuStrip.Visible = false;
            }

            return true;
        }

        /// <summary>
        /// Relays the map's key event with this control as sender.
        /// </summary>
        void FMap_KeyDown(object sender, KeyEventArgs e)
        {
            if (MapKeyDown != null)
                MapKeyDown(this, e);
        }


        #region SetParams

        private void SetDataParams(DataTable table, MapArchiveTypeEnum typeArch, int? key = null)
        {
        }
        #endregion

        #region Map Events

        private void FMap_UpdateObjectEvent(object sender, UpdateObjectEventArgs e)
        {
        }
        /// <summary>
        /// Stops the whole map when the event reports that initialisation did not succeed.
        /// </summary>
        void FMap_MapInitWorkComplete(object sender, InitEventArgs e)
        {
            if (!e.isInit)
                Stop();
        }
        /// <summary>
        /// Order matters here: SetStop and SaveParams run while the map still exists, then the
        /// module is stopped, handlers are detached, and the control is removed, disposed and
        /// released. Calling Stop without a map does nothing.
        /// </summary>
        public void Stop()
        {
            if (FMap != null)
            {
                SetStop();
                SaveParams();
                menuStrip.Visible = false;

                FMap.StopModule();
                FMap.OpenMapComplete -= new EventHandler(FMap_OpenMapComplete);
                FMap.MapMouseClick -= new MapMouseEventHandler(FMap_MapMouseClick);
                FMap.MapMouseDoubleClick -= new MapMouseEventHandler(FMap_MapMouseDoubleClick);
                FMap.MapMouseMove -= new MapMouseEventHandler(FMap_MapMouseMove);
                FMap.UpdateObjectEvent -= new UpdateObjectHandler(FMap_UpdateObjectEvent);
                FMap.MapKeyDown -= new KeyEventHandler(FMap_KeyDown);

                Controls.Remove(FMap.Control);
                FMap.Control.Dispose();
                FMap = null;

                // Forces three full collections in a row once the map control has been released.
                for (byte i = 0; i < 3; i++)
                {
                    GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
                }
            }
        }
        /// <summary>
        /// Relays the double click with this control as sender.
        /// </summary>
        private void FMap_MapMouseDoubleClick(object sender, MapMouseEventArgs e)
        {
            if (MapMouseDoubleClick != null)
                MapMouseDoubleClick(this, e);
        }
        /// <summary>
        /// Shows the scale dialog only once the map reports MapState.Init. The dialog gets the live
        /// map, is modal, and is disposed when it closes.
        /// </summary>
        public void OpenSetScale()
        {
            if (this.MapState == MapState.Init)
            {
                FormScale scale = new FormScale()
                {
                    Map = FMap
                };
                scale.ShowDialog(this);
                scale.Dispose();
            }
        }

        /// <summary>
        /// Returns false when there is no map or loading fails. On success it builds fresh label
        /// lists, optionally fills them, and then calls DataLoad.
        /// </summary>
        public bool OpenMap()
        {
            if (FMap != null)
            {
                FMap.XmlConnectParams = XmlConnectParams;

                // On failure, Stop sets FMap to null, so later OpenMap calls return false until
                // Init runs again.
                if (!FMap.OpenMap())
                {
                    XtraMessageBox.Show(this, "Ошибка при загрузке карты.", VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Stop();
                    return false;
                }
                else
                {
                    // New label lists are created on every open, keyed by node Id and measure
                    // scheme Id. They stay empty when FMapViewParams is off.
                    FMap.NodeListTextParams = new SortedList<int, StringBuilder>();
                    FMap.MeasureListTextParams = new SortedList<int, StringBuilder>();

                    if (FMapViewParams)
                    {
                        // Every DbNode in the database gets an entry, not only the nodes placed on
                        // this map. Each entry starts as a single space. SortedList.Add throws on
                        // a repeated key.
                        DbNode[] nodes = session.Query<DbNode>().ToArray();
                        for (int i = 0; i < nodes.Length; i++)
                        {
                            StringBuilder builder = new StringBuilder(" ");
                            FMap.NodeListTextParams.Add(nodes[i].Id, builder);
                        }

                        DbMeasureScheme[] msSchemes = session.Query<DbMeasureScheme>().ToArray();
                        for (int i = 0; i < msSchemes.Length; i++)
                        {
                            StringBuilder builder = new StringBuilder(" ");
                            FMap.MeasureListTextParams.Add(msSchemes[i].Id, builder);
                        }
                        // Labels are filled before FMap.DataLoad runs, so the map loads its data
                        // with the text already in place.
                        LoadDataMap();
                    }
                    FMap.DataLoad();

                    return true;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Assumes OpenMap has run, because the label lists it clears are created there. A null key
        /// covers every node and scheme on this map. A key is compared with both node Ids and
        /// scheme Ids, so key 7 selects node 7 and measure scheme 7 if both are placed on the map.
        /// </summary>
        public void LoadDataMap(int? key = null)
        {
            if (FMap != null)
            {
                if (FMapViewParams)
                {
                    ButUpdate.Visible = true;
                    SepUpdate.Visible = true;
                    ButParams.Visible = true;

                    // Nothing beyond showing the three buttons happens unless this map has a level
                    // of type 1 or 2 whose MapObjectId is not blank.
                    DbMapLevel levelToShowParans = session.Query<DbMapLevel>().FirstOrDefault(it => it.MapId.Id == IDMap && (it.TypeLevel == 2 || it.TypeLevel == 1));

                    if (levelToShowParans != null && !StringHelper.IsNullOrWhiteSpace(levelToShowParans.MapObjectId))
                    {
                        DbNode[] nodes = null;
                        DbMapNode[] mapNodes = session.Query<DbMapNode>().Where(c => c.MapId.Id == IDMap).ToArray();
                        if (!key.HasValue)
                        {
                            // Runs one query per mapped node. FirstOrDefault can put null entries
                            // into the array when a link points at a missing node.
                            nodes = mapNodes
                                .Select(it => // mNode -> node
                                    session.Query<DbNode>().Where(c => c.Id == it.NodeId.Id).FirstOrDefault()
                                ).ToArray();
                        }
                        else
                        {
                            nodes = mapNodes
                                .Where(it => it.NodeId.Id == key.Value)
                                .Select(it => // mNode -> node
                                    session.Query<DbNode>().Where(c => c.Id == it.NodeId.Id).FirstOrDefault()
                                ).ToArray();
                        }

                        DbMeasureScheme[] schemes = null;
                        DbMapMeasureScheme[] mapSchemes = session.Query<DbMapMeasureScheme>().Where(c => c.MapId.Id == IDMap).ToArray();
                        if (!key.HasValue)
                        {
                            schemes = mapSchemes
                                .Select(it => // mPoint -> point
                                    session.Query<DbMeasureScheme>().Where(c => c.Id == it.MeasureSchemeId.Id).FirstOrDefault()
                                ).ToArray();
                        }
                        else
                        {
                            schemes = mapSchemes
                                .Where(it => it.MeasureSchemeId.Id == key.Value)
                                .Select(it => // mPoint -> point
                                    session.Query<DbMeasureScheme>().Where(c => c.Id == it.MeasureSchemeId.Id).FirstOrDefault()
                                ).ToArray();
                        }

                        // When neither a node nor a scheme is selected, the labels are left
                        // untouched.
                        if (nodes.Length > 0 || schemes.Length > 0)
                        {
                            // Day and Hour archives hide the exchange buttons and work out the
                            // archive start time from the view type and the stored date and hour.
                            if (FMapTypeArch == MapArchiveTypeEnum.Day || FMapTypeArch == MapArchiveTypeEnum.Hour)
                            {
                                //архивные
                                ButSetting.Visible = false;
                                ButLogWork.Visible = false;
                                ButStartCircAll.Visible = false;
                                ButStartOnceAll.Visible = false;
                                ButSetStop.Visible = false;
                                ButSetting.Visible = false;
                                SepCurr.Visible = false;
                                SepLog.Visible = false;

                                DateTime dt = DateTime.Now;
                                DateTime dateStart;
                                // Worked examples: Hour view with FMapHour 14 gives today at
                                // 14:00. PreviousHour with an Hour archive at 10:25 gives today at
                                // 09:00. PreviousHour with a Day archive and FMapDataTime on the
                                // 5th gives the 4th at 00:00. LastRecord gives DateTime.MaxValue.
                                switch (FMapTypeArchView)
                                {
                                    case MapArchiveTypeViewEnum.Hour:
                                        // This case uses today's date whatever FMapDataTime holds.
                                        // The DateTime constructor throws
                                        // ArgumentOutOfRangeException unless FMapHour is 0 to 23.
                                        dateStart = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, FMapHour, 0, 0);
                                        break;
                                    case MapArchiveTypeViewEnum.Date:
                                        if (FMapTypeArch == MapArchiveTypeEnum.Day)
                                            dateStart = new DateTime(FMapDataTime.Year, FMapDataTime.Month, FMapDataTime.Day, 0, 0, 0);
                                        else if (FMapTypeArch == MapArchiveTypeEnum.Hour)
                                            dateStart = new DateTime(FMapDataTime.Year, FMapDataTime.Month, FMapDataTime.Day, FMapHour, 0, 0);
                                        break;
                                    case MapArchiveTypeViewEnum.PreviousHour:
                                        if (FMapTypeArch == MapArchiveTypeEnum.Day)
                                            dateStart = new DateTime(FMapDataTime.Year, FMapDataTime.Month, FMapDataTime.Day, 0, 0, 0).AddDays(-1);
                                        else if (FMapTypeArch == MapArchiveTypeEnum.Hour)
                                            dateStart = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, 0, 0).AddHours(-1);
                                        break;
                                    case MapArchiveTypeViewEnum.CurrentHour:
                                        if (FMapTypeArch == MapArchiveTypeEnum.Day)
                                            dateStart = new DateTime(FMapDataTime.Year, FMapDataTime.Month, FMapDataTime.Day, 0, 0, 0);
                                        else if (FMapTypeArch == MapArchiveTypeEnum.Hour)
                                            dateStart = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, 0, 0);
                                        break;
                                    case MapArchiveTypeViewEnum.LastRecord:
                                        dateStart = DateTime.MaxValue;
                                        break;
                                }
                            }
                            else if (FMapTypeArch == MapArchiveTypeEnum.Curr)
                            {
                                //текущие
                                return;
                            }
                            else
                            {
                                // For any archive type other than Day, Hour or Curr, the existing
                                // builders are cleared in place rather than replaced, so the
                                // references the map holds stay valid.
                                for (int i = 0; i < FMap.NodeListTextParams.Count; i++)
                                {
                                    FMap.NodeListTextParams.Values[i].Clear();
                                }

                                for (int i = 0; i < FMap.MeasureListTextParams.Count; i++)
                                {
                                    FMap.MeasureListTextParams.Values[i].Clear();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With view parameters off, every label is cleared and the parameter and
                    // exchange buttons are hidden. InitParams then lets the map refresh from the
                    // emptied labels.
                    for (int i = 0; i < FMap.NodeListTextParams.Count; i++)
                    {
                        FMap.NodeListTextParams.Values[i].Clear();
                    }

                    for (int i = 0; i < FMap.MeasureListTextParams.Count; i++)
                    {
                        FMap.MeasureListTextParams.Values[i].Clear();
                    }

                    ButUpdate.Visible = false;
                    SepUpdate.Visible = false;
                    ButParams.Visible = false;
                    ButSetting.Visible = false;
                    ButLogWork.Visible = false;
                    ButStartCircAll.Visible = false;
                    ButStartOnceAll.Visible = false;
                    ButSetStop.Visible = false;
                    ButSetting.Visible = false;
                    SepCurr.Visible = false;
                    SepLog.Visible = false;

                    FMap.InitParams();
                }
            }
        }
        #endregion

        #region Controls

        /// <summary>
        /// While an exchange runs, only Stop remains usable; refresh, parameters and settings are
        /// locked with the start buttons.
        /// </summary>
        private void BlockControls()
        {
            ButStartCircAll.Enabled = false;
            ButStartOnceAll.Enabled = false;
            ButSetStop.Enabled = true;

            ButUpdate.Enabled = false;
            ButParams.Enabled = false;
            ButSettingParams.Enabled = false;
        }
        /// <summary>
        /// The start buttons are enabled when the map has at least one placed node or, failing
        /// that, at least one placed measure scheme. Stop is enabled in every branch, and the
        /// second count query runs only when there are no nodes.
        /// </summary>
        private void UnBlockControls()
        {
            ButUpdate.Enabled = true;
            SepUpdate.Enabled = true;
            ButParams.Enabled = true;
            ButSettingParams.Enabled = true;

            if (session.Query<DbMapNode>().Where(it => it.MapId.Id == IDMap).Count() > 0)
            {
                ButStartCircAll.Enabled = true;
                ButStartOnceAll.Enabled = true;
                ButSetStop.Enabled = true;
            }
            else
            {
                if (session.Query<DbMapMeasureScheme>().Where(it => it.MapId.Id == IDMap).Count() > 0)
                {
                    ButStartCircAll.Enabled = true;
                    ButStartOnceAll.Enabled = true;
                    ButSetStop.Enabled = true;
                }
                else
                {
                    ButStartCircAll.Enabled = false;
                    ButStartOnceAll.Enabled = false;
                    ButSetStop.Enabled = true;
                }
            }
        }
        private void TimerCircle_Tick(object sender, EventArgs e)
        {
        }
        private void StartCircAll()
        {
        }
        private void StartOnceAll()
        {
        }
        public void SetStop()
        {
        }
        private void SetStart(ExchangeType exchangeType)
        {
        }


        #endregion

        #region SpSockServerEvents
        void SpServerSock_Opened(object sender, bool opened)
        {
        }

        void SpServerSock_Closed(object sender)
        {
        }

        void SpServerSock_GroupCreated(object sender, bool created)
        {
        }

        void SpServerSock_QueueRequestCompleted(object sender)
        {
        }
        #endregion

        #region Параметры прибора

        private void SetDataParamsCurr(DataTable table, int? key = null)
        {
        }

        public void GetEnabledParams()
        {
        }

        public void SaveParams()
        {
        }

        private void GetParams()
        {
        }
        #endregion

        #region Speedbuttons

        /// <summary>
        /// Reloads the labels of every node and scheme on the map, because no key is passed.
        /// </summary>
        private void ButUpdate_Click(object sender, EventArgs e)
        {
            LoadDataMap();
        }

        // кнопка настроек параметров
        private void ButSettingParams_Click(object sender, EventArgs e)
        {
        }

        // кнопка настроек параметров карты
        private void ButSettingParamsView_Click(object sender, EventArgs e)
        {
            // The dialog starts from the current settings and writes them back only on OK,
            // followed by a full label reload. The finally block disposes it even if ShowDialog
            // throws. Text colour and size are applied through setters that ignore writes when
            // there is no map.
            FormSettingMapParams mp = new FormSettingMapParams();
            mp.FViewParams = FMapViewParams;
            mp.FAutoUpdateParams = FMapAutoUpdateParams;
            mp.FTypeArch = FMapTypeArch;
            mp.FTypeArchView = FMapTypeArchView;
            mp.FDataTime = FMapDataTime;
            mp.FHour = FMapHour;
            mp.FAllowEquip = FMapAllowEquip;
            mp.FAllowEquipAssignScheme = FMapAllowEquipAssignScheme;
            mp.FTextColor = FMapTextColor;
            mp.FTextSize = FMapTextSize;
            mp.FillData();
            try
            {
                if (mp.ShowDialog(this) == DialogResult.OK)
                {
                    FMapViewParams = mp.FViewParams;
                    FMapAutoUpdateParams = mp.FAutoUpdateParams;
                    FMapTypeArch = mp.FTypeArch;
                    FMapTypeArchView = mp.FTypeArchView;
                    FMapDataTime = mp.FDataTime;
                    FMapHour = mp.FHour;
                    FMapAllowEquip = mp.FAllowEquip;
                    FMapAllowEquipAssignScheme = mp.FAllowEquipAssignScheme;
                    FMapTextColor = mp.FTextColor;
                    FMapTextSize = mp.FTextSize;

                    LoadDataMap();
                }
            }
            finally
            {
                mp.Dispose();
            }

            return;
        }
        private void ButSetting_Click(object sender, EventArgs e)
        {
        }

        private void ButLogWork_Click(object sender, EventArgs e)
        {
            // -1 marks the case where no earlier window exists, so a new window needs a default
            // position.
            int i = -1, l = -1;
            if (ViewerLog != null)
            {
                i = ViewerLog.Top;
                l = ViewerLog.Left;
                ViewerLog.Dispose();
                // The old window's position is read before it is disposed so that the replacement
                // opens in the same place.
                ViewerLog.Close();
            }
            ViewerLog = new ItemViewerLog();
            ViewerLog.SetDataSource(Warnings);
            ViewerLog.FMainSchema = null;
            ViewerLog.Text = "Журнал вызова приборов учета";
            // Only an earlier window at exactly (-1, -1) would be mistaken for none. Otherwise the
            // first window opens 35 pixels right of and below this control's top-left corner,
            // measured in its parent's coordinates.
            if (i == -1 && l == -1)
            {
                ViewerLog.Top = Top + 35;
                ViewerLog.Left = Left + 35;
            }
            else
            {
                ViewerLog.Top = i;
                ViewerLog.Left = l;
            }
            // The window is shown without blocking, with the parent control passed as its owner.
            ViewerLog.Show(this.Parent);
        }

        private void ButStartCircAll_Click(object sender, EventArgs e)
        {
            StartCircAll();
        }

        private void ButStartOnceAll_Click(object sender, EventArgs e)
        {
            StartOnceAll();
        }

        private void ButSetStop_Click(object sender, EventArgs e)
        {
            SetStop();
        }

        #endregion
        #region Map evens

        /// <summary>
        /// Relays mouse movement with this control as sender.
        /// </summary>
        private void FMap_MapMouseMove(object sender, MapMouseEventArgs e)
        {
            if (MapMouseMove != null)
                MapMouseMove(this, e);
        }

        /// <summary>
        /// Relays the click with this control as sender.
        /// </summary>
        private void FMap_MapMouseClick(object sender, MapMouseEventArgs e)
        {
            if (MapMouseClick != null)
                MapMouseClick(this, e);
        }

        private void FMap_OpenMapComplete(object sender, EventArgs e)
        {
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Set by Init and used by every query in the class; a call that queries before Init would
        /// fail on a null session.
        /// </summary>
        private UnitOfWork session;
        /// <summary>
        /// Hour is the default archive type, so a new control computes dateStart through the
        /// Day/Hour branch of LoadDataMap.
        /// </summary>
        public MapArchiveTypeEnum FMapTypeArch = MapArchiveTypeEnum.Hour; //тип архива
        public MapArchiveTypeViewEnum FMapTypeArchView = MapArchiveTypeViewEnum.LastRecord; //тип отображения даты
        /// <summary>
        /// Captured when the control is constructed and changed only through the settings dialog.
        /// </summary>
        public DateTime FMapDataTime = DateTime.Now;
        public bool FMapAllowEquip = true; //разрешение опроса устройств
        public bool FMapAllowEquipAssignScheme = true;
        #region IViewController Members
        /// <summary>
        /// False by default, so OpenMap builds empty label lists until the settings dialog turns
        /// this on.
        /// </summary>
        public bool FMapViewParams;
        /// <summary>
        /// Controls whether node and measure scheme changes from the database trigger a reload for
        /// that single item. Map-level changes ignore this flag.
        /// </summary>
        public bool FMapAutoUpdateParams;
        /// <summary>
        /// Defaults to 0, so the Hour view starts at midnight today.
        /// </summary>
        public int FMapHour;
        /// <summary>
        /// A new map level for this map is added only when the map is initialised and the level is
        /// not already present. A new node or scheme is reloaded by its Id, but only if it is
        /// placed on this map.
        /// </summary>
        public void OnItemAdded(object sender, object item)
        {
            // A level that belongs to another map fails this test and matches none of the later
            // branches, so it is ignored.
            if (item is DbMapLevel && (item as DbMapLevel).MapId.Id == IDMap)
            {
                if (this.MapState == MapState.Init)
                {
                    if (!Map.WorkLevelExist(item as DbMapLevel))
                    {
                        Map.AddWorkLevel(item as DbMapLevel);
                    }
                }
            }
            else if (item is DbEquip && FMapAutoUpdateParams)
            {
                // добавлено новое устройство
            }
            else if (item is DbNode && FMapAutoUpdateParams)
            {
                int id = (item as DbNode).Id;
                if (session.Query<DbMapNode>().FirstOrDefault(it => it.MapId.Id == IDMap && it.NodeId.Id == id) != null)
                {
                    // The link lookup runs before this check, so a linked item still costs a query
                    // when no map exists.
                    if (Map != null)
                    {
                        LoadDataMap(id);
                        Map.InitParams(id);
                    }
                }
            }
            else if (item is DbMeasureScheme && FMapAutoUpdateParams)
            {
                // добавлена новая схема сбора данных
                int id = (item as DbMeasureScheme).Id;
                if (session.Query<DbMapMeasureScheme>().FirstOrDefault(it => it.MapId.Id == IDMap && it.MeasureSchemeId.Id == id) != null)
                {
                    if (Map != null)
                    {
                        LoadDataMap(id);
                        Map.InitParams(id);
                    }
                }
            }

        }
        /// <summary>
        /// A changed level is removed and added again so the map rebuilds it from the new row. Node
        /// and scheme changes follow the same single-item reload as OnItemAdded.
        /// </summary>
        public void OnItemUpdated(object sender, object item)
        {
            if (item is DbMapLevel && (item as DbMapLevel).MapId.Id == IDMap)
            {
                if (this.MapState == MapState.Init)
                {
                    Map.RemoveWorkLevel(item as DbMapLevel);
                    Map.AddWorkLevel(item as DbMapLevel);
                }
            }
            else if (item is DbEquip && FMapAutoUpdateParams)
            {
                // изменено устройство
            }
            else if (item is DbNode && FMapAutoUpdateParams)
            {
                int id = (item as DbNode).Id;
                if (session.Query<DbMapNode>().FirstOrDefault(it => it.MapId.Id == IDMap && it.NodeId.Id == id) != null)
                {
                    if (Map != null)
                    {
                        LoadDataMap(id);
                        Map.InitParams(id);
                    }
                }
            }
            else if (item is DbMeasureScheme && FMapAutoUpdateParams)
            {
                // изменена схема сбора данных
                int id = (item as DbMeasureScheme).Id;
                if (session.Query<DbMapMeasureScheme>().FirstOrDefault(it => it.MapId.Id == IDMap && it.MeasureSchemeId.Id == id) != null)
                {
                    if (Map != null)
                    {
                        LoadDataMap(id);
                        Map.InitParams(id);
                    }
                }
            }
        }

        /// <summary>
        /// Removed map levels are not handled here. A removed node or scheme is reloaded by Id only
        /// while its link to this map can still be found.
        /// </summary>
        public void OnItemRemoved(object sender, object item)
        {
            if (item is DbNode && FMapAutoUpdateParams)
            {
                int id = (item as DbNode).Id;
                if (session.Query<DbMapNode>().FirstOrDefault(it => it.MapId.Id == IDMap && it.NodeId.Id == id) != null)
                {
                    if (Map != null)
                    {
                        LoadDataMap(id);
                        Map.InitParams(id);
                    }
                }
            }
            else if (item is DbMeasureScheme && FMapAutoUpdateParams)
            {
                int id = (item as DbMeasureScheme).Id;
                if (session.Query<DbMapMeasureScheme>().FirstOrDefault(it => it.MapId.Id == IDMap && it.MeasureSchemeId.Id == id) != null)
                {
                    if (Map != null)
                    {
                        LoadDataMap(id);
                        Map.InitParams(id);
                    }
                }
            }
        }

        public void OnCollectionChanged(object sender, CollectionChangedEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Only the designer container is disposed explicitly. The map control is a child in
        /// Controls, and base Control disposal disposes child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Owns the context menu and the timer, and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private ContextMenuStrip conMenuStrip1;
        private ToolStripMenuItem menuAddPoint;
        private ToolStripMenuItem MenuDelPoint;
        private ToolStripMenuItem MenuEndEdit;
        private System.Windows.Forms.Timer TimerCircle;
        private MenuStrip menuStrip;
        private ToolStripButton ButUpdate;
        private ToolStripButton ButParams;
        private ToolStripButton ButSettingParams;
        private ToolStripButton ButStartCircAll;
        private ToolStripButton ButStartOnceAll;
        private ToolStripButton ButSetStop;
        private ToolStripButton ButLogWork;
        private ToolStripButton ButSetting;
        private ToolStripSeparator SepCurr;
        private ToolStripSeparator SepLog;
        private ToolStripSeparator SepUpdate;

        /// <summary>
        /// Designer layout, with button images loaded from the resources. The handler names are
        /// crossed: ButParams calls ButSettingParams_Click, and ButSettingParams calls
        /// ButSettingParamsView_Click. ButSetStop starts disabled, and the timer ticks every 1000
        /// ms once enabled.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MapControl));
            conMenuStrip1 = new ContextMenuStrip(components);
            menuAddPoint = new ToolStripMenuItem();
            MenuDelPoint = new ToolStripMenuItem();
            MenuEndEdit = new ToolStripMenuItem();
            TimerCircle = new System.Windows.Forms.Timer(components);
            menuStrip = new MenuStrip();
            ButUpdate = new ToolStripButton();
            SepUpdate = new ToolStripSeparator();
            ButParams = new ToolStripButton();
            ButSettingParams = new ToolStripButton();
            ButSetting = new ToolStripButton();
            SepCurr = new ToolStripSeparator();
            ButStartCircAll = new ToolStripButton();
            ButStartOnceAll = new ToolStripButton();
            ButSetStop = new ToolStripButton();
            SepLog = new ToolStripSeparator();
            ButLogWork = new ToolStripButton();
            conMenuStrip1.SuspendLayout();
            menuStrip.SuspendLayout();
            SuspendLayout();
            // 
            // conMenuStrip1
            // 
            conMenuStrip1.Items.AddRange(new ToolStripItem[] { menuAddPoint, MenuDelPoint, MenuEndEdit });
            conMenuStrip1.Name = "contextMenuStrip1";
            conMenuStrip1.Size = new Size(219, 70);
            // 
            // menuAddPoint
            // 
            menuAddPoint.Name = "menuAddPoint";
            menuAddPoint.Size = new Size(218, 22);
            menuAddPoint.Text = "Добавить точку";
            // 
            // MenuDelPoint
            // 
            MenuDelPoint.Name = "MenuDelPoint";
            MenuDelPoint.Size = new Size(218, 22);
            MenuDelPoint.Text = "Удалить точку";
            // 
            // MenuEndEdit
            // 
            MenuEndEdit.Name = "MenuEndEdit";
            MenuEndEdit.Size = new Size(218, 22);
            MenuEndEdit.Text = "Завершить редактирование";
            // 
            // TimerCircle
            // 
            TimerCircle.Interval = 1000;
            TimerCircle.Tick += new EventHandler(TimerCircle_Tick);
            // 
            // menuStrip
            // 
            menuStrip.Dock = DockStyle.None;
            menuStrip.Items.AddRange(new ToolStripItem[] { ButUpdate, SepUpdate, ButParams, ButSettingParams, ButSetting, SepCurr, ButStartCircAll, ButStartOnceAll, ButSetStop, SepLog, ButLogWork });
            menuStrip.Location = new Point(0, 0);
            menuStrip.Name = "menuStrip";
            menuStrip.Size = new Size(302, 27);
            menuStrip.TabIndex = 17;
            menuStrip.Text = "menuStrip";
            // 
            // ButUpdate
            // 
            ButUpdate.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ButUpdate.Image = (Image)resources.GetObject("ButUpdate.Image");
            ButUpdate.ImageTransparentColor = Color.Magenta;
            ButUpdate.Name = "ButUpdate";
            ButUpdate.Size = new Size(23, 20);
            ButUpdate.Text = "Обновить";
            ButUpdate.Click += new EventHandler(ButUpdate_Click);
            // 
            // SepUpdate
            // 
            SepUpdate.Name = "SepUpdate";
            SepUpdate.Size = new Size(6, 23);
            // 
            // ButParams
            // 
            ButParams.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ButParams.Image = (Image)resources.GetObject("ButParams.Image");
            ButParams.ImageTransparentColor = Color.Magenta;
            ButParams.Name = "ButParams";
            ButParams.Size = new Size(23, 20);
            ButParams.Text = "Настройка";
            ButParams.Click += new EventHandler(ButSettingParams_Click);
            // 
            // ButSettingParams
            // 
            ButSettingParams.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ButSettingParams.Image = (Image)resources.GetObject("ButSettingParams.Image");
            ButSettingParams.ImageTransparentColor = Color.Magenta;
            ButSettingParams.Name = "ButSettingParams";
            ButSettingParams.Size = new Size(23, 20);
            ButSettingParams.Text = "Настройка связи";
            ButSettingParams.Click += new EventHandler(ButSettingParamsView_Click);
            // 
            // ButSetting
            // 
            ButSetting.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ButSetting.Image = (Image)resources.GetObject("ButSetting.Image");
            ButSetting.ImageTransparentColor = Color.Magenta;
            ButSetting.Name = "ButSetting";
            ButSetting.Size = new Size(23, 20);
            ButSetting.Text = "Настройка связи";
            ButSetting.Click += new EventHandler(ButSetting_Click);
            // 
            // SepCurr
            // 
            SepCurr.Name = "SepCurr";
            SepCurr.Size = new Size(6, 23);
            // 
            // ButStartCircAll
            // 
            ButStartCircAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ButStartCircAll.Image = (Image)resources.GetObject("ButStartCircAll.Image");
            ButStartCircAll.ImageTransparentColor = Color.Magenta;
            ButStartCircAll.Name = "ButStartCircAll";
            ButStartCircAll.Size = new Size(23, 20);
            ButStartCircAll.Text = "Циклический запрос всех приборов";
            ButStartCircAll.Click += new EventHandler(ButStartCircAll_Click);
            // 
            // ButStartOnceAll
            // 
            ButStartOnceAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ButStartOnceAll.Image = (Image)resources.GetObject("ButStartOnceAll.Image");
            ButStartOnceAll.ImageTransparentColor = Color.Magenta;
            ButStartOnceAll.Name = "ButStartOnceAll";
            ButStartOnceAll.Size = new Size(23, 20);
            ButStartOnceAll.Text = "Однократный запрос всех приборов";
            ButStartOnceAll.Click += new EventHandler(ButStartOnceAll_Click);
            // 
            // ButSetStop
            // 
            ButSetStop.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ButSetStop.Enabled = false;
            ButSetStop.Image = (Image)resources.GetObject("ButSetStop.Image");
            ButSetStop.ImageTransparentColor = Color.Magenta;
            ButSetStop.Name = "ButSetStop";
            ButSetStop.Size = new Size(23, 20);
            ButSetStop.Text = "Остановить";
            ButSetStop.Click += new EventHandler(ButSetStop_Click);
            // 
            // SepLog
            // 
            SepLog.Name = "SepLog";
            SepLog.Size = new Size(6, 23);
            // 
            // ButLogWork
            // 
            ButLogWork.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ButLogWork.Image = (Image)resources.GetObject("ButLogWork.Image");
            ButLogWork.ImageTransparentColor = Color.Magenta;
            ButLogWork.Name = "ButLogWork";
            ButLogWork.Size = new Size(23, 20);
            ButLogWork.Text = "Журнал работы";
            ButLogWork.Click += new EventHandler(ButLogWork_Click);
            // 
            // MapControl
            // 
            AllowDrop = true;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(menuStrip);
            Cursor = Cursors.Default;
            Name = "MapControl";
            Size = new Size(660, 343);
            conMenuStrip1.ResumeLayout(false);
            menuStrip.ResumeLayout(false);
            menuStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
