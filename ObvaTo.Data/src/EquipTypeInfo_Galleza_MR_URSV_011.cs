/*
 * Describes one meter type to the rest of the program. The constructor registers settings,
 * measured parameters, one measuring system with a single volume channel, a status-word event
 * group and five archive tables, and the overrides then read device data against those
 * registrations. Setting values parsed in OnProcessEquipSettingResponses land in the settings
 * object that OnCheckEquipSettings later validates, and the version is accepted only through
 * OnGetVersionGroup. OnDefineTable and OnGetEquipEvents find parameters and groups by the names
 * given in the constructor, so a name changed in one place must change in the other.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    /// <summary>
    /// MR-URSV-011
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_MR_URSV_011 : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Registration order matters where later steps look up earlier ones: the "НС" event group
        /// needs the "НС" parameter defined first. OnDefineTable fetches "Vплюс", "Vминус", "НС",
        /// "TНС" and "Tнар" from MeasureParams by name, so these names must stay as written here.
        /// </summary>
        internal EquipTypeInfo_Galleza_MR_URSV_011(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.GallezaModbus)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // 106000
            EquipSettingParam esp = DefineSettings(new EquipSettingParam(106000, EquipSettingParamPurposeEnum.All, null, "Version",
                                                                         "Версия прибора", EquipSettingParamValueTypeEnum.List));
            // OnGetVersionGroup accepts a stored version as group 0 only when the parts it
            // extracts are 78, 0 and 30.
            esp.values.Add("GALLEZA 78.00.30.00", "78.00.30.00 и выше");

            DefineSettings(new EquipSettingParam(106300, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            esp = DefineSettings(new EquipSettingParam(106028, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
            // Keys 1 and 2 match the values stored by OnProcessEquipSettingResponses, which adds
            // one to the device code: a raw 0 becomes 1 and a raw 1 becomes 2.
            esp.values.Add("1", "м3/ч");
            esp.values.Add("2", "л/мин");
            // Uses the same id, 105500, as the "КСПО" measure parameter defined below, and is
            // flagged ReadOnly.
            var esp2 = DefineSettings(new EquipSettingParam(105500, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware", "Контрольная сумма ПО"));
            esp2.ReadOnly = true;

            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            DefineMeasureParam(new MeasureParam("Time", 106151, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("КСПО", 105500, CommonParamEnum.CrcSoftware));

            // The single measuring system owns the volume channel and the system-wide status,
            // operating-time and idle-time parameters.
            var msv = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(msv);
            var mscGroup1 = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mscGroup1);

            var msc11 = new MeasureChannel(mscGroup1, 1, $"Канал {1}", msv, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(msc11);

            DefineMeasureParam(new MeasureParam(msc11, "V", 106302, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(msc11, "Vплюс", 106303, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(msc11, "Vминус", 106304, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));

            // Status word read in binary form; the event group below is attached to this
            // parameter, and OnGetEquipEvents names its bits.
            DefineMeasureParam(new MeasureParam(msv, "НС", 106253, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            DefineMeasureParam(new MeasureParam(msv, "Tнар", 106301, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            DefineMeasureParam(new MeasureParam(msv, "Tб", 106305, CommonParamGroupEnum.TimeWork));
            // Defined without a parameter id; in this file it is referenced only as the TНС field
            // of the hourly and daily/monthly archive layouts.
            DefineMeasureParam(new MeasureParam(msv, "TНС", CommonParamGroupEnum.TimeIdle));

            // OnGetEquipEvents matches the group name "НС" with StartsWith to choose which bit
            // names to define.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            // Three time-keyed archives (hour, day, month) and two index-keyed journals.
            // OnDefineTable switches on these ids, so a table added here gets no fields unless it
            // also gets a case there.
            DefineTable(new TableInfo(106400, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 64));
            DefineTable(new TableInfo(106401, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 460, 64));
            DefineTable(new TableInfo(106402, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 72, 64));
            DefineTable(new TableInfo(106403, TableKeyTypeEnum.Index));
            DefineTable(new TableInfo(106404, TableKeyTypeEnum.Index));
        }

        protected override int OnGetVersionGroup(string version)
        {
            var verParts = GetVersionParts(version, 2, 4);
            if (verParts == null)
                return -1;

            // Any other combination gives -1, as does a null parts result. For example, parts 78,
            // 0, 30 give 0, while 78, 0, 31 give -1.
            if (verParts[0] == 78 && verParts[1] == 0 && verParts[2] == 30)
                return 0;
            return -1;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum checkResult = EquipSettingsCheckResultEnum.Ok;
            // Starts from Ok and ORs in one flag per problem, so a bad version and a missing
            // UnitCode1 are reported together as NoVersion | NoSettings.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                checkResult |= EquipSettingsCheckResultEnum.NoVersion;
            if (equipSettings["UnitCode1"] == null)
                checkResult |= EquipSettingsCheckResultEnum.NoSettings;
            return checkResult;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var data = ResponseData.Parse(response);
                // Each response is matched by the parameter id it was requested for. Ids not
                // listed are ignored, and each case takes only the first parsed value.
                switch (response.ParamId)
                {
                    // Версия ПО прибора
                    case 106000:
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;

                    // Заводской номер прибора
                    case 106300:
                        // The serial number goes into TempData instead of the settings indexer
                        // that receives the other values.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;

                    // Единицы измерения расхода
                    case 106028:
                        // Stores the device code plus one so that it matches the keys 1 and 2 of
                        // the UnitCode1 list. int.Parse throws FormatException on a non-numeric
                        // reply, which stops the loop before the remaining responses.
                        esProcessInfo.EquipSettingsInfo[1] = int.Parse(data.Values[0]) + 1;
                        break;

                    // Контрольная сумма ПО прибора
                    case 105500:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = data.Values[0];
                        break;
                }
            }
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // Почасовые
                case 106400:
                    // Hourly record layout by byte offset: Time as int at 0, Vплюс and Vминус as
                    // doubles at 4 and 12, НС at 20, then TНС at 24 and Tнар at 26, both as 2-byte
                    // Int16.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(int), 4, 0)));
                    // The volumes go through DefineMakeDelta with ZeroValue_Int32, the times
                    // through DefineMakeTotal, and the status word through DefineEventPair.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic,
                                                             TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 4)), ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 12)), ZeroValue_Int32);
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(Int16), 2, 20)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС"], "TНС", MeasureUnitTypeEnum.Second,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 24)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнар"], "Tнар", MeasureUnitTypeEnum.Second,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 26)));
                    break;

                // Суточные - Месячные
                case 106401:
                case 106402:
                    // Day and month records share one layout. It differs from the hourly one in
                    // that TНС and Tнар are 4-byte Int32 at offsets 24 and 28 and the status field
                    // is typed UInt32.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(int), 4, 0)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 4)), ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 12)), ZeroValue_Int32);
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(Int16), 2, 20)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС"], "TНС", MeasureUnitTypeEnum.Second,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, 24)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнар"], "Tнар", MeasureUnitTypeEnum.Second,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, 28)));
                    break;

                // Журнал режимов
                case 106403:
                    // Index has no device data type, so it is not read from the record; Time and
                    // the 2-byte mode follow at offsets 0 and 4.
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(int), 4, 0)));
                    args.Fields.Add(new TableFieldInfo("Режим", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 4)));
                    break;

                // Журнал изменений
                case 106404:
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(int), 4, 0)));
                    // Change journal record: Time at 0, a 2-byte identifier at 4, then the before
                    // and after values as 4-byte fields at 6 and 10, 14 bytes in all.
                    args.Fields.Add(new TableFieldInfo("Идентификатор", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 4)));
                    args.Fields.Add(new TableFieldInfo("ЗначениеДо", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, 6)));
                    args.Fields.Add(new TableFieldInfo("ЗначениеПосле", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, 10)));
                    break;
            }
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Bits 0 to 5 are given names only; no DefineMeaning attaches a common event type
                // to them here.
                args.DefineEquipEvent(0, "Аппаратная неисправность прибора");
                args.DefineEquipEvent(1, "Напряжение батареи ниже заданного порога");
                args.DefineEquipEvent(2, "Нет УЗС");
                args.DefineEquipEvent(3, "Расход больше максимального");
                args.DefineEquipEvent(4, "Превышение верхнего порога по расходу, универсальный выход №1");
                args.DefineEquipEvent(5, "Принижение нижнего порога по расходу, универсальный выход №1");
            }
        }
    }
}
