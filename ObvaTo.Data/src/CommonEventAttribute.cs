/*
 * Attribute carrying an event's name, group, source, measured parameter, out-of-range kind, parent
 * type and sensor type.
 */
namespace ObvaTo.Data;

public class CommonEventAttribute : Attribute
{
    public string? Name;
    public CommonEventGroupTypeEnum Group;
    public CommonEventSourceTypeEnum Source;
    public CommonEventMeasureParamTypeEnum MeasureParam;
    public CommonEventOutOfRangeTypeEnum Out;
    public CommonEventTypeEnum Parent;
    public SensorTypeEnum Sensor;
}
