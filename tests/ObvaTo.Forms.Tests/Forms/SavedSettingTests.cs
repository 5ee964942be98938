/*
 * Checks that settings made in the client's screens persist. Each test opens a form through
 * VspFormManager and fills or resizes its controls, reaching them as private fields by reflection.
 * It then accepts or closes the form and checks the value, either by opening the same screen again
 * or by reading it back through a new unit of work. Open turns any creation error raised through
 * CatchError into a failed test. The "Client" collection keeps these tests from running in
 * parallel with the other tests in that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using Xunit;

namespace ObvaTo.Forms.Tests
{
    /// <summary>A setting entered in its screen over the signed-in client, saved, and shown again by the same screen.</summary>
    [Collection("Client")]
    public class SavedSettingTests : IClassFixture<ClientEnvironment>
    {
        /// <summary>
        /// Looks the field up on the form's runtime type, so a private field declared only on a
        /// base class is not found. A missing name makes GetField return null, and GetValue then
        /// throws.
        /// </summary>
        private static T Control<T>(Form form, string name) => (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary>
        /// The form is made standalone for the given reason and objects. It is shown and the
        /// message queue is pumped before it is returned, so the test works on a form that has
        /// already loaded.
        /// </summary>
        private static T Open<T>(VspFormReasonTypeEnum reason, params object[] objects) where T : VspForm, new()
        {
            Exception error = null;
            // CatchError reports failures instead of throwing, so the handler records the last
            // error seen during creation.
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            try
            {
                var result = VspFormManager.CreateForm<T>(null, VspFormShowTypeEnum.Alone, reason, objects);
                // Asserting before Show means a form that failed to build is never displayed.
                Assert.Null(error);
                result.Form.Show();
                Application.DoEvents();
                return result.Form;
            }
            finally
            {
                // Unsubscribing in finally matters because CatchError is static. A failed assert
                // would otherwise leave the handler attached, and it would capture errors from
                // later tests.
                VspFormManager.CatchError -= handler;
            }
        }

        [Fact]
        public void CustomPropertySavedInItsScreenOpensAgain()
        {
            using (var form = Open<VspFormCustomProperty>(VspFormReasonTypeEnum.New))
            {
                Control<TextEdit>(form, "textName").Text = "Номер договора";
                Control<TextEdit>(form, "textCode").Text = "CONTRACT";
                Control<ImageComboBoxEdit>(form, "comboDataType").EditValue = CustomPropertyTypeEnum.Integer;
                Control<CheckEdit>(form, "checkEquip").Checked = true;
                Control<SimpleButton>(form, "butOk").PerformClick();
                // A form still visible here means OK did not accept the input.
                Assert.False(form.Visible);
            }

            // Single needs exactly one stored property with code "CONTRACT". The row written by
            // the first form is found by that code.
            using (var session = VspClient.Default.CreateUnitOfWork(false))
            using (var form = Open<VspFormCustomProperty>(VspFormReasonTypeEnum.Modify, session.Query<DbCustomProperty>().Single(p => p.Code == "CONTRACT")))
            {
                Assert.Equal("Номер договора", Control<TextEdit>(form, "textName").Text);
                Assert.Equal(CustomPropertyTypeEnum.Integer, Control<ImageComboBoxEdit>(form, "comboDataType").EditValue);
                Assert.True(Control<CheckEdit>(form, "checkEquip").Checked);
                // checkMeasureScheme was never touched, so it must load unchecked, showing that
                // checkEquip was stored on its own.
                Assert.False(Control<CheckEdit>(form, "checkMeasureScheme").Checked);
                form.Close();
            }
        }

        /// <summary>
        /// "Шаблоны имен файлов отчетов" → add: the report type list offers each kind once, and the kind chosen by its
        /// name is the one saved with the template.
        /// </summary>
        [Fact]
        public void ReportFileNameTemplateListsEachReportTypeOnce()
        {
            using (var form = Open<VspFormReportFileNameTemplate>(VspFormReasonTypeEnum.New))
            {
                var comboReportType = Control<ImageComboBoxEdit>(form, "comboReportType");
                // Assert.Single with a predicate makes the "listed once" check: zero or two items
                // with this description fail. It also returns the item to select.
                var sheet = Assert.Single(comboReportType.Properties.Items.Cast<ImageComboBoxItem>(), i => i.Description == "Ведомость параметров");
                Control<TextEdit>(form, "textName").Text = "Ведомости по дням";
                comboReportType.SelectedItem = sheet;
                // Uses whichever button the form designates as AcceptButton rather than a named
                // one.
                form.AcceptButton.PerformClick();
                Assert.False(form.Visible);
            }

            using (var session = VspClient.Default.CreateUnitOfWork(false))
                Assert.Equal((int)ReportTypeEnum.ParametersSheet, session.Query<DbReportFileNameTemplate>().Single(t => t.Name == "Ведомости по дням").ReportType);
        }

        /// <summary>
        /// A column of the devices list widened by the user is as wide when the list opens again (the window keeps its
        /// grid's layout in the user's window configuration file).
        /// </summary>
        [Fact]
        public void DeviceListOpensWithTheColumnWidthSet()
        {
            // The grid layout goes to a file under the user's path, so that folder must exist
            // before the first close.
            VspFormCommonHelper.CreateUserPathIfDontExist();
            DbEquip[] equips;
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                // The device needs a group connection with a system node. Its type is looked up by
                // code, and Single fails unless exactly one catalogue row has that code.
                var group = new DbGroupConnection(uow) { Name = "Список приборов", SystemNodeId = uow.Query<DbSystemNode>().First(), IsAlone = true, Type = (int)ConnectionTypeEnum.ComPort_RS232 };
                equips = new[] { new DbEquip(uow) { Name = "Список приборов", SerialNumber = "1", EquipTypeId = uow.Query<DbEquipType>().Single(t => t.Code == (int)EquipTypeCodeEnum.TSRV_024M), GroupConnectionId = group } };
                uow.CommitChanges();
            }
            int width;
            // A DbEquip[] converts to object[] by array covariance, so without the cast it would
            // itself become the params array. The cast passes the array as a single argument.
            using (var form = Open<VspFormEquipList>(VspFormReasonTypeEnum.Default, (object)equips))
            {
                var column = Control<DevExpress.XtraGrid.Columns.GridColumn>(form, "colNode");
                Assert.True(column.Visible);
                // Adding 57 gives a width that differs from the default, for example 100 becomes
                // 157. A reopened list that ignored the saved layout would then fail the check.
                column.Width = width = column.Width + 57;
                form.Close();
            }

            using (var form = Open<VspFormEquipList>(VspFormReasonTypeEnum.Default, (object)equips))
            {
                // Passes only if closing the first list stored the width the second list loads.
                Assert.Equal(width, Control<DevExpress.XtraGrid.Columns.GridColumn>(form, "colNode").Width);
                form.Close();
            }
        }

        /// <summary>
        /// The name column of a user's rights tree widened by the user is as wide when the user's card opens again.
        /// </summary>
        [Fact]
        public void UserRightsTreeOpensWithTheColumnWidthSet()
        {
            VspFormCommonHelper.CreateUserPathIfDontExist();
            int userId;
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var user = new DbUser(uow) { Name = "Оператор прав", Enabled = true };
                uow.CommitChanges();
                // The id is read after CommitChanges, so the later sessions can load the stored
                // user by key.
                userId = user.Id;
            }
            int width;
            // Both cards load the user through this one session, so the only thing that differs
            // between the two opens is the saved layout.
            using (var session = VspClient.Default.CreateUnitOfWork(false))
            {
                using (var form = Open<VspFormUser>(VspFormReasonTypeEnum.Modify, session.GetObjectByKey<DbUser>(userId)))
                {
                    var column = Control<VspTreeUserRights>(form, "userRightsControl").ColumnName;
                    Assert.True(column.Visible);
                    column.Width = width = column.Width + 57;
                    form.Close();
                }

                using (var form = Open<VspFormUser>(VspFormReasonTypeEnum.Modify, session.GetObjectByKey<DbUser>(userId)))
                {
                    Assert.Equal(width, Control<VspTreeUserRights>(form, "userRightsControl").ColumnName.Width);
                    form.Close();
                }
            }
        }

        /// <summary>
        /// A user's card saved with "ОК" and nothing changed keeps the user's view settings: the web "Информация" lists,
        /// kept while that tab is off, and the times of day of the telemetry view interval.
        /// </summary>
        [Fact]
        public void UserCardSavedUnchangedKeepsItsViewSettings()
        {
            // Both ends have non-zero times of day, so a save that kept only the dates would
            // change them.
            var start = new DateTime(2024, 3, 1, 10, 30, 0);
            var end = new DateTime(2024, 3, 5, 18, 15, 0);
            int userId, listId;
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var list = new DbEquipList(uow) { Name = "Котельные" };
                var user = new DbUser(uow) { Name = "Диспетчер котельных", Enabled = true };
                uow.CommitChanges();
                userId = user.Id;
                listId = list.Id;
                var web = UserPropertiesViewWeb.FromDb(uow, user);
                // Info is off while a list id is set, which is the case where the lists must
                // survive the save.
                web.ViewWeb = new ViewWebProperties { Info = false, Equips = true, InfoEquipListIds = new List<int> { listId } };
                web.Save(uow);
                var view = UserPropertiesViewPollDataInfo.FromDb(uow, user);
                view.PollDataInfoView = new PollDataInfoViewProperties(new PollDataTimeInterval(start, end));
                view.Save(uow);
                // A second commit stores the view settings written after the user got its id.
                uow.CommitChanges();
            }

            using (var boxes = new Adapters.ModemSetupTests.MessageBoxes())
            using (var session = VspClient.Default.CreateUnitOfWork(false))
            using (var form = Open<VspFormUser>(VspFormReasonTypeEnum.Modify, session.GetObjectByKey<DbUser>(userId)))
            {
                Control<SimpleButton>(form, "butOk").PerformClick();
                // OK on an unchanged card must not raise any message box that MessageBoxes
                // records.
                Assert.Empty(boxes.Texts);
                Assert.False(form.Visible);
            }

            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var user = uow.GetObjectByKey<DbUser>(userId);
                Assert.Equal(new[] { listId }, UserPropertiesViewWeb.FromDb(uow, user).ViewWeb.InfoEquipListIds);
                // IsType also fails if the depth came back as some other kind of depth instead of
                // an interval.
                var depth = Assert.IsType<PollDataTimeInterval>(UserPropertiesViewPollDataInfo.FromDb(uow, user).PollDataInfoView.Depth);
                Assert.Equal(start, depth.TimeStart);
                Assert.Equal(end, depth.TimeEnd);
            }
        }
    }
}
