/*
 * Describes one device type reached over Modbus: which settings it has, which measurement
 * parameters it reports, which archive tables it keeps, and how raw values are labelled. The
 * constructor registers everything through the base-class Define* methods: settings, a clock
 * parameter, four channels with status-flag parameters and event groups, and fifteen archive
 * tables. The framework then calls the overrides. Setting responses are copied into
 * EquipSettingsInfo by parameter ID, OnCheckEquipSettings checks them, OnDefineTable supplies the
 * columns for each table ID, and OnDefineEquipTypeParamInfos and OnGetEquipEvents turn raw codes
 * and status bits into Russian labels. The integer parameter IDs are the shared key across these
 * members, so a changed ID must be changed in every place that uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Device description built on the Modbus base type; all of its configuration is fixed in the
    /// constructor, and the overrides below only read settings or fill in framework event
    /// arguments.
    /// </summary>
    public sealed class EquipTypeInfo_Irga2_AS485_Master : EquipTypeInfoModbus
    {
        /// <summary>
        /// Internal constructor, so instances are created by the library itself from the supplied
        /// settings; the base constructor runs first, then every Define* call below adds to the
        /// base-class registries.
        /// </summary>
        internal EquipTypeInfo_Irga2_AS485_Master(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Capability is a flag combination: the type supports both parameter reading and
            // archive reading.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            

            //параметры оборудования
            {
                // DefineSettings returns the registered EquipSettingParam, which lets the caller
                // set ReadOnly or fill its value list right away.
                this.DefineSettings(
                    new EquipSettingParam(312000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)
                ).ReadOnly = true;
                // Registered without ReadOnly; its response is written to TempData rather than to
                // the settings map, so OnCheckEquipSettings never checks it.
                this.DefineSettings(
                    new EquipSettingParam(312001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора")
                );
                this.DefineSettings(
                    new EquipSettingParam(312006, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String)
                ).ReadOnly = true;
                // ID 312421 is also used below for the ContractTime measure parameter, so one
                // device value is both a setting and a readable parameter.
                this.DefineSettings(
                    new EquipSettingParam(312421, EquipSettingParamPurposeEnum.All, null, "ReportingHour", "Отчетный час")
                );

                // Position k of this array (index k-1) holds the ID for setting UnitCode k, and
                // the loop bound comes from its length, so adding an ID adds a UnitCode setting
                // with the next number.
                int[] paramIdsUnitCode = { 312008, 312027, 312046, 312065 };
                for (int iU = 1; iU <= paramIdsUnitCode.Length; iU++)
                {
                    // Built as a List setting named UnitCode1..UnitCode4; the ID at position iU-1
                    // pairs with the suffix iU, e.g. iU = 3 pairs "UnitCode3" with 312046.
                    EquipSettingParam esParam = this.DefineSettings(
                        new EquipSettingParam(paramIdsUnitCode[iU - 1], EquipSettingParamPurposeEnum.All, null, "UnitCode" + string.Format("{0}", iU), string.Format("Идентификатор канала учета {0}", iU), EquipSettingParamValueTypeEnum.List)
                    );
                    // Keys are the decimal text of the character code, not the letter itself:
                    // ((byte)'D').ToString() gives "68", so the device value 68 shows as gas
                    // metering.
                    esParam.values.Add(((byte)'D').ToString(), "учет газа (СУ)");
                    esParam.values.Add(((byte)'S').ToString(), "учет пара (СУ)");
                    esParam.values.Add(((byte)'V').ToString(), "учет газа с датчиком расхода");
                    esParam.values.Add(((byte)'Q').ToString(), "учет пара с датчиком расхода");
                    // The 255 entry exists only in this settings list; the matching labels in
                    // OnDefineEquipTypeParamInfos define just the four letter codes.
                    esParam.values.Add(((byte)255).ToString(), "не настроен");
                }
                //eсли добавляется новый канал учета, ID соответствующего настроечного параметра
                //в массиве paramIdsUnitCode = { 312008, 312027, 312046, 312065 } нужно дописать на следующей позиции
                this.DefineSettings(
                    new EquipSettingParam(312420, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Дата начала архива", EquipSettingParamValueTypeEnum.String)
                );
            }

            //измерительные параметры
            {
                // System type combines GS and PS, the same two channel types given to each channel
                // below.
                this.SchemeSystemType = Data.SchemeSystemTypeEnum.GS | Data.SchemeSystemTypeEnum.PS;

                // Clock parameter with no channel argument, tied to the common DateTime role.
                this.DefineMeasureParam(new MeasureParam("Time", 312002, CommonParamEnum.DateTime));
                this.DefineMeasureParam(new MeasureParam("ContractTime", 312421, CommonParamEnum.ContractTime));

                // Single measure system numbered 1; it is defined here, but the channels below
                // take only the channel group.
                MeasureSystem msIS = new MeasureSystem(1, "ИС");
                this.DefineMeasureSystem(msIS);

                {
                    // Flag parameter IDs for channels 1..4, read as paramIdsFlags[i - 1], so the
                    // array and the loop bound must stay at four entries.
                    int[] paramIdsFlags = { 312441, 312450, 312459, 312468 };
                    // One group holds all four channels; it has to be defined before channels that
                    // reference it.
                    MeasureChannelGroup mcgInfo = new MeasureChannelGroup();
                    this.DefineMeasureChannelGroup(mcgInfo);
                    for (int i = 1; i <= 4; i++)
                    {
                        // Channel numbers 1..4 are also the suffix of the "Flags" parameter and
                        // event-group names.
                        MeasureChannel mchInfo = new MeasureChannel(mcgInfo, i, string.Format("Канал {0}", i), Data.SchemeChannelTypeEnum.GS, Data.SchemeChannelTypeEnum.PS);
                        this.DefineMeasureChannel(mchInfo);
                        // The status word is declared in Binary format; the name "Flags" + i is
                        // the key used on the next line.
                        this.DefineMeasureParam(new MeasureParam(mchInfo, "Flags" + i.ToString(), paramIdsFlags[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                        // Looks up the parameter just defined by name, so it must come after
                        // DefineMeasureParam; the event group has the same name, which
                        // OnGetEquipEvents matches with Contains("Flags") to describe bits 0..2.
                        this.DefineEquipEventGroup(MeasureParams["Flags" + i.ToString()], new EquipEventGroup("Flags" + i.ToString(), BitNumberStyleEnum.BitNumber));
                    }
                }
            }

            //информация по архивам
            {
                // Tables 312476..312479 are the hourly archives of channels 1..4 in order, and
                // OnDefineTable picks each channel's columns by these same IDs.
                this.DefineTable(new TableInfo(312476, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
                this.DefineTable(new TableInfo(312477, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
                this.DefineTable(new TableInfo(312478, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
                this.DefineTable(new TableInfo(312479, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
                // Daily archives for channels 1..4 (312480..312483), same column layout as the
                // hourly ones.
                this.DefineTable(new TableInfo(312480, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 60));
                this.DefineTable(new TableInfo(312481, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 60));
                this.DefineTable(new TableInfo(312482, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 60));
                this.DefineTable(new TableInfo(312483, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 60));
                // Monthly archives for channels 1..4 (312484..312487).
                this.DefineTable(new TableInfo(312484, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24));
                this.DefineTable(new TableInfo(312485, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24));
                this.DefineTable(new TableInfo(312486, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24));
                this.DefineTable(new TableInfo(312487, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24));
                // The last three tables (hour, day, month) differ from the per-channel ones in
                // passing true as the third argument, and in OnDefineTable they get the columns of
                // all four channels in one row.
                this.DefineTable(new TableInfo(312488, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488));
                this.DefineTable(new TableInfo(312489, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 60));
                this.DefineTable(new TableInfo(312490, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24));
            }
        }

        /// <summary>
        /// Returns a flag set built with |=, so one call can report several problems, e.g. an
        /// unknown version together with missing settings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Starts at Ok, and each failed check ORs another flag into it.
            EquipSettingsCheckResultEnum rslt = EquipSettingsCheckResultEnum.Ok;

            //версия прибора
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
                rslt |= EquipSettingsCheckResultEnum.NoVersion;

            // Version and ReportingHour must be non-blank, and SoftwareVersion only has to be
            // non-null; these are the values OnProcessEquipSettingResponses stores from the device
            // replies.
            if(StringHelper.IsNullOrWhiteSpace(equipSettings["Version"]) || StringHelper.IsNullOrWhiteSpace(equipSettings["ReportingHour"]) ||
                equipSettings["SoftwareVersion"] == null)
            {
                // Missing core settings end the check early, so the reporting-hour range and
                // UnitCode checks below are skipped in that case.
                rslt |= EquipSettingsCheckResultEnum.NoSettings;
                return rslt;
            }

            // Out of range only when the text parses as an integer: "24" or "-1" adds NoSettings,
            // "23" or "0" passes.
            if(int.TryParse(equipSettings["ReportingHour"], out int reportingHour))
            {
                if(reportingHour < 0 ||
                    reportingHour > 23)
                {
                    rslt |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            // Checks UnitCode1..UnitCode5; UnitCode5 is the setting with ID 312420, so all five
            // values filled by OnProcessEquipSettingResponses must be present.
            for (int iU = 1; iU <= 5; iU++)
            {
                // Only a null value counts as missing here; an empty string passes this check.
                if (equipSettings["UnitCode" + iU.ToString()] == null)
                {
                    // Repeated ORs of the same flag leave it unchanged, so any number of missing
                    // unit codes gives a single NoSettings.
                    rslt |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            return rslt;
        }

        /// <summary>
        /// Maps a device version string to a version group; OnCheckEquipSettings treats -1 as
        /// NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            // Blank or missing version text is rejected before Contains is called on it.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            // string.Contains(string) is an ordinal, case-sensitive match, so the marker must
            // appear exactly as written anywhere in the string to give group 0.
            if (version.Contains("Ирга-2")) return 0;

            return -1;//неизвестная версия
        }

        /// <summary>
        /// Copies each device reply into the settings object by its request's parameter ID; replies
        /// whose ID is not listed are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef requestDef in responses)
            {
                // Every case keeps only the first parsed value, Values[0].
                ResponseData responseData = ResponseData.Parse(requestDef);
                switch (requestDef.ParamId)
                {
                    case 312000://version
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 312001://SerialNumber
                        // The serial number goes to TempData, not to the settings indexer, so it
                        // is not among the keys OnCheckEquipSettings or OnGetSoftwareVersion read.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 312006://SoftwareVersion
                        esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = responseData.Values[0];
                        break;
                    case 312421://ReportingHour
                        esProcessInfo.EquipSettingsInfo["ReportingHour"] = responseData.Values[0];
                        break;
                    // The case IDs must match paramIdsUnitCode in the constructor; a new unit
                    // channel also needs its own case here.
                    case 312008://UnitCode1
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                        break;
                    case 312027://UnitCode2
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                        break;
                    case 312046://UnitCode3
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0];
                        break;
                    case 312065://UnitCode4
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = responseData.Values[0];
                        break;
                    // ID 312420 is stored under "UnitCode5", the name the constructor gave it, and
                    // OnCheckEquipSettings requires it.
                    case 312420://UnitCode5
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = responseData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Supplies the column list for each archive table ID defined in the constructor; IDs not
        /// handled here get no columns from this method.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // Hour, day and month tables of channel 1 share one layout; the channel number
                // comes only from iN.
                case 312476://hour1
                case 312480://day1
                case 312484://month1
                    {
                        // Every layout starts with a Time column, typed DateTime both as stored
                        // and as read from the device.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime))));

                        // iN becomes the column suffix, so channel 1 gives names like "P1" and
                        // "VгазРУ1".
                        int iN = 1;
                        // Pressure read as a 4-byte float and stored as double.
                        args.Fields.Add(new TableFieldInfo("P" + iN.ToString(), MeasureUnitTypeEnum.KiloGramForceSquareCentimeter,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        // Temperature read as a 2-byte short and marked for division by 10, so a
                        // raw 2931 becomes 293.1 K.
                        args.Fields.Add(new TableFieldInfo("T" + iN.ToString(), MeasureUnitTypeEnum.Kelvin, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                        args.Fields.Add(new TableFieldInfo("Pдиф" + iN.ToString(), MeasureUnitTypeEnum.Percent,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        // Added through DefineMakeTotal instead of Fields.Add; the volumes, mass,
                        // energy and time counters below all use that path, while P, T and Pдиф
                        // are plain fields.
                        args.DefineMakeTotal(new TableFieldInfo("VгазРУ" + iN.ToString(), MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("VгазСУ" + iN.ToString(), MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("Mпар" + iN.ToString(), MeasureUnitTypeEnum.Ton,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("Vконд" + iN.ToString(), MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("Tподп" + iN.ToString(), MeasureUnitTypeEnum.Kelvin, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                        args.DefineMakeTotal(new TableFieldInfo("E" + iN.ToString(), MeasureUnitTypeEnum.GigaCalorie,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        // The three hour counters are 2-byte shorts divided by 10, e.g. a raw 125
                        // becomes 12.5 hours.
                        args.DefineMakeTotal(new TableFieldInfo("Tост_пит" + iN.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                        args.DefineMakeTotal(new TableFieldInfo("Tнеиспр_датч" + iN.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                        args.DefineMakeTotal(new TableFieldInfo("Tвых_диап" + iN.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                    }
                    break;
                // Same thirteen-column layout as channel 1 (Time plus twelve channel columns),
                // with suffix 2.
                case 312477://hour2
                case 312481://day2
                case 312485://month2
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime))));

                        int iN = 2;
                        args.Fields.Add(new TableFieldInfo("P" + iN.ToString(), MeasureUnitTypeEnum.KiloGramForceSquareCentimeter,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo("T" + iN.ToString(), MeasureUnitTypeEnum.Kelvin, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                        args.Fields.Add(new TableFieldInfo("Pдиф" + iN.ToString(), MeasureUnitTypeEnum.Percent,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("VгазРУ" + iN.ToString(), MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("VгазСУ" + iN.ToString(), MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("Mпар" + iN.ToString(), MeasureUnitTypeEnum.Ton,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("Vконд" + iN.ToString(), MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("Tподп" + iN.ToString(), MeasureUnitTypeEnum.Kelvin, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                        args.DefineMakeTotal(new TableFieldInfo("E" + iN.ToString(), MeasureUnitTypeEnum.GigaCalorie,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("Tост_пит" + iN.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                        args.DefineMakeTotal(new TableFieldInfo("Tнеиспр_датч" + iN.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                        args.DefineMakeTotal(new TableFieldInfo("Tвых_диап" + iN.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                    }
                    break;
                // Same layout again for channel 3; only iN differs between the four per-channel
                // cases.
                case 312478://hour3
                case 312482://day3
                case 312486://month3
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime))));

                        int iN = 3;
                        args.Fields.Add(new TableFieldInfo("P" + iN.ToString(), MeasureUnitTypeEnum.KiloGramForceSquareCentimeter,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo("T" + iN.ToString(), MeasureUnitTypeEnum.Kelvin, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                        args.Fields.Add(new TableFieldInfo("Pдиф" + iN.ToString(), MeasureUnitTypeEnum.Percent,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("VгазРУ" + iN.ToString(), MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("VгазСУ" + iN.ToString(), MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("Mпар" + iN.ToString(), MeasureUnitTypeEnum.Ton,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("Vконд" + iN.ToString(), MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("Tподп" + iN.ToString(), MeasureUnitTypeEnum.Kelvin, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                        args.DefineMakeTotal(new TableFieldInfo("E" + iN.ToString(), MeasureUnitTypeEnum.GigaCalorie,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("Tост_пит" + iN.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                        args.DefineMakeTotal(new TableFieldInfo("Tнеиспр_датч" + iN.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                        args.DefineMakeTotal(new TableFieldInfo("Tвых_диап" + iN.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                    }
                    break;
                // Channel 4 layout, suffix 4; a fifth channel would need another case like this
                // plus new table IDs in the constructor.
                case 312479://hour4
                case 312483://day4
                case 312487://month4
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime))));

                        int iN = 4;
                        args.Fields.Add(new TableFieldInfo("P" + iN.ToString(), MeasureUnitTypeEnum.KiloGramForceSquareCentimeter,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo("T" + iN.ToString(), MeasureUnitTypeEnum.Kelvin, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                        args.Fields.Add(new TableFieldInfo("Pдиф" + iN.ToString(), MeasureUnitTypeEnum.Percent,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("VгазРУ" + iN.ToString(), MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("VгазСУ" + iN.ToString(), MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("Mпар" + iN.ToString(), MeasureUnitTypeEnum.Ton,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("Vконд" + iN.ToString(), MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("Tподп" + iN.ToString(), MeasureUnitTypeEnum.Kelvin, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                        args.DefineMakeTotal(new TableFieldInfo("E" + iN.ToString(), MeasureUnitTypeEnum.GigaCalorie,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo("Tост_пит" + iN.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                        args.DefineMakeTotal(new TableFieldInfo("Tнеиспр_датч" + iN.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                        args.DefineMakeTotal(new TableFieldInfo("Tвых_диап" + iN.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                    }
                    break;
                // The three all-channel tables put every channel's columns in one row: one Time
                // column, then twelve columns for each of channels 1..4, 49 columns in total.
                case 312488://hourL
                case 312489://dayL
                case 312490://monthL
                    {
                        // A single Time column comes before the loop, so the channels share one
                        // timestamp.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime))));

                        // Columns come in channel order: all twelve for channel 1 (P1 …
                        // Tвых_диап1), then channel 2, and so on.
                        for (int iN = 1; iN <= 4; iN++)
                        {
                            args.Fields.Add(new TableFieldInfo("P" + iN.ToString(), MeasureUnitTypeEnum.KiloGramForceSquareCentimeter,
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.Fields.Add(new TableFieldInfo("T" + iN.ToString(), MeasureUnitTypeEnum.Kelvin, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                            args.Fields.Add(new TableFieldInfo("Pдиф" + iN.ToString(), MeasureUnitTypeEnum.Percent,
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.DefineMakeTotal(new TableFieldInfo("VгазРУ" + iN.ToString(), MeasureUnitTypeEnum.MeterCubic,
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.DefineMakeTotal(new TableFieldInfo("VгазСУ" + iN.ToString(), MeasureUnitTypeEnum.MeterCubic,
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.DefineMakeTotal(new TableFieldInfo("Mпар" + iN.ToString(), MeasureUnitTypeEnum.Ton,
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.DefineMakeTotal(new TableFieldInfo("Vконд" + iN.ToString(), MeasureUnitTypeEnum.MeterCubic,
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            // In this loop Tподп is added with Fields.Add, while the per-channel
                            // cases register it through DefineMakeTotal.
                            args.Fields.Add(new TableFieldInfo("Tподп" + iN.ToString(), MeasureUnitTypeEnum.Kelvin, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                            args.DefineMakeTotal(new TableFieldInfo("E" + iN.ToString(), MeasureUnitTypeEnum.GigaCalorie,
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.DefineMakeTotal(new TableFieldInfo("Tост_пит" + iN.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                            args.DefineMakeTotal(new TableFieldInfo("Tнеиспр_датч" + iN.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                            args.DefineMakeTotal(new TableFieldInfo("Tвых_диап" + iN.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)));
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The same row-time rule, StartNextInterval, is returned for every table, whatever its
        /// archive type.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        /// <summary>
        /// Returns the raw SoftwareVersion setting as stored by OnProcessEquipSettingResponses, or
        /// null if it was never set.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo["SoftwareVersion"];
        }

        /// <summary>
        /// Accepts 0..247 inclusive, the Modbus address range, where 0 is the broadcast address;
        /// e.g. 247 passes and 248 fails.
        /// </summary>
        public override bool ValidateBusAddress(int busAddress)
        {
            if ((busAddress < 0) || (busAddress > 247)) return false;
            return true;
        }

        /// <summary>
        /// Text form of the check: values that do not parse as int (empty, letters, overflow) are
        /// rejected, and the rest go through the numeric range check.
        /// </summary>
        public override bool ValidateBusAddress(string busAddress)
        {
            int intValue;
            if (!int.TryParse(busAddress, out intValue))
                return false;

            return ValidateBusAddress(intValue);
        }

        /// <summary>
        /// Attaches display labels to raw parameter values by ID: DefineValues maps fixed codes to
        /// text, and DefineFunc formats a value with a function.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // The unit-code IDs are the same four as in paramIdsUnitCode; each tuple key is the
            // character code as int, e.g. (byte)'V' gives 86.
            args.Define(312008, 312027, 312046, 312065).DefineValues(
                new ValueTuple<int,string>((byte)'D', "учет газа (СУ)"),
                new ValueTuple<int,string>((byte)'S', "учет пара (СУ)"),
                new ValueTuple<int,string>((byte)'V', "учет газа с датчиком расхода"),
                new ValueTuple<int,string>((byte)'Q', "учет пара с датчиком расхода")
            );
            args.Define(312016, 312035, 312054, 312073).DefineValues(new ValueTuple<int,string>((byte)'S', "используется"));
            // Sixteen IDs share the pressure-sensor kind labels, 'I' for gauge and 'A' for
            // absolute.
            args.Define(312085, 312098, 312111, 312124, 312137, 312150, 312163, 312176,
                        312189, 312202, 312215, 312228, 312241, 312254, 312267, 312280).DefineValues(
                new ValueTuple<int,string>((byte)'I', "датчик избыточного давления"),
                new ValueTuple<int,string>((byte)'A', "датчик абсолютного давления")
            );
            // Twenty-four IDs share the labels for the four characteristic types, keyed by letter
            // code like the tables above.
            args.Define(312087, 312100, 312113, 312126, 312139, 312152, 312165, 312178,
                        312191, 312204, 312217, 312230, 312243, 312256, 312269, 312282,
                        312298, 312314, 312330, 312346, 312362, 312378, 312394, 312410).DefineValues(
                new ValueTuple<int,string>((byte)'Z', "линейное без смещения"),
                new ValueTuple<int,string>((byte)'L', "линейное со смещением"),
                new ValueTuple<int,string>((byte)'P', "полиноминальное"),
                new ValueTuple<int,string>((byte)'A', "кусочно-линейное")
            );
            // Input-number and sensor-number parameters are decoded by the function below instead
            // of a fixed table.
            args.Define(312009, 312028, 312047, 312066,
                        312010, 312029, 312048, 312067,
                        312011, 312030, 312049, 312068,
                        312012, 312031, 312050, 312069,
                        312013, 312032, 312051, 312070,
                        312014, 312033, 312052, 312071, 
                        312015, 312034, 312053, 312072,//номера входов
                        312084, 312097, 312110, 312123, 312136, 312149, 312162, 312175,
                        312188, 312201, 312214, 312227, 312240, 312253, 312266, 312279,//номера датчиков
                        312292, 312308, 312324, 312340, 312356, 312372, 312388, 312404).DefineFunc(new Func<string, string>((strValue) =>
                        {
                            // ushort.Parse throws on text that is not a number from 0 to 65535, so
                            // each of these parameters must arrive as decimal text.
                            ushort intValue = ushort.Parse(strValue);
                            // The low byte holds the input-type letter, and bits 8..11 hold the
                            // descriptor number; bits 12..15 are masked off. For example, 585 =
                            // 0x0249 gives low byte 0x49 ('I') and number 2.
                            int inpType = (byte)(intValue & 0xff);
                            int numType = (byte)((intValue >> 8) & 0x0f);
                            string strVal = "";
                            // The switch compares the int with char constants, so the case 'I'
                            // matches 73 and the case '1' matches 49, not the digit 1.
                            switch (inpType)
                            {
                                case 'I':
                                    // Continuing the example, 585 becomes the 4..20 mA
                                    // current-input text with descriptor 2.
                                    strVal = string.Format("токовый вход 4..20 мА, дескриптор аналог. входа {0}", numType);
                                    break;
                                case 'J':
                                    strVal = string.Format("токовый вход 0..5 мА, дескриптор аналог. входа {0}", numType);
                                    break;
                                case '1':
                                    strVal = string.Format("вход термометра ТСП 1.3850, дескриптор аналог. входа {0}", numType);
                                    break;
                                case '2':
                                    strVal = string.Format("вход термометра ТСП 1.3910, дескриптор аналог. входа {0}", numType);
                                    break;
                                case '3':
                                    strVal = string.Format("вход термометра ТСП 1.4260, дескриптор аналог. входа {0}", numType);
                                    break;
                                case '4':
                                    strVal = string.Format("вход термометра ТСП 1.4280, дескриптор аналог. входа {0}", numType);
                                    break;
                                case 'F':
                                    strVal = string.Format("частотный вход, дескриптор част./имп. входа {0}", numType);
                                    break;
                                case 'P':
                                    strVal = string.Format("импульсный вход, дескриптор част./имп. входа {0}", numType);
                                    break;
                                case 'D':
                                    // 'D' gives a fixed text without the descriptor number.
                                    strVal = "датчик отсутствует";
                                    break;
                                default:
                                    // An unknown type letter returns the original decimal text
                                    // unchanged.
                                    return strValue;
                            }
                            strValue = strVal;
                            return strValue;
                        }));
            // Medium labels for a single parameter, six letter codes.
            args.Define(312422).DefineValues(
                new ValueTuple<int,string>((byte)'G', "природный газ, метод GERG-91"),
                new ValueTuple<int,string>((byte)'N', "природный газ, метод NX19mod"),
                new ValueTuple<int,string>((byte)'M', "попутный нефтяной газ, метод MP113-03"),
                new ValueTuple<int,string>((byte)'A', "воздух"),
                new ValueTuple<int,string>((byte)'O', "кислород"),
                new ValueTuple<int,string>((byte)'C', "CO2")
            );
            // These single-code parameters label only one letter as "in use"; any other value gets
            // no label from here.
            args.Define(312429).DefineValues(new ValueTuple<int,string>((byte)'A', "используется"));
            args.Define(312432).DefineValues(new ValueTuple<int,string>((byte)'U', "используется"));
            args.Define(312434).DefineValues(new ValueTuple<int,string>((byte)'A', "используется"));
            args.Define(312435, 312436).DefineValues(new ValueTuple<int,string>((byte)'C', "используется"));
            // Value is parsed as a byte, so text above 255 or non-numeric text throws; 0x18 is the
            // decimal text "24" and 0xF0 is "240".
            args.Define(312438).DefineFunc(new Func<string, string>((value) =>
            {
                switch (byte.Parse(value))
                {
                    case 0x18: return "1 час";
                    case 0xF0: return "0.1 часа";
                    // Any other byte value is shown as its original text.
                    default: return value;
                }
            }));
            args.Define(312439).DefineValues(new ValueTuple<int,string>((byte)'W', "используется"));
            // Four IDs, one per channel, share the labels for normal mode and the two abnormal
            // states.
            args.Define(312440, 312449, 312458, 312467).DefineValues(
                new ValueTuple<int,string>((byte)'O', "штатный режим работы"),
                new ValueTuple<int,string>((byte)'D', "нештатная ситуация НД, НК или НИП"),
                new ValueTuple<int,string>((byte)'Q', "нештатная ситуация НУ")
            );
        }

        /// <summary>
        /// Describes bits of every event group whose name contains "Flags", i.e. the four groups
        /// made in the constructor; bits 0, 1 and 2 get texts, and other bits get none here.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.Contains("Flags"))
            {
                // Bit numbers follow BitNumberStyleEnum.BitNumber, the style set on these groups
                // in the constructor, so 0 is the first bit of the status word.
                args.DefineEquipEvent(0, "Значение перепада берется с дифманометра больших nперепадов для узлов, использующих СУ и два дифманометра.");
                args.DefineEquipEvent(1, "Наличие нештатной ситуации НК");
                args.DefineEquipEvent(2, "Наличие нештатной ситуации НИП");
            }
        }
    }
}
