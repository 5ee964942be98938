/*
 * Builds and reads the request that asks for the equipment settings of chosen metering points.
 * Besides the optional Login and Password elements, it carries one MeteringPoint element per entry
 * in MeteringPoints. Each such element holds only the key: code, factory number and house code, as
 * attributes. Parse reads those keys back leniently, so a missing attribute becomes 0 or null
 * instead of failing. Malformed XML, another root tag or a non-numeric code still make it return
 * null.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObvaTo.Services.Extension.Itb
{
    /// <summary>
    /// Запрос параметров оборудований
    /// </summary>
    public class EquipSettingsListRequest : RequestBase
    {
        /// <summary>
        /// Корневой тег XML объекта
        /// </summary>
        public const string RootName = "EquipSettingsListRequest";

        /// <summary>
        /// Полечить/Задать список точек учета
        /// </summary>
        public List<MeteringPoint> MeteringPoints { get; set; } = new List<MeteringPoint>();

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

            // Credentials are optional child elements, written only when VspCommonHelper does not
            // report them as null or default.
            if (!VspCommonHelper.IsNullOrDefaultValue(Login))
            {
                xRoot.Add(new XElement("Login", Login));
            }

            if (!VspCommonHelper.IsNullOrDefaultValue(Password))
            {
                xRoot.Add(new XElement("Password", Password));
            }

            foreach (var mp in MeteringPoints)
            {
                XElement xMeasurePoint = new XElement("MeteringPoint");

                // Only the key is sent. Any other data a MeteringPoint holds is not written into
                // this request.
                xMeasurePoint.Add(new XAttribute("MeteringPointCode", mp.Key.MeteringPointCode));                
                // A null FactoryNumber is written as an empty attribute because XAttribute rejects
                // null. Read back, it becomes an empty string, not null, so such a key does not
                // round-trip exactly.
                xMeasurePoint.Add(new XAttribute("FactoryNumber", mp.Key.FactoryNumber ?? string.Empty));
                xMeasurePoint.Add(new XAttribute("HouseCode", mp.Key.HouseCode));

                xRoot.Add(xMeasurePoint);
            }

            return doc.ToStringWithDeclaration();
        }

        /// <summary>
        /// Метод парсит переданный XML-пакет
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static EquipSettingsListRequest Parse(string str)
        {
            EquipSettingsListRequest request;
            
            try
            {
                XElement xRoot = XElement.Parse(str);
                if (xRoot.Name != RootName)
                    return null;

                request = new EquipSettingsListRequest();

                // A self-closing <Login/> counts as empty and leaves Login unset. The same holds
                // for Password below.
                if (!VspCommonHelper.IsNullOrDefaultValue(xRoot.Element("Login")) && !xRoot.Element("Login").IsEmpty)
                    request.Login = xRoot.Element("Login").Value;

                if (!VspCommonHelper.IsNullOrDefaultValue(xRoot.Element("Password")) && !xRoot.Element("Password").IsEmpty)
                    request.Password = xRoot.Element("Password").Value;

                MeteringPoint measurePoint;
                string strTemp;
                foreach (var xMeasurePoint in xRoot.Elements("MeteringPoint"))
                {
                    measurePoint = new MeteringPoint();
                    // Missing attributes fall back to 0 for the numbers and to null for
                    // FactoryNumber. For example, <MeteringPoint HouseCode="5"/> gives code 0,
                    // FactoryNumber null and house code 5. A present but non-numeric value makes
                    // int.Parse throw, and the catch returns null for the whole request.
                    measurePoint.Key = new MeteringPointKey()
                    {                        
                        MeteringPointCode = xMeasurePoint.TryGetAttributeValue("MeteringPointCode", out strTemp) ? int.Parse(strTemp): 0,
                        FactoryNumber = xMeasurePoint.TryGetAttributeValue("FactoryNumber", out strTemp) ? strTemp : null,
                        HouseCode = xMeasurePoint.TryGetAttributeValue("HouseCode", out strTemp) ? int.Parse(strTemp) : 0                       
                    };                    

                    request.MeteringPoints.Add(measurePoint);
                }                
            }
            catch
            {
                return null;
            }
            return request;
        }
        #endregion XML
    }
}
