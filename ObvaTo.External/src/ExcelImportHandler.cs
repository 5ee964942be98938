/*
 * Imports the first sheet of an .xls or .xlsx workbook, read with NPOI, into a list of
 * tag-to-value dictionaries, driven by a JSON specification loaded in the constructor.
 * ParseExcelFile creates one parser per column spec and fills each enabled mapping's lookup table
 * from its own sheet. It then finds the header row by column titles and passes each later row to
 * the parsers of the matched columns. ApplyTagMappings, ApplyMultiTagMappings and SetConstants
 * then rewrite ParseResultRows in place, so they need ParseExcelFile to run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using NPOI;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using ObvaTo.Data.Validation;
using ObvaTo.External.Common;
using ObvaTo.External.Common.Import;

using Excel = NPOI.SS.UserModel;

namespace ObvaTo.External {
    public class ExcelImportHandler {
        /// <summary>
        /// Deserialized once. Parsing writes resolved column indexes and MappingData back into the
        /// mapping objects held here, so those objects carry state between ParseExcelFile and the
        /// Apply methods.
        /// </summary>
        private readonly ExcelImportSpecification _spec;
        private string _excelFilePath;

        /// <summary>
        /// Keyed by the column spec objects themselves, so lookups work only with the same
        /// instances taken from _spec.Columns. The value is null for a parser name GetParser does
        /// not know.
        /// </summary>
        private Dictionary<ColumnImportSpecification, IColumnDataParser> ColumnParserMap;

        public ExcelImportSpecification Specification {
            get { return _spec; }
        }

        /// <summary>
        /// Stays null until ParseExcelFile runs. Rows that produced no values at all are not added.
        /// </summary>
        public List<Dictionary<string, object>> ParseResultRows { get; private set; }

        /// <summary>
        /// Maps a zero-based sheet column index to every column spec whose title matches that
        /// header cell. When several specs share a title, they all parse the same cell.
        /// </summary>
        private Dictionary<int, ColumnImportSpecification[]> ColumnMap = new Dictionary<int, ColumnImportSpecification[]>();

        /// <summary>
        /// Only the specification is read here. The workbook path is just stored and is opened by
        /// ParseExcelFile.
        /// </summary>
        public ExcelImportHandler(string specFilePath, string excelFilePath) {
            var specText = File.ReadAllText(specFilePath, Encoding.UTF8);
            _spec = JsonConvert.DeserializeObject<ExcelImportSpecification>(specText);

            _excelFilePath = excelFilePath;
        }

        public GenericValidationResult<ExcelImportErrorEnum> ValidateSpecification() {
            return _spec.Validate();
        }

        /// <summary>
        /// Only the extension is checked, case-insensitively. For example, "Data.XLSX" opens as
        /// XSSF, while any other name, including ".xlsm", is handed to HSSF.
        /// </summary>
        private bool IsNewExcel() {
            return _excelFilePath.ToLower().EndsWith(".xlsx");
        }

        /// <summary>
        /// When it returns, it returns true. A missing file, a missing mapping sheet or a missing
        /// header row surfaces as an exception instead.
        /// </summary>
        public bool ParseExcelFile() {
            ParseResultRows = new List<Dictionary<string, object>>();
            var success = false;

            using (var reader = new FileStream(_excelFilePath, FileMode.Open, FileAccess.Read)) {
                IWorkbook book = null;
                if (!IsNewExcel()) {
                    var xls = new HSSFWorkbook(reader);
                    book = xls;
                }
                else {
                    var xlsx = new XSSFWorkbook(reader);
                    book = xlsx;
                }

                // Data rows come only from the first sheet. Other sheets are read only when a
                // mapping names them.
                ISheet sheet = book.GetSheetAt(0);

                var headerFound = false;

                // Built before any row is read, because TryParseRow looks up every column's parser
                // here.
                ColumnParserMap = _spec.Columns.ToDictionary(c => c, c => GetParser(c));

                // The lookup tables are filled before the data rows are read. ApplyTagMappings and
                // ApplyMultiTagMappings later depend on the MappingData filled here.
                LoadTagMappings(book);
                LoadMultiTagMappings(book);

                // Non-empty rows before the header that do not qualify as the header are ignored.
                // After the header is found, every non-empty row is treated as data.
                foreach (IRow currentRow in sheet) {
                    if (IsEmptyRow(currentRow)) {
                        continue;
                    }

                    if (!headerFound) {
                        if (IsHeaderRow(currentRow)) {
                            MakeColumnMap(currentRow);
                            headerFound = true;
                        }
                    }
                    else {
                        TryParseRow(currentRow);
                    }
                }

                // A sheet with no row containing every column title fails here, even if all its
                // rows were empty.
                if (!headerFound) {
                    throw new UserException("В файле Excel не найдена строка с заголовками столбцов!");
                }

                success = true;
            }

            return success;
        }

        /// <summary>
        /// Each tag used by a field of a present, non-empty object spec needs a source. A source is
        /// a column tag, a constant tag, or the target tag of an enabled mapping. Every key tag of
        /// an enabled mapping needs a source as well. For example, a field tag "x" with only a
        /// constant for "y" yields ["x"] and false.
        /// </summary>
        public bool ValidateAllTags(out string[] invalidTags)
        {
            var objectSpecs = new[]
            {
                _spec.Objects.Equip,
                _spec.Objects.EquipType,
                _spec.Objects.GroupConnection,
                _spec.Objects.Address,
                _spec.Objects.Node
            };

            // Collect the names of all tags defined by object specifications
            var specTags = new HashSet<string>();
            foreach (var objectSpec in objectSpecs)
            {
                if (objectSpec == null || objectSpec.Fields == null || !objectSpec.Fields.Any())
                {
                    continue;
                }

                // A disabled optional object spec adds no required tags.
                if (objectSpec is OptionalObjectImportSpecification optional && !optional.Enabled)
                {
                    continue;
                }
            
                specTags.AddRange(objectSpec.Fields.Select(f => f.Tag));
            }

            // Collect the source tags which would be processed for the import
            var sourceTags = new HashSet<string>();
            if (_spec.Columns != null && _spec.Columns.Any())
            {
                sourceTags.AddRange(_spec.Columns.SelectMany(c => c.Tags));
            }

            if (_spec.Constants != null && _spec.Constants.Any())
            {
                sourceTags.AddRange(_spec.Constants.Select(c => c.Tag));
            }

            if (_spec.TagMappings != null && _spec.TagMappings.Any())
            {
                sourceTags.AddRange(_spec.TagMappings.Where(m => m.Enabled).Select(m => m.TargetTag));
            }

            if (_spec.MultiTagMappings != null && _spec.MultiTagMappings.Any())
            {
                sourceTags.AddRange(_spec.MultiTagMappings.Where(m => m.Enabled).Select(m => m.TargetTag));
            }

            // Determine which tags, if any, defined in the spec are missing sources for
            var missingTags = specTags
                .Where(t => !sourceTags.Contains(t))
                .ToHashSet();

            // If tag mappings enabled, also check all keyTags to detect undefined ones
            if (_spec.TagMappings != null)
            {
                // A mapping key may be the target tag of another mapping, because targets were
                // added to sourceTags above.
                missingTags.AddRange(_spec.TagMappings
                    .Where(m => m.Enabled && !sourceTags.Contains(m.KeyTag))
                    .Select(m => m.KeyTag));
            }

            // Same for multi tag mappings
            if (_spec.MultiTagMappings != null)
            {
                _spec.MultiTagMappings.Where(m => m.Enabled).ForEach(m =>
                {
                    missingTags.AddRange(m.KeyTags.Where(t => !sourceTags.Contains(t)));
                });
            }

            // The result is a set, so a tag missing for several reasons is reported once. An empty
            // array means true.
            invalidTags = missingTags.ToArray();
            return invalidTags.Length == 0;
        }

        /// <summary>
        /// Only enabled mappings with a SheetName read a sheet. Other enabled mappings keep the
        /// MappingData given in the specification, or an empty dictionary. Non-empty rows before
        /// the header are skipped, and rows after it add entries to MappingData.
        /// </summary>
        private void LoadTagMappings(IWorkbook workbook) {
            if (_spec.TagMappings == null) {
                return;
            }

            foreach (var mapping in _spec.TagMappings) {
                if (!mapping.Enabled) {
                    continue;
                }

                if (mapping.MappingData == null) {
                    mapping.MappingData = new Dictionary<string, object>();
                }

                if (mapping.SheetName != null) {
                    var sheet = workbook.GetSheet(mapping.SheetName);

                    if (sheet == null) {
                        throw new UserException($"Лист \"{mapping.SheetName}\" не найден!");
                    }

                    // When both column indexes are configured, no header is searched for, so every
                    // non-empty row, including the first one, is read as data.
                    var foundHeader = mapping.KeyColumnIndex.HasValue && mapping.ValueColumnIndex.HasValue;

                    foreach (IRow row in sheet) {
                        if (IsEmptyRow(row)) {
                            continue;
                        }

                        if (!foundHeader) {
                            if (TryProcessMappingHeaderRow(mapping, row)) {
                                foundHeader = true;
                            }
                        }
                        else {
                            ProcessMappingRow(mapping, row);
                        }
                    }

                    if (!foundHeader) {
                        throw new UserException($"Лист \"{mapping.SheetName}\": не найдена строка с заголовками столбцов!");
                    }
                }
            }
        }

        /// <summary>
        /// Works like LoadTagMappings, except that a mapping row has several key columns and each
        /// row is appended as a list item.
        /// </summary>
        private void LoadMultiTagMappings(IWorkbook workbook) {
            if (_spec.MultiTagMappings == null) {
                return;
            }

            foreach (var mapping in _spec.MultiTagMappings) {
                if (!mapping.Enabled) {
                    continue;
                }

                if (mapping.MappingData == null) {
                    mapping.MappingData = new List<MultiTagMappingDataItem>();
                }

                if (mapping.SheetName != null) {
                    var sheet = workbook.GetSheet(mapping.SheetName);

                    if (sheet == null) {
                        throw new UserException($"Лист \"{mapping.SheetName}\" не найден!");
                    }

                    // The header search is skipped only when key indexes are given and the value
                    // index is set.
                    var foundHeader = mapping.KeyColumnIndexes != null && mapping.KeyColumnIndexes.Length > 0 && mapping.ValueColumnIndex.HasValue;

                    foreach (IRow row in sheet) {
                        if (IsEmptyRow(row)) {
                            continue;
                        }

                        if (!foundHeader) {
                            if (TryProcessMultiTagMappingHeaderRow(mapping, row)) {
                                foundHeader = true;
                            }
                        }
                        else {
                            ProcessMultiTagMappingRow(mapping, row);
                        }
                    }

                    if (!foundHeader) {
                        throw new UserException($"Лист \"{mapping.SheetName}\": не найдена строка с заголовками столбцов!");
                    }
                }
            }
        }

        /// <summary>
        /// Returns a one-based column number, or -1 when the column cannot be found. A configured
        /// index is returned unchanged, so configured indexes must also be one-based. Otherwise,
        /// the column of the first string cell equal to columnName is used. For example, a match in
        /// column C (ColumnIndex 2) gives 3.
        /// </summary>
        private Int32 GetColumnIndex(IRow row, int? columnIndex, string columnName) {
            var result = columnIndex.HasValue ? columnIndex.Value : -1;
            if (result == -1) {
                var headerCell = FindHeaderCell(row, columnName);
                if (!headerCell.IsNullOrDefaultValue()) {
                    result = headerCell.ColumnIndex + 1;
                }
            }
            return result;
        }

        /// <summary>
        /// A row becomes the header only when both the key column and the value column resolve. The
        /// resolved indexes are then stored on the mapping, and ProcessMappingRow uses them for
        /// every later row.
        /// </summary>
        private bool TryProcessMappingHeaderRow(TagMappingSpecification mapping, IRow row) {
            var result = false;

            var keyIndex = GetColumnIndex(row, mapping.KeyColumnIndex, mapping.KeyColumnName);
            var valueIndex = GetColumnIndex(row, mapping.ValueColumnIndex, mapping.ValueColumnName);

            if (keyIndex != -1 && valueIndex != -1) {
                if (keyIndex == valueIndex) {
                    throw new UserException($"Mapping \"{mapping.SheetName}\": колонки ключа и значения должны быть разными!");
                }

                result = true;
                mapping.KeyColumnIndex = keyIndex;
                mapping.ValueColumnIndex = valueIndex;
            }

            return result;
        }

        /// <summary>
        /// Configured KeyColumnIndexes are used as given. Otherwise, every key name must resolve in
        /// this row. If either list resolves to nothing, this row is not the header, and the caller
        /// throws if no row qualifies.
        /// </summary>
        private bool TryProcessMultiTagMappingHeaderRow(MultiTagMappingSpecification mapping, IRow row) {
            var result = false;
            var keyIndexes = mapping.KeyColumnIndexes != null ? mapping.KeyColumnIndexes : null;
            if (mapping.KeyColumnIndexes == null && mapping.KeyColumnNames != null) {
                // The array is prefilled with -1, so after a break any unresolved name is still -1
                // and the Any check below rejects the row.
                var tempIndexes = Enumerable.Repeat(-1, mapping.KeyColumnNames.Length).ToArray();
                for (int i = 0; i < mapping.KeyColumnNames.Length; i++) {
                    var keyColumnName = mapping.KeyColumnNames[i];
                    var keyIndex = GetColumnIndex(row, null, keyColumnName);
                    if (keyIndex == -1) {
                        break;
                    }
                    else {
                        tempIndexes[i] = keyIndex;
                    }
                }
                if (!tempIndexes.Any(i => i == -1)) {
                    keyIndexes = tempIndexes;
                }
            }
            var valueIndex = GetColumnIndex(row, mapping.ValueColumnIndex, mapping.ValueColumnName);

            if (keyIndexes != null && valueIndex != -1) {
                // If any key column coincides with the value column, a UserException is thrown
                // instead of silently reading the same cell twice.
                if (keyIndexes.Any(keyIndex => keyIndex == valueIndex)) {
                    throw new UserException($"Mapping \"{mapping.SheetName}\": колонки ключа и значения должны быть разными!");
                }

                result = true;
                if (keyIndexes != null) {
                    mapping.KeyColumnIndexes = keyIndexes;
                }
                mapping.ValueColumnIndex = valueIndex;
            }

            return result;
        }

        /// <summary>
        /// The stored indexes are one-based, so 1 is subtracted for NPOI's zero-based GetCell. The
        /// row is skipped when either cell is missing or is not a string, number or boolean, which
        /// includes formula cells. A later row with the same key overwrites the earlier one.
        /// </summary>
        private void ProcessMappingRow(TagMappingSpecification mapping, IRow row) {
            var keyCell = row.GetCell(mapping.KeyColumnIndex.Value-1);

            if (keyCell.IsNullOrDefaultValue() || !AllowedMappingCellType(keyCell.CellType)) {
                return;
            }

            var valueCell = row.GetCell(mapping.ValueColumnIndex.Value-1);

            if (valueCell.IsNullOrDefaultValue() || !AllowedMappingCellType(valueCell.CellType)) {
                return;
            }

            string key = null;
            object value = null;

            switch (keyCell.CellType) {
            case CellType.Numeric:
                // Convert.ToInt32 rounds to the nearest integer, half to even. For example, 12.0
                // becomes "12" and 2.5 becomes "2", so fractional keys are merged into integer
                // keys.
                key = Convert.ToInt32(keyCell.NumericCellValue).ToString();
                break;
            case CellType.String:
                key = keyCell.StringCellValue.Trim();
                break;
            case CellType.Boolean:
                key = keyCell.BooleanCellValue.ToString();
                break;
            }

            switch (valueCell.CellType) {
            case CellType.Numeric:
                value = valueCell.NumericCellValue;
                break;
            case CellType.String:
                // Values are stored as double, untrimmed string or bool, exactly as the cell holds
                // them.
                value = valueCell.StringCellValue;
                break;
            case CellType.Boolean:
                value = valueCell.BooleanCellValue;
                break;
            }

            if (key != null && value != null) {
                mapping.MappingData[key] = value;
            }
        }

        /// <summary>
        /// Every key cell must be present and usable, or the whole row is ignored. Keys are
        /// converted as in ProcessMappingRow. Each accepted row is appended, so duplicate key
        /// combinations remain as separate items.
        /// </summary>
        private void ProcessMultiTagMappingRow(MultiTagMappingSpecification mapping, IRow row) {

            // Creates one null slot per key column, filled in column order.
            var keyValues = mapping.KeyColumnIndexes.Select(i => null as string).ToArray();

            for (int keyIndexI = 0; keyIndexI < mapping.KeyColumnIndexes.Length; keyIndexI++) {
                var keyCell = row.GetCell(mapping.KeyColumnIndexes[keyIndexI] - 1);

                if (keyCell.IsNullOrDefaultValue() || !AllowedMappingCellType(keyCell.CellType)) {
                    return;
                }
                switch (keyCell.CellType) {
                case CellType.Numeric:
                    keyValues[keyIndexI] = Convert.ToInt32(keyCell.NumericCellValue).ToString();
                    break;
                case CellType.String:
                    keyValues[keyIndexI] = keyCell.StringCellValue.Trim();
                    break;
                case CellType.Boolean:
                    keyValues[keyIndexI] = keyCell.BooleanCellValue.ToString();
                    break;
                }
                if (keyValues[keyIndexI] == null) {
                    return;
                }
            }

            object value = null;
            var valueCell = row.GetCell(mapping.ValueColumnIndex.Value - 1);
            if (valueCell.IsNullOrDefaultValue() || !AllowedMappingCellType(valueCell.CellType)) {
                return;
            }
            switch (valueCell.CellType) {
            case CellType.Numeric:
                value = valueCell.NumericCellValue;
                break;
            case CellType.String:
                value = valueCell.StringCellValue;
                break;
            case CellType.Boolean:
                value = valueCell.BooleanCellValue;
                break;
            }

            if (!keyValues.Any(k => k == null) && value != null) {
                mapping.MappingData.Add(new MultiTagMappingDataItem()
                {
                    Keys = keyValues,
                    Value = value
                });
            }
        }

        /// <summary>
        /// For each row and each enabled mapping, DefaultValue is written first and then replaced
        /// if the key is found. If there is neither a default nor a hit, the target tag is left as
        /// it was. The row value is turned into a string and trimmed, and then it must equal a
        /// stored key exactly. Numeric keys from a mapping sheet are stored as integer strings.
        /// </summary>
        public void ApplyTagMappings() {
            if (_spec.TagMappings == null) {
                return;
            }

            var mappings = _spec.TagMappings.Where(m => m.Enabled).ToArray();

            if (!mappings.Any()) {
                return;
            }

            foreach (var row in ParseResultRows!) {
                foreach (var mapping in mappings) {
                    if (mapping.DefaultValue != null) {
                        row[mapping.TargetTag] = mapping.DefaultValue;
                    }
                    if (row.TryGetValue(mapping.KeyTag, out var keyValue)) {
                        if (keyValue != null && mapping.MappingData.TryGetValue(keyValue.ToString().Trim(), out var mappedValue)) {
                            row[mapping.TargetTag] = mappedValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts a mapping's list of rows into a lookup keyed by the ordered key values.
        /// </summary>
        private GenericLookupTree<string, object> BuildLookupTree(MultiTagMappingSpecification mapping) {
            var tree = new GenericLookupTree<string, object>();

            if (mapping.MappingData != null) {
                mapping.MappingData.ForEach(row =>
                {
                    tree.Upsert(row.Keys, row.Value);
                });
            }

            return tree;
        }
        /// <summary>
        /// Each mapping's tree is built once per call rather than once per row. A row gets the
        /// mapped value only when every key tag is present and non-null. Each key value is turned
        /// into a string and trimmed in the same way as in ApplyTagMappings.
        /// </summary>
        public void ApplyMultiTagMappings() {
            if (_spec.MultiTagMappings == null) {
                return;
            }

            var mappings = _spec.MultiTagMappings.Where(m => m.Enabled).ToArray();

            if (!mappings.Any()) {
                return;
            }

            var lookupTrees = new Dictionary<MultiTagMappingSpecification, GenericLookupTree<string, object>>();
            foreach (MultiTagMappingSpecification mapping in mappings) {
                lookupTrees[mapping] = BuildLookupTree(mapping);
            }

            object mappedValue;
            foreach (var row in ParseResultRows) {
                foreach (var mapping in mappings) {
                    if (mapping.DefaultValue != null) {
                        row[mapping.TargetTag] = mapping.DefaultValue;
                    }
                    // Creates one slot per key tag in KeyTags order, matching the key order of the
                    // mapping sheet columns.
                    var mappingParams = mapping.KeyTags.Select(t => (string)null).ToArray();
                    for (int i = 0; i < mapping.KeyTags.Length; i++) {
                        var keyTag = mapping.KeyTags[i];
                        row.TryGetValue(keyTag, out var keyValue);
                        if (keyValue != null) {
                            mappingParams[i] = keyValue.ToString().Trim();
                        }
                    }
                    if (!mappingParams.Any(kv => kv == null) && lookupTrees[mapping].Lookup(mappingParams, out mappedValue)) {
                        row[mapping.TargetTag] = mappedValue;
                    }
                }
            }
        }
        /// <summary>
        /// Overwrites anything that columns or mappings put under the same tag. The same Value
        /// object is stored in every row.
        /// </summary>
        public void SetConstants() {
            if (_spec.Constants == null) {
                return;
            }

            foreach (var row in ParseResultRows) {
                foreach (var constant in _spec.Constants) {
                    row[constant.Tag] = constant.Value;
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown parser name. TryParseRow skips columns whose parser is null,
        /// so without ValidateSpecification such columns are silently dropped.
        /// </summary>
        private IColumnDataParser GetParser(ColumnImportSpecification cs) {
            switch (cs.Parser) {
            case ColumnImportSpecification.DefaultParser:
                return new DefaultColumnParser(cs);

            case ColumnImportSpecification.RegexParser:
                return new RegexColumnParser(cs);

            case ColumnImportSpecification.AddressParser:
                return new AddressDataParser(cs);

            default:
                return null;
            }
        }

        /// <summary>
        /// Each column's parser receives the cell at that column's index, even when the row has no
        /// cell there. Parsed pairs are merged into one dictionary, and a later parser writing the
        /// same tag replaces the earlier value.
        /// </summary>
        private void TryParseRow(IRow row) {
            var rowData = new Dictionary<string, object>();

            foreach (var index in ColumnMap.Keys) {
                var cell = row.GetCell(index);
                foreach (var column in ColumnMap[index]) {
                    if (ColumnParserMap.TryGetValue(column, out var parser) && parser != null) {
                        if (parser.TryParseCell(cell, out Dictionary<string, object> parsedData) && parsedData != null) {
                            foreach (var pair in parsedData) {
                                rowData[pair.Key] = pair.Value;
                            }
                        }
                    }
                }
            }

            if (rowData.Any()) {
                ParseResultRows.Add(rowData);
            }
        }

        /// <summary>
        /// Matching here trims the cell text and ignores case, while IsHeaderRow requires the exact
        /// title after trimming. A title repeated in two header cells maps both columns to the same
        /// specs.
        /// </summary>
        private void MakeColumnMap(IRow row) {
            // index is the cell's own column index, which later GetCell uses, so missing cells
            // before the header cells do not shift it.
            var headerCells = row.Select(cell => new {cell, index = cell.ColumnIndex})
                .Where(g => !IsEmptyCell(g.cell) && g.cell.CellType == CellType.String)
                .ToArray();

            for (int i = 0; i < headerCells.Length; i++) {
                var item = headerCells[i];
                var columns = _spec.Columns
                    .Where(c => c.Title.ToLower() == item.cell.StringCellValue.Trim().ToLower()).ToArray();

                if (columns.Any() && !ColumnMap.ContainsKey(item.index)) {
                    ColumnMap.Add(item.index, columns);
                }
            }
        }

        /// <summary>
        /// The row qualifies only when every distinct column title appears as a trimmed string
        /// cell, compared case-sensitively. For example, with titles "A" and "B", the cells "A" and
        /// " B " qualify, but "a" and "B" do not. Distinct keeps ToDictionary from failing on
        /// repeated titles.
        /// </summary>
        private bool IsHeaderRow(IRow row) {
            var allHeaderColumns = _spec.Columns.Select(c => c.Title)
                .Distinct().ToDictionary(h => h, h => false);

            foreach (var cell in row) {
                if (!IsEmptyCell(cell) && cell.CellType == CellType.String) {
                    var headerName = cell.StringCellValue.Trim();
                    if (allHeaderColumns.ContainsKey(headerName)) {
                        allHeaderColumns[headerName] = true;
                    }
                }
            }

            return allHeaderColumns.Values.All(v => v);
        }

        /// <summary>
        /// A row counts as empty when it is missing or when all its cells are empty. A single
        /// numeric or boolean cell makes the row non-empty.
        /// </summary>
        private bool IsEmptyRow(IRow row) {
            if (row.IsNullOrDefaultValue()) {
                return true;
            }

            return row.All(c => IsEmptyCell(c));
        }

        /// <summary>
        /// A string cell that is empty or only whitespace counts as empty. A cell of any other type
        /// counts as empty only when it is null or a default value.
        /// </summary>
        private bool IsEmptyCell(ICell cell) {
            return cell.IsNullOrDefaultValue() ||
                   cell.CellType == CellType.String && string.IsNullOrWhiteSpace(cell.StringCellValue);
        }

        /// <summary>
        /// The cell text must equal cellValue exactly and case-sensitively, with no trimming.
        /// </summary>
        private ICell FindHeaderCell(IRow row, String cellValue) {
            return row.FirstOrDefault(c =>
                c != null && c.CellType == CellType.String && c.StringCellValue == cellValue);
        }

        /// <summary>
        /// Formula, blank and error cells are excluded, so they never become mapping keys or
        /// values.
        /// </summary>
        private bool AllowedMappingCellType(CellType type) {
            return type == CellType.String || type == CellType.Numeric || type == CellType.Boolean;
        }
    }
}
