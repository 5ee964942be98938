/*
 * Holds a plain copy of one system node: its name, internal and external addresses, service ports,
 * guid and component flags. FromDb fills it from a DbSystemNode, and ToString shows it by name in
 * lists.
 */
using System;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data.Transport
{
    /// <summary>Узел системы: адреса и порты служб (снимок DbSystemNode)</summary>
    public class SystemNodeDef
    {
        public int Id;
        public string Name;
        public string InternalAddress;
        public string ExternalAddress;
        public int ApplicationServicePort;
        public int TransportServicePort;
        public int DataServicePort;
        public int OpcServicePort;
        public int OpcServiceClientPort;
        public string Guid;
        /// <summary>
        /// Bit set read as SetupComponent flags; when it is null, HasComponents returns false for
        /// every request.
        /// </summary>
        public int? Components;

        public bool HasComponents(SetupComponent components)
        {
            // True only when every requested bit is present. With Components = 5 (bits 1 and 4),
            // asking for 1 gives true, and asking for 1|2 gives false because bit 2 is missing.
            return Components.HasValue && ((SetupComponent)Components.Value & components) == components;
        }

        public static SystemNodeDef FromDb(DbSystemNode dbSystemNode)
        {
            return new SystemNodeDef
            {
                Id = dbSystemNode.Id,
                Name = dbSystemNode.Name,
                InternalAddress = dbSystemNode.InternalAddress,
                ExternalAddress = dbSystemNode.ExternalAddress,
                ApplicationServicePort = dbSystemNode.ApplicationServicePort,
                TransportServicePort = dbSystemNode.TransportServicePort,
                DataServicePort = dbSystemNode.DataServicePort,
                OpcServicePort = dbSystemNode.OpcServicePort,
                OpcServiceClientPort = dbSystemNode.OpcServiceClientPort,
                Guid = dbSystemNode.Guid,
                Components = dbSystemNode.Components,
            };
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
