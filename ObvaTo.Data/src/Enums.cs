/*
 * Defines the enumerations the data layer shares: request stages, node and message kinds, measure
 * groups and units, file, export and mailing kinds, device command and unit codes, and installer
 * result codes. Each name stands for a fixed integer, so code that keeps or compares these values
 * depends on the numbers, and moving a member that has no explicit value shifts every implicit
 * value after it. Several enums pin values with explicit numbers and leave gaps, and
 * MeasureUnitTypeEnum and FileFormatEnum define aliases that share a number with another member.
 * Some members carry a System.ComponentModel Description attribute with readable text, and three
 * enums are bit flags combined with |.
 */
using DevExpress.Data.Filtering;
using System;
using System.ComponentModel;
using System.Data.OleDb;

namespace ObvaTo.Data
{
    /// <summary>
    /// A field of this type that is never assigned holds 0, which is NoRequest; ReadEquipType,
    /// ReadSerialNumber and DeleteSessions follow as 1, 2 and 3.
    /// </summary>
    public enum FreeReportRequestStage
    {
        NoRequest, //запроса нет
        ReadEquipType,
        ReadSerialNumber,
        DeleteSessions
    }

    /// <summary>
    /// Numbering starts at 1, so 0, the default of an unassigned field, matches no member; Consumer
    /// is pinned at 3 and Heat through Resident follow as 4 through 14.
    /// </summary>
    public enum NodeTypeEnum
    {
        [Description("Обычный")]
        Ordinary = 1,
        [Description("Жилой дом")]
        ResidentialBuilding = 2,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Consumer = 3,
        Heat,
        Indicator,
        InputOutput,
        ManualBalance,
        Master,
        MeasureBilling,
        NodeTypeUgoo,
        NodeTypeUspd,
        Object,
        Real,
        Resident,
    }

    /// <summary>
    /// Список возможных проблем при попытке чтения архивных данных из прибора
    /// </summary>
    public enum PollDataControlMessageEnum
    {
        /// <summary>
        /// Messages count from 0 in order, so NoHourArchive is 0, NoDayArchive 1 and NoTimeSync 11;
        /// Control, pinned at 12, carries on directly after it.
        /// </summary>
        [Description("Нет часового архива")]
        NoHourArchive,
        [Description("Нет суточного архива")]
        NoDayArchive,
        [Description("Нет месячного архива")]
        NoMonthArchive,
        [Description("Нет годового архива")]
        NoYearArchive,
        [Description("Контроль поступления архивных данных отключен")]
        PollDataControlDisable,
        [Description("Нет текущих данных наборов")]
        NoSetParams,
        [Description("Нет текущих событий")]
        NoEquipEvents,
        [Description("Нет настроечных параметров")]
        NoEquipCustomizing,
        [Description("Не записаны параметры ХВ")]
        NoSetDataColdWater,
        [Description("Нет текущих параметров ХВ")]
        NoColdWater,
        [Description("Нет базы параметров")]
        NoEquipDatabaseParams,
        [Description("Время не синхронизировано")]
        NoTimeSync,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Control = 12,
        /// <summary>
        /// CurrentControl is 13 and the run ends with WorkSetDataColdWaterControl at 19; none of
        /// the members from Control onward has a Description attribute.
        /// </summary>
        CurrentControl,
        CurrentReadingsCustomizingControl,
        EquipDatabaseParamsControl,
        ParamsControl,
        PollDataEventsLogControl,
        SetDateTimeControl,
        WorkSetDataColdWaterControl,
    }

    /// <summary>
    /// Системные сообщения, будем передавать код сообщения в исключении
    /// </summary>
    public enum ErrorMessageEnum
    {
        /// <summary>
        /// NotEquipSettings is 0, so an unassigned value of this type reads as that error and not
        /// as NoErrors, which is 3; CheckEquipSettings is pinned at 2 and SystemTime ends at 4.
        /// </summary>
        [Description("Не заданы настройки прибора")]
        NotEquipSettings,
        [Description("Неверная дата или время в приборе")]
        ErrorEquipTime,
        // Members used by other parts (appended after the existing values; no existing value changed)
        CheckEquipSettings = 2,
        NoErrors,
        SystemTime,
    }

    /// <summary>
    /// Виды физических величин
    /// </summary>
    public enum MeasureUnitGroupTypeEnum
    {
        None,
        TimeSpan,
        Temperature,
        ThermalEnergy,
        ThermalPower,
        ElectricEnergyActive,
        ElectricPowerActive,
        ElectricEnergyReactive,
        ElectricPowerReactive,
        Weight,
        WeightExpense,
        Volume,
        VolumeExpense,
        ThermalEnergyOnVolume,
        Pressure,
        ElectricConst,
        /// <summary>
        /// Resistance and Velocity are pinned at 18 and 19 after ElectricConst (15), leaving 16 and
        /// 17 without a member; Level then takes 20.
        /// </summary>
        Resistance = 18,
        Velocity = 19,
        Level,
        /// <summary>
        /// ElectricPowerFull is pinned at 22, so 21 has no member and Voltage through TimeSpanMonth
        /// run from 23 to 33.
        /// </summary>
        ElectricPowerFull = 22,
        Voltage,
        Amperage,
        Frequency,
        Area,
        Impulse,
        Density,
        ImpulseExpense,
        Enthalpy,
        Сonductivity,
        ImpulsePerVolume,
        TimeSpanMonth,
        // Members used by other parts (appended after the existing values; no existing value changed)
        AVERAGE_COUNT = 34,
        /// <summary>
        /// AVERAGE_COUNT is 34, so DateAndTime here is 35 and the rest count on to eReactivePower
        /// at 61; it does not equal MeasureUnitTypeEnum.DateAndTime, which is 239.
        /// </summary>
        DateAndTime,
        Electric,
        Energy,
        Flow,
        Heat,
        M,
        Mass,
        P,
        PerSecond,
        Power,
        PowerConsumption,
        PowerFlow,
        Q,
        RawData,
        RelatedTemp,
        T,
        Time,
        Unknown,
        V,
        VolumePerTime,
        VolumePerTimeHeat,
        eCurrent,
        eDoubleCurrent,
        eDoubleElectricPower,
        eElectricPower,
        ePower,
        eReactivePower,
    }

    /// <summary>
    /// Единицы измерения
    /// </summary>
    public enum MeasureUnitTypeEnum
    {
        /// <summary>
        /// None and EmptyDash take 0 and 1; EmptySpace and Various are pinned at 37 and 36 and
        /// Time_Dash_Separator restarts the count at 2, so their place in the list does not decide
        /// their numbers.
        /// </summary>
        None,
        EmptyDash,
        EmptySpace = 37,
        Various = 36,
        Time_Dash_Separator = 2,
        Date_Dash_Separator,
        Millimeter,
        /// <summary>
        /// Counting on from Time_Dash_Separator (2), Millimeter is 4, MeterCubic 5, MeterCubicHour
        /// 7 and Celsius 10; many aliases at the end reuse exactly these numbers.
        /// </summary>
        MeterCubic,
        MeterCubicPerMeterCubic,
        MeterCubicHour,
        KilogramPerMeterCubic,
        KilogramPerKilogram,
        Celsius,
        InverseCelsius,
        KiloPascal,
        MegaPascal,
        GigaJoule,
        GigaJoulePerHour,
        MegaJoulePerCubicMeter,
        Ton,
        TonPerHour,
        MillimeterHg,
        MU_20,
        MU_21,
        /// <summary>
        /// DontUse_ members are ordinary values with their own numbers, this one 22, and the
        /// compiler treats them like any other member.
        /// </summary>
        DontUse_Duplicate_MU_22_Minute,
        KiloWatt_E,
        KiloVar_E,
        KiloWattHour_E,
        KiloVarHour_E,
        Const_E,
        Hour,
        Time_Hour_Minute_Dash_Separator,
        Second,
        Date_Day_Month_Dash_Separator,
        DontUse_Duplicate_MU_32_KiloPascal,
        Percent,
        /// <summary>
        /// Pinned at 38 though it follows Percent (33); KiloGram then resets the count to 34, so
        /// KilogramPerHour is 35, and 36, 37 and 38 belong to Various, EmptySpace and this member.
        /// </summary>
        DontUse_Duplicate_MU_38_Percent = 38,
        KiloGram = 34,
        KilogramPerHour,
        /// <summary>
        /// MU_39 is pinned at 39, then MU_40, MU_41 and MU_42 follow on the same line, after which
        /// Day is 43.
        /// </summary>
        MU_39 = 39, MU_40, MU_41, MU_42,
        Day,
        Minute,
        ThousandMeterCubic,
        DontUse_Duplicate_MU_46_Ton,
        ThousandMeterCubicPerHour,
        DontUse_Duplicate_MU_48_TonPerHour,
        DateTime,
        Baud,
        LiterMinute,
        MeterSecond,
        ImpulsePerLiter,
        LiterPerImpulse,
        Hertz,
        ImpulsePerGigaJoule,
        /// <summary>
        /// KiloJoulePerKilogram and Ohm are written as 57 and 58, the same numbers counting from
        /// ImpulsePerGigaJoule (56) would give; KiloMeterSecond at 64 likewise follows 63.
        /// </summary>
        KiloJoulePerKilogram = 57,
        Ohm = 58,
        MU_59,
        Millisecond,
        JoulePerKilogram,
        MeterCubicSecond,
        DontUse_Duplicate_MU_63_ImpulsePerMeterCubic,
        KiloMeterSecond = 64,
        Microsecond,
        Centistokes,
        MeterCubicPerImpulse,
        MegaHertz,
        MU_69,
        MilliAmper,
        Time_Colon_Separator,
        MU_72, 
        MiliMeterSecond, 
        Liter, 
        Meter,
        TonPerMeterCubic,
        KilogrammPerMinute,
        DateShort,
        MU_79,
        MU_80,
        Volt,
        Centimeter,
        Amper,
        MU_84,
        MU_85,
        MU_86,
        Watt_E,
        Var_E,
        Va_E,
        Degree,
        ImpulsePerMinute,
        MegaCaloriePerTon,
        GigaCaloriePerHour,
        ImpulsePerMeterCubic,
        GigaCalorie,
        MegaWatt,
        GigaJoulePerTon,
        TonPerMinute,
        DontUse_MU_99_DateTimeWithDayOfWeek,
        SquareMeter,
        TeraJoule,
        KiloTon,
        MegaJoule,
        Bar,
        KiloGramForceSquareCentimeter,
        KiloGramForceSquareMeter,
        MegaWattHour,
        QuadraticCorrection,
        ImpulsePerKilogramm,
        ImpulsePerMeter,
        AtmospherePressure,
        KiloVa_E,
        KiloJoule,
        VaHour_E,
        KiloVaHour_E,
        MegaVaHour_E,
        WattHour_E,
        VarHour_E,
        GigaCaloriePerMeterCubic,
        KiloCaloriePerMeterCubic,
        MicroAmper,
        milliWattHour_E,
        milliVarHour_E,
        milliWatt_E,
        milliVar_E,
        KiloWatt,
        Kelvin,
        MeterCubicMinute,
        LiterSecond,
        LiterHour,
        Date,
        KiloWattHour,
        MeterCubicCelsius,
        MegaWatt_E,
        MegaWattHour_E,
        MegaVar_E,
        MegaVarHour_E,
        MegaVa_E,
        Decibel,
        MicroMeter,
        KiloWattHourPerMeterCubic,
        AmperHour,
        WattHour,
        GigaWatt,
        TeraCaloriePerHour,
        TeraCalorie,
        TeraJoulePerHour,
        KiloTonPerHour,
        GramPerSecond,
        MilliVolt,
        KiloVolt,
        MeterCubicDay,
        KiloOhm,
        Impulse,
        DecibelmilliWatt,
        /// <summary>
        /// KiloCalorie is pinned at 157 after DecibelmilliWatt (155), so 156 has no member;
        /// MegaCalorie and the units after it count on from 158.
        /// </summary>
        KiloCalorie = 157,
        MegaCalorie,
        KiloCaloriePerHour,
        MegaCaloriePerHour,
        KiloCaloriePerImpulse,
        MegaCaloriePerImpulse,
        GigaCaloriePerImpulse,
        KiloWattHourPerImpulse,
        MegaWattHourPerImpulse,
        GigaJoulePerImpulse,
        milliBar,
        KilogrammPerSecond,
        KilogrammPerMeterSecond,
        MicroLiterPerSecond,
        JoulePerSecond,
        MicroLiter,
        Gram,
        Joule,
        WattHour_E_PerImpulse,
        GramPerMeterCubic,
        Pascal,
        Watt,
        MilliAmperHour,
        Psi,
        GramForceSquareCentimeter,
        Torr,
        MillimeterH2O,
        MeterH2O,
        Nanosecond,
        GallonUS,
        FootCubic,
        BTU,
        GallonUK,

        /// <summary>
        /// The blank line does not reset counting: MegaJoulePerTon follows GallonUK (189) as 190,
        /// Month lands on 199 and MillimeterPerGram ends the run at 204.
        /// </summary>
        MegaJoulePerTon,
        ImpulsePerHour,
        KilogramPerLiter,
        KiloCaloriePerKilogramm,
        InverseOhm, 
        SiemensPerMeter,
        MicroSiemensPerCentimeter,
        Watt_RadioFreqPower,
        MilliWatt_RadioFreqPower,

        Month,
        Quarter,
        Year ,

        BitPerSecond,

        SquareMillimeter,
        MillimeterPerGram,
        // Members used by other parts (appended after the existing values; no existing value changed).
        // A name that stands for a unit above points at it; the others keep the numbers they had.
        AW = 205,
        /// <summary>
        /// An alias such as Atm holds the same number as AtmospherePressure (111), so both compare
        /// equal and Enum.Parse of either name gives 111, a switch cannot list both as separate
        /// cases, and for a number shared by several names ToString and Enum.GetName may return any
        /// one of them.
        /// </summary>
        Atm = AtmospherePressure,
        /// <summary>
        /// The explicit numbers count positions in this list with alias rows still taking a slot:
        /// AW is 205, Atm's slot 206 stays unused, BarG is 207, and Barr and C leave 208 and 209
        /// empty before C1 at 210.
        /// </summary>
        BarG = 207,
        Barr = Bar,
        C = Celsius,
        C1 = 210,
        Celcium = Celsius,
        Consumption = 212,
        ConventionalUnit = 213,
        Count = 214,
        Cubic = MeterCubic,
        CubicMeter = MeterCubic,
        CubicMeterDevidedHour = MeterCubicHour,
        CubicMeterPerHour = MeterCubicHour,
        CubicMetre = MeterCubic,
        CubicMetreCubicMetreInHour = 220,
        CubicMetre_Per_Hour = MeterCubicHour,
        Cubometer = MeterCubic,
        CubometerPerHour = MeterCubicHour,
        DAY_MONTH = 224,
        DDMM = 225,
        DEGREES_CELSIUS = Celsius,
        DEGREES_CELSIUS_REL = 227,
        DEGREES_FARENGEIT = 228,
        DEGREES_FARENGEIT_REL = 229,
        DEGREES_KELVIN = Kelvin,
        DEGREES_KELVIN_REL = 231,
        DEGREES_RANKINE = 232,
        DEGREES_RANKINE_REL = 233,
        DEGREES_REAUMUR = 234,
        DEGREES_REAUMUR_REL = 235,
        DEGREES_ROSSIER = 236,
        DEGREES_ROSSIER_REL = 237,
        DLE = 238,
        DateAndTime = 239,
        DateDM = 240,
        DayMonthYear = 241,
        DayOfMonth = 242,
        Default = 243,
        Diff_t = 244,
        Dimensionless = 245,
        E_Gcal_Newly = GigaCalorie,
        Error = 247,
        F = 248,
        FAHRENHEIT_REL = 249,
        FlowCubicMeterPerHour = MeterCubicHour,
        FlowMilliCubicMeterPerHour = LiterHour,
        GCal = GigaCalorie,
        GJ = GigaJoule,
        GJ_hour = GigaJoulePerHour,
        Gallon = 255,
        GallonDevidedHour = 256,
        GcalPerHour = GigaCaloriePerHour,
        Gcal_hour = GigaCaloriePerHour,
        GigaCalory = GigaCalorie,
        Gigacalories = GigaCalorie,
        Gigajoul = GigaJoule,
        /// <summary>
        /// Ginkal has its own number, 262, and is not an alias of GigaCalorie (95), unlike Gkal and
        /// GCal around it.
        /// </summary>
        Ginkal = 262,
        Gkal = GigaCalorie,
        GkalHour = GigaCaloriePerHour,
        Gkal_h = GigaCaloriePerHour,
        Gradus_celsii = Celsius,
        Heat = 267,
        HourMinutesSeconds = 268,
        Hours = Hour,
        Imp = Impulse,
        Impuls = Impulse,
        KPa = KiloPascal,
        /// <summary>
        /// KVt_h (273) and the lower-case kWh (390) are numbers of their own and equal neither
        /// KiloWattHour (132) nor KiloWattHour_E (25).
        /// </summary>
        KVt_h = 273,
        Kg_h = KilogramPerHour,
        KgsCm2 = KiloGramForceSquareCentimeter,
        KgsCm2G = 276,
        Litre = Liter,
        LitrePerMinute = LiterMinute,
        LitrePerMinutes = LiterMinute,
        M3y = 280,
        METER_HEXAHEDRON = MeterCubic,
        MPa = MegaPascal,
        MU_BAR = Bar,
        MU_CHASM3 = 284,
        MU_GKALS = 285,
        MU_GRADK = 286,
        MU_HOURMINUTE = 287,
        MU_KGSM2 = KiloGramForceSquareCentimeter,
        MU_KWTCHAS = 289,
        MU_M3 = MeterCubic,
        MU_MPA = MegaPascal,
        MU_RASHOD1CHASM3 = 292,
        MW = MegaWatt,
        MWh = MegaWattHour,
        M_cube = MeterCubic,
        M_cube_h = MeterCubicHour,
        Mass = 297,
        MegaTon = 298,
        MeterCube = MeterCubic,
        MillionGcal_day = 300,
        MonthOfDateYear = 301,
        Months = 302,
        NM3 = 303,
        NORMAL_AND_STERED_METER_HEXAHEDRON = 304,
        NotDefine = 305,
        NotDefined = 306,
        NotSpecified = 307,
        Om = Ohm,
        OmThreePhase = 309,
        Optional = 310,
        OptionalMasked = 311,
        OurPpgLOld = 312,
        OurPpgSOld = 313,
        Pa = Pascal,
        Power_active = 315,
        Power_reactive = 316,
        PrActiveElectricEnergy = 317,
        PrActiveElectricPower = 318,
        PrActiveThermalEnergy = 319,
        PrCapacityOfActiveThermalEnergy = 320,
        PrCapacityOfReactiveThermalEnergy = 321,
        PrDegreeCelsius = Celsius,
        PrGigaCalories = GigaCalorie,
        PrGigaCaloriesPerHour = GigaCaloriePerHour,
        PrKilogramsForceSquareCentimeter = KiloGramForceSquareCentimeter,
        PrKilojoulePerKilogram = KiloJoulePerKilogram,
        PrReactiveElectricEnergy = 327,
        PrReactiveElectricPower = 328,
        PrReactiveThermalEnergy = 329,
        PrThermalExpansion = InverseCelsius,
        PrThousandCubicMeters = ThousandMeterCubic,
        PrThousandCubicMetersPerHour = ThousandMeterCubicPerHour,
        Pressure_Bar = Bar,
        Qm1 = 334,
        Qv = 335,
        Relative = 336,
        SecondUnix = 337,
        SystemInternational = 338,
        T_h = TonPerHour,
        TemperatureC = Celsius,
        TemperatureDeltaC = 341,
        TemperatureDeltaF = 342,
        TemperatureF = 343,
        Thoun = Ton,
        ThounGradusC = 345,
        ThounKm = 346,
        ThousandsGcal_day = 347,
        Time = 348,
        Ton_hour = TonPerHour,
        UNIX_time = 350,
        UNIX_time_Sec = 351,
        Undefind = 352,
        Undefined = 353,
        Unitless = 354,
        Unknown = 355,
        V_M3 = MeterCubic,
        Volume = 357,
        VolumeCubicMeter = MeterCubic,
        Vp_M3h = MeterCubicHour,
        W = 360,
        WP = 361,
        Wh = 362,
        WТ = 363,
        counter_flow = 364,
        cub_m = MeterCubic,
        cub_m_h = MeterCubicHour,
        cub_m_min = MeterCubicMinute,
        cub_m_s = MeterCubicSecond,
        dal = 369,
        dd_mm_yyyy = 370,
        dm3 = Liter,
        eNone = 372,
        eTeravars = 373,
        eVAr = 374,
        flow = 375,
        gCalTheDisplay = GigaCalorie,
        gCalToHour = GigaCaloriePerHour,
        geaCubicMeter = MeterCubic,
        geaLitre = Liter,
        geaLitrePerHour = LiterHour,
        geaTone = Ton,
        geaTonePerHour = TonPerHour,
        hh_mm = 383,
        hh_mm_ss = 384,
        kCal = 385,
        kVAh = KiloVaHour_E,
        kVArh = KiloVarHour_E,
        kVa = KiloVa_E,
        /// <summary>
        /// kW is its own value (389) rather than KiloWatt (126), while kVa and kVAh just above
        /// point at KiloVa_E and KiloVaHour_E.
        /// </summary>
        kW = 389,
        kWh = 390,
        kg = KiloGram,
        kgC = 392,
        kgcm2 = KiloGramForceSquareCentimeter,
        kgfcm2 = KiloGramForceSquareCentimeter,
        kgs2m = 395,
        kgs_hour = 396,
        l = Liter,
        l_h = LiterHour,
        l_min = LiterMinute,
        l_s = LiterSecond,
        m3 = MeterCubic,
        m3_hour = MeterCubicHour,
        m3_hour2 = MeterCubicHour,
        m3c = 404,
        mWatt = 405,
        mh = 406,
        mm = 407,
        no = 408,
        ofl = 409,
        paramByuser = 410,
        t = Ton,
        /// <summary>
        /// Cyrillic names are ordinary identifiers: АВ is 412, while ГДж and Гкал below point at
        /// GigaJoule (14) and GigaCalorie (95).
        /// </summary>
        АВ = 412,
        ВПВ = 413,
        ВТВ = 414,
        ГДж = GigaJoule,
        Гкал = GigaCalorie,
        Гкал_ч_ = GigaCaloriePerHour,
        КВт = 418,
        МВт = 419,
        ОбъемМ3 = MeterCubic,
        Пар_кгс_см2 = KiloGramForceSquareCentimeter,
        Расход_м3_час = MeterCubicHour,
        Расход_пара_м3_час = MeterCubicHour,
        ТОн = Ton,
        Температура = 425,
        Тепловая_мощность_Гкал_час = GigaCaloriePerHour,
        /// <summary>
        /// кВт (427) and КВт (418) differ only in letter case and are two members with different
        /// values, since C# names are case-sensitive.
        /// </summary>
        кВт = 427,
        кДж = KiloJoule,
        кг = KiloGram,
        куб_м = MeterCubic,
        куб_м_ч = MeterCubicHour,
        л = Liter,
        м3 = MeterCubic,
        т = Ton,
        т_ч = TonPerHour,
    }

    /// <summary>
    /// All (3) is exactly Archive | Current and holds none of the higher bits, so HasFlag(All) is
    /// true only when both low bits are set; a mix such as Archive | Data is 9, has no name and
    /// prints as "Archive, Data" because of the Flags attribute.
    /// </summary>
    [Flags]
    public enum MeasureTypeEnum
    {
        None,
        Archive = 1,
        Current = 2,
        All = 3,
        // Members used by other parts (appended after the existing values; no existing value changed)
        DB_PARMS = 0x4,
        Data = 0x8,
        Period = 0x10,
        Heat = 0x20,
        Main = 0x40,
        Measure = 0x80,
        Program = 0x100,
        Quantity = 0x200,
        RealTime = 0x400,
    }


    /// <summary>
    /// AllowDifferentChannels and UniqueItem are separate bits, 1 and 2, so both together make 3
    /// and None (0) means neither.
    /// </summary>
    [Flags]
    public enum MeasureChannelGroupFlagsEnum
    {
        None,
        AllowDifferentChannels = 1,
        // Members used by other parts (appended after the existing values; no existing value changed)
        UniqueItem = 0x2,
    }

    /// <summary>
    /// В какие периоды статистически считать события
    /// </summary>
    public enum EventUsingEnum : byte
    {
        /// <summary>
        /// The byte base type keeps values within 0–255; Use is 0, so an unassigned value is Use,
        /// and OnlyInTest through Used take 4 to 7.
        /// </summary>
        [Description("Всегда")]
        Use,
        [Description("Никогда")]
        NotUse,
        [Description("В отопительный период")]
        UseInWinter,
        [Description("В межотопительный период")]
        UseInSummer,
        // Members used by other parts (appended after the existing values; no existing value changed)
        OnlyInTest = 4,
        OnlyInWork,
        Unchecked,
        Used,
    }

    /// <summary>
    /// Типы файлов
    /// </summary>
    public enum FileTypeEnum : int
    {
        /// <summary>
        /// Unknown is 0 and None is a separate member at 12, so an unassigned value is Unknown, not
        /// None; blank lines do not change numbering, so Exe is 6 and Png 11.
        /// </summary>
        Unknown,
        Report,
        SymbolScheme,
        Prnx,
        Pdf,
        Xls,

        Exe,
        Dll,

        Jpeg,
        Bmp,
        Gif,
        Png,
        // Members used by other parts (appended after the existing values; no existing value changed)
        None = 12,
    }

    /// <summary>Как будем хранить файлы, в файлах или в базе</summary>
    public enum FileStoreTypeEnum
    {
        /// <summary>
        /// File is 0 and therefore the value of an unassigned field; Database is 1 and Client 2.
        /// </summary>
        File,
        Database,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Client = 2,
    }

    /// <summary>
    /// Список типов форматов частей отчета (типы нужны для индивидуального осмысления параметров)
    /// </summary>
    public enum FormatTypeEnum : int
    {
        TableHeader,
        TableData,
        Time,
        TableSummary,
        ReportHeader,
        Label
    }

    /// <summary>
    /// Где у нас отчет может экспортироваться
    /// </summary>
    public enum ExportDestEnum : int
    {
        /// <summary>
        /// ToFile (1) and File (3), and ToPrinter (2) and Printer (4), are distinct numbers, so a
        /// check against one name does not match the other.
        /// </summary>
        None,
        ToFile,
        ToPrinter,
        // Members used by other parts (appended after the existing values; no existing value changed)
        File = 3,
        Printer,
    }

    /// <summary>
    /// Форматы, доступные для вывода в файл
    /// </summary>
    public enum FileFormatEnum
    {
        /// <summary>
        /// Unknown is 0 and the formats count on to Zip at 22; the trailing comments on some
        /// members do not affect numbering.
        /// </summary>
        Unknown,
        Pdf,
        Htm,
        Mht,
        Rtf,
        Xls,
        Xlsx,
        Csv, //таблица
        Txt,
        Xps,
        Prnx, // - ObvaTo
        MemoryBmp,
        Bmp, // - картинки
        Emf,
        Wmf,
        Gif,
        Jpeg,
        Png,
        Tiff,
        Exif,
        Icon,
        Brarerel,
        Zip,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Excel = Xls,
        Excel2007 = Xlsx,
        /// <summary>
        /// Flex is pinned at 25, leaving 23 and 24 without a member; HTML, SignPdf, XlsBrarerel2017
        /// and msign follow as 26 to 29.
        /// </summary>
        Flex = 25,
        HTML,
        SignPdf,
        XlsBrarerel2017,
        msign,
    }

    /// <summary>
    /// Unknown is 0 here and None is 1, so an unassigned value is Unknown; Filter ends the list at
    /// 5.
    /// </summary>
    public enum ObjectSourceEnum { Unknown, None, All, Selected, Media, Filter }

    public enum MailingMessageTypeEnum
    {
        Unknown,
        Email,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Content = 2,
    }

    public enum MailingMessageContentTypeEnum
    {
        Unknown,
        ReportFile

    }

    public enum MailingEndpointTypeEnum
    {
        Unknown,
        System,
        User
    }

    /// <summary>
    /// Используемый внешним кодом LoRa-провайдер
    /// </summary>
    public enum LoRaTypeEnum
    {
        /// <summary>
        /// Unknown (0) and None (5) are two different members; only 1 to 3 carry a Description, and
        /// the rest run from 4 to 9.
        /// </summary>
        Unknown,
        [Description("Actility")]
        Actility,
        [Description("Vega")] 
        Vega,
        [Description("ЭР-Телеком")]
        ErTelecom,
        // Members used by other parts (appended after the existing values; no existing value changed)
        ErThingPark = 4,
        None,
        Other,
        ThingPark,
        Galleza,
        ChirpStack,
    }

    public enum OnOffTypeEnum
    {
        /// <summary>
        /// Planned (2) and Plan (5) are distinct values, as are None (0) and NotDefined (4).
        /// </summary>
        None,
        [Description("Аварийное")]
        Emergency,
        [Description("Плановое")] 
        Planned,
        [Description("По заявке потребителя")]
        Requested,
        // Members used by other parts (appended after the existing values; no existing value changed)
        NotDefined = 4,
        Plan,
    }

    public enum OnOffKindEnum
    {
        /// <summary>
        /// None (0) and NotDefined (3) are separate members, and only Partial and Full carry a
        /// Description.
        /// </summary>
        None, 
        [Description("Частичное")]
        Partial,
        [Description("Полное")]
        Full,
        // Members used by other parts (appended after the existing values; no existing value changed)
        NotDefined = 3,
    }

    public enum ModelCodeEnumSKU
    {
        /// <summary>
        /// Codes take numbers by their place in this line, not by their text: A1 is 0, K1 is 7, A3
        /// is 11, U11 is 18 and L4 is 25, so SKU01_5_3 continues at 26.
        /// </summary>
        A1, A2, U1, U2, U3, U4, U5, K1, K2, F1, F2, A3, A4, A5, U6, U7, K3, K4, U11, U21, U51, U61, U71, F11, L2, L4,
        // Members used by other parts (appended after the existing values; no existing value changed)
        SKU01_5_3 = 26,
        SKU01_5_4,
        SKU01_6_3,
        SKU01_6_4,
    }

    public enum MulticalCommandID : byte
    {
        /// <summary>
        /// Each command has an explicit byte code with gaps between them, for example nothing from
        /// 17 to 98; casting any other byte still yields a value of this type, and Enum.IsDefined
        /// tells whether it is listed.
        /// </summary>
        GetType = 1, 
        GetSerialNo = 2, 
        SetClock = 9, 
        GetRegister = 16,
        ReadHourArchive = 99, 
        ReadYearArchive = 100, 
        ReadMonthArchive = 101, 
        ReadDayArchive = 102, 
        ReadInfoCodeArchive = 103, 
        GetLogTimePresent = 160 
    }

    /// <summary> 
    /// Единицы измерения: полный список для Mulical21 
    /// </summary> 
    public enum MulticalMeasureUnitEnum : int
    {
        /// <summary>
        /// None is -1 and Wh starts at 1, so 0 has no member and an unassigned value matches none;
        /// after Wh the units count up one by one, making GVAh 20.
        /// </summary>
        None = -1, Wh = 1, kWh, MWh, GWh, j, kj, Mj, Gj, Cal, kCal, Mcal, Gcal, varh, kvarh, Mvarh, Gvarh, VAh, kVAh, MVAh, GVAh,
        /// <summary>
        /// Counting continues across lines: W is 21, V 33, m3 40 and yymmdd 48.
        /// </summary>
        W, kW, MW, GW, var, kvar, Mvar, Gvar, VA, kVA, MVA, GVA, V, A, kV, kA, C, K, l, m3, lh, m3h, m3xC, ton, tonh, h, hhmmss, yymmdd,
        /// <summary>
        /// yyyymmdd is 49 and bar 52; ascii, minutes, seconds, days, impperL and offyymmddhhmmss
        /// are pinned at 54, 58, 60, 62, 65 and 79, so Lperimp is 66, m3perimp 80, and the numbers
        /// between have no member.
        /// </summary>
        yyyymmdd, mmdd, number, bar, ascii = 54, minutes = 58, seconds = 60, days = 62, impperL = 65, Lperimp, offyymmddhhmmss = 79,
        /// <summary>
        /// persRH is pinned at 85, leaving 83 and 84 empty, and the units after it run on to gperkg
        /// at 90.
        /// </summary>
        m3perimp, Whperimp, kWhperimp, persRH = 85, persO2, meterpersec, kJperkg, pH, gperkg
    }

    /// <summary>
    /// Each flag is its own power of two, so several can be set at once, for example NoData | Tmore
    /// is 17; such a combined value has no Description of its own, and None (0) means no flag is
    /// set.
    /// </summary>
    [Flags]
    public enum InvalidDataEnum
    {
        None = 0,
        [Description("Нет данных")]
        NoData = 1,
        [Description("Qизм < 0")]
        QLess = 2,
        [Description("Mизм < 0")]
        MLessOpen = 4,
        [Description("1 + (M1 - M2) / M1 < 0,95")]
        MLessClosed = 8,
        [Description("Tизм > 86460")]
        Tmore = 16,
        [Description("Отсутсвие комм. допуска")]
        Unserviceability = 32
    }

    public enum Pch3Art_Type
    {
        Unknown = 0,
        Seb = 1,
        AR = 2,
        Art = 3,

    }

    public enum Pch3Art_MonthType
    {
        Unknown = 0,
        Months12 = 1,
        Months24A = 2,
        Months24B = 3
    }

    /// <summary>
    /// Ports start at 4, so 0 to 3 and 8 to 19 have no member; MP21 to MP26 are 20 to 25 and
    /// Virtual follows at 26.
    /// </summary>
    public enum LersPlusComPortsEnum
    {
        [Description("COM1")]
        Com1 = 4,
        [Description("COM2")]
        Com2 = 5,
        [Description("MBUS")]
        MBus = 6,
        [Description("CAN0")]
        Can = 7,

        [Description("MP21")]
        MP21 = 20,
        [Description("MP22")]
        MP22 = 21,
        [Description("MP23")]
        MP23 = 22,
        [Description("MP24")]
        MP24 = 23,
        [Description("MP25")]
        MP25 = 24,
        [Description("MP26")]
        MP26 = 25,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Virtual = 26,
    }

    /// <summary>Типы сетевой связи (протоколы транспортного уровня сетевой модели OSI)</summary>
    public enum NetworkProtocolEnum : int
    {
        Unknown,
        Tcp,
        Udp
    }

    public enum NotificationPriorityEnum
    {
        /// <summary>
        /// Priorities rise with the number from None (0) to Highest (3), so comparing values
        /// numerically follows the order of the entries.
        /// </summary>
        [Description("Не уведомлять")]
        None,
        [Description("Низкий")] 
        Lowest, 
        [Description("Нормальный")]
        Normal, 
        [Description("Высокий")]
        Highest
    }

    public enum GISActionEnum
    {
        None,
        Connect,
        Disconnect
    }

    public enum MsiErrorEnum
    {
        /// <summary>
        /// Members from ERROR_SUCCESS to ERROR_SUCCESS_REBOOT_REQUIRED carry the numbers Windows
        /// Installer gives those names, such as 1603 for ERROR_INSTALL_FAILURE and 3010 for reboot
        /// required; Unknown (-1) lies outside them.
        /// </summary>
        Unknown = -1,
        ERROR_SUCCESS = 0,
        ERROR_INSTALL_USEREXIT = 1602,
        ERROR_INSTALL_FAILURE = 1603,
        ERROR_INSTALL_SUSPEND = 1604,
        ERROR_BAD_CONFIGURATION = 1610,
        ERROR_INSTALL_ALREADY_RUNNING = 1618,
        ERROR_PRODUCT_VERSION = 1638,
        ERROR_SUCCESS_REBOOT_INITIATED = 1641,
        ERROR_SUCCESS_REBOOT_REQUIRED = 3010,
        // Members used by other parts (appended after the existing values; no existing value changed)
        INSTALL_FAILED = 3011,
        /// <summary>
        /// Counting on from INSTALL_FAILED (3011), InvalidAtThisTime is 3012 and Undefined 3017;
        /// Success (3014) is not ERROR_SUCCESS (0), and USER_EXIT (3016) is not
        /// ERROR_INSTALL_USEREXIT (1602).
        /// </summary>
        InvalidAtThisTime,
        SetupError,
        Success,
        SuccessReboot,
        USER_EXIT,
        Undefined,
    }
}
