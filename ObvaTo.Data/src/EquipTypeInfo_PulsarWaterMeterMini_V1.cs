/*
 * Describes a single-channel Pulsar water meter. The constructor registers settings, one volume
 * channel, two status words with event groups, and three time-keyed archive tables that record
 * volume in liters. The settings read from the device are checked for version "385" and for the
 * two unit codes. When settings change, OnMakePresentEquipSettingsChanged uses UnitCode2 as the
 * rollover maximum of the delta integrators. Both status words share one set of bit names in
 * OnGetEquipEvents.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarWaterMeterMini_V1 : EquipTypeInfo_Pulsar_Base
    {
        internal EquipTypeInfo_PulsarWaterMeterMini_V1(EquipTypeInfoSettings settings)
            : base(settings)
        {
            DefineSettings(new EquipSettingParam(297000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(297001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            DefineSettings(new EquipSettingParam(297008, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Объём на поворот диска", EquipSettingParamValueTypeEnum.String));
            // UnitCode2 is kept as a string, and OnMakePresentEquipSettingsChanged parses it into
            // a number.
            DefineSettings(new EquipSettingParam(297009, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Порог переполнения счетчика", EquipSettingParamValueTypeEnum.String));
            this.SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;
            MeasureSystem ms_IS = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ms_IS);
            DefineMeasureParam(new MeasureParam("Time", 297002, CommonParamEnum.DateTime));
            MeasureChannelGroup mcg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg);
            MeasureChannel mch_1 = new MeasureChannel(mcg, 1, string.Format("Канал {0}", 1), ms_IS,
                SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(mch_1);
            DefineMeasureParam(new MeasureParam(mch_1, "V", 297023, CommonParamEnum.Volume));
            // "НС" is defined with true and "НСнакоп" with false for the same boolean argument.
            // The group names given here are matched exactly in OnGetEquipEvents.
            DefineMeasureParam(new MeasureParam(ms_IS, "НС", 297012, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(this.MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            DefineMeasureParam(new MeasureParam(ms_IS, "НСнакоп", 297013, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(this.MeasureParams["НСнакоп"], new EquipEventGroup("НСнакоп", BitNumberStyleEnum.BitNumber));
            // Record depths are 1488 hours, 160 days and 24 months.
            DefineTable(new TableInfo(297024, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 31 * 24 * 2, 0));
            DefineTable(new TableInfo(297025, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 160, 0));
            DefineTable(new TableInfo(297026, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 0));
        }
        /// <summary>
        /// Only the exact string "385" yields version group 0; anything else, including null or
        /// whitespace, yields -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            if (version == "385")
                return 0;
            return -1;
        }
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            foreach (var resp in responses)
            {
                var data = ResponseData.Parse(resp);
                switch (resp.ParamId)
                {
                    case 297000: esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0]; break;
                    // The serial number goes to TempData rather than the settings indexer, so
                    // OnCheckEquipSettings does not require it.
                    case 297001: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0]; break;
                    case 297008: esProcessInfo.EquipSettingsInfo["UnitCode1"] = data.Values[0]; break;
                    case 297009: esProcessInfo.EquipSettingsInfo["UnitCode2"] = data.Values[0]; break;
                }
            }
        }
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }
            // Checks "UnitCode1" and "UnitCode2". Any null one adds the NoSettings flag.
            for (int i = 1; i <= 2; i++)
            {
                if (equipSettings["UnitCode" + i] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }
            return result;
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            int pi_t = args.Table.ParamId;
            if (pi_t == 297024 || pi_t == 297025 || pi_t == 297026)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6, null)));
                // Volume is read as a 4-byte Int32 and stored in liters, with
                // ZeroValue_100_000_000 passed to the delta definition.
                args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V"], "V", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, 0, new PulsarArchiveStructure(1))), ZeroValue_100_000_000);
            }
        }
        /// <summary>
        /// Computes maxValue from UnitCode2. An empty setting, or text StringToDouble cannot parse,
        /// ends up as 0 through GetValueOrDefault. With 0 no integrator is changed; otherwise a
        /// value such as "99999" becomes 99999.0.
        /// </summary>
        internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
        {
            //Определение максимального значения интегратора "dV+-Накоп" при переезде через 0
            double maxValue = 0;
            if (!StringHelper.IsNullOrWhiteSpace(args.EquipSettings["UnitCode2"]))
            {
                maxValue = StringHelper.StringToDouble(args.EquipSettings["UnitCode2"]).GetValueOrDefault();
            }
            foreach (PresentIntegrator presInt in args.Integrators)
            {
                //Суммарные объёмы с простым интегратором dV+-Накоп
                if (presInt.Integrator.Type == TableIntegratorTypeEnum.MakeDelta && !VspCommonHelper.IsNullOrDefaultValue<TableFieldSettings>(presInt.TotalField.Field.Settings) 
                    && maxValue != 0)
                {
                       presInt.MaxValue = maxValue;
                }
                
            }
        }
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // Gives parameter 297010 the two display values "нет" and "да", in that order.
            args.Define(297010).DefineValues("нет", "да");
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Uses exact name equality, so both status-word groups receive the same bit names,
            // with bit 1 also marked as low battery.
            if (args.EquipEventGroup.Name.Equals("НС") || args.EquipEventGroup.Name.Equals("НСнакоп"))
            {
                args.DefineEquipEvent(0, "Произошёл сброс всех значений счетчиков");
                args.DefineEquipEvent(1, "Разрядилась батарея питания").
                    DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(2, "Ошибка чтения/записи EEPROM");
                args.DefineEquipEvent(3, "Ошибка направления течения жидкости (обратный поток)");
                args.DefineEquipEvent(4, "Замкнут геркон");
                args.DefineEquipEvent(5, "Неисправность трансивера (радио)");
                args.DefineEquipEvent(6, "Неисправность часового кварца");
            }
        }
    }
}
