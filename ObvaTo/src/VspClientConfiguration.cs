/*
 * Loads and saves the client's settings, saved connections with their users, and the visual design
 * in an XML file kept in the user's Bin path. Load copies values from the file into the Settings,
 * Connections, Design, AutoLogon and LastHostName members, and Save rebuilds the whole document
 * from those members and writes it back to the same path. Both methods catch every exception and
 * report failure as false. Load assigns members as it reads, so after a failure the values set
 * before it stay set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace ObvaTo
{
    /// <summary>
    /// Конфигурация клиента.
    /// </summary>
    public class VspClientConfiguration
    {
        /// <summary>
        /// Load returns false, without reading further, when the file's root element has any other
        /// name.
        /// </summary>
        private const string RootName = "VspClientConfiguration";
        private const string FileName = "VspClientConfiguration.cfg";

        public bool AutoLogon {get; set;}

        public string LastHostName {get; set;}

        /// <summary>
        /// Keyed by connection name. Save writes the key, not connection.Name, as the Name
        /// attribute.
        /// </summary>
        public Dictionary<string, VspClientConfigurationConnection> Connections 
        { 
            get;
            private set; 
        } = new Dictionary<string, VspClientConfigurationConnection>();

        public VspClientConfigurationDesign Design
        {
            get;
            private set;
        } = new VspClientConfigurationDesign();
        
        public VspClientConfigurationProperties Settings
        {
            get;
            private set;
        } = new VspClientConfigurationProperties();

        public bool Load()
        {
            try
            {
                string filePath = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Bin, VspPathStoreEnum.UserPath), FileName);
                // If the file is missing, nothing is read and Load still returns true, keeping the
                // current values.
                if (File.Exists(filePath))
                {
                    XElement root = XElement.Load(filePath);
                    if (root.Name != RootName) return false;

                    XElement el1 = root.Element("Settings");
                    if (el1 != null)
                    {
                        XElement el;
                        if ((el = el1.Element("DownloadFilePartSize")) != null)
                        {
                            Settings.DownloadFilePartSize.Value = long.Parse(el.Value);
                        }
                    }
                    
                    XElement el2 = root.Element("Connections");
                    if (el2 != null)
                    {
                        XAttribute attr;
                        if ((attr = el2.Attribute("LastHostName")) != null)
                        {
                            LastHostName = attr.Value;
                        }

                        // When a Connections element exists but has no AutoLogon attribute,
                        // AutoLogon is reset to false, which matches Save omitting the attribute
                        // for false. A missing LastHostName attribute leaves the current value
                        // unchanged.
                        AutoLogon = (attr = el2.Attribute("AutoLogon")) != null ? bool.Parse(attr.Value) : false;

                        // The existing connections are cleared only when the file has a
                        // Connections element. Otherwise those already in memory are kept.
                        Connections.Clear();
                        foreach (XElement itemElement in el2.Elements("Connection"))
                        {
                            VspClientConfigurationConnection connection = new VspClientConfigurationConnection();
                            // Name, Address, Port and ConnectTimeOut are required. A missing
                            // attribute or a non-numeric port makes the read throw, and Load
                            // returns false with the connections read so far still in the
                            // dictionary.
                            connection.Name = itemElement.Attribute("Name").Value;
                            connection.Address = itemElement.Attribute("Address").Value;
                            connection.Port = int.Parse(itemElement.Attribute("Port").Value);
                            connection.ConnectTimeOut = int.Parse(itemElement.Attribute("ConnectTimeOut").Value);
                            if ((attr = itemElement.Attribute("LastUserName")) != null)
                            {
                                connection.LastUserName = attr.Value;
                            }
                            XElement usersEl = itemElement.Element("Users");
                            if (usersEl != null)
                            {
                                foreach (XElement userEl in usersEl.Elements("User"))
                                {
                                    VspClientConfigurationConnectionUser user = new VspClientConfigurationConnectionUser();
                                    user.Name = userEl.Attribute("Name").Value;
                                    if (userEl.Attribute("Password") != null)
                                    {
                                        // The stored text goes through CryptHelper with true as
                                        // the second argument, while Save passes false. A missing
                                        // Password attribute yields a null password.
                                        user.Password = CryptHelper.CryptStringToStringUTF8(userEl.Attribute("Password").Value, true, true, null);
                                    }
                                    else
                                    {
                                        user.Password = null;
                                    }
                                    connection.Users.Add(user);
                                }
                            }
                            // A second connection with the same name makes Dictionary.Add throw,
                            // so Load returns false.
                            Connections.Add(connection.Name, connection);
                        }
                    }

                    XElement el3 = root.Element("Design");
                    if (el3 != null)
                    {
                        XAttribute attr;
                        // These defaults apply only when a Design element exists. Without one,
                        // Design keeps its current values.
                        Design.SkinName = (attr = el3.Attribute("SkinName")) != null ? attr.Value : "Office 2016 Colorful";
                        Design.SkinPaletteName = (attr = el3.Attribute("SkinPaletteName")) != null ? attr.Value : null;
                        Design.SkinFormTitles = (attr = el3.Attribute("SkinFormTitles")) != null ? bool.Parse(attr.Value) : true;
                    }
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
            try
            {
                XElement root = new XElement(RootName);

                XElement el1 = new XElement("Settings");
                // The part size is written only when HasDifferent reports true. If it is not
                // written, Settings is omitted entirely, and Load then leaves the value as it is.
                if (Settings.DownloadFilePartSize.HasDifferent)
                {
                    el1.Add
                    (
                        new XElement
                        (
                            "DownloadFilePartSize", 
                            Settings.DownloadFilePartSize.Value.ToString()
                        )
                    );
                }
                if (el1.HasElements)
                {
                    root.Add(el1);
                }
                
                XElement el2 = new XElement("Connections");

                if (!String.IsNullOrWhiteSpace(LastHostName))
                {
                    el2.Add(new XAttribute("LastHostName", LastHostName));
                }
                // A false AutoLogon is not written, because Load treats a missing attribute as
                // false.
                if (AutoLogon)
                {
                    el2.Add(new XAttribute("AutoLogon", AutoLogon.ToString()));
                }

                // Connections is always written, even with no attributes or children.
                root.Add(el2);

                foreach (KeyValuePair<string, VspClientConfigurationConnection> item in Connections)
                {
                    XElement itemElement = new XElement("Connection");
                    itemElement.Add(new XAttribute("Name", item.Key));
                    itemElement.Add(new XAttribute("Address", item.Value.Address));
                    itemElement.Add(new XAttribute("Port", item.Value.Port));
                    itemElement.Add(new XAttribute("ConnectTimeOut", item.Value.ConnectTimeOut));
                    
                    if(!String.IsNullOrWhiteSpace(item.Value.LastUserName))
                    {
                        itemElement.Add(new XAttribute("LastUserName", item.Value.LastUserName));
                    }

                    el2.Add(itemElement);

                    // A Users element is written for each connection even when it has no users.
                    // Load accepts an empty element and adds nobody.
                    XElement usersEl = new XElement("Users");
                    itemElement.Add(usersEl);
                    for (int i = 0; i < item.Value.Users.Count; i++)
                    {
                        XElement userEl = new XElement("User");
                        userEl.Add(new XAttribute("Name", item.Value.Users[i].Name));
                        // A null password writes no attribute, so Load reads it back as null.
                        if (item.Value.Users[i].Password != null) 
                        {
                            userEl.Add(new XAttribute("Password", CryptHelper.CryptStringToStringUTF8(item.Value.Users[i].Password, false, true, null)));
                        }
                        usersEl.Add(userEl);
                    }
                }

                XElement el3 = new XElement("Design");
                // A blank skin name is omitted, and Load then substitutes its built-in default
                // skin name.
                if(!String.IsNullOrWhiteSpace(Design.SkinName))
                {
                    el3.Add(new XAttribute("SkinName", Design.SkinName));
                }
                if(!String.IsNullOrWhiteSpace(Design.SkinPaletteName))
                {
                    el3.Add(new XAttribute("SkinPaletteName", Design.SkinPaletteName));
                }
                // Always written, so the true default in Load applies only to files written
                // elsewhere.
                el3.Add(new XAttribute("SkinFormTitles", Design.SkinFormTitles));

                root.Add(el3);

                // The write overwrites any earlier file. This method does not create the folder,
                // so any exception here, such as a missing directory, makes Save return false.
                root.Save(VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Bin, VspPathStoreEnum.UserPath), FileName));
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
