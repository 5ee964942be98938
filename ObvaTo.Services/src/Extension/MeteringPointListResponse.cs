/*
 * Serializes a list of metering points under a MeasurementsResponse root and reads it back from
 * text. The type parameter must derive from MeteringPointBase and have a parameterless
 * constructor, because FromXml creates each point with new T() and fills it through OnFromXml.
 * Parse checks the root name and then delegates to FromXml. ParseMsk splits a string holding
 * several documents and parses each piece.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObvaTo.Services.Extension.Itb;

namespace ObvaTo.Services.Extension
{
    public class MeteringPointListResponse<T> : Itb.ResponseBase where T : MeteringPointBase, new()
    {
        public const string RootName = "MeasurementsResponse";
        public List<T> MeteringPoints { get; private set; } = new List<T>();

        #region Conversion
        /// <summary>
        /// The root is always named RootName, and each point becomes a MeteringPoint child.
        /// </summary>
        public XElement ToXml(string name)
        {
            return new XElement(RootName, MeteringPoints.Select(it => it.ToXml("MeteringPoint")));
        }

        public XElement ToXml(XElement xElement)
        {
            MeteringPoints.ForEach(it => xElement.Add(it.ToXml("MeteringPoint")));
            return xElement;
        }

        public static MeteringPointListResponse<T> FromXml(XElement xElement)
        {
            try
            {
                var result = new MeteringPointListResponse<T>();
                // Only MeteringPoint children are read, and an exception from any single point
                // discards the whole list and returns null.
                xElement.Elements("MeteringPoint").ForEach(it =>
                {
                    var mp = new T();
                    mp.OnFromXml(it);
                    result.MeteringPoints.Add(mp);
                });
                return result;
            }
            catch { return null; }
        }

        public override string ToString()
        {
            var xmlns = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");
            var declaration = new XDeclaration("1.0", "utf-16", null);
            var xElement = ToXml(RootName);
            xElement.Add(new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
            xElement.Add(new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));
            return new XDocument(declaration, xElement).ToStringWithDeclaration();
        }

        public static MeteringPointListResponse<T> Parse(string str, bool throwOnErr = false)
        {
            try
            {
                var xDoc = XElement.Parse(str);
                if (xDoc.Name != RootName)
                {
                    return null;
                }
                return FromXml(xDoc);
            }
            catch
            {
                // With throwOnErr set, the original exception propagates; otherwise malformed text
                // and a wrong root both give null.
                if (throwOnErr)
                {
                    throw;
                }
                return null;
            }
        }

        public string ToStringMsk() => "\r\t\t\t\t" + ToString();

        public static List<MeteringPointListResponse<T>> ParseMsk(string str, bool throwOnErr = false)
        {
            var strings = str.FindSubstrings("<?xml", $"</{RootName}>");
            if (strings.Count > 0)
            {
                // Line breaks are stripped and the spelling MetaringType is rewritten to
                // MeteringType before parsing. Parse runs without throwOnErr, so a piece that
                // fails appears as a null entry instead of stopping the rest.
                return strings.Select(it => Parse(it.Replace("\r", "").Replace("\n", "").Replace("MetaringType", "MeteringType"))).ToList();
            }
            else if (throwOnErr)
            {
                // When no piece is found, the method throws only if throwOnErr is set; otherwise
                // it returns null rather than an empty list.
                throw new Exception($"Не удалось найти '<?xml ... </{RootName}>'");
            }
            return null;
        }
        #endregion
    }
}
