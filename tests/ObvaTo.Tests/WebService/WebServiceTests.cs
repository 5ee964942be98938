using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using DevExpress.XtraPrinting;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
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
        private readonly ServiceTestEnvironment env = new ServiceTestEnvironment();
        private readonly int webPort = ServiceTestEnvironment.FreePort();
        private readonly CookieContainer cookies = new CookieContainer();
        private readonly HttpClient http;

        public WebServiceTests()
        {
            http = new HttpClient(new HttpClientHandler { CookieContainer = cookies }) { BaseAddress = new Uri($"http://127.0.0.1:{webPort}/") };
        }

        public void Dispose()
        {
            http.Dispose();
            env.Dispose();
        }

        private void StartWebService() => env.StartService("ObvaTo.Services.WebService", webPort, $"--urls http://127.0.0.1:{webPort}");

        [Fact]
        public async Task StartsAndServesItsLoginPage()
        {
            StartWebService();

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
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();

            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);
            var node = await http.GetStringAsync($"SystemNode/SystemNode?id={env.SystemNodeId}");

            Assert.Contains("\"test\"", node);
        }

        /// <summary>
        /// A stored report document (as the report tasks keep it, for a device type that needs no licence)
        /// opened by the report viewer's resolver and sent as a file.
        /// </summary>
        [Fact]
        public async Task StoredReportIsExportedThroughTheReportViewer()
        {
            var document = new PrintingSystem();
            var page = new Page();
            page.Rows.Add(new[] { "Дата", "Q, Гкал" });
            page.Rows.Add(new[] { "01.12.2026", "12.5" });
            document.Pages.Add(page);
            using var stream = new MemoryStream();
            document.SaveDocument(stream);
            int reportFileId = 0;
            Seed(uow =>
            {
                var equipType = new DbEquipType(uow) { Name = "АПС-79", Guid = Guid.NewGuid().ToString("D"), Code = (int)EquipTypeCodeEnum.APS79 };
                var equip = new DbEquip(uow) { Name = "АПС-79 №1", SerialNumber = "1", EquipTypeId = equipType };
                var report = new DbReport(uow) { Name = "Суточная ведомость", Guid = Guid.NewGuid().ToString("D"), Template = new byte[0] };
                var file = new DbReportFile(uow) { ReportId = report, EquipId = equip, Data = stream.ToArray(), TimeStart = new DateTime(2026, 12, 1), TimeEnd = new DateTime(2026, 12, 2) };
                uow.CommitChanges();
                reportFileId = file.Id;
            });
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            StartWebService();

            await using var hub = await SignInAsync("admin", ServiceTestEnvironment.AdminPassword);
            var query = new JObject { ["Type"] = "File", ["User"] = "admin", ["Param"] = new JObject { ["id"] = reportFileId }.ToString() };
            var answer = await http.GetAsync("DXXRDV?reportUrl=" + Uri.EscapeDataString(query.ToString()));

            Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
            Assert.NotNull(answer.Content.Headers.ContentDisposition);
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
                var userGroup = (int)JArray.Parse(await http.GetStringAsync("User/Groups")).First(g => (string)g["code"] == "user")["id"];
                var user = new JObject
                {
                    ["name"] = "operator", ["enabled"] = true, ["savePassword"] = true, ["password"] = "Oper-2026x",
                    ["userGroups"] = new JArray(userGroup), ["limitEquips"] = true, ["equips"] = new JArray(),
                    ["mailing"] = new JObject { ["email"] = "operator@example.org", ["useSystem"] = true }
                };
                var save = JObject.Parse(await (await http.PostAsync("User/SaveUser", new StringContent(user.ToString(), Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync());
                Assert.True(save["error"] == null || save["error"].Type == JTokenType.Null, save.ToString());

                var saved = JObject.Parse(await http.GetStringAsync($"User/GetUser?id={save["data"]["id"]}"));

                Assert.Equal("operator@example.org", (string)saved["mailing"]["email"]);
                Assert.Equal(new[] { userGroup }, saved["userGroups"].Values<int>());
                Assert.True((bool)saved["limitEquips"]);
                Assert.Equal(HttpStatusCode.OK, (await http.PostAsync("Account/Logout", null)).StatusCode);
            }

            await using var operatorHub = await SignInAsync("operator", "Oper-2026x");
        }

        [Fact]
        public async Task WrongPasswordIsRefused()
        {
            StartWebService();

            var login = await http.PostAsync("Account/Login", new StringContent("{\"user\":\"admin\",\"password\":\"wrong\"}", Encoding.UTF8, "application/json"));

            Assert.Equal(HttpStatusCode.Forbidden, login.StatusCode);
            Assert.Equal("auth-failed", string.Join("", login.Headers.GetValues("X-VSP-Error")));
        }

        /// <summary>
        /// Cookie sign-in as AccountController makes it, then the hub connection that opens the user's
        /// client to the application service (it answers "authentificated" when the client is open).
        /// </summary>
        private async Task<HubConnection> SignInAsync(string user, string password)
        {
            var login = await http.PostAsync("Account/Login", new StringContent(new JObject { ["user"] = user, ["password"] = password }.ToString(), Encoding.UTF8, "application/json"));
            Assert.Equal(HttpStatusCode.OK, login.StatusCode);

            var hub = new HubConnectionBuilder().WithUrl(new Uri(http.BaseAddress, "serviceHub"), o => o.Cookies = cookies).Build();
            var authenticated = new TaskCompletionSource<bool>();
            var answer = new TaskCompletionSource<string>();
            hub.On<bool>("authentificated", ok => authenticated.TrySetResult(ok));
            hub.On<string>("login", text => answer.TrySetResult(text));
            await hub.StartAsync();
            Assert.True(await authenticated.Task.WaitAsync(TimeSpan.FromSeconds(60)), await answer.Task.WaitAsync(TimeSpan.FromSeconds(60)));
            return hub;
        }

        private void Seed(Action<UnitOfWork> fill)
        {
            using var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true);
            using var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider);
            using var uow = new UnitOfWork(dataLayer);
            fill(uow);
        }
    }
}
