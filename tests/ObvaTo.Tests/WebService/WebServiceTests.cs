using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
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

            var login = await http.PostAsync("Account/Login", new StringContent($"{{\"user\":\"admin\",\"password\":\"{ServiceTestEnvironment.AdminPassword}\"}}", Encoding.UTF8, "application/json"));
            Assert.Equal(HttpStatusCode.OK, login.StatusCode);

            var hub = new HubConnectionBuilder().WithUrl(new Uri(http.BaseAddress, "serviceHub"), o => o.Cookies = cookies).Build();
            var authenticated = new TaskCompletionSource<bool>();
            hub.On<bool>("authentificated", ok => authenticated.TrySetResult(ok));
            await hub.StartAsync();
            try
            {
                Assert.True(await authenticated.Task.WaitAsync(TimeSpan.FromSeconds(60)));

                var node = await http.GetStringAsync($"SystemNode/SystemNode?id={env.SystemNodeId}");

                Assert.Contains("\"test\"", node);
            }
            finally
            {
                await hub.DisposeAsync();
            }
        }

        [Fact]
        public async Task WrongPasswordIsRefused()
        {
            StartWebService();

            var login = await http.PostAsync("Account/Login", new StringContent("{\"user\":\"admin\",\"password\":\"wrong\"}", Encoding.UTF8, "application/json"));

            Assert.Equal(HttpStatusCode.Forbidden, login.StatusCode);
            Assert.Equal("auth-failed", string.Join("", login.Headers.GetValues("X-VSP-Error")));
        }
    }
}
