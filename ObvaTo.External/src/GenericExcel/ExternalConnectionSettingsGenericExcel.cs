/*
 * Holds the Excel file path and the import specification path for a GenericExcel connection, and
 * round-trips them through XML attributes alongside the base settings.
 */
using System.Xml.Linq;
using ObvaTo.Services;

namespace ObvaTo.External.GenericExcel
{
    [VspContentIdent("Connection:GenericExcel")]
    public class ExternalConnectionSettingsGenericExcel : ExternalConnectionSettings
    {
        public string ExcelFilePath { get; set; }
        public string SpecFilePath { get; set; }

        public ExternalConnectionSettingsGenericExcel() : base(ExternalConnectionTypeEnum.GenericExcel)
        {
        }

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);

            // Blank paths are not written, so reading that XML back leaves the property at
            // whatever value it already has.
            if (!StringHelper.IsNullOrWhiteSpace(this.ExcelFilePath))
            {
                xObject.Add(new XAttribute("ExcelFilePath", this.ExcelFilePath));
            }

            if (!StringHelper.IsNullOrWhiteSpace(this.SpecFilePath))
            {
                xObject.Add(new XAttribute("SpecFilePath", this.SpecFilePath));
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);

            XAttribute attr;
            // A missing attribute leaves the existing value, and an empty attribute is read as an
            // empty string.
            if((attr = xObject.Attribute("ExcelFilePath")) != null)
            {
                this.ExcelFilePath = attr.Value;
            }

            if ((attr = xObject.Attribute("SpecFilePath")) != null)
            {
                this.SpecFilePath = attr.Value;
            }
        }
    }
}
