/*
 * Defines the ways a parameter value can be formatted for display: plain text, decimal numbers, a
 * list, several textual renderings of a bit list, and single-bit states. Each member carries a
 * Description attribute that holds its Russian display label.
 */
using System;
using System.ComponentModel;
using ObvaTo.Common;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
  public enum ParamFormat
  {
    /// <summary>
    /// симвлоьный
    /// </summary>
    [Description("Текстовый")]
    Text = 0,
    [Description("Бинарный список в виде кода")]
    BinaryInt = 1,
    [Description("Бинарный список вида 10010101")]
    BinaryText01 = 2,
    [Description("Бинарный список вида Х--Х-Х-Х")]
    BinaryText_X = 3,
    [Description("Список")]
    ListValue = 4,
    [Description("Бинарный список вида 0-23-5-7---B")]
    BinaryText_Code = 5,  
    [Description("Бинарный список вида FF00CA0F")]
    BinaryText_Hex = 6,  
    [Description("Биt № xxx (Значение)")]
    BitOnOff = 7,
    [Description("Биt № xxx (Вкл./Выкл.)")]
    BitOnOffRu = 8,
    [Description("Биt № xxx (On/Off)")]
    BitOnOffEn = 9,
      /// <summary>
    /// Для отображения записи "вид 357219"
    /// </summary>
    [Description("Cписок вида 357219")]
    DecText_Code09 = 10,
    [Description("Числовой в виде xxxxx")]
    Decimal = 11,
    /// <summary>
    /// BinaryText_Hex2 has no explicit value, so it takes 12, one past Decimal.
    /// </summary>
    [Description("Бинарный список вида FF-80-02")]
    BinaryText_Hex2
  }
}
