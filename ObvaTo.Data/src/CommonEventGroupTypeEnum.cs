/*
 * Event group codes with explicit hex values: 0x1–0x16 cover common conditions, each with a
 * Russian Description text for display, and 0x17–0x1A are the device event groups. The members
 * after them have no descriptions and continue the numbering from 27 (0x1B).
 */
using System.ComponentModel;

namespace ObvaTo.Data
{
	public enum CommonEventGroupTypeEnum
	{
		/// <summary>
		/// None is 0 and has no Description, so it is the value of an unset field.
		/// </summary>
		None = 0x0,

		[Description("Вне диапазона измерения")]
		OutOfMeasuerRange = 0x1,

		[Description("Вне уставки")]
		OutOfSetPoint = 0x2,

		[Description("Вне суточной уставки")]
		OutOfSetPointDay = 0x3,

		[Description("Функциональный отказ")]
		Failure = 0x4,

		[Description("Перебои электропитания")]
		Shutdown = 0x5,

		[Description("Обратка больше прямой")]
		ReverseMoreDirect = 0x6,

		[Description("Останов")]
		Stop = 0x7,

		[Description("Разряд батареи")]
		LowBattery = 0x8,

		[Description("Отсутствие внешнего питания")]
		ExternalPowerLack = 0x9,

		[Description("Выход из режима Работа")]
		OutOfWorkMode = 0xA,

		[Description("Небаланс")]
		NotBalance = 0xB,
		[Description("Отрицательное значение в одном из каналов")]
		MinusAnyChannel = 0xC,
		[Description("Отрицательное значение")]
		Minus = 0xD,

		[Description("Недостоверные данные")]
		BadData = 0xE,

		[Description("Нарушение температурного графика")]
		OutOfTemperatureGraph = 0xF,

		[Description("Отклонение от среднесуточного потребления")]
		OutOfAvgDay = 0x10,

		[Description("Утечка")]
		Leak = 0x11,
		[Description("Прорыв")]
		Discharge = 0x12,

		[Description("Режим работы")]
		Season = 0x13,
		/// <summary>
		/// InSetPoint and InSetPointDay (0x14, 0x15) mirror OutOfSetPoint and OutOfSetPointDay
		/// (0x2, 0x3) by name only, not by value.
		/// </summary>
		[Description("Внутри уставки")]
		InSetPoint = 0x14,
		[Description("Внутри суточной уставки")]
		InSetPointDay = 0x15,

		[Description("Нулевая масса")]
		NullMass = 0x16,

		// Группы событий прибора
		Error = 0x17,
		/// <summary>
		/// Reset, Diagnose and MinorFault follow Error (0x17) as 0x18–0x1A, with no Description.
		/// </summary>
		Reset = 0x18,
		Diagnose = 0x19,
		MinorFault = 0x1A,
		// Members used by other parts
		AD = 27, AK, AirBalance, Alarm, Balance, Calc, CalibratedTu, Consumption, ConsumptionReverse, Cooling, Cpl, DD, Debug,
		DiagMaster, DiagNode, Event, F, Failture, FlowGraph, I, Imp, InTransgression, InTransgressionReconnect,
		LimitAirBalance, LimitBalance, LimitCooling, LimitFlowGraph, LimitPressGraph, LimitTempGraph, Nb, NbImd, NullMassFlow,
		Op, Or, Outlet, Overheat, P, Pdiff, Pmax, Pmin, PolyWater, PressGraph, Puask, T, Td, TempGraph, Temperature,
		TemperatureGraph, Transgression, TransgressionReconnect, Tu, TuImd, U, UserInfluenceX1, UserInfluenceX2, Warning,
	}
}
