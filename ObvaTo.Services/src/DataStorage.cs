/*
 * Moves one batch of poll data between sender and receiver. The request carries a measure scheme,
 * the poll data type and source, a DataTable with its own schema, processing flags, an optional
 * start time and an optional user id, and the response returns an optional measure scheme id. Each
 * class writes its fields to the element in OnToXml and reads them back in OnFromXml. Optional
 * fields are written only when set and are left at their defaults when their attribute is missing.
 */
using System;
using System.Data;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    [VspContentIdent("Request:Ds\\SaveDataMs")]
    public class DsSaveDataMsRequestContent : VspContentRequest
    {
        public MeasureSchemeDef MeasureScheme { get; set; }

        public PollDataTypeEnum PollDataType { get; set; }

        public DataTable DataTable { get; set; }

        public bool DontMakePresent { get; set; }

        public bool DontMakeStatistic { get; set; }

        public DateTime? MakePresentLookTimeStart { get; set; }

        public int? UserId { get; set; }

        public PollDataSourceEnum PollDataSource { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            // MeasureScheme must be non-null here, and OnFromXml finds its element only under the
            // name MeasureScheme.
            xObject.Add(MeasureScheme.ToXml());

            xObject.Add(new XAttribute("PollDataType", (int)PollDataType));

            if (DataTable != null)
            {
                XElement xDataTable = new XElement("DataTable");

                xDataTable.Add(new XAttribute("TableName", DataTable.TableName));

                using (XmlWriter writer = xDataTable.CreateWriter())
                {
                    // WriteSchema puts the column definitions before the rows, so the reading side
                    // can rebuild typed columns into a new, empty DataTable. The table name goes
                    // into its own attribute for the constructor there.
                    DataTable.WriteXml(writer, XmlWriteMode.WriteSchema);
                }

                xObject.Add(xDataTable);
            }

            // The two flags are written only when true; a missing attribute reads back as false,
            // the property default.
            if (DontMakePresent)
            {
                xObject.Add(new XAttribute("DontMakePresent", DontMakePresent.ToString()));
            }

            if (DontMakeStatistic)
            {
                xObject.Add(new XAttribute("DontMakeStatistic", DontMakeStatistic.ToString()));
            }

            if (MakePresentLookTimeStart.HasValue)
            {
                // Keeps only whole seconds: milliseconds are dropped, and ParseExact on the same
                // pattern returns the time with an unspecified Kind.
                xObject.Add(new XAttribute("MakePresentLookTimeStart", MakePresentLookTimeStart.Value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            }

            if (UserId.HasValue)
            {
                xObject.Add(new XAttribute("UserId", UserId.Value.ToString()));
            }

            // Unknown is never written, so on read a missing attribute leaves PollDataSource at
            // its initial value.
            if (PollDataSource != PollDataSourceEnum.Unknown)
            {
                xObject.Add(new XAttribute("PollDataSource", ((int)PollDataSource).ToString()));
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            MeasureScheme = MeasureSchemeDef.FromXml(xObject.Element("MeasureScheme"));

            PollDataType = (PollDataTypeEnum)int.Parse(xObject.Attribute("PollDataType").Value);

            XElement xDataTable;

            if ((xDataTable = xObject.Element("DataTable")) != null)
            {
                DataTable = new DataTable(xDataTable.Attribute("TableName").Value);

                // Reads from the first child node, which is where WriteXml put its output; any
                // other node placed first would be read instead.
                using (XmlReader reader = xDataTable.FirstNode.CreateReader())
                {
                    DataTable.ReadXml(reader);
                }
            }

            XAttribute xAttribute;

            if ((xAttribute = xObject.Attribute("DontMakePresent")) != null)
            {
                DontMakePresent = bool.Parse(xAttribute.Value);
            }

            if ((xAttribute = xObject.Attribute("DontMakeStatistic")) != null)
            {
                DontMakeStatistic = bool.Parse(xAttribute.Value);
            }

            if ((xAttribute = xObject.Attribute("MakePresentLookTimeStart")) != null)
            {
                MakePresentLookTimeStart = DateTime.ParseExact(xAttribute.Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            }

            if ((xAttribute = xObject.Attribute("UserId")) != null)
            {
                UserId = int.Parse(xAttribute.Value);
            }

            if ((xAttribute = xObject.Attribute("PollDataSource")) != null)
            {
                PollDataSource = (PollDataSourceEnum)int.Parse(xAttribute.Value);
            }
        }
    }

    [VspContentIdent("Response:Ds\\SaveDataMs")]
    public class DsSaveDataMsResponseContent : VspContentResponse
    {
        public int? MeasureSchemeId { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            // The base content is written before MeasureSchemeId, and OnFromXml reads it in the
            // same order.
            base.OnToXml(xObject);

            if (MeasureSchemeId != null)
            {
                xObject.Add(new XAttribute("MeasureSchemeId", MeasureSchemeId.Value.ToString()));
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);

            XAttribute xAttribute;

            if ((xAttribute = xObject.Attribute("MeasureSchemeId")) != null)
            {
                MeasureSchemeId = int.Parse(xAttribute.Value);
            }
        }
    }
}
