/*
 * Describes one metering device type to the framework. The constructor registers device settings
 * with their read IDs and choice lists, a measure system, ten status-word parameters that are each
 * paired with an event group of the same name, and one channel with flow and three counter
 * parameters. When settings are read, OnProcessEquipSettingResponses copies each reply into
 * EquipSettingsInfo by parameter ID. OnCheckEquipSettings then uses OnGetVersionGroup to flag a
 * missing or unrecognized version, and also flags any unit code that was not filled.
 * OnGetEquipEvents supplies the per-bit event texts by group name, so the names used there and in
 * the constructor must stay identical.
 */
namespace ObvaTo.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ObvaTo.Data.Transport;

    /// <summary>Ультразвуковой расходомер KROHNE OPTISONIC 3400</summary>
    public class EquipTypeInfo_Krohne_OPTISONIC_3400 : EquipTypeInfo_Krohne_Base
    {
        #region Constructors

        /// <summary>
        /// Registration order matters: each status-word parameter is defined before its event
        /// group, because the group is attached by looking that parameter up in MeasureParams by
        /// name.
        /// </summary>
        internal EquipTypeInfo_Krohne_OPTISONIC_3400(EquipTypeInfoSettings settings) : base(settings)
        {
            // The IDs 183000 and 183007 are the same values OnProcessEquipSettingResponses
            // switches on. Changing an ID here without changing the matching case leaves that
            // setting unfilled.
            _ = DefineSettings(new EquipSettingParam(183000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            _ = DefineSettings(new EquipSettingParam(183007, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // ByteOrder has ID 0, which no case in OnProcessEquipSettingResponses handles, so no
            // reply processed here sets it. It starts at the default "1" set below.
            EquipSettingParam p = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "ByteOrder", "Порядок байтов", EquipSettingParamValueTypeEnum.List));
            p.values.Add("0", "Смешанный, от младшего к старшему, байты в словах от старшего к младшему");
            p.values.Add("1", "От старшего к младшему");
            p.DefaultValue = "1";

            // Each unit-code list offers only the keys "0" and "2". Its ID (183060, 183062,
            // 183064) is matched in OnProcessEquipSettingResponses to fill UnitCode1..3, and
            // OnCheckEquipSettings reports NoSettings while any of the three is null.
            EquipSettingParam p2 = DefineSettings(new EquipSettingParam(183060, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения 1-oго счетчика", EquipSettingParamValueTypeEnum.List));
            p2.values.Add("0", "м3");
            p2.values.Add("2", "кг");

            EquipSettingParam p3 = DefineSettings(new EquipSettingParam(183062, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения 2-oго счетчика", EquipSettingParamValueTypeEnum.List));
            p3.values.Add("0", "м3");
            p3.values.Add("2", "кг");

            EquipSettingParam p4 = DefineSettings(new EquipSettingParam(183064, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения 3-oго счетчика", EquipSettingParamValueTypeEnum.List));
            p4.values.Add("0", "м3");
            p4.values.Add("2", "кг");

            // The system types are bit flags combined with OR, so all four are allowed at once.
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            {
                // The braces only scope measureSystem. Tраб is the one parameter in this class
                // that is attached to the measure system rather than to the channel.
                MeasureSystem measureSystem = new(1, "ИС");
                DefineMeasureSystem(measureSystem);

                _ = DefineMeasureParam(new MeasureParam(measureSystem, "Tраб", 183014, CommonParamGroupEnum.TimeWork));
            }

            // Групповые НС

            _ = DefineMeasureParam(new MeasureParam("НС_групп", 183015, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // MeasureParams["НС_групп"] returns the parameter defined on the line above. If that
            // definition is removed or renamed, this lookup no longer finds it, and the group name
            // must also equal a case label in OnGetEquipEvents to receive events.
            _ = DefineEquipEventGroup(MeasureParams["НС_групп"], new EquipEventGroup("НС_групп", BitNumberStyleEnum.BitNumber));

            _ = DefineMeasureParam(new MeasureParam("НС_прибора", 183016, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // Same pattern as above for each remaining status word: define the parameter, then
            // attach an event group with an identical name, using BitNumber style so events are
            // keyed by bit position.
            _ = DefineEquipEventGroup(MeasureParams["НС_прибора"], new EquipEventGroup("НС_прибора", BitNumberStyleEnum.BitNumber));

            _ = DefineMeasureParam(new MeasureParam("НС_скор.потока", 183025, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            _ = DefineEquipEventGroup(MeasureParams["НС_скор.потока"], new EquipEventGroup("НС_скор.потока", BitNumberStyleEnum.BitNumber));

            _ = DefineMeasureParam(new MeasureParam("НС_объемн.расхода", 183026, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            _ = DefineEquipEventGroup(MeasureParams["НС_объемн.расхода"], new EquipEventGroup("НС_объемн.расхода", BitNumberStyleEnum.BitNumber));

            _ = DefineMeasureParam(new MeasureParam("НС_масс.расхода", 183027, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            _ = DefineEquipEventGroup(MeasureParams["НС_масс.расхода"], new EquipEventGroup("НС_масс.расхода", BitNumberStyleEnum.BitNumber));

            _ = DefineMeasureParam(new MeasureParam("НС_скор.звука", 183028, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            _ = DefineEquipEventGroup(MeasureParams["НС_скор.звука"], new EquipEventGroup("НС_скор.звука", BitNumberStyleEnum.BitNumber));

            _ = DefineMeasureParam(new MeasureParam("НС_усиления", 183029, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            _ = DefineEquipEventGroup(MeasureParams["НС_усиления"], new EquipEventGroup("НС_усиления", BitNumberStyleEnum.BitNumber));

            _ = DefineMeasureParam(new MeasureParam("НС_сигнал/шум", 183030, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            _ = DefineEquipEventGroup(MeasureParams["НС_сигнал/шум"], new EquipEventGroup("НС_сигнал/шум", BitNumberStyleEnum.BitNumber));

            _ = DefineMeasureParam(new MeasureParam("НС_диагн1", 183031, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            _ = DefineEquipEventGroup(MeasureParams["НС_диагн1"], new EquipEventGroup("НС_диагн1", BitNumberStyleEnum.BitNumber));

            _ = DefineMeasureParam(new MeasureParam("НС_диагн2", 183032, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            _ = DefineEquipEventGroup(MeasureParams["НС_диагн2"], new EquipEventGroup("НС_диагн2", BitNumberStyleEnum.BitNumber));

            // The channel group must be registered before the channel that references it is
            // created and defined.
            MeasureChannelGroup mcgr = new();
            DefineMeasureChannelGroup(mcgr);

            // Single channel with number 1 and name "Канал 1". It is allowed in any of the five
            // listed scheme channel types.
            MeasureChannel mch = new(mcgr, 1, "Канал " + 1, null,
                SchemeChannelTypeEnum.GVS_in,
                SchemeChannelTypeEnum.GVS_out,
                SchemeChannelTypeEnum.HVS,
                SchemeChannelTypeEnum.STV,
                SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(mch);

            // Q and G are the channel's two flow readings, mapped to the volume and weight flow
            // common parameters respectively.
            _ = DefineMeasureParam(new MeasureParam(mch, "Q", 183018, CommonParamEnum.ExpenseVolume));
            _ = DefineMeasureParam(new MeasureParam(mch, "G", 183019, CommonParamEnum.ExpenseWeight));
            // All three counters list the same six common parameters, but Счет_1 starts its list
            // with VolumeDirect while Счет_2 and Счет_3 start with VolumeReverse.
            _ = DefineMeasureParam(new MeasureParam(mch, "Счет_1", 183053, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume, CommonParamEnum.VolumeReverse, CommonParamEnum.Weight, CommonParamEnum.WeightDirect, CommonParamEnum.WeightReverse));
            _ = DefineMeasureParam(new MeasureParam(mch, "Счет_2", 183054, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume, CommonParamEnum.VolumeDirect, CommonParamEnum.Weight, CommonParamEnum.WeightDirect, CommonParamEnum.WeightReverse));
            _ = DefineMeasureParam(new MeasureParam(mch, "Счет_3", 183055, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume, CommonParamEnum.VolumeDirect, CommonParamEnum.Weight, CommonParamEnum.WeightDirect, CommonParamEnum.WeightReverse));
        }

        #endregion

        #region Methods

        /// <summary>Returns version group by version</summary>
        /// <param name="version">версия прибора</param>
        /// <returns>&lt;0, если версия не распознана</returns>
        protected override int OnGetVersionGroup(string version)
        {
            // Null, empty or whitespace-only versions cannot be matched and return -1.
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            else if (version == "UFC400")
            {
                // Only the exact, case-sensitive string "UFC400" is recognized, as group 0. Any
                // other text, such as "ufc400" or "UFC400 " with a trailing space, falls through
                // to -1.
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

            // The result starts as Ok and problems are OR-ed in as flags, so one call can report
            // both NoVersion and NoSettings.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                response |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // Checks UnitCode1 through UnitCode3. Example: a valid "UFC400" version with only
            // UnitCode2 null gives NoSettings alone, and two missing codes still set the same
            // single flag.
            for (int i = 1; i <= 3; i++)
            {
                if (equipSettings["UnitCode" + i.ToString()] == null)
                {
                    response |= EquipSettingsCheckResultEnum.NoSettings;
                }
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
                // Each reply is parsed on its own, and only its first value is stored, whichever
                // case applies.
                ResponseData rd = ResponseData.Parse(req);
                switch (req.ParamId)
                {
                    case 183000: esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0]; break;
                    // The serial number goes into TempData rather than into a named setting,
                    // unlike Version and the unit codes.
                    case 183007: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0]; break;
                    case 183060: esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0]; break;
                    case 183062: esProcessInfo.EquipSettingsInfo["UnitCode2"] = rd.Values[0]; break;
                    case 183064: esProcessInfo.EquipSettingsInfo["UnitCode3"] = rd.Values[0]; break;

                    // 183061 and 183063 are accepted and deliberately discarded. Any other ID not
                    // listed here is also ignored, since the switch has no default.
                    case 183061: break;
                    case 183063: break;
                }
            }
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Matching is by exact group name. A name that matches no case gets no events defined.
            switch (args.EquipEventGroup.Name)
            {
                // Bits 17, 23 and 24 are not defined for this group, so those bit positions carry
                // no event text.
                case "НС_групп":
                    args.DefineEquipEvent(0, "Процесс - Проверка работоспособности");
                    args.DefineEquipEvent(1, "Конфигурация - Проверка работоспособности");
                    args.DefineEquipEvent(2, "Электроника - Проверка работоспособности");
                    args.DefineEquipEvent(3, "ППР - Проверка работоспособности");
                    args.DefineEquipEvent(4, "Процесс - Отказ");
                    args.DefineEquipEvent(5, "Конфигурация - Отказ");
                    args.DefineEquipEvent(6, "Электроника - Отказ");
                    args.DefineEquipEvent(7, "ППР - Отказ");
                    args.DefineEquipEvent(8, "Процесс - Требуется техническое обслуживание");
                    args.DefineEquipEvent(9, "Конфигурация - Требуется техническое обслуживание");
                    args.DefineEquipEvent(10, "Электроника - Требуется техническое обслуживание");
                    args.DefineEquipEvent(11, "ППР - Требуется техническое обслуживание");
                    args.DefineEquipEvent(12, "Процесс - Вне допуска");
                    args.DefineEquipEvent(13, "Конфигурация - Вне допуска");
                    args.DefineEquipEvent(14, "Электроника - Вне допуска");
                    args.DefineEquipEvent(15, "ППР - Вне допуска");
                    args.DefineEquipEvent(16, "Электроника: Отказ питания");
                    args.DefineEquipEvent(18, "Конфигурация: Счетчик - Вне допуска");
                    args.DefineEquipEvent(19, "Процесс: Недостоверный сигнал - Вне допуска");
                    args.DefineEquipEvent(20, "Процесс: Сигнал потерян - Вне допуска");
                    args.DefineEquipEvent(21, "Процесс: Пустая труба - Вне допуска");
                    args.DefineEquipEvent(22, "Электроника: Подключение Вх./Вых. - Вне допуска");
                    args.DefineEquipEvent(25, "Электроника: Информация о режиме работы");
                    break;

                // Only bits 0, 2, 4, 5 and 7 of this word are defined.
                case "НС_прибора":
                    args.DefineEquipEvent(0, "Информация");
                    args.DefineEquipEvent(2, "Требуется техническое обслуживание");
                    args.DefineEquipEvent(4, "Проверка работоспособности");
                    args.DefineEquipEvent(5, "Вне допуска");
                    args.DefineEquipEvent(7, "Отказ");
                    break;

                // These eight per-measurement status words share one bit layout, so a change here
                // applies to all of them. Bit 6 is left undefined.
                case "НС_скор.потока":
                case "НС_объемн.расхода":
                case "НС_масс.расхода":
                case "НС_скор.звука":
                case "НС_сигнал/шум":
                case "НС_усиления":
                case "НС_диагн1":
                case "НС_диагн2":
                    args.DefineEquipEvent(0, "Значение занижено и ограничено");
                    args.DefineEquipEvent(1, "Значение превышено и ограничено");
                    args.DefineEquipEvent(2, "Требуется техническое обслуживание");
                    args.DefineEquipEvent(3, "Исходное значение");
                    args.DefineEquipEvent(4, "Проверка работоспособности");
                    args.DefineEquipEvent(5, "Вне допуска");
                    args.DefineEquipEvent(7, "Отказ");
                    break;
            }
        }

        #endregion
    }
}
