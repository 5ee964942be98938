/*
 * Saves and restores the size of a popup form as Width and Height attributes on the element.
 */
using System;
using System.Drawing;
using System.Xml.Linq;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    [VspContentIdent("Element:PopupContainerControl")]
    public class VspFormConfigurationPopupContainerControl : ConfigurationElement
    {
        /// <summary>
        /// Размер формы
        /// </summary>
        public Size PopupFormSize { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);
            // Size.Empty is zero by zero, so only that size is skipped; a size such as 0 by 300 is
            // still written.
            if (PopupFormSize != Size.Empty)
            {
                xObject.Add(new XAttribute("Width", PopupFormSize.Width));
                xObject.Add(new XAttribute("Height", PopupFormSize.Height));
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);
            XAttribute xAttrWidth = xObject.Attribute("Width");
            // Both attributes must be present to change the size. If either is missing the current
            // value is kept, and non-numeric text makes int.Parse throw.
            if (xAttrWidth != null)
            {
                XAttribute xAttrHeight = xObject.Attribute("Height");
                if (xAttrHeight != null)
                    PopupFormSize = new Size(int.Parse(xAttrWidth.Value), int.Parse(xAttrHeight.Value));
            }
        }
    }
}
