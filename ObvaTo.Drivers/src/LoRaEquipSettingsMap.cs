using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Карта соответствия параметров с данными в устройстве
    /// </summary>
    public class LoRaEquipSettingsMap
    {
        private readonly List<LoRaEquipSettingsMapItem> items;
        public ReadOnlyCollection<LoRaEquipSettingsMapItem> Items { get; private set; }

        /// <summary>
        /// Тип устройства
        /// </summary>
        public EquipTypeInfo EquipTypeInfo { get; private set; }
        /// <summary>
        /// Версия карты
        /// </summary>
        public int Version { get; private set; }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="equipTypeInfo">Тип устройства <see cref="ObvaTo.Data.EquipTypeInfo"/></param>
        /// <param name="version">Версия карты параметров</param>
        public LoRaEquipSettingsMap(EquipTypeInfo equipTypeInfo, int version)
        {
            // Items is a read-only view over the private list, so entries are added only through
            // Map.
            Items = new ReadOnlyCollection<LoRaEquipSettingsMapItem>(items = new List<LoRaEquipSettingsMapItem>());
            this.EquipTypeInfo = equipTypeInfo;
            this.Version = version;
        }

        internal void Map(int size, int paramId, int function)
        {
            // Number is the entry's position in map order, so the order of Map calls fixes each
            // cell's index. An unknown paramId stores a null EquipSettingParam.
            items.Add(new LoRaEquipSettingsMapItem(Items.Count, size, EquipTypeInfo.EquipSettings.FirstOrDefault(c => c.ParamId == paramId), function));
        }
    }

    /// <summary>
    /// Карта ячейки параметра
    /// </summary>
    public class LoRaEquipSettingsMapItem
    {
        /// <summary>
        /// Посйледовательный номер
        /// </summary>
        public int Number { get; private set; }

        /// <summary>
        /// Размер ячейки со значением параметра
        /// </summary>
        public int Size { get; private set; }

        /// <summary>
        /// Информация о параметре
        /// </summary>
        public EquipSettingParam EquipSettingParam { get; private set; }

        /// <summary>
        /// Функция
        /// </summary>
        public int Function { get; private set; }

        /// <summary>
        /// Конструктор по-умолчанию
        /// </summary>
        /// <param name="number">Посйледовательный номер</param>
        /// <param name="size">Размер ячейки со значением параметра</param>
        /// <param name="equipSettingParam">Информация о параметре</param>
        /// <param name="function">Функция</param>
        public LoRaEquipSettingsMapItem(int number, int size, EquipSettingParam equipSettingParam, int function)
        {
            this.Number = number;
            this.Size = size;
            this.EquipSettingParam = equipSettingParam;
            this.Function = function;
        }
    }
}
