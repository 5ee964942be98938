/*
 * Passes a single spreadsheet cell value through unchanged under the first tag of its column spec,
 * for columns configured with the default parser. The constructor only checks the spec, and
 * TryParseCell does the per-cell work.
 */
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.External.Common.Import
{
    public class DefaultColumnParser : IColumnDataParser
    {
        public ColumnImportSpecification Spec { get; private set; }

        public DefaultColumnParser(ColumnImportSpecification spec)
        {
            if (spec == null)
            {
                throw new ArgumentNullException(nameof(spec));
            }
            // A wrong parser name raises ArgumentOutOfRangeException rather than
            // ArgumentException, and the tags are not checked here.
            if (spec.Parser != "default")
            {
                throw new ArgumentOutOfRangeException(nameof(spec));
            }

            Spec = spec;
        }

        public bool TryParseCell(ICell cell, out Dictionary<string, object> resultDict)
        {
            var result = false;
            // Only the first tag is used, and it is read before the cell is checked; with no tags
            // the cell gives false with a null result.
            var tag = Spec.Tags?.FirstOrDefault();
            if (tag == null)
            {
                resultDict = null;
                return false;
            }
            object val = null;

            if (!VspCommonHelper.IsNullOrDefaultValue(cell))
            {
                // Text, number and boolean cells keep their raw NPOI values, with numbers arriving
                // as double. Any other cell type, such as formula, blank or error, yields false.
                switch (cell.CellType)
                {
                    case CellType.String:
                        val = cell.StringCellValue;
                        result = true;
                        break;
                    case CellType.Numeric:
                        val = cell.NumericCellValue;
                        result = true;
                        break;
                    case CellType.Boolean:
                        val = cell.BooleanCellValue;
                        result = true;
                        break;
                    default:
                        val = null;
                        break;
                }
            }

            // The dictionary exists only on success and then holds exactly one entry, mapping the
            // tag to the value.
            resultDict = result ? new Dictionary<string, object>() : null;
            if (resultDict != null)
            {
                resultDict[tag] = val;
            }

            return result;
        }
    }
}
