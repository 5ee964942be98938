/*
 * Declares one flow-meter device type to the surrounding data framework. The constructor registers
 * the driver, connection types, register maps, settings parameters, four measurement channels,
 * status-word event groups and archive tables, and the overridden hooks are called back by the
 * base class to fill in the details. Device responses are copied into the settings record by
 * OnProcessEquipSettingResponses, and OnCheckEquipSettings and OnGetTableSpan later read those
 * same keys. OnGetVersionGroup turns the stored version string into group 0, 1 or -1, and both the
 * settings check and the archive-period decoding depend on that result. Event texts and table
 * fields are looked up by the parameter and group names registered in the constructor, so those
 * names must match exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_Galleza_MR_URSV_5XX: EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Definitions are made in an order that matters. Parameters must exist before
        /// DefineEquipEventGroup reads them from MeasureParams by name. A parent table must be
        /// defined before a child table passes Tables[parent] as its second argument, because that
        /// indexer is read at the moment the child is defined.
        /// </summary>
        internal EquipTypeInfo_Galleza_MR_URSV_5XX(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The capability flags are combined with bitwise OR, so this type declares both
            // parameter reading and archive reading.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = "Ursv5xx.dll";
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);
            AllowProtocolMerge = true;
            // DataBufferSize is a fixed value for this type and is not derived from anything else
            // in this class.
            DataBufferSize = 120;

            // Only key 4 has entries, twelve addresses in clusters of three spaced by 4 and
            // repeated every 32 (32802, 32806, 32810, then 32834, and so on). Each of them lies
            // between the ranges excluded under key 4 below, for example 32802 to 32810 falls
            // between 32774-32799 and 32814-32831. Editing one table without the other can put a
            // listed address inside an excluded range.
            Group4Registers = new ReadOnlyDictionary<int, int[]>(new Dictionary<int, int[]>()
            {
                { 4, new int[] { 32802, 32806, 32810, 32834, 32838, 32842, 32866, 32870, 32874, 32898, 32902, 32906} }
            });

            // Two lists of address ranges are kept, under keys 3 and 4. Within each list the
            // ranges are in ascending order and do not overlap, so any new range should be
            // inserted at its sorted position.
            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>()
            {
                { 3, new Range<int>[] { new Range<int>(67, 73), new Range<int>(81, 81), new Range<int>(83, 86), new Range<int>(88, 95), 
                                        new Range<int>(113, 127), new Range<int>(145, 159), new Range<int>(177, 191), new Range<int>(209, 16383), 
                                        new Range<int>(16397, 16416), new Range<int>(16418, 16432), new Range<int>(16434, 16448), new Range<int>(16450, 16464), 
                                        new Range<int>(16466, 32769), new Range<int>(32774, 49151), new Range<int>(49220, 49263), new Range<int>(49308, 49309),  
                                        new Range<int>(49320, 49321), new Range<int>(49330, 49359), new Range<int>(49404, 49405), new Range<int>(49416, 49417), 
                                        new Range<int>(49426, 49455), new Range<int>(49500, 49501), new Range<int>(49512, 49513), new Range<int>(49522, 49551), 
                                        new Range<int>(49596, 49597), new Range<int>(49608, 49609)} },
                { 4, new Range<int>[] { new Range<int>(30, 47), new Range<int>(50, 63), new Range<int>(66, 79), new Range<int>(82, 95), 
                                        new Range<int>(98, 16394), new Range<int>(16402, 16415), new Range<int>(16417, 16418), new Range<int>(16420, 16431), 
                                        new Range<int>(16433, 16434), new Range<int>(16436, 16447), new Range<int>(16449, 16450), new Range<int>(16452, 16463), 
                                        new Range<int>(16465, 16466), new Range<int>(16468, 32767), new Range<int>(32774, 32799), new Range<int>(32814, 32831),
                                        new Range<int>(32846, 32863), new Range<int>(32878, 32895), new Range<int>(32910, 49151), new Range<int>(49178, 49215), 
                                        new Range<int>(49252, 49279), new Range<int>(49316, 49343), new Range<int>(49380, 49407)} }
            });

            // The version is a list setting with two allowed values. Their last numeric parts, 00
            // and 37, sit on either side of the <= 36 test that OnGetVersionGroup applies when the
            // third part is 0. That test decides whether UnitCode2 is read as seconds or as a
            // period code.
            var pVersion = DefineSettings(new EquipSettingParam(35550, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            pVersion.values.Add("GALLEZA 76.02.00.00", "до 76.02.00.36 включая");
            pVersion.values.Add("GALLEZA 76.02.00.37", "от 76.02.00.37 и выше");
            // The serial number is written only to TempData by the response handler.
            // OnCheckEquipSettings therefore never checks it.
            DefineSettings(new EquipSettingParam(35620, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // The list keys start at 1. The response for 35657 is stored as the raw number plus
            // one, so a raw 0 becomes 1 and a raw 2 becomes 3.
            var pUnitcode1 = DefineSettings(new EquipSettingParam(35657, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения объема и расхода", EquipSettingParamValueTypeEnum.List));
            pUnitcode1.values.Add("1", "м3 (м3/час)");
            pUnitcode1.values.Add("2", "л (л/мин)");
            pUnitcode1.values.Add("3", "м3 (м3/с)");

            // UnitCode2 is kept as a plain string. TryGetTableSpanFromEquipSettings reads it as a
            // period code from 0 to 20 for version group 1, and as a number of seconds for version
            // group 0.
            DefineSettings(new EquipSettingParam(35559, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Период интервального архива", EquipSettingParamValueTypeEnum.String));

            DefineSettings(new EquipSettingParam(35400, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Количество каналов", EquipSettingParamValueTypeEnum.String));

            // The keys are the raw values reported by the device. The response handler stores
            // UnitCode4 and UnitCode5 unchanged, unlike UnitCode1.
            var pUnitcode4 = DefineSettings(new EquipSettingParam(35401, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Конфигурация прибора. Тип", EquipSettingParamValueTypeEnum.List));
            pUnitcode4.values.Add("0", "УРСВ-5X0");
            pUnitcode4.values.Add("1", "УРСВ-522");
            pUnitcode4.values.Add("2", "3х лучевой");
            pUnitcode4.values.Add("3", "УРСВ-544");
            pUnitcode4.values.Add("4", "2х лучевой + 1");
            pUnitcode4.values.Add("5", "2х лучевой + 2");
            pUnitcode4.values.Add("6", "3х лучевой + 1");
            pUnitcode4.values.Add("7", "УРСВ-542");

            var pUnitcode5 = DefineSettings(new EquipSettingParam(35485, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Конфигурация прибора. Конф", EquipSettingParamValueTypeEnum.List));
            pUnitcode5.values.Add("0", "Многоканал.");
            pUnitcode5.values.Add("1", "Многолучев.");

            // The scheme system types are combined as flags, one for each system kind the channels
            // can be assigned to.
            SchemeSystemType = SchemeSystemTypeEnum.GVS
                             | SchemeSystemTypeEnum.HVS
                             | SchemeSystemTypeEnum.Refill
                             | SchemeSystemTypeEnum.STV;

            // These are per-channel address tables, read at index i - 1 for channel i. Each table
            // needs at least four entries for the channel loop below, which runs i from 1 to 4.
            var qPV = new int[] { 35622, 35625, 35628, 35631 };
            var qMV = new int[] { 35623, 35626, 35629, 35632 };
            var qQ = new int[] { 35640, 35643, 35646, 35649 };
            var qS = new int[] { 35616, 35617, 35618, 35619 };

            // Time is defined without a measure system. Every other parameter belongs to the
            // common system or to a channel.
            DefineMeasureParam(new MeasureParam("Time", 35564, CommonParamEnum.DateTime));
            // Number 1 is used for the common system. Its two status words are attached to it, and
            // it is passed into every channel as that channel's system.
            var common = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(common);
            DefineMeasureParam(new MeasureParam(common, "ОбщиеНС", 35614, true, StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(common, "Отказы", 35615, true, StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWord));

            // All four channels share one channel group. Each channel accepts the same five scheme
            // channel types.
            var cg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(cg);
            for (int i = 1; i <= 4; i++)
            {
                var channel = new MeasureChannel(cg, i, string.Format("Канал {0}", i), common,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(channel);

                // Parameter names are built as "V" + channel number + suffix, for example
                // "V2плюс". OnDefineTable rebuilds exactly these strings to look the parameters up
                // again.
                DefineMeasureParam(new MeasureParam(channel, "V" + i.ToString() + "плюс", qPV[i - 1], CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(channel, "V" + i.ToString() + "минус", qMV[i - 1], CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(channel, "Q" + i.ToString(), qQ[i - 1], CommonParamEnum.ExpenseVolume));
                // Tотк is the only per-channel parameter defined without an address from the
                // tables above.
                DefineMeasureParam(new MeasureParam(channel, "Tотк" + i.ToString(), CommonParamEnum.TimeIdleChannel));
                // The per-channel status words are named НС1 to НС4. This naming is what
                // OnGetEquipEvents relies on when it parses the channel number back out of a group
                // name.
                DefineMeasureParam(new MeasureParam(channel, "НС" + i.ToString(), qS[i - 1], true, StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWordChannel));
            }

            // Each event group is bound to the status-word parameter of the same name.
            // OnGetEquipEvents chooses the event texts by comparing EquipEventGroup.Name, so a
            // group name must be changed in both places together.
            DefineEquipEventGroup(MeasureParams["ОбщиеНС"],
                new EquipEventGroup("ОбщиеНС", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Отказы"],
                new EquipEventGroup("Отказы", BitNumberStyleEnum.BitNumber));
            // Groups НС1 to НС4 are created in step with the four channels defined above.
            for (int i = 1; i <= 4; i++)
            {
                DefineEquipEventGroup(MeasureParams["НС" + i.ToString()],
                    new EquipEventGroup("НС" + i.ToString(), BitNumberStyleEnum.BitNumber));
            }

            //Определение архива для записи в БД
            DefineTable(new TableInfo(35650, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 64));
            // The day and month tables pass the hour table as their parent, so the hour table must
            // be defined first. OnDefineTable gives all three tables the same fields.
            DefineTable(new TableInfo(35651, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 60, 64), Tables[35650]);
            DefineTable(new TableInfo(35652, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 64), Tables[35650]);

            //Архив, считываемый из прибора
            DefineTable(new TableInfo(35653, TableKeyTypeEnum.Time));

            //Архив этапов измерений
            DefineTable(new TableInfo(35654, TableKeyTypeEnum.Index));
            // These three index-keyed tables hang off 35654, in the same way the tables below hang
            // off 35655.
            DefineTable(new TableInfo(63885, TableKeyTypeEnum.Index), Tables[35654]);
            DefineTable(new TableInfo(63886, TableKeyTypeEnum.Index), Tables[35654]);
            DefineTable(new TableInfo(63887, TableKeyTypeEnum.Index), Tables[35654]);


            //Архив переключения каналов
            DefineTable(new TableInfo(35655, TableKeyTypeEnum.Index));
            DefineTable(new TableInfo(35658, TableKeyTypeEnum.Index), Tables[35655]);
            DefineTable(new TableInfo(35659, TableKeyTypeEnum.Index), Tables[35655]);
            DefineTable(new TableInfo(35660, TableKeyTypeEnum.Index), Tables[35655]);

            //Архив включения/отключения каналов
            DefineTable(new TableInfo(63888, TableKeyTypeEnum.Index));

            //Архив включения/отключения разницы выводов датчиков
            DefineTable(new TableInfo(35656, TableKeyTypeEnum.Index));

            //Архив событий
            DefineTable(new TableInfo(63889, TableKeyTypeEnum.Index));
            // 63890 is defined alone with no parent, like 63889 above it. OnDefineTable adds no
            // fields for either of them.
            DefineTable(new TableInfo(63890, TableKeyTypeEnum.Index));
        }

        protected override int OnGetVersionGroup(string version)
        {
            List<int> args = EquipTypeInfo.GetVersionParts(version, 2, 4);
            if (args != null)
            {
                // In this branch the third part is 2 and the limit is <= 37. Such versions go to
                // group 0 along with the low 76.2.0 versions.
                if (args[0] == 76 && args[1] == 2 && args[2] == 2 && args[3] <= 37)
                    return 0;
                if (args[0] == 76 && args[1] == 2 && args[2] == 0)
                {
                    if (args[3] <= 36)
                        return 0;
                    else
                        return 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Starts from Ok and ORs in problem flags. A -1 version group adds NoVersion. Any missing
        /// UnitCode key adds NoSettings, and because OR is repeated several misses still yield a
        /// single flag.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            // Checks the five string keys UnitCode1 to UnitCode5. The serial number is not among
            // them because it is stored in TempData.
            for (int i = 1; i <= 5; i++)
            {
                if (equipSettings["UnitCode" + i.ToString()] == null)
                    result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return result;
        }

        /// <summary>
        /// Each response is parsed and then routed by ParamId, and only the first parsed value is
        /// used. Responses with any other ParamId are skipped. The 35657 case calls int.Parse,
        /// which throws on non-numeric text, and nothing in this method catches that exception.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef r in responses)
            {
                ResponseData d = ResponseData.Parse(r);
                switch (r.ParamId)
                {
                    case 35550:
                        esProcessInfo.EquipSettingsInfo["Version"] = d.Values[0];
                        break;
                    case 35620:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = d.Values[0];
                        break;
                    case 35657:
                        // This case uses the integer indexer, not a string key, and adds one to
                        // the raw value. For example a device value of 1 is stored as 2.
                        esProcessInfo.EquipSettingsInfo[1] = int.Parse(d.Values[0]) + 1;
                        break;
                    case 35559:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = d.Values[0];
                        break;
                    case 35400:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = d.Values[0];
                        break;
                    case 35401:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = d.Values[0];
                        break;
                    case 35485:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = d.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Adds fields only for tables 35650 to 35653. Every other table id defined in the
        /// constructor gets no fields from this method. Table 35653 gets the same layout as the
        /// hour, day and month tables, except that it has no Tотк totals.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            var tableInfo = args.Table;
            switch (tableInfo.ParamId)
            {
                case 35650:
                case 35651:
                case 35652:
                    // A DateTime "Time" column comes first in every timed table, ahead of the
                    // status and volume fields.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    // Status words are added as event pairs with UInt32 storage, and volumes and
                    // times are added as totals. The MeasureParams lookups use the same names as
                    // the constructor, so a renamed parameter breaks table definition.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ОбщиеНС"], "ОбщиеНС", TableFieldDataType.UInt32));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Отказы"], "Отказы", TableFieldDataType.UInt32));

                    for (int i = 1; i <= 4; i++)
                    {
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i.ToString() + "плюс"], "V" + i.ToString() + "плюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i.ToString() + "минус"], "V" + i.ToString() + "минус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        // Tотк totals are stored in seconds, and the volumes in cubic metres.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tотк" + i.ToString()], "Tотк" + i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + i.ToString()], "НС" + i.ToString(), TableFieldDataType.UInt32));
                    }
                    break;

                case 35653:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ОбщиеНС"], "ОбщиеНС", TableFieldDataType.UInt32));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Отказы"], "Отказы", TableFieldDataType.UInt32));

                    for (int i = 1; i <= 4; i++)
                    {
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i.ToString() + "плюс"], "V" + i.ToString() + "плюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i.ToString() + "минус"], "V" + i.ToString() + "минус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + i.ToString()], "НС" + i.ToString(), TableFieldDataType.UInt32));
                    }
                    break;
            }
        }

        /// <summary>
        /// Only table 35653 takes its span from the settings. Any other table, or a null settings
        /// or table argument, gives ArchiveTimeSpan.Empty.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            if (equipSettingsInfo != null && tableInfo != null && tableInfo.ParamId == 35653)
                return TryGetTableSpanFromEquipSettings(equipSettingsInfo);
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Decodes UnitCode2 according to the version group of the stored Version. A missing
        /// Version, a missing or non-numeric UnitCode2, or a group of -1 leads to
        /// ArchiveTimeSpan.Empty.
        /// </summary>
        private ArchiveTimeSpan TryGetTableSpanFromEquipSettings(EquipSettingsInfo equipSettingsInfo)
        {
            if (equipSettingsInfo != null)
            {
                string version = equipSettingsInfo["Version"];
                if (version != null)
                {
                    int index = OnGetVersionGroup(version);
                    try
                    {
                        // Group 1 treats UnitCode2 as a code that runs from 5 seconds at code 0 up
                        // to one day at code 20. For example code 7 gives 5 minutes and code 13
                        // gives 1 hour. Codes outside 0 to 20 match no case and fall through to
                        // Empty.
                        if (index == 1)
                        {
                            string s2 = equipSettingsInfo["UnitCode2"];
                            if (s2 != null)
                            {
                                int iValue2;
                                if (int.TryParse(s2, out iValue2))
                                {
                                    switch (iValue2)
                                    {
                                        case 0:
                                            return ArchiveTimeSpan.FromTimes(0, 0, 5);
                                        case 1:
                                            return ArchiveTimeSpan.FromTimes(0, 0, 10);
                                        case 2:
                                            return ArchiveTimeSpan.FromTimes(0, 0, 15);
                                        case 3:
                                            return ArchiveTimeSpan.FromTimes(0, 0, 20);
                                        case 4:
                                            return ArchiveTimeSpan.FromTimes(0, 0, 30);
                                        case 5:
                                            return ArchiveTimeSpan.FromTimes(0, 1, 0);
                                        case 6:
                                            return ArchiveTimeSpan.FromTimes(0, 2, 0);
                                        case 7:
                                            return ArchiveTimeSpan.FromTimes(0, 5, 0);
                                        case 8:
                                            return ArchiveTimeSpan.FromTimes(0, 6, 0);
                                        case 9:
                                            return ArchiveTimeSpan.FromTimes(0, 10, 0);
                                        case 10:
                                            return ArchiveTimeSpan.FromTimes(0, 15, 0);
                                        case 11:
                                            return ArchiveTimeSpan.FromTimes(0, 20, 0);
                                        case 12:
                                            return ArchiveTimeSpan.FromTimes(0, 30, 0);
                                        case 13:
                                            return ArchiveTimeSpan.FromTimes(1, 0, 0);
                                        case 14:
                                            return ArchiveTimeSpan.FromTimes(2, 0, 0);
                                        case 15:
                                            return ArchiveTimeSpan.FromTimes(3, 0, 0);
                                        case 16:
                                            return ArchiveTimeSpan.FromTimes(4, 0, 0);
                                        case 17:
                                            return ArchiveTimeSpan.FromTimes(6, 0, 0);
                                        case 18:
                                            return ArchiveTimeSpan.FromTimes(8, 0, 0);
                                        case 19:
                                            return ArchiveTimeSpan.FromTimes(12, 0, 0);
                                        case 20:
                                            return ArchiveTimeSpan.FromDays(0, 0, 1);
                                    }
                                }
                            }
                        }
                        else if (index == 0)
                        {
                            // Group 0 treats UnitCode2 as a number of seconds, at most 86400. For
                            // example 900 becomes 0 hours, 900 / 60 = 15 minutes and 0 seconds,
                            // and 3725 becomes 1 hour, 2 minutes and 5 seconds.
                            string s2 = equipSettingsInfo["UnitCode2"];
                            if (s2 != null)
                            {
                                int iValue2;
                                if (int.TryParse(s2, out iValue2) && iValue2 <= 86400)
                                {
                                    ArchiveTimeSpan uts;
                                    if (iValue2 == 86400)
                                    {
                                        // This branch runs only when the value is exactly 86400,
                                        // so hours is always 86400 / 86400 = 1, giving a span of
                                        // one day.
                                        int hours = iValue2 / 86400;
                                        uts = ArchiveTimeSpan.FromDays(0, 0, hours);
                                    }
                                    else
                                    {
                                        int hours = iValue2 / 3600;
                                        int minutes = (iValue2 % 3600) / 60;
                                        int seconds = iValue2 % 60;
                                        uts = ArchiveTimeSpan.FromTimes(hours, minutes, seconds);
                                    }
                                    // The span is returned only if IsPartOf(86400) accepts it.
                                    // Otherwise control falls through to the final Empty.
                                    if (uts.IsPartOf(86400))
                                        return uts;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any exception thrown while building the span is swallowed here, and the
                        // caller gets Empty.
                        return ArchiveTimeSpan.Empty;
                    }
                }
            }
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Chooses the event texts by group name. The exact names ОбщиеНС and Отказы are tested
        /// before the НС prefix, and neither of them starts with НС, so the branches cannot
        /// overlap. Each event is identified by its bit number within the status word.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "ОбщиеНС")
            {
                // Bits 0 to 8, nine in all, share one message pattern with the bit number filled
                // in. Bits 9 to 12 then cover two outputs with a lower and an upper threshold
                // each.
                for (int i = 0; i <= 8; i++)
                {
                    args.DefineEquipEvent(i, string.Format("Ошибка на дискретном выходе {0}", i));
                }
                args.DefineEquipEvent(9, @"Ошибка токового выхода 0 - меньше нижнего порога");
                args.DefineEquipEvent(10, @"Ошибка токового выхода 0 - больше верхнего порога");
                args.DefineEquipEvent(11, @"Ошибка токового выхода 1 - меньше нижнего порога");
                args.DefineEquipEvent(12, @"Ошибка токового выхода 1 - больше верхнего порога");
            }
            else if (args.EquipEventGroup.Name == "Отказы")
            {
                args.DefineEquipEvent(0, @"Сбой связи с первичником");
                args.DefineEquipEvent(1, @"Сбой часов");
                args.DefineEquipEvent(2, @"Сбой fram");
                args.DefineEquipEvent(3, @"Сбой flash");
            }
            else if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Removes the two-character НС prefix and parses the rest as the channel number,
                // so НС3 looks up channel 3. First throws if no channel has that number, so the
                // group names must stay in step with the four channels.
                var channel = MeasureChannels.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 2)));
                // Only some bits get a DefineMeaning that links them to a common event type and to
                // this channel. The others, such as bits 2 and 3 and the operator errors, are
                // defined with text only.
                args.DefineEquipEvent(0, @"Превышение максимальной частоты")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channel);
                args.DefineEquipEvent(1, @"Превышение максимального расхода")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channel);
                args.DefineEquipEvent(2, @"Превышение верхнего порога");
                args.DefineEquipEvent(3, @"Принижение нижнего порога");
                args.DefineEquipEvent(4, @"Нет УЗС в канале")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channel);
                args.DefineEquipEvent(5, @"Нет УЗС во 2 луче")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channel);
                args.DefineEquipEvent(6, @"Нет УЗС в 3 луче")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channel);
                args.DefineEquipEvent(7, @"Нет УЗС в 4 луче")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channel);
                args.DefineEquipEvent(8, @"Ошибка оператора в канале");
                args.DefineEquipEvent(9, @"Ошибка оператора во 2 луче");
                args.DefineEquipEvent(10, @"Ошибка оператора в 3 луче");
                args.DefineEquipEvent(11, @"Ошибка оператора в 4 луче");
                args.DefineEquipEvent(12, @"Превышение верхней уставки")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, channel);
                args.DefineEquipEvent(13, @"Принижение нижней уставки")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo, channel);
                args.DefineEquipEvent(14, @"Идет набор времени инерции");
            }
        }
    }
}
