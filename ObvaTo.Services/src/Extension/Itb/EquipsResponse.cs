/*
 * Serializes and parses the response that lists equipment. Each item is an Equip with a name, a
 * factory number, a type and a flag telling whether it has metering points. The root element also
 * carries OnlyWithoutMeasurePoints, a flag kept on the response itself. ToString writes the flag
 * and one Equip element per list entry, with its fields as attributes. Parse reads them back,
 * treats the root flag as optional and every Equip attribute as required, and returns null for the
 * whole response if anything is missing or malformed.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObvaTo.Services.Extension.Itb
{
    /// <summary>
    /// Ответ списка оборудования
    /// </summary>
    public class EquipsResponse : ResponseBase
    {        
        /// <summary>
        /// Конструктор
        /// </summary>
        public EquipsResponse()
        {
            // Equips starts as an empty list so that Parse can add to it and ToString can
            // enumerate it.
            Equips = new List<Equip>();
        }

        /// <summary>
        /// Корневой тег XML объекта
        /// </summary>
        public const string RootName = "EquipsResponse";
        /// <summary>
        /// Оборудование
        /// </summary>
        public class Equip
        {
            /// <summary>
            /// Наименование
            /// </summary>
            public string Name;
            /// <summary>
            /// Заводской номер
            /// </summary>
            public string FactoryNumber;
            /// <summary>
            /// Тип оборудования
            /// </summary>
            public int EquipType;
            /// <summary>
            /// Признак наличия точек учета по оборудованию
            /// </summary>
            public bool ExistMeasurePoints;
        }

        /// <summary>
        /// Получить/Задать список оборудования
        /// </summary>
        public List<Equip> Equips { get; set; }
        /// <summary>
        /// Признак только без точек учета
        /// </summary>
        public bool OnlyWithoutMeasurePoints;

        #region XML

        /// <summary>
        /// Метод формирует холст XML
        /// </summary>
        /// <returns></returns>        
        public override string ToString()
        {
            XNamespace xmlns = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");

            XDeclaration declaration = new XDeclaration("1.0", "utf-16", null);
            XElement xRoot = new XElement(RootName);
            xRoot.Add(new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
            xRoot.Add(new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));
            XDocument doc = new XDocument(declaration, xRoot);

            // The flag is always written. XAttribute turns the bool into lowercase text such as
            // "false", which bool.Parse accepts when reading.
            xRoot.Add(new XAttribute("OnlyWithoutMeasurePoints", OnlyWithoutMeasurePoints));

            foreach (Equip s in Equips)
            {
                var xMeasurePoint = new XElement("Equip");

                // Name and FactoryNumber must be non-null, since XAttribute rejects null values.
                xMeasurePoint.Add(new XAttribute("Name", s.Name));
                xMeasurePoint.Add(new XAttribute("FactoryNumber", s.FactoryNumber));
                xMeasurePoint.Add(new XAttribute("EquipType", s.EquipType));
                xMeasurePoint.Add(new XAttribute("ExistMeasurePoints", s.ExistMeasurePoints));
                xRoot.Add(xMeasurePoint);

            }

            return doc.ToStringWithDeclaration();
        }

        /// <summary>
        /// Метод парсит переданный XML-пакет
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static EquipsResponse Parse(string str)
        {
            EquipsResponse response;
            string strTemp;
            try
            {
                XElement xRoot = XElement.Parse(str);
                if (xRoot.Name != RootName)
                    return null;

                response = new EquipsResponse();
                // An absent attribute leaves the flag at false. A present value other than true or
                // false makes bool.Parse throw, and the response becomes null.
                if (xRoot.TryGetAttributeValue("OnlyWithoutMeasurePoints", out strTemp))
                    response.OnlyWithoutMeasurePoints = bool.Parse(strTemp);
                Equip eq = null;
                foreach (var xEquip in xRoot.Elements("Equip"))
                {
                    // A missing attribute throws on .Value, and a non-numeric EquipType or
                    // non-boolean ExistMeasurePoints throws when parsed. Any of these discards all
                    // equipment read so far.
                    eq = new Equip()
                    {
                        Name = xEquip.Attribute("Name").Value,
                        FactoryNumber = xEquip.Attribute("FactoryNumber").Value,
                        EquipType = int.Parse(xEquip.Attribute("EquipType").Value),
                        ExistMeasurePoints = bool.Parse(xEquip.Attribute("ExistMeasurePoints").Value)
                    };
                    response.Equips.Add(eq);
                }
            }
            catch
            {
                return null;
            }
            return response;
        }
        #endregion XML

    }
}
