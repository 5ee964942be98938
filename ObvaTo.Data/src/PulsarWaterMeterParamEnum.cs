/*
 * Labels Pulsar water meter readings by code. Codes 3–6 have no member, and neither does 0, so
 * default(PulsarWaterMeterParamEnum) is an unnamed value.
 */
using System.ComponentModel;

namespace ObvaTo.Data
{
  public enum PulsarWaterMeterParamEnum
  {
    [Description("Объем")]Volume = 1,
    [Description("Объем реверсивный")]Volume_reverse = 2,
    [Description("Tнорм")]WorkTime = 7,
    [Description("НС")]ErrorFlags = 8,
    [Description("Имп_вход_1")]Pulse_1 = 9,
    [Description("Имп_вход_2")]Pulse_2 = 10,
    [Description("Имп_вход_3")]Pulse_3 = 11,
    [Description("Имп_вход_4")]Pulse_4 = 12
  }
}
