using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Extension.Itb;
using ObvaTo.Tests.AppService;
using Xunit;

namespace ObvaTo.Tests.ExtensionService
{
    public class ExtensionServiceTests
    {
        /// <summary>
        /// The extension service program starts its SOAP host; 017's WCF client, signed in as admin, asks it for
        /// the measuring points and gets the one point the database holds.
        /// </summary>
        [Fact]
        public void AnswersMeasurePointListOverSoap()
        {
            using var env = new ServiceTestEnvironment();
            int schemeId;
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true))
            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (var uow = new UnitOfWork(dataLayer))
            {
                var measureScheme = new DbMeasureScheme(uow) { Name = "Точка учета", SchemeId = new DbScheme(uow) { Name = "Схема", Guid = System.Guid.NewGuid().ToString() }, NodeId = new DbNode(uow) { Name = "Объект" } };
                uow.CommitChanges();
                schemeId = measureScheme.Id;
            }

            var port = ItbConfiguration.Default.Port;
            env.StartService("ObvaTo.Services.ExtensionService", port);
            using var client = new ExtentionWcfClient($"http://127.0.0.1:{port}/DataAccess");
            var answer = client.MeasurePointListGet(new AllMeasurePointRequest { Login = "admin", Password = ServiceTestEnvironment.AdminPassword }.ToString());

            var response = AllMeasurePointResponse.Parse(answer);
            Assert.Equal(new[] { schemeId }, response.MeteringPoints.Select(c => c.Key.MeteringPointCode));
        }

        /// <summary>
        /// An error answer of the extension service, read back with the library's parser, keeps its text.
        /// </summary>
        [Fact]
        public void AnErrorAnswerKeepsItsText()
        {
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
            request.MeteringPoints.Add(new MeteringPoint { Key = new MeteringPointKey { MeteringPointCode = 5, FactoryNumber = "1234", HouseCode = 7 }, ArchiveType = "3600", ResourceCode = 2 });

            var back = StatisticRequest.Parse(request.ToString());

            Assert.Equal(2, back.MeteringPoints.Single().ResourceCode);
        }
    }
}
