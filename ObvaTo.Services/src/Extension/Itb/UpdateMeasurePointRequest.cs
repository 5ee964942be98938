/*
 * Represents a request to change stored data of one or more metering points, and converts it to
 * and from XML. Each entry pairs a key, written as attributes, with a NewMeasurePointData element.
 * That element holds children only for fields flagged for update, plus any custom properties.
 * Parse turns element presence back into those flags and fills values only from non-blank text, so
 * an empty element means "update this field" with no new value. Instances come only from Parse
 * because the constructor is private, and GetMeteringPoints exposes the keys to code that works
 * with RequestBase.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace ObvaTo.Services.Extension.Itb
{
    /// <summary>
    /// Запрос на обновление точки учёта
    /// </summary>
    public class UpdateMeasurePointRequest : RequestBase
    {
        /// <summary>
        /// Имя корневого узла XML
        /// </summary>
        public const string RootName = "UpdateMeasurePointRequest";

        /// <summary>
        /// Список ключей точек учёта
        /// </summary>
        public List<UpdateMeasurePointDataRequest> MeteringPoints { get; set; }

        /// <summary>
        /// Запрос на обновление данных точек учёта
        /// </summary>
        private UpdateMeasurePointRequest()
        {
            // Starts empty, so XML with no UpdateMeasurePointDataRequest elements parses to an
            // empty list rather than null.
            MeteringPoints = new List<UpdateMeasurePointDataRequest>();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            var xsi = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");
            XDeclaration declaration = new XDeclaration("1.0", "utf-16", null);
            var xElement = new XElement(RootName);
            xElement.Add(new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
            xElement.Add(new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));

            var xDocument = new XDocument(declaration, xElement);

            // Credentials are optional here: unlike RequestBase.ToXml, nothing is written when
            // IsNullOrDefaultValue reports true.
            if (!Login.IsNullOrDefaultValue())
            {
                xElement.Add(new XElement("Login", Login));
            }

            if (!Password.IsNullOrDefaultValue())
            {
                xElement.Add(new XElement("Password", Password));
            }


            foreach (UpdateMeasurePointDataRequest request in MeteringPoints)
            {
                var meteringPointElement = new XElement("UpdateMeasurePointDataRequest");
                meteringPointElement.Add(new XAttribute("MeteringPointCode", request.Key.MeteringPointCode));
                meteringPointElement.Add(new XAttribute("FactoryNumber", request.Key.FactoryNumber));
                meteringPointElement.Add(new XAttribute("HouseCode", request.Key.HouseCode));

                // NewMeasurePointData
                var newDataElement = new XElement("NewMeasurePointData");

                // Only flagged fields are serialised; an unflagged field is absent from the XML,
                // which Parse reads as "do not update" even when the object holds a value for it.
                if (request.newMeasurePointData.UpdateHouseCode) { newDataElement.Add(new XElement("HouseCode", request.newMeasurePointData.HouseCode)); }
                if (request.newMeasurePointData.UpdateName) { newDataElement.Add(new XElement("Name", request.newMeasurePointData.Name)); }
                if (request.newMeasurePointData.UpdateNote) { newDataElement.Add(new XElement("Note", request.newMeasurePointData.Note)); }
                // A flagged null coordinate is written as an empty Latitude element, which Parse
                // maps back to UpdateLatitude true with no value assigned; 55.75 is written as
                // 55.75 in any culture.
                if (request.newMeasurePointData.UpdateLatitude) { newDataElement.Add(new XElement("Latitude", request.newMeasurePointData.Latitude.HasValue ? request.newMeasurePointData.Latitude.Value.ToString(CultureInfo.InvariantCulture) : null)); }
                if (request.newMeasurePointData.UpdateLongitude) { newDataElement.Add(new XElement("Longitude", request.newMeasurePointData.Longitude.HasValue ? request.newMeasurePointData.Longitude.Value.ToString(CultureInfo.InvariantCulture) : null)); }

                foreach (ObjectCustomProperty customProperty in request.newMeasurePointData.CustomProperties)
                {
                    // Each property writes itself under the CustomProperty name, the same name
                    // Parse collects and hands to ObjectCustomProperty.FromXml.
                    newDataElement.Add(customProperty.ToXml("CustomProperty"));
                }

                meteringPointElement.Add(newDataElement);

                xElement.Add(meteringPointElement);
            }

            return xDocument.ToStringWithDeclaration();
        }

        /// <summary>
        /// Создание объекта запроса из строки
        /// </summary>
        public static UpdateMeasurePointRequest Parse(string str)
        {
            try
            {
                XElement xElement = XElement.Parse(str);
                // An unqualified root name is required; a mismatch returns null without throwing.
                if (xElement.Name != RootName)
                {
                    return null;
                }

                var requestBase = new UpdateMeasurePointRequest();
                // A self-closing <Login/> is IsEmpty and leaves Login unset, whereas
                // <Login></Login> is not IsEmpty and sets Login to an empty string.
                if (!xElement.Element("Login").IsNullOrDefaultValue() && !xElement.Element("Login").IsEmpty) { requestBase.Login = xElement.Element("Login").Value; }
                if (!xElement.Element("Password").IsNullOrDefaultValue() && !xElement.Element("Password").IsEmpty) { requestBase.Password = xElement.Element("Password").Value; }


                UpdateMeasurePointDataRequest measurePoint = null;

                foreach (XElement element in xElement.Elements("UpdateMeasurePointDataRequest"))
                {
                    measurePoint = new UpdateMeasurePointDataRequest();
                    // A non-numeric MeteringPointCode or HouseCode, or a missing attribute, throws
                    // and makes the whole request null.
                    measurePoint.Key = new MeteringPointKey { MeteringPointCode = int.Parse(element.Attribute("MeteringPointCode").Value), FactoryNumber = element.Attribute("FactoryNumber").Value, HouseCode = int.Parse(element.Attribute("HouseCode").Value) };


                    // NewMeasurePointData must exist; if it is missing, newDataElement is null, the
                    // call below throws and the whole request parses as null.
                    var newDataElement = element.Element("NewMeasurePointData");

                    {
                        if (newDataElement.TryGetElement("HouseCode", out XElement fieldElement))
                        {
                            // The flag follows the element's presence alone; the value is parsed
                            // only from non-blank text, so <HouseCode /> requests an update while
                            // HouseCode keeps whatever the new data object already holds.
                            measurePoint.newMeasurePointData.UpdateHouseCode = true;
                            if (!fieldElement.Value.IsNullOrWhiteSpace())
                            {
                                // int.Parse throws on text such as "12a", which discards the whole
                                // request.
                                measurePoint.newMeasurePointData.HouseCode = int.Parse(fieldElement.Value);
                            }
                        }

                        if (newDataElement.TryGetElement("Name", out fieldElement))
                        {
                            measurePoint.newMeasurePointData.UpdateName = true;
                            if (!fieldElement.Value.IsNullOrWhiteSpace())
                            {
                                measurePoint.newMeasurePointData.Name = fieldElement.Value;
                            }
                        }

                        if (newDataElement.TryGetElement("Note", out fieldElement))
                        {
                            measurePoint.newMeasurePointData.UpdateNote = true;
                            if (!fieldElement.Value.IsNullOrWhiteSpace())
                            {
                                measurePoint.newMeasurePointData.Note = fieldElement.Value;
                            }
                        }

                        if (newDataElement.TryGetElement("Latitude", out fieldElement))
                        {
                            measurePoint.newMeasurePointData.UpdateLatitude = true;
                            if (!fieldElement.Value.IsNullOrWhiteSpace())
                            {
                                // Conversion is delegated to StringToDouble; a whitespace-only
                                // value skips it and leaves Latitude as it was.
                                measurePoint.newMeasurePointData.Latitude = fieldElement.Value.StringToDouble();
                            }
                        }

                        if (newDataElement.TryGetElement("Longitude", out fieldElement))
                        {
                            measurePoint.newMeasurePointData.UpdateLongitude = true;
                            if (!fieldElement.Value.IsNullOrWhiteSpace())
                            {
                                measurePoint.newMeasurePointData.Longitude = fieldElement.Value.StringToDouble();
                            }
                        }

                        foreach (XElement customPropertyElement in newDataElement.Elements("CustomProperty"))
                        {
                            // CustomProperty children are added in document order, and repeated
                            // ones are kept as separate entries.
                            measurePoint.newMeasurePointData.CustomProperties.Add(ObjectCustomProperty.FromXml(customPropertyElement));
                        }
                    }

                    requestBase.MeteringPoints.Add(measurePoint);
                }


                return requestBase;
            }
            catch
            {
                // Any failure, whether in credentials, keys or field data, returns null for the
                // whole request rather than a partial result.
                return null;
            }
        }

        /// <inheritdoc />
        public override IEnumerable<IMeteringPointKey> GetMeteringPoints()
        {
            // Select is deferred, so the keys reflect MeteringPoints as it is when the sequence is
            // enumerated, not when this method is called.
            return MeteringPoints.Select(it => (IMeteringPointKey)it.Key);
        }
    }
}
