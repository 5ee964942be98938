using System.Collections.Generic;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о приборах типа ВКТ-5.
    /// </summary>
    public sealed class EquipTypeInfo_VKT_5 : EquipTypeInfoModbus
    {
        internal EquipTypeInfo_VKT_5(EquipTypeInfoSettings settings) : base(settings)
        {
            // Only current parameters and archives are supported, so events or other capabilities
            // are not offered for this device type.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = "Vkt5.dll";

            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            DefineSettings(new EquipSettingParam(67700, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(67701, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            DefineSettings(new EquipSettingParam(67702, EquipSettingParamPurposeEnum.All, null, "", "Конфигурация"));

            // The UnitCode settings have id 0 and purpose None, so they are not requested one by
            // one. Their values come from positions in the configuration reply (67702).
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode1", "Номер теплового ввода, которому принадлежит труба 1", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode2", "Номер теплового ввода, которому принадлежит труба 2", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode3", "Номер теплового ввода, которому принадлежит труба 3", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode4", "Номер теплового ввода, которому принадлежит труба 4", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode5", "Номер теплового ввода, которому принадлежит труба 5", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode6", "Номер теплового ввода, которому принадлежит труба 6", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode7", "Номер теплового ввода, которому принадлежит труба 7", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode8", "Номер теплового ввода, которому принадлежит труба 8", EquipSettingParamValueTypeEnum.String));

            // List settings store their value under the string key, and "0" means no report type.
            EquipSettingParam s9 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode9", "Тип ведомости", EquipSettingParamValueTypeEnum.List));
            s9.values.Add("0", "нет");
            s9.values.Add("1", "тип 1");
            s9.values.Add("2", "тип 2");

            // The stored key selects the units of heat and pressure, with "0" for Gcal and kgf/cm2
            // and "1" for GJ and MPa.
            EquipSettingParam s10 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode10", "Единицы измерения теплоты и давления", EquipSettingParamValueTypeEnum.List));
            s10.values.Add("0", "Гкал, кгс/см2");
            s10.values.Add("1", "ГДж, МПа");

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS
                | SchemeSystemTypeEnum.PS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            int[] paramIdMs = new int[] { 67736, 67737, 67738, 67739, 67740, 67741, 67742, 67743 };
            int[] paramIdPs = new int[] { 67707, 67710, 67713, 67716, 67719, 67722, 67725, 67728 };
            int[] paramIdTs = new int[] { 67706, 67709, 67712, 67715, 67718, 67721, 67724, 67727 };
            int[] paramIdGms = new int[] { 67744, 67745, 67746, 67747, 67748, 67749, 67750, 67751 };
            int[] paramIdMTVs = new int[] { 67756, 67765, 67774, 67783, 67792, 67881, 67890, 67899 };
            int[] paramIdWTVs = new int[] { 67757, 67766, 67775, 67784, 67793, 67882, 67891, 67900 };
            int[] paramIdW1TVs = new int[] { 67758, 67767, 67776, 67785, 67794, 67883, 67892, 67901 };
            int[] paramIdW2TVs = new int[] { 67759, 67768, 67777, 67786, 67795, 67884, 67893, 67902 };

            DefineMeasureParam(new MeasureParam("Time", 67705, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("tнв", 67732, CommonParamEnum.TemperatureOutside));
            DefineMeasureParam(new MeasureParam("tхв", 67730, CommonParamEnum.TemperatureColdWater));

            // Only four heating systems are defined, so only the first four entries of each
            // paramId*TVs array are used here. The index i-1 maps the 1-based system number to the
            // 0-based array position.
            for (int i = 1; i <= 4; i++)
            {
                MeasureSystem sys = new MeasureSystem(i, $"ТВ{i}");
                DefineMeasureSystem(sys);
                DefineMeasureParam(new MeasureParam(sys, "M_ТВ" + i, paramIdMTVs[i - 1], CommonParamGroupEnum.WeightConsumed));
                DefineMeasureParam(new MeasureParam(sys, "W_ТВ" + i, paramIdWTVs[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(sys, "W1_ТВ" + i, paramIdW1TVs[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(sys, "W2_ТВ" + i, paramIdW2TVs[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));

                // Tраб_ТВ is marked as not a default parameter, while TнормРаб_ТВ is left as a
                // default. Neither of them carries a device parameter id.
                DefineMeasureParam(new MeasureParam(sys, "Tраб_ТВ" + i, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
                DefineMeasureParam(new MeasureParam(sys, "TнормРаб_ТВ" + i, CommonParamGroupEnum.TimeWork));

                DefineMeasureParam(new MeasureParam(sys, "TNoPowerCnt_ТВ" + i, CommonParamEnum.TimeIdlePowerLack));
                DefineMeasureParam(new MeasureParam(sys, "TGmin_ТВ" + i, CommonParamGroupEnum.TimeGLessGmin));
                DefineMeasureParam(new MeasureParam(sys, "TGmax_ТВ" + i, CommonParamGroupEnum.TimeGMoreGmax));
                DefineMeasureParam(new MeasureParam(sys, "Tdt_ТВ" + i, CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));

            }

            MeasureChannelGroup cg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(cg);
            // Eight pipe channels are defined, and each one takes its t, P, M and Gm ids from the
            // same 0-based position i-1. For example, channel 3 uses paramIdTs[2] = 67712.
            for (int i = 1; i <= 8; i++)
            {
                MeasureChannel ch = new MeasureChannel(cg, i, $"Канал {i}", null, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.PS, SchemeChannelTypeEnum.Condensat);
                DefineMeasureChannel(ch);
                DefineMeasureParam(new MeasureParam(ch, "t" + i, paramIdTs[i - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(ch, "P" + i, paramIdPs[i - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(ch, "M" + i, paramIdMs[i - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(ch, "Gm" + i, paramIdGms[i - 1], CommonParamEnum.ExpenseWeight));
            }

            // The hourly archive holds 1080 rows; see the day table below for how this depth
            // relates to the day archive.
            DefineTable(new TableInfo(67704, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 0));

            // The day table is defined with the hour table as its second argument, so
            // Tables[67704] must already exist. The hour table must therefore be defined first.
            // The hour depth of 1080 equals 45 days × 24 hours, which matches the 45-row day
            // archive.
            DefineTable(new TableInfo(67703, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 45, 0), Tables[67704]);

            AlgorithmCalcLengthArchiveRow = 0;

            VersionAlgorithm = EquipTypeCategoryEnum.Modbus;
            // Version and serial number use the same first position value and differ only in the
            // second element.
            VersionPositions = new int[] { 0xFF, 0 };
            SerialNumberAlgorithm = EquipTypeCategoryEnum.Modbus;
            SerialNumberPositions = new int[] { 0xFF, 1 };
        }

        /// <summary>
        /// Получить код первого этапа сканирования.
        /// </summary>
        /// <returns>Код первого этапа сканирования.</returns>
        public override int GetFirstStage()
        {
            // Scanning always starts from stage 1 for this device type.
            return 1;
        }

        /// <summary>
        /// <para>Указать необходимость процессинга ответов на запросы настроек прибора.</para>
        /// </summary>
        /// <param name="equipSettings">Информация о настройках прибора.</param>
        /// <param name="checkReason">Причина проверки настроек прибора.</param>
        /// <returns>Необходимость процессинга ответов на запросы настроек прибора.</returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // If settings 1 to 9 are all non-negative, the result stays Ok and no settings
            // requests are made.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // Only settings 1 to 9 are checked, because Units10 is always assigned when the
            // configuration is processed and would never be negative after a successful read.
            for (int i = 1; i <= 9; i++)// Units10 - не требуется
            {
                // A negative value marks a setting that has not been read yet. The first missing
                // one is enough to request all settings again, so the loop breaks at that point.
                if (equipSettings[i] < 0)// Если нет какой-либо настройки, то делаем запросы на получение настроек
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Произвести постобработку настроек прибора с помощью ответов на запросы настроек.
        /// </summary>
        /// <param name="esProcessInfo">Интерфейс для доступа к внутренним функциям расчёта настроек прибора.</param>
        /// <param name="responses">Ответы на запросы настроек прибора.</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            foreach (Transport.RequestDef rd in responses)
            {
                // Each response is parsed before the switch, so a response with an unlisted
                // ParamId is still parsed and then ignored.
                ResponseData rda = ResponseData.Parse(rd);
                // Settings 1 to 9 are filled by position from the comma-separated configuration
                // reply, and Units10 is then forced to 1. For example, "3,,1" sets [1]=3 and
                // [3]=1, and leaves [2] unchanged.
                switch (rd.ParamId)
                {
                    case 67700: esProcessInfo.EquipSettingsInfo["Version"] = rda.Values[0]; break;
                    // The serial number goes into TempData rather than into a setting, while the
                    // version is stored directly as a setting and is later returned by
                    // OnGetSoftwareVersion.
                    case 67701: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rda.Values[0]; break;
                    case 67702:
                        string[] vals = rda.Values[0].Split(',');
                        for (int i = 0; i < vals.Length; i++)
                        {
                            // Empty positions are skipped, so the setting keeps its earlier value.
                            // If that value is negative, the next check reports NoSettings again
                            // and the settings are requested once more.
                            if (!StringHelper.IsNullOrWhiteSpace(vals[i]))
                            {
                                // int.Parse throws on any non-blank position that is not an
                                // integer, so a malformed configuration reply aborts the
                                // processing of the remaining responses.
                                esProcessInfo.EquipSettingsInfo[(i + 1)] = int.Parse(vals[i]);
                            }
                        }
                        // Units10 is set here without reading it from the device, which is why
                        // OnCheckEquipSettings stops its scan at 9.
                        esProcessInfo.EquipSettingsInfo.Units10 = 1;
                        break;
                }
            }
        }

        /// <summary>
        /// Получить версию программного обеспечения прибора.
        /// </summary>
        /// <param name="equipSettingsInfo">Информация о настройках прибора.</param>
        /// <returns>Версию программного обеспечения прибора.</returns>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo.Version;
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // Both archives share one field layout, so any field added here appears in the
                // hour table and the day table alike.
                case 67703: // Глубинный архив (сутки)
                case 67704: // Часовой архив
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));

                    for (int i = 1; i <= 4; i++)
                    {
                        // DefineMakeTotal fields hold per-row amounts. Later, the same
                        // MeasureParams M/W/W1/W2/Tраб are bound a second time to the _итог fields
                        // through DefineMakeDelta.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M_ТВ" + i], "M_ТВ" + i, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double)); // M, т: Масса, потреблённая за время Tраб: суммарно по i-й тепловой системе
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W_ТВ" + i], "W_ТВ" + i, MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double)); // W, ГДж: Теплота, потреблённая за время Tраб: суммарно по i-й тепловой системе
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W1_ТВ" + i], "W1_ТВ" + i, MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double)); // W1, ГДж: Теплота, потреблённая за время Tраб: суммарно по i-й тепловой системе
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W2_ТВ" + i], "W2_ТВ" + i, MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double)); // W2, ГДж: Теплота, потреблённая за время Tраб: суммарно по i-й тепловой системе
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TнормРаб_ТВ" + i], "TнормРаб_ТВ" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // Tраб, мин: Время наработки i-й тепловой системы

                        // These fields have no MeasureParam, so they are stored only in the
                        // archive and are not linked to any current reading.
                        args.DefineMakeTotal(new TableFieldInfo("TNoCnt_ТВ" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // TNoContГВС, мин: Время работы в режиме b, ..., F
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TNoPowerCnt_ТВ" + i], "TNoPowerCnt_ТВ" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // TnoPower, мин: Время работы в режиме P off
                        args.DefineMakeTotal(new TableFieldInfo("Tdisb_ТВ" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // Tdf, мин: Требуется одновременное выполнение условий G≥Gmin и ΔT<ΔTmin в течение времени Tdf
                        args.DefineMakeTotal(new TableFieldInfo("Tнеиспр_ТВ" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // Tнеиспр, мин: Время работы в режиме неисправности i-й тепловой системы
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TGmin_ТВ" + i], "TGmin_ТВ" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // Tmin, мин:  Время работы со значением расхода ниже минимально допустимого значения
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TGmax_ТВ" + i], "TGmax_ТВ" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // Tmax, мин: Время работы со значением расхода выше максимально допустимого значения
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt_ТВ" + i], "Tdt_ТВ" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // Tdt, мин:Время работы с недопустимым значением перепада температур
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_ТВ" + i], "Tраб_ТВ" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // Tраб, мин: Время наработки i-й тепловой системы

                        // The _итог fields are running counters since the device was started.
                        // DefineMakeDelta receives ZeroValue_1_000_000_000 as its zero value for
                        // the counter. The field names differ from the total field names, so one
                        // MeasureParam feeds two columns.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_ТВ" + i], "M_итог_ТВ" + i, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_1_000_000_000); // Mитог, т : Общая масса, потреблённая тепло-системой с момента пуска прибора
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["W_ТВ" + i], "W_итог_ТВ" + i, MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double), ZeroValue_1_000_000_000); // Wитог, ГДж: Общая потреблённая тепло-системой энергия с момента пуска прибора
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["W1_ТВ" + i], "W1_итог_ТВ" + i, MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double), ZeroValue_1_000_000_000); // W1итог, ГДж : Общее потреблённое тепло-системой тепло с момента пуска прибора
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["W2_ТВ" + i], "W2_итог_ТВ" + i, MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double), ZeroValue_1_000_000_000); // W2итог, ГДж : Общее потреблённое тепло-системой тепло с момента пуска прибора
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_ТВ" + i], "Tраб_итог_ТВ" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_1_000_000_000); // Tрабитог, мин: Общая наработка тепло-системой с момента пуска прибора
                    }

                    // Pipe fields are indexed 1 to 8 to match the channel loop in the constructor.
                    // The MeasureParams lookups by "t"+i and the others rely on those names being
                    // defined there.
                    for (int i = 1; i <= 8; i++)
                    {
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i], "t" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double)); // t, °C: Температура t теплоносителя в i-м трубопроводе
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i], "P" + i, MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double)); // P, Мпа: Давление P теплоносителя в i-м трубопроводе
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M" + i], "M" + i, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double)); // M, т: Масса, потреблённая за время Tраб: по i-му каналу
                        args.DefineMakeTotal(new TableFieldInfo("Ttmax" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // Ttmax, мин: Время работы со значением температуры теплоносителя выше Tmax в i-м трубопроводе
                        args.DefineMakeTotal(new TableFieldInfo("Ttmin" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // Ttmin, мин: Время работы со значением температуры теплоносителя ниже Tmin в i-м трубопроводе
                        args.DefineMakeTotal(new TableFieldInfo("TPmax" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // TPmax, мин: Время работы со значением давления выше Pmax в i-м трубопроводе
                        args.DefineMakeTotal(new TableFieldInfo("TPmin" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // TPmin, мин: Время работы со значением давления ниже Pmin в i-м трубопроводе
                        args.DefineMakeTotal(new TableFieldInfo("TGmax" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // TGmax, мин:  Время работы со значением расхода выше Gmax в i-м трубопроводе
                        args.DefineMakeTotal(new TableFieldInfo("TGmin" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // TGmin, мин: Время работы со значением расхода ниже Gmin в i-м трубопроводе
                        args.DefineMakeTotal(new TableFieldInfo("TGSit" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // Time G sit, мин: Время работы i-го трубопровода с НД расхода теплоносителя
                        args.DefineMakeTotal(new TableFieldInfo("Sost" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // Sost, мин: Время работы с целой кодировкой состояния i-го трубопровода
                        args.DefineMakeTotal(new TableFieldInfo("TNoPowerCnt" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                        // The pipe counter name puts the index before the suffix ("M3_итог"),
                        // unlike the system counters ("M_итог_ТВ3").
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M" + i], "M" + i + "_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_1_000_000_000); // Mитог, т : Общая масса по i-му трубопроводу с момента пуска прибора
                    }

                    // Only tхв and tнв are bound to MeasureParams, while the other ambient and
                    // pressure-difference fields are stored only in the archive.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double)); // tхв, °C: Температура t3 холодной воды
                    args.Fields.Add(new TableFieldInfo("tпом1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double)); // tпом1, °C: Температура t7 воды из системы охлаждения тепловычислителя
                    args.Fields.Add(new TableFieldInfo("tпом2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double)); // tпом2, °C: Температура t8 воды из системы охлаждения технического водоучета
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tнв"], "tнв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double)); // tнв, °C: Температура t9 наружного воздуха.
                    args.Fields.Add(new TableFieldInfo("tсо", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double)); // tсо, °C: t10 Температура помещения для установки тепловычислителя
                    args.Fields.Add(new TableFieldInfo("dP", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double)); // dP, кПа: Разность сигналов с датчиков давления на 1-м и 3-м трубопроводах

                    args.DefineMakeTotal(new TableFieldInfo("TmaxSitхв", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // TmaxSit, мин: Время работы при нештатной ситуации для t3 (Холодная вода).
                    args.DefineMakeTotal(new TableFieldInfo("TminSitхв", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // TminSit, мин: Время работы при нештатной ситуации для t3 (Холодная вода).
                    args.DefineMakeTotal(new TableFieldInfo("TmaxSitпом1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // TmaxSit, мин: Время работы при нештатной ситуации для t7  (Вода из системы охлаждения тепловычислителя).
                    args.DefineMakeTotal(new TableFieldInfo("TminSitпом1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // TminSit, мин: Время работы при нештатной ситуации для t7  (Вода из системы охлаждения тепловычислителя).
                    args.DefineMakeTotal(new TableFieldInfo("TmaxSitпом2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // TmaxSit, мин: Время работы при нештатной ситуации для t8 (Вода из системы охлаждения ТВХ).
                    args.DefineMakeTotal(new TableFieldInfo("TminSitпом2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // TminSit, мин: Время работы при нештатной ситуации для t8 (Вода из системы охлаждения ТВХ).
                    args.DefineMakeTotal(new TableFieldInfo("TmaxSitнв", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // TmaxSit, мин: Время работы при нештатной ситуации для t9 (Наружный воздух).
                    args.DefineMakeTotal(new TableFieldInfo("TminSitнв", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // TminSit, мин: Время работы при нештатной ситуации для t9 (Наружный воздух).
                    args.DefineMakeTotal(new TableFieldInfo("TmaxSitсо", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // TmaxSit, мин: Время работы при нештатной ситуации для t10 (Помещения для установки тепловычислителя).
                    args.DefineMakeTotal(new TableFieldInfo("TminSitсо", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // TminSit, мин: Время работы при нештатной ситуации для t10 (Помещения для установки тепловычислителя).
                    args.DefineMakeTotal(new TableFieldInfo("dPmaxSit", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // dPmaxSit, мин: Время работы при нештатной ситуации для разности сигналов с датчиков давления на 1-м и 3-м трубопроводах.
                    args.DefineMakeTotal(new TableFieldInfo("dPminSit", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double)); // dPminSit, мин: Время работы при нештатной ситуации для разности сигналов с датчиков давления на 1-м и 3-м трубопроводах.

                    args.DefineMakeTotal(new TableFieldInfo("Tотклпит", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    break;
            }
        }

        /// <summary>
        /// Получить тип времени строк таблицы прибора.
        /// </summary>
        /// <param name="tableInfo">Информация о таблице.</param>
        /// <returns>Тип времени строк таблицы прибора.</returns>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Row times mark the end of the interval, so an hour row stamped 10:00 covers the
            // period from 09:00 to 10:00, and a day row is stamped at the end of its day.
            return TableRowTimeTypeEnum.EndOfInterval;
        }
    }
}
