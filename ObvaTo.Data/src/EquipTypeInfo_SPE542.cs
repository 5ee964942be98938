/*
 * Describes one metering device type: the constructor registers its configuration settings,
 * measured parameters, status-word event groups and archive tables, and the overrides then handle
 * that device's data. Setting responses are parsed into string values in EquipSettingsInfo, and
 * OnCheckEquipSettings and OnGetTableSpan later read them back by key. The averaging time
 * ("UnitCode14") and calculation period ("UnitCode15") decide the real interval of most time-keyed
 * archive tables. OnGetEquipEvents names each bit of a status word and OnGetEquipGroupValues sets
 * those bits from a device string, so both must keep the same bit layout. The channel range 1..128
 * matches the 128 channels given fields in the three archive tables and the 8 status words of 16
 * channels each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Данные СПЕ542
    /// </summary>
    public sealed class EquipTypeInfo_SPE542 : EquipTypeInfoSpData3
    {
        /// <summary>
        /// Builds the whole type description in one pass. The setting ids used here must match the
        /// case labels in OnProcessEquipSettingResponses, and the table ids must match those in
        /// OnDefineTable and OnGetTableSpan.
        /// </summary>
        internal EquipTypeInfo_SPE542(EquipTypeInfoSettings settings) : base(settings)
        {
            #region Конфигурация
            // Declares that this type supports both current parameters and archives.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            // The version is read from the device and shown, but it cannot be edited.
            DefineSettings(new EquipSettingParam(14552, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(14505, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // A List setting may take only the keys added below. Each key is the raw value that
            // OnProcessEquipSettingResponses stores from the device response.
            var f = DefineSettings(new EquipSettingParam(14698, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единица измерения энергии и мощности", EquipSettingParamValueTypeEnum.List));
            f.values.Add("0", "кВт (квар), кВт*ч (квар*ч)");
            f.values.Add("1", "МВт (Мвар), МВт*ч (Мвар*ч)");
            // UnitCode2..UnitCode15 must all be present for OnCheckEquipSettings to return Ok, so
            // adding or removing one here means changing that check as well.
            DefineSettings(new EquipSettingParam(14699, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Дискретность показаний прибора по мощности", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(14700, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Дискретность показаний прибора по энергии", EquipSettingParamValueTypeEnum.String));
            // Ids 14519 and 14520 are defined both as settings (UnitCode4/UnitCode5) and as
            // measured parameters (ContractTime/ContractDay) further down.
            DefineSettings(new EquipSettingParam(14519, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Контрактный час"));
            DefineSettings(new EquipSettingParam(14520, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Контрактный день"));
            DefineSettings(new EquipSettingParam(14701, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Назначение каналов головного модуля сумматора", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(14702, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Назначение каналов 1-го адаптера расширения", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(14703, EquipSettingParamPurposeEnum.All, null, "UnitCode8", "Назначение каналов 2-го адаптера расширения", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(14704, EquipSettingParamPurposeEnum.All, null, "UnitCode9", "Назначение каналов 3-го адаптера расширения", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(14705, EquipSettingParamPurposeEnum.All, null, "UnitCode10", "Назначение каналов 4-го адаптера расширения", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(14706, EquipSettingParamPurposeEnum.All, null, "UnitCode11", "Назначение каналов 5-го адаптера расширения", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(14707, EquipSettingParamPurposeEnum.All, null, "UnitCode12", "Назначение каналов 6-го адаптера расширения", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(14708, EquipSettingParamPurposeEnum.All, null, "UnitCode13", "Назначение каналов 7-го адаптера расширения", EquipSettingParamValueTypeEnum.String));
            // The keys "30" and "60" are compared as strings in OnGetTableSpan. A key added here
            // without a matching case there leaves the table span Empty.
            var g = DefineSettings(new EquipSettingParam(14721, EquipSettingParamPurposeEnum.All, null, "UnitCode14", "Время усреднения", EquipSettingParamValueTypeEnum.List));
            g.values.Add("30", "30 мин");
            g.values.Add("60", "1 час");
            // The keys "1", "3" and "5" map in OnGetTableSpan to 1-, 3- and 5-minute spans for the
            // calculation-period tables.
            var h = DefineSettings(new EquipSettingParam(14722, EquipSettingParamPurposeEnum.All, null, "UnitCode15", "Период вычислений", EquipSettingParamValueTypeEnum.List));
            h.values.Add("1", "1 мин");
            h.values.Add("3", "3 мин");
            h.values.Add("5", "5 мин");
            #endregion

            SchemeSystemType = SchemeSystemTypeEnum.ES;

            #region Параметры
            // Time and the contract hour/day are registered as common parameters, so they can be
            // found by role and not only by id.
            DefineMeasureParam(new MeasureParam("Time", 14697, CommonParamEnum.DateTime));	//Время
            DefineMeasureParam(new MeasureParam("ContractTime", 14519, CommonParamEnum.ContractTime));	//Контрактный час	
            DefineMeasureParam(new MeasureParam("ContractDay", 14520, CommonParamEnum.ContractDay));	//Контрактный день
            #endregion

            #region Системы измерений
            var sysE = new MeasureSystem(1, "ЭС");
            DefineMeasureSystem(sysE);
            #endregion

            #region Группы каналов
            var grpTariff = new MeasureChannelGroup(1, "Тариф");
            DefineMeasureChannelGroup(grpTariff);
            #endregion

            #region Датчики
            // Parameter ids of the seven channel status words СКА1..СКА7, indexed by number minus
            // one: СКА1 is 14711 and СКА7 is 14717.
            int[] valsSkam = new int[] {
                14711, 14712, 14713, 14714, 14715, 14716, 14717,
            };

            // The summator status word uses plain bit numbering, while the channel words below use
            // BitNumberPlusOne. Its bits are filled by the САп branch of OnGetEquipGroupValues.
            DefineMeasureParam(new MeasureParam("САп", 14709, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));	 //Статусное слово сумматора
            DefineEquipEventGroup(MeasureParams["САп"], new EquipEventGroup("САп", BitNumberStyleEnum.BitNumber));

            // The status word of the head module. OnGetEquipEvents maps its 16 bits to channels
            // 1..16.
            DefineMeasureParam(new MeasureParam("СКМ", 14710, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord)); //Статусное слово головного модуля
            DefineEquipEventGroup(MeasureParams["СКМ"], new EquipEventGroup("СКМ", BitNumberStyleEnum.BitNumberPlusOne));

            // The upper bound 7 must stay equal to the length of valsSkam, because a larger bound
            // would index past the end of the array.
            for (int i = 1; i <= 7; i++)
            {
                // Each status word is registered before its event group, because
                // DefineEquipEventGroup looks it up by name in MeasureParams.
                DefineMeasureParam(new MeasureParam("СКА" + i, valsSkam[i - 1], true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord)); //Статусные слова каналов
                DefineEquipEventGroup(MeasureParams["СКА" + i], new EquipEventGroup("СКА" + i, BitNumberStyleEnum.BitNumberPlusOne));
            }
            #endregion

            #region Таблицы
            // Every table is keyed by time. The span given here is the default, the number is the
            // record depth, and OnGetTableSpan may replace the span depending on the settings that
            // were read.
            DefineTable(new TableInfo(14696, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 1, 0), 60, Byte.MinValue));
            // Only 14718, 14719 and 14720 pass true as the third argument, and these are the same
            // three tables whose fields OnDefineTable builds. At a 30-minute span, 2160 records
            // cover 45 days.
            DefineTable(new TableInfo(14718, TableKeyTypeEnum.Time, true, ArchiveTimeSpan.FromTimes(0, 30, 0), 2160, Byte.MinValue));
            // Day tables keep 185 records and month tables keep 6.
            DefineTable(new TableInfo(14719, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14720, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14584, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 1, 0), 60, Byte.MinValue));
            DefineTable(new TableInfo(14585, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 30, 0), 2160, Byte.MinValue));
            DefineTable(new TableInfo(14586, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 30, 0), 2160, Byte.MinValue));
            DefineTable(new TableInfo(14587, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14588, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14589, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14590, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14591, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14592, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14593, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14594, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14595, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14599, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14596, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14600, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14597, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14601, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14598, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14602, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14641, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 1, 0), 60, Byte.MinValue));
            DefineTable(new TableInfo(14642, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 30, 0), 2160, Byte.MinValue));
            DefineTable(new TableInfo(14643, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14644, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14645, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14646, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14647, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14648, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            // This table is defined with a one-second span, and OnGetTableSpan also returns one
            // second for it.
            DefineTable(new TableInfo(14649, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 0, 1), 185, Byte.MinValue));
            DefineTable(new TableInfo(14650, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14654, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14651, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14655, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14652, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14656, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14653, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14657, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14671, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 30, 0), 2160, Byte.MinValue));
            DefineTable(new TableInfo(14669, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14667, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14670, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 30, 0), 2160, Byte.MinValue));
            DefineTable(new TableInfo(14668, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14666, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14695, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 30, 0), 2160, Byte.MinValue));
            DefineTable(new TableInfo(14687, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14679, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14694, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 30, 0), 2160, Byte.MinValue));
            DefineTable(new TableInfo(14686, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14678, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14693, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 30, 0), 2160, Byte.MinValue));
            DefineTable(new TableInfo(14685, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14677, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14692, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 30, 0), 2160, Byte.MinValue));
            DefineTable(new TableInfo(14684, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14676, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14691, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 30, 0), 2160, Byte.MinValue));
            DefineTable(new TableInfo(14683, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14675, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14690, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 30, 0), 2160, Byte.MinValue));
            DefineTable(new TableInfo(14682, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14674, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14689, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 30, 0), 2160, Byte.MinValue));
            DefineTable(new TableInfo(14681, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14673, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            DefineTable(new TableInfo(14688, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 30, 0), 2160, Byte.MinValue));
            DefineTable(new TableInfo(14680, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 185, Byte.MinValue));
            DefineTable(new TableInfo(14672, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 6, Byte.MinValue));
            #endregion
        }

        /// <inheritdoc/>
        public override int GetMinEnterChannel()
        {
            // The lowest channel number a user may enter.
            return 1;
        }

        /// <inheritdoc/>
        public override int GetMaxEnterChannel()
        {
            // 128 matches the per-channel fields built in OnDefineTable and the eight status words
            // of 16 channels each, where СКА7 covers channels 113..128.
            return 128;
        }

        /// <inheritdoc/>
        public override bool IsEditableChannelNumber()
        {
            // Channel numbers may be edited within the range 1..GetMaxEnterChannel().
            return true;
        }

        //==========================   Считывание конфигурации   =========================
        /// <inheritdoc/>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each response is matched to a setting by its parameter id. Ids that are not listed
            // in the switch are parsed but then ignored.
            foreach (var r in responses)
            {
                // Only the first parsed value of each response is used.
                var resp = ResponseData.Parse(r);
                switch (r.ParamId)
                {
                    case 14552:	//Версия прибора
                        // The stored strings are the raw device values. List settings such as
                        // UnitCode14 must therefore hold exactly one of the keys added in the
                        // constructor for the later lookups to match.
                        esProcessInfo.EquipSettingsInfo["Version"] = resp.Values[0];
                        break;
                    case 14505:	//Заводской номер прибора
                        // The serial number goes into TempData and not into the setting values, so
                        // OnCheckEquipSettings does not see it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resp.Values[0];
                        break;
                    case 14698:	//Единица измерения энергии и мощности
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = resp.Values[0];
                        break;
                    case 14699:	//Дискретность показаний прибора по мощности
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = resp.Values[0];
                        break;
                    case 14700:	//Дискретность показаний прибора по энергии
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = resp.Values[0];
                        break;
                    case 14519:	//Контрактный час
                        // Unlike the neighbouring ids, 14519 and 14520 also serve as the
                        // ContractTime and ContractDay measured parameters.
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = resp.Values[0];
                        break;
                    case 14520:	//Контрактный день
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = resp.Values[0];
                        break;
                    case 14701:	//Назначение каналов головного модуля сумматора
                        esProcessInfo.EquipSettingsInfo["UnitCode6"] = resp.Values[0];
                        break;
                    case 14702:	//Назначение каналов 1-го адаптера расширения
                        esProcessInfo.EquipSettingsInfo["UnitCode7"] = resp.Values[0];
                        break;
                    case 14703:	//Назначение каналов 2-го адаптера расширения
                        esProcessInfo.EquipSettingsInfo["UnitCode8"] = resp.Values[0];
                        break;
                    case 14704:	//Назначение каналов 3-го адаптера расширения
                        esProcessInfo.EquipSettingsInfo["UnitCode9"] = resp.Values[0];
                        break;
                    case 14705:	//Назначение каналов 4-го адаптера расширения
                        esProcessInfo.EquipSettingsInfo["UnitCode10"] = resp.Values[0];
                        break;
                    case 14706:	//Назначение каналов 5-го адаптера расширения
                        esProcessInfo.EquipSettingsInfo["UnitCode11"] = resp.Values[0];
                        break;
                    case 14707:	//Назначение каналов 6-го адаптера расширения
                        esProcessInfo.EquipSettingsInfo["UnitCode12"] = resp.Values[0];
                        break;
                    case 14708:	//Назначение каналов 7-го адаптера расширения
                        esProcessInfo.EquipSettingsInfo["UnitCode13"] = resp.Values[0];
                        break;
                    case 14721:	//Время усреднения
                        // OnGetTableSpan reads this value to choose between 30-minute and 1-hour
                        // spans.
                        esProcessInfo.EquipSettingsInfo["UnitCode14"] = resp.Values[0];
                        break;
                    case 14722:	//Период вычислений
                        // OnGetTableSpan reads this value to choose 1-, 3- or 5-minute spans.
                        esProcessInfo.EquipSettingsInfo["UnitCode15"] = resp.Values[0];
                        break;
                }
            }
        }

        /// <inheritdoc/>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // The result is a flag set. Each failed check ORs in NoSettings, so several failures
            // still give a single NoSettings flag.
            var ret = EquipSettingsCheckResultEnum.Ok;

            // Any of the fifteen string settings being null means the configuration was not read
            // completely. The serial number and version are not checked here.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null ||
                equipSettings["UnitCode4"] == null || equipSettings["UnitCode5"] == null || equipSettings["UnitCode6"] == null ||
                equipSettings["UnitCode7"] == null || equipSettings["UnitCode8"] == null || equipSettings["UnitCode9"] == null ||
                equipSettings["UnitCode10"] == null || equipSettings["UnitCode11"] == null || equipSettings["UnitCode12"] == null ||
                equipSettings["UnitCode13"] == null || equipSettings["UnitCode14"] == null || equipSettings["UnitCode15"] == null)
            {
                // checkReason is not consulted, so the same rules apply whatever triggered the
                // check.
                ret |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // The value at integer index 4 must lie in 0..23. For example, 24 adds NoSettings and
            // 23 passes.
            if (equipSettings[4] < 0 || equipSettings[4] > 23)
                ret |= EquipSettingsCheckResultEnum.NoSettings;

            // The value at integer index 5 must lie in 1..28. For example, 0 or 29 adds
            // NoSettings.
            if (equipSettings[5] < 1 || equipSettings[5] > 28)
                ret |= EquipSettingsCheckResultEnum.NoSettings;

            // Returns Ok only if none of the checks above added a flag.
            return ret;
        }

        /// <inheritdoc/>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Fields are added only for the three tables defined with true in the constructor.
            // Every other table id falls through and gets nothing from this method.
            switch (args.Table.ParamId)
            {
                case 14718:
                case 14719:
                case 14720:
                    {
                        // The Time field is added first, before the per-channel fields.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                        // Seven fields are made for each of the 128 channels: three single fields
                        // and four numbered ones, so each of these tables gets 1 + 128 × 7 = 897
                        // fields.
                        for (int nch = 1; nch <= 128; nch++)
                        {
                            // The "00" format pads channel numbers to two digits. Channel 7 gives
                            // "Pусг07", while channel 128 gives "Pусг128" with three digits, so
                            // names do not all have the same length.
                            args.DefineMakeTotal(new TableFieldInfo(string.Format("Pусг{0}", nch.ToString("00")), MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(string.Format("Pвсг{0}", nch.ToString("00")), MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(string.Format("Wдг{0}", nch.ToString("00")), MeasureUnitTypeEnum.KiloWatt_E, TableFieldDataType.Double));
                            // The inner index goes from 1 to 4 and is placed before the channel
                            // number. For example, nch2 = 3 and channel 12 give "Wд3г12".
                            for (int nch2 = 1; nch2 <= 4; nch2++)
                            {
                                args.DefineMakeTotal(new TableFieldInfo(string.Format("Wд{0}г{1}", nch2, nch.ToString("00")), MeasureUnitTypeEnum.KiloWatt_E, TableFieldDataType.Double));
                            }
                        }
                        // Leaves the switch once the fields are built. There is no default case,
                        // so other tables keep whatever fields they had.
                        break;
                    }
            }
        }

        /// <inheritdoc/>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            // A null settings object or null table returns Empty, as does any table not listed
            // below.
            if (equipSettingsInfo != null && tableInfo != null)
            {
                // Tables are grouped by which setting decides their span. These groups match the
                // tables that the constructor defines with default 30-minute and 1-minute spans.
                switch (tableInfo.ParamId)
                {
                    // These fourteen tables are the ones defined with a 30-minute default, and
                    // their real span follows the averaging time.
                    case 14585:
                    case 14586:
                    case 14718:
                    case 14642:
                    case 14670:
                    case 14671:
                    case 14688:
                    case 14689:
                    case 14690:
                    case 14691:
                    case 14692:
                    case 14693:
                    case 14694:
                    case 14695:
                        {
                            // The setting is compared as a string. A missing value or one other
                            // than "30" or "60" reaches the break and gives Empty, not the
                            // 30-minute default.
                            switch (equipSettingsInfo["UnitCode14"])  //Время усреднения
                            {
                                case "30":
                                    return ArchiveTimeSpan.FromTimes(0, 30, 0);
                                case "60":
                                    // FromTimes takes hours, minutes and seconds, so (1, 0, 0) is
                                    // the "1 час" choice.
                                    return ArchiveTimeSpan.FromTimes(1, 0, 0);
                            }
                            // Leaves the outer switch and goes to the final return of Empty.
                            break;
                        }
                    // These three tables are defined with a 1-minute default, and their real span
                    // follows the calculation period.
                    case 14584:
                    case 14641:
                    case 14696:
                        {
                            // For example, "3" gives a 3-minute span. Any other value, including
                            // null, reaches the break and gives Empty.
                            switch (equipSettingsInfo["UnitCode15"]) //Период вычислений
                            {
                                case "1":
                                    return ArchiveTimeSpan.FromTimes(0, 1, 0);
                                case "3":
                                    return ArchiveTimeSpan.FromTimes(0, 3, 0);
                                case "5":
                                    return ArchiveTimeSpan.FromTimes(0, 5, 0);
                            }
                            break;
                        }
                    // These ids always return one second, whatever the settings hold.
                    case 14549:
                    case 14550:
                    case 14551:
                    case 14649:
                        return ArchiveTimeSpan.FromTimes(0, 0, 1);
                }
            }

            // Empty is returned for unknown tables, missing input and setting values that match no
            // case.
            return ArchiveTimeSpan.Empty;
        }

        /// <inheritdoc/>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            // Only current values are decoded. Archived values, or input that fails any test
            // below, return null.
            if (isCurrentValue)
            {
                // The value must be a non-empty string, in which each character stands for one
                // position of the status word.
                if (val is string s)
                {
                    if (s.Length > 0)
                    {
                        // The summator word has its own layout: positions 0..7 for the summator
                        // and seven adapters, and position 15 for the stopped flag.
                        // OnGetEquipEvents defines events for exactly these bits.
                        if (equipEventGroup.Name == "САп")
                        {
                            #region САп
                            // A single character outside '0', '1', '2', '+' and '-' rejects the
                            // whole string, and the method returns null.
                            if (s.All(c => c == '0' || c == '1' || c == '2' || c == '+' || c == '-'))
                            {
                                var bits = new BitNumberArray();
                                // Only '2' in the first eight positions sets a bit. '0', '1', '+'
                                // and '-' there leave it clear, and a shorter string simply sets
                                // fewer bits.
                                for (int i = 0; i < 8 && i < s.Length; i++)
                                {
                                    if (s[i] == '2')
                                    {
                                        bits[i] = true;
                                    }
                                }

                                // Bit 15 needs at least 16 characters. For example, "20100000"
                                // followed by "0000000+" sets bits 0, 2 and 15.
                                if (s.Length >= 16 && s[15] == '+')
                                {
                                    bits[15] = true;
                                }

                                // Returns the bit set even when no bit is set, for example when
                                // the string is all '0'.
                                return new EquipEventBitNumberGroup(equipEventGroup, bits); //happend
                            }
                            #endregion
                        }
                        else if ((equipEventGroup.Name == "СКМ" || (equipEventGroup.Name.StartsWith("СКА") && equipEventGroup.Name.Length == 4 && Char.IsDigit(equipEventGroup.Name[3]))))
                        {
                            #region СКМ, СКА1-7
                            if (equipEventGroup.Name != "СКМ")
                            {
                                int.Parse(equipEventGroup.Name.Substring(3, 1));
                            }

                            // The channel words use the same character check as the summator word.
                            if (s.All(c => c == '0' || c == '1' || c == '2' || c == '+' || c == '-'))
                            {
                                // Each of the 16 positions can set one of two bits: '2' sets bit i
                                // and '+' sets bit 16 + i. This matches the two event blocks
                                // defined in OnGetEquipEvents.
                                var bits = new BitNumberArray();
                                // Characters after the sixteenth are ignored. For example, "2+0"
                                // sets bit 0 for channel position 1 and bit 17 for channel
                                // position 2.
                                for (int i = 0; i < 16 && i < s.Length; i++)
                                {
                                    if (s[i] == '2')
                                    {
                                        bits[i] = true;
                                    }
                                    else if (s[i] == '+')
                                    {
                                        bits[16 + i] = true;
                                    }
                                }

                                // Returns the bit set even when no bit is set.
                                return new EquipEventBitNumberGroup(equipEventGroup, bits); //happend
                            }
                            #endregion
                        }
                    }
                }
            }

            // Reached for non-current values, non-string or empty values, unknown group names and
            // strings with disallowed characters.
            return null;
        }

        /// <inheritdoc/>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Event bit numbers defined here must match the bits that OnGetEquipGroupValues sets
            // for the same group.
            if (args.EquipEventGroup.Name == "САп")   //САП
            {
                #region САП
                //Нештатная ситуация(ии)
                args.DefineEquipEvent(0, "Нештатная ситуация(ии) сумматора");
                // Bits 1..7 stand for adapters 1..7, which is the same order as the СКА1..СКА7
                // status words.
                args.DefineEquipEvent(1, "Нештатная ситуация(ии) 1-го адаптера");
                args.DefineEquipEvent(2, "Нештатная ситуация(ии) 2-го адаптера");
                args.DefineEquipEvent(3, "Нештатная ситуация(ии) 3-го адаптера");
                args.DefineEquipEvent(4, "Нештатная ситуация(ии) 4-го адаптера");
                args.DefineEquipEvent(5, "Нештатная ситуация(ии) 5-го адаптера");
                args.DefineEquipEvent(6, "Нештатная ситуация(ии) 6-го адаптера");
                args.DefineEquipEvent(7, "Нештатная ситуация(ии) 7-го адаптера");

                //Сумматор остановлен
                args.DefineEquipEvent(15, "Сумматор остановлен");
                #endregion
            }
            else if (args.EquipEventGroup.Name == "СКМ" || (args.EquipEventGroup.Name.StartsWith("СКА") && args.EquipEventGroup.Name.Length == 4 && Char.IsDigit(args.EquipEventGroup.Name[3])))
            {
                #region СКМ, СКА1-7
                // СКМ gets offset 0, and СКАn gets offset n taken from its single digit, so each
                // group covers its own block of 16 channels.
                int sz = (args.EquipEventGroup.Name == "СКМ") ? 0 : int.Parse(args.EquipEventGroup.Name.Substring(3, 1));
                // Each of the 16 channel positions gets two events, one in the low half of the
                // word and one in the high half.
                for (int i = 0; i <= 15; i++)
                {
                    // The channel number is sz × 16 + i + 1. For example, СКА3 with i = 0 gives
                    // channel 49, and СКА7 with i = 15 gives channel 128.
                    args.DefineEquipEvent(0 + i, String.Format("Нештатная ситуация(ии) в канале {0}", sz * 16 + (i + 1)));
                    // The alarm-on event sits 16 bits above the fault event of the same channel,
                    // to match the '+' handling in OnGetEquipGroupValues.
                    args.DefineEquipEvent(16 + i, String.Format("Состояние сигнализации \"Включено\" в канале {0}", sz * 16 + (i + 1)));
                }
                #endregion
            }
        }
    }
}
