/*
 * Describes an RS-485 water meter with one volume channel. The constructor registers the version
 * and serial-number settings, one measuring system, a reed-switch status word, and hourly, daily
 * and monthly archives. After a settings read, OnProcessEquipSettingResponses stores the replies
 * by parameter id, and OnCheckEquipSettings accepts them when OnGetVersionGroup recognises the
 * version. OnDefineTable gives each archive a time field and a cubic-metre volume delta, and
 * OnGetEquipEvents names bit 0 of the status word.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarWaterMeterRS485 : EquipTypeInfo_Pulsar_Base
    {
        internal EquipTypeInfo_PulsarWaterMeterRS485(EquipTypeInfoSettings settings)
            : base(settings)
        {
            DefineSettings(new EquipSettingParam(294000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(294001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

            // DEF: Параметры ----------
            // DEF: Системы измерений -----
            var ms = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ms);
            DefineMeasureParam(new MeasureParam("Time", 294007, CommonParamEnum.DateTime));
            // DEF: Каналы -----
            var msg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(msg);
            var msc1 = new MeasureChannel(msg, 1, string.Format("Канал {0}", 1), ms, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(msc1);
            DefineMeasureParam(new MeasureParam(msc1, "V", 294006, CommonParamEnum.Volume));
            // DEF: Общие -----
            DefineMeasureParam(new MeasureParam(ms, "СостГеркон", 294004, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The event group takes the status word's name; OnGetEquipEvents matches it by the
            // prefix "СостГеркон", so the two must stay in step.
            DefineEquipEventGroup(MeasureParams["СостГеркон"], new EquipEventGroup("СостГеркон", BitNumberStyleEnum.BitNumber));

            // DEF: Архивы ----------
            DefineTable(new TableInfo(294008, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488, 0), null, null);
            DefineTable(new TableInfo(294009, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184, 0), null, null);
            DefineTable(new TableInfo(294010, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60, 0), null, null);
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            // Проверка: Версия
            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
            // Возвращаем результат
            return result;
        }
        protected override Int32 OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;
            // Only "98" gives group 0. Null, whitespace or any other string gives -1, which flags
            // NoVersion.
            if (version == "98") return 0;
            return -1;
        }
        // GET ========== SETTINGS ==========
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var resp in responses)
            {
                var reqData = ResponseData.Parse(resp);
                switch (resp.ParamId)
                {
                    case 294000: esProcessInfo.EquipSettingsInfo["Version"] = reqData.Values[0]; break;
                    // The serial number is kept in TempData, not in the settings indexer, so the
                    // check step does not look at it.
                    case 294001: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = reqData.Values[0]; break;
                }
            }
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            Int32 tableParamId = args.Table.ParamId;
            // Fields are added only for the three archive tables from the constructor; any other
            // table id is skipped.
            if (new[] { 294008, 294009, 294010 }.Contains(tableParamId))
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
                // The volume is read as a 4-byte Single and shown in cubic metres, with
                // ZeroValue_100_000 as the delta maximum. It relies on the parameter "V" defined
                // in the constructor.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(1))), (TableIntegratorMaxValue)ZeroValue_100_000);
            }
        }
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("СостГеркон"))
            {
                // Only bit 0 has a named event; other set bits get no description here.
                args.DefineEquipEvent(EventID_0, "Замкнут геркон");
            }
        }
    }
}
