namespace ObvaTo.Data
{
    // Names the КМ-5-6И definition gives its fields by (ToString): the device time and the event log's row index.
    public enum MeasureParamNameEnum { Time }

    public enum EventParamNameEnum { Time }

    public enum EventIndexEnum { Index }
}
