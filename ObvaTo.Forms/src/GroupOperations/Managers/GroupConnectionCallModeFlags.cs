using System;

namespace ObvaTo.Forms.GroupOperations.Managers
{
	/// <summary>
	/// Определяет тип коммутации
	/// </summary>
	[Flags]
	public enum GroupConnectionCallModeFlags
	{
		/// <summary>
		/// Нет коммутации
		/// </summary>
		None = 0x0,
		/// <summary>
		/// Модем
		/// </summary>
        Modem = 0x1,
		/// <summary>
		/// VoIP
		/// </summary>
		VoIP = 0x2,
		/// <summary>
		/// SMS
		/// </summary>
		SMS = 0x4,
        /// <summary>
        /// Не выходить на связь
        /// </summary>
        NoCall = 0x8
	}
}
