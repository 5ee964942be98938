/*
 * Keeps machine-wide settings (a format version, update options and proxy options) and stores them
 * as one XML file in a directory obtained from VspGlobal. The constructor sets the defaults, Load
 * lays whatever the file holds over them, and Save writes the current values back, so a setting
 * missing from the file keeps its default. Load and Save report failure by returning false rather
 * than throwing.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace ObvaTo
{
    public class VspCommonConfiguration
    {
        private const string RootName = "VspCommonConfiguration";
        private const string FileName = "VspCommonConfiguration.cfg";


        public Version Version { get; private set; }

        public VspCommonConfigurationUpdateSettings UpdateSettings { get; private set; }

        public VspCommonConfigurationProxySettings ProxySettings { get; private set; }


        public VspCommonConfiguration()
        {
            Version = new Version(1, 0);

            UpdateSettings = new VspCommonConfigurationUpdateSettings();
            ProxySettings = new VspCommonConfigurationProxySettings();
        }


        public bool Load()
        {
            return Load(VspGlobal.GetPath(VspPathEnum.Bin, VspPathStoreEnum.CommonAppData));
        }

        protected bool Load(string path)
        {
            try
            {
                string fullName = VspUtils.NormalizePath(path) + FileName;

                // A missing file, or a root element with another name, gives false before any
                // setting changes.
                if (!File.Exists(fullName))
                    return false;

                var xml = XElement.Load(fullName);
                if (xml.Name != RootName)
                    return false;

                // Each attribute is applied only when it is present; a missing one keeps the value
                // set by the constructor or by an earlier load.
                var xItem = xml.Attribute("Version");
                if (xItem != null)
                    Version = new Version(xItem.Value);

                var xSection = xml.Element("Update");
                if (xSection != null)
                {
                    var xElement = xSection.Attribute("Enabled");
                    if (xElement != null)
                        UpdateSettings.Enabled = Boolean.Parse(xElement.Value);

                    xElement = xSection.Attribute("AvailabilityLevel");
                    if (xElement != null)
                        UpdateSettings.AvailabilityLevel = (AvailabilityLevelEnum)Int32.Parse(xElement.Value);
                }

                xSection = xml.Element("Proxy");
                if (xSection != null)
                {
                    var xElement = xSection.Attribute("Address");
                    if (xElement != null)
                        ProxySettings.Address = xElement.Value;

                    xElement = xSection.Attribute("Port");
                    if (xElement != null)
                        ProxySettings.Port = Int32.Parse(xElement.Value);

                    xElement = xSection.Attribute("UseProxy");
                    if (xElement != null)
                        ProxySettings.UseProxy = Boolean.Parse(xElement.Value);

                    xElement = xSection.Attribute("UserName");
                    if (xElement != null)
                        ProxySettings.UserName = xElement.Value;

                    xElement = xSection.Attribute("UserPassword");
                    // The stored text goes through CryptHelper.CryptStringToStringUTF8 with true
                    // here and with false in Save, so the two calls must stay paired for a saved
                    // password to load back.
                    if (xElement != null)
                        ProxySettings.UserPassword = CryptHelper.CryptStringToStringUTF8(xElement.Value, true);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool Save()
        {
            return Save(VspGlobal.GetPath(VspPathEnum.Bin, VspPathStoreEnum.CommonAppData));
        }

        protected bool Save(string path)
        {
            try
            {
                string fullName = VspUtils.NormalizePath(path) + FileName;

                XElement xml = new XElement(RootName);

                xml.Add(new XAttribute("Version", Version.ToString()));

                XElement xItem = new XElement("Update");
                xItem.Add(new XAttribute("Enabled", UpdateSettings.Enabled));
                xItem.Add(new XAttribute("AvailabilityLevel", (int)UpdateSettings.AvailabilityLevel));

                xml.Add(xItem);

                xItem = new XElement("Proxy");
                xItem.Add(new XAttribute("UseProxy", ProxySettings.UseProxy));
                // Address and Port are written only together and only when the address is not
                // blank, so a port without an address is not saved.
                if (!StringHelper.IsNullOrWhiteSpace(ProxySettings.Address))
                {
                    xItem.Add(new XAttribute("Address", ProxySettings.Address));
                    xItem.Add(new XAttribute("Port", ProxySettings.Port));
                }
                // The password is written only when a non-blank user name is also present; a
                // password without a user name is not saved.
                if (!StringHelper.IsNullOrWhiteSpace(ProxySettings.UserName))
                {
                    xItem.Add(new XAttribute("UserName", ProxySettings.UserName));

                    if (!StringHelper.IsNullOrWhiteSpace(ProxySettings.UserPassword))
                        xItem.Add(new XAttribute("UserPassword", CryptHelper.CryptStringToStringUTF8(ProxySettings.UserPassword, false)));
                }
                xml.Add(xItem);

                // Saving replaces any existing file; an I/O or serialization exception is caught
                // below and becomes false.
                xml.Save(fullName);

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
