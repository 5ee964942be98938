namespace ObvaTo.Forms
{
	internal enum PollDataViewTypeEnum
	{
		/// <summary>
		/// Zero is the value before a type has been chosen.
		/// </summary>
		Unknown					= 0,

		/// <summary>
		/// Данные вестись журнал
		/// </summary>
		Natural					= 1,

		/// <summary>
		/// Оперативные данные
		/// </summary>
		Present					= 2,

		/// <summary>
		/// Вид (измерения)
		/// </summary>
		View                    = 3,

		/// <summary>
		/// Мнемосхема
		/// </summary>
		MeasureScheme			= 4,
	}

}
