/*
 * Describes the СПТ941.11 device type to the shared M4 machinery. The constructor registers the
 * readable settings, the measurement system with three channels, the status word and three archive
 * tables, and these must exist before the overrides run. The base then calls back into the
 * overrides. OnDefineTable lays out archive columns by looking up parameters by the names the
 * constructor used. OnProcessEquipSettingResponses copies device replies into the settings,
 * OnCheckEquipSettings validates them, and GetTableFieldSettings picks the thermal-energy unit.
 * OnGetEquipEvents and the two OnDefine* methods map status bits, value codes and database
 * parameter IDs to readable text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>Тип прибора СПТ941.11.</summary>
    public sealed class EquipTypeInfo_SPT941_11 : EquipTypeInfoM4
    {
        internal EquipTypeInfo_SPT941_11(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Only parameter reading and archive reading are declared for this type, and the only
            // connection type set is ASDV, for every connection case.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            // Fixed buffer size handed to the base class; the value is taken as it stands and its
            // use is not shown here.
            DataBufferSize = 69;

            //Версия прибора
            DefineSettings(new EquipSettingParam(39251, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String))
                .ReadOnly = true;

            //Серийный номер
            DefineSettings(new EquipSettingParam(39250, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            //Единицы измерения
            var equipSettingParam = DefineSettings(new EquipSettingParam(39255, EquipSettingParamPurposeEnum.Equip, null, "UnitCode1", "Единицы измерения", EquipSettingParamValueTypeEnum.List));
            // The keys "0", "1" and "2" are the same codes that GetTableFieldSettings maps to
            // Gcal, GJ and MWh, so the three lists must be changed together.
            equipSettingParam.values.Add("0", "Гкал, кгс/см2");
            equipSettingParam.values.Add("1", "ГДж, МПа");
            equipSettingParam.values.Add("2", "МВт*ч, бар");

            //Схема потребления
            equipSettingParam = DefineSettings(new EquipSettingParam(39254, EquipSettingParamPurposeEnum.Equip, null, "Mode", "Схема потребления", EquipSettingParamValueTypeEnum.List));
            // Codes 0–11 are the schemes СП0–СП11 and 12 means no metering.
            // OnProcessEquipSettingResponses clamps larger replies to 12, so every stored mode has
            // an entry in this list.
            equipSettingParam.values.Add("0", "СП0");
            equipSettingParam.values.Add("1", "СП1");
            equipSettingParam.values.Add("2", "СП2");
            equipSettingParam.values.Add("3", "СП3");
            equipSettingParam.values.Add("4", "СП4");
            equipSettingParam.values.Add("5", "СП5");
            equipSettingParam.values.Add("6", "СП6");
            equipSettingParam.values.Add("7", "СП7");
            equipSettingParam.values.Add("8", "СП8");
            equipSettingParam.values.Add("9", "СП9");
            equipSettingParam.values.Add("10", "СП10");
            equipSettingParam.values.Add("11", "СП11");
            equipSettingParam.values.Add("12", "Учет не ведется");

            //Контрактный час
            DefineSettings(new EquipSettingParam(77510, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Контрактный час"));
            //Контрактный день
            DefineSettings(new EquipSettingParam(77509, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Контрактный день"));

            // Combined flags of the system types this device's schemes may use; channel roles
            // chosen below should fall within these.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Each array is indexed by channel number minus one. Channel 1 uses the first element
            // and channel 3 the last. Temperature has only two entries because only channels 1 and
            // 2 read it.
            int[] volumeParams = { 97343, 97344, 97345 };
            int[] massParams = { 97346, 97347, 97348 };
            int[] expenseParams = { 97337, 97338, 97339 };
            int[] temperatureParams = { 97340, 97341 };

            //Общие
            DefineMeasureParam(new MeasureParam("Time", 77503, CommonParamEnum.DateTime));
            // Uses the same IDs 77510 and 77509 as the UnitCode2 and UnitCode3 settings above, so
            // the contract hour and day are both a setting and a measured common parameter.
            DefineMeasureParam(new MeasureParam("ContractTime", 77510, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 77509, CommonParamEnum.ContractDay));

            //Система измерения ТВ
            var msTV = new MeasureSystem(1, "ТВ");
            // The system is registered before any parameter or channel refers to it; the channels
            // in the loop below all attach to msTV.
            DefineMeasureSystem(msTV);

            //Общие для системы измерения
            DefineMeasureParam(new MeasureParam(msTV, "Ти", 97350, CommonParamGroupEnum.TimeWork));
            // The name "НС" is the key used later by DefineEquipEventGroup, OnDefineTable and
            // OnGetEquipEvents, so renaming it here breaks all three lookups.
            DefineMeasureParam(new MeasureParam(msTV, "НС", 39257, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // "Q" is later looked up by name for the archive column and for the negative-energy
            // event, and it is the field GetTableFieldSettings rescales.
            DefineMeasureParam(new MeasureParam(msTV, "Q", 97349, CommonParamGroupEnum.ThermalEnergyConsumed));

            //Системы учета
            var msGroup = new MeasureChannelGroup();
            // A single group holds all three channels, so they are presented together.
            DefineMeasureChannelGroup(msGroup);

            // Channel numbers 1 to 3 become the dictionary keys in OnGetEquipEvents; they must
            // stay unique or ToDictionary there throws.
            for (int i = 1; i <= 3; i++)
            {
                //Канал измерения
                var measureChannel = new MeasureChannel(msGroup, i, string.Format("Канал {0}", i), msTV, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                // Each channel offers the same list of possible roles, so the channel's role is
                // chosen from this list and is not fixed here.
                DefineMeasureChannel(measureChannel);

                //Тепловой канал ТВ
                if (i <= 2)
                {
                    // For i = 1 this defines t1 with ID 97340, M1 with 97346, V1 with 97343 and G1
                    // with 97337. For i = 2 it uses the second element of each array.
                    DefineMeasureParam(new MeasureParam(measureChannel, "t" + i, temperatureParams[i - 1], CommonParamEnum.Temperature));
                    DefineMeasureParam(new MeasureParam(measureChannel, "M" + i, massParams[i-1], CommonParamEnum.Weight));
                    DefineMeasureParam(new MeasureParam(measureChannel, "V" + i, volumeParams[i-1], CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(measureChannel, "G" + i, expenseParams[i-1], CommonParamEnum.ExpenseVolume));
                }
                //Канал счетчика
                else
                {
                    // Channel 3 has no temperature, and only its mass and volume are placed in the
                    // consumed-weight and consumed-volume groups. Channels 1 and 2 put their mass
                    // and volume in no group.
                    DefineMeasureParam(new MeasureParam(measureChannel, "M" + i, massParams[i-1], new[] { CommonParamGroupEnum.WeightConsumed }, CommonParamEnum.Weight));
                    DefineMeasureParam(new MeasureParam(measureChannel, "V" + i, volumeParams[i-1], new[] { CommonParamGroupEnum.VolumeConsumed }, CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(measureChannel, "G" + i, expenseParams[i-1], CommonParamEnum.ExpenseVolume));
                }
            }

            //НС
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            //Архивы
            DefineTable(new TableInfo(39252, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 0));
            // The hourly table 39252 must already be defined, because Tables[39252] is read here
            // and passed as the second argument. The same holds for the monthly table below.
            DefineTable(new TableInfo(39253, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 365, 0), Tables[39252]);
            DefineTable(new TableInfo(39256, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 0), Tables[39252]);


            //Алгоритмы
            VersionAlgorithm = EquipTypeCategoryEnum.M4Data;
            // Version and serial number use the same algorithm and share the first position value;
            // only the second value, 0 or 1, tells them apart.
            VersionPositions = new int[] { 255, 0 };

            SerialNumberAlgorithm = EquipTypeCategoryEnum.M4Data;
            SerialNumberPositions = new int[] { 255, 1 };
        }

        /// <summary>Получить номер первой очереди.</summary>
        /// <returns>Номер первой очереди.</returns>
        public override int GetFirstStage()
        {
            // Always 1, whatever the settings.
            return 1;
        }

        /// <summary>
        /// Called once per table being defined. Only the three archives from the constructor get
        /// columns, and all three get the same layout; any other table ID is left untouched.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Columns come in a fixed order: time, status word, scheme, t1–t2, V1–V3, M1–M3, Q and
            // Ти. Each named lookup relies on the names defined in the constructor.
            var pId = args.Table.ParamId;

            if (pId == 39252 || pId == 39253 || pId == 39256)
            {
                //Время
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                //НС
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС",
                    TableFieldDataType.Int32,
                    new RealDeviceDataType(typeof(int), 3, null)));

                //СП
                args.Fields.Add(new TableFieldInfo("СП", TableFieldDataType.Int32, new RealDeviceDataType(typeof(int), 1, null)));

                //t
                for (int i = 1; i <= 2; i++)
                {
                    // Only two temperature columns exist because only t1 and t2 were defined;
                    // extending the loop to 3 would fail the MeasureParams lookup.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i],
                        "t" + i, MeasureUnitTypeEnum.Celsius,
                        TableFieldDataType.Double, RealDeviceDataType.Float));
                }

                //V
                for (int i = 1; i <= 3; i++)
                {
                    // V1–V3, M1–M3, Q and Ти are declared through DefineMakeTotal, while time,
                    // scheme and temperatures are added as plain fields.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i],
                        "V" + i, MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.Double, RealDeviceDataType.Float));
                }

                //M
                for (int i = 1; i <= 3; i++)
                {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M" + i],
                        "M" + i, MeasureUnitTypeEnum.Ton,
                        TableFieldDataType.Double, RealDeviceDataType.Float));
                }

                //Q
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q"],
                    "Q", MeasureUnitGroupTypeEnum.ThermalEnergy,
                    TableFieldDataType.Double, RealDeviceDataType.Float));

                //Ти
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Ти"],
                    "Ти", MeasureUnitTypeEnum.Hour,
                    TableFieldDataType.Double, RealDeviceDataType.Float));
            }
        }

        /// <summary>
        /// Each failed check ORs NoSettings into the result, so several failures give the same
        /// value as one. Ok comes back only when every check passes.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Start from Ok and add flags, so checks can be added without changing the ones
            // already here.
            var result = EquipSettingsCheckResultEnum.Ok;

            //ЕИ1, ЕИ2, ЕИ3, Схема потребления
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null || equipSettings.Mode == null)
            {
                // Any missing unit code or mode counts as missing settings.
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            //Контрактный час
            if (equipSettings[2] < 0 || equipSettings[2] > 23)
            {
                // Accepts 0 to 23 inclusive. For example, 24 or −1 sets NoSettings.
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            //Контрактный день
            if (equipSettings[3] < 1 || equipSettings[3] > 28)
            {
                // Accepts 1 to 28 inclusive, so a value of 29 or 30 sets NoSettings.
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// Each reply is parsed once and routed by its parameter ID, and only the first parsed
        /// value is used. IDs without a case, including the monthly archive 39256, are skipped
        /// without error.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Parsing happens before the switch, even for IDs that are then ignored.
                var responseData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    //Версия прибора
                    case 39251:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;

                    //Заводской номер
                    case 39250:
                        // The serial number goes to TempData rather than to the named settings,
                        // unlike the version and the unit codes.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;

                    //Единицы измерения
                    case 39255:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                        break;

                    //Контрактный час
                    case 77510:
                        // The contract hour reply is stored under UnitCode2, matching the setting
                        // name given to ID 77510 in the constructor. The contract day below is
                        // likewise stored under UnitCode3.
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                        break;

                    //Контрактный день
                    case 77509:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0];
                        break;

                    //Режим работы прибора
                    case 39254:
                        int value;
                        // A reply that is not an integer leaves Mode as it was.
                        if (int.TryParse(responseData.Values[0], out value))
                        {
                            // Caps the scheme at 12, the no-metering entry. A reply of 15 is
                            // stored as "12", while 0 to 11 are kept as they are.
                            if (value >= 12) value = 12;
                            esProcessInfo.EquipSettingsInfo.Mode = value.ToString();
                        }
                        break;

                    //Диапазон чтения часовых архивов
                    case 39252:
                        // The hourly and daily archive ranges are accepted but store nothing.
                        break;

                    //Диапазон чтения суточных архивов
                    case 39253:
                        break;
                }
            }
        }

        /// <summary>
        /// Only fields in the thermal-energy unit group get a unit, chosen by Units1. Any other
        /// field, a field without Settings, or a Units1 outside 0–2 returns null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null)
            {
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    // For example, Units1 = 1 gives gigajoules for Q. The cases follow the
                    // UnitCode1 list defined in the constructor.
                    switch (equipSettings.Units1)
                    {
                        case 0:
                            return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                        case 1:
                            return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                        case 2:
                            return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the bit meanings for the status word group; a group whose name does not start
        /// with "НС" gets no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Keyed by channel number so that events can point at channels 1, 2 and 3 defined
                // in the constructor.
                var measureChannelLinq = MeasureChannels.ToDictionary(it => it.Number);

                // The first argument is the bit number. Bits 3, 5, 6 and 7 are not defined, and
                // bits 1, 4 and 18 carry a text but no common meaning.
                args.DefineEquipEvent(0, "Разряд батареи (Uб < 3,1 В)").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(1, "Перегрузка по цепям питания датчиков объема. Суммарный ток, потребляемый датчиками превышает 100 мА");
                args.DefineEquipEvent(2, "Изменение сигнала на дискретном входе").DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
                args.DefineEquipEvent(4, "Выход контролируемого параметра за пределы уставок");
                args.DefineEquipEvent(8, "Параметр t1 по вводу вне диапазона 0-176 С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannelLinq[1]);
                args.DefineEquipEvent(9, "Параметр t2 по вводу вне диапазона 0-176 С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannelLinq[2]);
                args.DefineEquipEvent(10, "Расход через ВС1 выше верхнего предела диапазона измерений (G1>Gв1)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, measureChannelLinq[1]);
                args.DefineEquipEvent(11, "Ненулевой расход через ВС1 ниже нижнего предела диапазона измерений (0<G1<Gн1)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannelLinq[1]);
                args.DefineEquipEvent(12, "Расход через ВС2 выше верхнего предела диапазона измерений (G2>Gв2)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, measureChannelLinq[2]);
                args.DefineEquipEvent(13, "Ненулевой расход через ВС2 ниже нижнего предела диапазона измерений (0<G2<Gн2)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannelLinq[2]);
                args.DefineEquipEvent(14, "Расход через ВС3 выше верхнего предела диапазона измерений (G3>Gв3)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, measureChannelLinq[3]);
                args.DefineEquipEvent(15, "Ненулевой расход через ВС3 ниже нижнего предела диапазона измерений (0<G3<Gн3)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannelLinq[3]);
                // This event is tied to both channel 1 and channel 2 because it compares their
                // hourly masses.
                args.DefineEquipEvent(16, "Диагностика отрицательного значения разности часовых масс теплоносителя (М1ч–М2ч)<(–НМ)*М1ч").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, new[] { measureChannelLinq[1], measureChannelLinq[2] });
                // This event is tied to the Q parameter rather than a channel.
                args.DefineEquipEvent(17, "Отрицательное значение часового количества тепловой энергии (Qч<0)").DefineMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed, MeasureParams["Q"]);
                args.DefineEquipEvent(18, "Значение разности часовых масс (М1ч–М2ч) меньше нуля");
            }
        }

        /// <summary>
        /// Registers how raw values of configuration parameters are turned into text, either by a
        /// function or by fixed code/text pairs.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            //Режим работы прибора
            args.Define(39254).DefineFunc(strValue =>
            {
                // Codes 0 to 11 are shown as СП0–СП11 and every other code as no metering. This
                // matches the clamping to 12 when responses are processed.
                var value = byte.Parse(strValue);
                // Codes 3, 5, 6 and 7 of parameter 97327 below have no text; its defined codes
                // jump from 3 to 10.
                if (value >= 0 && value < 12)
                    return string.Format("СП{0}", value);
                else
                    return "Учет не ведется";
            });

            //Таблица 90 Значение параметра 39255
            args.Define(39255).DefineValues((0, "Гкал, кгс/см2"), (1, "ГДж, МПа"), (2, "МВт*ч, бар"));

            //Таблица 91 Значение параметра 97302
            args.Define(97302).DefineValues((0, "100П по ГОСТ 6651-94"), (1, "Pt100"), (2, "100М по ГОСТ 6651-94"),
                (3, "100П по ГОСТ Р 8.625-2006 или ГОСТ 6651-2009"), (4, "100М по ГОСТ Р 8.625-2006 или ГОСТ 6651-2009"));

            //Таблица 92 Значение параметра 97303
            args.Define(97303).DefineValues((0, "активация НС"),
                (1, "активация НС и интегрирование объемов с использованием констант"),
                (2, "активация НС, а также при наличии НС02 интегрирование объемов с использованием Gк1, Gк2 и Gк3"),
                (3, "активация НС и интегрирование объемов с использованием констант, а также при наличии НС02 интегрирование объемов с использованием Gк1, Gк2 и Gк3"));

            //Таблица 100 Значение параметра 97324
            args.Define(97324).DefineValues(
                (0, "Мк не используется"),
                (1, "(М1ч–М2ч)=Мк при (–НМ)*М1ч<=(М1ч–М2ч)<0"),
                (2, "(М1ч–М2ч)=Мк при (М1ч–М2ч)<0"),
                (3, "(М1ч–М2ч)=Мк при (–НМ)*М1ч<=(М1ч–М2ч)<0 и (М1ч–М2ч)=ρ3*V3ч при (М1ч–М2ч)<(–НМ)*М1ч"),
                (4, "(М1ч–М2ч)=ρ3*V3ч при (М1ч–М2ч)<0"));

            //Таблица 101 Значение параметра 97327
            args.Define(97327).DefineValues(
                (0, "Qк не используется"),
                (1, "Qк используется при Qч < 0, активизируется НС17"),
                (2, "Qк используется при Qч < 0, и/или при выходе M1ч–M2ч за пределы НМ"),
                (3, "Qк используется при Qч < 0, и/или при выходе M1ч–M2ч за пределы НМ, и/или при НС08 или НС09"),
                (10, "Qк используется на время, пока активна НС04"),
                (11, "Qк используется на время, пока активна НС04 и при Qч < 0"),
                (12, "Qк используется на время, пока активна НС04 и при Qч < 0, и/или при выходе M1ч–M2ч за пределы НМ"),
                (13, "Qк используется на время, пока активна НС04 и при Qч < 0, и/или при выходе M1ч–M2ч за пределы НМ, и/или при НС08 или НС09"));

            //Значение параметра 97329
            args.Define(97329).DefineValues(new[] { "выключено", "включено" });

            //Таблица 106 Значение параметра 97330
            args.Define(97330).DefineValues((0, "контроль отключен"),
                (1, "активизация НС02 при наличии сигнала"),
                (2, "активизация НС02 при отсутствии сигнала"));

            //Таблица 109 Значение параметра 97332
            args.Define(97332).DefineValues((0, "АПС45, ПК 2400 бит/с"), (1, "GSM-модем CSD 9600 бит/с"),
                (2, "GSM-модем CSD 19200 бит/с"), (10, "GSM-модем GPRS 2400 бит/с"),
                (11, "GSM-модем GPRS 9600 бит/с"), (12, "GSM-модем GPRS 19200 бит/с"));

            //Значение параметров 97335, 97336
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 97335, 97336 }), new[] { "выключено", "включено" });
        }

        /// <summary>
        /// Lists the parameter IDs stored in the equipment database, each with an empty first
        /// argument. The order of the calls follows the IDs and includes the settings 39255, 39254,
        /// 77509, 77510 and 39250 as well.
        /// </summary>
        protected override void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args)
        {
            //Единицы измерения
            args.Define("", 39255);

            //Схема подключения
            args.Define("", 39254);

            // IDs 97300 and 97301 are registered without a descriptive comment.
            args.Define("", 97300);

            args.Define("", 97301);

            //Контрактный день
            args.Define("", 77509);

            //Контрактный час
            args.Define("", 77510);

            //Тип термометров сопротивления
            args.Define("", 97302);

            //Работа НС
            args.Define("", 97303);

            //Задание режима при вычислении Тн1
            args.Define("", 97304);

            //Задание режима при вычислении Тн2
            args.Define("", 97305);

            //Задание режима при вычислении Тн3
            args.Define("", 97306);

            //Задание режима при вычислении Мн1
            args.Define("", 97307);

            //Задание режима при вычислении Мн2
            args.Define("", 97308);

            //Задание режима при вычислении Мн3
            args.Define("", 97309);

            //Задание режима при вычислении К1
            args.Define("", 97310);

            //Задание режима при вычислении К2
            args.Define("", 97311);

            //Задание режима при вычислении К3
            args.Define("", 97312);

            //Задание режима при вычислении Кc
            args.Define("", 97313);

            //Задание режима при вычислении Кт
            args.Define("", 97314);

            //Задание режима при вычислении К1в
            args.Define("", 97315);

            //Задание режима при вычислении К2в
            args.Define("", 97316);

            //Задание режима при вычислении К3в
            args.Define("", 97317);

            // Adds 97318 to 97323. For example, i = 18 gives 97318, so together with the explicit
            // calls this covers 97300 through 97323 with no gap.
            for (int i = 18; i <= 23; i++)
            {
                args.Define("", 97300 + i);
            }

            //Mк
            args.Define("", 97324);

            // Registered like its neighbours; no description is attached.
            args.Define("", 97325);

            //Tх
            args.Define("", 97326);

            //Задание режима при вычислении Qх
            args.Define("", 97327);

            //Qх
            args.Define("", 97328);

            //Задание режима при вычислении резервных значений
            args.Define("", 97329);

            //Контроль исправности сигнала НС02
            args.Define("", 97330);

            // Registered like its neighbours; no description is attached.
            args.Define("", 97331);

            //Заводской номер
            args.Define("", 39250);

            //Цифровой выход интерфейса RS232
            args.Define("", 97332);

            // Adds 97333 and 97334, filling the gap between 97332 and the 97335 and 97336 that
            // follow.
            for (int i = 33; i <= 34; i++)
            {
                args.Define("", 97300 + i);
            }

            //ЕСКД
            args.Define("", 97335);
            //ЕСКД ТВ=12
            args.Define("", 97336);
        }
    }
}
