/*
 * Converts a service response covering a date range and a list of metering points, each with its
 * own messages, to and from XML. ToString builds an NSResponse root with BeginDate and EndDate,
 * then one MeteringPoint element per point. Each point's key goes into attributes and its messages
 * into a nested Messages element. Parse reads the same layout back and returns null, instead of
 * throwing, when the root name differs or anything is missing or malformed. All dates use the
 * invariant pattern yyyy-MM-ddTHH:mm:ss, so fractional seconds are lost on a round trip.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace ObvaTo.Services.Extension.Itb
{
    /// <summary>
    /// Service response
    /// </summary>
    public class NSResponse : ResponseBase
    {
        /// <summary>
        /// XML root name
        /// </summary>
        public const string RootName = "NSResponse";

        /// <summary>
        /// Начальная дата
        /// </summary>
        public DateTime BeginDate { get; set; }

        /// <summary>
        /// Final date
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Measure points
        /// </summary>
        public List<MeteringPointNSResponse> MeteringPoints { get; set; }

        /// <inheritdoc />
        public NSResponse()
        {
            // The list starts empty so ToString and Parse can enumerate and add to it without a
            // null check; a null assigned later through the setter makes the foreach in ToString
            // throw.
            MeteringPoints = new List<MeteringPointNSResponse>();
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

            // The invariant culture keeps the separators fixed whatever the thread culture is; a
            // time of 12:30:45.678 is written as 12:30:45.
            xElement.Add(new XElement("BeginDate", BeginDate.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
            xElement.Add(new XElement("EndDate", EndDate.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));

            foreach (MeteringPointNSResponse meteringPoint in MeteringPoints)
            {
                var meteringPointElement = new XElement("MeteringPoint");
                // A null FactoryNumber makes the XAttribute constructor throw, whereas a null
                // ArchiveType below only yields an empty element.
                meteringPointElement.Add(new XAttribute("MeteringPointCode", meteringPoint.Key.MeteringPointCode));
                meteringPointElement.Add(new XAttribute("FactoryNumber", meteringPoint.Key.FactoryNumber));
                meteringPointElement.Add(new XAttribute("HouseCode", meteringPoint.Key.HouseCode));
                meteringPointElement.Add(new XElement("ArchiveType", meteringPoint.ArchiveType));
                meteringPointElement.Add(new XElement("ResourceCode", meteringPoint.ResourceCode));
                // Messages is always emitted, even when a point has no messages, and Parse relies
                // on that because it reads element.Element("Messages") without a null check.
                var messagesElement = new XElement("Messages");
                meteringPointElement.Add(messagesElement);
                foreach (NsMessage nsMessage in meteringPoint.Messages)
                {
                    // The message text is element content, while TimeStamp and Code are
                    // attributes, matching what Parse reads back.
                    var messageElement = new XElement("Message", nsMessage.Text);
                    messageElement.Add(new XAttribute("TimeStamp", nsMessage.TimeStamp.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
                    messageElement.Add(new XAttribute("Code", nsMessage.Code));
                    messagesElement.Add(messageElement);
                }

                xElement.Add(meteringPointElement);
            }

            return xDocument.ToStringWithDeclaration();
        }

        /// <summary>
        /// Parse as string
        /// </summary>
        public static NSResponse Parse(string str)
        {
            try
            {
                XElement xElement = XElement.Parse(str);
                // The comparison is against the unqualified name, so a root element in any XML
                // namespace is rejected with null.
                if (xElement.Name != RootName)
                {
                    return null;
                }

                var requestBase = new NSResponse();
                // A missing BeginDate element causes a NullReferenceException, and a date in
                // another format causes a FormatException; both land in the catch and the method
                // returns null.
                requestBase.BeginDate = DateTime.ParseExact(xElement.Element("BeginDate").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                requestBase.EndDate = DateTime.ParseExact(xElement.Element("EndDate").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

                MeteringPointNSResponse meteringPoint = null;
                foreach (XElement element in xElement.Elements("MeteringPoint"))
                {
                    meteringPoint = new MeteringPointNSResponse();
                    // int.Parse fails on non-numeric codes, which discards the whole response
                    // rather than skipping this point.
                    meteringPoint.Key = new MeteringPointKey { MeteringPointCode = int.Parse(element.Attribute("MeteringPointCode").Value), FactoryNumber = element.Attribute("FactoryNumber").Value, HouseCode = int.Parse(element.Attribute("HouseCode").Value) };
                    meteringPoint.ArchiveType = element.Element("ArchiveType").Value;
                    meteringPoint.ResourceCode = int.Parse(element.Element("ResourceCode").Value);
                    foreach (XElement messageElement in element.Element("Messages").Elements("Message"))
                    {
                        NsMessage nsMessage = new NsMessage();
                        nsMessage.Text = messageElement.Value;
                        nsMessage.TimeStamp = DateTime.ParseExact(messageElement.Attribute("TimeStamp").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                        nsMessage.Code = messageElement.Attribute("Code").Value;

                        meteringPoint.Messages.Add(nsMessage);
                    }

                    requestBase.MeteringPoints.Add(meteringPoint);
                }



                return requestBase;
            }
            catch
            {
                // Every exception, including one from a single bad message deep in the tree,
                // produces null, so callers cannot tell a wrong root from malformed content.
                return null;
            }
        }

    }
}
