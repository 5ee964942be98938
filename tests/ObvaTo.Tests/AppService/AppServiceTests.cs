using System;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using Xunit;

namespace ObvaTo.Tests.AppService
{
    public class AppServiceTests
    {
        /// <summary>
        /// The application service program starts on its port; the client signs in over gRPC, reads the
        /// user's rights through its XPO data layer (the data store calls the service answers) and asks
        /// the service for the data event.
        /// </summary>
        [Fact]
        public void ClientSignsInAndGetsAnswersOverGrpc()
        {
            using var env = new ServiceTestEnvironment();
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);

            using var client = env.ConnectClient();

            Assert.True(client.IsOpened);
            Assert.Equal(env.SystemNodeId, client.SystemNodeId);
            var response = client.ProcessMessage<VspContentDataEventResponse>(false, new VspContentDataEventRequest(), CancellationToken.None);
            Assert.NotNull(response.DataEvent);
            Assert.True(client.Ping(CancellationToken.None));
        }

        /// <summary>A sign-in with a wrong password is refused with the product's message for wrong credentials.</summary>
        [Fact]
        public void WrongPasswordIsAnsweredWithTheProductsMessage()
        {
            using var env = new ServiceTestEnvironment();
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            var settings = new VspClientConnectionSettings { Address = "127.0.0.1", Port = env.AppServicePort, ConnectTimeOut = 10, User = "admin", Password = CryptHelper.GetHashFromString("wrong") };

            using var client = new VspClient(new CachedTableCollection(), VspClient.DefaultDataLayerType);
            string message = null;
            for (var until = DateTime.UtcNow.AddSeconds(60); DateTime.UtcNow < until && message?.Contains("Учетные данные") != true; Thread.Sleep(500))
                message = client.Connect(settings, CancellationToken.None).Error?.Message;
            Assert.Equal("Не удалось выполнить вход.\r\nУчетные данные указаны неверно", message);
        }
    }
}
