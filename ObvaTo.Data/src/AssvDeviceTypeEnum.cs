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
        Assv2_SIM800F = Assv2 | 0x0002,
        // Members used by other parts ([Flags]: the next free powers of two, then other multiples of the lowest new bit once the int has no bit left, so no new member carries an existing flag)
        ASEV_04 = 0x200000,
        ASEW_040 = 0x800,
        ASSV_03 = 0x400000,
        ASSV_11 = 0x800000,
        ASSV_1X = 0x1000,
        ASSV_ARM_SN = 0x1000000,
        ASSV_SP = 0x2000000,
        ASSW_030 = 0x2000,
        ASSW_030_2 = 0x4000,
        AssvG20LoraUniversal = 0x8000,
        AssvMaster10 = 0x10000,
        AssvMaster10Sim800F = AssvMaster10 | 0x0001,
        AssvMaster5 = 0x8000000,
        AssvRemote = 0x20000,
        // The variants carry their family's bit, as AssvSim300 = Assv | 0x0001 does (006 tests HasFlag(AssvRemote) / HasFlag(AssvMaster10)).
        AssvRemoteSim800 = AssvRemote | 0x0001,
        AssvRemoteSim800F = AssvRemote | 0x0002,
        AssvRemoteSim900 = AssvRemote | 0x0004,
        AssvSlave = 0x1800,
        AssvV2Gprs = 0x2800,
        Dio = 0x40000,
        GsmModemSim300 = 0x80000,
        IN16VFactoryFlag_IP = 0x3000,
        Ias = 0x100000,
        KPDR_ASEV = 0x3800,
        L2121 = 0x4800,
    }
}
