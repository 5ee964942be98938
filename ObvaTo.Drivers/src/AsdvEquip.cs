using System;
using System.Collections.Generic;
using System.IO;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер для устройств по протоколу Асдв
    /// </summary>
    public class AsdvEquip : EquipBase
    {
        /// <summary>
        /// Рузультаты всех запросов
        /// </summary>
        public List<byte[]> Responses { get; private set; }
        /// <summary>
        /// Серийный номер прибора АИИС
        /// </summary>
        public string SerialNumber { get; set; }
        /// <summary>
        /// Версия ПО прибора АИИС
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// Таблицы событий и новой ТИ из архива прибора АИИС
        /// </summary>
        public List<ArchiveTable> ArchiveTables { get; private set; }
        /// <summary>
        /// Сетевые параметры ЛВС прибора АИИС
        /// </summary>
        public List<EquipSettingBag> EquipSettingBags { get; private set; }

        /// <summary>
        /// Ответ на запрос заголовок 13 байт
        /// </summary>
        public byte[] HeaderResponse { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="driver">Драйвер управляющий устройством <see cref="ObvaTo.Drivers.Driver"/></param>
        /// <param name="equipDef"><see cref="ObvaTo.Data.Transport.EquipDef"/></param>
        public AsdvEquip(Driver driver, EquipDef equipDef)
            : base(driver, equipDef, null)
        {
            // Every list and string starts non-null and empty, so callers can add to or read them
            // without null checks.
            ArchiveTables = new List<ArchiveTable>();
            Responses = new List<byte[]>();
            EquipSettingBags = new List<EquipSettingBag>();
            SerialNumber = string.Empty;
            Version = string.Empty;
        }
    }

    /// <summary>
    /// Результат чтения данных
    /// </summary>
    public class AsdvReaderDataResult
    {
        /// <summary>
        /// Ошибка прочитанных данных, если была хотя бы одна ошибка
        /// </summary>
        public ErrorEnum Error { get; internal set; }

        /// <summary>
        /// Поток данных с журналом(и)
        /// </summary>
        public MemoryStream Stream { get; internal set; }

        /// <summary>
        /// Путь к файлу с журналом(и)
        /// </summary>
        public string FilePath { get; internal set; }

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public AsdvReaderDataResult()
        {
            // Error starts at -1 so that it can be told apart from any value set after reading.
            this.Error = (ErrorEnum)(-1);
        }
    }
}
