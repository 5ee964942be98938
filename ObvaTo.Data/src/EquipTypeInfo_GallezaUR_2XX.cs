/*
 * Describes one device type to the data layer: what it can do, how it is reached, which registers
 * it lacks, which settings it reads and which measurements, events and archive tables it offers.
 * The constructor builds all of these, mostly with DefineX calls on the base class. The overrides
 * then reuse what the constructor set up. Setting responses fill the Version, UnitCode2 and
 * UnitCode3 values. The settings check reads the version and both codes, the UnitCode2 code picks
 * the interval archive period, and table layouts and event texts are looked up by the parameter
 * and group names defined earlier.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data {

    /// <summary>
    /// Sealed type whose constructor is internal, so instances can only be created from within its
    /// own assembly. The constructor holds all of the static description, and the overrides below
    /// supply the parts that depend on settings or on a table.
    /// </summary>
    public sealed class EquipTypeInfo_GallezaUR_2XX: EquipTypeInfoGallezaModbus {

        /// <summary>
        /// The base constructor runs with settings before any line here, so every assignment below
        /// sets or extends base-class state that is already in place.
        /// </summary>
        internal EquipTypeInfo_GallezaUR_2XX(EquipTypeInfoSettings settings): base(settings) {
            // Both flags are combined into one value, so the type advertises current parameters
            // and archives together.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = "Rslc.dll";
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);
            AllowProtocolMerge = true;
            // The value 80 is also the last argument of the hour and day TableInfo definitions
            // below.
            DataBufferSize = 80;

            {
                // Registers listed here, keyed by 3 or 4, are treated as absent. The ranges look
                // inclusive, since single-register entries are written as (92,92).
                Dictionary<int, Range<int>[]> notExistRegisters = new Dictionary<int, Range<int>[]>();
                // The key-3 list is in ascending order with no overlapping entries, and it mixes
                // short gaps with very wide spans such as 16504 to 33051 and 33436 to 49151. For
                // example, 92 is listed alone and the next entry starts at 96, so 93, 94 and 95
                // are not in the list.
                notExistRegisters[3] = new Range<int>[] {
					new Range<int>(1,5), new Range<int>(36,44),
					new Range<int>(65,70), new Range<int>(80,88), new Range<int>(92,92), new Range<int>(96,106), new Range<int>(110, 112), new Range<int>(116,118), new Range<int>(122,144),
					new Range<int>(166,167), new Range<int>(169,171), new Range<int>(193,194), new Range<int>(196,196), new Range<int>(213,213), new Range<int>(216,217),
					new Range<int>(226,227), new Range<int>(230,231), new Range<int>(240,241), new Range<int>(244,245), new Range<int>(254,255), new Range<int>(258,259),
					new Range<int>(268,269), new Range<int>(272,273), new Range<int>(282,283), new Range<int>(286,287), new Range<int>(296,297), new Range<int>(300,301),
					new Range<int>(310,311), new Range<int>(314,315), new Range<int>(324,333),

					new Range<int>(340,16383), new Range<int>(16385,16416), new Range<int>(16418,16418), new Range<int>(16424,16436), new Range<int>(16438,16438),
					new Range<int>(16444,16456), new Range<int>(16459,16460), new Range<int>(16463,16464), new Range<int>(16467,16468), new Range<int>(16471,16472),
					new Range<int>(16475,16476), new Range<int>(16479,16480), new Range<int>(16483,16484), new Range<int>(16487,16500), new Range<int>(16502,16502),

					new Range<int>(16504,33051), new Range<int>(33058,33059), new Range<int>(33062,33069), new Range<int>(33078,33091), new Range<int>(33096,33101),
					new Range<int>(33118,33155), new Range<int>(33160,33165), new Range<int>(33182,33219), new Range<int>(33236,33243), new Range<int>(33260,33267),
					new Range<int>(33284,33291), new Range<int>(33308,33315), new Range<int>(33332,33339), new Range<int>(33356,33363), new Range<int>(33380,33387),
					new Range<int>(33404,33411), new Range<int>(33416,33419), new Range<int>(33436,49151),
                    
					new Range<int>(49212,49229), new Range<int>(49270,49273), new Range<int>(49280,49285), new Range<int>(49292,49297),
					new Range<int>(49304,49309), new Range<int>(49316,49321), new Range<int>(49328,49333), new Range<int>(49340,49345), new Range<int>(49352,49357),
					new Range<int>(49364,49369), new Range<int>(49376,49381), new Range<int>(49388,49393), new Range<int>(49400,49405),

					new Range<int>(49412,49469),
					new Range<int>(49492,49493), new Range<int>(49496,49497), new Range<int>(49500,49501),
					new Range<int>(49516,49525),
					new Range<int>(49548,49549), new Range<int>(49552,49553), new Range<int>(49556,49557),
					new Range<int>(49572,49581),
					new Range<int>(49840,49845), new Range<int>(49848,49853), new Range<int>(49856,49861), new Range<int>(49864,49869),
					new Range<int>(49872,49877), new Range<int>(49880,49885), new Range<int>(49888,49893), new Range<int>(49896,49901),
					new Range<int>(49916,49929),
				};
                
				// The key-4 list is much shorter and follows the same ascending order. For
				// example, 40 lies between the entries (35,39) and (41,41), so it is not listed,
				// while 41 is.
				notExistRegisters[4] = new Range<int>[] {
					new Range<int>(22,30), new Range<int>(35,39), new Range<int>(41, 41),
					new Range<int>(45,49), new Range<int>(53,61),
					new Range<int>(65,16393), new Range<int>(16401,16402), new Range<int>(16419,32767),
					new Range<int>(32770,32787), new Range<int>(32790,32803), new Range<int>(32806,49151),
					new Range<int>(49170,49191), new Range<int>(49198,49203), new Range<int>(49210,49253), new Range<int>(49266,49285), new Range<int>(49302,49317),
					new Range<int>(49330,49349), new Range<int>(49366,49381),
				};
                
                // The ranges are wrapped read-only once they are built, so they cannot be changed
                // after construction.
                NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(notExistRegisters);
            }
            {
                EquipSettingParam param = DefineSettings(new EquipSettingParam(44200, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
                param.values.Add("GALLEZA 76.17.03.00", "76.17.02/03.xx");
            }
            // No value type is passed here, unlike the List settings around it. The response for
            // 44499 is the only one routed to TempData.
            DefineSettings(new EquipSettingParam(44499, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            {
                // The keys "0" to "20" added here are the same strings that OnGetTableSpan
                // switches on. The labels run from 5 seconds up to 24 hours.
                EquipSettingParam param = DefineSettings(new EquipSettingParam(44280, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Период интервального архива", EquipSettingParamValueTypeEnum.List));
                param.values.Add("0", "5 сек");
                param.values.Add("1", "10 сек");
                param.values.Add("2", "15 сек");
                param.values.Add("3", "20 сек");
                param.values.Add("4", "30 сек");
                param.values.Add("5", "1 мин");
                param.values.Add("6", "2 мин");
                param.values.Add("7", "5 мин");
                param.values.Add("8", "6 мин");
                param.values.Add("9", "10 мин");
                param.values.Add("10", "15 мин");
                param.values.Add("11", "20 мин");
                param.values.Add("12", "30 мин");
                param.values.Add("13", "1 час");
                param.values.Add("14", "2 часа");
                param.values.Add("15", "3 часа");
                param.values.Add("16", "4 часа");
                param.values.Add("17", "6 часов");
                param.values.Add("18", "8 часов");
                param.values.Add("19", "12 часов");
                param.values.Add("20", "24 часа");
                // The param variable is reused for the second list setting. Codes "0" and "1" are
                // the only values listed for it.
                param = DefineSettings(new EquipSettingParam(44345, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения объема", EquipSettingParamValueTypeEnum.List));
                param.values.Add("0", "м3");
                param.values.Add("1", "л");
            }
            // Channel-indexed ids: element 0 is channel 1 and element 1 is channel 2.
            int[] hParamIds = new int[] { 45110, 45126 };
            // nsParamIds supplies the ids of the per-channel status words. In the same way,
            // hParamIds and vParamIds supply ids only for the Hср and Vср parameters.
            int[] nsParamIds = new int[] { 45079, 45082 };
            int[] vParamIds = new int[] { 45111, 45127 };
            // The system-level type is Level, and each channel created below also uses
            // SchemeChannelTypeEnum.Level.
            SchemeSystemType = SchemeSystemTypeEnum.Level;
            // Time is defined without a measure system, unlike every other parameter here, and it
            // carries its own id 45144.
            DefineMeasureParam(new MeasureParam("Time", 45144, CommonParamEnum.DateTime));
            MeasureSystem ms1 = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ms1);
            // "НСпериф" is given no id, while "Отказы" below has id 45055, a true flag and Binary
            // format. Both are tagged StatusWord.
            DefineMeasureParam(new MeasureParam(ms1, "НСпериф", CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(ms1, "Отказы", 45055, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // A single group with id 1 is created, and both channels below are attached to it.
            MeasureChannelGroup mcg1 = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.None);
            DefineMeasureChannelGroup(mcg1);
            for (int i = 1; i <= 2; i++) {
                // The channel names come out as "Канал 1" and "Канал 2", using the loop index i.
                MeasureChannel mc = new MeasureChannel(mcg1, i, string.Format("Канал {0}", i), SchemeChannelTypeEnum.Level);
                DefineMeasureChannel(mc);
                // Id arrays are indexed by i - 1 for channels 1 and 2. Changing the channel count
                // means extending nsParamIds, hParamIds and vParamIds to the same length.
                DefineMeasureParam(new MeasureParam(mc, "НС" + i.ToString(), nsParamIds[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWordChannel));
                // Each channel gets eleven parameters, so the loop adds 22 in total. All names end
                // in the channel number. For example, channel 2 produces "Hср2" with id
                // hParamIds[1], which is 45126.
                DefineMeasureParam(new MeasureParam(mc, "Tпр" + i.ToString(), CommonParamEnum.TimeIdleChannel));
                DefineMeasureParam(new MeasureParam(mc, "Hмин" + i.ToString(), CommonParamEnum.LevelMin));
                DefineMeasureParam(new MeasureParam(mc, "Hмакс" + i.ToString(), CommonParamEnum.LevelMax));
                DefineMeasureParam(new MeasureParam(mc, "Hср" + i.ToString(), hParamIds[i - 1], CommonParamEnum.Level));
                DefineMeasureParam(new MeasureParam(mc, "Vмин" + i.ToString(), CommonParamEnum.VolumeInTankMin));
                DefineMeasureParam(new MeasureParam(mc, "Vмакс" + i.ToString(), CommonParamEnum.VolumeInTankMax));
                DefineMeasureParam(new MeasureParam(mc, "Vср" + i.ToString(), vParamIds[i - 1], CommonParamEnum.VolumeInTank));
                // The three C parameters take only a channel and a name, with no id and no
                // CommonParamEnum tag.
                DefineMeasureParam(new MeasureParam(mc, "Cмин" + i.ToString()));
                DefineMeasureParam(new MeasureParam(mc, "Cмакс" + i.ToString()));
                DefineMeasureParam(new MeasureParam(mc, "Cср" + i.ToString()));
            }
            // Event groups look up MeasureParams by name, so they must come after the
            // DefineMeasureParam calls above, and the names must match exactly.
            DefineEquipEventGroup(MeasureParams["НСпериф"], new EquipEventGroup("НСпериф", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Отказы"], new EquipEventGroup("Отказы", BitNumberStyleEnum.BitNumber));
            for (int i = 1; i <= 2; i++) {
                // The group names "НС1" and "НС2" reach the StartsWith("НС") branch of
                // OnGetEquipEvents.
                DefineEquipEventGroup(MeasureParams["НС" + i.ToString()], new EquipEventGroup("НС" + i.ToString(), BitNumberStyleEnum.BitNumber));
            }
            // The hour table is time-keyed with a true flag. Its field layout is supplied by
            // OnDefineTable under the 45145 case.
            DefineTable(new TableInfo(45145, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 80));
            // The day archive is passed the hour table as its second argument, the same way 45148
            // and 45150 are passed 45151. Tables[45145] is only there because the hour table is
            // defined on the line above, so keep that order.
            DefineTable(new TableInfo(45146, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 60, 80), Tables[45145]);
            // The interval archive is defined with ArchiveTimeSpan.Empty, so its period comes from
            // OnGetTableSpan at run time and not from this definition.
            DefineTable(new TableInfo(45147, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 6000, 128));
            // From here on the tables are index-keyed with ArchiveTypeEnum.None. OnDefineTable has
            // no case for ids 45148 to 45153, so it adds no fields to any of them.
            DefineTable(new TableInfo(45151, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 512, 10));
            // Tables[45151] is looked up here, so 45151 must be defined first even though its id
            // is higher.
            DefineTable(new TableInfo(45148, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 512, 10), Tables[45151]);
            DefineTable(new TableInfo(45150, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 512, 10), Tables[45151]);
            // 45149 has no second argument and a smaller value of 60 than the 512 used by its
            // neighbours.
            DefineTable(new TableInfo(45149, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 60, 10));
            DefineTable(new TableInfo(45152, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 512, 5));
            // The last argument here is 0, while the other index tables use 10 or 5.
            DefineTable(new TableInfo(45153, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 512, 0));
        }

        /// <summary>
        /// Maps a version string to group 0 or to -1. For example, parts 76, 17, 3 give 0, while
        /// 76, 17, 4 or 77, 17, 3 give -1. OnCheckEquipSettings treats -1 as an unknown version.
        /// </summary>
        protected override int OnGetVersionGroup(string version) {
            // The parts list is null when the string does not parse into two to four numeric
            // parts; a null always falls through to -1.
            List<int> versionParts = EquipTypeInfo.GetVersionParts(version, 2, 4);
            if (versionParts != null) {
                // The first two parts must equal 76 and 17 exactly before the third part is
                // checked at all.
                if (versionParts[0] == 76 && versionParts[1] == 17) {
                    // Only the third-part values 2, 3 and 6 are accepted. Any parts after the
                    // third are ignored.
                    if (versionParts[2] == 2 || versionParts[2] == 3 || versionParts[2] == 6) {
                        return 0;
                    }
                }
            }
            // This is reached when the parts are null, the first two parts do not match, or the
            // third part is not one of the three accepted values.
            return -1;
        }

        /// <summary>
        /// Starts from Ok and only ever adds flags. For example, a known version with UnitCode3
        /// null yields NoSettings alone, and an unknown version with both codes missing yields
        /// NoVersion together with NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            // The result is a flag set, so a missing version and missing settings can be reported
            // together.
            if (OnGetVersionGroup(equipSettings.Version) == -1) {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }
            // Without both period and volume-unit codes the settings count as incomplete, because
            // the interval archive span depends on UnitCode2.
            if (equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null) {
                // A value counts as missing only when the indexer returns null for it.
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return result;
        }

        /// <summary>
        /// Each response is parsed and dispatched on its ParamId. The four ids match those given to
        /// DefineSettings in the constructor, and any other id is parsed but then ignored. If the
        /// same id arrives twice, the later response is written last.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses) {
            foreach (ObvaTo.Data.Transport.RequestDef responseDef in responses) {
                // Only Values[0] is used, so a response with an empty Values list would throw at
                // these lines.
                ResponseData response = ResponseData.Parse(responseDef);
                switch (responseDef.ParamId) {
                    case 44200:
                        // The raw first value becomes the string that OnGetVersionGroup later
                        // parses during the settings check.
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;
                    case 44499:
                        // The serial number goes to TempData rather than the settings dictionary,
                        // so the settings check never sees it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;
                    case 44280:
                        // The stored code is the string that OnGetTableSpan matches against "0" to
                        // "20".
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = response.Values[0];
                        break;
                    case 44345:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = response.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// The hour and day archives (45145 and 45146) share one layout. The interval archive 45147
        /// adds volume and C fields. The order of fields inside each case sets the column order, so
        /// keep the order of each block the same. Any other table id gets no fields here.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args) {
            // Only ids 45145, 45146 and 45147 have cases, so no other table receives any fields.
            switch (args.Table.ParamId) {
                case 45145:
                case 45146: {
                    // Time is the only field built without a MeasureParam, and it is added first
                    // in every layout.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // The three status-word parameters added as event pairs are the same ones that
                    // received event groups in the constructor.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НСпериф"], "НСпериф", TableFieldDataType.UInt32));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Отказы"], "Отказы", TableFieldDataType.UInt32));
                    for (int i = 1; i <= 2; i++) {
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + i.ToString()], "НС" + i.ToString(), TableFieldDataType.UInt32));
                        // Idle time is read as UInt32 seconds and its total is kept as Double.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпр" + i.ToString()], "Tпр" + i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double));
                        // Level fields are Double values in meters. Per channel, the hour and day
                        // layouts hold НС, Tпр and the three H fields, but no V or C fields.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Hмин" + i.ToString()], "Hмин" + i.ToString(), MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Hмакс" + i.ToString()], "Hмакс" + i.ToString(), MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Hср" + i.ToString()], "Hср" + i.ToString(), MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));
                    }

                    break;
                }
                case 45147: {
                    // This case opens with the same Time and status-word fields as the hour and
                    // day case.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НСпериф"], "НСпериф", TableFieldDataType.UInt32));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Отказы"], "Отказы", TableFieldDataType.UInt32));
                    for (int i = 1; i <= 2; i++) {
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + i.ToString()], "НС" + i.ToString(), TableFieldDataType.UInt32));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпр" + i.ToString()], "Tпр" + i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Hмин" + i.ToString()], "Hмин" + i.ToString(), MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Hмакс" + i.ToString()], "Hмакс" + i.ToString(), MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Hср" + i.ToString()], "Hср" + i.ToString(), MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));
                        // Volumes are always given in cubic meters here, whatever UnitCode3 reads.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Vмин" + i.ToString()], "Vмин" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Vмакс" + i.ToString()], "Vмакс" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Vср" + i.ToString()], "Vср" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        // The C fields use MeterSecond units and are the only fields whose
                        // parameters carry no CommonParamEnum tag.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Cмин" + i.ToString()], "Cмин" + i.ToString(), MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Cмакс" + i.ToString()], "Cмакс" + i.ToString(), MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Cср" + i.ToString()], "Cср" + i.ToString(), MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Only the interval archive 45147 has a period read from the device, taken from its
        /// UnitCode2 setting. For any other table, or when either argument is null, the result is
        /// Empty.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo) {
            // If either argument is null, the method skips the lookup and returns Empty.
            if (equipSettingsInfo != null && tableInfo != null) {
                if (tableInfo.ParamId == 45147) {
                    // Codes "0" to "20" must stay in step with the UnitCode2 list defined in the
                    // constructor; a missing, null or unknown code falls through to Empty.
                    switch (equipSettingsInfo["UnitCode2"]) {
                        // The three arguments act as hours, minutes and seconds, which matches the
                        // labels in the constructor. For example, code "7" gives (0,5,0), labelled
                        // "5 мин", and code "13" gives (1,0,0), labelled "1 час".
                        case "0": return ArchiveTimeSpan.FromTimes(0, 0, 5);
                        case "1": return ArchiveTimeSpan.FromTimes(0, 0, 10);
                        case "2": return ArchiveTimeSpan.FromTimes(0, 0, 15);
                        case "3": return ArchiveTimeSpan.FromTimes(0, 0, 20);
                        case "4": return ArchiveTimeSpan.FromTimes(0, 0, 30);
                        case "5": return ArchiveTimeSpan.FromTimes(0, 1, 0);
                        case "6": return ArchiveTimeSpan.FromTimes(0, 2, 0);
                        case "7": return ArchiveTimeSpan.FromTimes(0, 5, 0);
                        case "8": return ArchiveTimeSpan.FromTimes(0, 6, 0);
                        case "9": return ArchiveTimeSpan.FromTimes(0, 10, 0);
                        case "10": return ArchiveTimeSpan.FromTimes(0, 15, 0);
                        case "11": return ArchiveTimeSpan.FromTimes(0, 20, 0);
                        case "12": return ArchiveTimeSpan.FromTimes(0, 30, 0);
                        case "13": return ArchiveTimeSpan.FromTimes(1, 0, 0);
                        case "14": return ArchiveTimeSpan.FromTimes(2, 0, 0);
                        case "15": return ArchiveTimeSpan.FromTimes(3, 0, 0);
                        case "16": return ArchiveTimeSpan.FromTimes(4, 0, 0);
                        case "17": return ArchiveTimeSpan.FromTimes(6, 0, 0);
                        case "18": return ArchiveTimeSpan.FromTimes(8, 0, 0);
                        case "19": return ArchiveTimeSpan.FromTimes(12, 0, 0);
                        // The 24-hour period is the one code built with FromDays instead of
                        // FromTimes, so it gives a one-day span rather than 24 hours.
                        case "20": return ArchiveTimeSpan.FromDays(0, 0, 1);
                    }
                }
            }
            // The hour, day and index tables also end up here, so they get Empty from this method.
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Texts are chosen by group name among the four groups defined in the constructor. Any
        /// other name gets no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
            // Bit numbers are positions in the status word. Bits not listed here get no event
            // text.
            if (args.EquipEventGroup.Name == "НСпериф") {
                // This group defines bits 0 to 12, which makes 13 texts.
                args.DefineEquipEvent(0, "Ошибка на универсальном выходе 0");
                args.DefineEquipEvent(1, "Ошибка на универсальном выходе 1");
                args.DefineEquipEvent(2, "Ошибка на универсальном выходе 2");
                args.DefineEquipEvent(3, "Ошибка на универсальном выходе 3");
                args.DefineEquipEvent(4, "Ошибка на универсальном выходе 4");
                args.DefineEquipEvent(5, "Ошибка на универсальном выходе 5");
                args.DefineEquipEvent(6, "Ошибка на универсальном выходе 6");
                args.DefineEquipEvent(7, "Ошибка на универсальном выходе 7");
                args.DefineEquipEvent(8, "Ошибка на универсальном выходе 8");
                args.DefineEquipEvent(9, "Ошибка токового выхода 1 – расход меньше нижнего порога");
                args.DefineEquipEvent(10, "Ошибка токового выхода 1 – расход больше верхнего порога");
                args.DefineEquipEvent(11, "Ошибка токового выхода 2 – расход меньше нижнего порога");
                args.DefineEquipEvent(12, "Ошибка токового выхода 2 – расход больше верхнего порога");
            } else if (args.EquipEventGroup.Name == "Отказы") {
                // This group defines only bits 0 to 3.
                args.DefineEquipEvent(0, "Сбой связи с первичником");
                args.DefineEquipEvent(1, "Сбой часов");
                args.DefineEquipEvent(2, "Сбой FRAM");
                args.DefineEquipEvent(3, "Сбой FLASH");
            } else if (args.EquipEventGroup.Name.StartsWith("НС")) {
                // The channel groups define bits 0 to 12 with the same texts for both channels.
                args.DefineEquipEvent(0, "Нет питания");
                args.DefineEquipEvent(1, "Нет УЗС");
                args.DefineEquipEvent(2, "Нет датчика");
                args.DefineEquipEvent(3, "Ошибка термодатчика");
                args.DefineEquipEvent(4, "Нет репера");
                args.DefineEquipEvent(5, "Ошибка уровня");
                args.DefineEquipEvent(6, "Превышение максимальной частоты");
                args.DefineEquipEvent(7, "Ток на токовом выходе больше максимального установленного значения");
                args.DefineEquipEvent(8, "Ток на токовом выходе меньше минимального установленного значения");
                args.DefineEquipEvent(9, "Уровень ниже установленной первой нижней уставки");
                args.DefineEquipEvent(10, "Уровень ниже установленной второй нижней уставки");
                args.DefineEquipEvent(11, "Уровень выше установленной первой верхней уставки");
                args.DefineEquipEvent(12, "Уровень выше установленной второй верхней уставки");
            }
        }
    }
}
