/*
 * Describes one device type to the surrounding framework, all inside the constructor: its
 * capabilities, driver file, connection type, register ranges to skip, setting parameters,
 * measured parameters, two measuring channels, event groups and archive tables. The overrides
 * below are callbacks that reuse what the constructor set up. OnGetVersionGroup maps a version
 * string to group 0 or -1, and OnCheckEquipSettings builds its result from it.
 * OnProcessEquipSettingResponses copies read responses into the settings object, keyed by the same
 * parameter ids used in the DefineSettings calls. OnDefineTable and OnGetEquipEvents look up
 * measured parameters, channels and event groups by the exact names given in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Представляет информацию о типе прибора для прибора Взлёт ИВК-102П.
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_IVK_102P : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Инициализация экземпляра типа EquipTypeInfo_Galleza_IVK_102P.
        /// </summary>
        /// <param name="settings">Параметры определения типа прибора.</param>
        internal EquipTypeInfo_Galleza_IVK_102P(EquipTypeInfoSettings settings)
            : base(settings)
        {
            //Возможности прибора
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = "Ivk102p.dll";

            // Тип подключения
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            AllowProtocolMerge = true;
            // 152 is also the last argument of table 70514 further down. The register map that
            // follows holds one array of bound pairs for each of the keys 3 and 4.
            DataBufferSize = 152;

            // регистры, отсутствующие в устройстве
            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]> {
                { 3, new Range<int>[] {
                          new Range<int>(     1,     1),
                          new Range<int>(     4,     5),
                          new Range<int>(     7,     8),
                          new Range<int>(    10,    12),
                          new Range<int>(    14,    16),
                          new Range<int>(    18,    18),
                          new Range<int>(    23,    23),
                          new Range<int>(    26,    26),
                          new Range<int>(    29,    29),
                          new Range<int>(    42,    49),
                          new Range<int>(    54, 16387),
                          new Range<int>( 16393, 32767),
                          new Range<int>( 32776, 32777),
                          new Range<int>( 32780, 32781),
                          new Range<int>( 32784, 32791),
                          new Range<int>( 32794, 49171),
                          new Range<int>( 49174, 49175),
                          new Range<int>( 49178, 49179),
                          new Range<int>( 49182, 49207),
                          new Range<int>( 49214, 49241),
                          new Range<int>( 49244, 49249),
                          new Range<int>( 49252, 49253),

                } },
                { 4, new Range<int>[] {
                          new Range<int>(     1,     1),
                          new Range<int>(     3,     3),
                          new Range<int>(     5,     5),
                          new Range<int>(     7,    17),
                          new Range<int>(    21, 16383),
                          new Range<int>( 16385, 16387),
                          new Range<int>( 16392, 16395),
                          new Range<int>( 16397, 16410),
                          new Range<int>( 16414, 32793),
                          new Range<int>( 32814, 32821),
                          new Range<int>( 32824, 32831),
                          new Range<int>( 32840, 32853),
                          new Range<int>( 32856, 49157),
                          new Range<int>( 49160, 49161),
                          new Range<int>( 49164, 49177),
                          new Range<int>( 49180, 49207),
                } },
            });

            //Настроечные параметры
            DefineSettings(new EquipSettingParam(70420, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("GALLEZA 82.01.91.11", "82.01.91.11 и выше");
            // Id 70467 returns as a response in OnProcessEquipSettingResponses. Its value goes
            // into TempData["SerialNumber"], not into a setting slot by name.
            DefineSettings(new EquipSettingParam(70467, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // Shares id 70467 with SerialNumber and is hidden with Visible = false, so two setting
            // definitions point at the same parameter id.
            DefineSettings(new EquipSettingParam(70467, EquipSettingParamPurposeEnum.All, null, "FictionSerialNumber", "Заводской номер прибора")).Visible = false;
            // Responses for id 70436 are parsed as integers into settings index 1.
            // OnCheckEquipSettings accepts 0..23 there, so a stored 24 raises NoSettings.
            DefineSettings(new EquipSettingParam(70436, EquipSettingParamPurposeEnum.Equip, null, "UnitCode1", "Контрактный час"));
            // Responses for id 70438 are parsed as integers into settings index 2.
            // OnCheckEquipSettings accepts 1..28 there, so a stored 0 or 29 raises NoSettings.
            DefineSettings(new EquipSettingParam(70438, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Контрактный день"));
            // The three checksum settings are ReadOnly. OnProcessEquipSettingResponses fills them
            // by name ("CrcSoftware", "CrcCalibration", "CrcSettings"), so each name here must
            // stay in step with the string used there.
            DefineSettings(new EquipSettingParam(71579, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware", "Контрольная сумма ПО")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(71580, EquipSettingParamPurposeEnum.Equip, null, "CrcCalibration", "Контрольная сумма калибровочных параметров")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(71581, EquipSettingParamPurposeEnum.Equip, null, "CrcSettings", "Контрольная сумма настроечных параметров")).ReadOnly = true;

            //Устанавливаем подерживаемые типы систем учёта
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            //глобальные величины
            DefineMeasureParam(new MeasureParam("Time", 70469, CommonParamEnum.DateTime, CommonParamEnum.SetDateTime));
            // Reuses ids 70436 and 70438 from the UnitCode settings above, so the same parameter
            // is exposed both as a setting and as a measured value.
            DefineMeasureParam(new MeasureParam("ContractTime", 70436, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 70438, CommonParamEnum.ContractDay));

            // Same ids as the three checksum settings. Here they are measured parameters tagged
            // with the matching CommonParamEnum values.
            DefineMeasureParam(new MeasureParam("КСПО", 71579, CommonParamEnum.CrcSoftware));
            DefineMeasureParam(new MeasureParam("КСК", 71580, CommonParamEnum.CrcCalibration));
            DefineMeasureParam(new MeasureParam("КС", 71581, CommonParamEnum.CrcSettings));

            // System number 1 is the single measuring system. Both channels and the system-wide
            // parameters СИ, СС, P and Tвп attach to it.
            MeasureSystem measureSystemVodogr = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(measureSystemVodogr);

            //Создаём группы каналов измерений
            var measureChannelGroup = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            // A single group with the AllowDifferentChannels flag. Both channels created in the
            // loop join it, so they are defined in the same group.
            DefineMeasureChannelGroup(measureChannelGroup);

            //Создаём каналы измерений
            for (int chNum = 1; chNum <= 2; chNum++)
            {
                // Channel numbers 1 and 2 come from the loop counter. Each channel accepts the
                // same five scheme channel types and belongs to the measuring system created
                // above.
                var measureChannel = new MeasureChannel(
                    measureChannelGroup,
                    chNum,
                    string.Format("Канал {0}", chNum),
                    measureSystemVodogr,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Refill
                );

                // The channel is registered before any parameter that refers to it is defined.
                DefineMeasureChannel(measureChannel);


                // Only channel 1 gets direct volume (V1, id 70483) and flow (QV1, id 70493). Only
                // channel 2 gets reverse volume (V2, id 70488) and flow (QV2, id 70496). Any other
                // chNum would add neither pair, but the loop bound is 2.
                switch (chNum)
                {
                    case 1:
                        DefineMeasureParam(new MeasureParam(measureChannel, "V1", 70483, CommonParamEnum.Volume, CommonParamEnum.VolumeDirect));
                        DefineMeasureParam(new MeasureParam(measureChannel, "QV1", 70493, CommonParamEnum.ExpenseVolume, CommonParamEnum.ExpenseVolumeDirect));
                        break;
                    case 2:
                        DefineMeasureParam(new MeasureParam(measureChannel, "V2", 70488, CommonParamEnum.Volume, CommonParamEnum.VolumeReverse));
                        DefineMeasureParam(new MeasureParam(measureChannel, "QV2", 70496, CommonParamEnum.ExpenseVolume, CommonParamEnum.ExpenseVolumeReverse));
                        break;
                }

                // These time parameters carry no parameter id. Their names come from the channel
                // number: chNum = 2 gives "TV2min" and "TV2max". OnDefineTable looks them up by
                // these exact strings.
                DefineMeasureParam(new MeasureParam(measureChannel, string.Format("TV{0}min", chNum), CommonParamEnum.TimeGLessGminChannel));
                DefineMeasureParam(new MeasureParam(measureChannel, string.Format("TV{0}max", chNum), CommonParamEnum.TimeGMoreGmaxChannel));

                // The number comes after the prefix here, unlike the TV names: chNum = 1 gives
                // "TPmin1" and "TPmax1". OnDefineTable uses this spelling.
                DefineMeasureParam(new MeasureParam(measureChannel, string.Format("TPmin{0}", chNum), CommonParamEnum.TimePLessPminChannel));
                DefineMeasureParam(new MeasureParam(measureChannel, string.Format("TPmax{0}", chNum), CommonParamEnum.TimePMorePmaxChannel));

                // With chNum = 2 these become "TссПР2" and "TfПР2". The same literals appear in
                // OnDefineTable, so a change to either format string must be repeated there.
                DefineMeasureParam(new MeasureParam(measureChannel, string.Format("TссПР{0}", chNum), CommonParamEnum.TimeIdleSensorNotLinkChannel));
                DefineMeasureParam(new MeasureParam(measureChannel, string.Format("TfПР{0}", chNum), CommonParamEnum.TimeIdleSensorFailureChannel));

            }

            // The only system-level status word with a parameter id (70459), defined with
            // StatusWordFormatEnum.Binary. Event group "СИ" is attached to it below.
            DefineMeasureParam(new MeasureParam(measureSystemVodogr, "СИ", 70459, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // A second status word with no parameter id. It carries event group "СС".
            DefineMeasureParam(new MeasureParam(measureSystemVodogr, "СС", CommonParamEnum.StatusWord));
            // Pressure is defined once for the whole system, not per channel. Every table layout
            // in OnDefineTable starts with Time and then this "P".
            DefineMeasureParam(new MeasureParam(measureSystemVodogr, "P", 70490, CommonParamEnum.Pressure));
            // Tвп has no parameter id. It appears as a total only in tables 70514, 70512, 70513
            // and 70511.
            DefineMeasureParam(new MeasureParam(measureSystemVodogr, "Tвп", CommonParamEnum.TimeExternalPowerLack));
            
            // Both groups are looked up through MeasureParams by the names just defined.
            // OnGetEquipEvents picks bit lists by the prefixes "СИ" and "СС" of the group name, so
            // renaming a group changes which events it gets.
            DefineEquipEventGroup(MeasureParams["СИ"], new EquipEventGroup("СИ", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["СС"], new EquipEventGroup("СС", BitNumberStyleEnum.BitNumber));

            //Определяем таблицы
            //Типы ключей для архнивных таблиц 
            // 70514 - Часовые MS_HH_DD_MM_YY
            // 70512 - Суточные YY_MM_DD
            // 70513 - Суточные YY_MM_DD
            // 70511 - Минутные MS_HH_DD_MM_YY
            // 70424 - Часовые MS_HH_DD_MM_YY
            // 70427 - Суточные YY_MM_DD
            // 70429 - Суточные YY_MM_DD
            // 70431 - Минутные MS_HH_DD_MM_YY
            // 70423 - LOG_YY_MM_DD_HH_MM
            // 70425 - LOG_YY_MM_DD_HH_MM
            // 70426 - LOG_YY_MM_DD_HH_MM
            // 70428 - LOG_YY_MM_DD_HH_MM
            // 70430 - LOG_YY_MM_DD_HH_MM

            DefineTable(new TableInfo(70514, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 152));
            // Day table; its fields come from the 70512/70513 case of OnDefineTable.
            DefineTable(new TableInfo(70512, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 185, 45));
            // The extra argument is Tables[70512], read through the indexer. 70512 must therefore
            // already be defined, so this call cannot move above the previous one.
            DefineTable(new TableInfo(70513, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 45), Tables[70512]);
            // Uses false in the third argument, unlike the three tables above. Its layout is the
            // 70511 case in OnDefineTable.
            DefineTable(new TableInfo(70511, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 32));
            // Tables 70427 and 70429 below pass Tables[70424], so this definition must come first.
            DefineTable(new TableInfo(70424, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 31));
            // Day and month tables linked to 70424. They share one case in OnDefineTable, and like
            // 70424 they have no Tвп total.
            DefineTable(new TableInfo(70427, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, 43), Tables[70424]);
            DefineTable(new TableInfo(70429, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48, 43), Tables[70424]);
            // Hour-type table whose layout, like 70514, ends with sixty extra pressure fields
            // P0..P59.
            DefineTable(new TableInfo(70431, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 151));
            // Its period is ArchiveTimeSpan.FromTimes(0, 1, 0), not an ArchiveTypeEnum value. Its
            // count is 240 * 60 = 14400. OnDefineTable gives it only Time and P.
            DefineTable(new TableInfo(70423, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 1, 0), 240 * 60, 8));
        }

        /// <summary>
        /// Вызывается при получении версии для определения индекса группы версий данного прибора.
        /// </summary>
        /// <param name="version">Версия прибора.</param>
        /// <returns>Индекс группы версий или -1, если не удалось определить.</returns>
        protected override int OnGetVersionGroup(string version)
        {
            // The method reads the first four integer parts of the string. A null result means the
            // parts could not be taken, and the method returns -1.
            var versionInt = GetVersionParts(version, 2, 4);
            // Parts 82, 1, 91 must match exactly and the fourth must be at least 11. For example,
            // 82,1,91,11 and 82,1,91,40 give group 0, while 82,1,91,10 and 82,1,92,0 give -1.
            if (versionInt != null) 
            {
                //"82.01.91.11" "82.01.91.11 и выше"
                if (versionInt[0] == 82 && versionInt[1] == 1 && versionInt[2] == 91 && versionInt[3] >= 11) return 0;
            }
            // Any version not matched above falls through to -1. OnCheckEquipSettings treats -1 as
            // NoVersion.
            return -1;
        }

        /// <summary>
        /// Вызывается при необходимости проверки настроек прибора.
        /// </summary>
        /// <param name="equipSettings">Настройки прибора.</param>
        /// <param name="checkReason">Причина проверки.</param>
        /// <returns>Результат проверки настроек прибора.</returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Starts at Ok and adds flags with |=. One call can return NoVersion and NoSettings
            // together, for example an unknown version with a contract hour of 25.
            var result = EquipSettingsCheckResultEnum.Ok;
            // Calls this class's own version mapping on the stored version string. Any result
            // other than -1 counts as known.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;

            // Index 1 holds the integer read from id 70436 and must lie in 0..23: 0 and 23 pass,
            // -1 and 24 fail.
            if (equipSettings[1] < 0 || equipSettings[1] > 23) result |= EquipSettingsCheckResultEnum.NoSettings;
            // Index 2 holds the integer read from id 70438 and must lie in 1..28: 1 and 28 pass, 0
            // and 29 fail. Both range checks set the same NoSettings flag, so the result does not
            // say which one failed.
            if (equipSettings[2] < 1 || equipSettings[2] > 28) result |= EquipSettingsCheckResultEnum.NoSettings;
            return result;
        }

        /// <summary>
        /// Вызывается после считывания настроек прибора для их анализа.
        /// </summary>
        /// <param name="esProcessInfo">Информация о процессе считывания/записи настроек прибора.</param>
        /// <param name="responses">Список прочитанных ответных запросов.</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, System.Collections.Generic.List<Transport.RequestDef> responses)
        {
            // Responses are applied in list order. If two responses carry the same ParamId, the
            // later one overwrites the earlier value.
            foreach (var response in responses)
            {
                // Each response is parsed once, and every case below uses only the first parsed
                // value, Values[0].
                var rd = ResponseData.Parse(response);
                // ParamIds not listed below are skipped without effect.
                switch (response.ParamId)
                {
                    case 70420://Версия прибора
                        // The version text is stored as-is under "Version". OnCheckEquipSettings
                        // later passes equipSettings.Version to OnGetVersionGroup.
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        break;
                    case 70467://Заводской номер
                        // Written to TempData rather than to a named setting, so neither
                        // SerialNumber nor FictionSerialNumber is assigned directly here.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        break;
                    case 70436://Контрактное время
                        // int.Parse requires plain integer text. A value such as "7.0" or an empty
                        // string throws instead of being stored.
                        esProcessInfo.EquipSettingsInfo[1] = int.Parse(rd.Values[0]);
                        break;
                    case 70438://Контрактный день
                        // Stored at index 2, the slot OnCheckEquipSettings limits to 1..28.
                        esProcessInfo.EquipSettingsInfo[2] = int.Parse(rd.Values[0]);
                        break;
                    case 71579://CRC ПО
                        // The three checksum values are kept as strings under the names defined in
                        // the constructor, with no parsing.
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = rd.Values[0];
                        break;
                    case 71580://CRC калибровочных параметров
                        esProcessInfo.EquipSettingsInfo["CrcCalibration"] = rd.Values[0];
                        break;
                    case 71581://CRC настроечных параметров
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = rd.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Вызывается перед созданием таблицы архива.
        /// </summary>
        /// <param name="args">Параметры отпределения таблицы архива.</param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // The layout is chosen by the table's parameter id. Ids without a case leave
            // args.Fields unchanged.
            var pId = args.Table.ParamId;
            switch (pId)
            {
                // Field order for this table: Time, P, delta-tracked V1 and V2, event pair СИ,
                // twelve minute totals, Tвп, event pair СС, then sixty pressure fields.
                case 70514://Часовой MS_HH_DD_MM_YY
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                    // V1 and V2 are defined through DefineMakeDelta in liters with
                    // TableIntegratorMaxValue.ZeroValue_1_000_000_000, not added as plain fields.
                    // The same pair appears in every case except 70423.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2"], "V2", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // СИ is defined through DefineEventPair as UInt32, and СС gets the same
                    // treatment at the end of the list.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СИ"], "СИ", TableFieldDataType.UInt32));

                    // Each time parameter goes through DefineMakeTotal in minutes. The names must
                    // match those built with string.Format in the constructor loop, "TV{0}min" and
                    // "TV{0}max".
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV1min"], "TV1min", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV1max"], "TV1max", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV2min"], "TV2min", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV2max"], "TV2max", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    // Pressure time totals use the "TPmin{n}" / "TPmax{n}" spelling from the
                    // constructor.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmin1"], "TPmin1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmax1"], "TPmax1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmin2"], "TPmin2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmax2"], "TPmax2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    // Sensor idle totals for both channels, using the same literal names as the
                    // constructor's format strings.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TссПР1"], "TссПР1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TfПР1"], "TfПР1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TссПР2"], "TссПР2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TfПР2"], "TfПР2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    // Tвп is added here and in the 70512/70513 and 70511 cases, but not for 70424,
                    // 70427, 70429 or 70431.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tвп"], "Tвп", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    // СС is the last event pair. Fields added after it, such as the pressure
                    // series below, follow it in order.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СС"], "СС", TableFieldDataType.UInt32));

                    // Adds sixty pressure fields named P0 through P59 in kilopascals, with no
                    // measured parameter attached. For example, i = 0 gives "P0" and i = 59 gives
                    // "P59".
                    for (int i = 0; i < 60; i++)
                    {
                        args.Fields.Add(new TableFieldInfo("P" + i.ToString(), MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                    }
                    break;

                // Day and month tables share this layout. It matches 70514 but has no P0..P59
                // series.
                case 70512://Суточный YY_MM_DD
                case 70513://Суточный YY_MM_DD
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2"], "V2", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СИ"], "СИ", TableFieldDataType.UInt32));

                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV1min"], "TV1min", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV1max"], "TV1max", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV2min"], "TV2min", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV2max"], "TV2max", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmin1"], "TPmin1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmax1"], "TPmax1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmin2"], "TPmin2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmax2"], "TPmax2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TссПР1"], "TссПР1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TfПР1"], "TfПР1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TссПР2"], "TссПР2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TfПР2"], "TfПР2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tвп"], "Tвп", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СС"], "СС", TableFieldDataType.UInt32));
                    break;

                // Same fields as the 70512/70513 case, including Tвп, and no pressure series.
                case 70511://Минутный MS_HH_DD_MM_YY
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2"], "V2", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СИ"], "СИ", TableFieldDataType.UInt32));

                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV1min"], "TV1min", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV1max"], "TV1max", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV2min"], "TV2min", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV2max"], "TV2max", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmin1"], "TPmin1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmax1"], "TPmax1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmin2"], "TPmin2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmax2"], "TPmax2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TссПР1"], "TссПР1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TfПР1"], "TfПР1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TссПР2"], "TссПР2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TfПР2"], "TfПР2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tвп"], "Tвп", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СС"], "СС", TableFieldDataType.UInt32));
                    break;

                // Same as the 70511 layout but without the Tвп total. The linked tables 70427 and
                // 70429 use the same set.
                case 70424://Часовой MS_HH_DD_MM_YY
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2"], "V2", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СИ"], "СИ", TableFieldDataType.UInt32));

                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV1min"], "TV1min", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV1max"], "TV1max", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV2min"], "TV2min", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV2max"], "TV2max", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmin1"], "TPmin1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmax1"], "TPmax1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmin2"], "TPmin2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmax2"], "TPmax2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TссПР1"], "TссПР1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TfПР1"], "TfПР1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TссПР2"], "TссПР2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TfПР2"], "TfПР2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СС"], "СС", TableFieldDataType.UInt32));
                    break;
                    
                // Identical field list to 70424, the table these two are linked to in the
                // constructor.
                case 70427://Суточный YY_MM_DD
                case 70429://Суточный YY_MM_DD
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2"], "V2", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СИ"], "СИ", TableFieldDataType.UInt32));

                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV1min"], "TV1min", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV1max"], "TV1max", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV2min"], "TV2min", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV2max"], "TV2max", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmin1"], "TPmin1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmax1"], "TPmax1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmin2"], "TPmin2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmax2"], "TPmax2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TссПР1"], "TссПР1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TfПР1"], "TfПР1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TссПР2"], "TссПР2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TfПР2"], "TfПР2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СС"], "СС", TableFieldDataType.UInt32));
                    break;
                // Same fields as 70424, followed by the sixty-field pressure series that 70514
                // also has.
                case 70431://Минутный MS_HH_DD_MM_YY
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2"], "V2", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СИ"], "СИ", TableFieldDataType.UInt32));

                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV1min"], "TV1min", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV1max"], "TV1max", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV2min"], "TV2min", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV2max"], "TV2max", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmin1"], "TPmin1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmax1"], "TPmax1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmin2"], "TPmin2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmax2"], "TPmax2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TссПР1"], "TссПР1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TfПР1"], "TfПР1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TссПР2"], "TссПР2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TfПР2"], "TfПР2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СС"], "СС", TableFieldDataType.UInt32));

                    // The same P0..P59 loop as in the 70514 case; both cases must change together
                    // to keep the two series alike.
                    for (int i = 0; i < 60; i++)
                    {
                        args.Fields.Add(new TableFieldInfo("P" + i.ToString(), MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                    }
                    break;
                    
                // Table 70423 gets only a timestamp and the system pressure: no volumes, totals or
                // event pairs.
                case 70423:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                    break;
            }
        }

        /// <summary>
        /// Вызывается для получения списка событий для указанной группы состояний.
        /// </summary>
        /// <param name="args">Параметры.</param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Matches by prefix, so any event group whose name starts with "СИ" gets this bit
            // list. Both checks are separate ifs, and a name can start with only one of the two
            // prefixes.
            if (args.EquipEventGroup.Name.StartsWith("СИ"))
            {
                // Channels are keyed by number, and the constructor creates numbers 1 and 2.
                // ToDictionary throws if two channels share a number, and mChannels[1] /
                // mChannels[2] throw if a number is missing.
                var mChannels = this.MeasureChannels.ToDictionary(it => it.Number);

                // Bits given only a caption, such as 0 and 2, get no DefineMeaning call and so no
                // common event type.
                args.DefineEquipEvent(  0, "Отсутствие питания ПР1");
                // Bit 1 is tied to channel 1 and bit 3 to channel 2, both as
                // Failure_ExpenseVolumeSensor.
                args.DefineEquipEvent(  1, "Превышение частоты ПР1")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mChannels[1]);
                args.DefineEquipEvent(  2, "Отсутствие питания ПР2");
                args.DefineEquipEvent(  3, "Превышение частоты ПР2")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mChannels[2]);
                // Bits 4 to 7 are flow range events: high and low for QV1 on channel 1 (bits 4,
                // 5), then for QV2 on channel 2 (bits 6, 7).
                args.DefineEquipEvent(  4, "QV1 больше максимума")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mChannels[1]);
                args.DefineEquipEvent(  5, "QV1 меньше минимума")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mChannels[1]);
                args.DefineEquipEvent(  6, "QV2 больше максимума")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mChannels[2]);
                args.DefineEquipEvent(  7, "QV2 меньше минимума")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mChannels[2]);
                // The pressure bits 8 to 11 have captions only and no DefineMeaning call.
                args.DefineEquipEvent(  8, "P больше максимума для выхода 1");
                args.DefineEquipEvent(  9, "P меньше минимума для выхода 1");
                args.DefineEquipEvent( 10, "P больше максимума для выхода 2");
                args.DefineEquipEvent( 11, "P меньше минимума для выхода 2");
                // Bit 12 is given a meaning with no channel argument, ExternalPowerLack_Equip.
                args.DefineEquipEvent( 12, "Отсутствие внешнего питания")
                    .DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
            }

            // Status group "СС" defines bits 0 to 3, 6 and 7 only. Bits 4 and 5 are not given
            // events.
            if (args.EquipEventGroup.Name.StartsWith("СС"))
            {
                args.DefineEquipEvent(0, "Сброс накопления");
                args.DefineEquipEvent(1, "Сбой времени");
                args.DefineEquipEvent(2, "Режим СЕРВИС, НАСТРОЙКА");
                args.DefineEquipEvent(3, "Перевод времени в интервале");
                // None of the "СС" bits gets a DefineMeaning call, so all six stay caption-only
                // events.
                args.DefineEquipEvent(6, "Пустая запись");
                args.DefineEquipEvent(7, "Сбой записи (ошибка контрольной суммы)");
            }

        }
    }
}
