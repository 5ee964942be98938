using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using Xunit;

namespace ObvaTo.Forms.Tests
{
    /// <summary>The measure point dialog (VspFormMeasureScheme) as the object tree opens it to add a point to an object.</summary>
    [Collection("Client")]
    public class MeasureSchemeTests : IClassFixture<ClientEnvironment>
    {
        /// <summary>
        /// A new point of an object on the shipped connection scheme, with the device of the object chosen: the
        /// parameters page takes the device's parameters for the scheme's, and the saved point holds the device and
        /// its archive parameter of the consumed heat.
        /// </summary>
        [Fact]
        public void NewMeasurePointIsBoundToTheDeviceOfItsObject()
        {
            DbNode node;
            int nodeEquipId;
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                SchemeInfo.Load(FileStore.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "install", "Schemes", "SO.sch"))).Save(FileStore.FromDatabase(new DbScheme(uow)));
                var group = new DbGroupConnection(uow) { Name = "ТСРВ-024М", SystemNodeId = uow.Query<DbSystemNode>().First(), IsAlone = true, Type = (int)ConnectionTypeEnum.ComPort_RS232 };
                var equip = new DbEquip(uow) { Name = "ТСРВ-024М", SerialNumber = "1", EquipTypeId = uow.Query<DbEquipType>().Single(t => t.Code == (int)EquipTypeCodeEnum.TSRV_024M), GroupConnectionId = group };
                node = new DbNode(uow) { Name = "Объект", Type = (int)NodeTypeEnum.Ordinary };
                var nodeEquip = new DbNodeEquip(uow) { NodeId = node, EquipId = equip };
                uow.CommitChanges();
                nodeEquipId = nodeEquip.Id;
            }

            Exception error = null;
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            try
            {
                VspFormManager.OpenForm<VspFormMeasureScheme>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.New, out CreateFormResult<VspFormMeasureScheme> dialog, node);
                Application.DoEvents();
                var form = dialog.Form;
                Field<TextEdit>(form, "textName").Text = "Точка";
                foreach (var combo in new[] { Field<ImageComboBoxEdit>(form, "comboScheme"), Field<ImageComboBoxEdit>(form, "comboNodeEquip") })
                    combo.EditValue = combo.Properties.Items.Cast<DevExpress.XtraEditors.Controls.ImageComboBoxItem>().Last().Value;
                ((SimpleButton)typeof(VspFormDialog).GetProperty("ButOk", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).PerformClick();
                Application.DoEvents();
                Assert.Null(error);
            }
            finally
            {
                VspFormManager.CatchError -= handler;
            }

            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var point = uow.Query<DbMeasureScheme>().Single(it => it.NodeId.Id == node.Id);
                var heat = uow.Query<DbMeasureSchemeParam>().Single(p => p.MeasureSchemeId.Id == point.Id && p.SchemeChannelId == null && p.CommonParam == (int)CommonParamEnum.ThermalEnergyConsumedSO);
                Assert.Equal((nodeEquipId, "Wтс1"), (point.NodeEquipId?.Id ?? 0, heat.ArchiveMeasureParam));
            }
        }

        /// <summary>
        /// A user of the "user" group granted the stored rights to view and edit measure points, but not the right to
        /// edit an object's equipment (held by admins and moderators alone), opens a point's card: its sensor list,
        /// loaded as the sensor cell's popup loads it, offers no "Добавить существующее оборудование", as it offers no
        /// "Добавить новое оборудование".
        /// </summary>
        [Fact]
        public void SensorListOffersNoAddingOfEquipmentToAUserWithoutTheRight()
        {
            DbNode node;
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                node = new DbNode(uow) { Name = "Объект", Type = (int)NodeTypeEnum.Ordinary };
                var user = new DbUser(uow) { Name = "operator", Enabled = true, Password = CryptHelper.GetHashFromString("Oper-2026x") };
                new DbUserGroupItem(uow) { UserId = user, UserGroupId = uow.Query<DbUserGroup>().Single(g => g.Code == (int)UserGroupEnum.User) };
                uow.CommitChanges();
                var rights = UserPropertiesRights.FromDb(uow, user);
                rights.Rights[UserRightEnum.MeasureScheme] = rights.Rights[UserRightEnum.MeasureSchemeEdit] = true;
                rights.Save(uow);
                uow.CommitChanges();
            }
            var admin = VspClient.Default.ConnectionInfo;
            SignIn(new VspClientConnectionSettings { Address = admin.Address, Port = admin.Port, ConnectTimeOut = admin.ConnectTimeOut, User = "operator", Password = CryptHelper.GetHashFromString("Oper-2026x") });
            try
            {
                VspFormManager.OpenForm<VspFormMeasureScheme>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.New, out CreateFormResult<VspFormMeasureScheme> dialog, node);
                using (var form = dialog.Form)
                {
                    Application.DoEvents();
                    var editor = Field<VspPopupContainerEditRepositoryItem>(Field<VspDataControlMeasureSchemeParam>(form, "paramsControl"), "msParamNodeEquipsEditor");
                    var sensors = ((VspPopupContainerControl)editor.PopupControl).DataControl;
                    sensors.LoadData();
                    var addExisting = (DevExpress.XtraBars.BarButtonItem)typeof(VspDbNodeEquipsControl).GetProperty("BarItemNewAdd", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sensors);
                    Assert.Equal(DevExpress.XtraBars.BarItemVisibility.Never, addExisting.Visibility);
                    form.Close();
                }
            }
            finally
            {
                SignIn(admin);
            }
        }

        /// <summary>Signs the shared client in anew, as the client program does after "Сменить пользователя".</summary>
        private static void SignIn(VspClientConnectionSettings settings)
        {
            StatusInfo.Default.Dispose();
            VspClient.Default.Dispose();
            Assert.Null(VspClient.Default.Connect(settings, System.Threading.CancellationToken.None, true).Error);
            StatusInfo.Default.Init(System.Threading.CancellationToken.None, true);
        }

        /// <summary>
        /// The measure point's report list adds a report through its dialog (VspFormMeasureSchemeReport), which offers the
        /// shipped parameters sheet of a measure point for a point on the shipped scheme bound to a TSRV-024M device.
        /// </summary>
        [Fact]
        public void MeasurePointReportDialogOffersTheShippedMeasurePointForm()
        {
            int reportId;
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var report = new DbReport(uow);
                ReportInfo.Load(FileStore.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "install", "Reports", "MeasureScheme.vspr"))).Save(FileStore.FromDatabase(report));
                uow.CommitChanges();
                reportId = report.Id;
            }
            var schemeInfo = SchemeInfo.Load(FileStore.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "install", "Schemes", "SO.sch")));
            VspFormManager.OpenForm<VspFormMeasureSchemeReport>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.New, out CreateFormResult<VspFormMeasureSchemeReport> dialog,
                new System.Collections.Generic.List<ObvaTo.Forms.MeasureSchemeReport.WrapMeasureSchemeReport>(), schemeInfo, EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.TSRV_024M));
            using (var form = dialog.Form)
            {
                Application.DoEvents();
                Assert.Contains(reportId, Field<VspDataControlReportsGrid>(form, "reportsControl").GetVisibleObjects().OfType<DbReport>().Select(r => r.Id));
                form.Close();
            }
        }

        /// <summary>
        /// The daily temperature graph analysis of measure points groups its table by the option picked in its
        /// "Группировка:" radio group: "по точке учета" groups by the point, "по дате" by the date, "выкл." not at all.
        /// </summary>
        [Fact]
        public void DailyTemperatureGraphTableIsGroupedByThePickedOption()
        {
            VspFormManager.OpenForm<VspFormAnalysisDailyTemperatureGraphs>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.New, out CreateFormResult<VspFormAnalysisDailyTemperatureGraphs> analysis,
                new VspSelectedData(new DbMeasureScheme[0]));
            using (var form = analysis.Form)
            {
                Application.DoEvents();
                var groupBy = Field<DevExpress.XtraBars.BarEditItem>(form, "barGroupByItem");
                var gridView = Field<DevExpress.XtraGrid.Views.Grid.GridView>(form, "gridView");
                string[] Grouped() => gridView.Columns.Where(c => c.GroupIndex >= 0).Select(c => c.FieldName).ToArray();

                groupBy.EditValue = 1;
                Assert.Equal(new[] { TemperatureGraphAnalysisRowByDateAndMeasureScheme.MeasureSchemeProperty.Name }, Grouped());
                groupBy.EditValue = 2;
                Assert.Equal(new[] { TemperatureGraphAnalysisRowByDate.TimeProperty.Name }, Grouped());
                groupBy.EditValue = 3;
                Assert.Empty(Grouped());
                form.Close();
            }
        }

        /// <summary>
        /// The counters of a point with a daily archive statistic (of days after the end date, so no archive is read)
        /// are refreshed after the user clears the end date: the point's row is listed with no reading date.
        /// </summary>
        [Fact]
        public void PointCountersRefreshWithTheEndDateCleared()
        {
            int pointId;
            using (var uow = VspClient.Default.CreateUnitOfWork(false))
            {
                var scheme = new DbScheme(uow);
                new SchemeInfo(SchemeSystemTypeEnum.SO, null) { Name = "Счетчики" }.Save(FileStore.FromDatabase(scheme));
                var point = new DbMeasureScheme(uow) { Name = "Ввод", NodeId = new DbNode(uow) { Name = "Котельная" }, SchemeId = scheme, TimeStart = new DateTime(2026, 1, 1) };
                uow.CommitChanges();
                var day = ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day];
                var statistic = new MeasureSchemeTableStatistic(new MeasureSchemeTableStatistic.Key(point.Id, ArchiveTypeEnum.Day), DateTimeOffset.Now, day);
                statistic.Intervals.Add(new ArchiveTimeStampIntervalEx(new ArchiveTimeStamp(day, new DateTime(2060, 1, 1)), new ArchiveTimeStamp(day, new DateTime(2060, 1, 10)), true, 0));
                statistic.SaveToMeasureSchemeProperty(uow, point);
                uow.CommitChanges();
                pointId = point.Id;
            }
            // The client's cache learns of the point from the service's data event.
            DbMeasureScheme[] points = new DbMeasureScheme[0];
            var until = DateTime.UtcNow.AddSeconds(20);
            while (points.Length == 0 && DateTime.UtcNow < until)
            {
                using (var check = VspClient.Default.CreateUnitOfWork(true))
                    points = check.Query<DbMeasureScheme>().Where(it => it.Id == pointId).ToArray();
                Application.DoEvents();
            }

            Exception error = null;
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            try
            {
                VspFormManager.OpenForm<VspFormMeasureSchemeCounters>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Default, out CreateFormResult<VspFormMeasureSchemeCounters> counters, new object[] { points });
                Assert.Null(error);
                using (var form = counters.Form)
                {
                    Application.DoEvents();
                    Field<DevExpress.XtraBars.BarEditItem>(form, "barItemDateEnd").EditValue = null;
                    Field<DevExpress.XtraBars.BarButtonItem>(form, "barItemRefresh").PerformClick();
                    Application.DoEvents();
                    Assert.Null(error);
                    var table = Field<System.Data.DataTable>(form, "table");
                    Assert.Equal(1, table.Rows.Count);
                    form.Close();
                }
            }
            finally
            {
                VspFormManager.CatchError -= handler;
            }
        }

        private static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }
}
