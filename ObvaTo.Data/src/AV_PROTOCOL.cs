using System.Xml.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Оболочка для данных протокола для последующего сохранения в XML формат
    /// </summary>
    internal class AV_PROTOCOL
    {
        internal AV_HEADER V_HEADER;      // шапка
        internal AV_DATA V_DATA;          // данные
        internal AV_HASH V_HASH;          // защита

        /// <summary>
        /// All three parts are created up front, so Prepare can call them without null checks.
        /// </summary>
        internal AV_PROTOCOL()
        {
            V_HEADER = new AV_HEADER();
            V_DATA = new AV_DATA();
            V_HASH = new AV_HASH();
        }

        /// <summary>
        /// экспорт в XML
        /// </summary>
        internal XElement ToXml()
        {
            XElement el = null;
            el = new XElement("AV_PROTOCOL");
            if (V_HEADER != null)
            {
                el.Add(V_HEADER.ToXml());
            }
            if (V_DATA != null)
            {
                el.Add(V_DATA.ToXml());
            }
            if (V_HASH != null)
            {
                el.Add(V_HASH.ToXml());
            }

            return el;
        }

        /// <summary>
        /// Подготовка данных для последующего сохранения
        /// </summary>
        internal void Prepare(VspDataSessionBase session, ReportParameters reportParam, ReportDataSetEquip reportData)
        {
            // The order matters. The hash reads the prepared header and data, so it must run after
            // both.
            V_HEADER.Prepare(session, reportParam, reportData);
            V_DATA.Prepare(session, reportParam, reportData);
            V_HASH.Prepare(session, V_HEADER, V_DATA);
        }
    }
}
