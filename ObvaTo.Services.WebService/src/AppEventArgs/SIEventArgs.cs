/*
 * Event data wrapping a single JSON object, which can be set only through the constructor.
 */
using System;
using Newtonsoft.Json.Linq;

namespace ObvaTo.Services.WebService.AppEventArgs
{
    public class SIEventArgs : EventArgs
    {
        public JObject Json { get; private set; }

        public SIEventArgs(JObject json)
        {
	        Json = json;
        }
    }
}
