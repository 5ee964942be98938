/*
 * Describes one water-meter model to the framework it plugs into. The constructor registers the
 * readable settings, one measuring system with a single volume channel, two status words, and
 * hourly, daily and monthly archives. After a settings read, OnProcessEquipSettingResponses copies
 * the returned values by parameter id. OnCheckEquipSettings then accepts them only if the version
 * maps to group 0 and both unit codes are present. OnDefineTable lays out the archive records,
 * OnMakePresentEquipSettingsChanged can replace the volume rollover limit with the threshold read
 * into UnitCode2, and OnGetEquipEvents names the status-word bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarWaterMeterMini_V2 : EquipTypeInfo_Pulsar_Base
    {
        public EquipTypeInfo_PulsarWaterMeterMini_V2(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The parameter ids registered here must match the case labels in
            // OnProcessEquipSettingResponses, or a value that is read is never stored.
            DefineSettings(new EquipSettingParam(298000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(298008, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            DefineSettings(new EquipSettingParam(298010, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Объём на поворот диска", EquipSettingParamValueTypeEnum.String));
            // OnMakePresentEquipSettingsChanged parses UnitCode2 as a number, so it only has an
            // effect when the device returns numeric text.
            DefineSettings(new EquipSettingParam(298009, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Порог переполнения счетчика", EquipSettingParamValueTypeEnum.String));

            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

            // DEF: Параметры ----------
            // DEF: Системы измерений -----
            var ms = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ms);
            DefineMeasureParam(new MeasureParam("Time", 298002, CommonParamEnum.DateTime));
            // DEF: Каналы ----- 
            var msg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(msg);
            var msc1 = new MeasureChannel(msg, 1, string.Format("Канал {0}", 1), ms, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(msc1);
            DefineMeasureParam(new MeasureParam(msc1, "V", 298020, CommonParamEnum.Volume));
            // DEF: Общие -----
            DefineMeasureParam(new MeasureParam(ms, "НС", 298012, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // Each status word gets its own event group. OnGetEquipEvents matches both by exact
            // name and defines the same eight bit events for each, so renaming either one here
            // needs the same change there.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            DefineMeasureParam(new MeasureParam(ms, "НСнакоп", 298013, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСнакоп"], new EquipEventGroup("НСнакоп", BitNumberStyleEnum.BitNumber));

            // DEF: Архивы ----------
            DefineTable(new TableInfo(298021, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488, 0), null, null);
            DefineTable(new TableInfo(298022, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 160, 0), null, null);
            DefineTable(new TableInfo(298023, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 0), null, null);
        }

        protected override Int32 OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;
            // Only the exact string "454" is recognised. Any other value, including null or
            // whitespace, gives -1, which OnCheckEquipSettings turns into NoVersion.
            if (version == "454") return 0;
            return -1;
        }
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var resp in responses)
            {
                // Each response is parsed on its own and only its first value is used; ids not
                // listed in the switch are ignored.
                var reqData = ResponseData.Parse(resp);
                switch (resp.ParamId)
                {
                    case 298000: esProcessInfo.EquipSettingsInfo["Version"] = reqData.Values[0]; break;
                    // The serial number goes into TempData instead of the settings indexer, so
                    // OnCheckEquipSettings does not see it.
                    case 298008: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = reqData.Values[0]; break;
                    case 298010: esProcessInfo.EquipSettingsInfo["UnitCode1"] = reqData.Values[0]; break;
                    case 298009: esProcessInfo.EquipSettingsInfo["UnitCode2"] = reqData.Values[0]; break;
                }
            }
        }
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Flags are OR-ed together, so one call can report NoVersion and NoSettings at once.
            var result = EquipSettingsCheckResultEnum.Ok;
            // Проверка: Версия
            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
            // Проверка: Уставки
            for (Int32 chi = 1; chi <= 2; chi++) if ((equipSettings["UnitCode" + chi.ToString()]) == null) result |= EquipSettingsCheckResultEnum.NoSettings;
            // Возвращаем результат
            return result;
        }
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            Int32 tableParamId = args.Table.ParamId;
            // Only the three archive tables defined in the constructor get fields here; other
            // tables are left unchanged.
            if (new[] { 298021, 298022, 298023 }.Contains(tableParamId))
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
                // Volume is read from the device as a 4-byte Int32 and shown in liters. The lookup
                // needs the parameter "V" defined in the constructor. The maximum passed here
                // stays in force unless OnMakePresentEquipSettingsChanged sets another one.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, 0, new PulsarArchiveStructure(1))), (TableIntegratorMaxValue)ZeroValue_100_000_000);
            }

        }

        internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
        {
            Double maxValue = 0;
            // An empty or unparsable UnitCode2 leaves maxValue at 0; for example, "100000" gives
            // 100000.
            if (!StringHelper.IsNullOrWhiteSpace(args.EquipSettings["UnitCode2"])) maxValue = StringHelper.StringToDouble(args.EquipSettings["UnitCode2"]).GetValueOrDefault();
            foreach (var mei in args.Integrators)
            {
                // Only make-delta integrators whose total field has non-default settings are
                // changed, and a maxValue of 0 changes none, so the maximum from OnDefineTable is
                // kept.
                if (mei.Integrator.Type == TableIntegratorTypeEnum.MakeDelta && !VspCommonHelper.IsNullOrDefaultValue<TableFieldSettings>(mei.TotalField.Field.Settings) && maxValue != 0) mei.MaxValue = (TableIntegratorMaxValue)maxValue;
            }
        }
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.Equals("НС") || args.EquipEventGroup.Name.Equals("НСнакоп"))
            {
                args.DefineEquipEvent(EventID_0, "Произошёл сброс всех значений счетчиков");
                // Bit 1 is also tied to the common low-battery event type; the other bits carry
                // descriptions only.
                args.DefineEquipEvent(EventID_1, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(EventID_2, "Ошибка чтения/записи EEPROM");
                args.DefineEquipEvent(EventID_3, "Ошибка направления течения жидкости (обратный поток)");
                args.DefineEquipEvent(EventID_4, "Замкнут геркон");
                args.DefineEquipEvent(EventID_5, "Неисправность трансивера (радио)");
                args.DefineEquipEvent(EventID_6, "Неисправность часового кварца");
                args.DefineEquipEvent(EventID_7, "Ошибка чтения/записи FLASH");
            }
        }
    }
}
