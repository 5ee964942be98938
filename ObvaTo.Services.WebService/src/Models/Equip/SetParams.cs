/*
 * Filter for listing sets by name, optional set type and object name, with paging; Json.NET reads
 * and writes its properties under camelCase names.
 */
using System.Reflection;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Models.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ObvaTo.Services.WebService.Models.Equip
{
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    [Obfuscation]
    public class SetParams
    {
        public string Name { get; set; }

        public SetTypeEnum? Type { get; set; }

        public string ObjectName { get; set; }

        public PageInfo PageInfo { get; set; }
    }
}
