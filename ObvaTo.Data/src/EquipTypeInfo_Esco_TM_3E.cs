/*
 * Describes one metering device type to the surrounding framework: what it can read, how it
 * connects, its settings, its measured parameters and its three time-keyed archives. The
 * constructor fills shared registries (MeasureParams, MeasureSystems, channels, settings, tables)
 * with two systems "ТВ1"/"ТВ2" of two channels each. The overrides are callbacks the base class
 * runs later and read those registries back by name or number. Settings responses fill Version,
 * ExtendedVersion and SerialNumber, and the settings check depends on the first two. OnDefineTable
 * builds the archive columns and OnGetEquipEvents maps status bits, so parameter and group names
 * must stay identical to the constructor's.
 */
using System.Linq;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_Esco_TM_3E : EquipTypeInfo
    {
        /// <summary>
        /// Everything is registered here, so the later overrides must only run after construction;
        /// reordering the definitions below can break lookups such as MeasureParams[...] that
        /// depend on earlier registrations.
        /// </summary>
        internal EquipTypeInfo_Esco_TM_3E(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Custom)
        {
            // The flags are combined, so the type supports both parameter reading and archive
            // reading.
            Capability = EquipTypeCapabilityEnum.Params |
                         EquipTypeCapabilityEnum.Archives;
            DefaultBusAddress = 0x00;

            // все физические настраиваемые интерфейсы
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            // Every connection group gets ConnectionTypeCaseEnum.All; adding or dropping a group
            // here changes which connection kinds can be chosen for this type.
            SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);

            // The values list offers "96" as the only version; OnGetVersionGroup accepts a version
            // string only when it contains "96", and OnProcessEquipSettingResponses stores the
            // device reply under the same "Version" key.
            DefineSettings(
                new EquipSettingParam(276039, EquipSettingParamPurposeEnum.All, null
                , "Version", "Версия прибора"
                , EquipSettingParamValueTypeEnum.List
            )).values
              .Add("96", "ТМ-3Э")
              ;

            // No value type is passed here, unlike the neighbouring settings, so the constructor's
            // own default applies; the response handler writes this value into TempData rather
            // than the settings indexer.
            DefineSettings(
                new EquipSettingParam(276033, EquipSettingParamPurposeEnum.All, null
                , "SerialNumber", "Заводской номер прибора"
            ));

            // OnCheckEquipSettings reports NoVersion while this value is null, so reading it from
            // the device is required for a passing check.
            DefineSettings(
                new EquipSettingParam(276034, EquipSettingParamPurposeEnum.All, null
                , "ExtendedVersion", "Версия статистики"
                , EquipSettingParamValueTypeEnum.String
            ));

            // The returned parameter is kept so its list values and default can be set after
            // registration.
            EquipSettingParam settingParam_UnitCode1 = DefineSettings(
                new EquipSettingParam(0x0000, EquipSettingParamPurposeEnum.None, null
                , "UnitCode1", "Алгоритм чтения архивов"
                , EquipSettingParamValueTypeEnum.List
            ));
            settingParam_UnitCode1.values.Add("1", "запрос записи 256 байт");
            settingParam_UnitCode1.values.Add("4", "найти запись по дате и времени");
            // With no other choice made, the "4" entry is selected, which is one of the two keys
            // added just above.
            settingParam_UnitCode1.DefaultValue = "4";

            SchemeSystemType = SchemeSystemTypeEnum.SO |
                               SchemeSystemTypeEnum.GVS |
                               SchemeSystemTypeEnum.HVS |
                               SchemeSystemTypeEnum.Refill |
                               SchemeSystemTypeEnum.SV |
                               SchemeSystemTypeEnum.STV;

            // Only Time carries a request id here; the other shared parameters are filled from
            // archive columns defined in OnDefineTable.
            DefineMeasureParam(new MeasureParam("Time", 276038, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("tхв", CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam("Pхв", CommonParamEnum.PressureColdWater));
            DefineMeasureParam(new MeasureParam("tнар", CommonParamEnum.TemperatureOutside));
            // SetIsNoDefault is applied only to this shared parameter; it is still used as a delta
            // column in every archive.
            DefineMeasureParam(new MeasureParam("Tвкл", CommonParamGroupEnum.TimeWork).SetIsNoDefault());

            // параметры с GVS и уже пересчитанные в по группам с учетом версии
            int[] idsParam_QOWKWKISys = {
                276010,
                276021
            };

            // Rows are indexed by system and columns by channel; for example system 2, channel 1
            // reads [1, 0], which gives 276016 for GM1_2.
            int[,] idsParam_ExpenseOfWaterChannelSys = {
                { 276005, 276006 },
                { 276016, 276017 }
            };

            int[,] idsParam_ExpenseOfHeatChannelSys = {
                { 276000, 276001 },
                { 276011, 276012 }
            };

            int[,] idsParam_TemperatureOfChannelSys = {
                { 276002, 276003 },
                { 276013, 276014 }
            };

            int[,] idsParam_PressureOfChannelSys = {
                { 276007, 276008 },
                { 276018, 276019 }
            };

            // A single channel group is shared by all four channels of both systems.
            MeasureChannelGroup mcgChannel = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcgChannel);

            // Two systems, numbered 1 and 2, each yield parameters suffixed "_1" or "_2";
            // OnDefineTable and OnGetEquipEvents repeat the same 1..2 loops and name patterns.
            for (int iSys = 1; iSys <= 2; ++iSys)
            {
                MeasureSystem system = new MeasureSystem(iSys, $"ТВ{iSys}");
                DefineMeasureSystem(system);

                // For iSys = 1 the status word is read with id 276010 and for iSys = 2 with
                // 276021, via idsParam_QOWKWKISys[iSys - 1].
                DefineMeasureParam(new MeasureParam(system, $"Ошибки_{iSys}",
                  idsParam_QOWKWKISys[iSys - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                // The lookup works only because the parameter was defined on the previous line;
                // the group name "Ошибки_N" is parsed back to N in OnGetEquipEvents.
                DefineEquipEventGroup(MeasureParams[$"Ошибки_{iSys}"], new EquipEventGroup($"Ошибки_{iSys}"));

                DefineMeasureParam(new MeasureParam(system, $"Q_{iSys}",
                  CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(system, $"Tн_{iSys}",
                  CommonParamGroupEnum.TimeWork));
                DefineMeasureParam(new MeasureParam(system, $"TGmin_{iSys}",
                  CommonParamGroupEnum.TimeGLessGmin));
                DefineMeasureParam(new MeasureParam(system, $"TGmax_{iSys}",
                  CommonParamGroupEnum.TimeGMoreGmax));
                DefineMeasureParam(new MeasureParam(system, $"Tdtmin_{iSys}",
                  CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                DefineMeasureParam(new MeasureParam(system, $"Tтн_{iSys}",
                  CommonParamGroupEnum.TimeIdle));
                DefineMeasureParam(new MeasureParam(system, $"M3_{iSys}", CommonParamEnum.Weight));

                // The switch below covers only channel numbers 1 and 2, matching the loop bounds,
                // so mchannel is set before DefineMeasureChannel.
                MeasureChannel mchannel = null;
                for (int iChn = 1; iChn <= 2; ++iChn)
                {
                    switch (iChn)
                    {
                        case 1:
                            // Channel 1 takes the supply-side scheme roles (SO_in, GVS_in) plus
                            // the shared Refill, HVS and STV roles.
                            mchannel = new MeasureChannel(mcgChannel, iChn, $"Канал {iChn}", system,
                              SchemeChannelTypeEnum.SO_in,
                              SchemeChannelTypeEnum.GVS_in,
                              SchemeChannelTypeEnum.Refill,
                              SchemeChannelTypeEnum.HVS,
                              SchemeChannelTypeEnum.STV);
                            break;

                        case 2:
                            // Channel 2 takes the return-side roles, including the reverse
                            // SO_out_rev, plus the same shared roles.
                            mchannel = new MeasureChannel(mcgChannel, iChn, $"Канал {iChn}", system,
                              SchemeChannelTypeEnum.SO_out,
                              SchemeChannelTypeEnum.GVS_out,
                              SchemeChannelTypeEnum.SO_out_rev,
                              SchemeChannelTypeEnum.Refill,
                              SchemeChannelTypeEnum.HVS,
                              SchemeChannelTypeEnum.STV);
                            break;
                    }

                    // The channel must be registered before its parameters are created against it.
                    DefineMeasureChannel(mchannel);

                    // Flow, temperature and pressure parameters get request ids from the arrays
                    // above, while the mass and volume totals get none and come only from archive
                    // columns.
                    DefineMeasureParam(new MeasureParam(mchannel, $"GM{iChn}_{iSys}",
                      idsParam_ExpenseOfWaterChannelSys[iSys - 1, iChn - 1], CommonParamEnum.ExpenseWeight));
                    DefineMeasureParam(new MeasureParam(mchannel, $"GV{iChn}_{iSys}",
                      idsParam_ExpenseOfHeatChannelSys[iSys - 1, iChn - 1], CommonParamEnum.ExpenseVolume));
                    DefineMeasureParam(new MeasureParam(mchannel, $"M{iChn}_{iSys}",
                      CommonParamEnum.Weight));
                    DefineMeasureParam(new MeasureParam(mchannel, $"V{iChn}_{iSys}",
                      CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(mchannel, $"t{iChn}_{iSys}",
                      idsParam_TemperatureOfChannelSys[iSys - 1, iChn - 1], CommonParamEnum.Temperature));
                    DefineMeasureParam(new MeasureParam(mchannel, $"P{iChn}_{iSys}",
                      idsParam_PressureOfChannelSys[iSys - 1, iChn - 1], CommonParamEnum.Pressure));
                }
            }

            // These three ids are the ones OnDefineTable switches on; a new archive here also
            // needs a matching case there, or it gets no fields.
            DefineTable(new TableInfo(276035, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 0x5E0, 0x00));
            DefineTable(new TableInfo(276036, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 0x200, 0x00));
            DefineTable(new TableInfo(276037, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 0x1E, 0x00));
        }

        /// <summary>
        /// Returns StartNextInterval whatever table is passed, so each of the three archives uses
        /// the same row time convention.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        /// <summary>
        /// Both checks OR the same NoVersion flag, so the result is either Ok or NoVersion, not a
        /// combination of distinct faults.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            // проверяем модификацию и версию кода
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            // A missing ExtendedVersion fails the check even when Version itself is accepted.
            if (equipSettings["ExtendedVersion"] == null)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            return result;
        }

        /// <summary>
        /// Example: "96" or any string containing "96" gives group 0x00; null, whitespace or a
        /// string such as "95" gives -1, which OnCheckEquipSettings treats as no version.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            return
              !StringHelper.IsNullOrWhiteSpace(version) && version.Contains("96") ? 0x00 :
              -1;
        }

        /// <summary>
        /// Обработка значений настроек, полученных запросами
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo,
          System.Collections.Generic.List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            // Each response is parsed before its ParamId is known, and only the first parsed value
            // is used for the ids handled below; responses with other ids are parsed and ignored.
            ResponseData responseData;

            foreach (var req in responses)
            {
                responseData = ResponseData.Parse(req);
                switch (req.ParamId)
                {
                    case 276033:
                        // The serial number goes to TempData, whereas the version values go
                        // through the settings indexer that OnCheckEquipSettings reads.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 276034:
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = responseData.Values[0];
                        break;
                    case 276039:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                }

            }
        }

        /// <summary>
        /// The hour, day and month archives share one identical column layout; any other table id
        /// falls through and receives no fields.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Часовой архив
            // Суточный архив
            // Месячный архив

            switch (args.Table.ParamId)
            {
                case 276035:
                case 276036:
                case 276037:
                    // The Time column comes first; every later column looks up a parameter by the
                    // exact name given in the constructor, Cyrillic letters included.
                    args.Fields.Add(new TableFieldInfo("Time", typeof(System.DateTime)));

                    // общие параметры после суммированя не нужны, просто приводим к единицам измерения
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tнар"], "tнар", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

                    // Accumulating counters go through DefineMakeDelta instead of Fields.Add, each
                    // with a maxValue option: 1_000_000 for hour counters, 100_000 for heat and
                    // 100_000_000 for mass and volume.
                    args.DefineMakeDelta(
                      new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double),
                      maxValue: TableIntegratorMaxValue.ZeroValue_1_000_000);

                    // The per-system columns are added in a fixed order: heat, channel masses, M3,
                    // channel volumes, temperatures, pressures, time counters, then the status
                    // word.
                    for (int iSys = 1; iSys <= 2; ++iSys)
                    {
                        args.DefineMakeDelta(
                          new TableFieldInfo(MeasureParams[$"Q_{iSys}"], $"Q_{iSys}", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double),
                          maxValue: TableIntegratorMaxValue.ZeroValue_100_000);
                        // The loop adds M1_N then M2_N, both in tons with the same max value.
                        for (int iChn = 1; iChn <= 2; ++iChn)
                            args.DefineMakeDelta(
                              new TableFieldInfo(MeasureParams[$"M{iChn}_{iSys}"], $"M{iChn}_{iSys}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double),
                              maxValue: TableIntegratorMaxValue.ZeroValue_100_000_000);
                        args.DefineMakeDelta(
                          new TableFieldInfo(MeasureParams[$"M3_{iSys}"], $"M3_{iSys}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double),
                          maxValue: TableIntegratorMaxValue.ZeroValue_100_000_000);
                        for (int iChn = 1; iChn <= 2; ++iChn)
                            args.DefineMakeDelta(
                              new TableFieldInfo(MeasureParams[$"V{iChn}_{iSys}"], $"V{iChn}_{iSys}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double),
                              maxValue: TableIntegratorMaxValue.ZeroValue_100_000_000);
                        // Temperatures and pressures are instantaneous values and are added as
                        // plain fields, without delta processing.
                        for (int iChn = 1; iChn <= 2; ++iChn)
                            args.Fields.Add(new TableFieldInfo(MeasureParams[$"t{iChn}_{iSys}"], $"t{iChn}_{iSys}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        for (int iChn = 1; iChn <= 2; ++iChn)
                            args.Fields.Add(new TableFieldInfo(MeasureParams[$"P{iChn}_{iSys}"], $"P{iChn}_{iSys}", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));

                        args.DefineMakeDelta(
                          new TableFieldInfo(MeasureParams[$"Tн_{iSys}"], $"Tн_{iSys}", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double),
                          maxValue: TableIntegratorMaxValue.ZeroValue_1_000_000);
                        args.DefineMakeDelta(
                          new TableFieldInfo(MeasureParams[$"TGmin_{iSys}"], $"TGmin_{iSys}", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double),
                          maxValue: TableIntegratorMaxValue.ZeroValue_1_000_000);
                        args.DefineMakeDelta(
                          new TableFieldInfo(MeasureParams[$"TGmax_{iSys}"], $"TGmax_{iSys}", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double),
                          maxValue: TableIntegratorMaxValue.ZeroValue_1_000_000);
                        args.DefineMakeDelta(
                          new TableFieldInfo(MeasureParams[$"Tdtmin_{iSys}"], $"Tdtmin_{iSys}", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double),
                          maxValue: TableIntegratorMaxValue.ZeroValue_1_000_000);
                        args.DefineMakeDelta(
                          new TableFieldInfo(MeasureParams[$"Tтн_{iSys}"], $"Tтн_{iSys}", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double),
                          maxValue: TableIntegratorMaxValue.ZeroValue_1_000_000);

                        // The status word is added through DefineEventPair so its bits can be
                        // turned into events described by OnGetEquipEvents.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams[$"Ошибки_{iSys}"], $"Ошибки_{iSys}", TableFieldDataType.Int32));
                    }
                    break;
            }
        }

        // описание событий
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Only groups created by the constructor under "Ошибки_N" names get events here; other
            // group names leave args unchanged.
            if (args.EquipEventGroup.Name.Contains("Ошибки_"))
            {
                // The prefix "Ошибки_" is seven characters, so removing them from "Ошибки_2"
                // leaves "2" and sysNumber becomes 2.
                int sysNumber = int.Parse(args.EquipEventGroup.Name.Remove(0, 7));
                // First requires the system to exist; the name suffix and system number match
                // because both come from the same iSys in the constructor.
                MeasureSystem system = this.MeasureSystems.First(it => it.Number == sysNumber);
                // Channel number 1 is taken as the supply channel and number 2 as the return
                // channel; the G1 events below point to the first, the G2 events to the second.
                MeasureChannel gvsChannel = system.Channels.First(it => it.Number == 0x01);
                MeasureChannel soChannel = system.Channels.First(it => it.Number == 0x02);

                // The first argument is the bit position in the status word, so bit 0x00 set means
                // the channel 1 flow is below its minimum.
                args.DefineEquipEvent(0x00, "G1 < G1min")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, gvsChannel);

                args.DefineEquipEvent(0x01, "G2 < G2min")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, soChannel);

                args.DefineEquipEvent(0x02, "G1 > G1max")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, gvsChannel);

                args.DefineEquipEvent(0x03, "G2 > G2max")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, soChannel);

                // This bit refers to the temperature difference between both channels, so both are
                // passed.
                args.DefineEquipEvent(0x04, "dt1-2 не в допуске")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, gvsChannel, soChannel);

                // No channel is attached to this bit, unlike the channel 1 to channel 2 difference
                // above.
                args.DefineEquipEvent(0x05, "dt2-3 не в допуске")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);

                // A general system failure, not tied to any channel, is reported for bit 0x07.
                args.DefineEquipEvent(0x07, "Техническая неисправность")
                    .DefineMeaning(CommonEventTypeEnum.Failure_System);
            }
        }
    }
}
