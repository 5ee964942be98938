/*
 * Implements IMap with properties and methods that all throw NotImplementedException, except
 * DataLoad, which only raises DataLoadComplete. Handlers can be attached to every event, but
 * DataLoadComplete is the only one this class raises. A caller waiting on OpenMapComplete, mouse,
 * key, work-level or update events from this type therefore receives nothing. Code that uses this
 * map through IMap can rely only on DataLoad and on event subscription, and must expect
 * NotImplementedException from every other member.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Map.Ingeo
{
    public class IngeoMap : IMap
    {
        #region IMap
        /// <summary>
        /// Both accessors throw, so reading or assigning the connection XML through IMap fails on
        /// this type.
        /// </summary>
        public string XmlConnectParams
        {
            get
            {
                throw new NotImplementedException();

            }

            set
            {
                throw new NotImplementedException();

            }
        }

        /// <summary>
        /// Same rule for the map object parameters XML: any get or set throws.
        /// </summary>
        public string XmlMapObjectParams
        {
            get
            {
                throw new NotImplementedException();

            }

            set
            {
                throw new NotImplementedException();

            }
        }

        public string XmlStreetDefines
        {
            get
            {
                throw new NotImplementedException();

            }

            set
            {
                throw new NotImplementedException();

            }
        }

        /// <summary>
        /// The property is write-only and its setter throws, so the object name cannot be set here.
        /// </summary>
        public string NameObject
        {
            set
            {
                throw new NotImplementedException();

            }
        }

        /// <summary>
        /// The property is read-only and its getter throws, so level names cannot be listed from
        /// this map.
        /// </summary>
        public string[] NamesLevel
        {
            get
            {
                throw new NotImplementedException();

            }
        }

        /// <summary>
        /// Getter and setter both throw, so switching the map mode raises an exception and changes
        /// no state.
        /// </summary>
        public MapMode MapMode
        {
            get
            {
                throw new NotImplementedException();

            }

            set
            {
                throw new NotImplementedException();

            }
        }

        /// <summary>
        /// A get-only state query that throws instead of reporting any MapState value.
        /// </summary>
        public MapState MapState
        {
            get
            {
                throw new NotImplementedException();

            }
        }

        /// <summary>
        /// SizeUzl, TextColor and TextSize all throw on get and set, so none of these display
        /// settings can be read or stored here.
        /// </summary>
        public int SizeUzl
        {
            get
            {
                throw new NotImplementedException();

            }

            set
            {
                throw new NotImplementedException();

            }
        }

        public Color TextColor
        {
            get
            {
                throw new NotImplementedException();

            }

            set
            {
                throw new NotImplementedException();

            }
        }

        public double TextSize
        {
            get
            {
                throw new NotImplementedException();

            }

            set
            {
                throw new NotImplementedException();

            }
        }

        /// <summary>
        /// The flag queries isCreateSquares and isTableInit throw instead of returning false, so
        /// callers cannot use them to test readiness.
        /// </summary>
        public bool isCreateSquares
        {
            get
            {
                throw new NotImplementedException();

            }
        }

        public bool isTableInit
        {
            get
            {
                throw new NotImplementedException();

            }
        }

        /// <summary>
        /// The Table and Control getters throw, so this map exposes no DataTable and no WinForms
        /// control to host.
        /// </summary>
        public DataTable Table
        {
            get
            {
                throw new NotImplementedException();

            }
        }

        public Control Control
        {
            get
            {
                throw new NotImplementedException();

            }
        }

        /// <summary>
        /// Scale throws on both get and set.
        /// </summary>
        public double Scale
        {
            get
            {
                throw new NotImplementedException();

            }

            set
            {
                throw new NotImplementedException();

            }
        }

        /// <summary>
        /// ItemMap throws on get and set, so no DbMap can be attached.
        /// </summary>
        public DbMap ItemMap
        {
            get
            {
                throw new NotImplementedException();

            }

            set
            {
                throw new NotImplementedException();

            }
        }

        /// <summary>
        /// The int-keyed, sorted text parameter lists throw on both accessors, as does
        /// MeasureListTextParams further down.
        /// </summary>
        public SortedList<int, StringBuilder> NodeListTextParams
        {
            get
            {
                throw new NotImplementedException();

            }

            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The work-level queries WorkLevels, CountWorkLevel, IndexCurrentWorkLevel and
        /// CurrentWorkLevel all throw, so they return neither a count of zero nor an empty array.
        /// </summary>
        public DbMapLevel[] WorkLevels
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public int CountWorkLevel
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public int IndexCurrentWorkLevel
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        public DbMapLevel CurrentWorkLevel
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// MapObjectParamsVersion throws on get and set.
        /// </summary>
        public Version MapObjectParamsVersion
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        public SortedList<int, StringBuilder> MeasureListTextParams
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// These are field-like events, so adding and removing handlers works, but within this
        /// class only DataLoadComplete is ever raised, and only by DataLoad.
        /// </summary>
        public event EventHandler OpenMapComplete;
        public event MapMouseEventHandler MapMouseClick;
        public event MapMouseEventHandler MapMouseMove;
        public event AddWorkLevelHandler AddWorkLevelEvent;
        public event RemoveWorkLevelHandler RemoveWorkLevelEvent;
        public event UpdateObjectHandler UpdateObjectEvent;
        public event MapMouseEventHandler MapMouseDoubleClick;
        public event EventHandler DataLoadComplete;
        public event KeyEventHandler MapKeyDown;

        /// <summary>
        /// Throws, so no area ID string is produced for the given coordinates and level.
        /// </summary>
        public string AddArea(int aX, int aY, DbMapLevel itemMapLevel)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The _old level methods AddLevel_old, InsertLevel_old and RemoveLevel_old throw, like
        /// their DbMapLevel-based counterparts.
        /// </summary>
        public bool AddLevel_old(string Name)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// dbObject is optional and defaults to null; the method throws whatever is passed.
        /// </summary>
        public bool AddPaintObject(string ID, TypeGroup typeGroup, XPBaseObject dbObject = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This batch form over an ID array throws instead of adding any of the IDs.
        /// </summary>
        public bool AddPaintObjects(string[] IDs, TypeGroup typeGroup, XPBaseObject dbObject = null)
        {
            throw new NotImplementedException();
        }

        public bool AddSelectObject(string ID)
        {
            throw new NotImplementedException();
        }

        public void AddSquares()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both AddUzl overloads throw, and the second one never reads its level type or dbObject.
        /// </summary>
        public string AddUzl(int X, int Y)
        {
            throw new NotImplementedException();
        }

        public string AddUzl(int X, int Y, TypeLevelEnum type, XPBaseObject dbObject)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws without adding the level, so AddWorkLevelEvent is not raised.
        /// </summary>
        public void AddWorkLevel(DbMapLevel itemMapLevel)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// BeginUpdate and EndUpdate both throw, so a caller that brackets its changes with them
        /// fails at the first call.
        /// </summary>
        public void BeginUpdate()
        {
            throw new NotImplementedException();
        }

        public void CancelMoveEdit()
        {
            throw new NotImplementedException();
        }

        public void ClearSelectobject()
        {
            throw new NotImplementedException();
        }

        public void CreateLevel(LevelItem LevelItem)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The only member with behavior: it loads nothing and only tells subscribers that loading
        /// is complete.
        /// </summary>
        public void DataLoad()
        {
            // The null check skips raising when no handler is attached; otherwise each handler
            // receives this map as sender and a new empty EventArgs.
            if (DataLoadComplete != null)
                DataLoadComplete(this, new EventArgs());
        }

        /// <summary>
        /// Throws, so no object is deleted and no bool is returned.
        /// </summary>
        public bool DeleteMapObject(string anObjectID, XPBaseObject dbObject = null)
        {
            throw new NotImplementedException();
        }

        public void EditObject(string ID)
        {
            throw new NotImplementedException();
        }

        public void EndUpdate()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws instead of returning the IDs found at the point.
        /// </summary>
        public string FindObjectsByPoint(int aX, int aY, DbMapLevel itemMapLevel)
        {
            throw new NotImplementedException();
        }

        public string FindSquare(string ID)
        {
            throw new NotImplementedException();
        }

        public void FindStreet(string Street)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws instead of returning an empty list for a level with no objects.
        /// </summary>
        public List<string> GetAllObjectByLevel(DbMapLevel itemMapLevel)
        {
            throw new NotImplementedException();
        }

        public string[] GetFilds(string LayerID, string TableName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws, so no two-dimensional name table is built.
        /// </summary>
        public string[,] GetLayersName()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The level visibility getters and setters throw for both the MapLevelInfo and the
        /// DbMapLevel variants.
        /// </summary>
        public bool GetLevelVisible(MapLevelInfo itemMapLevel)
        {
            throw new NotImplementedException();
        }

        public MapLevelInfo[] GetMapLevels()
        {
            throw new NotImplementedException();
        }

        public string GetMoveEditObject()
        {
            throw new NotImplementedException();
        }

        public string[] GetTables(string LayerID)
        {
            throw new NotImplementedException();
        }

        public string GetWorkLevelName(DbMapLevel itemMapLevel)
        {
            throw new NotImplementedException();
        }

        public bool GetWorkLevelVisible(DbMapLevel itemMapLevel)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// key is optional and nullable and defaults to null; the call throws in every case.
        /// </summary>
        public void InitParams(int? key = null)
        {
            throw new NotImplementedException();
        }

        public void InitTable()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// InitWork and UnInitWork throw instead of returning a success flag.
        /// </summary>
        public bool InitWork()
        {
            throw new NotImplementedException();
        }

        public bool InsertLevel_old(int Index, string Name)
        {
            throw new NotImplementedException();
        }

        public void MoveMapObject(string ID, XPBaseObject dbObject = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws before returning, so OpenMapComplete is not raised.
        /// </summary>
        public bool OpenMap()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws instead of showing a dialog, so no DialogResult comes back.
        /// </summary>
        public DialogResult OpenStreetDefines()
        {
            throw new NotImplementedException();
        }

        public void Redraw()
        {
            throw new NotImplementedException();
        }

        public void RemoveLevel(DbMapLevel itemMapLevel)
        {
            throw new NotImplementedException();
        }

        public bool RemoveLevel_old(int Index)
        {
            throw new NotImplementedException();
        }

        public void RemovePaintObject(string ID)
        {
            throw new NotImplementedException();
        }

        public bool RemoveSquares()
        {
            throw new NotImplementedException();
        }

        public void RemoveWorkLevel(DbMapLevel itemMapLevel)
        {
            throw new NotImplementedException();
        }

        public void SelectObject(string ID)
        {
            throw new NotImplementedException();
        }

        public void SetLevelVisible(MapLevelInfo itemMapLevel, bool Visible)
        {
            throw new NotImplementedException();
        }

        public void SetMapObjectVisible(string anObjectID, bool visible)
        {
            throw new NotImplementedException();
        }

        public void SetMapSize()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws without reading LavelAlarm, Blink or dbObject.
        /// </summary>
        public bool SetObjectColor(string ID, int LavelAlarm, bool Blink, XPBaseObject dbObject = null)
        {
            throw new NotImplementedException();
        }

        public void SetWorkLevelVisible(DbMapLevel itemMapLevel, bool Visible)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws whether Scale is true or false.
        /// </summary>
        public bool ShowObject(string[] anObjectIDs, bool Scale)
        {
            throw new NotImplementedException();
        }

        public void StopModule()
        {
            throw new NotImplementedException();
        }

        public bool UnInitWork()
        {
            throw new NotImplementedException();
        }

        public void UpdateMoveEdit()
        {
            throw new NotImplementedException();
        }

        public void UpdateUzlSize()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws instead of answering false, so an existence check cannot guard other calls on
        /// this type.
        /// </summary>
        public bool WorkLevelExist(DbMapLevel itemMapLevel)
        {
            throw new NotImplementedException();
        }

        public void ZoomToArea()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both ZoomToObject overloads throw, and the one that takes a Scale value never applies
        /// it.
        /// </summary>
        public bool ZoomToObject(string ID)
        {
            throw new NotImplementedException();
        }

        public bool ZoomToObject(string ID, double Scale)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// ZoomToSq, ZoomToArea and ZoomUp throw as well, so no zoom operation works on this map.
        /// </summary>
        public bool ZoomToSq(string ID)
        {
            throw new NotImplementedException();
        }

        public void ZoomUp()
        {
            throw new NotImplementedException();
        }
        #endregion IMap
    }
}
