/*
 * Labels a Pulsar heat meter's readings by the codes 1 to 14, each with a DescriptionAttribute
 * label. Volume, Volume_reverse, WorkTime, ErrorFlags and the four pulse inputs have the same
 * numbers as in PulsarWaterMeterParamEnum, so a cast carries them across.
 */
using System.ComponentModel;

namespace ObvaTo.Data
{
  public enum PulsarHeatMeterStandartParamEnum
  {
    [Description("Объем прямой")]Volume = 1,
    [Description("Объем реверсивный")]Volume_reverse = 2,
    [Description("Температура подачи")]Temprature = 3,
    [Description("Температура обратки")]Temprature_reverse = 4,
    [Description("Энергия, тепло")]Energy_heat = 5,
    [Description("Энергия, холод")]Energy_cold = 6,
    [Description("Tнорм")]WorkTime = 7,
    [Description("НС")]ErrorFlags = 8,
    [Description("Имп_вход_1")]Pulse_1 = 9,
    [Description("Имп_вход_2")]Pulse_2 = 10,
    [Description("Имп_вход_3")]Pulse_3 = 11,
    [Description("Имп_вход_4")]Pulse_4 = 12,
    [Description("Давление подачи")]Pressure= 13,
    [Description("Давление обратки")]Pressure_reverse = 14
  }
}
