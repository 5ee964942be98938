using Newtonsoft.Json;
using System.Reflection;

namespace ObvaTo.Services.WebService.Infrastructure.EquipmentCollection
{
    /// <summary>
    /// Объект со сводной информацией по оборудованию из коллекции
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class EquipmentCollectionItem
    {
        /// <summary>
        /// id оборудования
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Актуальное состояние оборудования
        /// </summary>
        [JsonProperty("state")]
        public int State { get; set; }
        
        /// <summary>
        /// Имя типа прибора (например, "СПТ943", "Счётчик 1" и пр.)
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Имя модели типа прибора
        /// </summary>
        [JsonProperty("modelName")]
        public string ModelName { get; set; }

        /// <summary>
        /// Имя и описание узла связи которому принадлежит опрашиваемое устройство
        /// </summary>
        [JsonProperty("nodeInfo")]
        public string NodeInfo { get; set; }

        /// <summary>
        /// Серийный номер устройства
        /// </summary>
        [JsonProperty("serialNumber")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Точка подключения первого устройства (в контексте БД - объекта внутренних сетей Интернет VA)
        /// </summary>
        [JsonProperty("endPoint")]
        public string EndPoint { get; set; }

        /// <summary>
        /// Дата последней поверки
        /// </summary>
        [JsonProperty("lastCheckDate")]
        public string LastCheckDate { get; set; }

        /// <summary>
        /// Дата следующей поверки
        /// </summary>
        [JsonProperty("nextCheckDate")]
        public string NextCheckDate { get; set; }

        /// <summary>
        /// Является ли прибор узлом
        /// </summary>
        [JsonProperty("hasNode")]
        public bool HasNode { get; set; }

        /// <summary>
        /// Имеет ли узел в своем составе устройства с группой подключения "Релейный выход" (значение Да - указывается только если устройство в узле не привязанно к контрольному выходу счетчика)
        /// </summary>
        [JsonProperty("hasGroupConnection")]
        public bool HasGroupConnection { get; set; }

        /// <summary>
        /// Имеет ли узел в своем составе устройства без группу подключения "Релейный выход" (значение Да - указывается только если устройство в узле не привязанно к контрольному выходу счетчика)
        /// </summary>
        [JsonProperty("hasNoGroupConnection")]
        public bool HasNoGroupConnection { get; set; }
    }
}
