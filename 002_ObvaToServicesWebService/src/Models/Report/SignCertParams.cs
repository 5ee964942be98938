using ObvaTo.Api.Models.AsHelp;

namespace ObvaTo.Services.WebService.Models.Report
{
    [System.Reflection.Obfuscation(Exclude = false)]
    public class SignCertParams : ReportParams
    {
        public Certificate Certificate { get; set; }
    }
}
