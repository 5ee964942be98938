using System;
using System.IO;
using System.Linq;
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
        /// The data service builds a report file the way its report task does (that loop runs only with an
        /// active subscription licence): an equipment's parameter sheet report for a month of day archives is
        /// loaded from the database, filled and saved through the reporting stand-in as a document named after the
        /// equipment.
        /// </summary>
        [Fact]
        public void EquipmentReportIsSavedAsFile()
        {
            using var env = new ServiceTestEnvironment();
            using var database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists), DataLayerTypeEnum.Simple);
            using var session = database.CreateSessionBag<UnitOfWork, UnitOfWork>();
            var equip = new DbEquip(session.SessionSpDef) { Name = "Тепловычислитель", SerialNumber = "1", EquipTypeId = new DbEquipType(session.SessionSpDef) { Name = "СПТ961", Code = (int)EquipTypeCodeEnum.SPT961, Guid = Guid.NewGuid().ToString("D") } };
            var dbReport = new DbReport(session.SessionSpDef);
            var template = new MemoryStream();
            new XtraReport().SaveLayoutToXml(template);
            var reportInfo = ReportInfo.Create();
            reportInfo.Name = "Ведомость";
            reportInfo.ReportType = ReportTypeEnum.ParametersSheet;
            reportInfo.ReportObjectType = ReportObjectTypeEnum.Equip;
            reportInfo.DataSource = ReportDataSourceEnum.Day;
            reportInfo.ReportItems.Add(new ReportItemInfo(EquipTypeCodeEnum.SPT961));
            reportInfo.Template = template;
            reportInfo.Save(FileStore.FromDatabase(dbReport));
            session.SessionSpDef.CommitChanges();

            // as ReportServiceTask builds a file of an equipment's report
            var reportObject = ReportObject.FromDb(equip);
            var reportParameters = new ReportParameters
            {
                DbReportId = dbReport.Id,
                ReportType = ReportTypeEnum.ParametersSheet,
                ReportObject = reportObject,
                ArchiveType = ArchiveTypeEnum.Day,
                PeriodTimeStart = new DateTime(2026, 11, 1),
                PeriodTimeEnd = new DateTime(2026, 12, 1),
                AddEmptyRows = true,
            };
            var loadedInfo = ReportInfo.Load(FileStore.FromDatabase(dbReport));
            var report = XtraReport.FromStream(loadedInfo.Template, true);
            ReportHelper.PrepareReport(true, session, report, ReportHelper.CreateReportDataSet(loadedInfo, reportParameters), loadedInfo, reportParameters, false);
            report.CreateDocument();
            using var file = new MemoryStream();
            report.PrintingSystem.SaveDocument(file);

            Assert.Contains("Тепловычислитель", System.Xml.Linq.XDocument.Load(new MemoryStream(file.ToArray())).Root.Attribute("Name").Value);
        }
    }
}
