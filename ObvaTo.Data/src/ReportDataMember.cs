using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Узел дерева, хранящего структуру в таблице данных для отчета
    /// </summary>
    public class ReportDataMember
    {
        /// <summary>
        /// Имя
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Корневой элемент
        /// </summary>
        public ReportDataMember Parent { get; private set; }
        /// <summary>
        /// Путь от корневого элемента
        /// </summary>
        public string Path => (Parent == null) ? Name : string.Join(".", Parent.Path, Name);

        /// <summary>
        /// Инициализация экземпляра
        /// </summary>
        /// <param name="name"></param>
        /// <param name="parent"></param>
        public ReportDataMember(string name, ReportDataMember parent = null)
        {
            // Empty names are rejected because they would give paths with empty segments, like
            // "a..b".
            if (StringHelper.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");
            Name = name;
            Parent = parent;
        }

        public override string ToString()
        {
            return Path;
        }

        public override bool Equals(object obj)
        {
            var other = obj as ReportDataMember;
            // Members are equal when their full dotted paths match, so the same name under
            // different parents is distinct.
            return other != null && Path.Equals(other.Path);
        }

        public override int GetHashCode()
        {
            return Path.GetHashCode();
        }
    }
}
