/*
 * Defines bit flags for heat-system events, combined with bitwise OR. Bit 0 is an external event,
 * bits 1–10 hold temperature-difference, mass-flow ratio and negative heat conditions, and a
 * separate bit holds the system stop flag.
 */
using System;
using System.ComponentModel;

namespace ObvaTo.Drivers
{
    [Flags]
    public enum Vkt9HeatSysEventsEnum
    {
        [Description("Внешнее событие")] ExternalIncident1 = 0x00000001,

        [Description("dt1 < dtнп")] HeatSysIncidents1 = 0x00000002,

        [Description("dt2 < dtнп")] HeatSysIncidents2 = 0x00000004,

        [Description("dt3 < dtнп")] HeatSysIncidents3 = 0x00000008,

        [Description("dt1 < 0")] HeatSysIncidents4 = 0x00000010,

        [Description("dt2 < 0")] HeatSysIncidents5 = 0x00000020,

        [Description("dt3 < 0")] HeatSysIncidents6 = 0x00000040,

        [Description("Gm2 > Gm1*K")] HeatSysIncidents7 = 0x00000080,

        [Description("Gm1 > Gm2*K")] HeatSysIncidents8 = 0x00000100,

        [Description("Qо < 0")] HeatSysIncidents9 = 0x00000200,

        [Description("Qгвс < 0")] HeatSysIncidents10 = 0x00000400,

        /// <summary>
        /// HeatSystemStop sits at bit 16 and leaves bits 11–15 unused, so HeatSystemStop together
        /// with HeatSysIncidents1 gives 0x10002.
        /// </summary>
        [Description("Останов ТС")] HeatSystemStop = 0x00010000,
    }
}
