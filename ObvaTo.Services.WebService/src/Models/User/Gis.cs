/*
 * Plain data holder pairing an integer map value with a string connection value.
 */
using System.Reflection;

namespace ObvaTo.Services.WebService.Models.User
{
    [Obfuscation(Exclude = true)]
    public class Gis
    {
        public int Map { get; set; }

        public string Connection { get; set; }
    }
}
