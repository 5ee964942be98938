/*
 * Validates one field group of an object import specification. Its key field, and every field
 * listed in its map, must be among the given field names. Checks stop at the first failure with a
 * single message. The map is keyed by arbitrary JSON values, and each key appears in error
 * messages through string interpolation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ObvaTo.External
{
    public class ObjectFieldGroupImportSpecification
    {
        [JsonProperty("key")]
        public string KeyField { get; set; }

        [JsonProperty("map")]
        public Dictionary<object, string[]> FieldMap { get; set; }

        public bool Validate(HashSet<string> fields, out string error)
        {
            error = "";

            if (String.IsNullOrWhiteSpace(this.KeyField))
            {
                error = "Свойство \"key\" не может быть пустым или null";
                return false;
            }

            // The owning specification supplies fields as the names defined in its own "fields"
            // array.
            if (!fields.Contains(KeyField))
            {
                error = $"Значение поля \"key\" (\"{KeyField}\") не найдено в списке разрешенных полей";
                return false;
            }

            if (this.FieldMap == null)
            {
                error = "Свойство \"map\" не может быть null";
                return false;
            }

            foreach (var entry in FieldMap)
            {
                foreach (var field in entry.Value)
                {
                    if (!fields.Contains(field))
                    {
                        error = $"map[\"{entry.Key}\"]: неизвестное поле \"{field}\"";
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
