namespace ObvaTo.Forms
{
    /// <summary>
    /// Сумка для сохранения источника данных отчета
    /// </summary>
    public class ReportSourceBag
    {
        /// <summary>
        /// Тип объекта источника
        /// </summary>
        public ReportSourceTypeEnum Type { get; private set; }

        /// <summary>
        /// Идентификатор таблицы
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Объект
        /// </summary>
        public object Object { get; private set; }

        /// <summary>
        /// All values are fixed here; the private setters keep the bag unchanged after
        /// construction, and nothing is checked for null.
        /// </summary>
        public ReportSourceBag(ReportSourceTypeEnum type, int id, string name, object obj) {
            Type = type;
            Id = id;
            Name = name;
            Object = obj;
        }
    }
}
