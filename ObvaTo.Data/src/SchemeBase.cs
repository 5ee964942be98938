/*
 * A span whose end may be null, and a point whose latitude and longitude may each be null.
 */
using System;

namespace ObvaTo.Data
{
    public interface ISimpleTimeInterval
    {
        DateTime PeriodStart { get; set; }
        DateTime? PeriodEnd { get; set; }
    }

    public interface ICoordObject
    {
        double? Latitude { get; set; }
        double? Longitude { get; set; }
    }

}
