/*
 * Extends ReportParams with a single settable Certificate property of the AsHelp Certificate
 * model.
 */
using ObvaTo.Api.Models.AsHelp;

namespace ObvaTo.Services.WebService.Models.Report
{
    [System.Reflection.Obfuscation(Exclude = false)]
    public class SignCertParams : ReportParams
    {
        public Api.Models.AsHelp.Certificate Certificate { get; set; }
    }
}
