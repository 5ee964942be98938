/*
 * Describes one device type to the surrounding framework, with its register gaps, settings,
 * measured values, events and archive layout. The constructor registers all of it, and the
 * overrides then use it by name. OnProcessEquipSettingResponses stores Version, Units1 and
 * FlowType1..3 in EquipSettingsInfo from device responses, and OnCheckEquipSettings flags any of
 * these that are missing or unrecognised. OnMakePresentRowBegin reads the FlowType entries to
 * decide whether a channel's total belongs in its mass or volume field. OnDefineTable,
 * OnGetEquipEvents and the row hook look up parameters and channels by the names and numbers the
 * constructor gives them, so those names must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Sealed device description. The constructor does all of the registration, and the overrides
    /// add table fields, event bits, value labels and database parameter names on top of what it
    /// registers.
    /// </summary>
    public sealed class EquipTypeInfo_TSRV_033_034 : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// The constructor is internal, so instances are created only inside this assembly. It
        /// passes settings to the base class and then fills the base-class collections used by the
        /// overrides below.
        /// </summary>
        internal EquipTypeInfo_TSRV_033_034(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Both flags are combined, so the type offers current parameters and archives.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = "Tsrv034.dll";
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            AllowProtocolMerge = true;
            DataBufferSize = 52;

            // For each integer key, the address ranges that the device does not implement. Each
            // key has its own ascending list, and some ranges touch, such as 16396..16410 and
            // 16411..32767. Wrapping the table in ReadOnlyDictionary stops callers from adding or
            // removing keys after construction.
            NotExistRegisters =
                new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
                {
                {3,new []
                    {
                        new Range<int>(29,32),
                        new Range<int>(98,16383),
                        new Range<int>(16396,16410),
                        new Range<int>(16411,32767),
                        new Range<int>(32790,49151),
                        new Range<int>(49192,49209)
                    }
                },
                {4,new []
                    {
                        new Range<int>(6,11),
                        new Range<int>(20,16383),
                        new Range<int>(16385,16387),
                        new Range<int>(16391,32767),
                        new Range<int>(32844,32847),
                        new Range<int>(32868,49151),
                        new Range<int>(49204,49217),
                        new Range<int>(49234,49239),
                    }
                }
                });
            // Both locals receive the EquipSettingParam that DefineSettings returns, so that list
            // choices can be added to the registered parameter. p is reused for several
            // parameters.
            EquipSettingParam p;
            EquipSettingParam p1;

            // The two list entries are the two version families that OnGetVersionGroup accepts. In
            // both, the first three parts decide the group and the last part is free.
            p = DefineSettings(new EquipSettingParam(43633, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            p.values.Add("Galleza 63.01.03.00", "63.01.03.__ , где __-две цифры");
            p.values.Add("Galleza 61.01.03.00", "61.01.03.__ , где __-две цифры");
            // The keys "1" and "2" match Units1 as stored by OnProcessEquipSettingResponses, which
            // adds 1 to the raw device code. A raw 0 gives Units1 = 1 (ГДж) and a raw 1 gives 2
            // (Гкал).
            p1 = DefineSettings(new EquipSettingParam(43547, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепла", EquipSettingParamValueTypeEnum.List));
            p1.values.Add("1", "ГДж");
            p1.values.Add("2", "Гкал");
            // The response for this id goes into TempData["SerialNumber"], not the settings
            // dictionary.
            DefineSettings(new EquipSettingParam(43551, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // This setting has an empty key, and the response handler's case 43755 stores nothing.
            // The same id is also the measure parameter tхв1 and the database parameter for winter
            // cold-water temperature.
            DefineSettings(new EquipSettingParam(43755, EquipSettingParamPurposeEnum.All, null, "", "Температура холодной воды"));

            // FlowType1..3 use consecutive ids 43696..43698, and the response handler relies on
            // that to build the key. The value "1" (м3) is what OnMakePresentRowBegin tests for.
            p = DefineSettings(new EquipSettingParam(43696, EquipSettingParamPurposeEnum.Equip, null, "FlowType1", "Расход 1 в архиве", EquipSettingParamValueTypeEnum.List));
            p.values.Add("0", "т");
            p.values.Add("1", "м3");
            p = DefineSettings(new EquipSettingParam(43697, EquipSettingParamPurposeEnum.Equip, null, "FlowType2", "Расход 2 в архиве", EquipSettingParamValueTypeEnum.List));
            p.values.Add("0", "т");
            p.values.Add("1", "м3");
            p = DefineSettings(new EquipSettingParam(43698, EquipSettingParamPurposeEnum.Equip, null, "FlowType3", "Расход 3 в архиве", EquipSettingParamValueTypeEnum.List));
            p.values.Add("0", "т");
            p.values.Add("1", "м3");
            SchemeSystemType = SchemeSystemTypeEnum.SO
                | SchemeSystemTypeEnum.GVS
                | SchemeSystemTypeEnum.HVS
                | SchemeSystemTypeEnum.Refill
                | SchemeSystemTypeEnum.SV
                | SchemeSystemTypeEnum.STV;

            // These arrays hold register ids. m1s has four entries for W3..W6, and each of the
            // others has one entry per channel 1..3, read as index channel-1.
            var m1s = new[] { 43765, 43766, 43767, 43768 };
            var mws = new[] { 43634, 43635, 43636 };
            var vws = new[] { 43637, 43638, 43639 };
            var t1s = new[] { 43686, 43687, 43688 };
            var fmws = new[] { 43626, 43627, 43628 };
            var fvws = new[] { 43664, 43665, 43666 };

            // Time is registered without a measure system and is tagged both for reading and for
            // setting the device clock.
            DefineMeasureParam(new MeasureParam("Time", 43534,
                CommonParamEnum.DateTime, CommonParamEnum.SetDateTime));

            // This is the only measure system, and every channel and system-level parameter below
            // is attached to it.
            var TechnicalSystem1 = new MeasureSystem(1, "ТС");
            DefineMeasureSystem(TechnicalSystem1);
            DefineMeasureParam(new MeasureParam(TechnicalSystem1, "Tнар", 43521, CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(TechnicalSystem1, "Tпр", 43531, CommonParamGroupEnum.TimeIdle));
            // The name "СС" is reused as a key by the event group definition, by OnGetEquipEvents
            // and by the table field in OnDefineTable. Its bits are formatted low bit at the
            // right.
            DefineMeasureParam(new MeasureParam(TechnicalSystem1, "СС", 43722, true, StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(TechnicalSystem1, "tхв1", 43755, CommonParamEnum.TemperatureColdWater));
            // Both cold-water temperatures carry the same common tag. The database names map 43755
            // to winter and 43625 to summer.
            DefineMeasureParam(new MeasureParam(TechnicalSystem1, "tхв2", 43625, CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam(TechnicalSystem1, "Pхв", 43533, CommonParamEnum.PressureColdWater));
            // НС is not attached to the measure system, unlike СС, and is formatted as binary.
            DefineMeasureParam(new MeasureParam("НС", 43775, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // W3 gets no common tag or group. The loop then tags W4..W6 as consumed thermal
            // energy: i = 4 takes m1s[1] = 43766 and i = 6 takes m1s[3] = 43768.
            DefineMeasureParam(new MeasureParam(TechnicalSystem1, "W3", m1s[0]));
            for (int i = 4; i <= 6; i++)
                DefineMeasureParam(new MeasureParam(TechnicalSystem1, "W" + i, m1s[i - 3], new[] { CommonParamGroupEnum.ThermalEnergyConsumed }, CommonParamEnum.ThermalEnergy));

            // The channel group allows its channels to differ, and each channel below lists the
            // same scheme roles.
            var Channels1 = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            DefineMeasureChannelGroup(Channels1);
            // Channel i is numbered i and uses array index i-1. For example, channel 2 gets m2 =
            // 43635, V2 = 43638, t2 = 43687, Fm2 = 43627 and Fv2 = 43665. The names m1..m3, V1..V3
            // and t1..t3 are looked up by OnDefineTable and OnMakePresentRowBegin.
            for (int i = 1; i <= 3; i++)
            {
                var Channel = new MeasureChannel(Channels1, i, string.Format("Канал {0}", i), TechnicalSystem1, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                DefineMeasureChannel(Channel);
                DefineMeasureParam(new MeasureParam(Channel, "m" + i, mws[i - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(Channel, "V" + i, vws[i - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(Channel, "t" + i, t1s[i - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(Channel, "Fm" + i, fmws[i - 1], CommonParamEnum.ExpenseWeight));
                DefineMeasureParam(new MeasureParam(Channel, "Fv" + i, fvws[i - 1], CommonParamEnum.ExpenseVolume));
            }

            // These lookups need the status-word parameters defined above, so they must come after
            // them. The group names are matched by prefix in OnGetEquipEvents.
            DefineEquipEventGroup(MeasureParams["СС"], new EquipEventGroup("СС", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            // The hour table must be defined first, because the day and month definitions index
            // Tables[43778] and pass it as their second argument.
            DefineTable(new TableInfo(43778, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 0));
            DefineTable(new TableInfo(43727, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 60, 0), Tables[43778]);
            DefineTable(new TableInfo(43629, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 0), Tables[43778]);

            AlgorithmCalcLengthArchiveRow = 0;

            VersionAlgorithm = EquipTypeCategoryEnum.Modbus;
            VersionPositions = new int[] { 255, 0 };
            SerialNumberAlgorithm = EquipTypeCategoryEnum.Modbus;
            SerialNumberPositions = new int[] { 255, 0x02 };
        }

        /// <summary>
        /// Maps a version string to a group index. First parts 63, 1, 3 give 0, first parts 61, 1,
        /// 3 give 1, and anything else, including a string GetVersionParts cannot split into three
        /// parts (null), gives -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            List<int> parts;

            if ((parts = GetVersionParts(version, 3, 3)) != null)
            {
                if (parts[0] == 63 && parts[1] == 1 && parts[2] == 3)
                    return 0;
                if (parts[0] == 61 && parts[1] == 1 && parts[2] == 3)
                    return 1;
            }
            return -1;
        }
        /// <summary>
        /// Starts from Ok and ORs in one flag per problem, so several problems can show together.
        /// An unknown version adds NoVersion. NoSettings is added when Units1 is below 1 (a stored
        /// raw code 0 already yields 1) or when any FlowType entry is null.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var p = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
                p |= EquipSettingsCheckResultEnum.NoVersion;
            if (equipSettings.Units1 < 1)
                p |= EquipSettingsCheckResultEnum.NoSettings;
            if (equipSettings["FlowType1"] == null || equipSettings["FlowType2"] == null || equipSettings["FlowType3"] == null)
                p |= EquipSettingsCheckResultEnum.NoSettings;
            return p;
        }

        /// <summary>
        /// Each response is parsed, and only its first value is used. Ids not listed in the switch
        /// are skipped.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var responseData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 43633:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 43551:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 43547:
                        // Stores the raw unit code plus one, so raw 0 becomes 1, matching the
                        // setting's list keys. int.Parse throws if the value is not numeric.
                        esProcessInfo.EquipSettingsInfo.Units1 = int.Parse(responseData.Values[0]) + 1;
                        break;
                    case 43696:
                    case 43697:
                    case 43698:
                        // Builds the key from the id offset: 43697 - 43696 + 1 = 2 gives
                        // "FlowType2".
                        esProcessInfo.EquipSettingsInfo["FlowType" + (response.ParamId - 43696 + 1)] = responseData.Values[0];
                        break;
                    case 43755:
                        break;
                }
            }
        }

        /// <summary>
        /// Hour, day and month tables get the same field layout, and other table ids get no fields
        /// here. Every MeasureParams name used must match one defined in the constructor.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 43778:
                case 43727:
                case 43629:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        for (int w = 3; w <= 6; w++)
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["W" + w], "W" + w, MeasureUnitTypeEnum.GigaJoule, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double), ZeroValue_1_000_000_000);
                        for (int fm = 1; fm <= 3; fm++)
                        {
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m" + fm], "m" + fm, MeasureUnitTypeEnum.Ton, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double), ZeroValue_1_000_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + fm], "V" + fm, MeasureUnitTypeEnum.MeterCubic, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                            // Temperatures are stored as plain fields divided by 100, so a raw
                            // 2350 becomes 23.5 °C.
                            args.Fields.Add(new TableFieldInfo(MeasureParams["t" + fm], "t" + fm, MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double));
                        }
                        // The СС status word is added as an event pair, so its bits can be matched
                        // with the events defined in OnGetEquipEvents.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["СС"], "СС", TableFieldDataType.UInt32));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнар"], "Tнар", MeasureUnitTypeEnum.Second, TableFieldDataType.Double), ZeroValue_UInt32);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tпр"], "Tпр", MeasureUnitTypeEnum.Second, TableFieldDataType.Double), ZeroValue_UInt32);

                        // Tнс1..5 and Tпр1..3 are minute totals that are not tied to any measure
                        // parameter.
                        for (int tns = 1; tns <= 5; tns++)
                            args.DefineMakeTotal(new TableFieldInfo("Tнс" + tns, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                        for (int tpr = 1; tpr <= 3; tpr++)
                            args.DefineMakeTotal(new TableFieldInfo("Tпр" + tpr, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.Fields.Add(new TableFieldInfo("Фрпр", TableFieldDataType.UInt32));
                    }
                    break;
            }
        }

        public override int GetFirstStage()
        {
            return 1;
        }

        /// <summary>
        /// For each channel whose FlowType setting is "1" (м3), moves the total read into m into V
        /// and clears m. The copy must come before the clear. For example, with FlowType2 = "1", an
        /// m2 of 1234 leaves V2 = 1234 and m2 = null. A null or "0" FlowType leaves the row as it
        /// is.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            for (int i = 1; i <= 3; i++)
            {
                if (args.EquipSettings["FlowType" + i] == "1")
                {
                    args.Fields["V" + i].Value = args.Fields["m" + i].Value;
                    args.Fields["m" + i].Value = null;
                }
            }
        }

        /// <summary>
        /// Defines bit meanings for the СС and НС groups. Bits of СС that refer to a channel are
        /// linked to it through a dictionary keyed by channel number. The constructor's numbers
        /// 1..3 are unique, so ToDictionary does not hit duplicates, and channels[i] exists.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("СС"))
            {
                var channels = MeasureChannels.ToDictionary(it => it.Number);

                // Bits 0..4 of СС are labelled НС1..НС5 and carry no common meaning.
                for (int b = 1; b <= 5; b++)
                    args.DefineEquipEvent(b - 1, string.Format("НС{0}", b));
                // Per channel i, bits 5+i-1, 8+i-1 and 12+i-1 are set. Channel 1 gets bits 5, 8
                // and 12, and channel 3 gets bits 7, 10 and 14, so bit 11 is left for the
                // current-loop break below.
                for (int i = 1; i <= 3; i++)
                {
                    args.DefineEquipEvent(5 + i - 1, string.Format("Отказ ПР{0}", i)).DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[i]);
                    args.DefineEquipEvent(8 + i - 1, string.Format("Превышение частоты ПР{0}", i)).DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[i]);
                    args.DefineEquipEvent(12 + i - 1, string.Format("Отказ ПТ{0}", i)).DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channels[i]);
                }
                args.DefineEquipEvent(11, "Разрыв контура тока").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(15, "Режим сервис, настройка").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
            }
            else if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // НС bits 0..7 are labelled only and are given no common event type.
                args.DefineEquipEvent(0, "Cбой АЦП");
                args.DefineEquipEvent(1, "Cбой чтения EEPROM");
                args.DefineEquipEvent(2, "Cбой записи EEPROM");
                args.DefineEquipEvent(3, "0");
                args.DefineEquipEvent(4, "Cбой таймера (при рестарте)");
                args.DefineEquipEvent(5, "Сбой накопленных значений (при рестарте)");
                args.DefineEquipEvent(6, "Сбой параметров в EEPROM (при рестарте)");
                args.DefineEquipEvent(7, "Сбой времени при рестарте");
            }
        }

        /// <summary>
        /// Attaches display labels, or decoding functions, to raw parameter values. An array of ids
        /// shares one label list. Plain string lists are positional, while tuple lists give
        /// explicit codes.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            args.Define(43711).DefineValues(
                "1200 бод",
                "2400 бод",
                "4800 бод");
            args.Define(43773).DefineValues(
                "нет",
                "однонаправленное",
                "двунаправленное");
            args.Define(43772).DefineValues(
                "прямое",
                "модемное");
            // The device's unit code, which OnProcessEquipSettingResponses raises by one before
            // storing it as Units1.
            args.Define(43547).DefineValues(
                "Дж",
                "кал");
            args.Define(43640).DefineValues(
                "запрещено",
                "разрешено");
            args.Define(new int[] { 43769, 43770, 43771 })
                .DefineValues("Pt W100/1,3850", "Pt W100/1,3910");
            args.Define(43594).DefineValues(
                "t1 догов",
                "t1 изм");
            args.Define(43595).DefineValues(
                "t2 догов",
                "t2 изм",
                "t1 преоб");
            args.Define(43596).DefineValues(
                "t3 догов",
                "t3 изм",
                "t1 преоб",
                "t2 преоб");
            args.Define(new int[] { 43591, 43592, 43593 })
                .DefineValues("не используется", "используется");
            args.Define(43705).DefineValues(
                "пассивный",
                "активный");
            // Twelve ids share one set of choices. The database names show that these are the flow
            // and enthalpy index parameters for W1..W3.
            args.Define(new int[] { 43572, 43575, 43573, 43576, 43574, 43577, 43560, 43563, 43561, 43564, 43562, 43565 })
                .DefineValues("канал холодной воды", "измерительный канал 1", "измерительный канал 2", "измерительный канал 3");
            // Formula choices are given with explicit codes 0..5.
            args.Define(new int[] { 43776, 43777, 43788 })
                .DefineValues((0, "W = 0"), (1, "W = m1_n*h1_n"), (2, "W = m1_n*h1_n - m2_n*h2_n"), (3, "W = m1_n*(h1_n-h2_n)"), (4, "W = (m1_n-m2_n)*h1_n)"), (5, "W = (m1_n-m2_n)*(h1_n-h2_n)"));
            args.Define(43721).DefineValues(
                "накопление остановлено",
                "накопление идёт");
            // Decodes a condition word for НС1..НС5, all ten condition ids. Bit 7 picks the
            // comparison, bit 6 picks + or *, bits 5-4 and 3-2 are operand indices (0 meaning cold
            // water), and bits 1-0 pick flow (1) or temperature (2).
            args.Define(new int[] { 43643, 43646, 43649, 43652, 43655, 43644, 43647, 43650, 43653, 43656 })
                .DefineFunc((string strValue) =>
                {
                    // ushort.Parse throws on non-numeric input, and bits above 7 are ignored.
                    var b = ushort.Parse(strValue);
                    var k = b >> 7 & 0x01; ;   // разряд Р
                    var p = b >> 6 & 0x01;   // разряд У
                    var tgv = (b >> 4) & 0x03; // разряды ББ
                    int tp = (b >> 2) & 0x03; // разряды ВВ
                    int c = b & 0x03;         // разряды СС
                    string arg1 = "", arg2 = "";

                    switch (c)
                    {
                        // With c equal to 0 or 3 both operands stay empty, which gives text such
                        // as " < K".
                        case 1: arg1 = tp != 0 ? string.Format("Gm{0}", tp) : "Gmхв"; arg2 = tgv != 0 ? string.Format("Gm{0}", tgv) : "Gmхв"; break;
                        case 2: arg1 = tp != 0 ? string.Format("t{0}", tp) : "tхв"; arg2 = tgv != 0 ? string.Format("t{0}", tgv) : "tхв"; break;
                        case 0:
                            break;
                    }
                    var vl = "";
                    switch (k)
                    {
                        case 0: vl = "<"; break; // меньше
                        case 1: vl = ">="; break; // больше или равно
                    }
                    var str = arg1 + " " + vl + " K";
                    // The second operand is appended only when the two indices differ. For
                    // example, 102 (0110_0110) gives k = 0, p = 1, tgv = 2, tp = 1 and c = 2,
                    // which yields "t1 < K * t2".
                    if (tp != tgv)
                        switch (p)
                        {
                            case 0: str += " + " + arg2; break;
                            case 1: str += " * " + arg2; break;
                        }
                    return str;
                });

            // Decodes the reaction word for НС1..НС5 using the same bit layout. Bit 7 chooses
            // whether accumulation continues or stops, and only source 1 (flow) fills the
            // operands.
            args.Define(new int[] { 43642, 43645, 43648, 43651, 43654 })
                .DefineFunc((string strValue) =>
                {
                    var b = ushort.Parse(strValue);

                    var k = b >> 7 & 0x01; ;   // разряд Р
                    var p = b >> 6 & 0x01;   // разряд У
                    var t22 = (b >> 4) & 0x03; // разряды ББ
                    int t21 = (b >> 2) & 0x03; // разряды ВВ
                    int c = b & 0x03;         // разряды СС
                    string arg1 = "", arg2 = "";

                    switch (c)
                    {
                        case 1: arg1 = t21 != 0 ? string.Format("Gm{0}", t21) : "Gmхв"; arg2 = t22 != 0 ? string.Format("Gm{0}", t22) : "Gmхв"; break;
                        case 2: break; // ничего не выполнять
                        case 0: break;
                    }
                    var vl = "";
                    switch (k)
                    {
                        case 0: vl = "Накопление продолжается"; break; // прдолжается накопление 
                        case 1: vl = "Накопление остановлено"; break; // остановить накопление 
                    }
                    var str = vl + " " + arg1 + " = K";
                    // For example, 133 (1000_0101) gives k = 1, t21 = 1, t22 = 0 and c = 1, which
                    // yields "Накопление остановлено Gm1 = K + Gmхв".
                    if (t21 != t22)
                        switch (p)
                        {
                            case 0: str += " + " + arg2; break;
                            case 1: str += " * " + arg2; break;
                        }
                    return str;
                });



            args.Define(43710).DefineValues(
                "нет сброса",
                "сброс");
            args.Define(43581).DefineValues(
                "нет инициализации",
                "инициализация");
            args.Define(new int[] { 43586, 43587, 43588, 43583, 43584, 43585 })
                .DefineValues("не используется", "используется");
            args.Define(43678).DefineValues(
                "нет очистки",
                "очистка");
            args.Define(43590).DefineValues(
                "формулы, заданные в меню Установка",
                "поверочные формулы: W[i+3] = W[i] = m[i]*(h[i]-h[0]), i = 1, 2, 3.");
            args.Define(43690).DefineValues(
                "нет проверки",
                "есть проверка (в пассивном режиме)");

            args.Define(43589).DefineValues(
                "заданные",
                "летние: W1=m[1]*(h[1]-h[0]); W2=m[2]*(h[2]-h[0]); W3=0; W4=W1; W5=W2; W6=W1+W2; отключаются НС");
            args.Define(43677).DefineValues(
                "останов для W (для m, V: продолжение накопления)",
                "останов для m, V, W");
            args.Define(new int[] { 43699, 43700, 43701 })
                .DefineValues("нет", "да");
            args.Define(new int[] { 43702, 43703, 43704 })
                .DefineValues("нет реакции",
                "использование договорных значений",
                "использование среднечасовых значений",
                "отказ датчика");

            // Zero means no auto-answer, and any other byte is shown as its number. byte.Parse
            // throws above 255.
            args.Define(43783).DefineFunc(value =>
            {
                var b = byte.Parse(value);
                if (b == 0)
                    return "нет автоответа";
                else
                    return string.Format("{0}", b);
            });
            args.Define(43689).DefineValues(
                "не применяется",
                "применяется");
            // Months use explicit codes 1..12, not positional ones.
            args.Define(new int[] { 43641, 43606 })
                .DefineValues((1, "январь"), (2, "февраль"), (3, "март"), (4, "апрель"), (5, "май"), (6, "июнь"), (7, "июль"), (8, "август"), (9, "сентябрь"), (10, "октябрь"), (11, "ноябрь"), (12, "декабрь"));

            // These are the same ids as the FlowType settings. The label "объем" matches the value
            // "1" tested in OnMakePresentRowBegin.
            args.Define(new int[] { 43696, 43697, 43698 })
                .DefineValues("масса", "объем");
            // Lists which of НС1..НС5 have their bit set in bits 0..4, and ignores bits 5..7. For
            // example, 5 gives "для НС1, НС3" and 0 gives "не отображается".
            args.Define(43789).DefineFunc(value =>
            {
                var b = byte.Parse(value);
                var list = new List<string>();

                if (SystemMessageHelper.HasBit(b, 0)) list.Add("НС1");
                if (SystemMessageHelper.HasBit(b, 1)) list.Add("НС2");
                if (SystemMessageHelper.HasBit(b, 2)) list.Add("НС3");
                if (SystemMessageHelper.HasBit(b, 3)) list.Add("НС4");
                if (SystemMessageHelper.HasBit(b, 4)) list.Add("НС5");

                if (list.Count > 0)
                    return "для " + string.Join(", ", list);
                else
                    return "не отображается";
            });
            args.Define(43790).DefineValues(
                "дисплей включен",
                "дисплей выключен");
            args.Define(43791).DefineValues(
                "полное меню",
                "малое меню",
                "полное меню, без отображения параметра в меню");
            args.Define(43532).DefineValues(
                "по ПР3",
                "по Qm1, Qm2");
            args.Define(new int[] { 43514, 43515, 43516 })
                .DefineValues("низкий", "высокий");
            args.Define(new int[] { 43706, 43707, 43708 })
                .DefineValues("пассивный", "активный");
            args.Define(43792).DefineValues(
                "нет загрузки",
                "загрузка");
            args.Define(43793).DefineValues(
                "нет рестарта",
                "рестарт");
            args.Define(43709).DefineValues("Работа", "Сервис", "Настройка");
            args.Define(43774).DefineValues(
                "нет измерений",
                "идут измерения");

            args.Define(new int[] { 43752, 43753, 43754 })
                .DefineValues("нет реакции",
                "использование договорных значений",
                "использование среднечасовых значений",
            "отказ датчика");
            // Temperature sensor status. Bits 2-0 give the state, and codes 4..7 leave it empty.
            // Bit 3 clear means not measured. Otherwise bit 7 adds an error prefix, so 138
            // (1000_1010) gives "Ошибка измерений, ниже диапазона".
            args.Define(new int[] { 43718, 43719, 43720 })
                .DefineFunc(strValue =>
                {
                    var b = byte.Parse(strValue);
                    var t = b & 0b_0000_0111;
                    var strRes = string.Empty;

                    switch (t)
                    {
                        case 0: strRes = "норма"; break;
                        case 1: strRes = "выше диапазона"; break;
                        case 2: strRes = "ниже диапазона"; break;
                        case 3: strRes = "разрыв контура тока ПТ"; break;
                    }
                    if (SystemMessageHelper.HasBit(b, 3))
                        return SystemMessageHelper.HasBit(b, 7) ? string.Format("Ошибка измерений, {0}", strRes) : strRes;
                    else
                        return "Не измерено";
                });
            // Flow sensor status. Bits 2-0 map 0, 1 and 3, and code 2 or 4..7 leaves the text
            // empty. There is no bit 3 check here, so 129 gives "Ошибка измерений, превышение
            // частоты".
            args.Define(new int[] { 43715, 43716, 43717 })
                .DefineFunc(strValue =>
                {
                    var b = byte.Parse(strValue);
                    var f = b & 0b_0000_0111;
                    var strRes = string.Empty;

                    switch (f)
                    {
                        case 0: strRes = "норма"; break;
                        case 1: strRes = "превышение частоты"; break;
                        case 3: strRes = "отсутствие питания"; break;
                    }
                    return SystemMessageHelper.HasBit(b, 7) ? string.Format("Ошибка измерений, {0}", strRes) : strRes;
                });
            args.Define(new int[] { 43794, 43795 })
                .DefineValues("нет", "да");
        }

        /// <summary>
        /// Gives database labels to parameter ids. Several of these ids also get value labels or
        /// decoders in OnDefineEquipTypeParamInfos, such as the НС condition and reaction words.
        /// </summary>
        protected override void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args)
        {
            args.Define("Применение летнего значения температура холодной воды", 43689);
            args.Define("Начальный месяц летнего значения температуры холодной воды", 43641);
            args.Define("Конечный месяц летнего значения температуры холодной воды", 43606);
            // These are the same two ids as the measure parameters tхв1 and tхв2.
            args.Define("Температура холодной воды (зимой)", 43755);
            args.Define("Температура холодной воды (летом)", 43625);
            args.Define("Формула для W1", 297028);
            args.Define("Индекс 1 расхода для W1", 43572);
            args.Define("Индекс 2 расхода для W1", 43575);
            args.Define("Индекс 1 энтальпии для W1", 43560);
            args.Define("Индекс 2 энтальпии для W1", 43563);
            args.Define("Формула для W2", 297029);
            args.Define("Индекс 1 расхода для W2", 43573);
            args.Define("Индекс 2 расхода для W2", 43576);
            args.Define("Индекс 1 энтальпии для W2", 43561);
            args.Define("Индекс 2 энтальпии для W2", 43564);
            args.Define("Формула для W3", 297030);
            args.Define("Индекс 1 расхода для W3", 43574);
            args.Define("Индекс 2 расхода для W3", 43577);
            args.Define("Индекс 1 энтальпии для W3", 43562);
            args.Define("Индекс 2 энтальпии для W3", 43565);
            args.Define("Формула для W4", 297031);
            args.Define("Индекс 1 для W4", 43566);
            args.Define("Индекс 2 для W4", 43569);
            args.Define("Формула для W5", 297032);
            args.Define("Индекс 1 для W5", 43567);
            args.Define("Индекс 2 для W5", 43570);
            args.Define("Формула для W6", 297033);
            args.Define("Индекс 1 для W6", 43568);
            args.Define("Индекс 2 для W6", 43571);
            args.Define("Останов накопления по НС", 43677);
            // Each НС block follows a fixed step. For НСn, condition 1 is 43643+3(n-1), condition
            // 2 is 43644+3(n-1) and the reaction is 43642+3(n-1). The coefficients are 43615,
            // 43620 and 43610 plus (n-1). For НС3 this gives 43649, 43650, 43648, 43617, 43622 and
            // 43612.
            args.Define("Условие 1 для НС1", 43643);
            args.Define("Коэффициент условия 1 НС1", 43615);
            args.Define("Условие 2 для НС1", 43644);
            args.Define("Коэффициент условия 2 НС1", 43620);
            args.Define("Реакция для НС1", 43642);
            args.Define("Коэффициент присваивания в реакции НС1", 43610);
            args.Define("Условие 1 для НС2", 43646);
            args.Define("Коэффициент условия 1 НС2", 43616);
            args.Define("Условие 2 для НС2", 43647);
            args.Define("Коэффициент условия 2 НС2", 43621);
            args.Define("Реакция для НС2", 43645);
            args.Define("Коэффициент присваивания в реакции НС2", 43611);
            args.Define("Условие 1 для НС3", 43649);
            args.Define("Коэффициент условия 1 НС3", 43617);
            args.Define("Условие 2 для НС3", 43650);
            args.Define("Коэффициент условия 2 НС3", 43622);
            args.Define("Реакция для НС3", 43648);
            args.Define("Коэффициент присваивания в реакции НС3", 43612);
            args.Define("Условие 1 для НС4", 43652);
            args.Define("Коэффициент условия 1 НС4", 43618);
            args.Define("Условие 2 для НС4", 43653);
            args.Define("Коэффициент условия 2 НС4", 43623);
            args.Define("Реакция для НС4", 43651);
            args.Define("Коэффициент присваивания в реакции НС4", 43613);
            args.Define("Условие 1 для НС5", 43655);
            args.Define("Коэффициент условия 1 НС5", 43619);
            args.Define("Условие 2 для НС5", 43656);
            args.Define("Коэффициент условия 2 НС5", 43624);
            args.Define("Реакция для НС5", 43654);
            args.Define("Коэффициент присваивания в реакции НС5", 43614);
            // The three flow inputs repeat the same block of seven ids. Each block ends with the
            // FlowType id that the settings read and the row hook use.
            args.Define("Использование ПР1", 43591);
            args.Define("Индекс максимальной частоты импульсного входа от ПР1", 43706);
            args.Define("Коэффицент преобразования ПР1", 43607);
            args.Define("Активный уровень ПР1", 43514);
            args.Define("Реакция на отсутствие питания ПР1", 43702);
            args.Define("Договорный расход 1", 43541);
            args.Define("Расход 1 в архиве", 43696);
            args.Define("Использование ПР2", 43592);
            args.Define("Индекс максимальной частоты импульсного входа от ПР2", 43707);
            args.Define("Коэффицент преобразования ПР2", 43608);
            args.Define("Активный уровень ПР2", 43515);
            args.Define("Реакция на отсутствие питания ПР2", 43703);
            args.Define("Договорный расход 2", 43542);
            args.Define("Расход 2 в архиве", 43697);
            args.Define("Использование ПР3", 43593);
            args.Define("Индекс максимальной частоты импульсного входа от ПР3", 43708);
            args.Define("Коэффицент преобразования ПР3", 43609);
            args.Define("Активный уровень ПР3", 43516);
            args.Define("Реакция на отсутствие питания ПР3", 43704);
            args.Define("Договорный расход 3", 43543);
            args.Define("Расход 3 в архиве", 43698);
            args.Define("Вычисление Qm3", 43532);
            // The three temperature sensors repeat a block of type, resistance, substitute value,
            // failure accumulation and contract temperature. The type ids share the sensor-type
            // labels.
            args.Define("Тип ПТ1", 43769);
            args.Define("Номинальное сопротивление ПТ1", 43661);
            args.Define("Значение для t1 преоб", 43594);
            args.Define("Накопление тепла при отказе ПТ1", 43699);
            args.Define("Договорная температура 1", 43535);
            args.Define("Тип ПТ2", 43770);
            args.Define("Номинальное сопротивление ПТ2", 43662);
            args.Define("Значение для t2 преоб", 43595);
            args.Define("Накопление тепла при отказе ПТ2", 43700);
            args.Define("Договорная температура 2", 43536);
            args.Define("Тип ПТ3", 43771);
            args.Define("Номинальное сопротивление ПТ3", 43663);
            args.Define("Значение для t3 преоб", 43596);
            args.Define("Накопление тепла при отказе ПТ3", 43701);
            args.Define("Договорная температура 3", 43537);
            // The absolute pressures of channels 1..3 use consecutive ids, and the cold-water
            // pressure reuses the Pхв measure parameter's id.
            args.Define("Абсолютное давление в канале 1", 43538);
            args.Define("Абсолютное давление в канале 2", 43539);
            args.Define("Абсолютное давление в канале 3", 43540);
            args.Define("Абсолютное давление холодной воды", 43533);
            args.Define("Период обработки", 43680);
            args.Define("Период обработки при отсутствии внешнего питания в режиме Работа", 43681);
        }
    }
}
