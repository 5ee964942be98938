using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Text;

using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;
namespace ObvaTo.Map
{
    //обработчик удаления рабочего уровня
    public delegate void RemoveWorkLevelHandler(object sendet, WorkLevelEventArgs e);
    // обработчик обновления данных объекта карты
    public delegate void UpdateObjectHandler(object sender, UpdateObjectEventArgs e);
    //обработчик сабытий карты
    public delegate void MapMouseEventHandler(object sender, MapMouseEventArgs e);
    // обработчик событий меню карты
    public delegate void MenuEventHandler(object sender, MapMouseEventArgs e);
    // обработчик инициализации
    public delegate void InitEventHandler(object sender, InitEventArgs e);

    //тип активных объектов на карте
    public enum TypeGroup
	{
        //общие активные объекты
		Uzl,Square,Area,Select,
        /// <summary>
        /// Неизвестные активные объекты
        /// </summary>
		None
	};

    // тип уровней
	public enum TypeLevelEnum
	{
        // уровень с узлами учетов
        [System.ComponentModel.Description("Точки учета")]
        MeasureScheme = 1,
        // уровень с узлами
        [System.ComponentModel.Description("Объекты учета")]
        Node = 2,
        //сетка
        [System.ComponentModel.Description("Сетка")]
        Square = 3,
        //районы
        [System.ComponentModel.Description("Районы")]
        MapArea = 4,
        // Members used by the map code (appended; no existing value changed)
        Station, Tube, State, Other, Zone
	};

    /// <summary>
    /// Lifecycle of the map window. The default value is None, so a window whose state was never
    /// set reads as not opened.
    /// </summary>
    public enum MapState
    {
        None,
        Open,
        /// <summary>
        /// Listed after Open, so a numeric comparison such as state &gt;= Open covers both an
        /// opened map and an initialised one.
        /// </summary>
        Init
    }

    // режим работы карты
    public enum MapMode
    {
        /// <summary>
        /// View has value 0, so an unset mode means viewing rather than editing.
        /// </summary>
        View,
        Edit,
        // Members used by the map form (appended; the form sets only View and Edit)
        None, Gis
    }

    // Status
    public enum StatusEnum
    {
        /// <summary>
        /// Unknown is listed first but is worth 5, so default(StatusEnum) is Work (0), not Unknown.
        /// Code that needs "unknown" must assign it explicitly.
        /// </summary>
        [System.ComponentModel.Description("")]
        Unknown = 0x0005,
        /// <summary>
        /// Values 0 to 5 form a plain range of states. They are not bit flags, because Alarm (3)
        /// equals Off | NotArh.
        /// </summary>
        [System.ComponentModel.Description("Работает нормально")]
        Work = 0x0000,
        [System.ComponentModel.Description("Контроль архивов отключен")]
        Off = 0x0001,
        [System.ComponentModel.Description("Нет архива")]
        NotArh = 0x0002,
        [System.ComponentModel.Description("Нештатная ситуация")]
        Alarm = 0x0003,
        [System.ComponentModel.Description("Критическая ошибка")]
        Error = 0x0004,
        /// <summary>
        /// Edit (0x100) lies outside the 0..5 range, so a range check on the status values will not
        /// accept it.
        /// </summary>
        [System.ComponentModel.Description("Редактирование")]
        Edit = 0x0100
    }

    /// <summary>
    /// Internal to this assembly. It has the same members and values as RasterMap.StatusEnum, but
    /// the two are separate types and need a cast to convert.
    /// </summary>
    enum StatusEnumDevExpress
    {
        None = 0,
        Moved = 1,
    }

    // Настройки АРХИВА
    [Flags]
    public enum MapArchiveTypeEnum
    {
        //Архив по умолчанию
        [System.ComponentModel.Description("Текущие")]
        Curr    = -1,       //тек.
        /// <summary>
        /// Curr is -1, which has every bit set. Under [Flags], Curr.HasFlag(Day) and
        /// Curr.HasFlag(Hour) are both true, so test Curr by equality before testing flags.
        /// </summary>
        [System.ComponentModel.Description("Нет")]
        None    = 0x00,     //нет
        /// <summary>
        /// Day | Hour equals 3, which has no named member; ToString on it yields "Day, Hour".
        /// </summary>
        [System.ComponentModel.Description("Суточный архив")]
        Day     = 0x01,     //сут.
        [System.ComponentModel.Description("Часовой архив")]
        Hour    = 0x02,     //час.
    }
    /// <summary>
    /// Plain sequential enum starting at 0, so the default is Date. The Description attribute
    /// carries the text shown for each choice.
    /// </summary>
    public enum MapArchiveTypeViewEnum
    {
        [System.ComponentModel.Description("На дату")]
        Date,
        [System.ComponentModel.Description("На час")]
        Hour,
        [System.ComponentModel.Description("На текущий час")]
        CurrentHour,
        [System.ComponentModel.Description("На предыдущий час")]
        PreviousHour,
        [System.ComponentModel.Description("Последняя запись")]
        LastRecord
    }

    /// <summary>
    /// Contract of the map window. Object identifiers pass through it as strings, while database
    /// objects are passed as optional XPBaseObject arguments that default to null.
    /// </summary>
    public interface IMap
    {
        // окончание открытия карты
        event EventHandler OpenMapComplete;
        // окончание считывания списка объектов
        event EventHandler DataLoadComplete;
        // кликнули на карте
        event MapMouseEventHandler MapMouseClick;
        // передвигали мышкой на карте
        event MapMouseEventHandler MapMouseMove;
        // двойной клок мыши на карте
        event MapMouseEventHandler MapMouseDoubleClick;
        // добавлен рабочий уровень
        event AddWorkLevelHandler AddWorkLevelEvent;
        // удаляется рабочий уровень
        event RemoveWorkLevelHandler RemoveWorkLevelEvent;
        //событие изменения 
        event UpdateObjectHandler UpdateObjectEvent;
        //keydown
        event KeyEventHandler MapKeyDown;  

        //входящая строка параметров подключения
        string XmlConnectParams { get; set; } 
        //исходящия строка с параметрами объекта
        string XmlMapObjectParams { get; set; } 

        //входящая строка распределения улиц по зонам
        string XmlStreetDefines { get; set; }  

        // имя объекта
        string NameObject { set; }
        //названия уровней
        string[] NamesLevel { get; }

        //свойства окна
        MapMode MapMode { get; set; }
        /// <summary>
        /// Database record of the map that is open in this window.
        /// </summary>
        DbMap ItemMap { get; set; }
        /// <summary>
        /// Read-only to callers, so only the implementation moves the window between None, Open and
        /// Init.
        /// </summary>
        MapState MapState { get; }

        //размер узла
        int SizeUzl { get; set; }

        //цвет текста и его размер
        System.Drawing.Color TextColor { get; set; }
        /// <summary>
        /// Text size is a double, unlike SizeUzl, which is an int.
        /// </summary>
        double TextSize { get; set; }

        //свойство для определения, настроен ли уровень с сеткой
        bool isCreateSquares { get; }

        //таблица для привязки ошибок
        bool isTableInit { get; }
        /// <summary>
        /// Check isTableInit before reading Table, since the two are exposed separately.
        /// </summary>
        DataTable Table { get;  }

        /// <summary>
        /// Windows Forms control that hosts the map and can be placed on a form.
        /// </summary>
        Control Control { get; }


        // масштаб карты
        double Scale { get; set; }

        // открытие файла карты
        bool OpenMap();
        // считывание и первоначальная обработка данных
        void DataLoad();
        // инициализация необходимых параметров
        void InitParams(int? key = null);
        // создание всех объектов при старте проекта
        bool InitWork();
        /// <summary>
        /// Counterpart of InitWork. Both report success as a bool rather than by throwing.
        /// </summary>
        bool UnInitWork();
        // работа с окном карты



        // добавление уровня
        bool AddLevel_old(string Name);
        // вставка уровня
        bool InsertLevel_old(int Index, string Name);
        // удаление уровня
        bool RemoveLevel_old(int Index);


        // добавление точек
        string AddUzl(int X, int Y, TypeLevelEnum type, XPBaseObject dbObject = null);

        // работа с выделенными объектами (для работы с группами)

        // добавить на текущий уровень сетку
        void AddSquares();
        // удалить сетку, если она есть на текущем уровне
        bool RemoveSquares();
        // сместить объекты к центру не изменяя масштаба
        void ZoomUp();
        // схлопнуть в область
        void ZoomToArea();
        // сместить к указанному объекту
        bool ZoomToObject(string ID);
        // сместить к указанному объекту и перейти в указанный масштаб
        bool ZoomToObject(string ID, double Scale);
        // сместить к указанному квадрату
        bool ZoomToSq(string ID);
        // найти квадрат в котором находится объект
        string FindSquare(string ID);

        // удаление объекта
        bool DeleteMapObject(string anObjectID, XPBaseObject dbObject = null);
        //Для объектов
        //Visible - откл/вкл отображения объекта с заданным anObjectID
        void SetMapObjectVisible(string anObjectID, bool visible);

        // отметить объекты
        bool AddPaintObject(string ID, TypeGroup typeGroup, XPBaseObject dbObject = null);
        /// <summary>
        /// Batch form of AddPaintObject; the same group type and database object apply to every ID
        /// in the array.
        /// </summary>
        bool AddPaintObjects(string[] IDs, TypeGroup typeGroup, XPBaseObject dbObject = null);

        /// <summary>
        /// Returns a bool, unlike SelectObject, which returns nothing.
        /// </summary>
        bool AddSelectObject(string ID);
        /// <summary>
        /// Clears what AddSelectObject added.
        /// </summary>
        void ClearSelectobject();

        // убрать метку
        void RemovePaintObject(string ID);

        // установить цвет объекта
        // ID - ключевое свойство
        // LavelAlarm - уровень аварии
        // Blink - мигание
        bool SetObjectColor(string ID, int LavelAlarm, bool Blink, XPBaseObject dbObject = null);

        // показать выбранный
        bool ShowObject(string[] anObjectIDs, bool Scale);

        //выделить объект
        void SelectObject(string ID);

        // переместить объекта
        void MoveMapObject(string ID, XPBaseObject dbObject = null);

        // редактировать объект
        void EditObject(string ID);

        // получить список имен слоев
        string[,] GetLayersName();

        // получить список таблиц слоя
        string[] GetTables(string LayerID);

        // получить список полей таблицы
        string[] GetFilds(string LayerID, string TableName);

        // выбор улиц для районов
        DialogResult OpenStreetDefines();

        // поиск улицы
        void FindStreet(string Street);

        // закрыть объект, очиста ресурсов
        void StopModule();
        // установить размер матовского окна
        void SetMapSize();
        //обновление матовского окна
        void Redraw();
        //обновить размеры узлов
        void UpdateUzlSize();
        // начало пакетного обновления
        void BeginUpdate();
        // окончание пакетного обновления
        void EndUpdate();


        //Два свойства для автоматического обновления списка
        //Распред. подключений
        SortedList<int, StringBuilder> NodeListTextParams { get; set; }
        //ТУ
        SortedList<int, StringBuilder> MeasureListTextParams { get; set; }


        // * РАБОТА С РАБОЧИМИ УРОВНЯМИ *
        // добавить рабочий уровень
        void AddWorkLevel(DbMapLevel itemMapLevel);
        // удалить рабочий уровень
        void RemoveWorkLevel(DbMapLevel itemMapLevel);
        // есть ли указаный уровень
        bool WorkLevelExist(DbMapLevel itemMapLevel);
        // показан ли рабочий уровень
        bool GetWorkLevelVisible(DbMapLevel itemMapLevel);
        // показан ли уровень
        bool GetLevelVisible(MapLevelInfo itemMapLevel);
        // сделать рабочий уровень видимым
        void SetWorkLevelVisible(DbMapLevel itemMapLevel, bool Visible);
        // сделать уровень видимым
        void SetLevelVisible(MapLevelInfo itemMapLevel, bool Visible);
        // поиск всех объектов в указанной точке на любом рабочем уровне
        string FindObjectsByPoint(int aX, int aY, DbMapLevel itemMapLevel);
        // создать зону FromUzlsClosed
        string AddArea(int aX, int aY, DbMapLevel itemMapLevel);

        // найти все объекты на рабочем уровне
        // return list keys string
        List<string> GetAllObjectByLevel(DbMapLevel itemMapLevel);

        // создать уровень
        void CreateLevel(LevelItem LevelItem);

        // удалить уровень
        void RemoveLevel(DbMapLevel itemMapLevel);

        // получить имя рабочего уровня
        string GetWorkLevelName(DbMapLevel itemMapLevel);
        // получить список рабочих уровней
        DbMapLevel[] WorkLevels { get; }
        // количество рабочих уровней
        int CountWorkLevel { get; }

        //индекс текущего рабочего уровня
        int IndexCurrentWorkLevel { get; set; }

        // текущий рабочий уровень
        DbMapLevel CurrentWorkLevel { get; set; }

        //список настроенных уровней
        MapLevelInfo[] GetMapLevels();




        // версия параметров объекта карты
        Version MapObjectParamsVersion { get; set; }


        // функции с DevExpress
        void InitTable();
        // получить GUID объекта, который редактируем
        string GetMoveEditObject();
        // Прервать редактирование
        void CancelMoveEdit();
        /// <summary>
        /// Together with GetMoveEditObject and CancelMoveEdit, this drives a move/edit of the
        /// single object identified by the GUID.
        /// </summary>
        void UpdateMoveEdit();

    }

    /// <summary>
    /// Ties a key string to its database level record.
    /// </summary>
    public interface IMapLevel
    {
        /// <summary>
        /// Settable, so the level record can be reassigned after the key has been created.
        /// </summary>
        DbMapLevel itemMapLevel { get; set; }
        string Key { get; }
    }

}
