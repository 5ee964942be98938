/*
 * Measured quantity codes, explicit from 0x0 (None) to 0xA; the later members continue from 11
 * (0xB).
 */
namespace ObvaTo.Data
{
	public enum CommonEventMeasureParamTypeEnum
	{
		None	= 0x0,

		Pressure = 0x1,

		Weight = 0x2,

		Volume = 0x3,

		Temperature = 0x4,

		ThermalEnergy = 0x5,

		ExpenseVolume = 0x6,

		Level = 0x7,

		TimeWork = 0x8,

		ExpenseWeight = 0x9,

		VolumeStandart = 0xA,
		// Members used by other parts
		DeltaRo = 11, Enthalpy, G, M, Pe, Q,
	}
}
