/*
 * Shows DbSet objects from an XPO unit of work in a DevExpress grid, through an in-memory
 * DataTable with one row per set that passes the optional filter and the StatusInfo check. The
 * constructor builds the table columns, the icon repository item and the grid column options.
 * OnLoadData creates the session once, refills the table, and subscribes to data events so that
 * OnUpdateObject and OnRemoveObject keep rows in step with later changes. Row texts and the icon
 * index are both derived from the set's type. The toolbar actions open the set wizard, the set
 * form or the delete helper, depending on user rights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;

using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Properties;

namespace ObvaTo.Forms
{
    public class VspDataControlSetsGrid : VspDataControlGrid
    {
        private DataColumn colType;
        private DataColumn colEquipType;
        private DataColumn colAvailableForAll;
        private DataColumn colOpcAllowed;
        private DataColumn colPollAllowed;
        private DataColumn colCustomizing;
        private RepositoryItemImageComboBox IconComboBox;
        private IContainer components;
        private ImageCollection images;

        #region Props

        /// <summary>
        /// Hides the base Filter with a typed one. The getter casts, so it throws
        /// InvalidCastException if the base holds a filter of another type. The setter forwards to
        /// base, so base logic sees the same object.
        /// </summary>
        public new XpBaseObjectFilter Filter
        {
            get { return (XpBaseObjectFilter)base.Filter; }
            set { base.Filter = value; } //Обязательно делать проброс свойства!
        }

        #endregion

        #region Construct

        public VspDataControlSetsGrid()
        {
            InitializeComponent();

            #region Create data columns

            //Колонки с объектом настроек и индексом иконки
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(DbSet), false, true);
            ColumnImage = VspDataHelper.AddColumn(Table, "Icon", typeof(int), false, false);

            //Колонка с наименованием
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);

            //Колонка с типом
            colType = VspDataHelper.AddColumn(Table, "PurposeGroup", "Тип набора", typeof(string), true, false);

            //Колонка с типом прибора
            colEquipType = VspDataHelper.AddColumn(Table, "EquipType", "Модель прибора", typeof(string), true, false);

            //Колонка с OPC
            colOpcAllowed = VspDataHelper.AddColumn(Table, "OpcAllowed", "Доступен через OPC", typeof(string), false, false);

            //Колонка с опросом в БД
            colPollAllowed = VspDataHelper.AddColumn(Table, "PollAllowed", "Сохранение в БД", typeof(string), false, false);

            //Колонка с признаком, что набор доступен для всех
            colAvailableForAll = VspDataHelper.AddColumn(Table, "AvailableForAll", "Доступен для всех приборов", typeof(string), true, false);

            //Колонка с признаком настроечных параметров
            colCustomizing = VspDataHelper.AddColumn(Table, "Customizing", "Настроечные параметры", typeof(string), false, false);

            #endregion

            #region Init Images

            //Уровень набора
            images.AddImage(IconHelper.GetImageWithShortcut_16x16(Resources.EquipType_Set_16x16), "EquipType_Set_16x16_Shortcut");
            images.AddImage(Resources.EquipType_Set_16x16, "EquipType_Set_16x16");
            images.AddImage(Resources.EquipType_SetGroup_16x16);

            #endregion

            #region Init RepositoryItems

            //Попробуем задать свой репозитарий
            IconComboBox = new RepositoryItemImageComboBox
            {
                AutoHeight = false,
                LargeImages = images,
                SmallImages = images
            };

            // Item values 0, 1 and 2 are exactly what GetIconIndex returns, so the icon cell finds
            // its item by the stored int. A value of -1 from an unknown set type matches none of
            // these items.
            IconComboBox.Items.AddRange(new ImageComboBoxItem[]
            {
                new ImageComboBoxItem("На модель прибора", 0, 0),
                new ImageComboBoxItem("На модель прибора", 1, 1),
                new ImageComboBoxItem("На группу приборов", 2, 2)
            });

            #endregion

            #region Final

            //Привяжем таблицу к гриду
            InternalGridControl.DataSource = Table;

            //Колонку с объектом Xpo спрячем
            GridView.Columns[ColumnObject.ColumnName].Visible = false;

            //Колонку с иконкой привяжем к репозитарию
            GridColumn colImage = GridView.Columns[ColumnImage.ColumnName];
            // The icon column is display-only: fixed at 20 pixels, with no caption, editing,
            // focus, sorting or filtering.
            colImage.ColumnEdit = IconComboBox; //Таким образом привязываем репозитарий
            colImage.OptionsColumn.AllowEdit = false;
            colImage.OptionsColumn.AllowFocus = false;
            colImage.OptionsColumn.AllowSize = false;
            colImage.OptionsColumn.AllowSort = DefaultBoolean.False;
            colImage.OptionsColumn.ReadOnly = true;
            colImage.OptionsColumn.ShowCaption = false;
            colImage.OptionsFilter.AllowAutoFilter = false;
            colImage.OptionsFilter.AllowFilter = false;
            colImage.Width = 20;

            //Колонку с наименованием
            GridColumn colDisplayName = GridView.Columns[ColumnName.ColumnName];
            colDisplayName.Caption = "Наименование";
            // The initial ascending sort by name means the order in which rows are added to the
            // table does not affect what the user sees.
            colDisplayName.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;

            //Колонки со статусными значениями
            foreach (DataColumn column in new[] { colOpcAllowed, colPollAllowed, colAvailableForAll, colCustomizing })
                GridView.Columns[column.ColumnName].AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;

            //Перерисовываем бары
            BarManager.ForceLinkCreate();

            #endregion
        }

        #endregion

        #region Load            

        /// <summary>
        /// The unit of work is created only when Session is still null, so repeated loads reuse it
        /// and do not subscribe to data events twice. Adding the DbSet class info limits the
        /// delivered events to that class.
        /// </summary>
        protected override void OnCreateSession()
        {
            //Если еще ни разу не загружались
            if (Session == null)
            {
                Session = VspClient.Default.CreateUnitOfWork(true); //Создадим UnitOfWork
                VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Forms); //Подпишемся на события об изменениях
                SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbSet))); //Добавим данный класс в коллекцию классов, для которых будут вызываться события           
            }
        }

        protected override void OnLoadData()
        {
            // The session must exist before UpdateDataTable queries it.
            OnCreateSession();

            UpdateDataTable();

            // Subscribes to user-object changes only while IsDataLoaded is still false.
            if (!IsDataLoaded)
                SubscribeToUserObjectsChanged();
        }

        /// <summary>
        /// Rebuilds every row from a fresh query. The filter's condition, or null when there is no
        /// filter, is passed to the query, and Need checks each object again.
        /// </summary>
        private void UpdateDataTable()
        {
            try
            {
                // EndUpdate is in finally, so the grid leaves update mode even if the query or a
                // row fill throws.
                BeginUpdate();

                Table.Rows.Clear(); //Чистим

                //Получим все объекты данного класса
                foreach (DbSet dbSet in Session.GetObjects(VspDataHelper.XpoClasses.DbSet, Filter?.Condition, null, 0, true, true))
                {
                    if (Need(dbSet))
                    {
                        DataRow row = Table.NewRow();
                        FillRow(row, dbSet);
                        Table.Rows.Add(row);
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// The exact type comparison means instances of subclasses of DbSet are ignored.
        /// </summary>
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object.GetType() == typeof(DbSet))
            {
                // Rows.Find looks up by the table's primary key, with the DbSet itself as the key
                // value. This relies on the table being keyed on the object column; without a
                // primary key, Find throws.
                DataRow row = Table.Rows.Find(objectInfo.Object);

                // One event covers three cases. A set that still passes is refreshed in place, or
                // added if it was not shown before. A set that no longer passes is removed.
                if (Need((DbSet)objectInfo.Object))
                {
                    if (row != null)
                        FillRow(row, (DbSet)objectInfo.Object);
                    else
                    {
                        row = Table.NewRow();
                        FillRow(row, (DbSet)objectInfo.Object);
                        Table.Rows.Add(row);
                    }
                }
                else
                {
                    if (row != null)
                        Table.Rows.Remove(row);
                }
            }
        }

        /// <summary>
        /// Removal does not consult Need: any row holding the object is dropped, and an unknown
        /// object is ignored.
        /// </summary>
        protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object.GetType() == typeof(DbSet))
            {
                DataRow row = Table.Rows.Find(objectInfo.Object);
                if (row != null)
                    Table.Rows.Remove(row);
            }
        }

        /// <summary>
        /// A null Filter lets every set through, so only the StatusInfo check on the set's Id then
        /// applies.
        /// </summary>
        private bool Need(DbSet set)
        {
            if (Filter != null && !Filter.AllowObject(set)) //Если не проходит по фильтру, то игнорируем
                return false;

            if (!StatusInfo.Default.IsAllowedSet(set.Id)) //Проверяем возможность отображения по другим параметрам
                return false;

            return true;
        }

        #endregion        

        #region Overrides

        public override void OnFormLoad()
        {
            //Выполним автоширину колонок
            GridView.BestFitColumns();
        }
        /// <summary>
        /// Returns null for anything that is not a DbSet, otherwise the same index stored in the
        /// row's icon column.
        /// </summary>
        public override object GetObjectImageKey(object obj)
        {
            if (!(obj is DbSet set))
                return null;

            //Индекс уровня
            return GetIconIndex(set);
        }

        #endregion

        #region Table row filling

        /// <summary>
        /// Writes every column, so the same method serves both new rows and rows being refreshed.
        /// For example, an EquipType set with AvailableForAll true and IsCustomizing false gets the
        /// model type text, "да" for available-for-all, "-" for customizing and icon 0. Group and
        /// unknown types always show "-" in those two columns, whatever their flags are.
        /// </summary>
        private void FillRow(DataRow row, DbSet dbSet)
        {
            VspDataHelper.SetValue(row, ColumnObject, dbSet); //Ссылка на объект
            VspDataHelper.SetValue(row, ColumnImage, GetIconIndex(dbSet)); //Иконка
            VspDataHelper.SetValue(row, ColumnName, dbSet.Name); //Наименование
            // A set without an equipment type gets null here rather than failing.
            VspDataHelper.SetValue(row, colEquipType, dbSet.EquipTypeId?.Name); //Тип прибора

            //Тип набора
            switch ((SetTypeEnum)dbSet.Type)
            {
                case SetTypeEnum.EquipType:
                    VspDataHelper.SetValue(row, colType, "На модель прибора");
                    VspDataHelper.SetValue(row, colAvailableForAll, dbSet.AvailableForAll ? "да" : "-");
                    VspDataHelper.SetValue(row, colCustomizing, dbSet.IsCustomizing ? "да" : "-");
                    break;
                case SetTypeEnum.GroupType:
                    VspDataHelper.SetValue(row, colType, "На группу приборов");
                    VspDataHelper.SetValue(row, colAvailableForAll, "-");
                    VspDataHelper.SetValue(row, colCustomizing, "-");
                    break;
                default:
                    VspDataHelper.SetValue(row, colType, null);
                    VspDataHelper.SetValue(row, colAvailableForAll, "-");
                    VspDataHelper.SetValue(row, colCustomizing, "-");
                    break;
            }

            VspDataHelper.SetValue(row, colOpcAllowed, dbSet.IsOpcAllowed ? "да" : "-"); //Доступен через OPC
            VspDataHelper.SetValue(row, colPollAllowed, dbSet.IsPollAllowed ? "да" : "-"); //Доступен для сохранения в БД
        }

        /// <summary>
        /// An EquipType set gets 0 when available for all and 1 otherwise, a GroupType set gets 2,
        /// and any other type value gets -1.
        /// </summary>
        private int GetIconIndex(DbSet set)
        {
            //Индекс уровня
            switch ((SetTypeEnum)set.Type)
            {
                case SetTypeEnum.EquipType:
                    return set.AvailableForAll ? 0 : 1;
                case SetTypeEnum.GroupType:
                    return 2;
                default:
                    return -1;
            }
        }

        #endregion

        #region Other

        /// <summary>
        /// For a DbSet the display text is its name. Other objects fall back to the base text.
        /// </summary>
        protected override string GetEditValueItemDisplayText(object obj)
        {
            var set = obj as DbSet;
            if (set == null)
                return base.GetEditValueItemDisplayText(obj);

            return set.Name;
        }

        #endregion

        #region Actions

        /// <summary>
        /// In getting mode only the Get button can show, and only with at least one selection.
        /// Otherwise New needs the SetTree_Add right, Open needs exactly one selection plus
        /// SetTree_Modify, and Delete needs any selection plus SetTree_Add. For example, two
        /// selected sets with both rights show New and Delete but not Open.
        /// </summary>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            bool getItem = false;
            bool newItem = false;
            bool openItem = false;
            bool deleteItem = false;

            //Если в режиме выбора
            if (e.IsGettingMode)
                getItem = (e.SelectedObjects != null && e.SelectedObjects.Length > 0);
            else
            {
                if (VspClient.Default.UserRights.Allow(UserRightEnum.SetTree_Add))
                    newItem = true;

                if (e.SelectedObjects != null && e.SelectedObjects.Length > 0)
                {
                    if (e.SelectedObjects.Length == 1 && VspClient.Default.UserRights.Allow(UserRightEnum.SetTree_Modify))
                        openItem = true;

                    if (VspClient.Default.UserRights.Allow(UserRightEnum.SetTree_Add))
                        deleteItem = true;
                }
            }

            //Видимость кнопок
            e.BarSettings[BarItemGet] = BarSetting.SetVisibility(getItem);
            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(newItem);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(openItem);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(deleteItem);
        }

        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            // Actions are ignored while the control is used for picking objects.
            if (GettingMode != VspDataControlGettingModeEnum.None)
                return;

            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew:
                    Add();
                    break;
                case VspDataControlActionEnum.ItemOpen:
                    Edit();
                    break;
                case VspDataControlActionEnum.ItemDelete:
                    Remove();
                    break;
            }
        }

        private void Add()
        {
            // The right is checked again here because hidden buttons are not the only way to reach
            // this method. A denied right throws.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.SetTree_Add);

            VspFormSetWizard.Result result = VspFormManager.OpenForm<VspFormSetWizard>(VspFormManager.MainForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default) as VspFormSetWizard.Result;
            // The "as" cast yields null both when the wizard returns nothing and when it returns
            // another type, and in either case no set form opens.
            if (result != null)
                VspFormManager.OpenForm<VspFormSet>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, new object[] { result.SetType, result.EquipType });
        }

        private void Edit()
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.SetTree_Modify);

            // A null result means zero or several selected sets, so nothing opens.
            DbSet set = GetSelectedSet();
            if (set != null)
                VspFormManager.OpenForm<VspFormSet>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Modify, new object[] { set });
        }

        private void Remove()
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.SetTree_Add);

            // Cast throws InvalidCastException if any selected object is not a DbSet. The delete
            // helper asks for confirmation before deleting from the database.
            DbSet[] sets = GetSelectedObjects().Cast<DbSet>().ToArray();
            if (sets.Length > 0)
                VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(ParentForm, VspFormCommonHelper.GetObjectsToDelete(sets),
                "Удалить выбранные элементы?\r\n\r\nВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
        }

        /// <summary>
        /// Returns the set only when exactly one is selected, and null for none or many.
        /// </summary>
        private DbSet GetSelectedSet()
        {
            DbSet[] sets = GetSelectedObjects().Cast<DbSet>().ToArray();
            if (sets.Length != 1)
                return null;

            return sets[0];
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // components owns the image collection created in InitializeComponent.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #endregion

        #region InitializeComponent

        /// <summary>
        /// Loads the image collection from the resource stream before the constructor adds its own
        /// images, so the constructor runs only after this has finished.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspDataControlSetsGrid));
            this.images = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.images)).BeginInit();
            this.SuspendLayout();
            // 
            // images
            // 
            this.images.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("images.ImageStream")));
            // 
            // VspDataControlSetsGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspDataControlSetsGrid";
            ((System.ComponentModel.ISupportInitialize)(this.images)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
