using System;
using System.IO;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.XtraReports.UI;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Tests.AppService;
using Xunit;

namespace ObvaTo.Tests.DataService
{
    public class ReportTests
    {
        /// <summary>
        /// The data service program of the common tasks node runs its report task over the test's data: an active task
        /// that stores the day reports of every device, and a device with its day report. The task makes reports only
        /// under a licence with an active subscription; the service has no licence, so it makes no report file.
        /// </summary>
        [Fact]
        public void ReportTaskMakesNoReportWithoutSubscription()
        {
            using var env = new ServiceTestEnvironment();
            int equipId;
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true))
            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (var uow = new UnitOfWork(dataLayer))
            {
                var group = new DbGroupConnection(uow) { Name = "Группа", SystemNodeId = uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId), Type = (int)ConnectionTypeEnum.ComPort_RS232 };
                var equip = new DbEquip(uow) { Name = "Прибор", SerialNumber = "1", EquipTypeId = new DbEquipType(uow) { Name = "АПС-79", Code = (int)EquipTypeCodeEnum.APS79, Guid = Guid.NewGuid().ToString("D") }, GroupConnectionId = group };
                var dbReport = new DbReport(uow);
                var template = new MemoryStream();
                new XtraReport().SaveLayoutToXml(template);
                var reportInfo = ReportInfo.Create();
                reportInfo.Name = "Ведомость";
                reportInfo.ReportType = ReportTypeEnum.ParametersSheet;
                reportInfo.ReportObjectType = ReportObjectTypeEnum.Equip;
                reportInfo.DataSource = ReportDataSourceEnum.Day;
                reportInfo.ReportItems.Add(new ReportItemInfo(EquipTypeCodeEnum.APS79));
                reportInfo.Template = template;
                reportInfo.Save(FileStore.FromDatabase(dbReport));
                new DbEquipReport(uow) { EquipId = equip, ReportId = dbReport, DataSource = (int)ReportDataSourceEnum.Day };
                new DbReportTask(uow)
                {
                    Name = "Суточные", Active = true, TimeStart = DateTime.Today.AddDays(-7), DataSource = (int)ReportDataSourceEnum.Day,
                    PeriodType = (int)ReportPeriodTypeEnum.Default, SourceEquip = (int)ReportTaskSourceEquip.All,
                    StoreType = (int)ReportTaskStoreTypeEnum.Database, RunType = (int)ReportTaskRunTypeEnum.OnCompleteParamsPeriod,
                };
                var commonProperties = CommonProperties.FromDb(uow);
                commonProperties.CommonTasksSystemNode = env.SystemNodeId;
                commonProperties.ToDb(uow);
                uow.CommitChanges();
                equipId = equip.Id;
            }

            env.StartService("ObvaTo.Services.DataService", env.DataServicePort, logLevel: (int)VspLogMessageTypeEnum.Debug);

            // The service holds its licence once its task loop stores the device's statistic; the report task checks
            // the licence at each pass (again 5 s after a pass that found none loaded yet).
            var sql = "select count(*) from \"EquipProperty\" where \"EquipId\" = $1 and \"Name\" like 'PollDataCurrentStatistic.%'";
            var until = DateTime.UtcNow.AddSeconds(60);
            while (Convert.ToInt32(env.Database.Scalar(sql, equipId)) == 0 && DateTime.UtcNow < until)
                Thread.Sleep(500);
            Thread.Sleep(10_000);
            Assert.Contains("Watch dog service: \"ReportServiceTask\"", env.Output("ObvaTo.Services.DataService"));
            Assert.Equal(0L, env.Database.Scalar("select count(*) from \"ReportFile\""));
        }
    }
}
