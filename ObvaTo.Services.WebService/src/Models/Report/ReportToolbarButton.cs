/*
 * Describes one toolbar button in camelCase JSON: its Name, its Event string, its Title, its Class
 * and whether it is visible.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ObvaTo.Services.WebService.Models.Report
{
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    [System.Reflection.Obfuscation(Exclude = false)]
    public class ReportToolbarButton
    {
        public string Name { get; set; }
        public string Event { get; set; }
        public string Title { get; set; }
        public string Class { get; set; }
        public bool Visible { get; set; }
    }
    
}
