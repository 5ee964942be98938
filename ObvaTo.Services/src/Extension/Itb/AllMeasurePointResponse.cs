/*
 * Serializes and parses the response that lists metering points under a MeasurementsResponse root.
 * ToString writes one MeteringPoint element per list entry, with the key fields (code, factory
 * number, house code) and the descriptive fields as attributes. Parse reverses this and builds
 * MeteringPointResponse objects, which the list accepts as MeteringPoint. Adress is the only
 * attribute treated as optional in both directions. Every other attribute is required when
 * reading, and a missing or non-numeric one makes Parse return null for the whole response instead
 * of skipping that point.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObvaTo.Services.Extension.Itb
{
    /// <summary>
    /// Ответ списка точек учета
    /// </summary>
    public class AllMeasurePointResponse : ResponseBase
    {
        /// <summary>
        /// Корневой тег XML объекта
        /// </summary>
        public const string RootName = "MeasurementsResponse";

        /// <summary>
        /// Список точек учета
        /// </summary>
        public List<MeteringPoint> MeteringPoints { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public AllMeasurePointResponse() : base()
        {
            // The list is created here so that ToString can enumerate it and Parse can add to it
            // without a null check.
            MeteringPoints = new List<MeteringPoint>();
        }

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

            foreach (MeteringPoint s in MeteringPoints)
            {
                var xMeasurePoint = new XElement("MeteringPoint");

                // XAttribute rejects null values, so FactoryNumber and Name must be set on each
                // point. The integer fields are written as plain decimal text.
                xMeasurePoint.Add(new XAttribute("MeteringPointCode", s.Key.MeteringPointCode));
                xMeasurePoint.Add(new XAttribute("FactoryNumber", s.Key.FactoryNumber));
                xMeasurePoint.Add(new XAttribute("HouseCode", s.Key.HouseCode));
                xMeasurePoint.Add(new XAttribute("Name", s.Name));
                // A null Adress leaves the attribute out, and Parse then leaves Adress unset on
                // the point it builds.
                if (s.Adress != null)
                    xMeasurePoint.Add(new XAttribute("Adress", s.Adress));
                xMeasurePoint.Add(new XAttribute("EquipType", s.EquipType));
                xMeasurePoint.Add(new XAttribute("SchemeId", s.SchemeId));
                xMeasurePoint.Add(new XAttribute("SystemType", s.SystemType));
                xMeasurePoint.Add(new XAttribute("EquipSystemNumber", s.EquipSystemNumber));
                xRoot.Add(xMeasurePoint);

            }

            return doc.ToStringWithDeclaration();
        }

        /// <summary>
        /// Метод парсит переданный XML-пакет
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static AllMeasurePointResponse Parse(string str)
        {
            AllMeasurePointResponse response;
            try
            {
                XElement xRoot = XElement.Parse(str);
                // Compares against the MeasurementsResponse tag, not the class name. Any other
                // root gives null.
                if (xRoot.Name != RootName)
                    return null;

                response = new AllMeasurePointResponse();

                MeteringPointResponse measurePoint;
                foreach (var xMeasurePoint in xRoot.Elements("MeteringPoint"))
                {
                    // Attribute(...).Value throws on a missing attribute, and int.Parse throws on
                    // non-numeric text. Either error is caught below and makes the whole result
                    // null, so one bad point discards every point already read.
                    measurePoint = new MeteringPointResponse()
                    {
                        Key = new MeteringPointKey()
                        {
                            MeteringPointCode = int.Parse(xMeasurePoint.Attribute("MeteringPointCode").Value),
                            FactoryNumber = xMeasurePoint.Attribute("FactoryNumber").Value,
                            HouseCode = int.Parse(xMeasurePoint.Attribute("HouseCode").Value)
                        },
                        Name = xMeasurePoint.Attribute("Name").Value
                    };
                    if (xMeasurePoint.Attribute("Adress") != null)
                        measurePoint.Adress = xMeasurePoint.Attribute("Adress").Value;

                    measurePoint.EquipType = int.Parse(xMeasurePoint.Attribute("EquipType").Value);
                    measurePoint.SchemeId = int.Parse(xMeasurePoint.Attribute("SchemeId").Value);
                    measurePoint.SystemType = int.Parse(xMeasurePoint.Attribute("SystemType").Value);
                    measurePoint.EquipSystemNumber = int.Parse(xMeasurePoint.Attribute("EquipSystemNumber").Value);
                    // Points are added in document order, which is the order ToString wrote them.
                    response.MeteringPoints.Add(measurePoint);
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
