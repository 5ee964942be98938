/*
 * Holds the measurements returned for a request, checks that they answer a given
 * MeasurementsRequest, and converts them to and from XML. Each metering point carries its key,
 * optional event codes, archive type, resource code and a list of time-stamped groups of parameter
 * values. ToString and Parse share the element names, the date pattern and the nil convention for
 * missing pipeline data, so a change to one must be mirrored in the other. MatchRequest compares
 * only the header and the identity of the points, not the measured values.
 */
namespace ObvaTo.Services.Extension.Itb
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;

    public class MeasurementsResponse : ResponseBase
    {

        public const string RootName = "MeasurementsResponse";

        public DateTime BeginDate { get; set; }

        public DateTime EndDate { get; set; }

        public List<MeteringPointResponse> MeteringPoints { get; set; }


        public bool IsReturnTotalValues;

        public MeasurementsResponse()
        {
            // Only the list is created; the flag keeps its default of false.
            this.MeteringPoints = new List<MeteringPointResponse>();
        }

        /// <summary>
        /// Compares the dates, the flag and then the points by position. A response listing the
        /// same two points as a request but in the other order therefore returns false. For each
        /// pair it checks Key.Equals, ArchiveType and ResourceCode; parameters, events and values
        /// are not compared.
        /// </summary>
        public bool MatchRequest(MeasurementsRequest request)
        {
            if (this.BeginDate != request.BeginDate)
            {
                return false;
            }

            if (this.EndDate != request.EndDate)
            {
                return false;
            }

            if (this.IsReturnTotalValues != request.IsReturnTotalValues)
            {
                return false;
            }

            // Equal counts are required before the loop, which also keeps the index valid for both
            // lists.
            if (this.MeteringPoints.Count != request.MeteringPoints.Count)
            {
                return false;
            }

            for (int i = 0; i < this.MeteringPoints.Count; i++)
            {
                var meteringPoint = this.MeteringPoints[i];
                var rmp = request.MeteringPoints[i];

                if (!meteringPoint.Key.Equals(rmp.Key))
                {
                    return false;
                }

                if (meteringPoint.ArchiveType != rmp.ArchiveType)
                {
                    return false;
                }

                if (meteringPoint.ResourceCode != rmp.ResourceCode)
                {
                    return false;
                }
            }

            return true;
        }

        public override string ToString()
        {
            XNamespace xsi = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");
            XDeclaration xDeclaration = new XDeclaration("1.0", "utf-16", null);

            // The root declares the xsi prefix, so the nil attributes added further down are
            // written as xsi:nil rather than with a generated prefix.
            XElement element = new XElement(RootName);
            element.Add(new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
            element.Add(new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));
            element.Add(new XAttribute("IsReturnTotalValues", this.IsReturnTotalValues));

            var xDocument = new XDocument(xDeclaration, element);

            element.Add(new XElement("BeginDate", BeginDate.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
            element.Add(new XElement("EndDate", EndDate.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));

            foreach (var item in this.MeteringPoints)
            {
                var meteringPoint = new XElement("MeteringPoint");
                meteringPoint.Add(new XAttribute("MeteringPointCode", item.Key.MeteringPointCode));
                meteringPoint.Add(new XAttribute("FactoryNumber", item.Key.FactoryNumber));
                meteringPoint.Add(new XAttribute("HouseCode", item.Key.HouseCode));

                // The Events attribute is omitted when the set is empty. Otherwise the codes are
                // joined with commas in the ascending order the sorted set keeps, for example
                // 3,7,12.
                if (item.Events.Count > 0)
                {
                    meteringPoint.Add(new XAttribute("Events", StringHelper.Concat(item.Events.Select(it => it.ToString()).ToList(),",",false)));
                }

                meteringPoint.Add(new XElement("ArchiveType", item.ArchiveType));
                // The element is named ResourseCode here and Parse reads the same name, so both
                // spellings have to change together.
                meteringPoint.Add(new XElement("ResourseCode", item.ResourceCode));

                foreach (var parameterData in item.Parameters)
                {
                    // Each ParametersDataClass becomes its own ParametersData element stamped with
                    // its TimeStamp in the shared pattern, so one point can carry several readings
                    // at different times.
                    var parameterElement = new XElement("ParametersData");
                    parameterElement.Add(new XAttribute("TimeStamp", parameterData.TimeStamp.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));

                    foreach (var parameter in parameterData)
                    {
                        var parItem = new XElement("Parameter");

                        parItem.Add(new XElement("HeatInputNumber", parameter.HeatInputNumber));

                        // A missing pipeline number or purpose is still written as an element,
                        // empty and with xsi:nil set to true. Parse reads both elements
                        // unconditionally and uses their emptiness to restore null.
                        if (parameter.PipeLineNumber.HasValue)
                        {
                            parItem.Add(new XElement("PipeLineNumber", parameter.PipeLineNumber));
                        }
                        else
                        {
                            parItem.Add(new XElement("PipeLineNumber", new XAttribute(xsi + "nil", true)));
                        }

                        if (parameter.PipeLinePurpose != null)
                        {
                            parItem.Add(new XElement("PipeLinePurpose", parameter.PipeLinePurpose));
                        }
                        else
                        {
                            parItem.Add(new XElement("PipeLinePurpose", new XAttribute(xsi + "nil", true)));
                        }


                        parItem.Add(new XElement("Name", parameter.Name));
                        parItem.Add(new XElement("Value", parameter.Value));

                        parameterElement.Add(parItem);
                    }

                    meteringPoint.Add(parameterElement);
                }

                element.Add(meteringPoint);
            }

            return xDocument.ToStringWithDeclaration();
        }

        public static MeasurementsResponse Parse(string str)
        {
            try
            {
                var xDocument = XElement.Parse(str);

                // Any root other than MeasurementsResponse yields null, and any exception in the
                // body also yields null through the catch.
                if (xDocument.Name != RootName)
                {
                    return null;
                }

                XAttribute attr;

                MeasurementsResponse measurementsResponse = new MeasurementsResponse();

                if ((attr = xDocument.Attribute("IsReturnTotalValues")) != null)
                {
                    measurementsResponse.IsReturnTotalValues = Boolean.Parse(attr.Value);
                }

                measurementsResponse.BeginDate = DateTime.ParseExact(xDocument.Element("BeginDate").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                measurementsResponse.EndDate = DateTime.ParseExact(xDocument.Element("EndDate").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

                MeteringPointResponse mp = null;
                foreach (var item in xDocument.Elements("MeteringPoint"))
                {
                    mp = new MeteringPointResponse();
                    mp.Key = new MeteringPointKey()
                    {
                        MeteringPointCode = int.Parse(item.Attribute("MeteringPointCode").Value),
                        FactoryNumber = item.Attribute("FactoryNumber").Value,
                    };
                    // HouseCode is optional in a response and keeps its default when the attribute
                    // is missing, while the request parser requires it.
                    if (item.Attribute("HouseCode") != null)
                    {
                        mp.Key.HouseCode = int.Parse(item.Attribute("HouseCode").Value);
                    }
                    // Events are split on commas with empty entries dropped, so "3,,7" gives 3 and
                    // 7. A non-numeric entry throws and makes the whole parse return null, and
                    // repeated codes collapse because Events is a set.
                    if ((attr = item.Attribute("Events"))!=null && !StringHelper.IsNullOrWhiteSpace(attr.Value))
                    {
                        mp.Events.AddRange(attr.Value.Split(new char[] { ',' },StringSplitOptions.RemoveEmptyEntries).Select(c=>int.Parse(c)));
                    }
                    mp.ArchiveType = item.Element("ArchiveType").Value;
                    mp.ResourceCode = int.Parse(item.Element("ResourseCode").Value);

                    foreach (var parametersDataElement in item.Elements("ParametersData"))
                    {
                        ParametersDataClass meteringPointParameters = new ParametersDataClass();
                        meteringPointParameters.TimeStamp = DateTime.ParseExact(parametersDataElement.Attribute("TimeStamp").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

                        foreach (var parameterElement in parametersDataElement.Elements("Parameter"))
                        {
                            var param = new Parameter();
                            param.HeatInputNumber = Int32.Parse(parameterElement.Element("HeatInputNumber").Value);

                            // PipeLineNumber and PipeLinePurpose must both be present, because a
                            // missing element makes the IsEmpty call throw. A self-closing
                            // element, as ToString writes for null, skips the assignment. An
                            // element with empty text is not IsEmpty, so the purpose becomes an
                            // empty string and the number fails to parse.
                            if (!parameterElement.Element("PipeLineNumber").IsEmpty)
                            {
                                param.PipeLineNumber = Int32.Parse(parameterElement.Element("PipeLineNumber").Value);
                            }

                            if (!parameterElement.Element("PipeLinePurpose").IsEmpty)
                            {
                                param.PipeLinePurpose = parameterElement.Element("PipeLinePurpose").Value;
                            }

                            param.Name = parameterElement.Element("Name").Value;
                            // Value is kept as the raw element text, with no numeric conversion
                            // here.
                            param.Value = parameterElement.Element("Value").Value;

                            meteringPointParameters.Parameters.Add(param);
                        }

                        mp.Parameters.Add(meteringPointParameters);
                    }

                    measurementsResponse.MeteringPoints.Add(mp);
                }

                return measurementsResponse;
            }
            catch
            {
                return null;
            }
        }
    }
}
