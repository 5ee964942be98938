/*
 * Describes one metering device type to the equipment framework. The constructor registers the
 * device settings, the measured parameters with an event group for each status word, and three
 * time-keyed archive tables; the overrides then answer the framework's later callbacks. Settings
 * read from the device are routed by parameter id into the settings info. OnCheckEquipSettings
 * validates those settings and OnGetTableSpan reads the archive period from them. OnDefineTable
 * gives all three tables one binary record layout, and OnGetEquipEvents names the bits of each
 * status word. String keys such as "UnitCode1" or "НС1" link the constructor to the overrides, so
 * renaming a key on only one side breaks the lookups.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Sealed device type built on the Modbus family base. All of its configuration is set in the
    /// constructor; the overrides only react to framework callbacks.
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_RG : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Order matters here: settings come first, then measure systems, channels and parameters,
        /// then tables. Several later calls look up earlier definitions by name or id, such as
        /// MeasureParams["НС1"] or Tables[217337].
        /// </summary>
        internal EquipTypeInfo_Galleza_RG(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.GallezaModbus)
        {
            // Only parameter reading and archive reading are declared; no other capability flags
            // are set.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            // Driver firmware file name handed to the base type for this device.
            this.DriverFileName = "dg_rg.hex";

            //Settings
            base.DefineSettings(new EquipSettingParam(217336, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("GALLEZA 84.00.00.02", "84.00.00.02 и выше");
            // Defined without a value type, unlike its neighbours. OnProcessEquipSettingResponses
            // writes its value into TempData rather than the settings indexer, and
            // OnCheckEquipSettings does not test it.
            base.DefineSettings(new EquipSettingParam(217141, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            EquipSettingParam settingParam;
            (settingParam = base.DefineSettings(new EquipSettingParam(217266, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Дополнительная версия прибора", EquipSettingParamValueTypeEnum.String))).ReadOnly = true;
            (settingParam = base.DefineSettings(new EquipSettingParam(217236, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "Контрольная сумма ПО"))).ReadOnly = true;
            // Archive period of the time table 217337. Keys "0" to "14" must stay in step with the
            // switch in OnGetTableSpan. A key added here without a matching case there would give
            // that table an empty span.
            EquipSettingParam settingParam2 = base.DefineSettings(new EquipSettingParam(217016, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Период архивирования произвольного архива", EquipSettingParamValueTypeEnum.List));
            settingParam2.values.Add("0", "5 сек");
            settingParam2.values.Add("1", "10 сек");
            settingParam2.values.Add("2", "15 сек");
            settingParam2.values.Add("3", "20 сек");
            settingParam2.values.Add("4", "30 сек");
            settingParam2.values.Add("5", "1 мин");
            settingParam2.values.Add("6", "2 мин");
            settingParam2.values.Add("7", "5 мин");
            settingParam2.values.Add("8", "6 мин");
            settingParam2.values.Add("9", "10 мин");
            settingParam2.values.Add("10", "15 мин");
            settingParam2.values.Add("11", "20 мин");
            settingParam2.values.Add("12", "30 мин");
            settingParam2.values.Add("13", "1 час");
            settingParam2.values.Add("14", "2 часа");
            // Two-choice list with keys "0" and "1". OnCheckEquipSettings requires a value to be
            // present, but nothing in this type reads the value afterwards.
            EquipSettingParam equipSettingParam = base.DefineSettings(new EquipSettingParam(217030, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Исполнение", EquipSettingParamValueTypeEnum.List));
            equipSettingParam.values.Add("0", "УРГ-810");
            equipSettingParam.values.Add("1", "УРГ-822");
            // Beam count list with keys "0", "1" and "2". As with UnitCode2, only its presence is
            // checked later.
            EquipSettingParam equipSettingParam2 = base.DefineSettings(new EquipSettingParam(217031, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Число лучей", EquipSettingParamValueTypeEnum.List));
            equipSettingParam2.values.Add("0", "нет");
            equipSettingParam2.values.Add("1", "1 луч");
            equipSettingParam2.values.Add("2", "2 луча");

            //MeasureParams
            base.SchemeSystemType = SchemeSystemTypeEnum.GS;
            // The single measure system, id 1. System-level parameters and the channel below
            // attach to it.
            MeasureSystem measureSystem = new MeasureSystem(1, "ИС");
            base.DefineMeasureSystem(measureSystem);
            // Clock and software checksum parameters, defined without a system or channel. Id
            // 217236 is the same id the CrcSoftware setting uses.
            base.DefineMeasureParam(new MeasureParam("Time", 217138, new CommonParamEnum[] { CommonParamEnum.DateTime }));
            base.DefineMeasureParam(new MeasureParam("КСПО", 217236, new CommonParamEnum[] { CommonParamEnum.CrcSoftware }));
            // One channel group holding one channel. string.Format yields the label "Канал 1" for
            // channel number 1.
            MeasureChannelGroup measureChannelGroup = new MeasureChannelGroup();
            base.DefineMeasureChannelGroup(measureChannelGroup);
            // Channel 1 belongs to the measure system above and is restricted to the single scheme
            // channel type GS.
            MeasureChannel measureChannel = new MeasureChannel(measureChannelGroup, 1, string.Format("Канал {0}", 1), measureSystem, new SchemeChannelTypeEnum[]
            {
                SchemeChannelTypeEnum.GS
            });
            base.DefineMeasureChannel(measureChannel);
            // The three time counters pass no parameter id, unlike Qраб or tпт below. In this file
            // their values appear as archive fields at offsets 20, 24 and 28. Tнараб maps to a
            // parameter group and is marked with SetIsNoDefault.
            base.DefineMeasureParam(new MeasureParam(measureSystem, "Tнараб", new CommonParamGroupEnum[] { CommonParamGroupEnum.TimeWork }).SetIsNoDefault());
            base.DefineMeasureParam(new MeasureParam(measureSystem, "Tбез_ош", new CommonParamEnum[] { CommonParamEnum.TimeWork }));
            base.DefineMeasureParam(new MeasureParam(measureSystem, "Tошиб", new CommonParamGroupEnum[] { CommonParamGroupEnum.TimeIdle }));
            // Working and standard volumes in both directions carry no parameter id. They are
            // archived as delta fields at offsets 4, 12, 124 and 132.
            base.DefineMeasureParam(new MeasureParam(measureChannel, "Vплюс_р", new CommonParamEnum[] { CommonParamEnum.VolumeWorkDirect }));
            base.DefineMeasureParam(new MeasureParam(measureChannel, "Vминус_р", new CommonParamEnum[] { CommonParamEnum.VolumeWorkReverse }));
            base.DefineMeasureParam(new MeasureParam(measureChannel, "Vплюс_ст", new CommonParamEnum[] { CommonParamEnum.VolumeStandartDirect }));
            base.DefineMeasureParam(new MeasureParam(measureChannel, "Vминус_ст", new CommonParamEnum[] { CommonParamEnum.VolumeStandartReverse }));
            // Instant flow, temperature and pressure parameters, each bound to its own device
            // parameter id.
            base.DefineMeasureParam(new MeasureParam(measureChannel, "Qраб", 217318, new CommonParamEnum[] { CommonParamEnum.ExpenseVolumeWork }));
            base.DefineMeasureParam(new MeasureParam(measureChannel, "Qст", 217340, new CommonParamEnum[] { CommonParamEnum.ExpenseVolumeStandart }));
            base.DefineMeasureParam(new MeasureParam(measureChannel, "tпт", 217327, new CommonParamEnum[] { CommonParamEnum.Temperature }));
            base.DefineMeasureParam(new MeasureParam(measureChannel, "Pпд", 217328, new CommonParamEnum[] { CommonParamEnum.Pressure }));
            // Each status word is defined first and then given an event group with the same name.
            // The MeasureParams lookup needs the parameter to exist already, and OnGetEquipEvents
            // matches on that group name.
            base.DefineMeasureParam(new MeasureParam(measureSystem, "НС1", 217275, true, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            base.DefineEquipEventGroup(base.MeasureParams["НС1"], new EquipEventGroup("НС1", BitNumberStyleEnum.BitNumber));
            base.DefineMeasureParam(new MeasureParam(measureSystem, "НС2", 217280, true, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            base.DefineEquipEventGroup(base.MeasureParams["НС2"], new EquipEventGroup("НС2", BitNumberStyleEnum.BitNumber));
            base.DefineMeasureParam(new MeasureParam(measureSystem, "НСо", 217288, true, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            base.DefineEquipEventGroup(base.MeasureParams["НСо"], new EquipEventGroup("НСо", BitNumberStyleEnum.BitNumber));
            // Сост_УВ is the one status word passed without a parameter id. Its bits are still
            // archived at offset 44.
            base.DefineMeasureParam(new MeasureParam(measureSystem, "Сост_УВ", false, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            base.DefineEquipEventGroup(base.MeasureParams["Сост_УВ"], new EquipEventGroup("Сост_УВ", BitNumberStyleEnum.BitNumber));
            // Сост_ТВ and Сост_УВ pass false where the НС words pass true.
            base.DefineMeasureParam(new MeasureParam(measureSystem, "Сост_ТВ", 217232, false, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            base.DefineEquipEventGroup(base.MeasureParams["Сост_ТВ"], new EquipEventGroup("Сост_ТВ", BitNumberStyleEnum.BitNumber));
            base.DefineMeasureParam(new MeasureParam(measureSystem, "НСпт", 217262, true, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            base.DefineEquipEventGroup(base.MeasureParams["НСпт"], new EquipEventGroup("НСпт", BitNumberStyleEnum.BitNumber));
            base.DefineMeasureParam(new MeasureParam(measureSystem, "НСпд", 217263, true, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            base.DefineEquipEventGroup(base.MeasureParams["НСпд"], new EquipEventGroup("НСпд", BitNumberStyleEnum.BitNumber));

            //Tables
            #region Tables
            base.DefineTable(new TableInfo(217337, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 14400, 166), null, null);
            // The hour and day tables name table 217337 as their parent, so 217337 must already be
            // defined. Table 217337 itself was given ArchiveTimeSpan.Empty; its real period is
            // supplied at run time by OnGetTableSpan from UnitCode1.
            base.DefineTable(new TableInfo(217338, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 166), base.Tables[217337], null);
            base.DefineTable(new TableInfo(217339, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 365, 166), base.Tables[217337], null);
            #endregion
        }

        /// <summary>
        /// Maps a version string to a version group: 0 when it is recognised, -1 otherwise.
        /// OnCheckEquipSettings uses -1 as its "unknown version" signal.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            // The result is a list of parts or null, and the null case is handled below. The
            // condition reads list[3], so a recognised version has at least four parts.
            List<int> versionParts = EquipTypeInfo.GetVersionParts(version, 2, 4);
            List<int> list = versionParts;
            // Accepts only 84.0.0.x for any x of zero or more. Parts [84,0,0,2] give 0, while
            // [84,1,0,0] or [85,0,0,0] give -1.
            if (versionParts != null && list[0] == 84 && list[1] == 0 && list[2] == 0 && list[3] >= 0)
            {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Builds a combined result by OR-ing flags into Ok, so several problems can be reported at
        /// once. For example, an unrecognised version plus a missing CrcSoftware value yields
        /// NoVersion | NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum equipSettingsCheckResultEnum = EquipSettingsCheckResultEnum.Ok;
            // Both this test and the ExtendedVersion test set the same NoVersion flag. The result
            // does not show which one failed.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
            {
                equipSettingsCheckResultEnum |= EquipSettingsCheckResultEnum.NoVersion;
            }
            if (equipSettings["ExtendedVersion"] == null)
            {
                equipSettingsCheckResultEnum |= EquipSettingsCheckResultEnum.NoVersion;
            }
            // Any one of the four settings being null is enough to raise NoSettings. SerialNumber
            // is not checked because it is stored in TempData.
            if (equipSettings["CrcSoftware"] == null || equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null)
            {
                equipSettingsCheckResultEnum |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return equipSettingsCheckResultEnum;
        }

        /// <summary>
        /// Each request carries the parameter id it was sent for. The switch stores the first
        /// parsed value under the setting name that id was registered with in the constructor.
        /// Responses with any other id are parsed and then ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef requestDef in responses)
            {
                // Parsing happens before the id is examined, so even responses ignored by the
                // switch go through ResponseData.Parse.
                ResponseData responseData = ResponseData.Parse(requestDef);
                switch (requestDef.ParamId)
                {
                    case 217016:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                        break;
                    case 217030:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                        break;
                    case 217031:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0];
                        break;
                    case 217141:
                        // The serial number goes into TempData instead of the settings indexer.
                        // OnCheckEquipSettings therefore never sees it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 217236:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = responseData.Values[0];
                        break;
                    case 217266:
                        // The extended version is passed through
                        // EquipTypeHelper.GetExtendedVersion with false rather than stored raw, as
                        // Version is below.
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = EquipTypeHelper.GetExtendedVersion(responseData.Values[0], false);
                        break;
                    case 217336:
                        // This raw value is what OnGetVersionGroup later receives through
                        // equipSettings.Version in OnCheckEquipSettings.
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Gives the interval table and its hour and day children one identical record layout. Any
        /// other table id adds no fields. In each RealDeviceDataType, the second argument is the
        /// byte size and the third is the byte offset within the record.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            int paramId = args.Table.ParamId;
            if (paramId == 217337 || paramId == 217338 || paramId == 217339)
            {
                // The record starts with the timestamp: 4 bytes at offset 0, read as uint and
                // exposed as DateTime.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0, null)));
                // Volumes and time counters use DefineMakeDelta, with the ZeroValue constant of
                // the matching width as the integrator maximum. Offsets follow from the sizes:
                // Vплюс_р is 8 bytes at 4, so Vминус_р starts at 12 and Tнараб at 20.
                args.DefineMakeDelta(new TableFieldInfo(base.MeasureParams["Vплюс_р"], "Vплюс_р", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 4, null)), new TableIntegratorMaxValue?(EquipTypeInfo.ZeroValue_Int32));
                args.DefineMakeDelta(new TableFieldInfo(base.MeasureParams["Vминус_р"], "Vминус_р", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 12, null)), new TableIntegratorMaxValue?(EquipTypeInfo.ZeroValue_Int32));
                args.DefineMakeDelta(new TableFieldInfo(base.MeasureParams["Tнараб"], "Tнараб", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 20, null)), new TableIntegratorMaxValue?(EquipTypeInfo.ZeroValue_UInt32));
                args.DefineMakeDelta(new TableFieldInfo(base.MeasureParams["Tбез_ош"], "Tбез_ош", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 24, null)), new TableIntegratorMaxValue?(EquipTypeInfo.ZeroValue_UInt32));
                args.DefineMakeDelta(new TableFieldInfo(base.MeasureParams["Tошиб"], "Tошиб", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 28, null)), new TableIntegratorMaxValue?(EquipTypeInfo.ZeroValue_UInt32));
                // Status words use DefineEventPair, tying each field to its event group from the
                // constructor. НС1, НС2 and НСо take 4 bytes each at 32, 36 and 40.
                args.DefineEventPair(new TableFieldInfo(base.MeasureParams["НС1"], "НС1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 32, null)));
                args.DefineEventPair(new TableFieldInfo(base.MeasureParams["НС2"], "НС2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 36, null)));
                args.DefineEventPair(new TableFieldInfo(base.MeasureParams["НСо"], "НСо", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 40, null)));
                // The device stores these two words as 2-byte ushort values at 44 and 46, but the
                // table column type is still UInt32.
                args.DefineEventPair(new TableFieldInfo(base.MeasureParams["Сост_УВ"], "Сост_УВ", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 2, 44, null)));
                args.DefineEventPair(new TableFieldInfo(base.MeasureParams["Сост_ТВ"], "Сост_ТВ", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 2, 46, null)));
                // Speed, sound-speed and temperature fields follow with no linked measure
                // parameter, so they are plain archive columns. Floats take 4 bytes each from
                // offset 48; the four smin and smax values take 2 bytes each at 72 to 78.
                args.Fields.Add(new TableFieldInfo("vср1", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 48, null)));
                args.Fields.Add(new TableFieldInfo("vмин1", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 52, null)));
                args.Fields.Add(new TableFieldInfo("vмакс1", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 56, null)));
                args.Fields.Add(new TableFieldInfo("vср2", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 60, null)));
                args.Fields.Add(new TableFieldInfo("vмин2", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 64, null)));
                args.Fields.Add(new TableFieldInfo("vмакс2", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 68, null)));
                args.Fields.Add(new TableFieldInfo("смин1", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 72, null)));
                args.Fields.Add(new TableFieldInfo("смакс1", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 74, null)));
                args.Fields.Add(new TableFieldInfo("смин2", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 76, null)));
                args.Fields.Add(new TableFieldInfo("смакс2", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 78, null)));
                args.Fields.Add(new TableFieldInfo("t1ведущ", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 80, null)));
                args.Fields.Add(new TableFieldInfo("t1ведущ_макс", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 84, null)));
                args.Fields.Add(new TableFieldInfo("t1ведом", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 88, null)));
                args.Fields.Add(new TableFieldInfo("t1ведом_макс", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 92, null)));
                args.Fields.Add(new TableFieldInfo("t2ведущ", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 96, null)));
                args.Fields.Add(new TableFieldInfo("t2ведущ_макс", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 100, null)));
                args.Fields.Add(new TableFieldInfo("t2ведом", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 104, null)));
                args.Fields.Add(new TableFieldInfo("t2ведом_макс", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 108, null)));
                // tпт and Pпд are linked to their measure parameters. Each is followed by its
                // 2-byte status word, at offsets 116 and 122.
                args.Fields.Add(new TableFieldInfo(base.MeasureParams["tпт"], "tпт", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 112, null)));
                args.DefineEventPair(new TableFieldInfo(base.MeasureParams["НСпт"], "НСпт", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 2, 116, null)));
                args.Fields.Add(new TableFieldInfo(base.MeasureParams["Pпд"], "Pпд", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 118, null)));
                args.DefineEventPair(new TableFieldInfo(base.MeasureParams["НСпд"], "НСпд", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 2, 122, null)));
                // The standard volumes come last: 8 bytes at 124 and 8 bytes at 132, so the
                // described fields end at byte 140.
                args.DefineMakeDelta(new TableFieldInfo(base.MeasureParams["Vплюс_ст"], "Vплюс_ст", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 124, null)), new TableIntegratorMaxValue?(EquipTypeInfo.ZeroValue_Int32));
                args.DefineMakeDelta(new TableFieldInfo(base.MeasureParams["Vминус_ст"], "Vминус_ст", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 132, null)), new TableIntegratorMaxValue?(EquipTypeInfo.ZeroValue_Int32));
                return;
            }
        }

        /// <summary>
        /// Returns the recording period only for table 217337, taken from the UnitCode1 code. Any
        /// other table, a null argument, or a missing or unknown code gives ArchiveTimeSpan.Empty.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            if (equipSettingsInfo != null && tableInfo != null && tableInfo.ParamId == 217337)
            {
                string text = equipSettingsInfo["UnitCode1"];
                if (text != null)
                {
                    // Branching on length and then on a character only narrows the search. The net
                    // effect is an exact match on "0" through "14", mirroring the list labels in
                    // the constructor.
                    switch (text.Length)
                    {
                        case 1:
                            // Single-character codes map directly: '0' gives 5 seconds and '9'
                            // gives 10 minutes. Any other single character falls through to Empty.
                            switch (text[0])
                            {
                                case '0':
                                    return ArchiveTimeSpan.FromTimes(0, 0, 5);
                                case '1':
                                    return ArchiveTimeSpan.FromTimes(0, 0, 10);
                                case '2':
                                    return ArchiveTimeSpan.FromTimes(0, 0, 15);
                                case '3':
                                    return ArchiveTimeSpan.FromTimes(0, 0, 20);
                                case '4':
                                    return ArchiveTimeSpan.FromTimes(0, 0, 30);
                                case '5':
                                    return ArchiveTimeSpan.FromTimes(0, 1, 0);
                                case '6':
                                    return ArchiveTimeSpan.FromTimes(0, 2, 0);
                                case '7':
                                    return ArchiveTimeSpan.FromTimes(0, 5, 0);
                                case '8':
                                    return ArchiveTimeSpan.FromTimes(0, 6, 0);
                                case '9':
                                    return ArchiveTimeSpan.FromTimes(0, 10, 0);
                            }
                            break;
                        case 2:
                            // The last character is used to pick a case, and a full string
                            // comparison confirms it. For "12", text[1] is '2' and text equals
                            // "12", so the span is 30 minutes. "15" or "02" match no case and fall
                            // through to Empty.
                            switch (text[1])
                            {
                                case '0':
                                    if (text == "10")
                                    {
                                        return ArchiveTimeSpan.FromTimes(0, 15, 0);
                                    }
                                    break;
                                case '1':
                                    if (text == "11")
                                    {
                                        return ArchiveTimeSpan.FromTimes(0, 20, 0);
                                    }
                                    break;
                                case '2':
                                    if (text == "12")
                                    {
                                        return ArchiveTimeSpan.FromTimes(0, 30, 0);
                                    }
                                    break;
                                case '3':
                                    if (text == "13")
                                    {
                                        return ArchiveTimeSpan.FromTimes(1, 0, 0);
                                    }
                                    break;
                                case '4':
                                    if (text == "14")
                                    {
                                        return ArchiveTimeSpan.FromTimes(2, 0, 0);
                                    }
                                    break;
                            }
                            break;
                    }
                }
            }
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Names the bits of each status-word event group. The group names tested here must equal
        /// those given to EquipEventGroup in the constructor. An unmatched name defines no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // НС1 and НС2 share the same fifteen bit meanings, bits 0 to 14.
            if (args.EquipEventGroup.Name.Equals("НС1") || args.EquipEventGroup.Name.Equals("НС2"))
            {
                args.DefineEquipEvent(0, "Кратковременная потеря УЗС");
                args.DefineEquipEvent(1, "Постоянная потеря УЗС");
                args.DefineEquipEvent(2, "Некорректная скорость УЗС");
                args.DefineEquipEvent(3, "Нет связи с ведомым устройством");
                args.DefineEquipEvent(4, "Некорректное сканирование");
                args.DefineEquipEvent(5, "Превышение максимального значения dT");
                args.DefineEquipEvent(6, "Превышение максимальной скорости изменения");
                args.DefineEquipEvent(7, "Низкая амплитуда сигнала в прямом направлении");
                args.DefineEquipEvent(8, "Низкая амплитуда сигнала в обратном направлении");
                args.DefineEquipEvent(9, "Высокая амплитуда сигнала в прямом направлении");
                args.DefineEquipEvent(10, "Высокая амплитуда сигнала в обратном направлении");
                args.DefineEquipEvent(11, "Низкая мощность сигнала в прямом направлении");
                args.DefineEquipEvent(12, "Низкая мощность сигнала в обратном направлении");
                args.DefineEquipEvent(13, "Отказ датчика температуры ведущего ПЭА");
                args.DefineEquipEvent(14, "Отказ датчика температуры ведомого ПЭА");
                return;
            }
            // НСо covers bits 0 to 14 as well. Pairs of bits report the same condition for beam 1
            // and beam 2.
            if (args.EquipEventGroup.Name.Equals("НСо"))
            {
                args.DefineEquipEvent(0, "Не отвечает ведущий датчик луча 1");
                args.DefineEquipEvent(1, "Не отвечает ведущий датчик луча 2");
                args.DefineEquipEvent(2, "Нет связи ведущего датчика с ведомым датчиком в луче 1");
                args.DefineEquipEvent(3, "Нет связи ведущего датчика с ведомым датчиком в луче 2");
                args.DefineEquipEvent(4, "Кратковременная пропажа УЗС в луче 1");
                args.DefineEquipEvent(5, "Кратковременная пропажа УЗС в луче 2");
                args.DefineEquipEvent(6, "Постоянная потеря УЗС в луче 1");
                args.DefineEquipEvent(7, "Постоянная потеря УЗС в луче 2");
                args.DefineEquipEvent(8, "Некорректная скорость УЗС в луче 1");
                args.DefineEquipEvent(9, "Некорректная скорость УЗС в луче 2");
                args.DefineEquipEvent(10, "Скорость потока меньше нижней уставки");
                args.DefineEquipEvent(11, "Скорость потока больше верхней уставки");
                args.DefineEquipEvent(12, "Расход меньше нижней уставки");
                args.DefineEquipEvent(13, "Расход больше верхней уставки");
                args.DefineEquipEvent(14, "Температура хотя бы одного из ПЭА превышает допустимую, или есть отказ датчика температуры хотя бы в одном из ПЭА");
                return;
            }
            // Both sensor status words, НСпт and НСпд, define six bits, 0 to 5. In each, bit 5
            // carries the same RS-485 text.
            if (args.EquipEventGroup.Name.Equals("НСпт"))
            {
                args.DefineEquipEvent(0, "Обрыв в датчике");
                args.DefineEquipEvent(1, "Измеренное значение выходит за нижний предел диапазона измерений");
                args.DefineEquipEvent(2, "Измеренное значение выходит за верхний предел диапазона измерений");
                args.DefineEquipEvent(3, "Отказ энергонезависимой памяти");
                args.DefineEquipEvent(4, "Отказ АЦП");
                args.DefineEquipEvent(5, "Нет связи с датчиком по RS-485");
                return;
            }
            if (args.EquipEventGroup.Name.Equals("НСпд"))
            {
                args.DefineEquipEvent(0, "Перегрузка по давлению");
                args.DefineEquipEvent(1, "Выход за пределы по каналу измерения давления");
                args.DefineEquipEvent(2, "Выход за пределы по каналу измерения температуры");
                args.DefineEquipEvent(3, "Давление ниже нижней границы на более чем на -12.5%");
                args.DefineEquipEvent(4, "Давление выше верхней границы на более чем на 12.5%");
                args.DefineEquipEvent(5, "Нет связи с датчиком по RS-485");
                return;
            }
            // The two remaining state words define only bits 0 and 1 each.
            if (args.EquipEventGroup.Name.Equals("Сост_УВ"))
            {
                args.DefineEquipEvent(0, "Некорректный коэффициент преобразования выхода 1");
                args.DefineEquipEvent(1, "Некорректный коэффициент преобразования выхода 2");
                return;
            }
            if (args.EquipEventGroup.Name.Equals("Сост_ТВ"))
            {
                args.DefineEquipEvent(0, "Значение больше верхнего порога");
                args.DefineEquipEvent(1, "Значение меньше нижнего порога");
                return;
            }
        }
    }
}
