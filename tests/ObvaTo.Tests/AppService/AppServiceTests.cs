using System.Threading;
using ObvaTo.Data;
using ObvaTo.Services;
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
    }
}
