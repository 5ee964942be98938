/*
 * Imports measurement archives from Excel workbooks found in a configured folder. LoadDefines
 * lists the .xlsx and .xls files and wraps each one as an ExternalFileAlritroExcel. It also flags
 * files that share serial and system numbers with another file. LoadTables then counts the data
 * rows of the selected files that have no error. OnLoadDataTable reads one file, checks it against
 * its tagged measure scheme and turns its rows into an archive table whose columns come from
 * AlritroExcelFieldHelper. Problems are recorded in the file's Error and not thrown.
 * IsValidMeasureScheme decides whether a scheme fits a file by equipment serial number and system
 * number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.External.AlritroExcel
{
    /// <summary>
    /// Внешнее подключение для импорта данных из файлов формата Excel.
    /// </summary>
    [VspContentIdent("Connection:AlritroExcel")]
    public class ExternalConnectionAlritroExcel : ExternalConnection<ExternalConnectionSettingsAlritroExcel>
    {
        #region Construction and destruction

        public ExternalConnectionAlritroExcel(ExternalConnectionSettingsAlritroExcel connectionSettings) : base(connectionSettings)
        {
        }

        #endregion Construction and destruction

        #region ExternalConnection

        protected override bool OnOpen(bool throwOnError)
        {
            return base.OnOpen(throwOnError);
        }

        /// <summary>
        /// Загрузить определения таблиц и их содержания.
        /// </summary>
        /// <param name="work">Работа по перекачке архивов.</param>
        /// <returns>Данные (набор таблиц источника данных внешнего подключения).</returns>
        public override ExternalData LoadDefines(ExternalWork work)
        {
            ExternalData externalData = new ExternalData(this);
            // Only the top level of the folder is searched, for both Excel extensions.
            foreach (String file in DirectoryHelper.GetFilesSafe(ConnectionSettings.Path, "*.xlsx|*.xls", SearchOption.TopDirectoryOnly))
            {
                // Names beginning with ~$ are the lock files Office creates for open workbooks,
                // and they are left out.
                if (!Path.GetFileNameWithoutExtension(file).StartsWith("~$"))
                {
                    externalData.Files.Add(ExternalFileAlritroExcel.LoadFromFile(file));
                }
            }
            // Only files that loaded without error are compared. Files sharing both serial number
            // and system number form a group, and only groups of two or more are kept.
            IEnumerable<IGrouping<(string SerialNumber, int SystemNumber), ExternalFileAlritroExcel>> similars = externalData.Files
                .Where(it => it.Error == ErrorEnum.Ok)
                .GroupBy(it => (it.SerialNumber, it.SystemNumber))
                .Where(it => it.Count() > 1);
            // Every member of such a group is flagged, not just the extra ones. For example, two
            // files with the same serial and system 1 both get AlritroExcelImportTooSimilar, so
            // LoadTables skips them both.
            foreach (IGrouping<(string SerialNumber, int SystemNumber), ExternalFileAlritroExcel> list in similars)
            {
                list.ForEach(it =>
                {
                    it.Error = ErrorEnum.AlritroExcelImportTooSimilar;
                });
            }
            return externalData;
        }

        /// <summary>
        /// Загрузить количество строк в источниках данных (определить статистику таблиц).
        /// </summary>
        /// <param name="work">Работа по перекачке архивов.</param>
        public override void LoadTables(ExternalWork work)
        {
            foreach (ExternalFileAlritroExcel it in work.ExternalData.Files)
            {
                // Files that are not selected or already carry an error keep their previous
                // statistic.
                if (it.IsSelected && (it.Error == ErrorEnum.Ok))
                {
                    try
                    {
                        Int32 rowsCount = 0;
                        using (FileStream fs = new FileStream(it.FilePath, FileMode.Open, FileAccess.Read))
                        {
                            fs.Position = 0;
                            // The format is picked from the extension alone, and the check
                            // ignores case.
                            ISheet sheet = it.FilePath.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase) ? new XSSFWorkbook(fs).GetSheetAt(0) : new HSSFWorkbook(fs).GetSheetAt(0);
                            IRow row;
                            // Data starts at zero-based row 17, which is the 18th row of the
                            // sheet. The rows above it are not read.
                            Int32 rowIndex = 17;
                            // Counting stops at the first missing row or the first row whose first
                            // cell is not a date, so a gap or a footer ends the data. Example:
                            // dates in rows 17 to 40 and text in row 41 give 24 rows.
                            while (((row = sheet.GetRow(rowIndex)) != null) && ExternalFileAlritroExcel.TryGetDateTimeValue(row.GetCell(0), out _))
                            {
                                rowsCount++;
                                rowIndex++;
                            }
                        }
                        // The statistic is replaced only after a successful read. On failure it is
                        // left untouched and the error code is set instead.
                        it.TableStatistic = new ExternalTableStatistic();
                        it.TableStatistic.ExistRowCount = rowsCount;
                    }
                    catch (Exception exception)
                    {
                        // File access problems are kept apart from everything else. Any other
                        // exception, including parsing failures inside the workbook library, is
                        // reported as a format error.
                        if (exception is IOException)
                        {
                            it.Error = ErrorEnum.AlritroExcelImportFileIOError;
                        }
                        else
                        {
                            it.Error = ErrorEnum.AlritroExcelImportFileFormatError;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Загрузить значения из файла формата Excel в таблицу dataTable.
        /// </summary>
        /// <param name="path">Путь к файлу для загрузки таблицы.</param>
        /// <param name="result">Результирующая таблица с загруженными строками из файла.</param>
        /// <returns>Ошибка загрузки исходной таблицы.</returns>
        private ErrorEnum LoadSourceTable(string path, out DataTable result)
        {
            // result stays null on every failure path, so callers must check the returned code
            // first.
            result = null;
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    fs.Position = 0;
                    ISheet sheet = path.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase) ? new XSSFWorkbook(fs).GetSheetAt(0) : new HSSFWorkbook(fs).GetSheetAt(0);
                    DataTable dataTable = new DataTable("Table");
                    dataTable.AddColumn("Time", typeof(DateTime), false, false).DateTimeMode = DataSetDateTime.Unspecified;
                    // Column order matters, because the loop below writes cell i into column i.
                    // Sheet columns 1 to 11 therefore map to T1, T2, V1, M1, V2, M2, dV, dM, Q,
                    // TimeWork and TimeIdle in that order.
                    dataTable.AddColumn("T1", typeof(double), true, false);
                    dataTable.AddColumn("T2", typeof(double), true, false);
                    dataTable.AddColumn("V1", typeof(double), true, false);
                    dataTable.AddColumn("M1", typeof(double), true, false);
                    dataTable.AddColumn("V2", typeof(double), true, false);
                    dataTable.AddColumn("M2", typeof(double), true, false);
                    dataTable.AddColumn("dV", typeof(double), true, false);
                    dataTable.AddColumn("dM", typeof(double), true, false);
                    dataTable.AddColumn("Q", typeof(double), true, false);
                    dataTable.AddColumn("TimeWork", typeof(double), true, false);
                    dataTable.AddColumn("TimeIdle", typeof(double), true, false);
                    Int32 rowIndex = 17;
                    IRow row;
                    // This uses the same start row and stopping rule as the count in LoadTables,
                    // so both methods see the same rows as long as the file is unchanged.
                    while (((row = sheet.GetRow(rowIndex)) != null) && ExternalFileAlritroExcel.TryGetDateTimeValue(row.GetCell(0), out var rowTime))
                    {
                        DataRow dataRow = dataTable.NewRow();
                        dataRow.SetField(0, rowTime);
                        for (int i = 1; i <= 11; i++)
                        {
                            // Cells that are empty or not numeric are skipped and stay DBNull in
                            // the row.
                            if (ExternalFileAlritroExcel.TryGetNumericValue(row.GetCell(i), out var value))
                            {
                                dataRow.SetField(i, value);
                            }
                        }
                        dataTable.Rows.Add(dataRow);
                        rowIndex++;
                    }
                    result = dataTable;
                    return ErrorEnum.Ok;
                }
            }
            catch (Exception exception)
            {
                // The error codes are split the same way as in LoadTables.
                if (exception is IOException)
                {
                    return ErrorEnum.AlritroExcelImportFileIOError;
                }
                return ErrorEnum.AlritroExcelImportFileFormatError;
            }
        }

        /// <summary>
        /// Загрузить значения из таблицы dataTable во временную таблицу.
        /// </summary>
        /// <param name="work">Работа по перекачке архивов.</param>
        /// <param name="obj">Объект данных внешнего подключения.</param>
        /// <param name="rowsPart">Количество загружаемых строк (part).</param>
        /// <returns>Временная таблица.</returns>
        protected override DataTable OnLoadDataTable(ExternalWork work, ExternalDataObject obj, Int32? rowsPart)
        {
            // Any other object type, or a file not tagged with a DbMeasureScheme, gives null
            // without setting an error.
            if (obj is ExternalFileAlritroExcel it && (it.Tag is DbMeasureScheme dbMeasureScheme))
            {
                // Проверить применимость схемы измерения для внешнего файла
                if (!IsValidMeasureScheme(dbMeasureScheme, it, out var systemType))
                {
                    obj.Error = ErrorEnum.AlritroExcelImportMeasureSchemaNotApplicable;
                    return null;
                }

                // Загрузить схему из базы данных
                SchemeInfo schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(dbMeasureScheme.SchemeId));
                // A scheme that cannot be loaded is reported as a parse error.
                if (schemeInfo == null)
                {
                    obj.Error = ErrorEnum.SchemParse;
                    return null;
                }

                // Загрузить файл в формате Excel
                var error = LoadSourceTable(it.FilePath, out var sourceTable);
                if (error != ErrorEnum.Ok)
                {
                    obj.Error = error;
                    return null;
                }

                // Создать поля архива
                var fieldHelper = new AlritroExcelFieldHelper(schemeInfo, systemType);
                // Fields can hold fewer columns than the sheet, and only mapped columns appear in
                // the result table.
                List<AlritroExcelField> fields = fieldHelper.Fields;
                // The table name is built from the scheme and the archive type of the file's poll
                // data type.
                DataTable resultTable = new DataTable(SchemeHelper.GetArchiveTableName(schemeInfo, it.PollDataType.GetArchiveType()));
                // TimeStamp is an integer key computed from each row's time, while Time keeps the
                // original value.
                resultTable.AddColumn("TimeStamp", typeof(Int32), false, true);
                resultTable.AddColumn("Time", typeof(DateTime), false, false).DateTimeMode = DataSetDateTime.Unspecified;
                foreach (var field in fields)
                {
                    resultTable.AddColumn(field.SchemeFieldName, typeof(double), true, false);
                }

                // Заполнить поля архива
                IEnumerable<DataRow> rows = sourceTable.Rows.Cast<DataRow>().OrderBy(it => it.Field<DateTime>("Time"));
                // Rows are taken in ascending time order, whatever their order in the sheet.
                foreach (var row in rows)
                {
                    DataRow dataRow = resultTable.NewRow();
                    // The time stamp is always computed on the hourly archive grid.
                    dataRow.SetField("TimeStamp", new ArchiveTimeStamp(ArchiveTimeSpan.FromArchiveType(ArchiveTypeEnum.Hour), row.Field<DateTime>("Time")).ToInt());
                    dataRow.SetField("Time", row.Field<DateTime>("Time"));
                    foreach (var field in fields)
                    {
                        // A DBNull cell comes back as null and is written as null.
                        var value = row.Field<double?>(field.ExcelFieldName);
                        // Conversion runs only for fields that were declared with a unit and whose
                        // scheme parameter has a base unit. Of the mapped fields, only TimeWork
                        // and TimeIdle are declared with one.
                        if (field.ExcelMeasureUnit != null && field.SchemeMeasureUnit != null)
                        {
                            value = MeasureUnitHelper.Convert(value, field.ExcelMeasureUnit, field.SchemeMeasureUnit);
                        }
                        dataRow.SetValue(field.SchemeFieldName, value);
                    }
                    resultTable.Rows.Add(dataRow);
                }
                return resultTable;
            }
            return null;
        }

        #endregion ExternalConnection

        #region Others

        /// <summary>
        /// Найти схемы измерений, применимые для внешнего файла.
        /// </summary>
        /// <param name="measureSchemes">Список схем измерений.</param>
        /// <param name="externalFileAlritroExcel">Внешний файл.</param>
        public static DbMeasureScheme[] FindMeasureSchemes(IEnumerable<DbMeasureScheme> measureSchemes, ExternalFileAlritroExcel externalFileAlritroExcel)
        {
            // Schemes that pass IsValidMeasureScheme are kept in input order, and an empty input
            // gives an empty array.
            List<DbMeasureScheme> result = new List<DbMeasureScheme>();
            foreach (DbMeasureScheme measureScheme in measureSchemes)
            {
                if (IsValidMeasureScheme(measureScheme, externalFileAlritroExcel, out var _))
                {
                    result.Add(measureScheme);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Проверить применимость схемы измерения для внешнего файла.
        /// </summary>
        /// <param name="measureScheme">Схема измерения.</param>
        /// <param name="externalFileAlritroExcel">Внешний файл.</param>
        /// <param name="systemType">Тип системы схемы измерения.</param>
        public static bool IsValidMeasureScheme(DbMeasureScheme measureScheme, ExternalFileAlritroExcel externalFileAlritroExcel, out SchemeSystemTypeEnum systemType)
        {
            // Zero stands for no match, and the final return relies on it.
            systemType = 0;
            DbEquip equip = measureScheme.NodeEquipId?.EquipId;
            // The scheme must belong to equipment whose serial number equals the file's. A scheme
            // without equipment never matches.
            if (equip == null || equip.SerialNumber != externalFileAlritroExcel.SerialNumber)
            {
                return false;
            }
            EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
            if (equipType == null)
            {
                return false;
            }
            SchemeSystemTypeEnum mssType = (SchemeSystemTypeEnum)measureScheme.SchemeId.SystemType;
            if (externalFileAlritroExcel.SystemNumber == measureScheme.EquipSystemNumber)
            {
                if (mssType.HasFlag(SchemeSystemTypeEnum.I))
                {
                    systemType = SchemeSystemTypeEnum.I;
                }
                else if (mssType.HasFlag(SchemeSystemTypeEnum.II))
                {
                    systemType = SchemeSystemTypeEnum.II;
                }
            }
            else if (equipType.MeasureSystems.Count == 1 && externalFileAlritroExcel.SystemNumber == 2 && measureScheme.EquipSystemNumber == 1 && mssType.HasFlag(SchemeSystemTypeEnum.II))
            {
                // This is a special case for equipment with a single measure system. A file
                // numbered 2 still fits a scheme numbered 1 that has the II flag, and it is
                // imported as system II. Example: file system 2, scheme system 1, flags II give
                // systemType II and true.
                systemType = SchemeSystemTypeEnum.II;
            }

            // This is true exactly when one of the branches above picked a system.
            return systemType != 0;
        }

        #endregion Others
    }
}
