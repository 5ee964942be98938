/*
 * Keeps four temperature-graph thresholds as one XML string in an XPO property row, either
 * system-wide or for one measure scheme. Each threshold is a number, optionally flagged as a
 * percentage. LoadData finds the row, FromDb parses it through FromXml or supplies defaults, and
 * ToDb serialises through ToString and ToXml before updating or creating the row. A null threshold
 * is left out of the XML and reads back as null.
 */
using DevExpress.Xpo;
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class TemperatureGraphAnalysisProperties
    {
        /// <summary>
        /// Serves both as the database property name and as the XML root element name, so changing
        /// it makes stored rows unfindable and their XML rejected by FromXml.
        /// </summary>
        public const string PropertyName = "Analysis.TemperatureGraph";

        public PropertyValue T1more { get; set; }
        public PropertyValue T1less { get; set; }
        public PropertyValue T2more { get; set; }
        public PropertyValue T2less { get; set; }

        public override string ToString()
        {
            return this.ToXml().ToString();
        }

        /// <summary>
        /// Reuses the row LoadData finds for the same scope, or else creates a system or scheme
        /// property. A UnitOfWork saves tracked objects when its changes are committed, so an
        /// explicit Save is issued only for a plain Session.
        /// </summary>
        public void ToDb(Session session, DbMeasureScheme measureScheme = null)
        {
            IBaseProperty property = TemperatureGraphAnalysisProperties.LoadData(session, measureScheme);

            if (property == null)
            {
                if (measureScheme == null) property = new DbSystemProperty(session);
                else property = new DbMeasureSchemeProperty(session) { MeasureSchemeId = measureScheme };
            }
            property.Name = TemperatureGraphAnalysisProperties.PropertyName;
            property.Value = this.ToString();
            if (session is not UnitOfWork) session.Save(property);
        }

        public class PropertyValue
        {
            public double Value { get; set; }
            public bool InPercent { get; set; }

            private PropertyValue() { }

            public PropertyValue(double value, bool inPercent)
            {
                this.Value = value;
                this.InPercent = inPercent;
            }

            /// <summary>
            /// Invariant culture keeps the dot as the decimal separator: (2.5, true) gives "2.5%"
            /// and (3, false) gives "3".
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0}{1}",
                    Value.ToString(CultureInfo.InvariantCulture),
                    (InPercent ? "%" : ""));
            }
            /// <summary>
            /// A trailing % sets InPercent and is stripped before parsing, so "3%" yields 3 in
            /// percent. An empty string throws IndexOutOfRangeException, and a non-numeric
            /// remainder throws FormatException.
            /// </summary>
            public static PropertyValue Parse(string s)
            {
                PropertyValue pv = new PropertyValue();
                string str = s;
                if (s[str.Length - 1] == '%')
                {
                    pv.InPercent = true;
                    str = s.Substring(0, s.Length - 1);
                }
                pv.Value = double.Parse(str, CultureInfo.InvariantCulture);
                return pv;
            }
        }
        /// <summary>
        /// With the global defaults, this yields a root element with T1more and T1less of 3% and
        /// T2more of 5%, and no T2less attribute.
        /// </summary>
        public XElement ToXml()
        {
            XElement element = new XElement(TemperatureGraphAnalysisProperties.PropertyName);
            if (T1more != null)
                element.Add(new XAttribute("T1more", T1more.ToString()));
            if (T1less != null)
                element.Add(new XAttribute("T1less", T1less.ToString()));
            if (T2more != null)
                element.Add(new XAttribute("T2more", T2more.ToString()));
            if (T2less != null)
                element.Add(new XAttribute("T2less", T2less.ToString()));
            return element;
        }
        /// <summary>
        /// A stored row always wins. Without one, the system-wide call returns defaults of 3%, 3%
        /// and 5% with T2less unset, while a per-scheme call returns null. Malformed stored XML
        /// makes XElement.Parse throw.
        /// </summary>
        public static TemperatureGraphAnalysisProperties FromDb(Session session, DbMeasureScheme measureScheme = null)
        {
            TemperatureGraphAnalysisProperties properties = null;
            IBaseProperty property = TemperatureGraphAnalysisProperties.LoadData(session, measureScheme);
            if (property != null)
            {
                var xobject = XElement.Parse(property.Value);
                properties = TemperatureGraphAnalysisProperties.FromXml(xobject);
            }
            else if (measureScheme == null)
            {
                properties = new TemperatureGraphAnalysisProperties()
                {
                    T1more = new PropertyValue(3, true),
                    T1less = new PropertyValue(3, true),
                    T2more = new PropertyValue(5, true),
                    T2less = null
                };
            }
            return properties;
        }
        /// <summary>
        /// With no scheme, the lookup searches system properties by name; with a scheme, it must
        /// match both the scheme and the name. If several rows match, the first one returned is
        /// used.
        /// </summary>
        public static IBaseProperty LoadData(Session session, DbMeasureScheme measureScheme = null)
        {
            if (measureScheme == null)
                return session.Query<DbSystemProperty>().FirstOrDefault(it => it.Name == TemperatureGraphAnalysisProperties.PropertyName);
            else
                return session.Query<DbMeasureSchemeProperty>().FirstOrDefault(it => it.MeasureSchemeId == measureScheme && it.Name == TemperatureGraphAnalysisProperties.PropertyName);
        }
        /// <summary>
        /// The single attribute variable is reassigned in each initializer in turn. A missing
        /// attribute leaves its threshold null, and a malformed value throws from Parse.
        /// </summary>
        public static TemperatureGraphAnalysisProperties FromXml(XElement xObject)
        {
            if (xObject.Name != TemperatureGraphAnalysisProperties.PropertyName)
                throw new ArgumentException(xObject.Name.LocalName);
            XAttribute attribute = null;
            TemperatureGraphAnalysisProperties properties = new TemperatureGraphAnalysisProperties()
            {
                T1more = (attribute = xObject.Attribute("T1more")) != null ? PropertyValue.Parse(attribute.Value) : null,
                T1less = (attribute = xObject.Attribute("T1less")) != null ? PropertyValue.Parse(attribute.Value) : null,
                T2more = (attribute = xObject.Attribute("T2more")) != null ? PropertyValue.Parse(attribute.Value) : null,
                T2less = (attribute = xObject.Attribute("T2less")) != null ? PropertyValue.Parse(attribute.Value) : null
            };
            return properties;
        }
    }
}
