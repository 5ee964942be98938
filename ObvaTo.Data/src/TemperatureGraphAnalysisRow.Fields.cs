namespace ObvaTo.Data
{
    /// <summary>
    /// Класс, содержащий строку для отчета
    /// </summary>
    public partial class TemperatureGraphAnalysisRow
    {
        /// <summary>
        /// Поле для отчета
        /// </summary>
        public class Field
        {
            /// <summary>
            /// Имя
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Наименование
            /// </summary>
            public string Caption { get; set; }

            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="name">Имя</param>
            /// <param name="caption">Наименование</param>
            public Field(string name, string caption)
            {
                // The name identifies the field, and the caption is the text shown for it.
                Name = name;
                Caption = caption;
            }
        }
    }
}
