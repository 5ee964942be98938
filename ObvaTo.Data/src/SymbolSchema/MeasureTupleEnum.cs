using System;
using System.ComponentModel;
using DevExpress.Xpo;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Data.SymbolSchema
{
    /// <summary>
    /// Values 0 to 12 are fixed; BinaryText_Hex2 was appended as 12 rather than placed next to
    /// BinaryText_Hex.
    /// </summary>
    public enum ParamFormat
    {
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
        [Description("Cписок вида 357219")]
        DecText_Code09 = 10,
        [Description("Числовой в виде xxxxx")]
        Decimal = 11,
        [Description("Бинарный список вида FF-80-02")]
        BinaryText_Hex2 = 12,
        // Names of another generation of the symbol scheme screens for the 13 members above.
        ptText = Text,
        ptBinaryInt = BinaryInt,
        ptBinaryText01 = BinaryText01,
        ptBinaryTextX = BinaryText_X,
        ptList = ListValue,
        ptBinaryText_Codes = BinaryText_Code,
        ptBinaryText_Hex = BinaryText_Hex,
        ptBinInt_Bit_ONOFF = BitOnOff,
        ptBinInt_Bit_ONOFFRu = BitOnOffRu,
        ptBinInt_Bit_ONOFFEn = BitOnOffEn,
        ptDecimalText_Codes09 = DecText_Code09,
        ptDecimal = Decimal,
        ptBinaryText_Hex2 = BinaryText_Hex2,
        // Names the value labels of the symbol scheme screens format by, for the same 13 members.
        FormatUnknown = Text,
        FormatBinary1 = BinaryInt,
        FormatBinary2 = BinaryText01,
        FormatBinary3 = BinaryText_X,
        FormatListNumber = ListValue,
        FormatBinary4 = BinaryText_Code,
        FormatBinary8 = BinaryText_Hex,
        FormatBitNumber = BitOnOff,
        FormatDiscretRusEN = BitOnOffRu,
        FormatDiscretEngRus = BitOnOffEn,
        FormatBinary5 = DecText_Code09,
        FormatFloat = Decimal,
        FormatBinaryReverse = BinaryText_Hex2,
        // Formats the symbol scheme screens write and read by name in their own scheme files
        // (appended after the existing values; no existing value changed).
        Analog = 13, AnalogFV, AnalogG, AnalogGFV, AnalogIn, AnalogOut, Binaru, BinaruL, BinaruLS, BinaruR,
        BinaryOut, BinaryOut2, BinaryOut3, Bitset, Byte, Crc32, DateTime, DigitalRelayConfigProtection, DiscretIn,
        DiscretOut, DiscreteC, DiscreteCD, DiscreteCDG, DiscreteEx, DiscreteExD, DiscreteExDG, DiscreteExU, Double,
        EditPortStatus, Encoding_String_SN, EnumAuto, FlicCount, Float, FloatWithDisc, Float_F2, Float_F3,
        FormatD1Digital, FormatFm, FormatFmDigital, FormatOtherDigital, FormatR1, FormatS1, FormatS2, Int16, Int32,
        Int64, LengthHexByte, LengthHexWord, MyString64, None, On_Off, OscConfig, RealPointList, SaveReg, String,
        SymbolScale, Time, TwoNumber, UnDefine, Unknown, ValueColor, Да_Нет, Десятичноеby1000, Число,
    }

    /// <summary>
    /// Тип связи параметра с источником
    /// </summary>
    public enum ParamMelvizaTypeEnum
    {
        /// <summary>
        /// Implicit numbering: None = 0 through Adapter = 5, so the order of members must not
        /// change.
        /// </summary>
        None,

        /// <summary>
        /// Текущие
        /// </summary>
        Current,

        /// <summary>
        /// Массив текущих параметров (Сведения об ошибках, вскрытиях, ретрансляторы). Пока не используется.
        /// </summary>
        CurrentArray,

        /// <summary>
        /// Код-"двойник", который заполняет значения в 2 коллекции - текущие и архивные (из ЭИ-522.526)
        /// </summary>
        CurrentArch,

        Arch,

        Adapter,
        // Parameter kinds the symbol scheme screens write and read in their own scheme files
        // (appended after the existing values; no existing value changed).
        Ctt = 6, MelvizaEnum, MelvizaUserEnum, PAArray, PAParam, PAParamArh, Ttt, TypeCalc,
        Глубинный_абонентский_параметр, Часовой_глубинный_абонентской_параметр,
    }

    /// <summary>
    /// Типы суммираторов данных
    /// </summary>
    public enum TypeSummaryValue
    {
        /// <summary>
        /// Sum through Div take 1 to 6 implicitly, counting on from None = 0.
        /// </summary>
        [Description("Нет")]
        None = 0,
        [Description("Сумма")]
        Sum,
        [Description("Среднее")]
        Avg,
        [Description("Максимальное")]
        Max,
        [Description("Минимальное")]
        Min,
        [Description("Количество записей")]
        Count,
        [Description("Разность")]
        Div,
        // Summing kinds the symbol scheme screens write and read in their own scheme files
        // (appended after the existing values; no existing value changed).
        AndValue = 7, IR, IS, IT, No, NotSelect, OrValue, TypeSummaryValueUnknown, UR, US, UT,
    }

    /// <summary>
    /// Тип параметра
    /// </summary>
    public enum TypeParam
    {
        /// <summary>
        /// Negative values are the non-archive kinds; ArchDay = 0 here while ArchTypeEnum.Day = 1,
        /// so the two enums cannot be cast into each other.
        /// </summary>
        Undefined = -4,
        [Description("Адаптер")]
        Adapter = -3,
        [Description("Журналы")]
        Jornal = -2,
        [Description("Текущие значения")]
        Real = -1,
        [Description("Суточный архив")]
        ArchDay = 0,
        [Description("Часовой архив")]
        ArchHour = 1,
        [Description("Месячный архив")]
        ArchMonth = 2,
        // Names of another generation of the symbol scheme screens: current values, the day and
        // hour archives, and the adapter and journal groups of the parameter tree.
        NotArch = Real,
        Day = ArchDay,
        Hour = ArchHour,
        msgAdapter = Adapter,
        msgEvent = Jornal,
        // Parameter groups of the symbol scheme screens' parameter tree (appended after the
        // existing values; no existing value changed).
        msgArray = 3, msgAveraged, msgDynamic,
    }
}
