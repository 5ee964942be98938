/*
 * One row of a multi-key lookup table: the ordered key values and the value they map to.
 */
using Newtonsoft.Json;

namespace ObvaTo.External {
    public class MultiTagMappingDataItem {
        [JsonProperty("k")]
        public string[] Keys {
            get;
            set;
        }
        [JsonProperty("v")]
        public object Value {
            get;
            set;
        }
    }
}
