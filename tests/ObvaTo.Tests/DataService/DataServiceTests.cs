/*
 * Starts the data service program against a seeded test database and waits for its task loop to
 * write the equipment statistic. The database is seeded through its own XPO unit of work before
 * the service starts, so the group and the device are already there when the service first runs.
 * The test then polls the EquipProperty table directly with SQL.
 */
using System;
using System.Linq;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Tests.AppService;
using Xunit;

namespace ObvaTo.Tests.DataService
{
    public class DataServiceTests
    {
        /// <summary>
        /// The data service program starts, opens the database and runs its task loop: the table statistic task
        /// collects the current-values statistic of this node's equipment and stores it as an equipment property.
        /// </summary>
        [Fact]
        public void TaskLoopStoresEquipmentStatistic()
        {
            using var env = new ServiceTestEnvironment();
            int equipId;
            // The environment's database already has its schema, so the provider is opened without
            // creating one.
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true))
            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (var uow = new UnitOfWork(dataLayer))
            {
                // The group is tied to the environment's system node, which makes the device part
                // of this node's equipment.
                var group = new DbGroupConnection(uow) { Name = "Группа", SystemNodeId = uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId), Type = (int)ConnectionTypeEnum.ComPort_RS232 };
                var equip = new DbEquip(uow) { Name = "Прибор", SerialNumber = "1", EquipTypeId = new DbEquipType(uow) { Name = "АПС-79", Code = (int)EquipTypeCodeEnum.APS79, Guid = Guid.NewGuid().ToString("D") }, GroupConnectionId = group };
                uow.CommitChanges();
                equipId = equip.Id;
            }

            env.StartService("ObvaTo.Services.DataService", env.DataServicePort);

            var sql = "select count(*) from \"EquipProperty\" where \"EquipId\" = $1 and \"Name\" like 'PollDataCurrentStatistic.%'";
            // The test polls every half second for up to 60 seconds, then checks once more, so a
            // timeout surfaces as a failed assert.
            var until = DateTime.UtcNow.AddSeconds(60);
            while (Convert.ToInt32(env.Database.Scalar(sql, equipId)) == 0 && DateTime.UtcNow < until)
                Thread.Sleep(500);
            Assert.True(Convert.ToInt32(env.Database.Scalar(sql, equipId)) > 0);
        }
    }
}
