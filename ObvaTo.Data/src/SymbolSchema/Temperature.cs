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
        Temperature2fact,
        // Members used by other parts (appended after the existing values; no existing value changed)
        T1fact = 2,
        T2fact,
        UnDefine,
        График_Т1,
        График_Т2,
    }

    public enum TemperatureGraphParamEnum
    {
        /// <summary>
        /// Same layout: default(TemperatureGraphParamEnum) is Temperature1Set (0).
        /// </summary>
        None = -1,
        Temperature1Set,
        Temperature2Set,
        TemperatureOutside,
        // Members used by other parts (appended after the existing values; no existing value changed)
        T1 = 3,
        T2,
        Tof,
        UnDefine,
    }
}
