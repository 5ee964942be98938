using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Enums;

namespace ObvaTo.Api.Services.Models
{
    /// <summary>
    /// Result of an operation for the user: title, text, kind, the error text, the user and the data of the answer.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class Result
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public ResultType Type { get; set; }
        public string Error { get; set; }
        public string User { get; set; }
        public JObject Data { get; set; }
    }

    /// <summary>
    /// Message sent to the web client (SignalR); Data holds the action and its values.
    /// </summary>
    public class Message
    {
        public JObject Data { get; set; }
    }
}
