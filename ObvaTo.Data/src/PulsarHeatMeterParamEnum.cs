/*
 * Labels a Pulsar heat meter's readings by fixed integer codes, each with a short
 * DescriptionAttribute label. The codes have gaps (1, 2, 5, 6, 9 and 15–19 have no member), so
 * casting one of those ints gives an unnamed value.
 */
using System.ComponentModel;

namespace ObvaTo.Data
{
  public enum PulsarHeatMeterParamEnum
  {
    [Description("T1")]Temprature_1 = 3,
    [Description("T2")]Temprature_2 = 4,
    [Description("Qобщ")]CommonEnergy = 7,
    [Description("V1")]Volume_1 = 8,
    [Description("Имп_вход_1")]Pulse_1 = 10,
    [Description("Имп_вход_2")]Pulse_2 = 11,
    [Description("Имп_вход_3")]Pulse_3 = 12,
    [Description("Имп_вход_4")]Pulse_4 = 13,
    [Description("Объём потерянной воды")]ConsumedVolume = 14,
    /// <summary>
    /// Tнорм, НС and the pulse inputs have different numbers here than in
    /// PulsarHeatMeterStandartParamEnum (20 against 7, 29 against 8, 10–13 against 9–12), so these
    /// members cannot be cast from one enum to the other.
    /// </summary>
    [Description("Tнорм")]WorkTime = 20,
    [Description("Qотопл")]HeatingEnergy = 21,
    [Description("P1")]Pressure_1 = 22,
    [Description("P2")]Pressure_2 = 23,
    [Description("M1")]Weight_1 = 24,
    [Description("M2")]Weight_2 = 25,
    [Description("Mпотер")]ConsumedWeight = 26,
    [Description("V2")]Volume_2 = 27,
    [Description("Qпотер")]ConsumedEnergy = 28,
    [Description("НС")]ErrorFlags = 29,
    [Description("Vреверс")]ReverseVolume = 30,
    [Description("Mреверс")]ReverseWeight = 31,
    [Description("Уровень ультразвука")]UltrasoundLevel = 32
  }
}
