using System;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Структура для хранения данных о параметрах подключения к ГИС
    /// </summary>
    public class MapConnectParam
    {
        public const string DefName = "Новое подключение";

        /// <summary>
        /// Имя подключения, указанное пользователем
        /// </summary>
        public string Name;
        /// <summary>
        /// Данные параметров подключения
        /// </summary>
        public string Data;

            /// <summary>
            /// Data must be one well-formed XML element, because it is nested as a child element
            /// rather than as escaped text. A null Name or Data throws.
            /// </summary>
            public override string ToString()
        {
            XElement element = new XElement("MapConnectParam");
            element.Add(new XAttribute("Name", Name));
            element.Add(new XElement("Data", XElement.Parse(Data)));
            return element.ToString();
        }

        public static MapConnectParam Parse(string str)
        {
            XElement element = XElement.Parse(str);
            // Data comes back as the re-serialized first child, so its formatting may differ from
            // the stored text. A missing Name attribute or Data element throws.
            return new MapConnectParam { Name = element.Attribute("Name").Value, Data = element.Element("Data").FirstNode.ToString() };
        }
    }
}
