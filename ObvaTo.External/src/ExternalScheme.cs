/*
 * Wraps a scheme with its id. In XML the scheme description is stored as a nested SchemeInfo
 * element, and from the database it is loaded through FileStore.
 */
namespace ObvaTo.External
{
    using Data;
    using Data.SpDef;
    using System.Xml.Linq;
    using ObvaTo.Services;

    [VspContentIdent("Scheme")]
    public class ExternalScheme : ExternalDataObject
    {
        public int Id { get; set; }

        public SchemeInfo SchemeInfo { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Id", Id.ToString()));
            {
                var xSchemeInfo = new XElement("SchemeInfo");
                // The scheme writes its own content into the child element, which OnFromXml later
                // hands back to SchemeInfo.LoadFromXml.
                SchemeInfo.SaveToXml(xSchemeInfo);
                xObject.Add(xSchemeInfo);
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttr;
            if ((xAttr = xObject.Attribute("Id")) != null) { Id = int.Parse(xAttr.Value); }

            // The SchemeInfo child is read as OnToXml wrote it; a missing Id attribute leaves Id
            // unchanged, but the scheme is still reloaded.
            var xSchemeInfo = xObject.Element("SchemeInfo");
            SchemeInfo = SchemeInfo.LoadFromXml(xSchemeInfo);
        }

        /// <summary>A connection scheme of the database: its id and the scheme it stores.</summary>
        protected override void OnFromObject(object obj, params object[] caches)
        {
            DbScheme dbObject = (DbScheme)obj;
            Id = dbObject.Id;
            SchemeInfo = SchemeInfo.Load(FileStore.FromDatabase(dbObject));
        }
    }
}
