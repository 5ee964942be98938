/*
 * Records which scheme a node is measured by, over a time range, with season flags, an exclusion
 * flag and optional equipment details. It converts this record to an XML element, reads it back
 * from one, and builds it from a DbMeasureScheme row. ToXml always writes the required values and
 * writes optional ones only when set. FromXml reads required attributes directly and optional ones
 * only when present. A round trip keeps the values, except that times lose fractions of a second.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class MsPresentTracking
    {
        public const string XName = "MsPresentTracking";

        public int NodeId { get; set; }

        public int SchemeId { get; set; }

        public int? NodeEquipId { get; set; }

        public DateTime TimeStart { get; set; }

        public DateTime? TimeEnd { get; set; }

        public bool IsExclude { get; set; }

        public bool IsWorkInSummer { get; set; }

        public bool IsWorkInWinter { get; set; }

        public int? EquipSystemNumber { get; set; }

        public string Events { get; set; }

        public MsPresentTracking()
        {
        }

        public XElement ToXml()
        {
            var xResult = new XElement(XName);

            // Written on every element, but FromXml never reads it.
            xResult.Add(new XAttribute("Version", "1.0"));

            xResult.Add(new XAttribute("NodeId", NodeId.ToString()));
            xResult.Add(new XAttribute("SchemeId", SchemeId.ToString()));
            if (NodeEquipId.HasValue)
            {
                xResult.Add(new XAttribute("NodeEquipId", NodeEquipId.Value.ToString()));
            }

            // Uses a day-first format with the invariant culture and no fractional seconds, so a
            // time with 750 ms is written without them and reads back 750 ms earlier.
            xResult.Add(new XAttribute("TimeStart", TimeStart.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            if (TimeEnd.HasValue)
            {
                xResult.Add(new XAttribute("TimeEnd", TimeEnd.Value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            }

            // bool.ToString gives True or False, which bool.Parse in FromXml accepts.
            xResult.Add(new XAttribute("IsExclude", IsExclude.ToString()));
            xResult.Add(new XAttribute("IsWorkInSummer", IsWorkInSummer.ToString()));
            xResult.Add(new XAttribute("IsWorkInWinter", IsWorkInWinter.ToString()));
            if (EquipSystemNumber.HasValue)
            {
                xResult.Add(new XAttribute("EquipSystemNumber", EquipSystemNumber.Value.ToString()));
            }
            // Events is left out when StringHelper.IsNullOrWhiteSpace reports true, so FromXml
            // then leaves Events null.
            if (!StringHelper.IsNullOrWhiteSpace(Events))
            {
                xResult.Add(new XAttribute("Events", Events));
            }

            return xResult;
        }

        public static MsPresentTracking FromXml(XElement xObject)
        {
            // Rejects any element not named MsPresentTracking and reports the local name it found.
            if (xObject.Name != XName)
            {
                throw new ArgumentException(xObject.Name.LocalName);
            }

            var result = new MsPresentTracking();
            // This is a required attribute: if it is missing, Attribute returns null and reading
            // Value throws; text that is not an integer makes int.Parse throw.
            result.NodeId = int.Parse(xObject.Attribute("NodeId").Value);
            result.SchemeId = int.Parse(xObject.Attribute("SchemeId").Value);
            XAttribute temp;
            // Optional attributes are read only when present; absent ones leave the property null.
            if ((temp = xObject.Attribute("NodeEquipId")) != null)
            {
                result.NodeEquipId = int.Parse(temp.Value);
            }
            // The format string must match the one in ToXml, or ParseExact throws.
            result.TimeStart = DateTime.ParseExact(xObject.Attribute("TimeStart").Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            if ((temp = xObject.Attribute("TimeEnd")) != null)
            {
                result.TimeEnd = DateTime.ParseExact(temp.Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            }
            result.IsExclude = bool.Parse(xObject.Attribute("IsExclude").Value);
            result.IsWorkInSummer = bool.Parse(xObject.Attribute("IsWorkInSummer").Value);
            result.IsWorkInWinter = bool.Parse(xObject.Attribute("IsWorkInWinter").Value);
            if ((temp = xObject.Attribute("EquipSystemNumber")) != null)
            {
                result.EquipSystemNumber = int.Parse(temp.Value);
            }
            if ((temp = xObject.Attribute("Events")) != null)
            {
                result.Events = temp.Value;
            }

            return result;
        }

        public static MsPresentTracking FromDB(DbMeasureScheme dbMeasureScheme)
        {
            // NodeId and SchemeId are dereferenced directly, so a null reference there throws,
            // while a null NodeEquipId just yields null.
            return new MsPresentTracking
            {
                NodeId = dbMeasureScheme.NodeId.Id,
                SchemeId = dbMeasureScheme.SchemeId.Id,
                NodeEquipId = dbMeasureScheme.NodeEquipId?.Id,
                TimeStart = dbMeasureScheme.TimeStart,
                TimeEnd = dbMeasureScheme.TimeEnd,
                IsExclude = dbMeasureScheme.IsExclude,
                IsWorkInSummer = dbMeasureScheme.IsWorkInSummer,
                IsWorkInWinter = dbMeasureScheme.IsWorkInWinter,
                EquipSystemNumber = dbMeasureScheme.EquipSystemNumber,
                Events = dbMeasureScheme.Events,
            };
        }
    }
}
