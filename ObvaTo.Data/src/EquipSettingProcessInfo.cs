using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о процессе запросе или записи настроек оборудования
    /// </summary>
    public class EquipSettingProcessInfo
    {
        /// <summary>
        /// Причина по которой произошло обновление спецификации
        /// </summary>
        public EquipSettingProcessReasonEnum Reason { get; private set; }

        /// <summary>
        /// The settings this process is requesting or writing.
        /// </summary>
        public EquipSettingsInfo EquipSettingsInfo { get; private set; }

        public int EquipId { get; private set; }

        /// <summary>
        /// Этап процесса (по нему можно будет определить причину ошибки)
        /// </summary>
        public int Stage { get; set; }

        /// <summary>
        /// Both lists start empty on construction, so they are never null. Callers fill them while
        /// the process runs.
        /// </summary>
        public List<RequestDef> Requests { get; private set; }
        public List<RequestDef> Responses { get; private set; }

        public EquipSettingProcessInfo(EquipSettingProcessReasonEnum reason, int equipId, EquipSettingsInfo equipSettingsInfo)
        {
            Reason = reason;
            EquipId = equipId;
            EquipSettingsInfo = equipSettingsInfo;
            Requests = new List<RequestDef>();
            Responses = new List<RequestDef>();
        }
    }
}
