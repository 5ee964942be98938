/*
 * Holds modem failover settings for a system node under the "Modem" scope: whether to move on to
 * the next modem when a CSD call gets no carrier, and a count kept alongside that flag. FromDb and
 * FromScope build the object and then call the inherited Load. BaseSmsProperties is a plain holder
 * of a port name and speed, with no storage logic here.
 */
using System.Collections.Generic;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class SystemNodePropertiesModem : SystemNodePropertiesScope
    {
        public const string Prefix = "Modem";

        /// <summary>
        /// The defaults (true and 1) stay in effect when a stored value is missing or does not
        /// parse.
        /// </summary>
        public bool NextModemOnNoCarrierCsd { get; set; } = true;
        public uint CountNextModemOnNoCarrierCsd { get; set; } = 1;

        public SystemNodePropertiesModem(DbSystemNode systemNode)
            : base(systemNode, Prefix, true)
        {

        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            if (properties.TryGetValue("Modem.NextModemOnNoCarrierCsd", out var p1) && bool.TryParse(p1, out var p11)) NextModemOnNoCarrierCsd = p11;
            if (properties.TryGetValue("Modem.CountNextModemOnNoCarrierCsd", out var p2) && uint.TryParse(p2, out var p21)) CountNextModemOnNoCarrierCsd = p21;
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // The dictionary is cleared first, so exactly these two keys are returned, as text
            // such as "True" and "1". bool.TryParse and uint.TryParse read these back in OnLoad.
            properties.Clear();

            properties["Modem.NextModemOnNoCarrierCsd"] = NextModemOnNoCarrierCsd.ToString();
            properties["Modem.CountNextModemOnNoCarrierCsd"] = CountNextModemOnNoCarrierCsd.ToString();
            return true;
        }

        public static SystemNodePropertiesModem FromDb(Session session, DbSystemNode systemNode)
        {
            var p = new SystemNodePropertiesModem(systemNode);
            p.Load(session);
            return p;
        }

        public static SystemNodePropertiesModem FromScope(SystemNodePropertiesScope systemNodePropertiesScope)
        {
            var p = new SystemNodePropertiesModem(systemNodePropertiesScope.SystemNode);
            p.Load(systemNodePropertiesScope);
            return p;
        }
    }

    public class BaseSmsProperties
    {
        public string PortName { get; set; }
        public int PortSpeed { get; set; }
    }
}
