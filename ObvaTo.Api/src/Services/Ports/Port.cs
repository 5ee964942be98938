/*
 * Describes one selectable port. Id is set for modem and pool entries, and Number is set only for
 * serial ports from the node-based GetPorts.
 */
using Newtonsoft.Json;
using ObvaTo.Api.Services.Enums;

namespace ObvaTo.Api.Services.Ports
{
    [JsonObject(NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class Port
    {
        public int? Id { get; set; }
        public PortType Type { get; set; }
        public string Name { get; set; }
        public int? Number { get; set; }
    }
}
