/*
 * Settings of one system node as exchanged by the web service: a name, an internal address, four
 * service ports, and collections of the SIP account, modem, pool, redirect endpoint and LoRa
 * server types kept in the same namespace. It also holds two redirect strings, an array of
 * keep-alive groups and modem-switching options. ConnectionKeepAliveGroup pairs a group kind from
 * the data layer's enum with an integer value.
 */
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Services.WebService.Models.SystemNode
{
    [System.Reflection.Obfuscation]
    public class ConnectionKeepAliveGroup
    {
        public ConnectionKeepAliveGroupEnum Group { get; set; }

        public int Value { get; set; }
    }

    [System.Reflection.Obfuscation]
    public class SystemNode
    {
        /// <summary>
        /// Unlike the nullable Ids of the nested item types, the node's Id is a plain int, so it
        /// reads as zero when a payload omits it.
        /// </summary>
        public int Id { get; set; }

        public string Name { get; set; }

        public string InternalAddress { get; set; }

        public int ApplicationServicePort { get; set; }
        public int DataServicePort { get; set; }
        public int TransportServicePort { get; set; }
        public int ExtensionServicePort { get; set; }

        public IEnumerable<SipAccount> SipAccounts { get; set; }
        public IEnumerable<Modem> Modems { get; set; }
        public IEnumerable<Pool> Pools { get; set; }
        public IEnumerable<RedirectEndpoint> RedirectEndPoints { get; set; }
        public IEnumerable<LoRaServer> LoraServers { get; set; }

        public string RedirectKnown { get; set; }

        public string RedirectUnknown { get; set; }

        public ConnectionKeepAliveGroup[] Groups { get; set; }

        public bool NextModemOnNoCarrierCsd { get; set; }

        public bool CountNextModemOnNoCarrierCsd { get; set; }

        public int LimitTransitions { get; set; }
    }
}
