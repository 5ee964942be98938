/*
 * Drives the web service end to end. Each test seeds rows through the shared environment, starts
 * the application service and the web service as separate programs on local ports, signs in with a
 * cookie and a SignalR hub connection, and calls the controllers over HTTP with JSON. One
 * CookieContainer serves both the HttpClient and the hub, so the sign-in cookie goes with every
 * request. Results are read back through the API, or straight from the database with Read. The
 * client and the environment are disposed after each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Enums;
using ObvaTo.Tests.AppService;
using Xunit;

namespace ObvaTo.Tests.WebService
{
    /// <summary>
    /// The web service started as a program on 127.0.0.1 (with the application service it signs users in
    /// through), used as the browser uses it: the login page, the cookie sign-in, the SignalR hub.
    /// </summary>
    public class WebServiceTests : IDisposable
    {
        /// <summary>
        /// A new environment per test instance, since xUnit builds the class anew for each test.
        /// </summary>
        private readonly ServiceTestEnvironment env = new ServiceTestEnvironment();
        /// <summary>
        /// Free port taken at construction; the web service is later told to listen on it with
        /// --urls.
        /// </summary>
        private readonly int webPort = ServiceTestEnvironment.FreePort();
        /// <summary>
        /// Shared by the HttpClient handler and the hub connection, so the cookie set by
        /// Account/Login reaches serviceHub and the later controller calls.
        /// </summary>
        private readonly CookieContainer cookies = new CookieContainer();
        private readonly HttpClient http;

        public WebServiceTests()
        {
            // Relative URLs resolve against this base address. The handler keeps the default
            // redirect following, which the not-found test relies on.
            http = new HttpClient(new HttpClientHandler { CookieContainer = cookies }) { BaseAddress = new Uri($"http://127.0.0.1:{webPort}/") };
        }

        public void Dispose()
        {
            // The client is disposed first, then the environment that owns the started services.
            http.Dispose();
            env.Dispose();
        }

        /// <summary>
        /// --urls makes the web service listen on the same port the client's base address uses.
        /// </summary>
        private void StartWebService() => env.StartService("ObvaTo.Services.WebService", webPort, $"--urls http://127.0.0.1:{webPort}");

        [Fact]
        public async Task StartsAndServesItsLoginPage()
        {
            // No application service is started; the login page comes from the web service alone.
            StartWebService();

            // An empty relative URL asks for the root page.
            var html = await http.GetStringAsync("");

            Assert.Contains("var props", html);
            Assert.Contains("Account/Login", html);
        }

        /// <summary>
        /// Sign-in with the cookie as AccountController makes it; the hub connection then opens the
        /// user's client to the application service, and a controller reads the server's node through it.
        /// </summary>
        [Fact]
        public async Task SignedInUserReadsTheServerNodeThroughTheApplicationService()
        {
            // The application service starts before the web service and before sign-in, because
            // the hub sign-in opens the user's client to it.
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();

            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);
            // The node id comes from the environment that seeded the system node.
            var node = await http.GetStringAsync($"SystemNode/SystemNode?id={env.SystemNodeId}");

            // The value is matched as a quoted JSON string, not as a bare substring.
            Assert.Contains("\"test\"", node);
        }

        /// <summary>
        /// A stored report document (as the report tasks keep it, for a device type that needs no licence)
        /// opened by the report viewer's resolver and sent as a file.
        /// </summary>
        [Fact]
        public async Task StoredReportIsExportedThroughTheReportViewer()
        {
            // A one-page printing document with two text rows is stored as the report file; the
            // 12.5 in it is what the export must carry.
            var document = new PrintingSystem();
            var page = new Page();
            page.Rows.Add(new[] { "Дата", "Q, Гкал" });
            page.Rows.Add(new[] { "01.12.2026", "12.5" });
            document.Pages.Add(page);
            using var stream = new MemoryStream();
            document.SaveDocument(stream);
            int reportFileId = 0;
            // Rows are seeded before the services start, so they are in the database at the
            // services' first read.
            Seed(uow =>
            {
                // APS79 is the type the unlicensed state allows, as the transport service licence
                // test checks.
                var equipType = new DbEquipType(uow) { Name = "АПС-79", Guid = Guid.NewGuid().ToString("D"), Code = (int)EquipTypeCodeEnum.APS79 };
                var equip = new DbEquip(uow) { Name = "АПС-79 №1", SerialNumber = "1", EquipTypeId = equipType };
                var report = new DbReport(uow) { Name = "Суточная ведомость", Guid = Guid.NewGuid().ToString("D"), Template = new byte[0] };
                var file = new DbReportFile(uow) { ReportId = report, EquipId = equip, Data = stream.ToArray(), TimeStart = new DateTime(2026, 12, 1), TimeEnd = new DateTime(2026, 12, 2) };
                uow.CommitChanges();
                // The Id is read after CommitChanges, once the row is stored.
                reportFileId = file.Id;
            });
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();

            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);
            // Param is itself JSON text inside the query, so it is turned into a string first. The
            // whole query is then URL-escaped into reportUrl.
            var query = new JObject { ["Type"] = "File", ["User"] = "admin", ["Param"] = new JObject { ["id"] = reportFileId }.ToString() };
            var answer = await http.GetAsync("DXXRDV?reportUrl=" + Uri.EscapeDataString(query.ToString()));

            Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
            // A Content-Disposition header shows the document is sent as a file.
            Assert.NotNull(answer.Content.Headers.ContentDisposition);
            // The exported text must hold the value written into the page.
            Assert.Contains("12.5", await answer.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// An account made on the users page (UserService over the application service) is read back as
        /// saved and signs in with its password.
        /// </summary>
        [Fact]
        public async Task SavedUserReadsBackAndSignsIn()
        {
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();

            await using (var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword))
            {
                // The group with code user is found by its code, because its id depends on the
                // database.
                var userGroup = (int)JArray.Parse(await http.GetStringAsync("User/Groups")).First(g => (string)g["code"] == "user")["id"];
                var user = new JObject
                {
                    ["name"] = "operator", ["enabled"] = true, ["savePassword"] = true, ["password"] = "Oper-2026x",
                    ["userGroups"] = new JArray(userGroup), ["limitEquips"] = true, ["equips"] = new JArray(),
                    ["mailing"] = new JObject { ["email"] = "operator@example.org", ["useSystem"] = true }
                };
                // The SaveUser answer is read as JSON whatever its status; the new id is in
                // data.id.
                var save = JObject.Parse(await (await http.PostAsync("User/SaveUser", new StringContent(user.ToString(), Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync());
                // A missing error and a JSON null both count as success. The whole answer becomes
                // the failure message.
                Assert.True(save["error"] == null || save["error"].Type == JTokenType.Null, save.ToString());

                var saved = JObject.Parse(await http.GetStringAsync($"User/GetUser?id={save["data"]["id"]}"));

                Assert.Equal("operator@example.org", (string)saved["mailing"]["email"]);
                // The group list must hold exactly the one group saved.
                Assert.Equal(new[] { userGroup }, saved["userGroups"].Values<int>());
                Assert.True((bool)saved["limitEquips"]);
                // The admin signs out over the shared cookie container before the operator signs
                // in with it.
                Assert.Equal(HttpStatusCode.OK, (await http.PostAsync("Account/Logout", null)).StatusCode);
            }

            // SignInAsync asserts the sign-in itself, so getting past this line shows the saved
            // password works.
            await using var operatorHub = await SignInAsync("operator", "Oper-2026x");
        }

        /// <summary>
        /// A node without an address or a consumer (the save looks the consumer up with a null id) is created, read
        /// back, edited and deleted; a node without a name is refused.
        /// </summary>
        [Fact]
        public async Task NodeIsCreatedEditedReadBackAndDeleted()
        {
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);

            // 551 is the status the service answers a refused validation with, here for the empty
            // name.
            Assert.Equal(551, (int)(await PostAsync("Node/Node", new JObject { ["name"] = "", ["type"] = (int)NodeTypeEnum.Ordinary })).StatusCode);
            await PostOkAsync("Node/Node", new JObject { ["name"] = "Котельная", ["type"] = (int)NodeTypeEnum.Ordinary });
            // The created node's id is taken from the database by the name given above.
            var id = Read(uow => uow.Query<DbNode>().Single(n => n.Name == "Котельная").Id);
            // Posting with an id edits that node; the name, note and type all change.
            await PostOkAsync("Node/Node", new JObject { ["id"] = id, ["name"] = "Котельная №2", ["note"] = "ул. Ленина, 1", ["type"] = (int)NodeTypeEnum.ResidentialBuilding });

            var node = JObject.Parse(await http.GetStringAsync($"Node/Node?id={id}"));
            Assert.Equal("Котельная №2", (string)node["name"]);
            Assert.Equal("ул. Ленина, 1", (string)node["note"]);
            Assert.Equal((int)NodeTypeEnum.ResidentialBuilding, (int)node["type"]);
            (await http.DeleteAsync($"Node/Delete?id={id}")).EnsureSuccessStatusCode();
            // After Node/Delete no row with that id may remain.
            Assert.False(Read(uow => uow.Query<DbNode>().Any(n => n.Id == id)));
        }

        /// <summary>
        /// A new balance group saved with a node keeps the node as its item; one saved with a name alone is made too.
        /// </summary>
        [Fact]
        public async Task NewBalanceGroupKeepsItsItems()
        {
            // Only the id of the seeded node is needed here.
            var (nodeId, _, _) = SeedNodeWithDevice();
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);

            // One item: the seeded node, marked as a source.
            await PostOkAsync("BalanceGroup/BalanceGroup", new JObject { ["name"] = "Баланс котельной", ["items"] = new JArray(new JObject { ["id"] = nodeId, ["type"] = (int)ItemType.Node, ["isSource"] = true }) });
            // A group with only a name and no items must be saved too.
            await PostOkAsync("BalanceGroup/BalanceGroup", new JObject { ["name"] = "Баланс склада" });

            // ToArray loads every item first, so the Single filter through the parent group's name
            // runs in memory.
            Assert.Equal(nodeId, Read(uow => uow.Query<DbBalanceGroupItem>().ToArray().Single(i => i.ParentBalanceGroupId.Name == "Баланс котельной").NodeId.Id));
            // Both groups exist, so the second save made a group of its own.
            Assert.Equal(2, Read(uow => uow.Query<DbBalanceGroup>().Count()));
        }

        /// <summary>
        /// The connection groups offered for a new group (without connection, COM port) are saved as offered, read
        /// back and deleted; a group without a name is refused.
        /// </summary>
        [Fact]
        public async Task OfferedConnectionGroupsAreSavedReadBackAndDeleted()
        {
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);

            // Create offers one entry per connection type, each with a component name and the
            // props of a new group of that type.
            var offered = JObject.Parse(await http.GetStringAsync($"GroupConnection/Create?systemNodeId={env.SystemNodeId}"))["connectionTypes"];
            var comPort = (JObject)offered.Single(t => (string)t["component"] == "ComPort")["data"]["props"];
            var none = (JObject)offered.Single(t => (string)t["component"] == "None")["data"]["props"];
            // Only the names of the offered props are changed, so the port and speed checked below
            // are the offered ones.
            comPort["name"] = "";
            // The empty name is refused with 551.
            Assert.Equal(551, (int)(await PostAsync("GroupConnection/Save", comPort)).StatusCode);
            comPort["name"] = "COM1, 9600";
            none["name"] = "Без подключения";
            await PostOkAsync("GroupConnection/Save", comPort);
            await PostOkAsync("GroupConnection/Save", none);
            // Id of the saved COM port group, found by its name.
            var comPortId = Read(uow => uow.Query<DbGroupConnection>().Single(g => g.Name == "COM1, 9600").Id);

            // Edit returns props for every connection type; only the entry carrying the saved id
            // is the stored group.
            var saved = JObject.Parse(await http.GetStringAsync($"GroupConnection/Edit?id={comPortId}"))["connectionTypes"]
                .Select(t => t["data"]["props"]).Single(p => (int?)p["id"] == comPortId);
            Assert.Equal((int)ConnectionTypeEnum.ComPort_RS232, (int)saved["type"]);
            Assert.Equal(9600, (int)saved["comSpeed"]);
            // The port name is checked on the stored row itself.
            Assert.Equal("COM1", Read(uow => uow.GetObjectByKey<DbGroupConnection>(comPortId).ComPortName));
            // The group without connection is stored with type None.
            Assert.Equal((int)ConnectionTypeEnum.None, Read(uow => uow.Query<DbGroupConnection>().Single(g => g.Name == "Без подключения").Type));
            (await http.DeleteAsync($"GroupConnection/Delete?id={comPortId}")).EnsureSuccessStatusCode();
            Assert.False(Read(uow => uow.Query<DbGroupConnection>().Any(g => g.Id == comPortId)));
        }

        /// <summary>
        /// A device on a COM port group is created, read back with its poll settings (the archive depth), edited and
        /// deleted; the system settings that hold the same depth are read and saved back; a device without a name is refused.
        /// </summary>
        [Fact]
        public async Task DeviceIsCreatedReadBackEditedAndDeleted()
        {
            // The ids are set inside Seed and read after it.
            int groupId = 0, typeId = 0;
            Seed(uow =>
            {
                var type = new DbEquipType(uow) { Name = "ТСРВ-010", Guid = Guid.NewGuid().ToString("D"), Code = (int)EquipTypeCodeEnum.TSRV_010 };
                // The group belongs to the environment's system node.
                var group = new DbGroupConnection(uow) { Name = "COM1", Type = (int)ConnectionTypeEnum.ComPort_RS232, ComPortName = "COM1", ComSpeed = 9600, SystemNodeId = uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId) };
                uow.CommitChanges();
                (groupId, typeId) = (group.Id, type.Id);
            });
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);
            // Builds the Equip/Equip body for a device on the seeded group. pollData asks for the
            // system settings, so the depth read back comes from them.
            JObject Device(string name, int busAddress) => new JObject
            {
                ["parentId"] = groupId, ["type"] = (int)ItemType.GroupConnection, ["name"] = name, ["equipTypeId"] = typeId,
                ["equipTypeCode"] = (int)EquipTypeCodeEnum.TSRV_010, ["groupType"] = (int)ConnectionGroupTypeEnum.ComPort, ["serialNumber"] = "1001",
                ["busAddress"] = busAddress, ["protocol"] = 1, ["analyze"] = new JObject { ["checked"] = false },
                ["pollData"] = new JObject { ["enabled"] = true, ["useSystem"] = true, ["controlSystem"] = true, ["autoRequestSystem"] = true },
            };

            // A device with an empty name is refused with 551.
            Assert.Equal(551, (int)(await PostAsync("Equip/Equip", Device("", 1))).StatusCode);
            await PostOkAsync("Equip/Equip", Device("ТСРВ-010 №1001", 1));
            // Single: the refused post must not have stored a device.
            var id = Read(uow => uow.Query<DbEquip>().Single().Id);
            // The edit renames the device and moves it to bus address 2.
            var edit = Device("ТСРВ-010 №1001 (котельная)", 2);
            edit["id"] = id;
            await PostOkAsync("Equip/Equip", edit);

            var device = JObject.Parse(await http.GetStringAsync($"Equip/Equip?id={id}"));
            Assert.Equal("ТСРВ-010 №1001 (котельная)", (string)device["name"]);
            Assert.Equal(2, (int)device["busAddress"]);
            // useSystem is set, so the depth comes from the system settings; the test expects 33
            // from them.
            Assert.Equal(33, (int)device["pollData"]["depth"]);
            // The system settings are read and posted back unchanged; the save must accept its own
            // answer.
            await PostOkAsync("System/Props", JObject.Parse(await http.GetStringAsync("System/Props")));
            (await http.DeleteAsync($"Equip/Delete?id={id}")).EnsureSuccessStatusCode();
            // After Equip/Delete no row with that id may remain.
            Assert.False(Read(uow => uow.Query<DbEquip>().Any(e => e.Id == id)));
        }

        /// <summary>
        /// The reports of a device's type are listed for the device and one is exported as a document with the
        /// content type of its format.
        /// </summary>
        [Fact]
        public async Task DeviceReportsAreListedAndExported()
        {
            int equipId = 0, reportId = 0;
            Seed(uow =>
            {
                var type = new DbEquipType(uow) { Name = "АПС-79", Guid = Guid.NewGuid().ToString("D"), Code = (int)EquipTypeCodeEnum.APS79 };
                var group = new DbGroupConnection(uow) { Name = "Без подключения", Type = (int)ConnectionTypeEnum.None, SystemNodeId = uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId) };
                var equip = new DbEquip(uow) { Name = "АПС-79 №7", SerialNumber = "7", EquipTypeId = type, GroupConnectionId = group };
                // The device type, a group without connection and the device are committed first;
                // the report row is filled after.
                uow.CommitChanges();
                var report = new DbReport(uow);
                // A layout with one header label; the label text is what the exported document
                // must contain.
                var layout = new XtraReport();
                var header = new ReportHeaderBand();
                header.Controls.Add(new XRLabel { Text = "Суточная ведомость" });
                layout.Bands.Add(header);
                var template = new MemoryStream();
                layout.SaveLayoutToXml(template);
                // The report is described as a daily parameters sheet of a device for the APS79
                // type, and saved into the DbReport row through FileStore.
                var info = ReportInfo.Create();
                info.Name = "Суточная ведомость";
                info.ReportType = ReportTypeEnum.ParametersSheet;
                info.ReportObjectType = ReportObjectTypeEnum.Equip;
                info.DataSource = ReportDataSourceEnum.Day;
                info.ReportItems.Add(new ReportItemInfo(EquipTypeCodeEnum.APS79));
                info.Template = template;
                info.Save(FileStore.FromDatabase(report));
                // The second commit stores what info.Save wrote into the report row.
                uow.CommitChanges();
                (equipId, reportId) = (equip.Id, report.Id);
            });
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);

            // forms is keyed by the report id as a string.
            var forms = JObject.Parse(await http.GetStringAsync($"EquipReport/Reports?id={equipId}"))["forms"];
            Assert.Equal("Суточная ведомость", (string)forms[reportId.ToString()]["name"]);
            // The export asks for the day-archive parameters sheet of the device as a Doc
            // document.
            var export = await PostAsync("Report/Export", new JObject
            {
                ["items"] = new JArray(equipId), ["type"] = (int)ReportObjectTypeEnum.Equip, ["reportType"] = (int)ReportTypeEnum.ParametersSheet,
                ["archiveType"] = (int)ArchiveTypeEnum.Day, ["report"] = reportId, ["periodStart"] = "2026-11-01T00:00:00", ["periodEnd"] = "2026-12-01T00:00:00",
                ["measures"] = new JArray(), ["exportType"] = (int)ExportType.Doc,
            });

            Assert.Equal(HttpStatusCode.OK, export.StatusCode);
            // A Doc export answers with the Word media type.
            Assert.Equal("application/msword", export.Content.Headers.ContentType.MediaType);
            // The label text of the layout appears in the body.
            Assert.Contains("Суточная ведомость", await export.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// The detail pages of a node, a device, a measure point and a symbol scheme (shown inside the desktop
        /// program) render their object.
        /// </summary>
        [Fact]
        public async Task DetailViewsRenderTheirObject()
        {
            // The seeded node, device and scheme are reused by a measure point and a symbol scheme
            // added below.
            var (nodeId, equipId, schemeId) = SeedNodeWithDevice();
            int pointId = 0, schemaId = 0;
            Seed(uow =>
            {
                var point = new DbMeasureScheme(uow) { Name = "Ввод 1", NodeId = uow.GetObjectByKey<DbNode>(nodeId), SchemeId = uow.GetObjectByKey<DbScheme>(schemeId), TimeStart = new DateTime(2026, 1, 1) };
                var symbolScheme = new DbSymbolScheme(uow);
                // SymbolSchemeInfo is filled and saved into the DbSymbolScheme row through
                // FileStore.
                var symbolSchemeInfo = SymbolSchemeInfo.Creat();
                symbolSchemeInfo.Name = "Мнемосхема котельной";
                symbolSchemeInfo.PurposeGroup = SetTypeEnum.EquipType;
                symbolSchemeInfo.Template = "<Schema />";
                symbolSchemeInfo.Save(FileStore.FromDatabase(symbolScheme));
                uow.CommitChanges();
                (pointId, schemaId) = (point.Id, symbolScheme.Id);
            });
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);

            // Each detail page must show its object's name in an h1. The device and point headers
            // are matched without the closing tag, so more text may follow the name.
            Assert.Contains("<h1>Котельная</h1>", await http.GetStringAsync($"Node/NodeDetailAlone?id={nodeId}"));
            Assert.Contains("<h1>ТСРВ-010 №1001", await http.GetStringAsync($"Equip/EquipDetailAlone?id={equipId}"));
            Assert.Contains("<h1>Ввод 1", await http.GetStringAsync($"Point/PointDetailAlone?id={pointId}"));
            // The scheme page needs the purpose group and the device besides the scheme id.
            Assert.Contains("<h1>Мнемосхема котельной</h1>", await http.GetStringAsync($"SymbolSchema/SchemaDetached?id={schemaId}&purposeGroup={(int)SetTypeEnum.EquipType}&equipId={equipId}"));
        }

        /// <summary>
        /// A symbol scheme made on the web for a device is stored and read back: its settings with the device, and
        /// its template through the scheme model the viewer page reads.
        /// </summary>
        [Fact]
        public async Task SymbolSchemeMadeOnTheWebIsReadBack()
        {
            var (_, equipId, _) = SeedNodeWithDevice();
            // The model id of the seeded device, sent with the new scheme.
            var equipTypeId = Read(uow => uow.GetObjectByKey<DbEquip>(equipId).EquipTypeId.Id);
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);

            // The scheme is made for an equipment group holding the one device.
            await PostOkAsync("SymbolSchema/Schema", new JObject { ["type"] = (int)SetTypeEnum.EquipGroup, ["equipTypeId"] = equipTypeId, ["name"] = "Котельная", ["equips"] = new JArray(equipId) });
            // The only stored symbol scheme is the one just made.
            var id = Read(uow => uow.Query<DbSymbolScheme>().Single().Id);

            Assert.Equal(equipId, (int)JObject.Parse(await http.GetStringAsync($"SymbolSchema/Schema?id={id}"))["equips"].Single()["id"]);
            // GetSchema answers with the scheme as JSON text in its schema property, so it is
            // parsed a second time. NameSchema carries the name given on save.
            var schema = JObject.Parse(await http.GetStringAsync($"SymbolSchema/GetSchema?schemaId={id}&equipId={equipId}"));
            Assert.Equal("Котельная", (string)JObject.Parse((string)schema["schema"])["NameSchema"]);
        }

        /// <summary>
        /// A measure point on a node's device is created, read back, edited and deleted; a point without a name is
        /// refused.
        /// </summary>
        [Fact]
        public async Task MeasurePointIsCreatedReadBackEditedAndDeleted()
        {
            var (nodeId, equipId, schemeId) = SeedNodeWithDevice();
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);
            // Body for Point/Point, bound to the seeded node, scheme and device.
            JObject Point(string name) => new JObject { ["nodeId"] = nodeId, ["name"] = name, ["timeStart"] = "2026-01-01T00:00:00", ["schemaId"] = schemeId, ["equipId"] = equipId, ["system"] = 1 };

            // A point with an empty name is refused with 551.
            Assert.Equal(551, (int)(await PostAsync("Point/Point", Point(""))).StatusCode);
            await PostOkAsync("Point/Point", Point("Ввод 1"));
            // The refused post stored nothing, so Single finds the one created point.
            var id = Read(uow => uow.Query<DbMeasureScheme>().Single().Id);
            var edit = Point("Ввод 2");
            edit["id"] = id;
            await PostOkAsync("Point/Point", edit);

            // Point/Edit reads the stored point back with its device.
            var point = JObject.Parse(await http.GetStringAsync($"Point/Edit?id={id}"));
            Assert.Equal("Ввод 2", (string)point["name"]);
            Assert.Equal(equipId, (int)point["equipId"]);
            (await http.DeleteAsync($"Point/Delete?id={id}")).EnsureSuccessStatusCode();
            // Deleting the point leaves no measure scheme row.
            Assert.False(Read(uow => uow.Query<DbMeasureScheme>().Any()));
        }

        /// <summary>
        /// The parameters of a point not yet saved are offered for the device and scheme chosen in its editor.
        /// </summary>
        [Fact]
        public async Task ParamsOfANewPointAreOffered()
        {
            var (_, equipId, schemeId) = SeedNodeWithDevice();
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);

            // id=0 asks for a point not yet saved; the device, system and scheme are the editor's
            // choices.
            var answer = await http.GetAsync($"Point/Params?id=0&equipId={equipId}&system=1&schemaId={schemeId}");

            // The body is the failure message, so a server error shows its text.
            Assert.True(answer.StatusCode == HttpStatusCode.OK, await answer.Content.ReadAsStringAsync());
            Assert.NotEmpty(JObject.Parse(await answer.Content.ReadAsStringAsync())["groups"]);
        }

        /// <summary>
        /// The map lists the node and the point that have coordinates (not the node without), and answers a
        /// node's and a point's popup with their names, the node's points and the last polled value of each
        /// parameter of the point's device.
        /// </summary>
        [Fact]
        public async Task MapListsPlacedObjectsAndAnswersTheirPopups()
        {
            var (nodeId, equipId, schemeId) = SeedNodeWithDevice();
            int pointId = 0;
            Seed(uow =>
            {
                // A parameter of the device's type with a fixed Id; the current value rows below
                // refer to this Id.
                new DbEquipTypeParam(uow) { Id = 900001, EquipTypeId = uow.GetObjectByKey<DbEquip>(equipId).EquipTypeId, Name = "t1" };
                var node = uow.GetObjectByKey<DbNode>(nodeId);
                // Only this node and the point get coordinates. The node Склад has none, so the
                // map lists two objects.
                node.Latitude = 55.7558267;
                node.Longitude = 37.6173;
                new DbNode(uow) { Name = "Склад", Type = (int)NodeTypeEnum.Ordinary };
                // NodeEquipId is the one node-device link that SeedNodeWithDevice made.
                var point = new DbMeasureScheme(uow) { Name = "Ввод 1", NodeId = node, NodeEquipId = node.NodeEquips.Single(), SchemeId = uow.GetObjectByKey<DbScheme>(schemeId), Latitude = 55.75, Longitude = 37.61 };
                uow.CommitChanges();
                pointId = point.Id;
            });
            SeedData((db, session) =>
            {
                // Current value rows go through the product's database object: the class for
                // current values, and its table created if missing.
                var classInfo = session.Dictionary.CreateSpDataCurrentClass();
                db.CreateArchiveTableIfNotExists("{VSpDb:spbase}", classInfo, SystemMessageObjectTypeEnum.Equip, PollDataTypeEnum.SetParams);
                // Two polls of one parameter five minutes apart, 61.5 then 62.25; the popup must
                // show only the later one.
                foreach (var (minute, value) in new[] { (0, "61.5"), (5, "62.25") })
                {
                    var row = (DbTable_CurVal_ParamsBase)classInfo.CreateNewObject(session);
                    (row.Key.EquipId, row.Key.EquipTypeParamId, row.Key.ChannelNumber, row.Key.PollTimeUtc) = (equipId, 900001, -1, new DateTime(2026, 12, 1, 10, minute, 0));
                    // TimeUtc is set to the poll time of the key.
                    row.TimeUtc = row.Key.PollTimeUtc;
                    (row.Value, row.MeasureUnit, row.PollDataType) = (value, (int)MeasureUnitTypeEnum.Celsius, (int)PollDataTypeEnum.SetParams);
                }
            });
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);

            var data = JObject.Parse(await http.GetStringAsync("Map/Data"));
            // Two entries: the node and the point that have coordinates.
            Assert.Equal(2, data.Count);
            // The node's entry is told from the point's by nodeType. 55.7558267 comes back as
            // 55.755826, cut to six decimals; rounding would give 55.755827.
            Assert.Equal(55.755826, (double)data.Properties().Single(p => (int)p.Value["id"] == nodeId && p.Value["nodeType"] != null).Value["coords"][0]);
            var node = JObject.Parse(await http.GetStringAsync($"Map/Node?id={nodeId}"));
            Assert.Equal("Котельная", (string)node["name"]);
            // The node's popup lists its one point.
            Assert.Equal(pointId, (int)node["points"].Single()["id"]);
            var point = JObject.Parse(await http.GetStringAsync($"Map/Point?id={pointId}"));
            Assert.Equal("Котельная", (string)point["node"]);
            // The text joins the parameter name and unit, and 62.25 is the later poll. The JSON is
            // compared without formatting.
            Assert.Equal("[{\"text\":\"t1, °C\",\"value\":62.25}]", point["paramData"].ToString(Newtonsoft.Json.Formatting.None));
        }

        /// <summary>
        /// An account with groups, devices and settings is edited and deleted with the rows that hold it; an
        /// account without a name is refused.
        /// </summary>
        [Fact]
        public async Task UserIsEditedAndDeleted()
        {
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);
            // Id of the group with code user.
            var userGroup = (int)JArray.Parse(await http.GetStringAsync("User/Groups")).First(g => (string)g["code"] == "user")["id"];
            // Body for User/SaveUser, with no password fields.
            JObject User(string name) => new JObject
            {
                ["name"] = name, ["enabled"] = true, ["userGroups"] = new JArray(userGroup), ["limitEquips"] = true, ["equips"] = new JArray(),
                ["mailing"] = new JObject { ["email"] = "operator@example.org", ["useSystem"] = true }
            };

            // A name of one space counts as empty; the answer carries the message in its text
            // property.
            Assert.Equal("Наименование не может быть пустым.", (string)JObject.Parse(await (await PostAsync("User/SaveUser", User(" "))).Content.ReadAsStringAsync())["text"]);
            // data.id of the create answer gives the new user's id.
            var id = (int)JObject.Parse(await (await PostAsync("User/SaveUser", User("operator"))).Content.ReadAsStringAsync())["data"]["id"];
            var edit = User("operator");
            edit["id"] = id;
            edit["desc"] = "дежурный";
            // Saving with the id edits the account and adds a description.
            await PostOkAsync("User/SaveUser", edit);
            Assert.Equal("дежурный", (string)JObject.Parse(await http.GetStringAsync($"User/GetUser?id={id}"))["desc"]);

            // User/Users takes the ids to delete in ids; its error must be a JSON null.
            var deleted = JObject.Parse(await (await http.DeleteAsync($"User/Users?ids={id}")).Content.ReadAsStringAsync());
            Assert.True(deleted["error"].Type == JTokenType.Null, deleted.ToString());
            // Neither the user row nor any property row of that user may remain.
            Assert.False(Read(uow => uow.Query<DbUser>().Any(u => u.Id == id) || uow.Query<DbUserProperty>().Any(p => p.UserId.Id == id)));
        }

        /// <summary>
        /// A heating schedule is calculated from its design values (one row per degree from +10 °C down to the
        /// design outdoor temperature, ending at the design supply and return temperatures), saved and deleted with
        /// its rows; a supply temperature below the return one is refused.
        /// </summary>
        [Fact]
        public async Task TemperatureGraphIsCalculatedSavedAndDeleted()
        {
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);

            // A supply of 70 below a return of 90 is refused with 551.
            Assert.Equal(551, (int)(await PostAsync("TemperatureGraph/Recalculate", new JObject { ["tnv"] = -26, ["t1"] = 70, ["t2"] = 90 })).StatusCode);
            // From +10 °C down to -26 °C, one row per degree gives 10 − (−26) + 1 = 37 rows.
            var rows = (JArray)JObject.Parse(await (await PostAsync("TemperatureGraph/Recalculate", new JObject { ["tnv"] = -26, ["t1"] = 95, ["t2"] = 70 })).Content.ReadAsStringAsync())["data"];
            Assert.Equal(37, rows.Count);
            Assert.Equal(10.0, (double)rows.First()["tnv"]);
            // The last row ends at the design values: -26 outdoors, 95 supply and 70 return.
            Assert.Equal(new[] { -26.0, 95.0, 70.0 }, new[] { (double)rows.Last()["tnv"], (double)rows.Last()["t1"], (double)rows.Last()["t2"] });
            // rows[10] is 10 steps down from +10, the 0 °C row; the supply must stay above the
            // return there.
            Assert.True((double)rows[10]["t1"] > (double)rows[10]["t2"]);

            // The calculated rows are saved with the schedule.
            await PostOkAsync("TemperatureGraph/TemperatureGraph", new JObject { ["name"] = "95 - 70 °C", ["tnv"] = -26, ["t1"] = 95, ["t2"] = 70, ["values"] = rows });
            // The list holds only the saved schedule.
            var id = (int)JArray.Parse(await http.GetStringAsync("TemperatureGraph/TemperatureGraphs")).Single()["id"];
            (await http.DeleteAsync($"TemperatureGraph/TemperatureGraphs?ids={id}")).EnsureSuccessStatusCode();
            // Deleting the schedule removes its value rows too.
            Assert.False(Read(uow => uow.Query<DbTemperatureGraphValue>().Any()));
        }

        /// <summary>
        /// A new report task made with a device selected keeps the device: reading the task back lists it.
        /// </summary>
        [Fact]
        public async Task NewReportTaskKeepsTheSelectedDevice()
        {
            var (_, equipId, _) = SeedNodeWithDevice();
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);

            // A task whose source is Selected, with the seeded device in its equips.
            await PostOkAsync("ReportTask/Task", new JObject { ["name"] = "Суточные", ["active"] = true, ["timeStart"] = 1764547200000d, ["archiveType"] = (int)ArchiveTypeEnum.Day, ["sourceEquip"] = (int)ReportTaskSourceEquip.Selected, ["equips"] = new JArray(equipId) });
            // The only task's id comes from the task list.
            var id = (int)JArray.Parse(await http.GetStringAsync("ReportTask/Tasks")).Single()["id"];

            var task = JObject.Parse(await http.GetStringAsync($"ReportTask/Task?id={id}"));
            // The task read back lists exactly the selected device.
            Assert.Equal(new[] { equipId }, task["equips"].Select(e => (int)e["id"]));
        }

        /// <summary>
        /// The whole branch of an address that has a sub-address and also a node of its own lists both at its top.
        /// </summary>
        [Fact]
        public async Task AddressBranchListsItsOwnNodeBesideItsSubAddress()
        {
            int cityId = 0, streetId = 0, nodeId = 0;
            Seed(uow =>
            {
                // The city holds the street, which holds Дом 1, and it holds the node Котельная
                // directly.
                var city = new DbAddress(uow) { Name = "Город" };
                var street = new DbAddress(uow) { Name = "ул. Ленина", AddressId = city };
                new DbNode(uow) { Name = "Дом 1", Type = (int)NodeTypeEnum.ResidentialBuilding, AddressId = street };
                var node = new DbNode(uow) { Name = "Котельная", Type = (int)NodeTypeEnum.Ordinary, AddressId = city };
                uow.CommitChanges();
                (cityId, streetId, nodeId) = (city.Id, street.Id, node.Id);
            });
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);

            // GetAllChildren for the city as an address folder; the body is the failure message.
            var answer = await http.GetAsync($"Tree/GetAllChildren?id={cityId}&type={(int)ItemType.AddressFolder}");
            Assert.True(answer.IsSuccessStatusCode, await answer.Content.ReadAsStringAsync());
            var items = JArray.Parse(await answer.Content.ReadAsStringAsync());
            // The answer's ids are sorted and must be the street and the city's own node only.
            Assert.Equal(new[] { streetId, nodeId }, items.Select(i => (int)i["id"]).OrderBy(i => i));
        }

        /// <summary>
        /// A new address named as a sibling under the same parent is refused as not unique, and only one is stored.
        /// </summary>
        [Fact]
        public async Task NewAddressNamedAsItsSiblingIsRefused()
        {
            int cityId = 0;
            Seed(uow =>
            {
                // A city with a district named Центральный under it.
                var city = new DbAddress(uow) { Name = "Город", Type = (int)AddressTypeEnum.City };
                new DbAddress(uow) { Name = "Центральный", Type = (int)AddressTypeEnum.District, AddressId = city };
                uow.CommitChanges();
                cityId = city.Id;
            });
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);

            // A new district with the same name under the same city.
            var answer = await PostAsync("Address/Address", new JObject { ["addressId"] = cityId, ["type"] = (int)AddressTypeEnum.District, ["name"] = "Центральный" });

            Assert.Equal(551, (int)answer.StatusCode);
            // Refused with 551, and the stored count stays at one.
            Assert.Equal(1, Read(uow => uow.Query<DbAddress>().Count(a => a.Name == "Центральный")));
        }

        /// <summary>
        /// With report mailing on and notification mailing off, the mail server entered on the system page is saved.
        /// </summary>
        [Fact]
        public async Task ReportMailingKeepsTheMailServer()
        {
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);

            // The mail server entered on the system page.
            var email = new JObject { ["host"] = "127.0.0.1", ["port"] = 25, ["senderEmail"] = "reports@example.org", ["senderName"] = "Отчеты" };
            // Only mailingData is posted, with report mailing on.
            await PostOkAsync("System/Props", new JObject { ["mailingData"] = new JObject { ["reportEmailEnable"] = true, ["reportEmailMaxFilesCount"] = 30, ["reportEmailMaxFilesSize"] = 10, ["email"] = email } });

            // The host is read back from the stored mailing settings.
            Assert.Equal("127.0.0.1", Read(uow => SystemPropertiesMailing.FromDb(uow).Email.Host));
        }

        /// <summary>
        /// A user allowed to see only one of a point group's two points edits and saves the group: the item of the
        /// point the user does not see stays in the group.
        /// </summary>
        [Fact]
        public async Task PointGroupSavedByALimitedUserKeepsThePointsItHides()
        {
            int groupId = 0, shownId = 0;
            Seed(uow =>
            {
                // One node and one scheme with two points; the group holds both, as items 1 and 2.
                var node = new DbNode(uow) { Name = "Котельная", Type = (int)NodeTypeEnum.Ordinary };
                var scheme = new DbScheme(uow) { Name = "Схема", Guid = Guid.NewGuid().ToString() };
                var shown = new DbMeasureScheme(uow) { Name = "Ввод 1", SchemeId = scheme, NodeId = node };
                var hidden = new DbMeasureScheme(uow) { Name = "Ввод 2", SchemeId = scheme, NodeId = node };
                var group = new DbMeasureSchemeGroup(uow) { Name = "Вводы" };
                new DbMeasureSchemeGroupItem(uow) { MeasureSchemeGroupId = group, MeasureSchemeId = shown, Number = 1 };
                new DbMeasureSchemeGroupItem(uow) { MeasureSchemeGroupId = group, MeasureSchemeId = hidden, Number = 2 };
                uow.CommitChanges();
                (groupId, shownId) = (group.Id, shown.Id);
            });
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using (var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword))
            {
                var userGroup = (int)JArray.Parse(await http.GetStringAsync("User/Groups")).First(g => (string)g["code"] == "user")["id"];
                // Rights to view and edit point groups.
                var rights = new JArray(new JObject { ["key"] = (int)UserRightEnum.MeasureSchemeGroup, ["value"] = true }, new JObject { ["key"] = (int)UserRightEnum.MeasureSchemeGroupEdit, ["value"] = true });
                // limitPoints with only the shown point, so the operator may see one of the
                // group's two points.
                await PostOkAsync("User/SaveUser", new JObject { ["name"] = "operator", ["enabled"] = true, ["savePassword"] = true, ["password"] = "Oper-2026x", ["userGroups"] = new JArray(userGroup), ["userRights"] = rights, ["limitPoints"] = true, ["points"] = new JArray(shownId) });
                Assert.Equal(HttpStatusCode.OK, (await http.PostAsync("Account/Logout", null)).StatusCode);
            }
            // The user's visible objects as the data service's access task stores them.
            Seed(uow =>
            {
                // The operator row saved through SaveUser above.
                var user = uow.Query<DbUser>().Single(u => u.Name == "operator");
                new AccessObjects(AccessObjectsSettings.FromDb(user), AccessObjectsData.FromDb(uow, null)).ToDb(user);
                uow.CommitChanges();
            });
            // The web service's cached tables take the stored access objects at their next data-event sync: until then
            // a sign-in sees none of the points, so the operator signs in again.
            HubConnection operatorHub;
            JObject group;
            var until = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                operatorHub = await SignInAsync("operator", "Oper-2026x");
                group = JObject.Parse(await http.GetStringAsync($"PointGroup/PointGroup?id={groupId}"));
                // The loop ends when the group shows a point or after 30 seconds; after a timeout
                // the assertion below fails on the empty list.
                if (group["points"].Any() || DateTime.UtcNow > until)
                    break;
                // Each failed try disposes the hub and signs out, so the next try is a new
                // sign-in.
                await operatorHub.DisposeAsync();
                Assert.Equal(HttpStatusCode.OK, (await http.PostAsync("Account/Logout", null)).StatusCode);
                await Task.Delay(500);
            }
            // The last hub stays open until the end of the test.
            await using var signedIn = operatorHub;
            // The operator sees only the shown point.
            Assert.Equal(new[] { shownId }, group["points"].Select(p => (int)p["id"]));
            // The group is saved back as the operator read it, with one point.
            await PostOkAsync("PointGroup/PointGroup", group);

            // Both items remain, so the save kept the hidden point's item.
            Assert.Equal(2, Read(uow => uow.Query<DbMeasureSchemeGroupItem>().Count(i => i.MeasureSchemeGroupId.Id == groupId)));
        }

        /// <summary>
        /// A user of the "user" group granted the stored rights to view and edit equipment and groups (Equip,
        /// Equip.Edit) on the users page opens and saves a connection group (guarded by the group rights of the
        /// connection group controller); deleting it needs Equip.Edit.Full, which the user lacks.
        /// </summary>
        [Fact]
        public async Task UserGrantedTheEquipmentRightsEditsAGroup()
        {
            int groupId = 0;
            Seed(uow =>
            {
                // A COM port group on the environment's system node.
                var group = new DbGroupConnection(uow) { Name = "COM1", Type = (int)ConnectionTypeEnum.ComPort_RS232, ComPortName = "COM1", ComSpeed = 9600, SystemNodeId = uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId) };
                uow.CommitChanges();
                groupId = group.Id;
            });
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using (var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword))
            {
                var userGroup = (int)JArray.Parse(await http.GetStringAsync("User/Groups")).First(g => (string)g["code"] == "user")["id"];
                // The Equip and Equip.Edit rights, without Equip.Edit.Full.
                var rights = new JArray(new JObject { ["key"] = (int)UserRightEnum.Equip, ["value"] = true }, new JObject { ["key"] = (int)UserRightEnum.EquipEdit, ["value"] = true });
                var user = new JObject { ["name"] = "operator", ["enabled"] = true, ["savePassword"] = true, ["password"] = "Oper-2026x", ["userGroups"] = new JArray(userGroup), ["userRights"] = rights };
                await PostOkAsync("User/SaveUser", user);
                Assert.Equal(HttpStatusCode.OK, (await http.PostAsync("Account/Logout", null)).StatusCode);
            }
            await using var operatorHub = await SignInAsync("operator", "Oper-2026x");

            // The operator opens the group for editing.
            var edit = await http.GetAsync($"GroupConnection/Edit?id={groupId}");
            Assert.Equal(HttpStatusCode.OK, edit.StatusCode);
            // The props entry carrying the group's id is the stored group.
            var props = (JObject)JObject.Parse(await edit.Content.ReadAsStringAsync())["connectionTypes"]
                .Select(t => t["data"]["props"]).Single(p => (int?)p["id"] == groupId);
            props["name"] = "COM1, опрос";
            await PostOkAsync("GroupConnection/Save", props);
            // The new name is stored.
            Assert.Equal("COM1, опрос", Read(uow => uow.GetObjectByKey<DbGroupConnection>(groupId).Name));
            // Delete answers 552 for the missing right, while the edit above passed.
            Assert.Equal(552, (int)(await http.DeleteAsync($"GroupConnection/Delete?id={groupId}")).StatusCode);
        }

        /// <summary>
        /// A user of the "user" group granted the stored rights to view and edit the server instance (SystemNode,
        /// SystemNode.Edit) changes a keep-alive timeout on the page of a node with the data service: the timeout is saved.
        /// </summary>
        [Fact]
        public async Task UserGrantedTheServerInstanceRightsSavesAKeepAliveTimeout()
        {
            Seed(uow =>
            {
                // Marks the system node with the server component, the kind of node whose page
                // carries the keep-alive groups.
                uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId).Components = (int)SetupComponent.Server;
                uow.CommitChanges();
            });
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using (var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword))
            {
                var userGroup = (int)JArray.Parse(await http.GetStringAsync("User/Groups")).First(g => (string)g["code"] == "user")["id"];
                // The SystemNode and SystemNode.Edit rights.
                var rights = new JArray(new JObject { ["key"] = (int)UserRightEnum.SystemNode, ["value"] = true }, new JObject { ["key"] = (int)UserRightEnum.SystemNodeEdit, ["value"] = true });
                await PostOkAsync("User/SaveUser", new JObject { ["name"] = "operator", ["enabled"] = true, ["savePassword"] = true, ["password"] = "Oper-2026x", ["userGroups"] = new JArray(userGroup), ["userRights"] = rights });
                Assert.Equal(HttpStatusCode.OK, (await http.PostAsync("Account/Logout", null)).StatusCode);
            }
            await using var operatorHub = await SignInAsync("operator", "Oper-2026x");

            var node = JObject.Parse(await http.GetStringAsync($"SystemNode/SystemNode?id={env.SystemNodeId}"));
            // The page of such a node carries the keep-alive groups.
            Assert.NotNull(node["groups"]);
            // groups is replaced by one entry: a timeout of 123 for hour archive data.
            node["groups"] = new JArray(new JObject { ["group"] = (int)ConnectionKeepAliveGroupEnum.ArchHoursData, ["value"] = 123 });
            await PostOkAsync("SystemNode/SystemNode", node);

            // 123 is read back from the node's stored keep-alive settings as a uint.
            Assert.Equal(123u, Read(uow => SystemNodePropertiesKeepAlive.FromDb(uow, uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId)).GetKeepAliveTime(ConnectionKeepAliveGroupEnum.ArchHoursData)));
        }

        /// <summary>
        /// A device's hour archive page and its export answer with the rows stored for the device in its archive
        /// table; a period without rows is answered with the product's message.
        /// </summary>
        [Fact]
        public async Task DeviceArchiveAndExportShowTheStoredRows()
        {
            // The hour archive table of the TEM05M type from the catalogue, used for the table
            // class and the timestamps.
            var tableInfo = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.TEM05M).FindArchiveTable(ArchiveTypeEnum.Hour);
            int equipId = 0;
            Seed(uow =>
            {
                var type = new DbEquipType(uow) { Name = "ТЭМ-05М", Guid = Guid.NewGuid().ToString("D"), Code = (int)EquipTypeCodeEnum.TEM05M };
                var group = new DbGroupConnection(uow) { Name = "COM1", Type = (int)ConnectionTypeEnum.ComPort_RS232, SystemNodeId = uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId) };
                var equip = new DbEquip(uow) { Name = "ТЭМ-05М №5", SerialNumber = "5", EquipTypeId = type, GroupConnectionId = group };
                uow.CommitChanges();
                equipId = equip.Id;
            });
            SeedData((db, session) =>
            {
                // The table class for this archive; its table is created if missing.
                var classInfo = session.Dictionary.CreateSpDataTableInfoClass(tableInfo, ArchiveTableTypeEnum.Present);
                db.CreateArchiveTableIfNotExists("{VSpDb:spbase}", classInfo, SystemMessageObjectTypeEnum.Equip, PollDataTypeEnum.ArchiveHour);
                // Five hourly rows from 0:00 to 4:00 with mt1 = 60.5 + hour: 60.5, 61.5, 62.5,
                // 63.5, 64.5.
                for (var time = new DateTime(2026, 12, 1, 0, 0, 0); time <= new DateTime(2026, 12, 1, 4, 0, 0); time = time.AddHours(1))
                {
                    var row = (DbBaseArchive)classInfo.CreateNewObject(session);
                    row.Key.EquipId = equipId;
                    // The key holds the time as the archive's integer form for the table's span;
                    // the Time member holds the same time as a DateTime.
                    row.Key.TimeStamp = new ArchiveTimeStamp(tableInfo.Span, time).ToInt();
                    row.SetMemberValue(DbBaseArchive.StoreFields.Time, time);
                    row.SetMemberValue("mt1", 60.5 + time.Hour);
                }
            });
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);
            // Body for Archive/Archive and Archive/Export: the device's hour archive, as CSV when
            // exported.
            JObject Archive(string start, string end) => new JObject
            {
                ["id"] = equipId, ["type"] = (int)ArchiveType.Device, ["archiveType"] = (int)ArchiveTypeEnum.Hour,
                ["periodStart"] = start, ["periodEnd"] = end, ["exportType"] = (int)ExportType.Csv,
            };

            // For the period 0:00 to 3:00 the test expects the rows of hours 0, 1 and 2 (60.5,
            // 61.5, 62.5), not the 3:00 row.
            var page = await PostAsync("Archive/Archive", Archive("2026-12-01T00:00:00", "2026-12-01T03:00:00"));
            Assert.True(page.StatusCode == HttpStatusCode.OK, await page.Content.ReadAsStringAsync());
            var data = JObject.Parse(await page.Content.ReadAsStringAsync())["data"];
            // Position of the mt1 column, looked up by name and reused for the CSV.
            var column = data["columns"].ToList().FindIndex(c => (string)c["name"] == "mt1");
            // The header joins the name and the unit.
            Assert.Equal("mt1, °C", (string)data["columns"][column]["text"]);
            Assert.Equal(new[] { "60.5", "61.5", "62.5" }, data["values"].Select(r => (string)r[column]));
            var export = await (await PostAsync("Archive/Export", Archive("2026-12-01T00:00:00", "2026-12-01T03:00:00"))).Content.ReadAsByteArrayAsync();
            // On .NET Core, code page 1251 is only available after the code pages provider is
            // registered.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // Each non-empty CSV line is split on semicolons and read at the page's column index,
            // so both must list columns in one order: the header, then the three values.
            Assert.Equal(new[] { "mt1, °C", "60.5", "61.5", "62.5" }, Encoding.GetEncoding(1251).GetString(export).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split(';')[column]));
            var empty = await PostAsync("Archive/Archive", Archive("2026-11-01T00:00:00", "2026-11-01T03:00:00"));
            // A period without rows is answered with the product's message.
            Assert.Contains("Нет данных за указанный период.", await empty.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// A set of a model as the desktop's set screen saves it (type EquipType, the model, its parameters) is found
        /// by the web's set list by the model's name, offered to devices of the model, and its parameters named after it;
        /// a group's set (type EquipGroup, a parameter of each device) names its parameter after the device.
        /// </summary>
        [Fact]
        public async Task SetForAModelMadeOnTheDesktopIsListed()
        {
            int setId = 0, modelId = 0, equipId = 0, groupSetId = 0;
            Seed(uow =>
            {
                // A model with one parameter and one device. The model set is of type EquipType;
                // the group set is of type EquipGroup and holds the device and its parameter.
                var model = new DbEquipType(uow) { Name = "Взлет АСПД-051А", Guid = Guid.NewGuid().ToString("D"), Code = (int)EquipTypeCodeEnum.Galleza_ASPD051A };
                var param = new DbEquipTypeParam(uow) { Id = 910001, EquipTypeId = model, Name = "P1" };
                var group = new DbGroupConnection(uow) { Name = "COM1", Type = (int)ConnectionTypeEnum.ComPort_RS232, SystemNodeId = uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId) };
                var equip = new DbEquip(uow) { Name = "АСПД №1", SerialNumber = "1", EquipTypeId = model, GroupConnectionId = group };
                var set = new DbSet(uow) { Name = "Набор АСПД", Type = (int)SetTypeEnum.EquipType, EquipTypeId = model };
                new DbSetParam(uow) { SetId = set, EquipTypeParamId = param, Name = "P1" };
                var groupSet = new DbSet(uow) { Name = "Группа", Type = (int)SetTypeEnum.EquipGroup };
                new DbSetEquip(uow) { SetId = groupSet, EquipId = equip };
                new DbSetParam(uow) { SetId = groupSet, EquipTypeParamId = param, EquipId = equip, Name = "P1" };
                uow.CommitChanges();
                (setId, modelId, equipId, groupSetId) = (set.Id, model.Id, equip.Id, groupSet.Id);
            });
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);

            // The search text occurs in the model's name and the model set's name but not in the
            // group set's, so one set is expected.
            var list = await PostAsync("Set/Sets", new JObject { ["objectName"] = "АСПД", ["pageInfo"] = new JObject { ["page"] = 1, ["size"] = 10 } });
            Assert.Equal(setId, (int)JObject.Parse(await list.Content.ReadAsStringAsync())["data"].Single()["id"]);
            // Only the model set is offered to devices of the model.
            Assert.Equal(setId, (int)JArray.Parse(await http.GetStringAsync($"Set/GetSetsToAdd?equipTypeId={modelId}")).Single()["id"]);
            // The model set's parameters for the device are named after the model's catalogue
            // entry.
            Assert.Equal(EquipTypeHelper.FindEquipTypeMaker(EquipTypeCodeEnum.Galleza_ASPD051A).Name, (string)JArray.Parse(await http.GetStringAsync($"Set/GetEquipParams?setId={setId}&equipId={equipId}")).Single()["equipTypeName"]);
            // The group set's parameter is named after the device's full name.
            Assert.Equal(Read(uow => uow.GetObjectByKey<DbEquip>(equipId).FullName), (string)JObject.Parse(await http.GetStringAsync($"Set/Edit?id={groupSetId}"))["params"].Single()["equipTypeName"]);
        }

        /// <summary>
        /// The read and write codes of a parameter of a saved set, edited on the web, are stored.
        /// </summary>
        [Fact]
        public async Task EditedCodesOfASetParameterAreSaved()
        {
            var (_, equipId, _) = SeedNodeWithDevice();
            int setId = 0, setParamId = 0, paramId = 0;
            Seed(uow =>
            {
                var equip = uow.GetObjectByKey<DbEquip>(equipId);
                // A parameter with a fixed Id, and a set parameter with read code 1 and write code
                // 2.
                var param = new DbEquipTypeParam(uow) { Id = 930001, EquipTypeId = equip.EquipTypeId, Name = "P1" };
                var set = new DbSet(uow) { Name = "Группа", Type = (int)SetTypeEnum.EquipGroup };
                new DbSetEquip(uow) { SetId = set, EquipId = equip };
                var setParam = new DbSetParam(uow) { SetId = set, EquipTypeParamId = param, EquipId = equip, Name = "P1", ReadCode = 1, WriteCode = 2 };
                uow.CommitChanges();
                (setId, setParamId, paramId) = (set.Id, setParam.Id, param.Id);
            });
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);

            // The set is saved with the same set parameter id and new codes 5 and 6.
            await PostOkAsync("Set/Save", new JObject
            {
                ["id"] = setId, ["type"] = (int)SetTypeEnum.EquipGroup, ["name"] = "Группа", ["equips"] = new JArray(equipId),
                ["parameters"] = new JArray(new JObject { ["id"] = setParamId, ["equipTypeParamId"] = paramId, ["equipId"] = equipId, ["readCode"] = 5, ["writeCode"] = 6 }),
            });

            // The stored codes are the edited ones.
            Assert.Equal((5, 6), Read(uow => { var p = uow.GetObjectByKey<DbSetParam>(setParamId); return (p.ReadCode, p.WriteCode); }));
        }

        [Fact]
        public async Task WrongPasswordIsRefused()
        {
            // Only the web service runs here.
            StartWebService();

            // The body is raw JSON text with a wrong password.
            var login = await http.PostAsync("Account/Login", new StringContent("{\"user\":\"admin\",\"password\":\"wrong\"}", Encoding.UTF8, "application/json"));

            Assert.Equal(HttpStatusCode.Forbidden, login.StatusCode);
            // The error code comes in the X-VSP-Error header; GetValues throws if the header is
            // missing.
            Assert.Equal("auth-failed", string.Join("", login.Headers.GetValues("X-VSP-Error")));
        }

        /// <summary>
        /// The detail page of a device (shown inside the desktop program) asked without a sign-in is answered with
        /// the not-found page, not a server error.
        /// </summary>
        [Fact]
        public async Task DeviceDetailWithoutSignInShowsTheNotFoundPage()
        {
            StartWebService();

            // The client follows the redirect, so the status is that of the final page.
            var answer = await http.GetAsync("Equip/EquipDetailAlone?id=1");

            Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
            // The final request URI shows where the redirect led.
            Assert.Equal("/Error/Error404", answer.RequestMessage.RequestUri.AbsolutePath);
        }

        /// <summary>
        /// The system settings with a periodic view access that has an end date but no start date are refused with
        /// the validation status, not a server error.
        /// </summary>
        [Fact]
        public async Task PeriodicViewAccessWithoutStartIsRefused()
        {
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();
            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);
            var props = JObject.Parse(await http.GetStringAsync("System/Props"));
            // Periodic access with an end date but no start date.
            props["viewData"]["timeType"] = (int)PollDataTimeTypeEnum.Periodic;
            props["viewData"]["timeFrom"] = null;
            props["viewData"]["timeTo"] = 1764547200000d;

            Assert.Equal(551, (int)(await PostAsync("System/Props", props)).StatusCode);
        }

        /// <summary>
        /// Cookie sign-in as AccountController makes it, then the hub connection that opens the user's
        /// client to the application service (it answers "authentificated" when the client is open).
        /// </summary>
        private async Task<HubConnection> SignInAsync(string user, string password)
        {
            // Login posts the user and password as JSON; the answer must be 200, and it sets the
            // cookie.
            var login = await http.PostAsync("Account/Login", new StringContent(new JObject { ["user"] = user, ["password"] = password }.ToString(), Encoding.UTF8, "application/json"));
            Assert.Equal(HttpStatusCode.OK, login.StatusCode);

            // The hub uses the same cookies, so it opens as the signed-in user.
            var hub = new HubConnectionBuilder().WithUrl(new Uri(http.BaseAddress, "serviceHub"), o => o.Cookies = cookies).Build();
            var authenticated = new TaskCompletionSource<bool>();
            var answer = new TaskCompletionSource<string>();
            // Handlers are registered before StartAsync, so a message sent right on connect is not
            // missed.
            hub.On<bool>("authentificated", ok => authenticated.TrySetResult(ok));
            hub.On<string>("login", text => answer.TrySetResult(text));
            await hub.StartAsync();
            // Both awaits run before Assert.True is called. Sign-in passes only when
            // authentificated is true and a login text also arrives, each within 60 seconds; that
            // text is the failure message.
            Assert.True(await authenticated.Task.WaitAsync(TimeSpan.FromSeconds(60)), await answer.Task.WaitAsync(TimeSpan.FromSeconds(60)));
            return hub;
        }

        /// <summary>
        /// Posts the JSON text as UTF-8 with the application/json type.
        /// </summary>
        private Task<HttpResponseMessage> PostAsync(string url, JToken body) => http.PostAsync(url, new StringContent(body.ToString(), Encoding.UTF8, "application/json"));

        private async Task PostOkAsync(string url, JToken body)
        {
            var answer = await PostAsync(url, body);
            // The failure message carries the URL, the status and the body.
            Assert.True(answer.IsSuccessStatusCode, $"{url}: {(int)answer.StatusCode} {await answer.Content.ReadAsStringAsync()}");
        }

        private T Read<T>(Func<UnitOfWork, T> read)
        {
            T result = default;
            // The value leaves Seed through the captured local, because the action returns
            // nothing.
            Seed(uow => result = read(uow));
            return result;
        }

        /// <summary>A node with a heat meter (ТСРВ-010 on a COM port group) and a measure scheme of a heating system.</summary>
        private (int nodeId, int equipId, int schemeId) SeedNodeWithDevice()
        {
            (int, int, int) ids = default;
            Seed(uow =>
            {
                var type = new DbEquipType(uow) { Name = "ТСРВ-010", Guid = Guid.NewGuid().ToString("D"), Code = (int)EquipTypeCodeEnum.TSRV_010 };
                var group = new DbGroupConnection(uow) { Name = "COM1", Type = (int)ConnectionTypeEnum.ComPort_RS232, SystemNodeId = uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId) };
                var equip = new DbEquip(uow) { Name = "ТСРВ-010 №1001", SerialNumber = "1001", EquipTypeId = type, GroupConnectionId = group };
                var node = new DbNode(uow) { Name = "Котельная", Type = (int)NodeTypeEnum.Ordinary };
                // The node-device link that the map and point tests use.
                new DbNodeEquip(uow) { NodeId = node, EquipId = equip };
                var scheme = new DbScheme(uow);
                // The scheme info named Отопление is saved into the DbScheme row through
                // FileStore.
                new SchemeInfo(SchemeSystemTypeEnum.SO, null) { Name = "Отопление" }.Save(FileStore.FromDatabase(scheme));
                uow.CommitChanges();
                // The ids are read after the commit.
                ids = (node.Id, equip.Id, scheme.Id);
            });
            return ids;
        }

        /// <summary>Rows of the data tables (archives, current values) written through the product's database object.</summary>
        private void SeedData(Action<VspDatabase, Session> fill)
        {
            // A simple data layer over a new provider; rows go into the data session of the
            // session bag.
            using var db = new VspDatabase((IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.Simple);
            using var bag = db.CreateSessionBag<UnitOfWork, UnitOfWork>();
            fill(db, bag.SessionSpData);
            // Only SessionSpData is committed, and fill writes its rows there.
            bag.SessionSpData.CommitChanges();
        }

        private void Seed(Action<UnitOfWork> fill) => env.Seed(fill);
    }
}
