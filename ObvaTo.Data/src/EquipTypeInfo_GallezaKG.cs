/*
 * Describes one gas-meter equipment type: the constructor registers its settings, measure
 * parameters, one measure system, one channel and five archive tables, and the overrides then
 * interpret device data against that registration. Param ids used in the constructor are the keys
 * used later. The settings ids come back as responses to OnProcessEquipSettingResponses, and table
 * ids 38280–38283 select layouts in GetTableDecor. The two status parameter names are also shared
 * keys: MeasureParams lookups, event groups, status fields and SetTypedFieldInfo all match them as
 * exact strings, so a rename must change every occurrence together. Settings slots 2 and 3 are
 * written from responses 38129 and 38130, clamped for adapter reads, and range-checked by
 * CheckEquipSettings.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_GallezaKG : EquipTypeInfoGallezaModbus
    {
        #region Constructors

        /// <summary>
        /// Registration order matters where later steps look things up: the status parameters must
        /// be defined before the event groups index MeasureParams by their names.
        /// </summary>
        internal EquipTypeInfo_GallezaKG()
            : base(EquipTypeCodeEnum.GallezaKG, ReprealCodeEnum.GallezaKG)
        {
            // Capability is a flag set; both flags are combined with a bitwise OR.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            State = UsageStateEnum.Debug;

            Name = "ВПГ";
            DriverFileName = "GallezaAltif";

            Purpose = EquipTypePurposeEnum.GasMeter;

            #region Settings

            // DefineSettings returns the parameter it registered, so ListValues can be filled in
            // place; this list-typed setting gets a single entry keyed "S".
            DefineSettings(new EquipSettingParam(38279, EquipSettingParamPurposeEnum.All, null, "DeviceId", "ID устройства", EquipSettingParamValueTypeEnum.List))
                .ListValues.Add("S", "Не программируемый РП");

            // Сдвиг времени
            DefineSettings(new EquipSettingParam(38142, EquipSettingParamPurposeEnum.All, null, "TimeShift", "Сдвиг времени, с"));

            // Reuses id 38142 from TimeShift but is list-typed and hidden; responses for 38142 are
            // stored only under TempData["TimeShift"], so nothing fills a TimeShift2 value there.
            DefineSettings(new EquipSettingParam(38142, EquipSettingParamPurposeEnum.All, null, "TimeShift2", "Сдвиг времени 2, с", EquipSettingParamValueTypeEnum.List)).Visible = false;

            // ContractHour and ContractDay share ids 38129 and 38130 with the measure parameters
            // below; their responses land in settings slots 2 and 3.
            DefineSettings(new EquipSettingParam(38129, EquipSettingParamPurposeEnum.Equip, null, "ContractHour", "Время начала периода контракта, ч"));
            DefineSettings(new EquipSettingParam(38130, EquipSettingParamPurposeEnum.Equip, null, "ContractDay", "Число периода контракта, сут"));

            #endregion Settings


            SchemeSystemType = SchemeSystemTypeEnum.GS;


            #region MeasureParam

            DefineMeasureParam(new MeasureParam("Дата и время", 38144, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("Время начала периода контракта", 38129, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("Число периода контракта", 38130, CommonParamEnum.ContractDay));

            DefineMeasureParam(new MeasureParam("Состояние системы", 38210, CommonParamEnum.StatusWord));
            // This parameter has no register id, only a common-param mapping, yet it is referenced
            // by this exact name in the event groups, in every table layout and in
            // SetTypedFieldInfo.
            DefineMeasureParam(new MeasureParam("Состояние системы (мгновенное значение)", new[] { CommonParamEnum.StatusWord }));

            #endregion

            #region MeasureSystem

            MeasureSystem measureSystem = null;

            measureSystem = new MeasureSystem(1, string.Format("Вычислитель для 1канальных ТПР Вулкан"));
            DefineMeasureSystem(measureSystem);

            #endregion MeasureSystem

            #region MeasureChannel (MeasureChannelGroup)

            // The group is defined before channels are added, and every channel created in the
            // loop shares it.
            MeasureChannelGroup mcgTPR = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcgTPR);
            // The bounds 1..1 run the body once, creating only "Канал ТПР 1"; raising the upper
            // bound adds numbered channels to the same group.
            for (int i = 1; i <= 1; i++)
            {
               // Channels go straight into the measureChannels collection; the group is the only
               // one registered through a Define call.
               measureChannels.Add(new MeasureChannel(mcgTPR, i, string.Format("Канал ТПР {0}", i)));
            }

            #endregion MeasureChannel (MeasureChannelGroup)

            #region EventGroups

            // MeasureParams is indexed by the display name, so this string must match the one
            // passed to DefineMeasureParam character for character.
            DefineEquipEventGroup(MeasureParams["Состояние системы"],
                new EquipEventGroup("Состояние системы", BitNumberStyleEnum.BitNumber)
            );

            DefineEquipEventGroup(MeasureParams["Состояние системы (мгновенное значение)"],
                new EquipEventGroup("Состояние системы (мгновенное значение)", BitNumberStyleEnum.BitNumber)
            );
            #endregion

            #region Tables

            // Hourly
            DefineTable(new TableInfo(38280, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 48),
                null,
                null);

            // Daily
            DefineTable(new TableInfo(38281, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 185, 61),
                null,
                null);

            // Monthly
            DefineTable(new TableInfo(38283, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 61),
                null,
                null);

            // Unlike the hourly, daily and monthly tables, this one passes an ArchiveTimeSpan
            // instead of an ArchiveTypeEnum and false as the third argument; GetTableDecor gives
            // it the same layout as 38281 and 38283.
            DefineTable(new TableInfo(38282, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromDays(0, 0, 10), 73, 61),
                null,
                null);

            // This table is index-keyed with ArchiveTypeEnum.None and zero sizes; GetTableDecor
            // has no case for 38284, so it gets no fields there.
            DefineTable(new TableInfo(38284, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0),
                null,
                null);

            #endregion
        }

        #endregion

        #region Overrides of IMeasureDataDescriptor

        #region Define*

        /// <summary>
        /// Returns group 0 only when the parsed parts start with 0x52 and 0x01 and the third part
        /// is at least 0x0a; any other result, including a null parse, gives -1. Example: parts
        /// 0x52, 0x01, 0x0c give 0; parts 0x52, 0x01, 0x09 give -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            List<Int32> vsnParts = EquipTypeInfo.GetVersionParts(version, 2, 4);
            if (vsnParts != null
                  && vsnParts[0] == 0x52
                  && vsnParts[1] == 0x01
                  && (vsnParts[2] >= 0x0a)
              )
            {
                return 0;
            }

            return -1;
        }

        #endregion

        #region CheckEquipSettings

        /// <summary>
        /// Starts from Ok and ORs in a flag for each failed check, so several problems can be
        /// reported at once. Both range failures set the same NoSettings flag, so a caller cannot
        /// tell which slot was wrong. Example: version group -1, hour 24 and day 15 give NoVersion
        /// | NoSettings.
        /// </summary>
        public override EquipSettingsCheckResultEnum CheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;

            // Slot 2 holds the contract hour written from response 38129; the valid range is 0–23
            // inclusive.
            if (equipSettings[2] < 0
                || equipSettings[2] > 23)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Slot 3 holds the contract day written from response 38130; the valid range is 1–28
            // inclusive.
            if (equipSettings[3] < 1
                || equipSettings[3] > 28)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        #endregion CheckEquipSettings

        #region ProcessEquipSettingResponses

        /// <summary>
        /// Each response is parsed on its own, and only its first value is used; ids not listed in
        /// the switch are ignored. The two numeric cases use int.Parse, which throws a
        /// FormatException on non-integer text and so stops processing the remaining responses.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef request in responses)
            {
                ResponseData responseData = ResponseData.Parse(request);

                switch (request.ParamId)
                {
                    case 38279:
                        esProcessInfo.EquipSettingsInfo["DeviceId"] = responseData.Values[0];
                        break;
                    case 38142:
                        // The time shift goes into TempData rather than a settings slot, so
                        // CheckEquipSettings never sees it.
                        esProcessInfo.EquipSettingsInfo.TempData["TimeShift"] = responseData.Values[0];
                        break;
                    case 38129:
                        esProcessInfo.EquipSettingsInfo[2] = int.Parse(responseData.Values[0]);
                        break;
                    case 38130:
                        esProcessInfo.EquipSettingsInfo[3] = int.Parse(responseData.Values[0]);
                        break;
                }
            }

            // Clamping happens only for adapter reads, and only after every response has been
            // applied. For other reasons, out-of-range values are kept as read, and
            // CheckEquipSettings would flag them.
            if (esProcessInfo.Reason == EquipSettingProcessReasonEnum.ViaAdapter)
            {
                // The bound "< 24" matches the 0–23 check in CheckEquipSettings. Example: an hour
                // of 24 is reset to 0.
                if (!(esProcessInfo.EquipSettingsInfo[2] >= 0 && esProcessInfo.EquipSettingsInfo[2] < 24))
                {
                    esProcessInfo.EquipSettingsInfo[2] = 0;
                }

                // Example: a day of 0 or 31 is reset to 1.
                if (!(esProcessInfo.EquipSettingsInfo[3] >= 1 && esProcessInfo.EquipSettingsInfo[3] <= 28))
                {
                    esProcessInfo.EquipSettingsInfo[3] = 1;
                }
            }
        }

        #endregion ProcessEquipSettingResponses

        #region GetTableDecor

        /// <summary>
        /// Adds the field layout for the table whose id is passed in; ids without a case, such as
        /// 38284, get nothing from here.
        /// </summary>
        internal override void GetTableDecor(EntityCreatingArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 38280:
                    args.Fields().Add(new TableFieldInfo("Дата и время", new TableFieldDataType(typeof(DateTime))));
                    // The raw Int32 temperature carries a Divide conversion by 100, so a raw 2315
                    // would become 23.15 °C.
                    args.Fields().Add(new TableFieldInfo("T_am, °C", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Int32, TableFieldDataType.Double));
                    args.Fields().Add(new TableFieldInfo("P_am, кПа", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                    args.Fields().Add(new TableFieldInfo("P_ex, кПа", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                    args.AddCounterField(new TableFieldInfo("V_ss, куб.м", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.UInt32, TableFieldDataType.Double), 1000000000.0);
                    args.AddCounterField(new TableFieldInfo("V_std, куб.м", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.UInt32, TableFieldDataType.Double), 1000000000.0);
                    args.AddCounterField(new TableFieldInfo("M, кг", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.UInt32, TableFieldDataType.Double), 1000000000.0);
                    args.AddCounterField(new TableFieldInfo("V, куб.м", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.UInt32, TableFieldDataType.Double), 1000000000.0);
                    // Energy carries a Divide conversion by 10, so a raw 1234 would become 123.4
                    // ГДж. Every counter field in both layouts passes the same second argument.
                    args.AddCounterField(new TableFieldInfo("Q, ГДж", MeasureUnitTypeEnum.GigaJoule, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.UInt32, TableFieldDataType.Double), 1000000000.0);
                    // The status field is bound to the measure parameter looked up by name;
                    // SetTypedFieldInfo supplies its bit meanings.
                    args.AddStatusField(new TableFieldInfo(MeasureParams["Состояние системы"], "Состояние системы", TableFieldDataType.UInt32));
                    args.AddDurationField(new TableFieldInfo("ТАМ_min, мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.AddDurationField(new TableFieldInfo("ТАМ_max, мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.AddDurationField(new TableFieldInfo("РАМ_min, мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.AddDurationField(new TableFieldInfo("РАМ_max, мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.AddDurationField(new TableFieldInfo("РИЗБ_max, мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.AddDurationField(new TableFieldInfo("РИЗБ_min, мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.AddDurationField(new TableFieldInfo("РаIsol_min, мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.AddStatusField(new TableFieldInfo(MeasureParams["Состояние системы (мгновенное значение)"], "Состояние системы (мгновенное значение)", TableFieldDataType.UInt32));

                    break;

                // Daily, span-based and monthly tables share one layout. It matches the hourly
                // layout except for the extra V_ss_a3 counter added before the instantaneous
                // status field.
                case 38281:
                case 38282:
                case 38283:
                    args.Fields().Add(new TableFieldInfo("Дата и время", new TableFieldDataType(typeof(DateTime))));
                    args.Fields().Add(new TableFieldInfo("T_am, °C", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Int32, TableFieldDataType.Double));
                    args.Fields().Add(new TableFieldInfo("P_am, кПа", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                    args.Fields().Add(new TableFieldInfo("P_ex, кПа", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                    args.AddCounterField(new TableFieldInfo("V_ss, куб.м", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.UInt32, TableFieldDataType.Double), 1000000000.0);
                    args.AddCounterField(new TableFieldInfo("V_std, куб.м", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.UInt32, TableFieldDataType.Double), 1000000000.0);
                    args.AddCounterField(new TableFieldInfo("M, кг", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.UInt32, TableFieldDataType.Double), 1000000000.0);
                    args.AddCounterField(new TableFieldInfo("V, куб.м", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.UInt32, TableFieldDataType.Double), 1000000000.0);
                    args.AddCounterField(new TableFieldInfo("Q, ГДж", MeasureUnitTypeEnum.GigaJoule, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.UInt32, TableFieldDataType.Double), 1000000000.0);
                    args.AddStatusField(new TableFieldInfo(MeasureParams["Состояние системы"], "Состояние системы", TableFieldDataType.UInt32));
                    args.AddDurationField(new TableFieldInfo("ТАМ_min, мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.AddDurationField(new TableFieldInfo("ТАМ_max, мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.AddDurationField(new TableFieldInfo("РАМ_min, мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.AddDurationField(new TableFieldInfo("РАМ_max, мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.AddDurationField(new TableFieldInfo("РИЗБ_max, мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.AddDurationField(new TableFieldInfo("РИЗБ_min, мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.AddDurationField(new TableFieldInfo("РаIsol_min, мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.AddCounterField(new TableFieldInfo("V_ss_a3, куб.м", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.UInt32, TableFieldDataType.Double), 1000000000.0);
                    args.AddStatusField(new TableFieldInfo(MeasureParams["Состояние системы (мгновенное значение)"], "Состояние системы (мгновенное значение)", TableFieldDataType.UInt32));
                    break;
            }
        }

        #endregion GetTableDecor

        #region SetTypedFieldInfo

        /// <summary>
        /// Bits are chosen by comparing the parameter's Name with the two status names; any other
        /// parameter gets no bits. The main status word defines bits 0–9, and the instantaneous one
        /// defines bits 0–6.
        /// </summary>
        internal override void SetTypedFieldInfo(TypedFieldInfoArgs args)
        {
            if (args.GetMeasureParam().Name == "Состояние системы")
            {
                args.AddBit(0, "ЕСТАМ: Ошибка обмена сигналами по токовой петле");
                // AddBit returns the bit definition, so a common event type can be chained onto
                // it; only bits 1 and 9 of the main status word carry one.
                args.AddBit(1, "ЕСТАМ: Выход за диапазоны измер.температуры").SetCommonEventType(CommonEventTypeEnum.OutOfMeasuerRange_Temperature);
                args.AddBit(2, "ЕСТАМ: Обрыв цепи первич. преобразователя температуры");
                args.AddBit(3, "ЕСТАМ: Отказ аппаратуры. Температура");
                args.AddBit(4, "ЕСТАМ: Складир. недостоверности по Т, выбор симул.Т");
                args.AddBit(5, "ЕСТАМ: Вероятный отказ аппаратуры. Температура");
                args.AddBit(6, "ЕСТАМ: Отказ первич. преобразователя температуры");
                args.AddBit(7, "ЕСТАМ: Вероятный отказ первич. преобразователя температуры");
                args.AddBit(8, "ЕСТАМ: Условно-достоверное (LOW) значение температуры");
                args.AddBit(9, "ЕСТАМ: Штатное отключение электропитания").SetCommonEventType(CommonEventTypeEnum.Shutdown_Equip);
            }
            else if (args.GetMeasureParam().Name == "Состояние системы (мгновенное значение)")
            {
                // For the instantaneous status word, bits 2, 3, 4 and 6 get only generic "Бит N"
                // labels.
                args.AddBit(0, "Питание в норме (Идентифицируется как Режим работы ТПР)");
                args.AddBit(1, "ЕСМИ: Штатное отключение электропитания");
                args.AddBit(2, "Бит 2");
                args.AddBit(3, "Бит 3");
                args.AddBit(4, "Бит 4");
                args.AddBit(5, "Превыш. время на обворов. ЕСТАМ/ЕСТПЗ/ЕСТПО");
                args.AddBit(6, "Бит 6");
            }
        }

        #endregion SetTypedFieldInfo

        #endregion

    }
}
