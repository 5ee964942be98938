/*
 * Keeps a saved docking layout as a raw XML element, wrapping it in a Layout element when saving
 * and taking the first child of that element when loading. GetPanelIds reads that stored tree to
 * collect the identifiers of the saved panels. It returns an empty set whenever the tree is not in
 * the expected serializer format.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    [VspContentIdent("Element:DockManager")]
    public class VspFormConfigurationDockManager : ConfigurationElement
    {
        public XElement Layout { get; internal set; }

        /// <summary>
        /// Сохранение в XML
        /// </summary>
        /// <param name="xObject"></param>
        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);
            // With no layout nothing is written; on load a missing or empty Layout element leaves
            // the current value as it was.
            if (Layout != null)
                xObject.Add(new XElement("Layout", Layout));
        }

        /// <summary>
        /// Загрузка из XML
        /// </summary>
        /// <param name="xObject"></param>
        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);
            var element = xObject.Element("Layout");
            if (element != null && element.HasElements)
                Layout = element.Elements().First();
        }

        /// <summary>
        /// Получить список идентификаторов сохраненных dock-панелей
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.HashSet<System.Guid> GetPanelIds()
        {
            var result = new System.Collections.Generic.HashSet<System.Guid>();
            // Only a root named XtraSerializer whose application attribute is DockManager or
            // XRDesignDockManager is searched; anything else yields an empty set rather than an
            // error.
            if (Layout == null || Layout.Name != "XtraSerializer")
                return result;
            XAttribute xApplication = Layout.Attribute("application");
            if (xApplication == null || (xApplication.Value != "DockManager" && xApplication.Value != "XRDesignDockManager"))
                return result;

            // This is assigned inside the lambda below while each child is tested, so the name
            // check can reuse the attribute it just fetched.
            XAttribute xName;
            foreach (XElement xProperty in Layout.Elements("property"))
            {
                XAttribute xAttrName = xProperty.Attribute("name");
                if (xAttrName != null && xAttrName.Value == "Panels")
                {
                    foreach (XElement xProperty2 in xProperty.Elements("property"))
                    {
                        XElement xElement = xProperty2.Elements()
                            .FirstOrDefault(c => c.Name == "property" && (xName = c.Attribute("name")) != null &&
                                                 xName.Value == "ID");
                        // Only IDs in the hyphenated 32-digit form are accepted. Values that fail
                        // to parse are skipped, and repeated IDs collapse into one entry in the
                        // set.
                        if (xElement != null && System.Guid.TryParseExact(xElement.Value, "D", out var id))
                            result.Add(id);
                    }
                }
            }
            return result;
        }
    }
}
