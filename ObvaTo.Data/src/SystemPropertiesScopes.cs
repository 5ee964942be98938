/*
 * Three small system property scopes, each mapping a few fixed keys to typed values: the root
 * certificate node number, the season auto-set configuration stored as JSON, and the SMS read port
 * settings. Each OnSave clears the dictionary before writing, and each FromDb builds a fresh scope
 * and loads it from the session.
 */
using System.Collections.Generic;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    public class SystemPropertiesRootCertificateServer : SystemPropertiesScope
    {
        new public const string Prefix = "RootCertificateServer";

        /// <summary>
        /// Default node 1 is kept when the key is absent; a non-numeric stored value makes
        /// int.Parse throw.
        /// </summary>
        public int RootCertificateSystemNode { get; set; } = 1;

        public SystemPropertiesRootCertificateServer() : base(Prefix, true)
        {
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            if (properties.TryGetValue("RootCertificateServer.RootCertificateSystemNode", out var property))
                RootCertificateSystemNode = int.Parse(property);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            properties.Clear();

            properties["RootCertificateServer.RootCertificateSystemNode"] = RootCertificateSystemNode.ToString();

            return true;
        }

        public static SystemPropertiesRootCertificateServer FromDb(Session session)
        {
            var scope = new SystemPropertiesRootCertificateServer();
            scope.Load(session);
            return scope;
        }
    }

    public class SystemPropertiesSeasonAutoSet : SystemPropertiesScope
    {
        public SystemPropertiesSeasonAutoSet() : base("Analysis.SeasonAutoSet", true) { }

        public SeasonAutoSet Value { get; set; }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // An absent or blank value yields a new SeasonAutoSet, so Value is reassigned on every
            // load rather than keeping an earlier object.
            if (properties.TryGetValue("Analysis.SeasonAutoSet", out var value) && !string.IsNullOrWhiteSpace(value))
                Value = SeasonAutoSet.FromJson(value);
            else
                Value = new SeasonAutoSet();
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            properties.Clear();
            properties["Analysis.SeasonAutoSet"] = Value.ToJson();
            return true;
        }

        public static SystemPropertiesSeasonAutoSet FromDb(Session session)
        {
            var scope = new SystemPropertiesSeasonAutoSet();
            scope.Load(session);
            return scope;
        }
    }

    public class SystemPropertiesSmsAssvRead : SystemPropertiesScope
    {
        new public const string Prefix = "SmsAssvRead";
        /// <summary>
        /// SmsAssvProperties reads and writes its entries under this prefix, giving keys such as
        /// SmsAssvRead.Sms.PortName.
        /// </summary>
        public const string SmsPrefix = Prefix + ".Sms";

        /// <summary>
        /// A public field that OnLoad fills in place rather than replacing.
        /// </summary>
        public SmsAssvProperties Sms = new SmsAssvProperties();

        public SystemPropertiesSmsAssvRead() : base(Prefix, true)
        {
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            Sms.Load(SmsPrefix, properties);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            properties.Clear();

            Sms.Save(SmsPrefix, properties);

            return true;
        }

        public static SystemPropertiesSmsAssvRead FromDb(Session session)
        {
            var scope = new SystemPropertiesSmsAssvRead();
            scope.Load(session);
            return scope;
        }
    }
}
