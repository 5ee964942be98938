/*
 * Holds a header for a poll's data: a creation time, an optional hash, and lists of equipment
 * assignment and equipment setting entries. ToXml and FromXml round-trip it through a
 * "PresentInfo" element. ToDb and FromDb keep that XML as the Value of one DbEquipProperty per
 * equipment and table, named by GetEquipPropertyName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    ///     Определяет что в в PollData на текущий момент.
    ///     Заголовок с информацией обо всем опросе 
    /// </summary>
    public class PollDataPresentInfo
    {
        /// <summary>
        /// Forms the middle part of the equipment property name built by GetEquipPropertyName.
        /// </summary>
        public const string Prefix = "PollDataPresentInfo";

        public const string XName = "PresentInfo";

        public PollDataPresentInfo(DateTimeOffset createdTime)
        {
            CreatedTime = createdTime;
            EquipAssigns = new List<PollDataPresentEa>();
            EquipSettings = new List<PollDataPresentEs>();
        }

        public DateTimeOffset CreatedTime { get; private set; }

        /// <summary>
        /// Optional. ToXml writes it only when it is not blank, and FromXml sets it only if the
        /// attribute exists.
        /// </summary>
        public string NaturalTableStatisticHash { get; set; }

        public List<PollDataPresentEa> EquipAssigns { get; private set; }

        public List<PollDataPresentEs> EquipSettings { get; private set; }

        public XElement ToXml()
        {
            var xRoot = new XElement(XName);
            xRoot.Add(new XAttribute("Version", "1.0"));

            // Written as day.month.year, 24-hour time, the literal text "UTC", then the offset,
            // for example "+03:00". FromXml parses with the identical pattern and culture, so both
            // must change together.
            xRoot.Add(new XAttribute("CreatedTime", CreatedTime.ToString("dd.MM.yyyy HH:mm:ss \"UTC\"zzz", System.Globalization.CultureInfo.InvariantCulture)));

            if (!StringHelper.IsNullOrWhiteSpace(NaturalTableStatisticHash))
            {
                xRoot.Add(new XAttribute("NaturalTableStatisticHash", NaturalTableStatisticHash));
            }

            // Empty lists are left out of the XML. FromXml treats a missing container element as
            // an empty list, so a round trip keeps them empty.
            if (EquipAssigns.Count > 0)
            {
                var xEas = new XElement("EquipAssigns");
                foreach (var ea in EquipAssigns)
                {
                    xEas.Add(ea.ToXml());
                }
                xRoot.Add(xEas);
            }

            if (EquipSettings.Count > 0)
            {
                var xEss = new XElement("EquipSettings");
                foreach (var es in EquipSettings)
                {
                    xEss.Add(es.ToXml());
                }
                xRoot.Add(xEss);
            }

            return xRoot;
        }

        public static PollDataPresentInfo FromXml(XElement xObject)
        {
            // The root must be named "PresentInfo", or an ArgumentException carrying the actual
            // name is thrown. The Version attribute is written but never read back.
            if (xObject.Name != XName)
            {
                throw new ArgumentException(xObject.Name.LocalName);
            }

            // A missing CreatedTime attribute makes .Value throw NullReferenceException, and a
            // value in another pattern makes ParseExact throw FormatException.
            var returnValue = new PollDataPresentInfo(DateTimeOffset.ParseExact(xObject.Attribute("CreatedTime").Value, "dd.MM.yyyy HH:mm:ss \"UTC\"zzz", System.Globalization.CultureInfo.InvariantCulture));

            var xNaturalTableStatisticHash = xObject.Attribute("NaturalTableStatisticHash");
            if (xNaturalTableStatisticHash != null)
            {
                returnValue.NaturalTableStatisticHash = xNaturalTableStatisticHash.Value;
            }

            var xEas = xObject.Element("EquipAssigns");
            if (xEas != null)
            {
                // Every child element is parsed as an entry, whatever its name.
                foreach (var xea in xEas.Elements())
                {
                    returnValue.EquipAssigns.Add(PollDataPresentEa.FromXml(xea));
                }
            }

            var xEss = xObject.Element("EquipSettings");
            if (xEss != null)
            {
                foreach (var xes in xEss.Elements())
                {
                    returnValue.EquipSettings.Add(PollDataPresentEs.FromXml(xes));
                }
            }

            return returnValue;
        }

        public static string GetEquipPropertyName(TableInfo tableInfo)
        {
            // A table whose Postfix is "X" gives the name "LastPollDataPresentInfo.X".
            return string.Format("Last{0}.{1}", Prefix, tableInfo.Postfix);
        }

        public void ToDb(DevExpress.Xpo.Session session, int equipId, TableInfo tableInfo)
        {
            // Updates the existing property for this equipment and table, or creates a new one. No
            // save or commit is issued here, so the change becomes permanent only when the
            // caller's session commits.
            var prop = session.Query<ObvaTo.Data.SpDef.DbEquipProperty>().FirstOrDefault(c => c.EquipId.Id == equipId && c.Name == GetEquipPropertyName(tableInfo));
            if (prop == null)
            {
                prop = new ObvaTo.Data.SpDef.DbEquipProperty(session);
            }
            prop.EquipId = session.GetObjectByKey<ObvaTo.Data.SpDef.DbEquip>(equipId);
            prop.Name = GetEquipPropertyName(tableInfo);
            prop.Value = this.ToXml().ToString();
        }

        /// <summary>
        /// The createdTime argument is used only when no stored property exists. A stored header
        /// keeps its own creation time.
        /// </summary>
        public static PollDataPresentInfo FromDb(DevExpress.Xpo.Session session, int equipId, TableInfo tableInfo, DateTimeOffset createdTime)
        {
            var prop = session.Query<ObvaTo.Data.SpDef.DbEquipProperty>().FirstOrDefault(c => c.EquipId.Id == equipId && c.Name == GetEquipPropertyName(tableInfo));
            if (prop != null)
            {
                return PollDataPresentInfo.FromXml(XElement.Parse(prop.Value));
            }

            return new PollDataPresentInfo(createdTime);
        }
    }
}
