/*
 * Holds one editable row of a temperature graph, validated by data annotations, and the matching
 * error shape sent back, both using short lowercase JSON keys. A TemperatureGraphModelValue is
 * bound from JSON or copied from a database row through FromDb. TemperatureGraphModelErrors keeps
 * messages for graph-level fields plus per-row messages in Values. HasAnyError tells whether any
 * of them was filled.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services.WebService.Models.TemperatureGraph
{
    public class TemperatureGraphModelValue
    {
        /// <summary>
        /// Nullable, so an absent value fails Required instead of quietly becoming 0. Range then
        /// accepts -60 through 10, and the message's {1} and {2} are filled with that minimum and
        /// maximum.
        /// </summary>
        [Required(ErrorMessage = "Это поле не может быть пустым")]
        [Range(-60d, 10d, ErrorMessage = "Значение должно быть между {1} и {2}")]
        [JsonProperty("tnv")]
        public double? Tnv { get; set; }

        /// <summary>
        /// Same pattern with bounds 25 through 150, so 24.9 or 150.1 is rejected while 25 and 150
        /// pass.
        /// </summary>
        [Required(ErrorMessage = "Это поле не может быть пустым")]
        [Range(25d, 150d, ErrorMessage = "Значение должно быть между {1} и {2}")]
        [JsonProperty("t1")]
        public double? T1 { get; set; }

        /// <summary>
        /// Bounds here are 22 through 105.
        /// </summary>
        [Required(ErrorMessage = "Это поле не может быть пустым")]
        [Range(22d, 105d, ErrorMessage = "Значение должно быть между {1} и {2}")]
        [JsonProperty("t2")]
        public double? T2 { get; set; }

        public TemperatureGraphModelValue() { }

        public TemperatureGraphModelValue(double tnv, double t1, double t2)
        {
            Tnv = tnv;
            T1 = t1;
            T2 = t2;
        }

        /// <summary>
        /// Copies the three stored readings into a new model through the three-argument
        /// constructor.
        /// </summary>
        public static TemperatureGraphModelValue FromDb(DbTemperatureGraphValue dbTemperatureGraphValue)
        {
            return new TemperatureGraphModelValue(dbTemperatureGraphValue.Tnv, dbTemperatureGraphValue.T1, dbTemperatureGraphValue.T2);
        }
    }

    public class TemperatureGraphModelErrors
    {
        /// <summary>
        /// Starts as an empty dictionary, so HasAnyError can read Count on a fresh instance. Each
        /// integer key maps to the field messages of one row.
        /// </summary>
        [JsonProperty("values")]
        public Dictionary<int, TemperatureGraphModelValueError> Values { get; private set; } = new Dictionary<int, TemperatureGraphModelValueError>();

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("tnv")]
        public string Tnv { get; set; }

        [JsonProperty("t1")]
        public string T1 { get; set; }

        [JsonProperty("t2")]
        public string T2 { get; set; }

        [JsonProperty("t1min")]
        public string T1min { get; set; }

        [JsonProperty("t1max")]
        public string T1max { get; set; }

        /// <summary>
        /// Returns true on the first non-empty message string or when any row error exists. A null
        /// or empty string counts as no error, and the order of the checks changes nothing but
        /// which one ends the scan.
        /// </summary>
        public bool HasAnyError()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                return true;
            }
            if (!string.IsNullOrEmpty(Tnv))
            {
                return true;
            }
            if (!string.IsNullOrEmpty(T1))
            {
                return true;
            }
            if (!string.IsNullOrEmpty(T2))
            {
                return true;
            }
            if (!string.IsNullOrEmpty(T1max))
            {
                return true;
            }
            if (!string.IsNullOrEmpty(T1min))
            {
                return true;
            }
            if (Values.Count > 0)
            {
                return true;
            }

            return false;
        }
    }

    public class TemperatureGraphModelValueError
    {
        [JsonProperty("tnv")]
        public string Tnv { get; set; }

        [JsonProperty("t1")]
        public string T1 { get; set; }

        [JsonProperty("t2")]
        public string T2 { get; set; }
    }
}
