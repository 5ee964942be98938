/*
 * Models one channel of a scheme: the channel key gives its type, system and direction, and the
 * parent scheme gives its full name and position. The parameters a channel can measure are chosen
 * by channel type in OnFillSchemeParams. The base container calls that method lazily on the first
 * read of SchemeParams, after the constructor has set Key. MeasureType then folds the measure
 * types of those parameters together, and CompareTo defers ordering to the shared
 * SchemeChannelComparer.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
  public class SchemeChannelInfo : SchemeParamСontainer, System.IComparable
  {
    public int? Id { get; set; }

    public SchemeInfo Parent { get; private set; }

    public SchemeChannelKey Key { get; private set; }

    public bool IsIn { get; set; }

    public bool IsOut { get; set; }

    /// <summary>
    /// Bitwise OR of every parameter's measure type; for an ES_Phase channel all five parameters
    /// are added as Current, so the result is Current. Reading this triggers the lazy parameter
    /// fill. The count check returns None for a channel type with no parameters, since Aggregate
    /// without a seed throws on an empty sequence.
    /// </summary>
    public MeasureTypeEnum MeasureType
    {
      get
      {
        if (SchemeParams.Count > 0)
          return SchemeParams.Values.Select(it => it.MeasureType).Aggregate((it1, it2) => it1 | it2);
        else
          return MeasureTypeEnum.None;
      }
    }

    public SchemeSystemTypeEnum SystemType
    {
      get
      {
        return Key.SystemType;
      }
    }

    public SchemeChannelDirectionEnum Direction
    {
      get
      {
        return Key.Direction;
      }
    }

    public SchemeChannelInfo(SchemeInfo parent, SchemeChannelKey key)
    {
      this.Parent = parent;
      this.Key = key;
    }

    public override string GetName()
    {
      return Key.ToString();
    }

    /// <summary>
    /// Joins the parent's full name, a dot and the key text.
    /// </summary>
    public override string GetFullName()
    {
      return Parent.GetFullName() + "." + GetName();
    }

    /// <summary>
    /// The postfix is this channel's index in the parent's channel list, so it shifts when channels
    /// earlier in that list are added or removed.
    /// </summary>
    public override string GetPosfix()
    {
      return Parent.Channels.IndexOf(this).ToString();
    }

    public override string ToString()
    {
      return GetFullName();
    }

    /// <summary>
    /// Null, or any object whose runtime type is not exactly this type (subclasses included), sorts
    /// as less than this one; matching objects are ordered by SchemeChannelComparer.Value.
    /// </summary>
    public int CompareTo(object obj)
    {
      if (obj == null || obj.GetType() != GetType())
      {
        return -1;
      }
      return SchemeChannelComparer.Value.Compare(this, (SchemeChannelInfo)obj);
    }

    /// <summary>
    /// Registers parameters by channel type. Each AddParam call without a measure type uses
    /// MeasureTypeEnum.All and visible true, and a repeated parameter type would replace the
    /// earlier entry. Channel types not listed in any case add nothing, leaving SchemeParams empty
    /// and MeasureType None.
    /// </summary>
    protected override void OnFillSchemeParams(Dictionary<CommonParamEnum, SchemeParamInfo> tempSchemeParams)
    {
      switch (Key.ChannelType)
      {
        // Outside and inside air channels share temperature plus working and idle time.
        case SchemeChannelTypeEnum.Air_outside:
        case SchemeChannelTypeEnum.Air_inside:
          AddParam(tempSchemeParams, CommonParamEnum.Temperature);
          AddParam(tempSchemeParams, CommonParamEnum.TimeWorkChannel);
          AddParam(tempSchemeParams, CommonParamEnum.TimeIdleChannel);
          return;

        // Tariff channels take active and reactive energy, their direct and reverse splits, and
        // four numbered reactive parameters, all with the All measure type.
        case SchemeChannelTypeEnum.ES_Tarif:
          AddParam(tempSchemeParams, CommonParamEnum.ElectricEnergyActive);
          AddParam(tempSchemeParams, CommonParamEnum.ElectricEnergyReactive);
          AddParam(tempSchemeParams, CommonParamEnum.ElectricEnergyActiveDirect);
          AddParam(tempSchemeParams, CommonParamEnum.ElectricEnergyActiveReverse);
          AddParam(tempSchemeParams, CommonParamEnum.ElectricEnergyReactiveDirect);
          AddParam(tempSchemeParams, CommonParamEnum.ElectricEnergyReactiveReverse);
          AddParam(tempSchemeParams, CommonParamEnum.ElectricEnergyReactive1);
          AddParam(tempSchemeParams, CommonParamEnum.ElectricEnergyReactive2);
          AddParam(tempSchemeParams, CommonParamEnum.ElectricEnergyReactive3);
          AddParam(tempSchemeParams, CommonParamEnum.ElectricEnergyReactive4);
          return;

        // Phase channels are the only ones here whose parameters are added with the Current
        // measure type instead of All.
        case SchemeChannelTypeEnum.ES_Phase:
          AddParam(tempSchemeParams, CommonParamEnum.ElectricAmperage, MeasureTypeEnum.Current);
          AddParam(tempSchemeParams, CommonParamEnum.ElectricPowerFull, MeasureTypeEnum.Current);
          AddParam(tempSchemeParams, CommonParamEnum.ElectricPowerActive, MeasureTypeEnum.Current);
          AddParam(tempSchemeParams, CommonParamEnum.ElectricPowerReactive, MeasureTypeEnum.Current);
          AddParam(tempSchemeParams, CommonParamEnum.ElectricVoltage, MeasureTypeEnum.Current);
          return;

        // GS channels carry both the work and the standard volumes, each with direct and reverse
        // splits, together with the matching Expense parameters, weight, pressure and temperature.
        case SchemeChannelTypeEnum.GS:
          AddParam(tempSchemeParams, CommonParamEnum.Pressure);
          AddParam(tempSchemeParams, CommonParamEnum.SpecificVolumeThermalEnergy);
          AddParam(tempSchemeParams, CommonParamEnum.Temperature);
          AddParam(tempSchemeParams, CommonParamEnum.VolumeStandart);
          AddParam(tempSchemeParams, CommonParamEnum.VolumeStandartDirect);
          AddParam(tempSchemeParams, CommonParamEnum.VolumeStandartReverse);
          AddParam(tempSchemeParams, CommonParamEnum.VolumeWork);
          AddParam(tempSchemeParams, CommonParamEnum.VolumeWorkDirect);
          AddParam(tempSchemeParams, CommonParamEnum.VolumeWorkReverse);
          AddParam(tempSchemeParams, CommonParamEnum.Weight);
          AddParam(tempSchemeParams, CommonParamEnum.ExpenseWeight);
          AddParam(tempSchemeParams, CommonParamEnum.ExpenseVolumeWork);
          AddParam(tempSchemeParams, CommonParamEnum.ExpenseVolumeStandart);
          AddParam(tempSchemeParams, CommonParamEnum.TimeWorkChannel);
          AddParam(tempSchemeParams, CommonParamEnum.TimeIdleChannel);
          return;

        // These ten channel types share one list: pressure and temperature with their averages,
        // thermal energy, volume, weight, the Expense parameters, and working and idle time.
        case SchemeChannelTypeEnum.PS:
        case SchemeChannelTypeEnum.Refill:
        case SchemeChannelTypeEnum.SO_in:
        case SchemeChannelTypeEnum.SO_out:
        case SchemeChannelTypeEnum.GVS_in:
        case SchemeChannelTypeEnum.GVS_out:
        case SchemeChannelTypeEnum.Condensat:
        case SchemeChannelTypeEnum.SN_in:
        case SchemeChannelTypeEnum.SN_out:
        case SchemeChannelTypeEnum.SO_out_rev:
          AddParam(tempSchemeParams, CommonParamEnum.Pressure);
          AddParam(tempSchemeParams, CommonParamEnum.PressureAverage);
          AddParam(tempSchemeParams, CommonParamEnum.Temperature);
          AddParam(tempSchemeParams, CommonParamEnum.TemperatureAverage);
          AddParam(tempSchemeParams, CommonParamEnum.ThermalEnergy);
          AddParam(tempSchemeParams, CommonParamEnum.Volume);
          AddParam(tempSchemeParams, CommonParamEnum.Weight);
          AddParam(tempSchemeParams, CommonParamEnum.ExpenseWeight);
          AddParam(tempSchemeParams, CommonParamEnum.ExpenseVolume);
          AddParam(tempSchemeParams, CommonParamEnum.TimeWorkChannel);
          AddParam(tempSchemeParams, CommonParamEnum.TimeIdleChannel);
          return;

        // HVS channels add pressure limits, direct and reverse volumes and Expense parameters.
        // They also carry the four limit-time parameters and idle time for sensor link and sensor
        // failure.
        case SchemeChannelTypeEnum.HVS:
          AddParam(tempSchemeParams, CommonParamEnum.Temperature);
          AddParam(tempSchemeParams, CommonParamEnum.Pressure);
          AddParam(tempSchemeParams, CommonParamEnum.PressureMin);
          AddParam(tempSchemeParams, CommonParamEnum.PressureMax);
          AddParam(tempSchemeParams, CommonParamEnum.Weight);
          AddParam(tempSchemeParams, CommonParamEnum.Volume);
          AddParam(tempSchemeParams, CommonParamEnum.VolumeReverse);
          AddParam(tempSchemeParams, CommonParamEnum.VolumeDirect);
          AddParam(tempSchemeParams, CommonParamEnum.ExpenseWeight);
          AddParam(tempSchemeParams, CommonParamEnum.ExpenseVolume);
          AddParam(tempSchemeParams, CommonParamEnum.ExpenseVolumeDirect);
          AddParam(tempSchemeParams, CommonParamEnum.ExpenseVolumeReverse);
          AddParam(tempSchemeParams, CommonParamEnum.TimeWorkChannel);
          AddParam(tempSchemeParams, CommonParamEnum.TimeIdleChannel);
          AddParam(tempSchemeParams, CommonParamEnum.TimeGLessGminChannel);
          AddParam(tempSchemeParams, CommonParamEnum.TimeGMoreGmaxChannel);
          AddParam(tempSchemeParams, CommonParamEnum.TimePLessPminChannel);
          AddParam(tempSchemeParams, CommonParamEnum.TimePMorePmaxChannel);
          AddParam(tempSchemeParams, CommonParamEnum.TimeIdleSensorNotLinkChannel);
          AddParam(tempSchemeParams, CommonParamEnum.TimeIdleSensorFailureChannel);
          return;

        // Level channels carry the level value with its minimum and maximum plus working and idle
        // time.
        case SchemeChannelTypeEnum.Level:
          AddParam(tempSchemeParams, CommonParamEnum.Level);
          AddParam(tempSchemeParams, CommonParamEnum.LevelMin);
          AddParam(tempSchemeParams, CommonParamEnum.LevelMax);
          AddParam(tempSchemeParams, CommonParamEnum.TimeWorkChannel);
          AddParam(tempSchemeParams, CommonParamEnum.TimeIdleChannel);
          return;

        case SchemeChannelTypeEnum.MS:
          AddParam(tempSchemeParams, CommonParamEnum.Temperature);
          AddParam(tempSchemeParams, CommonParamEnum.Volume);
          AddParam(tempSchemeParams, CommonParamEnum.TimeWorkChannel);
          AddParam(tempSchemeParams, CommonParamEnum.TimeIdleChannel);
          return;

        // Pressure channels have no working or idle time parameters, unlike most other types here.
        case SchemeChannelTypeEnum.Pressure:
          AddParam(tempSchemeParams, CommonParamEnum.Pressure);
          AddParam(tempSchemeParams, CommonParamEnum.PressureMin);
          AddParam(tempSchemeParams, CommonParamEnum.PressureMax);
          return;

        // STV channels combine volume and Expense parameters, including their minimum and maximum,
        // with level parameters.
        case SchemeChannelTypeEnum.STV:
          AddParam(tempSchemeParams, CommonParamEnum.Volume);
          AddParam(tempSchemeParams, CommonParamEnum.VolumeReverse);
          AddParam(tempSchemeParams, CommonParamEnum.VolumeDirect);
          AddParam(tempSchemeParams, CommonParamEnum.ExpenseVolume);
          AddParam(tempSchemeParams, CommonParamEnum.ExpenseVolumeMin);
          AddParam(tempSchemeParams, CommonParamEnum.ExpenseVolumeMax);
          AddParam(tempSchemeParams, CommonParamEnum.ExpenseVolumeDirect);
          AddParam(tempSchemeParams, CommonParamEnum.ExpenseVolumeReverse);
          AddParam(tempSchemeParams, CommonParamEnum.Level);
          AddParam(tempSchemeParams, CommonParamEnum.LevelMin);
          AddParam(tempSchemeParams, CommonParamEnum.LevelMax);
          AddParam(tempSchemeParams, CommonParamEnum.TimeWorkChannel);
          AddParam(tempSchemeParams, CommonParamEnum.TimeIdleChannel);
          return;
      }
    }
  }
}
