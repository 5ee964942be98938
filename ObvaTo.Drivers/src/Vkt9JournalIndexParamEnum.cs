/*
 * Gives fixed integer indices to named parameters, and each one carries a Russian display label
 * through System.ComponentModel's DescriptionAttribute. The values are grouped in ranges with gaps
 * between them: 1–6 and 16–187 for the opening sections, 200–248 and 280–328 for the ТС1 and ТС2
 * sections, 360–423 for the remaining settings, and 512–582 (with gaps) for the readings. Inside
 * many groups the members repeat one layout at a fixed stride, so one member's value can be worked
 * out from another's. Every value is written out, so reordering members changes nothing, but
 * editing a number changes what that member casts to.
 */
using System.ComponentModel;

namespace ObvaTo.Drivers
{
#pragma warning disable 1591
    /// <summary>
    /// The underlying type is int by default. No member has the value 0, so
    /// default(Vkt9JournalIndexParamEnum) and an uninitialised field of this type hold an unnamed
    /// value: Enum.IsDefined returns false for it and ToString yields "0". The same happens for a
    /// cast from any number in a gap, for example (Vkt9JournalIndexParamEnum)10, since 7–15 are
    /// unassigned. Description texts repeat across members, so looking a member up by its label can
    /// match several.
    /// </summary>
    public enum Vkt9JournalIndexParamEnum
    {
        //СЛУЖЕБНЫЕ ПАРАМЕТРЫ
        [Description("Текущее время")]
        JOURNAL_CURRENT_TIME = 1,
        [Description("Сброс архива")]
        JOURNAL_RESET_ARCHIVE = 2,
        [Description("Смена периода")]
        JOURNAL_CHANGE_PERIOD = 3,
        [Description("Перевод времени")]
        JOURNAL_CHANGE_TIME = 4,
        [Description("Демо режим")]
        JOURNAL_DEMO_MODE = 5,
        [Description("Замена батареи")]
        JOURNAL_RESET_BATTERY = 6,
        //ПАРАМЕТРЫ ИЗМЕРЕНИИ
        [Description("Заводской номер")]
        JOURNAL_SERIAL = 16,
        /// <summary>
        /// JOURNAL_SERIAL starts at 16, which leaves 7–15 unassigned after the service members. The
        /// twelve ADC members run 17–28 in two blocks of six. The names count from ADC0 while the
        /// labels count from АЦП1, so JOURNAL_ADC0_* carries АЦП1 labels. Within a block the order
        /// is AT then BT for 100, 500 and 1000. For example, JOURNAL_ADC1_AT500 is 17 + 6 (second
        /// block) + 2 (third slot) = 25.
        /// </summary>
        [Description("АЦП1.AT_100")]
        JOURNAL_ADC0_AT100 = 17,
        [Description("АЦП1.BT_100")]
        JOURNAL_ADC0_BT100 = 18,
        [Description("АЦП1.AT_500")]
        JOURNAL_ADC0_AT500 = 19,
        [Description("АЦП1.BT_500")]
        JOURNAL_ADC0_BT500 = 20,
        [Description("АЦП1.AT_1000")]
        JOURNAL_ADC0_AT1000 = 21,
        [Description("АЦП1.BT_1000")]
        JOURNAL_ADC0_BT1000 = 22,
        [Description("АЦП2.AT_100")]
        JOURNAL_ADC1_AT100 = 23,
        [Description("АЦП2.BT_100")]
        JOURNAL_ADC1_BT100 = 24,
        [Description("АЦП2.AT_500")]
        JOURNAL_ADC1_AT500 = 25,
        [Description("АЦП2.BT_500")]
        JOURNAL_ADC1_BT500 = 26,
        [Description("АЦП2.AT_1000")]
        JOURNAL_ADC1_AT1000 = 27,
        [Description("АЦП2.BT_1000")]
        JOURNAL_ADC1_BT1000 = 28,
        /// <summary>
        /// The six АП members run 29–34, and the suffix _a_b matches the label АП_a_b, so value =
        /// 29 + 3·(a−1) + (b−1). For example, JOURNAL_AP_2_1 is 29 + 3 + 0 = 32.
        /// </summary>
        [Description("АП_1_1")]
        JOURNAL_AP_1_1 = 29,
        [Description("АП_1_2")]
        JOURNAL_AP_1_2 = 30,
        [Description("АП_1_3")]
        JOURNAL_AP_1_3 = 31,
        [Description("АП_2_1")]
        JOURNAL_AP_2_1 = 32,
        [Description("АП_2_2")]
        JOURNAL_AP_2_2 = 33,
        [Description("АП_2_3")]
        JOURNAL_AP_2_3 = 34,
        [Description("Идентификатор объекта")]
        JOURNAL_OBJECT_IDENT = 35,
        [Description("Код организации")]
        JOURNAL_ORG_CODE = 36,
        [Description("Договор")]
        JOURNAL_AGREEMENT = 37,
        [Description("Адрес")]
        JOURNAL_ADDRESS = 38,

        /// <summary>
        /// From 39 to 92, six groups of nine members follow each other at a stride of 9, starting
        /// at 39, 48, 57, 66, 75 and 84. In each group the suffix _a_b matches the label ТСa with
        /// channel b. Those first six take base + 3·(a−1) + (b−1), and the 7, 8 and 9 members take
        /// base + 6, 7 and 8. Here, JOURNAL_WEIGHT_IMPULSE_2_2 is 39 + 3 + 1 = 43.
        /// </summary>
        [Description("Вес импульса ТС1.V1")]
        JOURNAL_WEIGHT_IMPULSE_1_1 = 39,
        [Description("Вес импульса ТС1.V2")]
        JOURNAL_WEIGHT_IMPULSE_1_2 = 40,
        [Description("Вес импульса ТС1.V3")]
        JOURNAL_WEIGHT_IMPULSE_1_3 = 41,
        [Description("Вес импульса ТС2.V1")]
        JOURNAL_WEIGHT_IMPULSE_2_1 = 42,
        [Description("Вес импульса ТС2.V2")]
        JOURNAL_WEIGHT_IMPULSE_2_2 = 43,
        [Description("Вес импульса ТС2.V3")]
        JOURNAL_WEIGHT_IMPULSE_2_3 = 44,
        [Description("Вес импульса V7")]
        JOURNAL_WEIGHT_IMPULSE_7 = 45,
        [Description("Вес импульса V8")]
        JOURNAL_WEIGHT_IMPULSE_8 = 46,
        [Description("Вес импульса V9")]
        JOURNAL_WEIGHT_IMPULSE_9 = 47,

        /// <summary>
        /// This group has the same nine-member layout based at 48, which is 9 above the
        /// weight-impulse group. JOURNAL_G_CONTRACT_8 is 48 + 7 = 55, the same as
        /// JOURNAL_WEIGHT_IMPULSE_8 (46) + 9.
        /// </summary>
        [Description("ТС1.G_дог1")]
        JOURNAL_G_CONTRACT_1_1 = 48,
        [Description("ТС1.G_дог2")]
        JOURNAL_G_CONTRACT_1_2 = 49,
        [Description("ТС1.G_дог3")]
        JOURNAL_G_CONTRACT_1_3 = 50,
        [Description("ТС2.G_дог1")]
        JOURNAL_G_CONTRACT_2_1 = 51,
        [Description("ТС2.G_дог2")]
        JOURNAL_G_CONTRACT_2_2 = 52,
        [Description("ТС2.G_дог3")]
        JOURNAL_G_CONTRACT_2_3 = 53,
        [Description("G_дог7")]
        JOURNAL_G_CONTRACT_7 = 54,
        [Description("G_дог8")]
        JOURNAL_G_CONTRACT_8 = 55,
        [Description("G_дог9")]
        JOURNAL_G_CONTRACT_9 = 56,

        /// <summary>
        /// Based at 57. JOURNAL_G_HI_2_3 is 57 + 3 + 2 = 62, and JOURNAL_G_HI_7 is 57 + 6 = 63.
        /// </summary>
        [Description("ТС1.G_вп1")]
        JOURNAL_G_HI_1_1 = 57,
        [Description("ТС1.G_вп2")]
        JOURNAL_G_HI_1_2 = 58,
        [Description("ТС1.G_вп3")]
        JOURNAL_G_HI_1_3 = 59,
        [Description("ТС2.G_вп1")]
        JOURNAL_G_HI_2_1 = 60,
        [Description("ТС2.G_вп2")]
        JOURNAL_G_HI_2_2 = 61,
        [Description("ТС2.G_вп3")]
        JOURNAL_G_HI_2_3 = 62,
        [Description("G_вп7")]
        JOURNAL_G_HI_7 = 63,
        [Description("G_вп8")]
        JOURNAL_G_HI_8 = 64,
        [Description("G_вп9")]
        JOURNAL_G_HI_9 = 65,

        /// <summary>
        /// Each G_LOW member sits exactly 9 above its G_HI twin, for example JOURNAL_G_LOW_1_1 at
        /// 66 against JOURNAL_G_HI_1_1 at 57, and JOURNAL_G_LOW_9 at 74 against 65.
        /// </summary>
        [Description("ТС1.G_нп1")]
        JOURNAL_G_LOW_1_1 = 66,
        [Description("ТС1.G_нп2")]
        JOURNAL_G_LOW_1_2 = 67,
        [Description("ТС1.G_нп3")]
        JOURNAL_G_LOW_1_3 = 68,
        [Description("ТС2.G_нп1")]
        JOURNAL_G_LOW_2_1 = 69,
        [Description("ТС2.G_нп2")]
        JOURNAL_G_LOW_2_2 = 70,
        [Description("ТС2.G_нп3")]
        JOURNAL_G_LOW_2_3 = 71,
        [Description("G_нп7")]
        JOURNAL_G_LOW_7 = 72,
        [Description("G_нп8")]
        JOURNAL_G_LOW_8 = 73,
        [Description("G_нп9")]
        JOURNAL_G_LOW_9 = 74,

        /// <summary>
        /// Based at 75. The labels end in отс instead of вп or нп, but the nine-member layout and
        /// the stride of 9 are unchanged.
        /// </summary>
        [Description("ТС1.G_отс1")]
        JOURNAL_G_OTS_1_1 = 75,
        [Description("ТС1.G_отс2")]
        JOURNAL_G_OTS_1_2 = 76,
        [Description("ТС1.G_отс3")]
        JOURNAL_G_OTS_1_3 = 77,
        [Description("ТС2.G_отс1")]
        JOURNAL_G_OTS_2_1 = 78,
        [Description("ТС2.G_отс2")]
        JOURNAL_G_OTS_2_2 = 79,
        [Description("ТС2.G_отс3")]
        JOURNAL_G_OTS_2_3 = 80,
        [Description("G_отс7")]
        JOURNAL_G_OTS_7 = 81,
        [Description("G_отс8")]
        JOURNAL_G_OTS_8 = 82,
        [Description("G_отс9")]
        JOURNAL_G_OTS_9 = 83,

        /// <summary>
        /// This is the last nine-member group, 84–92. The groups after it drop the 7–9 members or
        /// the ТС members, so the stride-9 formula stops applying at 92.
        /// </summary>
        [Description("Контр.питания ТС1.V1")]
        JOURNAL_POW_CTRL_SYGNAL_1_1 = 84,
        [Description("Контр.питания ТС1.V2")]
        JOURNAL_POW_CTRL_SYGNAL_1_2 = 85,
        [Description("Контр.питания ТС1.V3")]
        JOURNAL_POW_CTRL_SYGNAL_1_3 = 86,
        [Description("Контр.питания ТС2.V1")]
        JOURNAL_POW_CTRL_SYGNAL_2_1 = 87,
        [Description("Контр.питания ТС2.V2")]
        JOURNAL_POW_CTRL_SYGNAL_2_2 = 88,
        [Description("Контр.питания ТС2.V3")]
        JOURNAL_POW_CTRL_SYGNAL_2_3 = 89,
        [Description("Контр.питания V7")]
        JOURNAL_POW_CTRL_SYGNAL_7 = 90,
        [Description("Контр.питания V8")]
        JOURNAL_POW_CTRL_SYGNAL_8 = 91,
        [Description("Контр.питания V9")]
        JOURNAL_POW_CTRL_SYGNAL_9 = 92,

        /// <summary>
        /// Only the six ТС members exist here (93–98), with no 7, 8 or 9 entries. For example,
        /// JOURNAL_REVESRSE_CTRL_SYGNAL_2_1 is 93 + 3 = 96.
        /// </summary>
        [Description("Сигнал реверс ТС1.V1")]
        JOURNAL_REVESRSE_CTRL_SYGNAL_1_1 = 93,
        [Description("Сигнал реверс ТС1.V2")]
        JOURNAL_REVESRSE_CTRL_SYGNAL_1_2 = 94,
        [Description("Сигнал реверс ТС1.V3")]
        JOURNAL_REVESRSE_CTRL_SYGNAL_1_3 = 95,
        [Description("Сигнал реверс ТС2.V1")]
        JOURNAL_REVESRSE_CTRL_SYGNAL_2_1 = 96,
        [Description("Сигнал реверс ТС2.V2")]
        JOURNAL_REVESRSE_CTRL_SYGNAL_2_2 = 97,
        [Description("Сигнал реверс ТС2.V3")]
        JOURNAL_REVESRSE_CTRL_SYGNAL_2_3 = 98,

        /// <summary>
        /// This group holds just the 7, 8 and 9 entries, 99–101, and has no ТС members.
        /// </summary>
        [Description("Тип канала V7")]
        JOURNAL_CHANEL_TYPE_7 = 99,
        [Description("Тип канала V8")]
        JOURNAL_CHANEL_TYPE_8 = 100,
        [Description("Тип канала V9")]
        JOURNAL_CHANEL_TYPE_9 = 101,
        /// <summary>
        /// Eight members, 102–109: the six ТС members and then only 7 and 8.
        /// JOURNAL_T_SENSOR_TYPE_8 is 102 + 7 = 109, and no 9 exists.
        /// </summary>
        [Description("НСХ ТСП ТС1.t1")]
        JOURNAL_T_SENSOR_TYPE_1_1 = 102,
        [Description("НСХ ТСП ТС1.t2")]
        JOURNAL_T_SENSOR_TYPE_1_2 = 103,
        [Description("НСХ ТСП ТС1.t3")]
        JOURNAL_T_SENSOR_TYPE_1_3 = 104,
        [Description("НСХ ТСП ТС2.t1")]
        JOURNAL_T_SENSOR_TYPE_2_1 = 105,
        [Description("НСХ ТСП ТС2.t2")]
        JOURNAL_T_SENSOR_TYPE_2_2 = 106,
        [Description("НСХ ТСП ТС2.t3")]
        JOURNAL_T_SENSOR_TYPE_2_3 = 107,
        [Description("НСХ ТСП t7")]
        JOURNAL_T_SENSOR_TYPE_7 = 108,
        [Description("НСХ ТСП t8")]
        JOURNAL_T_SENSOR_TYPE_8 = 109,
        /// <summary>
        /// The pressure members form six-member ТС groups with no 7–9 entries, placed
        /// consecutively: sensor type at 110, sensor current at 116, P_CONTRACT at 122, P_HI at 128
        /// and P_LOW at 134, each 6 apart. For example, JOURNAL_P_HI_2_1 is 128 + 3 = 131.
        /// </summary>
        [Description("Датчик ТС1.P1")]
        JOURNAL_P_SENSOR_TYPE_1_1 = 110,
        [Description("Датчик ТС1.P2")]
        JOURNAL_P_SENSOR_TYPE_1_2 = 111,
        [Description("Датчик ТС1.P3")]
        JOURNAL_P_SENSOR_TYPE_1_3 = 112,
        [Description("Датчик ТС2.P1")]
        JOURNAL_P_SENSOR_TYPE_2_1 = 113,
        [Description("Датчик ТС2.P2")]
        JOURNAL_P_SENSOR_TYPE_2_2 = 114,
        [Description("Датчик ТС2.P3")]
        JOURNAL_P_SENSOR_TYPE_2_3 = 115,
        [Description("Ток датчика ТС1.P1")]
        JOURNAL_P_SENSOR_CURRENT_1_1 = 116,
        [Description("Ток датчика ТС1.P2")]
        JOURNAL_P_SENSOR_CURRENT_1_2 = 117,
        [Description("Ток датчика ТС1.P3")]
        JOURNAL_P_SENSOR_CURRENT_1_3 = 118,
        [Description("Ток датчика ТС2.P1")]
        JOURNAL_P_SENSOR_CURRENT_2_1 = 119,
        [Description("Ток датчика ТС2.P2")]
        JOURNAL_P_SENSOR_CURRENT_2_2 = 120,
        [Description("Ток датчика ТС2.P3")]
        JOURNAL_P_SENSOR_CURRENT_2_3 = 121,
        [Description("ТС1.P_дог1")]
        JOURNAL_P_CONTRACT_1_1 = 122,
        [Description("ТС1.P_дог2")]
        JOURNAL_P_CONTRACT_1_2 = 123,
        [Description("ТС1.P_дог3")]
        JOURNAL_P_CONTRACT_1_3 = 124,
        [Description("ТС2.P_дог1")]
        JOURNAL_P_CONTRACT_2_1 = 125,
        [Description("ТС2.P_дог2")]
        JOURNAL_P_CONTRACT_2_2 = 126,
        [Description("ТС2.P_дог3")]
        JOURNAL_P_CONTRACT_2_3 = 127,
        [Description("ТС1.P_вп1")]
        JOURNAL_P_HI_1_1 = 128,
        [Description("ТС1.P_вп2")]
        JOURNAL_P_HI_1_2 = 129,
        [Description("ТС1.P_вп3")]
        JOURNAL_P_HI_1_3 = 130,
        [Description("ТС2.P_вп1")]
        JOURNAL_P_HI_2_1 = 131,
        [Description("ТС2.P_вп2")]
        JOURNAL_P_HI_2_2 = 132,
        [Description("ТС2.P_вп3")]
        JOURNAL_P_HI_2_3 = 133,
        [Description("ТС1.P_нп1")]
        JOURNAL_P_LOW_1_1 = 134,
        [Description("ТС1.P_нп2")]
        JOURNAL_P_LOW_1_2 = 135,
        [Description("ТС1.P_нп3")]
        JOURNAL_P_LOW_1_3 = 136,
        [Description("ТС2.P_нп1")]
        JOURNAL_P_LOW_2_1 = 137,
        [Description("ТС2.P_нп2")]
        JOURNAL_P_LOW_2_2 = 138,
        [Description("ТС2.P_нп3")]
        JOURNAL_P_LOW_2_3 = 139,
        /// <summary>
        /// This is a winter/summer pair at 140 and 141. The matching t pair sits at 166–167 in the
        /// same winter-first order.
        /// </summary>
        [Description("Pхв_дог зимн.")]
        JOURNAL_P_CONTRACT_COLDWATER_WINTER = 140,
        [Description("Pхв_дог летн.")]
        JOURNAL_P_CONTRACT_COLDWATER_SUMMER = 141,
        /// <summary>
        /// T_CONTRACT, T_HI and T_LOW are eight-member groups (six ТС entries plus 7 and 8)
        /// starting at 142, 150 and 158, a stride of 8. JOURNAL_T_HI_7 is 150 + 6 = 156, and its
        /// T_LOW twin is 164.
        /// </summary>
        [Description("ТС1.t_дог1")]
        JOURNAL_T_CONTRACT_1_1 = 142,
        [Description("ТС1.t_дог2")]
        JOURNAL_T_CONTRACT_1_2 = 143,
        [Description("ТС1.t_дог3")]
        JOURNAL_T_CONTRACT_1_3 = 144,
        [Description("ТС2.t_дог1")]
        JOURNAL_T_CONTRACT_2_1 = 145,
        [Description("ТС2.t_дог2")]
        JOURNAL_T_CONTRACT_2_2 = 146,
        [Description("ТС2.t_дог3")]
        JOURNAL_T_CONTRACT_2_3 = 147,
        [Description("t_дог7")]
        JOURNAL_T_CONTRACT_7 = 148,
        [Description("t_дог8")]
        JOURNAL_T_CONTRACT_8 = 149,
        [Description("ТС1.t_вп1")]
        JOURNAL_T_HI_1_1 = 150,
        [Description("ТС1.t_вп2")]
        JOURNAL_T_HI_1_2 = 151,
        [Description("ТС1.t_вп3")]
        JOURNAL_T_HI_1_3 = 152,
        [Description("ТС2.t_вп1")]
        JOURNAL_T_HI_2_1 = 153,
        [Description("ТС2.t_вп2")]
        JOURNAL_T_HI_2_2 = 154,
        [Description("ТС2.t_вп3")]
        JOURNAL_T_HI_2_3 = 155,
        [Description("t_вп7")]
        JOURNAL_T_HI_7 = 156,
        [Description("t_вп8")]
        JOURNAL_T_HI_8 = 157,

        /// <summary>
        /// Each T_LOW member is its T_HI twin plus 8, for example JOURNAL_T_HI_2_3 at 155 and
        /// JOURNAL_T_LOW_2_3 at 163.
        /// </summary>
        [Description("ТС1.t_нп1")]
        JOURNAL_T_LOW_1_1 = 158,
        [Description("ТС1.t_нп2")]
        JOURNAL_T_LOW_1_2 = 159,
        [Description("ТС1.t_нп3")]
        JOURNAL_T_LOW_1_3 = 160,
        [Description("ТС2.t_нп1")]
        JOURNAL_T_LOW_2_1 = 161,
        [Description("ТС2.t_нп2")]
        JOURNAL_T_LOW_2_2 = 162,
        [Description("ТС2.t_нп3")]
        JOURNAL_T_LOW_2_3 = 163,
        [Description("t_нп7")]
        JOURNAL_T_LOW_7 = 164,
        [Description("t_нп8")]
        JOURNAL_T_LOW_8 = 165,
        [Description("tхв_дог зимн.")]
        JOURNAL_T_CONTRACT_COLDWATER_WINTER = 166,
        [Description("tхв_дог летн.")]
        JOURNAL_T_CONTRACT_COLDWATER_SUMMER = 167,
        /// <summary>
        /// Members 168–181 are single settings with no per-channel layout, and they run
        /// consecutively with no repeated value.
        /// </summary>
        [Description("Период измерения t,P")]
        JOURNAL_MEASURE_PERIOD = 168,
        [Description("Единица изм.тепл.энергии")]
        JOURNAL_UNIT_OF_MEASURE_HEAT = 169,
        [Description("Канал tхв")]
        JOURNAL_T_COLDWATER_CHANEL = 170,
        [Description("Канал Pхв")]
        JOURNAL_P_COLDWATER_CHANEL = 171,
        [Description("Канал tвозд")]
        JOURNAL_T_AIR_CHANEL = 172,
        [Description("Дата отчета")]
        JOURNAL_MONTH_ARCHIVE_DAY_CREATE = 173,
        [Description("Восстановление архива")]
        JOURNAL_RECONSTRUCTION_ARCHIVE = 174,
        [Description("Используемый период летний")]
        JOURNAL_USE_PERIOD_IS_SUMMER = 175,
        [Description("Событие смены периода")]
        JOURNAL_EVENT_CHANGE_PERIOD = 176,
        [Description("Сигнал смены периода")]
        JOURNAL_SYGNAL_CHANGE_PERIOD = 177,
        [Description("Начало летнего периода")]
        JOURNAL_SUMMER_START = 178,
        [Description("Начало зимнего периода")]
        JOURNAL_WINTER_START = 179,
        [Description("Коэффициент небаланса расхода")]
        JOURNAL_K_DISBALANSCE = 180,
        [Description("Формула Qобщ")]
        JOURNAL_QGEN_FORMULA = 181,
        /// <summary>
        /// The six empty-pipe members, 182–187, follow the six-member ТС layout, so
        /// JOURNAL_EMPTY_PIPE_CTRL_SYGNAL_2_2 is 182 + 3 + 1 = 186. After 187 the values jump to
        /// 200, which leaves 188–199 unassigned.
        /// </summary>
        [Description("Пустая труба ТС1.V1")]
        JOURNAL_EMPTY_PIPE_CTRL_SYGNAL_1_1 = 182,
        [Description("Пустая труба ТС1.V2")]
        JOURNAL_EMPTY_PIPE_CTRL_SYGNAL_1_2 = 183,
        [Description("Пустая труба ТС1.V3")]
        JOURNAL_EMPTY_PIPE_CTRL_SYGNAL_1_3 = 184,
        [Description("Пустая труба ТС2.V1")]
        JOURNAL_EMPTY_PIPE_CTRL_SYGNAL_2_1 = 185,
        [Description("Пустая труба ТС2.V2")]
        JOURNAL_EMPTY_PIPE_CTRL_SYGNAL_2_2 = 186,
        [Description("Пустая труба ТС2.V3")]
        JOURNAL_EMPTY_PIPE_CTRL_SYGNAL_2_3 = 187,

        //ПАРАМЕТРЫ ТС1.
        [Description("Схема зимняя")]
        JOURNAL_TS1_THERMO_SCHEME_WINTER = 200,
        /// <summary>
        /// The ТС1 section spans 200–248 and the ТС2 section spans 280–328. Each ТС2 member is its
        /// ТС1 counterpart plus 80, for example JOURNAL_TS1_DELTA_T_LOW at 202 and
        /// JOURNAL_TS2_DELTA_T_LOW at 282. This offset holds even where the ТС2 names differ from
        /// the ТС1 pattern. Values 249–279 are unassigned.
        /// </summary>
        [Description("Схема летняя")]
        JOURNAL_TS1_THERMO_SCHEME_SUMMER = 201,
        [Description("dt_нп")]
        JOURNAL_TS1_DELTA_T_LOW = 202,
        [Description("Маска общих НС")]
        JOURNAL_TS1_GENERAL_FLAG_MASK = 203,
        [Description("Событие смены схемы")]
        JOURNAL_TS1_EVENT_CHANGE_SHEME = 204,
        [Description("Сигнал смены схемы")]
        JOURNAL_TS1_SYGNAL_CHANGE_SHEME = 205,
        /// <summary>
        /// The five ADDITIONAL_SETUP members, 206–210, differ only by suffix, which is their
        /// position in the run, so _3 is 206 + 3 = 209. The labels, not the names, say what the
        /// first two hold.
        /// </summary>
        [Description("Режим останова ТС")]
        JOURNAL_TS1_ADDITIONAL_SETUP_0 = 206,
        [Description("Контроль dt")]
        JOURNAL_TS1_ADDITIONAL_SETUP_1 = 207,
        [Description("")]
        JOURNAL_TS1_ADDITIONAL_SETUP_2 = 208,
        [Description("")]
        JOURNAL_TS1_ADDITIONAL_SETUP_3 = 209,
        [Description("")]
        JOURNAL_TS1_ADDITIONAL_SETUP_4 = 210,
        /// <summary>
        /// The winter channel reactions _0 to _9 are 211–220, so value = 211 + suffix. The matching
        /// summer member is 17 higher, because the seven TS_REACTION_WINTER members (221–227) lie
        /// between the two runs. For example, JOURNAL_TS1_CHANEL_REACTION_WINTER_4 is 215 and
        /// JOURNAL_TS1_CHANEL_REACTION_SUMMER_4 is 232.
        /// </summary>
        [Description("Отказ V1")]
        JOURNAL_TS1_CHANEL_REACTION_WINTER_0 = 211,
        [Description("Отказ V2")]
        JOURNAL_TS1_CHANEL_REACTION_WINTER_1 = 212,
        [Description("Отказ V3")]
        JOURNAL_TS1_CHANEL_REACTION_WINTER_2 = 213,
        [Description("G>Gвп")]
        JOURNAL_TS1_CHANEL_REACTION_WINTER_3 = 214,
        [Description("Gотс<G<Gнп")]
        JOURNAL_TS1_CHANEL_REACTION_WINTER_4 = 215,
        [Description("G<Gотс")]
        JOURNAL_TS1_CHANEL_REACTION_WINTER_5 = 216,
        [Description("Отказ t")]
        JOURNAL_TS1_CHANEL_REACTION_WINTER_6 = 217,
        [Description("t>tвп, t<tнп")]
        JOURNAL_TS1_CHANEL_REACTION_WINTER_7 = 218,
        [Description("Отказ P")]
        JOURNAL_TS1_CHANEL_REACTION_WINTER_8 = 219,
        [Description("P>Pвп, P<Pнп")]
        JOURNAL_TS1_CHANEL_REACTION_WINTER_9 = 220,
        /// <summary>
        /// TS_REACTION_WINTER _0 to _6 are 221–227, so value = 221 + suffix. The summer run is
        /// again 17 higher, at 238–244.
        /// </summary>
        [Description("Внеш.событие")]
        JOURNAL_TS1_TS_REACTION_WINTER_0 = 221,
        [Description("dt<dt_нп")]
        JOURNAL_TS1_TS_REACTION_WINTER_1 = 222,
        [Description("dt<0")]
        JOURNAL_TS1_TS_REACTION_WINTER_2 = 223,
        [Description("Небал.<=Kнеб")]
        JOURNAL_TS1_TS_REACTION_WINTER_3 = 224,
        [Description("Небал.>Kнеб")]
        JOURNAL_TS1_TS_REACTION_WINTER_4 = 225,
        [Description("Qо<0")]
        JOURNAL_TS1_TS_REACTION_WINTER_5 = 226,
        [Description("Qгвс<0")]
        JOURNAL_TS1_TS_REACTION_WINTER_6 = 227,
        /// <summary>
        /// The summer runs repeat the winter labels in the same order. Text from the Description
        /// attribute therefore cannot tell a winter member from its summer twin; only the name or
        /// the value can.
        /// </summary>
        [Description("Отказ V1")]
        JOURNAL_TS1_CHANEL_REACTION_SUMMER_0 = 228,
        [Description("Отказ V2")]
        JOURNAL_TS1_CHANEL_REACTION_SUMMER_1 = 229,
        [Description("Отказ V3")]
        JOURNAL_TS1_CHANEL_REACTION_SUMMER_2 = 230,
        [Description("G>Gвп")]
        JOURNAL_TS1_CHANEL_REACTION_SUMMER_3 = 231,
        [Description("Gотс<G<Gнп")]
        JOURNAL_TS1_CHANEL_REACTION_SUMMER_4 = 232,
        [Description("G<Gотс")]
        JOURNAL_TS1_CHANEL_REACTION_SUMMER_5 = 233,
        [Description("Отказ t")]
        JOURNAL_TS1_CHANEL_REACTION_SUMMER_6 = 234,
        [Description("t>tвп, t<tнп")]
        JOURNAL_TS1_CHANEL_REACTION_SUMMER_7 = 235,
        [Description("Отказ P")]
        JOURNAL_TS1_CHANEL_REACTION_SUMMER_8 = 236,
        [Description("P>Pвп, P<Pнп")]
        JOURNAL_TS1_CHANEL_REACTION_SUMMER_9 = 237,
        [Description("Внеш.событие")]
        JOURNAL_TS1_TS_REACTION_SUMMER_0 = 238,
        [Description("dt<dt_нп")]
        JOURNAL_TS1_TS_REACTION_SUMMER_1 = 239,
        [Description("dt<0")]
        JOURNAL_TS1_TS_REACTION_SUMMER_2 = 240,
        [Description("Небал.<=Kнеб")]
        JOURNAL_TS1_TS_REACTION_SUMMER_3 = 241,
        [Description("Небал.>Kнеб")]
        JOURNAL_TS1_TS_REACTION_SUMMER_4 = 242,
        [Description("Qо<0")]
        JOURNAL_TS1_TS_REACTION_SUMMER_5 = 243,
        [Description("Qгвс<0")]
        JOURNAL_TS1_TS_REACTION_SUMMER_6 = 244,
        /// <summary>
        /// The _10 and _11 reactions come after both summer runs, not after _9 of their own run.
        /// JOURNAL_TS1_CHANEL_REACTION_WINTER_10 is 245, not 211 + 10 = 221, which already belongs
        /// to JOURNAL_TS1_TS_REACTION_WINTER_0. Summer _10 and _11 are only 2 above winter, at
        /// 247–248, so the +17 rule does not cover these four.
        /// </summary>
        [Description("Пустая труба")]
        JOURNAL_TS1_CHANEL_REACTION_WINTER_10 = 245,
        [Description("Реверс")]
        JOURNAL_TS1_CHANEL_REACTION_WINTER_11 = 246,
        [Description("Пустая труба")]
        JOURNAL_TS1_CHANEL_REACTION_SUMMER_10 = 247,
        [Description("Реверс")]
        JOURNAL_TS1_CHANEL_REACTION_SUMMER_11 = 248,

        //ПАРАМЕТРЫ ТС2.
        [Description("Схема зимняя")]
        JOURNAL_TS2_THERMO_SCHEME_WINTER = 280,
        [Description("Схема летняя")]
        JOURNAL_TS2_THERMO_SCHEME_SUMMER = 281,
        [Description("dt_нп")]
        JOURNAL_TS2_DELTA_T_LOW = 282,
        [Description("Маска общих НС")]
        JOURNAL_TS2_GENERAL_FLAG_MASK = 283,
        [Description("Событие смены схемы")]
        JOURNAL_TS2_EVENT_CHANGE_SHEME = 284,
        [Description("Сигнал смены схемы")]
        JOURNAL_TS2_SYGNAL_CHANGE_SHEME = 285,
        [Description("Режим останова ТС")]
        JOURNAL_TS2_ADDITIONAL_SETUP_0 = 286,
        [Description("Контроль dt")]
        JOURNAL_TS2_ADDITIONAL_SETUP_1 = 287,
        [Description("")]
        JOURNAL_TS2_ADDITIONAL_SETUP_2 = 288,
        [Description("")]
        JOURNAL_TS2_ADDITIONAL_SETUP_3 = 289,
        [Description("")]
        JOURNAL_TS2_ADDITIONAL_SETUP_4 = 290,
        /// <summary>
        /// The ТС2 winter reactions have no _WINTER in their names (JOURNAL_TS2_CHANEL_REACTION_n
        /// and JOURNAL_TS2_TS_REACTION_n), while the summer ones keep _SUMMER. Swapping TS1 for TS2
        /// in a ТС1 winter name therefore gives a string that Enum.Parse will not find. The values
        /// still follow the ТС1 layout plus 80: JOURNAL_TS2_CHANEL_REACTION_0 is 211 + 80 = 291.
        /// </summary>
        [Description("Отказ V1")]
        JOURNAL_TS2_CHANEL_REACTION_0 = 291,
        [Description("Отказ V2")]
        JOURNAL_TS2_CHANEL_REACTION_1 = 292,
        [Description("Отказ V3")]
        JOURNAL_TS2_CHANEL_REACTION_2 = 293,
        [Description("G>Gвп")]
        JOURNAL_TS2_CHANEL_REACTION_3 = 294,
        [Description("Gотс<G<Gнп")]
        JOURNAL_TS2_CHANEL_REACTION_4 = 295,
        [Description("G<Gотс")]
        JOURNAL_TS2_CHANEL_REACTION_5 = 296,
        [Description("Отказ t")]
        JOURNAL_TS2_CHANEL_REACTION_6 = 297,
        [Description("t>tвп, t<tнп")]
        JOURNAL_TS2_CHANEL_REACTION_7 = 298,
        [Description("Отказ P")]
        JOURNAL_TS2_CHANEL_REACTION_8 = 299,
        [Description("P>Pвп, P<Pнп")]
        JOURNAL_TS2_CHANEL_REACTION_9 = 300,
        [Description("Внеш.событие")]
        JOURNAL_TS2_TS_REACTION_0 = 301,
        [Description("dt<dt_нп")]
        JOURNAL_TS2_TS_REACTION_1 = 302,
        [Description("dt<0")]
        JOURNAL_TS2_TS_REACTION_2 = 303,
        [Description("Небал.<=Kнеб")]
        JOURNAL_TS2_TS_REACTION_3 = 304,
        [Description("Небал.>Kнеб")]
        JOURNAL_TS2_TS_REACTION_4 = 305,
        [Description("Qо<0")]
        JOURNAL_TS2_TS_REACTION_5 = 306,
        [Description("Qгвс<0")]
        JOURNAL_TS2_TS_REACTION_6 = 307,
        [Description("Отказ V1")]
        JOURNAL_TS2_CHANEL_REACTION_SUMMER_0 = 308,
        [Description("Отказ V2")]
        JOURNAL_TS2_CHANEL_REACTION_SUMMER_1 = 309,
        [Description("Отказ V3")]
        JOURNAL_TS2_CHANEL_REACTION_SUMMER_2 = 310,
        [Description("G>Gвп")]
        JOURNAL_TS2_CHANEL_REACTION_SUMMER_3 = 311,
        [Description("Gотс<G<Gнп")]
        JOURNAL_TS2_CHANEL_REACTION_SUMMER_4 = 312,
        [Description("G<Gотс")]
        JOURNAL_TS2_CHANEL_REACTION_SUMMER_5 = 313,
        [Description("Отказ t")]
        JOURNAL_TS2_CHANEL_REACTION_SUMMER_6 = 314,
        [Description("t>tвп, t<tнп")]
        JOURNAL_TS2_CHANEL_REACTION_SUMMER_7 = 315,
        [Description("Отказ P")]
        JOURNAL_TS2_CHANEL_REACTION_SUMMER_8 = 316,
        [Description("P>Pвп, P<Pнп")]
        JOURNAL_TS2_CHANEL_REACTION_SUMMER_9 = 317,
        [Description("Внеш.событие")]
        JOURNAL_TS2_TS_REACTION_SUMMER_0 = 318,
        [Description("dt<dt_нп")]
        JOURNAL_TS2_TS_REACTION_SUMMER_1 = 319,
        [Description("dt<0")]
        JOURNAL_TS2_TS_REACTION_SUMMER_2 = 320,
        [Description("Небал.<=Kнеб")]
        JOURNAL_TS2_TS_REACTION_SUMMER_3 = 321,
        [Description("Небал.>Kнеб")]
        JOURNAL_TS2_TS_REACTION_SUMMER_4 = 322,
        [Description("Qо<0")]
        JOURNAL_TS2_TS_REACTION_SUMMER_5 = 323,
        [Description("Qгвс<0")]
        JOURNAL_TS2_TS_REACTION_SUMMER_6 = 324,
        /// <summary>
        /// As in ТС1, _10 and _11 come after the summer runs: winter at 325–326 and summer at
        /// 327–328, each 80 above its ТС1 twin. These winter members do carry _WINTER in their
        /// names.
        /// </summary>
        [Description("Пустая труба")]
        JOURNAL_TS2_CHANEL_REACTION_WINTER_10 = 325,
        [Description("Реверс")]
        JOURNAL_TS2_CHANEL_REACTION_WINTER_11 = 326,
        [Description("Пустая труба")]
        JOURNAL_TS2_CHANEL_REACTION_SUMMER_10 = 327,
        [Description("Реверс")]
        JOURNAL_TS2_CHANEL_REACTION_SUMMER_11 = 328,
        //Дополнительный массив причин останова для Qобщ
        [Description("Отказ V")]
        JOURNAL_ADD_CHANEL_REACTION_0 = 360,
        /// <summary>
        /// The four additional reactions occupy 360–363. _0 carries the single label Отказ V, and
        /// _1 to _3 carry the same labels as ТС channel reactions _3 to _5. Values 329–359 before
        /// this run are unassigned.
        /// </summary>
        [Description("G>Gвп")]
        JOURNAL_ADD_CHANEL_REACTION_1 = 361,
        [Description("Gотс<G<Gнп")]
        JOURNAL_ADD_CHANEL_REACTION_2 = 362,
        [Description("G<Gотс")]
        JOURNAL_ADD_CHANEL_REACTION_3 = 363,

        //ПАРАМЕТРЫ ДОСТУПА
        [Description("Пароль")]
        JOURNAL_PASSWORD = 364,
        /// <summary>
        /// The access section continues straight on from 363, starting with JOURNAL_PASSWORD at
        /// 364. From here every value up to 423 is assigned, with no gap.
        /// </summary>
        [Description("Разрешить использование пароля")]
        JOURNAL_SETUP_PARAMS = 365,
        [Description("Корректировка")]
        JOURNAL_RTC_CORRECTION_VALUE = 366,
        [Description("Автоперевод")]
        JOURNAL_RTC_AUTO_TRANSLATION = 367,
        /// <summary>
        /// Each of the two ports uses four consecutive values, port 1 at 368–371 and port 2 at
        /// 372–375, so a port-2 member is its port-1 counterpart plus 4. For example,
        /// JOURNAL_UART_SPEED_0 is 369 and JOURNAL_UART_SPEED_1 is 373. The names count ports from
        /// 0 while the labels count from 1. Port 2's fourth slot is JOURNAL_INTERFACE_RESERVE_1,
        /// not an interface-type member.
        /// </summary>
        [Description("Сетевой адрес порта 1")]
        JOURNAL_NET_ADDRESS_0 = 368,
        [Description("Скорость порта 1")]
        JOURNAL_UART_SPEED_0 = 369,
        [Description("Задержка таймаута порта 1")]
        JOURNAL_DELAY_PACKET_0 = 370,
        [Description("Внешнее устройство порта 1")]
        JOURNAL_INTERFACE_TYPE_0 = 371,
        [Description("Сетевой адрес порта 2")]
        JOURNAL_NET_ADDRESS_1 = 372,
        [Description("Скорость порта 2")]
        JOURNAL_UART_SPEED_1 = 373,
        [Description("Задержка таймаута порта 2")]
        JOURNAL_DELAY_PACKET_1 = 374,
        [Description("")]
        JOURNAL_INTERFACE_RESERVE_1 = 375,
        /// <summary>
        /// Virtual channel members exist only for DINA to DIND, 376–379. DIN1 and DIN2 have none,
        /// unlike in the inversion and delay runs that follow.
        /// </summary>
        [Description("Канал DINA")]
        JOURNAL_CHANEL_VIRTUAL_DINA = 376,
        [Description("Канал DINB")]
        JOURNAL_CHANEL_VIRTUAL_DINB = 377,
        [Description("Канал DINC")]
        JOURNAL_CHANEL_VIRTUAL_DINC = 378,
        [Description("Канал DIND")]
        JOURNAL_CHANEL_VIRTUAL_DIND = 379,
        /// <summary>
        /// The inversion and delay runs list the inputs in the same order (DIN1, DIN2, DINA, DINB,
        /// DINC, DIND), so a delay member is its inversion member plus 6. For example,
        /// JOURNAL_INVERSION_DINB is 383 and JOURNAL_DELAY_DINB is 389.
        /// </summary>
        [Description("Инверсия DIN1")]
        JOURNAL_INVERSION_DIN1 = 380,
        [Description("Инверсия DIN2")]
        JOURNAL_INVERSION_DIN2 = 381,
        [Description("Инверсия DINA")]
        JOURNAL_INVERSION_DINA = 382,
        [Description("Инверсия DINB")]
        JOURNAL_INVERSION_DINB = 383,
        [Description("Инверсия DINC")]
        JOURNAL_INVERSION_DINC = 384,
        [Description("Инверсия DIND")]
        JOURNAL_INVERSION_DIND = 385,
        [Description("Задержка DIN1")]
        JOURNAL_DELAY_DIN1 = 386,
        [Description("Задержка DIN2")]
        JOURNAL_DELAY_DIN2 = 387,
        [Description("Задержка DINA")]
        JOURNAL_DELAY_DINA = 388,
        [Description("Задержка DINB")]
        JOURNAL_DELAY_DINB = 389,
        [Description("Задержка DINC")]
        JOURNAL_DELAY_DINC = 390,
        [Description("Задержка DIND")]
        JOURNAL_DELAY_DIND = 391,

        //ПАРАМЕТРЫ СВЯЗИ
        [Description("Номер телефона диспетчера")]
        JOURNAL_SMS_DISPATCHER_NUMBER = 392,
        [Description("Интервал отправки SMS")]
        JOURNAL_SMS_SEND_INTERVAL = 393,
        /// <summary>
        /// The seven SMS mask members, 394–400, list the same masks in the same order as the DOUT
        /// mask members at 407–413, which are 13 higher. For example, JOURNAL_SMS_CHANEL_NS2 is 398
        /// and JOURNAL_DOUT_CHANEL_NS2 is 411.
        /// </summary>
        [Description("Аппаратные НС (SMS маска)")]
        JOURNAL_SMS_SYSTEM_NS = 394,
        [Description("Общие НС (SMS маска)")]
        JOURNAL_SMS_GENERAL_NS = 395,
        [Description("Дополнительные НС (SMS маска)")]
        JOURNAL_SMS_ADDITIONAL_NS = 396,
        [Description("ТС1.Кан.НС (SMS маска)")]
        JOURNAL_SMS_CHANEL_NS1 = 397,
        [Description("ТС2.Кан.НС (SMS маска)")]
        JOURNAL_SMS_CHANEL_NS2 = 398,
        [Description("ТС1.НС_ТС (SMS маска)")]
        JOURNAL_SMS_NS_TS1 = 399,
        [Description("ТС2.НС_ТС (SMS маска)")]
        JOURNAL_SMS_NS_TS2 = 400,
        /// <summary>
        /// The server address and port are adjacent at 401 and 402, and JOURNAL_USE_CONFIGURATION
        /// at 403 closes the section.
        /// </summary>
        [Description("IP адрес")]
        JOURNAL_SERVER_IP = 401,
        [Description("TCP порт")]
        JOURNAL_SERVER_PORT = 402,
        [Description("Использовать интернет настройки")]
        JOURNAL_USE_CONFIGURATION = 403,

        //ПАРАМЕТРЫ ВХОДОВ И ВЫХОДОВ
        [Description("Инверсия выходов")]
        JOURNAL_OUTPUT_POLARITY = 404,
        /// <summary>
        /// DOUT1 and DOUT2 map to JOURNAL_OUTPUT_MODE_1 and JOURNAL_OUTPUT_MODE_2 at 405 and 406.
        /// Here the names count from 1, unlike the port members above, which count from 0.
        /// </summary>
        [Description("Режим DOUT1")]
        JOURNAL_OUTPUT_MODE_1 = 405,
        [Description("Режим DOUT2")]
        JOURNAL_OUTPUT_MODE_2 = 406,
        [Description("Аппаратные НС (DOUT маска)")]
        JOURNAL_DOUT_SYSTEM_NS = 407,
        [Description("Общие НС (DOUT маска)")]
        JOURNAL_DOUT_GENERAL_NS = 408,
        [Description("Дополнительные НС (DOUT маска)")]
        JOURNAL_DOUT_ADDITIONAL_NS = 409,
        [Description("ТС1.Кан.НС (DOUT маска)")]
        JOURNAL_DOUT_CHANEL_NS1 = 410,
        [Description("ТС2.Кан.НС (DOUT маска)")]
        JOURNAL_DOUT_CHANEL_NS2 = 411,
        [Description("ТС1.НС_ТС (DOUT маска)")]
        JOURNAL_DOUT_NS_TS1 = 412,
        [Description("ТС2.НС_ТС (DOUT маска)")]
        JOURNAL_DOUT_NS_TS2 = 413,
        [Description("Телеметрический режим")]
        JOURNAL_TELEMETRIC_MODE = 414,

        //ПАРАМЕТРЫ ТЕЛЕМЕТРИИ
        [Description("Параметр П1")]
        JOURNAL_PARAM_1 = 415,
        /// <summary>
        /// The two parameters and two coefficients take 415–418, and each suffix of 1 or 2 matches
        /// the number in its label.
        /// </summary>
        [Description("Параметр П2")]
        JOURNAL_PARAM_2 = 416,
        [Description("Коэффициент К1")]
        JOURNAL_KOEF_1 = 417,
        [Description("Коэффициент К2")]
        JOURNAL_KOEF_2 = 418,

        //ПАРАМЕТРЫ ТАЙМЕРА
        [Description("Режим таймера")]
        JOURNAL_MODE_DOUT_TIMETABLE = 419,
        /// <summary>
        /// The timer members, 419–423, end the settings. Nothing is assigned after 423 until 512,
        /// so any value from 424 to 511 is undefined.
        /// </summary>
        [Description("Недельное расписание")]
        JOURNAL_WEEK_DOUT_TIMETABLE = 420,
        [Description("Месячное расписание")]
        JOURNAL_MONTH_DOUT_TIMETABLE = 421,
        [Description("Начало интервала таймера DOUT")]
        JOURNAL_START_DOUT_TIME = 422,
        [Description("Окончание интервала таймера DOUT")]
        JOURNAL_STOP_DOUT_TIME = 423,

        //ТЕКУЩИЕ ПОКАЗАНИЯ
        [Description("Qобщ")]
        JOURNAL_Q_GENERAL = 512,
        /// <summary>
        /// The general readings run 512–520. The labels for 513–515 name both V and E, while the
        /// names carry only V. Members 516–518 are JOURNAL_T7 to JOURNAL_T9 with Траб. labels, and
        /// they are separate from the t members earlier in the enum.
        /// </summary>
        [Description("V7/E7")]
        JOURNAL_V7 = 513,
        [Description("V8/E8")]
        JOURNAL_V8 = 514,
        [Description("V9/E9")]
        JOURNAL_V9 = 515,
        [Description("Траб.7")]
        JOURNAL_T7 = 516,
        [Description("Траб.8")]
        JOURNAL_T8 = 517,
        [Description("Траб.9")]
        JOURNAL_T9 = 518,
        [Description("Твкл")]
        JOURNAL_WORK_TIME = 519,
        [Description("Твыкл")]
        JOURNAL_OFF_TIME = 520,

        /// <summary>
        /// The ТС1 readings run 530–552 and the ТС2 readings run 560–582, so each ТС2 reading is
        /// its ТС1 twin plus 30. For example, JOURNAL_TS1_V2 is 540 and JOURNAL_TS2_V2 is 570.
        /// Values 521–529 and 553–559 are unassigned.
        /// </summary>
        [Description("Qо")]
        JOURNAL_TS1_QO = 530,
        [Description("Qгвс")]
        JOURNAL_TS1_QGVS = 531,
        [Description("M1")]
        JOURNAL_TS1_M1 = 532,
        [Description("M2")]
        JOURNAL_TS1_M2 = 533,
        [Description("M3")]
        JOURNAL_TS1_M3 = 534,
        /// <summary>
        /// Both M and V have a plain member and an R member for each of channels 1–3, with the
        /// plain three first and the R three after. An R member is therefore its plain twin plus 3:
        /// JOURNAL_TS1_M2R is 533 + 3 = 536, and JOURNAL_TS1_V1R is 539 + 3 = 542.
        /// </summary>
        [Description("M1R")]
        JOURNAL_TS1_M1R = 535,
        [Description("M2R")]
        JOURNAL_TS1_M2R = 536,
        [Description("M3R")]
        JOURNAL_TS1_M3R = 537,
        [Description("dM")]
        JOURNAL_TS1_DM = 538,
        [Description("V1")]
        JOURNAL_TS1_V1 = 539,
        [Description("V2")]
        JOURNAL_TS1_V2 = 540,
        [Description("V3")]
        JOURNAL_TS1_V3 = 541,
        [Description("V1R")]
        JOURNAL_TS1_V1R = 542,
        [Description("V2R")]
        JOURNAL_TS1_V2R = 543,
        [Description("V3R")]
        JOURNAL_TS1_V3R = 544,
        [Description("Траб.ТС")]
        JOURNAL_TS1_WORK_TIME = 545,
        [Description("Тост.ТС")]
        JOURNAL_TS1_STOP_TIME = 546,
        /// <summary>
        /// TIME_0 to TIME_5 are 547–552, so value = 547 + suffix. The suffix is only a position;
        /// the label gives the meaning.
        /// </summary>
        [Description("Траб.шт")]
        JOURNAL_TS1_TIME_0 = 547,
        [Description("Тmin")]
        JOURNAL_TS1_TIME_1 = 548,
        [Description("Тmax")]
        JOURNAL_TS1_TIME_2 = 549,
        [Description("Тdt")]
        JOURNAL_TS1_TIME_3 = 550,
        [Description("Тф")]
        JOURNAL_TS1_TIME_4 = 551,
        [Description("Тпуст.тр")]
        JOURNAL_TS1_TIME_5 = 552,

        //ТС2
        [Description("Qо")]
        JOURNAL_TS2_QO = 560,
        [Description("Qгвс")]
        JOURNAL_TS2_QGVS = 561,
        [Description("M1")]
        JOURNAL_TS2_M1 = 562,
        [Description("M2")]
        JOURNAL_TS2_M2 = 563,
        [Description("M3")]
        JOURNAL_TS2_M3 = 564,
        [Description("M1R")]
        JOURNAL_TS2_M1R = 565,
        [Description("M2R")]
        JOURNAL_TS2_M2R = 566,
        [Description("M3R")]
        JOURNAL_TS2_M3R = 567,
        [Description("dM")]
        JOURNAL_TS2_DM = 568,
        [Description("V1")]
        JOURNAL_TS2_V1 = 569,
        [Description("V2")]
        JOURNAL_TS2_V2 = 570,
        [Description("V3")]
        JOURNAL_TS2_V3 = 571,
        [Description("V1R")]
        JOURNAL_TS2_V1R = 572,
        [Description("V2R")]
        JOURNAL_TS2_V2R = 573,
        [Description("V3R")]
        JOURNAL_TS2_V3R = 574,
        [Description("Траб.ТС")]
        JOURNAL_TS2_WORK_TIME = 575,
        [Description("Тост.ТС")]
        JOURNAL_TS2_STOP_TIME = 576,
        [Description("Траб.шт")]
        JOURNAL_TS2_TIME_0 = 577,
        [Description("Тmin")]
        JOURNAL_TS2_TIME_1 = 578,
        [Description("Тmax")]
        JOURNAL_TS2_TIME_2 = 579,
        [Description("Тdt")]
        JOURNAL_TS2_TIME_3 = 580,
        [Description("Тф")]
        JOURNAL_TS2_TIME_4 = 581,
        /// <summary>
        /// JOURNAL_TS2_TIME_5 at 582 is the highest value in the enum, so any larger number cast to
        /// this type is undefined.
        /// </summary>
        [Description("Тпуст.тр")]
        JOURNAL_TS2_TIME_5 = 582,
    }
#pragma warning restore 1591
}
