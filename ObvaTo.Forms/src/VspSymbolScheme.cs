using DevExpress.Spreadsheet;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Services;
using static ObvaTo.Data.SymbolSchema.SymbolSchema;

namespace ObvaTo.Forms
{
    [ToolboxBitmap(typeof(VspSymbolScheme), "ToolboxImages.SymbolSchema.png")]
    public partial class VspSymbolScheme : XtraScrollableControl
    {
        /// <summary>
        /// Schema model that the surface edits and that undo and redo snapshots copy.
        /// </summary>
        public Data.SymbolSchema.SymbolSchema SymbolSchema = new Data.SymbolSchema.SymbolSchema();
        /// <summary>
        /// Newest entry is kept at index 0. The list is capped at FBufWarnings entries by
        /// InsertLogMessage.
        /// </summary>
        public BindingList<string> LogMessages = new BindingList<string>();
        /// <summary>
        /// Most entries LogMessages may hold. When a new message pushes past it, the oldest entries
        /// are dropped.
        /// </summary>
        int FBufWarnings = 1000;
        public List<int> IdItemEquipAssignSchemes = new List<int>();
        public SetTypeEnum SymbolSchemePurpose;
        public List<string> TypeSummary;
        public bool SavingChanges = true;
        /// <summary>
        /// One undo/redo snapshot: the schema as an object and as XML, the equipment ids it
        /// belonged to, and the time it was taken.
        /// </summary>
#if UNUSED_UNDO_CLASS
        public class FUndoRedoUzelSchemaEditor
        {
            public FUndoRedoUzelSchemaEditor()
            {
                // Starts with an empty schema so a fresh snapshot never holds a null
                // SaveSchemaData.
                SaveSchemaData = new Data.SymbolSchema.SymbolSchema();
            }

            public DateTime DateAction
            {
                get; set;
            }
            public int EquipId
            {
                get; set;
            }
            public int EquipTypeId
            {
                get; set;
            }
            public int EquipIdAsoi
            {
                get; set;
            }
            public XmlDocument SaveSchemaDataXml
            {
                get; set;
            }
            public Data.SymbolSchema.SymbolSchema SaveSchemaData
            {
                get; set;
            }
        }
#endif
        /// <summary>
        /// Undo/redo history. FUndoRedoCount tracks the position inside it, and
        /// UndoRedoCountChanged reports changes to it.
        /// </summary>
        public List<FUndoRedoUzelSchemaEditor> UndoRedoUzelSchemaEditorList = new List<FUndoRedoUzelSchemaEditor>();
        bool FUndoRun = false;
        bool FRedoRun = false;
        bool FUndoRedoAddList = false;
        int FUndoRedoCount = 0;
        bool FEditMode = false;
        public bool UndoRedoStart;
        public bool PasteStart;
        public List<SchemaItem> ItemsSchema = new List<SchemaItem>();
        public Point? ItemStartPoint = null;
        private Point? FMousePos = null;
        private Point? MouseStartSelect = null;
        public Point? MouseStartPoint = null;
        public bool KeyDownShift;
        public bool KeyDownControl;
        public bool KeyDownAlt;
        public int EquipId = -1;
        public int EquipIdAsoi = -1;
        public int EquipIdTypeAsoi = -1;
        public int EquipIdType { get; set; } = -1;
        public bool SchemaChanged = false;
        /// <summary>
        /// Schema format version this surface writes.
        /// </summary>
        private string FSchemaVersion = "1.3";
        /// <summary>
        /// Snap step in pixels. Changing it through GridSize redraws the grid.
        /// </summary>
        private int FGridSize = 5;
        private bool FUseGrid = false;
        public bool UseTxtSystemSchema = false;
        public bool UseToolTipSystemSchema = false;
        public bool LoadEquipSchema = false;
        private bool FSkipKey = false;
        private bool FSkipClick = false;
        private bool FSkipMove = false;
        private bool FItemMove;
        private bool FItemMoveResize;
        private string FSQLConnectionString;
        private string FClipboardXmlString = "";
        private Bitmap backBuffer;
        private Graphics bufferGraphics;
        private int? x;
        private int? y;
        private int? width;
        private int? height;
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.DateTimePicker dateTimePickerHome;
        public System.Windows.Forms.TextBox textBoxDateHome;
        public System.Windows.Forms.TextBox textBoxDateEnd;
        public System.Windows.Forms.DateTimePicker dateTimePickerEnd;
        public System.Windows.Forms.TextBox dateTimeText;
        public System.Windows.Forms.ToolTip ToolTip;
        /// <summary>
        /// Every assignment raises OnEditModeChanged, even when the value is unchanged, so
        /// listeners refresh each time it is set.
        /// </summary>
        public bool EditMode
        {
            get { return FEditMode; }
            set
            {
                FEditMode = value;
                OnEditModeChanged();
            }
        }
        /// <summary>
        /// The grid is redrawn only when the value actually changes, so setting the same value
        /// again costs nothing.
        /// </summary>
        public bool UseGrid
        {
            get { return FUseGrid; }
            set
            {
                if (FUseGrid != value)
                {
                    FUseGrid = value;
                    VspSymbolScheme_Grid(true);
                }
            }
        }
        /// <summary>
        /// Like UseGrid, the grid is redrawn only on a real change. Values of zero or below are not
        /// checked here.
        /// </summary>
        public int GridSize
        {
            get { return FGridSize; }
            set
            {
                if (FGridSize != value)
                {
                    FGridSize = value;
                    VspSymbolScheme_Grid(true);
                }
            }
        }

        public string SQLConnectionString { get; set; }

        public Form ParentFormWnd;
        public TypeParameterViewSymbolSchemeEnum TypeParemeter = TypeParameterViewSymbolSchemeEnum.ParameterValue;
        public event SelectedItemChangedEventHandler SelectedItemChanged;
        public event UndoRedoCountChangedEventHandler UndoRedoCountChanged;
        public event SelectedItemMovedEventHandler SelectedItemMoved;
        public event SelectedItemChangedEventHandler LeftClickItem;
        public event SelectedItemChangedEventHandler RightClickItem;
        public event SelectedItemChangedEventHandler DoubleClickItem;
        public event SelectedItemChangedEventHandler ItemAdded;
        public event SelectedItemChangedEventHandler ItemRemoved;
        public event EventHandler Loaded;
        /// <summary>
        /// The default archive range is the last 31 days up to today's midnight. Both ends are
        /// taken at construction.
        /// </summary>
        public DateTime DateHomeArch = DateTime.Now.Date.AddDays(-31);
        public DateTime DateEndArch = DateTime.Now.Date;

        public string SchemaInitDirectory = "";
        public string SchemaFileName = "";

        /// <summary>
        /// Stays true until loading finishes, so handlers can ignore changes made while the schema
        /// is being built.
        /// </summary>
        public bool Loading = true;
        /// <summary>
        /// Sets up a user-painted, double-buffered, focusable surface.
        /// </summary>
        public VspSymbolScheme()
        {
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            TabStop = true;
            InitializeComponent();

            // The back buffer is sized from Width and Height before they are set to 850 x 950
            // further down, so it matches the design-time size rather than the final one.
            backBuffer = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            bufferGraphics = Graphics.FromImage(backBuffer);

            // These quality settings apply only to drawing into the back buffer, not to the
            // control's own Graphics.
            bufferGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
            bufferGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            bufferGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            // The grid is drawn once here, into the back buffer, before the size changes below.
            VspSymbolScheme_Grid();

            this.BackgroundImageLayout = ImageLayout.None;

            DoubleBuffered = true;
            AutoScroll = false;
            Width = 850;
            Height = 950;

            dateTimePickerHome.Top = 3;
            dateTimePickerEnd.Top = 3;

            // This overrides the Top = 3 set just above, so the pickers and the date text always
            // end up at Top = 0.
            dateTimePickerEnd.Top = 0; dateTimePickerHome.Top = 0; dateTimeText.Top = 0;
            dateTimePickerHome.BackColor = this.BackColor; dateTimePickerEnd.BackColor = this.BackColor;
            // This overrides the BackColor assignment on the previous line, so both pickers end up
            // with the Info system color.
            dateTimePickerEnd.BackColor = System.Drawing.SystemColors.Info; dateTimePickerHome.BackColor = System.Drawing.SystemColors.Info;
            dateTimeText.BackColor = System.Drawing.SystemColors.Info;
            // Index order matters: position N holds the description of the Nth TypeSummaryValue,
            // and code that indexes TypeSummary by that enum depends on it.
            TypeSummary = new List<string>();
            TypeSummary.Insert(0, VspCommonHelper.GetDescription(TypeSummaryValue.No));
            TypeSummary.Insert(1, VspCommonHelper.GetDescription(TypeSummaryValue.IS));
            TypeSummary.Insert(2, VspCommonHelper.GetDescription(TypeSummaryValue.IR));
            TypeSummary.Insert(3, VspCommonHelper.GetDescription(TypeSummaryValue.IT));
            TypeSummary.Insert(4, VspCommonHelper.GetDescription(TypeSummaryValue.US));
            TypeSummary.Insert(5, VspCommonHelper.GetDescription(TypeSummaryValue.UR));
            TypeSummary.Insert(6, VspCommonHelper.GetDescription(TypeSummaryValue.UT));
        }

        #region Действия пользователя

        public void ClearLogMessages()
        {
            LogMessages.Clear();
        }

        public void InsertLogMessage(string message)
        {
            // The timestamp uses the invariant culture, so the log text has the same form on any
            // regional setting.
            LogMessages.Insert(0, DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + message);
            // The limit is enforced after every insert, so the list never stays above
            // FBufWarnings. Last() is the oldest entry because new ones go in at index 0.
            while (LogMessages.Count > FBufWarnings)
                LogMessages.Remove(LogMessages.Last());
        }



        #endregion

        /// <summary>
        /// Binds a metering parameter to a label and sets its tooltip, default text and value
        /// formatting from it. A null vzlparam leaves the item untouched.
        /// </summary>
        public void AddParam(PAMelvizaParamItem vzlparam, SchemaItemLabel item)
        {
            if (vzlparam != null)
            {
                // The item is deselected when a parameter is bound to it.
                item.Selected = false;
                item.Tag = vzlparam;
                // The parameter id is bound only in parameter-value view. Other view types keep
                // the item's existing IDParam.
                if (TypeParemeter == TypeParameterViewSymbolSchemeEnum.ParameterValue)
                {
                    item.IDParam = vzlparam.ParamID;
                }

                item.ToolTip = "";
                item.FullEquipName = "";
                // Equipment identity is copied onto the item only for equipment schemas. Other
                // purposes leave FullEquipName empty.
                if (SymbolSchemePurpose == SetTypeEnum.EquipmentSchema)
                {
                    item.FullEquipName = vzlparam.FullEquipName;
                    item.EquipID = EquipId;
                    item.EquipTypeID = EquipIdType;
                    item.EquipIdAsoi = EquipIdAsoi;
                }
                // The channel is appended only when it is positive. For example, channel 2 gives
                // "Name, канал:2" and channel 0 gives just "Name".
                if (vzlparam.Channel > 0)
                {
                    item.ToolTip = vzlparam.ParamName + ", канал:" + vzlparam.Channel;
                }
                else
                {
                    item.ToolTip = vzlparam.ParamName;
                }
                item.DefaultText = item.ToolTip;


                // The formatting below applies only when the exact type is LabelValue. Other label
                // kinds keep only the tooltip and default text.
                if (item.ItemType == SchemaItemType.ParamLabel)
                {
                    int i = 0;
                    // Holding Alt replaces any existing start text with the parameter name.
                    // Otherwise the name is used only when the start text is blank.
                    if (StringHelper.IsNullOrWhiteSpace(((SchemaItemLabelValue)item).StartText) || KeyDownAlt)
                        ((SchemaItemLabelValue)item).StartText = item.ToolTip;

                    ((SchemaItemLabelValue)item).ReversDescBits = vzlparam.ReversDescBits;
                    // An explicit format from the parameter fixes the item's format and turns off
                    // format editing. Enum parameters with no format get EnumAuto instead, which
                    // changes vzlparam itself.
                    if (vzlparam.FormatCode != ((int)ParamFormat.UnDefine))
                    {
                        item.EnableFormat = false;
                        ((SchemaItemLabelValue)item).Format = (ParamFormat)vzlparam.FormatCode;
                    }
                    else if (vzlparam.ParamType == ParamMelvizaTypeEnum.MelvizaEnum || vzlparam.ParamType == ParamMelvizaTypeEnum.MelvizaUserEnum)
                    {
                        vzlparam.FormatCode = (int)ParamFormat.EnumAuto;
                    }

                    ((SchemaItemLabelValue)item).TypeParamMelviza = vzlparam.ParamType;
                    ((SchemaItemLabelValue)item).BinaryValueVariants.Clear();
                    // The groups of format codes pick the display style. Codes 7–9 show bits, and
                    // the default group shows numbers with a server unit.
                    switch (vzlparam.FormatCode)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 10:
                        case 12:
                            ((SchemaItemLabelValue)item).BinaryValueVariants.AddRange(vzlparam.ItemValues);
                            ((SchemaItemLabelValue)item).UseSpServerUnit = false;
                            ((SchemaItemLabelValue)item).Separator = "";
                            // The ": " suffix is added only while the start text still equals the
                            // plain tooltip, so a user-edited start text is kept as it is.
                            if (((SchemaItemLabelValue)item).StartText == item.ToolTip)
                            {
                                ((SchemaItemLabelValue)item).StartText = ((SchemaItemLabelValue)item).StartText + ": ";
                            }
                            break;
                        case 7:
                        case 8:
                        case 9:
                            ((SchemaItemLabelValue)item).BinaryValueVariants.AddRange(vzlparam.ItemValues);
                            ((SchemaItemLabelValue)item).UseSpServerUnit = false;
                            // BitNumber is raised to at least the highest value among the
                            // variants, never lowered. For example, variants up to 5 with
                            // BitNumber 3 give BitNumber 5.
                            if (((SchemaItemLabelValue)item).BitNumber < (i = GetMaxBinaryValueInc(((SchemaItemLabelValue)item).BinaryValueVariants)))
                                ((SchemaItemLabelValue)item).BitNumber = i;
                            break;
                        default:

                            ((SchemaItemLabelValue)item).BinaryValueVariants.AddRange(vzlparam.ItemValues);
                            // "= " and the unit separator are set only when the start text is
                            // untouched. A customised start text also keeps its unit settings.
                            if (((SchemaItemLabelValue)item).StartText == item.ToolTip)
                            {
                                ((SchemaItemLabelValue)item).StartText = ((SchemaItemLabelValue)item).StartText + "= ";
                                ((SchemaItemLabelValue)item).Separator = ", ";
                                ((SchemaItemLabelValue)item).UseSpServerUnit = true;
                            }
                            break;
                    }
                }

            }
        }

        /// <summary>
        /// Creates a constant text label, either fresh or copied from oldItem, then places it on
        /// the surface or inside targetItem.
        /// </summary>
        public SchemaItem AddSimpleLabel(Point location, string text, SchemaItem targetItem, SchemaItemLabel oldItem = null)
        {
            SchemaItemLabel item = new SchemaItemLabel();
            item.IDParam = -1;
            if (oldItem == null)
            {
                item.DefaultText = text;
                item.ToolTip = text;
            }
            else
            {
                //Коприуем с прототипа
                CopyPropertiesForItem(item, oldItem);
                CopyPropertiesForItem_Style(item, oldItem);
                CopyPropertiesForItemLabel(item, oldItem);
            }

            // On the surface, AddItemFinish runs before Controls.Add. Inside a container the item
            // is added first and finished afterwards. Keep this order in every Add method.
            if (targetItem == null)
            {
                item.DoAutoSizeChilds();
                AddItemFinish(item, location);
                Controls.Add(item);
            }
            else
            {
                item.DoAutoSizeChilds();
                targetItem.Controls.Add(item);
                AddItemFinish(item, location);
            }
            return item;
        }

        /// <summary>
        /// Same flow as AddSimpleLabel, for a time-stamp label.
        /// </summary>
        public SchemaItem AddSimpleTimeLabel(Point location, string text, SchemaItem targetItem, SchemaItemLabelTime oldItem = null)
        {
            SchemaItemLabelTime item = new SchemaItemLabelTime();
            item.IDParam = -1;
            if (oldItem == null)
            {
                item.DefaultText = text;
                item.ToolTip = text;
            }
            else
            {
                //Коприуем с прототипа
                CopyPropertiesForItem(item, oldItem);
                CopyPropertiesForItem_Style(item, oldItem);
                CopyPropertiesForItemLabelTime(item, oldItem);
            }

            if (targetItem == null)
            {
                item.DoAutoSizeChilds();
                AddItemFinish(item, location);
                Controls.Add(item);
            }
            else
            {
                item.DoAutoSizeChilds();
                targetItem.Controls.Add(item);
                AddItemFinish(item, location);
            }
            return item;
        }

        /// <summary>
        /// Same flow as AddSimpleLabel, for a picture.
        /// </summary>
        public SchemaItem AddSimplePict(Point location, string text, SchemaItem targetItem, SchemaItemPict oldItem = null)
        {
            SchemaItemPict item = new SchemaItemPict();
            item.IDParam = -1;
            if (oldItem == null)
            {
                item.DefaultText = text;
                item.ToolTip = text;
            }
            else
            {
                //Коприуем с прототипа
                CopyPropertiesForItem(item, oldItem);
                CopyPropertiesForItem_Style(item, oldItem);
                CopyPropertiesForItemPict(item, oldItem);
            }

            if (targetItem == null)
            {
                item.DoAutoSizeChilds();
                AddItemFinish(item, location);
                Controls.Add(item);
            }
            else
            {
                item.DoAutoSizeChilds();
                targetItem.Controls.Add(item);
                AddItemFinish(item, location);
            }
            return item;
        }

        /// <summary>
        /// Same flow as AddSimpleLabel, for a shape.
        /// </summary>
        public SchemaItem AddSimpleGrphObj(Point location, string text, SchemaItem targetItem, SchemaItemGrphObj oldItem = null)
        {
            SchemaItemGrphObj item = new SchemaItemGrphObj();
            item.IDParam = -1;
            if (oldItem == null)
            {
                item.DefaultText = text;
                item.ToolTip = text;
            }
            else
            {
                //Коприуем с прототипа
                CopyPropertiesForItem(item, oldItem);
                CopyPropertiesForItem_Style(item, oldItem);
                CopyPropertiesForItemGrphObj(item, oldItem);
            }

            if (targetItem == null)
            {
                item.DoAutoSizeChilds();
                AddItemFinish(item, location);
                Controls.Add(item);
            }
            else
            {
                item.DoAutoSizeChilds();
                targetItem.Controls.Add(item);
                AddItemFinish(item, location);
            }

            return item;
        }

        /// <summary>
        /// Adds or rebinds a value label. If targetItem is already a value label, that label is
        /// reused and rebound in place instead of adding a new one.
        /// </summary>
        public SchemaItem AddParamLabel(Point location, PAMelvizaParamItem vzlparam, SchemaItem targetItem, SchemaItemLabelValue oldItem = null)
        {
            SchemaItemLabelValue item = null;

            if (targetItem != null && targetItem.GetType() == typeof(SchemaItemLabelValue))
            {
                item = (SchemaItemLabelValue)targetItem;
                // targetItem is cleared so the reused label is not nested inside itself; being
                // already on the scheme, it is not registered again.
                targetItem = null;
            }
            else
            {
                item = new SchemaItemLabelValue();
            }

            // Dropped onto a spreadsheet item, the label records the selected cell: FPointCell[0]
            // is the row and [1] is the column.
            if (targetItem != null && targetItem.GetType() == typeof(SchemaItemSpreadsheet))
            {
                item.RowTbl = (targetItem as SchemaItemSpreadsheet).FPointCell[0];
                item.ColumnTbl = (targetItem as SchemaItemSpreadsheet).FPointCell[1];
            }

            if (vzlparam != null)
            {
                AddParam(vzlparam, item);

            }
            else
            {
                // Without a parameter the label becomes a constant with IDParam -1. The text setup
                // runs only when there is no prototype to copy from.
                item.IDParam = -1;

                if (oldItem == null)
                {
                    item.ToolTip = "Константа";
                    item.DefaultText = "Константа";
                    item.Value = item.StartValue;
                    item.UseSpServerUnit = false;
                    item.Separator = "";
                    item.StartText = item.ToolTip + ": ";
                }
                else
                {
                    CopyPropertiesForItem(item, oldItem);
                    CopyPropertiesForItem_Style(item, oldItem);
                    CopyPropertiesForItemLabel(item, oldItem);
                    CopyPropertiesForItemLabelValue(item, oldItem);
                }
            }
            if (targetItem == null)
            {
                item.DoAutoSizeChilds();
                AddItemOnce(item, location);
            }
            else
            {
                item.DoAutoSizeChilds();
                // Inside a container, items on schemas other than equipment schemas always take
                // the surface's equipment ids.
                if (SymbolSchemePurpose != SetTypeEnum.EquipmentSchema)
                {
                    item.EquipID = EquipId;
                    item.EquipTypeID = EquipIdType;
                    item.EquipIdAsoi = EquipIdAsoi;
                }

                // A negative id means it is unset. Any id still unset falls back to the surface's
                // own id.
                if (item.EquipID < 0)
                    item.EquipID = EquipId;
                if (item.EquipTypeID < 0)
                    item.EquipTypeID = EquipIdType;
                if (item.EquipIdAsoi < 0)
                    item.EquipIdAsoi = EquipIdAsoi;

                targetItem.Controls.Add(item);
                AddItemFinish(item, location);
            }

            return item;
        }

        /// <summary>
        /// Same flow as AddParamLabel, for a temperature value label.
        /// </summary>
        public SchemaItem AddTemperatureParamLabel(Point location, PAMelvizaParamItem vzlparam, SchemaItem targetItem, SchemaItemTemperatureLabelValue oldItem = null)
        {
            SchemaItemTemperatureLabelValue item = null;

            if (targetItem != null && targetItem.GetType() == typeof(SchemaItemTemperatureLabelValue))
            {
                item = (SchemaItemTemperatureLabelValue)targetItem;
                targetItem = null;
            }
            else
            {
                item = new SchemaItemTemperatureLabelValue();
            }

            if (targetItem != null && targetItem.GetType() == typeof(SchemaItemSpreadsheet))
            {
                item.RowTbl = (targetItem as SchemaItemSpreadsheet).FPointCell[0];
                item.ColumnTbl = (targetItem as SchemaItemSpreadsheet).FPointCell[1];
            }

            if (vzlparam != null)
            {
                AddParam(vzlparam, item);
            }
            else
            {
                //Пабота со значением температуры
                item.IDParam = -1;
                // A temperature label not bound to a parameter starts with no graph and an
                // undefined temperature parameter, all marked with -1.
                item.IDDispatcherGraph = -1;
                item.IDTemperatureGraph = -1;
                item.TemperatureParam = TemperatureParamEnum.UnDefine;

                if (oldItem == null)
                {
                    item.ToolTip = "Температура";
                    item.DefaultText = "Температура";
                    item.Value = item.StartValue;
                    item.UseSpServerUnit = false;
                    item.Separator = "";
                    item.StartText = item.ToolTip + ": ";
                }
                else
                {
                    CopyPropertiesForItem(item, oldItem);
                    CopyPropertiesForItem_Style(item, oldItem);
                    CopyPropertiesForItemLabel(item, oldItem);
                    CopyPropertiesForItemLabelTemperatureValue(item, oldItem);
                }
            }
            if (targetItem == null)
            {
                item.DoAutoSizeChilds();
                AddItemOnce(item, location);
            }
            else
            {
                item.DoAutoSizeChilds();
                if (SymbolSchemePurpose != SetTypeEnum.EquipmentSchema)
                {
                    item.EquipID = EquipId;
                    item.EquipTypeID = EquipIdType;
                    item.EquipIdAsoi = EquipIdAsoi;
                }

                if (item.EquipID < 0)
                    item.EquipID = EquipId;
                if (item.EquipTypeID < 0)
                    item.EquipTypeID = EquipIdType;
                if (item.EquipIdAsoi < 0)
                    item.EquipIdAsoi = EquipIdAsoi;

                targetItem.Controls.Add(item);
                AddItemFinish(item, location);
            }

            return item;
        }

        /// <summary>
        /// Same flow as AddParamLabel, for a temperature-graph value label.
        /// </summary>
        public SchemaItem AddTempGraphParamLabel(Point location, PAMelvizaParamItem vzlparam, SchemaItem targetItem, SchemaItemTempGraphLabelValue oldItem = null)
        {
            SchemaItemTempGraphLabelValue item = null;

            if (targetItem != null && targetItem.GetType() == typeof(SchemaItemTempGraphLabelValue))
            {
                item = (SchemaItemTempGraphLabelValue)targetItem;
                targetItem = null;
            }
            else
            {
                item = new SchemaItemTempGraphLabelValue();
            }

            if (targetItem != null && targetItem.GetType() == typeof(SchemaItemSpreadsheet))
            {
                item.RowTbl = (targetItem as SchemaItemSpreadsheet).FPointCell[0];
                item.ColumnTbl = (targetItem as SchemaItemSpreadsheet).FPointCell[1];
            }

            if (vzlparam != null)
            {
                AddParam(vzlparam, item);
            }
            else
            {
                //Пабота со значением температурного графика
                item.IDParam = -1;
                // An unbound temperature-graph label starts with no graphs, marked -1, and an
                // undefined graph parameter.
                item.IDDispatcherGraph = -1;
                item.IDTemperatureGraph = -1;
                item.TemperatureGraphParam = TemperatureGraphParamEnum.UnDefine;

                if (oldItem == null)
                {
                    item.ToolTip = "Температурный график";
                    item.DefaultText = "Температурный график";
                    item.Value = item.StartValue;
                    item.UseSpServerUnit = false;
                    item.Separator = "";
                    item.StartText = item.ToolTip + ": ";
                }
                else
                {
                    CopyPropertiesForItem(item, oldItem);
                    CopyPropertiesForItem_Style(item, oldItem);
                    CopyPropertiesForItemLabel(item, oldItem);
                    CopyPropertiesForItemTempGraphLabelValue(item, oldItem);
                }
            }
            if (targetItem == null)
            {
                item.DoAutoSizeChilds();
                AddItemOnce(item, location);
            }
            else
            {
                item.DoAutoSizeChilds();
                if (SymbolSchemePurpose != SetTypeEnum.EquipmentSchema)
                {
                    item.EquipID = EquipId;
                    item.EquipTypeID = EquipIdType;
                    item.EquipIdAsoi = EquipIdAsoi;
                }

                if (item.EquipID < 0)
                    item.EquipID = EquipId;
                if (item.EquipTypeID < 0)
                    item.EquipTypeID = EquipIdType;
                if (item.EquipIdAsoi < 0)
                    item.EquipIdAsoi = EquipIdAsoi;

                targetItem.Controls.Add(item);
                AddItemFinish(item, location);
            }

            return item;
        }

        /// <summary>
        /// Same flow as AddParamLabel, for a picture bound to a parameter. Spreadsheet cell binding
        /// is not applied here.
        /// </summary>
        public SchemaItem AddParamPict(Point location, PAMelvizaParamItem vzlparam, SchemaItem targetItem, SchemaItemPictValue oldItem = null)
        {
            SchemaItemPictValue item = null;

            if (targetItem != null && targetItem.GetType() == typeof(SchemaItemPictValue))
            {
                item = (SchemaItemPictValue)targetItem;
                targetItem = null;
            }
            else
            {
                item = new SchemaItemPictValue();
            }

            if (vzlparam != null)
            {
                AddParam(vzlparam, item);
            }
            else
            {
                item.IDParam = -1;
                if (oldItem == null)
                {
                    item.ToolTip = "Пустое изображение с параметром";
                    item.DefaultText = "Пустое изображение с параметром";
                }
                else
                {
                    CopyPropertiesForItem(item, oldItem);
                    CopyPropertiesForItem_Style(item, oldItem);
                    CopyPropertiesForItemLabel(item, oldItem);
                    CopyPropertiesForItemPict(item, oldItem);
                    CopyPropertiesForItemPictValue(item, oldItem);
                }
            }

            if (targetItem == null)
            {
                item.DoAutoSizeChilds();
                AddItemOnce(item, location);
            }
            else
            {
                item.DoAutoSizeChilds();
                if (SymbolSchemePurpose != SetTypeEnum.EquipmentSchema)
                {
                    item.EquipID = EquipId;
                    item.EquipTypeID = EquipIdType;
                    item.EquipIdAsoi = EquipIdAsoi;
                }

                if (item.EquipID < 0)
                    item.EquipID = EquipId;
                if (item.EquipTypeID < 0)
                    item.EquipTypeID = EquipIdType;
                if (item.EquipIdAsoi < 0)
                    item.EquipIdAsoi = EquipIdAsoi;

                targetItem.Controls.Add(item);
                AddItemFinish(item, location);

            }
            // GetText runs after placement so the picture shows its text for the final binding.
            item.GetText();
            return item;
        }

        /// <summary>
        /// Same flow as AddParamPict, for a button bound to a parameter.
        /// </summary>
        public SchemaItem AddParamBut(Point location, PAMelvizaParamItem vzlparam, SchemaItem targetItem, SchemaItemButValue oldItem = null)
        {
            SchemaItemButValue item = null;
            if (targetItem != null && targetItem.GetType() == typeof(SchemaItemButValue))
            {
                item = (SchemaItemButValue)targetItem;
                targetItem = null;
            }
            else
            {
                item = new SchemaItemButValue();
            }
            if (vzlparam != null)
            {
                AddParam(vzlparam, item);
            }
            else
            {
                item.IDParam = -1;
                if (oldItem == null)
                {
                    item.ToolTip = "Пустая кнопка с параметром";
                    item.DefaultText = "Пустая кнопка с параметром";
                }
                else
                {
                    CopyPropertiesForItem(item, oldItem);
                    CopyPropertiesForItem_Style(item, oldItem);
                    CopyPropertiesForItemLabel(item, oldItem);
                    CopyPropertiesForItemButValue(item, oldItem);
                }
            }

            if (targetItem == null)
            {
                item.DoAutoSizeChilds();
                AddItemOnce(item, location);
            }
            else
            {
                item.DoAutoSizeChilds();
                if (SymbolSchemePurpose != SetTypeEnum.EquipmentSchema)
                {
                    item.EquipID = EquipId;
                    item.EquipTypeID = EquipIdType;
                    item.EquipIdAsoi = EquipIdAsoi;
                }

                if (item.EquipID < 0)
                    item.EquipID = EquipId;
                if (item.EquipTypeID < 0)
                    item.EquipTypeID = EquipIdType;
                if (item.EquipIdAsoi < 0)
                    item.EquipIdAsoi = EquipIdAsoi;

                targetItem.Controls.Add(item);
                AddItemFinish(item, location);
            }
            // GetText runs after placement so the button text reflects the final binding.
            item.GetText();
            return item;
        }
    }
}
