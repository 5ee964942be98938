using System.Linq;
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
    }
}
