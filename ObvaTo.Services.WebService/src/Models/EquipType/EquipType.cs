/*
 * Describes an equipment type with an integer Interval, flags for temperature, pressure, volume
 * and weight, and its list of modifications. Each Modification carries a name, a system flag, and
 * nullable technical figures, so a missing figure stays null instead of turning into zero.
 */
using System.Collections.Generic;
using System.Reflection;

namespace ObvaTo.Services.WebService.Models.EquipType
{
    [Obfuscation]
    public class EquipType
    {
        public int? Id { get; set; }

        public string Name { get; set; }

        public int Interval { get; set; }

        public bool IsTemperature { get; set; }

        public bool IsPressure { get; set; }

        public bool IsVolume { get; set; }

        public bool IsWeight { get; set; }

        public IEnumerable<Modification> Modifications { get; set; }
    }

    [Obfuscation]
    public class Modification
    {
        public int? Id { get; set; }

        public string Name { get; set; }

        public bool IsSystem { get; set; }

        public double? Diameter { get; set; }

        public string AccuracyClass { get; set; }

        public double? Accuracy { get; set; }

        /// <summary>
        /// Tmin/Tmax, Pmin/Pmax, Gvmin/Gvmax and Gmmin/Gmmax form min/max pairs; nothing in this
        /// class checks that a min does not exceed its max.
        /// </summary>
        public double? Tmin { get; set; }

        public double? Tmax { get; set; }

        public double? Pmin { get; set; }

        public double? Pmax { get; set; }

        public double? Gvmin { get; set; }

        public double? Gvmax { get; set; }

        public double? Gmmin { get; set; }

        public double? Gmmax { get; set; }
    }
}
