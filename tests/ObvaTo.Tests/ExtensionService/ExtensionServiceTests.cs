/*
 * Tests of the extension service. Two tests seed the database of a ServiceTestEnvironment through
 * an XPO unit of work, start the extension service program on the port from
 * ItbConfiguration.Default, and call it over SOAP through ExtentionWcfClient. The other three
 * tests only round-trip a request or response object through its ToString and static Parse, with
 * no service or database. In the SOAP tests the order matters: the seeding unit of work commits
 * and is disposed before the service starts, and the row id it was given is kept in a local for
 * comparison with the answer.
 */
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Extension;
using ObvaTo.Services.Extension.Itb;
using ObvaTo.Tests.AppService;
using Xunit;

namespace ObvaTo.Tests.ExtensionService
{
    /// <summary>
    /// xUnit runs the tests of one class one after another, so the two SOAP tests can both use the
    /// single configured port.
    /// </summary>
    public class ExtensionServiceTests
    {
        /// <summary>
        /// The extension service program starts its SOAP host; ObvaTo.Services' WCF client, signed in as admin, asks it for
        /// the measuring points and gets the one point the database holds.
        /// </summary>
        [Fact]
        public void AnswersMeasurePointListOverSoap()
        {
            // Declared before the client, so the client is disposed first and the environment last
            // when the test ends.
            using var env = new ServiceTestEnvironment();
            int schemeId;
            // SchemaAlreadyExists expects the schema to be in the environment's database already;
            // this block only adds rows.
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true))
            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (var uow = new UnitOfWork(dataLayer))
            {
                // The scheme and node are created inline in the same unit of work and saved
                // together with the measure scheme on commit.
                var measureScheme = new DbMeasureScheme(uow) { Name = "Точка учета", SchemeId = new DbScheme(uow) { Name = "Схема", Guid = System.Guid.NewGuid().ToString() }, NodeId = new DbNode(uow) { Name = "Объект" } };
                uow.CommitChanges();
                // Read after CommitChanges so it holds the key the row was saved with; the service
                // must report it as the point's code.
                schemeId = measureScheme.Id;
            }

            var port = ItbConfiguration.Default.Port;
            // Started only after the seeding block has closed, so the committed rows are there
            // when the service reads them.
            env.StartService("ObvaTo.Services.ExtensionService", port);
            using var client = new ExtentionWcfClient($"http://127.0.0.1:{port}/DataAccess");
            // Request and answer both travel as strings; the request is the admin login with the
            // password the environment sets.
            var answer = client.MeasurePointListGet(new AllMeasurePointRequest { Login = "admin", Password = ServiceTestEnvironment.AdminPassword }.ToString());

            var response = AllMeasurePointResponse.Parse(answer);
            // Passes only if the answer lists exactly one point and its MeteringPointCode equals
            // the measure scheme's id.
            Assert.Equal(new[] { schemeId }, response.MeteringPoints.Select(c => c.Key.MeteringPointCode));
        }

        /// <summary>
        /// An error answer of the extension service, read back with the library's parser, keeps its text.
        /// </summary>
        [Fact]
        public void AnErrorAnswerKeepsItsText()
        {
            // Error code 2 and the text go through ToString and back through Parse.
            var back = ErrorResponse.Parse(new ErrorResponse(2, "Точка учета не доступна пользователю.").ToString());

            Assert.Equal(2, back.ErrorCode);
            Assert.Equal("Точка учета не доступна пользователю.", back.ErrorString);
        }

        /// <summary>
        /// A statistic request, as the service reads it, keeps the resource code of each point (the service echoes it).
        /// </summary>
        [Fact]
        public void AStatisticRequestKeepsTheResourceCodeOfItsPoints()
        {
            var request = new StatisticRequest { Login = "admin", Password = "1" };
            // Only ResourceCode is checked after the round trip; the key values and archive type
            // just fill the point.
            request.MeteringPoints.Add(new MeteringPoint { Key = new MeteringPointKey { MeteringPointCode = 5, FactoryNumber = "1234", HouseCode = 7 }, ArchiveType = "3600", ResourceCode = 2 });

            var back = StatisticRequest.Parse(request.ToString());

            Assert.Equal(2, back.MeteringPoints.Single().ResourceCode);
        }

        /// <summary>
        /// An out-of-service reply, read back with its own parser, is an out-of-service reply again and keeps its points
        /// and their periods.
        /// </summary>
        [Fact]
        public void AnOutOfServiceReplyKeepsItsPeriods()
        {
            var response = new MeasurePointUnserviceabilityResponse();
            response.MeteringPointShutdownList.Add(new MeteringPointTimePeriods<TimePeriod>(new MeteringPointItb { MeteringPointCode = 5, FactoryNumber = "1234", HouseCode = 7 })
            {
                // The collection initializer adds to the Periods list the object already has
                // rather than assigning a new one.
                Periods = { new TimePeriod { Start_period = new System.DateTime(2026, 3, 1, 8, 0, 0), End_period = new System.DateTime(2026, 3, 2, 8, 0, 0) } }
            });

            MeasurePointUnserviceabilityResponse back = MeasurePointUnserviceabilityResponse.Parse(response.ToString());

            // Single fails if the parsed list is empty or has more than one point.
            var point = back.MeteringPointShutdownList.Single();
            Assert.Equal(5, point.MeteringPoint.MeteringPointCode);
            Assert.Equal(new System.DateTime(2026, 3, 1, 8, 0, 0), point.Periods.Single().Start_period);
            Assert.Equal(new System.DateTime(2026, 3, 2, 8, 0, 0), point.Periods.Single().End_period);
        }

        /// <summary>
        /// An update over SOAP gives a measuring point that has no house code one: it is stored as the value of the
        /// house-code property of the point.
        /// </summary>
        [Fact]
        public void UpdateGivesAPointItsFirstHouseCode()
        {
            using var env = new ServiceTestEnvironment();
            int schemeId;
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true))
            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (var uow = new UnitOfWork(dataLayer))
            {
                // The house-code property is added only if the database lacks one with that code,
                // and is marked for measure schemes.
                if (!uow.Query<DbCustomProperty>().Any(c => c.Code == ItbConfiguration.Default.HouseCodeProperty))
                    new DbCustomProperty(uow) { Code = ItbConfiguration.Default.HouseCodeProperty, Name = "Код дома", ObjectTypes = (int)CustomPropertyObjectTypeEnum.MeasureScheme };
                var node = new DbNode(uow) { Name = "Объект" };
                // The group belongs to the environment's own system node; the equipment's serial
                // number 1 is the FactoryNumber the request below names.
                var group = new DbGroupConnection(uow) { Name = "Группа", SystemNodeId = uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId), Type = (int)ConnectionTypeEnum.ComPort_RS232 };
                var equip = new DbEquip(uow) { Name = "Теплосчётчик", SerialNumber = "1", EquipTypeId = new DbEquipType(uow) { Name = "ТСРВ-024М", Code = (int)EquipTypeCodeEnum.TSRV_024M, Guid = System.Guid.NewGuid().ToString("D") }, GroupConnectionId = group };
                // The measure scheme reaches its equipment through a node-equip row and has no
                // house-code value yet.
                var measureScheme = new DbMeasureScheme(uow) { Name = "Точка учета", SchemeId = new DbScheme(uow) { Name = "Схема", Guid = System.Guid.NewGuid().ToString() }, NodeId = node, NodeEquipId = new DbNodeEquip(uow) { NodeId = node, EquipId = equip } };
                uow.CommitChanges();
                schemeId = measureScheme.Id;
            }

            var port = ItbConfiguration.Default.Port;
            env.StartService("ObvaTo.Services.ExtensionService", port);
            using var client = new ExtentionWcfClient($"http://127.0.0.1:{port}/DataAccess");
            // Hand-written XML: the point is named by its id, factory number 1 and house code 0
            // because it has none yet, and the new data asks for house code 77.
            var answer = client.UpdateMeasurePoint($"<UpdateMeasurePointRequest><Login>admin</Login><Password>{ServiceTestEnvironment.AdminPassword}</Password>" +
                $"<UpdateMeasurePointDataRequest MeteringPointCode=\"{schemeId}\" FactoryNumber=\"1\" HouseCode=\"0\"><NewMeasurePointData><HouseCode>77</HouseCode></NewMeasurePointData></UpdateMeasurePointDataRequest></UpdateMeasurePointRequest>");

            // The test expects error code 0 from a successful update.
            Assert.Equal(0, ErrorResponse.Parse(answer).ErrorCode);
            // A new provider and unit of work read the rows the service wrote.
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true))
            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (var uow = new UnitOfWork(dataLayer))
            {
                // Single requires exactly one custom-property row for the scheme: the stored value
                // is the string "77", linked to the configured house-code property.
                var houseCode = uow.Query<DbMeasureSchemeCustomProperty>().Single(c => c.MeasureSchemeId.Id == schemeId);
                Assert.Equal("77", houseCode.Value);
                Assert.Equal(ItbConfiguration.Default.HouseCodeProperty, houseCode.CustomPropertyId?.Code);
            }
        }
    }
}
