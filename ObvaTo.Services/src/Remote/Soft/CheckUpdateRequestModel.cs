using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ObvaTo.Services.Remote.Soft
{
    /// <summary>
    /// JSON body of the update check. VersionConverter writes the Version fields as strings such as
    /// "5.0.1", and a null version as null.
    /// </summary>
    public class CheckUpdateRequestModel
    {
        public string ProductName { get; set; }
        public string ProductBranchName { get; set; }
        [JsonConverter(typeof(Newtonsoft.Json.Converters.VersionConverter))]
        public Version ProductVersion { get; set; }
        public PlatformTypeEnum ProductPlatform { get; set; }
        public string Locale { get; set; }
        public int AvailabilityLevel { get; set; }
        public int? Components { get; set; }
        public List<string> Options { get; set; }
        public OsTypeEnum OsType { get; set; }
        [JsonConverter(typeof(Newtonsoft.Json.Converters.VersionConverter))]
        public Version OsVersion { get; set; }
        public string OsVersionString { get; set; }
        public PlatformTypeEnum OsPlatform { get; set; }
    }
}
