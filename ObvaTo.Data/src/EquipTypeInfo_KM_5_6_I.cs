/*
 * Defines one Modbus meter type: the constructor registers its settings, one time parameter, three
 * systems of three channels each with their measurement parameters, and nineteen archive and event
 * tables, all keyed by parameter ids. The overrides then answer the base type's hooks. They store
 * the version and serial number from setting responses and accept a version only if it contains
 * "KM5I". They name the status word bits and build each table's field list by looking up parameter
 * names made in the constructor. They also reset delta integrators at a contract period boundary
 * and check bus addresses. The constructor must have registered every name that OnDefineTable
 * looks up in MeasureParams.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ObvaTo.Data.Transport;


namespace ObvaTo.Data
{
    /// <summary>
    /// Sealed device description that fills the layout of the EquipTypeInfoModbus base with this
    /// meter's ids, names and table layouts, and supplies its own version, event and table rules.
    /// </summary>
    public sealed class EquipTypeInfo_KM_5_6_I : EquipTypeInfoModbus
    {
        /// <summary>
        /// Builds the whole static model in a fixed order: settings, parameters, channels, then
        /// tables. Later steps look up objects by key from earlier steps (MeasureParams by name,
        /// Tables by id), so the order of the sections cannot be swapped.
        /// </summary>
        internal EquipTypeInfo_KM_5_6_I(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Capability is a flag set, so the device advertises both current parameters and
            // archives at once.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            //Измерительные параметры
            //  Константы прибора
            DefineSettings(new EquipSettingParam(153000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // Id 153001 pairs with the "SerialNumber" case in OnProcessEquipSettingResponses. It
            // uses the shorter constructor and is not marked read-only.
            DefineSettings(new EquipSettingParam(153001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // A flag combination of every scheme system type this device can be wired into. The
            // channel type list further down draws from the same kinds.
            SchemeSystemType = SchemeSystemTypeEnum.SO
                                | SchemeSystemTypeEnum.GVS
                                | SchemeSystemTypeEnum.HVS
                                | SchemeSystemTypeEnum.Refill
                                | SchemeSystemTypeEnum.SV
                                | SchemeSystemTypeEnum.STV;


            // Per-system parameter ids, indexed by system number minus one: for example system 2
            // uses param_Q[1] = 153078.
            int[] param_tprib = { 153062, 153063, 153064 };
            int[] param_Q = { 153077, 153078, 153079 };
            int[] param_RT = { 153080, 153081, 153082 };
            int[] param_HC = { 153005, 153006, 153007 };
            // Jagged tables indexed [system-1][channel-1] for channels 1 and 2 only. For example,
            // system 2, channel 1 gives params_t[1][0] = 153024 and channel 2 gives 153027.
            int[][] params_t = new int[][] { new int[] {153023, 153026}, new int[] { 153024, 153027 }, new int[] { 153025, 153028 } };
            // Channel 3 has its own one-dimensional arrays, indexed by system only, because it
            // gets only a temperature and a pressure and no mass or volume. For example, system 3
            // reads params_t_c[2] = 153055.
            int[] params_t_c = new int[] { 153053, 153054, 153055 };
            int[][] params_P = new int[][] { new int[] { 153017, 153020 }, new int[] { 153018, 153021 }, new int[] { 153019, 153022 } };
            int[] params_P_c = new int[] { 153056, 153057, 153058 };
            int[][] params_M = new int[][] { new int[] { 153065, 153068 }, new int[] { 153066, 153069 }, new int[] { 153067, 153070 } };
            int[][] params_V = new int[][] { new int[] { 153071, 153074 }, new int[] { 153072, 153075 }, new int[] { 153073, 153076 } };

            // The only parameter not tied to a system or channel; it carries the device clock
            // under the Time name.
            DefineMeasureParam(new MeasureParam(MeasureParamNameEnum.Time.ToString(), 153002, new CommonParamEnum[] { CommonParamEnum.DateTime }));

            // A single channel group is shared by all nine channels created below, so channel
            // numbers 1 to 3 repeat in it once per system.
            MeasureChannelGroup mcg = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(mcg);

            // Systems are numbered 1 to 3. That number is both the suffix of every parameter name
            // (for example "Q_2") and, minus one, the index into the id arrays above.
            for (int iTS = 1; iTS <= 3; iTS++)
            {
                MeasureSystem ms = new MeasureSystem(iTS, String.Format("ТС {0}", iTS));
                this.DefineMeasureSystem(ms);

                // Parameters defined on the system object: device temperature, heat Q, running
                // time and status word, named with the system suffix, such as "tприб_1".
                DefineMeasureParam(new MeasureParam(ms, "tприб_" + iTS, param_tprib[iTS - 1], new CommonParamEnum[] {CommonParamEnum.TemperatureInside}));
                DefineMeasureParam(new MeasureParam(ms, "Q_" + iTS, param_Q[iTS - 1], new CommonParamGroupEnum[] { CommonParamGroupEnum.ThermalEnergyConsumed }));
                DefineMeasureParam(new MeasureParam(ms, "Tр_" + iTS, param_RT[iTS - 1], new CommonParamGroupEnum[] { CommonParamGroupEnum.TimeWork }));
                // The status word parameter is declared with the HexStringLowAtLeft format and the
                // StatusWord common role. Its name "НС_n" is what the next line and
                // OnGetEquipEvents rely on.
                DefineMeasureParam(new MeasureParam(ms, "НС_" + iTS, param_HC[iTS - 1], true, StatusWordFormatEnum.HexStringLowAtLeft, new CommonParamEnum[] { CommonParamEnum.StatusWord }));

                // Looks the status parameter up by the name just registered, so it has to follow
                // the DefineMeasureParam above. The new event group shares the name "НС_n", which
                // OnGetEquipEvents later matches by its "НС" prefix.
                this.DefineEquipEventGroup(this.MeasureParams["НС_" + iTS], new EquipEventGroup("НС_" + iTS, BitNumberStyleEnum.BitNumber));

                // Three channels per system. Each one is allowed the same list of scheme channel
                // types, so any channel can be mapped to any of these roles.
                for (int iChan = 1; iChan <= 3; iChan++)
                {
                    MeasureChannel mc = new MeasureChannel(mcg, iChan, String.Format("Канал {0}", iChan), ms,
                                                            new SchemeChannelTypeEnum[]
                                                            {
                                                                SchemeChannelTypeEnum.SO_in,
                                                                SchemeChannelTypeEnum.SO_out,
                                                                SchemeChannelTypeEnum.GVS_in,
                                                                SchemeChannelTypeEnum.GVS_out,
                                                                SchemeChannelTypeEnum.HVS,
                                                                SchemeChannelTypeEnum.STV,
                                                                SchemeChannelTypeEnum.Refill});
                    // The channel must be registered before parameters are attached to it in the
                    // branches below.
                    DefineMeasureChannel(mc);

                    // Channels 1 and 2 get temperature, pressure, mass and volume. Names follow
                    // "X{channel}_{system}"; for example, system 3, channel 2 gives "M2_3" with id
                    // params_M[2][1] = 153070.
                    if (iChan <= 2)
                    {
                        DefineMeasureParam(new MeasureParam(mc, string.Format("t{0}_{1}", iChan, iTS), params_t[iTS - 1][iChan - 1], new CommonParamEnum[] {CommonParamEnum.Temperature}));
                        DefineMeasureParam(new MeasureParam(mc, string.Format("P{0}_{1}", iChan, iTS), params_P[iTS - 1][iChan - 1], new CommonParamEnum[] { CommonParamEnum.Pressure }));
                        DefineMeasureParam(new MeasureParam(mc, string.Format("M{0}_{1}", iChan, iTS), params_M[iTS - 1][iChan - 1], new CommonParamEnum[] { CommonParamEnum.Weight }));
                        DefineMeasureParam(new MeasureParam(mc, string.Format("V{0}_{1}", iChan, iTS), params_V[iTS - 1][iChan - 1], new CommonParamEnum[] { CommonParamEnum.Volume }));
                    }

                    // Channel 3 gets only "t3_n" and "P3_n", with cold-water roles. No "M3_n" or
                    // "V3_n" is ever defined, which is why OnDefineTable asks only for M1, M2, V1
                    // and V2.
                    if (iChan == 3)
                    {
                        DefineMeasureParam(new MeasureParam(mc, string.Format("t{0}_{1}", iChan, iTS), params_t_c[iTS - 1], new CommonParamEnum[] {CommonParamEnum.TemperatureColdWater}));
                        DefineMeasureParam(new MeasureParam(mc, string.Format("P{0}_{1}", iChan, iTS), params_P_c[iTS - 1], new CommonParamEnum[] { CommonParamEnum.PressureColdWater }));
                    }
                }
            }

            //Определяем таблицы
            DefineTable(new TableInfo(153089, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1024, 0), null, null);
            // The first three tables (153089 to 153091) are hourly, one per system, and have no
            // source table. Their ids map to systems 1 to 3 in the same order as OnDefineTable's
            // switch.
            DefineTable(new TableInfo(153090, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1024, 0), null, null);
            DefineTable(new TableInfo(153091, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1024, 0), null, null);
            // Daily tables pass an hourly table of the same system as their second argument.
            // Because this.Tables is read here, the hourly definition above must already have run.
            DefineTable(new TableInfo(153092, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 384, 0), this.Tables[153089], null);
            DefineTable(new TableInfo(153093, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 384, 0), this.Tables[153090], null);
            DefineTable(new TableInfo(153094, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 384, 0), this.Tables[153091], null);
            // Monthly tables also reference the hourly table of their system, not the daily one.
            DefineTable(new TableInfo(153095, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 64, 0), this.Tables[153089], null);
            DefineTable(new TableInfo(153096, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 64, 0), this.Tables[153090], null);
            DefineTable(new TableInfo(153097, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 64, 0), this.Tables[153091], null);
            // Yearly per-system tables, defined with no source table.
            DefineTable(new TableInfo(153098, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Year, 32, 0), null, null);
            DefineTable(new TableInfo(153099, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Year, 32, 0), null, null);
            DefineTable(new TableInfo(153100, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Year, 32, 0), null, null);
            // Tables 153101 to 153104 set the third argument to true. OnDefineTable gives these
            // one combined field list that covers all three systems. Their daily and monthly
            // tables reference 153101.
            DefineTable(new TableInfo(153101, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1024, 0), null, null);
            DefineTable(new TableInfo(153102, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 384, 0), this.Tables[153101], null);
            DefineTable(new TableInfo(153103, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 64, 0), this.Tables[153101], null);
            DefineTable(new TableInfo(153104, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Year, 32, 0), null, null);
            // Three index-keyed tables with no archive type. OnDefineTable gives them the event
            // journal field layout.
            DefineTable(new TableInfo(153105, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 4096, 8), null, null);
            DefineTable(new TableInfo(153106, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 4096, 8), null, null);
            DefineTable(new TableInfo(153107, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 4096, 8), null, null);
        }

        /// <summary>
        /// Обрабатывает ответы на запросы настроек прибора
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Walks every response in the list. An id that is neither 153000 nor 153001 is parsed
            // but then ignored.
            foreach (var response in responses)
            {
                // Parsing happens before the switch, so it also runs for responses whose ids are
                // then ignored.
                ResponseData rd = ResponseData.Parse(response);

                // The ids here must match the ones passed to DefineSettings in the constructor.
                switch (response.ParamId)
                {
                    case 153000:
                        // Only the first parsed value is used. The version goes into the settings
                        // info itself, where OnCheckEquipSettings later reads it as
                        // equipSettings.Version.
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        break;

                    case 153001:
                        // The serial number goes into TempData instead of the settings indexer
                        // that the version uses.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Starts from Ok and ORs in flags, so more checks could combine their results. As it
        /// stands, the only check turns an unrecognised version into Ok with NoVersion added.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // Uses the same rule as OnGetVersionGroup: a missing version or one without "KM5I"
            // gives -1 and adds the NoVersion flag.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            return result;
        }

        /// <summary>
        /// Maps a version string to a group number: 0 is the only recognised group, and -1 means
        /// unknown.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            // Null, empty or whitespace-only versions are rejected before Contains is reached, so
            // Contains never runs on null.
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            // String.Contains is an ordinal, case-sensitive substring test, so "KM5I" may sit
            // anywhere in the string but "km5i" gives -1.
            if (version.Contains("KM5I"))
            {
                return 0;
            }
            return -1;
        }

        #region EquipEvent

        /// <summary>
        /// Запрашивает определение событий оборудования для группы событий equipEventGroup.
        /// (См. DefineEquipEvents и DefineEquipEventGroup)
        /// </summary>
        /// <param name="args">параметры для запроса определения событий - активная группа событий и номера битов</param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Only groups named with the "НС" prefix get events. All three groups made in the
            // constructor ("НС_1" to "НС_3") match, so each system gets the same bit map.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Each event is keyed by a flat bit index from GetNumBit, with bytes counted from
                // 1 and bits from 0. For example, byte 2 bit 2 gives index 10.
                args.DefineEquipEvent(GetNumBit(2, 2), @"Результирующий признак датчика пустой трубы КМ-5 (с антидребезгом)");
                args.DefineEquipEvent(GetNumBit(2, 3), @"Результирующий признак датчика пустой трубы ППС (с антидребезгом)");
                args.DefineEquipEvent(GetNumBit(2, 4), @"Признак обнуления G1(-G1min < G1 < G1min)");
                args.DefineEquipEvent(GetNumBit(2, 5), @"Признак обнуления G2(-G2min < G2 < G2min)");
                args.DefineEquipEvent(GetNumBit(2, 6), @"Признак реверса G1(G1 < -G1min)");
                args.DefineEquipEvent(GetNumBit(2, 7), @"Признак реверса G2(G2 < -G2min)");
                // Byte 3 is fully used: bits 0 to 7 map to indexes 16 to 23. For example,
                // GetNumBit(3, 2) = 2*8 + 2 = 18.
                args.DefineEquipEvent(GetNumBit(3, 0), @"Признак - ток в катушке G1 < допустимого значения");
                args.DefineEquipEvent(GetNumBit(3, 1), @"Признак - ток в катушке G1 > допустимого значения");
                args.DefineEquipEvent(GetNumBit(3, 2), @"Признак - входное напряжение канала G1 > допустимого значения");
                args.DefineEquipEvent(GetNumBit(3, 3), @"Признак неисправности в цепи термопреобразователей КМ - 5");
                args.DefineEquipEvent(GetNumBit(3, 4), @"Признак - ток в катушке G2 < допустимого значения");
                args.DefineEquipEvent(GetNumBit(3, 5), @"Признак - ток в катушке G2 > допустимого значения");
                args.DefineEquipEvent(GetNumBit(3, 6), @"Признак - входное напряжение канала G2 > допустимого значения");
                args.DefineEquipEvent(GetNumBit(3, 7), @"Признак неисправности в цепи термопреобразователей ППС");
                // No events are defined for bytes 1, 4 and 7, for bits 0 and 1 of byte 2, or for
                // bits 4, 6 and 7 of byte 5. Those bits produce no named event.
                args.DefineEquipEvent(GetNumBit(5, 0), @"Состояние переключателя наладки(внутр.), 0 - включен, 1 - выключен");
                args.DefineEquipEvent(GetNumBit(5, 1), @"Состояние переключателя наладки(платф.), 0 - включен, 1 - выключен");
                args.DefineEquipEvent(GetNumBit(5, 2), @"Флаг режима останова счета");
                args.DefineEquipEvent(GetNumBit(5, 3), @"Флаг останова счета Q и времени работы при ошибках");
                args.DefineEquipEvent(GetNumBit(5, 5), @"Флаг ошибки обращения к ППС(нет связи КМ - 5 с ППС)");
                args.DefineEquipEvent(GetNumBit(6, 0), @"Флаг обрыва в цепи датчика P1 КМ - 5");
                args.DefineEquipEvent(GetNumBit(6, 1), @"Флаг обрыва в цепи датчика P2 КМ - 5");
                args.DefineEquipEvent(GetNumBit(6, 2), @"Флаг обрыва в цепи датчика P2 ППС");
                args.DefineEquipEvent(GetNumBit(6, 3), @"Флаг обрыва в цепи датчика P3 ППС");
                args.DefineEquipEvent(GetNumBit(6, 4), @"Флаг ошибки чтения EEPROM");
                args.DefineEquipEvent(GetNumBit(6, 5), @"Флаг ошибки записи EEPROM");
                args.DefineEquipEvent(GetNumBit(6, 6), @"Флаг ошибки чтения RTC");
                args.DefineEquipEvent(GetNumBit(6, 7), @"Флаг ошибки записи RTC");
                // The last defined bit is byte 8 bit 7, which gives the highest index here: 7*8 +
                // 7 = 63.
                args.DefineEquipEvent(GetNumBit(8, 7), @"Флаг отрицательного теплового потока (1 – W < 0, 0 – W >= 0)");
            }
        }
        /// <summary>
        /// Turns a 1-based byte number and a 0-based bit number into one flat bit index. Byte 1 bit
        /// 0 is 0, and byte 6 bit 4 is 5*8 + 4 = 44. A byte number of 0 would give a negative
        /// index.
        /// </summary>
        private int GetNumBit(int numByte, int numBit)
        {
            return (numByte - 1) * 8 + numBit;
        }

        #endregion

        #region Tables And Integrators

        /// <summary>
        /// Runs at the start of building a present row. It acts only when the table has contract
        /// time info; otherwise nothing changes.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // Without contract time info there is no period start to compare against, so the
            // integrators keep their totals.
            if (args.TableContractTimeInfo != null)
            {
                //Время начала уст.интеграторов
                var g = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Year], args.RowPresent.Key.TimeStamp);
                // Builds a year-span timestamp from the row's key time. If the contract start of
                // the present interval's start equals the contract start of that year stamp, the
                // row begins a new settlement period.
                if (args.TableContractTimeInfo.ContractStartToContractStartTime(args.TimeStampPresentStart) == args.TableContractTimeInfo.ContractStartToContractStartTime(g))
                {
                    //Если начала интервалов интеграторов совпадает с датой начала расчетного периода,
                    // то установить интеграторы в 0
                    foreach (var pi in args.Integrators.Where(c => c.Integrator.Type == TableIntegratorTypeEnum.MakeDelta)) pi.TotalValue = 0d;
                }
            }
        }

        /// <summary>
        /// Builds the field list for each table id defined in the constructor. The MeasureParams
        /// lookups below rely on names such as "t3_2" or "Tр_1" that the constructor created. An id
        /// not listed in the switch gets no fields.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Hourly, daily and monthly tables register counters with DefineMakeDelta, while
            // yearly tables use DefineMakeTotal. Temperatures and pressures are plain fields in
            // every case.
            switch (args.Table.ParamId)
            {
                #region Часовые, суточные, месячные
                case 153089:
                case 153090:
                case 153091:
                case 153092:
                case 153093:
                case 153094:
                case 153095:
                case 153096:
                case 153097:
                    {
                        //Из номер таблицы определяем номер ТС
                        int tis = 0; switch (args.Table.ParamId) { case 153089: case 153092: case 153095: tis = 1; break; case 153090: case 153093: case 153096: tis = 2; break; case 153091: case 153094: case 153097: tis = 3; break; }
                        // The field order is Time, then tприб, t1 to t3, P1 to P3, then the
                        // counters M, V, Q and Tр. Each value field is stored as a Double and
                        // declared on the device side as a 4-byte float.
                        args.Fields.Add(new TableFieldInfo(ObvaTo.Data.MeasureParamNameEnum.Time.ToString(), new TableFieldDataType(typeof(DateTime))));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["tприб_" + tis], @"tприб_" + tis, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["t1_" + tis], @"t1_" + tis, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["t2_" + tis], @"t2_" + tis, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["t3_" + tis], @"t3_" + tis, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P1_" + tis], @"P1_" + tis, MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P2_" + tis], @"P2_" + tis, MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P3_" + tis], @"P3_" + tis, MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                        // Only mass, volume, Q and Tр are registered through DefineMakeDelta.
                        // These are the fields that OnMakePresentRowBegin resets when it clears
                        // MakeDelta integrators at a period start.
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M1_" + tis], @"M1_" + tis, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2_" + tis], @"M2_" + tis, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1_" + tis], @"V1_" + tis, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2_" + tis], @"V2_" + tis, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Q_" + tis], @"Q_" + tis, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tр_" + tis], @"Tр_" + tis, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        break;
                    }
                #endregion

                #region Годовые
                case 153098:
                case 153099:
                case 153100:
                    {
                        // Picks the system from the yearly table id: 153098 gives 1, 153099 gives
                        // 2 and 153100 gives 3. Any other id would leave tis at 0 and ask for
                        // names such as "t1_0" that were never defined.
                        int tis = 0; switch (args.Table.ParamId) { case 153098: tis = 1; break; case 153099: tis = 2; break; case 153100: tis = 3; break; }
                        args.Fields.Add(new TableFieldInfo(ObvaTo.Data.MeasureParamNameEnum.Time.ToString(), new TableFieldDataType(typeof(DateTime))));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["tприб_" + tis], @"tприб_" + tis, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["t1_" + tis], @"t1_" + tis, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["t2_" + tis], @"t2_" + tis, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["t3_" + tis], @"t3_" + tis, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P1_" + tis], @"P1_" + tis, MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P2_" + tis], @"P2_" + tis, MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P3_" + tis], @"P3_" + tis, MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                        // Yearly tables use DefineMakeTotal for the counters, so
                        // OnMakePresentRowBegin's MakeDelta filter never resets them.
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M1_" + tis], @"M1_" + tis, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M2_" + tis], @"M2_" + tis, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V1_" + tis], @"V1_" + tis, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V2_" + tis], @"V2_" + tis, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Q_" + tis], @"Q_" + tis, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tр_" + tis], @"Tр_" + tis, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        break;
                    }
                #endregion

                #region Часовые, суточные, месячные по всем ТС
                // The combined hourly, daily and monthly tables. They all share one layout and are
                // flagged true in the constructor.
                case 153101:
                case 153102:
                case 153103:
                    {
                        args.Fields.Add(new TableFieldInfo(ObvaTo.Data.MeasureParamNameEnum.Time.ToString(), new TableFieldDataType(typeof(DateTime))));
                        // Repeats the per-system block for systems 1 to 3 in order after a single
                        // Time field. That gives 1 + 3*13 = 40 field definitions, with system 1's
                        // fields first.
                        for (int tis = 1; tis <= 3; tis++)
                        { 
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["tприб_" + tis], @"tприб_" + tis, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["t1_" + tis], @"t1_" + tis, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["t2_" + tis], @"t2_" + tis, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["t3_" + tis], @"t3_" + tis, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["P1_" + tis], @"P1_" + tis, MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["P2_" + tis], @"P2_" + tis, MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["P3_" + tis], @"P3_" + tis, MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                            // Combined tables also use MakeDelta for the counters, just like the
                            // per-system hourly, daily and monthly tables.
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M1_" + tis], @"M1_" + tis, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2_" + tis], @"M2_" + tis, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1_" + tis], @"V1_" + tis, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2_" + tis], @"V2_" + tis, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Q_" + tis], @"Q_" + tis, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tр_" + tis], @"Tр_" + tis, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        }
                        break;
                    }
                #endregion

                #region Годовые по всем ТС
                // The combined yearly table uses the same loop as the block above, but with
                // DefineMakeTotal for the counters.
                case 153104:
                    {
                        args.Fields.Add(new TableFieldInfo(ObvaTo.Data.MeasureParamNameEnum.Time.ToString(), new TableFieldDataType(typeof(DateTime))));
                        for (int tis = 1; tis <= 3; tis++)
                        {
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["tприб_" + tis], @"tприб_" + tis, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["t1_" + tis], @"t1_" + tis, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["t2_" + tis], @"t2_" + tis, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["t3_" + tis], @"t3_" + tis, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["P1_" + tis], @"P1_" + tis, MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["P2_" + tis], @"P2_" + tis, MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["P3_" + tis], @"P3_" + tis, MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M1_" + tis], @"M1_" + tis, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M2_" + tis], @"M2_" + tis, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V1_" + tis], @"V1_" + tis, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V2_" + tis], @"V2_" + tis, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Q_" + tis], @"Q_" + tis, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tр_" + tis], @"Tр_" + tis, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        }
                        break;
                    }
                #endregion

                #region Журналы событий
                // The three index-keyed tables share one fixed layout with five fields. Unlike the
                // archive tables, none of them is tied to a MeasureParam.
                case 153105:
                case 153106:
                case 153107:
                    // The index and time fields come first. Each of the three status fields that
                    // follow is a single Byte, with a default RealDeviceDataType.
                    args.Fields.Add(new TableFieldInfo(EventIndexEnum.Index.ToString(), TableFieldDataType.Int32, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo(EventParamNameEnum.Time.ToString(), new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("НС", TableFieldDataType.Byte, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("Флаг_устр_НС", TableFieldDataType.Byte, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("Спец_признак", TableFieldDataType.Byte, new RealDeviceDataType()));
                    break;
                #endregion
            }
        }

        /// <summary>
        /// Accepts addresses from 0 to 999999 inclusive. For example, 999999 is valid, while
        /// 1000000 and -1 are not.
        /// </summary>
        public override bool ValidateBusAddress(int busAddress)
        {
            return 0 <= busAddress && busAddress <= 999999;
        }

        /// <summary>
        /// int.TryParse returns false for null, empty or non-numeric text, so "abc" gives false.
        /// "-5" parses but then fails the range check, and "42" passes.
        /// </summary>
        public override bool ValidateBusAddress(string busAddress)
        {
            int a;
            return int.TryParse(busAddress, out a) && ValidateBusAddress(a);
        }

        /// <summary>
        /// Returns StartNextInterval for every table, whatever tableInfo holds.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        #endregion
        /// <summary>
        /// Получить версию ПО
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Extracts the part of the stored version that matches a run of digits, a dot and more
            // digits. In a string containing 2.15, the pattern matches the "2.15" part.
            return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+", 0);
        }
    }
}
