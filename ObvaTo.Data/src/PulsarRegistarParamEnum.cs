/*
 * Labels PulsarRegistar pulse and analog channels by code.
 */
using System.ComponentModel;

namespace ObvaTo.Data
{
  public enum PulsarRegistarParamEnum
  {
    [Description("Импульс по каналу 1")]Pulse_1 = 1,
    [Description("Импульс по каналу 2")]Pulse_2 = 2,
    [Description("Импульс по каналу 3")]Pulse_3 = 3,
    /// <summary>
    /// This member shares 3 with Pulse_3, so ToString on 3 returns only one of the two names.
    /// </summary>
    [Description("Аналоговый канал 3")]Channel_3 = 3,
    [Description("Аналоговый канал 4")]Channel_4 = 4,
  }
}
