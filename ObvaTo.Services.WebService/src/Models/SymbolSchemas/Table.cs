using System;
using System.Collections.Generic;
using ObvaTo.Services.WebService.Enums;

namespace ObvaTo.Services.WebService.Models.SymbolSchemas
{
    [System.Reflection.Obfuscation(Exclude = false)]
    public class Table
    {
        /// <summary>
        /// Перечень алиасов столбцов
        /// </summary>
        public IEnumerable<String> Columns { get; set; }

        /// <summary>
        /// Значения
        /// </summary>
        public IEnumerable<IEnumerable<String>> Values { get; set; }

        /// <summary>
        /// Имя файла
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Формат файла
        /// </summary>
        public ExportType Type { get; set; }
    }
}
