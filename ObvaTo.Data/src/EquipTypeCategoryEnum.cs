/*
 * Names equipment type categories as integers, with explicit values from 3 to 46 and four trailing
 * members that number themselves after the last explicit one.
 */
namespace ObvaTo.Data
{
    /// <summary>
    /// Numbering starts at 3, so zero is not a named member, and a default-initialised value
    /// matches no category.
    /// </summary>
    public enum EquipTypeCategoryEnum
    {
        /// <summary>
        /// Each value is written out, so reordering these lines keeps every number, but a new
        /// explicit value must not reuse 47 to 50, which the implicit members below take.
        /// </summary>
        SpData3 = 3,
        Modbus = 4,
        M4Data = 5,
        M4Extended = 6,
        BitBus = 7,
        Custom = 8,
        Mirt = 9,
        Vtd_ex = 10,
        GallezaModbus = 11,
        Vtd = 12,
        WirelessMbus = 13,
        Mayak = 14,
        Vega = 15,
        UNIMEX_KPR = 16,
        Vkt = 17,
        SKU_01 = 18,
        SA94 = 19,
        MKTS = 20,
        ElsterLIS200 = 21,
        TSV = 22,
        WAKE = 23,
        SKM_2 = 24,
        Teross = 25,
        Signur = 26,
        Pulsar = 27,
        VTE = 28,
        TSSh_1M_02 = 29,
        TST_1M = 30,
        Piterflow = 31,
        SKM_2_V2 = 32,
        TSV_V2 = 33,
        TVK = 34,
        RusFlow = 35,
        MICONT_186 = 36,
        KaratModbus = 37,
        STREAMLUX = 38,
        Esco_Terra_M = 39,
        Esco_R = 40,
        PulsarIoT = 41,
        VoStok = 42,
        SevenKT = 43,
        SVTU_10_Mx = 44,
        TeploModbus = 45,
        SetModbus = 46,

        #region categories used by other parts that the catalogue does not register
        /// <summary>
        /// These members have no values of their own, so they continue from SetModbus = 46:
        /// GasCorrector is 47, GasMeter 48, HeatMeter 49, UniModbus 50.
        /// </summary>
        GasCorrector, GasMeter, HeatMeter, UniModbus
        #endregion
    }
}
