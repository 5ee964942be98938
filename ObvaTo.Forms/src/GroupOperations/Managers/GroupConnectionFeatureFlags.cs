using System;

namespace ObvaTo.Forms.GroupOperations.Managers
{
	/// <summary>
	/// Определяет параметры разрешенного тайм-аута
	/// </summary>
	[Flags]
	public enum GroupConnectionFeatureFlags
	{
        /// <summary>
        /// Flags combine. None allows no timeout settings at all.
        /// </summary>
        None = 0,
		/// <summary>
		/// Позволять указывать тайм-аут
		/// </summary>
		Timeout = 1,
		/// <summary>
		/// Позволять указывать тайм-аут LoRa
		/// </summary>
		LoRa_Timeout = 2,
		/// <summary>
		/// Игнорировать время связи (вообще)
		/// </summary>
		ForcedDisconnect = 4
	}
}
