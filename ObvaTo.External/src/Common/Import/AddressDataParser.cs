/*
 * Turns one spreadsheet text cell into a place part and an address part, split at the first comma,
 * for a column whose spec names the address parser. The constructor checks the spec once and keeps
 * it, and TryParseCell then works only from the cell. The keys it writes are always the two fixed
 * tag names, whatever order the spec lists them in.
 */
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.External.Common.Import
{
    public class AddressDataParser : IColumnDataParser
    {
        protected readonly string[] AllowedTags = new string[] { PlaceTag, AddressTag };

        protected const string AddressTag = "address";
        protected const string PlaceTag = "place";

        public ColumnImportSpecification Spec { get; private set; }

        public AddressDataParser(ColumnImportSpecification spec)
        {
            if (spec == null)
            {
                throw new ArgumentNullException(nameof(spec));
            }

            if (spec.Parser != AddressTag)
            {
                throw new ArgumentException($"Столбец \"{spec.Title}\": свойство \"parser\" должно иметь значение \"{AddressTag}\"");
            }

            var tags = spec.Tags;
            if (!VspCollectionHelper.IsNotEmptyStringArray(tags))
            {
                throw new ArgumentException($"Столбец \"{spec.Title}\": свойство \"tags\" не может быть пустым. Допустимый тип значения в списке тегов - строка");
            }

            // Each listed tag must be one of the two allowed names, and the next check then
            // demands exactly two entries.
            if (!spec.Tags.All(t => AllowedTags.Contains(t)))
            {
                throw new ArgumentException($"Столбец \"{spec.Title}\": недопустимое имя тега. Возможные значения: " + string.Join(", ", AllowedTags));
            }
            if (spec.Tags.Count() != AllowedTags.Length)
            {
                throw new ArgumentException($"Столбец \"{spec.Title}\": для парсера \"{AddressTag}\" кол-во тегов должно равняться {AllowedTags.Length}");
            }

            Spec = spec;
        }

        public bool TryParseCell(ICell cell, out Dictionary<string, object> resultDict)
        {
            var result = false;
            resultDict = null;

            if (!cell.IsNullOrDefaultValue() && cell.CellType == CellType.String)
            {
                var cellVal = cell.StringCellValue;
                var dict = new Dictionary<string, object>();
                if (!string.IsNullOrWhiteSpace(cellVal))
                {
                    // Only the first comma splits, so "City, Street 1, flat 2" gives place "City"
                    // and address "Street 1, flat 2". The place part is not trimmed, so any
                    // leading spaces stay in it.
                    var commaIndex = cellVal.IndexOf(",");
                    if (commaIndex == -1)
                    {
                        // With no comma, the whole trimmed text is the address and no place key is
                        // written.
                        dict[AddressTag] = cellVal.Trim();
                    }
                    else
                    {
                        dict[AddressTag] = cellVal.Substring(commaIndex + 1).Trim();
                        dict[PlaceTag] = cellVal.Substring(0, commaIndex);
                    }
                }

                // A blank or whitespace-only string leaves the dictionary empty, so the cell
                // reports false with a null result.
                if (dict.Any())
                {
                    result = true;
                    resultDict = dict;
                }
            }

            return result;
        }
    }
}
