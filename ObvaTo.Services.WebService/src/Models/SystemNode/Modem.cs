/*
 * Settings for one modem: a name, a COM port number, speeds kept as a single string, an init
 * string, a disabled flag and an optional CBST speed value, with an explicit JSON name.
 */
using Newtonsoft.Json;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Services.WebService.Models.SystemNode
{
    [System.Reflection.Obfuscation]
    public class Modem
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public int ComPort { get; set; }
        public string ComSpeeds { get; set; }
        public string ModemInitString { get; set; }
        public bool IsDisabled { get; set; }

        [JsonProperty("CBSTSpeed")]
        public int? CBSTSpeed { get; set; }
    }
}
