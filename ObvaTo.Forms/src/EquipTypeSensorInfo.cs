using ObvaTo.Data.SpDef;


namespace ObvaTo.Forms
{
	/// <summary>
	/// Which physical quantities an equipment type monitors, as four independent flags.
	/// </summary>
	public class EquipTypeSensorInfo
	{
		/// <summary>
		/// Да - тип оборудования отслеживает температуру
		/// </summary>
		internal bool IsTemperatureSensor { get; set; }

		/// <summary>
		/// Да - тип оборудования отслеживает давление
		/// </summary>
		internal bool IsPressureSensor { get; set; }

		/// <summary>
		/// Да - тип оборудования отслеживает расход (объем)
		/// </summary>
		internal bool IsExpenseVolumeSensor { get; set; }

		/// <summary>
		/// Да - тип оборудования отслеживает расход (масса)
		/// </summary>
		internal bool IsExpenseWeightSensor { get; set; }

        /// <summary>
        /// Получить данные (сенсоры) из объекта <see cref="DbEquipType" />
        /// </summary>
        /// <param name="equipType">Объект в котором быдут браться данные </param>
        public static EquipTypeSensorInfo FromEquipType(DbEquipType equipType)
        {
            var result = new EquipTypeSensorInfo();

			// With a null equipment type every flag stays false, so callers get an object that
			// reports no sensors rather than null.
			if (equipType is not null)
            {
              result.IsTemperatureSensor = equipType.IsTemperatureSensor;
              result.IsPressureSensor = equipType.IsPressureSensor;
              result.IsExpenseVolumeSensor = equipType.IsExpenseVolumeSensor;
              result.IsExpenseWeightSensor = equipType.IsExpenseWeightSensor;
            }

            return result;
        }
	}
}
