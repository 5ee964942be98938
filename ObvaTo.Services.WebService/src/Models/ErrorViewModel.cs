/*
 * Error page model: ShowRequestId is true only when RequestId is neither null nor empty.
 */
using System.Reflection;

namespace ObvaTo.Services.WebService.Models
{
    [Obfuscation(Exclude = true)]
    public class ErrorViewModel
    {
        public string RequestId { get; set; }

        public bool ShowRequestId => !string.IsNullOrEmpty(RequestId);
    }
}
