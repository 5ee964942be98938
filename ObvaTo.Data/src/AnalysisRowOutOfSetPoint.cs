using System;

namespace ObvaTo.Data
{
	/// <summary>
	/// Row of the set-point check for one time: the measured value and the schedule's bounds.
	/// </summary>
	public class AnalysisRowOutOfSetPoint : IAnalysisRow
	{
		public DateTime Time { get; set; }


		/// <summary>
		/// Значение средней за сутки температуры (для уставки недогрева/перегрева)
		/// или расчётный расход остывшей воды, Gрро
		/// </summary>
		public double? Value { get; set; }
		/// <summary>
		/// Для температуры недогрева, значение верхней границы значений по графику
		/// </summary>
		public double? Hi { get; set; }
		/// <summary>
		/// Значение нижней границы значений по графику
		/// </summary>
		public double? Lo { get; set; }

		/// <summary>
		/// Set by the analysis when Value falls outside Lo and Hi.
		/// </summary>
		public bool HasEvent { get; set; }




		public AnalysisRowOutOfSetPoint(DateTime time) {
			Time = time;
		}
	}
}
