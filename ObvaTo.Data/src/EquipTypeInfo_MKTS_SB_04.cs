/*
 * Describes one heat-meter device type to the metering framework and turns its raw archive records
 * into presented values. The constructor registers capabilities, link types, setting parameters,
 * four measuring systems of three channels each, and nineteen archive tables, all keyed by numeric
 * parameter ids. The parameter names built there are the keys that OnDefineTable and
 * OnMakePresentRowEnd look up again, so a rename must be made in all three places. Settings
 * replies are parsed into EquipSettingsInfo, checked for a known version and required entries, and
 * read back for the software version. Row hooks scale raw temperatures and pressures, compute
 * power-absence time, and derive total masses and mass-weighted temperatures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе прибора
    /// </summary>
    public sealed class EquipTypeInfo_MKTS_SB_04 : EquipTypeInfo
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="settings"></param>
        internal EquipTypeInfo_MKTS_SB_04(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.MKTS)
        {
            {
                // Установка возможностей, которые поддерживает прибор
                Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

                // Типы каналов связи, которые поддерживаются
                SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV);
                // Each supported link type is one SetConnectionGroupType call, so adding or
                // dropping a link is one line here; the twenty calls in this block, ASDV included,
                // are the whole set this type registers.
                SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort);
                SetConnectionGroupType(ConnectionGroupTypeEnum.Modem);
                SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV);
                SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV);
                SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX);
                SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS);
                SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS);
                SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS);
                SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS);
                SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS);
                SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730);
                SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM);
                SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet);
                SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS);
                SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel);
                SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte);
                SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite);
                SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus);
                SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902);
            }

            {
                // Добавление параметров настройки прибора

                // Общие параметры для всех версий
                DefineSettings(new EquipSettingParam(133000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
                // Version is read-only because its value comes from the device reply with id
                // 133004, and it is the string OnGetVersionGroup tests for a supported family.
                DefineSettings(new EquipSettingParam(133004, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

                // Ids 133235 to 133238 become UnitCode1 to UnitCode4, and the next id, 133239, is
                // taken by UnitCode5 below, so the loop bound and the id base must change
                // together.
                for (int unitsIndex = 0; unitsIndex <= 3; unitsIndex++)
                {
                    // A List setting: its values map a scheme code, kept as a string, to a
                    // caption. The device reply for these ids is parsed to an integer, masked and
                    // stored in Units1 to Units4 by OnProcessEquipSettingResponses.
                    var unit156xx = DefineSettings(new EquipSettingParam(133235 + unitsIndex, EquipSettingParamPurposeEnum.All, null, $"UnitCode{unitsIndex + 1}", $"Схема учета по узлу {unitsIndex + 1}", EquipSettingParamValueTypeEnum.List));
                    // Every key below has the bit worth 8 clear and is under 128, so each listed
                    // code passes the 0b1110111 mask in OnProcessEquipSettingResponses unchanged;
                    // for example 82 is 64 + 16 + 2 and stays 82.
                    unit156xx.values.Add("0", "Отсутствует");
                    unit156xx.values.Add("1", "Расходомеры");
                    unit156xx.values.Add("82", "Тупиковая M1(h1-hx)+M3(h3-hx)");
                    unit156xx.values.Add("18", "Тупиковая M1(h1-hx)");
                    unit156xx.values.Add("83", "Закрытая M1(h1-h2)+M3(h3-hx)");
                    unit156xx.values.Add("19", "Закрытая M1(h1-h2)");
                    unit156xx.values.Add("99", "Закрытая M2(h1-h2)+M3(h3-hx)");
                    unit156xx.values.Add("35", "Закрытая M2(h1-h2)");
                    unit156xx.values.Add("116", "Открытая M1(h1-hx)-M2(h2-hx)+M3(h3-hx)");
                    unit156xx.values.Add("52", "Открытая M1(h1-hx)-M2(h2-hx)");
                    unit156xx.values.Add("117", "Источник M1*h1-M2*h2-M3*hx");
                    unit156xx.values.Add("101", "Источник M2(h1-h2)+M3(h1-hx)");
                    unit156xx.values.Add("85", "Источник M1(h1-h2)+M3(h2-hx)");
                    unit156xx.values.Add("53", "Источник M1(h1-hx)-M2(h2-hx)");
                }

                // UnitCode5 holds the software version string, not a scheme code;
                // OnGetSoftwareVersion returns it, and OnCheckEquipSettings requires it together
                // with UnitCode1 to UnitCode4.
                DefineSettings(new EquipSettingParam(133239, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
                // SystemsCount is the only setting here with purpose Equip rather than All; its
                // reply is kept as a string, and the settings check raises NoSettings when it is
                // absent.
                DefineSettings(new EquipSettingParam(133245, EquipSettingParamPurposeEnum.Equip, null, "SystemsCount", "Количество узлов учета", EquipSettingParamValueTypeEnum.String));
            }

            {
                // Схема системы и каналов

                SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

                // Значения (сырые) по направлениям потока
                var gTSIndexArray = new[] { new[] { 133009, 133011, 133013 }, new[] { 133043, 133045, 133047 }, new[] { 133077, 133079, 133081 }, new[] { 133111, 133113, 133115 } };
                // Each outer row lists the three channel ids of one system; in these per-channel
                // tables ids step by 2 across channels and by 34 between systems, e.g. system 2
                // channel 1 temperature is 133015 + 34 = 133049.
                var tTSIndexArray = new[] { new[] { 133015, 133017, 133019 }, new[] { 133049, 133051, 133053 }, new[] { 133083, 133085, 133087 }, new[] { 133117, 133119, 133121 } };

                // Значения (сырые) по каждому каналу в отдельности
                var pTSIndexArray = new[] { new[] { 133021, 133023, 133025 }, new[] { 133055, 133057, 133059 }, new[] { 133089, 133091, 133093 }, new[] { 133123, 133125, 133127 } };
                // Pressure and mass-flow ids follow the same 2 and 34 spacing: 133021 + 34 =
                // 133055 and 133031 + 34 = 133065.
                var gmTSIndexArray = new[] { new[] { 133031, 133033, 133035 }, new[] { 133065, 133067, 133069 }, new[] { 133099, 133101, 133103 }, new[] { 133133, 133135, 133137 } };

                // Массы и объемы
                var mDirectIndexArray = new[] { new[] { 133146, 133147, 133148 }, new[] { 133165, 133166, 133167 }, new[] { 133184, 133185, 133186 }, new[] { 133203, 133204, 133205 } };
                // Mass and volume ids step by 1 across channels and by 19 between systems, e.g.
                // 133149 + 19 = 133168 for the reverse mass of system 2, channel 1.
                var mBackwardIndexArray = new[] { new[] { 133149, 133150, 133151 }, new[] { 133168, 133169, 133170 }, new[] { 133187, 133188, 133189 }, new[] { 133206, 133207, 133208 } };
                // All these arrays are read as array[chSys - 1][chPhys - 1] in the loops below, so
                // each must keep exactly four rows of three ids or the loops throw
                // IndexOutOfRangeException.
                var vTSIndexArray = new[] { new[] { 133152, 133153, 133154 }, new[] { 133171, 133172, 133173 }, new[] { 133190, 133191, 133192 }, new[] { 133209, 133210, 133211 } };

                // Значения по тепловой энергии для каждой системы
                var tatmTSIndexArray = new [] { 133027, 133061, 133095, 133129 };
                // One id per system, read at index chSys - 1; these per-system ids are 34 apart,
                // matching the channel tables above.
                var patmTSIndexArray = new [] { 133029, 133063, 133097, 133131 };
                var wDeltaTSIndexArray = new [] { 133037, 133071, 133105, 133139 };
                var qDeltaTSIndexArray = new [] { 133039, 133073, 133107, 133141 };
                var qTotalTSIndexArray = new [] { 133041, 133075, 133109, 133143 };
                // Unlike the arrays just above, qTSIndexArray follows the 19-step spacing of the
                // mass block: 133145, 133164, 133183, 133202.
                var qTSIndexArray = new [] { 133145, 133164, 133183, 133202 };

                // Значения по конкретному узлу учета
                var trabqTSIndexArray = new [] { 133155, 133174, 133193, 133212 };
                // Per-system time counter ids, also 19 apart; each array must stay four elements
                // long because the system loop reads indexes 0 to 3.
                var ti1MVTSIndexArray = new [] { 133156, 133175, 133194, 133213 };
                var ti2MVTSIndexArray = new [] { 133157, 133176, 133195, 133214 };
                var ti3MVTSIndexArray = new [] { 133158, 133177, 133196, 133215 };
                var tfTSIndexArray = new [] { 133159, 133178, 133197, 133216 };
                var tminTSIndexArray = new [] { 133160, 133179, 133198, 133217 };
                var tmaxTSIndexArray = new [] { 133161, 133180, 133199, 133218 };
                var tdtTSIndexArray = new [] { 133162, 133181, 133200, 133219 };

                {
                    // Группа измеряемых каналов
                    var group = new MeasureChannelGroup();
                    // A single group is created for the whole device, and every channel of all
                    // four systems is attached to it in the inner loop.
                    DefineMeasureChannelGroup(group);

                    // Время снятия (завершения ИТП) составляющих
                    DefineMeasureParam(new MeasureParam("Time", 133007, CommonParamEnum.DateTime));

                    // Systems are numbered 1 to 4 and that number ends every parameter name, e.g.
                    // Q_3 for system 3; OnDefineTable and OnMakePresentRowEnd rebuild the same
                    // names with their own loops up to 4, so the system count is repeated there.
                    for (int chSys = 1; chSys <= 4; chSys++)
                    {
                        var system = new MeasureSystem(chSys, $"ТС {chSys}");
                        // The system must be registered before parameters are attached to it,
                        // since every MeasureParam in this loop is built with it.
                        DefineMeasureSystem(system);

                        DefineMeasureParam(new MeasureParam(system, "tхв_" + chSys, tatmTSIndexArray[chSys - 1], CommonParamEnum.TemperatureColdWater));
                        DefineMeasureParam(new MeasureParam(system, "Pхв_" + chSys, patmTSIndexArray[chSys - 1], CommonParamEnum.PressureColdWater));

                        DefineMeasureParam(new MeasureParam(system, "W_" + chSys, wDeltaTSIndexArray[chSys - 1], CommonParamGroupEnum.ThermalPowerSystem));

                        // The outside-air temperature and barometric pressure parameters take
                        // their ids from qDeltaTSIndexArray and qTotalTSIndexArray respectively,
                        // so editing either array moves these two parameters.
                        DefineMeasureParam(new MeasureParam(system, "tатм_" + chSys, qDeltaTSIndexArray[chSys - 1], CommonParamEnum.TemperatureOutside));
                        DefineMeasureParam(new MeasureParam(system, "Pатм_" + chSys, qTotalTSIndexArray[chSys - 1], CommonParamEnum.PressureBarometric));

                        DefineMeasureParam(new MeasureParam(system, "Q_" + chSys, qTSIndexArray[chSys - 1], CommonParamGroupEnum.ThermalEnergyConsumed));

                        // The five counters Tраб_Q, Tф, Tmin, Tmax and Tdt are the ones
                        // OnMakePresentRowEnd subtracts from the row length to get Tэп; Tи1 to Tи3
                        // below take no part in that sum.
                        DefineMeasureParam(new MeasureParam(system, "Tраб_Q_" + chSys, trabqTSIndexArray[chSys - 1], CommonParamGroupEnum.TimeWork));
                        DefineMeasureParam(new MeasureParam(system, "Tи1_M_V_" + chSys, ti1MVTSIndexArray[chSys - 1]));
                        DefineMeasureParam(new MeasureParam(system, "Tи2_M_V_" + chSys, ti2MVTSIndexArray[chSys - 1]));
                        DefineMeasureParam(new MeasureParam(system, "Tи3_M_V_" + chSys, ti3MVTSIndexArray[chSys - 1]));
                        DefineMeasureParam(new MeasureParam(system, "Tф_" + chSys, tfTSIndexArray[chSys - 1], CommonParamGroupEnum.TimeIdleFailure));
                        DefineMeasureParam(new MeasureParam(system, "Tmin_" + chSys, tminTSIndexArray[chSys - 1], CommonParamGroupEnum.TimeGLessGmin));
                        DefineMeasureParam(new MeasureParam(system, "Tmax_" + chSys, tmaxTSIndexArray[chSys - 1], CommonParamGroupEnum.TimeGMoreGmax));
                        DefineMeasureParam(new MeasureParam(system, "Tdt_" + chSys, tdtTSIndexArray[chSys - 1], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                        // Tэп, M_утечки and M_подмеса are created without a device id; Tэп is
                        // filled only by the calculation in OnMakePresentRowEnd, while the other
                        // two get table fields read from record positions 126 and 130.
                        DefineMeasureParam(new MeasureParam(system, "Tэп_" + chSys, CommonParamEnum.TimeExternalPowerLack));
                        DefineMeasureParam(new MeasureParam(system, "M_утечки_" + chSys, CommonParamEnum.WeightAtLeak));
                        DefineMeasureParam(new MeasureParam(system, "M_подмеса_" + chSys, CommonParamEnum.WeightConsumedRefill));

                        // The status word is a parameter in its own right; the next line looks it
                        // up by this exact name, so both strings must match.
                        DefineMeasureParam(new MeasureParam(system, "НС_" + chSys, CommonParamEnum.StatusWord));

                        // The event group takes the same name as the status parameter, and
                        // OnGetEquipEvents matches groups by the НС prefix, so all four systems
                        // receive the same seventeen bit definitions, bits 0 to 16.
                        DefineEquipEventGroup(MeasureParams["НС_" + chSys], new EquipEventGroup("НС_" + chSys, BitNumberStyleEnum.BitNumber));

                        // Channels are numbered 1 to 3 inside each system, so channel captions
                        // repeat between systems and the system number in each parameter name is
                        // what keeps the names unique.
                        for (int chPhys = 1; chPhys <= 3; chPhys++)
                        {
                            // Every channel of every system is given the same nine scheme channel
                            // types; nothing in this constructor ties a physical channel to one of
                            // them.
                            var channel = new MeasureChannel(group, chPhys, $"Канал {chPhys}", system,
                                SchemeChannelTypeEnum.SO_in,
                                SchemeChannelTypeEnum.SO_out,
                                SchemeChannelTypeEnum.SO_out_rev,
                                SchemeChannelTypeEnum.GVS_in,
                                SchemeChannelTypeEnum.GVS_out,
                                SchemeChannelTypeEnum.Refill,
                                SchemeChannelTypeEnum.HVS,
                                SchemeChannelTypeEnum.STV,
                                SchemeChannelTypeEnum.Air_outside
                            );
                            DefineMeasureChannel(channel);

                            // Names follow prefix, channel, underscore, system, e.g. G2_3.
                            // OnMakePresentRowEnd relies on that shape by taking the last three
                            // characters, such as 2_3, to find the partner fields of the same
                            // channel and system.
                            DefineMeasureParam(new MeasureParam(channel, $"G{chPhys}_{chSys}", gTSIndexArray[chSys - 1][chPhys - 1], CommonParamEnum.ExpenseVolume));
                            DefineMeasureParam(new MeasureParam(channel, $"t{chPhys}_{chSys}", tTSIndexArray[chSys - 1][chPhys - 1], CommonParamEnum.Temperature));

                            // tвз_пр and tвз_обр have no device id; OnDefineTable binds them to
                            // record fields named tпрям and tобр, and those table field names, not
                            // these parameter names, are what OnMakePresentRowEnd searches for.
                            DefineMeasureParam(new MeasureParam(channel, $"tвз_пр{chPhys}_{chSys}", CommonParamEnum.TemperatureAverage));
                            DefineMeasureParam(new MeasureParam(channel, $"tвз_обр{chPhys}_{chSys}", CommonParamEnum.TemperatureAverage));

                            DefineMeasureParam(new MeasureParam(channel, $"P{chPhys}_{chSys}", pTSIndexArray[chSys - 1][chPhys - 1], CommonParamEnum.Pressure));
                            DefineMeasureParam(new MeasureParam(channel, $"Gм{chPhys}_{chSys}", gmTSIndexArray[chSys - 1][chPhys - 1], CommonParamEnum.ExpenseWeight));

                            // Mпрям and Mобр read forward and reverse mass from the device; M
                            // below has no id and is their sum, computed per row in
                            // OnMakePresentRowEnd.
                            DefineMeasureParam(new MeasureParam(channel, $"Mпрям{chPhys}_{chSys}", mDirectIndexArray[chSys - 1][chPhys - 1], CommonParamEnum.WeightDirect));
                            DefineMeasureParam(new MeasureParam(channel, $"Mобр{chPhys}_{chSys}", mBackwardIndexArray[chSys - 1][chPhys - 1], CommonParamEnum.WeightReverse));

                            DefineMeasureParam(new MeasureParam(channel, $"M{chPhys}_{chSys}", CommonParamEnum.Weight));

                            // Volume is read per channel; in the archives it is stored in cubic
                            // meters next to the masses, with no derived counterpart.
                            DefineMeasureParam(new MeasureParam(channel, $"V{chPhys}_{chSys}", vTSIndexArray[chSys - 1][chPhys - 1], CommonParamEnum.Volume));
                        }
                    }
                }
            }

            {
                // Определение архивов

                DefineTable(new TableInfo(133220, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 3072));
                // Hourly per-system tables for systems 1 to 4; every archive table here is keyed
                // by time except the four index-keyed journals at the end, and only the three
                // summary tables 133220, 133221 and 133222 pass true as the third argument.
                DefineTable(new TableInfo(133223, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 3072));
                DefineTable(new TableInfo(133224, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 3072));
                DefineTable(new TableInfo(133225, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 3072));
                DefineTable(new TableInfo(133226, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 3072));
                // Daily tables, the summary and one per system, keep 512 rows each, against 3072
                // for hourly and 256 for monthly below.
                DefineTable(new TableInfo(133221, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 512));
                DefineTable(new TableInfo(133227, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 512));
                DefineTable(new TableInfo(133228, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 512));
                DefineTable(new TableInfo(133229, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 512));
                DefineTable(new TableInfo(133230, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 512));
                DefineTable(new TableInfo(133222, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 256));
                DefineTable(new TableInfo(133231, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 256));
                DefineTable(new TableInfo(133232, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 256));
                DefineTable(new TableInfo(133233, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 256));
                DefineTable(new TableInfo(133234, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 256));
                // The four journals are keyed by index with 32 rows each; the settings reply
                // parser has empty cases for these ids, so no setting is taken from them.
                DefineTable(new TableInfo(133240, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 32));
                DefineTable(new TableInfo(133241, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 32));
                DefineTable(new TableInfo(133242, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 32));
                DefineTable(new TableInfo(133243, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 32));
            }
        }

        /// <summary>
        /// Проверка настроек прибора
        /// </summary>
        /// <param name="equipSettings"></param>
        /// <param name="checkReason"></param>
        /// <returns></returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Starts as Ok and each failed check ORs its flag in, so one call can report NoVersion
            // and NoSettings together.
            var result = EquipSettingsCheckResultEnum.Ok;

            // OnGetVersionGroup gives -1 for a blank version and for any version containing
            // neither MKTC nor MK4A, and only -1 raises NoVersion.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            // Checks UnitCode1 to UnitCode5, where UnitCode5 is the software version entry; one
            // missing entry is enough for NoSettings, and further misses only set the same flag
            // again.
            for (int i = 1; i <= 5; i++)
            {
                if (equipSettings["UnitCode" + i] == null)
                    result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // SystemsCount is the sixth required entry; its content is not inspected, only its
            // presence.
            if (equipSettings["SystemsCount"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <summary>
        /// Обработка запросов настроек прибора и чтение настроек в объект с настройками прибора
        /// </summary>
        /// <param name="esProcessInfo"></param>
        /// <param name="responses"></param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each reply is handled on its own and keyed only by its request's ParamId, so a
            // repeated id overwrites the earlier value and an id without a case changes nothing.
            foreach (var request in responses)
            {
                // Every case below uses only Values[0] of the parsed reply, so extra values in a
                // response are ignored.
                var response = ResponseData.Parse(request);
                var paramId = request.ParamId;

                switch (paramId)
                {
                    // Версия прибора
                    case 133004:
                        // The raw version string is stored as it came; OnCheckEquipSettings later
                        // passes the version to OnGetVersionGroup for the family test.
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;

                    // Заводской номер
                    case 133000:
                        // The serial number goes to TempData rather than the main settings
                        // entries, so OnCheckEquipSettings never checks it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;

                    // Схема узла учета 1
                    case 133235:
                        // Int32.Parse throws FormatException on a non-numeric reply. The mask
                        // 0b1110111, which is 119, keeps bits 0 to 2 and 4 to 6, clearing the bit
                        // worth 8 and everything from 128 up: 90 becomes 82 and 210 becomes 82,
                        // while a listed code such as 117 passes unchanged.
                        esProcessInfo.EquipSettingsInfo.Units1 = Int32.Parse(response.Values[0]) & 0b1110111; // Старшая цифра удаляется (особенность прибора)
                        break;

                    // Схема узла учета 2
                    case 133236:
                        // Same parse and mask as unit 1; the four scheme cases differ only in the
                        // target property, ids 133235 to 133238 mapping in order to Units1 to
                        // Units4.
                        esProcessInfo.EquipSettingsInfo.Units2 = Int32.Parse(response.Values[0]) & 0b1110111; // Старшая цифра удаляется (особенность прибора)
                        break;

                    // Схема узла учета 3
                    case 133237:
                        esProcessInfo.EquipSettingsInfo.Units3 = Int32.Parse(response.Values[0]) & 0b1110111; // Старшая цифра удаляется (особенность прибора)
                        break;

                    // Схема узла учета 4
                    case 133238:
                        esProcessInfo.EquipSettingsInfo.Units4 = Int32.Parse(response.Values[0]) & 0b1110111; // Старшая цифра удаляется (особенность прибора)
                        break;

                    // Версия программного обеспечения
                    case 133239:
                        // Stored under UnitCode5 as the raw string; OnGetSoftwareVersion reads the
                        // same key back, and the settings check requires it.
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = response.Values[0];
                        break;

                    // Количество узлов учета
                    case 133245:
                        // Kept as a string and not parsed, so no range or count check happens on
                        // this value here.
                        esProcessInfo.EquipSettingsInfo["SystemsCount"] = response.Values[0];
                        break;

                    // Адреса архивов
                    case 133240: break;
                    // These ids, like any id with no case at all, leave the settings untouched.
                    case 133241: break;
                    case 133242: break;
                    case 133243: break;
                    case 133244: break;
                }
            }
        }

        /// <summary>
        /// Получить строковое представление версии программного обеспечения
        /// </summary>
        /// <param name="equipSettingsInfo"></param>
        /// <returns></returns>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Returns the UnitCode5 entry, which the settings parser fills from the reply with id
            // 133239.
            return equipSettingsInfo["UnitCode5"];
        }

        /// <summary>
        /// Получить группу версии прибора.
        /// </summary>
        /// <param name="version"></param>
        /// <returns>0 - группа определена, -1 - версия не поддерживается.</returns>
        protected override int OnGetVersionGroup(string version)
        {
            // A version that StringHelper reports as null or whitespace gives -1 here, ahead of
            // the Contains calls, which would throw on a null string.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            // String.Contains is ordinal and case-sensitive, so a lower-case marker is not
            // accepted; either marker anywhere in the string is enough, and both families share
            // group 0.
            if (version.Contains("MKTC") || version.Contains("MK4A"))
                return 0;

            return -1;
        }

        /// <summary>
        /// Определяет поля архива
        /// </summary>
        /// <param name="args"></param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Dispatches on the table id set in the constructor; every defined table id has a case
            // below, and an unknown id adds no fields.
            switch (args.Table.ParamId)
            {
                /***********************************************************************************/
                /*************************************** Мгновенные ********************************/
                /***********************************************************************************/

                // Мгновенные параметры
                case 133220:
                    // In each RealDeviceDataType the third argument grows by the second from field
                    // to field, floats at 54, 58 up to 90, UInt32 at 94 up to 122, UInt16 at 134
                    // up to 158, consistent with size and byte position in the device record; Time
                    // takes four bytes at 18.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 4, 18)));

                    // The summary table carries all four systems in one row, every field name
                    // suffixed with its system number.
                    for (int chSys = 1; chSys <= 4; chSys++)
                    {
                        // Each counter appears twice from the same bytes: once through
                        // DefineMakeTotal tied to its measure parameter, and once as a plain
                        // _приб_ field with no parameter attached.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_" + chSys], "Q_" + chSys, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 54)));
                        args.Fields.Add(new TableFieldInfo("Q_приб_" + chSys, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 54)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mпрям1_" + chSys], "Mпрям1_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 58)));
                        args.Fields.Add(new TableFieldInfo("Mпрям1_приб_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 58)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mпрям2_" + chSys], "Mпрям2_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 62)));
                        args.Fields.Add(new TableFieldInfo("Mпрям2_приб_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 62)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mпрям3_" + chSys], "Mпрям3_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 66)));
                        args.Fields.Add(new TableFieldInfo("Mпрям3_приб_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 66)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mобр1_" + chSys], "Mобр1_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 70)));
                        args.Fields.Add(new TableFieldInfo("Mобр1_приб_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 70)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mобр2_" + chSys], "Mобр2_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 74)));
                        args.Fields.Add(new TableFieldInfo("Mобр2_приб_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 74)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mобр3_" + chSys], "Mобр3_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 78)));
                        args.Fields.Add(new TableFieldInfo("Mобр3_приб_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 78)));

                        // M1 to M3 have no device bytes (None); their values come from
                        // OnMakePresentRowEnd as Mпрям plus Mобр of the same channel and system.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1_" + chSys], "M1_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2_" + chSys], "M2_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3_" + chSys], "M3_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));

                        // Volumes are float values like the masses, stored in cubic meters, and
                        // keep the same paired layout of parameter field and _приб_ copy.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1_" + chSys], "V1_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 82)));
                        args.Fields.Add(new TableFieldInfo("V1_приб_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 82)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2_" + chSys], "V2_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 86)));
                        args.Fields.Add(new TableFieldInfo("V2_приб_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 86)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3_" + chSys], "V3_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 90)));
                        args.Fields.Add(new TableFieldInfo("V3_приб_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 90)));

                        // Time counters are UInt32 seconds, unlike the float masses and volumes;
                        // Tраб_Q, Tф, Tmin, Tmax and Tdt among them feed the Tэп calculation.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_Q_" + chSys], "Tраб_Q_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 94)));
                        args.Fields.Add(new TableFieldInfo("Tраб_Q_приб_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 94)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tи1_M_V_" + chSys], "Tи1_M_V_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 98)));
                        args.Fields.Add(new TableFieldInfo("Tи1_M_V_приб_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 98)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tи2_M_V_" + chSys], "Tи2_M_V_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 102)));
                        args.Fields.Add(new TableFieldInfo("Tи2_M_V_приб_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 102)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tи3_M_V_" + chSys], "Tи3_M_V_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 106)));
                        args.Fields.Add(new TableFieldInfo("Tи3_M_V_приб_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 106)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tф_" + chSys], "Tф_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 110)));
                        args.Fields.Add(new TableFieldInfo("Tф_приб_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 110)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin_" + chSys], "Tmin_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 114)));
                        args.Fields.Add(new TableFieldInfo("Tmin_приб_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 114)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax_" + chSys], "Tmax_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 118)));
                        args.Fields.Add(new TableFieldInfo("Tmax_приб_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 118)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt_" + chSys], "Tdt_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 122)));
                        args.Fields.Add(new TableFieldInfo("Tdt_приб_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 122)));

                        // Tэп has no device bytes and is computed per row in OnMakePresentRowEnd
                        // from the row length and the counters above.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп_" + chSys], "Tэп_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));

                        // Leak and refill masses are read as floats at positions 126 and 130,
                        // paired with _приб_ copies like the other counters.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M_утечки_" + chSys], "M_утечки_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 126)));
                        args.Fields.Add(new TableFieldInfo("M_утечки_приб_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 126)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M_подмеса_" + chSys], "M_подмеса_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 130)));
                        args.Fields.Add(new TableFieldInfo("M_подмеса_приб_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 130)));

                        // The table field is named tпрям while its parameter is tвз_пр;
                        // OnMakePresentRowEnd finds it by the tпрям prefix. The raw UInt16 is
                        // scaled in OnMakePresentRowBegin as raw / 100 - 100.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр1_" + chSys], "tпрям1_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 134)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр2_" + chSys], "tпрям2_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 136)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр3_" + chSys], "tпрям3_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 138)));

                        // tобр fields are likewise found by their tобр prefix when the weighted
                        // channel temperature is computed.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр1_" + chSys], "tобр1_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 140)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр2_" + chSys], "tобр2_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 142)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр3_" + chSys], "tобр3_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 144)));

                        // t1 to t3 have no device bytes; each becomes the mass-weighted mean of
                        // tпрям and tобр of its channel and system in OnMakePresentRowEnd.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t1_" + chSys], "t1_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t2_" + chSys], "t2_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t3_" + chSys], "t3_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));

                        // Raw UInt16 pressures are divided by 1000 in OnMakePresentRowBegin, and a
                        // raw 65535 becomes null there.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P1_" + chSys], "P1_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 146)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P2_" + chSys], "P2_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 148)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P3_" + chSys], "P3_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 150)));
                        // tхв, tатм, Pхв and Pатм pass through the same temperature and pressure
                        // scaling as the channel values, since OnMakePresentRowBegin chooses the
                        // rule by unit group, not by name.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tхв_" + chSys], "tхв_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 152)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв_" + chSys], "Pхв_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 154)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tатм_" + chSys], "tатм_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 156)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pатм_" + chSys], "Pатм_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 158)));
                    }
                    break;

                /***********************************************************************************/
                /*************************************** Часовые ***********************************/
                /***********************************************************************************/

                case 133223: case 133224: case 133225: case 133226: // Часовые ТС1-4
                    {
                        // chSys starts at 0 but each of the four case ids sets it, so the lookups
                        // below always use 1 to 4.
                        int chSys = 0;
                        switch (args.Table.ParamId)
                        {
                            case 133223: chSys = 1; break;
                            case 133224: chSys = 2; break;
                            case 133225: chSys = 3; break;
                            case 133226: chSys = 4; break;
                        }

                        // From here the fields match one system of the summary hourly table with
                        // the same positions, so a layout change must be made in both places.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 4, 18)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_" + chSys], "Q_" + chSys, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 54)));
                        args.Fields.Add(new TableFieldInfo("Q_приб_" + chSys, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 54)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mпрям1_" + chSys], "Mпрям1_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 58)));
                        args.Fields.Add(new TableFieldInfo("Mпрям1_приб_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 58)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mпрям2_" + chSys], "Mпрям2_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 62)));
                        args.Fields.Add(new TableFieldInfo("Mпрям2_приб_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 62)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mпрям3_" + chSys], "Mпрям3_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 66)));
                        args.Fields.Add(new TableFieldInfo("Mпрям3_приб_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 66)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mобр1_" + chSys], "Mобр1_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 70)));
                        args.Fields.Add(new TableFieldInfo("Mобр1_приб_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 70)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mобр2_" + chSys], "Mобр2_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 74)));
                        args.Fields.Add(new TableFieldInfo("Mобр2_приб_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 74)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mобр3_" + chSys], "Mобр3_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 78)));
                        args.Fields.Add(new TableFieldInfo("Mобр3_приб_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 78)));

                        // As in the summary table, these derived masses have no device bytes and
                        // are filled in OnMakePresentRowEnd.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1_" + chSys], "M1_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2_" + chSys], "M2_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3_" + chSys], "M3_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1_" + chSys], "V1_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 82)));
                        args.Fields.Add(new TableFieldInfo("V1_приб_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 82)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2_" + chSys], "V2_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 86)));
                        args.Fields.Add(new TableFieldInfo("V2_приб_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 86)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3_" + chSys], "V3_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 90)));
                        args.Fields.Add(new TableFieldInfo("V3_приб_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 90)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_Q_" + chSys], "Tраб_Q_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 94)));
                        args.Fields.Add(new TableFieldInfo("Tраб_Q_приб_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 94)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tи1_M_V_" + chSys], "Tи1_M_V_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 98)));
                        args.Fields.Add(new TableFieldInfo("Tи1_M_V_приб_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 98)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tи2_M_V_" + chSys], "Tи2_M_V_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 102)));
                        args.Fields.Add(new TableFieldInfo("Tи2_M_V_приб_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 102)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tи3_M_V_" + chSys], "Tи3_M_V_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 106)));
                        args.Fields.Add(new TableFieldInfo("Tи3_M_V_приб_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 106)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tф_" + chSys], "Tф_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 110)));
                        args.Fields.Add(new TableFieldInfo("Tф_приб_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 110)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin_" + chSys], "Tmin_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 114)));
                        args.Fields.Add(new TableFieldInfo("Tmin_приб_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 114)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax_" + chSys], "Tmax_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 118)));
                        args.Fields.Add(new TableFieldInfo("Tmax_приб_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 118)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt_" + chSys], "Tdt_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 122)));
                        args.Fields.Add(new TableFieldInfo("Tdt_приб_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 122)));

                        // Tэп is again left for OnMakePresentRowEnd, which maps this table id to
                        // its single system.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп_" + chSys], "Tэп_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M_утечки_" + chSys], "M_утечки_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 126)));
                        args.Fields.Add(new TableFieldInfo("M_утечки_приб_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 126)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M_подмеса_" + chSys], "M_подмеса_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 130)));
                        args.Fields.Add(new TableFieldInfo("M_подмеса_приб_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 130)));

                        // The tпрям and tобр names here are the ones OnMakePresentRowEnd matches
                        // by prefix and three-character suffix.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр1_" + chSys], "tпрям1_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 134)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр2_" + chSys], "tпрям2_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 136)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр3_" + chSys], "tпрям3_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 138)));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр1_" + chSys], "tобр1_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 140)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр2_" + chSys], "tобр2_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 142)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр3_" + chSys], "tобр3_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 144)));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["t1_" + chSys], "t1_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t2_" + chSys], "t2_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t3_" + chSys], "t3_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["P1_" + chSys], "P1_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 146)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P2_" + chSys], "P2_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 148)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P3_" + chSys], "P3_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 150)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tхв_" + chSys], "tхв_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 152)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв_" + chSys], "Pхв_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 154)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tатм_" + chSys], "tатм_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 156)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pатм_" + chSys], "Pатм_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 158)));
                    }
                    break;

                /***********************************************************************************/
                /********************************* Суточные и месячные *****************************/
                /***********************************************************************************/

                case 133221: // Суточные
                case 133222: // Месячные
                    // Daily and monthly summaries share one layout; Time comes first at position
                    // 18 as in the hourly tables.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 4, 18)));

                    // All four systems again share one row, suffixed by system number.
                    for (int chSys = 1; chSys <= 4; chSys++)
                    {
                        // Here the counters use DefineMakeDelta instead of DefineMakeTotal, and no
                        // _приб_ copies are added; the maximum passed matches the raw type,
                        // float.MaxValue for float values and UInt32.MaxValue for UInt32 ones.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_" + chSys], "Q_" + chSys, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 54)), (TableIntegratorMaxValue)float.MaxValue);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mпрям1_" + chSys], "Mпрям1_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 58)), (TableIntegratorMaxValue)float.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mпрям2_" + chSys], "Mпрям2_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 62)), (TableIntegratorMaxValue)float.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mпрям3_" + chSys], "Mпрям3_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 66)), (TableIntegratorMaxValue)float.MaxValue);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mобр1_" + chSys], "Mобр1_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 70)), (TableIntegratorMaxValue)float.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mобр2_" + chSys], "Mобр2_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 74)), (TableIntegratorMaxValue)float.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mобр3_" + chSys], "Mобр3_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 78)), (TableIntegratorMaxValue)float.MaxValue);

                        // M1 to M3 stay DefineMakeTotal with no device bytes even in these tables;
                        // OnMakePresentRowEnd fills them.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1_" + chSys], "M1_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2_" + chSys], "M2_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3_" + chSys], "M3_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1_" + chSys], "V1_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 82)), (TableIntegratorMaxValue)float.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2_" + chSys], "V2_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 86)), (TableIntegratorMaxValue)float.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3_" + chSys], "V3_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 90)), (TableIntegratorMaxValue)float.MaxValue);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_Q_" + chSys], "Tраб_Q_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 94)), (TableIntegratorMaxValue)UInt32.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tи1_M_V_" + chSys], "Tи1_M_V_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 98)), (TableIntegratorMaxValue)UInt32.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tи2_M_V_" + chSys], "Tи2_M_V_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 102)), (TableIntegratorMaxValue)UInt32.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tи3_M_V_" + chSys], "Tи3_M_V_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 106)), (TableIntegratorMaxValue)UInt32.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tф_" + chSys], "Tф_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 110)), (TableIntegratorMaxValue)UInt32.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin_" + chSys], "Tmin_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 114)), (TableIntegratorMaxValue)UInt32.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax_" + chSys], "Tmax_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 118)), (TableIntegratorMaxValue)UInt32.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt_" + chSys], "Tdt_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 122)), (TableIntegratorMaxValue)UInt32.MaxValue);

                        // Tэп likewise stays DefineMakeTotal without bytes and is computed per
                        // row.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп_" + chSys], "Tэп_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_утечки_" + chSys], "M_утечки_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 126)), (TableIntegratorMaxValue)float.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_подмеса_" + chSys], "M_подмеса_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 130)), (TableIntegratorMaxValue)float.MaxValue);

                        // Temperatures and pressures remain plain fields, not deltas, and get the
                        // scaling of OnMakePresentRowBegin.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр1_" + chSys], "tпрям1_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 134)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр2_" + chSys], "tпрям2_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 136)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр3_" + chSys], "tпрям3_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 138)));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр1_" + chSys], "tобр1_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 140)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр2_" + chSys], "tобр2_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 142)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр3_" + chSys], "tобр3_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 144)));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["t1_" + chSys], "t1_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t2_" + chSys], "t2_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t3_" + chSys], "t3_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["P1_" + chSys], "P1_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 146)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P2_" + chSys], "P2_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 148)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P3_" + chSys], "P3_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 150)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tхв_" + chSys], "tхв_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 152)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв_" + chSys], "Pхв_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 154)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tатм_" + chSys], "tатм_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 156)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pатм_" + chSys], "Pатм_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 158)));
                    }
                    break;

                /***********************************************************************************/
                /**************************** Суточные и месячные по ТС ****************************/
                /***********************************************************************************/

                case 133227: case 133228: case 133229: case 133230: // Суточные ТС1-4
                case 133231: case 133232: case 133233: case 133234: // Месячные ТС1-4
                    {
                        // Daily and monthly ids of one system map to the same chSys, e.g. 133228
                        // and 133232 both give 2; 0 never survives because every outer case id is
                        // listed.
                        int chSys = 0;
                        switch (args.Table.ParamId)
                        {
                            case 133227:
                            case 133231:
                                chSys = 1; break;
                            case 133228:
                            case 133232:
                                chSys = 2; break;
                            case 133229:
                            case 133233:
                                chSys = 3; break;
                            case 133230:
                            case 133234:
                                chSys = 4; break;
                        }

                        // The layout equals one system of the daily and monthly summary, with the
                        // same positions and the same delta bounds.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 4, 18)));

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_" + chSys], "Q_" + chSys, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 54)), (TableIntegratorMaxValue)float.MaxValue);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mпрям1_" + chSys], "Mпрям1_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 58)), (TableIntegratorMaxValue)float.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mпрям2_" + chSys], "Mпрям2_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 62)), (TableIntegratorMaxValue)float.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mпрям3_" + chSys], "Mпрям3_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 66)), (TableIntegratorMaxValue)float.MaxValue);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mобр1_" + chSys], "Mобр1_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 70)), (TableIntegratorMaxValue)float.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mобр2_" + chSys], "Mобр2_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 74)), (TableIntegratorMaxValue)float.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mобр3_" + chSys], "Mобр3_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 78)), (TableIntegratorMaxValue)float.MaxValue);

                        // Derived masses are totals here too, filled in OnMakePresentRowEnd rather
                        // than read from the record.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1_" + chSys], "M1_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2_" + chSys], "M2_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3_" + chSys], "M3_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1_" + chSys], "V1_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 82)), (TableIntegratorMaxValue)float.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2_" + chSys], "V2_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 86)), (TableIntegratorMaxValue)float.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3_" + chSys], "V3_" + chSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 90)), (TableIntegratorMaxValue)float.MaxValue);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_Q_" + chSys], "Tраб_Q_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 94)), (TableIntegratorMaxValue)UInt32.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tи1_M_V_" + chSys], "Tи1_M_V_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 98)), (TableIntegratorMaxValue)UInt32.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tи2_M_V_" + chSys], "Tи2_M_V_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 102)), (TableIntegratorMaxValue)UInt32.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tи3_M_V_" + chSys], "Tи3_M_V_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 106)), (TableIntegratorMaxValue)UInt32.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tф_" + chSys], "Tф_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 110)), (TableIntegratorMaxValue)UInt32.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin_" + chSys], "Tmin_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 114)), (TableIntegratorMaxValue)UInt32.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax_" + chSys], "Tmax_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 118)), (TableIntegratorMaxValue)UInt32.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt_" + chSys], "Tdt_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 122)), (TableIntegratorMaxValue)UInt32.MaxValue);

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп_" + chSys], "Tэп_" + chSys, MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));

                        // Leak and refill masses use the float bound like the other float
                        // counters.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_утечки_" + chSys], "M_утечки_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 126)), (TableIntegratorMaxValue)float.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_подмеса_" + chSys], "M_подмеса_" + chSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 130)), (TableIntegratorMaxValue)float.MaxValue);

                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр1_" + chSys], "tпрям1_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 134)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр2_" + chSys], "tпрям2_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 136)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр3_" + chSys], "tпрям3_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 138)));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр1_" + chSys], "tобр1_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 140)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр2_" + chSys], "tобр2_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 142)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр3_" + chSys], "tобр3_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 144)));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["t1_" + chSys], "t1_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t2_" + chSys], "t2_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t3_" + chSys], "t3_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["P1_" + chSys], "P1_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 146)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P2_" + chSys], "P2_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 148)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P3_" + chSys], "P3_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 150)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tхв_" + chSys], "tхв_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 152)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв_" + chSys], "Pхв_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 154)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tатм_" + chSys], "tатм_" + chSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 156)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pатм_" + chSys], "Pатм_" + chSys, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 158)));
                    }
                    break;

                /***********************************************************************************/
                /************************** Журнал событий и параметров ****************************/
                /***********************************************************************************/

                case 133240: // Журнал событий
                case 133241: // Журнал ошибок
                case 133242: // Журнал настроек
                case 133243: // Счетчик включений
                    // Journal fields use a RealDeviceDataType with no arguments, unlike the
                    // record-based archives, and the same five columns serve all four journals.
                    args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("ИндПарамСост", TableFieldDataType.Int32, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("ОшПарамСост", TableFieldDataType.Int32, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("Счет", TableFieldDataType.Int32, new RealDeviceDataType()));
                    break;

                default:
                    break;
            }
        }

        public override bool ValidateBusAddress(int busAddress)
        {
            // Every int is at most Int32.MaxValue, so only negative addresses fail and 0 is
            // accepted.
            return busAddress >= 0 && busAddress <= Int32.MaxValue;
        }

        /// <summary>
        /// Rescales each field that has both a device data type and a StoreNatural setting,
        /// choosing the rule by the field's unit group; all other fields are left for
        /// OnMakePresentRowEnd or kept as read.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // Rows without a table are left as they are.
            if (args.Table != null)
            {
                // Перебор параметров, которые нужно перевести
                foreach (var f in args.Fields.Where(f => f.Value.Field.DataTypeRealDevice != null && f.Value.Field.StoreNatural != null).Select(f => f.Value))
                {
                    // Example: raw 17000 becomes 17000 / 100 - 100 = 70 degrees; raw 0 gives -100.
                    if (f.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Temperature)
                    {
                        // The (double) cast unboxes, so the stored value must be a boxed double;
                        // 65535, the largest two-byte raw value, or anything above it, is turned
                        // into null.
                        if (f.Value != null && (double)f.Value < 65535) // Заглушка
                        {
                            // Перевод температур
                            f.Value = (double)f.Value / 100d - 100d;
                        }
                        else
                        {
                            f.Value = null;
                        }
                    }

                    // A field in neither the temperature nor the pressure group keeps its value
                    // unchanged.
                    if (f.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                    {
                        // Example: raw 1250 becomes 1.25; 65535 and above become null exactly as
                        // for temperatures.
                        if (f.Value != null && (double)f.Value < 65535) // Заглушка
                        {
                            // Перевод давлений
                            f.Value = (double)f.Value / 1_000d;
                        }
                        else
                        {
                            f.Value = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works in two passes: first the Tэп time per system, then every derived field without
        /// device bytes, reading the temperatures and masses already present in the row.
        /// </summary>
        internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
        {
            // Summary tables carry all four systems and loop over them; per-system tables map
            // their id to one system.
            switch (args.Table.ParamId)
            {
                // Расчет времени отсутствия питания
                case 133220: // Мгновенные параметры
                case 133221: // Суточные
                case 133222: // Месячные
                    {
                        for (int chSys = 1; chSys <= 4; chSys++)
                        {
                            // Tэп is null when the row has no duration or any of the five counters
                            // is missing; otherwise it is the row length in seconds minus those
                            // counters.
                            if (args.RowTimeSpan == TimeSpan.Zero || args.Fields["Tраб_Q_" + chSys].Value == null || args.Fields["Tф_" + chSys].Value == null || args.Fields["Tmin_" + chSys].Value == null || args.Fields["Tmax_" + chSys].Value == null || args.Fields["Tdt_" + chSys].Value == null)
                            {
                                args.Fields["Tэп_" + chSys].Value = null;
                            }
                            else
                            {
                                args.Fields["Tэп_" + chSys].Value = (args.RowTimeSpan.TotalSeconds - Convert.ToDouble(args.Fields["Tраб_Q_" + chSys].Value) - Convert.ToDouble(args.Fields["Tф_" + chSys].Value) - Convert.ToDouble(args.Fields["Tmin_" + chSys].Value) - Convert.ToDouble(args.Fields["Tmax_" + chSys].Value) - Convert.ToDouble(args.Fields["Tdt_" + chSys].Value));
                            }
                        }
                    }
                    break;

                // Расчет времени отсутствия питания
                case 133223: case 133224: case 133225: case 133226: // Часовые ТС1-4
                case 133227: case 133228: case 133229: case 133230: // Суточные ТС1-4
                case 133231: case 133232: case 133233: case 133234: // Месячные ТС1-4
                    {
                        // Hourly, daily and monthly ids of one system map to the same chSys:
                        // 133224, 133228 and 133232 all give 2.
                        int chSys = 0;
                        switch (args.Table.ParamId)
                        {
                            case 133223:
                            case 133227:
                            case 133231:
                                chSys = 1; break;
                            case 133224:
                            case 133228:
                            case 133232:
                                chSys = 2; break;
                            case 133225:
                            case 133229:
                            case 133233:
                                chSys = 3; break;
                            case 133226:
                            case 133230:
                            case 133234:
                                chSys = 4; break;
                        }

                        // Same rule as in the summary case, applied to the single system of this
                        // table.
                        if (args.RowTimeSpan == TimeSpan.Zero || args.Fields["Tраб_Q_" + chSys].Value == null || args.Fields["Tф_" + chSys].Value == null || args.Fields["Tmin_" + chSys].Value == null || args.Fields["Tmax_" + chSys].Value == null || args.Fields["Tdt_" + chSys].Value == null)
                        {
                            args.Fields["Tэп_" + chSys].Value = null;
                        }
                        else
                        {
                            args.Fields["Tэп_" + chSys].Value = (args.RowTimeSpan.TotalSeconds - Convert.ToDouble(args.Fields["Tраб_Q_" + chSys].Value) - Convert.ToDouble(args.Fields["Tф_" + chSys].Value) - Convert.ToDouble(args.Fields["Tmin_" + chSys].Value) - Convert.ToDouble(args.Fields["Tmax_" + chSys].Value) - Convert.ToDouble(args.Fields["Tdt_" + chSys].Value));
                        }
                    }
                    break;
            }

            // Derived fields are filled only for rows that belong to a table.
            if (args.Table != null)
            {
                // Picks fields with neither a device data type nor StoreNatural and whose name
                // does not end in TotalFieldPostfix, for example M1_2 or t1_2.
                var notNaturals = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value);
                // Each derived field is handled alone; a field outside the weight and temperature
                // groups falls through both branches unchanged.
                foreach (var n in notNaturals)
                {
                    // Окончание имени поля ВЭПа
                    var chSysPostfix = n.Field.Name.Substring(n.Field.Name.Length - 3);

                    // The last three characters, e.g. 1_2 from M1_2, pick the partners tпрям1_2,
                    // tобр1_2, Mпрям1_2 and Mобр1_2; the _приб_ copies end in б_2 and never match.
                    // This holds only while channel and system numbers are single digits.
                    var tпрям = args.Fields.Values.Where(c => c.Field.Name.StartsWith("tпрям")).FirstOrDefault(c => c.Field.Name.EndsWith(chSysPostfix));
                    var tобр = args.Fields.Values.Where(c => c.Field.Name.StartsWith("tобр")).FirstOrDefault(c => c.Field.Name.EndsWith(chSysPostfix));
                    var mпрям = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Mпрям")).FirstOrDefault(c => c.Field.Name.EndsWith(chSysPostfix));
                    var mобр = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Mобр")).FirstOrDefault(c => c.Field.Name.EndsWith(chSysPostfix));

                    // For a weight field the two partner masses are summed, a missing one being
                    // skipped rather than counted; both missing gives null. Example: 12.5 forward
                    // and 3.5 reverse give 16.
                    if (n.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
                    {
                        if (mпрям.Value == null && mобр.Value == null)
                            n.Value = null;
                        else if (mпрям.Value == null)
                            n.Value = mобр.Value;
                        else if (mобр.Value == null)
                            n.Value = mпрям.Value;
                        else
                            n.Value = (double)mпрям.Value + (double)mобр.Value;
                    }
                    else if (n.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Temperature)
                    {
                        // A temperature with only one partner present takes that partner's value
                        // directly, with no weighting.
                        if (tпрям.Value == null && tобр.Value == null)
                            n.Value = null;
                        else if (tпрям.Value == null)
                            n.Value = tобр.Value;
                        else if (tобр.Value == null)
                            n.Value = tпрям.Value;
                        else
                        {
                            // A missing mass counts as zero, but only for weighting the two
                            // temperatures.
                            var mпрямv = mпрям.Value != null ? (double)mпрям.Value : 0;
                            var mобрv = mобр.Value != null ? (double)mобр.Value : 0;
                            var tпрямv = (double)tпрям.Value;
                            var tобрv = (double)tобр.Value;

                            // A zero mass sum, including opposite masses such as 5 and -5, falls
                            // back to the plain mean to avoid dividing by zero: 70 and 50 give 60.
                            // Otherwise, with masses 10 and 30, (10 × 70 + 30 × 50) / 40 = 55.
                            if (mпрямv == 0 && mобрv == 0 || mпрямv + mобрv == 0)
                                n.Value = (tпрямv + tобрv) / 2.0;
                            else
                                n.Value = (mпрямv * tпрямv + mобрv * tобрv) / (mпрямv + mобрv);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Defines bit meanings for each event group whose name starts with НС, which the
        /// constructor creates once per system as НС_1 to НС_4; other groups get no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Seventeen bits, 0 to 16, each named after the measured value it reports; a bit
                // not listed here has no event.
                args.DefineEquipEvent(0, "Gv1 Ошибка");
                args.DefineEquipEvent(1, "Gv2 Ошибка");
                args.DefineEquipEvent(2, "Gv3 Ошибка");
                args.DefineEquipEvent(3, "t1 Ошибка");
                args.DefineEquipEvent(4, "t2 Ошибка");
                args.DefineEquipEvent(5, "t3 Ошибка");
                args.DefineEquipEvent(6, "P1 Ошибка");
                args.DefineEquipEvent(7, "P2 Ошибка");
                args.DefineEquipEvent(8, "P3 Ошибка");
                args.DefineEquipEvent(9, "tхв Ошибка");
                args.DefineEquipEvent(10, "Pхв Ошибка");
                args.DefineEquipEvent(11, "Gm1 Ошибка");
                args.DefineEquipEvent(12, "Gm2 Ошибка");
                args.DefineEquipEvent(13, "Gm3 Ошибка");
                args.DefineEquipEvent(14, "W Ошибка");
                args.DefineEquipEvent(15, "ta Ошибка");
                args.DefineEquipEvent(16, "Pa Ошибка");
            }
        }
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Every table, hourly, daily, monthly or journal, reports row times as the end of the
            // interval.
            return TableRowTimeTypeEnum.EndOfInterval;
        }
    }
}
