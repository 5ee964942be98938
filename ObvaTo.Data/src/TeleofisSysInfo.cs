/*
 * Carries identification data for a connection adapter (IMEI, firmware, hardware, an authorisation
 * counter and a channel type) and builds a connection-adapter key from the IMEI. ToXml and FromXml
 * round-trip only the IMEI, firmware and hardware; the counter and channel type are not written,
 * so they come back at their defaults.
 */
using System;
using System.Xml.Linq;
using ObvaTo.Data.Adapters;

namespace ObvaTo.Data
{
    public class TeleofisSysInfo : AdapterSysInfo
    {
        public const string XmlName = "TeleofisSysInfo";

        /// <summary>
        /// Text fields start empty rather than null, and ToXml treats an empty firmware or hardware
        /// value as absent.
        /// </summary>
        public String imei = String.Empty;
        public String firmware = String.Empty;
        public String hardware = String.Empty;
        public int authCounter;
        public WRXChannelType channelType;

        public TeleofisSysInfo() : base()
        {
        }
        
        public int getAuthCounter()
        {
            return this.authCounter;
        }
        public void setAuthCounter(int authCounter)
        {
            this.authCounter = authCounter;
        }

        public String getImei()
        {
            return this.imei;
        }
        public void setImei(String imei)
        {
            this.imei = imei;
        }

        public String getFirmware()
        {
            return this.firmware;
        }
        public void setFirmware(String firmware)
        {
            this.firmware = firmware;
        }
        public String getHardware()
        {
            return this.hardware;
        }
        public void setHardware(String hardware)
        {
            this.hardware = hardware;
        }

        public WRXChannelType getChannelType()
        {
            return this.channelType;
        }
        public void setChannelType(WRXChannelType channelType)
        {
            this.channelType = channelType;
        }

        /// <summary>
        /// Only the IMEI and a fixed adapter group go into the key.
        /// </summary>
        public override ConnectionAdapterKey GetConnectionAdapterKey()
        {
            return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.TeleofisWrx, this.imei);
        }

        /// <summary>
        /// The imei element is written even when it is empty, and a null imei makes imei.ToString()
        /// throw.
        /// </summary>
        public XElement ToXml()
        {
            XElement xObject = null;
            xObject = new XElement(XmlName);
            xObject.Add(new XElement("imei", imei.ToString()));
            if (firmware != String.Empty)
                xObject.Add(new XElement("firmware", firmware.ToString()));
            if (hardware != String.Empty)
                xObject.Add(new XElement("hardware", hardware.ToString()));
            return xObject;
        }
        /// <summary>
        /// Rejects any element not named TeleofisSysInfo, using its local name as the message. A
        /// missing imei child throws NullReferenceException, while missing firmware or hardware
        /// children leave those fields empty.
        /// </summary>
        public static TeleofisSysInfo FromXml(XElement xObject)
        {
            if (xObject.Name != XmlName)
                throw new ArgumentException(xObject.Name.LocalName);
            TeleofisSysInfo sysInfo = new TeleofisSysInfo();

            sysInfo.imei = xObject.Element("imei").Value;
            if(xObject.Element("firmware") != null)
                sysInfo.firmware = xObject.Element("firmware").Value;
            if (xObject.Element("hardware") != null)
                sysInfo.hardware = xObject.Element("hardware").Value;
            return sysInfo;
        }
    }
}
