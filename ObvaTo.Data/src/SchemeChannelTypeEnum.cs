using System.ComponentModel;

namespace ObvaTo.Data
{
  /// <summary>
  /// Тип канала
  /// </summary>
  public enum SchemeChannelTypeEnum
  {
    /// <summary>
    /// Неизвестно
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// Холодное водоснабжение
    /// </summary>
    [Description("ХВС")]
    [Suffix("хвc")]
    HVS = 2,
    /// <summary>
    /// Газ
    /// </summary>
    [Description("ГС")]
    [Suffix("газ")]
    GS = 4,
    /// <summary>
    /// Пар
    /// </summary>
    [Description("Пар")]
    [Suffix("пар")]
    PS = 5,
    /// <summary>
    /// Мазут
    /// </summary>
    [Description("Мазут")]
    [Suffix("м")]
    MS = 6,
    /// <summary>
    /// Подпитка
    /// </summary>
    [Description("Подпитка")]
    [Suffix("пп")]
    Refill = 8,
    /// <summary>
    /// СО прямой
    /// </summary>
    [Description("СО (подающий)")]
    [Suffix("сопод")]
    SO_in = 10,
    /// <summary>
    /// СО обратный
    /// </summary>
    [Description("СО (обратный)")]
    [Suffix("сообр")]
    SO_out = 11,
    /// <summary>
    /// ГВС прямой
    /// </summary>
    [Description("ГВС (подающий)")]
    [Suffix("гвспод")]
    GVS_in = 12,
    /// <summary>
    /// ГВС обратный
    /// </summary>
    [Description("ГВС (обратный)")]
    [Suffix("гвсобр")]
    GVS_out = 13,
    /// <summary>
    /// Конденсат
    /// </summary>
    [Description("Конденсат")]
    [Suffix("кон")]
    Condensat = 17,
    /// <summary>
    /// Values 18 and 19 follow Condensat. The enum is not [Flags], so channel types are compared as
    /// whole values, never as bit masks.
    /// </summary>
    [Description("СН (прямая)")]
    [Suffix("снпр")]
    SN_in = 18,

    /// <summary>
    /// Its Suffix must stay distinct from the other members' suffixes if suffixes are used to tell
    /// channels apart.
    /// </summary>
    [Description("СН (обратная)")]
    [Suffix("снобр")]
    SN_out = 19,
    /// <summary>
    /// Электроэнергия по тарифу
    /// </summary>
    [Description("ЭС, энергия по тарифу")]
    [Suffix("т")]
    ES_Tarif = 21,

    /// <summary>
    /// Воздух наружный
    /// </summary>
    [Description("Наружный воздух")]
    [Suffix("нв")]
    Air_outside = 24,
    /// <summary>
    /// Воздух внутренний
    /// </summary>
    [Description("Внутренний воздух")]
    [Suffix("вв")]
    Air_inside = 25,
    /// <summary>
    /// Уровень
    /// </summary>
    [Description("Уровень")]
    [Suffix("ур")]
    Level = 26,
    /// <summary>
    /// Давление
    /// </summary>
    [Description("Давление")]
    [Suffix("дав")]
    Pressure = 27,
    /// <summary>
    /// Температура
    /// </summary>
    [Description("Температура")]
    [Suffix("тем")]
    Temperature = 28,
    /// <summary>
    /// Электроэнергия по фазе
    /// </summary>
    [Description("ЭС, фаза")]
    [Suffix("ф")]
    ES_Phase = 29,

    /// <summary>
    /// 33 is a reverse variant of SO_out (11) with its own code. Code that handles SO_out does not
    /// cover it unless it checks both values.
    /// </summary>
    [Description("СО (обратный, реверс)")]
    [Suffix("сообррев")]
    SO_out_rev = 33,

    /// <summary>
    /// Highest channel code, 34. Numbers 1, 3, 7, 9, 14 to 16, 20, 22, 23 and 30 to 32 have no
    /// member.
    /// </summary>
    [Description("Сточные воды")]
    [Suffix("ств")]
    STV = 34,
    // Members used by other parts
    A_ForwardFlowLine = 35, B_ReturnFlowLine, C_ForwardFlowLine, D_ReturnFlowLine, DirectPipe, Discharge, FeedSign,
    FeedTSign, G, GVS_1, GVS_2, HotWater, HotWaterSupply, I, IntestRes85, Ip1LinkMeasureT1ChannelInput11,
    Ip1LinkMeasureT8ChannelInput11, Ip2LinkMeasureT1ChannelInput11, Ip2LinkMeasureT2ChannelInput11, P_1, Pn, Podpitka,
    Q, Qm, ReversPipe, ReverseSign, ReverseTSign, SO_1, Supply, SupplyL0, SupplyL1, SupplyRevert, TS_in, TS_out, V,
    WarmSupplementaryL0, WarmSupplementaryL1,
  }
}
