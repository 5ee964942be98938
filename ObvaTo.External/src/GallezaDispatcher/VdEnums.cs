using ObvaTo.Data;

namespace ObvaTo.External.GallezaDispatcher
{
    // The codes of the Galleza Dispatcher database (IDMeasureChannel, IDCommonField,
    // IDControlParam) exist nowhere in the repository. ConvertSchemeChannelFromVdToSp4 casts a
    // channel without its own case by value to SchemeChannelTypeEnum, so the channels and common
    // fields that have a namesake in SP4 carry the namesake's value; the others take free values.

    /// <summary>Measure channel of a Galleza Dispatcher scheme.</summary>
    public enum VdMeasureChannelEnum
    {
        Condensat = SchemeChannelTypeEnum.Condensat,
        GS = SchemeChannelTypeEnum.GS,
        GVS_in = SchemeChannelTypeEnum.GVS_in,
        GVS_out = SchemeChannelTypeEnum.GVS_out,
        HVS = SchemeChannelTypeEnum.HVS,
        Level = SchemeChannelTypeEnum.Level,
        PS = SchemeChannelTypeEnum.PS,
        Podpitka = SchemeChannelTypeEnum.Podpitka,
        SN_in = SchemeChannelTypeEnum.SN_in,
        SN_out = SchemeChannelTypeEnum.SN_out,
        SO_in = SchemeChannelTypeEnum.SO_in,
        SO_out = SchemeChannelTypeEnum.SO_out,
        TS_in = SchemeChannelTypeEnum.TS_in,
        TS_out = SchemeChannelTypeEnum.TS_out,
        GVS_contr_in = 10001,
        ES_0,
        ES_1_30,
        ES_2_30,
        ES_F1,
        ES_F2,
        ES_F3,
        MBUS_GVS,
        MBUS_SO,
    }

    /// <summary>Common field (parameter) of a Galleza Dispatcher scheme.</summary>
    public enum VdCommonFieldEnum
    {
        ElectricEnergyActiveDirect = CommonParamEnum.ElectricEnergyActiveDirect,
        ElectricEnergyActiveReverse = CommonParamEnum.ElectricEnergyActiveReverse,
        ElectricEnergyReactiveDirect = CommonParamEnum.ElectricEnergyReactiveDirect,
        ElectricEnergyReactiveReverse = CommonParamEnum.ElectricEnergyReactiveReverse,
        ExpenseVolume = CommonParamEnum.ExpenseVolume,
        ExpenseVolumeAverage = CommonParamEnum.ExpenseVolumeAverage,
        Level = CommonParamEnum.Level,
        SpecificVolumeThermalEnergy = CommonParamEnum.SpecificVolumeThermalEnergy,
        StatusWord = CommonParamEnum.StatusWord,
        StatusWordGVS = CommonParamEnum.StatusWordGVS,
        StatusWordSO = CommonParamEnum.StatusWordSO,
        ThermalEnergyAtSensorFailureGVS = CommonParamEnum.ThermalEnergyAtSensorFailureGVS,
        ThermalEnergyAtSensorFailureSO = CommonParamEnum.ThermalEnergyAtSensorFailureSO,
        TimeGLessGminHVS = CommonParamEnum.TimeGLessGminHVS,
        TimeGMoreGmaxHVS = CommonParamEnum.TimeGMoreGmaxHVS,
        TimeIdle = CommonParamEnum.TimeIdle,
        TimeIdlePowerLack = CommonParamEnum.TimeIdlePowerLack,
        TimeIdleSensorFailureGVS = CommonParamEnum.TimeIdleSensorFailureGVS,
        TimeIdleSensorFailureSO = CommonParamEnum.TimeIdleSensorFailureSO,
        TimeIdleSensorNotLink = CommonParamEnum.TimeIdleSensorNotLink,
        TimeNS = CommonParamEnum.TimeNS,
        TimeNormal = CommonParamEnum.TimeNormal,
        TimePLessPminHVS = CommonParamEnum.TimePLessPminHVS,
        TimePMorePmaxHVS = CommonParamEnum.TimePMorePmaxHVS,
        TimeWork = CommonParamEnum.TimeWork,
        VolumeAtLeak = CommonParamEnum.VolumeAtLeak,
        WeightAtLeak = CommonParamEnum.WeightAtLeak,
        ExpenseWeightAverage = 10001,
        TimeExpenseVolumeReverseMoreDirect,
        TimeIdleSensorFailureTS,
        VolumeGasStandart,
        VolumeGasWork,
    }

    /// <summary>Controlled parameter (system type) of a Galleza Dispatcher scheme.</summary>
    public enum VdControlParamEnum
    {
        ES = 1, GS, GVS, HVS, MS, PS, SO, SO_GVS, SV, TS, VO, LEVEL, PODPITKA, PRESSURE, TEMPERATURE,
    }
}
