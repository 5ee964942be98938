/*
 * Defines bit flags for common system events in bits 0–14, each a distinct power of two that
 * combines with others by bitwise OR. Bits 0–5 are the digital input signals DIN1, DIN2 and
 * DINA–DIND, followed by the season bits and then sensor and total-value conditions.
 */
using System;
using System.ComponentModel;

namespace ObvaTo.Drivers
{
    [Flags]
    public enum Vkt9CommonSystemEventsEnum
    {
        [Description("Сигнал на входе DIN1")] Din1 = 0x00000001,

        [Description("Сигнал на входе DIN2")] Din2 = 0x00000002,

        [Description("Сигнал на входе DINA")] DinA = 0x00000004,

        [Description("Сигнал на входе DINB")] DinB = 0x00000008,

        [Description("Сигнал на входе DINC")] DinC = 0x00000010,

        [Description("Сигнал на входе DIND")] DinD = 0x00000020,

        /// <summary>
        /// Summer and Winter are separate bits, so nothing in the type stops a value from having
        /// both set or neither set.
        /// </summary>
        [Description("Летний период")] Summer = 0x00000040,

        [Description("Зимний период")] Winter = 0x00000080,

        [Description("Отказ tхв")] Error8 = 0x00000100,

        [Description("Отказ Pхв")] Error9 = 0x00000200,

        [Description("Отказ tвозд")] ReverseFlow = 0x00000400,

        [Description("tхв > tвп или tхв < tнп")] DirectFlow2 = 0x00000800,

        [Description("Pхв>Pвп или Pхв<Pнп")] ReverseFlow2 = 0x00001000,

        [Description("tвозд > tвп или tвозд < tнп")] TcwMalfunction = 0x00002000,

        [Description("Qобщ < 0")] PcwMalfunction = 0x00004000,
    }
}
