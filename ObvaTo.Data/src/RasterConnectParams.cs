/*
 * Stores the ID of a raster map image record and converts it to and from a RasterMapImage element
 * with a single ID attribute. Parse returns null for blank input, malformed XML, a missing ID
 * attribute or a non-integer value.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Параметры подключения к DbRasterMapImage
    /// </summary>
    public class RasterConnectParams
    {
        /// <summary>
        /// ID DbRasterMapImage
        /// </summary>
        public int ID;

        public override string ToString()
        {
            XElement result = new XElement("RasterMapImage");
            result.Add(new XAttribute("ID", ID));
            return result.ToString();
        }

        public static RasterConnectParams Parse(string Data)
        {
            if (!StringHelper.IsNullOrWhiteSpace(Data))
            {
                try
                {
                    RasterConnectParams res = new RasterConnectParams();
                    if (!StringHelper.IsNullOrWhiteSpace(Data))
                    {
                        XElement data = XElement.Parse(Data);
                        res.ID = int.Parse(data.Attribute("ID").Value);
                    }
                    return res;
                }
                catch
                { }
            }
            return null;
        }
    }
}
