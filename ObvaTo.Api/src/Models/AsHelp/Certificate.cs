/*
 * Holds certificate details serialized with camel-case JSON names; IsLocal starts as true unless a
 * caller or deserialization sets it otherwise.
 */
using Newtonsoft.Json;
using System;

namespace ObvaTo.Api.Models.AsHelp
{
    [JsonObject(NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class Certificate
    {
        public string Subject { get; set; }
        public string Issuer { get; set; }
        public DateTime ValidTo { get; set; }
        public string Thumbprint { get; set; }
        public string Password { get; set; }
        public bool IsLocal { get; set; } = true;
    }
}
