/*
 * Holds the Bing map connection settings (key, referer, user agent, disk cache lifetime, memory
 * and disk cache limits) and round-trips them through one XML element with one attribute per
 * field. ToString writes every field; Parse reads that string back into a fresh object that starts
 * from the field defaults and overwrites only the attributes it finds, so a string lacking some
 * attributes still gives a fully filled object.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Параметры подключения к Bing
    /// </summary>
    public class BingConnectParams
    {
        /// <summary>
        /// Ключ
        /// </summary>
        public string bingKey = "YOUR_BING_MAPS_KEY";
        /// <summary>
        /// Referer
        /// </summary>
        public string Referer = "https://www.bing.com/maps";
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
        /// All six attributes are always written, so the three string fields must not be null: the
        /// XAttribute constructor rejects a null value. Numbers are written as plain integers, e.g.
        /// DiskLimit 1024 becomes DiskLimit="1024".
        /// </summary>
        public override string ToString()
        {
            XElement result = new XElement("BingConnectParams");
            result.Add(new XAttribute("bingKey", bingKey));
            result.Add(new XAttribute("Referer", Referer));
            result.Add(new XAttribute("UserAgent", UserAgent));
            result.Add(new XAttribute("DiskExpireTimeDays", DiskExpireTimeDays));
            result.Add(new XAttribute("MemoryLimit", MemoryLimit));
            result.Add(new XAttribute("DiskLimit", DiskLimit));
            return result.ToString();
        }

        /// <summary>
        /// Returns null for null or whitespace input and for any exception inside the try, such as
        /// malformed XML. The caller gets either a complete object or null, never a partly filled
        /// one. The root element's name is not checked; only its attributes are read.
        /// </summary>
        public static BingConnectParams Parse(string Data)
        {
            if (!StringHelper.IsNullOrWhiteSpace(Data))
            {
                try
                {
                    BingConnectParams res = new BingConnectParams();
                    if (!StringHelper.IsNullOrWhiteSpace(Data))
                    {
                        XElement data = XElement.Parse(Data);
                        if (data.Attribute("bingKey") != null)
                        {
                            res.bingKey = data.Attribute("bingKey").Value;
                        }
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
