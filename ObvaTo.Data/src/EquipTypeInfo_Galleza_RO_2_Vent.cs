/*
 * Declares the Ro2vent Galleza Modbus device type with the same structure as the other Galleza
 * types. Unlike them, it uses the SV scheme system, has only two temperature channels, and has no
 * flow group. Four binary status words are defined, each tied to an event group whose bit texts
 * OnGetEquipEvents supplies. The settings overrides read the version and serial number by id and
 * accept only versions beginning 76.80. The ids and names here must match those in the overrides.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data {

    /// <summary>
    /// Параметры типа прибора РВ-3 или Ро2vent
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_RO_2_Vent : EquipTypeInfoGallezaModbus {

        internal EquipTypeInfo_Galleza_RO_2_Vent (EquipTypeInfoSettings settings) : base (settings) {

            Capability = EquipTypeCapabilityEnum.Params;
            DriverFileName = "Ro2vent.dll";

            // может объединяться с другими приборами
            AllowProtocolMerge = true;

            DataBufferSize = 116;

            #region NotExistRegisters
            // The ranges are sorted ascending and do not overlap; the gaps between them stay
            // outside the table. For example, under key 4 the ranges 22–37 and 53–16389 leave 38
            // through 52 uncovered.
            Dictionary<int, Range<int>[]> notExistRegisters = new Dictionary<int, Range<int>[]>();

            notExistRegisters[3] = new Range<int>[]{
                new Range<int>(2, 4),
                new Range<int>(91, 125),
                new Range<int>(156, 410),
                new Range<int>(412, 16383),
                new Range<int>(16385, 16386),
                new Range<int>(16396, 16400),
                new Range<int>(16423, 32767),
                new Range<int>(32822, 49151),
                new Range<int>(49266, 49359),
            };
            notExistRegisters[4] = new Range<int>[]{
                new Range<int>(22, 37),
                new Range<int>(53, 16389),
                new Range<int>(16403, 32767),
                new Range<int>(32772, 32789),
                new Range<int>(33128, 49151),
            };

            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(notExistRegisters);
            #endregion


            EquipSettingParam esp;

            // The one list entry begins 76.80, which matches the two parts tested in
            // OnGetVersionGroup. The id 41774 is also the case label that stores "Version".
            esp = DefineSettings(new EquipSettingParam(41774, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            esp.values.Add("GALLEZA 76.80.00.00", "76.80.xx.xx");

            // The id 41586 must match the case label that writes "SerialNumber" into TempData.
            esp = DefineSettings(new EquipSettingParam(41586, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            SchemeSystemType = SchemeSystemTypeEnum.SV;
            var param = DefineMeasureParam(new MeasureParam("Time", 41585, CommonParamEnum.DateTime));

            MeasureSystem ps1 = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ps1);
            DefineMeasureParam(new MeasureParam(ps1, "tнар", 41573, CommonParamEnum.TemperatureOutside));
            DefineMeasureParam(new MeasureParam(ps1, "tвн", 41574, CommonParamEnum.TemperatureInside));

            MeasureChannelGroup tInPG = new MeasureChannelGroup(1, "Каналы температуры");
            DefineMeasureChannelGroup(tInPG);

            // The reused variable mc means each parameter attaches to the channel most recently
            // assigned to it.
            MeasureChannel mc = new MeasureChannel(tInPG, 1, string.Format("Канал {0}", 1), ps1, SchemeChannelTypeEnum.SO_in);
            DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(mc, "tпр", 41577, CommonParamEnum.Temperature));
            mc = new MeasureChannel(tInPG, 2, string.Format("Канал {0}", 2), ps1, SchemeChannelTypeEnum.SO_out);
            DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(mc, "tобр", 41576, CommonParamEnum.Temperature));

            // All four status words use the true flag and the Binary format.
            DefineMeasureParam(new MeasureParam(ps1, "НС_предохр", 41564, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(ps1, "НС_измер.т-ры", 41578, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(ps1, "НС_датчики", 41579, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(ps1, "НС_отклонения", 41580, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // Only "НС_предохр" uses BitNumberPlusOne. Each name must match a status word above
            // and a string in OnGetEquipEvents.
            DefineEquipEventGroup(MeasureParams["НС_предохр"], new EquipEventGroup("НС_предохр", BitNumberStyleEnum.BitNumberPlusOne));
            DefineEquipEventGroup(MeasureParams["НС_измер.т-ры"], new EquipEventGroup("НС_измер.т-ры", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НС_датчики"], new EquipEventGroup("НС_датчики", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НС_отклонения"], new EquipEventGroup("НС_отклонения", BitNumberStyleEnum.BitNumber));

        }



        protected override int OnGetVersionGroup (string version) {
            List<int> verParts = GetVersionParts(version, 2, 4);
            if (verParts != null && verParts[0] == 76 && verParts[1] == 80) {
                return 0;
            }
            return -1;
        }


        /// <summary>
        /// The result is either Ok alone or Ok combined with NoVersion.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
            EquipSettingsCheckResultEnum res = EquipSettingsCheckResultEnum.Ok;

            // проверка версии прибора
            if (OnGetVersionGroup(equipSettings.Version) == -1) {
                res |= EquipSettingsCheckResultEnum.NoVersion;
            }

            return res;
        }



        /// <summary>
        /// Only the first parsed value of each reply is kept, and replies with other ids are
        /// ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses) {
            // разбираем ответы
            foreach (ObvaTo.Data.Transport.RequestDef rd in responses) {
                ResponseData rdr = ResponseData.Parse(rd);
                switch (rd .ParamId) {
                    // Версия прибора
                    case 41774:
                        esProcessInfo.EquipSettingsInfo["Version"] = rdr.Values[0];
                        break;

                    // СЗ прибора
                    case 41586:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rdr.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Each matched block returns at once. The groups get these bits: "НС_предохр" bit 0,
        /// "НС_измер.т-ры" bits 0–4, "НС_датчики" bits 0–5, and "НС_отклонения" bits 0–4.
        /// </summary>
        internal override void OnGetEquipEvents (DefineEquipEventGroupEventArgs args) {
            if (args.EquipEventGroup.Name == "НС_предохр") {
                args.DefineEquipEvent(0, "Предохр. АВАРИЯ");
                return;
            }
            if (args.EquipEventGroup.Name == "НС_измер.т-ры") {
                args.DefineEquipEvent(0, "Сбой изм. Датчик tнар");
                args.DefineEquipEvent(1, "Сбой изм. Датчик tвнутр");
                args.DefineEquipEvent(2, "Сбой изм. Датчик tвент");
                args.DefineEquipEvent(3, "Сбой изм. Датчик tобр");
                args.DefineEquipEvent(4, "Сбой изм. Датчик tподачи");
                return;
            }
            if (args.EquipEventGroup.Name == "НС_датчики") {
                args.DefineEquipEvent(0, "Авария. Реле потока 1");
                args.DefineEquipEvent(1, "Авария. Реле потока 2");
                args.DefineEquipEvent(2, "Авария. Насос");
                args.DefineEquipEvent(3, "Авария. Открытия жалюзи");
                args.DefineEquipEvent(4, "Авария. Закрытия жалюзи");
                args.DefineEquipEvent(5, "Авария. P воды");
                return;
            }
            if (args.EquipEventGroup.Name == "НС_отклонения") {
                args.DefineEquipEvent(0, "Отклонение tвент положительное");
                args.DefineEquipEvent(1, "Отклонение tвент отрицательное");
                args.DefineEquipEvent(2, "Отклонение tобр положительное");
                args.DefineEquipEvent(3, "Отклонение tобр отрицательное");
                args.DefineEquipEvent(4, "tобр < tмин");
                return;
            }
        }

    }

}
