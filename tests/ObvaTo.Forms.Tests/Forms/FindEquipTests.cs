using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using Xunit;

namespace ObvaTo.Forms.Tests
{
    /// <summary>The device search of "Найти прибор и собрать данные" (VspFormFindEquip) over the signed-in client and the node's transport service.</summary>
    [Collection("Client")]
    public class FindEquipTests : IClassFixture<ClientEnvironment>
    {
        private readonly ClientEnvironment environment;

        public FindEquipTests(ClientEnvironment environment) => this.environment = environment;

        /// <summary>
        /// A search for a ВКТ-4(М) over Ethernet at a port of 127.0.0.1 where nothing listens, as the start dialog hands
        /// it on: the form's version request reaches the transport service, whose answer ends the search with
        /// "Прибор не найден" and the transport's error (the licence stays in force: without a dongle a type outside the
        /// free list is refused before any connection) instead of leaving it waiting.
        /// </summary>
        [Fact]
        public void SearchEndsWithTheTransportError()
        {
            environment.StartTransportService();
            int systemNodeId;
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
                systemNodeId = uow.Query<DbSystemNode>().First().Id;
            var task = new FindEquipTask
            {
                GroupConnection = new GroupConnectionDef { SystemNodeId = systemNodeId, Type = ConnectionTypeEnum.ComPort_RSEthernet, NetworkAddress = "127.0.0.1", NetworkPort = ClientEnvironment.FreePort(), TimeOut = 3 },
                EquipSearchGroup = EquipTypeHelper.EquipSearchGroups[EquipSearchGroupEnum.Vkt4],
                EquipBusAddress = 1,
            };
            using (var boxes = new Adapters.ModemSetupTests.MessageBoxes())
            using (var timeout = new Timer { Interval = 30000 })
            {
                // A search still waiting by then is closed, as its "Отмена" closes it.
                timeout.Tick += (s, e) => { foreach (var form in Application.OpenForms.OfType<VspFormFindEquip>().ToArray()) form.Close(); };
                timeout.Start();
                Assert.Null(VspFormManager.OpenForm<VspFormFindEquip>(null, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, task));
                Assert.Equal(new[] { "Прибор не найден\r\n" + ServiceHelper.GetErrorText(ErrorEnum.LicenseRestrictions_Code) }, boxes.Texts);
            }
        }

        /// <summary>
        /// A search for a КМ-5 on a COM port with no speed set, driven by the transport's answers: at the first
        /// speed the version is read and the serial number is not; at the next speed the version reply fails its
        /// check. That speed is given up and the version is asked at the one after it, instead of taking the first
        /// speed's version as this one's and asking this speed for the serial number.
        /// </summary>
        [Fact]
        public void SpeedWithoutItsOwnVersionReplyIsGivenUp()
        {
            using (new Adapters.ModemSetupTests.MessageBoxes())
            using (var transport = new TsHelper { Client = new VspClient() })
            using (var form = StartKm5Search(transport))
            {
                Answer(form, ErrorEnum.Ok, "\tKM-5\f");
                Stopped(form, true);
                Assert.StartsWith("Запрашивается заводской номер прибора", form.StatusText.Text);
                Stopped(form, false, "Нет ответа");
                var secondSpeed = form.StatusText.Text;
                Assert.StartsWith("Запрашивается версия прибора", secondSpeed);

                Answer(form, ErrorEnum.Device_Response_CRC_Invalid, null);
                Stopped(form, true);
                Assert.StartsWith("Запрашивается версия прибора", form.StatusText.Text);
                Assert.NotEqual(secondSpeed, form.StatusText.Text);
            }
        }

        /// <summary>
        /// After a speed with no answer the form deletes the transport's session and asks the version at the next
        /// speed; the end of that delete is not the end of the version read: the search still waits for the version
        /// at that speed.
        /// </summary>
        [Fact]
        public void EndOfTheSessionDeleteLeavesTheNextSpeedWaiting()
        {
            using (new Adapters.ModemSetupTests.MessageBoxes())
            using (var transport = new TsHelper { Client = new VspClient() })
            using (var form = StartKm5Search(transport))
            {
                Stopped(form, false, "Нет ответа");
                var secondSpeed = form.StatusText.Text;
                Assert.StartsWith("Запрашивается версия прибора", secondSpeed);

                Stopped(form, true, null, new TsHelperTask { Type = TsHelperTaskTypeEnum.DeleteIdent });
                Assert.Equal(secondSpeed, form.StatusText.Text);
            }
        }

        /// <summary>
        /// Starts the search for a КМ-5 on a COM port with no speed set; its requests go to the given transport
        /// helper, which answers nothing: the tests hand the form the transport's events themselves.
        /// </summary>
        private static VspFormFindEquip StartKm5Search(TsHelper transport)
        {
            int systemNodeId;
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
                systemNodeId = uow.Query<DbSystemNode>().First().Id;
            var task = new FindEquipTask
            {
                GroupConnection = new GroupConnectionDef { SystemNodeId = systemNodeId, Type = ConnectionTypeEnum.ComPort_RS232, ComPortName = "COM1" },
                EquipSearchGroup = EquipTypeHelper.EquipSearchGroups[EquipSearchGroupEnum.Km5],
                EquipBusAddress = 1,
            };
            var form = new VspFormFindEquip();
            typeof(VspFormFindEquip).GetField("tsHelper", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, transport);
            typeof(VspFormEngine).GetProperty(nameof(VspFormEngine.Params)).SetValue(form.Engine, new VspFormParams(null, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, task));
            form.LoadData();
            Assert.StartsWith("Запрашивается версия прибора", form.StatusText.Text);
            return form;
        }

        private static void Answer(VspFormFindEquip form, ErrorEnum result, string value)
        {
            var content = new TsResponseContent();
            content.Responses.Add(new RequestDef { Result = result, Value = value });
            typeof(VspFormFindEquip).GetMethod("TransportControl_OnAnalysisResponse", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, new TsHelperResponseEventArgs(null, content) });
        }

        private static void Stopped(VspFormFindEquip form, bool goodRequest, string message = null, TsHelperTask task = null) =>
            typeof(VspFormFindEquip).GetMethod("TransportControl_OnStopRequest", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, new TsHelperStoppedEventArgs(task, goodRequest, message) });
    }
}
