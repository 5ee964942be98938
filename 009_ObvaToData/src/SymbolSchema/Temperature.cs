namespace ObvaTo.Data.SymbolSchema
{
    public enum TemperatureParamEnum
    {
        /// <summary>
        /// None = -1 moves the real members to 0 and 1, so default(TemperatureParamEnum) is
        /// Temperature1fact, not None.
        /// </summary>
        None = -1,
        Temperature1fact,
        Temperature2fact
    }

    public enum TemperatureGraphParamEnum
    {
        /// <summary>
        /// Same layout: default(TemperatureGraphParamEnum) is Temperature1Set (0).
        /// </summary>
        None = -1,
        Temperature1Set,
        Temperature2Set,
        TemperatureOutside
    }
}
