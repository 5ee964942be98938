/*
 * Holds report form settings: an optional id and object id, a report number, a pattern string, a
 * source number and winter, summer and landscape flags.
 */
using System.Reflection;

namespace ObvaTo.Services.WebService.Models.FormReport
{
    [Obfuscation]
    public class FormReport
    {
        public int? Id { get; set; }

        public int? ObjectId { get; set; }

        public int Report { get; set; }

        public string Pattern { get; set; }

        public int Source { get; set; }

        public bool Winter { get; set; }

        public bool Summer { get; set; }

        public bool Landscape { get; set; }
    }
}
