using System;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Guardant;
using ObvaTo.Services;
using ObvaTo.Tests.AppService;
using Xunit;

namespace ObvaTo.Tests.TransportService
{
    public class TransportServiceLicenceTests
    {
        /// <summary>
        /// The transport service of the licence node starts, writes the machine id and the licence token,
        /// and serves the licence to a node that sends the token read from the database: with no dongle
        /// and no licence file it is the unlicensed state (only free device types).
        /// </summary>
        [Fact]
        public void WithoutDongleAndLicenceFileTheServiceRunsUnlicensed()
        {
            using var env = new ServiceTestEnvironment(licenceHolder: true);
            env.StartService("ObvaTo.Services.TransportService", env.TransportServicePort);

            string token = null;
            var until = DateTime.UtcNow.AddSeconds(60);
            while (DateTime.UtcNow < until && (token == null || env.Database.Scalar("SELECT COUNT(*) FROM \"SystemProperty\" WHERE \"Name\" = 'Machine.Id'") is not 1L))
            {
                Thread.Sleep(500);
                using var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true);
                using var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider);
                using var uow = new UnitOfWork(dataLayer);
                token = VspLicense.LoadToken(uow);
            }
            Assert.NotNull(token);

            VspLicense license;
            using (var client = new VspServiceClientCallback())
            {
                client.Open(new Uri($"http://127.0.0.1:{env.TransportServicePort}"), CancellationToken.None, TimeSpan.FromSeconds(10));
                license = VspLicense.LoadFromService(client, new VspMessageEndPoint(VspMessageEndPointTypeEnum.AppService, env.SystemNodeId),
                    new VspMessageEndPoint(VspMessageEndPointTypeEnum.TransportService, env.SystemNodeId), token, CancellationToken.None);
            }

            // The holder took the token and sent its own licence: the state of a local read that found no
            // licence, not the error of a refused request.
            Assert.Equal(VspLicense.FailReadLocal, license.StateMessage);
            Assert.Equal(VspLicenseStateEnum.None, license.State);
            Assert.False(license.ExistAnyDongle);
            Assert.True(license.IsAllowedEquipType(EquipTypeCodeEnum.APS79, default(ConnectionTypeEnum)));
            Assert.False(license.IsAllowedEquipType(EquipTypeCodeEnum.SPT961, default(ConnectionTypeEnum)));
        }
    }
}
