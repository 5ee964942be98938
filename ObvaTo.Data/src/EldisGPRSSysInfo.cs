#region using

using System;
using ObvaTo.Data.Adapters;
using System.Xml.Linq;

#endregion
namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о приборе ELDIS GPRS
    /// </summary>
    public class EldisGPRSSysInfo : AdapterSysInfo
    {
        /// <summary>
        /// Имя для Xml
        /// </summary>
        public const string XmlName = "EldisGPRSSysInfo";


        /// <summary>
        /// IMEI номер
        /// </summary>
        public string IMEI = string.Empty;

        /// <summary>
        /// Название оператора
        /// </summary>
        public string MOBILE_OPERATOR = string.Empty;

        /// <summary>
        /// Получить ключ для адаптера связи
        /// </summary>
        /// <returns></returns>
        public override ConnectionAdapterKey GetConnectionAdapterKey()
        {
            // The IMEI is the key that links incoming GPRS connections to this device, so an empty
            // IMEI gives a key that does not identify a device.
            return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.EldisGPRS, this.IMEI);
        }

        /// <summary>
        /// В Xml
        /// </summary>
        /// <returns></returns>
        public XElement ToXml()
        {
            XElement xMain = new XElement(EldisGPRSSysInfo.XmlName);
            xMain.Add(new XElement("IMEI", this.IMEI.ToString()));
            xMain.Add(new XElement("MOBILE_OPERATOR", this.MOBILE_OPERATOR.ToString()));

            return xMain;
        }

        /// <summary>
        /// Из Xml
        /// </summary>
        /// <param name="xObject"></param>
        /// <returns></returns>
        public static EldisGPRSSysInfo FromXml(XElement xObject)
        {
            // Only an element with exactly this name is accepted; anything else throws with the
            // element's local name.
            if (xObject.Name != XmlName)
            {
                throw new ArgumentException(xObject.Name.LocalName);
            }
            // Both child elements must be present; a missing IMEI or MOBILE_OPERATOR element makes
            // Element return null and Value throw.
            return new EldisGPRSSysInfo
            {
                IMEI = xObject.Element("IMEI").Value,
                MOBILE_OPERATOR = xObject.Element("MOBILE_OPERATOR").Value
            };
        }

    }
}
