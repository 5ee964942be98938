/*
 * Territory model that is either built empty or copied from a DbTemperatureOutside row. That
 * constructor copies Id, Name and CalculateValue and leaves TemperatureOutsideValues null for the
 * caller to fill.
 */
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services.WebService.Models.Territory
{
    public class Territory
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public double? CalculateValue { get; set; }

        public TemperatureOutsideValue[] TemperatureOutsideValues { get; set; }

        public Territory()
        {
        }
        public Territory(DbTemperatureOutside dbObj)
        {
            Id = dbObj.Id;
            Name = dbObj.Name;
            CalculateValue = dbObj.CalculateValue;
        }
    }
}
