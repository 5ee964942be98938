/*
 * Immutable record of four float limits and a measure unit name, filled once by its internal
 * constructor and then read only through readonly fields.
 */
namespace ObvaTo.Data
{
    class GallezaRTChannel
    {
        internal GallezaRTChannel(float fmin, float fmax, float pmin, float pmax, string measureUnitName)
        {
            Fmin = fmin;
            Fmax = fmax;
            Pmin = pmin;
            Pmax = pmax;
            MeasureUnitName = measureUnitName;
        }

        internal readonly float Fmin;
        internal readonly float Fmax;
        internal readonly float Pmin;
        internal readonly float Pmax;
        internal readonly string MeasureUnitName;
    }
}
