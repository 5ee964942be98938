/*
 * Drives the equipment card, the connection group card and the group operations' modem dialog
 * through VspFormManager against the signed-in client of the ClientEnvironment fixture, then
 * checks what the forms saved by reading it back in a fresh unit of work. Each test opens a form,
 * lets it load with Application.DoEvents, and sets its private controls found by name through
 * Field. It then clicks OK or reads the dialog's state. Errors the manager reports through
 * CatchError are kept in a local variable and asserted null after each step, and the handler is
 * always removed in a finally block so later tests do not see it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using Xunit;

namespace ObvaTo.Forms.Tests
{
    /// <summary>The equipment card (VspFormEquip) as the devices list opens it to add a device to a server.</summary>
    [Collection("Client")]
    public class EquipCardTests : IClassFixture<ClientEnvironment>
    {
        /// <summary>
        /// A device of a catalogue type is added on the COM port a new device starts with. No transport service
        /// answers here, so the card's warning that the server's device list is not known is answered as a user would.
        /// </summary>
        [Fact]
        public void NewDeviceOfCatalogueTypeIsAdded()
        {
            // The handler keeps the last error the manager reports; the manager reports errors
            // through this event instead of throwing, so without the asserts below a failed save
            // would pass unnoticed.
            Exception error = null;
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            // This is the WinForms timer, so it ticks on the UI thread, also inside a modal loop
            // or DoEvents. Every 50 ms it sets DialogResult OK on each visible MessageBoxForm,
            // which closes that box as a user's OK would.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // ToArray takes a copy because closing a box changes Application.OpenForms
                    // while it is walked.
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToArray())
                        box.DialogResult = DialogResult.OK;
                };
                timer.Start();
                try
                {
                    DbSystemNode systemNode;
                    using (var uow = VspClient.Default.CreateUnitOfWork(true))
                        systemNode = uow.Query<DbSystemNode>().First();
                    // The card is opened on the server node as for a new device; the DoEvents
                    // after it runs its load before its controls are read.
                    VspFormManager.OpenForm<VspFormEquip>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.New, out CreateFormResult<VspFormEquip> card, systemNode);
                    Application.DoEvents();
                    Assert.Null(error);
                    var form = card.Form;
                    var types = Field<VspPopupContainerEdit>(form, "comboEquipTypes");
                    // The type is queried in the form's own Session, not in a separate unit of
                    // work, and turned into the editor's value by its properties' ToEditValue.
                    types.EditValue = types.Properties.ToEditValue(form.Session.Query<DbEquipType>().Single(t => t.Code == (int)EquipTypeCodeEnum.APS79));
                    Field<TextEdit>(form, "textEquipName").Text = "card";
                    Field<TextEdit>(form, "textEquipId").Text = "1";
                    // The click saves the card. The DoEvents after it lets the timer answer the
                    // warning about the unknown device list.
                    Field<SimpleButton>(form, "butOk").PerformClick();
                    Application.DoEvents();
                    Assert.Null(error);
                }
                finally
                {
                    VspFormManager.CatchError -= handler;
                }
            }

            // A new unit of work reads what the card committed. Single fails if no device or more
            // than one is named "card". RS-232 is the COM port connection a new device starts
            // with.
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var equip = uow.Query<DbEquip>().Single(e => e.Name == "card");
                Assert.Equal((int)EquipTypeCodeEnum.APS79, equip.EquipTypeId.Code);
                Assert.Equal((int)ConnectionTypeEnum.ComPort_RS232, equip.GroupConnectionId.Type);
            }
        }

        /// <summary>
        /// Two devices of a type with a bus address share one connection group from the card, each with its own
        /// address (the card shows the address field and checks the group's addresses).
        /// </summary>
        [Fact]
        public void TwoDevicesWithTheirOwnAddressesShareAGroup()
        {
            DbGroupConnection group;
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                // The group is committed before the cards are opened, so each card is opened on a
                // stored group.
                group = new DbGroupConnection(uow) { Name = "RS-485", SystemNodeId = uow.Query<DbSystemNode>().First(), Type = (int)ConnectionTypeEnum.ComPort_RS485 };
                uow.CommitChanges();
            }
            Exception error = null;
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            // The using declaration keeps the timer running until the method ends, past the loop.
            using var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToArray())
                    box.DialogResult = DialogResult.OK;
            };
            timer.Start();
            try
            {
                // Each pass opens a new card on the same group, with name, id and bus address 1
                // and then 2.
                for (int address = 1; address <= 2; address++)
                {
                    VspFormManager.OpenForm<VspFormEquip>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.New, out CreateFormResult<VspFormEquip> card, group);
                    Application.DoEvents();
                    var form = card.Form;
                    var types = Field<VspPopupContainerEdit>(form, "comboEquipTypes");
                    types.EditValue = types.Properties.ToEditValue(form.Session.Query<DbEquipType>().Single(t => t.Code == (int)EquipTypeCodeEnum.TSRV_024M));
                    Field<TextEdit>(form, "textEquipName").Text = "ТСРВ-024М №" + address;
                    Field<TextEdit>(form, "textEquipId").Text = address.ToString();
                    var spin = Field<SpinEdit>(form, "spinEquipBusAddress");
                    // The address field shows only for a type with a bus address; setting it on a
                    // hidden field would test nothing.
                    Assert.True(spin.Visible);
                    spin.Value = address;
                    Field<SimpleButton>(form, "butOk").PerformClick();
                    Application.DoEvents();
                    Assert.Null(error);
                }
            }
            finally
            {
                VspFormManager.CatchError -= handler;
            }

            // ToArray runs the query before OrderBy sorts the addresses in memory. The comparison
            // with {1, 2} fails if one of the two saves went to another group or kept no address.
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
                Assert.Equal(new int?[] { 1, 2 }, uow.Query<DbEquip>().Where(e => e.GroupConnectionId.Id == group.Id).Select(e => e.BusAddress).ToArray().OrderBy(a => a));
        }

        /// <summary>
        /// On the card's "Средство измерения" page the flow-sensor group shows for a volume-sensor type only: it goes
        /// away again when another type is chosen.
        /// </summary>
        [Fact]
        public void FlowSensorGroupGoesWithTheVolumeSensorType()
        {
            DbSystemNode systemNode;
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                // The new type has no code, so it is found again by its name.
                new DbEquipType(uow) { Name = "Водосчётчик", Guid = Guid.NewGuid().ToString("D"), IsExpenseVolumeSensor = true };
                uow.CommitChanges();
                systemNode = uow.Query<DbSystemNode>().First();
            }
            using (new Adapters.ModemSetupTests.MessageBoxes())
            {
                VspFormManager.OpenForm<VspFormEquip>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.New, out CreateFormResult<VspFormEquip> card, systemNode);
                Application.DoEvents();
                var form = card.Form;
                try
                {
                    // The "Средство измерения" page is focused first, so the group's visibility is
                    // read as that page shows it.
                    Field<VspNavTreeList>(form, "navTree").FocusedNode = Field<DevExpress.XtraTreeList.Nodes.TreeListNode>(form, "nodeMeasurement");
                    var types = Field<VspPopupContainerEdit>(form, "comboEquipTypes");
                    var group = Field<GroupControl>(form, "ExpSensorGroupControl");
                    types.EditValue = types.Properties.ToEditValue(form.Session.Query<DbEquipType>().Single(t => t.Name == "Водосчётчик"));
                    Assert.True(group.Visible);
                    types.EditValue = types.Properties.ToEditValue(form.Session.Query<DbEquipType>().Single(t => t.Code == (int)EquipTypeCodeEnum.APS79));
                    Assert.False(group.Visible);
                }
                finally
                {
                    form.Close();
                }
            }
        }

        /// <summary>
        /// A connection group that calls through a SIP account, opened from its card and saved unchanged, keeps its
        /// account: the settings panel shows the stored account and saves it back.
        /// </summary>
        [Theory]
        [InlineData(ConnectionTypeEnum.Karat902_SIP)]
        [InlineData(ConnectionTypeEnum.Bars02Multiport_GPRS_SIP)]
        public void GroupSavedUnchangedKeepsItsSipAccount(ConnectionTypeEnum type)
        {
            int groupId, sipId;
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var node = uow.Query<DbSystemNode>().First();
                var sip = new DbSipAccount(uow) { Name = "SIP " + type, SystemNodeId = node, RegistrarServer = "127.0.0.1", UserName = "100", AuthenticationName = "100" };
                // The COM port fields and the timeout are set as well, so the group saves on OK
                // without asking for them.
                var group = new DbGroupConnection(uow) { Name = type.ToString(), SystemNodeId = node, Type = (int)type, AdapterId = "1234", PhoneNumber = "89990001122", SipAccountId = sip, TimeOut = 30,
                    InternalComPort = 0, InternalComSpeed = 9600, InternalParity = 0, InternalStopBits = 1 };
                uow.CommitChanges();
                groupId = group.Id;
                sipId = sip.Id;
            }
            using (new Adapters.ModemSetupTests.MessageBoxes())
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                // The group is opened for change from this unit of work, which stays open while
                // the card is shown.
                VspFormManager.OpenForm<VspFormGroupConnection>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, out CreateFormResult<VspFormGroupConnection> card, uow.GetObjectByKey<DbGroupConnection>(groupId));
                Application.DoEvents();
                Field<SimpleButton>(card.Form, "butOk").PerformClick();
                Application.DoEvents();
                // The card is disposed only when OK closed it; a card still open means the save
                // stopped on a check.
                Assert.True(card.Form.IsDisposed);
            }

            // The null-conditional gives null when the group lost its account, which then fails
            // against sipId.
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
                Assert.Equal(sipId, uow.GetObjectByKey<DbGroupConnection>(groupId).SipAccountId?.Id);
        }

        /// <summary>
        /// The modem call mode dialog of the group operations keeps the port chosen in it (a modem, a pool or a COM port)
        /// when its port list is refreshed.
        /// </summary>
        [Theory]
        [InlineData("modem")]
        [InlineData("pool")]
        [InlineData("COM5")]
        public void ModemCallModeKeepsTheChosenPortOnRefresh(string chosen)
        {
            // Init loads the node's ports after the modem and its pool are committed, so the
            // dialog's list holds both.
            var service = new ObvaTo.Api.Services.GroupConnection.GroupConnectionTypeService(VspClient.Default, ObvaTo.Services.StatusInfo.Default, new ObvaTo.Api.Services.GroupConnection.GroupConnectionTypeServiceOptions());
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var node = uow.Query<DbSystemNode>().First();
                new DbModem(uow) { Name = "Модем " + chosen, SystemNodeId = node, ModemPoolId = new DbModemPool(uow) { Name = "Пул " + chosen, SystemNodeId = node }, ComPortName = "COM7" };
                uow.CommitChanges();
                service.Init(node.Id);
            }
            VspFormManager.OpenForm<GroupConnectionGroupOpModemForm>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.New, out CreateFormResult<GroupConnectionGroupOpModemForm> dialog, service);
            Application.DoEvents();
            try
            {
                var comPort = Field<VspPopupContainerEdit>(dialog.Form, "comPort");
                var helper = Field<GroupConnectionGroupOpModemFormHelper>(dialog.Form, "helper");
                // The chosen port is the modem, the pool or a COM port given as a SerialPortInfo,
                // as the case name says.
                comPort.EditValue = comPort.Properties.ToEditValue(chosen == "modem" ? (object)dialog.Form.Session.Query<DbModem>().Single(m => m.Name == "Модем " + chosen)
                    : chosen == "pool" ? (object)dialog.Form.Session.Query<DbModemPool>().Single(m => m.Name == "Пул " + chosen) : new SerialPortInfo(chosen, false));
                var port = helper.GetPort(comPort);
                helper.UpdateSerialPorts(service, comPort);
                var kept = helper.GetPort(comPort);
                // The Type, Id and Name are compared as text; kept is null-checked so a port lost
                // on refresh fails the assert instead of throwing.
                Assert.Equal($"{port.Type} {port.Id} {port.Name}", $"{kept?.Type} {kept?.Id} {kept?.Name}");
            }
            finally
            {
                // The dialog is closed even when an assert fails, so no open form is left for the
                // next test.
                dialog.Form.Close();
            }
        }

        /// <summary>
        /// Reads a private instance field of the form by name. A renamed or missing field makes
        /// GetField return null, and the test fails with a NullReferenceException.
        /// </summary>
        private static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }
}
