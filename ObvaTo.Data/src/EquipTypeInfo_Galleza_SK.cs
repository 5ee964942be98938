/*
 * Describes one metering device type for the base class: which settings are read from the device,
 * which measured values and status events exist, and the three time-keyed archive tables. The
 * constructor registers everything, and the overrides below are called back to group versions,
 * check settings, store setting replies and lay out archive fields. The overrides look up
 * parameters such as "Vплюс", "Tнар" and "НС" by name in MeasureParams, so those names must stay
 * defined in the constructor. The same ids 116088 and 116089 serve both as read-only settings and
 * as measured checksum parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_Galleza_SK : EquipTypeInfoGallezaModbus
    {
        internal EquipTypeInfo_Galleza_SK(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.GallezaModbus)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            // The list offers one entry, and its version group is decided by OnGetVersionGroup.
            DefineSettings(new EquipSettingParam(116113, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).
                values.Add("GALLEZA SK 41.86.00.01", "41.86.xx.xx");
            DefineSettings(new EquipSettingParam(116051, EquipSettingParamPurposeEnum.Equip, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(116088, EquipSettingParamPurposeEnum.Equip, null, "CrcSettings", "Контрольная сумма базы")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(116089, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware", "Контрольная сумма ПО")).ReadOnly = true;

            SchemeSystemType = SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

            DefineMeasureParam(new MeasureParam("Time", 116117, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("КС", 116088, CommonParamEnum.CrcSettings));
            DefineMeasureParam(new MeasureParam("КСПО", 116089, CommonParamEnum.CrcSoftware));

            MeasureSystem measureSystem = new(1, "ИС");
            DefineMeasureSystem(measureSystem);

            MeasureChannelGroup measureChannelGroup = new();
            DefineMeasureChannelGroup(measureChannelGroup);

            MeasureChannel measureChannel;
            DefineMeasureChannel(measureChannel = new MeasureChannel(measureChannelGroup, 1, $"Канал {1}", measureSystem,
                SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill));

            // Both volume directions also carry the general Volume param, so lookups by either tag
            // reach them.
            DefineMeasureParam(new MeasureParam(measureChannel, "Vплюс", 116097, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(measureChannel, "Vминус", 116099, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(measureChannel, "Gv", 116105, CommonParamEnum.ExpenseVolume));

            // These have no device id; the archive tables fill them as running totals in
            // OnDefineTable.
            DefineMeasureParam(new MeasureParam(measureSystem, "Tнар", CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(measureSystem, "TНС", CommonParamGroupEnum.TimeIdle));

            DefineMeasureParam(new MeasureParam(measureSystem, "НС", 116095, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // This must follow the "НС" definition above, because the indexer needs that parameter
            // to exist already.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            // All three archives share one record layout, built in OnDefineTable, and differ only
            // by interval and depth.
            DefineTable(new TableInfo(116114, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1560, 64), null, null);
            DefineTable(new TableInfo(116115, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 385, 64), null, null);
            DefineTable(new TableInfo(116116, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 120, 64), null, null);
        }

        /// <summary>
        /// Maps a version string to group 0 when its first two numeric parts are 41 and 86, and to
        /// -1 otherwise, including when GetVersionParts returns null.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            var versionParts = GetVersionParts(version, 2, 4);
            if (versionParts != null && versionParts[0] == 41 && versionParts[1] == 86)
            {
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// The result is a flag set that starts at Ok, so other checks can be OR-ed in beside
        /// NoVersion.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var settingsResult = EquipSettingsCheckResultEnum.Ok;

            // A version outside every known group, such as one with leading parts 42.10, adds
            // NoVersion.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                settingsResult |= EquipSettingsCheckResultEnum.NoVersion;
            }

            return settingsResult;
        }

        /// <summary>
        /// Each reply is matched to its setting by ParamId, and only the first parsed value is
        /// kept.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var responseData = ResponseData.Parse(response);

                // Replies with any other ParamId are skipped without error.
                switch (response.ParamId)
                {
                    case 116113:
	                    esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
	                    break;
                    case 116051:
	                    // The serial number goes to TempData, not to the settings indexer used by
	                    // the other keys.
	                    esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
	                    break;
                    case 116088:
	                    esProcessInfo.EquipSettingsInfo["CrcSettings"] = responseData.Values[0];
	                    break;
                    case 116089:
	                    esProcessInfo.EquipSettingsInfo["CrcSoftware"] = responseData.Values[0];
	                    break;
                }
            }
        }

        /// <summary>
        /// Builds the record layout for the archive tables declared in the constructor; any other
        /// table gets no fields.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 116114:
                case 116115:
                case 116116:
                    // Each field's RealDeviceDataType gives size and offset in the record, which
                    // run contiguously: Time 4 at 0, Vплюс 8 at 4, Vминус 8 at 12, Tнар 4 at 20,
                    // TНС 4 at 24, НС 2 at 28 and CRC 2 at 30, ending at byte 32. Changing one
                    // size means shifting every later offset.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(int), 4, 0, null)));
                    // The volumes are stored as deltas between records, with 2e+09 passed as the
                    // integrator maximum.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 4, null)), (TableIntegratorMaxValue)2e+09);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 12, null)), (TableIntegratorMaxValue)2e+09);
                    // The work and idle times are built as totals, in seconds.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнар"], "Tнар", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 20, null)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС"], "TНС", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 24, null)));
                    // The status word is read as a 16-bit value and turned into event pairs using
                    // the bit events defined in OnGetEquipEvents.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(short), 2, 28, null)));
                    args.Fields.Add(new TableFieldInfo("CRC", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 30, null)));
                    break;
            }
        }

        /// <summary>
        /// Names each status-word bit for any event group whose name begins with "НС", and numbers
        /// 0 to 11 are bit positions, per the BitNumber style set in the constructor.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                MeasureChannels.First(it => it.Number == 1);

                args.DefineEquipEvent(0, "Пустая труба");
                args.DefineEquipEvent(1, "Ошибка памяти");
                args.DefineEquipEvent(2, "Ошибка выхода 1");
                args.DefineEquipEvent(3, "Ошибка выхода 2");
                args.DefineEquipEvent(4, "Устойчивый зашкал");
                args.DefineEquipEvent(5, "Превышение максимального расхода");
                args.DefineEquipEvent(6, "Аппаратная неисправность (некорректная опора)");
                args.DefineEquipEvent(7, "Ошибка режима (разрушение базы параметров)");
                args.DefineEquipEvent(8, "Низкое напряжение питания");
                args.DefineEquipEvent(9, "Нет нулевого потенциала");
                args.DefineEquipEvent(10, "Воздействие магнитом");
                args.DefineEquipEvent(11, "Загрязнение электродов");
            }
        }
    }
}
