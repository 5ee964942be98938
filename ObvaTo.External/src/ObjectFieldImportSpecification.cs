/*
 * Describes how one field of an imported object gets its value. Validation checks that its method
 * is a supported name and that a tag is given. "get" is the only supported method, and it is also
 * the default when "method" is absent from the JSON.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using ObvaTo.Data.Validation;

namespace ObvaTo.External
{
    public class ObjectFieldImportSpecification : ISimpleValidator
    {
        public const string Get = "get";

        public static readonly string[] Methods = new string[] { Get };

        [JsonProperty("name")]
        public string Name { get; set; } = null;

        [JsonProperty("method")]
        public string Method { get; set; } = Get;

        [JsonProperty("tag")]
        public string Tag { get; set; } = null;

        [JsonProperty("arguments")]
        public object[] Arguments { get; set; }

        public bool Validate(out string error)
        {
            error = string.Empty;

            // An explicit JSON null or "" for "method" replaces the default and fails here.
            if (String.IsNullOrEmpty(Method))
            {
                error = "Свойство \"method\" не может быть null";
                return false;
            }

            // The membership test is case-sensitive, so "Get" is rejected.
            if (!Methods.Contains(Method))
            {
                var list = string.Join(", ", Methods.Select(p => "\"" + p + "\""));

                error = $"Свойство \"parser\" содержит недопустимое значение '{Method}'. Допустимые значения: [{list}]";
                return false;
            }

            if (String.IsNullOrEmpty(Tag))
            {
                error = "Свойство \"tag\" не может быть null или пустой строкой";
                return false;
            }

            return true;
        }
    }
}
