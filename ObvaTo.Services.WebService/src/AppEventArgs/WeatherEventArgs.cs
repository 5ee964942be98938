/*
 * Event data wrapping a JSON result, which the public setter lets handlers replace after
 * construction.
 */
using System;
using Newtonsoft.Json.Linq;

namespace ObvaTo.Services.WebService.AppEventArgs
{
    public class WeatherEventArgs : EventArgs
    {
        public JObject Result { get; set; }

        public WeatherEventArgs(JObject result)
        {
	        Result = result;
        }
    }
}
