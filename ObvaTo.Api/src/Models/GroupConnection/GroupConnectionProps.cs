/*
 * Carries a connection group's settings between the web client and the connection-group type
 * classes, serialized by Newtonsoft.Json with camelCase names. One class holds the fields of every
 * group kind. A type class such as ASEV or Bars02Multiport_GPRS fills only the fields it uses, in
 * Create for a new group and in Get for a stored DbGroupConnection. Its Validate returns errors
 * keyed by the same camelCase names. Choice lists (Ports, Sips, EndPoints, LoraServers,
 * VspUsbDevices) travel next to the selected value (ComPort, Sip, EndPoint, ServerLoRa,
 * VspUsbDevice).
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;

namespace ObvaTo.Api.Models.GroupConnection
{
    /// <summary>
    /// Form data of a connection group, exchanged with the web client as JSON.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class GroupConnectionProps
    {
        /// <summary>
        /// Passed as the group's own id to the adapter uniqueness lookup in
        /// Bars02Multiport_GPRS.Validate.
        /// </summary>
        public int? Id { get; set; }
        public int SystemNodeId { get; set; }
        public string Name { get; set; }
        public ConnectionTypeEnum Type { get; set; }
        public ConnectionTypeEnum? Mode { get; set; }
        /// <summary>
        /// Bars02Multiport_GPRS.Create sets it to 30, and its Get copies it from the stored group.
        /// </summary>
        public int TimeOut { get; set; }
        public int? RxDelay { get; set; }
        public DbGroupConnectionPropertyEnum Properties { get; set; }

        public IEnumerable<Port> Ports { get; set; }
        /// <summary>
        /// The chosen entry of Ports. The type classes pick it by Name, and a null value fails
        /// their Validate with a comPort error.
        /// </summary>
        public Port ComPort { get; set; }
        public int? ComSpeed { get; set; }

        public string NetworkAddress { get; set; }
        public int? NetworkPort { get; set; }
        public int? NetworkProtocol { get; set; }

        public string Adapter { get; set; }
        public string Password { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
        public string CallText { get; set; }

        public IEnumerable<SipAccount> Sips { get; set; }
        public int? Sip { get; set; }
        public bool Redirect { get; set; }
        public IEnumerable<EndPoint> EndPoints { get; set; }
        public int? EndPoint { get; set; }

        public IEnumerable<LoraServer> LoraServers { get; set; }
        public int? ServerLoRa { get; set; }

        public List<VspUsbDeviceText> VspUsbDevices { get; set; }
        public VspUsbDeviceText VspUsbDevice { get; set; }

        /// <summary>
        /// Bars02Multiport_GPRS.Validate requires all four Internal values and reports each under
        /// its own camelCase key.
        /// </summary>
        public int? InternalComPort { get; set; }
        public int? InternalComSpeed { get; set; }
        public int? InternalParity { get; set; }
        public int? InternalStopBits { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class SipAccount
    {
        public int? Id { get; set; }
        public string Name { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class EndPoint
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public int Image { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class LoraServer
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
