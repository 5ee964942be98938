/*
 * Base view model for pages that share the layout. It carries the server settings and a weather
 * string.
 */
using ObvaTo.Services.WebService.Models.UI;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Data;
using System.Reflection;

namespace ObvaTo.Services.WebService.Models
{
    [Obfuscation(Exclude = true)]
    public class LayoutModel
    {
        public ServerSettings ServerSettings { get; set; }

        public string Weather { get; set; }
    }
}
