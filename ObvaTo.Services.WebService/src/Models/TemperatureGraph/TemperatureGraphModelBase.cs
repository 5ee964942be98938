/*
 * Holds the input temperatures of a temperature graph with their allowed ranges, checks how they
 * relate, and turns them into a computed table of rows. Recalculate runs the virtual Validate, so
 * a derived model also applies its own checks there, and only then passes the values, widened to
 * decimal, to the data layer's calculation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Newtonsoft.Json;
using ObvaTo.Data;
using DevExpress.Xpo;

namespace ObvaTo.Services.WebService.Models.TemperatureGraph
{
    [System.Reflection.Obfuscation]
    public class TemperatureGraphModelBase
    {
        /// <summary>
        /// Required and Range apply only where data-annotation validation runs; Validate and
        /// Recalculate below do not check them.
        /// </summary>
        [JsonProperty("tnv")]
        [Required(ErrorMessage = "Это поле не может быть пустым")]
        [Range(-60, 10, ErrorMessage = "Значение должно быть между {1} и {2}")]
        public int? Tnv { get; set; }

        [JsonProperty("t1")]
        [Required(ErrorMessage = "Это поле не может быть пустым")]
        [Range(50, 150, ErrorMessage = "Значение должно быть между {1} и {2}")]
        public int? T1 { get; set; }

        [JsonProperty("t2")]
        [Required(ErrorMessage = "Это поле не может быть пустым")]
        [Range(30, 150, ErrorMessage = "Значение должно быть между {1} и {2}")]
        public int? T2 { get; set; }

        [JsonProperty("t1min")]
        [Range(25, 150, ErrorMessage = "Значение должно быть между {1} и {2}")]
        public int? T1min { get; set; }

        [JsonProperty("t1max")]
        [Range(25, 150, ErrorMessage = "Значение должно быть между {1} и {2}")]
        public int? T1max { get; set; }

        #region Internals
        /// <summary>
        /// Adds an error when T1 is not above T2 (T1 70 with T2 70 fails) and when T1max is not
        /// above T1min; each check is skipped if either value is missing.
        /// </summary>
        protected virtual void Validate(TemperatureGraphModelErrors errors)
        {
            if (T1 <= T2 && T1 != null && T2 != null)
            {
                errors.T1 = "Расчетная температура воды подающего трубопровода должна быть больше обратного.";
            }

            if (T1max != null && T1min != null && T1max <= T1min)
            {
                errors.T1max = "Максимальная температура воды подающего трубопровода должна быть больше минимальной.";
            }
        }

        /// <summary>
        /// On failure returns false with the errors and an empty array, so data is never null for
        /// callers; on success fills data with the computed rows.
        /// </summary>
        internal bool Recalculate(UnitOfWork session, out TemperatureGraphModelErrors errors,
            out TemperatureGraphModelValue[] data)
        {
            errors = new TemperatureGraphModelErrors();
            data = Array.Empty<TemperatureGraphModelValue>();

            Validate(errors);

            if (errors.HasAnyError())
            {
                return false;
            }

            // Tnv, T1 and T2 must be set, as Value throws on null; the two limits stay nullable
            // and are passed on as they are.
            decimal tnv = Tnv.Value;
            decimal t1 = T1.Value;
            decimal t2 = T2.Value;
            decimal? t1max = T1max;
            decimal? t1min = T1min;
            
            // Each computed item becomes a model row holding its Tnv, T1 and T2.
            data = ObvaTo.Data.TemperatureGraph.CalculateTemperatureGraphValues(tnv, t1, t2, t1max, t1min)
                .Select(
                    i => new TemperatureGraphModelValue(i.Tnv, i.T1, i.T2)
                    )
                .ToArray();


            return true;
        }
        #endregion
    }
}
