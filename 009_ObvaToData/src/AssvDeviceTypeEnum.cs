using System;
using System.ComponentModel;

namespace ObvaTo.Data
{
	[Flags]
    public enum AssvDeviceTypeEnum
    {
		/// <summary>
		/// The high byte holds the device family and the low byte a variant, e.g. AssvSim800 =
		/// 0x100 | 0x0003 = 0x103.
		/// </summary>
		Unknown = 0,
        [Description("АССВ-030")]
		Assv = 0x100,
		AssvSim300 = Assv | 0x0001,
		AssvSim900 = Assv | 0x0002,
		/// <summary>
		/// Variant 0x0003 equals Sim300 | Sim900, so a HasFlag test for either of those also holds
		/// for Sim800.
		/// </summary>
		AssvSim800 = Assv | 0x0003,
        [Description("АСЕВ-040")]
		Asev = 0x200,
		/// <summary>
		/// Aspd050 = 0x300 equals Assv | Asev, so it tests true for both families with HasFlag.
		/// </summary>
		Aspd050 = 0x300,
        [Description("АССВ-030 2.0")]
		Assv2 = 0x400,
        Assv2_SIM = Assv2 | 0x0001,
        Assv2_SIM800F = Assv2 | 0x0002
    }
}
