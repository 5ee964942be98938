/*
 * Describes a connection to ObvaTo4 by adding a source type, a file path and a client to the base
 * Name. OnToXml and OnFromXml save and read the first two as attributes after the base class
 * handles Name.
 */
using System.Xml.Linq;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.External.ObvaTo4
{
    #region ExternalConnectionSettingsObvaTo4

    /// <summary>
    /// This identifier ties the class to the ConnectionObvaTo4 constant.
    /// </summary>
    [VspContentIdentAttribute(VspExternalGlobal.ConnectionObvaTo4)]
    public class ExternalConnectionSettingsObvaTo4 : ExternalConnectionSettings
    {
        #region Properties

        public ObvaTo4SourceTypeEnum SourceType { get; set; }

        /// <summary>
        /// OnToXml does not write Client, so it is lost across Save and Load.
        /// </summary>
        public VspClient Client { get; set; }

        public string FilePath { get; set; }

        #endregion

        #region ctor

        public ExternalConnectionSettingsObvaTo4() : base(ExternalConnectionTypeEnum.ObvaTo4)
        {
            // New settings default to a file source.
            this.SourceType = ObvaTo4SourceTypeEnum.File;
        }

        #endregion

        #region XML

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);
            // Stored as the enum's integer value. OnFromXml parses it back with int.Parse, which
            // throws if the attribute is missing or not a number.
            xObject.Add(new XAttribute("SourceType", (int)SourceType));

            if (!StringHelper.IsNullOrWhiteSpace(FilePath))
            {
                xObject.Add(new XAttribute("FilePath", FilePath));
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);
            SourceType = (ObvaTo4SourceTypeEnum)int.Parse(xObject.Attribute("SourceType").Value);

            {
                var xAttr = xObject.Attribute("FilePath");

                // A blank path is never written, and when the attribute is absent on read, the
                // current FilePath is kept.
                if (xAttr != null)
                {
                    this.FilePath = xAttr.Value;
                }
            }
        }

        #endregion
    }

    #endregion
}
