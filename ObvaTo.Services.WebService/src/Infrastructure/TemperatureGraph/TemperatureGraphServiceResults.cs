/*
 * Two plain result carriers for the temperature graph service: each pairs a bool outcome with a
 * TemperatureGraphModelErrors object, and the recalculate variant also carries an array of
 * TemperatureGraphModelValue.
 */
using System.Reflection;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.TemperatureGraph;

namespace ObvaTo.Services.WebService.Infrastructure.TemperatureGraph
{
    [System.Reflection.Obfuscation]
    public class TemperatureGraphServiceSaveResult
    {
        public bool Result { get; set; }
        public TemperatureGraphModelErrors Errors { get; set; }
    }

    [System.Reflection.Obfuscation]
    public class TemperatureGraphServiceRecalculateResult
    {
        public bool Result { get; set; }
        public TemperatureGraphModelErrors Errors { get; set; }
        public TemperatureGraphModelValue[] Data { get; set; }
    }
}
