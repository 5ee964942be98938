/*
 * Edits this machine's server instance settings: the instance name, its network interface address
 * and the service ports, stored in the shared ServerConfiguration and in a DbSystemNode table.
 * LoadData must run first: it reads ServerConfiguration, fills SystemNodes from the database
 * through FillSystemNodes, then fills the combos. The instance combo is filled before the OPC
 * combo because the OPC list is built from the instance combo's text. UpdateData repeats the
 * database read and combo refresh for another data source while keeping what is already entered.
 * SaveData validates the inputs, writes the ports to ServerConfiguration, then creates or updates
 * the matching DbSystemNode row and stores its Id back into ServerConfiguration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data.Transport;
using ObvaTo.Data;
using DevExpress.XtraEditors;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Forms.Controls
{
    /// <summary>
    /// Настройки системы
    /// </summary>
    public partial class VspSystemNodeControl : VspUserControl
    {
        /// <summary>
        /// Connection source kept by LoadData and UpdateData; SaveData builds its connection string
        /// from it, so one of those two must have run before saving.
        /// </summary>
        DataSourceConfiguration DataSource;

        /// <summary>
        /// Показывать настройки портов
        /// </summary>
        public bool ShowPorts { get; set; }

        /// <summary>
        /// Все экземпляры сервера
        /// </summary>
        private List<SystemNodeDef> SystemNodes = new List<SystemNodeDef>();


        public VspSystemNodeControl()
        {
            // Once the designer has created the editors, each MaxLength below is taken from the
            // mapped column size of the matching DbSystemNode member, so typed text cannot exceed
            // what the column holds.
            InitializeComponent();

            //Maximum length
            comboSystemNode.Properties.MaxLength = VspDataHelper.XpoClasses.DbSystemNode.FindMember(nameof(DbSystemNode.Name)).MappingFieldSize;
            comboInternalAddress.Properties.MaxLength = VspDataHelper.XpoClasses.DbSystemNode.FindMember(nameof(DbSystemNode.InternalAddress)).MappingFieldSize;
            textExternalAddress.Properties.MaxLength = VspDataHelper.XpoClasses.DbSystemNode.FindMember(nameof(DbSystemNode.ExternalAddress)).MappingFieldSize;
        }

        /// <summary>
        /// Returns FillSystemNodes' result: true when the node list was read from the database,
        /// false when that read threw; in that case the combos are still filled, but from an empty
        /// node list.
        /// </summary>
        public bool LoadData(DataSourceConfiguration dataSource)
        {
            //Позиции групп настроек
            var map = new ControlLevelMap { StepOfHeight = 6 };
            // Each group gets a visibility flag and an order index; a port group shows only when
            // ShowPorts is set and the matching component is installed, and groupOpcProxy is
            // always passed as hidden.
            map.Set(groupServer, VspGlobal.RegistrySettings.InstallComponents.HasFlag(SetupComponent.Server) && ShowPorts, 0);
            map.Set(groupOpc, VspGlobal.RegistrySettings.InstallComponents.HasFlag(SetupComponent.OpcService) && ShowPorts, 1);
            map.Set(groupOpcProxy, false, 2); //скрыт
            labelLoRaUplink.Visible = spinLoRaUplink.Visible = VspGlobal.AllowErLoRa;
            // Spin rows sit 26 pixels apart (22, 48, 74, 100, 126), so hiding the LoRa row trims
            // one row and 156 becomes 130; this runs before Relocate so the layout uses the
            // reduced height.
            if (!VspGlobal.AllowErLoRa) groupServer.Height -= 26;
            map.Relocate();

            this.DataSource = dataSource;

            // Load is called before any value is read, so the spins and stored node ids below come
            // from what it loads.
            VspGlobal.ServerConfiguration.Load();

            spinApplicationServicePort.Value = VspGlobal.ServerConfiguration.Network.ApplicationServicePort;
            spinDataServicePort.Value = VspGlobal.ServerConfiguration.Network.DataServicePort;
            spinTransportServicePort.Value = VspGlobal.ServerConfiguration.Network.TransportServicePort;
            spinTransportServiceAssvPort.Value = VspGlobal.ServerConfiguration.Network.TransportServiceAssvPort;
            spinLoRaUplink.Value = VspGlobal.ServerConfiguration.Network.LoRaUplinkPort;
            spinOpcServicePort.Value = VspGlobal.ServerConfiguration.Network.OpcServicePort;
            spinOpcServiceClientPort.Value = VspGlobal.ServerConfiguration.Network.OpcServiceClientPort;

            //readonly
            var readOnly = FillSystemNodes(DataSource);
            SystemNodeDef currentSystemNode = null;
            SystemNodeDef currentOpcSystemNode = null;
            // An Id of 0 means no node is stored; a nonzero Id that is not among the nodes read
            // from the database also leaves the match null and takes the else branch.
            if (VspGlobal.ServerConfiguration.SystemNode.Id != 0)
                currentSystemNode = SystemNodes.FirstOrDefault(it => it.Id == VspGlobal.ServerConfiguration.SystemNode.Id);
            if (VspGlobal.ServerConfiguration.OpcServiceProxy.OpcService.SystemNodeId != 0)
                currentOpcSystemNode = SystemNodes.FirstOrDefault(it => it.Id == VspGlobal.ServerConfiguration.OpcServiceProxy.OpcService.SystemNodeId);
            if (currentSystemNode != null)
            {
                UpdateComboSystemNode(currentSystemNode.Name);
                UpdateComboInternalAddress(currentSystemNode.InternalAddress);
                textExternalAddress.Text = currentSystemNode.ExternalAddress;
            }
            else
            {
                // With null the combos fall back to their current text, which is blank on a first
                // load, so the instance combo takes the first sorted name (or a fixed default name
                // when the list is empty) and the address combo takes the first local address.
                UpdateComboSystemNode(null);
                UpdateComboInternalAddress(null);
            }
            if (currentOpcSystemNode != null)
            {
                // Runs after the instance combo is set, because the OPC choices include or skip
                // the current instance by its name.
                UpdateComboOpcSystemNode(currentOpcSystemNode.Name);
            }
            else
            {
                UpdateComboOpcSystemNode(null);
            }

            //состояние загрузки данных и рендер события EditValueChanged
            this.IsDataLoaded = true;

            return readOnly;
        }

        /// <summary>
        /// Passing no text to the Update methods keeps each combo's current text and applies it to
        /// lists rebuilt from the new source; returns true when the database read succeeded.
        /// </summary>
        public bool UpdateData(DataSourceConfiguration dataSource)
        {
            this.DataSource = dataSource;

            //readonly
            var readOnly = FillSystemNodes(dataSource);
            UpdateComboSystemNode();
            UpdateComboInternalAddress();
            UpdateComboOpcSystemNode();

            return readOnly;
        }

        /// <summary>
        /// Returns true only after both validation and the database work finish; each dialog
        /// refusal returns false before any commit, and any exception returns false after an error
        /// message.
        /// </summary>
        public bool SaveData()
        {
            //Проверяем экземпляр сервера
            if (StringHelper.IsNullOrWhiteSpace(comboSystemNode.Text))
            {
                XtraMessageBox.Show(this, "Требуется указать экземпляр сервера.", VspFormManager.AppCaptionName,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                comboSystemNode.Focus();
                return false;
            }

            //Проверяем сетевой интерфейс
            if (StringHelper.IsNullOrWhiteSpace(comboInternalAddress.Text))
            {
                XtraMessageBox.Show(this, "Требуется указать сетевой интерфейс.", VspFormManager.AppCaptionName,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                comboInternalAddress.Focus();
                return false;
            }

            //Проверяем порты
            if (ShowPorts)
            {
                // Only ports of installed components are checked, plus the LoRa port whenever LoRa
                // is allowed. Example: application 1000, data 1001, polling 1000 gives a count of
                // 3 against 2 distinct values, so saving stops.
                var portList = new List<int>();
                if (VspGlobal.RegistrySettings.InstallComponents.HasFlag(SetupComponent.Server))
                {
                    portList.Add((int)spinApplicationServicePort.Value);
                    portList.Add((int)spinDataServicePort.Value);
                    portList.Add((int)spinTransportServicePort.Value);
                    portList.Add((int)spinTransportServiceAssvPort.Value);
                }
                if (VspGlobal.AllowErLoRa)
                    portList.Add((int)spinLoRaUplink.Value);
                if (VspGlobal.RegistrySettings.InstallComponents.HasFlag(SetupComponent.OpcService))
                {
                    portList.Add((int)spinOpcServicePort.Value);
                    portList.Add((int)spinOpcServiceClientPort.Value);
                }
                //Все порты должны быть уникальны
                if (portList.Count != portList.Distinct().Count())
                {
                    XtraMessageBox.Show(this, "Порты должны быть уникальными.", VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }

            //Локальный сохранение
            VspGlobal.ServerConfiguration.Network.ApplicationServicePort = (int)spinApplicationServicePort.Value;
            // Together with the assignment above, every spin value is copied into
            // ServerConfiguration before the database step, so these ports stay set even when that
            // step is cancelled or fails.
            VspGlobal.ServerConfiguration.Network.DataServicePort = (int)spinDataServicePort.Value;
            VspGlobal.ServerConfiguration.Network.TransportServicePort = (int)spinTransportServicePort.Value;
            VspGlobal.ServerConfiguration.Network.TransportServiceAssvPort = (int)spinTransportServiceAssvPort.Value;
            VspGlobal.ServerConfiguration.Network.OpcServicePort = (int)spinOpcServicePort.Value;
            VspGlobal.ServerConfiguration.Network.OpcServiceClientPort = (int)spinOpcServiceClientPort.Value;
            VspGlobal.ServerConfiguration.Network.LoRaUplinkPort = (int)spinLoRaUplink.Value;

            // Any exception in the database work, such as a failed connection, is caught here and
            // reported with one generic error message.
            try
            {
                //Обновляем экземпляр сервера в базе
                using (var dataProvider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(this.DataSource), DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, true))
                using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, dataProvider))
                using (var unitOfWork = new UnitOfWork(dataLayer))
                {
                    // Names match without regard to case, so typing "node1" picks an existing row
                    // named "Node1" instead of creating a second one.
                    var systemNode = unitOfWork.Query<DbSystemNode>().FirstOrDefault(c => c.Name.ToLower() == comboSystemNode.Text.ToLower());
                    
                    //new
                    if (systemNode == null)
                    {
                        // When the table is empty the first node is created without asking;
                        // otherwise the user must confirm, and Cancel returns before anything is
                        // committed.
                        if (unitOfWork.Query<DbSystemNode>().Count() > 0)
                            if (XtraMessageBox.Show(this,
                                "Экземпляр сервера не существует в базе данных.\r\nВы хотите создать новый?",
                                VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                                return false;

                        systemNode = new DbSystemNode(unitOfWork);
                        systemNode.Name = comboSystemNode.Text;
                    }

                    //exists
                    else if (!StringHelper.IsNullOrWhiteSpace(systemNode.Guid))
                    {
                        // A stored Guid that differs from this machine's InstanceId in its
                        // hyphenated "D" form asks for confirmation; a blank Guid skips the
                        // question, and the Guid is overwritten below either way.
                        if (!string.Equals(systemNode.Guid, VspGlobal.RegistrySettings.InstanceId.Value.ToString("D"), StringComparison.CurrentCultureIgnoreCase)
                        && XtraMessageBox.Show(this, "Возможно выбранный экземпляр сервера используется на другом компьютере.\r\nВы хотите продолжить?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                            return false;
                    }

                    //Данные
                    systemNode.InternalAddress = comboInternalAddress.Text;
                    // A blank external address is stored as null, not as empty text.
                    systemNode.ExternalAddress = (!StringHelper.IsNullOrWhiteSpace(textExternalAddress.Text) ? textExternalAddress.Text : null);

                    systemNode.ApplicationServicePort = (int)spinApplicationServicePort.Value;
                    systemNode.DataServicePort = (int)spinDataServicePort.Value;
                    systemNode.TransportServicePort = (int)spinTransportServicePort.Value;
                    systemNode.OpcServicePort = (int)spinOpcServicePort.Value;
                    systemNode.OpcServiceClientPort = (int)spinOpcServiceClientPort.Value;
                    systemNode.Guid = VspGlobal.RegistrySettings.InstanceId.Value.ToString("D");
                    // Installed component flags are stored as an int; on the node definitions,
                    // Components is what UpdateComboOpcSystemNode tests for the OpcService flag.
                    systemNode.Components = (int)VspGlobal.RegistrySettings.InstallComponents;

                    //Фиксируем изменения
                    unitOfWork.CommitChanges();

                    //Local
                    VspGlobal.ServerConfiguration.SystemNode.Id = systemNode.Id;

                    //OPC Config: the OPC service (ObvaTo.Services.OpcService) writes its configuration file itself at start
                    //from ServerConfiguration.Network.OpcServiceClientPort (set above).

                    //OPC-proxy
                    VspGlobal.ServerConfiguration.OpcServiceProxy.OpcService.SystemNodeId = 0;

                    //Транспортный сервер
                    if (VspGlobal.RegistrySettings.InstallComponents.HasFlag(SetupComponent.Server))
                    {
                        //Наиболее типичное решение по умолчанию
                        //Задачи и лицензии на сервере
                        var commonProperties = CommonProperties.FromDb(unitOfWork);
                        // Only unset values (0) are filled, so the first node saved with the
                        // server component becomes the default for tasks and licenses, and later
                        // saves keep that choice.
                        if (commonProperties.CommonTasksSystemNode == 0)
                            commonProperties.CommonTasksSystemNode = systemNode.Id;
                        if (commonProperties.LicenseSystemNode == 0)
                            commonProperties.LicenseSystemNode = systemNode.Id;
                        commonProperties.ToDb(unitOfWork);

                        // This second commit stores the common properties. The first commit must
                        // come before it, because the system node's Id written above exists only
                        // after that commit.
                        unitOfWork.CommitChanges();
                    }
                }
                return true;
            }
            catch
            {
                XtraMessageBox.Show(this, "Не удалось сохранить настройки в базе данных.", VspFormManager.AppCaptionName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }


        /// <summary>
        /// SystemNodes is cleared first, so when the read throws, the list stays empty and false is
        /// returned instead of the exception.
        /// </summary>
        private bool FillSystemNodes(DataSourceConfiguration dataSource)
        {
            this.SystemNodes.Clear();
            try
            {
                //Обновляем коллекцию из источника данных
                using (var dataProvider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(dataSource), DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, true))
                using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, dataProvider))
                {
                    using (var unitOfWork = new UnitOfWork(dataLayer))
                    {
                        //Transport Node
                        foreach (var systemNode in unitOfWork.Query<DbSystemNode>())
                            this.SystemNodes.Add(SystemNodeDef.FromDb(systemNode));
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void UpdateComboInternalAddress(string text = null)
        {
            // A null argument means the combo's current text is the value to restore.
            text = text ?? comboInternalAddress.Text;

            //Обновляем список
            comboInternalAddress.Properties.Items.Clear();
            // The list is rebuilt from local addresses on each call; when any exist, free typing
            // is turned off so only a listed address can be picked, and with none the editor stays
            // open for manual entry.
            var addressItems = VspNetworkHelper.GetLocalAddressList(false).Select(it => it.ToString()).ToList();
            comboInternalAddress.Properties.Items.AddRange(addressItems);

            //Переключатель ручного ввода
            if (addressItems.Count > 0)
                comboInternalAddress.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            else
                comboInternalAddress.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;

            //Обновление значения
            if (!StringHelper.IsNullOrWhiteSpace(text))
            {
                //Разрешаем любые значения когда нет адресов для подстановки
                if (addressItems.Count == 0 || addressItems.Contains(text))
                {
                    // The requested text is kept only if it is listed, or in any case when nothing
                    // is listed. Example: text A with list [B, C] is not kept, so B, the first
                    // item, is selected.
                    comboInternalAddress.Text = text;
                    return;
                }
            }
            if (comboInternalAddress.Properties.Items.Count > 0)
                comboInternalAddress.SelectedIndex = 0;
        }

        private void UpdateComboSystemNode(string text = null)
        {
            text = text ?? comboSystemNode.Text;

            //Обновляем список
            comboSystemNode.Properties.Items.Clear();
            foreach (var item in SystemNodes.OrderBy(it => it.Name))
                comboSystemNode.Properties.Items.Add(item.Name);

            //Text
            if (!StringHelper.IsNullOrWhiteSpace(text))
            {
                // Any non-blank text is kept even when no node has that name, since a new instance
                // name typed here is created by SaveData.
                comboSystemNode.Text = text;
                return;
            }
            // With no text, the first sorted name is chosen; with no nodes at all, a fixed default
            // name is used.
            if (comboSystemNode.Properties.Items.Count > 0)
                comboSystemNode.SelectedIndex = 0;
            else
                comboSystemNode.Text = "Сервер Velvetro СП";
        }

        private void UpdateComboOpcSystemNode(string text = null)
        {
            // The text is captured before the combo is cleared, so it can be restored if it is
            // still offered after the rebuild.
            text = text ?? comboOpcSystemNode.Text;

            //Clear
            comboOpcSystemNode.Text = null;
            comboOpcSystemNode.Properties.Items.Clear();

            //Serarch OPC Nodes
            var collection = new List<string>();
            // The current instance is offered only when this machine has the OPC service
            // installed; other nodes qualify by their stored Components flags, and the loop skips
            // the node named like the current instance so it is not listed twice.
            if (VspGlobal.RegistrySettings.InstallComponents.HasFlag(SetupComponent.OpcService) && !StringHelper.IsNullOrWhiteSpace(comboSystemNode.Text))
                collection.Add(comboSystemNode.Text);
            foreach (var item in SystemNodes)
            {
                //Remove current selected
                if (StringHelper.IsNullOrWhiteSpace(comboSystemNode.Text) || !StringHelper.EqualCompareIC(item.Name, comboSystemNode.Text))
                {
                    //Points
                    if (item.Components != null)
                    {
                        // A node with a null Components value is left out.
                        if (((SetupComponent)item.Components.Value).HasFlag(SetupComponent.OpcService))
                            collection.Add(item.Name);
                    }
                }
            }

            //Update collection
            foreach (var item in collection.OrderBy(it => it))
                comboOpcSystemNode.Properties.Items.Add(item);

            //Text
            if (!StringHelper.IsNullOrWhiteSpace(text) && collection.Contains(text))
            {
                // Order of choice: the captured text if still offered, then the current instance
                // name, then the first sorted item; Contains here is case sensitive. Example: if
                // "Opc1" is no longer offered but "Main" is, "Main" is chosen.
                comboOpcSystemNode.Text = text;
                return;
            }
            if (!StringHelper.IsNullOrWhiteSpace(comboSystemNode.Text) && collection.Contains(comboSystemNode.Text))
            {
                comboOpcSystemNode.Text = comboSystemNode.Text;
                return;
            }
            if (comboOpcSystemNode.Properties.Items.Count > 0)
                comboOpcSystemNode.SelectedIndex = 0;
        }

        //RefreshItem
        private void comboSystemNode_EditValueChanged(object sender, EventArgs e)
        {
            // The instance name decides which nodes the OPC list includes, so the list is rebuilt
            // on each edit; this event can also fire when UpdateComboSystemNode sets the text.
            UpdateComboOpcSystemNode();
        }
    }
}
