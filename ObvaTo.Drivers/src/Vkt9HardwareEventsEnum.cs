/*
 * Defines bit flags for device hardware events in bits 0–14. They cover resets, ADC and RTC
 * faults, memory restore and error states, operating modes, and power and battery conditions. Each
 * member is a distinct power of two, so several events combine with bitwise OR into one value.
 */
using System;
using System.ComponentModel;

namespace ObvaTo.Drivers
{
    [Flags]
    public enum Vkt9HardwareEventsEnum
    {
        [Description("Сброс питания")] PowerReset = 0x00000001,

        [Description("Системный сброс")] SystemReset = 0x00000002,

        [Description("Отказ АЦП")] AdcMalfunction = 0x00000004,

        [Description("Отказ RTC")] RtcMalfunction = 0x00000008,

        [Description("Восстановление данных в FRAM")] EepromDataRestore = 0x00000010,

        [Description("Сбой данных в FRAM")] EepromDataError = 0x00000020,

        [Description("Восстановление данных в DATAFLASH")] DataflashDataRestore = 0x00000040,

        [Description("Сбой данных в DATAFLASH")] DataflashDataError = 0x00000080,

        [Description("Сбой данных во FLASH")] FlashDataError = 0x00000100,

        /// <summary>
        /// The three mode flags sit in separate bits 9–11 rather than in one field, so a single
        /// value can hold more than one mode.
        /// </summary>
        [Description("Режим ПОВЕРКА")] CheckingMode = 0x00000200,

        [Description("Режим НАСТРОЙКА")] ConfigurationMode = 0x00000400,

        [Description("Режим КАЛИБРОВКА")] CalibrationMode = 0x00000800,

        [Description("Отсутствие питания")] NoPower = 0x00001000,

        [Description("Пониженное напряжение батареи")] BatteryLow = 0x00002000,

        [Description("Внешнее питание")] ExternalPower = 0x00004000,
    }
}
