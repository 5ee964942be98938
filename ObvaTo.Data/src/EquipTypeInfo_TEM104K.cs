/*
 * Describes one metering device type to the rest of the program: which connection groups it
 * allows, its settings, its measurement system and its two channels, and its hourly and daily
 * archive layouts. The constructor registers all of this through base-class helpers.
 * DefineEquipSettings declares four settings, and OnProcessEquipSettingResponses fills them from
 * the device's replies. OnCheckEquipSettings and OnGetVersionGroup then judge whether those values
 * are complete. When archive rows are built, OnMakePresentRowBegin reads the stored software
 * version to decide whether the shared raw flow field is reported as mass or as volume.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Every setting, parameter and table id used here lies in the 205000–205028 range, and the
    /// overrides below refer back to these same ids.
    /// </summary>
    public sealed class EquipTypeInfo_TEM104K : EquipTypeInfo
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="settings"></param>
        internal EquipTypeInfo_TEM104K(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Custom)
        {
            // Возможности
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            // Адрес по умолчанию
            this.DefaultBusAddress = 1;
            // Типы подключений
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            // Like the COM port group above, every group from here to Karat902 is enabled with
            // ConnectionTypeCaseEnum.All.
            SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);

            // Параметры прибора
            DefineEquipSettings();

            // Схема измерения
            this.SchemeSystemType = SchemeSystemTypeEnum.SO_GVS;

            // Идентификаторы блоков температур
            var idsContourBlockTemp = new int[] { 205024, 205025 };
            // Параметры измерений
            DefineMeasureParam(new MeasureParam("Time", 205026, CommonParamEnum.DateTime));
            // Параметры измерений системы
            var measureSystem = new MeasureSystem(1, "ТС");
            // The system is registered before the Q, M, V and time parameters are built on it, so
            // those parameters attach to the "ТС" system.
            this.DefineMeasureSystem(measureSystem);
            // The names given here ("Q", "M", "V", "Twrk", "Terr", "Toffline") are the keys
            // OnDefineTable later uses in MeasureParams, so renaming one breaks the table
            // definition.
            DefineMeasureParam(new MeasureParam(measureSystem, "Q", 205020, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(measureSystem, "M", 205019, CommonParamGroupEnum.WeightConsumed));
            DefineMeasureParam(new MeasureParam(measureSystem, "V", 205018, CommonParamGroupEnum.VolumeConsumed));
            DefineMeasureParam(new MeasureParam(measureSystem, "Twrk", 205021, CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(measureSystem, "Terr", 205022, CommonParamGroupEnum.TimeIdleFailure));
            // Unlike its neighbours, Toffline gets no parameter id; its archive value comes only
            // from the table layout at offset 36.
            DefineMeasureParam(new MeasureParam(measureSystem, "Toffline", CommonParamGroupEnum.TimeIdle));
            // Группа каналов измерений
            var channelGroup = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            // AllowDifferentChannels is set on the group that both channels below join.
            this.DefineMeasureChannelGroup(channelGroup);
            // Two passes: channel 1 gets "t1" with id 205024 and channel 2 gets "t2" with id
            // 205025, through idsContourBlockTemp[channel - 1].
            for (int channel = 1; channel <= 2; channel++)
            {
                // Канал
                var measureChannel = new MeasureChannel(channelGroup, channel,
                    string.Format("Канал {0}", channel),
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out);
                // Each channel accepts any of the five listed supply, return or hot-water roles.
                this.DefineMeasureChannel(measureChannel);
                // Only the first channel carries the volume flow parameter Gv.
                if (channel == 1)
                    DefineMeasureParam(new MeasureParam(measureChannel, "Gv", 205023, CommonParamEnum.ExpenseVolume));
                // Параметры измерений канала
                DefineMeasureParam(new MeasureParam(measureChannel, "t" + channel, idsContourBlockTemp[channel - 1], CommonParamEnum.Temperature));
            }
            // Почасовой архив
            DefineTable(new TableInfo(205027, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 800), null, null);
            // Посуточный архив
            DefineTable(new TableInfo(205028, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 400), Tables[205027], null);
        }
        /// <summary>
        /// Параметры прибора
        /// </summary>
        private void DefineEquipSettings()
        {
            // Версия прибора
            var esiVersion = DefineSettings(new EquipSettingParam(205001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            // The first argument "ТЕМ-101" is the text OnGetVersionGroup searches for; any other
            // stored version counts as unknown.
            esiVersion.values.Add("ТЕМ-101", "ТЭМ-104К");
            // Номер прибора
            DefineSettings(new EquipSettingParam(205002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // Версия ПО
            DefineSettings(new EquipSettingParam(205000, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // Тип измерений
            var esiMode = DefineSettings(new EquipSettingParam(205006, EquipSettingParamPurposeEnum.All, null, "Mode", "Схема измерения", EquipSettingParamValueTypeEnum.List));
            // Mode codes 0–3 are the only listed choices. The raw reply is stored as is in
            // OnProcessEquipSettingResponses, with no check against this list.
            esiMode.values.Add("0", "Неизвестно");
            esiMode.values.Add("1", "Подача");
            esiMode.values.Add("2", "Обратка");
            esiMode.values.Add("3", "Тупиковая ГВС");
        }
        /// <summary>
        /// Группа версии
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        protected override int OnGetVersionGroup(string version)
        {
            // Null, empty or whitespace-only versions map to -1, which OnCheckEquipSettings
            // reports as NoVersion.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            // The match is a substring test: "ТЕМ-101 rev2" also yields group 0.
            if (version.Contains("ТЕМ-101"))
                return 0;
            // Group 0 is the only supported group; everything else is -1.
            return -1;
        }
        /// <summary>
        /// Проверка сетевого адреса
        /// </summary>
        /// <param name="busAddress"></param>
        /// <returns></returns>
        public override bool ValidateBusAddress(int busAddress)
        {
            // Inclusive range: 1 and 99 pass, while 0 and 100 fail. The default address 1 set in
            // the constructor falls inside it.
            return 1 <= busAddress && busAddress <= 99;
        }
        /// <summary>
        /// Проверка параметров прибора
        /// </summary>
        /// <param name="equipSettings"></param>
        /// <param name="checkReason"></param>
        /// <returns></returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Problems accumulate as flags, so a missing version and a missing setting are both
            // reported in one result.
            var result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            // A missing SoftwareVersion must be flagged because OnMakePresentRowBegin parses it
            // for every archive row.
            if (equipSettings["SoftwareVersion"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            // Mode and SoftwareVersion share the NoSettings flag, so the result does not say which
            // of the two is absent.
            if (equipSettings["Mode"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            return result;
        }
        /// <summary>
        /// Обработка ответов
        /// </summary>
        /// <param name="esProcessInfo"></param>
        /// <param name="responses"></param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each response is parsed on its own. Only the first parsed value is kept, and replies
            // with ids not listed below are ignored.
            foreach (var requestDef in responses)
            {
                ResponseData responseData = ResponseData.Parse(requestDef);
                switch (requestDef.ParamId)
                {
                    case 205001: // Версия прибора
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 205002: // Номер прибора
                        // The serial number goes into TempData, not the main settings, so
                        // OnCheckEquipSettings never looks at it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 205000: // Версия ПО
                        // This is the value OnGetSoftwareVersion returns and OnMakePresentRowBegin
                        // parses.
                        esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = responseData.Values[0];
                        break;
                    case 205006: // Схема измерения
                        esProcessInfo.EquipSettingsInfo["Mode"] = responseData.Values[0];
                        break;
                }
            }
        }
        /// <summary>
        /// Версия ПО устройства
        /// </summary>
        /// <param name="equipSettingsInfo"></param>
        /// <returns></returns>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Returns null if no SoftwareVersion reply has been stored yet.
            return equipSettingsInfo["SoftwareVersion"];
        }
        /// <summary>
        /// Определение таблицы
        /// </summary>
        /// <param name="args"></param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Only the hourly (205027) and daily (205028) tables get fields. Both share one record
            // layout, read from fixed positions: Time at 0, t1 at 20, t2 at 24, Twrk, Terr and
            // Toffline at 28, 32 and 36, and a CRC byte at 47. The three time counters are divided
            // by 100, so a raw 12345 becomes 123.45 hours. M and V have no device position of
            // their own and are filled from MV when rows are made.
            switch (args.Table.ParamId)
            {
                case 205027:
                case 205028:
                    {
                        // Время
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0, null)));
                        // Тепловая энергия
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 8, 4)), ZeroValue_Int32);
                        // Массовый расход
                        args.DefineMakeDelta(new TableFieldInfo("MV", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(double), 8, 16, 12)), ZeroValue_Int32);
                        // Масса
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M"], "M", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                        // Объемный расход
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                        // Температура в подающем трубопроводе
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 20, null)));
                        // Температура в обратном трубопроводе
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 24, null)));
                        // Время работы
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Twrk"], "Twrk", MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 28, null)), ZeroValue_UInt32);
                        // Время работы в ненормальном режиме
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Terr"], "Terr", MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 32, null)), ZeroValue_UInt32);
                        // Время простоя
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Toffline"], "Toffline", MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 36, null)), ZeroValue_UInt32);
                        // CRC
                        args.Fields.Add(new TableFieldInfo("CRC", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 47, null)));
                        // Any other table id falls through with no fields added.
                        break;
                    }
            }
        }
        /// <summary>
        /// Создание текущего значения в начале процесса
        /// </summary>
        /// <param name="args"></param>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // The software version is split into two numeric parts. Since OnCheckEquipSettings
            // only flags a missing value, this assumes a SoftwareVersion was stored.
            var versions_EquipSoft = EquipTypeInfo.GetVersionParts(args.EquipSettings["SoftwareVersion"], 2, 2);
            // Version.Parse("2.08") gives major 2, minor 8, so parts 2 and 7 count as older and go
            // to V, while parts 2 and 10 (2.10) count as newer and go to M.
            if (new Version(versions_EquipSoft[0], versions_EquipSoft[1]) < Version.Parse("2.08"))
            {
                // Older software reports the shared flow field as volume; M is cleared so the same
                // raw value is not shown twice.
                args.Fields["V"].Value = args.Fields["MV"].Value;
                args.Fields["M"].Value = null;
            }
            else
            {
                // From 2.08 on, the same field is treated as mass and V is cleared.
                args.Fields["M"].Value = args.Fields["MV"].Value;
                args.Fields["V"].Value = null;
            }
        }
        /// <summary>
        /// Тип времени записи таблицы
        /// </summary>
        /// <param name="tableInfo"></param>
        /// <returns></returns>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Both archive tables stamp each row with the time at which its period ends.
            return TableRowTimeTypeEnum.EndOfInterval;
        }
    }
}
