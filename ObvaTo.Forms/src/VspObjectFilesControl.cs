/*
 * Shows a list of file wrappers in a grid and lets the user add local files, open, export, rename
 * and mark entries as removed. The caller assigns ObjectFiles and TypeOfObject, OnLoadData turns
 * each wrapper not flagged IsRemoved into a table row, and OnAction sends toolbar and menu
 * commands to ItemNew, ItemOpen, ItemDelete, FileExport and FileRename. The table rows and the
 * ObjectFiles list are shared state that the handlers update together. A wrapper whose Object is
 * null is read from disk at FileName; otherwise its bytes are loaded from the database by
 * Object.Id in a short-lived unit of work. OnSelectionChanged decides which buttons are visible
 * for the current selection.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Forms.Properties;
using ObvaTo.Services.Clients;


namespace ObvaTo.Forms
{
    /// <summary>
    /// Верстальный объект для списка WrapObjectFile
    /// </summary>
    public class VspObjectFilesControl : VspDataControlGrid
    {
        /// <summary>
        /// List shared with the owner and assigned before OnLoadData reads its Count. ItemNew
        /// appends to it, ItemOpen and FileExport remove wrappers whose source has vanished, and
        /// ItemDelete keeps wrappers here but flags them IsRemoved.
        /// </summary>
        internal List<WrapObjectFile> ObjectFiles { get; set; }
        /// <summary>
        /// Concrete WrapObjectFile subtype that ItemNew builds through Activator with one null
        /// constructor argument, so it needs a constructor that accepts a single argument.
        /// </summary>
        internal Type TypeOfObject { get; set; }
        /// <summary>
        /// Extra grid columns beyond the inherited ColumnObject and ColumnName; FillRow fills all
        /// of them.
        /// </summary>
        private DataColumn columnTimeChanged;
        private DataColumn columnFormat;
        private DataColumn columnSize;
        /// <summary>
        /// Path-length ceiling of 260 characters, the classic Windows MAX_PATH. It caps the
        /// temporary path in ItemOpen, export target paths and the name length allowed in
        /// FileRename.
        /// </summary>
        private const int FILENAME_MAXLEN = 260;
        /// <summary>
        /// 50 * 1024 * 1024 = 52,428,800 bytes. ItemNew accepts a file of exactly this size and
        /// skips anything larger.
        /// </summary>
        private const int FILE_MAXSIZE = 50 * 1024 * 1024; //максимальный размер файла = 50 Мб
        /// <summary>
        /// Protected so derived controls can reach these buttons; OnSelectionChanged switches their
        /// visibility along with the inherited ones.
        /// </summary>
        protected DevExpress.XtraBars.BarButtonItem BarItemRename { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemExport { get; private set; }


        public VspObjectFilesControl()
        {
            // Must run first because the next line and later handlers use the dialogs it creates.
            InitializeComponent();
            folderBrowserDialog1.Description = "Выберите папку для сохранения файлов";

            // The Object column holds the wrapper itself, so each handler recovers it with
            // row.Field<WrapObjectFile>(ColumnObject). OnLoadData hides this column.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(WrapObjectFile), true, false);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", typeof(string), false, false);
            columnTimeChanged = VspDataHelper.AddColumn(Table, "TimeChanged", typeof(DateTime), false, false);
            columnFormat = VspDataHelper.AddColumn(Table, "Format", typeof(string), false, false);
            columnSize = VspDataHelper.AddColumn(Table, "Size", typeof(int), false, false);

            //Формирование пунктов контекстного меню
            BarManager.ForceLinkCreate();

            // The image is appended at the end, so after insertion its index is Images.Count - 1,
            // which is the index the button is given on the next line.
            ImagesMenu.InsertImage(Resources.Action_Export_16x16, "Action_Export_16x16", typeof(Resources), ImagesMenu.Images.Count);
            BarItemExport = new DevExpress.XtraBars.BarButtonItem(BarManager, "Экспорт...", ImagesMenu.Images.Count - 1);
            // The string "Export" in the tag is what OnAction matches under the Unknown action
            // type, so the two spellings must stay identical.
            BarItemExport.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "Export");
            BarItemExport.ItemClick += BarMenuItemClick;
            MenuBar.ItemLinks.Add(BarItemExport);
            MenuPopup.ItemLinks.Add(BarItemExport);

            ImagesMenu.InsertImage(Resources.Action_Rename_16x16, "Action_Rename_16x16", typeof(Resources), ImagesMenu.Images.Count);
            BarItemRename = new DevExpress.XtraBars.BarButtonItem(BarManager, "Переименовать...", ImagesMenu.Images.Count - 1);
            BarItemRename.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "Rename");
            BarItemRename.ItemClick += BarMenuItemClick;
            MenuBar.ItemLinks.Add(BarItemRename);
            MenuPopup.ItemLinks.Add(BarItemRename);

            //Регистрация дополнительных кнопок
            RegBarGroupItemLink(BarItemExport);
            RegBarGroupItemLink(BarItemRename);
        }


        protected override void OnLoadData()
        {
            // Each load replaces Session with a fresh unit of work.
            Session = VspClient.Default.CreateUnitOfWork(true);

            //Загрузить объекты
            if (ObjectFiles.Count > 0)
            {
                BeginUpdate();
                Table.Rows.Clear();
                foreach (var objectFile in ObjectFiles.Where(c => !c.IsRemoved))
                {
                    var rowNew = Table.NewRow();
                    FillRow(rowNew, objectFile);
                    Table.Rows.Add(rowNew);
                }
                EndUpdate();
            }

            // Binding happens after the rows exist. The grid columns are looked up below by
            // DataColumn names, so they can only be configured after this line.
            InternalGridControl.DataSource = Table;

            // The wrapper column stays in the table for the handlers but is hidden from the user.
            var gridColumn = GridView.Columns[ColumnObject.ColumnName];
            gridColumn.Caption = "Объект";
            gridColumn.Visible = false;

            gridColumn = GridView.Columns[ColumnName.ColumnName];
            gridColumn.Caption = "Имя";
            // Rows sort by name and then by change date, both ascending.
            gridColumn.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            gridColumn.MinWidth = 200;

            gridColumn = GridView.Columns[columnTimeChanged.ColumnName];
            gridColumn.Caption = "Дата изменения";
            gridColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            // Shows day, month and year only; the time part of the UTC timestamp is not displayed.
            gridColumn.DisplayFormat.FormatString = "dd.MM.yyyy";
            gridColumn.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            gridColumn.MinWidth = 150;

            GridView.Columns[columnFormat.ColumnName].Caption = "Тип";
            GridView.Columns[columnSize.ColumnName].Caption = "Размер файла, байт";

            //Убираем настройку полей таблицы
            foreach (DevExpress.XtraGrid.Columns.GridColumn gc in GridView.Columns)
            {
                // Each column is removed from show/hide customization, so the user cannot hide or
                // restore columns.
                gc.OptionsColumn.AllowShowHide = false; //Убираем гайку у заголовка таблицы
                gc.OptionsColumn.ShowInCustomizationForm = false;
            }

            GridView.BestFitColumns();
            // The flag is set only after the table is filled and the columns are configured.
            IsDataLoaded = true;
        }

        /// <summary>
        /// Refits the column widths when the host form loads, in addition to the fit done at the
        /// end of OnLoadData.
        /// </summary>
        public override void OnFormLoad()
        {
            GridView.BestFitColumns();
        }

        /// <summary>
        /// Splits the stored Name into stem and extension, so "report.pdf" shows as "report" in the
        /// Name column and ".pdf" in Format. ItemNew and FileRename reuse it to write fresh and
        /// renamed rows.
        /// </summary>
        private void FillRow(DataRow row, WrapObjectFile wrapObjectFile)
        {
            row[ColumnObject] = wrapObjectFile;
            row[ColumnName] = Path.GetFileNameWithoutExtension(wrapObjectFile.Name);
            row[columnTimeChanged] = wrapObjectFile.TimeChanged;
            row[columnFormat] = Path.GetExtension(wrapObjectFile.Name);
            row[columnSize] = wrapObjectFile.Size;
        }

        /// <summary>
        /// Standard actions map directly to handlers. Unknown actions carry a string tag set in the
        /// constructor, and any string other than "Export" or "Rename" is ignored.
        /// </summary>
        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew: ItemNew(); break;
                case VspDataControlActionEnum.ItemOpen: ItemOpen(); break;
                case VspDataControlActionEnum.ItemDelete: ItemDelete(); break;
                case VspDataControlActionEnum.Unknown:
                    if (e.Action.UserObject is string userAction)
                    {
                        switch (userAction)
                        {
                            case "Export": FileExport(); break;
                            case "Rename": FileRename(); break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// In getting mode all five buttons are hidden. In ReadOnly mode, New, Rename and Delete
        /// stay hidden while Open and Export still follow the selection. For example, with three
        /// rows selected in an editable control, New, Export and Delete show, and Open and Rename
        /// hide because both need exactly one row.
        /// </summary>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            bool isNewEnabled = false;
            bool isOpenEnabled = false;
            bool isRenameEnabled = false;
            bool isExportEnabled = false;
            bool isDeleteEnabled = false;

            if (!e.IsGettingMode)
            {
                //Определяем доступность кнопок
                if (!ReadOnly)
                {
                    isNewEnabled = true;
                    isRenameEnabled = (e.SelectedObjects.Length == 1);
                    isDeleteEnabled = (e.SelectedObjects.Length != 0);
                }
                isOpenEnabled = (e.SelectedObjects.Length == 1);
                isExportEnabled = (e.SelectedObjects.Length != 0);
            }

            //Устанавливаем доступность кнопок
            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(isNewEnabled);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(isOpenEnabled);
            e.BarSettings[BarItemRename] = BarSetting.SetVisibility(isRenameEnabled);
            e.BarSettings[BarItemExport] = BarSetting.SetVisibility(isExportEnabled);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(isDeleteEnabled);
        }

        /// <summary>
        /// Adds the picked files in stages: drop oversized files, resolve name clashes with
        /// existing rows, then create one wrapper and one row per remaining file. Cancel at any
        /// prompt adds nothing.
        /// </summary>
        private void ItemNew()
        {
            if (ReadOnly) { return; }
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                List<string> appropriateFileNames = new List<string>();
                List<string> excessiveFileNames = new List<string>();
                for (int i = 0; i < openFileDialog1.FileNames.Length; i++)
                {
                    FileInfo fileInfo = new FileInfo(openFileDialog1.FileNames[i]);
                    // The size comes from the file on disk at pick time, and the same file is
                    // measured again later when the wrapper is filled.
                    if (fileInfo.Length <= FILE_MAXSIZE)
                    {
                        appropriateFileNames.Add(openFileDialog1.FileNames[i]);
                    }
                    else
                    {
                        excessiveFileNames.Add(openFileDialog1.FileNames[i]);
                    }
                }

                DialogResult result = DialogResult.None;
                // Cancel on the size warning aborts the whole add. OK continues with only the
                // files within the limit.
                if (excessiveFileNames.Count > 0)
                {
                    string message = $"Размер файла не может превышать {FILE_MAXSIZE / (1024 * 1024)} Мб, следующие файлы будут проигнорированы:"
                        + Environment.NewLine
                        + Environment.NewLine
                        + excessiveFileNames.Aggregate((sum, next) => sum += Environment.NewLine + next);
                    result = XtraMessageBox.Show(ParentForm, message, VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    if (result != DialogResult.OK)
                    {
                        return;
                    }
                }

                // Collects the full names with extensions of chosen files that equal an existing
                // wrapper's Name. A chosen file is added once for every row that carries that
                // name.
                var matchingNames = new List<string>();
                foreach (var row in Table.Rows.Cast<DataRow>())
                {
                    var wrapObj = row.Field<WrapObjectFile>(ColumnObject);
                    matchingNames.AddRange(appropriateFileNames.Where(f => Path.GetFileName(f) == wrapObj.Name).Select(fn => Path.GetFileName(fn)));
                }

                // Starts out as every file within the size limit; only the No answer below narrows
                // it.
                var bufferlist = appropriateFileNames;
                if (matchingNames.Count > 0)
                {
                    string message = $"Некоторые имена файлов совпали, перезаписать их?"
                        + Environment.NewLine
                        + Environment.NewLine
                        + matchingNames.Aggregate((sum, next) => sum += Environment.NewLine + next);

                    result = XtraMessageBox.Show(ParentForm, message, VspFormManager.AppCaptionName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    // Yes replaces: existing rows with clashing names are flagged IsRemoved and
                    // dropped from the grid, then every chosen file is added. No keeps the
                    // existing rows and skips the clashing files. Cancel or closing the box
                    // returns with nothing added.
                    switch (result)
                    {
                        case DialogResult.Yes:
                            {
                                // Rows are gathered first and removed after the loop because
                                // removing them inside the foreach would change the collection the
                                // loop walks.
                                var rowsToDelete = new List<DataRow>();
                                BeginUpdate();
                                foreach (var row in Table.Rows.Cast<DataRow>())
                                {
                                    var wrapObj = row.Field<WrapObjectFile>(ColumnObject);
                                    if (matchingNames.Contains(wrapObj.Name))
                                    {
                                        // As in ItemDelete, the replaced wrapper stays in
                                        // ObjectFiles with the removal flag rather than being
                                        // taken out of the list.
                                        wrapObj.IsRemoved = true;
                                        rowsToDelete.Add(row);
                                    }
                                }

                                foreach (var row in rowsToDelete)
                                {
                                    Table.Rows.Remove(row);
                                }
                                EndUpdate();
                            }
                            break;
                        case DialogResult.No:
                            {
                                bufferlist = appropriateFileNames.Where(f => !matchingNames.Contains(Path.GetFileName(f))).ToList();
                            }
                            break;
                        default:
                            return;
                    }
                }

                foreach (string fileName in bufferlist)
                {
                    //Добавляем объекты
                    var wrapObject = (WrapObjectFile)Activator.CreateInstance(TypeOfObject, new object[1]);
                    // FileName keeps the full source path. ItemOpen and FileExport read from it
                    // while the wrapper has no stored Object.
                    wrapObject.FileName = fileName;
                    wrapObject.Name = Path.GetFileName(fileName);
                    // UTC last-write time, shown in the grid with date only.
                    wrapObject.TimeChanged = File.GetLastWriteTimeUtc(fileName);
                    // FileInfo.Length is a long, but FillRow stores it in the int Size column; the
                    // 50 Mb cap keeps it within int range.
                    wrapObject.Size = new FileInfo(fileName).Length;

                    BeginUpdate();
                    var rowNew = Table.NewRow();
                    FillRow(rowNew, wrapObject);
                    Table.Rows.Add(rowNew);
                    EndUpdate();

                    // Appending to ObjectFiles lets the owner see the new wrappers alongside the
                    // existing ones.
                    ObjectFiles.Add(wrapObject);
                }
            }
        }

        /// <summary>
        /// Acts only when exactly one row is selected, matching the Open button's visibility rule.
        /// </summary>
        private void ItemOpen()
        {
            //Открыть файл
            var rows = GetSelectedDataRows();
            if (rows.Length == 1)
            {
                var row = rows[0];
                var wrapObjectFile = row.Field<WrapObjectFile>(ColumnObject);

                try
                {
                    if (wrapObjectFile.Object == null)//Не хранится в базе
                    {
                        if (File.Exists(wrapObjectFile.FileName))
                        {
                            // The file on disk is opened in place through VspProcessHelper.Run.
                            VspProcessHelper.Run(wrapObjectFile.FileName, null, true);
                        }
                        else
                        {
                            // If the source file has vanished, both the grid row and the
                            // ObjectFiles entry are dropped before the error is shown.
                            BeginUpdate();
                            Table.Rows.Remove(row);
                            ObjectFiles.Remove(wrapObjectFile);
                            EndUpdate();
                            string message = "Файл не найден!" + Environment.NewLine
                                + Environment.NewLine + wrapObjectFile.FileName;
                            XtraMessageBox.Show(ParentForm, message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        // The stored record is fetched by the type from GetTypeOfDbObjectFile and
                        // the Id of Object. The unit of work is disposed when the else block ends.
                        using var session = VspClient.Default.CreateUnitOfWork(true);
                        //Создаем временный файл
                        var dbObjectFile = (IDbObjectFile)session.GetObjectByKey(wrapObjectFile.GetTypeOfDbObjectFile(), wrapObjectFile.Object.Id);
                        if (dbObjectFile == null)
                        {
                            // Only the grid row is removed here; ObjectFiles keeps the wrapper.
                            Table.Rows.Remove(row);
                            string message = "Файл отсутствует в базе!";
                            XtraMessageBox.Show(ParentForm, message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        // Stored files are written to a subfolder of the system temp path, which
                        // is created on first use.
                        string dir = Path.GetTempPath() + "Galleza" + Path.DirectorySeparatorChar.ToString();
                        if (!Directory.Exists(dir))
                        {
                            Directory.CreateDirectory(dir);
                        }
                        var filepath = dir + Path.GetFileName(wrapObjectFile.Name);
                        // Over-long paths keep the first 8 characters of the name, then "~", then
                        // the 8-character stem of Path.GetRandomFileName, then the original
                        // extension. For example, a long "Quarterly summary ... .docx" becomes
                        // "Quarterl~" plus eight random characters plus ".docx".
                        if (filepath.Length >= FILENAME_MAXLEN)
                        {
                            filepath = dir + Path.GetFileName(wrapObjectFile.Name).Substring(0, 8) + "~" + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + Path.GetExtension(wrapObjectFile.Name);
                        }
                        // An earlier copy with the same name is deleted first so the database
                        // bytes replace it.
                        if (File.Exists(filepath))
                        {
                            File.Delete(filepath);
                        }

                        File.WriteAllBytes(filepath, dbObjectFile.Data);
                        VspProcessHelper.Run(filepath, null, true);
                    }
                }
                catch (Exception e)
                {
                    // A UserException shows its own message, a Win32Exception with code 1223 is
                    // ignored silently, and any other failure shows the generic UnableToOpenFile
                    // text.
                    if (e is UserException)
                    {
                        XtraMessageBox.Show(ParentForm, e.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (e is Win32Exception && ((Win32Exception)e).NativeErrorCode == 1223)
                    {
                        //The operation was canceled by the user.
                    }
                    else
                    {
                        XtraMessageBox.Show(ParentForm, ErrorEnum.UnableToOpenFile.GetDescription(), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Soft delete: each wrapper stays in ObjectFiles with IsRemoved set, so the owner still
        /// sees it and OnLoadData skips it on reload. Only the grid rows disappear.
        /// </summary>
        private void ItemDelete()
        {
            if (ReadOnly) { return; }
            var rows = GetSelectedDataRows();
            if (rows.Length != 0)
            {
                if (XtraMessageBox.Show(ParentForm, "Удалить выбранные элементы?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    BeginUpdate();
                    foreach (var row in rows)
                    {
                        var wrapObj = row.Field<WrapObjectFile>(ColumnObject);

                        wrapObj.IsRemoved = true;
                        Table.Rows.Remove(row);
                    }
                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Builds the notice for exports whose sources were not found, with a computer section and
        /// a database section. It returns an empty string when both lists are empty, and FileExport
        /// relies on that to skip the dialog.
        /// </summary>
        public static string ConstructMessageByDeletedNames(List<string> deletedNamesFromComp, List<string> deletedNamesFromBase)
        {
            string message = string.Empty;
            if (deletedNamesFromComp.Count > 0)
            {
                message += "Имя на компьютере:" + Environment.NewLine;
                foreach (string elem in deletedNamesFromComp)
                {
                    message += elem + Environment.NewLine;
                }
            }
            if (deletedNamesFromBase.Count > 0)
            {
                // A blank line separates the two sections only when the computer section is
                // present.
                if (message != string.Empty)
                    message += Environment.NewLine;
                message += "Имя в базе:" + Environment.NewLine;
                foreach (string elem in deletedNamesFromBase)
                {
                    message += elem + Environment.NewLine;
                }
            }
            if (message != string.Empty)
            {
                // A total of exactly one name gets the singular heading; any larger total gets the
                // plural one.
                if (deletedNamesFromComp.Count + deletedNamesFromBase.Count == 1)
                    message = "Файл был пропущен, поскольку он не был найден." + Environment.NewLine + Environment.NewLine + message;
                else
                    message = "Некоторые файлы были пропущены, поскольку они не были найдены." + Environment.NewLine + Environment.NewLine + message;
            }
            return message;
        }

        /// <summary>
        /// Export runs in stages: pick a folder, resolve each selected wrapper to a target path
        /// while dropping sources that are gone, warn about missing and over-long names, ask about
        /// overwriting, then copy or write the files.
        /// </summary>
        private void FileExport()
        {
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                // Lazy sequence of the selected wrappers, read once by the Select and ToList
                // below.
                var rows = GetSelectedDataRows()
                    .Select(row => row.Field<WrapObjectFile>(ColumnObject));

                var tooLongFilenames = new List<string>();
                var deletedFilenamesFromComputer = new List<string>();
                var deletedFilenamesFromDB = new List<string>();
                // The lambda runs during ToList and has side effects: missing sources are recorded
                // and removed from ObjectFiles and the table at once. Those removals happen before
                // the user can cancel. Dropped or over-long entries return null and are filtered
                // out; kept entries pair the wrapper with its target path.
                var fileNames = rows.Select(wrapObjectFile =>
                {
                    if (wrapObjectFile.Object == null)//Не хранится в базе
                    {
                        if (!File.Exists(wrapObjectFile.FileName))
                        {
                            deletedFilenamesFromComputer.Add(wrapObjectFile.FileName);
                            BeginUpdate();
                            ObjectFiles.Remove(wrapObjectFile);
                            // The row to drop is the first whose wrapper FileName has the same
                            // stem without extension as the missing file.
                            Table.Rows.Remove(Table.Rows.Cast<DataRow>().First(row => Path.GetFileNameWithoutExtension(row.Field<WrapObjectFile>(ColumnObject).FileName) ==
                            Path.GetFileNameWithoutExtension(wrapObjectFile.FileName)));
                            EndUpdate();
                            return null;
                        }
                    }
                    else
                    {
                        using var session = VspClient.Default.CreateUnitOfWork(true);
                        var dbObjectFile = (IDbObjectFile)session.GetObjectByKey(wrapObjectFile.GetTypeOfDbObjectFile(), wrapObjectFile.Object.Id);
                        if (dbObjectFile == null)
                        {
                            deletedFilenamesFromDB.Add(wrapObjectFile.Name);
                            BeginUpdate();
                            ObjectFiles.Remove(wrapObjectFile);
                            // Database-backed wrappers are matched by Name, and the first row with
                            // that name is removed.
                            Table.Rows.Remove(Table.Rows.Cast<DataRow>().First(row => row.Field<WrapObjectFile>(ColumnObject).Name == wrapObjectFile.Name));
                            EndUpdate();
                            return null;
                        }
                    }
                    // A selected path of length 3 is a drive root such as "C:\" that already ends
                    // with a separator, giving "C:\a.txt". Otherwise a separator is added, so
                    // "D:\Out" gives "D:\Out\a.txt".
                    string fileName = (folderBrowserDialog1.SelectedPath.Length == 3) ? folderBrowserDialog1.SelectedPath + wrapObjectFile.Name :
                        folderBrowserDialog1.SelectedPath + Path.DirectorySeparatorChar.ToString() + wrapObjectFile.Name;
                    // Targets of 260 characters or more are collected for a warning and not
                    // exported.
                    if (fileName.Length < FILENAME_MAXLEN)
                    {
                        return new { wrapObjectFile = wrapObjectFile, fileName = fileName };
                    }
                    else
                    {
                        tooLongFilenames.Add(fileName);
                        return null;
                    }
                }).Where(t => t != null).ToList();


                // Cancel on the missing-files notice stops the export, but the rows and list
                // entries removed above stay removed.
                string message = ConstructMessageByDeletedNames(deletedFilenamesFromComputer, deletedFilenamesFromDB);
                if (message != string.Empty && XtraMessageBox.Show(ParentForm, message, VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                {
                    return;
                }
                if (tooLongFilenames.Count() > 0)
                {
                    string toolongMessege = $"Имена следующих файлов слишком длинные, они будут проигнорированы:" + Environment.NewLine + Environment.NewLine +
                        tooLongFilenames.Select(tl => Path.GetFileName(tl)).Aggregate((sum, next) => sum += Environment.NewLine + next);
                    if (XtraMessageBox.Show(ParentForm, toolongMessege, VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                    {
                        return;
                    }
                }
                bool overwriteFiles = false;
                // Lazy query, so File.Exists is evaluated again for Count and again when the
                // message is built.
                var matchingFileNames = fileNames.Where(pair => File.Exists(pair.fileName));
                if (matchingFileNames.Count()>0)
                {
                    string fileNameMessage = $"В папке уже существуют файлы с такими именами, перезаписать их?" + Environment.NewLine + Environment.NewLine +
                        matchingFileNames.Select(t => Path.GetFileName(t.fileName)).Aggregate((sum, next) => sum += Environment.NewLine + next);
                    // Yes overwrites existing targets, No keeps them and skips those files, and
                    // Cancel stops the export.
                    var result = XtraMessageBox.Show(ParentForm, fileNameMessage, VspFormManager.AppCaptionName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                    {
                        overwriteFiles = true;
                    }
                    else if (result == DialogResult.No)
                    {
                        overwriteFiles = false;
                    }
                    else return;
                }

                try
                {
                    // A target that exists and is not overwritten is skipped without a notice.
                    // Overwriting also requires the target to differ from the source path, so a
                    // disk file is never deleted before being copied onto itself.
                    foreach (var pair in fileNames)
                    {
                        if (pair.wrapObjectFile.Object == null)//Не хранится в базе
                        {
                            if (!File.Exists(pair.fileName))
                            {
                                File.Copy(pair.wrapObjectFile.FileName, pair.fileName);
                            }
                            else if (overwriteFiles==true && pair.wrapObjectFile.FileName != pair.fileName)
                            {
                                File.Delete(pair.fileName);
                                File.Copy(pair.wrapObjectFile.FileName, pair.fileName);
                            }
                        }
                        else
                        {
                            using var session = VspClient.Default.CreateUnitOfWork(true);
                            // The record is fetched again in a new unit of work. The earlier
                            // existence check used a different session that was already disposed.
                            var dbObjectFile = (IDbObjectFile)session.GetObjectByKey(pair.wrapObjectFile.GetTypeOfDbObjectFile(), pair.wrapObjectFile.Object.Id);
                            if (!File.Exists(pair.fileName))
                            {
                                File.WriteAllBytes(pair.fileName, dbObjectFile.Data);
                            }
                            else if (overwriteFiles==true && pair.wrapObjectFile.FileName != pair.fileName)
                            {
                                File.Delete(pair.fileName);
                                File.WriteAllBytes(pair.fileName, dbObjectFile.Data);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The first failure ends the loop. Files written before it stay in the folder,
                    // and one message is shown.
                    if (e is UserException)
                    {
                        XtraMessageBox.Show(ParentForm, e.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        XtraMessageBox.Show(ParentForm, ErrorEnum.UnableToOpenFile.GetDescription(), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Renames only the entry, never a file on disk. The user edits the stem while the
        /// extension is kept. The prompt repeats until the name is unique among the other rows or
        /// the dialog is cancelled.
        /// </summary>
        private void FileRename()
        {
            if (ReadOnly) { return; }
            //Переименовать существующий файл
            var rowsRename = GetSelectedDataRows();
            if (rowsRename.Length == 1)
            {
                try
                {
                    var wrapObjectFile = rowsRename[0].Field<WrapObjectFile>(ColumnObject);

                    string filename = Path.GetFileNameWithoutExtension(wrapObjectFile.Name);
                    string result;
                    while (true)
                    {
                        // The length limit leaves room for the extension and 3 more characters;
                        // with ".pdf" it is 260 - 4 - 3 = 253. A null result means the dialog was
                        // cancelled.
                        result = (string)VspFormManager.OpenForm<VspFormFileNameChange>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, filename, FILENAME_MAXLEN - Path.GetExtension(wrapObjectFile.Name).Length - 3);
                        if (result == null)
                        {
                            return;
                        }
                        result += Path.GetExtension(wrapObjectFile.Name);

                        //Проверяем, что такое имя файла не существует
                        if (Table.Rows.Cast<DataRow>().Where(row => !row.Equals(rowsRename[0])).FirstOrDefault(row => result == Path.GetFileName(row.Field<WrapObjectFile>(ColumnObject).Name)) == null)
                        {
                            break;
                        }
                        else
                        {
                            string message = "Такое имя уже существует, попробуйте изменить его."
                                + Environment.NewLine + Environment.NewLine + result;
                            XtraMessageBox.Show(ParentForm, message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                            // After a clash the dialog reopens filled with the rejected stem so
                            // the user can adjust it.
                            filename = Path.GetFileNameWithoutExtension(result);
                        }
                    }

                    // Only Name changes; FileName keeps the original path, so disk-backed wrappers
                    // still open and export from where they were picked.
                    wrapObjectFile.Name = result;
                    FillRow(rowsRename[0], wrapObjectFile);
                }
                catch (Exception e)
                {
                    if (e is UserException)
                    {
                        XtraMessageBox.Show(ParentForm, e.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        XtraMessageBox.Show(ParentForm, ErrorEnum.UnableToOpenFile.GetDescription(), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }


        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Designer image collection; the constructor's menu icons go into ImagesMenu, not here.
        /// </summary>
        private DevExpress.Utils.ImageCollection imageCollection1;
        /// <summary>
        /// Multiselect is enabled in InitializeComponent, so FileNames in ItemNew may hold several
        /// paths.
        /// </summary>
        private OpenFileDialog openFileDialog1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer-created components before the base class cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspObjectFilesControl));
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            this.SuspendLayout();
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Set_ParamArchive, "Set_ParamArchive", typeof(ObvaTo.Forms.Properties.Resources), 0);
            this.imageCollection1.Images.SetKeyName(0, "Set_ParamArchive");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Set_ParamArchiveGray, "Set_ParamArchiveGray", typeof(ObvaTo.Forms.Properties.Resources), 1);
            this.imageCollection1.Images.SetKeyName(1, "Set_ParamArchiveGray");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Set_ParamArray, "Set_ParamArray", typeof(ObvaTo.Forms.Properties.Resources), 2);
            this.imageCollection1.Images.SetKeyName(2, "Set_ParamArray");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Set_ParamArrayGray, "Set_ParamArrayGray", typeof(ObvaTo.Forms.Properties.Resources), 3);
            this.imageCollection1.Images.SetKeyName(3, "Set_ParamArrayGray");
            // 
            // VspEquipFilesControl
            // 
            this.openFileDialog1.Multiselect = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspEquipFilesControl";
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// Used by FileExport to pick the target folder; its prompt text is set in the constructor.
        /// </summary>
        private FolderBrowserDialog folderBrowserDialog1;

        #endregion
    }
}
