/*
 * Shows every report file name template from the database in a grid, one row per template, with
 * its name, report type, object type and whether it is a system one. OnLoadData creates a session
 * once, subscribes it to data events, then rebuilds the table with UpdateData. Afterwards
 * OnUpdateObject and OnRemoveObject keep single rows in step with changes, always through the
 * current Filter. Toolbar actions create, open or delete templates, guarded by the
 * Settings_Reports_Write right. A template with a non-null Code is treated as a system template:
 * outside debug mode it cannot be edited, and opening it offers to create an editable user copy
 * instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    public class VspControlReportFileNameTemplates : VspDataControlGrid
    {
        #region Designer helpers: Columns, BarItems, Containers

        private System.Data.DataColumn colReportType;
        private System.Data.DataColumn colReportObjectType;
        private System.Data.DataColumn colIsSystem;
        /// <summary>
        /// Holds the template's Code; a non-null value is what marks a template as system, both
        /// here and in OnAction.
        /// </summary>
        private System.Data.DataColumn colCode;

        #endregion

        #region Designer auto generating code
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion

        #region Common

        /// <summary>
        /// Конструктор
        /// </summary>
        public VspControlReportFileNameTemplates()
        {
            InitializeComponent();

            // The Object column stores the template instance itself. UpdateObject and RemoveObject
            // pass that instance to Table.Rows.Find, which DataRowCollection matches against the
            // table's primary key.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(DbReportFileNameTemplate), false, true);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);
            colReportType = VspDataHelper.AddColumn(Table, "ReportType", "Тип отчета", typeof(string), false, false);
            colReportObjectType = VspDataHelper.AddColumn(Table, "ReportObjectType", "Тип объекта", typeof(string), false, false);
            colIsSystem = VspDataHelper.AddColumn(Table, "IsSystem", "Системный", typeof(string), false, false);
            colCode = VspDataHelper.AddColumn(Table, "Code", "Код", typeof(int), true, false);

            InternalGridControl.DataSource = Table;

            // The object column only links rows back to templates, so the user never sees it.
            GridView.Columns.Find(ColumnObject).Visible = false;

            var c1 = GridView.Columns.Find(ColumnName);
            c1.MinWidth = 150;
            // Sorting is applied at grid level, so rows added later by UpdateObject still appear
            // in name order.
            c1.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;

            // Codes are shown only when VspGlobal.IsDebug is set, matching OnAction, which lets
            // system templates be edited only in that mode.
            if (!VspGlobal.IsDebug)
            {
                GridView.Columns.Find(colCode).Visible = false;
            }
        }

        /// <summary>
        /// При создании объекта Session
        /// </summary>
        protected override void OnCreateSession()
        {
            // The null check makes the method idempotent: later calls from OnLoadData reuse the
            // existing session and do not subscribe a second time.
            if (Session == null)
            {
                Session = VspClient.Default.CreateUnitOfWork(true);
                VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Collections);

                // Registers the template class for subscription; OnUpdateObject and OnRemoveObject
                // below handle only objects of this type.
                SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbReportFileNameTemplate)));
            }
        }

        /// <summary>
        /// При загрузке данных
        /// </summary>
        protected override void OnLoadData()
        {
            // UpdateData queries Session directly, so the session has to exist first.
            OnCreateSession();
            UpdateData();
        }

        /// <summary>
        /// При обновлении фильтра
        /// </summary>
        protected override void OnUpdateFilter()
        {
            UpdateData();
        }

        /// <summary>
        /// Обновить данные
        /// </summary>
        public void UpdateData()
        {
            // The table is cleared and refilled wholesale, so templates that were deleted or no
            // longer pass the filter disappear; BeginUpdate/EndUpdate bracket the rebuild.
            BeginUpdate();
            Table.Rows.Clear();
            foreach (var templ in Session.Query<DbReportFileNameTemplate>())
            {
                UpdateObject(templ);
            }
            EndUpdate();
        }

        /// <summary>
        /// Обновить объект в таблице
        /// </summary>
        /// <param name="reportFileNameTemplate">Шаблон имен файлов отчета</param>
        public void UpdateObject(DbReportFileNameTemplate reportFileNameTemplate)
        {
            var row = Table.Rows.Find(reportFileNameTemplate);

            // Three outcomes: passes the filter and has a row, so the row is refilled in place;
            // passes with no row, so a row is added; fails the filter, so any existing row is
            // removed. For example, an edited template that no longer matches the filter drops out
            // of the grid. A null Filter lets every template through.
            if (Filter == null || Filter.AllowObject(reportFileNameTemplate))
            {
                if (row != null)
                {
                    FillRow(row, reportFileNameTemplate);
                }
                else
                {
                    row = Table.NewRow();
                    FillRow(row, reportFileNameTemplate);
                    Table.Rows.Add(row);
                }
            }
            else
            {
                if (row != null)
                    Table.Rows.Remove(row);
            }
        }

        /// <summary>
        /// Удалить объект из таблицы
        /// </summary>
        /// <param name="reportFileNameTemplate">Шаблон имен файлов отчета</param>
        public void RemoveObject(DbReportFileNameTemplate reportFileNameTemplate)
        {
            // Unlike UpdateObject, no filter check is needed; a template that has no row is simply
            // ignored.
            var row = Table.Rows.Find(reportFileNameTemplate);
            if (row != null)
                Table.Rows.Remove(row);
        }

        /// <summary>
        /// При загрузке формы, в которой расположен объект данного класса
        /// </summary>
        public override void OnFormLoad()
        {
            GridView.BestFitColumns();
        }

        private void FillRow(DataRow row, DbReportFileNameTemplate reportfileNameTaplate)
        {
            VspDataHelper.SetValue(row, ColumnObject, reportfileNameTaplate);
            VspDataHelper.SetValue(row, ColumnName, reportfileNameTaplate.Name);
            // The stored integer values are cast to their enums and shown as readable text, not as
            // raw numbers.
            VspDataHelper.SetValue(row, colReportType, VspCommonHelper.GetDescription((ReportTypeEnum)reportfileNameTaplate.ReportType));
            VspDataHelper.SetValue(row, colReportObjectType, ReportHelper.GetReportObjectTypeName((ReportObjectTypeEnum)reportfileNameTaplate.ReportObjectType));
            // The grid shows "да" when Code is set and "нет" when it is null.
            VspDataHelper.SetValue(row, colIsSystem, reportfileNameTaplate.Code != null ? "да" : "нет");
            VspDataHelper.SetValue(row, colCode, reportfileNameTaplate.Code);
        }
        #endregion

        #region Events handling

        /// <summary>
        /// При обновлении объекта
        /// </summary>
        /// <param name="objectInfo">Информация об объекте</param>
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            // Data events for other classes arrive here too and are ignored by the type test.
            if (objectInfo.Object is DbReportFileNameTemplate obj)
                UpdateObject(obj);
        }

        /// <summary>
        /// При удалении объекта
        /// </summary>
        /// <param name="objectInfo">Информация об объекте</param>
        protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object is DbReportFileNameTemplate obj)
                RemoveObject(obj);
        }

        #endregion

        #region ActionReaction

        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            // Actions run only in normal mode, not when the control is used to pick a value.
            if (GettingMode == VspDataControlGettingModeEnum.None)
            {
                DbReportFileNameTemplate[] roles;
                switch (e.Action.ActionType)
                {
                    case VspDataControlActionEnum.ItemNew:
                        // Throws if the user lacks the write right, so the create form is never
                        // opened for them.
                        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Settings_Reports_Write);
                        OpenFormForCreateObject<VspFormReportFileNameTemplate, DbReportFileNameTemplate>();
                        break;
                    case VspDataControlActionEnum.ItemOpen:
                        roles = GetSelectedObjects().Cast<DbReportFileNameTemplate>().ToArray();
                        // Opening works only on exactly one selected template; other selection
                        // sizes do nothing.
                        if (roles.Length == 1)
                        {
                            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Settings_Reports_Write);
                            // Outside debug mode a system template is never opened for
                            // modification.
                            if (!VspGlobal.IsDebug && roles[0].Code != null)
                            {
                                DialogResult result = XtraMessageBox.Show(ParentForm, "Выбранный шаблон имен файлов отчетов является системным, его редактирование невозможно.\r\nВы хотите создать его пользовательскую копию?",
                                    VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                                if (result == DialogResult.OK)
                                {
                                    using (UnitOfWork uow = VspClient.Default.CreateUnitOfWork())
                                    {
                                        // The copy is built in its own unit of work and takes
                                        // Name, ReportObjectType, ReportType and Template from the
                                        // original. Code is not copied, so the original stays
                                        // unchanged. The using block disposes the unit of work
                                        // when OpenFormForCreateObject returns.
                                        DbReportFileNameTemplate fileNameTemplate = new DbReportFileNameTemplate(uow)
                                        {
                                            Name = roles[0].Name,
                                            ReportObjectType = roles[0].ReportObjectType,
                                            ReportType = roles[0].ReportType,
                                            Template = roles[0].Template
                                        };

                                        OpenFormForCreateObject<VspFormReportFileNameTemplate, DbReportFileNameTemplate>(fileNameTemplate);
                                    }
                                }
                            }
                            else
                            {
                                // User templates, and system ones in debug mode, open the edit
                                // form in modify mode on the selected instance.
                                VspFormManager.OpenForm<VspFormReportFileNameTemplate>(ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, roles[0]);
                            }
                        }
                        break;
                    case VspDataControlActionEnum.ItemDelete:
                        roles = GetSelectedObjects().Cast<DbReportFileNameTemplate>().ToArray();
                        if (roles.Length > 0)
                        {
                            // The helper asks for confirmation before deleting all selected
                            // templates from the database.
                            VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(ParentForm, roles, "Удалить выбранные элементы?\r\n\r\nВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
                        }
                        break;
                }
            }
        }

        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            bool allowNew = false;
            bool allowOpen = false;
            bool allowDelete = false;

            // In picking mode all three toolbar items stay hidden.
            if (e.IsGettingMode == false)
            {
                // Open is shown even without the write right; OnAction then throws for such users
                // when they open a template.
                allowOpen = e.SelectedObjects.Length == 1;
                if (VspClient.Default.UserRights.Allow(UserRightEnum.Settings_Reports_Write))
                {
                    allowNew = true;
                    allowDelete = e.SelectedObjects.Length > 0;
                }
            }

            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(allowNew);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(allowOpen);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(allowDelete);
        }

        #endregion

        #region GettingMode

        protected override string GetEditValueItemDisplayText(object obj)
        {
            // In picking mode the chosen template is shown by its Name; any other value falls back
            // to the base display text.
            if (obj != null && obj is DbReportFileNameTemplate reportFileNameTemplate)
                return reportFileNameTemplate.Name;
            return base.GetEditValueItemDisplayText(obj);
        }

        #endregion
    }
}
