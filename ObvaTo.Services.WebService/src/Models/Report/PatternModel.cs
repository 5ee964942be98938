/*
 * Describes one report page in camelCase JSON: its name, the archive types of its data source, and
 * the sources available for the chosen object. ReportModel builds these.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using ObvaTo.Data;


namespace ObvaTo.Services.WebService.Models.Report
{
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    [System.Reflection.Obfuscation(Exclude = false)]
    internal class PatternModel
    {
        public string Name { get; set; }

        public List<ArchiveTypeEnum> ArchiveTypes { get; set; }

        public List<ReportDataSourceEnum> Sources { get; set; }
    }
}
