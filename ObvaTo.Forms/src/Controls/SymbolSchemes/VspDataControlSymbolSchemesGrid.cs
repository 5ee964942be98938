/*
 * Shows symbol schemes (DbSymbolScheme objects) in a grid backed by a DataTable and lets the user
 * run, edit, create, delete, import, export and configure them from toolbar and popup-menu
 * buttons. The constructor defines the table columns, binds the grid and adds four buttons, each
 * tagged with an action that OnAction dispatches on: first by action type, then, for Unknown
 * actions, by the tag's string. OnLoadData opens a unit of work and fills the table once. Data
 * events then keep single rows in step through OnUpdateObject and OnRemoveObject, using the same
 * Need test as the full load. OnSelectionChanged sets button visibility from the selection count
 * and the user's rights, and Import and Export copy a scheme's content between a file and the
 * database through SymbolSchemeInfo on their own units of work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Properties;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using XpoObject = DevExpress.Xpo.XPLiteObject;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using System.Linq.Expressions;

namespace ObvaTo.Forms.Controls.SymbolSchemes
{
    public class VspDataControlSymbolSchemesGrid : VspDataControlGrid
    {
        /// <summary>
        /// Display columns of Table. FillRow writes Russian text into them, while ColumnObject (set
        /// in the constructor) holds the DbSymbolScheme itself.
        /// </summary>
        private DataColumn colIcon, colPurposeGroup, colEquipType, colSystem, colAvailableForAll;
        /// <summary>
        /// Editor for the Icon column that shows the integer from GetIconIndex as an image. Each
        /// item's value and image index are the same number.
        /// </summary>
        private RepositoryItemImageComboBox IconComboBox;
        private IContainer components;
        private SaveFileDialog saveFileDialog;
        private OpenFileDialog openFileDialog;
        private ImageCollection images;

        protected BarButtonItem BarItemRun { get; private set; }
        protected BarButtonItem BarItemImport { get; private set; }
        protected BarButtonItem BarItemExport { get; private set; }
        protected BarButtonItem BarItemSettings { get; private set; }

        /// <summary>
        /// Typed view of the base filter. A null base filter passes the cast, but a filter of any
        /// other type throws InvalidCastException here.
        /// </summary>
        public new XpBaseObjectFilter Filter { get { return (XpBaseObjectFilter)base.Filter; } set { base.Filter = value; } }

        public VspDataControlSymbolSchemesGrid()
        {
            InitializeComponent();

            // OnUpdateObject and OnRemoveObject call Rows.Find with the scheme object itself, so
            // rows are located by this column's value.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(DbSymbolScheme), false, true);
            colIcon = VspDataHelper.AddColumn(Table, "Icon", typeof(int), false, false);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);
            colPurposeGroup = VspDataHelper.AddColumn(Table, "PurposeGroup", "Тип мнемосхемы", typeof(string), true, false);
            colEquipType = VspDataHelper.AddColumn(Table, "EquipType", "Модель прибора", typeof(string), true, false);
            colSystem = VspDataHelper.AddColumn(Table, "System", "Системная", typeof(string), false, false);
            colAvailableForAll = VspDataHelper.AddColumn(Table, "AvailableForAll", "Доступна для всех приборов", typeof(string), true, false);

            // Two images for schemes bound to a device model: the one with a shortcut overlay is
            // item 0 (AvailableForAll), and the plain one is item 1.
            images.AddImage(Resources.SymbolSchemaReal_16x16.GetImageWithShortcut_16x16(), "EquipType_Set_16x16_Shortcut");
            images.AddImage(Resources.SymbolSchemaReal_16x16, "EquipType_Set_16x16");
            images.AddImage(Resources.SymbolSchemaGroup_16_16);
            images.AddImage(Resources.SymbolSchemaTemplate_16x16);

            IconComboBox = new RepositoryItemImageComboBox { AutoHeight = false, LargeImages = images, SmallImages = images };
            // The two "На модель прибора" items differ only in their image, so sorting on the Icon
            // column keeps schemes available for all models apart from the others.
            IconComboBox.Items.AddRange(new ImageComboBoxItem[] {
                new ImageComboBoxItem("На модель прибора", 0, 0),
                new ImageComboBoxItem("На модель прибора", 1, 1),
                new ImageComboBoxItem("На группу приборов", 2, 2),
                new ImageComboBoxItem("Шаблон", 3, 3)
            });

            // Binding must come before the lookups below, because the grid columns are found by
            // the table's column names.
            InternalGridControl.DataSource = Table;

            GridView.Columns[ColumnObject.ColumnName].Visible = false;
            
            GridColumn colIcons = GridView.Columns[colIcon.ColumnName];
            colIcons.ColumnEdit = IconComboBox;
            colIcons.OptionsColumn.AllowEdit = false;
            colIcons.OptionsColumn.AllowFocus = false;
            colIcons.OptionsColumn.AllowSize = false;
            // Sorting on this column orders rows by the integer from GetIconIndex, which groups
            // schemes by kind.
            colIcons.OptionsColumn.AllowSort = DefaultBoolean.True;
            colIcons.OptionsColumn.ReadOnly = true;
            colIcons.OptionsColumn.ShowCaption = false;
            colIcons.OptionsFilter.AllowAutoFilter = false;
            colIcons.OptionsFilter.AllowFilter = false;
            colIcons.Width = 20;
            GridColumn colName = GridView.Columns[ColumnName.ColumnName];
            colName.Caption = "Наименование";
            colName.SortOrder = ColumnSortOrder.Ascending;

            BarManager.ForceLinkCreate();

            // The image is appended at the end, so Count - 1 after the insert is its index.
            ImagesMenu.InsertImage(Resources.Run, "Run", typeof(Resources), ImagesMenu.Images.Count);
            BarItemRun = new BarButtonItem(BarManager, "Запустить", ImagesMenu.Images.Count - 1);
            // Run and Open share the ItemOpen action type. Only Open carries "Edit", and OnAction
            // turns that into the isEdit flag passed to Open.
            BarItemRun.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen);
            BarItemRun.ItemClick += BarMenuItemClick;
            MenuBar.ItemLinks.Insert(0, BarItemRun);
            MenuPopup.ItemLinks.Insert(0, BarItemRun);

            BarItemOpen.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, "Edit");

            ImagesMenu.InsertImage(Resources.Action_Export_16x16, "Action_Export_16x16", typeof(Resources), ImagesMenu.Images.Count);
            BarItemExport = new BarButtonItem(BarManager, "Экспорт...", ImagesMenu.Images.Count - 1);
            // Unknown actions are told apart by this string, which must match the cases in
            // OnAction's inner switch exactly.
            BarItemExport.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "Export");
            BarItemExport.ItemClick += BarMenuItemClick;
            MenuBar.ItemLinks.Add(BarItemExport);
            MenuPopup.ItemLinks.Add(BarItemExport);

            ImagesMenu.InsertImage(Resources.Action_Import_16x16, "Action_Import_16x16", typeof(Resources), ImagesMenu.Images.Count);
            BarItemImport = new BarButtonItem(BarManager, "Импорт...", ImagesMenu.Images.Count - 1);
            BarItemImport.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "Import");
            BarItemImport.ItemClick += BarMenuItemClick;
            MenuBar.ItemLinks.Add(BarItemImport);
            MenuPopup.ItemLinks.Add(BarItemImport);

            ImagesMenu.InsertImage(Resources.Equip_Settings, "Equip_Settings", typeof(Resources), ImagesMenu.Images.Count);
            BarItemSettings = new BarButtonItem(BarManager, "Настройки мнемосхемы", ImagesMenu.Images.Count - 1);
            BarItemSettings.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "Settings");
            BarItemSettings.ItemClick += BarMenuItemClick;
            MenuBar.ItemLinks.Add(BarItemSettings);
            MenuPopup.ItemLinks.Add(BarItemSettings);

            // Starts a separator before each link of New, Export and Settings, in both the menu
            // bar and the popup.
            new[] { BarItemNew, BarItemExport, BarItemSettings }.SelectMany(it => it.Links).ToList().ForEach(it => it.BeginGroup = true);

            // The open dialog also accepts any file, while the save dialog offers only the scheme
            // extension.
            openFileDialog.Filter = $"Файлы мнемосхем|*.{VspGlobal.FileExtentions.SymbolScheme}|Все файлы|*.*";
            saveFileDialog.Filter = $"Файлы мнемосхем|*.{VspGlobal.FileExtentions.SymbolScheme}";
        }

        /// <summary>
        /// The session is created only when none exists, so repeated loads reuse it along with its
        /// data-event subscription.
        /// </summary>
        protected override void OnCreateSession()
        {
            if (Session == null)
            {
                Session = VspClient.Default.CreateUnitOfWork(true);
                VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.DataSource);
                SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbSymbolScheme)));
            }
        }

        protected override void OnLoadData()
        {
            // Order matters: UpdateDataTable queries Session, which must already exist.
            OnCreateSession();

            UpdateDataTable();

            SubscribeToUserObjectsChanged();

            IsDataLoaded = true;
        }

        /// <summary>
        /// Rebuilds every row from the store. EndUpdate runs in finally so the grid resumes
        /// updating even if the query or Need throws.
        /// </summary>
        private void UpdateDataTable()
        {
            try
            {
                BeginUpdate();

                Table.Rows.Clear();

                // A null Filter gives no criteria. The other arguments ask for no sorting, no row
                // limit (0), deleted objects included and a forced reload; Need then re-checks
                // each object in memory.
                foreach (DbSymbolScheme symbolScheme in Session.GetObjects(VspDataHelper.XpoClasses.DbSymbolScheme, Filter?.Condition, null, 0, true, true))
                {
                    if (Need(symbolScheme))
                    {
                        DataRow row = Table.NewRow();
                        FillRow(row, symbolScheme);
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
        /// Reacts only to objects of exactly type DbSymbolScheme. If Need passes, the row is
        /// refilled, or added when missing; if Need fails, any existing row is removed. For
        /// example, a scheme whose status stops allowing it disappears from the list.
        /// </summary>
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object.GetType() == typeof(DbSymbolScheme))
            {
                DataRow row = Table.Rows.Find(objectInfo.Object);
                if (Need((DbSymbolScheme)objectInfo.Object))
                {
                    if (row != null)
                        FillRow(row, (DbSymbolScheme)objectInfo.Object);
                    else
                    {
                        row = Table.NewRow();
                        FillRow(row, (DbSymbolScheme)objectInfo.Object);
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

        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            // Every button starts hidden and is shown only when a branch below sets its flag.
            bool get = false, //BarItemGet
                new_ = false, //BarItemNew
                run = false, //BarItemRun
                open = false, //BarItemOpen
                delete = false, //BarItemDelete
                import = false, //BarItemImport
                export = false, //BarItemExport
                settings = false; //BarItemSettings

            // In getting mode only the Get button can show, and only when something is selected.
            if (e.IsGettingMode)
            {
                get = e.SelectedObjects != null && e.SelectedObjects.Length != 0;
            }
            else
            {
                if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipmentEdit))
                {
                    new_ = true;
                    import = true;
                }

                // With two selected schemes and EquipmentEdit, New, Import and Delete show, while
                // Run, Open, Export and Settings stay hidden because they need exactly one.
                if (e.SelectedObjects != null && e.SelectedObjects.Length != 0)
                {
                    if (e.SelectedObjects.Length == 1)
                    {
                        if (VspClient.Default.UserRights.Allow(UserRightEnum.Equipment_View))
                            run = (SetTypeEnum)((DbSymbolScheme)e.SelectedObjects[0]).PurposeGroup != SetTypeEnum.Template;

                        if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipmentEdit))
                        {
                            open = true;
                            export = true;
                            settings = true;
                        }
                    }
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipmentEdit))
                        delete = true;
                }
            }

            e.BarSettings[BarItemGet] = BarSetting.SetVisibility(get);
            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(new_);
            e.BarSettings[BarItemRun] = BarSetting.SetVisibility(run);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(open);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(delete);
            e.BarSettings[BarItemImport] = BarSetting.SetVisibility(import);
            e.BarSettings[BarItemExport] = BarSetting.SetVisibility(export);
            e.BarSettings[BarItemSettings] = BarSetting.SetVisibility(settings);
        }

        protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object.GetType() == typeof(DbSymbolScheme))
            {
                DataRow row = Table.Rows.Find(objectInfo.Object);
                if (row != null)
                    Table.Rows.Remove(row);
            }
        }

        /// <summary>
        /// A scheme is listed only if it passes the optional filter and StatusInfo allows its Id. A
        /// null Filter lets every scheme through that check.
        /// </summary>
        private bool Need(DbSymbolScheme symbolScheme)
        {
            if (Filter != null && !Filter.AllowObject(symbolScheme))
                return false;

            if (!StatusInfo.Default.IsAllowedSymbolScheme(symbolScheme.Id))
                return false;

            return true;
        }

        public override void OnFormLoad()
        {
            GridView.BestFitColumns();
        }

        /// <summary>
        /// Fills every display column from the scheme. Only model-bound schemes get a "да"/"нет"
        /// AvailableForAll text; other kinds, and any PurposeGroup outside the three cases, leave
        /// that cell null, and an unknown kind also leaves PurposeGroup null.
        /// </summary>
        private void FillRow(DataRow row, DbSymbolScheme dbSymbolScheme)
        {
            VspDataHelper.SetValue(row, ColumnObject, dbSymbolScheme);
            VspDataHelper.SetValue(row, colIcon, GetIconIndex(dbSymbolScheme));
            VspDataHelper.SetValue(row, ColumnName, dbSymbolScheme.Name);
            string purposeGroup = null;
            string availableForAll = null;
            switch ((SetTypeEnum)dbSymbolScheme.PurposeGroup)
            {
                case SetTypeEnum.Template:
                    purposeGroup = "Шаблон";
                    break;
                case SetTypeEnum.EquipType:
                    purposeGroup = "На модель прибора";
                    availableForAll = dbSymbolScheme.AvailableForAll ? "да": "нет";
                    break;
                case SetTypeEnum.EquipGroup:
                    purposeGroup = "На группу приборов";
                    break;
            }
            VspDataHelper.SetValue(row, colPurposeGroup, purposeGroup);
            VspDataHelper.SetValue(row, colAvailableForAll, availableForAll);
            // A scheme without EquipTypeId gets a null model name.
            VspDataHelper.SetValue(row, colEquipType, dbSymbolScheme.EquipTypeId?.Name);
            VspDataHelper.SetValue(row, colSystem, dbSymbolScheme.IsSystem ? "да" : "нет");
        }

        /// <summary>
        /// Example: a model-bound scheme with AvailableForAll true gives 0 (shortcut image), and
        /// with it false gives 1. Any other PurposeGroup than the three handled gives -1, which
        /// matches no IconComboBox item.
        /// </summary>
        private int GetIconIndex(DbSymbolScheme symbolScheme)
        {
            switch ((SetTypeEnum)symbolScheme.PurposeGroup)
            {
                case SetTypeEnum.EquipType:
                    return symbolScheme.AvailableForAll ? 0 : 1;
                case SetTypeEnum.EquipGroup:
                    return 2;
                case SetTypeEnum.Template:
                    return 3;
                default:
                    return -1;
            }
        }

        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            // Any non-default GettingMode skips every action here.
            if (GettingMode != default)
                return;

            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew:
                    Add(FileStoreTypeEnum.Client);
                    break;
                case VspDataControlActionEnum.ItemOpen:
                    // Only BarItemOpen carries "Edit". Run, which has no UserObject, opens with
                    // isEdit false.
                    Open(Equals(e.Action.UserObject, "Edit"));
                    break;
                case VspDataControlActionEnum.ItemDelete:
                    Remove();
                    break;
                case VspDataControlActionEnum.Unknown:
                    switch (e.Action.UserObject as string)
                    {
                        case "Import":
                            Import();
                            break;
                        case "Export":
                            Export();
                            break;
                        case "Settings":
                            Settings();
                            break;
                    }
                    break;
                case VspDataControlActionEnum.ItemGet:
                    break;
            }
        }

        private void Settings()
        {
            // Throws when the user lacks EquipmentEdit. After that it does nothing unless exactly
            // one scheme is selected.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipmentEdit);
            DbSymbolScheme symbolScheme = GetSelectedSymbolScheme();
            if (symbolScheme != null)
                VspFormManager.OpenForm<VspFormSymbolSchemeSettings>(VspFormManager.MainForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify, symbolScheme);
        }

        /// <summary>
        /// The database argument is not used. The editor opens only when the wizard returns a
        /// result; a cancelled wizard does nothing. The device the list was opened for (a
        /// DbEquip among the objects) goes to the wizard, which offers its model, and to the
        /// editor, which binds a scheme of a model or a group to it (a template to none).
        /// </summary>
        private void Add(FileStoreTypeEnum database)
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipmentEdit);
            DbEquip equip = Params.Objects.OfType<DbEquip>().FirstOrDefault();
            object o = VspFormManager.OpenForm<VspFormSymbolSchemeWizard>(VspFormManager.MainForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, equip);
            VspFormSymbolSchemeWizard.Result result = o as VspFormSymbolSchemeWizard.Result;
            if (result != null)
                SymbolSchemeHelper.OpenEditor(VspFormManager.MainForm, result.SetType, result.EquipType, result.SetType != SetTypeEnum.Template ? equip : null);
        }

        private void Open(bool isEdit)
        {
            // Returns when none or several schemes are selected.
            DbSymbolScheme symbolScheme = GetSelectedSymbolScheme();

            if (symbolScheme == null)
                return;

            // A list opened for a device runs (and edits) the scheme for that device.
            SymbolSchemeHelper.OpenSymbolScheme(symbolScheme, Params.Objects.OfType<DbEquip>().FirstOrDefault(), isEdit);
        }

        private void Remove()
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipmentEdit);
            DbSymbolScheme[] symbolSchemes = GetSelectedObjects().Cast<DbSymbolScheme>().ToArray();
            if (symbolSchemes.Length > 0)
            {
                // Outside debug builds, a single system scheme in the selection cancels the whole
                // delete, not just that item.
                if (!VspGlobal.IsDebug && symbolSchemes.Any(c => c.IsSystem))
                {
                    XtraMessageBox.Show(ParentForm, "Невозможно удалить мнемосхему.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The helper asks for confirmation with this text and then deletes the objects it
                // collects from the selection.
                VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(ParentForm, VspFormCommonHelper.GetObjectsToDelete(symbolSchemes), "Удалить выбранные элементы?" + "\r\n\r\n" + "ВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
            }
        }

        /// <summary>
        /// Returns null for an empty selection and for several selected schemes, so callers act
        /// only on exactly one.
        /// </summary>
        private DbSymbolScheme GetSelectedSymbolScheme()
        {
            DbSymbolScheme[] symbolSchemes = GetSelectedObjects().Cast<DbSymbolScheme>().ToArray();
            if (symbolSchemes.Length != 1)
                return null;
            return symbolSchemes[0];
        }

        /// <summary>
        /// Reads the chosen file, finds an existing scheme with the same Guid or creates one,
        /// writes the file's content into it and commits. Declining the replace prompt returns
        /// inside the using block, so the unit of work is disposed without committing. The grid
        /// learns of the new or changed row through data events, not from this method.
        /// </summary>
        private void Import()
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipmentEdit);
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;

            try
            {
                FileStore fileStore = FileStore.FromFile(openFileDialog.FileName);
                SymbolSchemeInfo reportInfo = SymbolSchemeInfo.Load(fileStore);
                using (UnitOfWork unitOfWork = VspClient.Default.CreateUnitOfWork(true))
                {
                    // The Guid is compared in its hyphenated "D" text form. ToArray runs the query
                    // before FirstOrDefault picks the first match in memory.
                    DbSymbolScheme dbSymbolScheme = unitOfWork.Query<DbSymbolScheme>().Where(c => c.Guid == reportInfo.Guid.ToString("D")).ToArray().FirstOrDefault();
                    if (dbSymbolScheme != null)
                    {
                        if (XtraMessageBox.Show(ParentForm, "Мнемосхема с таким идентификатором уже существует, заменить ее?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                            return;
                    }
                    else
                        dbSymbolScheme = new DbSymbolScheme(unitOfWork);

                    // The content is written through a database-backed store on the same unit of
                    // work, so the CommitChanges below saves it.
                    FileStore fileStore1 = FileStore.FromDatabase(dbSymbolScheme);
                    reportInfo.Save(fileStore1);

                    unitOfWork.CommitChanges();
                }
            }
            catch (Exception e)
            {
                // UserException messages are shown as they are, and any other failure shows the
                // generic file-load error.
                if (e is UserException)
                    XtraMessageBox.Show(ParentForm, e.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    XtraMessageBox.Show(ParentForm, ErrorEnum.FileLoadError.GetDescription(), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Saves the single selected scheme to a file the user picks, with a default file name
        /// built from the scheme's name.
        /// </summary>
        private void Export()
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipmentEdit);
            DbSymbolScheme symbolScheme = GetSelectedSymbolScheme();
            if (symbolScheme == null)
                return;

            saveFileDialog.FileName = FileHelper.GetCorrectFileName(symbolScheme.Name);
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return;

            try
            {
                using (UnitOfWork unitOfWork = VspClient.Default.CreateUnitOfWork(true))
                {
                    // Reloads the scheme by Id in a fresh unit of work, so the file gets the
                    // content from the store rather than the grid session's copy.
                    symbolScheme = unitOfWork.GetObjectByKey<DbSymbolScheme>(symbolScheme.Id);
                    SymbolSchemeInfo reportInfo = SymbolSchemeInfo.Load(FileStore.FromDatabase(symbolScheme));
                    FileStore fileStore1 = FileStore.FromFile(saveFileDialog.FileName);
                    reportInfo.Save(fileStore1);
                }

            }
            catch (Exception e)
            {
                // Errors are reported with the same two messages as Import.
                if (e is UserException)
                    XtraMessageBox.Show(ParentForm, e.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    XtraMessageBox.Show(ParentForm, ErrorEnum.FileLoadError.GetDescription(), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns the images collection.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup. images is first loaded from the resource stream, and the constructor
        /// then appends its four images after whatever that stream holds.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VspDataControlSymbolSchemesGrid));
            saveFileDialog = new SaveFileDialog();
            openFileDialog = new OpenFileDialog();
            images = new ImageCollection(components);
            ((ISupportInitialize)images).BeginInit();
            SuspendLayout();
            images.ImageStream = (ImageCollectionStreamer)resources.GetObject("images.ImageStream");
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            Name = "VspDataControlSymbolSchemesGrid";
            ((ISupportInitialize)images).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
