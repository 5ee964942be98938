/*
 * Builds and reads the XML request that asks for the list of metering points. The request carries
 * only the optional Login and Password elements. ToString writes a root element named by RootName,
 * declares the xsi and xsd namespace prefixes on it, and adds the credentials as child elements.
 * Parse reads such text back and returns null for anything it cannot use. ParseMsk first cuts the
 * request out of a larger string and then hands it to Parse.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Services.Extension.Itb
{
    /// <summary>
    /// Запрос списка точек учета
    /// </summary>
    public class AllMeasurePointRequest : RequestBase
    {
        /// <summary>
        /// Корневой тег XML объекта
        /// </summary>
        public const string RootName = "AllMeasurePointRequest";

        /// <summary>
        /// Конструктор
        /// </summary>
        public AllMeasurePointRequest() : base()
        {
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

            // Login and Password are written only when VspCommonHelper does not report them as
            // null or default, so a parsed request may have either one unset.
            if (!VspCommonHelper.IsNullOrDefaultValue(Login))
            {
                xRoot.Add(new XElement("Login", Login));
            }

            if (!VspCommonHelper.IsNullOrDefaultValue(Password))
            {
                xRoot.Add(new XElement("Password", Password));
            }

            return doc.ToStringWithDeclaration();
        }

        /// <summary>
        /// Метод парсит переданный XML-пакет
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static AllMeasurePointRequest Parse(string str)
        {
            AllMeasurePointRequest request;
            try
            {
                XElement xRoot = XElement.Parse(str);
                // A well-formed document with another root tag gives null. Malformed text also
                // ends as null, through the catch below.
                if (xRoot.Name != RootName)
                    return null;

                request = new AllMeasurePointRequest();

                // IsEmpty is true for a self-closing <Login/>, so such an element leaves Login
                // unset, while <Login></Login> sets it to an empty string.
                if (!VspCommonHelper.IsNullOrDefaultValue(xRoot.Element("Login")) && !xRoot.Element("Login").IsEmpty)
                    request.Login = xRoot.Element("Login").Value;

                if (!VspCommonHelper.IsNullOrDefaultValue(xRoot.Element("Password")) && !xRoot.Element("Password").IsEmpty)
                    request.Password = xRoot.Element("Password").Value;
            }
            catch
            {
                return null;
            }
            return request;
        }
        #endregion XML

        #region ParseMSK
        /// <summary>
        /// Разбор пакета, пришедшего из МСК
        /// </summary>
        /// <param name="str">Анализируемая строка</param>
        /// <returns></returns>
        public static AllMeasurePointRequest ParseMsk(string str)
        {
            // Takes the first substring that FindSubstrings returns between the "<?xml" marker and
            // the closing AllMeasurePointRequest tag. With no match the method returns null
            // without calling Parse.
            var lst = StringHelper.FindSubstrings(str, "<?xml", $"</{RootName}>", StringComparison.CurrentCulture);

            if (lst.Count > 0)
            {
                // Carriage returns and line feeds are stripped before parsing, so a login or
                // password split over several lines comes back joined into one line.
                return Parse(lst[0].Replace("\r", "").Replace("\n", ""));
            }

            return null;
        }
        #endregion
    }
}
