/*
 * Defines two enums for equipment types: bit flags for property markers, which can be combined,
 * and a purpose list whose Description attributes carry Russian display names.
 */
using System;
using System.ComponentModel;

namespace ObvaTo.Data;

/// <summary>
/// Параметры типоисполнения
/// </summary>
[Flags]
public enum EquipTypeParamPropertyEnum
{
	/// <summary>
	/// Each value is a distinct power of two, so flags combine without overlap, e.g. IsService |
	/// IsHidden = 5.
	/// </summary>
	None = 0,
	IsService = 1,
	IsArchive = 2,
	IsHidden = 4,
	IsNotForMerge = 8,
}

public enum EquipTypePurposeEnum
{
	None = 0,
	[Description("Тепловычислитель")]
	HeatMeter,
	[Description("Расходомер")]
	FlowMeter,
	[Description("Газовый корректор")]
	GasMeter,
	[Description("Электросчетчик")]
	ElectricityMeter,
	[Description("Регулятор")]
	Regulator,
	[Description("Уровнемер")]
	LevelGauge,
	[Description("Регистратор")]
	Registrar,
	[Description("Связной адаптер")]
	Adapter,
	[Description("Преобразователь")]
	Converter,
	[Description("Концентратор")]
	Concentrator,
	[Description("Плотномер")]
	DensityMeter,
	[Description("Датчик давления")]
	PressureSensor,
	[Description("Программируемое реле")]
	ProgrammableRelay,
	// Members used by other parts
	Calorimetry = 14, Electricity, FlowMeasurement, GasConsumeMeter, GasCorrectors, HeatConsumeMeter, TVConsumeMeter,
	/// <summary>
	/// Values run on from Calorimetry = 14, so WaterConsumeMeter is 21 and ProgrammableRelay (13)
	/// stays just below the explicit jump.
	/// </summary>
	WaterConsumeMeter,
}
