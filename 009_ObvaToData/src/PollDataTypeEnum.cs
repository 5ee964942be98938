using System;

namespace ObvaTo.Data
{
  /// <summary>
  /// Тип задания СБОРА ДАННЫХ ПЕРЕДАЧИ
  /// </summary>
  [Flags]
  public enum PollDataTypeEnum
  {
    /// <summary>
    /// Zero means no job type is selected. Combining it with other flags changes nothing, so test
    /// for it with == None rather than HasFlag.
    /// </summary>
    None = 0,

    /// <summary>
    /// Часовые архивы
    /// </summary>
    [System.ComponentModel.Description("Часовые архивы")]
    ArchiveHour = 1,

    /// <summary>
    /// Суточные архивы
    /// </summary>
    [System.ComponentModel.Description("Суточные архивы")]
    ArchiveDay = 2,

    /// <summary>
    /// Месячные архивы
    /// </summary>
    [System.ComponentModel.Description("Месячные архивы")]
    ArchiveMonth = 4,

    /// <summary>
    /// Данные наборов
    /// </summary>
    [System.ComponentModel.Description("Данные наборов")]
    SetParams = 8,

    /// <summary>
    /// Текущие события
    /// </summary>
    [System.ComponentModel.Description("Текущие события")]
    EquipEvents = 16,

    /// <summary>
    /// Настроечные параметры
    /// </summary>
    [System.ComponentModel.Description("Настроечные параметры")]
    EquipCustomizing = 32,

    /// <summary>
    /// Рассылка параметров ХВ
    /// </summary>
    [System.ComponentModel.Description("Рассылка параметров ХВ")]
    SetDataColdWater = 64,

    /// <summary>
    /// Параметры ХВ
    /// </summary>
    [System.ComponentModel.Description("Параметры ХВ")]
    ColdWater = 128,

    /// <summary>
    /// База параметров
    /// </summary>
    [System.ComponentModel.Description("База параметров")]
    EquipDatabaseParams = 256,

    /// <summary>
    /// Синхронизация времени
    /// </summary>
    [System.ComponentModel.Description("Синхронизация времени")]
    TimeSync = 512,

    /// <summary>
    /// Hour, day and month archives together make 1 | 2 | 4 = 7. Its bits never overlap the
    /// current-data group, so a mask can be split into the two groups.
    /// </summary>
    All_Archives = ArchiveHour | ArchiveDay | ArchiveMonth,
    /// <summary>
    /// Every non-archive job type: 8 + 16 + 32 + 64 + 128 + 256 + 512 = 1016. A new current-data
    /// flag has to be added here, or All will not cover it.
    /// </summary>
    All_Currents = SetParams | EquipEvents | EquipCustomizing | SetDataColdWater | ColdWater | EquipDatabaseParams | TimeSync,
    /// <summary>
    /// All is 7 | 1016 = 1023, every bit from 1 to 512. It is the only combined member with a
    /// description, so lists built from descriptions show it as "(Все)".
    /// </summary>
    [System.ComponentModel.Description("(Все)")]
    All = All_Archives | All_Currents
  }
}
