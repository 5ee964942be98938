/*
 * Serializes a measurements request and its reply, both generic over a metering point type T. T is
 * created with new T() and fills itself from the same element that holds that point's data. Both
 * list classes carry a date range, written in the fixed pattern yyyy-MM-ddTHH:mm:ss with the
 * invariant culture, an IsReturnTotalValues flag, and one MeteringPoint element per item. Parse
 * returns null for a wrong root or any exception. The Msk methods add line breaks and other marks
 * to the text, and strip carriage returns and line feeds again before parsing. MatchRequest lets a
 * caller check that a reply answers a given request by comparing the dates, the flag and the
 * points position by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObvaTo.Services.Extension.Itb;

namespace ObvaTo.Services.Extension
{
    /// <summary>
    /// Its ToXml and FromXml do not call the base class, unlike the request class.
    /// </summary>
    public class MeteringPointDataListResponse<T>  : ResponseBase
    where T : MeteringPointBase, new()
    {
        public const string RootName = "MeasurementsResponse";
        public List<MeteringPointDataResponse<T>> MeteringPoints { get; set; } = new List<MeteringPointDataResponse<T>>();

        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// A public field, written through bool.ToString, which gives True or False in the
        /// attribute.
        /// </summary>
        public bool IsReturnTotalValues = false;

        public XElement ToXml(string name)
        {
            XElement xElement = new XElement(name);
            return ToXml(xElement);
        }

        public XElement ToXml(XElement xElement)
        {
            xElement.Add(new XAttribute("IsReturnTotalValues", IsReturnTotalValues.ToString()));
            // The pattern has no fractional seconds or zone, so 10:15:30.750 is written as
            // 10:15:30, and DateTime.Kind is not kept.
            xElement.Add(new XElement("BeginDate", BeginDate.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));
            xElement.Add(new XElement("EndDate", EndDate.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));

            MeteringPoints.ForEach(meteringPoint => xElement.Add(meteringPoint.ToXml("MeteringPoint")));
            return xElement;
        }

        public static MeteringPointDataListResponse<T> FromXml(XElement xElement)
        {
            MeteringPointDataListResponse<T> result = new MeteringPointDataListResponse<T>();

            result.IsReturnTotalValues = xElement.GetAttributeValueBoolen("IsReturnTotalValues");

            // The dates are read with the same single pattern that ToXml writes, so text from
            // ToXml reads back to the same second.
            result.BeginDate = xElement.GetElementValueDateTime("BeginDate", new string[] { "yyyy-MM-ddTHH:mm:ss" });
            result.EndDate = xElement.GetElementValueDateTime("EndDate", new string[] { "yyyy-MM-ddTHH:mm:ss" });

            // Each MeteringPoint element becomes one entry in document order, which MatchRequest
            // relies on.
            xElement.Elements("MeteringPoint").ForEach(xMeteringPoint
                =>            result.MeteringPoints.Add(MeteringPointDataResponse<T>.FromXml(xMeteringPoint)));

            return result;

        }


        public override string ToString()
        {
            var xsi = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");

            var xDoc = new XDeclaration("1.0", "utf-16", null);
            var xEl = ToXml(RootName);
            xEl.Add(new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
            xEl.Add(new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));
            return new XDocument(xDoc, xEl).ToStringWithDeclaration();
        }


        /// <summary>
        /// Calls FromXml directly, which builds a new instance on each call.
        /// </summary>
        public static MeteringPointDataListResponse<T> Parse(string str)
        {
            try
            {
                XElement xElement = XElement.Parse(str);
                if (xElement.Name != RootName)
                    return null;

                return FromXml(xElement);
            }
            catch
            {
                return null;
            }
        }

        public string ToStringMsk()
        {
            // Adds a carriage return, spaces and tabs in front, and a line feed right after the
            // BeginDate and EndDate opening tags. ParseMsk removes carriage returns and line feeds
            // before parsing, so the dates read back unchanged. Its search starts at the <?xml
            // marker, which leaves out the leading whitespace.
            return "\r            \t\t\t\t" + this.ToString()
                .Replace("<BeginDate>", "<BeginDate>\n")
                .Replace("<EndDate>", "<EndDate>\n");
        }

        /// <summary>
        /// Handles text that may hold several replies, taking each piece from &lt;?xml to the
        /// closing MeasurementsResponse tag found by StringHelper.FindSubstrings.
        /// </summary>
        public static List<MeteringPointDataListResponse<T>> ParseMsk(string str)
        {
            List<string> x = StringHelper.FindSubstrings(str, "<?xml", "</MeasurementsResponse>", StringComparison.CurrentCulture);
            // Returns null when no piece is found. A piece that fails to parse becomes a null
            // entry instead of being dropped, so the list has one entry per piece found.
            if (x.Count > 0)
                return x.Select(it => Parse(it.Replace("\r", "").Replace("\n", ""))).ToList();
            return null;
        }

        /// <summary>
        /// Checks that this reply answers request. BeginDate, EndDate and the flag must be equal,
        /// the point counts must match, and each point must match the point at the same index by
        /// Id, ArchiveType and ResourceCode. Order matters: a request for points A, B and a reply
        /// with B, A returns false.
        /// </summary>
        public bool MatchRequest(MeteringPointDataListRequest<T> request)
        {
            if (BeginDate != request.BeginDate)
                return false;
            if (EndDate != request.EndDate)
                return false;
            if (IsReturnTotalValues != request.IsReturnTotalValues)
                return false;

            if (MeteringPoints.Count != request.MeteringPoints.Count)
                return false;

            for (int i = 0; i < MeteringPoints.Count; i++)
            {
                MeteringPointDataResponse<T> meteringPointResp = MeteringPoints[i];
                MeteringPointDataRequest<T> meteringPointReq = request.MeteringPoints[i];

                // Compares the Id of each point's T; for MeteringPointItb that Id is its
                // HouseCode.
                if (!meteringPointResp.MeteringPoint.Id.Equals(meteringPointReq.MeteringPoint.Id))
                    return false;
                if (meteringPointResp.ArchiveType != meteringPointReq.ArchiveType)
                    return false;
                // ResourceCode is int? here and int in the request, so a reply whose resource code
                // was left null never matches any request value.
                if (meteringPointResp.ResourceCode != meteringPointReq.ResourceCode)
                    return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Unlike the response, this class calls RequestBase in both directions, so the base's part is
    /// written and read too.
    /// </summary>
    public class MeteringPointDataListRequest<T> : RequestBase
        where T : MeteringPointBase, new()
    {
        public const string RootName = "MeasurementsRequest";
        public List<MeteringPointDataRequest<T>> MeteringPoints { get; set; } = new List<MeteringPointDataRequest<T>>();

        public bool IsReturnTotalValues { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }

        public XElement ToXml(string name)
        {
            XElement xEl = new XElement(name);
            return ToXml(xEl);
        }

        public override XElement ToXml(XElement xElement)
        {
            // Passing the bool itself makes XAttribute write lowercase true or false, while the
            // response writes True or False.
            xElement.Add(new XAttribute("IsReturnTotalValues", IsReturnTotalValues));
            xElement.Add(new XElement("BeginDate", BeginDate.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));
            xElement.Add(new XElement("EndDate", EndDate.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));

            // The flag and both dates are added before base.ToXml, so they come before any
            // elements the base writes, and the MeteringPoint items come last.
            base.ToXml(xElement);

            MeteringPoints.ForEach(meteringPoint => xElement.Add(meteringPoint.ToXml("MeteringPoint")));
            return xElement;
        }

        public override void OnFromXml(XElement xElement)
        {
            base.OnFromXml(xElement);
            IsReturnTotalValues = xElement.GetAttributeValueBoolen("IsReturnTotalValues");

            BeginDate = xElement.GetElementValueDateTime("BeginDate", new string[] { "yyyy-MM-ddTHH:mm:ss" });
            EndDate = xElement.GetElementValueDateTime("EndDate", new string[] { "yyyy-MM-ddTHH:mm:ss" });

            xElement.Elements("MeteringPoint").ForEach(xMeteringPoint
                => MeteringPoints.Add(MeteringPointDataRequest<T>.FromXml(xMeteringPoint)));
        }

        public static MeteringPointDataListRequest<T> FromXml(XElement xElement)
        {
            MeteringPointDataListRequest<T> res = new MeteringPointDataListRequest<T>();
            // Goes through OnFromXml, so the base class also reads its part.
            res.OnFromXml(xElement);
            return res;
        }

        public override string ToString()
        {
            var xsi = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");

            var xDoc = new XDeclaration("1.0", "utf-16", null);
            // The namespace attributes go on an empty root before ToXml fills it, so they come
            // first in the output.
            var xEl = new XElement(RootName);
            xEl.Add(new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
            xEl.Add(new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));
            ToXml(xEl);
            return new XDocument(xDoc, xEl).ToStringWithDeclaration();
        }

        public static MeteringPointDataListRequest<T> Parse(string str)
        {
            try
            {
                XElement xElement = XElement.Parse(str);
                if (xElement.Name != RootName)
                    return null;

                return FromXml(xElement);
            }
            catch
            {
                return null;
            }
        }

        public string ToStringMsk()
        {
            // Puts carriage returns after the BeginDate, EndDate, Login and Password opening tags,
            // and semicolons after the Parameters, Parameter, closing Name, closing Parameter and
            // closing Parameters tags. ParseMsk removes the carriage returns but keeps the
            // semicolons. These stay as text between elements, which the Elements and Element
            // lookups skip, so each Name value reads back unchanged.
            return "\r" + this.ToString()
                .Replace("<BeginDate>", "<BeginDate>\r")
                .Replace("<EndDate>", "<EndDate>\r")
                .Replace("<Login>", "<Login>\r")
                .Replace("<Password>", "<Password>\r")
                .Replace("<Parameters>", "<Parameters>;")
                .Replace("<Parameter>", "<Parameter>;")

                .Replace("</Name>", "</Name>;")
                .Replace("</Parameter>", "</Parameter>;")
                .Replace("</Parameters>", "</Parameters>;");
        }

        public static MeteringPointDataListRequest<T> ParseMsk(string str)
        {
            // Unlike the response version, parses only the first piece found and ignores any
            // others. Returns null when no piece is found or when that piece fails to parse.
            List<string> x = StringHelper.FindSubstrings(str, "<?xml", "</MeasurementsRequest>", StringComparison.CurrentCulture);
            if (x.Count > 0)
                return MeteringPointDataListRequest<T>.Parse(x[0].Replace("\r", "").Replace("\n", ""));
            return null;
        }
    }

    /// <summary>
    /// Carries one point's returned data in one element: the point's own fields, event codes,
    /// archive type, resource code and ParametersData items.
    /// </summary>
    public class MeteringPointDataResponse<T>
        where T : MeteringPointBase, new()
    {
        public T MeteringPoint { get; set; }
        /// <summary>
        /// A SortedSet keeps events in ascending order and drops duplicates: the attribute "3,1,3"
        /// reads back as 1 and 3.
        /// </summary>
        public SortedSet<int> Events { get; private set; } = new SortedSet<int>();
        public string ArchiveType { get; set; }
        public int? ResourceCode { get; set; }
        public List<ParametersDataClass> ParametersDatas { get; private set; } = new List<ParametersDataClass>();

        public XElement ToXml(string name)
        {
            XElement xElement = new XElement(name);
            return ToXml(xElement);
        }

        public XElement ToXml(XElement xElement)
        {
            // The point writes its own fields into this same element first, so MeteringPoint must
            // be set before ToXml is called.
            MeteringPoint.ToXml(xElement);

            // The Events attribute is left out entirely when the set is empty.
            if (Events.Count > 0)
                xElement.Add(new XAttribute("Events", Events.Select(it => it.ToString()).ToList().Concat(",")));
            xElement.Add(new XElement("ArchiveType", ArchiveType));
            // The element is spelled ResourseCode, the same spelling FromXml reads. A null
            // ResourceCode writes an empty element, since Nullable.ToString returns an empty
            // string.
            xElement.Add(new XElement("ResourseCode", ResourceCode.ToString()));
            ParametersDatas.ForEach(parametersData => xElement.Add(parametersData.ToXml("ParametersData")));
            return xElement;
        }

        public static MeteringPointDataResponse<T> FromXml(XElement xElement)
        {
            MeteringPointDataResponse<T> result = new MeteringPointDataResponse<T>();

            result.MeteringPoint = new T();
            result.MeteringPoint.OnFromXml(xElement);

            // RemoveEmptyEntries skips empty entries, so "1,,2" gives 1 and 2. A non-numeric entry
            // makes int.Parse throw, which Parse turns into null.
            if (xElement.TryGetAttributeValue("Events", out string Events))
                if (!Events.IsNullOrWhiteSpace())
                    result.Events.AddRange(Events.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => int.Parse(c)));

            // ResourceCode and ArchiveType stay null when their elements cannot be read.
            if (xElement.TryGetElementValue("ResourseCode", out int resourseCode))
                result.ResourceCode = resourseCode;

            if (xElement.TryGetElementValue("ArchiveType", out string archiveType))
                result.ArchiveType = archiveType;

            xElement.Elements("ParametersData").ForEach(xParametersData => result.ParametersDatas.Add(ParametersDataClass.FromXml(xParametersData)));
            return result;
        }

    }

    /// <summary>
    /// Describes one point in a request: which point, which parameter names, and the archive type
    /// and resource code to return.
    /// </summary>
    public class MeteringPointDataRequest<T>
        where T : MeteringPointBase, new()
    {
        public T MeteringPoint { get; set; }
        public List<string> Parameters { get; private set; } = new List<string>();
        public string ArchiveType { get; set; }
        /// <summary>
        /// Not nullable, unlike ResourceCode in the response, so an unset value is written as 0.
        /// </summary>
        public int ResourceCode { get; set; }

        public XElement ToXml(string name)
        {
            XElement xElement = new XElement(name);
            return ToXml(xElement);
        }

        public XElement ToXml(XElement xElement)
        {
            MeteringPoint.ToXml(xElement);

            xElement.Add(new XElement("ArchiveType", ArchiveType));
            // Written as ResourceCode, the spelling that FromXml below reads.
            xElement.Add(new XElement("ResourceCode", ResourceCode.ToString()));

            // Parameters is always written, even for an empty list, with one Parameter holding a
            // Name child for each entry.
            xElement.Add(new XElement("Parameters", 
                Parameters.Select(parameter => new XElement("Parameter", new XElement("Name", parameter)))));

            return xElement;
        }

        public static MeteringPointDataRequest<T> FromXml(XElement xElement)
        {
            MeteringPointDataRequest<T> result = new MeteringPointDataRequest<T>();

            result.MeteringPoint = new T();
            result.MeteringPoint.OnFromXml(xElement);

            result.ArchiveType = xElement.GetElementValue("ArchiveType");
            result.ResourceCode = xElement.GetElementValueInt("ResourceCode");

            // Parameters is optional when reading. Each Parameter inside it must have a Name
            // child, because Element returns null for a missing one and reading Value then throws.
            if (xElement.TryGetElement("Parameters", out XElement xParameters))
                xParameters.Elements("Parameter")
                    .ForEach(xParameter => result.Parameters.Add(xParameter.Element("Name").Value));

            return result;
        }
    }
}
