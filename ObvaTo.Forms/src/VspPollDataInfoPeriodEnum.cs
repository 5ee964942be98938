namespace ObvaTo.Forms
{
	public enum VspPollDataInfoPeriodEnum
	{
		/// <summary>
		/// Zero means the state is not known yet.
		/// </summary>
		Unknown					= 0,

		/// <summary>
		/// Опрос имеется на данном оборудовании
		/// </summary>        
		Exist					= 1,

		/// <summary>
		/// Опроса в ХП нет на данном оборудовании
		/// </summary>
		NotExist				= 2,

		/// <summary>
		/// Данные получены сторонней программой
		/// </summary>
		NoNaturalData			= 3,

		/// <summary>
		/// Отсутствуют данные в файле полученые с устройства
		/// </summary>
		NoEquipData				= 4,

		/// <summary>
		/// Отсутствуют данные в файле полученые с устройства (оперативные)
		/// </summary>
		NoPresentData			= 5
	}
}
