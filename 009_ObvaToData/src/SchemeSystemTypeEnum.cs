using System;
using System.ComponentModel;

namespace ObvaTo.Data
{
  /// <summary>
  /// Тип системы
  /// </summary>
  [Flags]
  public enum SchemeSystemTypeEnum
  {
    /// <summary>
    /// ни одной системы
    /// </summary>
    [Description("Ни одной системы")]
    None = 0,
    /// <summary>
    /// Система отопления
    /// </summary>
    [Description("СО")]
    SO = 1,
    /// <summary>
    /// Система горячего водоснабжения
    /// </summary>
    [Description("ГВС")]
    GVS = 2,
    /// <summary>
    /// Система холодного водоснабжения
    /// </summary>
    [Description("ХВС")]
    HVS = 4,
    /// <summary>
    /// Система электроснабжения
    /// </summary>
    [Description("Электроэнергия")]
    ES = 8,
    /// <summary>
    /// Система газоснабжения
    /// </summary>
    [Description("Газ")]
    GS = 16,
    /// <summary>
    /// Система парового снабжения
    /// </summary>
    [Description("Пар")]
    PS = 32,
    /// <summary>
    /// Система снабжения мазутом
    /// </summary>
    [Description("Мазут")]
    MS = 64,
    /// <summary>
    /// Подпитка
    /// </summary>
    [Description("Подпитка")]
    Refill = 128,
    /// <summary>
    /// Вентиляция
    /// </summary>
    [Description("Вентиляция")]
    SV = 256,
    /// <summary>
    /// Уровень
    /// </summary>
    [Description("Уровень")]
    Level = 512,
    /// <summary>
    /// Давление
    /// </summary>
    [Description("Давление")]
    Pressure = 1024,
    /// <summary>
    /// Температура
    /// </summary>
    [Description("Температура")]
    Temperature = 2048,

    /// <summary>
    /// 4096 is the highest single-system bit. A new system needs the next power of two (8192) and
    /// has to be added to All.
    /// </summary>
    [Description("Сточные воды")]
    STV = 4096,
    /// <summary>
    /// СО и ГВС
    /// </summary>
    [Description("СО+ГВС")]
    SO_GVS = SO | GVS,

    /// <summary>
    /// Named combinations carry their own descriptions. With [Flags], ToString returns one of these
    /// names only when a value matches a combination exactly. Other combinations print as a
    /// comma-separated list of names.
    /// </summary>
    [Description("СО+Подпитка")]
    SO_Refill = SO | Refill,

    /// <summary>
    /// GVS | Refill = 2 | 128 = 130.
    /// </summary>
    [Description("ГВС+Подпитка")]
    GVS_Refill = GVS | Refill,

    /// <summary>
    /// 1 | 2 | 128 = 131.
    /// </summary>
    [Description("СО+ГВС+Подпитка")]
    SO_GVS_Refill = SO | GVS | Refill,
    /// <summary>
    /// СО и ГВС и ХВС
    /// </summary>
    [Description("СО+ГВС+ХВС")]
    SO_GVS_HVS = SO | GVS | HVS,

    /// <summary>
    /// 1 | 2 | 4 | 128 = 135.
    /// </summary>
    [Description("СО+ГВС+Подпитка+ХВС")]
    SO_GVS_Refill_HVS = SO | GVS | Refill | HVS,

    /// <summary>
    /// 256 | 128 = 384.
    /// </summary>
    [Description("Вентиляция+Подпитка")]
    SV_Refill = SV | Refill,

    /// <summary>
    /// 1 | 4 | 128 = 133.
    /// </summary>
    [Description("СО+Подпитка+ХВС")]
    SO_Refill_HVS = SO | Refill | HVS,

    /// <summary>
    /// 2 | 4 | 128 = 134.
    /// </summary>
    [Description("ГВС+Подпитка+ХВС")]
    GVS_Refill_HVS = GVS | Refill | HVS,

    /// <summary>
    /// Named PS_GVS, but its description lists GVS first. The value is 32 | 2 = 34.
    /// </summary>
    [Description("ГВС+Пар")]
    PS_GVS = PS | GVS,

    /// <summary>
    /// 32 | 4 = 36.
    /// </summary>
    [Description("ХВС+Пар")]
    HVS_PS = PS | HVS,

    /// <summary>
    /// SO_GVS_HVS (7) | 128 | 256 = 391.
    /// </summary>
    [Description("СО+ГВС+ХВС+Подпитка+Вентиляция")]
    SO_GVS_HVS_Refill_SV = SO_GVS_HVS | Refill | SV,
    /// <summary>
    /// Любая
    /// </summary>
    [Description("Все системы")]
    All = SO | GVS | HVS | ES | GS | PS | MS | Refill | Level | Pressure | Temperature | STV | SV
  }
}
