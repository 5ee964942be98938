/*
 * Event data carrying one JSON object for a delete notification, fixed once by the constructor.
 */
using System;
using Newtonsoft.Json.Linq;

namespace ObvaTo.Services.WebService.AppEventArgs
{
    public class ObjectDeleteEventArgs : EventArgs
    {
        public JObject Json { get; private set; }

        public ObjectDeleteEventArgs(JObject json)
        {
	        Json = json;
        }
    }
}
