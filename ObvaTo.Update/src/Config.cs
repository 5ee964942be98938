/*
 * Keeps the saved database connection profiles and the name of the last used connection in an XML
 * file next to the running program. Load clears the list and rebuilds it from the file, and Save
 * writes the whole list back. The passwords of SQL authentication profiles go through CryptHelper
 * on both paths. Load and Save both catch every exception, so neither ever throws to its caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;

namespace ObvaTo.Update
{
    public class Config
    {
        /// <summary>
        /// The constructor creates this list, and the setter is private, so one list instance lasts
        /// for the object's whole life and Load refills it in place.
        /// </summary>
        List<ConnectionInfo> connections = null;
        string lastConnection = null;
        public List<ConnectionInfo> Connections
        {
            get { return connections; }
            private set { connections = value; }
        }

        public string LastConnection
        {
            get { return lastConnection; }
            set { lastConnection = value; }
        }
        public string FileName
        {
            // Swaps the extension of the process path, for example "C:\app\Update.exe" becomes
            // "C:\app\Update.xml".
            get { return Path.ChangeExtension(VspGlobal.GetCurrentProcessFullPath(), "xml"); }
        }

        public Config()
        {
            Connections = new List<ConnectionInfo>();
        }

        void ClearConnections()
        {
            Connections.Clear();
        }
        void LoadDefault()
        {
        }

        public void Load()
        {
            try
            {
                // Clearing first means a missing or broken file leaves no profiles from an earlier
                // load; if the root is not "config", the list stays empty and LastConnection keeps
                // its old value.
                ClearConnections();
                XElement xml = XElement.Load(FileName);
                if(xml.Name != "config") return;
                if(xml.Element("LastConnection") != null)
                {
                    LastConnection = xml.Element("LastConnection").Value;
                }
                else LastConnection = "";
                XElement cons = xml.Element("Connections");
                if(cons != null)
                {
                    List<XElement> xconns = cons.Elements("Connection").ToList();
                    for (int i = 0; i < xconns.Count; i++)
                    {
                        ConnectionInfo ci = new ConnectionInfo();
                        // Name, ServerName, DBName and SQLAuth must be present on every
                        // Connection, or the access throws; connections already added before that
                        // stay in the list.
                        ci.Name = xconns[i].Attribute("Name").Value;
                        ci.ServerName = xconns[i].Attribute("ServerName").Value;
                        ci.DBName = xconns[i].Attribute("DBName").Value;
                        ci.SQLAuth = bool.Parse(xconns[i].Attribute("SQLAuth").Value);
                        // UserName and Password are read only for SQL authentication, and
                        // otherwise stay null.
                        if (ci.SQLAuth)
                        {
                            ci.UserName = xconns[i].Attribute("UserName").Value;
                            // Saved through CryptHelper; a value that does not decrypt is a profile
                            // saved with the password as plain text, and is taken as it is.
                            ci.Password = CryptHelper.CryptStringToStringUTF8(xconns[i].Attribute("Password").Value, true, true) ?? xconns[i].Attribute("Password").Value;
                        }
                        Connections.Add(ci);
                    }
                }
            }
            catch
            {
                // Reached on a missing file, bad XML, a missing attribute or an SQLAuth value
                // bool.Parse rejects.
                LoadDefault();
            }
        }

        public void Save()
        {
            try
            {
                XElement xml = new XElement("config");
                XElement conns = new XElement("Connections");
                xml.Add(conns);
                // Element order does not matter, since Load finds both elements by name.
                xml.Add(new XElement("LastConnection", LastConnection));
                for (int i = 0; i < Connections.Count; i++)
                {
                    XElement xconn = new XElement("Connection");
                    xconn.Add(new XAttribute("Name", Connections[i].Name));
                    xconn.Add(new XAttribute("ServerName", Connections[i].ServerName));
                    xconn.Add(new XAttribute("DBName", Connections[i].DBName));
                    // The bool is written as "true" or "false", which bool.Parse reads back.
                    xconn.Add(new XAttribute("SQLAuth", Connections[i].SQLAuth));
                    if (Connections[i].SQLAuth)
                    {
                        xconn.Add(new XAttribute("UserName", Connections[i].UserName));
                        xconn.Add(new XAttribute("Password", CryptHelper.CryptStringToStringUTF8(Connections[i].Password)));
                    }
                    conns.Add(xconn);
                }
                xml.Save(FileName);
            }
            catch
            {

            }
        }
    }
}
