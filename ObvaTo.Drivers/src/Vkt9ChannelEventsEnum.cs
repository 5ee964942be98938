/*
 * Defines bit flags for per-channel measurement events in groups of three, one bit for each of
 * channels 1–3. The groups run in order: flow meter faults, flow overrun, flow out of range, flow
 * underrun, thermometer faults, temperature overrun and underrun, pressure sensor faults, and
 * pressure overrun and underrun. Each member is a distinct power of two, so any set of events
 * combines with bitwise OR into one int. The Description attribute carries each member's display
 * text.
 */
using System;
using System.ComponentModel;

namespace ObvaTo.Drivers
{
    [Flags]
    public enum Vkt9ChannelEventsEnum
    {
        /// <summary>
        /// Bits 0–29 are used, so the top value 0x20000000 still fits in a positive int. For
        /// example, a channel 2 flow meter fault together with G1 overrun is 0x2 | 0x8 = 0xA.
        /// </summary>
        [Description("Отказ V1")] FlowMeter1_Malfunction = 0x1,

        [Description("Отказ V2")] FlowMeter2_Malfunction = 0x2,

        [Description("Отказ V3")] FlowMeter3_Malfunction = 0x4,

        [Description("G1 > Gвп1")] G1_Overrun = 0x8,

        [Description("G2 > Gвп2")] G2_Overrun = 0x10,

        [Description("G3 > Gвп3")] G3_Overrun = 0x20,

        [Description("Gотс1 < G1 < Gнп1")] G1_OutOfRange = 0x40,

        [Description("Gотс2 < G2 < Gнп2")] G2_OutOfRange = 0x80,

        [Description("Gотс3 < G3 < Gнп3")] G3_OutOfRange = 0x100,

        [Description("G1 < Gотс1")] G1_Underrun = 0x200,

        [Description("G2 < Gотс2")] G2_Underrun = 0x400,

        [Description("G3 < Gотс3")] G3_Underrun = 0x800,

        [Description("Отказ t1")] Themometer1_Malfunction = 0x1000,

        [Description("Отказ t2")] Themometer2_Malfunction = 0x2000,

        [Description("Отказ t3")] Themometer3_Malfunction = 0x4000,

        [Description("t1 > t_вп1")] T1_Overrun = 0x8000,

        [Description("t2 > t_вп2")] T2_Overrun = 0x10000,

        [Description("t3 > t_вп3")] T3_Overrun = 0x20000,

        [Description("t1 < t_нп1")] T1_Underrun = 0x40000,

        [Description("t2 < t_нп2")] T2_Underrun = 0x80000,

        [Description("t3 < t_нп3")] T3_Underrun = 0x100000,

        [Description("Отказ P1")] PressSens1_Malfunction = 0x200000,

        [Description("Отказ P2")] PressSens2_Malfunction = 0x400000,

        [Description("Отказ P3")] PressSens3_Malfunction = 0x800000,

        [Description("P1 > P_вп1")] P1_Overrun = 0x1000000,

        [Description("P2 > P_вп2")] P2_Overrun = 0x2000000,

        [Description("P3 > P_вп3")] P3Overrun = 0x4000000,

        [Description("P1 < P_нп1")] P1_Underrun = 0x8000000,

        [Description("P2 < P_нп2")] P2_Underrun = 0x10000000,

        [Description("P3 < P_нп3")] P3_Underrun = 0x20000000
    }
}
