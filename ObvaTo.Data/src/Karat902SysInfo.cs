/*
 * Holds the adapter id of a Karat902 connection, builds its connection key from it and writes it
 * to, or reads it from, an XML element named XmlName.
 */
using System;
using System.Xml.Linq;
using ObvaTo.Data.Adapters;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о варианте исполнения и настройках
    /// </summary>
    public class Karat902SysInfo : AdapterSysInfo
    {
        #region Xml

        public const string XmlName = "Karat902SysInfo";

        public override ConnectionAdapterKey GetConnectionAdapterKey()
        {
            return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.Karat902, this.AdapterId, null);
        }

        public XElement ToXml()
        {
            XElement xAdapter = new XElement(XmlName);
            // AdapterId is written even when empty, so the output of ToXml always has the element
            // that FromXml reads.
            xAdapter.Add(new XElement(nameof(this.AdapterId), this.AdapterId.ToString()));
            return xAdapter;
        }

        public static Karat902SysInfo FromXml(XElement xObject)
        {
            if (xObject.Name != XmlName)
            {
                throw new ArgumentException(xObject.Name.LocalName);
            }

            var karat902SysInfo = new Karat902SysInfo();

            // The AdapterId element is required here: if it is absent, Element returns null and
            // reading Value throws a NullReferenceException.
            karat902SysInfo.AdapterId = xObject.Element(nameof(karat902SysInfo.AdapterId)).Value;

            return karat902SysInfo;
        }

        #endregion

        public string AdapterId = string.Empty;
    }
}
