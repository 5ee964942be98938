namespace ObvaTo.Data
{
  /// <summary>
  /// Тип задания ПОКАЗАНИЙ СБОРА ДАННЫХ ПЕРЕДАЧИ
  /// </summary>
  public enum PollDataMessageEnum
  {
    /// <summary>
    /// Сбор часового архива
    /// </summary>
    [System.ComponentModel.Description("Сбор часового архива")]
    PollArchiveHour = 1,

    /// <summary>
    /// Сбор суточного архива
    /// </summary>
    [System.ComponentModel.Description("Сбор суточного архива")]
    PollArchiveDay = 2,

    /// <summary>
    /// Сбор месячного архива
    /// </summary>
    [System.ComponentModel.Description("Сбор месячного архива")]
    PollArchiveMonth = 3,

    /// <summary>
    /// Сбор годового архива
    /// </summary>
    [System.ComponentModel.Description("Сбор годового архива")]
    PollArchiveYear = 4,


    /// <summary>
    /// Сбор текущих данных наборов
    /// </summary>
    [System.ComponentModel.Description("Сбор текущих данных наборов")]
    PollSetParams = 5,

    /// <summary>
    /// Сбор текущих событий
    /// </summary>
    [System.ComponentModel.Description("Сбор текущих событий")]
    PollEquipEvents = 6,

    /// <summary>
    /// Сбор настроечных параметров
    /// </summary>
    [System.ComponentModel.Description("Сбор настроечных параметров")]
    PollEquipCustomizing = 7,

    /// <summary>
    /// Запись параметров ХВ
    /// </summary>
    [System.ComponentModel.Description("Запись параметров ХВ")]
    SetDataColdWater = 8,

    /// <summary>
    /// Сбор параметров ХВ
    /// </summary>
    [System.ComponentModel.Description("Сбор текущих параметров ХВ")]
    ColdWater = 9,

    /// <summary>
    /// Сбор базы параметров
    /// </summary>
    [System.ComponentModel.Description("Сбор базы параметров")]
    EquipDatabaseParams = 10,

    /// <summary>
    /// Синхронизация времени
    /// </summary>
    [System.ComponentModel.Description("Синхронизация времени")]
    TimeSync = 11,

    /// <summary>
    /// Сбор приборных настроек
    /// </summary>
    [System.ComponentModel.Description("Сбор приборных настроек")]
    PollEquipSettings = 12,
    // Members used by other parts
    EquipSettingsChanged = 13, ReadEquipSettingsSucc, UPDATE_EQUIP_SETTINGS,
  }
}
