using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Класс используется при проверки датчиков в схеме полинга,
    /// так как у схемы полинга проверка делается по данным из DbSchemeTree.EquipType, 
    /// а у схемы измерения и SensorLog по данным из DbEquipTypeModification.EquipType
    /// </summary>
    public class EquipTypeSensorInfo
    {
        /// <summary>
        /// The setters are internal, so the flags can only be changed inside this assembly.
        /// </summary>
        internal bool IsTemperatureSensor { get; set; }

        internal bool IsPressureSensor { get; set; }

        internal bool IsExpenseVolumeSensor { get; set; }

        internal bool IsExpenseWeightSensor { get; set; }

        public static EquipTypeSensorInfo FromEquipType(DbEquipType equipType)
        {
            var result = new EquipTypeSensorInfo();

            // A null equipment type gives an object with all four flags false.
            if (equipType != null)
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
