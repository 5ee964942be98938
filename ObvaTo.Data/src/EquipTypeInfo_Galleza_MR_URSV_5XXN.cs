/*
 * Describes one Modbus-based meter type for the rest of the program, as the subclass of
 * EquipTypeInfoGallezaModbus named below. The constructor builds the whole static model in a fixed
 * order: capabilities, connection types and register maps, then settings, measure systems,
 * channels and params, then event groups that look params up by name, then archive tables that
 * reference earlier tables. The overrides run later and read that model through the shared
 * MeasureParams, MeasureChannels and Tables collections. They turn device responses into settings,
 * check the settings, lay out archive records by byte offset, name event bits and pick the
 * interval archive period. Because OnDefineTable and the event methods rebuild param and group
 * names from strings such as "V" + i + "плюс", those names must match the constructor exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Прибор УРСВ-5X0
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_MR_URSV_5XXN : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Order matters here: each MeasureParams[...] lookup for an event group and each
        /// Tables[...] argument reads an entry defined by an earlier statement in this constructor,
        /// so moving a definition below its first use breaks the lookup.
        /// </summary>
        internal EquipTypeInfo_Galleza_MR_URSV_5XXN(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.GallezaModbus)
        {
            // Combined flags: the type offers both current parameters and archives.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // ASDV is registered for every connection case, while Ethernet_TFTP is registered only
            // with the AsAlone case.
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);

            AllowProtocolMerge = true;

            DataBufferSize = 240;

            // Maps keys 3 and 4 to fixed register address lists and wraps the map read-only, so
            // later code cannot alter it. The key 4 list holds 41 addresses. Some addresses appear
            // under both keys, for example 32936 through 32956.
            Group4Registers = new ReadOnlyDictionary<int, int[]>(new Dictionary<int, int[]>
            {
                {
                    3, new[]
                    {
                        32800, 32804, 32832, 32836, 32864, 32868, 32896, 32900,
                        32928, 32932, 32936, 32940, 32944, 32948, 32952, 32956,
                    }
                },
                {
                    4, new[]
                    {
                        32802, 32806, 32818, 32822, 32834, 32838, 32850, 32854,
                        32866, 32870, 32882, 32886, 32898, 32902, 32914, 32918,
                        32936, 32940, 32944, 32948, 32952, 32956, 32960, 32964,
                        33000, 33004, 33008, 33012, 33016, 33020, 33024, 33028,
                        33082, 33086, 33090, 33094, 33098, 33102, 33106, 33110,
                        33146,
                    }
                },
            });

            // For each of keys 3 and 4, lists address ranges marked as absent, in ascending order
            // and without overlap. A pair such as (28, 28) under key 4 names a single address.
            // Wide entries such as (372, 16383) under key 3 mark whole blocks between the used
            // areas.
            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
            {
                 {
                    3, new[]
                    {
                        new Range<int>(6, 8),
                        new Range<int>(10, 17),
                        new Range<int>(19, 26),
                        new Range<int>(28, 35),
                        new Range<int>(37, 44),
                        new Range<int>(46, 63),
                        new Range<int>(67, 68),
                        new Range<int>(71, 73),
                        new Range<int>(80, 81),
                        new Range<int>(93, 95),
                        new Range<int>(102, 104),
                        new Range<int>(114, 116),
                        new Range<int>(125, 127),
                        new Range<int>(134, 136),
                        new Range<int>(146, 148),
                        new Range<int>(156, 159),
                        new Range<int>(166, 168),
                        new Range<int>(178, 180),
                        new Range<int>(188, 191),
                        new Range<int>(198, 200),
                        new Range<int>(210, 212),
                        new Range<int>(220, 223),
                        new Range<int>(248, 251),
                        new Range<int>(256, 259),
                        new Range<int>(300, 303),
                        new Range<int>(334, 337),
                        new Range<int>(342, 345),
                        new Range<int>(358, 361),
                        new Range<int>(372, 16383),
                        new Range<int>(16389, 16416),
                        new Range<int>(16420, 16432),
                        new Range<int>(16436, 16448),
                        new Range<int>(16452, 16464),
                        new Range<int>(16468, 16483),
                        new Range<int>(16496, 32767),
                        new Range<int>(32780, 32799),
                        new Range<int>(32808, 32831),
                        new Range<int>(32840, 32863),
                        new Range<int>(32872, 32895),
                        new Range<int>(32904, 32927),
                        new Range<int>(32968, 32975),
                        new Range<int>(32984, 32991),
                        new Range<int>(33000, 33007),
                        new Range<int>(33016, 33023),
                        new Range<int>(33048, 33053),
                        new Range<int>(33060, 49151),
                        new Range<int>(49154, 49169),
                        new Range<int>(49172, 49211),
                        new Range<int>(49222, 49237),
                        new Range<int>(49240, 49263),
                        new Range<int>(49282, 49283),
                        new Range<int>(49308, 49309),
                        new Range<int>(49326, 49327),
                        new Range<int>(49334, 49359),
                        new Range<int>(49378, 49379),
                        new Range<int>(49404, 49405),
                        new Range<int>(49422, 49423),
                        new Range<int>(49430, 49455),
                        new Range<int>(49474, 49475),
                        new Range<int>(49500, 49501),
                        new Range<int>(49518, 49519),
                        new Range<int>(49526, 49551),
                        new Range<int>(49570, 49571),
                        new Range<int>(49596, 49597),
                        new Range<int>(49614, 49615),
                        new Range<int>(49622, 49647),
                        new Range<int>(49720, 49727),
                        new Range<int>(49896, 49903),
                        new Range<int>(49928, 50175),
                        new Range<int>(50178, 50193),
                        new Range<int>(50218, 50233),
                        new Range<int>(50258, 50261),
                    }
                },
               {
                    4, new[]
                    {
                        new Range<int>(3, 10),
                        new Range<int>(12, 21),
                        new Range<int>(28, 28),
                        new Range<int>(37, 65),
                        new Range<int>(68, 79),
                        new Range<int>(81, 81),
                        new Range<int>(84, 95),
                        new Range<int>(97, 97),
                        new Range<int>(100, 111),
                        new Range<int>(116, 119),
                        new Range<int>(128, 16383),
                        new Range<int>(16408, 16418),
                        new Range<int>(16423, 16434),
                        new Range<int>(16439, 16450),
                        new Range<int>(16455, 16466),
                        new Range<int>(16471, 16491),
                        new Range<int>(16508, 32767),
                        new Range<int>(32786, 32799),
                        new Range<int>(32826, 32831),
                        new Range<int>(32858, 32863),
                        new Range<int>(32890, 32895),
                        new Range<int>(32922, 32927),
                        new Range<int>(33032, 33055),
                        new Range<int>(33134, 33137),
                        new Range<int>(33150, 33153),
                        new Range<int>(33156, 49151),
                        new Range<int>(49154, 49169),
                        new Range<int>(49182, 49217),
                        new Range<int>(49222, 49231),
                        new Range<int>(49254, 49279),
                        new Range<int>(49286, 49295),
                        new Range<int>(49318, 49343),
                        new Range<int>(49350, 49359),
                        new Range<int>(49382, 49407),
                        new Range<int>(49414, 49423),
                        new Range<int>(49446, 49471),
                        new Range<int>(49496, 49535),
                        new Range<int>(49648, 49655),
                    }
                },
            });

            // DefineSettings returns the param it defines, which lets values.Add chain directly.
            // The only list entry keeps "76.02.02.xx" as its shown text because OnGetVersionGroup
            // checks only the first three version parts.
            this.DefineSettings(new EquipSettingParam(111226, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
                .values.Add("GALLEZA 76.02.02.00", "76.02.02.xx");

            // The serial number has no value type given, and OnProcessEquipSettingResponses writes
            // it to TempData rather than to the settings themselves. For that reason
            // OnCheckEquipSettings never checks it.
            this.DefineSettings(new EquipSettingParam(110528, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // Read-only string. It is filled through EquipTypeHelper.GetExtendedVersion, and
            // OnCheckEquipSettings reports NoVersion while it is missing.
            this.DefineSettings(new EquipSettingParam(111247, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Дополнительная версия прибора", EquipSettingParamValueTypeEnum.String))
                .ReadOnly = true;

            // Keys here start at 1. The response handler adds one to the raw device value before
            // storing it through the integer indexer at 1, so a raw "0" lines up with key "1" (м3
            // (м3/час)).
            var unitCode1 = this.DefineSettings(new EquipSettingParam(110277, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения объема и расхода", EquipSettingParamValueTypeEnum.List));
            unitCode1.values.Add("1", "м3 (м3/час)");
            unitCode1.values.Add("2", "л (л/мин)");
            unitCode1.values.Add("3", "м3 (м3/с)");

            // Keys 0 to 20 are stored exactly as read. OnGetTableSpan switches on these same
            // strings for the interval table 111230, so adding or renumbering an entry here needs
            // the matching case there.
            var unitCode2 = this.DefineSettings(new EquipSettingParam(110499, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Период интервального архива", EquipSettingParamValueTypeEnum.List));
            unitCode2.values.Add("0", "5 сек");
            unitCode2.values.Add("1", "10 сек");
            unitCode2.values.Add("2", "15 сек");
            unitCode2.values.Add("3", "20 сек");
            unitCode2.values.Add("4", "30 сек");
            unitCode2.values.Add("5", "1 мин");
            unitCode2.values.Add("6", "2 мин");
            unitCode2.values.Add("7", "5 мин");
            unitCode2.values.Add("8", "6 мин");
            unitCode2.values.Add("9", "10 мин");
            unitCode2.values.Add("10", "15 мин");
            unitCode2.values.Add("11", "20 мин");
            unitCode2.values.Add("12", "30 мин");
            unitCode2.values.Add("13", "1 час");
            unitCode2.values.Add("14", "2 часа");
            unitCode2.values.Add("15", "3 часа");
            unitCode2.values.Add("16", "4 часа");
            unitCode2.values.Add("17", "6 часов");
            unitCode2.values.Add("18", "8 часов");
            unitCode2.values.Add("19", "12 часов");
            unitCode2.values.Add("20", "24 часа");

            // From here on the settings use the Equip purpose instead of All. The channel count is
            // kept as a plain string, not a list.
            this.DefineSettings(new EquipSettingParam(110891, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Количество каналов", EquipSettingParamValueTypeEnum.String));

            var unitCode4 = this.DefineSettings(new EquipSettingParam(110892, EquipSettingParamPurposeEnum.Equip, null, "UnitCode4", "Конфигурация прибора. Тип", EquipSettingParamValueTypeEnum.List));
            unitCode4.values.Add("0", "УРСВ-5X0 N");
            unitCode4.values.Add("1", "УРСВ-522 N");
            unitCode4.values.Add("2", "3х лучевой");
            unitCode4.values.Add("3", "УРСВ-544 N");
            unitCode4.values.Add("4", "2х лучевой + 1");
            unitCode4.values.Add("5", "2х лучевой + 2");
            unitCode4.values.Add("6", "3х лучевой + 1");
            unitCode4.values.Add("7", "УРСВ-542 N");

            var unitCode5 = this.DefineSettings(new EquipSettingParam(110894, EquipSettingParamPurposeEnum.Equip, null, "UnitCode5", "Конфигурация прибора. Конф", EquipSettingParamValueTypeEnum.List));
            unitCode5.values.Add("0", "Многоканал.");
            unitCode5.values.Add("1", "Многолучев.");

            // The same id 110929 is also defined below as the measure param КСПО, so it exists
            // both as a read-only setting and as a current value.
            this.DefineSettings(new EquipSettingParam(110929, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware", "Контрольная сумма ПО")).ReadOnly = true;

            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV | SchemeSystemTypeEnum.Refill;

            // These four parallel arrays are indexed by channel number minus one in the loop
            // below. Each holds exactly four ids, so a fifth channel would need a new entry in all
            // four arrays. For example, channel 2 gets V+ id 110533, V- id 110534, Q id 111080 and
            // status id 110942.
            var vP = new[] { 110531, 110533, 110535, 110537 };
            var vR = new[] { 110532, 110534, 110536, 110538 };
            var qW = new[] { 111079, 111080, 111081, 111082 };
            var kWordsN = new[] { 110941, 110942, 110943, 110944 };

            // Time and КСПО are defined without a measure system or channel.
            this.DefineMeasureParam(new MeasureParam("Time", 110977, CommonParamEnum.DateTime));
            this.DefineMeasureParam(new MeasureParam("КСПО", 110929, CommonParamEnum.CrcSoftware));

            // A single measure system numbered 1. The two general status words attach to it
            // directly, and every channel below uses it as its system.
            var channelNone = new MeasureSystem(1, "ИС");
            this.DefineMeasureSystem(channelNone);
            // The true flag with the Binary format defines these as status words. Event groups of
            // the same names are bound to them further down.
            this.DefineMeasureParam(new MeasureParam(channelNone, "ОбщиеНС", 110937, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            this.DefineMeasureParam(new MeasureParam(channelNone, "Отказы", 110938, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // Created with the parameterless constructor. The variable is reused later for the
            // temperature group, so each DefineMeasureChannel call uses whichever group the
            // variable holds at that moment.
            var groupVQ = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(groupVQ);
            MeasureChannel mc = null;
            for (int i = 1; i <= 4; i++)
            {
                // Each of the four channels allows the same five scheme channel types and is
                // numbered 1 to 4 in this group.
                mc = new MeasureChannel(groupVQ, i, $"Канал {i}", channelNone,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Refill);
                this.DefineMeasureChannel(mc);

                // The names are built with the channel number, for example "V3плюс" and "V3минус".
                // OnDefineTable looks them up by concatenation, so the spelling must match there.
                this.DefineMeasureParam(new MeasureParam(mc, $"V{i}плюс", vP[i - 1], CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
                this.DefineMeasureParam(new MeasureParam(mc, $"V{i}минус", vR[i - 1], CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));
                this.DefineMeasureParam(new MeasureParam(mc, $"Q{i}", qW[i - 1], CommonParamEnum.ExpenseVolume));
                // Unlike its neighbours, this param carries no device parameter id. Its values
                // come through the TНС fields laid out in the hour, day and month archive tables.
                this.DefineMeasureParam(new MeasureParam(mc, $"TНС{i}", CommonParamEnum.TimeIdleChannel));
                // The per-channel status word is named "НС" + i. OnGetEquipEvents reads the
                // channel number back from the text after "НС" in that name.
                this.DefineMeasureParam(new MeasureParam(mc, $"НС{i}", kWordsN[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWordChannel));
            }

            // Second group, numbered 2. It holds a single temperature channel numbered 1 that
            // shares the same measure system.
            groupVQ = new MeasureChannelGroup(2, "Каналы температуры");
            this.DefineMeasureChannelGroup(groupVQ);
            mc = new MeasureChannel(groupVQ, 1, $"Канал температуры", channelNone,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Refill);
            this.DefineMeasureChannel(mc);
            // Only tср has a device parameter id. tмин, tмакс and Tпр are defined by name only and
            // are filled from the temperature parts of the archive tables.
            this.DefineMeasureParam(new MeasureParam(mc, "tср", 111100, CommonParamEnum.Temperature));
            this.DefineMeasureParam(new MeasureParam(mc, "tмин", CommonParamEnum.TemperatureMin));
            this.DefineMeasureParam(new MeasureParam(mc, "tмакс", CommonParamEnum.TemperatureMax));
            this.DefineMeasureParam(new MeasureParam(mc, "Tпр"));
            // Uses the Program format rather than Binary. OnGetEquipGroupValues decodes its
            // current value as a number, not as a bit mask.
            this.DefineMeasureParam(new MeasureParam(mc, "темпНС", 110897, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));

            // Each event group has the same name as its status param, and OnGetEquipEvents chooses
            // the bit texts by that group name. These lookups only succeed because the params were
            // defined above.
            this.DefineEquipEventGroup(MeasureParams["темпНС"], new EquipEventGroup("темпНС"));
            this.DefineEquipEventGroup(MeasureParams["ОбщиеНС"], new EquipEventGroup("ОбщиеНС"));
            this.DefineEquipEventGroup(MeasureParams["Отказы"], new EquipEventGroup("Отказы"));
            // One group per flow channel, from НС1 to НС4, matching the channel loop above.
            for (int i = 1; i <= 4; i++)
            {
                this.DefineEquipEventGroup(MeasureParams["НС" + i], new EquipEventGroup("НС" + i));
            }

            // The last argument matches the record length in bytes laid out in OnDefineTable. 86
            // is 64 + 22: the flow part at archive number 0 plus the temperature part at archive
            // number 1. The day table passes Tables[111245] as its second argument, so the hour
            // table must be defined first.
            this.DefineTable(new TableInfo(111245, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 86));
            this.DefineTable(new TableInfo(111246, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 60, 86), Tables[111245]);

            // Hour, day and month tables share a single 64-byte flow record layout. The day and
            // month tables pass the hour table as their second argument. Only the month table sets
            // the boolean flag.
            this.DefineTable(new TableInfo(111227, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1440, 64));
            this.DefineTable(new TableInfo(111228, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 60, 64), Tables[111227]);
            this.DefineTable(new TableInfo(111229, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 64), Tables[111227]);

            // Uses an empty span instead of an archive type. The real period is chosen later by
            // OnGetTableSpan from the UnitCode2 setting. The length 48 matches its
            // 10-byte-per-channel layout: 8 + 4 × 10.
            this.DefineTable(new TableInfo(111230, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 14400, 48));

            // 22 bytes: the temperature record alone, laid out the same way as archive number 1 of
            // table 111245.
            this.DefineTable(new TableInfo(111231, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1440, 22));
            this.DefineTable(new TableInfo(111232, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 60, 22), Tables[111231]);

            // Index-keyed journals in two sets of four. The last three tables of each set pass the
            // first table of the set as their second argument.
            this.DefineTable(new TableInfo(111233, TableKeyTypeEnum.Index, false));
            this.DefineTable(new TableInfo(111234, TableKeyTypeEnum.Index, false), Tables[111233]);
            this.DefineTable(new TableInfo(111235, TableKeyTypeEnum.Index, false), Tables[111233]);
            this.DefineTable(new TableInfo(111236, TableKeyTypeEnum.Index, false), Tables[111233]);

            this.DefineTable(new TableInfo(111237, TableKeyTypeEnum.Index, false));
            this.DefineTable(new TableInfo(111238, TableKeyTypeEnum.Index, false), Tables[111237]);
            this.DefineTable(new TableInfo(111239, TableKeyTypeEnum.Index, false), Tables[111237]);
            this.DefineTable(new TableInfo(111240, TableKeyTypeEnum.Index, false), Tables[111237]);

            // These four tables are defined on their own, with no reference to another table.
            this.DefineTable(new TableInfo(111241, TableKeyTypeEnum.Index, false));
            this.DefineTable(new TableInfo(111242, TableKeyTypeEnum.Index, false));
            this.DefineTable(new TableInfo(111243, TableKeyTypeEnum.Index, false));
            this.DefineTable(new TableInfo(111244, TableKeyTypeEnum.Index, false));
        }

        /// <summary>
        /// Returns 0 when the version belongs to the single supported group and -1 otherwise.
        /// OnCheckEquipSettings treats -1 as a missing version.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            var versions = GetVersionParts(version, 2, 4);
            // 76.02.02.00
            return versions != null && versions[0] == 76 && versions[1] == 2 && versions[2] == 2 ? 0 : -1;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Starts from Ok and ORs in each problem found, so a single result can carry both
            // NoVersion and NoSettings.
            var result = EquipSettingsCheckResultEnum.Ok;

            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // UnitCode1 to UnitCode5 are all required. Any number of missing codes sets the same
            // single NoSettings flag.
            for (int i = 1; i <= 5; i++)
            {
                if (equipSettings["UnitCode" + i] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            // A missing extended version is reported with the same NoVersion flag as an
            // unsupported version, so the two cases look alike in the result.
            if (equipSettings["ExtendedVersion"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            return result;
        }

        /// <summary>
        /// Each response is parsed and routed by its ParamId to a single setting, and only its
        /// first value is used. Ids without a case here are skipped silently.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            foreach (var it in responses)
            {
                var rd = ResponseData.Parse(it);
                switch (it.ParamId)
                {
                    case 111226:
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        break;
                    case 110528:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        break;
                    case 110277:
                        // int.Parse throws on a value that is not numeric. The +1 moves the raw
                        // device value onto the 1-based keys of the UnitCode1 list, for example
                        // raw 2 becomes 3 (м3 (м3/с)).
                        esProcessInfo.EquipSettingsInfo[1] = int.Parse(rd.Values[0]) + 1;
                        break;
                    case 110499:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = rd.Values[0];
                        break;
                    case 111247 /* ExtendedVersion */ :
                        // The raw value goes through EquipTypeHelper.GetExtendedVersion with false
                        // as its second argument. The other cases store the value exactly as
                        // received.
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = EquipTypeHelper.GetExtendedVersion(rd.Values[0], false);
                        break;
                    case 110891:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = rd.Values[0];
                        break;
                    case 110892:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = rd.Values[0];
                        break;
                    case 110894:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = rd.Values[0];
                        break;
                    case 110929:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = rd.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Lays out the fields of each table by type, byte size and byte offset within a record.
        /// Status words are added through DefineEventPair, volumes and times through
        /// DefineMakeTotal, and the remaining values through Fields.Add. Table ids without a case
        /// get no fields.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            var tableId = args.Table.ParamId;

            switch (tableId)
            {
                // These two tables read a record in two parts. The fourth argument of
                // ConstructWithArchiveNumber is 0 for the flow part and 1 for the temperature
                // part, and each part has its own offsets that start at 0.
                case 111245:
                case 111246:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                                                    RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 0, 0, null)));

                        // Both general status words are 2-byte values right after the 4-byte time,
                        // at offsets 4 and 6.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["ОбщиеНС"], "ОбщиеНС", TableFieldDataType.UInt16,
                                                        RealDeviceDataType.ConstructWithArchiveNumber(typeof(ushort), 2, 4, 0, null)));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Отказы"], "Отказы", TableFieldDataType.UInt16,
                                                        RealDeviceDataType.ConstructWithArchiveNumber(typeof(ushort), 2, 6, 0, null)));

                        // Each channel takes 14 bytes starting at offset 8: V+ float (4), V- float
                        // (4), TНС uint (4), НС ushort (2). Channel 1 uses offsets 8, 12, 16 and
                        // 20. Channel 4 uses 50, 54, 58 and 62, so this part ends at byte 64.
                        for (int i = 1; i <= 4; i++)
                        {
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "плюс"], "V" + i + "плюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                                                            RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, (i - 1) * 14 + 8, 0, null)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "минус"], "V" + i + "минус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                                                            RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, (i - 1) * 14 + 12, 0, null)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС" + i], "TНС" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double,
                                                            RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, (i - 1) * 14 + 16, 0, null)));
                            args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + i], "НС" + i, TableFieldDataType.UInt16,
                                                        RealDeviceDataType.ConstructWithArchiveNumber(typeof(ushort), 2, (i - 1) * 14 + 20, 0, null)));
                        }
                        // The timestamp of the second part, at offset 0 of archive number 1. It is
                        // named Time_1 so it does not clash with the first Time field.
                        args.Fields.Add(new TableFieldInfo("Time_1", TableFieldDataType.DateTime,
                                            RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 0, 1, null)));

                        // The temperature part has no gaps: Tпр uint at 4, темпНС ushort at 8,
                        // then three floats at 10, 14 and 18, ending at byte 22.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпр"], "Tпр", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double,
                                                                RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 4, 1, null)));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["темпНС"], "темпНС", TableFieldDataType.UInt16, 
                                                                RealDeviceDataType.ConstructWithArchiveNumber(typeof(ushort), 2, 8, 1, null)));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["tср"], "tср", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                                                           RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 10, 1, null)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tмин"], "tмин", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                                                           RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 14, 1, null)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tмакс"], "tмакс", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                                                           RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 18, 1, null)));
                    }
                    break;
                case 111227: // Часовой расч.
                case 111228:
                case 111229:
                    {     
                        // The same flow layout as part 0 above, using plain RealDeviceDataType
                        // without an archive number. The offsets must stay identical to that part.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                                                    new RealDeviceDataType(typeof(uint), 4, 0)));
                        
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["ОбщиеНС"], "ОбщиеНС", TableFieldDataType.UInt16,
                                                        new RealDeviceDataType(typeof(ushort), 2, 4)));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Отказы"], "Отказы", TableFieldDataType.UInt16,
                                                        new RealDeviceDataType(typeof(ushort), 2, 6)));

                        for (int i = 1; i <= 4; i++)
                        {
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "плюс"], "V" + i + "плюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                                                            new RealDeviceDataType(typeof(float), 4, (i - 1) * 14 + 8)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "минус"], "V" + i + "минус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                                                            new RealDeviceDataType(typeof(float), 4, (i - 1) * 14 + 12)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС" + i], "TНС" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double,
                                                            new RealDeviceDataType(typeof(uint), 4, (i - 1) * 14 + 16)));
                            args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + i], "НС" + i, TableFieldDataType.UInt16,
                                                        new RealDeviceDataType(typeof(ushort), 2, (i - 1) * 14 + 20)));
                        }
                    }
                    break;
                // The interval record has no TНС field, so each channel takes 10 bytes instead of
                // 14: V+ at 8, V- at 12 and НС at 16 for channel 1, and 38, 42 and 46 for channel
                // 4, ending at 48.
                case 111230: // Интервальный
                    {
                        // No offset is given for the leading time field, just as for the other
                        // leading time fields in this method.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                                                    new RealDeviceDataType(typeof(uint), 4)));

                        args.DefineEventPair(new TableFieldInfo(MeasureParams["ОбщиеНС"], "ОбщиеНС", TableFieldDataType.UInt16,
                                                        new RealDeviceDataType(typeof(ushort), 2, 4)));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Отказы"], "Отказы", TableFieldDataType.UInt16,
                                                        new RealDeviceDataType(typeof(ushort), 2, 6)));

                        for (int i = 1; i <= 4; i++)
                        {
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "плюс"], "V" + i + "плюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                                                            new RealDeviceDataType(typeof(float), 4, (i - 1) * 10 + 8)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "минус"], "V" + i + "минус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                                                            new RealDeviceDataType(typeof(float), 4, (i - 1) * 10 + 12)));
                            args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + i], "НС" + i, TableFieldDataType.UInt16,
                                                        new RealDeviceDataType(typeof(ushort), 2, (i - 1) * 10 + 16)));
                        }
                    }
                    break;
                // The same temperature layout as archive number 1 of table 111245, without the
                // archive number argument.
                case 111231: // Часовой теплоуч.
                case 111232:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4)));
                        
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпр"], "Tпр", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double,
                                                        new RealDeviceDataType(typeof(uint), 4, 4)));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["темпНС"], "темпНС", TableFieldDataType.UInt16,
                                        new RealDeviceDataType(typeof(ushort), 2, 8)));
                        
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tср"], "tср", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                                                        new RealDeviceDataType(typeof(float), 4, 10)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tмин"], "tмин", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                                                        new RealDeviceDataType(typeof(float), 4, 14)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tмакс"], "tмакс", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                                                        new RealDeviceDataType(typeof(float), 4, 18)));
                    }
                    break;

                case 111233: // Время доз.
                case 111234: // Время доз конфиг
                case 111235: // Время доз время
                case 111236: // Время доз объем
                    {
                        // Index has no device data type, so it is not read from the record bytes.
                        // The fields after it fill 22 bytes: two timestamps at 0 and 4, Tд in
                        // milliseconds at 8, two float doses at 12 and 16, and a ushort counter at
                        // 20.
                        args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
                        args.Fields.Add(new TableFieldInfo("TстартаДоз", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4)));
                        args.Fields.Add(new TableFieldInfo("TокончДоз", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 4)));
                        args.Fields.Add(new TableFieldInfo("Tд", MeasureUnitTypeEnum.Millisecond, TableFieldDataType.UInt32, TableFieldDataType.Double,
                                                           new RealDeviceDataType(typeof(uint), 4, 8)));
                        args.Fields.Add(new TableFieldInfo("ЗаданДоза", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                                                           new RealDeviceDataType(typeof(float), 4, 12)));
                        args.Fields.Add(new TableFieldInfo("ИзмерДоза", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                                                           new RealDeviceDataType(typeof(float), 4, 16)));
                        args.Fields.Add(new TableFieldInfo("ИндексДоз", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 20)));
                    }
                    break;
                // All six ids share one 12-byte layout: two timestamps at 0 and 4, then two
                // ushorts at 8 and 10. That includes 111241 and 111242, even though they were
                // defined as standalone tables.
                case 111237: // НС
                case 111238: // НС конфиг
                case 111239: // НС №
                case 111240: // НС номер
                case 111241: // НС каналы не измерения, сброс
                case 111242: // НС каналы не измерения
                    {
                        args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
                        args.Fields.Add(new TableFieldInfo("TснятияНС", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4)));
                        args.Fields.Add(new TableFieldInfo("TначалаНС", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 4)));
                        args.Fields.Add(new TableFieldInfo("типНС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 8)));
                        args.Fields.Add(new TableFieldInfo("номерНС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 10)));
                    }
                    break;
                case 111243: // Время отказов
                    {
                        // A 6-byte entry: a timestamp followed by a ushort mode at offset 4.
                        // OnGetEquipEvents names values 0 to 2 for a group called режим.
                        args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4)));
                        args.Fields.Add(new TableFieldInfo("режим", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 4)));
                    }
                    break;
                case 111244: // Изменения настроек
                    {
                        args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4)));
                        // Four text fields declared with a device size of 80 and no offset
                        // argument. They use TableFieldDataType.None as the second data type,
                        // unlike the numeric fields.
                        args.Fields.Add(new TableFieldInfo("НазвПарам", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), TableFieldDataType.None,
                                                            new RealDeviceDataType(typeof(string), 80)));
                        args.Fields.Add(new TableFieldInfo("НомерКан", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), TableFieldDataType.None,
                                                            new RealDeviceDataType(typeof(string), 80)));
                        args.Fields.Add(new TableFieldInfo("ЗначДо", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), TableFieldDataType.None,
                                                            new RealDeviceDataType(typeof(string), 80)));
                        args.Fields.Add(new TableFieldInfo("ЗначПосл", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), TableFieldDataType.None,
                                                            new RealDeviceDataType(typeof(string), 80)));
                    }
                    break;
            }
        }

        /// <summary>
        /// Decodes only current values of the темпНС group. The value is converted to a byte, and a
        /// value n above 0 sets bit n - 1, so 5 sets bit 4, which OnGetEquipEvents names "Не было
        /// питания прибора". A value of 0 gives an empty bit array. Archive values, other groups
        /// and failed conversions all return null.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            if (isCurrentValue && MeasureValue.TryConvertDataType(val, DataTypeInfo.Byte, out var parsedVal) && parsedVal is byte bVal)
            {
                if (equipEventGroup.Name == "темпНС")
                {
                    var bitArray = new BitNumberArray();
                    if (bVal > 0)
                    {
                        bitArray[bVal - 1] = true;
                    }
                    return new EquipEventBitNumberGroup(equipEventGroup, bitArray);
                }
            }
            return null;
        }

        /// <summary>
        /// Defines the bit number and text of each event, and for some of them a common meaning, by
        /// matching the group name. The order of the checks matters: "ОбщиеНС" and "темпНС" do not
        /// start with "НС", so only the per-channel groups reach the StartsWith branch.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "ОбщиеНС")
            {
                // Bits 0 to 8 inclusive, nine events, with the output number taken from the loop
                // index.
                for (int i = 0; i <= 8; ++i)
                {
                    args.DefineEquipEvent(i, $"Ошибка на дискретном выходе {i}");
                }

                // Bits 9 to 12 give two events for each of two current outputs. i = 0 sets bit 9
                // as output (0 + 2) / 2 = 1 below the lower threshold, and i = 1 sets bit 10 as
                // output (1 + 1) / 2 = 1 above the upper threshold. i = 2 and i = 3 do the same
                // for output 2 on bits 11 and 12.
                for (int i = 0; i <= 3; ++i)
                {
                    if (i % 2 != 0)
                    {
                        args.DefineEquipEvent(9 + i, $"Ошибка токового выхода {(i + 1) / 2} - больше верхнего порога");
                    }
                    else
                    {
                        args.DefineEquipEvent(9 + i, $"Ошибка токового выхода {(i + 2) / 2} - меньше нижнего порога");
                    }
                }
            }
            else if (args.EquipEventGroup.Name == "Отказы")
            {
                args.DefineEquipEvent(0, "Сбой связи с первичником");
                args.DefineEquipEvent(1, "Сбой часов");
                args.DefineEquipEvent(2, "Сбой fram");
                args.DefineEquipEvent(3, "Сбой flash");
            }
            else if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Removes the two characters "НС" and parses the rest, so "НС3" finds channel
                // number 3. First matches on Number alone, so the temperature channel, also
                // numbered 1, can satisfy "НС1". A non-numeric suffix makes int.Parse throw, and a
                // number with no channel makes First throw.
                var mc = MeasureChannels.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 2)));

                // DefineMeaning ties an event to a common event type and to this channel. Bits
                // without it, such as 2, 3 and 8 to 11, and 14, carry only their text.
                args.DefineEquipEvent(0, "Превышение максимальной частоты").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
                args.DefineEquipEvent(1, "Превышение максимального расхода").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mc);
                args.DefineEquipEvent(2, "Превышение верхнего порога");
                args.DefineEquipEvent(3, "Принижение нижнего порога");
                args.DefineEquipEvent(4, "Нет УЗС в канале").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
                args.DefineEquipEvent(5, "Нет УЗС во 2 луче").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
                args.DefineEquipEvent(6, "Нет УЗС в 3 луче").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
                args.DefineEquipEvent(7, "Нет УЗС в 4 луче").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
                args.DefineEquipEvent(8, "Ошибка оператора в канале");
                args.DefineEquipEvent(9, "Ошибка оператора во 2 луче");
                args.DefineEquipEvent(10, "Ошибка оператора в 3 луче");
                args.DefineEquipEvent(11, "Ошибка оператора в 4 луче");
                args.DefineEquipEvent(12, "Превышение верхней уставки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, mc);
                args.DefineEquipEvent(13, "Принижение нижней уставки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo, mc);
                args.DefineEquipEvent(14, "Идет набор времени инерции");
            }
            else if (args.EquipEventGroup.Name == "темпНС")
            {
                args.DefineEquipEvent(0, "Ошибка входного диапазона");
                args.DefineEquipEvent(1, "Ошибка выходного диапазона");
                args.DefineEquipEvent(2, "Отключен");
                args.DefineEquipEvent(3, "Ошибка ПИ");
                // The only темпНС event given a meaning. It is not tied to a channel.
                args.DefineEquipEvent(4, "Не было питания прибора").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
            }
            else if (args.EquipEventGroup.Name == "типНС")
            {
                args.DefineEquipEvent(0, "Нештатная ситуация дискретных выходов");
                args.DefineEquipEvent(1, "Отказ");
                args.DefineEquipEvent(2, "Нештатная ситуация");
                args.DefineEquipEvent(3, "Пропажа питания");
            }
            else if (args.EquipEventGroup.Name == "режим")
            {
                args.DefineEquipEvent(0, "Работа");
                args.DefineEquipEvent(1, "Сервис");
                args.DefineEquipEvent(2, "Настройка");
            }
        }

        /// <summary>
        /// A period is returned only for the interval table 111230, and only when both arguments
        /// are non-null. Every other table, and any UnitCode2 value outside "0" to "20", including
        /// null, gives ArchiveTimeSpan.Empty.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            if (equipSettingsInfo != null && tableInfo != null && tableInfo.ParamId == 111230 /* Интервальный */)
            {
                // The cases mirror the UnitCode2 list built in the constructor. The arguments of
                // FromTimes run hours, minutes, seconds, so "9" (10 мин) gives (0, 10, 0).
                switch (equipSettingsInfo["UnitCode2"])
                {
                    case "0": // 5 сек
                        return ArchiveTimeSpan.FromTimes(0, 0, 5);
                    case "1": // 10 сек
                        return ArchiveTimeSpan.FromTimes(0, 0, 10);
                    case "2": // 15 сек
                        return ArchiveTimeSpan.FromTimes(0, 0, 15);
                    case "3": // 20 сек
                        return ArchiveTimeSpan.FromTimes(0, 0, 20);
                    case "4": // 30 сек
                        return ArchiveTimeSpan.FromTimes(0, 0, 30);
                    case "5": // 1 мин
                        return ArchiveTimeSpan.FromTimes(0, 1, 0);
                    case "6": // 2 мин
                        return ArchiveTimeSpan.FromTimes(0, 2, 0);
                    case "7": // 5 мин
                        return ArchiveTimeSpan.FromTimes(0, 5, 0);
                    case "8": // 6 мин
                        return ArchiveTimeSpan.FromTimes(0, 6, 0);
                    case "9": // 10 мин
                        return ArchiveTimeSpan.FromTimes(0, 10, 0);
                    case "10": // 15 мин
                        return ArchiveTimeSpan.FromTimes(0, 15, 0);
                    case "11": // 20 мин
                        return ArchiveTimeSpan.FromTimes(0, 20, 0);
                    case "12": // 30 мин
                        return ArchiveTimeSpan.FromTimes(0, 30, 0);
                    case "13": // 1 час
                        return ArchiveTimeSpan.FromTimes(1, 0, 0);
                    case "14": // 2 часа
                        return ArchiveTimeSpan.FromTimes(2, 0, 0);
                    case "15": // 3 часа
                        return ArchiveTimeSpan.FromTimes(3, 0, 0);
                    case "16": // 4 часа
                        return ArchiveTimeSpan.FromTimes(4, 0, 0);
                    case "17": // 6 часов
                        return ArchiveTimeSpan.FromTimes(6, 0, 0);
                    case "18": // 8 часов
                        return ArchiveTimeSpan.FromTimes(8, 0, 0);
                    case "19": // 12 часов
                        return ArchiveTimeSpan.FromTimes(12, 0, 0);
                    case "20": // 24 часа
                        // Unlike the other cases, 24 hours is expressed through FromDays with a
                        // last argument of 1, not through FromTimes.
                        return ArchiveTimeSpan.FromDays(0, 0, 1);
                }
            }
            return ArchiveTimeSpan.Empty;
        }
    }
}
