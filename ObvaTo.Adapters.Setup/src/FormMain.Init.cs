/*
 * Sets up and loads the main settings form. The constructor builds the three DataTables behind the
 * adapter-event, equipment-event and log grids, and fills the fixed combo lists. It also groups
 * related editors into tuples so that other code can handle each group as a set. OnLoadData
 * restores the serial port, adapter type and init paths from FormConfiguration, binds the tables
 * to their grids and fills the dependent lists; OnFormLoaded then starts the serial-port worker. A
 * nesting counter batches changes so that enable-state refresh runs only when the outermost
 * EndUpdateTabEvents releases it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

using ObvaTo.Drivers;
using ObvaTo.Forms;
using ObvaTo.Services;
using ObvaTo.Data;

namespace ObvaTo.Adapters.Setup
{
    /// <summary>
    /// Основная форма приложения.
    /// </summary>
    public partial class FormMain : VspForm
    {
        #region Constructors

        /// <summary>
        /// Конструктор формы приложения.
        /// </summary>
        public FormMain()
        {
            // Created empty here; OnLoadData later copies into it every setting whose key starts
            // with InitPathBase.
            InitPaths = new Dictionary<string, string>();

            // LockObject takes both arguments by ref, and a ref argument must be a variable, so
            // the name and the reader are first placed in locals.
            string readerName = "AssvReader";
            AssvReader reader = new AssvReader();
            assvReaderBag = new LockObject<AssvReader>(ref readerName, ref reader);
            // Each operator maps to a tuple of APN, user name and password, in the same order as
            // the text boxes grouped in AssvAPNEditors; the User entry carries three empty
            // strings.
            APNs = new Dictionary<AssvOperatorEnum, Tuple<string, string, string>>()
            {
                [AssvOperatorEnum.User] = Tuple.Create("", "", ""),
                [AssvOperatorEnum.Megafon] = Tuple.Create("internet", "", ""),
                [AssvOperatorEnum.MTS] = Tuple.Create("internet.mts.ru", "mts", "mts"),
                [AssvOperatorEnum.Beeline] = Tuple.Create("internet.beeline.ru", "beeline", "beeline"),
                [AssvOperatorEnum.Tele2] = Tuple.Create("internet.tele2.ru", "", "")
            };
            // Creates the designer controls, so every control setup below must come after this
            // call; the DataTables above do not depend on it.
            InitializeComponent();

            #region Init

            // Number is the primary key, and V, U and S are string flag columns; tcAdapterFlags
            // groups the three flags so they can be handled together.
            tabAdapterEvents = new DataTable();
            tcAdapterNumber  = tabAdapterEvents.AddColumn("Number", typeof(int), PrimaryKey: true);
            tcAdapterV       = tabAdapterEvents.AddColumn("V", typeof(string));
            tcAdapterU       = tabAdapterEvents.AddColumn("U", typeof(string));
            tcAdapterS       = tabAdapterEvents.AddColumn("S", typeof(string));
            tcAdapterName    = tabAdapterEvents.AddColumn("Name", typeof(string));
            tcAdapterFlags   = new DataColumn[] { tcAdapterV, tcAdapterU, tcAdapterS };
            // The same RowChanged handler is attached to both event tables.
            tabAdapterEvents.RowChanged += tabEvents_RowChanged;

            // Has the same layout as the adapter events table, with its own column fields and flag
            // group.
            tabEquipEvents = new DataTable();
            tcEquipNumber  = tabEquipEvents.AddColumn("Number", typeof(int), PrimaryKey: true);
            tcEquipV       = tabEquipEvents.AddColumn("V", typeof(string));
            tcEquipU       = tabEquipEvents.AddColumn("U", typeof(string));
            tcEquipS       = tabEquipEvents.AddColumn("S", typeof(string));
            tcEquipName    = tabEquipEvents.AddColumn("Name", typeof(string));
            tcEquipFlags   = new DataColumn[] { tcEquipV, tcEquipU, tcEquipS };
            tabEquipEvents.RowChanged += tabEvents_RowChanged;

            // Unlike the two event tables, the log table gets no RowChanged handler.
            tabLog = new DataTable();
            tcLogNumber    = tabLog.AddColumn("Number", typeof(int), PrimaryKey: true);
            tcLogIndicator = tabLog.AddColumn("Indicator", typeof(string));
            tcLogText      = tabLog.AddColumn("Text", typeof(string));
            tcLogText2     = tabLog.AddColumn("Text2", typeof(string));

            #region comboEquips

            // The lookup shows only the sEqName column; sorting is disabled so the drivers keep
            // the order of the DataSource set in UpdateEquips, and typing filters the rows by name
            // prefix.
            comboEquips.Properties.BeginUpdate();
            LookUpColumnInfo columnName = new LookUpColumnInfo("sEqName", "Наименование");
            columnName.AllowSort = DefaultBoolean.False;
            columnName.SortOrder = ColumnSortOrder.None;
            comboEquips.Properties.Columns.Add(columnName);
            comboEquips.Properties.DisplayMember = columnName.FieldName;
            comboEquips.Properties.AutoSearchColumnIndex = 0;
            comboEquips.Properties.HeaderClickMode = HeaderClickMode.AutoSearch;
            comboEquips.Properties.PopupFilterMode = PopupFilterMode.StartsWith;
            comboEquips.Properties.SearchMode = SearchMode.AutoFilter;
            comboEquips.Properties.EndUpdate();

            #endregion // comboEquips

            #region comboAdapterMode

            // Each item's Value is the AdapterModeEnum itself, which GetAdapterMode casts back, so
            // any new item must also carry an enum value.
            comboAdapterMode.Properties.Items.Add(new ImageComboBoxItem("Основной",     AdapterModeEnum.Normal));
            comboAdapterMode.Properties.Items.Add(new ImageComboBoxItem("GSM - модем",  AdapterModeEnum.GsmModem));
            comboAdapterMode.Properties.Items.Add(new ImageComboBoxItem("Тест",         AdapterModeEnum.Test));
            comboAdapterMode.Properties.Items.Add(new ImageComboBoxItem("Тест сигнала", AdapterModeEnum.TestSignal));
            // Called with ASSV_SP as the initial type before OnLoadData restores the saved adapter
            // type.
            UpdateAssvCommunications(AssvDeviceTypeEnum.ASSV_SP);

            #endregion // comboAdapterMode

            #region comboAsevModemType

            comboAsevModemType.Properties.Items.Add(new ImageComboBoxItem("Телефонный (или GSM)", AsevModemTypeEnum.Modem));
            comboAsevModemType.Properties.Items.Add(new ImageComboBoxItem("Радио", AsevModemTypeEnum.Radio));

            #endregion // comboAsevModemType

            #region comboAPN, textGPRSAPN, textGPRSUser, textGPRSPassword

            // Maps each operator combo to its APN, user and password boxes, so both APN sets can
            // be filled in the same way.
            AssvAPNEditors = new Dictionary<ImageComboBoxEdit, Tuple<TextEdit, TextEdit, TextEdit>>
            {
                [comboAPN1] = Tuple.Create(textGPRSAPN1, textGPRSUser1, textGPRSPassword1),
                [comboAPN2] = Tuple.Create(textGPRSAPN2, textGPRSUser2, textGPRSPassword2)
            };
            // Both combos receive identical items, with AssvOperatorEnum values matching the keys
            // of APNs.
            foreach (ImageComboBoxEdit comboAPN in AssvAPNEditors.Keys)
            {
                comboAPN.Properties.Items.Add(new ImageComboBoxItem("Польз.",   AssvOperatorEnum.User));
                comboAPN.Properties.Items.Add(new ImageComboBoxItem("Мегафон",  AssvOperatorEnum.Megafon));
                comboAPN.Properties.Items.Add(new ImageComboBoxItem("МТС",      AssvOperatorEnum.MTS));
                comboAPN.Properties.Items.Add(new ImageComboBoxItem("БиЛайн",   AssvOperatorEnum.Beeline));
                comboAPN.Properties.Items.Add(new ImageComboBoxItem("Tele2",    AssvOperatorEnum.Tele2));
            }

            #endregion // comboAPN, textGPRSAPN, textGPRSUser, textGPRSPassword

            #region textAbonentPhone, textAbonentIP, spinAbonentPort

            // Three abonent slots, each made of phone, IP and port editors, so a slot can be read
            // or written through its index.
            AssvAbonentEditors = new List<Tuple<TextEdit, TextEdit, SpinEdit>>
            {
                Tuple.Create(textAbonentPhone1, textAbonentIP1, spinAbonentPort1),
                Tuple.Create(textAbonentPhone2, textAbonentIP2, spinAbonentPort2),
                Tuple.Create(textAbonentPhone3, textAbonentIP3, spinAbonentPort3)
            };

            // The ASEV abonent slots hold only an IP editor, wrapped in one-element tuples in the
            // same indexed-list style.
            AsevAbonentEditors = new List<Tuple<TextEdit>>()
            {
                Tuple.Create(textAsevAbonentIP1),
                Tuple.Create(textAsevAbonentIP2),
                Tuple.Create(textAsevAbonentIP3)
            };

            #endregion // textAbonentPhone, textAbonentIP, spinAbonentPort

            #region comboAsevModemSpeeds

            // Items are added in array order without sorting; each item's Value is the int speed.
            foreach (int speed in new int[] { 300, 600, 1200, 2400, 4800, 9600, 19200, 14400, 28800, 38400, 57600, 115200 })
            {
                comboAsevModemSpeeds.Properties.Items.Add(new ImageComboBoxItem(speed.ToString(), speed));
            }
            // Sets the drop-down height to the item count (12), so the whole list shows without
            // scrolling.
            comboAsevModemSpeeds.Properties.DropDownRows = comboAsevModemSpeeds.Properties.Items.Count;

            #endregion // comboAsevModemSpeeds

            #region comboTaskDay

            // Produces 32 items with values 0 to 31; value 0 is shown as the daily option instead
            // of a day number.
            for (int day = 0; day <= 31; day++)
            {
                if (day == 0)
                {
                    comboTaskDay.Properties.Items.Add(new ImageComboBoxItem("Ежедневно", day));
                }
                else
                {
                    comboTaskDay.Properties.Items.Add(new ImageComboBoxItem(day.ToString(), day));
                }
            }

            #endregion // comboTaskDay

            #region comboUnits

            // Four counter rows, each holding an enable check, current, weight and start text
            // boxes, a units combo (Item5) and a reset check.
            AssvCountersCheckEditEditors = new List<Tuple<CheckEdit, TextEdit, TextEdit, TextEdit, ImageComboBoxEdit, CheckEdit>>
            {
                Tuple.Create(countersCheckEdit1, countersTextCurrent1, countersTextWeight1, countersTextStart1, countersComboUnits1, countersCheckEditReset1),
                Tuple.Create(countersCheckEdit2, countersTextCurrent2, countersTextWeight2, countersTextStart2, countersComboUnits2, countersCheckEditReset2),
                Tuple.Create(countersCheckEdit3, countersTextCurrent3, countersTextWeight3, countersTextStart3, countersComboUnits3, countersCheckEditReset3),
                Tuple.Create(countersCheckEdit4, countersTextCurrent4, countersTextWeight4, countersTextStart4, countersComboUnits4, countersCheckEditReset4)
            };
            // Units run in the outer loop and the combos in the inner one, so every units combo
            // receives the same list in the same order.
            List<MeasureUnitInfo> integralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
            for (int i = 0; i < integralMeasureUnits.Count; i++)
            {
                for (int j = 0; j < AssvCountersCheckEditEditors.Count; j++)
                {
                    // A unit whose name is in MeasureUnitsNameView gets a thermal suffix if its
                    // group is ThermalEnergy and an electric suffix if its group is
                    // ElectricEnergyActive; any other unit shows its plain name. For example, a
                    // thermal unit named X shows as "X (тепло)".
                    if (MeasureUnitHelper.MeasureUnitsNameView.ContainsKey(integralMeasureUnits[i].Name) &&
                        integralMeasureUnits[i].Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                    {
                        // The item value is the unit's Type, and image index -1 gives the item no
                        // image.
                        AssvCountersCheckEditEditors[j].Item5.Properties.Items.Add(
                            $"{integralMeasureUnits[i].Name} (тепло)", integralMeasureUnits[i].Type, -1);
                    }
                    else if (MeasureUnitHelper.MeasureUnitsNameView.ContainsKey(integralMeasureUnits[i].Name) &&
                        integralMeasureUnits[i].Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                    {
                        AssvCountersCheckEditEditors[j].Item5.Properties.Items.Add(
                            $"{integralMeasureUnits[i].Name} (электр.)", integralMeasureUnits[i].Type, -1);
                    }
                    else
                    {
                        AssvCountersCheckEditEditors[j].Item5.Properties.Items.Add(integralMeasureUnits[i].Name, integralMeasureUnits[i].Type, -1);
                    }
                }
            }

            #endregion // comboUnits

            #endregion // Init
        }

        #endregion // Constructors

        #region OnLoadData

        /// <summary>
        /// The order matters: menu links are created before UpdateMenus, the adapter type items are
        /// filled before one is selected, and the tables are bound before they are filled.
        /// </summary>
        protected override void OnLoadData()
        {
            barManager.ForceLinkCreate();  // костыль, чтобы для формы создались (были доступны) элементы в меню
            VspFormManager.InitSkinMenu(barDesign);
            UpdateMenus();

            // Hides one help menu item and relabels the other for ASSV-030.
            barHelpAssvWithOutDB9.Visibility = BarItemVisibility.Never;
            barHelpAssvWithDB9.Caption = "Справка по настройке АССВ-030";

            #region SerialPorts

            // Normalizes the saved port name (null if the setting is absent); the options let the
            // first port be chosen when none is saved and keep a saved port that is not currently
            // present.
            string portToSelect = SerialPortHelper.GetSerialPortName(FormConfiguration.GetSettingValue<string>("SerialPortName", null));
            SerialPortContext context = GetSerialPorts(portToSelect);
            UpdateSerialPorts(context);

            #endregion // SerialPorts

            #region AdapterType

            // Only types in AllowAdapterTypes are offered; each item shows the type's description
            // and holds the enum value.
            foreach (AssvDeviceTypeEnum adapterType in AllowAdapterTypes)
            {
                repositoryItemAdapterTypes.Items.Add(new ImageComboBoxItem(adapterType.GetDescription(), adapterType));
            }
            AssvDeviceTypeEnum selectedAdapterType;
            // The saved type is used only if the setting exists, parses as an int and matches an
            // offered item. For example, "abc", or a number that is not in the list, falls back to
            // ASSV_ARM_SN.
            if (FormConfiguration.Settings.TryGetValue("AdapterType", out string sAdapterType) && int.TryParse(sAdapterType, out int iAdapterType) && repositoryItemAdapterTypes.Items.GetItem((AssvDeviceTypeEnum)iAdapterType) != null)
            {
                selectedAdapterType = (AssvDeviceTypeEnum)iAdapterType;
            }
            else
            {
                selectedAdapterType = AssvDeviceTypeEnum.ASSV_ARM_SN;
            }
            // Must run after the items are filled, because SetSelectedAdapterType clears the
            // selection for a type that has no item.
            SetSelectedAdapterType(selectedAdapterType);

            #endregion // AdapterType

            #region InitPaths

            foreach (var pair in FormConfiguration.Settings)
            {
                if (pair.Key.StartsWith(InitPathBase))
                {
                    InitPaths[pair.Key] = pair.Value;
                }
            }

            #endregion // InitPaths

            #region Pages

            // Both connection pages get the same caption, and the adapter page opens first.
            pageConnectionAssv.Text = pageConnectionAsev.Text = "Подключение";
            pages.SelectedTabPage = pageAdapter;

            #endregion // Pages

            // Each grid is bound before its table is filled, so the rows appear through the
            // binding.
            gridAdapterEvents.DataSource = tabAdapterEvents;
            UpdateAdapterEvents(selectedAdapterType);
            gridEquipEvents.DataSource = tabEquipEvents;
            // No driver is selected yet, so null is passed for two arguments together with the
            // current ASSV communication.
            UpdateEquipEvents(null, selectedAdapterType, null, GetAssvCommunication());
            gridLog.DataSource = tabLog;
            UpdateGridLog();

            ClearSettings();

            // обновление комбо-боксов с большими списками
            // при этом обновление комбо-боксов из событий изменений настроек не производится
            UpdateEquips(selectedAdapterType);
            UpdateInterfaces(GetAdapterMode());

            // In remote mode the window title carries the adapter id from the start data's group
            // connection.
            if (Program.StartData != null)
            {
                Text = $"Дистанционная настройка адаптера ({Program.StartData.GroupConnection.AdapterId})";
            }
        }

        protected override void OnFormLoaded()
        {
            // Fixes the client height at 614 while keeping the width, then starts the serial-port
            // worker only once the form is loaded.
            this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, 614);
            workerSerialPorts.Run();
        }

        #endregion // OnLoadData

        #region UpdateTabEvents

        /// <summary>
        /// Временно блокирует событие обновления вкладки.
        /// </summary>
        protected void BeginUpdateTabEvents()
        {
            // Post-increment: the hook fires only on the 0 to 1 transition. Nested calls Begin,
            // Begin, End, End call OnBeginUpdateTabEvents once and OnEndUpdateTabEvents once.
            if (lockUpdateTabEvents++ == 0)
            {
                OnBeginUpdateTabEvents();
            }
        }

        /// <summary>
        /// Снимает блокировку обновления вкладки.
        /// </summary>
        protected void EndUpdateTabEvents()
        {
            // The > 0 guard makes an unmatched End a no-op, so the counter never goes negative;
            // the hook fires only when the counter returns to 0.
            if (lockUpdateTabEvents > 0 && --lockUpdateTabEvents == 0)
            {
                OnEndUpdateTabEvents();
            }
        }

        /// <summary>
        /// Вызывается при временной блокировке обновления вкладки.
        /// </summary>
        protected virtual void OnBeginUpdateTabEvents() { }

        /// <summary>
        /// Вызывается при отмене временной блокировки обновления вкладки.
        /// </summary>
        protected virtual void OnEndUpdateTabEvents()
        {
            // Refreshes control enable states only after data is loaded and while
            // IsLockUpdateTabEvents is false.
            if (IsDataLoaded && !IsLockUpdateTabEvents)
            {
                UpdateAllEnables(false);
            }
        }

        #endregion // UpdateTabEvents

        #region SerialPorts

        private string GetSerialPortName()
        {
            // Returns the port name that UpdateSerialPorts stores as the item value, or null when
            // nothing is selected.
            return barEditSerialPorts.EditValue as string;
        }

        private SerialPortContext GetSerialPorts(string portToSelect)
        {
            // The two options match the comments at the call in OnLoadData: fall back to the first
            // port, and keep a selected port that does not exist.
            var options = new SerialPortViewOptions();
            options.AllowSelectFirstPort = true;
            options.AllowUseNotExistSelectedPort = true;
            return SerialPortHelper.GetSerialPorts(SerialPortHelper.GetExistSerialPorts(), portToSelect, options);
        }

        private void UpdateSerialPorts(SerialPortContext context)
        {
            // Compares the sorted item descriptions with the sorted port descriptions and rebuilds
            // the list only when they differ.
            string[] portItems = repositoryItemSerialPorts.Items.Select(c => c.Description).OrderBy(c => c).ToArray();
            string[] portSerials = context.SerialPorts.Select(c => c.ToString()).OrderBy(c => c).ToArray();
            if (portItems.Length != portSerials.Length || !portItems.SequenceEqual(portSerials))
            {
                repositoryItemSerialPorts.BeginUpdate();

                // Items are matched to ports by Value, which is PortName. A matched item gets a
                // fresh description and leaves the leftover list; unmatched ports are appended;
                // leftovers are ports that disappeared and are removed. For example, items COM1
                // and COM3 against ports COM1 and COM4 keep COM1, add COM4 and drop COM3.
                List<ImageComboBoxItem> portItemsForUpdate = repositoryItemSerialPorts.Items.ToList();
                foreach (SerialPortInfo portInfo in context.SerialPorts)
                {
                    ImageComboBoxItem portItemForUpdate;
                    if ((portItemForUpdate = portItemsForUpdate.FirstOrDefault(c => (string)c.Value == portInfo.PortName)) == null)
                    {
                        repositoryItemSerialPorts.Items.Add(new ImageComboBoxItem(portInfo.ToString(), portInfo.PortName));
                    }
                    else
                    {
                        portItemForUpdate.Description = portInfo.ToString();
                        portItemsForUpdate.Remove(portItemForUpdate);
                    }
                }

                if (portItemsForUpdate.Count > 0)
                {
                    portItemsForUpdate.ForEach(c => repositoryItemSerialPorts.Items.Remove(c));
                }

                // Sorts by description with SmartComparer.Value and writes the items back by
                // index; the count is unchanged, so every index is valid.
                ImageComboBoxItem[] sortedPortItems = repositoryItemSerialPorts.Items.OrderBy(c => c.Description, SmartComparer.Value).ToArray();
                for (int i = 0; i < sortedPortItems.Length; i++)
                {
                    repositoryItemSerialPorts.Items[i] = sortedPortItems[i];
                }

                repositoryItemSerialPorts.EndUpdate();
            }

            // The selection is assigned only when it differs; a null Selected clears it.
            if (!object.Equals(barEditSerialPorts.EditValue, context.Selected?.PortName))
            {
                barEditSerialPorts.EditValue = context.Selected?.PortName;
            }
        }

        #endregion // SerialPorts

        #region AdapterType and Mode

        private AssvDeviceTypeEnum GetSelectedAdapterType()
        {
            // Returns Unknown when EditValue is not an AssvDeviceTypeEnum, for example when it is
            // null.
            return (barEditAdapterTypes.EditValue is AssvDeviceTypeEnum v) ? v : AssvDeviceTypeEnum.Unknown;
        }

        private bool SetSelectedAdapterType(AssvDeviceTypeEnum adapterType)
        {
            // A type with no item sets EditValue to null; the method returns true only when
            // EditValue actually changed.
            object newValue = repositoryItemAdapterTypes.Items.GetItem(adapterType) != null ? adapterType : (object)null;
            if (!object.Equals(barEditAdapterTypes.EditValue, newValue))
            {
                barEditAdapterTypes.EditValue = newValue;
                return true;
            }
            return false;
        }

        private AdapterModeEnum GetAdapterMode()
        {
            if (!(comboAdapterMode.SelectedItem is ImageComboBoxItem imageComboBoxItem))
            {
                // Unknown is returned when no mode is selected.
                return AdapterModeEnum.Unknown;
            }

            // The cast relies on every item holding an AdapterModeEnum, as the constructor adds
            // them.
            return (AdapterModeEnum)imageComboBoxItem.Value;
        }

        private void SetAdapterMode(AdapterModeEnum mode)
        {
            // GetItem yields null for a mode not in the list, which clears the selection.
            comboAdapterMode.SelectedItem = comboAdapterMode.Properties.Items.GetItem(mode);
        }

        #endregion // AdapterType and Mode

        #region Interface

        /// <summary>
        /// Rebuilds the list on each call: RS232 and RS485 always, and USB only in GsmModem mode.
        /// The previous choice is captured before Clear and restored if still offered; otherwise
        /// RS232 is selected. For example, USB selected and a switch to Normal mode gives RS232.
        /// </summary>
        private void UpdateInterfaces(AdapterModeEnum mode)
        {
            AssvInterfaceEnum selectedInterface = GetInterface();

            comboInterface.Properties.BeginUpdate();
            comboInterface.Properties.Items.Clear();
            comboInterface.Properties.Items.Add(new ImageComboBoxItem("RS232", AssvInterfaceEnum.RS232));
            comboInterface.Properties.Items.Add(new ImageComboBoxItem("RS485", AssvInterfaceEnum.RS485));
            if (mode == AdapterModeEnum.GsmModem)
            {
                comboInterface.Properties.Items.Add(new ImageComboBoxItem("USB", AssvInterfaceEnum.USB));
            }
            comboInterface.SelectedItem = comboInterface.Properties.Items.GetItem(selectedInterface) ?? comboInterface.Properties.Items.GetItem(AssvInterfaceEnum.RS232);
            comboInterface.Properties.EndUpdate();
        }

        private AssvInterfaceEnum GetInterface()
        {
            var value = comboInterface.SelectedItem as ImageComboBoxItem;
            if (value == null)
            {
                return AssvInterfaceEnum.Unknown;
            }

            // Values are AssvInterfaceEnum, since UpdateInterfaces adds only those.
            return (AssvInterfaceEnum)value.Value;
        }

        private void SetInterface(AssvInterfaceEnum equipInterface)
        {
            // Setting an interface that is absent from the current list, such as USB outside
            // GsmModem mode, leaves nothing selected.
            comboInterface.SelectedItem = comboInterface.Properties.Items.GetItem(equipInterface);
        }

        #endregion // Interface

        #region EquipType

        private void UpdateEquips(AssvDeviceTypeEnum adapterType)
        {
            // Keeps the currently chosen driver if the new list still contains it.
            UpdateEquips(adapterType, comboEquips.EditValue as AssvDriverInfo);
        }

        private void UpdateEquips(AssvDeviceTypeEnum adapterType, AssvDriverInfo assvDriverInfo)
        {
            comboEquips.Properties.BeginUpdate();
            // Replaces the list with the drivers for this adapter type; the given driver stays
            // selected only if List.Contains finds it in the new list, otherwise the selection
            // becomes null.
            comboEquips.Properties.DataSource = AdaptersHelper.GetDriversOnViewOrder(adapterType);
            comboEquips.EditValue = assvDriverInfo != null && ((List<AssvDriverInfo>)comboEquips.Properties.DataSource).Contains(assvDriverInfo) ? assvDriverInfo : null;
            comboEquips.Properties.EndUpdate();
        }

        private void SetEquipType(int assvEquipTypeCode)
        {
            // Looks the driver up by code in AssvHelper.Drivers; an unknown code clears the
            // selection.
            comboEquips.EditValue = AssvHelper.Drivers.TryGetValue(assvEquipTypeCode, out AssvDriverInfo assvDriverInfo) ? assvDriverInfo : null;
        }

        #endregion // EquipType

        #region EquipProtocol

        private void UpdateEquipProtocols(AssvDriverInfo assvDriverInfo)
        {
            comboEquipProtocol.Properties.BeginUpdate();
            comboEquipProtocol.Properties.Items.Clear();
            // A null driver or null Protocols makes the comparison false, leaving an empty list
            // with no selection; otherwise each item's value is its index into Protocols and index
            // 0 is selected.
            if (assvDriverInfo?.Protocols?.Length > 0)
            {
                for (int i = 0; i < assvDriverInfo.Protocols.Length; i++)
                {
                    comboEquipProtocol.Properties.Items.Add(new ImageComboBoxItem(assvDriverInfo.Protocols[i], i));
                }
                SetEquipProtocol(0);
            }
            comboEquipProtocol.Properties.EndUpdate();
        }

        private int? GetEquipProtocol()
        {
            if (!(comboEquipProtocol.SelectedItem is ImageComboBoxItem imageComboBoxItem))
            {
                return null;
            }

            // Item values are boxed int indexes, so unboxing to int? gives the protocol index;
            // null means nothing is selected.
            return (int?)imageComboBoxItem.Value;
        }

        private void SetEquipProtocol(int equipProtocol)
        {
            // Selects the item whose index equals equipProtocol; an index with no item leaves
            // nothing selected.
            comboEquipProtocol.SelectedItem = comboEquipProtocol.Properties.Items.FirstOrDefault(c => (int)c.Value == equipProtocol);
        }

        #endregion // EquipProtocol
    }
}
