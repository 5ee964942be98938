/*
 * Holds one constant from the specification: a tag and the value written under that tag into every
 * parsed row. Validate rejects an empty tag or a null value.
 */
using Newtonsoft.Json;
using ObvaTo.Data.Validation;

namespace ObvaTo.External {
    public class ConstantDefinitionSpecification : ISimpleValidator {
        [JsonProperty("tag")] public string Tag { get; set; }

        [JsonProperty("value")] public object Value { get; set; }

        public bool Validate(out string error) {
            error = string.Empty;
            if (string.IsNullOrEmpty(Tag)) {
                error = $"Свойство \"tag\" не может быть null или пустой строкой";
                return false;
            }

            if (Value == null) {
                error = $"Свойство \"value\" не может быть null";
                return false;
            }

            return true;
        }
    }
}
