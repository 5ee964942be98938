/*
 * Holds the folder setting for the Excel import connection and stores it as an XML attribute
 * alongside the base connection settings.
 */
using System;
using System.Xml.Linq;
using ObvaTo.Services;

namespace ObvaTo.External.AlritroExcel
{
    /// <summary>
    /// Параметры подключения для импорта данных из файлов формата Excel.
    /// </summary>
    [VspContentIdent("Connection:AlritroExcel")]
    public class ExternalConnectionSettingsAlritroExcel : ExternalConnectionSettings
    {
        #region Properties

        /// <summary>
        /// Путь к файлам для импорта.
        /// </summary>
        public String Path { get; set; }

        #endregion Properties

        #region Construction and destruction

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ExternalConnectionSettingsAlritroExcel() : base(ExternalConnectionTypeEnum.AlritroExcel)
        {
        }

        #endregion Construction and destruction

        #region OnXxx

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);
            // Blank paths are not written, so after a round trip they come back as an absent
            // attribute.
            if (!StringHelper.IsNullOrWhiteSpace(Path))
            {
                xObject.Add(new XAttribute("Path", Path));
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);
            XAttribute xAttr;
            // When the attribute is missing, Path keeps its current value instead of being
            // cleared.
            if ((xAttr = xObject.Attribute("Path")) != null)
            {
                Path = xAttr.Value;
            }
        }

        #endregion OnXxx
    }
}
