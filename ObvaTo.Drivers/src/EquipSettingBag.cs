using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Настройка прибора из файла АСДВ: номер запроса, описание параметра, ответ и значение
    /// </summary>
    public class EquipSettingBag
    {
        public int ReadOrder { get; set; }

        public EquipSettingParam ParamInfo { get; set; }

        public byte[] ResponseData { get; set; }

        public string Value { get; set; }
    }
}
