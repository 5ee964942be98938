/*
 * Describes another metering device type in the same way as its sibling. The constructor registers
 * settings with read IDs and a four-option byte order, a measure system with a time parameter,
 * three status-word parameters each paired with a same-named event group, a software checksum
 * parameter, and one channel with flow, volume, pressure and temperature.
 * OnProcessEquipSettingResponses fills Version, SerialNumber and UnitCode1 from replies by ID.
 * OnCheckEquipSettings validates the version through OnGetVersionGroup and requires UnitCode1.
 * OnGetEquipEvents supplies the per-bit texts for each group and tags some bits with common event
 * meanings.
 */
namespace ObvaTo.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ObvaTo.Data.Transport;

    /// <summary>Электромагнитный расходомер KROHNE WATERFLUX 3070</summary>
    public class EquipTypeInfo_Krohne_WATERFLUX_3070 : EquipTypeInfo_Krohne_Base
    {
        #region Constructors

        internal EquipTypeInfo_Krohne_WATERFLUX_3070(EquipTypeInfoSettings settings) : base(settings)
        {
            _ = DefineSettings(new EquipSettingParam(179000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            _ = DefineSettings(new EquipSettingParam(179011, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // The setting named UnitCode1 is labelled as the converter software checksum. Its ID
            // 179015 is also the ID of the КСПО measure parameter defined below.
            _ = DefineSettings(new EquipSettingParam(179015, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Контрольная сумма ПО конвертера"));

            // ByteOrder has ID 0, which no case in OnProcessEquipSettingResponses handles. Unlike
            // the sibling device type it offers four orders, with "1" as the default.
            EquipSettingParam p = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "ByteOrder", "Порядок байтов", EquipSettingParamValueTypeEnum.List));
            p.values.Add("0", "От младшего к старшему");
            p.values.Add("1", "От старшего к младшему");
            p.values.Add("2", "Смешанный, от младшего к старшему, байты в словах от старшего к младшему");
            p.values.Add("3", "Смешанный, от старшего к младшему, байты в словах от младшего к старшему");
            p.DefaultValue = "1";

            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            {
                MeasureSystem measureSystem = new(1, "ИС");
                DefineMeasureSystem(measureSystem);

                // Time is constructed without the measureSystem argument, so the block only scopes
                // the measureSystem variable.
                _ = DefineMeasureParam(new MeasureParam("Time", 179159, CommonParamEnum.DateTime));
            }

            // Групповые НС

            _ = DefineMeasureParam(new MeasureParam("НС_давл", 179057, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The lookup by name needs the parameter defined on the line above. The same name is
            // what OnGetEquipEvents tests to pick this group's bits.
            _ = DefineEquipEventGroup(MeasureParams["НС_давл"], new EquipEventGroup("НС_давл", BitNumberStyleEnum.BitNumber));

            _ = DefineMeasureParam(new MeasureParam("НС_темп", 179058, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            _ = DefineEquipEventGroup(MeasureParams["НС_темп"], new EquipEventGroup("НС_темп", BitNumberStyleEnum.BitNumber));

            _ = DefineMeasureParam(new MeasureParam("НС_приб", 179059, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            _ = DefineEquipEventGroup(MeasureParams["НС_приб"], new EquipEventGroup("НС_приб", BitNumberStyleEnum.BitNumber));

            // КСПО reads the same ID 179015 as the UnitCode1 setting, here mapped to the
            // CrcSoftware common parameter.
            _ = DefineMeasureParam(new MeasureParam("КСПО", 179015, CommonParamEnum.CrcSoftware));

            MeasureChannelGroup mcgr = new();
            DefineMeasureChannelGroup(mcgr);

            MeasureChannel mch = new(mcgr, 1, "Канал " + 1, null,
                SchemeChannelTypeEnum.GVS_in,
                SchemeChannelTypeEnum.GVS_out,
                SchemeChannelTypeEnum.HVS,
                SchemeChannelTypeEnum.STV,
                SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(mch);

            // Every per-channel value, including pressure and temperature, is attached to the
            // single channel mch.
            _ = DefineMeasureParam(new MeasureParam(mch, "G", 179049, CommonParamEnum.ExpenseVolume));
            _ = DefineMeasureParam(new MeasureParam(mch, "Vсумм", 179052, CommonParamEnum.Volume));
            _ = DefineMeasureParam(new MeasureParam(mch, "Vпрям", 179053, CommonParamEnum.VolumeDirect));
            _ = DefineMeasureParam(new MeasureParam(mch, "Vобр", 179054, CommonParamEnum.VolumeReverse));
            _ = DefineMeasureParam(new MeasureParam(mch, "P", 179055, CommonParamEnum.Pressure));
            _ = DefineMeasureParam(new MeasureParam(mch, "T", 179056, CommonParamEnum.Temperature));
        }

        #endregion

        #region Methods

        /// <summary>Returns version group by version</summary>
        /// <param name="version">версия прибора</param>
        /// <returns>&lt;0, если версия не распознана</returns>
        protected override int OnGetVersionGroup(string version)
        {
            // Null or whitespace versions return -1.
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            else if (version == "IFC070")
            {
                // Only the exact string "IFC070" maps to group 0; any other text returns -1.
                return 0;
            }
            return -1;
        }

        /// <summary>Check Equip settings</summary>
        /// <param name="equipSettings">Equip settings</param>
        /// <param name="checkReason">Reason of checking</param>
        /// <returns>response</returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum response = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                response |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // Only UnitCode1 is required, because this type defines no other unit codes. Flags are
            // OR-ed, so a bad version together with a missing UnitCode1 yields both NoVersion and
            // NoSettings.
            if (equipSettings["UnitCode1"] == null)
            {
                response |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return response;
        }

        /// <summary>Processing loaded equip settings</summary>
        /// <param name="esProcessInfo"></param>
        /// <param name="responses">Responses</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef req in responses)
            {
                // Only the first parsed value of each reply is used, and IDs without a case are
                // skipped.
                ResponseData rd = ResponseData.Parse(req);
                switch (req.ParamId)
                {
                    case 179000: esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0]; break;
                    // SerialNumber is kept in TempData, not in a named setting.
                    case 179011: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0]; break;
                    case 179015: esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0];break;
                }
            }
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Matching uses Contains in separate if statements rather than an exclusive switch. A
            // group whose name contained several of these strings would get events from each
            // matching block.
            if (args.EquipEventGroup.Name.Contains("НС_давл"))
            {
                args.DefineEquipEvent(0, "Мин. значение сигнализации");
                args.DefineEquipEvent(1, "Макс. значение сигнализации");
                args.DefineEquipEvent(2, "Предыдущее несчитанное мин. значение сигнализации");
                args.DefineEquipEvent(3, "Предыдущее несчитанное макс. значение сигнализации");
                // DefineMeaning maps bit 4 to a common failure type, so it can be treated beyond
                // its text. The other bits in this group carry text only.
                args.DefineEquipEvent(4, "Ошибка измерения датчика давления").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor);
            }

            if (args.EquipEventGroup.Name.Contains("НС_темп"))
            {
                args.DefineEquipEvent(0, "Мин. значение сигнализации");
                args.DefineEquipEvent(1, "Макс. значение сигнализации");
                args.DefineEquipEvent(2, "Предыдущее несчитанное мин. значение сигнализации");
                args.DefineEquipEvent(3, "Предыдущее несчитанное макс. значение сигнализации");
                args.DefineEquipEvent(4, "Ошибка измерения датчика температуры").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor);
            }

            if (args.EquipEventGroup.Name.Contains("НС_приб"))
            {
                args.DefineEquipEvent(0, "Предупреждение для измерения расхода");
                // Bits 1 and 5 are tagged with common meanings for low battery and loss of
                // external power. Bits 0 and 2 to 4 have text only.
                args.DefineEquipEvent(1, "Предупреждение о заряде батареи < 10%").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(2, "Ошибка ЭСППЗУ");
                args.DefineEquipEvent(3, "Ошибка связи");
                args.DefineEquipEvent(4, "Пустая труба");
                args.DefineEquipEvent(5, "Отказ сетевого питания").DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
            }
        }

        #endregion
    }
}
