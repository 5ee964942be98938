/*
 * Generic pair of a previous value and a current value, serialised by Json.NET under the short
 * names "old" and "new".
 */
using Newtonsoft.Json;

namespace ObvaTo.Data
{
    public class OldNewState<T>
    {
        [JsonProperty("old")]
        public T OldValue { get; set; }
        [JsonProperty("new")]
        public T NewValue { get; set; }

        public OldNewState()
        {
        }

        public OldNewState(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
