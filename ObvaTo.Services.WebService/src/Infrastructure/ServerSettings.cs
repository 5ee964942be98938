/*
 * Loads settings.json from the application's base directory once, at construction, and exposes its
 * values as read-only properties. Each property looks up its value in the parsed JSON on every
 * access, either at the top level or inside the header, colors or coords section.
 */
using Newtonsoft.Json.Linq;
using System.IO;

namespace ObvaTo.Services.WebService.Infrastructure
{
    public class ServerSettings
    {
        private const string Colors = "colors";
        private const string Header = "header";
        private const string Coords = "coords";
        private const string Weather = "weather";

        private JObject Settings { get; }

        internal ServerSettings()
        {
            var fileInfo = new FileInfo(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "settings.json"));
            // The file is read only here, so later edits to it are not seen by this instance.
            Settings = JObject.Parse(System.IO.File.ReadAllText(fileInfo.FullName));
        }

        public string Title => Settings.Value<string>("title");

        public string FavIconPath => Settings.Value<string>("icon");

        public string LogoPath => Settings[Header].Value<string>("image");

        public string LogoLink => Settings[Header].Value<string>("link");

        public string FillColor => Settings[Colors].Value<string>("fill");

        public string Color => Settings[Colors].Value<string>("text");

        /// <summary>
        /// Coordinates come back as text, with no numeric parsing.
        /// </summary>
        public string Latitude => Settings[Coords].Value<string>("latitude");

        public string Longitude => Settings[Coords].Value<string>("longitude");

        /// <summary>
        /// The null-conditional makes a missing timeout key yield null rather than a number.
        /// </summary>
        public int? Timeout => Settings["timeout"]?.Value<int>();

        public string WeatherQuery => null;
    }
}
