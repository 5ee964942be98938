using System;
using System.Threading;
using ObvaTo.Tests.AppService;
using Xunit;

namespace ObvaTo.Tests.OpcService
{
    public class OpcServiceTests
    {
        /// <summary>
        /// The OPC service program starts, opens the database and starts its OPC server, whose node manager
        /// builds the node tree of the system nodes, group connections and equipment from the database.
        /// </summary>
        [Fact]
        public void StartsAndBuildsNodeTreeFromDatabase()
        {
            using var env = new ServiceTestEnvironment();
            env.StartService("ObvaTo.Services.OpcService", env.OpcServicePort, logLevel: (int)VspLogMessageTypeEnum.Debug);

            var until = DateTime.UtcNow.AddSeconds(60);
            while (!env.Output("ObvaTo.Services.OpcService").Contains("VspNodeManager: Load nodes completed") && DateTime.UtcNow < until)
                Thread.Sleep(500);
            Assert.Contains("VspNodeManager: Load nodes completed", env.Output("ObvaTo.Services.OpcService"));
        }
    }
}
