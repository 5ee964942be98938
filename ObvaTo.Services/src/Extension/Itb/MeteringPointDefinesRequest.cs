namespace ObvaTo.Services.Extension.Itb
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    /// <summary>
    /// Модель запроса на получение списка точек учета
    /// текущей базы данных
    /// </summary>
    public class MeteringPointDefinesRequest : RequestBase
    {
        /// <summary>
        /// Название корневого элемента
        /// </summary>
        public const string RootName = "MeteringPointDefinesRequest";

        /// <summary>
        /// Список кодов точек учета.
        /// Если список не определен (null) или не содержит не одного элемента,
        /// то возвращаются все точки учета, доступные для данного системного пользователя.
        /// </summary>
        public List<MeteringPointKey> MeteringPoints { get; set; } = new List<MeteringPointKey>();

        /// <summary>
        /// Признак запроса основных данных о точке учета (true - запросить данный при обращении). 
        /// </summary>
        public bool MainData;

        /// <summary>
        /// Признак запроса пользовательских свойств (true - запросить данный при обращении). 
        /// </summary>
        public bool CustomProperties;

        /// <summary>
        /// Преобразует текущий экземпляр в соответствующий запрос
        /// </summary>
        public override string ToString()
        {
            // No XML declaration is written here, unlike in the measurement messages. The result
            // is the plain element string.
            var xmlDocument = new XElement(RootName,
                new XAttribute("MainData", this.MainData),
                new XAttribute("CustomProperties", this.CustomProperties));

            // Login and Password are left out when null or default. Parse treats missing or empty
            // elements as unset.
            if (!VspCommonHelper.IsNullOrDefaultValue(this.Login))
            {
                xmlDocument.Add(new XElement("Login", this.Login));
            }

            if (!VspCommonHelper.IsNullOrDefaultValue(this.Password))
            {
                xmlDocument.Add(new XElement("Password", this.Password));
            }

            foreach (var item in MeteringPoints)
            {
                // Each key is written by MeteringPointKey.ToXml and read by FromXml, so those two
                // must agree on the element layout.
                xmlDocument.Add(item.ToXml("MeteringPoint"));
            }
            return xmlDocument.ToString();
        }

        public static MeteringPointDefinesRequest Parse(string str)
        {
            try
            {
                // A wrong root name or any exception while reading gives null instead of an
                // exception.
                var xDocument = XElement.Parse(str);

                if (xDocument.Name != RootName)
                {
                    return null;
                }

                MeteringPointDefinesRequest meteringPointDefinesRequest = new MeteringPointDefinesRequest();

                string Value;
                // Both flags are optional and stay false when absent. A value other than "true" or
                // "false" makes Boolean.Parse throw, and the whole request parses to null.
                if (xDocument.TryGetAttributeValue("MainData", out Value))
                {
                    meteringPointDefinesRequest.MainData = Boolean.Parse(Value);
                }
                if (xDocument.TryGetAttributeValue("CustomProperties", out Value))
                {
                    meteringPointDefinesRequest.CustomProperties = Boolean.Parse(Value);
                }

                if (!VspCommonHelper.IsNullOrDefaultValue(xDocument.Element("Login"))
                    && !xDocument.Element("Login").IsEmpty)
                {
                    meteringPointDefinesRequest.Login = xDocument.Element("Login").Value;
                }

                if (!VspCommonHelper.IsNullOrDefaultValue(xDocument.Element("Password"))
                    && !xDocument.Element("Password").IsEmpty)
                {
                    meteringPointDefinesRequest.Password = xDocument.Element("Password").Value;
                }

                // If there are no MeteringPoint elements, the list stays empty. By the property's
                // contract, an empty list asks for all points available to the user.
                foreach (var item in xDocument.Elements("MeteringPoint"))
                {
                    meteringPointDefinesRequest.MeteringPoints.Add(MeteringPointKey.FromXml(item));
                }

                return meteringPointDefinesRequest;
            }
            catch
            {
                return null;
            }
        }

    }
}
