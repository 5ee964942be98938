/*
 * Describes an inclusive range of table keys, either times or indexes, tests whether a key falls
 * inside it, and round-trips it as a Range XML element with KeyType, Start and End attributes.
 */
using System.Xml.Linq;

namespace ObvaTo.Data.Transport
{
    /// <summary>Диапазон ключей строк таблицы (времени или индексов), границы включительно</summary>
    public class RangeDef
    {
        public TableKey Start;
        public TableKey End;

        public TableKeyTypeEnum KeyType => Start?.Type ?? End?.Type ?? TableKeyTypeEnum.Unknown;

        public RangeDef(TableKey key) : this(key, key) { }

        public RangeDef(TableKey start, TableKey end)
        {
            Start = start;
            End = end;
        }

        public RangeDef(int start, int end) : this(new TableKey(start), new TableKey(end)) { }
        public RangeDef(DateTime start, DateTime end) : this(new TableKey(start), new TableKey(end)) { }

        public bool Contains(TableKey key)
        {
            // A null key, or a key of another type, is outside the range, so a time key never
            // matches an index range.
            if (key == null || key.Type != KeyType)
                return false;
            if (KeyType == TableKeyTypeEnum.Time)
                return Start.GetTime() <= key.GetTime() && key.GetTime() <= End.GetTime();
            // Both ends count, so the index range 3 to 5 contains 3, 4 and 5.
            return Start.GetIndex() <= key.GetIndex() && key.GetIndex() <= End.GetIndex();
        }

        public XElement ToXml()
        {
            return new XElement("Range", new XAttribute(nameof(KeyType), (int)KeyType),
                new XAttribute(nameof(Start), Start.ToString()), new XAttribute(nameof(End), End.ToString()));
        }

        public static RangeDef FromXml(XElement xObject)
        {
            var keyType = (TableKeyTypeEnum)int.Parse(xObject.Attribute(nameof(KeyType)).Value);
            // Both bounds are parsed with the single stored KeyType.
            return new RangeDef(TableKey.Parse(keyType, xObject.Attribute(nameof(Start)).Value), TableKey.Parse(keyType, xObject.Attribute(nameof(End)).Value));
        }
    }
}
