/*
 * Declares the Ro2 Galleza Modbus device type, built the same way as the other Galleza types. Its
 * constructor also sets the Ethernet_TFTP connection type, and it defines two accepted version
 * lines, four temperature channels, two flow channels and five binary status words, each with its
 * own event group. The overrides read the version and serial number from settings replies, sort
 * the version into group 0 or 1 by an upper bound on its last part, flag any other version, and
 * give event texts per bit. The ids and names in the constructor must stay equal to those used in
 * the overrides.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data {

    /// <summary>
    /// Параметры типа прибора Ро2
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_RO_2 : EquipTypeInfoGallezaModbus {

        internal EquipTypeInfo_Galleza_RO_2 (EquipTypeInfoSettings settings) : base (settings) {

            Capability = EquipTypeCapabilityEnum.Params;
            DriverFileName = "Ro2.dll";

            // The connection type is set before any register or parameter is defined, and it is
            // passed with the AsAlone case.
            SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);

            // может объединяться с другими приборами
            AllowProtocolMerge = true;

            DataBufferSize = 116;

            #region NotExistRegisters
            // The ranges under each key are sorted ascending and do not overlap. The ranges (110,
            // 110) and (16423, 16423) start and end on the same address. Gaps stay outside the
            // table; for example, under key 3 the ranges 3–5 and 60–63 leave 6 through 59
            // uncovered.
            Dictionary<int, Range<int>[]> notExistRegisters = new Dictionary<int, Range<int>[]>();

            notExistRegisters[3] = new Range<int>[]{
                new Range<int>(3, 5),
                new Range<int>(60, 63),
                new Range<int>(68, 69),
                new Range<int>(71, 91),
                new Range<int>(110, 110),
                new Range<int>(112, 127),
                new Range<int>(194, 199),
                new Range<int>(227, 16383),
                new Range<int>(16385, 16387),
                new Range<int>(16401, 16415),
                new Range<int>(16423, 16423),
                new Range<int>(16449, 32767),
                new Range<int>(32978, 49151),
                new Range<int>(49196, 49211),
            };
            notExistRegisters[4] = new Range<int>[]{
                new Range<int>(22, 31),
                new Range<int>(42, 65),
                new Range<int>(68, 16430),
                new Range<int>(16433, 32767),
                new Range<int>(32770, 32771),
                new Range<int>(32784, 49151),
                new Range<int>(49208, 49209),
            };

            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(notExistRegisters);
            #endregion

            EquipSettingParam esp;

            // The two list texts name the same upper bounds that OnGetVersionGroup checks for
            // groups 0 and 1. The id 41192 is also the case label that stores the reply as
            // "Version".
            esp = DefineSettings(new EquipSettingParam(41192, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            esp.values.Add("GALLEZA 76.11.01.53", "76.11.01.53 и ниже");
            esp.values.Add("GALLEZA 76.11.10.07", "76.11.10.07 и ниже");

            // The id 40824 must match the case label that copies the reply into TempData under
            // "SerialNumber".
            esp = DefineSettings(new EquipSettingParam(40824, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            SchemeSystemType = SchemeSystemTypeEnum.SO_GVS;
            var param = DefineMeasureParam(new MeasureParam("Time", 41144, CommonParamEnum.DateTime));

            MeasureSystem ps1 = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ps1);
            DefineMeasureParam(new MeasureParam(ps1, "tнар", 41170, CommonParamEnum.TemperatureOutside));
            DefineMeasureParam(new MeasureParam(ps1, "tвн", 41171, CommonParamEnum.TemperatureInside));

            MeasureChannelGroup tInPG = new MeasureChannelGroup(1, "Каналы температуры");
            DefineMeasureChannelGroup(tInPG);

            // One variable, mc, is reused for every channel. Each DefineMeasureParam attaches to
            // whichever channel mc holds at that point. If a parameter definition were moved below
            // the next assignment, it would attach to the next channel.
            MeasureChannel mc = new MeasureChannel(tInPG, 1, string.Format("Канал {0}", 1), ps1, SchemeChannelTypeEnum.SO_in);
            DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(mc, "tпр", 41172, CommonParamEnum.Temperature));
            mc = new MeasureChannel(tInPG, 2, string.Format("Канал {0}", 2), ps1, SchemeChannelTypeEnum.SO_out);
            DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(mc, "tобр", 41182, CommonParamEnum.Temperature));
	        mc = new MeasureChannel(tInPG, 3, string.Format("Канал {0}", 3), ps1, SchemeChannelTypeEnum.GVS_in);
	        DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(mc, "tГВС", 41183, CommonParamEnum.Temperature));
	        // This fourth temperature channel reuses the SO_out type of channel 2.
	        mc = new MeasureChannel(tInPG, 4, string.Format("Канал {0}", 4), ps1, SchemeChannelTypeEnum.SO_out);
	        DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(mc, "tобрТС", 41184, CommonParamEnum.Temperature));

            // This group is also created with the number 1. Flow is split across two channels:
            // channel 1 carries only SO_in with QТС, and channel 2 carries GVS_in, GVS_out and HVS
            // with QГВС_ХВ.
            MeasureChannelGroup qInPG = new MeasureChannelGroup(1, "Каналы расхода");
            DefineMeasureChannelGroup(qInPG);

            mc = new MeasureChannel(qInPG, 1, string.Format("Канал {0}", 1), ps1, SchemeChannelTypeEnum.SO_in);
            DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(mc, "QТС", 41176, CommonParamEnum.ExpenseVolume));
            mc = new MeasureChannel(qInPG, 2, string.Format("Канал {0}", 2), ps1, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS);
            DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(mc, "QГВС_ХВ", 41177, CommonParamEnum.ExpenseVolume));


            // All five status words use the true flag and the Binary format. They are read from
            // 41141 and from the run 41106–41109.
            DefineMeasureParam(new MeasureParam(ps1, "НС_предохр", 41141, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(ps1, "НС_сбои_изм", 41106, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(ps1, "НС_аварии", 41107, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(ps1, "НС_отклон", 41108, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(ps1, "НС_нешт_реж", 41109, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // Only "НС_предохр" uses BitNumberPlusOne. Each name must equal a status word defined
            // above and the matching string in OnGetEquipEvents.
            DefineEquipEventGroup(MeasureParams["НС_предохр"], new EquipEventGroup("НС_предохр", BitNumberStyleEnum.BitNumberPlusOne));
            DefineEquipEventGroup(MeasureParams["НС_сбои_изм"], new EquipEventGroup("НС_сбои_изм", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НС_аварии"], new EquipEventGroup("НС_аварии", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НС_отклон"], new EquipEventGroup("НС_отклон", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НС_нешт_реж"], new EquipEventGroup("НС_нешт_реж", BitNumberStyleEnum.BitNumber));
        }



        protected override int OnGetVersionGroup (string version) {
            List<int> verParts = GetVersionParts(version, 2, 4);
            if (verParts != null) {
                if (verParts[0] == 76 && verParts[1] == 11 && verParts[2] == 1 && verParts[3] <= 53) {
                    return 0;
                }
                if (verParts[0] == 76 && verParts[1] == 11 && verParts[2] == 10 && verParts[3] <= 7) {
                    return 1;
                }
            }

            return -1;
        }

        /// <summary>
        /// The result is either Ok alone or Ok combined with NoVersion. NoVersion is added when the
        /// stored version matches neither version group.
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
        /// Only the first parsed value of each reply is kept, and replies with ids other than the
        /// two setting ids are ignored. The version goes into the settings, where
        /// OnCheckEquipSettings reads it, and the serial number goes into TempData.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses) {
            // разбираем ответы
            foreach (ObvaTo.Data.Transport.RequestDef rd in responses) {
                ResponseData rdr = ResponseData.Parse(rd);
                switch (rd .ParamId) {
                    // Версия прибора
                    case 41192:
                        esProcessInfo.EquipSettingsInfo["Version"] = rdr.Values[0];
                        break;

                    // СЗ прибора
                    case 40824:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rdr.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Each matched block returns at once, so one call fills at most one group. "НС_предохр"
        /// gets only bit 0, "НС_сбои_изм" and "НС_аварии" get bits 0–5, "НС_отклон" gets bits 0–7,
        /// and "НС_нешт_реж" gets bits 0–3. The texts after # in the sensor-fault entries repeat
        /// the names of the temperature parameters.
        /// </summary>
        internal override void OnGetEquipEvents (DefineEquipEventGroupEventArgs args) {
            if (args.EquipEventGroup.Name == "НС_предохр") {
                args.DefineEquipEvent(0, "Предохр. АВАРИЯ");
                return;
            }
            if (args.EquipEventGroup.Name == "НС_сбои_изм") {
                args.DefineEquipEvent(0, "Сбой изм. Датчик №1 #tнар");
                args.DefineEquipEvent(1, "Сбой изм. Датчик №2 #tвн");
                args.DefineEquipEvent(2, "Сбой изм. Датчик №3 #tпр");
                args.DefineEquipEvent(3, "Сбой изм. Датчик №4 #tобр");
                args.DefineEquipEvent(4, "Сбой изм. Датчик №5 #tГВС");
                args.DefineEquipEvent(5, "Сбой изм. Датчик №6 #tобрТС");
                return;
            }
            if (args.EquipEventGroup.Name == "НС_аварии") {
                args.DefineEquipEvent(0, "Авария. Насос отопления 1");
                args.DefineEquipEvent(1, "Авария. Насос отопления 2");
                args.DefineEquipEvent(2, "Авария. Насос ГВС 1");
                args.DefineEquipEvent(3, "Авария. Насос ГВС 2");
                args.DefineEquipEvent(4, "Авария. P отопления");
                args.DefineEquipEvent(5, "Авария. P ГВС");
                return;
            }
            if (args.EquipEventGroup.Name == "НС_отклон") {
                args.DefineEquipEvent(0, "Отклонение tпр положительное");
                args.DefineEquipEvent(1, "Отклонение tпр отрицательное");
                args.DefineEquipEvent(2, "Отклонение tобр положительное");
                args.DefineEquipEvent(3, "Отклонение tобр отрицательное");
                args.DefineEquipEvent(4, "Отклонение tГВС положительное");
                args.DefineEquipEvent(5, "Отклонение tГВС отрицательное");
                args.DefineEquipEvent(6, "Отклонение ЦИРК.ГВС положительное");
                args.DefineEquipEvent(7, "Отклонение ЦИРК.ГВС отрицательное");
                return;
            }
            if (args.EquipEventGroup.Name == "НС_нешт_реж") {
                args.DefineEquipEvent(0, "Огр. tобр. ТС");
                args.DefineEquipEvent(1, "Огр. QТСmax");
                args.DefineEquipEvent(2, "Огр. QТСmin");
                args.DefineEquipEvent(3, "Рег. по tпр");
            }
        }

    }

}
