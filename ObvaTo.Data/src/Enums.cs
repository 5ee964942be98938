using DevExpress.Data.Filtering;
using System;
using System.ComponentModel;
using System.Data.OleDb;

namespace ObvaTo.Data
{
    /// <summary>
    /// Stages of a free report request; NoRequest is the default value 0, so an unset field reads
    /// as "no request".
    /// </summary>
    public enum FreeReportRequestStage
    {
        NoRequest, //запроса нет
        ReadEquipType,
        ReadSerialNumber,
        DeleteSessions
    }

    /// <summary>
    /// Values start at 1, so a default 0 matches no member and should be treated as unset.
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
        /// The Description attributes hold the user-facing text, so renaming a member leaves the
        /// shown message unchanged.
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
        /// Members are sent as codes inside exceptions, so reordering them changes the meaning of
        /// codes already issued.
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
        /// <summary>
        /// Values are positional up to Conductivity; inserting a member in the middle shifts every
        /// later number.
        /// </summary>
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
        /// 16 and 17 are skipped and 21 is unused, so Level is 20 and ElectricPowerFull restarts at
        /// 22.
        /// </summary>
        Resistance = 18,
        Velocity = 19,
        Level,
        ElectricPowerFull = 22,
        Voltage,
        Amperage,
        Frequency,
        Area,
        Impulse,
        Density,
        ImpulseExpense,
        Enthalpy,
        /// <summary>
        /// The first letter of this name is Cyrillic, not Latin, so code that types the Latin
        /// spelling will not find this member.
        /// </summary>
        Сonductivity,
        ImpulsePerVolume,
        TimeSpanMonth,
        // Members used by other parts (appended after the existing values; no existing value changed)
        AVERAGE_COUNT = 34,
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
        /// Numbers are explicit and out of order; each implicit member takes the previous value
        /// plus one, so moving a line changes its number.
        /// </summary>
        None,
        EmptyDash,
        /// <summary>
        /// EmptySpace is 37 and Various is 36, declared ahead of the running sequence;
        /// Time_Dash_Separator resets the count to 2.
        /// </summary>
        EmptySpace = 37,
        Various = 36,
        Time_Dash_Separator = 2,
        Date_Dash_Separator,
        Millimeter,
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
        /// DontUse_Duplicate members keep numbers already in use so stored values still convert;
        /// new code should not pick them.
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
        /// Explicit 38 follows Percent at 33; KiloGram then restarts at 34 and KilogramPerHour is
        /// 35, filling the gap before 36.
        /// </summary>
        DontUse_Duplicate_MU_38_Percent = 38,
        KiloGram = 34,
        KilogramPerHour,
        /// <summary>
        /// MU_39 is pinned to 39 so the following members continue from 40.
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
        /// KiloJoulePerKilogram is pinned to 57 and Ohm to 58 to keep later numbers stable.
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
        /// KiloCalorie is pinned to 157, so members added before it must not push the running count
        /// past 156.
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
        /// New units go at the end so existing numbers stay the same.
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
        // Members used by other parts (appended after the existing values; no existing value changed)
        AW = 205,
        Atm,
        BarG,
        Barr,
        C,
        C1,
        Celcium,
        Consumption,
        ConventionalUnit,
        Count,
        Cubic,
        CubicMeter,
        CubicMeterDevidedHour,
        CubicMeterPerHour,
        CubicMetre,
        CubicMetreCubicMetreInHour,
        CubicMetre_Per_Hour,
        Cubometer,
        CubometerPerHour,
        DAY_MONTH,
        DDMM,
        DEGREES_CELSIUS,
        DEGREES_CELSIUS_REL,
        DEGREES_FARENGEIT,
        DEGREES_FARENGEIT_REL,
        DEGREES_KELVIN,
        DEGREES_KELVIN_REL,
        DEGREES_RANKINE,
        DEGREES_RANKINE_REL,
        DEGREES_REAUMUR,
        DEGREES_REAUMUR_REL,
        DEGREES_ROSSIER,
        DEGREES_ROSSIER_REL,
        DLE,
        DateAndTime,
        DateDM,
        DayMonthYear,
        DayOfMonth,
        Default,
        Diff_t,
        Dimensionless,
        E_Gcal_Newly,
        Error,
        F,
        FAHRENHEIT_REL,
        FlowCubicMeterPerHour,
        FlowMilliCubicMeterPerHour,
        GCal,
        GJ,
        GJ_hour,
        Gallon,
        GallonDevidedHour,
        GcalPerHour,
        Gcal_hour,
        GigaCalory,
        Gigacalories,
        Gigajoul,
        Ginkal,
        Gkal,
        GkalHour,
        Gkal_h,
        Gradus_celsii,
        Heat,
        HourMinutesSeconds,
        Hours,
        Imp,
        Impuls,
        KPa,
        KVt_h,
        Kg_h,
        KgsCm2,
        KgsCm2G,
        Litre,
        LitrePerMinute,
        LitrePerMinutes,
        M3y,
        METER_HEXAHEDRON,
        MPa,
        MU_BAR,
        MU_CHASM3,
        MU_GKALS,
        MU_GRADK,
        MU_HOURMINUTE,
        MU_KGSM2,
        MU_KWTCHAS,
        MU_M3,
        MU_MPA,
        MU_RASHOD1CHASM3,
        MW,
        MWh,
        M_cube,
        M_cube_h,
        Mass,
        MegaTon,
        MeterCube,
        MillionGcal_day,
        MonthOfDateYear,
        Months,
        NM3,
        NORMAL_AND_STERED_METER_HEXAHEDRON,
        NotDefine,
        NotDefined,
        NotSpecified,
        Om,
        OmThreePhase,
        Optional,
        OptionalMasked,
        OurPpgLOld,
        OurPpgSOld,
        Pa,
        Power_active,
        Power_reactive,
        PrActiveElectricEnergy,
        PrActiveElectricPower,
        PrActiveThermalEnergy,
        PrCapacityOfActiveThermalEnergy,
        PrCapacityOfReactiveThermalEnergy,
        PrDegreeCelsius,
        PrGigaCalories,
        PrGigaCaloriesPerHour,
        PrKilogramsForceSquareCentimeter,
        PrKilojoulePerKilogram,
        PrReactiveElectricEnergy,
        PrReactiveElectricPower,
        PrReactiveThermalEnergy,
        PrThermalExpansion,
        PrThousandCubicMeters,
        PrThousandCubicMetersPerHour,
        Pressure_Bar,
        Qm1,
        Qv,
        Relative,
        SecondUnix,
        SystemInternational,
        T_h,
        TemperatureC,
        TemperatureDeltaC,
        TemperatureDeltaF,
        TemperatureF,
        Thoun,
        ThounGradusC,
        ThounKm,
        ThousandsGcal_day,
        Time,
        Ton_hour,
        UNIX_time,
        UNIX_time_Sec,
        Undefind,
        Undefined,
        Unitless,
        Unknown,
        V_M3,
        Volume,
        VolumeCubicMeter,
        Vp_M3h,
        W,
        WP,
        Wh,
        WТ,
        counter_flow,
        cub_m,
        cub_m_h,
        cub_m_min,
        cub_m_s,
        dal,
        dd_mm_yyyy,
        dm3,
        eNone,
        eTeravars,
        eVAr,
        flow,
        gCalTheDisplay,
        gCalToHour,
        geaCubicMeter,
        geaLitre,
        geaLitrePerHour,
        geaTone,
        geaTonePerHour,
        hh_mm,
        hh_mm_ss,
        kCal,
        kVAh,
        kVArh,
        kVa,
        kW,
        kWh,
        kg,
        kgC,
        kgcm2,
        kgfcm2,
        kgs2m,
        kgs_hour,
        l,
        l_h,
        l_min,
        l_s,
        m3,
        m3_hour,
        m3_hour2,
        m3c,
        mWatt,
        mh,
        mm,
        no,
        ofl,
        paramByuser,
        t,
        АВ,
        ВПВ,
        ВТВ,
        ГДж,
        Гкал,
        Гкал_ч_,
        КВт,
        МВт,
        ОбъемМ3,
        Пар_кгс_см2,
        Расход_м3_час,
        Расход_пара_м3_час,
        ТОн,
        Температура,
        Тепловая_мощность_Гкал_час,
        кВт,
        кДж,
        кг,
        куб_м,
        куб_м_ч,
        л,
        м3,
        т,
        т_ч,
    }

    /// <summary>
    /// A flags enum: All is Archive | Current (1 | 2 = 3), and checks should test bits, not
    /// equality.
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
    /// Bit flags; further options need distinct powers of two.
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
        /// <summary>
        /// Values are positional; reordering changes stored format types.
        /// </summary>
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
        /// Values are positional from Unknown = 0; add new formats only at the end.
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
        Flex = 25,
        HTML,
        SignPdf,
        XlsBrarerel2017,
        msign,
    }

    /// <summary>
    /// Unknown is 0, so an uninitialized value differs from an explicit None.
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
        Unknown,
        /// <summary>
        /// Description gives the provider name shown to the user.
        /// </summary>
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
        /// Positional values from A1 = 0; the numeric order does not follow the names, so only
        /// append.
        /// </summary>
        A1, A2, U1, U2, U3, U4, U5, K1, K2, F1, F2, A3, A4, A5, U6, U7, K3, K4, U11, U21, U51, U61, U71, F11, L2, L4,
        // Members used by other parts (appended after the existing values; no existing value changed)
        SKU01_5_3 = 26,
        SKU01_5_4,
        SKU01_6_3,
        SKU01_6_4,
    }

    /// <summary>
    /// Byte values are command codes sent to the device and must match the protocol numbers
    /// exactly.
    /// </summary>
    public enum MulticalCommandID : byte
    {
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
        /// Codes follow the device's unit numbering with gaps; None = -1 marks an unreadable unit.
        /// Implicit members count on from the last explicit value, for example kWh = 2.
        /// </summary>
        None = -1, Wh = 1, kWh, MWh, GWh, j, kj, Mj, Gj, Cal, kCal, Mcal, Gcal, varh, kvarh, Mvarh, Gvarh, VAh, kVAh, MVAh, GVAh,
        W, kW, MW, GW, var, kvar, Mvar, Gvar, VA, kVA, MVA, GVA, V, A, kV, kA, C, K, l, m3, lh, m3h, m3xC, ton, tonh, h, hhmmss, yymmdd,
        yyyymmdd, mmdd, number, bar, ascii = 54, minutes = 58, seconds = 60, days = 62, impperL = 65, Lperimp, offyymmddhhmmss = 79,
        m3perimp, Whperimp, kWhperimp, persRH = 85, persO2, meterpersec, kJperkg, pH, gperkg
    }

    /// <summary>
    /// Flags can be combined, for example NoData | Tmore = 17; test each bit.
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
        /// <summary>
        /// 86460 is 60 seconds more than the number of seconds in a day, 86400.
        /// </summary>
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

    public enum LersPlusComPortsEnum
    {
        /// <summary>
        /// Values are device port numbers, not positions; COM ports run 4 to 7 and MP ports 20 to
        /// 25.
        /// </summary>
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

    /// <summary>
    /// Values are Windows Installer exit codes; Unknown = -1 covers codes not listed here.
    /// </summary>
    public enum MsiErrorEnum
    {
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
        InvalidAtThisTime,
        SetupError,
        Success,
        SuccessReboot,
        USER_EXIT,
        Undefined,
    }
}
