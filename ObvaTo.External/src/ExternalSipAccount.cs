/*
 * Holds the settings of a SIP account on a system node and moves them between a database row, XML
 * attributes and the SipAccountDef used elsewhere. The password passes through CryptHelper at each
 * boundary. XML stores the helper's output, and both reading from XML and loading from the
 * database pass the value through the helper with a true flag, so the property holds the same form
 * whichever source filled it.
 */
namespace ObvaTo.External
{
    using System;
    using System.Xml.Linq;
    using ObvaTo.Data;
    using ObvaTo.Data.SpDef;
    using ObvaTo.Services;

    [VspContentIdent("SipAccount")]
    public class ExternalSipAccount : ExternalDataObject
    {
        public int Id { get; internal set; }
        public ExternalSystemNode SystemNode { get; set; }

        public string Name { get; set; }

        public string RegistrarServer { get; set; }

        public string StunServer { get; set; }

        public string Domain { get; set; }

        public string UserName { get; set; }

        public string AuthenticationName { get; set; }

        public string Password { get; set; }

        public int CountThread { get; set; }

        public int Protocol { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Id", Id.ToString()));
            // SystemNode is dereferenced without a check, so it must be set before writing.
            xObject.Add(new XAttribute("SystemNodeId", SystemNode.Id.ToString()));

            if (Name != null) { xObject.Add(new XAttribute("Name", Name)); }
            if (RegistrarServer != null) { xObject.Add(new XAttribute("RegistrarServer", RegistrarServer)); }
            if (StunServer != null) { xObject.Add(new XAttribute("StunServer", StunServer)); }
            if (Domain != null) { xObject.Add(new XAttribute("Domain", Domain)); }
            if (UserName != null) { xObject.Add(new XAttribute("UserName", UserName)); }
            if (AuthenticationName != null) { xObject.Add(new XAttribute("AuthenticationName", AuthenticationName)); }
            // The attribute holds CryptHelper's result for the password, not the property text
            // itself.
            if (Password != null) { xObject.Add(new XAttribute("Password", CryptHelper.CryptStringToStringUTF8(Password))); }
            // Zero counts and protocols are left out; a fresh object's default of 0 then gives the
            // same value back on read.
            if (CountThread != 0) { xObject.Add(new XAttribute("CountThread", CountThread)); }
            if (Protocol != 0) { xObject.Add(new XAttribute("Protocol", Protocol)); }
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttr;

            if ((xAttr = xObject.Attribute("Id")) != null) { Id = int.Parse(xAttr.Value); }
            // Every attribute is optional here; a missing one keeps the property's current value.
            if ((xAttr = xObject.Attribute("SystemNodeId")) != null) { SystemNode = Data.SystemNodes[int.Parse(xAttr.Value)]; }
            if ((xAttr = xObject.Attribute("Name")) != null) { Name = xAttr.Value; }
            if ((xAttr = xObject.Attribute("RegistrarServer")) != null) { RegistrarServer = xAttr.Value; }
            if ((xAttr = xObject.Attribute("StunServer")) != null) { StunServer = xAttr.Value; }
            if ((xAttr = xObject.Attribute("Domain")) != null) { Domain = xAttr.Value; }
            if ((xAttr = xObject.Attribute("UserName")) != null) { UserName = xAttr.Value; }
            if ((xAttr = xObject.Attribute("AuthenticationName")) != null) { AuthenticationName = xAttr.Value; }
            // The stored text goes through the same helper with true, the counterpart of the
            // single-argument call in OnToXml.
            if ((xAttr = xObject.Attribute("Password")) != null) { Password = CryptHelper.CryptStringToStringUTF8(xAttr.Value, true); }
            if ((xAttr = xObject.Attribute("CountThread")) != null) { CountThread = int.Parse(xAttr.Value); }
            if ((xAttr = xObject.Attribute("Protocol")) != null) { Protocol = int.Parse(xAttr.Value); }
        }

        protected override void OnFromObject(object obj, params object[] caches)
        {
            var dbSipAccount = (DbSipAccount)obj;

            Id = dbSipAccount.Id;
            SystemNode = (ExternalSystemNode)Data.UpdateObject(dbSipAccount.SystemNodeId);
            Name = dbSipAccount.Name;
            RegistrarServer = dbSipAccount.RegistrarServer;
            StunServer = dbSipAccount.StunServer;
            Domain = dbSipAccount.Domain;
            UserName = dbSipAccount.UserName;
            AuthenticationName = dbSipAccount.AuthenticationName;
            // A null or blank database password becomes null, which OnToXml then omits; any other
            // value gets the same helper call as the XML reader.
            Password = StringHelper.IsNullOrWhiteSpace(dbSipAccount.Password) ? null : CryptHelper.CryptStringToStringUTF8(dbSipAccount.Password, true);
            CountThread = dbSipAccount.CountThread;
            Protocol = dbSipAccount.Protocol;
        }

        /// <summary>
        /// The password is passed on in the form the property holds, and SystemNode is not part of
        /// the definition.
        /// </summary>
        internal SipAccountDef ToSipAccountDef() => new SipAccountDef()
        {
            Id = Id,
            Name = Name,
            RegistrarServer = RegistrarServer,
            StunServer = StunServer,
            Domain = Domain,
            UserName = UserName,
            AuthenticationName = AuthenticationName,
            Password = Password,
            CountThread = CountThread,
            Protocol = Protocol,
        };
    }
}
