/*
 * Converts calculated consumption results and raw archive readings to and from one XML document.
 * ToString writes the header attributes and dates first, then one CalculatedMeteringPoint element
 * per calculated result, then one MeteringPoint element per raw point, each holding timestamped
 * ParametersData snapshots. Parse looks for the same element and attribute names and builds a new
 * object, returning null instead of throwing on any bad input. The second constructor starts from
 * an existing MeasurementsResponse and leaves the calculated list empty for the caller to fill. A
 * round trip only works while both methods agree on names, the date pattern and the numeric
 * Status.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using ObvaTo.Data;
using System.Globalization;

namespace ObvaTo.Services.Extension.Itb
{
    /// <summary>
    /// Response holding both the calculated consumption per point and the raw archive readings,
    /// serialized to one XML document.
    /// </summary>
    public class CalculatedMeasurementsResponse : MeasurementsResponse
    {
        /// <summary>
        /// Parse rejects any document whose root element has a different name, so this constant
        /// must match what ToString writes.
        /// </summary>
        public const string RootName = "CalculatedMeasurementsResponse";

        /// <summary>
        /// Конструктор
        /// </summary>
        public CalculatedMeasurementsResponse() : base()
        {
            // Both lists are created here so Parse can add to them directly, and ToString can loop
            // over them even when nothing was added.
            MeteringPoints = new List<MeteringPointResponse>();
            CalculatedMeteringPoints = new List<CalculatedMeteringPointResponse>();
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="measurementsResponse">Ответ, полученный с сервиса</param>
        public CalculatedMeasurementsResponse(MeasurementsResponse measurementsResponse) : base()
        {
            // Only the header fields and the raw points are taken from the source. A null argument
            // throws NullReferenceException here.
            this.IsReturnTotalValues = measurementsResponse.IsReturnTotalValues;
            this.BeginDate = measurementsResponse.BeginDate;
            this.EndDate = measurementsResponse.EndDate;
            // The new list is a separate list object, so adding or removing points here does not
            // change the source response's list.
            MeteringPoints = new List<MeteringPointResponse>(measurementsResponse.MeteringPoints);
            CalculatedMeteringPoints = new List<CalculatedMeteringPointResponse>();
        }

        /// <summary>
        /// ToString writes these results before the raw MeteringPoints, but Parse finds each group
        /// by element name, so their order in the XML does not matter when reading.
        /// </summary>
        public List<CalculatedMeteringPointResponse> CalculatedMeteringPoints { get; set; }

        /// <summary>
        /// Преобразовует объект в строковое представление ответа ТЭРа
        /// </summary>
        /// <returns>Строковое представление ответа ТЭРа</returns>
        public override string ToString()
        {
            // This namespace object is used only to build the xsi:nil attributes for parameters
            // that have no pipeline number or purpose.
            XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";

            XDeclaration declaration = new XDeclaration("1.0", "utf-16", null);
            XElement root = new XElement(RootName);

            // xsi is declared on the root because PipeLineNumber and PipeLinePurpose use xsi:nil
            // when they have no value.
            root.Add(new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
            root.Add(new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));
            root.Add(new XAttribute("IsReturnTotalValues", IsReturnTotalValues));
            // The root is referenced by the document, so elements added to it below still appear
            // in the output.
            XDocument xDoc = new XDocument(declaration, root);

            // The pattern stops at whole seconds, so any fractional seconds in BeginDate or
            // EndDate are lost on a round trip.
            root.Add(new XElement("BeginDate", BeginDate.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
            root.Add(new XElement("EndDate", EndDate.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));

            foreach (CalculatedMeteringPointResponse mp in CalculatedMeteringPoints)
            {
                XElement xMp = new XElement("CalculatedMeteringPoint");
                xMp.Add(new XAttribute("MeteringPointCode", mp.Key.MeteringPointCode));
                xMp.Add(new XAttribute("FactoryNumber", mp.Key.FactoryNumber));
                xMp.Add(new XAttribute("HouseCode", mp.Key.HouseCode));
                // Status is written as its integer value; Parse casts the number back, so enum
                // values must keep their numbers.
                xMp.Add(new XAttribute("Status", (int)mp.Status));
                // LINQ to XML formats double attribute values with XmlConvert, which is
                // culture-independent. As a result, 1.5 is written as "1.5" on every machine.
                xMp.Add(new XAttribute("Q", mp.Q));
                xMp.Add(new XAttribute("Qcorr", mp.Qcorr));
                xMp.Add(new XAttribute("Qh", mp.Qh));
                xMp.Add(new XAttribute("Qhws", mp.Qhws));
                xMp.Add(new XAttribute("M", mp.M));
                xMp.Add(new XAttribute("Mcorr", mp.Mcorr));
                xMp.Add(new XAttribute("V", mp.V));
                xMp.Add(new XAttribute("Vcorr", mp.Vcorr));
                xMp.Add(new XAttribute("Twork", mp.Twork));
                xMp.Add(new XAttribute("Terr", mp.Terr));
                // ErrorCode is always written, even when it is zero. Parse reads it back with
                // int.Parse.
                xMp.Add(new XAttribute("ErrorCode", mp.ErrorCode));
                // ErrorString and Note are left out when blank, so after Parse a whitespace-only
                // value comes back as unset.
                if (!mp.ErrorString.IsNullOrWhiteSpace()) xMp.Add(new XAttribute("ErrorString", mp.ErrorString));
                if (!mp.Note.IsNullOrWhiteSpace()) xMp.Add(new XAttribute("Note", mp.Note));
                root.Add(xMp);
            }

            foreach (MeteringPointResponse mp in MeteringPoints)
            {
                XElement xMp = new XElement("MeteringPoint");
                xMp.Add(new XAttribute("MeteringPointCode", mp.Key.MeteringPointCode));
                xMp.Add(new XAttribute("FactoryNumber", mp.Key.FactoryNumber));
                xMp.Add(new XAttribute("HouseCode", mp.Key.HouseCode));
                // Events go out as one comma-separated attribute and only when there is at least
                // one; Parse splits on commas and drops empty parts.
                if (mp.Events.Count > 0) xMp.Add(new XAttribute("Events", mp.Events.Select(it => it.ToString()).ToList().Concat(",")));
                xMp.Add(new XElement("ArchiveType", mp.ArchiveType));
                // The element name is spelled ResourseCode here and in Parse, unlike ResourceCode
                // in the request; both sides must keep the same spelling.
                xMp.Add(new XElement("ResourseCode", mp.ResourceCode));

                // Each ParametersDataClass is one snapshot, written as a ParametersData element
                // with its own TimeStamp.
                foreach (ParametersDataClass pdc in mp.Parameters)
                {
                    XElement xPdc = new XElement("ParametersData");
                    // Timestamps use the same invariant pattern as the dates so ParseExact can
                    // read them back.
                    xPdc.Add(new XAttribute("TimeStamp", pdc.TimeStamp.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));

                    // This loop enumerates pdc itself, while Parse adds to pdc.Parameters, so the
                    // round trip relies on that enumeration yielding the same items.
                    foreach (Parameter parameter in pdc)
                    {
                        XElement xParameter = new XElement("Parameter");
                        xParameter.Add(new XElement("HeatInputNumber", parameter.HeatInputNumber));
                        // When there is no value, an empty element with xsi:nil="true" is written.
                        // Parse sees that element as empty and leaves the property unset.
                        if (parameter.PipeLineNumber.HasValue) xParameter.Add(new XElement("PipeLineNumber", parameter.PipeLineNumber));
                        else xParameter.Add(new XElement("PipeLineNumber", new XAttribute(xsi + "nil", true)));
                        // Only null gets xsi:nil. An empty string produces an element with empty
                        // content, which is not IsEmpty, so Parse reads it back as "" and not as
                        // null.
                        if (parameter.PipeLinePurpose != null) xParameter.Add(new XElement("PipeLinePurpose", parameter.PipeLinePurpose));
                        else xParameter.Add(new XElement("PipeLinePurpose", new XAttribute(xsi + "nil", true)));
                        xParameter.Add(new XElement("Name", parameter.Name));
                        xParameter.Add(new XElement("Value", parameter.Value));
                        xPdc.Add(xParameter);
                    }
                    xMp.Add(xPdc);
                }
                root.Add(xMp);
            }

            return xDoc.ToStringWithDeclaration();
        }

        /// <summary>
        /// Распарсить строку _ТЭРа в объект 
        /// </summary>
        /// <param name="str">Строковое представление _ТЭРа</param>
        /// <returns>Указатель на объект _ТЭРа, или null в случае некорректной строки _ТЭР</returns>
        public static new CalculatedMeasurementsResponse Parse(string str)
        {
            // Any malformed element or number makes the whole parse return null, not a partial
            // result.
            try
            {
                XElement xRoot = XElement.Parse(str);
                // XElement.Parse has already thrown, and been caught, for text that is not
                // well-formed XML. This check only rejects well-formed XML with another root name.
                if (xRoot.Name != RootName) return null;

                CalculatedMeasurementsResponse res = new CalculatedMeasurementsResponse();
                XAttribute xAttribute;
                // The xAttribute variable is reused here and later in the Events check, so the
                // Value is read from the attribute just found.
                if ((xAttribute = xRoot.Attribute("IsReturnTotalValues")) != null) res.IsReturnTotalValues = bool.Parse(xAttribute.Value);
                // If BeginDate or EndDate is missing, reading Value throws NullReferenceException,
                // and the catch turns it into a null result.
                res.BeginDate = DateTime.ParseExact(xRoot.Element("BeginDate").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                res.EndDate = DateTime.ParseExact(xRoot.Element("EndDate").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                // Разбираем список вычисленных расходов и потреблений ТЭР
                CalculatedMeteringPointResponse smpr = null;
                foreach (XElement xMp in xRoot.Elements("CalculatedMeteringPoint"))
                {
                    smpr = new CalculatedMeteringPointResponse();
                    // Unlike the request format, HouseCode is required here. A
                    // CalculatedMeteringPoint without it makes the whole parse return null.
                    smpr.Key = new MeteringPointKey()
                    {
                        MeteringPointCode = int.Parse(xMp.Attribute("MeteringPointCode").Value),
                        FactoryNumber = xMp.Attribute("FactoryNumber").Value,
                        HouseCode = int.Parse(xMp.Attribute("HouseCode").Value)
                    };
                    // Each calculated value is optional and keeps the type default when its
                    // attribute is absent.
                    if (xMp.Attribute("Status") != null) smpr.Status = (CalcHeatStatusEnum)int.Parse(xMp.Attribute("Status").Value);
                    // Each present attribute must convert to a number through StringToDouble. A
                    // value that does not convert fails the whole parse, not just this field.
                    if (xMp.Attribute("Q") != null) smpr.Q = xMp.Attribute("Q").Value.StringToDouble().Value;
                    if (xMp.Attribute("Qcorr") != null) smpr.Qcorr = xMp.Attribute("Qcorr").Value.StringToDouble().Value;
                    if (xMp.Attribute("Qh") != null) smpr.Qh = xMp.Attribute("Qh").Value.StringToDouble().Value;
                    if (xMp.Attribute("Qhws") != null) smpr.Qhws = xMp.Attribute("Qhws").Value.StringToDouble().Value;
                    if (xMp.Attribute("M") != null) smpr.M = xMp.Attribute("M").Value.StringToDouble().Value;
                    if (xMp.Attribute("Mcorr") != null) smpr.Mcorr = xMp.Attribute("Mcorr").Value.StringToDouble().Value;
                    if (xMp.Attribute("V") != null) smpr.V = xMp.Attribute("V").Value.StringToDouble().Value;
                    if (xMp.Attribute("Vcorr") != null) smpr.Vcorr = xMp.Attribute("Vcorr").Value.StringToDouble().Value;
                    if (xMp.Attribute("Twork") != null) smpr.Twork = xMp.Attribute("Twork").Value.StringToDouble().Value;
                    if (xMp.Attribute("Terr") != null) smpr.Terr = xMp.Attribute("Terr").Value.StringToDouble().Value;
                    if (xMp.Attribute("ErrorCode") != null) smpr.ErrorCode = int.Parse(xMp.Attribute("ErrorCode").Value);
                    if (xMp.Attribute("ErrorString") != null) smpr.ErrorString = xMp.Attribute("ErrorString").Value;
                    if (xMp.Attribute("Note") != null) smpr.Note = xMp.Attribute("Note").Value;
                    res.CalculatedMeteringPoints.Add(smpr);
                }

                // Разбираем архивы
                MeteringPointResponse smpd = null;
                // Raw points are read independently of the calculated ones. Nothing checks that
                // the two lists contain the same keys or counts.
                foreach (XElement xMp in xRoot.Elements("MeteringPoint"))
                {
                    smpd = new MeteringPointResponse();
                    smpd.Key = new MeteringPointKey()
                    {
                        MeteringPointCode = int.Parse(xMp.Attribute("MeteringPointCode").Value),
                        FactoryNumber = xMp.Attribute("FactoryNumber").Value,
                        HouseCode = int.Parse(xMp.Attribute("HouseCode").Value)
                    };
                    // The blank check skips a present but whitespace-only Events attribute, so
                    // int.Parse never sees an empty string.
                    if ((xAttribute = xMp.Attribute("Events")) != null && !xAttribute.Value.IsNullOrWhiteSpace())
                    {
                        // Splitting "3,,7" yields 3 and 7, because empty parts are dropped. A part
                        // such as " 7" is still given to int.Parse, and a part that is not an
                        // integer makes Parse return null.
                        smpd.Events.AddRange(xAttribute.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => int.Parse(c)));
                    }
                    smpd.ArchiveType = xMp.Element("ArchiveType").Value;
                    smpd.ResourceCode = int.Parse(xMp.Element("ResourseCode").Value);

                    foreach (XElement xPdc in xMp.Elements("ParametersData"))
                    {
                        ParametersDataClass pdc = new ParametersDataClass();
                        // Every ParametersData element must carry a TimeStamp in the exact pattern
                        // ToString uses, or the parse fails.
                        pdc.TimeStamp = DateTime.ParseExact(xPdc.Attribute("TimeStamp").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

                        foreach (XElement xParameter in xPdc.Elements("Parameter"))
                        {
                            Parameter parameter = new Parameter();
                            // HeatInputNumber, Name and Value are required child elements. If any
                            // of them is missing, the whole parse returns null.
                            parameter.HeatInputNumber = int.Parse(xParameter.Element("HeatInputNumber").Value);
                            // The element must exist; an empty one, as written for xsi:nil, leaves
                            // the property unset.
                            if (!xParameter.Element("PipeLineNumber").IsEmpty) parameter.PipeLineNumber = int.Parse(xParameter.Element("PipeLineNumber").Value);
                            if (!xParameter.Element("PipeLinePurpose").IsEmpty) parameter.PipeLinePurpose = xParameter.Element("PipeLinePurpose").Value;
                            parameter.Name = xParameter.Element("Name").Value;
                            parameter.Value = xParameter.Element("Value").Value;
                            // Parameters keep their document order inside each snapshot, and
                            // snapshots keep their order inside each point.
                            pdc.Parameters.Add(parameter);
                        }
                        smpd.Parameters.Add(pdc);
                    }
                    res.MeteringPoints.Add(smpd);
                }

                // The result holds only what the XML contained. Lists stay empty when no matching
                // elements exist; they are never null.
                return res;
            }
            catch
            {
                // Every exception is swallowed, so callers cannot tell a malformed date from a
                // missing element. They only need to check for null.
                return null;
            }
        }
    }
}
