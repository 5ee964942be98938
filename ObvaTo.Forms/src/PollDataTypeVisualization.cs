using System.ComponentModel;

namespace ObvaTo.Forms
{	
	/// <summary>
	/// The Description text is what the user sees, so keep it when renaming members.
	/// </summary>
	internal enum PollDataTypeVisualization
	{
		/// <summary>
		/// Таблица
		/// </summary>
		[Description("Таблица")]
		Table,

		/// <summary>
		///  Вертикальная таблица
		/// </summary>
		[Description("Вертикальная таблица")]
		VTable,

		/// <summary>
		///  График
		/// </summary>
		[Description("График")]
		Chart,
	}
}
