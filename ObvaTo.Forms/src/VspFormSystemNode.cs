/*
 * Edits one server node record in a dialog whose edits all run through one unit of work created in
 * OnLoadData. OnLoadData clones the node into that session, or builds a new one with default
 * address and ports, and fills the editors. It also fills wrapper lists of SIP accounts, modem
 * pools, modems, LoRa servers and redirect endpoints, and hands the same list instances to the
 * child controls that edit them. A navigation tree maps each section to a hidden-header tab page.
 * Save validates every field before writing anything, writes each part back only under its own
 * user right, and commits twice so that new redirect endpoints have ids before the settings refer
 * to them. Removal events from other clients prune the shared lists and refresh the controls, and
 * IsDataLoaded, set at the end of loading, gates the check-box handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services;
using System.Xml.Linq;
using System.Globalization;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Settings dialog for one server instance. All edits go through one unit of work, and they
    /// reach the database only when Save commits it. It reacts to removal events for the objects it
    /// shows and to changes in user rights.
    /// </summary>
    public class VspFormSystemNode : VspForm, ISubscriberToObject
    {
        /// <summary>
        /// Settings objects read with FromDb in OnLoadData. Keep-alive and modem settings are read
        /// only for a node with the Server component, so they can stay null, and Save tests each
        /// for null before using it.
        /// </summary>
        private SystemNodePropertiesAutoCreateEquips autoCreateEquipsProperties;
        private SystemNodePropertiesRedirect redirectProperties;
        private SystemNodePropertiesKeepAlive keepAliveProperties;
        private SystemNodePropertiesModem modemProperties;
        /// <summary>
        /// The edited node: a clone bound to Session, or a new object when the dialog creates one.
        /// Every query for related records filters on this instance.
        /// </summary>
        private DbSystemNode SystemNode;
        /// <summary>
        /// Container for the components built with it in InitializeComponent (bar manager, image
        /// collections, popup menu). Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private VspSplitContainerControl vspSplitContainerControl1;
        private VspNavTreeList navTree;
        private DevExpress.Utils.ImageCollection imagesNav;
        private DevExpress.XtraTab.XtraTabControl pages;
        private DevExpress.XtraTab.XtraTabPage pageMain;
        private DevExpress.XtraEditors.GroupControl groupMain;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.TextEdit textName;
        private DevExpress.Utils.ImageCollection imagesEquipType;
        private DevExpress.XtraBars.PopupMenu navTreePopup;
        private DevExpress.XtraBars.BarButtonItem menuEquipAssignAdd;
        private DevExpress.XtraBars.BarButtonItem menuEquipAssignRemove;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        /// <summary>
        /// Filled in the constructor, one entry per navigation node. SelectNodePage uses it to find
        /// the page for a focused node. Nodes with list pages are handled before this lookup.
        /// </summary>
        private Dictionary<TreeListNode, DevExpress.XtraTab.XtraTabPage> navTreeLinks = new Dictionary<TreeListNode, DevExpress.XtraTab.XtraTabPage>();
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton butOk;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.TextEdit textApplicationServicePort;
        private DevExpress.XtraEditors.TextEdit textInternalAddress;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.TextEdit textTransportServicePort;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.TextEdit textDataServicePort;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraTab.XtraTabPage pageSipAccounts;
        /// <summary>
        /// Edits the sipAccounts list in place. The list is assigned once in OnLoadData and
        /// reloaded each time its page is shown.
        /// </summary>
        private VspSipAccountsControl sipAccountsControl;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        /// <summary>
        /// The same instance is given to sipAccountsControl, so additions and removal flags made
        /// there are what Save iterates.
        /// </summary>
        private List<WrapSipAccount> sipAccounts = new List<WrapSipAccount>();
        private DevExpress.XtraTab.XtraTabPage pageRedirectEndpoints;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private VspRedirectEndpointsControl redirectEndpointsControl;
        private DevExpress.XtraTab.XtraTabPage pageAutoCreateEquips;
        private DevExpress.XtraEditors.GroupControl groupControl3;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.CheckEdit checkAutoCreateEquips;
        private DevExpress.XtraEditors.ComboBoxEdit comboEquipPollData;
        private DevExpress.XtraEditors.GroupControl groupControl4;
        private DevExpress.XtraEditors.ComboBoxEdit comboEquipControl;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.CheckEdit checkRedirectEndPoint;
        private DevExpress.Utils.ImageCollection imagesRedirectEndpoints;
        /// <summary>
        /// Endpoint combo of the auto-create page. It is filled by UpdateComboRedirectEndpoints,
        /// like the known and unknown combos of the redirect page.
        /// </summary>
        private DevExpress.XtraEditors.ImageComboBoxEdit comboRedirectEndpoints;
        private DevExpress.Utils.ImageCollection imagesSipAccounts;
        private DevExpress.XtraEditors.GroupControl groupControl5;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboRedirectEndpointsKnown;
        private DevExpress.XtraEditors.CheckEdit checkRedirectUnknown;
        private DevExpress.XtraEditors.CheckEdit checkRedirectKnown;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboRedirectEndpointsUnknown;
        private DevExpress.XtraTab.XtraTabPage pageLoRaServers;
        private DevExpress.XtraEditors.GroupControl groupControl6;
        private VspLoRaServerControl LoRaServersControl;
        private DevExpress.XtraTab.XtraTabPage pageModemPools;
        private DevExpress.XtraEditors.GroupControl groupModemPools;
        private VspModemPoolControl modemPoolsControl;
        private DevExpress.XtraTab.XtraTabPage pageTransport;
        private DevExpress.XtraEditors.GroupControl groupKeepAlive;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private DevExpress.XtraEditors.TimeEdit timeKeepAliveSerial;
        private DevExpress.XtraEditors.TimeEdit timeKeepAliveEthernet;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.TimeEdit timeKeepAliveASSV;
        private DevExpress.XtraEditors.LabelControl labelControl13;
        private DevExpress.XtraEditors.TimeEdit timeKeepAliveASSVSafe;
        private DevExpress.XtraEditors.LabelControl labelControl12;
        private DevExpress.XtraEditors.TimeEdit timeKeepAliveGPRS;
        private DevExpress.XtraEditors.LabelControl labelControl11;
        private DevExpress.XtraEditors.TimeEdit timeKeepAliveCSD;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.TimeEdit timeKeepAliveSPD;
        private DevExpress.XtraEditors.LabelControl labelControl15;
        private DevExpress.XtraEditors.TimeEdit timeKeepAliveASEV;
        private DevExpress.XtraEditors.LabelControl labelControl14;
        private DevExpress.XtraEditors.TimeEdit timeKeepAliveDefault;
        private DevExpress.XtraEditors.LabelControl labelControl16;
        private DevExpress.XtraEditors.SimpleButton butResetKeepAlive;
        private DevExpress.XtraEditors.GroupControl groupModem;
        /// <summary>
        /// Limit of NO CARRIER switches. Its designer range is 1 to 1000, so a count of 0 can only
        /// be expressed by unchecking checkCountNextModemOnNoCarrierCsd.
        /// </summary>
        private DevExpress.XtraEditors.SpinEdit spinCountNextModemOnNoCarrierCsd;
        private DevExpress.XtraEditors.CheckEdit checkCountNextModemOnNoCarrierCsd;
        private DevExpress.XtraEditors.CheckEdit checkNextModemOnNoCarrierCsd;


        /// <summary>
        /// Tree nodes kept so that navTree_AfterFocusNode can compare the focused node by reference
        /// and OnUserRightsChanged can hide sections.
        /// </summary>
        private TreeListNode nodeMain;
        private TreeListNode nodeTransport;
        private TreeListNode nodeSipAccounts;
        private TreeListNode nodeLoRaServers;
        private TreeListNode nodeRedirectEndpoints;
        private TreeListNode nodeAutoCreateEquips;
        /// <summary>
        /// Shared with redirectEndpointsControl and the source of all three endpoint combos.
        /// Removed entries stay in the list with IsRemoved set until Save, and the combos skip
        /// them.
        /// </summary>
        private List<WrapRedirectEndpoint> redirectEndpoints = new List<WrapRedirectEndpoint>();
        private TreeListNode nodeModemPools;

        #region Данные

        /// <summary>
        /// Shared with modemPoolsControl. Each modem wrapper points to its pool wrapper by
        /// reference, which Save uses to cascade pool removal.
        /// </summary>
        private List<WrapModem> modems = new List<WrapModem>();
        private List<WrapModemPool> modemPools = new List<WrapModemPool>();
        private List<WrapLoRaServer> loRaServers = new List<WrapLoRaServer>();
        /// <summary>
        /// One time editor per keep-alive group. Loading, validation, reset and Save all walk this
        /// map, so a new group needs only a new entry here.
        /// </summary>
        private Dictionary<ConnectionKeepAliveGroupEnum, DevExpress.XtraEditors.TimeEdit> keepAliveGroupEditors = new Dictionary<ConnectionKeepAliveGroupEnum, DevExpress.XtraEditors.TimeEdit>();
        #endregion

        /// <summary>
        /// InitializeComponent must run first because the editors placed in the map below and the
        /// tree used after it are created there.
        /// </summary>
        public VspFormSystemNode()
        {
            InitializeComponent();

            keepAliveGroupEditors.Add(ConnectionKeepAliveGroupEnum.ExtSerial, timeKeepAliveSerial);
            keepAliveGroupEditors.Add(ConnectionKeepAliveGroupEnum.ExtEthernet, timeKeepAliveEthernet);
            keepAliveGroupEditors.Add(ConnectionKeepAliveGroupEnum.ModStdcsd, timeKeepAliveCSD);
            keepAliveGroupEditors.Add(ConnectionKeepAliveGroupEnum.ModSpd, timeKeepAliveSPD);
            keepAliveGroupEditors.Add(ConnectionKeepAliveGroupEnum.ModStdgprs, timeKeepAliveGPRS);
            keepAliveGroupEditors.Add(ConnectionKeepAliveGroupEnum.ModAssvNormal, timeKeepAliveASSV);
            keepAliveGroupEditors.Add(ConnectionKeepAliveGroupEnum.ModAssvSafe, timeKeepAliveASSVSafe);
            keepAliveGroupEditors.Add(ConnectionKeepAliveGroupEnum.ModAsev, timeKeepAliveASEV);
            // The Unknown group is shown in the editor for all remaining connection types.
            keepAliveGroupEditors.Add(ConnectionKeepAliveGroupEnum.Unknown, timeKeepAliveDefault);

            // The tab headers are hidden, so pages are switched only through the navigation tree.
            pages.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False; // скрываем заголовок панели

            // Добавляем корень дерева справочников и меняем свойства столбца вывода наименования
            navTree.ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            // The custom sort compares node ids, so the items keep the order in which they were
            // added.
            navTree.ColumnName.SortOrder = System.Windows.Forms.SortOrder.Ascending;

            // AddItem's number matches the index of the icon with the same theme in imagesNav, for
            // example 8 for the modem pool icon. The order of these calls is the order of the
            // sections in the tree.
            navTreeLinks.Add(nodeMain = navTree.AddItem("Общие параметры", 0), pageMain);
            navTreeLinks.Add(nodeTransport = navTree.AddItem("Параметры транспорта", 0), pageTransport);
            navTreeLinks.Add(nodeSipAccounts = navTree.AddItem("SIP-аккаунты", 1), pageSipAccounts);
            navTreeLinks.Add(nodeModemPools = navTree.AddItem(ObjectRoot.ModemAndPools.Name, 8), pageModemPools);
            navTreeLinks.Add(nodeRedirectEndpoints = navTree.AddItem("Перенаправление адаптеров", 2), pageRedirectEndpoints);
            navTreeLinks.Add(nodeLoRaServers = navTree.AddItem("Серверы LoRa", 7), pageLoRaServers);
            navTreeLinks.Add(nodeAutoCreateEquips = navTree.AddItem("Автоматическое добавление приборов", 6), pageAutoCreateEquips);


            // The name length limit comes from the mapped column size, so the text cannot exceed
            // the column.
            textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbSystemNode.FindMember(nameof(DbSystemNode.Name)).MappingFieldSize;

            // No node is focused yet, so the later focus change in OnLoadData is not swallowed.
            navTree.FocusedNode = null;

        }

        /// <summary>
        /// Loads in a fixed order: rights, session, node, field values, server-only settings,
        /// related lists, redirect and auto-create settings, title, first page, subscriptions,
        /// rights again. IsDataLoaded is set last so that change handlers stay inert while controls
        /// are being filled.
        /// </summary>
        protected override void OnLoadData()
        {
            // Opening the dialog requires Configurate. Creating a new node also requires Edit.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Configurate);

            // A new node cannot be created with view rights alone, and Save repeats this check.
            if (Params.ReasonType == VspFormReasonTypeEnum.New)
                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Edit);

            // Создаем рабочую сессию
            Session = VspClient.Default.CreateUnitOfWork(true);

            // Получаем и подключаем редактируемый экземпляр сервера
            foreach (var obj in Params.Objects.Where(obj => obj != null))
            {
                // Only the exact type matches, so subclasses are skipped. If several match, the
                // last one wins.
                if (obj.GetType() == typeof(DbSystemNode))
                    SystemNode = VspDataHelper.CloneObject(Session, (DbSystemNode)obj);
            }

            // Если новый экземпляр сервера - создаем новый
            if (Params.ReasonType == VspFormReasonTypeEnum.New && SystemNode == null)
            {
                // The three service ports of a new node default to consecutive numbers, 5511 to
                // 5513, on the loopback address.
                SystemNode = new DbSystemNode(Session);
                SystemNode.Name = "Новый";
                SystemNode.InternalAddress = "127.0.0.1";
                SystemNode.ApplicationServicePort = 5511;
                SystemNode.DataServicePort = 5512;
                SystemNode.TransportServicePort = 5513;
            }

            // The ports are shown as text and parsed back with int.Parse in Save.
            textName.Text = SystemNode.Name;
            textInternalAddress.Text = SystemNode.InternalAddress;
            textApplicationServicePort.Text = SystemNode.ApplicationServicePort.ToString();
            textDataServicePort.Text = SystemNode.DataServicePort.ToString();
            textTransportServicePort.Text = SystemNode.TransportServicePort.ToString();

            // Nodes without the Server component skip this block, so the transport settings keep
            // null and their section is hidden in OnUserRightsChanged.
            if (SystemNode.HasComponents(SetupComponent.Server))
            {
                // Загружаем настройки KeepAlive
                keepAliveProperties = SystemNodePropertiesKeepAlive.FromDb(Session, SystemNode);
                // Each group's time comes from keepAliveProperties.GetKeepAliveTime by its enum
                // key, which presumably yields the default for groups with no override.
                foreach (var edit in keepAliveGroupEditors)
                {
                    // Only the time of day of each editor is replaced and its date part is kept.
                    // Save reads back TimeOfDay alone, so a stored value has to fit under 24 hours
                    // to show correctly. For example, 90000 ms shows as 00:01:30.
                    edit.Value.Time = new DateTime(edit.Value.Time.Year, edit.Value.Time.Month, edit.Value.Time.Day) +
                        TimeSpan.FromMilliseconds(keepAliveProperties.GetKeepAliveTime(edit.Key));
                }

                // Загружаем настройки модемов
                modemProperties = SystemNodePropertiesModem.FromDb(Session, SystemNode);
                // The main switch loads as is, and the count below is split into a check box and a
                // value.
                checkNextModemOnNoCarrierCsd.Checked = modemProperties.NextModemOnNoCarrierCsd;
                // A stored count above zero turns the limit on. Zero turns it off, and the spin is
                // set to 1 because that is its minimum.
                if (modemProperties.CountNextModemOnNoCarrierCsd > 0)
                {
                    checkCountNextModemOnNoCarrierCsd.Checked = true;
                    spinCountNextModemOnNoCarrierCsd.Value = modemProperties.CountNextModemOnNoCarrierCsd;
                }
                else
                {
                    checkCountNextModemOnNoCarrierCsd.Checked = false;
                    spinCountNextModemOnNoCarrierCsd.Value = 1;
                }
                // Setting Checked from code may not raise CheckedChanged when the value stays the
                // same. This call brings the enabled state of the dependent editors in line.
                checkModem_Changed(null, null);
            }

            // Загружаем все доступные SIP-аккаунты
            sipAccounts.AddRange(Session.Query<DbSipAccount>().Where(c => c.SystemNodeId == SystemNode).Select(c => new WrapSipAccount(c)));
            // The control receives the list itself, not a copy, so its edits need no copy-back.
            sipAccountsControl.SipAccounts = sipAccounts;

            // Загружаем все доступные пулы модемов
            modemPools.AddRange(Session.Query<DbModemPool>().Where(c => c.SystemNodeId == SystemNode).Select(c => new WrapModemPool(c)));

            // Загружаем все доступные модемы
            foreach (var item in Session.Query<DbModem>().Where(c => c.SystemNodeId == SystemNode))
            {
                // Each modem is linked to its wrapped pool by id. A pool that was not loaded
                // leaves the link empty.
                modems.Add(new WrapModem(item, item.ModemPoolId != null ? modemPools.FirstOrDefault(c => c.Id == item.ModemPoolId.Id) : null));
            }
            // Both lists go to the control that edits pools and their modems together.
            modemPoolsControl.Modems = modems;
            modemPoolsControl.ModemPools = modemPools;

            // Загружаем все доступные серверы LoRa
            loRaServers.AddRange(Session.Query<DbLoRaServer>().Where(c => c.SystemNodeId == SystemNode).Select(c => new WrapLoRaServer(c)));
            LoRaServersControl.LoRaServers = loRaServers;

            // Загружаем все доступные конечные точки для перенаправления
            redirectEndpoints.AddRange(Session.Query<DbRedirectEndpoint>().Where(c => c.SystemNodeId == SystemNode).Select(c => new WrapRedirectEndpoint(c)));
            redirectEndpointsControl.RedirectEndpoints = redirectEndpoints;

            // Redirect settings are loaded whether or not the redirect feature flag is set. Save
            // checks the flag before it writes them.
            redirectProperties = SystemNodePropertiesRedirect.FromDb(this.Session, SystemNode);

            // The stored id is matched against Data.Id of the loaded wrappers. An id that matches
            // nothing gives null, so the combo falls back to its first item and the check box
            // stays off. For example, with endpoints B and C and a stale stored id, the combo
            // shows B unchecked.
            var knownEndpoint = redirectProperties.RedirectEndpointIdKnown.HasValue ? redirectEndpoints.FirstOrDefault(c => c.Data.Id == redirectProperties.RedirectEndpointIdKnown.Value) : null;
            // A non-null known endpoint is selected as given. Otherwise true lets the first
            // endpoint by name be selected.
            UpdateComboRedirectEndpoints(comboRedirectEndpointsKnown, knownEndpoint, true);
            // The box is checked only when the stored endpoint still exists and was actually
            // selected in the combo.
            checkRedirectKnown.Checked = knownEndpoint != null && knownEndpoint == GetSelectedRedirectEndpoint(comboRedirectEndpointsKnown);

            // Same resolution as for the known endpoint, applied to the id stored for unknown
            // adapters.
            var unknownEndpoint = redirectProperties.RedirectEndpointIdUnknown.HasValue ? redirectEndpoints.FirstOrDefault(c => c.Data.Id == redirectProperties.RedirectEndpointIdUnknown.Value) : null;
            UpdateComboRedirectEndpoints(comboRedirectEndpointsUnknown, unknownEndpoint, true);
            checkRedirectUnknown.Checked = unknownEndpoint != null && unknownEndpoint == GetSelectedRedirectEndpoint(comboRedirectEndpointsUnknown);

            // Called directly because checkRedirect_CheckedChanged ignores changes until
            // IsDataLoaded is set.
            UpdateRedirectControls();


            // Auto-create settings are loaded whether or not their section is visible.
            autoCreateEquipsProperties = SystemNodePropertiesAutoCreateEquips.FromDb(this.Session, SystemNode);
            checkAutoCreateEquips.Checked = autoCreateEquipsProperties.Enabled;
            // Index 0 is "off" and 1 is "on" in both combos.
            comboEquipPollData.SelectedIndex = autoCreateEquipsProperties.PollData.Enabled ? 1 : 0;
            comboEquipControl.SelectedIndex = autoCreateEquipsProperties.Control.Enabled ? 1 : 0;

            // Resolved like the redirect endpoints: a stored id with no loaded endpoint yields
            // null.
            var autoCreateEndpoint = autoCreateEquipsProperties.RedirectEndpointId.HasValue ? redirectEndpoints.FirstOrDefault(c => c.Data.Id == autoCreateEquipsProperties.RedirectEndpointId.Value) : null;

            UpdateComboRedirectEndpoints(comboRedirectEndpoints, autoCreateEndpoint, true);
            checkRedirectEndPoint.Checked = autoCreateEndpoint != null && autoCreateEndpoint == GetSelectedRedirectEndpoint(comboRedirectEndpoints);
            // Run again because the auto-create boxes were set after the first call, and the
            // handler is still gated by IsDataLoaded.
            UpdateRedirectControls();

            // Задаем заголовок окна
            string txt = "Экземпляр сервера - " + SystemNode.Name;
            // For a new node the id is not yet assigned, so a placeholder is shown instead of a
            // number.
            if (VspGlobal.AllowShowIds)
            {
                if (!this.Session.IsNewObject(SystemNode))
                    txt += " {Id:" + SystemNode.Id.ToString() + "}";
                else
                    txt += " {Id-}";
            }
            // The title is fixed at load time and is not updated when the name is edited.
            this.Text = txt;

            // The constructor set focus to null, so focusing the first node here does raise
            // AfterFocusNode and shows its page.
            navTree.FocusedNode = navTreeLinks.Keys.FirstOrDefault();

            // Подписываемся на изменение объектов
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Object, VspDataHelper.XpoClasses.DbSystemNode);
            // One subscription per record class this dialog shows. DataEventToObject handles the
            // remove events and ignores the other event types.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Object, VspDataHelper.XpoClasses.DbSipAccount);
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Object, VspDataHelper.XpoClasses.DbLoRaServer);
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Object, VspDataHelper.XpoClasses.DbRedirectEndpoint);
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Object, VspDataHelper.XpoClasses.DbModem);
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Object, VspDataHelper.XpoClasses.DbModemPool);

            // Applies the rights once now. The subscription that follows handles later changes.
            OnUserRightsChanged();

            // Later rights changes call OnUserRightsChanged again, which may close the dialog or
            // change read-only state.
            SubscribeToUserRightsChanged();

            // From here on checkRedirect_CheckedChanged reacts to check box changes.
            IsDataLoaded = true;
        }

        /// <summary>Вызывается при изменении прав пользователя.</summary>
        protected override void OnUserRightsChanged()
        {
            // Close does not stop this method, so the rest of it still runs on a closing form.
            if (VspClient.Default.UserRights.Deny(UserRightEnum.Configurate))
                Close();

            // Включаем/отключаем элементы управления в соответствии с правами пользователя
            VspClient.Default.UserRights.SetReadOnly(UserRightEnum.Edit, pageMain, pageTransport, pageAutoCreateEquips);
            // Each list page has its own right, and Save checks the same rights before writing
            // that list.
            VspClient.Default.UserRights.SetReadOnly(UserRightEnum.AccessRedirect, pageRedirectEndpoints);
            VspClient.Default.UserRights.SetReadOnly(UserRightEnum.AccessSipAccounts, pageSipAccounts);
            VspClient.Default.UserRights.SetReadOnly(UserRightEnum.AccessModems, pageModemPools);
            VspClient.Default.UserRights.SetReadOnly(UserRightEnum.AccessLoRaServers, pageLoRaServers);


            // Скрываем недоступные разделы
            nodeTransport.Visible = SystemNode.HasComponents(SetupComponent.Server);
            // This section exists only when the registry flag is present. Save checks the same
            // flag.
            nodeAutoCreateEquips.Visible = VspGlobal.RegistrySettings.InternalFlags.Contains("AllowAutoCreateEquips");
            // The redirect settings group is hidden without its flag. Save checks the same flag
            // before validating or binding those settings.
            groupControl5.Visible = VspGlobal.RegistrySettings.InternalFlags.Contains("AllowRedirectEndpoints");

            // Save is enabled if any child right of Configurate is allowed and no commit has
            // failed.
            butOk.Enabled = (!IsSaveFailed) && UserRightHelper.UserRights[UserRightEnum.Configurate].Childs.Any(it => VspClient.Default.UserRights.Allow(it.Code));
        }

        /// <summary>
        /// Closes without committing, so edits held only in the unit of work are not written to the
        /// database.
        /// </summary>
        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// All checks come first, and each failure shows a message and returns before anything is
        /// assigned. The writes follow per right, then a commit, then binding of endpoint ids, then
        /// auto-create settings, and a second commit. Params.Result is set only when both commits
        /// succeed.
        /// </summary>
        private void butOk_Click(object sender, EventArgs e)
        {
            // Rights can change while the dialog is open, so the load-time check is repeated.
            if (Params.ReasonType == VspFormReasonTypeEnum.New)
                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Edit);

            // Without the Edit right, the main fields are left as they are and are not validated.
            if (VspClient.Default.UserRights.Allow(UserRightEnum.Edit))
            {
                // Fields are checked in screen order. The first empty one gets the focus so the
                // user can correct it.
                if (StringHelper.IsNullOrWhiteSpace(textName.Text))
                {
                    XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    textName.Focus();
                    return;
                }

                if (StringHelper.IsNullOrWhiteSpace(textInternalAddress.Text))
                {
                    XtraMessageBox.Show(this, "Адрес не может быть пустым.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    textInternalAddress.Focus();
                    return;
                }
                if (StringHelper.IsNullOrWhiteSpace(textApplicationServicePort.Text))
                {
                    XtraMessageBox.Show(this, "Порт не может быть пустым.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    textApplicationServicePort.Focus();
                    return;
                }
                if (StringHelper.IsNullOrWhiteSpace(textDataServicePort.Text))
                {
                    XtraMessageBox.Show(this, "Порт не может быть пустым.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    textDataServicePort.Focus();
                    return;
                }
                if (StringHelper.IsNullOrWhiteSpace(textTransportServicePort.Text))
                {
                    XtraMessageBox.Show(this, "Порт не может быть пустым.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    textTransportServicePort.Focus();
                    return;
                }
                // All nodes are loaded and compared in memory with the helper, leaving out the
                // node being edited. This catches duplicates that the database query alone would
                // not.
                if (Session.Query<DbSystemNode>().ToArray().Any(c => c != SystemNode && c.Name.EqualCompareICTrimEnd(textName.Text)))
                {
                    XtraMessageBox.Show(this, "Экземпляр сервера с таким именем уже существует.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    textName.Focus();
                    return;
                }

                // Written to the node only after every main-field check has passed.
                SystemNode.Name = textName.Text;
                SystemNode.InternalAddress = textInternalAddress.Text;
                // The port masks only accept 1 to 65535, and blank text is rejected above, so
                // int.Parse receives digits in that range.
                SystemNode.ApplicationServicePort = int.Parse(textApplicationServicePort.Text);
                SystemNode.DataServicePort = int.Parse(textDataServicePort.Text);
                SystemNode.TransportServicePort = int.Parse(textTransportServicePort.Text);

            }

            #region Проверка корректности

            // The guard matches the later write block, so times are checked only when they would
            // be saved.
            if (SystemNode.HasComponents(SetupComponent.Server) && VspClient.Default.UserRights.Allow(UserRightEnum.Edit) && keepAliveProperties != null)
            {
                foreach (var edit in keepAliveGroupEditors)
                {
                    // Every group has a lower limit of 3000 ms, which is 00:00:03. The check runs
                    // before anything is written, so a too-short time aborts the whole save.
                    if (edit.Value.Time.TimeOfDay.TotalMilliseconds < 3000d)
                    {
                        XtraMessageBox.Show(this, "Время удержания соединений не может быть менее " + TimeSpan.FromMilliseconds(3000d).ToString("c", CultureInfo.InvariantCulture) + ".", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return;
                    }
                }
            }

            // Only runs when the redirect settings group is shown and editable. A checked box then
            // needs a selected endpoint.
            if (VspGlobal.RegistrySettings.InternalFlags.Contains("AllowRedirectEndpoints") && VspClient.Default.UserRights.Allow(UserRightEnum.AccessRedirect) && redirectProperties != null)
            {
                if (checkRedirectKnown.Checked && GetSelectedRedirectEndpoint(comboRedirectEndpointsKnown) == null)
                {
                    XtraMessageBox.Show(this, "Не задана конечная точка для перенаправления известных адаптеров.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }
                if (checkRedirectUnknown.Checked && GetSelectedRedirectEndpoint(comboRedirectEndpointsUnknown) == null)
                {
                    XtraMessageBox.Show(this, "Не задана конечная точка для перенаправления неизвестных адаптеров.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }
            }

            // The endpoint is required only when auto-create and its redirect box are both
            // checked.
            if (VspGlobal.RegistrySettings.InternalFlags.Contains("AllowAutoCreateEquips") && VspClient.Default.UserRights.Allow(UserRightEnum.Edit) && autoCreateEquipsProperties != null
                && checkAutoCreateEquips.Checked && checkRedirectEndPoint.Checked && GetSelectedRedirectEndpoint(comboRedirectEndpoints) == null)
            {
                XtraMessageBox.Show(this, "Не задана конечная точка для перенаправления.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }

            #endregion

            // Server-only settings are written only with the Edit right. Their Save calls stage
            // the changes in the session until the commit below.
            if (SystemNode.HasComponents(SetupComponent.Server) && VspClient.Default.UserRights.Allow(UserRightEnum.Edit))
            {
                if (keepAliveProperties != null)
                {
                    // Обновляем список
                    keepAliveProperties.TimeOutsByGroup.Clear();
                    foreach (var edit in keepAliveGroupEditors)
                    {
                        // Only values that differ from the group default are stored. The map is
                        // cleared first, so a group reset to its default loses its old override.
                        // An editor left at the default adds no entry at all.
                        if (edit.Value.Time.TimeOfDay.TotalMilliseconds != ConnectionTypeHelper.GetDefaultKeepAliveTimeOut(edit.Key))
                            keepAliveProperties.TimeOutsByGroup[edit.Key] = (uint)edit.Value.Time.TimeOfDay.TotalMilliseconds;
                    }

                    keepAliveProperties.Save(this.Session);
                }

                // The modem settings exist only when the node has the Server component, as for
                // keep-alive.
                if (modemProperties != null)
                {
                    modemProperties.NextModemOnNoCarrierCsd = checkNextModemOnNoCarrierCsd.Checked;
                    // A count of 0 means no limit. The spin editor's minimum is 1, so 0 only ever
                    // comes from the unchecked box.
                    modemProperties.CountNextModemOnNoCarrierCsd = (uint)(checkCountNextModemOnNoCarrierCsd.Checked ? spinCountNextModemOnNoCarrierCsd.Value : 0);
                    modemProperties.Save(this.Session);
                }
            }

            #region Сохранение Sip-аккаунтов

            // Each wrapper saves itself against this session and node, including new, changed and
            // removed entries it tracks.
            if (VspClient.Default.UserRights.Allow(UserRightEnum.AccessSipAccounts))
            {
                foreach (var sipAccount in sipAccounts)
                    sipAccount.SaveData(Session, false, SystemNode);
            }

            #endregion

            #region Сохранение Модемных пулов

            if (VspClient.Default.UserRights.Allow(UserRightEnum.AccessModems))
            {
                foreach (var modemPool in modemPools)
                {
                    modemPool.SaveData(Session, false, SystemNode);
                    // A removed pool marks its modems as removed too. The modems are saved after
                    // all pools, so they see that flag.
                    if (modemPool.IsRemoved)
                        modems.Where(c => c.ModemPool == modemPool).ForEach(c => { c.IsRemoved = true; });
                }
                // A modem is saved with its pool's database object, or with null when it has no
                // pool.
                foreach (var modem in modems)
                    modem.SaveData(Session, false, SystemNode, modem.ModemPool?.Object);
            }

            #endregion

            #region Сохранение LoRa-серверов

            if (VspClient.Default.UserRights.Allow(UserRightEnum.AccessLoRaServers))
            {
                foreach (var loRaServer in loRaServers)
                    loRaServer.SaveData(Session, false, SystemNode);
            }

            #endregion

            // Сохранение конечных точек для перенаправления
            if (VspClient.Default.UserRights.Allow(UserRightEnum.AccessRedirect) && redirectProperties != null)
            {
                // Endpoints are saved before the first commit because the binding after it looks
                // them up in the database.
                foreach (var item in redirectEndpoints)
                    item.SaveData(Session, false, SystemNode);
            }

            // The first commit writes the new redirect endpoints so that they get their database
            // ids. The redirect settings are bound to those ids only after this point.
            try
            {
                this.Session.CommitChanges();
            }
            catch
            {
                // A failed commit leaves Save disabled for good. IsSaveFailed also keeps it
                // disabled when rights are re-evaluated later.
                butOk.Enabled = false;
                IsSaveFailed = true;
                throw;
            }

            // Endpoints are found again by node and name after the commit, because unsaved ones
            // had no id to compare with. This relies on endpoint names being unique within a node.
            if (VspGlobal.RegistrySettings.InternalFlags.Contains("AllowRedirectEndpoints") && VspClient.Default.UserRights.Allow(UserRightEnum.AccessRedirect) && redirectProperties != null)
            {
                // Почему так? Потому что при сохранении таких объектов клиентом, они не получают UID объектов
                // Сохраняем, так что бы получить UID, затем эти UID подключаем к SystemNode
                var knownEndpoint = Session.Query<DbRedirectEndpoint>().ToArray()
                    .Where(c => checkRedirectKnown.Checked && c.SystemNodeId == SystemNode && c.Name == GetSelectedRedirectEndpoint(comboRedirectEndpointsKnown).Object.Name)
                    .Select(c => new WrapRedirectEndpoint(c)).FirstOrDefault();
                var unknownEndpoint = Session.Query<DbRedirectEndpoint>().ToArray()
                    .Where(c => checkRedirectUnknown.Checked && c.SystemNodeId == SystemNode && c.Name == GetSelectedRedirectEndpoint(comboRedirectEndpointsUnknown).Object.Name)
                    .Select(c => new WrapRedirectEndpoint(c)).FirstOrDefault();

                // A cleared box stores null, which removes the binding. A checked box takes the id
                // of the endpoint found after the commit.
                redirectProperties.RedirectEndpointIdKnown = checkRedirectKnown.Checked ? (int?)knownEndpoint.Object.Id : null;
                redirectProperties.RedirectEndpointIdUnknown = checkRedirectUnknown.Checked ? (int?)unknownEndpoint.Object.Id : null;
                redirectProperties.Save(this.Session);
            }

            // Runs only with the flag and the Edit right, like the validation of these settings
            // earlier.
            if (VspGlobal.RegistrySettings.InternalFlags.Contains("AllowAutoCreateEquips") && VspClient.Default.UserRights.Allow(UserRightEnum.Edit) && autoCreateEquipsProperties != null)
            {
                // The assignment stores the check state and then tests it. While the feature is
                // off, the poll, control and endpoint values keep what they had before and are
                // still saved.
                if (autoCreateEquipsProperties.Enabled = checkAutoCreateEquips.Checked)
                {
                    autoCreateEquipsProperties.PollData.Enabled = comboEquipPollData.SelectedIndex == 1;
                    autoCreateEquipsProperties.Control.Enabled = comboEquipControl.SelectedIndex == 1;
                    if (checkRedirectEndPoint.Checked)
                        autoCreateEquipsProperties.RedirectEndpointId = Session.Query<DbRedirectEndpoint>().ToArray()
                            .First(c => c.SystemNodeId == SystemNode && c.Name == GetSelectedRedirectEndpoint(comboRedirectEndpoints).Object.Name).Id;
                    else
                        autoCreateEquipsProperties.RedirectEndpointId = null;
                }
                // Saved even when the feature is off, so the stored Enabled flag follows the check
                // box.
                autoCreateEquipsProperties.Save(this.Session);
            }

            // The second commit writes the redirect settings that were bound after the first
            // commit.
            try
            {
                this.Session.CommitChanges();
            }
            catch
            {
                butOk.Enabled = false;
                IsSaveFailed = true;
                throw;
            }

            // The node has a database id after the commits, so a newly created node also returns
            // its id to the caller.
            Params.Result = SystemNode.Id;
            Close();
        }

        #region Редиректы

        /// <summary>
        /// Returns the wrapped endpoint behind the selected item, or null if nothing is selected.
        /// </summary>
        private WrapRedirectEndpoint GetSelectedRedirectEndpoint(DevExpress.XtraEditors.ImageComboBoxEdit comboBox)
        {
            // An empty combo, or one cleared by UpdateComboRedirectEndpoints, has no selected
            // item.
            if (comboBox.SelectedItem == null)
                return null;
            // Each item's value is the wrapper stored by UpdateComboRedirectEndpoints, so the cast
            // always matches.
            return (WrapRedirectEndpoint)((DevExpress.XtraEditors.Controls.ImageComboBoxItem)comboBox.SelectedItem).Value;
        }

        /// <summary>
        /// Rebuilds the combo from endpoints that are not removed, sorted by name. The selection is
        /// chosen in this order: the given item, then the current one if it is still live, then the
        /// first item when allowed.
        /// </summary>
        private void UpdateComboRedirectEndpoints(DevExpress.XtraEditors.ImageComboBoxEdit comboBox, WrapRedirectEndpoint defaultToSelectItem, bool allowSelectFirst)
        {
            // Example: with endpoints C, A (removed) and B, the items are B then C.
            var items = redirectEndpoints.Where(c => !c.IsRemoved).OrderBy(c => c.Data.Name).ToList();

            // If A was selected and then removed, and no default is given, the fallback is B when
            // allowSelectFirst is true and nothing otherwise.
            var selectedEndPoint = defaultToSelectItem ?? (GetSelectedRedirectEndpoint(comboBox) != null && !GetSelectedRedirectEndpoint(comboBox).IsRemoved ? GetSelectedRedirectEndpoint(comboBox) : null) ?? (allowSelectFirst ? items.FirstOrDefault() : null);

            // The item list is rebuilt from scratch, so a selection has to be set again after the
            // loop.
            comboBox.Properties.Items.Clear();
            // Image index 0 is the single redirect endpoint icon in imagesRedirectEndpoints.
            foreach (var item in items)
                comboBox.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(item.Data.Name, item, 0));

            // A selection that was removed or dropped from the list clears the combo instead of
            // pointing at a stale item.
            if (selectedEndPoint != null && redirectEndpoints.Contains(selectedEndPoint) && !selectedEndPoint.IsRemoved)
                comboBox.SelectedItem = comboBox.Properties.Items.GetItem(selectedEndPoint);
            else
                comboBox.SelectedItem = null;
        }

        /// <summary>
        /// Shared by the known, unknown, auto-create and auto-create redirect check boxes, since
        /// one update covers them all.
        /// </summary>
        private void checkRedirect_CheckedChanged(object sender, EventArgs e)
        {
            // Ignored during loading, when OnLoadData sets the check boxes itself.
            if (IsDataLoaded)
                UpdateRedirectControls();
        }

        /// <summary>
        /// Only enabled states change here. Check states and combo selections are left alone, so a
        /// disabled combo keeps its value for the next time.
        /// </summary>
        private void UpdateRedirectControls()
        {
            comboRedirectEndpointsKnown.Enabled = checkRedirectKnown.Checked;
            comboRedirectEndpointsUnknown.Enabled = checkRedirectUnknown.Checked;

            // Both auto-create combos follow the main auto-create box.
            comboEquipPollData.Enabled = checkAutoCreateEquips.Checked;
            comboEquipControl.Enabled = checkAutoCreateEquips.Checked;

            checkRedirectEndPoint.Enabled = checkAutoCreateEquips.Checked;
            // The endpoint combo needs both the auto-create box and the redirect box to be
            // checked.
            comboRedirectEndpoints.Enabled = checkRedirectEndPoint.Enabled && checkRedirectEndPoint.Checked;
        }

        #endregion

        #region Проверка - какие настройки показывать

        /// <summary>
        /// List pages load their control data each time they are shown. The other nodes just switch
        /// to their linked page.
        /// </summary>
        private void navTree_AfterFocusNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            // The Show methods return false on a failed load, and this handler ignores that
            // result, so the previous page stays visible.
            if (e.Node == nodeSipAccounts)
            {
                ShowSipAccounts();
                return;
            }
            if (e.Node == nodeModemPools)
            {
                ShowModemPools();
                return;
            }
            if (e.Node == nodeLoRaServers)
            {
                ShowLoRaServers();
                return;
            }
            if (e.Node == nodeRedirectEndpoints)
            {
                ShowRedirectEndpoints();
                return;
            }
            // The main, transport and auto-create sections have no list to reload and only switch
            // page.
            SelectNodePage(e.Node);
        }

        /// <summary>
        /// Returns false if loading fails, and the page is then not switched.
        /// </summary>
        private bool ShowLoRaServers()
        {
            // An exception from LoadData is swallowed here and the page is not switched.
            try
            {
                // The control reloads from the loRaServers list it was given in OnLoadData.
                LoRaServersControl.LoadData();
                SelectPage(pageLoRaServers);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Выбор страницы показа функциональности работы с SIP-аккаунтами
        /// </summary>
        /// <returns>Возвращает false - в случае ошибки загрузки данных</returns>
        private bool ShowSipAccounts()
        {
            try
            {
                // Reloads from the shared sipAccounts list, so edits made on the page earlier are
                // kept.
                sipAccountsControl.LoadData();
                SelectPage(pageSipAccounts);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Выбор страницы показа функциональности работы с модемными пулами
        /// </summary>
        /// <returns>Возвращает false - в случае ошибки загрузки данных</returns>
        private bool ShowModemPools()
        {
            try
            {
                // The pool control needs the node before it loads.
                modemPoolsControl.SystemNode = SystemNode;
                modemPoolsControl.LoadData();
                SelectPage(pageModemPools);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool ShowRedirectEndpoints()
        {
            try
            {
                // Reloads from the shared redirectEndpoints list.
                redirectEndpointsControl.LoadData();
                SelectPage(pageRedirectEndpoints);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Общие

        /// <summary>
        /// A null node or a node without a page in navTreeLinks leaves no page shown.
        /// </summary>
        private void SelectNodePage(TreeListNode node)
        {
            DevExpress.XtraTab.XtraTabPage page;
            if (node != null && navTreeLinks.TryGetValue(node, out page))
                SelectPage(page);
            else
                SelectPage(null);
        }

        /// <summary>
        /// Hides the previous page before showing the new one, so only one page is visible at a
        /// time. A null page leaves none shown.
        /// </summary>
        private void SelectPage(DevExpress.XtraTab.XtraTabPage page)
        {
            // Selecting the page that is already shown does nothing.
            if (pages.SelectedTabPage != page)
            {
                if (pages.SelectedTabPage != null)
                {
                    // With tab headers hidden, only the selected page is visible, and the others
                    // are kept hidden with PageVisible.
                    pages.SelectedTabPage.PageVisible = false;
                    pages.SelectedTabPage = null;
                }
                if (page != null)
                {
                    page.PageVisible = true;
                    pages.SelectedTabPage = page;
                }
            }
        }

        #endregion

        private void navTree_CompareNodeValues(object sender, DevExpress.XtraTreeList.CompareNodeValuesEventArgs e)
        {
            // CompareTo gives a negative result when Node1 was created first, so ascending order
            // keeps the nodes in their order of creation.
            e.Result = e.Node1.Id.CompareTo(e.Node2.Id);
        }

        /// <summary>
        /// Data events may arrive on another thread, so they are marshalled to the UI thread first.
        /// </summary>
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            // BeginInvoke queues this same method with the same arguments. On that second call
            // InvokeRequired is false and the handling below runs.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), sender, args);
                return;
            }

            // If the edited node is removed elsewhere, Save is disabled.
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbSystemNode && SystemNode.Id == args.Id && args.EventType == DataEventTypeEnum.Remove)
                butOk.Enabled = false;
            // Only remove events are handled. Wrappers whose Object is null have never been saved,
            // so they cannot match a removed id and are kept.
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbSipAccount && args.EventType == DataEventTypeEnum.Remove)
            {
                sipAccounts.RemoveAll(c => c.Object != null && c.Object.Id == args.Id);
                sipAccountsControl.LoadData();
            }
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbModem && args.EventType == DataEventTypeEnum.Remove)
            {
                modems.RemoveAll(c => c.Object != null && c.Object.Id == args.Id);
                // The pool control is reloaded after the shared list changes so that the removed
                // modem disappears from the view.
                modemPoolsControl.LoadData();
            }
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbModemPool && args.EventType == DataEventTypeEnum.Remove)
            {
                // Modems of the removed pool are dropped before the pool itself.
                modems.RemoveAll(c => c.Object?.ModemPoolId?.Id == args.Id);
                // The pools are removed after their modems, so no remaining modem wrapper refers
                // to a removed pool.
                modemPools.RemoveAll(c => c.Object != null && c.Object.Id == args.Id);
                modemPoolsControl.LoadData();
            }
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbLoRaServer && args.EventType == DataEventTypeEnum.Remove)
            {
                loRaServers.RemoveAll(c => c.Object != null && c.Object.Id == args.Id);
                LoRaServersControl.LoadData();
            }
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbRedirectEndpoint && args.EventType == DataEventTypeEnum.Remove)
            {
                // The combos are not refreshed here, so a removed endpoint stays in them until the
                // endpoint list raises DataChanged.
                redirectEndpoints.RemoveAll(c => c.Object != null && c.Object.Id == args.Id);
                redirectEndpointsControl.LoadData();
            }
        }

        /// <summary>
        /// Keeps the three endpoint combos in step with edits to the endpoint list, without
        /// selecting a first item automatically.
        /// </summary>
        private void redirectEndpointsControl_DataChanged(object sender, EventArgs e)
        {
            // No default is passed and no first item is chosen, so each combo keeps its current
            // live selection or becomes empty.
            UpdateComboRedirectEndpoints(comboRedirectEndpointsKnown, null, false);
            UpdateComboRedirectEndpoints(comboRedirectEndpointsUnknown, null, false);
            UpdateComboRedirectEndpoints(comboRedirectEndpoints, null, false);
        }

        /// <summary>
        /// Restores every group to its default time and keeps each editor's date part.
        /// </summary>
        private void butResetKeepAlive_Click(object sender, EventArgs e)
        {
            // Only the editors change. On Save each group then equals its default and gets no
            // override entry.
            foreach (var edit in keepAliveGroupEditors)
                edit.Value.Time = new DateTime(edit.Value.Time.Year, edit.Value.Time.Month, edit.Value.Time.Day) +
                    TimeSpan.FromMilliseconds(ConnectionTypeHelper.GetDefaultKeepAliveTimeOut(edit.Key));
        }

        /// <summary>
        /// Wired to both modem check boxes and also called from OnLoadData with null arguments.
        /// </summary>
        private void checkModem_Changed(object sender, EventArgs e)
        {
            // The limit box is usable only while switching to the next modem is on.
            checkCountNextModemOnNoCarrierCsd.Enabled = checkNextModemOnNoCarrierCsd.Checked;
            // The count editor is active only when switching on NO CARRIER is enabled and the
            // limit box is checked.
            spinCountNextModemOnNoCarrierCsd.Enabled = checkCountNextModemOnNoCarrierCsd.Checked && checkNextModemOnNoCarrierCsd.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            // Only the components container is released here. The base class disposes the controls
            // themselves.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Satisfies the subscriber interface with the form's own disposed state.
        /// </summary>
        bool ISubscriber.IsDisposed => IsDisposed;

        /// <summary>
        /// Creates and lays out every control, then wires the events: tree focus and sorting, the
        /// four redirect and auto-create check boxes, the two modem check boxes, the buttons, and
        /// DataChanged of the endpoint list. The keep-alive editors start at 01:00:00 and the spin
        /// editor is limited to 1 to 1000. Enter triggers the save button and Escape triggers
        /// cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormSystemNode));
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.menuEquipAssignAdd = new DevExpress.XtraBars.BarButtonItem();
            this.menuEquipAssignRemove = new DevExpress.XtraBars.BarButtonItem();
            this.vspSplitContainerControl1 = new ObvaTo.Forms.VspSplitContainerControl();
            this.navTree = new ObvaTo.Forms.VspNavTreeList();
            this.imagesNav = new DevExpress.Utils.ImageCollection(this.components);
            this.pages = new DevExpress.XtraTab.XtraTabControl();
            this.pageMain = new DevExpress.XtraTab.XtraTabPage();
            this.groupMain = new DevExpress.XtraEditors.GroupControl();
            this.textTransportServicePort = new DevExpress.XtraEditors.TextEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.textDataServicePort = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.textApplicationServicePort = new DevExpress.XtraEditors.TextEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.textInternalAddress = new DevExpress.XtraEditors.TextEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.textName = new DevExpress.XtraEditors.TextEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.pageTransport = new DevExpress.XtraTab.XtraTabPage();
            this.groupModem = new DevExpress.XtraEditors.GroupControl();
            this.spinCountNextModemOnNoCarrierCsd = new DevExpress.XtraEditors.SpinEdit();
            this.checkCountNextModemOnNoCarrierCsd = new DevExpress.XtraEditors.CheckEdit();
            this.checkNextModemOnNoCarrierCsd = new DevExpress.XtraEditors.CheckEdit();
            this.groupKeepAlive = new DevExpress.XtraEditors.GroupControl();
            this.butResetKeepAlive = new DevExpress.XtraEditors.SimpleButton();
            this.timeKeepAliveSPD = new DevExpress.XtraEditors.TimeEdit();
            this.labelControl15 = new DevExpress.XtraEditors.LabelControl();
            this.timeKeepAliveASEV = new DevExpress.XtraEditors.TimeEdit();
            this.labelControl14 = new DevExpress.XtraEditors.LabelControl();
            this.timeKeepAliveASSV = new DevExpress.XtraEditors.TimeEdit();
            this.labelControl13 = new DevExpress.XtraEditors.LabelControl();
            this.timeKeepAliveASSVSafe = new DevExpress.XtraEditors.TimeEdit();
            this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
            this.timeKeepAliveDefault = new DevExpress.XtraEditors.TimeEdit();
            this.labelControl16 = new DevExpress.XtraEditors.LabelControl();
            this.timeKeepAliveGPRS = new DevExpress.XtraEditors.TimeEdit();
            this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
            this.timeKeepAliveCSD = new DevExpress.XtraEditors.TimeEdit();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.timeKeepAliveEthernet = new DevExpress.XtraEditors.TimeEdit();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.timeKeepAliveSerial = new DevExpress.XtraEditors.TimeEdit();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.pageSipAccounts = new DevExpress.XtraTab.XtraTabPage();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.sipAccountsControl = new ObvaTo.Forms.VspSipAccountsControl();
            this.pageRedirectEndpoints = new DevExpress.XtraTab.XtraTabPage();
            this.groupControl5 = new DevExpress.XtraEditors.GroupControl();
            this.checkRedirectUnknown = new DevExpress.XtraEditors.CheckEdit();
            this.checkRedirectKnown = new DevExpress.XtraEditors.CheckEdit();
            this.comboRedirectEndpointsUnknown = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.imagesRedirectEndpoints = new DevExpress.Utils.ImageCollection(this.components);
            this.comboRedirectEndpointsKnown = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this.redirectEndpointsControl = new ObvaTo.Forms.VspRedirectEndpointsControl();
            this.pageAutoCreateEquips = new DevExpress.XtraTab.XtraTabPage();
            this.groupControl4 = new DevExpress.XtraEditors.GroupControl();
            this.comboRedirectEndpoints = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.checkRedirectEndPoint = new DevExpress.XtraEditors.CheckEdit();
            this.groupControl3 = new DevExpress.XtraEditors.GroupControl();
            this.comboEquipControl = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.comboEquipPollData = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.checkAutoCreateEquips = new DevExpress.XtraEditors.CheckEdit();
            this.pageLoRaServers = new DevExpress.XtraTab.XtraTabPage();
            this.groupControl6 = new DevExpress.XtraEditors.GroupControl();
            this.LoRaServersControl = new ObvaTo.Forms.VspLoRaServerControl();
            this.pageModemPools = new DevExpress.XtraTab.XtraTabPage();
            this.groupModemPools = new DevExpress.XtraEditors.GroupControl();
            this.modemPoolsControl = new ObvaTo.Forms.VspModemPoolControl();
            this.imagesEquipType = new DevExpress.Utils.ImageCollection(this.components);
            this.navTreePopup = new DevExpress.XtraBars.PopupMenu(this.components);
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.imagesSipAccounts = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1)).BeginInit();
            this.vspSplitContainerControl1.Panel1.SuspendLayout();
            this.vspSplitContainerControl1.Panel2.SuspendLayout();
            this.vspSplitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesNav)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pages)).BeginInit();
            this.pages.SuspendLayout();
            this.pageMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupMain)).BeginInit();
            this.groupMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textTransportServicePort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textDataServicePort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textApplicationServicePort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textInternalAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).BeginInit();
            this.pageTransport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupModem)).BeginInit();
            this.groupModem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinCountNextModemOnNoCarrierCsd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkCountNextModemOnNoCarrierCsd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkNextModemOnNoCarrierCsd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupKeepAlive)).BeginInit();
            this.groupKeepAlive.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveSPD.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveASEV.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveASSV.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveASSVSafe.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveDefault.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveGPRS.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveCSD.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveEthernet.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveSerial.Properties)).BeginInit();
            this.pageSipAccounts.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.pageRedirectEndpoints.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl5)).BeginInit();
            this.groupControl5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkRedirectUnknown.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkRedirectKnown.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboRedirectEndpointsUnknown.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesRedirectEndpoints)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboRedirectEndpointsKnown.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            this.pageAutoCreateEquips.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl4)).BeginInit();
            this.groupControl4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboRedirectEndpoints.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkRedirectEndPoint.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl3)).BeginInit();
            this.groupControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboEquipControl.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboEquipPollData.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkAutoCreateEquips.Properties)).BeginInit();
            this.pageLoRaServers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl6)).BeginInit();
            this.groupControl6.SuspendLayout();
            this.pageModemPools.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupModemPools)).BeginInit();
            this.groupModemPools.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imagesEquipType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.navTreePopup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesSipAccounts)).BeginInit();
            this.SuspendLayout();
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(839, 0);
            this.barDockControlRight.Manager = this.barManager;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 550);
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.menuEquipAssignAdd,
            this.menuEquipAssignRemove});
            this.barManager.MaxItemId = 2;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager;
            this.barDockControlTop.Size = new System.Drawing.Size(839, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 550);
            this.barDockControlBottom.Manager = this.barManager;
            this.barDockControlBottom.Size = new System.Drawing.Size(839, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 550);
            // 
            // menuEquipAssignAdd
            // 
            this.menuEquipAssignAdd.Caption = "Создать";
            this.menuEquipAssignAdd.Id = 0;
            this.menuEquipAssignAdd.Name = "menuEquipAssignAdd";
            // 
            // menuEquipAssignRemove
            // 
            this.menuEquipAssignRemove.Caption = "Удалить";
            this.menuEquipAssignRemove.Id = 1;
            this.menuEquipAssignRemove.Name = "menuEquipAssignRemove";
            // 
            // vspSplitContainerControl1
            // 
            this.vspSplitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vspSplitContainerControl1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vspSplitContainerControl1.Location = new System.Drawing.Point(0, 28);
            this.vspSplitContainerControl1.Name = "vspSplitContainerControl1";
            // 
            // vspSplitContainerControl1.Panel1
            // 
            this.vspSplitContainerControl1.Panel1.Controls.Add(this.navTree);
            this.vspSplitContainerControl1.Panel1.MinSize = 100;
            this.vspSplitContainerControl1.Panel1.Text = "Panel1";
            // 
            // vspSplitContainerControl1.Panel2
            // 
            this.vspSplitContainerControl1.Panel2.Controls.Add(this.pages);
            this.vspSplitContainerControl1.Panel2.MinSize = 500;
            this.vspSplitContainerControl1.Panel2.Text = "Panel2";
            this.vspSplitContainerControl1.Size = new System.Drawing.Size(839, 477);
            this.vspSplitContainerControl1.SplitterPosition = 260;
            this.vspSplitContainerControl1.TabIndex = 5;
            this.vspSplitContainerControl1.Text = "vspSplitContainerControl1";
            // 
            // navTree
            // 
            this.navTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navTree.Location = new System.Drawing.Point(0, 0);
            this.navTree.Name = "navTree";
            this.navTree.RowHeight = 23;
            this.navTree.Size = new System.Drawing.Size(256, 469);
            this.navTree.StateImageList = this.imagesNav;
            this.navTree.TabIndex = 0;
            this.navTree.CompareNodeValues += new DevExpress.XtraTreeList.CompareNodeValuesEventHandler(this.navTree_CompareNodeValues);
            this.navTree.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(this.navTree_AfterFocusNode);
            // 
            // imagesNav
            // 
            this.imagesNav.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesNav.ImageStream")));
            this.imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.Equip_Properties, "Equip_Properties", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imagesNav.Images.SetKeyName(0, "Equip_Properties");
            this.imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_SipAccount_16x16, "GroupConnection_SipAccount_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imagesNav.Images.SetKeyName(1, "GroupConnection_SipAccount_16x16");
            this.imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_RedirectEndpoint_16x16, "GroupConnection_RedirectEndpoint_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
            this.imagesNav.Images.SetKeyName(2, "GroupConnection_RedirectEndpoint_16x16");
            this.imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.Equip_Object, "Equip_Object", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
            this.imagesNav.Images.SetKeyName(3, "Equip_Object");
            this.imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.Equip_PollData, "Equip_PollData", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
            this.imagesNav.Images.SetKeyName(4, "Equip_PollData");
            this.imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.Equip_Settings, "Equip_Settings", typeof(global::ObvaTo.Forms.Properties.Resources), 5);
            this.imagesNav.Images.SetKeyName(5, "Equip_Settings");
            this.imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.SystemNode_AutoCreateEquips_16x16, "SystemNode_AutoCreateEquips_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 6);
            this.imagesNav.Images.SetKeyName(6, "SystemNode_AutoCreateEquips_16x16");
            this.imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_LoRa_16x16, "GroupConnection_LoRa_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 7);
            this.imagesNav.Images.SetKeyName(7, "GroupConnection_LoRa_16x16");
            this.imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.ModemPool_16x16, "ModemPool_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 8);
            this.imagesNav.Images.SetKeyName(8, "ModemPool_16x16");
            // 
            // pages
            // 
            this.pages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pages.Location = new System.Drawing.Point(0, 0);
            this.pages.Name = "pages";
            this.pages.SelectedTabPage = this.pageMain;
            this.pages.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
            this.pages.Size = new System.Drawing.Size(565, 469);
            this.pages.TabIndex = 0;
            this.pages.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.pageMain,
            this.pageTransport,
            this.pageSipAccounts,
            this.pageRedirectEndpoints,
            this.pageAutoCreateEquips,
            this.pageLoRaServers,
            this.pageModemPools});
            this.pages.TabStop = false;
            // 
            // pageMain
            // 
            this.pageMain.Controls.Add(this.groupMain);
            this.pageMain.Name = "pageMain";
            this.pageMain.Size = new System.Drawing.Size(557, 441);
            this.pageMain.Text = "pageMain";
            // 
            // groupMain
            // 
            this.groupMain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupMain.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.groupMain.Appearance.Options.UseBackColor = true;
            this.groupMain.Controls.Add(this.textTransportServicePort);
            this.groupMain.Controls.Add(this.labelControl3);
            this.groupMain.Controls.Add(this.textDataServicePort);
            this.groupMain.Controls.Add(this.labelControl2);
            this.groupMain.Controls.Add(this.textApplicationServicePort);
            this.groupMain.Controls.Add(this.labelControl1);
            this.groupMain.Controls.Add(this.textInternalAddress);
            this.groupMain.Controls.Add(this.labelControl6);
            this.groupMain.Controls.Add(this.textName);
            this.groupMain.Controls.Add(this.labelControl5);
            this.groupMain.Location = new System.Drawing.Point(3, 3);
            this.groupMain.Name = "groupMain";
            this.groupMain.Size = new System.Drawing.Size(550, 166);
            this.groupMain.TabIndex = 0;
            this.groupMain.Text = "Основные параметры";
            // 
            // textTransportServicePort
            // 
            this.textTransportServicePort.Location = new System.Drawing.Point(200, 133);
            this.textTransportServicePort.Name = "textTransportServicePort";
            this.textTransportServicePort.Properties.Mask.EditMask = "(6553[0-5]|655[0-2][0-9]\\d|65[0-4](\\d){2}|6[0-4](\\d){3}|[1-5](\\d){4}|[1-9](\\d){0" +
    ",3})";
            this.textTransportServicePort.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.textTransportServicePort.Size = new System.Drawing.Size(147, 20);
            this.textTransportServicePort.TabIndex = 18;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(10, 136);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(145, 13);
            this.labelControl3.TabIndex = 17;
            this.labelControl3.Text = "Порт транспортной службы:";
            // 
            // textDataServicePort
            // 
            this.textDataServicePort.Location = new System.Drawing.Point(200, 107);
            this.textDataServicePort.Name = "textDataServicePort";
            this.textDataServicePort.Properties.Mask.EditMask = "(6553[0-5]|655[0-2][0-9]\\d|65[0-4](\\d){2}|6[0-4](\\d){3}|[1-5](\\d){4}|[1-9](\\d){0" +
    ",3})";
            this.textDataServicePort.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.textDataServicePort.Size = new System.Drawing.Size(147, 20);
            this.textDataServicePort.TabIndex = 16;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(10, 110);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(170, 13);
            this.labelControl2.TabIndex = 15;
            this.labelControl2.Text = "Порт службы обработки данных:";
            // 
            // textApplicationServicePort
            // 
            this.textApplicationServicePort.Location = new System.Drawing.Point(200, 81);
            this.textApplicationServicePort.Name = "textApplicationServicePort";
            this.textApplicationServicePort.Properties.Mask.EditMask = "(6553[0-5]|655[0-2][0-9]\\d|65[0-4](\\d){2}|6[0-4](\\d){3}|[1-5](\\d){4}|[1-9](\\d){0" +
    ",3})";
            this.textApplicationServicePort.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.textApplicationServicePort.Size = new System.Drawing.Size(147, 20);
            this.textApplicationServicePort.TabIndex = 14;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(10, 32);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(77, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Наименование:";
            // 
            // textInternalAddress
            // 
            this.textInternalAddress.EditValue = "";
            this.textInternalAddress.Location = new System.Drawing.Point(200, 55);
            this.textInternalAddress.Name = "textInternalAddress";
            this.textInternalAddress.Properties.Mask.EditMask = resources.GetString("textInternalAddress.Properties.Mask.EditMask");
            this.textInternalAddress.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.textInternalAddress.Properties.Mask.ShowPlaceHolders = false;
            this.textInternalAddress.Size = new System.Drawing.Size(147, 20);
            this.textInternalAddress.TabIndex = 12;
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(10, 84);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(136, 13);
            this.labelControl6.TabIndex = 13;
            this.labelControl6.Text = "Порт службы приложений:";
            // 
            // textName
            // 
            this.textName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textName.Location = new System.Drawing.Point(116, 29);
            this.textName.Name = "textName";
            this.textName.Size = new System.Drawing.Size(427, 20);
            this.textName.TabIndex = 1;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(10, 58);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(48, 13);
            this.labelControl5.TabIndex = 11;
            this.labelControl5.Text = "IP-адрес:";
            // 
            // pageTransport
            // 
            this.pageTransport.Controls.Add(this.groupModem);
            this.pageTransport.Controls.Add(this.groupKeepAlive);
            this.pageTransport.Name = "pageTransport";
            this.pageTransport.Size = new System.Drawing.Size(557, 441);
            this.pageTransport.Text = "pageTransport";
            // 
            // groupModem
            // 
            this.groupModem.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupModem.Controls.Add(this.spinCountNextModemOnNoCarrierCsd);
            this.groupModem.Controls.Add(this.checkCountNextModemOnNoCarrierCsd);
            this.groupModem.Controls.Add(this.checkNextModemOnNoCarrierCsd);
            this.groupModem.Location = new System.Drawing.Point(3, 198);
            this.groupModem.Name = "groupModem";
            this.groupModem.Size = new System.Drawing.Size(550, 82);
            this.groupModem.TabIndex = 2;
            this.groupModem.Text = "Модемы";
            // 
            // spinCountNextModemOnNoCarrierCsd
            // 
            this.spinCountNextModemOnNoCarrierCsd.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinCountNextModemOnNoCarrierCsd.Location = new System.Drawing.Point(234, 45);
            this.spinCountNextModemOnNoCarrierCsd.MenuManager = this.barManager;
            this.spinCountNextModemOnNoCarrierCsd.Name = "spinCountNextModemOnNoCarrierCsd";
            this.spinCountNextModemOnNoCarrierCsd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinCountNextModemOnNoCarrierCsd.Properties.IsFloatValue = false;
            this.spinCountNextModemOnNoCarrierCsd.Properties.MaskSettings.Set("mask", "N00");
            this.spinCountNextModemOnNoCarrierCsd.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spinCountNextModemOnNoCarrierCsd.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinCountNextModemOnNoCarrierCsd.Size = new System.Drawing.Size(70, 20);
            this.spinCountNextModemOnNoCarrierCsd.TabIndex = 2;
            // 
            // checkCountNextModemOnNoCarrierCsd
            // 
            this.checkCountNextModemOnNoCarrierCsd.Location = new System.Drawing.Point(27, 45);
            this.checkCountNextModemOnNoCarrierCsd.Name = "checkCountNextModemOnNoCarrierCsd";
            this.checkCountNextModemOnNoCarrierCsd.Properties.AutoWidth = true;
            this.checkCountNextModemOnNoCarrierCsd.Properties.Caption = "Ограничить количество переходов:";
            this.checkCountNextModemOnNoCarrierCsd.Size = new System.Drawing.Size(205, 17);
            this.checkCountNextModemOnNoCarrierCsd.TabIndex = 1;
            this.checkCountNextModemOnNoCarrierCsd.CheckedChanged += new System.EventHandler(this.checkModem_Changed);
            // 
            // checkNextModemOnNoCarrierCsd
            // 
            this.checkNextModemOnNoCarrierCsd.Location = new System.Drawing.Point(10, 22);
            this.checkNextModemOnNoCarrierCsd.MenuManager = this.barManager;
            this.checkNextModemOnNoCarrierCsd.Name = "checkNextModemOnNoCarrierCsd";
            this.checkNextModemOnNoCarrierCsd.Properties.AutoWidth = true;
            this.checkNextModemOnNoCarrierCsd.Properties.Caption = "Переходить к следующему модему при ответе NO CARRIER для CSD подключений";
            this.checkNextModemOnNoCarrierCsd.Size = new System.Drawing.Size(444, 17);
            this.checkNextModemOnNoCarrierCsd.TabIndex = 0;
            this.checkNextModemOnNoCarrierCsd.CheckedChanged += new System.EventHandler(this.checkModem_Changed);
            // 
            // groupKeepAlive
            // 
            this.groupKeepAlive.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupKeepAlive.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.groupKeepAlive.Appearance.Options.UseBackColor = true;
            this.groupKeepAlive.Controls.Add(this.butResetKeepAlive);
            this.groupKeepAlive.Controls.Add(this.timeKeepAliveSPD);
            this.groupKeepAlive.Controls.Add(this.labelControl15);
            this.groupKeepAlive.Controls.Add(this.timeKeepAliveASEV);
            this.groupKeepAlive.Controls.Add(this.labelControl14);
            this.groupKeepAlive.Controls.Add(this.timeKeepAliveASSV);
            this.groupKeepAlive.Controls.Add(this.labelControl13);
            this.groupKeepAlive.Controls.Add(this.timeKeepAliveASSVSafe);
            this.groupKeepAlive.Controls.Add(this.labelControl12);
            this.groupKeepAlive.Controls.Add(this.timeKeepAliveDefault);
            this.groupKeepAlive.Controls.Add(this.labelControl16);
            this.groupKeepAlive.Controls.Add(this.timeKeepAliveGPRS);
            this.groupKeepAlive.Controls.Add(this.labelControl11);
            this.groupKeepAlive.Controls.Add(this.timeKeepAliveCSD);
            this.groupKeepAlive.Controls.Add(this.labelControl9);
            this.groupKeepAlive.Controls.Add(this.timeKeepAliveEthernet);
            this.groupKeepAlive.Controls.Add(this.labelControl8);
            this.groupKeepAlive.Controls.Add(this.timeKeepAliveSerial);
            this.groupKeepAlive.Controls.Add(this.labelControl10);
            this.groupKeepAlive.Location = new System.Drawing.Point(3, 3);
            this.groupKeepAlive.Name = "groupKeepAlive";
            this.groupKeepAlive.Size = new System.Drawing.Size(550, 189);
            this.groupKeepAlive.TabIndex = 1;
            this.groupKeepAlive.Text = "Время удержания соединений (чч:мн:сс)";
            // 
            // butResetKeepAlive
            // 
            this.butResetKeepAlive.Location = new System.Drawing.Point(263, 157);
            this.butResetKeepAlive.Name = "butResetKeepAlive";
            this.butResetKeepAlive.Size = new System.Drawing.Size(137, 23);
            this.butResetKeepAlive.TabIndex = 18;
            this.butResetKeepAlive.Text = "По умолчанию";
            this.butResetKeepAlive.Click += new System.EventHandler(this.butResetKeepAlive_Click);
            // 
            // timeKeepAliveSPD
            // 
            this.timeKeepAliveSPD.EditValue = new System.DateTime(2014, 1, 1, 1, 0, 0, 0);
            this.timeKeepAliveSPD.Location = new System.Drawing.Point(170, 107);
            this.timeKeepAliveSPD.Name = "timeKeepAliveSPD";
            this.timeKeepAliveSPD.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeKeepAliveSPD.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.timeKeepAliveSPD.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.timeKeepAliveSPD.Properties.MaskSettings.Set("mask", "HH:mm:ss");
            this.timeKeepAliveSPD.Size = new System.Drawing.Size(70, 20);
            this.timeKeepAliveSPD.TabIndex = 7;
            this.timeKeepAliveSPD.Tag = "controlProperties";
            // 
            // labelControl15
            // 
            this.labelControl15.Location = new System.Drawing.Point(10, 110);
            this.labelControl15.Name = "labelControl15";
            this.labelControl15.Size = new System.Drawing.Size(58, 13);
            this.labelControl15.TabIndex = 6;
            this.labelControl15.Text = "Взлет СПД:";
            // 
            // timeKeepAliveASEV
            // 
            this.timeKeepAliveASEV.EditValue = new System.DateTime(2014, 1, 1, 1, 0, 0, 0);
            this.timeKeepAliveASEV.Location = new System.Drawing.Point(329, 29);
            this.timeKeepAliveASEV.Name = "timeKeepAliveASEV";
            this.timeKeepAliveASEV.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeKeepAliveASEV.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.timeKeepAliveASEV.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.timeKeepAliveASEV.Properties.MaskSettings.Set("mask", "HH:mm:ss");
            this.timeKeepAliveASEV.Size = new System.Drawing.Size(70, 20);
            this.timeKeepAliveASEV.TabIndex = 13;
            this.timeKeepAliveASEV.Tag = "controlProperties";
            // 
            // labelControl14
            // 
            this.labelControl14.Location = new System.Drawing.Point(262, 32);
            this.labelControl14.Name = "labelControl14";
            this.labelControl14.Size = new System.Drawing.Size(52, 13);
            this.labelControl14.TabIndex = 12;
            this.labelControl14.Text = "АСЕВ-040:";
            // 
            // timeKeepAliveASSV
            // 
            this.timeKeepAliveASSV.EditValue = new System.DateTime(2014, 1, 1, 1, 0, 0, 0);
            this.timeKeepAliveASSV.Location = new System.Drawing.Point(170, 159);
            this.timeKeepAliveASSV.Name = "timeKeepAliveASSV";
            this.timeKeepAliveASSV.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeKeepAliveASSV.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.timeKeepAliveASSV.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.timeKeepAliveASSV.Properties.MaskSettings.Set("mask", "HH:mm:ss");
            this.timeKeepAliveASSV.Size = new System.Drawing.Size(70, 20);
            this.timeKeepAliveASSV.TabIndex = 11;
            this.timeKeepAliveASSV.Tag = "controlProperties";
            // 
            // labelControl13
            // 
            this.labelControl13.Location = new System.Drawing.Point(10, 162);
            this.labelControl13.Name = "labelControl13";
            this.labelControl13.Size = new System.Drawing.Size(139, 13);
            this.labelControl13.TabIndex = 10;
            this.labelControl13.Text = "АССВ-030 GPRS (обычный):";
            // 
            // timeKeepAliveASSVSafe
            // 
            this.timeKeepAliveASSVSafe.EditValue = new System.DateTime(2014, 1, 1, 1, 0, 0, 0);
            this.timeKeepAliveASSVSafe.Location = new System.Drawing.Point(170, 133);
            this.timeKeepAliveASSVSafe.Name = "timeKeepAliveASSVSafe";
            this.timeKeepAliveASSVSafe.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeKeepAliveASSVSafe.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.timeKeepAliveASSVSafe.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.timeKeepAliveASSVSafe.Properties.MaskSettings.Set("mask", "HH:mm:ss");
            this.timeKeepAliveASSVSafe.Size = new System.Drawing.Size(70, 20);
            this.timeKeepAliveASSVSafe.TabIndex = 9;
            this.timeKeepAliveASSVSafe.Tag = "controlProperties";
            // 
            // labelControl12
            // 
            this.labelControl12.Location = new System.Drawing.Point(10, 136);
            this.labelControl12.Name = "labelControl12";
            this.labelControl12.Size = new System.Drawing.Size(154, 13);
            this.labelControl12.TabIndex = 8;
            this.labelControl12.Text = "АССВ-030 GPRS (энергосбер.):";
            // 
            // timeKeepAliveDefault
            // 
            this.timeKeepAliveDefault.EditValue = new System.DateTime(2014, 1, 1, 1, 0, 0, 0);
            this.timeKeepAliveDefault.Location = new System.Drawing.Point(329, 81);
            this.timeKeepAliveDefault.Name = "timeKeepAliveDefault";
            this.timeKeepAliveDefault.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeKeepAliveDefault.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.timeKeepAliveDefault.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.timeKeepAliveDefault.Properties.MaskSettings.Set("mask", "HH:mm:ss");
            this.timeKeepAliveDefault.Size = new System.Drawing.Size(70, 20);
            this.timeKeepAliveDefault.TabIndex = 17;
            // 
            // labelControl16
            // 
            this.labelControl16.Location = new System.Drawing.Point(262, 84);
            this.labelControl16.Name = "labelControl16";
            this.labelControl16.Size = new System.Drawing.Size(61, 13);
            this.labelControl16.TabIndex = 16;
            this.labelControl16.Text = "Остальные:";
            // 
            // timeKeepAliveGPRS
            // 
            this.timeKeepAliveGPRS.EditValue = new System.DateTime(2014, 1, 1, 1, 0, 0, 0);
            this.timeKeepAliveGPRS.Location = new System.Drawing.Point(329, 55);
            this.timeKeepAliveGPRS.Name = "timeKeepAliveGPRS";
            this.timeKeepAliveGPRS.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeKeepAliveGPRS.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.timeKeepAliveGPRS.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.timeKeepAliveGPRS.Properties.MaskSettings.Set("mask", "HH:mm:ss");
            this.timeKeepAliveGPRS.Size = new System.Drawing.Size(70, 20);
            this.timeKeepAliveGPRS.TabIndex = 15;
            this.timeKeepAliveGPRS.Tag = "controlProperties";
            // 
            // labelControl11
            // 
            this.labelControl11.Location = new System.Drawing.Point(262, 58);
            this.labelControl11.Name = "labelControl11";
            this.labelControl11.Size = new System.Drawing.Size(30, 13);
            this.labelControl11.TabIndex = 14;
            this.labelControl11.Text = "GPRS:";
            // 
            // timeKeepAliveCSD
            // 
            this.timeKeepAliveCSD.EditValue = new System.DateTime(2014, 1, 1, 1, 0, 0, 0);
            this.timeKeepAliveCSD.Location = new System.Drawing.Point(170, 81);
            this.timeKeepAliveCSD.Name = "timeKeepAliveCSD";
            this.timeKeepAliveCSD.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeKeepAliveCSD.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.timeKeepAliveCSD.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.timeKeepAliveCSD.Properties.MaskSettings.Set("mask", "HH:mm:ss");
            this.timeKeepAliveCSD.Size = new System.Drawing.Size(70, 20);
            this.timeKeepAliveCSD.TabIndex = 5;
            this.timeKeepAliveCSD.Tag = "controlProperties";
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(10, 84);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(64, 13);
            this.labelControl9.TabIndex = 4;
            this.labelControl9.Text = "Модем, CSD:";
            // 
            // timeKeepAliveEthernet
            // 
            this.timeKeepAliveEthernet.EditValue = new System.DateTime(2014, 1, 1, 1, 0, 0, 0);
            this.timeKeepAliveEthernet.Location = new System.Drawing.Point(170, 55);
            this.timeKeepAliveEthernet.Name = "timeKeepAliveEthernet";
            this.timeKeepAliveEthernet.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeKeepAliveEthernet.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.timeKeepAliveEthernet.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.timeKeepAliveEthernet.Properties.MaskSettings.Set("mask", "HH:mm:ss");
            this.timeKeepAliveEthernet.Size = new System.Drawing.Size(70, 20);
            this.timeKeepAliveEthernet.TabIndex = 3;
            this.timeKeepAliveEthernet.Tag = "controlProperties";
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(10, 58);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(46, 13);
            this.labelControl8.TabIndex = 2;
            this.labelControl8.Text = "Ethernet:";
            // 
            // timeKeepAliveSerial
            // 
            this.timeKeepAliveSerial.EditValue = new System.DateTime(2014, 1, 1, 1, 0, 0, 0);
            this.timeKeepAliveSerial.Location = new System.Drawing.Point(170, 29);
            this.timeKeepAliveSerial.Name = "timeKeepAliveSerial";
            this.timeKeepAliveSerial.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeKeepAliveSerial.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.timeKeepAliveSerial.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.timeKeepAliveSerial.Properties.MaskSettings.Set("mask", "HH:mm:ss");
            this.timeKeepAliveSerial.Size = new System.Drawing.Size(70, 20);
            this.timeKeepAliveSerial.TabIndex = 1;
            this.timeKeepAliveSerial.Tag = "controlProperties";
            // 
            // labelControl10
            // 
            this.labelControl10.Location = new System.Drawing.Point(10, 32);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(140, 13);
            this.labelControl10.TabIndex = 0;
            this.labelControl10.Text = "COM-порт, USB, опто-порт:";
            // 
            // pageSipAccounts
            // 
            this.pageSipAccounts.Controls.Add(this.groupControl1);
            this.pageSipAccounts.Name = "pageSipAccounts";
            this.pageSipAccounts.Size = new System.Drawing.Size(557, 441);
            this.pageSipAccounts.Text = "SIP-Аккаунты";
            // 
            // groupControl1
            // 
            this.groupControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.groupControl1.Controls.Add(this.sipAccountsControl);
            this.groupControl1.Location = new System.Drawing.Point(3, 3);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(550, 417);
            this.groupControl1.TabIndex = 1;
            this.groupControl1.Text = "SIP-аккаунты";
            // 
            // sipAccountsControl
            // 
            this.sipAccountsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sipAccountsControl.ExportFileName = "Document";
            this.sipAccountsControl.Location = new System.Drawing.Point(4, 19);
            this.sipAccountsControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.sipAccountsControl.LookAndFeel.UseWindowsXPTheme = true;
            this.sipAccountsControl.Name = "sipAccountsControl";
            this.sipAccountsControl.Size = new System.Drawing.Size(542, 393);
            this.sipAccountsControl.TabIndex = 0;
            // 
            // pageRedirectEndpoints
            // 
            this.pageRedirectEndpoints.Controls.Add(this.groupControl5);
            this.pageRedirectEndpoints.Controls.Add(this.groupControl2);
            this.pageRedirectEndpoints.Name = "pageRedirectEndpoints";
            this.pageRedirectEndpoints.Size = new System.Drawing.Size(557, 441);
            this.pageRedirectEndpoints.Text = "pageRedirectEndpoints";
            // 
            // groupControl5
            // 
            this.groupControl5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl5.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.groupControl5.Appearance.Options.UseBackColor = true;
            this.groupControl5.Controls.Add(this.checkRedirectUnknown);
            this.groupControl5.Controls.Add(this.checkRedirectKnown);
            this.groupControl5.Controls.Add(this.comboRedirectEndpointsUnknown);
            this.groupControl5.Controls.Add(this.comboRedirectEndpointsKnown);
            this.groupControl5.Location = new System.Drawing.Point(3, 330);
            this.groupControl5.Name = "groupControl5";
            this.groupControl5.Size = new System.Drawing.Size(550, 90);
            this.groupControl5.TabIndex = 1;
            this.groupControl5.Text = "Настройки перенапраления";
            // 
            // checkRedirectUnknown
            // 
            this.checkRedirectUnknown.Location = new System.Drawing.Point(13, 56);
            this.checkRedirectUnknown.Name = "checkRedirectUnknown";
            this.checkRedirectUnknown.Properties.AutoWidth = true;
            this.checkRedirectUnknown.Properties.Caption = "Включить перенаправление для неизвестных:";
            this.checkRedirectUnknown.Size = new System.Drawing.Size(259, 17);
            this.checkRedirectUnknown.TabIndex = 2;
            this.checkRedirectUnknown.CheckedChanged += new System.EventHandler(this.checkRedirect_CheckedChanged);
            // 
            // checkRedirectKnown
            // 
            this.checkRedirectKnown.Location = new System.Drawing.Point(13, 30);
            this.checkRedirectKnown.Name = "checkRedirectKnown";
            this.checkRedirectKnown.Properties.AutoWidth = true;
            this.checkRedirectKnown.Properties.Caption = "Включить перенаправление для известных:";
            this.checkRedirectKnown.Size = new System.Drawing.Size(247, 17);
            this.checkRedirectKnown.TabIndex = 0;
            this.checkRedirectKnown.CheckedChanged += new System.EventHandler(this.checkRedirect_CheckedChanged);
            // 
            // comboRedirectEndpointsUnknown
            // 
            this.comboRedirectEndpointsUnknown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboRedirectEndpointsUnknown.Location = new System.Drawing.Point(278, 55);
            this.comboRedirectEndpointsUnknown.Name = "comboRedirectEndpointsUnknown";
            this.comboRedirectEndpointsUnknown.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboRedirectEndpointsUnknown.Properties.SmallImages = this.imagesRedirectEndpoints;
            this.comboRedirectEndpointsUnknown.Properties.Sorted = true;
            this.comboRedirectEndpointsUnknown.Size = new System.Drawing.Size(265, 20);
            this.comboRedirectEndpointsUnknown.TabIndex = 3;
            // 
            // imagesRedirectEndpoints
            // 
            this.imagesRedirectEndpoints.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesRedirectEndpoints.ImageStream")));
            this.imagesRedirectEndpoints.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_RedirectEndpoint_16x16, "GroupConnection_RedirectEndpoint_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imagesRedirectEndpoints.Images.SetKeyName(0, "GroupConnection_RedirectEndpoint_16x16");
            // 
            // comboRedirectEndpointsKnown
            // 
            this.comboRedirectEndpointsKnown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboRedirectEndpointsKnown.Location = new System.Drawing.Point(278, 29);
            this.comboRedirectEndpointsKnown.Name = "comboRedirectEndpointsKnown";
            this.comboRedirectEndpointsKnown.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboRedirectEndpointsKnown.Properties.SmallImages = this.imagesRedirectEndpoints;
            this.comboRedirectEndpointsKnown.Properties.Sorted = true;
            this.comboRedirectEndpointsKnown.Size = new System.Drawing.Size(265, 20);
            this.comboRedirectEndpointsKnown.TabIndex = 1;
            // 
            // groupControl2
            // 
            this.groupControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.groupControl2.Controls.Add(this.redirectEndpointsControl);
            this.groupControl2.Location = new System.Drawing.Point(3, 3);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Size = new System.Drawing.Size(550, 321);
            this.groupControl2.TabIndex = 0;
            this.groupControl2.Text = "Конечные точки перенаправления";
            // 
            // redirectEndpointsControl
            // 
            this.redirectEndpointsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.redirectEndpointsControl.ExportFileName = "Document";
            this.redirectEndpointsControl.Location = new System.Drawing.Point(4, 19);
            this.redirectEndpointsControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.redirectEndpointsControl.LookAndFeel.UseWindowsXPTheme = true;
            this.redirectEndpointsControl.Name = "redirectEndpointsControl";
            this.redirectEndpointsControl.Size = new System.Drawing.Size(542, 297);
            this.redirectEndpointsControl.TabIndex = 0;
            this.redirectEndpointsControl.DataChanged += new System.EventHandler<System.EventArgs>(this.redirectEndpointsControl_DataChanged);
            // 
            // pageAutoCreateEquips
            // 
            this.pageAutoCreateEquips.Controls.Add(this.groupControl4);
            this.pageAutoCreateEquips.Controls.Add(this.groupControl3);
            this.pageAutoCreateEquips.Controls.Add(this.checkAutoCreateEquips);
            this.pageAutoCreateEquips.Name = "pageAutoCreateEquips";
            this.pageAutoCreateEquips.Size = new System.Drawing.Size(557, 441);
            this.pageAutoCreateEquips.Text = "pageAutoCreateEquips";
            // 
            // groupControl4
            // 
            this.groupControl4.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.groupControl4.Appearance.Options.UseBackColor = true;
            this.groupControl4.Controls.Add(this.comboRedirectEndpoints);
            this.groupControl4.Controls.Add(this.checkRedirectEndPoint);
            this.groupControl4.Location = new System.Drawing.Point(10, 126);
            this.groupControl4.Name = "groupControl4";
            this.groupControl4.Size = new System.Drawing.Size(473, 73);
            this.groupControl4.TabIndex = 2;
            this.groupControl4.Text = "Настройки по умолчанию для подключений АССВ-030, АСЕВ-040";
            // 
            // comboRedirectEndpoints
            // 
            this.comboRedirectEndpoints.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboRedirectEndpoints.Location = new System.Drawing.Point(187, 37);
            this.comboRedirectEndpoints.Name = "comboRedirectEndpoints";
            this.comboRedirectEndpoints.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboRedirectEndpoints.Properties.SmallImages = this.imagesRedirectEndpoints;
            this.comboRedirectEndpoints.Properties.Sorted = true;
            this.comboRedirectEndpoints.Size = new System.Drawing.Size(279, 20);
            this.comboRedirectEndpoints.TabIndex = 23;
            // 
            // checkRedirectEndPoint
            // 
            this.checkRedirectEndPoint.Location = new System.Drawing.Point(13, 38);
            this.checkRedirectEndPoint.Name = "checkRedirectEndPoint";
            this.checkRedirectEndPoint.Properties.AutoWidth = true;
            this.checkRedirectEndPoint.Properties.Caption = "Включить перенаправление:";
            this.checkRedirectEndPoint.Size = new System.Drawing.Size(168, 17);
            this.checkRedirectEndPoint.TabIndex = 0;
            this.checkRedirectEndPoint.CheckedChanged += new System.EventHandler(this.checkRedirect_CheckedChanged);
            // 
            // groupControl3
            // 
            this.groupControl3.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.groupControl3.Appearance.Options.UseBackColor = true;
            this.groupControl3.Controls.Add(this.comboEquipControl);
            this.groupControl3.Controls.Add(this.labelControl7);
            this.groupControl3.Controls.Add(this.comboEquipPollData);
            this.groupControl3.Controls.Add(this.labelControl4);
            this.groupControl3.Location = new System.Drawing.Point(10, 33);
            this.groupControl3.Name = "groupControl3";
            this.groupControl3.Size = new System.Drawing.Size(473, 87);
            this.groupControl3.TabIndex = 2;
            this.groupControl3.Text = "Основные настройки по умолчанию";
            // 
            // comboEquipControl
            // 
            this.comboEquipControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboEquipControl.EditValue = "отключен";
            this.comboEquipControl.Location = new System.Drawing.Point(187, 54);
            this.comboEquipControl.Name = "comboEquipControl";
            this.comboEquipControl.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboEquipControl.Properties.Items.AddRange(new object[] {
            "отключен",
            "включен"});
            this.comboEquipControl.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboEquipControl.Size = new System.Drawing.Size(279, 20);
            this.comboEquipControl.TabIndex = 2;
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(18, 57);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(163, 13);
            this.labelControl7.TabIndex = 1;
            this.labelControl7.Text = "Контроль поступления данных:";
            // 
            // comboEquipPollData
            // 
            this.comboEquipPollData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboEquipPollData.EditValue = "отключен";
            this.comboEquipPollData.Location = new System.Drawing.Point(187, 28);
            this.comboEquipPollData.MenuManager = this.barManager;
            this.comboEquipPollData.Name = "comboEquipPollData";
            this.comboEquipPollData.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboEquipPollData.Properties.Items.AddRange(new object[] {
            "отключен",
            "включен"});
            this.comboEquipPollData.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboEquipPollData.Size = new System.Drawing.Size(279, 20);
            this.comboEquipPollData.TabIndex = 2;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(18, 31);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(71, 13);
            this.labelControl4.TabIndex = 1;
            this.labelControl4.Text = "Сбор данных:";
            // 
            // checkAutoCreateEquips
            // 
            this.checkAutoCreateEquips.Location = new System.Drawing.Point(10, 10);
            this.checkAutoCreateEquips.MenuManager = this.barManager;
            this.checkAutoCreateEquips.Name = "checkAutoCreateEquips";
            this.checkAutoCreateEquips.Properties.AutoWidth = true;
            this.checkAutoCreateEquips.Properties.Caption = "Автоматическое добавление приборов";
            this.checkAutoCreateEquips.Size = new System.Drawing.Size(219, 17);
            this.checkAutoCreateEquips.TabIndex = 0;
            this.checkAutoCreateEquips.CheckedChanged += new System.EventHandler(this.checkRedirect_CheckedChanged);
            // 
            // pageLoRaServers
            // 
            this.pageLoRaServers.Controls.Add(this.groupControl6);
            this.pageLoRaServers.Name = "pageLoRaServers";
            this.pageLoRaServers.Size = new System.Drawing.Size(557, 441);
            this.pageLoRaServers.Text = "Серверы LoRa";
            // 
            // groupControl6
            // 
            this.groupControl6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.groupControl6.Controls.Add(this.LoRaServersControl);
            this.groupControl6.Location = new System.Drawing.Point(3, 3);
            this.groupControl6.Name = "groupControl6";
            this.groupControl6.Size = new System.Drawing.Size(550, 417);
            this.groupControl6.TabIndex = 0;
            this.groupControl6.Text = "Серверы LoRa";
            // 
            // LoRaServersControl
            // 
            this.LoRaServersControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LoRaServersControl.ExportFileName = "Document";
            this.LoRaServersControl.Location = new System.Drawing.Point(4, 19);
            this.LoRaServersControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LoRaServersControl.LookAndFeel.UseWindowsXPTheme = true;
            this.LoRaServersControl.Name = "LoRaServersControl";
            this.LoRaServersControl.Size = new System.Drawing.Size(542, 393);
            this.LoRaServersControl.TabIndex = 0;
            // 
            // pageModemPools
            // 
            this.pageModemPools.Controls.Add(this.groupModemPools);
            this.pageModemPools.Name = "pageModemPools";
            this.pageModemPools.Size = new System.Drawing.Size(557, 441);
            this.pageModemPools.Text = "pageModemPools";
            // 
            // groupModemPools
            // 
            this.groupModemPools.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.groupModemPools.Controls.Add(this.modemPoolsControl);
            this.groupModemPools.Location = new System.Drawing.Point(3, 3);
            this.groupModemPools.Name = "groupModemPools";
            this.groupModemPools.Size = new System.Drawing.Size(550, 417);
            this.groupModemPools.TabIndex = 1;
            this.groupModemPools.Text = "Модемные пулы";
            // 
            // modemPoolsControl
            // 
            this.modemPoolsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.modemPoolsControl.Location = new System.Drawing.Point(4, 19);
            this.modemPoolsControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.modemPoolsControl.LookAndFeel.UseWindowsXPTheme = true;
            this.modemPoolsControl.Name = "modemPoolsControl";
            this.modemPoolsControl.SecondImagesTree = null;
            this.modemPoolsControl.Size = new System.Drawing.Size(542, 393);
            this.modemPoolsControl.TabIndex = 0;
            // 
            // imagesEquipType
            // 
            this.imagesEquipType.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesEquipType.ImageStream")));
            this.imagesEquipType.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imagesEquipType.Images.SetKeyName(0, "EquipType_Common_16x16");
            this.imagesEquipType.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_Logika_16x16, "EquipType_Logika_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imagesEquipType.Images.SetKeyName(1, "EquipType_Logika_16x16");
            // 
            // navTreePopup
            // 
            this.navTreePopup.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.menuEquipAssignAdd),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuEquipAssignRemove)});
            this.navTreePopup.Manager = this.barManager;
            this.navTreePopup.Name = "navTreePopup";
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.butOk);
            this.panelControl1.Controls.Add(this.butCancel);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Location = new System.Drawing.Point(0, 505);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(839, 45);
            this.panelControl1.TabIndex = 6;
            // 
            // butOk
            // 
            this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Save;
            this.butOk.Location = new System.Drawing.Point(621, 10);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 0;
            this.butOk.Text = "Сохранить";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(727, 10);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 1;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // panelControl2
            // 
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl2.Location = new System.Drawing.Point(0, 0);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(839, 28);
            this.panelControl2.TabIndex = 4;
            // 
            // imagesSipAccounts
            // 
            this.imagesSipAccounts.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesSipAccounts.ImageStream")));
            this.imagesSipAccounts.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_SipAccount_16x16, "GroupConnection_SipAccount_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imagesSipAccounts.Images.SetKeyName(0, "GroupConnection_SipAccount_16x16");
            // 
            // VspFormSystemNode
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(839, 550);
            this.Controls.Add(this.vspSplitContainerControl1);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.panelControl2);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormSystemNode.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MinimumSize = new System.Drawing.Size(640, 500);
            this.Name = "VspFormSystemNode";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Экземпляр сервера";
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            this.vspSplitContainerControl1.Panel1.ResumeLayout(false);
            this.vspSplitContainerControl1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1)).EndInit();
            this.vspSplitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.navTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesNav)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pages)).EndInit();
            this.pages.ResumeLayout(false);
            this.pageMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupMain)).EndInit();
            this.groupMain.ResumeLayout(false);
            this.groupMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textTransportServicePort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textDataServicePort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textApplicationServicePort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textInternalAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).EndInit();
            this.pageTransport.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupModem)).EndInit();
            this.groupModem.ResumeLayout(false);
            this.groupModem.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinCountNextModemOnNoCarrierCsd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkCountNextModemOnNoCarrierCsd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkNextModemOnNoCarrierCsd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupKeepAlive)).EndInit();
            this.groupKeepAlive.ResumeLayout(false);
            this.groupKeepAlive.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveSPD.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveASEV.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveASSV.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveASSVSafe.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveDefault.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveGPRS.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveCSD.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveEthernet.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeKeepAliveSerial.Properties)).EndInit();
            this.pageSipAccounts.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.pageRedirectEndpoints.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl5)).EndInit();
            this.groupControl5.ResumeLayout(false);
            this.groupControl5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkRedirectUnknown.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkRedirectKnown.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboRedirectEndpointsUnknown.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesRedirectEndpoints)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboRedirectEndpointsKnown.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            this.pageAutoCreateEquips.ResumeLayout(false);
            this.pageAutoCreateEquips.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl4)).EndInit();
            this.groupControl4.ResumeLayout(false);
            this.groupControl4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboRedirectEndpoints.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkRedirectEndPoint.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl3)).EndInit();
            this.groupControl3.ResumeLayout(false);
            this.groupControl3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboEquipControl.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboEquipPollData.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkAutoCreateEquips.Properties)).EndInit();
            this.pageLoRaServers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl6)).EndInit();
            this.groupControl6.ResumeLayout(false);
            this.pageModemPools.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupModemPools)).EndInit();
            this.groupModemPools.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imagesEquipType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.navTreePopup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesSipAccounts)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
