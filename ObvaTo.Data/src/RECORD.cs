using System.Collections.Generic;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Архивная запись - содержит набор параметров за определенное время
    /// </summary>
    internal class RECORD
    {
        public List<RECORD_VALUE> VALUES;

        public RECORD()
        {
            VALUES = new List<RECORD_VALUE>();
        }

        /// <summary>
        /// Добавление параметра 
        /// </summary>
        /// <param name="name">наименование параметра</param>
        /// <param name="val">значение</param>
        /// <param name="error">ошибки</param>
        public void Add(string name, string val, string error = "")
        {
            // No duplicate check is made; adding the same name twice yields two elements.
            RECORD_VALUE rec = new RECORD_VALUE();
            rec.VALUE_NAME = name;
            rec.VALUE = val;
            rec.ERRORS = error;
            VALUES.Add(rec);
        }
        /// <summary>
        /// Экспорт в описание XML
        /// </summary>
        internal XElement ToXml()
        {
            XElement el = null;
            el = new XElement("RECORD");
            // Elements are written in the order the values were added.
            foreach (RECORD_VALUE val in VALUES)
            {
                XElement vel = val.ToXml();
                el.Add(vel);
            }
            return el;
        }
    }

    /// <summary>
    /// Параметр 
    /// </summary>
    internal class PARAMETER
    {
        public string ID;               // Код прибора 
        public string NAME;             // Наименование параметра 
        public string UNITS;            // Единица измерения структуры 
        public bool TOTAL;              // Признак наличия параметров для суммирования в конце программы 

        /// <summary>
        /// Экспорт в описание в XML
        /// </summary>
        internal XElement ToXml()
        {
            XElement el = null;
            el = new XElement("PARAMETER");
            // Unlike the other classes, blank strings are skipped here, not only nulls.
            if (!StringHelper.IsNullOrWhiteSpace(ID))
            {
                el.Add(new XElement("ID", ID));
            }
            if (!StringHelper.IsNullOrWhiteSpace(NAME))
            {
                el.Add(new XElement("NAME", NAME));
            }
            if (!StringHelper.IsNullOrWhiteSpace(UNITS))
            {
                el.Add(new XElement("UNITS", UNITS));
            }
            // Written only when true, and then always as 1; false is never written.
            if (TOTAL)
            {
                el.Add(new XElement("TOTAL", (TOTAL ? 1 : 0)));
            }
            return el;
        }
    }

    /// <summary>
    /// Строка данных для сумм
    /// </summary>
    internal class RECORDS_SUM
    {
        internal List<TOTAL_VALUE> VALUES;

        internal RECORDS_SUM()
        {
            VALUES = new List<TOTAL_VALUE>();
        }

        /// <summary>
        /// Добавление параметра 
        /// </summary>
        /// <param name="name">наименование параметра</param>
        /// <param name="val">значение</param>
        internal void Add(string name, string val)
        {
            TOTAL_VALUE rec = new TOTAL_VALUE();
            rec.NAME = name;
            rec.VALUE = val;
            VALUES.Add(rec);
        }
        /// <summary>
        /// Экспорт в XML
        /// </summary>
        internal XElement ToXml()
        {
            XElement el = null;
            el = new XElement("RECORDS_SUM");
            // Elements keep insertion order, and any change in order or content changes any text
            // built from this XML.
            foreach (TOTAL_VALUE val in VALUES)
            {
                XElement vel = val.ToXml();
                el.Add(vel);
            }

            return el;
        }
    }
    /// <summary>
    /// Параметр архивной записи
    /// </summary>
    public class RECORD_VALUE
    {
        public string VALUE_NAME = string.Empty;
        public string VALUE = string.Empty;
        public string ERRORS = string.Empty;

        /// <summary>
        /// Преобразование в XML объект для дальнейшей генерации XML
        /// </summary>
        internal XElement ToXml()
        {
            XElement el = null;
            // VALUE_NAME becomes the element name, so it must be a valid XML name. The empty
            // default makes the XElement constructor throw.
            el = new XElement(VALUE_NAME);
            if (VALUE != null)
            {
                el.Add(new XElement("VALUE", VALUE));
            }
            if (ERRORS != null)
            {
                el.Add(new XElement("ERRORS", ERRORS));
            }
            return el;
        }
    }
}
