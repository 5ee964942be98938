/*
 * Holds the OpenStreet connection settings (referer, user agent, disk cache lifetime, memory and
 * disk cache limits) and round-trips them through one XML element with one attribute per field.
 * ToString always writes four attributes and adds Referer only when it has text. Parse starts from
 * the field defaults and overwrites only the attributes it finds, so omitted values keep their
 * defaults.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Параметры подключения к OpenStreet
    /// </summary>
    public class OpenStreetConnectParams
    {
        /// <summary>
        /// Referer
        /// </summary>
        public string Referer;
        /// <summary>
        /// UserAgent
        /// </summary>
        public string UserAgent = "mapclient.example";
        /// <summary>
        /// Время хранения дискового кэша
        /// </summary>
        public int DiskExpireTimeDays = 14;
        /// <summary>
        /// Максимальный размер памяти в МБ
        /// </summary>
        public int MemoryLimit = 64;
        /// <summary>
        /// Максимальный размер дискового кэша в МБ
        /// </summary>
        public int DiskLimit = 1024;

        /// <summary>
        /// Referer has no default and may be null. The guard keeps a null or blank Referer away
        /// from the XAttribute constructor, which rejects null values. UserAgent has no such guard
        /// and must not be null.
        /// </summary>
        public override string ToString()
        {
            XElement result = new XElement("OpenStreetConnectParams");
            if (!StringHelper.IsNullOrWhiteSpace(Referer))
            {
                result.Add(new XAttribute("Referer", Referer));
            }
            result.Add(new XAttribute("UserAgent", UserAgent));
            result.Add(new XAttribute("DiskExpireTimeDays", DiskExpireTimeDays));
            result.Add(new XAttribute("MemoryLimit", MemoryLimit));
            result.Add(new XAttribute("DiskLimit", DiskLimit));
            return result.ToString();
        }

        /// <summary>
        /// Returns null for blank input and for any exception in the try, so a partly filled object
        /// is never returned. Output written without Referer parses back with Referer null.
        /// </summary>
        public static OpenStreetConnectParams Parse(string Data)
        {
            if (!StringHelper.IsNullOrWhiteSpace(Data))
            {
                try
                {
                    OpenStreetConnectParams res = new OpenStreetConnectParams();
                    if (!StringHelper.IsNullOrWhiteSpace(Data))
                    {
                        XElement data = XElement.Parse(Data);
                        if (data.Attribute("Referer") != null)
                        {
                            res.Referer = data.Attribute("Referer").Value;
                        }
                        if (data.Attribute("UserAgent") != null)
                        {
                            res.UserAgent = data.Attribute("UserAgent").Value;
                        }
                        if (data.Attribute("DiskExpireTimeDays") != null)
                        {
                            // For example, DiskExpireTimeDays="7" gives 7, while "7.5" makes
                            // int.Parse throw, and the whole call returns null.
                            res.DiskExpireTimeDays = int.Parse(data.Attribute("DiskExpireTimeDays").Value);
                        }
                        if (data.Attribute("MemoryLimit") != null)
                        {
                            res.MemoryLimit = int.Parse(data.Attribute("MemoryLimit").Value);
                        }
                        if (data.Attribute("DiskLimit") != null)
                        {
                            res.DiskLimit = int.Parse(data.Attribute("DiskLimit").Value);
                        }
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
