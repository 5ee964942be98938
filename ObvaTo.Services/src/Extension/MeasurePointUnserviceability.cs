/*
 * Maps three unserviceability messages to and from XML. The first is a response listing metering
 * points with their time periods. The second is a request listing bare metering points. The third
 * is an update request holding separate lists of points to update and to remove. Each class fills
 * itself through OnFromXml after the base class reads its own part, and writes itself through
 * ToXml(XElement), which also calls the base first and then appends MeteringPoint children. The
 * string Parse methods compare the root name with the class's RootName and return null on a
 * mismatch or on any exception, so callers must check for null rather than catch errors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObvaTo.Services.Extension.Itb;

namespace ObvaTo.Services.Extension
{
    /// <summary>
    /// Holds the reply as one MeteringPointTimePeriods entry per MeteringPoint element, in document
    /// order.
    /// </summary>
    public class MeasurePointUnserviceabilityResponse : ResponseBase
    {
        public const string RootName = "MeasurePointUnserviceabilityResponse";

        public List<MeteringPointTimePeriods<TimePeriod>> MeteringPointShutdownList { get; set; } = new List<MeteringPointTimePeriods<TimePeriod>>();

        public MeasurePointUnserviceabilityResponse() { }

        public MeasurePointUnserviceabilityResponse(XElement xElement)
        {
            // The list initializer has already run here, so OnFromXml appends to an empty list.
            OnFromXml(xElement);
        }


        public override void OnFromXml(XElement xElement)
        {
            base.OnFromXml(xElement);

            // Nothing clears MeteringPointShutdownList first, so calling OnFromXml twice on one
            // instance appends the second document's points after the first's.
            foreach (XElement xParam in xElement.Elements("MeteringPoint"))
                MeteringPointShutdownList.Add(new MeteringPointTimePeriods<TimePeriod>(xParam));
        }

        public XElement ToXml()
        {
            return ToXml(RootName);
        }

        /// <summary>
        /// The element name is not checked against RootName, so Parse accepts this output only when
        /// it was written under RootName.
        /// </summary>
        public XElement ToXml(string name)
        {
            return ToXml(new XElement(name));
        }


        public override XElement ToXml(XElement xElement)
        {
            // The base writes its part first, so its children come before the MeteringPoint
            // elements.
            base.ToXml(xElement);

            MeteringPointShutdownList.ForEach(it => xElement.Add(it.ToXml("MeteringPoint")));
            return xElement;
        }

        public static MeasurePointUnserviceabilityResponse Parse(string str)
        {
            try
            {
                XElement xElement = XElement.Parse(str);
                // A document with another root, such as a request passed to the response parser,
                // yields null rather than an exception.
                if (xElement.Name != RootName)
                    return null;

                return new MeasurePointUnserviceabilityResponse(xElement);
            }
            catch
            {
                // Malformed XML and any exception thrown while reading the children both end here
                // as null, so the cause is not passed on.
                return null;
            }
        }

        public override string ToString()
        {
            var xsi = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");

            // The declaration names utf-16, matching a result that is kept as a .NET string rather
            // than as encoded bytes.
            var xDoc = new XDeclaration("1.0", "utf-16", null);
            var xEl = ToXml(RootName);
            // The namespace declarations are added after the content; as attributes they do not
            // change the order of the children.
            xEl.Add(new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
            xEl.Add(new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));
            return new XDocument(xDoc, xEl).ToStringWithDeclaration();
        }
    }
    /// <summary>
    /// Lists the metering points a caller asks about, each read and written as a MeteringPointItb.
    /// </summary>
    public class MeasurePointUnserviceabilityRequest : RequestBase
    {
        public const string RootName = "MeasurePointUnserviceabilityRequest";

        public List<MeteringPointItb> MeteringPoints { get; set; } = new List<MeteringPointItb>();

        public MeasurePointUnserviceabilityRequest() { }

        public MeasurePointUnserviceabilityRequest(XElement xElement)
        {
            OnFromXml(xElement);
        }

        public override void OnFromXml(XElement xElement)
        {
            base.OnFromXml(xElement);

            xElement.Elements("MeteringPoint").ForEach(xEl => MeteringPoints.Add(new MeteringPointItb(xEl)));
        }

        public XElement ToXml()
        {
            return ToXml(RootName);
        }

        public XElement ToXml(string name)
        {
            return ToXml(new XElement(name));
        }


        public override XElement ToXml(XElement xElement)
        {
            base.ToXml(xElement);

            MeteringPoints.ForEach(meteringPoint => xElement.Add(meteringPoint.ToXml("MeteringPoint")));
            return xElement;
        }

        public static MeasurePointUnserviceabilityRequest Parse(string str)
        {
            try
            {
                XElement xElement = XElement.Parse(str);
                if (xElement.Name != RootName)
                    return null;

                return new MeasurePointUnserviceabilityRequest(xElement);
            }
            catch
            {
                return null;
            }
        }

        public override string ToString()
        {
            // Unlike the response, returns the bare element text with no XML declaration and no
            // namespace attributes.
            return ToXml().ToString();
        }
    }
    /// <summary>
    /// Carries two independent lists, one under UpdateUnserviceability and one under
    /// RemoveUnserviceability, each wrapped in its own MeteringPointList element.
    /// </summary>
    public class UpdateMeasurePointUnserviceabilityRequest : RequestBase
    {
        public const string RootName = "UpdateMeasurePointUnserviceabilityRequest";

        /// <summary>
        /// These are public fields, not properties; both start empty, and either may still be empty
        /// after parsing.
        /// </summary>
        public List<MeteringPointTimePeriods<TimePeriod>> UpdateMeteringPointList = new List<MeteringPointTimePeriods<TimePeriod>>();
        public List<MeteringPointTimePeriods<TimePeriod>> RemoveMeteringPointList = new List<MeteringPointTimePeriods<TimePeriod>>();

        public UpdateMeasurePointUnserviceabilityRequest() { }

        public UpdateMeasurePointUnserviceabilityRequest(XElement xElement)
        {
            OnFromXml(xElement);
        }

        public override void OnFromXml(XElement xElement)
        {
            base.OnFromXml(xElement);

            XElement xsEl = null;
            // xsEl is reused: the first TryGetElement sets it to the section and the second
            // narrows it to that section's list. If either element is missing, the whole section
            // is skipped and its list stays empty.
            if(xElement.TryGetElement("UpdateUnserviceability", out xsEl) && xsEl.TryGetElement("MeteringPointList", out xsEl))
                foreach (XElement xEl in xsEl.Elements("MeteringPoint"))
                    UpdateMeteringPointList.Add(new MeteringPointTimePeriods<TimePeriod>(xEl));

            // TryGetElement overwrites xsEl, so its value from the update section has no effect on
            // this one.
            if (xElement.TryGetElement("RemoveUnserviceability", out xsEl) && xsEl.TryGetElement("MeteringPointList", out xsEl))
                foreach (XElement xEl in xsEl.Elements("MeteringPoint"))
                    RemoveMeteringPointList.Add(new MeteringPointTimePeriods<TimePeriod>(xEl));

        }

        public XElement ToXml()
        {
            return ToXml(RootName);
        }

        public XElement ToXml(string name)
        {
            return ToXml(new XElement(name));
        }


        public override XElement ToXml(XElement xElement)
        {
            base.ToXml(xElement);

            // Both sections are always written, even for an empty list, as an empty
            // MeteringPointList, which OnFromXml reads back as an empty list.
            xElement.Add(new XElement("UpdateUnserviceability", 
                new XElement("MeteringPointList", UpdateMeteringPointList.Select(it => it.ToXml("MeteringPoint")))));
            xElement.Add(new XElement("RemoveUnserviceability",
                new XElement("MeteringPointList", RemoveMeteringPointList.Select(it => it.ToXml("MeteringPoint")))));

            return xElement;
        }

        public static UpdateMeasurePointUnserviceabilityRequest Parse(string str)
        {
            try
            {
                XElement xElement = XElement.Parse(str);
                if (xElement.Name != RootName)
                    return null;

                return new UpdateMeasurePointUnserviceabilityRequest(xElement);
            }
            catch
            {
                return null;
            }
        }

        public override string ToString()
        {
            return ToXml().ToString();
        }


        public override IEnumerable<IMeteringPointKey> GetMeteringPoints()
        {
            // Yields the update points first and then the remove points, keeping duplicates: a
            // point in both lists appears twice.
            return UpdateMeteringPointList.Concat(RemoveMeteringPointList).Select(it => it.MeteringPoint);
        }

    }
}
