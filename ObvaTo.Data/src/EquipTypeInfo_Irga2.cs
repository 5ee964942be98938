/*
 * Declares, on top of EquipTypeInfoModbus, one device type: its settings, six measuring channels,
 * eighteen time-keyed archive tables and the status bits those tables carry. The constructor
 * declares all of this through the base class Define* calls. The base class then calls back
 * OnDefineTable for each registered table to build its fields, and OnGetEquipEvents for each event
 * group to name its bits, while GetTableFieldSettings maps a field's unit group to a unit chosen
 * by the nine UnitCode settings. Device replies pass through OnProcessEquipSettingResponses into
 * the settings object, which OnCheckEquipSettings and OnGetVersionGroup then validate. The channel
 * status params must exist before the tables are defined, because table building looks them up by
 * name.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using DevExpress.Xpo;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Sealed device type whose whole description is built in the constructor; the overrides below
    /// only answer callbacks and hold no fields of their own, so all shared state lives in the
    /// collections the base class fills through the Define* calls.
    /// </summary>
    public sealed class EquipTypeInfo_Irga2 : EquipTypeInfoModbus
    {
        #region Конструкторы

        /// <summary>
        /// Конструктор. Используется в <see cref="EquipTypeManager.RegisterModule"/>.
        /// Т.к. у этого класса не происходит перегрузка Settings, то и использовать этот конструктор в самой системе нет смысла.
        /// </summary>
        /// <param name="settings">Структура, содержащая настройки типа оборудования</param>
        internal EquipTypeInfo_Irga2(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The two flags are OR-ed together, matching what the constructor goes on to declare:
            // measure params and archive tables.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            #region Настройки прибора

            // Version is a string setting; its id, written here without leading zeros, equals the
            // 0x00021D93 case in OnProcessEquipSettingResponses, which copies the device reply
            // into equipSettings["Version"].
            EquipSettingParam esVersion = this.DefineSettings(new EquipSettingParam(0x21D93, EquipSettingParamPurposeEnum.All, null,
                "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            esVersion.ReadOnly = true;

            // This overload passes no value type; the id matches the 0x00021BD9 case in
            // OnProcessEquipSettingResponses, which stores the reply in TempData["SerialNumber"]
            // rather than through the settings indexer.
            EquipSettingParam esSerialNumber = this.DefineSettings(new EquipSettingParam(0x00021BD9, EquipSettingParamPurposeEnum.All, null,
                "SerialNumber", "Заводской номер прибора"));

            // UnitCode1 through UnitCode9 are all declared with id 0, and no case in
            // OnProcessEquipSettingResponses fills them, so their values come from the stored
            // settings. Each is a List whose keys "0", "1" and "2" are the exact strings
            // GetTableFieldSettings switches on; renaming a key, or adding one without a matching
            // case there, makes that field's unit lookup return null. UnitCode1 serves the
            // Frequency group.
            EquipSettingParam esUnitCode1 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null,
                "UnitCode1", "Единицы измерения значения датчика расхода", EquipSettingParamValueTypeEnum.List));
            esUnitCode1.values.Add("0", "Гц");
            esUnitCode1.values.Add("1", "мА");
            // Default "0" is the first list entry, so a fresh setting resolves a Frequency field
            // such as ДатчикG_ to Hertz.
            esUnitCode1.DefaultValue = "0";

            // UnitCode2 serves the Resistance group, used only by the ДатчикT_ archive fields; "1"
            // switches them to milliamperes.
            EquipSettingParam esUnitCode2 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null,
                "UnitCode2", "Единицы измерения значения датчика температуры", EquipSettingParamValueTypeEnum.List));
            esUnitCode2.values.Add("0", "Ом");
            esUnitCode2.values.Add("1", "мА");
            esUnitCode2.DefaultValue = "0";

            // UnitCode3 serves VolumeExpense fields: Gv_средн_, Gv_max_ and Gv_min_.
            EquipSettingParam esUnitCode3 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null,
                "UnitCode3", "Единицы измерения объемного расхода", EquipSettingParamValueTypeEnum.List));
            esUnitCode3.values.Add("0", "м3/час");
            esUnitCode3.values.Add("1", "л/час");
            esUnitCode3.DefaultValue = "0";

            // UnitCode4 serves Pressure fields; it and UnitCode6 are the two lists with three
            // keys, and GetTableFieldSettings has a "2" case for both.
            EquipSettingParam esUnitCode4 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null,
                "UnitCode4", "Единицы измерения давления", EquipSettingParamValueTypeEnum.List));
            esUnitCode4.values.Add("0", "МПа");
            esUnitCode4.values.Add("1", "кПа");
            esUnitCode4.values.Add("2", "кгс/см2");
            esUnitCode4.DefaultValue = "0";

            // UnitCode5 serves Temperature fields t_средн_, t_max_ and t_min_.
            EquipSettingParam esUnitCode5 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null,
                "UnitCode5", "Единицы измерения температуры", EquipSettingParamValueTypeEnum.List));
            esUnitCode5.values.Add("0", "°С");
            esUnitCode5.values.Add("1", "°K");
            esUnitCode5.DefaultValue = "0";

            // UnitCode6 serves WeightExpense, used by Gm_средн_.
            EquipSettingParam esUnitCode6 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null,
                "UnitCode6", "Единицы измерения массового расхода", EquipSettingParamValueTypeEnum.List));
            esUnitCode6.values.Add("0", "кг/ч");
            esUnitCode6.values.Add("1", "т/ч");
            esUnitCode6.values.Add("2", "г/с");
            esUnitCode6.DefaultValue = "0";

            // UnitCode7 serves ThermalPower, used only by Gh_средн_.
            EquipSettingParam esUnitCode7 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null,
                "UnitCode7", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
            esUnitCode7.values.Add("0", "Гкал/ч");
            esUnitCode7.values.Add("1", "ГДж/ч");
            esUnitCode7.DefaultValue = "0";

            // UnitCode8 serves ThermalEnergy, the Q-prefixed accumulator fields.
            EquipSettingParam esUnitCode8 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null,
                "UnitCode8", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            esUnitCode8.values.Add("0", "Гкал");
            esUnitCode8.values.Add("1", "ГДж");
            esUnitCode8.DefaultValue = "0";

            // UnitCode9 serves Weight, the M-prefixed accumulator fields; it is also the last code
            // OnCheckEquipSettings checks, so a tenth list would need that loop's upper bound
            // raised.
            EquipSettingParam esUnitCode9 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null,
                "UnitCode9", "Единицы измерения тепловой массы", EquipSettingParamValueTypeEnum.List));
            esUnitCode9.values.Add("0", "т");
            esUnitCode9.values.Add("1", "кг");
            esUnitCode9.DefaultValue = "0";

            #endregion Настройки прибора

            // One measure system with id 1 is created and shared by all six channels built below.
            MeasureSystem msVS = new MeasureSystem(1, "ТС");
            this.DefineMeasureSystem(msVS);

            // A single channel group holds all six channels; it is created before the loop because
            // each MeasureChannel is constructed with it.
            MeasureChannelGroup mcgPoint = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(mcgPoint);

            // Time is a device-level param, built without a channel argument and tagged
            // CommonParamEnum.DateTime, unlike the per-channel status words.
            this.DefineMeasureParam(new MeasureParam("Time", 0x00021BDA, CommonParamEnum.DateTime));


            #region Measure Channel

            // Channels are numbered 1 to 6, and the same i becomes the suffix of their params and
            // event groups. OnDefineTable derives num_i in the same 1 to 6 range and looks these
            // names up, so the range and the naming must stay in step. For i = 3 the loop creates
            // params "НС_3" and "НекорРасч_3".
            for (int i = 1; i <= 6; i++)
            {
                // Every channel receives the same nine scheme channel types and the shared msVS,
                // so the six channels differ only by number and display name.
                MeasureChannel mcPoint = new MeasureChannel(mcgPoint, i, string.Format("Канал {0}", i), msVS,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Air_outside);
                // Registration comes first in each iteration; the params that follow reference
                // mcPoint directly.
                this.DefineMeasureChannel(mcPoint);
                // The status word is registered, then fetched back from MeasureParams by the same
                // key to attach its event group, so the key built here and the one in the lookup
                // must match. The group name reuses the param name, and OnGetEquipEvents picks its
                // event list by that name's "НС_" prefix.
                this.DefineMeasureParam(new MeasureParam(mcPoint, "НС_" + i.ToString(), CommonParamEnum.StatusWord));
                this.DefineEquipEventGroup(this.MeasureParams["НС_" + i.ToString()],
                    new EquipEventGroup("НС_" + i.ToString(), BitNumberStyleEnum.BitNumber));

                // Same pattern for the second status word; its group name starts with
                // "НекорРасч_", which OnGetEquipEvents matches in its second branch.
                this.DefineMeasureParam(new MeasureParam(mcPoint, "НекорРасч_" + i.ToString(), CommonParamEnum.StatusWord));
                this.DefineEquipEventGroup(this.MeasureParams["НекорРасч_" + i.ToString()],
                    new EquipEventGroup("НекорРасч_" + i.ToString(), BitNumberStyleEnum.BitNumber));
            }
            #endregion

            #region Hour Param

            // Hour tables use ids 0x21D80 + channel, so 0x21D81 to 0x21D86, and OnDefineTable maps
            // each id back to its channel. The hour tables pass 10240 where day and month tables
            // pass 1024. These calls come after the channel loop because OnDefineTable looks up
            // the "НС_" and "НекорРасч_" params by name.
            this.DefineTable(new TableInfo(0x21D81, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 10240, 0));
            this.DefineTable(new TableInfo(0x21D82, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 10240, 0));
            this.DefineTable(new TableInfo(0x21D83, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 10240, 0));
            this.DefineTable(new TableInfo(0x21D84, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 10240, 0));
            this.DefineTable(new TableInfo(0x21D85, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 10240, 0));
            this.DefineTable(new TableInfo(0x21D86, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 10240, 0));

            // Day tables use 0x21D86 + channel, so 0x21D89 is channel 3's day table.
            this.DefineTable(new TableInfo(0x21D87, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1024, 0));
            this.DefineTable(new TableInfo(0x21D88, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1024, 0));
            this.DefineTable(new TableInfo(0x21D89, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1024, 0));
            this.DefineTable(new TableInfo(0x21D8A, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1024, 0));
            this.DefineTable(new TableInfo(0x21D8B, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1024, 0));
            this.DefineTable(new TableInfo(0x21D8C, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1024, 0));

            // Month tables use 0x21D8C + channel, ending at 0x21D92, the upper bound OnDefineTable
            // tests; an id added outside 0x21D81 to 0x21D92 would get no fields from it.
            this.DefineTable(new TableInfo(0x21D8D, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 1024, 0));
            this.DefineTable(new TableInfo(0x21D8E, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 1024, 0));
            this.DefineTable(new TableInfo(0x21D8F, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 1024, 0));
            this.DefineTable(new TableInfo(0x21D90, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 1024, 0));
            this.DefineTable(new TableInfo(0x21D91, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 1024, 0));
            this.DefineTable(new TableInfo(0x21D92, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 1024, 0));

            #endregion //Hour Param
        }

        #endregion Конструкторы

        #region Переопределяемые методы работы с настройками

        /// <summary>
        /// Метод, реализация алгоритма проверки настроек прибора. Вызывается из <see cref="CheckEquipSettings(EquipSettingsInfo, EquipSettingsCheckReasonEnum)"/>.
        /// </summary>
        /// <param name="equipSettings">Проверяемые настройки</param>
        /// <param name="checkReason">Причина
        /// проверки</param>
        /// <returns>Флаги обнаруженных при проверке ошибок</returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Starts at Ok and ORs in one flag per kind of problem, so a single result can report
            // both a bad version and missing settings.
            EquipSettingsCheckResultEnum retVal = EquipSettingsCheckResultEnum.Ok;

            // Uses the same OnGetVersionGroup as the rest of the type; a null or blank version, or
            // any string other than the one accepted there, gives -1 and sets NoVersion.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
                retVal |= EquipSettingsCheckResultEnum.NoVersion;
            // Walks UnitCode1 to UnitCode9; a missing value sets NoSettings, and several missing
            // ones still set that one flag, because repeated ORs change nothing. Only null is
            // tested here, so a value that is not a list key passes and later yields null from
            // GetTableFieldSettings.
            for (int i = 1; i <= 9; i++)
                if (equipSettings["UnitCode" + i.ToString()] == null)
                    retVal |= EquipSettingsCheckResultEnum.NoSettings;

            // Example: a null Version and a null UnitCode4 return NoVersion | NoSettings.
            return retVal;
        }

        /// <summary>
        /// Метод, возвращающий идентификатор группы версий по строке описания версии <paramref name="equipSettings.Version"/>
        /// </summary>
        /// <param name="version">Строка описания версии</param>
        /// <returns>Вернуть -1, если прибор с версией <paramref name="version"/> не поддерживается</returns>
        protected override int OnGetVersionGroup(string version)
        {
            // Null or whitespace is rejected before the comparison, so an empty version maps to -1
            // rather than to a group.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            // Exact, case-sensitive ordinal comparison against one accepted string; extra spaces
            // or different case give -1. Group 0 is the only version group this type returns.
            if (version == "OOO GLOBUS IRGA 2")
                return 0;
            // Any other non-blank string is treated as unsupported.
            return -1;
        }

        /// <summary>
        /// Метод, вызываемый в <see cref="ProcessEquipSettingResponses(EquipSettingProcessInfo, List{RequestDef})"/>
        /// для обработки ответов на запрос значений. 
        /// При переопределении вместо метода <see cref="ProcessEquipSettingResponses(EquipSettingProcessInfo, List{RequestDef})"/>
        /// легче контролируется правильный выбор настроек.
        /// </summary>
        /// <param name="esProcessInfo">Информация о процессе считывания/записи настроек</param>
        /// <param name="responses">Ответы на запрос значений</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Responses are handled one at a time; a ParamId that matches neither case is ignored,
            // and for the two handled ids only the first parsed value is used.
            foreach (RequestDef response in responses)
            {
                // Parsing runs before the switch, so it happens even for responses that are then
                // ignored.
                ResponseData rData = ResponseData.Parse(response);
                // The cases compare against the ids the constructor declared for SerialNumber and
                // Version.
                switch (response.ParamId)
                {
                    // The serial number goes to TempData rather than to the settings indexer used
                    // for Version.
                    case 0x00021BD9:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rData.Values[0];
                        break;
                    // Writes through the indexer under "Version", the name the constructor gave
                    // the Version setting.
                    case 0x00021D93:
                        esProcessInfo.EquipSettingsInfo["Version"] = rData.Values[0];
                        break;
                }
            }
        }


        #endregion Переопределяемые методы работы с настройками

        #region OnDefineTable

        /// <summary>
        /// Метод, определяющий структуру архивного параметра с идентификатором <paramref name="args.Table.ParamId"/>.
        /// Вызывается из <see cref="DefineTable(TableInfo, Func{SelArchParam, int, ushort[]}, DefineGetDateTime)"/>.
        /// </summary>
        /// <param name="args">Параметры</param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Only the eighteen ids registered in the constructor get fields here; any other table
            // reaching this override leaves args untouched.
            if ((args.Table.ParamId >= 0x21D81) && (args.Table.ParamId <= 0x21D92))
            {
                // num_i is the number, 1 to 6, of the channel that owns the table; every id in the
                // tested range has a case below, so it never stays 0 past the switch.
                int num_i = 0;

                    // Each case list holds one channel's hour, day and month ids, which lie 6
                    // apart. Example: 0x21D8F is 0x21D8C + 3, channel 3's month table, so num_i =
                    // 3 and its fields end in "_3".
                    switch (args.Table.ParamId)
                    {
                        case 0x21D81:
                        case 0x21D87:
                        case 0x21D8D:
                            num_i = 1;
                            break;
                        case 0x21D82:
                        case 0x21D88:
                        case 0x21D8E:
                            num_i = 2;
                            break;
                        case 0x21D83:
                        case 0x21D89:
                        case 0x21D8F:
                            num_i = 3;
                            break;
                        case 0x21D84:
                        case 0x21D8A:
                        case 0x21D90:
                            num_i = 4;
                            break;
                        case 0x21D85:
                        case 0x21D8B:
                        case 0x21D91:
                            num_i = 5;
                            break;
                        case 0x21D86:
                        case 0x21D8C:
                        case 0x21D92:
                            num_i = 6;
                            break;
                    }



                // Time is added straight to args.Fields, ahead of the value fields, while the rest
                // go through DefineMakeTotal or DefineEventPair; it is a DateTime field, and every
                // table here was registered with TableKeyTypeEnum.Time.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 4, 0x0B)));

                //Наработка прибора
                args.DefineMakeTotal(new TableFieldInfo("Tраб_общ_прибора", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x13)));
                // The preceding device-wide run-time field has no channel suffix, so the tables of
                // all six channels declare that same name, while this field and every later one
                // append num_i. Both are declared as UInt32 on the device side and stored as
                // TableFieldDataType.Double.
                args.DefineMakeTotal(new TableFieldInfo("Tраб_общ_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x17)));

                //Осредненные параметры
                args.DefineMakeTotal(new TableFieldInfo("Gv_средн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x23)));
                // Averaged values are declared with a MeasureUnitGroupTypeEnum rather than a fixed
                // unit, so GetTableFieldSettings can pick the unit from the matching UnitCode; for
                // example P_средн_ with UnitCode4 "1" comes out in kilopascals.
                args.DefineMakeTotal(new TableFieldInfo("P_средн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x27)));
                args.DefineMakeTotal(new TableFieldInfo("t_средн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x2B)));
                args.DefineMakeTotal(new TableFieldInfo("Gm_средн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.WeightExpense, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x2F)));
                // Gh_средн_ is the only field in the ThermalPower group, so UnitCode7 affects just
                // this field.
                args.DefineMakeTotal(new TableFieldInfo("Gh_средн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.ThermalPower, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x33)));

                // Мгновенные значения
                args.DefineMakeTotal(new TableFieldInfo("Pнас_пара_средн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x37)));
                // ДатчикG_ is in the Frequency group and follows UnitCode1, which can switch it to
                // milliamperes.
                args.DefineMakeTotal(new TableFieldInfo("ДатчикG_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Frequency, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x3B)));
                // ДатчикP_ is given the fixed MeasureUnitTypeEnum.MilliAmper instead of a group,
                // unlike its neighbours, and GetTableFieldSettings switches only on group types.
                args.DefineMakeTotal(new TableFieldInfo("ДатчикP_" + num_i.ToString(), MeasureUnitTypeEnum.MilliAmper, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x3F)));
                // ДатчикT_ is in the Resistance group and follows UnitCode2.
                args.DefineMakeTotal(new TableFieldInfo("ДатчикT_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Resistance, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x43)));

                // Минимаксные значения
                args.DefineMakeTotal(new TableFieldInfo("Gv_max_" + num_i.ToString(), MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x47)));
                // Max and min values reuse the VolumeExpense, Pressure and Temperature groups, so
                // they take the same units as the averaged fields of the same quantity.
                args.DefineMakeTotal(new TableFieldInfo("P_max_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x4B)));
                args.DefineMakeTotal(new TableFieldInfo("t_max_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x4F)));
                args.DefineMakeTotal(new TableFieldInfo("Gv_min_" + num_i.ToString(), MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x53)));
                args.DefineMakeTotal(new TableFieldInfo("P_min_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x57)));
                args.DefineMakeTotal(new TableFieldInfo("t_min_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x5B)));

                // Массы и тепло
                args.DefineMakeTotal(new TableFieldInfo("Mнас_пара_штн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x5F)));
                // These accumulators are UInt32 on the device side; M-prefixed fields follow
                // UnitCode9 through the Weight group and Q-prefixed fields follow UnitCode8
                // through ThermalEnergy.
                args.DefineMakeTotal(new TableFieldInfo("Mперегр_пара_штн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x63)));
                args.DefineMakeTotal(new TableFieldInfo("Qнас_пара_штн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x67)));
                args.DefineMakeTotal(new TableFieldInfo("Qперегр_пара_штн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x6B)));
                args.DefineMakeTotal(new TableFieldInfo("Mнас_пара_нештн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x6F)));
                args.DefineMakeTotal(new TableFieldInfo("Mперегр_пара_нештн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x73)));
                args.DefineMakeTotal(new TableFieldInfo("Qнас_пара_нештн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x77)));
                args.DefineMakeTotal(new TableFieldInfo("Qперегр_пара_нештн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x7B)));
                args.DefineMakeTotal(new TableFieldInfo("Mнас_пара_штн_нештн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x7F)));
                args.DefineMakeTotal(new TableFieldInfo("Mперегр_пара_штн_нештн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x83)));
                args.DefineMakeTotal(new TableFieldInfo("Qнас_пара_штн_нештн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x87)));
                args.DefineMakeTotal(new TableFieldInfo("Qперегр_пара_штн_нештн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x8B)));
                // The _нач_ block and the _кон_ block that follows each repeat the order of the
                // штн and нештн fields above: M before Q, нас before перегр.
                args.DefineMakeTotal(new TableFieldInfo("Mнас_пара_нач_штн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x8F)));
                args.DefineMakeTotal(new TableFieldInfo("Mперегр_пара_нач_штн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x93)));
                args.DefineMakeTotal(new TableFieldInfo("Qнас_пара_нач_штн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x97)));
                args.DefineMakeTotal(new TableFieldInfo("Qперегр_пара_нач_штн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x9B)));
                args.DefineMakeTotal(new TableFieldInfo("Mнас_пара_нач_нештн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x9F)));
                args.DefineMakeTotal(new TableFieldInfo("Mперегр_пара_нач_нештн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xA3)));
                args.DefineMakeTotal(new TableFieldInfo("Qнас_пара_нач_нештн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xA7)));
                args.DefineMakeTotal(new TableFieldInfo("Qперегр_пара_нач_нештн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xAB)));
                args.DefineMakeTotal(new TableFieldInfo("Mнас_пара_кон_штн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xAF)));
                args.DefineMakeTotal(new TableFieldInfo("Mперегр_пара_кон_штн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xB3)));
                args.DefineMakeTotal(new TableFieldInfo("Qнас_пара_кон_штн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xB7)));
                args.DefineMakeTotal(new TableFieldInfo("Qперегр_пара_кон_штн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xBB)));
                args.DefineMakeTotal(new TableFieldInfo("Mнас_пара_кон_нештн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xBF)));
                args.DefineMakeTotal(new TableFieldInfo("Mперегр_пара_кон_нештн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xC3)));
                args.DefineMakeTotal(new TableFieldInfo("Qнас_пара_кон_нештн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xC7)));
                args.DefineMakeTotal(new TableFieldInfo("Qперегр_пара_кон_нештн_" + num_i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xCB)));

                // Время работы в режимах
                args.DefineMakeTotal(new TableFieldInfo("Tраб_штн_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xCF)));
                // Time-in-mode counters are declared in MeasureUnitTypeEnum.Second rather than a
                // group, so no UnitCode setting applies to them; the last RealDeviceDataType value
                // keeps rising by 4 per field down to 0x14F.
                args.DefineMakeTotal(new TableFieldInfo("Tраб_нештн_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xD3)));
                args.DefineMakeTotal(new TableFieldInfo("Tнас_пара_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xD7)));
                args.DefineMakeTotal(new TableFieldInfo("Tперегр_пара_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xDB)));
                args.DefineMakeTotal(new TableFieldInfo("TGmax_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xDF)));
                args.DefineMakeTotal(new TableFieldInfo("TPmax_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xE3)));
                args.DefineMakeTotal(new TableFieldInfo("T_tmax_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xE7)));
                args.DefineMakeTotal(new TableFieldInfo("TGmin_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xEB)));
                args.DefineMakeTotal(new TableFieldInfo("TPmin_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xEF)));
                args.DefineMakeTotal(new TableFieldInfo("T_tmin_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xF3)));
                args.DefineMakeTotal(new TableFieldInfo("Tраб_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xF7)));
                args.DefineMakeTotal(new TableFieldInfo("Tэп_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xFB)));
                args.DefineMakeTotal(new TableFieldInfo("Tнегаз_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0xFF)));
                // The _нач_ counters, and the _кон_ counters from 340, repeat the first ten names
                // of the block above, Tраб_штн_ to T_tmin_, in the same order.
                args.DefineMakeTotal(new TableFieldInfo("Tраб_штн_нач_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x103)));
                args.DefineMakeTotal(new TableFieldInfo("Tраб_нештн_нач_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x107)));
                args.DefineMakeTotal(new TableFieldInfo("Tнас_пара_нач_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x10B)));
                args.DefineMakeTotal(new TableFieldInfo("Tперегр_пара_нач_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x10F)));
                args.DefineMakeTotal(new TableFieldInfo("TGmax_нач_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x113)));
                args.DefineMakeTotal(new TableFieldInfo("TPmax_нач_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x117)));
                args.DefineMakeTotal(new TableFieldInfo("T_tmax_нач_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x11B)));
                args.DefineMakeTotal(new TableFieldInfo("TGmin_нач_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x11F)));
                args.DefineMakeTotal(new TableFieldInfo("TPmin_нач_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x123)));
                args.DefineMakeTotal(new TableFieldInfo("T_tmin_нач_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x127)));
                args.DefineMakeTotal(new TableFieldInfo("Tраб_штн_кон_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x12B)));
                args.DefineMakeTotal(new TableFieldInfo("Tраб_нештн_кон_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x12F)));
                args.DefineMakeTotal(new TableFieldInfo("Tнас_пара_кон_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x133)));
                args.DefineMakeTotal(new TableFieldInfo("Tперегр_пара_кон_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x137)));
                args.DefineMakeTotal(new TableFieldInfo("TGmax_кон_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x13B)));
                args.DefineMakeTotal(new TableFieldInfo("TPmax_кон_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x13F)));
                args.DefineMakeTotal(new TableFieldInfo("T_tmax_кон_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x143)));
                args.DefineMakeTotal(new TableFieldInfo("TGmin_кон_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x147)));
                args.DefineMakeTotal(new TableFieldInfo("TPmin_кон_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x14B)));
                args.DefineMakeTotal(new TableFieldInfo("T_tmin_кон_" + num_i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x14F)));

                // Both status words go through DefineEventPair and are bound to the channel's
                // MeasureParam, looked up by the name the constructor loop built; if the tables
                // were defined before that loop, this indexer would not find "НС_" + num_i. The
                // field itself is named "НС" plus the number, without the underscore used in the
                // param key.
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НС_" + num_i.ToString()], "НС" + num_i.ToString(), TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, 0x1b)));
                // The first word is declared as a four-byte UInt32 and this one as a two-byte
                // UInt16, which holds the 18 and 6 bit codes that OnGetEquipEvents names.
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НекорРасч_" + num_i.ToString()], "НекорРасч_" + num_i.ToString(), TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 0x1f)));

            }


        }

        /// <summary>
        /// Метод, возвращающий список состояний параметра, вызывается из <see cref="MeasureParam.Events"/>
        /// </summary>
        /// <param name="args">Параметры</param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Event lists are chosen by group-name prefix, so the six "НС_i" groups share one list
            // and the six "НекорРасч_i" groups share another; a group whose name matches neither
            // prefix gets no events. This list covers codes 0x00 to 0x11, eighteen entries.
            if (args.EquipEventGroup.Name.StartsWith("НС_"))
            {
                args.DefineEquipEvent(0x00, "НДР: Неисправность датчика расхода");
                args.DefineEquipEvent(0x01, "НДД: Неисправность датчика давления");
                args.DefineEquipEvent(0x02, "НДТ: Неисправность датчика температуры");
                args.DefineEquipEvent(0x03, "КЗР: Контрактное значение расхода");
                args.DefineEquipEvent(0x04, "КЗД: Контрактное значение давления");
                args.DefineEquipEvent(0x05, "КЗТ: Контрактное значение температуры");
                args.DefineEquipEvent(0x06, "МАР: Расход больше MAX допустимого значения");
                args.DefineEquipEvent(0x07, "МАП: Давление больше MAX допустимого значения");
                args.DefineEquipEvent(0x08, "МАТ: Температура больше MAX допустимого значения");
                args.DefineEquipEvent(0x09, "МИР: Расход меньше MIN допустимого значения");
                args.DefineEquipEvent(0x0A, "МИП: Давление меньше MIN допустимого значения");
                args.DefineEquipEvent(0x0B, "МИТ: Температура меньше MIN допустимого значения");
                args.DefineEquipEvent(0x0C, "НУР: Подстановка штрафного значения расхода");
                args.DefineEquipEvent(0x0D, "НУП: Подстановка штрафного значения давления");
                args.DefineEquipEvent(0x0E, "НУТ: Подстановка штрафного значения температуры");
                args.DefineEquipEvent(0x0F, "НИП: Неверно измеренный параметр");
                args.DefineEquipEvent(0x10, "НПР: Среда не является паром");
                args.DefineEquipEvent(0x11, "НАС: Пар насыщенный");


                // Returning here ends the method once the first list is defined, so the second
                // prefix test is not reached.
                return;
            }
            // Six codes, 0x00 to 0x05, for each channel's second status word.
            if (args.EquipEventGroup.Name.StartsWith("НекорРасч_"))
            {
                args.DefineEquipEvent(0x00, "Некорректное значение расхода");
                args.DefineEquipEvent(0x01, "Некорректное значение давления");
                args.DefineEquipEvent(0x02, "Некорректное значение температуры");
                args.DefineEquipEvent(0x03, "Некорректное значение  массового расхода");
                args.DefineEquipEvent(0x04, "Некорректное значение тепловой мощности");
                args.DefineEquipEvent(0x05, "Некорректное значение насыщенного давления");

                return;
            }

        }

        #endregion

        #region GetTableFieldSettings

        public override TableFieldSettings GetTableFieldSettings(
                    TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // A field with no Settings or no unit group falls straight through to null, as does a
            // group not listed below or a UnitCode value with no case, such as a null setting.
            if ((tableField.Settings != null) && (tableField.Settings.MeasureUnitGroup != null))
            {
                // Each if has a single switch as its whole body, so every else binds to the if
                // before it and the chain tests groups in turn: Frequency uses UnitCode1,
                // Resistance UnitCode2, and so on to Weight with UnitCode9. Adding a second
                // statement to any branch without braces would reattach the next else. A switch
                // with no matching case ends the chain at the final return null.
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Frequency)
                    switch (equipSettings["UnitCode1"])
                    {
                        case "0":
                            return new TableFieldSettings(MeasureUnitTypeEnum.Hertz);
                        case "1":
                            return new TableFieldSettings(MeasureUnitTypeEnum.MilliAmper);
                    }
                else 
                        if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Resistance)
                            switch (equipSettings["UnitCode2"])
                            {
                                case "0":
                                    return new TableFieldSettings(MeasureUnitTypeEnum.Ohm);
                                case "1":
                                    return new TableFieldSettings(MeasureUnitTypeEnum.MilliAmper);
                            }
                else 
                        if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.VolumeExpense)
                            switch (equipSettings["UnitCode3"])
                            {
                                case "0":
                                    return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubicHour);
                                case "1":
                                    return new TableFieldSettings(MeasureUnitTypeEnum.LiterHour);

                            }
                else 
                        if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                            switch (equipSettings["UnitCode4"])
                            {
                                // Example: a P_max_ field with UnitCode4 "2" returns
                                // KiloGramForceSquareCentimeter.
                                case "0":
                                    return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                                case "1":
                                    return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
                                case "2":
                                    return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                            }
                 else
                            if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Temperature)
                                switch (equipSettings["UnitCode5"])
                                {
                                    case "0":
                                        return new TableFieldSettings(MeasureUnitTypeEnum.Celsius);
                                    case "1":
                                        return new TableFieldSettings(MeasureUnitTypeEnum.Kelvin);
                                }
                 else
                                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.WeightExpense)
                                    switch (equipSettings["UnitCode6"])
                                    {
                                        // UnitCode6 has three cases, like UnitCode4; "2" selects
                                        // GramPerSecond.
                                        case "0":
                                            return new TableFieldSettings(MeasureUnitTypeEnum.KilogramPerHour);
                                        case "1":
                                            return new TableFieldSettings(MeasureUnitTypeEnum.TonPerHour);
                                        case "2":
                                            return new TableFieldSettings(MeasureUnitTypeEnum.GramPerSecond);

                                    }
                 else
                                    if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalPower)
                                        switch (equipSettings["UnitCode7"])
                                        {
                                            case "0":
                                                return new TableFieldSettings(MeasureUnitTypeEnum.GigaCaloriePerHour);
                                            case "1":
                                                return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoulePerHour);

                                        }
                 else
                                        if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                                            switch (equipSettings["UnitCode8"])
                                            {
                                                case "0":
                                                    return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                                                case "1":
                                                    return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);

                                            }
                 else
                                            if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
                                                switch (equipSettings["UnitCode9"])
                                                {
                                                    case "0":
                                                        return new TableFieldSettings(MeasureUnitTypeEnum.Ton);
                                                    case "1":
                                                        return new TableFieldSettings(MeasureUnitTypeEnum.KiloGram);

                                                }
            }
            // Reached by any field without a matching group and code; the caller gets null rather
            // than a default unit.
            return null;
        }

        #endregion
        
        #region GetTableRowTimeType

        /// <summary>
        /// Возвращает тип обозначения времени записи в строках архива запрашиваемой таблицы. Метод вызывается из <see cref="Server.ArchiveSubtasks.ReadArchiveSubtask.Run"/>.
        /// По умолчанию равен <see cref="TableRowTimeTypeEnum.EndOfInterval"/>
        /// </summary>
        /// <param name="tableInfo">Информация о запрашиваемой таблице</param>
        /// <returns>Тип обозначения времени записи в строках архива запрашиваемой таблицы</returns>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // tableInfo is not examined, so the hour, day and month tables of every channel all
            // get the same row time type.
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        #endregion
    }
}
