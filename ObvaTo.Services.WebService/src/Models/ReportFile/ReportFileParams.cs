/*
 * Carries a report file id, an uploaded form file and a certificate. OptOut serialization includes
 * every public member not marked for exclusion, under camelCase names.
 */
using System.Reflection;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ObvaTo.Api.Models.AsHelp;

namespace ObvaTo.Services.WebService.Models.ReportFile
{
    [JsonObject(MemberSerialization = MemberSerialization.OptOut, NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    [Obfuscation]
    public class ReportFileParams
    {
        public int Id { get; set; }

        public IFormFile FormFile { get; set; }

        public Api.Models.AsHelp.Certificate Certificate { get; set; }
    }
}
