/*
 * Carries one SIP account's settings between three forms: attributes on a SipAccount XML element,
 * a DbSipAccount row, and this object. The password is the only field that is transformed along
 * the way. ToXml and ToDb pass it through CryptHelper.CryptStringToStringUTF8 with false, and
 * FromXml and FromDb pass it back with true. As a result the XML and the row hold the same stored
 * form, while this object holds the other form. RowVersion only flows inward, from XML or from the
 * row, and ToDb never writes Id or RowVersion.
 */
using System;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace ObvaTo.Data
{
    // Информация об учетной записи SIP в представлении для сериализации
    public class SipAccountDef
    {
        public int Id;

        public string Name;
        public string RegistrarServer;
        public string ProxyServer;
        public string StunServer;
        public string Domain;
        public string UserName;
        public string AuthenticationName;
        public string Password;
        /// <summary>
        /// These defaults apply to a new object and survive FromXml whenever the matching attribute
        /// is absent, because FromXml assigns only the attributes it finds.
        /// </summary>
        public int CountThread = 1;
        public int Protocol = 1;
        public int Expires = 180; // 180  секунд
        /// <summary>
        /// Only FromXml and FromDb set this value, so a freshly constructed object reports 0, and
        /// ToXml writes "0" for it.
        /// </summary>
        public int RowVersion { get; private set; }

        // Преобразует SipAccountDef в XML
        public XElement ToXml()
        {
            XElement xObject = null;
            xObject = new XElement(XName.Get("SipAccount")); // Создание объекта XElement

            // Id and the four numeric fields are always written. String fields are skipped when
            // they are null, so FromXml leaves them null on the way back.
            xObject.Add(new XAttribute(XName.Get("Id"), Id.ToString()));

            if (Name != null)
                xObject.Add(new XAttribute(XName.Get("Name"), this.Name));
            if (RegistrarServer != null)
                xObject.Add(new XAttribute(XName.Get("RegistrarServer"), this.RegistrarServer));
            if (ProxyServer != null)
                xObject.Add(new XAttribute(XName.Get("ProxyServer"), this.ProxyServer));
            // The attribute is spelled STUNServer, unlike the field name, and FromXml reads that
            // same spelling.
            if (StunServer != null)
                xObject.Add(new XAttribute(XName.Get("STUNServer"), this.StunServer));
            if (Domain != null)
                xObject.Add(new XAttribute(XName.Get("Domain"), this.Domain));
            if (UserName != null)
                xObject.Add(new XAttribute(XName.Get("UserName"), this.UserName));
            if (AuthenticationName != null)
                xObject.Add(new XAttribute(XName.Get("AuthenticationName"), this.AuthenticationName));
            // Only a null password is skipped. An empty or whitespace password still goes through
            // CryptHelper and is written, whereas ToDb stores null for those.
            if (Password != null)
                xObject.Add(new XAttribute(XName.Get("Password"), CryptHelper.CryptStringToStringUTF8(this.Password, false)));
            xObject.Add(new XAttribute(XName.Get("CountThread"), CountThread.ToString()));
            xObject.Add(new XAttribute(XName.Get("Protocol"), Protocol.ToString()));
            xObject.Add(new XAttribute(XName.Get("Expires"), Expires.ToString()));
            xObject.Add(new XAttribute(XName.Get("RowVersion"), RowVersion.ToString()));

            return xObject;
        }

        // Создает объект SipAccountDef и инициализирет из XML
        public static SipAccountDef FromXml(XElement xObject)
        {
            // A wrong root name throws, with that name as the message, before any field is read.
            if (xObject.Name != XName.Get("SipAccount"))
            {
                throw new ArgumentException(xObject.Name.LocalName);
            }
            var obj = new SipAccountDef();
            XAttribute xAttr = null;

            // Each numeric attribute goes through int.Parse, so a value that is present but not a
            // number throws FormatException instead of keeping the default.
            if ((xAttr = xObject.Attribute(XName.Get("Id"))) != null)
                obj.Id = int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute(XName.Get("Name"))) != null)
                obj.Name = xAttr.Value;
            if ((xAttr = xObject.Attribute(XName.Get("RegistrarServer"))) != null)
                obj.RegistrarServer = xAttr.Value;
            if ((xAttr = xObject.Attribute(XName.Get("ProxyServer"))) != null)
                obj.ProxyServer = xAttr.Value;
            if ((xAttr = xObject.Attribute(XName.Get("STUNServer"))) != null)
                obj.StunServer = xAttr.Value;
            if ((xAttr = xObject.Attribute(XName.Get("Domain"))) != null)
                obj.Domain = xAttr.Value;
            if ((xAttr = xObject.Attribute(XName.Get("UserName"))) != null)
                obj.UserName = xAttr.Value;
            if ((xAttr = xObject.Attribute(XName.Get("AuthenticationName"))) != null)
                obj.AuthenticationName = xAttr.Value;
            if ((xAttr = xObject.Attribute(XName.Get("Password"))) != null)
                obj.Password = CryptHelper.CryptStringToStringUTF8(xAttr.Value, true);
            if ((xAttr = xObject.Attribute(XName.Get("CountThread"))) != null)
                obj.CountThread = int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute(XName.Get("Protocol"))) != null)
                obj.Protocol = int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute(XName.Get("Expires"))) != null)
                obj.Expires = int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute(XName.Get("RowVersion"))) != null)
                obj.RowVersion = int.Parse(xAttr.Value);
            return obj;
        }

        public static SipAccountDef FromDb(ObvaTo.Data.SpDef.DbSipAccount dbSipAccount)
        {
            // A null row yields a null result instead of throwing.
            if (dbSipAccount == null)
                return null;
            var def = new SipAccountDef();
            def.Id = dbSipAccount.Id;
            def.Name = dbSipAccount.Name;
            def.RegistrarServer = dbSipAccount.RegistrarServer;
            def.ProxyServer = dbSipAccount.ProxyServer;
            def.StunServer = dbSipAccount.StunServer;
            def.Domain = dbSipAccount.Domain;
            def.UserName = dbSipAccount.UserName;
            def.AuthenticationName = dbSipAccount.AuthenticationName;
            // A stored password that is empty or only whitespace becomes null and is never passed
            // to CryptHelper.
            if (StringHelper.IsNullOrWhiteSpace(dbSipAccount.Password))
            {
                def.Password = null;
            }
            else
            {
                def.Password = CryptHelper.CryptStringToStringUTF8(dbSipAccount.Password, true); // раскриптовать
            }
            def.CountThread = dbSipAccount.CountThread;
            def.Protocol = dbSipAccount.Protocol;
            def.Expires = dbSipAccount.Expires;
            // RowVersion is obtained through VspDataHelper.GetRowVersion rather than a plain
            // column copy, and ToXml later writes it out.
            def.RowVersion = VspDataHelper.GetRowVersion(dbSipAccount);
            return def;
        }

        /// <summary>
        /// Copies the editable fields onto an existing row and leaves Id and RowVersion unchanged
        /// on it. A null row throws NullReferenceException at the first assignment.
        /// </summary>
        public void ToDb(ObvaTo.Data.SpDef.DbSipAccount dbSipAccount)
        {
            dbSipAccount.Name = Name;
            dbSipAccount.RegistrarServer = RegistrarServer;
            dbSipAccount.ProxyServer = ProxyServer;
            dbSipAccount.StunServer = StunServer;
            dbSipAccount.Domain = Domain;
            dbSipAccount.UserName = UserName;
            dbSipAccount.AuthenticationName = AuthenticationName;
            // This follows the same whitespace rule as FromDb, so an empty password in this object
            // clears the stored one.
            if (StringHelper.IsNullOrWhiteSpace(Password))
            {
                dbSipAccount.Password = null;
            }
            else
            {
                dbSipAccount.Password = CryptHelper.CryptStringToStringUTF8(Password, false); // закриптовать
            }
            dbSipAccount.CountThread = CountThread;
            dbSipAccount.Protocol = Protocol;
            dbSipAccount.Expires = Expires;
        }
    }
}
