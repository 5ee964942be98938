/*
 * Shows the database's connection schemes (DbScheme) in a grid and runs the toolbar actions that
 * create, open, delete, import and export them. The constructor builds the table columns and adds
 * four extra toolbar buttons, each tagged with an action string. OnLoadData creates the session
 * once and fills the table through UpdateDataTable, passing every scheme through the optional
 * Filter. After that, data events reach OnUpdateObject and OnRemoveObject, which patch single rows
 * instead of rebuilding the table. OnAction sends toolbar commands to the Scheme* methods, which
 * either open VspFormScheme or copy a scheme between a file and the database in their own unit of
 * work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Properties;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Представляет контрол ввода данных "Схема подключения".
    /// </summary>
    public class VspDataControlSchemes : VspDataControlGrid
    {
        /// <summary>
        /// These are the extra table columns; colType and colGuid stay null outside debug mode, and
        /// FillRow checks for that before writing to them.
        /// </summary>
        private DataColumn colDescription;
        private DataColumn colSystemType;
        private DataColumn colSystem;
        private DataColumn colNote;
        private DataColumn colType;
        private DataColumn colGuid;
        /// <summary>
        /// Optional scheme filter; while it is null, Need lets every scheme into the table.
        /// </summary>
        private FilterScheme filter;
        private IContainer components;
        private OpenFileDialog openFileDialog;
        private SaveFileDialog saveFileDialog;
        protected BarButtonItem BarItemImport { get; private set; }
        protected BarButtonItem BarItemExport { get; private set; }
        protected BarButtonItem BarItemCopy { get; private set; }
        protected BarButtonItem BarItemAddFile { get; private set; }
        protected BarButtonItem BarItemEditFile { get; private set; }

        /// <summary>
        /// The setter compares by reference, so assigning the same instance again does nothing. A
        /// different instance rebuilds the table and then calls RaiseUpdateEditValue, but only once
        /// data has been loaded; before that the value is just stored and is applied by the first
        /// UpdateDataTable in OnLoadData.
        /// </summary>
        internal FilterScheme Filter
        {
            get { return filter; }
            set
            {
                if ((object)filter != (object)value)
                {
                    filter = value;
                    if (IsDataLoaded)
                    {
                        UpdateDataTable();
                        RaiseUpdateEditValue();
                    }
                }
            }
        }

        /// <summary>
        /// Создает экземпляр контрола.
        /// </summary>
        public VspDataControlSchemes()
        {
            InitializeComponent();

            // ColumnObject keeps the DbScheme instance itself in each row; FillRow writes it and
            // the row lookups in OnUpdateObject and OnRemoveObject pass the same instance to
            // Rows.Find.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(DbScheme), false, true);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);
            colDescription = VspDataHelper.AddColumn(Table, "Description", "Описание", typeof(string), true, false);
            colSystemType = VspDataHelper.AddColumn(Table, "SystemType", "Система", typeof(string), false, false);
            colSystem = VspDataHelper.AddColumn(Table, "System", "Системная", typeof(string), false, false);
            colNote = VspDataHelper.AddColumn(Table, "Note", "Примечание", typeof(string), true, false);
            // The Type and Guid columns are created only in debug mode, so in a normal build their
            // fields remain null.
            if (VspGlobal.IsDebug)
            {
                colType = VspDataHelper.AddColumn(Table, "Type", "Type", typeof(string), true, false);
                colGuid = VspDataHelper.AddColumn(Table, "Guid", "Guid", typeof(string), true, false);
            }
            // The table is bound before the GridView.Columns lookups below, which find grid
            // columns by the table's column names.
            InternalGridControl.DataSource = Table;

            // Скрываем лишнее
            GridView.Columns[ColumnObject.ColumnName].Visible = false;
            GridView.Columns[colDescription.ColumnName].Visible = false;

            // Сортируем
            GridView.Columns[ColumnName.ColumnName].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;

            // Создаем элементы панели инструментов, специфичные для схем подключения
            List<BarItemLink> added = new List<BarItemLink>();
            BarManager.ForceLinkCreate();

            // Экспорт
            ImagesMenu.InsertImage(Resources.Action_Export_16x16, "Action_Export_16x16", typeof(Resources), ImagesMenu.Images.Count);
            BarItemExport = new BarButtonItem(BarManager, "Экспорт...", ImagesMenu.Images.Count - 1);
            // The action type is Unknown and the string carries the meaning; OnAction switches on
            // these exact strings, so a renamed string here needs the same change there.
            BarItemExport.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "Export");
            BarItemExport.ItemClick += BarMenuItemClick;
            MenuBar.ItemLinks.Add(BarItemExport);
            MenuPopup.ItemLinks.Add(BarItemExport);

            // Импорт
            ImagesMenu.InsertImage(Resources.Action_Import_16x16, "Action_Import_16x16", typeof(Resources), ImagesMenu.Images.Count);
            BarItemImport = new BarButtonItem(BarManager, "Импорт...", ImagesMenu.Images.Count - 1);
            BarItemImport.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "Import");
            BarItemImport.ItemClick += BarMenuItemClick;
            MenuBar.ItemLinks.Add(BarItemImport);
            MenuPopup.ItemLinks.Add(BarItemImport);

            // Создание схемы подключения на диске
            ImagesMenu.InsertImage(Resources.ReportAdd_16x16, "ReportAdd_16x16", typeof(Resources), ImagesMenu.Images.Count);
            BarItemAddFile = new BarButtonItem(BarManager, "Создать схему подключения на диске...", ImagesMenu.Images.Count - 1);
            BarItemAddFile.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "SchemeAdd");
            BarItemAddFile.ItemClick += BarMenuItemClick;
            MenuBar.ItemLinks.Add(BarItemAddFile);
            MenuPopup.ItemLinks.Add(BarItemAddFile);

            // Редактирование схемы подключения на диске
            ImagesMenu.InsertImage(Resources.ReportEdit_16x16, "ReportEdit_16x16", typeof(Resources), ImagesMenu.Images.Count);
            BarItemEditFile = new BarButtonItem(BarManager, "Открыть схему подключения с диска...", ImagesMenu.Images.Count - 1);
            BarItemEditFile.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "SchemeEdit");
            BarItemEditFile.ItemClick += BarMenuItemClick;
            MenuBar.ItemLinks.Add(BarItemEditFile);
            MenuPopup.ItemLinks.Add(BarItemEditFile);

            // Выделяем новые элементы
            added.AddRange(BarItemExport.Links.Cast<BarItemLink>());
            added.AddRange(BarItemAddFile.Links.Cast<BarItemLink>());
            foreach (BarItemLink link in added)
                link.BeginGroup = true;

            // Нацеливаем диалоги
            openFileDialog.Filter = "Файлы схем подключения|*." + VspGlobal.FileExtentions.SchemeFile;
            saveFileDialog.Filter = "Файлы схем подключения|*." + VspGlobal.FileExtentions.SchemeFile;

            // Копирование по GUID в режиме отладки
            if (VspGlobal.IsDebug)
            {
                // In debug mode Ctrl+C also puts the focused scheme's Guid text on the clipboard;
                // the handler does nothing when the focused object is not a DbScheme.
                GridView.OptionsClipboard.AllowCopy = DevExpress.Utils.DefaultBoolean.True;
                GridView.KeyDown += (sender, e) =>
                {
                    DbScheme scheme = GetFocusedObject() as DbScheme;
                    if (scheme != null && e.Control && e.KeyCode == Keys.C)
                        Clipboard.SetText(scheme.Guid, TextDataFormat.UnicodeText);
                };
            }
        }

        /// <summary>
        /// Создает сессию источника данных.
        /// </summary>
        protected override void OnCreateSession()
        {
            // The session is created only once, and repeat calls keep it. It is subscribed to data
            // events for this control, and DbScheme's class info is added to SubscriptionClasses.
            if (Session == null)
            {
                Session = VspClient.Default.CreateUnitOfWork(true);
                VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Data);
                SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbScheme)));
            }
        }

        /// <summary>
        /// Загружает данные.
        /// </summary>
        protected override void OnLoadData()
        {
            // Loading runs once; later changes come from the Filter setter or from the per-object
            // data events.
            if (IsDataLoaded)
                return;

            OnCreateSession();
            UpdateDataTable();
        }

        /// <summary>
        /// Tells whether a scheme belongs in the table: always true without a filter, otherwise
        /// whatever Filter.AllowScheme returns.
        /// </summary>
        private bool Need(DbScheme dbScheme)
        {
            if (Filter == null)
                return true;
            return Filter.AllowScheme(dbScheme);
        }

        /// <summary>
        /// Full rebuild: clears every row, queries all DbScheme objects in the session and adds a
        /// row for each one that passes Need. EndUpdate sits in finally, so the update is closed
        /// even if the query or FillRow throws.
        /// </summary>
        private void UpdateDataTable()
        {
            try
            {
                BeginUpdate();
                Table.Rows.Clear();
                foreach (DbScheme scheme in Session.Query<DbScheme>())
                {
                    if (Need(scheme))
                    {
                        DataRow row = Table.NewRow();
                        FillRow(row, scheme);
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
        /// Sizes the columns to their content when the form loads, after the rows are in place.
        /// </summary>
        public override void OnFormLoad()
        {
            GridView.BestFitColumns();
        }

        /// <summary>
        /// Writes every column of one row from a scheme; it serves both new rows and rows being
        /// refreshed after a change.
        /// </summary>
        private void FillRow(DataRow row, DbScheme dbScheme)
        {
            row[ColumnObject] = dbScheme;
            row[ColumnName] = dbScheme.Name;
            row[colSystem] = dbScheme.IsSystem ? "да" : "нет";
            row[colDescription] = dbScheme.Description;
            row[colSystemType] = SchemeHelper.GetSystemTypeName((SchemeSystemTypeEnum)dbScheme.SystemType);

            // Example note: Heating flag set and IsDependent false gives "Через теплообменник";
            // Heating with IsDependent true gives "СО открытая" or "СО закрытая" by IsOpen; only
            // HotWater with IsDependent true leaves the note empty, and so does having neither
            // flag.
            string note = string.Empty;
            if (((SchemeSystemTypeEnum)(dbScheme.SystemType)).HasFlag(SchemeSystemTypeEnum.Heating)
                || ((SchemeSystemTypeEnum)(dbScheme.SystemType)).HasFlag(SchemeSystemTypeEnum.HotWater))
            {
                if (!dbScheme.IsDependent)
                    note += "Через теплообменник";
                else
                {
                    if (((SchemeSystemTypeEnum)(dbScheme.SystemType)).HasFlag(SchemeSystemTypeEnum.Heating))
                        note += dbScheme.IsOpen ? "СО открытая" : "СО закрытая";
                }
            }
            // An empty or blank note is stored as DBNull rather than as an empty string.
            row[colNote] = !note.IsNullOrWhiteSpace() ? note : (object)DBNull.Value;

            if (colType != null)
            {
                // The Type cell is written only when FindSchemeType recognises the Guid; otherwise
                // it is left as it was, which is DBNull for a new row.
                SchemeTypeEnum schemeType = SchemeHelper.FindSchemeType(dbScheme.Guid);
                if (schemeType != SchemeTypeEnum.Unknown)
                    row[colType] = schemeType.ToString();
            }
            if (colGuid != null)
                row[colGuid] = dbScheme.Guid;
        }

        /// <summary>
        /// Only objects whose exact runtime type is DbScheme are handled. There are four cases:
        /// passes the filter with a row (refresh it), passes without a row (add one), fails with a
        /// row (remove it, for example after an edit moved it out of the filter), fails without a
        /// row (nothing).
        /// </summary>
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object.GetType() != typeof(DbScheme))
                return;

            // Rows.Find searches the table's primary key with the DbScheme instance as the key
            // value; null means the scheme has no row yet.
            DataRow row = Table.Rows.Find(objectInfo.Object);
            if (Need((DbScheme)objectInfo.Object))
            {
                if (row != null)
                    FillRow(row, (DbScheme)objectInfo.Object);
                else
                {
                    row = Table.NewRow();
                    FillRow(row, (DbScheme)objectInfo.Object);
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
        /// Drops the row of a deleted scheme; events for other types, or for schemes that were
        /// filtered out and have no row, change nothing.
        /// </summary>
        protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object.GetType() != typeof(DbScheme))
                return;

            DataRow row = Table.Rows.Find(objectInfo.Object);
            if (row != null)
                Table.Rows.Remove(row);
        }

        /// <summary>
        /// In getting mode (GettingMode not 0) only ItemGet is looked at, and it only sets Handled
        /// when nothing is selected; every other action returns without running.
        /// </summary>
        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            object[] selObj = GetSelectedObjects();

            if (GettingMode != 0)
            {
                if (e.Action.ActionType == VspDataControlActionEnum.ItemGet)
                {
                    if ((selObj == null) || (selObj.Length == 0))
                        e.Handled = true;
                }
                return;
            }

            // The standard New and Open actions work on the database store; the custom buttons
            // arrive as Unknown with a string. A string that matches no case is ignored.
            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew:
                    SchemeAdd(FileStoreTypeEnum.Database);
                    break;
                case VspDataControlActionEnum.ItemOpen:
                    SchemeEdit(FileStoreTypeEnum.Database);
                    break;
                case VspDataControlActionEnum.ItemDelete:
                    SchemeRemove();
                    break;
                case VspDataControlActionEnum.Unknown:
                    if (e.Action.UserObject is string)
                    {
                        switch ((string)e.Action.UserObject)
                        {
                            case "Import":
                                SchemeImport();
                                break;
                            case "Export":
                                SchemeExport();
                                break;
                            case "SchemeAdd":
                                SchemeAdd(FileStoreTypeEnum.File);
                                break;
                            case "SchemeEdit":
                                SchemeEdit(FileStoreTypeEnum.File);
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Each button gets two flags. The first combines the EditScheme right with not being in
        /// getting mode, and for the two file buttons also debug mode. The second depends on the
        /// selection: Open and Export need exactly one scheme, Delete and Get need at least one.
        /// </summary>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            e.BarSettings[BarItemGet] = BarSetting.Set(e.IsGettingMode, e.SelectedObjects.Length != 0);
            e.BarSettings[BarItemNew] = BarSetting.Set(VspClient.Default.UserRights.Allow(UserRightEnum.EditScheme) && (!e.IsGettingMode), true);
            e.BarSettings[BarItemOpen] = BarSetting.Set(!e.IsGettingMode, e.SelectedObjects.Length == 1);
            e.BarSettings[BarItemDelete] = BarSetting.Set(VspClient.Default.UserRights.Allow(UserRightEnum.EditScheme) && (!e.IsGettingMode), e.SelectedObjects.Length != 0);
            e.BarSettings[BarItemExport] = BarSetting.Set(VspClient.Default.UserRights.Allow(UserRightEnum.EditScheme) && (!e.IsGettingMode), e.SelectedObjects.Length == 1);
            e.BarSettings[BarItemImport] = BarSetting.Set(VspClient.Default.UserRights.Allow(UserRightEnum.EditScheme) && (!e.IsGettingMode), true);
            e.BarSettings[BarItemAddFile] = BarSetting.Set(VspClient.Default.UserRights.Allow(UserRightEnum.EditScheme) && (!e.IsGettingMode) && VspGlobal.IsDebug, true);
            e.BarSettings[BarItemEditFile] = BarSetting.Set(VspClient.Default.UserRights.Allow(UserRightEnum.EditScheme) && (!e.IsGettingMode) && VspGlobal.IsDebug, true);
        }

        /// <summary>
        /// Outside debug mode, one system scheme anywhere in the selection blocks the whole
        /// deletion with a message. In debug mode system schemes can be deleted, and the helper
        /// still asks for confirmation.
        /// </summary>
        private void SchemeRemove()
        {
            DbScheme[] objList = GetSelectedObjects().Cast<DbScheme>().ToArray();

            if (!VspGlobal.IsDebug)
            {
                if (objList.Any(c => c.IsSystem))
                {
                    XtraMessageBox.Show(ParentForm, "Невозможно удалить системную схему подключения.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }

            VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(ParentForm, VspFormCommonHelper.GetObjectsToDelete(objList),
                "Удалить выбранные элементы?\r\n\r\nВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
        }

        /// <summary>
        /// The rights check is outside the try, so a denial throws to the caller instead of showing
        /// the file error. A new scheme starts from a store with no file or object, an empty
        /// SchemeInfo and a WrapScheme(null), and opens with reason New.
        /// </summary>
        private void SchemeAdd(FileStoreTypeEnum fileStoreType)
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EditScheme);

            try
            {
                FileStore fileStore = (fileStoreType == FileStoreTypeEnum.File)
                    ? FileStore.FromFile(null)
                    : FileStore.FromDatabase(null);
                SchemeInfo info = new SchemeInfo();
                WrapScheme wrap = new WrapScheme(null);
                VspFormManager.OpenForm<VspFormScheme>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.New,
                    fileStore, info, wrap);
            }
            catch
            {
                XtraMessageBox.Show(ParentForm, VspCommonHelper.GetDescription(ErrorEnum.FileCantReadOrAccess),
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The rights check on the file path is inside the try, so a denial there shows the file
        /// error message. The database path does not check rights before opening.
        /// </summary>
        private void SchemeEdit(FileStoreTypeEnum storeType)
        {
            try
            {
                switch (storeType)
                {
                    case FileStoreTypeEnum.File:
                        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EditScheme);
                        if (openFileDialog.ShowDialog() != DialogResult.OK)
                            return;
                        FileStore fileStore = FileStore.FromFile(openFileDialog.FileName);
                        SchemeInfo info = SchemeInfo.Load(fileStore);
                        VspFormManager.OpenForm<VspFormScheme>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify,
                            fileStore, info);
                        break;
                    case FileStoreTypeEnum.Database:
                        // Opening from the database needs exactly one selected scheme; with none
                        // or several the method just returns.
                        DbScheme[] objList = GetSelectedObjects().Cast<DbScheme>().ToArray();
                        if (objList.Length != 1)
                            return;
                        DbScheme dbScheme = objList[0];

                        if (dbScheme == null)
                            return;
                        fileStore = FileStore.FromDatabase(dbScheme);
                        info = SchemeInfo.Load(fileStore);
                        WrapScheme wrap = new WrapScheme(dbScheme);

                        // The prompt appears only outside debug mode, for a system scheme, and for
                        // a user who holds the EditScheme right. Yes edits a copy, No edits the
                        // original, and Cancel opens nothing.
                        if (!VspGlobal.IsDebug && VspClient.Default.UserRights.Allow(UserRightEnum.EditScheme) && dbScheme.IsSystem)
                        {
                            DialogResult result = XtraMessageBox.Show(ParentForm,
                                "Выбранная схема подключения является системной.\r\nВы хотите создать ее пользовательскую копию?", 
                                VspFormManager.AppCaptionName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                            if (result == DialogResult.Cancel)
                                return;
                            if (result == DialogResult.Yes)
                            {
                                // The copy gets a store with no database object, a SchemeInfo
                                // rebuilt through an XML round trip with IsSystem cleared, and a
                                // wrap cloned with null, so saving creates a new scheme.
                                fileStore = FileStore.FromDatabase(null);
                                var xInfo = new System.Xml.Linq.XElement("Scheme");
                                info.SaveToXml(xInfo);
                                info = SchemeInfo.LoadFromXml(xInfo);
                                info.IsSystem = false;
                                wrap = wrap.Clone(null);
                            }
                        }

                        VspFormManager.OpenForm<VspFormScheme>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify,
                            fileStore, info, wrap);
                        break;
                }
            }
            catch
            {
                XtraMessageBox.Show(ParentForm, VspCommonHelper.GetDescription(ErrorEnum.FileCantReadOrAccess),
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The rights check runs before the dialog and outside the try, so a denial throws to the
        /// caller.
        /// </summary>
        private void SchemeImport()
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EditScheme);

            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;

            try
            {
                FileStore fileStore = FileStore.FromFile(openFileDialog.FileName);
                SchemeInfo info = SchemeInfo.Load(fileStore);

                // The import uses its own unit of work, separate from the control's Session, and
                // commits only after the info is saved into the object; the Cancel return leaves
                // it without a commit.
                using (UnitOfWork unitOfWork = VspClient.Default.CreateUnitOfWork(true))
                {
                    // Matching is by Guid text in "D" format (32 hex digits split by hyphens). An
                    // existing scheme with that Guid is overwritten once the user confirms;
                    // otherwise a new DbScheme is created in this unit of work.
                    DbScheme dbScheme = unitOfWork.Query<DbScheme>().FirstOrDefault(c => c.Guid == info.Guid.ToString("D"));
                    if (dbScheme != null)
                    {
                        if (XtraMessageBox.Show(ParentForm, "Схема подключения с таким идентификатором уже существует, заменить ее?",
                            VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                            return;
                    }
                    else
                        dbScheme = new DbScheme(unitOfWork);

                    FileStore fileStoreOut = FileStore.FromDatabase(dbScheme);
                    info.Save(fileStoreOut);
                    
                    unitOfWork.CommitChanges();
                }
            }
            catch
            {
                XtraMessageBox.Show(ParentForm, VspCommonHelper.GetDescription(ErrorEnum.FileCantReadOrAccess),
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The rights check runs before the selection and the dialog. Export needs exactly one
        /// selected scheme, and the suggested file name is the scheme's name.
        /// </summary>
        private void SchemeExport()
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EditScheme);

            DbScheme scheme = GetSelectedScheme();
            if (scheme == null)
                return;

            saveFileDialog.FileName = scheme.Name;
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return;

            try
            {
                using (UnitOfWork unitOfWork = VspClient.Default.CreateUnitOfWork(true))
                {
                    // The scheme is loaded again by Id inside a new unit of work, so its content
                    // is read there and not through the control's session. Nothing is committed,
                    // since the database is only read.
                    scheme = unitOfWork.GetObjectByKey<DbScheme>(scheme.Id);
                    SchemeInfo info = SchemeInfo.Load(FileStore.FromDatabase(scheme));
                    FileStore fileStoreOut = FileStore.FromFile(saveFileDialog.FileName);
                    info.Save(fileStoreOut);
                }
            }
            catch
            {
                XtraMessageBox.Show(ParentForm, VspCommonHelper.GetDescription(ErrorEnum.FileCantReadOrAccess),
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Получает выбранную схему.
        /// </summary>
        /// <returns>
        /// Схема или null, если выбранных схем нет или выбрано несколько.
        /// </returns>
        private DbScheme GetSelectedScheme()
        {
            // Returns the scheme only when exactly one is selected; null for none or several.
            DbScheme[] objList = GetSelectedObjects().Cast<DbScheme>().ToArray();
            return objList.Length == 1 ? objList[0] : null;
        }

        /// <summary>
        /// A DbScheme is shown by its Name; any other object, or null, goes to the base class.
        /// </summary>
        protected override string GetEditValueItemDisplayText(object obj)
        {
            if (obj != null)
            {
                if (obj is DbScheme)
                    return ((DbScheme)obj).Name;
            }
            return base.GetEditValueItemDisplayText(obj);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container when managed resources are released, then
            // lets the base class clean up.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            openFileDialog = new OpenFileDialog();
            saveFileDialog = new SaveFileDialog();
            SuspendLayout();
            // 
            // VspDataControlSchemes
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            Name = "VspDataControlSchemes";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
