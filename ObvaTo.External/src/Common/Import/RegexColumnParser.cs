/*
 * Extracts tagged pieces of a text cell with the regular expressions from the column spec. Each
 * named group whose name equals a tag becomes an entry keyed by that tag. The constructor
 * validates the spec and compiles every pattern once, and TryParseCell runs all of them on each
 * cell.
 */
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ObvaTo.External.Common.Import
{
    public class RegexColumnParser : IColumnDataParser
    {
        /// <summary>
        /// Compiled patterns, kept in the order of spec.Arguments; in TryParseCell a later match
        /// for the same tag overwrites an earlier one.
        /// </summary>
        private Regex[] Arguments;

        public ColumnImportSpecification Spec { get; private set; }

        public RegexColumnParser(ColumnImportSpecification spec)
        {
            if (spec == null)
            {
                throw new ArgumentNullException(nameof(spec));
            }

            if (spec.Parser != "regex")
            {
                throw new ArgumentException($"Столбец \"{spec.Title}\": свойство \"parser\" должно иметь значение \"regex\"");
            }

            var tags = spec.Tags;
            if (!VspCollectionHelper.IsNotEmptyStringArray(tags))
            {
                throw new ArgumentException($"Столбец \"{spec.Title}\": свойство \"tags\" не может быть пустым. Допустимый тип значения в списке тегов - строка.");
            }

            var args = spec.Arguments;
            if (!VspCollectionHelper.IsNotEmptyStringArray(args))
            {
                throw new ArgumentException($"Столбец \"{spec.Title}\": свойство \"arguments\" не может быть пустым. Допустимый тип значения в списке аргументов - строка, содержащая регулярное выражение.");
            }

            Spec = spec;
            // ExplicitCapture keeps only named groups as captures, and IgnoreCase makes matching
            // case-insensitive. An invalid pattern throws here, at construction.
            Arguments = Spec.Arguments.Select(a => new Regex(a as string, RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase)).ToArray();
        }

        public bool TryParseCell(ICell cell, out Dictionary<string, object> resultDict)
        {
            var result = false;
            resultDict = null;

            if (!cell.IsNullOrDefaultValue() && cell.CellType == CellType.String)
            {
                var cellValue = cell.StringCellValue;
                var dict = new Dictionary<string, object>();

                foreach (var regex in Arguments)
                {
                    var match = regex.Match(cellValue);
                    if (match.Success)
                    {
                        foreach (string tag in Spec.Tags)
                        {
                            // GroupNumberFromName returns -1 when the pattern has no such group,
                            // so tags absent from this pattern are skipped. A group that exists
                            // but did not take part in the match still gives an empty string. For
                            // example, pattern (?<city>\w+) with tag city on "Paris 12" gives city
                            // = "Paris".
                            if(regex.GroupNumberFromName(tag) >= 0)
                            {
                                dict[tag] = match.Groups[tag].Value;
                            }
                        }
                    }
                }

                // The result is false unless some pattern matched and contained at least one tag
                // group.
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
