/*
 * Declares two enums: journal parameter types, and fault parameter indexes whose Description
 * attributes carry display labels that can be read through reflection.
 */
using System.ComponentModel;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Типы параметров журнала
    /// </summary>
    public enum Vkt9JournalTypeParamEnum
    {
        /// <summary>
        /// Members have no explicit values, so inserting or reordering one shifts every value after
        /// it; here EMPTY_TYPE is 0 and PRESSURE_TYPE is 13.
        /// </summary>
        EMPTY_TYPE,
        BOOL_TYPE,
        U_CHAR_TYPE,
        S_CHAR_TYPE,

        U_SHORT_TYPE,
        S_SHORT_TYPE,

        U_LONG_TYPE,
        S_LONG_TYPE,

        FLOAT_TYPE,
        TIME_TYPE,
        EXACT_TYPE,
        STRING_TYPE,

        TEMPERATURE_TYPE,
        PRESSURE_TYPE,
    };

    /// <summary>
    /// Идексы параметров неисправностей
    /// </summary>
    public enum Vkt9NotStaffIndexParamEnum
    {
        /// <summary>
        /// NS_SYSTEM_ERRORS through NS_TS_FLAGS_TS2 take the values 0 to 6 in declaration order.
        /// </summary>
        [Description("Апп.НС")]
        NS_SYSTEM_ERRORS,

        [Description("Общ.НС")]
        NS_GENERAL_FLAGS,

        [Description("Доп.НС")]
        NS_ADDITIONAL_STAFF,

        [Description("ТС1.Кан.НС")]
        NS_CHANEL_FLAGS_TS1,
        [Description("ТС2.Кан.НС")]
        NS_CHANEL_FLAGS_TS2,

        [Description("ТС1.НС_ТС")]
        NS_TS_FLAGS_TS1,
        [Description("ТС2.НС_ТС")]
        NS_TS_FLAGS_TS2,
    }

}
