/*
 * Shows every consumer from the database in a grid and keeps that grid in step with the data
 * events for consumers. The constructor defines the table columns. OnLoadData opens a session
 * once, fills one row per consumer through FillRow and binds the table to the grid. OnUpdateObject
 * and OnRemoveObject then edit single rows when a consumer changes or is deleted.
 * OnSelectionChanged shows or hides the New, Open and Delete bar items, and OnAction carries them
 * out under the same rules.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public partial class VspControlConsumers : VspDataControlGrid
    {
        #region Fields

        /// <summary>
        /// Extra columns specific to consumers; ColumnObject and ColumnName are set in the
        /// constructor and handled by the base grid.
        /// </summary>
        DataColumn colTaxNumber;
        DataColumn colIsPerson;

        #endregion

        #region Constructors

        public VspControlConsumers()
        {
            InitializeComponent();

            // The Object column holds the DbConsumer itself, so rows can be found by the object
            // and selections can be turned back into consumers.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(DbConsumer), false, true);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);
            colTaxNumber = VspDataHelper.AddColumn(Table, "TaxNumber", "ИНН", typeof(string), true, false);
            // Holds display text, not a bool; FillRow turns IsPerson into one of two readable
            // labels.
            colIsPerson = VspDataHelper.AddColumn(Table, "IsPerson", "Тип потребителя", typeof(string), false, false);
        }

        #endregion

        #region Protected methods
        
        protected override void OnCreateSession()
        {
            // The guard keeps the session and its data-event subscription from being created a
            // second time when OnLoadData runs again.
            if (Session == null)
            {
                Session = VspClient.Default.CreateUnitOfWork(true);
                VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Table);
                // Registers DbConsumer as a class whose changes this control receives, which lets
                // OnUpdateObject and OnRemoveObject fire for consumers.
                SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbConsumer)));
            }
        }

        protected override void OnLoadData()
        {
            OnCreateSession();

            // BeginUpdate and EndUpdate bracket the bulk fill, so the rows are added as one batch.
            BeginUpdate();
            foreach (var dbConsumer in Session.Query<DbConsumer>())
            {
                DataRow row = Table.NewRow();
                FillRow(row, dbConsumer);
                Table.Rows.Add(row);
            }
            EndUpdate();

            // Columns are looked up only after binding, because the grid's columns are built from
            // the bound table's fields.
            InternalGridControl.DataSource = Table;

            // The object column exists only for lookups, so it is hidden from the user.
            GridView.Columns[ColumnObject.ColumnName].Visible = false;
            GridColumn columnName = GridView.Columns[ColumnName.ColumnName];
            columnName.MinWidth = 150;
            // Rows are kept sorted by name in ascending order.
            columnName.SortOrder = ColumnSortOrder.Ascending;
        }

        public override void OnFormLoad()
        {
            GridView.BestFitColumns();
        }

        /// <summary>
        /// The load, update and insert paths all fill rows here, so the cell values stay the same
        /// whichever path wrote them.
        /// </summary>
        private void FillRow(DataRow row, DbConsumer consumer)
        {
            VspDataHelper.SetValue(row, ColumnObject, consumer);
            VspDataHelper.SetValue(row, ColumnName, consumer.Name);
            VspDataHelper.SetValue(row, colTaxNumber, consumer.TaxNumber);
            VspDataHelper.SetValue(row, colIsPerson, consumer.IsPerson ? "Физическое лицо" : "Юридическое лицо");
        }

        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            // Matches the exact type, so an object of a subclass of DbConsumer is ignored here.
            if (objectInfo.Object.GetType() == typeof(DbConsumer))
            {
                // Rows.Find searches the table's primary key using the object itself. If a row is
                // found it is refreshed in place; if not, the consumer is new and a row is added.
                DataRow row = Table.Rows.Find(objectInfo.Object);
                if (row != null)
                {
                    FillRow(row, (DbConsumer)objectInfo.Object);
                }
                else
                {
                    row = Table.NewRow();
                    FillRow(row, (DbConsumer)objectInfo.Object);
                    Table.Rows.Add(row);
                }
            }
        }

        protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
            // A removed consumer that has no row is ignored without error.
            if (objectInfo.Object.GetType() == typeof(DbConsumer))
            {
                DataRow row = Table.Rows.Find(objectInfo.Object);
                if (row != null)
                {
                    Table.Rows.Remove(row);
                }
            }
        }

        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            // In getting mode none of the actions run.
            if (GettingMode == VspDataControlGettingModeEnum.None)
            {
                switch (e.Action.ActionType)
                {
                    case VspDataControlActionEnum.ItemNew:
                        // Throws when the user lacks administrator access, so creating and
                        // deleting stop before any form opens.
                        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.AdministratorAccess);
                        OpenFormForCreateObject<VspFormConsumer, DbConsumer>();
                        break;

                    case VspDataControlActionEnum.ItemOpen:
                        {
                            var objs = GetSelectedObjects().Cast<DbConsumer>().ToArray();
                            // The edit form opens only when exactly one item is selected;
                            // selecting none or several does nothing.
                            if (objs.Length == 1)
                                VspFormManager.OpenForm<VspFormConsumer>(
                                    ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, objs[0]);
                        }
                        break;

                    case VspDataControlActionEnum.ItemDelete:
                        {
                            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.AdministratorAccess);
                            var objs = GetSelectedObjects().Cast<DbConsumer>().ToArray();
                            // All selected consumers are deleted together after the user confirms;
                            // an empty selection shows no prompt.
                            if (objs.Length > 0)
                                VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(
                                    ParentForm, objs, "Удалить выбранные элементы?" +
                                    "\r\n\r\nВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
                        }
                        break;
                }
            }
        }

        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            bool isEnabledNew = false;
            bool isEnabledOpen = false;
            bool isEnabledDelete = false;

            // In getting mode all three items stay hidden. For example, an administrator with
            // three rows selected sees New and Delete, but not Open.
            if (!e.IsGettingMode)
            {
                isEnabledOpen = e.SelectedObjects.Length == 1;

                if (VspClient.Default.UserRights.Allow(UserRightEnum.AdministratorAccess))
                {
                    isEnabledNew = true;
                    isEnabledDelete = e.SelectedObjects.Length > 0;
                }
            }

            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(isEnabledNew);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(isEnabledOpen);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(isEnabledDelete);
        }

        protected override string GetEditValueItemDisplayText(object obj)
        {
            // Shows the consumer's name as the edit value; other objects fall back to the base
            // text.
            if (obj != null && obj is DbConsumer)
            {
                return ((DbConsumer)obj).Name;
            }
            return base.GetEditValueItemDisplayText(obj);
        }

        #endregion
    }
}
