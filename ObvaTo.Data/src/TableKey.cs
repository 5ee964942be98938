using System;

namespace ObvaTo.Data
{
    // Объект, однозначно определяющий строку таблицы данных
    public class TableKey
    {
        /// <summary>
        /// Holds either a boxed int or a boxed DateTime, set only by the constructors.
        /// </summary>
        public object Value
        {
            get; private set;
        }

        /// <summary>
        /// Any Value that is not a DateTime counts as Index.
        /// </summary>
        public TableKeyTypeEnum Type
        {
            get
            {
                if (Value is DateTime)
                    return TableKeyTypeEnum.Time;
                else return TableKeyTypeEnum.Index;
            }
        }

        public TableKey(int index)
        {
            Value = index;
        }

        public TableKey(DateTime dateTime)
        {
            Value = dateTime;
        }

        /// <summary>
        /// Hashes the boxed value, so a key equals and hashes like its bare int or DateTime.
        /// </summary>
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            if (Value is DateTime)
            {
                // Uses the same invariant format as Parse, so ToString and Parse round-trip with
                // whole-second precision; milliseconds are lost.
                return ((DateTime)Value).ToString("dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            }
            return ((int)Value).ToString();
        }

        public override bool Equals(object obj)
        {
            var other = obj as TableKey;
            if (other != null)
                return Value.Equals(other.Value);
            // A bare int or DateTime compares equal to a key holding the same value, but that
            // comparison does not work in the reverse direction.
            return Value.Equals(obj);
        }

        // ключ, имеющий только время (без даты)
        public static readonly TableKey ParseOnlyFakeTimeKey = new TableKey(ArchiveTimeStamp.MinTimeValue);


        /// <summary>
        /// Any key type other than Time is parsed as an int index; bad text throws from ParseExact
        /// or int.Parse.
        /// </summary>
        public static TableKey Parse(TableKeyTypeEnum keyType, string strValue)
        {
            if (keyType == TableKeyTypeEnum.Time)
            {
                return new TableKey(DateTime.ParseExact(strValue, "dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                return new TableKey(int.Parse(strValue));
            }
        }

        /// <summary>
        /// Возвращает числовое значение ключа. Если фактический
        /// тип ключа не DateTime, то рузультат корректный.
        /// </summary>
        /// <returns></returns>
        public int GetIndex()
        {
            // The cast throws InvalidCastException when the key holds a DateTime.
            return (int)Value;
        }

        /// <summary>
        /// Возвращает значение ключа, как время. Если фактический
        /// тип ключа не DateTime, то рузультат некорректный.
        /// </summary>
        /// <returns></returns>
        public DateTime GetTime()
        {
            // The cast throws InvalidCastException when the key holds an int.
            return (DateTime)Value;
        }
    }
}
