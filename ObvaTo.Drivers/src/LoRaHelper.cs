/*
 * Turns an adapter identifier string into a numeric device number, and builds the settings map for
 * an equipment type. GetDevEUI reads the identifier as hexadecimal. GetEquipSettingsMap picks a
 * cell layout by the type's code and adds the cells with LoRaEquipSettingsMap.Map in a fixed
 * order. Map numbers each item by how many items the map already holds, so the call order fixes
 * the cell numbers.
 */
using System.Globalization;

using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public static class LoRaHelper
    {
        /// <summary>
        /// Получить номер устройства из идентификатора
        /// </summary>
        /// <param name="adapterId">Идентификатор устройства</param>
        /// <returns></returns>
        public static long? GetDevEUI(in string adapterId)
        {
            // An identifier that fails the IsNullOrEmpty check yields null instead of a number.
            if (adapterId.IsNullOrEmpty())
            {
                return null;
            }
            // Odd-length text gets a leading "0" so the hex digits pair into whole bytes; e.g.
            // "ABC" becomes "0ABC", which parses to 2748. More than 16 significant hex digits, or
            // any non-hex character, makes TryParse fail and returns null; 16 digits with the top
            // bit set give a negative long.
            if (!long.TryParse(((adapterId.Length % 2) == 1 ? "0" + adapterId : adapterId), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long devEUI))
            {
                return null;
            }

            return devEUI;
        }

        /// <summary>
        /// Получить карту ценек настроек
        /// </summary>
        /// <param name="equipTypeInfo">Тип устройства <see cref="ObvaTo.Data.EquipTypeInfo"/></param>
        /// <param name="version">Версия карты</param>
        /// <returns></returns>
        public static LoRaEquipSettingsMap GetEquipSettingsMap(EquipTypeInfo equipTypeInfo, int version)
        {
            LoRaEquipSettingsMap retVal = null;
            // Codes without a case return null. For Старт, only version 1 has a layout.
            switch (equipTypeInfo.Code)
            {
                case EquipTypeCodeEnum.Старт:
                    if (version == 1)
                    {
                        // Map takes the cell size, the parameter id and the function. The id is
                        // matched against equipTypeInfo.EquipSettings, and an id with no match
                        // leaves EquipSettingParam null. Here six cells get numbers 0 to 5, and
                        // their sizes sum to 4+2+2+2+2+2=14.
                        retVal = new(equipTypeInfo, version);
                        retVal.Map(4, 76506, 4);
                        retVal.Map(2, 76507, 4);
                        retVal.Map(2, 76508, 4);
                        retVal.Map(2, 76509, 4);
                        retVal.Map(2, 76510, 3);
                        retVal.Map(2, 76511, 3);
                    }
                    break;

                case EquipTypeCodeEnum.СПГ763:
                    // The three СПГ layouts are identical except for the parameter-id series:
                    // eight size-1 cells and one size-2 cell, with sizes summing to 10. Version is
                    // stored but not checked.
                    retVal = new(equipTypeInfo, version);
                    retVal.Map(1, 287000, 4);
                    retVal.Map(1, 287001, 8);
                    retVal.Map(1, 287002, 12);
                    retVal.Map(1, 287003, 13);
                    retVal.Map(1, 287004, 14);
                    retVal.Map(1, 287005, 15);
                    retVal.Map(1, 287006, 16);
                    retVal.Map(1, 287007, 49);
                    retVal.Map(2, 287008, 55);
                    break;
                case EquipTypeCodeEnum.СПГ761:
                    retVal = new(equipTypeInfo, version);
                    retVal.Map(1, 288000, 4);
                    retVal.Map(1, 288001, 8);
                    retVal.Map(1, 288002, 12);
                    retVal.Map(1, 288003, 13);
                    retVal.Map(1, 288004, 14);
                    retVal.Map(1, 288005, 15);
                    retVal.Map(1, 288006, 16);
                    retVal.Map(1, 288007, 49);
                    retVal.Map(2, 288008, 55);
                    break;
                case EquipTypeCodeEnum.СПГ762:
                    retVal = new(equipTypeInfo, version);
                    retVal.Map(1, 289000, 4);
                    retVal.Map(1, 289001, 8);
                    retVal.Map(1, 289002, 12);
                    retVal.Map(1, 289003, 13);
                    retVal.Map(1, 289004, 14);
                    retVal.Map(1, 289005, 15);
                    retVal.Map(1, 289006, 16);
                    retVal.Map(1, 289007, 49);
                    retVal.Map(2, 289008, 55);
                    break;
                case EquipTypeCodeEnum.Лайт_1_ЭФ3ЭЭ7:
                    // Eleven cells: eight of size 1 and three of size 2, summing to 14.
                    retVal = new(equipTypeInfo, version);
                    retVal.Map(1, 291000, 4);
                    retVal.Map(1, 291001, 5);
                    retVal.Map(1, 291002, 8);
                    retVal.Map(1, 291003, 16);
                    retVal.Map(1, 291004, 38);
                    retVal.Map(1, 291005, 39);
                    retVal.Map(1, 291006, 48);
                    retVal.Map(1, 291007, 49);
                    retVal.Map(2, 291008, 55);
                    retVal.Map(2, 291009, 85);
                    retVal.Map(2, 291010, 86);
                    break;
                default:
                    break;
            }

            return retVal;
        }

    }
}
