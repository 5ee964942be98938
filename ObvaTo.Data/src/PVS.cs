using System;
using System.ComponentModel;

namespace ObvaTo.Data
{
    /// <summary>
    /// Each scheme kind carries an explicit integer and most carry a VspGuid; values are not
    /// contiguous (gaps at 9, 31, 51, 54, 74, 88, 94, 96-98, 102-199), so never renumber or fill a
    /// gap with a different meaning, because stored and exchanged values map by number or by GUID.
    /// </summary>
    public enum SchemeTypeEnum
    {
        /// <summary>
        /// Unknown, Off and None sit below the real schemes and have no VspGuid, so any GUID lookup
        /// over this enum finds nothing for them.
        /// </summary>
        Unknown = -2,
        Off = -1,
        None = 0,
        [VspGuid("b8cb964a-09e2-454f-a4a0-ea6e7e605294")]
        HVS_1 = 3,
        [VspGuid("caa6eeb6-441f-4f1e-a041-6a9853068b29")]
        HVS_2 = 4,
        [VspGuid("95955e1c-fd7c-457b-b049-b16597e583d7")]
        HVS_3 = 5,
        [VspGuid("a0affb87-5337-4311-b4d7-532cbc83dd70")]
        HVS_4 = 6,
        [VspGuid("7fbba4ac-820a-4627-9c14-0debb400cf7b")]
        GVS_2_Opened_GVS_Сirculation = 7,
        [VspGuid("f48f63a1-eef1-4ebf-af02-1c1cac6320a2")]
        GVS_1_Opened_GVS_Deadlock = 8,

        [VspGuid("c4db4534-ed41-4eb2-8c81-04adbd7a88a3")]
        SO_2_Closed = 10,
        [VspGuid("f2ebb351-8552-4a71-af3d-44fb7127c91b")]
        SO_GVS_2_SO_Opened_GVS_Сirculation = 11,
        [VspGuid("efee15fc-6994-4313-97b6-ebff34e61500")]
        SO_GVS_3_SO_Closed_GVS_Deadlock = 12,
        [VspGuid("bd3bcc48-e4c6-4b40-8aed-b0c3333ffae3")]
        SO_GVS_4_SO_Closed_GVS_Сirculation = 13,
        [VspGuid("b305606d-a659-4bba-afd2-4185f0ec5bc3")]
        SO_GVS_2_HeatExchanger_SO_Opened_GVS_Deadlock = 14,
        [VspGuid("cd0d1469-e7c0-4cfb-9093-f930c4210438")]
        SO_GVS_2_HeatExchanger_SO_Opened_GVS_Сirculation = 15,
        [VspGuid("7f7d4a2e-ec0c-487d-bffd-9919622ed51f")]
        SO_GVS_2_HeatExchanger_Closed = 16,
        [VspGuid("59d55746-9ed0-4edd-bbc7-9bafc4adfac8")]
        SO_GVS_2_SO_Opened_GVS_Deadlock = 17,
        [VspGuid("92e3edbf-1d67-403e-9d32-e034b142dcae")]
        GS_1 = 18,
        [VspGuid("5d1f9021-1f65-4156-bc6d-bd100fe2b772")]
        GS_2 = 19,
        [VspGuid("d963fb66-5fcf-4d60-a475-8f1d16dde99d")]
        GS_3 = 20,
        [VspGuid("f8b4b973-824b-4469-ab84-cae6aa32861e")]
        GVS_2_Opened_GVS_Deadlock = 21,
        [VspGuid("8e28f5ce-2afa-4b7b-897f-6d248e16a94e")]
        SO_GVS_4_SO_Closed_GVS_Deadlock = 22,
        [VspGuid("6800e300-2a80-4062-a588-688ea4115446")]
        SO_GVS_2_HeatExchanger_Refill_Closed = 23,
        [VspGuid("7085b6ff-a2d6-4510-9ec9-b91685a40749")]
        SO_2_Opened = 24,
        [VspGuid("4fb4ac86-38c0-478d-866e-c5d29adddb26")]
        GS_4 = 25,
        [VspGuid("45b0cdaa-8300-47bf-ada3-5dbc90d80eca")]
        SV_2_Closed = 26,
        [VspGuid("68f9a250-6c75-42a7-b687-bfa1e0bd0bbd")]
        ES_8_Tarif = 27,
        [VspGuid("fa99a024-de11-4711-bf57-c0aa984a857f")]
        ES_4_Tarif = 28,
        [VspGuid("24a867b3-e361-4270-938e-4002e2d7bcdd")]
        Pressure_4 = 29,
        [VspGuid("4401d837-26b5-4048-8c9c-df7a751fd173")]
        Level_2 = 30,
        [VspGuid("7d9d8aec-d359-41cf-a378-9e50b3ab8f7a")]
        Level_1 = 32,
        /// <summary>
        /// Value 33 is kept with no VspGuid so its number stays reserved; a GUID lookup for it
        /// finds nothing.
        /// </summary>
        Val_33_NotSuported = 33,
        [VspGuid("1f311fc0-bddf-4a64-bb26-583711d3b3e0")]
        SV = 34,
        [VspGuid("3c2927ab-a420-41d7-97b1-4cc5e241e88b")]
        HVS_5 = 35,
        [VspGuid("290b3c2e-e7b8-4ea0-8812-80cf36928810")]
        HVS_6 = 36,
        [VspGuid("d72fcda3-940d-4fab-9091-41118cd1e261")]
        HVS_7 = 37,
        [VspGuid("9116bb2b-28d0-4ece-9248-b958d176bfa3")]
        HVS_8 = 38,
        [VspGuid("dd23e8f9-4b79-4a09-b71a-7a9009053cfd")]
        HVS_9 = 39,
        [VspGuid("a21fedb8-8ff3-43f3-a07f-d077c1217246")]
        HVS_10 = 40,
        [VspGuid("244fd29d-ebf1-43c6-b339-fc7e7a02e303")]
        HVS_11 = 41,
        [VspGuid("4965c2b4-39a5-4bfa-9612-04d204bb7b61")]
        HVS_12 = 42,
        [VspGuid("721655a5-1a5b-4109-bdb5-0f2078ad0a0e")]
        HVS_13 = 43,
        [VspGuid("50038072-2a9e-47e0-b3f4-f3ef43f41ba1")]
        HVS_14 = 44,
        [VspGuid("7c56b2d2-31f5-4991-b4d8-ce0aecf6087f")]
        HVS_15 = 45,
        [VspGuid("56efd71c-72e5-4d5b-9753-387bc5d47a76")]
        PS_1 = 46,
        [VspGuid("81f39d87-0f7b-4856-a89e-5884aea13300")]
        PS_2 = 47,
        [VspGuid("77ad48f5-32bd-4f80-b817-7cb5c8398bea")]
        PS_3 = 48,
        [VspGuid("fa4db506-99d8-42b2-9126-2121a4b97094")]
        PS_4 = 49,
        [VspGuid("c27e56f1-d0b1-473b-a37b-714cea1bde7a")]
        PS_5 = 50,
        [VspGuid("3bac5bff-91c2-416e-a449-19600e7f374f")]
        PS_6 = 52,
        [VspGuid("a4657162-3638-4d23-9ba3-5b44cb5f210a")]
        PS_7 = 53,

        [VspGuid("d1960a2a-a226-4b3a-98f8-c4981f398ea2")]
        PS_8 = 55,
        [VspGuid("ddaebdf6-c57d-4434-ae37-0a5bf81f57f4")]
        PS_9 = 56,
        [VspGuid("eed72d91-6bac-4f5c-84a7-8f7d03d2ca72")]
        PS_10 = 57,
        [VspGuid("2b5b8e29-e811-4eb0-8eb0-4fa047e23c69")]
        PS_11 = 58,
        [VspGuid("1d2541ff-0019-44a8-b741-18eccee7a4b8")]
        PS_12 = 59,
        [VspGuid("a545ea27-52ef-4433-b31b-139d15ccd12c")]
        PS_2_Condensate = 60,
        /// <summary>
        /// Values 61 to 63 are reserved the same way as 33, with no VspGuid.
        /// </summary>
        Val_61_NotSupported = 61,
        Val_62_NotSupported = 62,
        Val_63_NotSupported = 63,
        [VspGuid("0be45cc4-f815-4f02-a14c-b0c236cea5dc")]
        SO_GVS_3_Refill_SO_Opened_GVS_Сirculation = 64,
        [VspGuid("bd2ce2a5-8b65-48a5-9b76-496d80541b10")]
        SO_GVS_3_Refill_SO_Opened_GVS_Deadlock = 65,
        [VspGuid("9517e94e-e1c5-4cb2-b4f1-3790d8d261de")]
        SO_GVS_4_Refill_SO_Closed_GVS_Deadlock = 66,
        [VspGuid("6ab26edf-805b-4b2b-8bf6-f8c597a2a803")]
        SO_GVS_5_Refill_SO_Closed_GVS_Сirculation = 67,
        [VspGuid("b0c8f4f5-7a85-48a3-a77b-60f6ae130144")]
        SO_3_Refill_Opened = 68,
        [VspGuid("4e80e838-62a4-4b1e-b8e9-ad948b09435b")]
        SO_3_Refill_Closed = 69,
        [VspGuid("74c54bff-8e20-42e6-a4b1-fede361ec3e6")]
        SV_3_Refill_Closed = 70,
        [VspGuid("e7ea1d19-6869-43b0-8ae6-7684e044ac68")]
        GVS_3_Refill_Opened_GVS_Сirculation = 71,
        [VspGuid("f79531f5-f34a-4708-8b27-8f7f9d4f8965")]
        GVS_2_Refill_Opened_GVS_Deadlock = 72,
        [VspGuid("1173b392-197f-44f0-bba6-ad16436b90af")]
        GVS_3_Refill_Opened_GVS_Deadlock = 73,
        [VspGuid("fcfeb016-cb77-4d9c-83df-23b4c038345b")]
        ES_5_Tarif = 75,
        [VspGuid("1b4534f3-7da8-4870-9688-e7e2d5f08e94")]
        GVS_2_Opened_GVS_Deadlock_in_2 = 76,
        [VspGuid("f8ebdbc6-8f72-44d2-a7c0-f543d5fd87f7")]
        GVS_3_Opened_GVS_Deadlock_in_3 = 77,
        [VspGuid("1915db66-6973-4266-8b1e-90e6e6d0cf63")]
        SO_2_Opened_in_2 = 78,
        [VspGuid("1f052e7a-ae7f-41d3-9eae-79d2915c5912")]
        SO_3_Opened_SO_Deadlock_in_3 = 79,
        [VspGuid("647225b3-5210-4692-b7f3-bfa73a500c8c")]
        GVS_2_Opened_GVSControl_GVS_Deadlock_in_2 = 80,
        [VspGuid("f80da31d-86db-474f-86c6-7f8f31d3ae4e")]
        SO_3_Closed_in_1_out_2 = 81,
        [VspGuid("e4a22d67-b3f3-4988-a5f5-942074f6209d")]
        SO_GVS_3_SO_in_2_GVS_Deadlock = 82,
        /// <summary>
        /// Value 83 is reserved with no VspGuid, like the NotSupported members.
        /// </summary>
        Val_83_VdUnknown = 83,
        [VspGuid("d359a7ed-7d55-4d73-b55e-4fbbf79c36a2")]
        SO_4_Refill_Opened_in_2 = 84,
        [VspGuid("4182f613-6931-42d1-b6b6-eaa6195d792f")]
        Refill_1 = 85,
        [VspGuid("01286f13-6ca2-4d83-9ede-6b681193ddac")]
        SO_4_Refill_2_Closed = 86,
        [VspGuid("4f9f13f1-237e-479a-b825-d9a9cbf5f066")]
        SO_GVS_4_HeatExchanger_Refill_2_Closed = 87,
        [VspGuid("e933d3a2-0b59-4dc3-b463-e9d905ef66a9")]
        SO_GVS_4_Refill_2_SO_Opened_GVS_Сirculation = 89,
        [VspGuid("46866e77-52d3-4ddd-b7a0-9203b96f7ef9")]
        SO_GVS_3_Refill_2_SO_Opened_GVS_Deadlock = 90,
        [VspGuid("caed3136-fd77-4dd3-9371-3ef3594f34ab")]
        GVS_3_Refill_2_Opened_GVS_Deadlock = 91,
        [VspGuid("e27925a8-0c19-456a-86b9-fb7f167acda1")]
        GVS_4_Refill_2_Opened_GVS_Сirculation = 92,
        [VspGuid("e75de5bd-90e7-4f82-b509-9ac40fae91f3")]
        Refill_2 = 93,
        [VspGuid("dd79aec1-c961-43af-a1df-76ab9b5a1f6b")]
        Refill_3 = 95,

        [VspGuid("5af5e601-4a17-4012-837a-9a93057d5ff0")]
        GVS_2_HeatExchanger_Closed = 99,

        [VspGuid("c4151419-7d98-4e1c-9875-35afca5b7495")]
        TS_HVS_4_Refill = 100,
        [VspGuid("8007484d-5dff-4199-abb0-d5a18314720b")]
        TS_3_Refill = 101,

        /// <summary>
        /// The 200 range starts a separate block; new members here must stay unique against both
        /// the low block and each other.
        /// </summary>
        [VspGuid("b6ac689f-cee5-48a0-819c-44b05ce49a72")]
        SO_2_Opened_WinterSummer = 200,
        [VspGuid("e6493afb-dd3c-4b88-b2e1-0c2b7de910e3")]
        SO_2_Opened_Summer = 201,
        [VspGuid("c9467925-6077-49a8-9cf9-833b7c107376")]
        SO_GVS_2_Opened_WinterSummer = 202,
        [VspGuid("1273ea2e-848e-4a5b-ac34-2eb557cac1ef")]
        SO_GVS_2_Opened_Summer = 203,
        [VspGuid("b9550bc8-a16f-440b-84cf-b20636db2073")]
        STV_1 = 204,
        [VspGuid("498bbfb7-90bb-4197-8706-4b0aee857b48")]
        STV_2 = 205,
        [VspGuid("242805ea-645b-4aa3-b5c9-d3f00ce7a7df")]
        ES_1_Tarif = 206,
        [VspGuid("e1136929-cff6-4403-9a75-35d79bd011b4")]
        ES_2_Tarif = 207,
        [VspGuid("0ff5d323-5e75-4e7c-993c-063e7df2c718")]
        ES_3_Tarif = 208,
        [VspGuid("3e8cca0b-72a9-4ca8-9fdf-464da83646f7")]
        ES_6_Tarif = 209,
        [VspGuid("c0efef0d-f8dc-4ffd-b385-d52ac4b5974f")]
        ES_7_Tarif = 210,
        // Members used by other parts (appended after the existing values; no existing value changed)
        NotSupported = 211,
        OperativeControl,
        Temp,
        Test,
        Traffic_count_car_day,
        Traffic_count_car_hour,
    }

    /// <summary>
    /// None has an empty description, so a display built from Description shows a blank for it.
    /// </summary>
    public enum SeasonConfirmEnum
    {
        [Description("")]
        None,
        [Description("Предложен")]
        Suggest,
        [Description("Отклонен")]
        Reject,
        [Description("Подтвержден")]
        Confirm,
        [Description("Установлен")]
        Manual,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Confirm3 = 5,
        ManualConfirm,
        No,
        Processing,
        Reject2,
        Suggest1,
        Suggestion,
    }

    /// <summary>
    /// A flags enum: All equals Winter | Summer (0x01 | 0x02 = 0x03), so testing HasFlag(Winter) on
    /// All is true, and a new season needs the next free bit, 0x04.
    /// </summary>
    [Flags]
    public enum SeasonTypeEnum
    {
        [Description("")]
        None = 0,
        [Description("Отопительный")]
        Winter = 0x01,       //Зима
        [Description("Межотопительный")]
        Summer = 0x02,       //Лето
        [Description("Отопительный/Межотопительный")]
        All = 0x03,        //Зима + лето
        // Members used by other parts (appended after the existing values; no existing value changed)
        Static = 0x4,
    }

    public enum SelectTypeEnum
    {
        All = 0,
        ByEquip = 1,
        ByGroupConnection = 2,
        BySystemNode = 3,
    }

    /// <summary>
    /// Values are bit-like (1, 2, 4, 0x10) but the type has no Flags attribute, so combinations
    /// print as numbers rather than names; 0x08 is unused.
    /// </summary>
    public enum SensorTypeEnum
    {
        None = 0,

        [Description("Датчик давления")]
        Pressure = 0x01,

        [Description("Датчик температуры")]
        Temperature = 0x02,

        [Description("Датчик расхода")]
        ExpenseVolume = 0x04,

        [Description("Датчик массового расхода")]
        ExpenseWeight = 0x10,

        [Description("Импульсный датчик")]
        Imp = 0x08,
        // Members used by other parts (appended after the existing values; no existing value changed)
        All = 17,
        T1,
    }

    public enum ServerModeEnum
    {
        Unknown,
        [Description("Сервер")]
        Server,
        [Description("Архивный считыватель")]
        ArchiveReader,
        // Members used by other parts (appended after the existing values; no existing value changed)
        ArchiveDataReader = 3,
        Independently,
        Master,
        None,
        Reserve,
        Subscription,
    }

    public enum SetConditionTypeEnum
    {
        None,
        [Description("И")]
        And,
        [Description("Или")]
        Or,
    }

    public enum SetDataPurposeEnum
    {
        None,
        ColdWater,
        // Members used by other parts (appended after the existing values; no existing value changed)
        NoDefined = 2,
        Write,
    }

    public enum SetDataSourceItemTypeEnum
    {
        None,
        Const,
        Equip,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Constant = 3,
    }

    public enum SetOpcNodeIdStyleEnum
    {
        Unknown,
        Id,
        Name,
    }

    public enum SetOpcQualityBetweenPollEnum
    {
        Unknown,
        Uncertain,
        Bad,
        DontChange,
        // Members used by other parts (appended after the existing values; no existing value changed)
        NotChange = 4,
    }

    /// <summary>
    /// EquipGroup is pinned to 3, so MeasureScheme follows as 4 and MeasureSchemeGroup as 5; value
    /// 2 has no member.
    /// </summary>
    public enum SetTypeEnum
    {
        None,
        [Description("На модель прибора")]
        EquipType,
        [Description("На группу приборов")]
        EquipGroup = 3,
        [Description("На точку учета")]
        MeasureScheme,
        [Description("На группу точек учета")]
        MeasureSchemeGroup,
        // Members used by other parts (appended after the existing values; no existing value changed)
        CLIENT_DEVICE_PARAM = 7,
        Devices = 10,
        EquipList = 12,
        EquipProperty,
        EquipmentSchema = 17,
        List = 20,
        MnemoSchema,
        Real,
        Set,
        Single,
        SymbolMeasureScheme,
        TablGrph,
        Training = 28,
        // The set wizard's name for a set of a device model.
        Type = EquipType,
        // Other names of the two set kinds: the set editor's parameter list ("Типовая уставка прибора", a model's;
        // one setting for all devices in the list, a group's), the web's sets (a group's parameters each name their
        // device) and the sets list ("На группу приборов").
        CLIENT_TYPE_DEFAULT = EquipType,
        CLIENT_SITUATION = EquipGroup,
        Equipment = EquipType,
        Group = EquipGroup,
        Equip = EquipGroup,
        GroupType = EquipGroup,
        // The device tree's "Добавить набор на группу приборов" and its symbol scheme of the selected devices.
        Allow = EquipGroup,
        // Names the symbol scheme screens give the purposes above: a scheme of a device model
        // (also one that is opened for a device of the model) and a template.
        EquipTypeCode = EquipType,
        EquipVisual = EquipType,
        Template = None,
        Unknown = None,
    }

    public enum SimNumberEnum
    {
        Unknown,
        Sim1,
        Sim2,
        // Members used by other parts (appended after the existing values; no existing value changed)
        None = 3,
        Second,
        SimCard2,
    }

    public enum SpServerProtocolEnum
    {
        Wcf,
        Http,
        // Members used by other parts (appended after the existing values; no existing value changed)
        TCP = 2,
    }

    public enum SpServerTypeEnum
    {
        Itb,
        Msk,
    }

    public enum StatusWordFormatEnum
    {
        Unknown,
        Program,
        Binary,
        BitStringLowAtLeft,
        BitStringLowAtRight,
        HexStringLowAtLeft,
        HexStringLowAtRight,
        BitNumberStringSpace,
        BitNumberStringComma,
        BitNumberStringCommaBitPlusOne,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Absent = 10,
        None,
        NotDefined,
    }

    /// <summary>
    /// Flags: a subscriber may target several levels at once, for example Collections | Object =
    /// 0x05; Nothing = 0 means no target.
    /// </summary>
    [Flags]
    public enum SubscriberTarget
    {
        Nothing = 0,
        Collections = 0x01,
        Collection = 0x02,
        Object = 0x04,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Address = 0x8,
        Archive = 0x10,
        Both = 0x20,
        ClassifierChanged = 0x40,
        Client = 0x80,
        ClientNotifications = 0x100,
        CustomProperties = 0x200,
        Data = 0x400,
        DataClient = 0x800,
        DataEventToObject = 0x1000,
        DataEventsToObject = 0x2000,
        DataManager = 0x4000,
        DataObject = 0x8000,
        DataSource = 0x10000,
        Database = 0x20000,
        DatabaseChanged = 0x40000,
        DatabaseEvents = 0x80000,
        DbEquip = 0x100000,
        Default = 0x200000,
        Form = 0x400000,
        FormData = 0x800000,
        Forms = 0x1000000,
        Grid = 0x2000000,
        Id = 0x4000000,
        Infrastructure = 0x8000000,
        Named = 0x10000000,
        ObjectAndCollections = 0x20000000,
        ObjectEvents = 0x40000000,
        Objects = 0x18,
        Other = 0x28,
        PerformForm = 0x30,
        Scada = 0x38,
        SchemeList = 0x48,
        Server = 0x50,
        ServiceAndSession = 0x58,
        Session = 0x60,
        SomeClass = 0x68,
        SpDef = 0x70,
        SystemNodeObjects = 0x78,
        Table = 0x88,
        ToObject = 0x90,
        Update = 0x98,
        View = 0xA0,
        ViewList = 0xA8,
        ViewerMain = 0xB0,
        VspDatabase = 0xB8,
        Workspace = 0xC0,
        Xpo = Collections,
        XpoAppDataLayer = 0xD0,
    }

    /// <summary>
    /// Flags enum; further filters must take the next free bit, 0x02.
    /// </summary>
    [Flags]
    public enum SystemMessageFilterEnum
    {
        None = 0,

        SkipAssvEquipDriver = 0x01,
        // Members used by other parts (appended after the existing values; no existing value changed)
        MainEquip = 0x2,
        SkipSolved = 0x4,
    }

    /// <summary>
    /// Stored as byte, so members must stay within 0 to 255; numbers are explicit and must not be
    /// changed.
    /// </summary>
    public enum SystemMessageObjectTypeEnum : byte
    {
        [Description("")]
        Unknown = 0,

        [Description("Система")]
        System = 1,

        [Description("Экземпляр сервера")]
        SystemNode = 2,

        [Description("Группа")]
        GroupConnection = 3,

        [Description("Прибор")]
        Equip = 4,

        [Description("Точка учета")]
        MeasureScheme = 5,

        [Description("Пользователь")]
        User = 6,

        [Description("Список приборов")]
        EquipList = 7,

        [Description("Набор")]
        Set = 8,

        [Description("Мнемосхема")]
        SymbolScheme = 9,

        [Description("Список точек учета")]
        MeasureSchemeList = 10,

        [Description("Группа точек учета")]
        MeasureSchemeGroup = 11,

        [Description("Объект учета")]
        Node = 12,

        [Description("Адрес")]
        Address = 13,

        [Description("Отчет")]
        Report = 14,

        [Description("Балансовая группа")]
        BalanceGroup = 15,
        // Members used by other parts (appended after the existing values; no existing value changed)
        ArchiveMeasureSchemeTable = 16,
        CurValParams,
        Current,
        GroupConnektion,
        LRWAN,
        LoRa,
        None,
    }

    /// <summary>
    /// Flags on a short: each archive kind and its analysis share adjacent bits, for example
    /// ArchiveHour | AnalyseArchiveHour = 0x0003. The highest usable single bit is 0x4000; 0x8000
    /// would set the sign bit.
    /// </summary>
    [Flags]
    public enum SystemMessageSourceTypeEnum : short
    {
        None = 0,

        [Description("Часовой архив")]
        ArchiveHour = 0x0001,

        [Description("Анализ часового архива")]
        AnalyseArchiveHour = 0x0002,

        [Description("Суточный архив")]
        ArchiveDay = 0x0004,

        [Description("Анализ суточного архива")]
        AnalyseArchiveDay = 0x0008,

        [Description("Месячный архив")]
        ArchiveMonth = 0x0010,

        [Description("Анализ месячного архива")]
        AnalyseArchiveMonth = 0x0020,

        [Description("Текущие данные")]
        Current = 0x0040,

        [Description("Анализ текущих данных")]
        AnalyseCurrent = 0x0080,

        [Description("Адаптер связи")]
        Adapter = 0x0100,
        // Members used by other parts (appended after the existing values; no existing value changed)
        CurValParams = 0x200,
        FileAsp = 0x400,
        LogicEquip = 0x800,
    }

    public enum SystemMessageStatusEnum
    {
        [Description("")]
        None,

        [Description("Возникновение")]
        Create,

        [Description("Устранение")]
        Remove,

        [Description("Сброшена")]
        Reset,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Active = 4,
        ActiveDispatcher,
        AuxiliaryChange,
        Bad,
        Error,
        InActive,
        Ok,
        OkRemove,
        Removed,
        Set,
        Skip,
        Undefined,
        Unknown,
    }

    /// <summary>
    /// Stored as byte, with implicit values from None = 0 to EquipCustomizing = 11; inserting a
    /// member in the middle shifts every later value, so new kinds go at the end.
    /// </summary>
    public enum SystemMessageTypeEnum : byte
    {
        None,
        Assv,
        EquipEvent,
        Spd,
        PollDataControl,
        AutoRequest,
        Error,
        PollData,
        SchemeEventMeaning,
        Assv2,
        Checking,
        EquipCustomizing,
        // Members used by other parts (appended after the existing values; no existing value changed)
        AnalysisEquip = 12,
        AnalysisMeasureScheme,
        AssvIas,
        AssvRas,
        CheckData,
        Solve,
        Unknown,
        assay,
        assv2Sw1,
        customizingMessages,
        equip,
        errors,
        schemeObjects,
        signaling,
        spdErrors,
    }

    /// <summary>
    /// Numbering starts at 1, so 0 is not a valid parameter; later members follow implicitly,
    /// TemperatureReverse = 2 up to TdtExt = 20, so new entries go at the end.
    /// </summary>
    public enum TSSh1M02ParamEnum
    {
        [Description("Температура прямого канала")]
        TemperatureForward = 1,

        [Description("Температура обратного канала")]
        TemperatureReverse,

        [Description("Расход прямого канала")]
        ExpenseForward,

        [Description("Расход обратного канала")]
        ExpenseReverse,

        [Description("Давление прямого канала")]
        PressureForward,

        [Description("Давление обратного канала")]
        PressureReverse,

        [Description("Тепловая мощность")]
        ThermalPower,

        [Description("Время наработки")]
        WorkTime,

        [Description("Время наработки (архив суточный расширенный)")]
        WorkTimeExt,

        [Description("Время ошибочных ситуаций")]
        ErrorTime,

        [Description("Тепловая энергия")]
        ThermalEnergy,

        [Description("Тепловая энергия (архив суточный расширенный)")]
        ThermalEnergyExt,

        [Description("Количество воды по прямому трубопроводу")]
        WaterQuantityForward,

        [Description("Количество воды по прямому трубопроводу (архив суточный расширенный)")]
        WaterQuantityForwardExt,

        [Description("Количество воды по обратному трубопроводу")]
        WaterQuantityReverse,

        [Description("Количество воды по обратному трубопроводу (архив суточный расширенный)")]
        WaterQuantityReverseExt,

        [Description("Регистр фиксации ошибок")]
        Error,

        [Description("Время наработки с минимальным расходом (архив суточный расширенный)")]
        TminExt,

        [Description("Время наработки с максимальным расходом (архив суточный расширенный)")]
        TmaxExt,

        [Description("Время наработки с минимальной разностью температур (архив суточный расширенный)")]
        TdtExt,
    }

    public enum TableIntegratorTypeEnum
    {
        None = 0,
        MakeDelta,
        MakeTotal,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Additional = 3,
        Bag,
        Integrator,
        Total,
    }

    public enum TableKeyTypeEnum
    {
        Unknown,
        Time,
        Index,
        // Members used by other parts (appended after the existing values; no existing value changed)
        ArchiveHour = 3,
        DateTime,
        Default,
        Extended,
        KEY_DEVICE,
        ModBus,
        None,
        Number,
        Range,
        Raw,
        String,
        TimeRange,
        TimeStamp,
        Word,
        eIndex,
    }

    public enum TableRowTimeTypeEnum
    {
        Unknown,
        EndOfInterval,
        StartNextInterval,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Begin = 3,
        End,
        FirstElement,
        Interval,
        LastElement,
    }

    public enum TemperatureGraphAnalysisTypeEnum
    {
        [Description("Не определен")]
        None,

        [Description("По температуре снаружи")]
        TemperatureOutside,

        [Description("По температуре подачи")]
        TemperatureDirect,
        // Members used by other parts (appended after the existing values; no existing value changed)
        AutomaticControl = 3,
        BY_HOT_WATER,
        BY_OUTSIDE_AIR,
        ByTnv,
        DoNot,
        UseTemperatureOutsideAndConsumption,
    }

    /// <summary>
    /// Description gives the display name of each map type; None has a non-empty description,
    /// unlike None in several other enums here.
    /// </summary>
    public enum TypeMapEnum
    {
        [Description("Не выбрана")]
        None,

        [Description("Zulu")]
        Zulu,

        [Description("Растровый рисунок")]
        RasterMap,

        [Description("ИнГео")]
        Ingeo,

        [Description("OpenStreetMap")]
        OpenStreetMap,

        [Description("BingMap")]
        BingMap,

        [Description("WmsMap")]
        WmsMap,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Bing = 7,
        HereMaps,
        IMAP,
        MapQuest,
        OSM,
        OpenSteep,
        Scheme,
        Teleatlas,
        Unknown,
        VspGis,
        WMS,
        gisRaster,
    }

    public enum TypeParameterViewSymbolSchemeEnum
    {
        CurrentValue,
        // Members used by other parts (appended after the existing values; no existing value changed)
        DpzTime = 2,
        Measuring,
        Normal,
        Param = 6,
        ParameterValue,
        Real,
        // Names the symbol scheme screens give the current values.
        Current = CurrentValue,
        Operational = CurrentValue,
    }

    /// <summary>
    /// Unknown = -1 puts INSERT at 0, UPDATE at 1 and DELETE at 2. Member names are upper case and
    /// match the SQL trigger keywords, which matters if the name is written into text.
    /// </summary>
    public enum TypeTriggerEnum
    {
        Unknown = -1,
        INSERT,
        UPDATE,
        DELETE,
    }

    public enum UpdateMessageConditionEnum
    {
        IfNeed,
        Always,
        Never,
    }

    public enum UsageStateEnum
    {
        None,
        Debug,
        Release,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Development = 8,
        ForDebug = 11,
        ForRelease,
        Skipped = 16,
        Supported,
        // Names the device-state checks give the three states: a type offered and taken always (the device lists,
        // find device, export, import, the dispatcher's import), one taken only when debug devices are allowed (or in
        // a debug build) and one always refused.
        Active = Release,
        Debugged = Release,
        Exploitation = Release,
        Used = Release,
        Work = Release,
        Working = Release,
        DebugInSP = Debug,
        Debugging = Debug,
        Developed = Debug,
        Obsolete = Debug,
        Test = Debug,
        Disabled = None,
        NotUsed = None,
        NotUsing = None,
    }

    /// <summary>
    /// Event codes step by ten per kind, with UserUnlock = 55 placed between lock and password
    /// change; keep codes fixed as they identify logged events.
    /// </summary>
    public enum UserAccountEventCodeEnum
    {
        Unknown = 0,
        Login = 10,
        LogOut = 20,
        NewUser = 30,
        AccountPropertyChanged = 40,
        UserLock = 50,
        UserUnlock = 55,
        PasswordChanged = 60,
        AccountPropertyNotChanged = 70,
        // Members used by other parts (appended after the existing values; no existing value changed)
        AccountLocked = 71,
        AuthorizeResult,
        CreateDomainUser,
        LoginFailedMessage,
        PasswordChange,
        PasswordValidation,
        UserActivatedCode,
        UserCreatedCode,
        UserDeactivatedCode,
        UserState,
    }

    /// <summary>
    /// Status codes group under their event code: 10 to 13 are login outcomes for Login = 10, 30
    /// and 31 for NewUser = 30, and 41 to 44 are property changes under AccountPropertyChanged =
    /// 40. Members are listed out of numeric order, so the number, not the position, is what
    /// counts.
    /// </summary>
    public enum UserAccountEventStatusCodeEnum
    {
        Unknown = 0,
        LoginOk = 10,
        LoginFailedBadPassword = 11,
        LoginFailedAccountLocked = 12,
        LoginFailedWebLoginDisabled = 13,
        LogoutOk = 20,
        RegularNewUser = 30,
        NewUserForDomain = 31,
        UserLocked = 50,
        UserUnlocked = 55,
        PasswordChanged = 60,
        NameChanged = 41,
        DomainChanged = 42,
        EmailChanged = 43,
        PhoneChanged = 44,
        InvalidPassword = 71,
        // Members used by other parts (appended after the existing values; no existing value changed)
        DomainUserCreated = 72,
        FailedLogin,
        FailedLoginLimitReached,
        LockedDueToLoginAttemptsLimitExceeded,
        PasswordChangedWithNotification,
        PasswordValidationError,
        Success,
        UnlockedDueToLoginLockTimeoutExpiry,
        UserActivatedCode,
        UserCreatedCode,
        UserDeactivatedCode,
        UserDisabled,
        UserIsDisabled,
        WebLoginDisabled,
        WrongPassword,
    }

    public enum UserGroupEnum
    {
        Unknown,
        [Description("Администратор")]
        Admin,
        [Description("Модератор")]
        Moderator,
        [Description("Пользователь")]
        User,
        [Description("Настраиваемая")]
        Custom,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Administrator = 5,
        Guest,
        Null,
        Operator,
        SuperAdmin,
        System,
        Администранты,
    }
}
