using System.Xml.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Описание одного канала в заголовке XML-файла для загрузки в ПАУ ВЭЙБ
    /// </summary>
    public class CHANNEL
    {
        public string GMIN = string.Empty;                  // мин расход
        public string GMAX = string.Empty;                  // макс расход
        public string DU = string.Empty;                    // диаметр
        public int CHANNUMBER;                              // номер канала в Т30
        /// <summary>
        /// Left null on flow channels. A non-null value marks the channel as pulse-counting in
        /// ToXml.
        /// </summary>
        public string IMPW;                                 // вес импульса (для 3-го канала)

        internal XElement ToXml()
        {
            XElement el = null;
            el = new XElement("CHANNEL");
            // A channel number of 0 is treated as unset and omitted.
            if (CHANNUMBER != 0)
            {
                el.Add(new XElement("CHANNUMBER", CHANNUMBER));
            }
            // Only one form is written: pulse weight, or minimum and maximum flow, never both.
            if (IMPW != null)
            {
                el.Add(new XElement("IMPW", IMPW));
            }
            else
            {
                if (GMIN != null)
                {
                    el.Add(new XElement("GMIN", GMIN));
                }
                if (GMAX != null)
                {
                    el.Add(new XElement("GMAX", GMAX));
                }
            }
            if (DU != null)
            {
                el.Add(new XElement("DU", DU));
            }

            return el;
        }
    }
}
