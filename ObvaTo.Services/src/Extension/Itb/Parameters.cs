using System;
using System.Collections.Generic;

namespace ObvaTo.Services.Extension.Itb
{
    /// <summary>
    /// Класс описания параметра из тела REST сервиса
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// Наименование параметра
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Значение параметра
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Номер тепловвода
        /// </summary>
        public int HeatInputNumber { get; set; }

        /// <summary>
        /// Номер трубопровода (если определен)
        /// </summary>
        public int? PipeLineNumber { get; set; }

        /// <summary>
        /// Условное обозначение трубопровода (если определен)
        /// </summary>
        public string PipeLinePurpose { get; set; }
    }

    /// <summary>
    /// Класс для хранения блока данных из REST сервиса
    /// </summary>
    public class ParametersDataClass : List<Parameter>
    {
        /// <summary>
        /// Отметка времени считанного блока данных
        /// </summary>
        public DateTime TimeStamp { get; set; }
    }
}
