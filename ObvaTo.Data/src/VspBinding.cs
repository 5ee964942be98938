using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Параметр, соответствующий какой-то таблице и полю таблицы с данными из протокола обмена
    /// </summary>
    public class VspBinding
    {
        /// <summary>
        /// Имя таблицы
        /// </summary>
        public string Table { get; private set; }
        /// <summary>
        /// Имя поля
        /// </summary>
        public string Field { get; private set; }

        /// <summary>
        /// Инициализация экземпляра
        /// </summary>
        /// <param name="table"></param>
        /// <param name="field"></param>
        public VspBinding(string table, string field)
        {
            // Both parts must be non-blank since the binding is identified by table and field
            // together.
            if (StringHelper.IsNullOrWhiteSpace(table) || StringHelper.IsNullOrWhiteSpace(field))
                throw new NullReferenceException();
            Table = table;
            Field = field;
        }

        public override string ToString()
        {
            return Table + "." + Field;
        }

        public override bool Equals(object obj)
        {
            var other = obj as VspBinding;
            return other != null && InnerEquals(other);
        }

        private bool InnerEquals(VspBinding other)
        {
            return Table.Equals(other.Table) && Field.Equals(other.Field);
        }

        public override int GetHashCode()
        {
            // XOR makes table and field swapped give the same hash; Equals still tells them apart.
            return Table.GetHashCode() ^ Field.GetHashCode();
        }
    }
}
