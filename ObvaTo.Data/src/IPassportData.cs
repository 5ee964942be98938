/*
 * Exposes five DataTable properties without setters, so callers work on the tables an implementer
 * supplies.
 */
using DevExpress.Data;
using System.Data;

namespace ObvaTo.Data
{
    public interface IPassportData
    {
        DataTable Settings { get; }
        DataTable CustomProperty { get; }
        DataTable Sensor { get; }
        DataTable SensorList { get; }
        DataTable TemperatureGraph { get; }
    }
}
