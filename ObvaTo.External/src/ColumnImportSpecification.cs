/*
 * Describes one spreadsheet column in the JSON import specification: the header title to look for,
 * the parser to use, the parser arguments, and the tags the parsed values go under. Validate stops
 * at the first failing rule. It puts a message in error and returns false; otherwise it returns
 * true with an empty error. Parser stays "default" when the JSON omits it.
 */
using System;
using Newtonsoft.Json;
using System.Linq;

using ObvaTo.Data.Validation;

namespace ObvaTo.External {
    public class ColumnImportSpecification : ISimpleValidator {
        public const string AddressParser = "address";
        public const string RegexParser = "regex";
        public const string DefaultParser = "default";

        /// <summary>
        /// Validate compares against this list with an exact, case-sensitive match, so "Regex" is
        /// rejected while "regex" passes. The list order is the order shown in the error message. A
        /// new parser name also needs a case in ExcelImportHandler.GetParser, which returns null
        /// for names it does not know.
        /// </summary>
        public static readonly String[] Parsers = {DefaultParser, AddressParser, RegexParser};
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Тип парсера, который будет использоваnтся для обработки значений этой колонки
        /// Возможные значения:
        /// "default" - парсинг БЕЗ специальной логики 
        /// </summary>
        [JsonProperty("parser")]
        public string Parser { get; set; } = DefaultParser;

        [JsonProperty("arguments")]
        public object[] Arguments { get; set; }

        [JsonProperty("tags")]
        public string[] Tags { get; set; }

        public bool Validate(out string error) {
            error = String.Empty;

            if (Title is null || String.IsNullOrWhiteSpace(Title)) {
                error = $"Свойство \"title\" не может быть null или пустой строкой";
                return false;
            }

            if (String.IsNullOrEmpty(Parser)) {
                error = $"Свойство \"parser\" не может быть null";
                return false;
            }

            if (!Parsers.Contains(Parser)) {
                String parsers = String.Join(", ", Parsers.Select(p => $"\"{p}\""));

                error = $"Свойство \"parser\" содержит недопустимое значение '{Parser}'. Допустимые значения: [{parsers}]";
                return false;
            }

            return true;
        }
    }
}
