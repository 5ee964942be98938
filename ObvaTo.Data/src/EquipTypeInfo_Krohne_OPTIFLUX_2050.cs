/*
 * Describes the Krohne OPTIFLUX 2050 flow meter, version "IFC050", as a Modbus device that reads
 * parameters only. The constructor defines device-read settings, the version and serial number,
 * along with the byte order and counter unit lists. It also registers one measuring system with a
 * single channel holding flows and two counters, plus two status words, one for the sensor and one
 * for the device. Each status word has its own event group, and OnGetEquipEvents picks the bit
 * texts by group name. Setting responses fill in the version and serial number, and the settings
 * check accepts only the version "IFC050".
 */
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_Krohne_OPTIFLUX_2050 : EquipTypeInfo_Krohne_Base
    {
        internal EquipTypeInfo_Krohne_OPTIFLUX_2050(EquipTypeInfoSettings settings)
            : base(settings)
        {
            #region Настройки

            // Id 182000 is matched in OnProcessEquipSettingResponses and stored as the Version
            // setting.
            DefineSettings(new EquipSettingParam(182000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(182007, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            {
                // Id 0 and not handled in the response switch. The value comes from the list,
                // where "0" is mixed word order and "1" is most-significant first, and the default
                // is "1".
                EquipSettingParam param = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "ByteOrder", "Порядок байтов", EquipSettingParamValueTypeEnum.List));
                param.values.Add("0", "Смешанный, от младшего к старшему, байты в словах от старшего к младшему");
                param.values.Add("1", "От старшего к младшему");
                param.DefaultValue = "1";
            }

            {
                // The keys are the fixed strings "5" and "34". The default comes from the
                // MeterCubic unit's Type cast to int, so it matches a list key only if that value
                // is 5.
                EquipSettingParam param = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Размерность счетчиков", EquipSettingParamValueTypeEnum.List));
                param.values.Add(5.ToString(), MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Name);
                param.values.Add(34.ToString(), MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.KiloGram].Name);
                param.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
            }

            #endregion

            #region Проекты систем

            // Includes Refill in addition to hot water, cold water and STV.
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            // The only measure system; the operating time is attached to it.
            var msIS = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(msIS);

            #endregion

            #region Каналы измерений

            //Системные параметры
            DefineMeasureParam(new MeasureParam(msIS, "Tраб", 182022, CommonParamGroupEnum.TimeWork));

            //Состояние сенсора
            DefineMeasureParam(new MeasureParam("НС_сенсора", 182025, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The group is named after its parameter. OnGetEquipEvents tells this group apart from
            // "НС_прибора" by prefix, and neither name starts with the other.
            DefineEquipEventGroup(MeasureParams["НС_сенсора"], new EquipEventGroup("НС_сенсора", BitNumberStyleEnum.BitNumber));

            //Состояние прибора
            DefineMeasureParam(new MeasureParam("НС_прибора", 182026, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НС_прибора"], new EquipEventGroup("НС_прибора", BitNumberStyleEnum.BitNumber));

            //Группа каналов
            var mcgMain = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcgMain);

            // The channel is created with no measure system and can be placed in any of five
            // scheme roles.
            var mc1 = new MeasureChannel(mcgMain, 1, string.Format("Канал {0}", 1), null, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(mc1);

            // Volume and mass flow of the single channel, read from ids 182020 and 182021.
            DefineMeasureParam(new MeasureParam(mc1, "Q", 182020, CommonParamEnum.ExpenseVolume));
            DefineMeasureParam(new MeasureParam(mc1, "G", 182021, CommonParamEnum.ExpenseWeight));
            // Each counter may stand for volume or mass, either direct or reverse. Счет_1 lists
            // direct volume first, while Счет_2 lists reverse volume first.
            DefineMeasureParam(new MeasureParam(mc1, "Счет_1", 182023, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume, CommonParamEnum.VolumeReverse, CommonParamEnum.Weight, CommonParamEnum.WeightDirect, CommonParamEnum.WeightReverse));
            DefineMeasureParam(new MeasureParam(mc1, "Счет_2", 182024, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume, CommonParamEnum.VolumeDirect, CommonParamEnum.Weight, CommonParamEnum.WeightDirect, CommonParamEnum.WeightReverse));

            #endregion
        }

        #region Version

        /// <summary>
        /// Exact comparison, so only "IFC050" gives group 0. Null, blank or any other text gives
        /// -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            if (version == "IFC050")
                return 0;

            return -1;
        }

        #endregion

        #region Settings Method

        /// <summary>
        /// Only the version is checked; checkReason is ignored.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            var version = OnGetVersionGroup(equipSettings.Version);
            if (version == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            return result;
        }

        /// <summary>
        /// The first parsed value of 182000 becomes the Version setting, and that of 182007 goes to
        /// TempData["SerialNumber"]. Other ids are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var responseDef in responses)
            {
                var response = ResponseData.Parse(responseDef);
                switch (responseDef.ParamId)
                {
                    case 182000:
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;
                    case 182007:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;
                }
            }
        }

        #endregion

        #region Equip Events

        /// <summary>
        /// Sensor bits 4 to 7 and selected device bits get texts. Only bit 7 of the sensor group
        /// and bits 1 and 31 of the device group map to Failure_Equip.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС_сенсора"))
            {
                args.DefineEquipEvent(4, "Идет проверка");
                args.DefineEquipEvent(5, "Неточное измерение");
                args.DefineEquipEvent(6, "Ошибка применения");
                args.DefineEquipEvent(7, "Ошибка устройства").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
            }
            else if (args.EquipEventGroup.Name.StartsWith("НС_прибора"))
            {
                args.DefineEquipEvent(1, "Нарушение диапазона АЦП").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(4, "Температура обмотки возбуждения вне диапазона");
                args.DefineEquipEvent(12, "Пустая труба - Информация");
                args.DefineEquipEvent(14, "Труба не заполнена");
                args.DefineEquipEvent(15, "Пустая труба - Вне допуска");
                args.DefineEquipEvent(18, "Пустая труба - Отказ");
                args.DefineEquipEvent(20, "Обратное направление потока");
                args.DefineEquipEvent(25, "Выход значения расхода за диапазон");
                args.DefineEquipEvent(29, "Неточные измерения");
                args.DefineEquipEvent(30, "Ошибка применения");
                args.DefineEquipEvent(31, "Ошибка в электронике датчика").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
            }
        }

        #endregion
    }
}
