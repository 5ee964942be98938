/*
 * Describes the TS220 volume corrector on the Elster LIS200 base: the constructor registers
 * settings, a measure system with one gas channel, measured and status-word parameters, event
 * groups and three archive tables. The base class then calls the overrides. They store setting
 * responses, check the stored settings, accept a version only if it contains "TC220", build the
 * archive table columns, and turn raw parameter strings and status values into Russian text and
 * event codes. Names set in the constructor, such as "Vс", "Cт5" and "APXT", are looked up again
 * by string in OnDefineTable and the event methods, so renaming one means changing every lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>Корректор объема TS220-LIS200.</summary>
    public sealed class EquipTypeInfo_TS220_LIS200 : EquipTypeInfo_Elster_LIS200_Base
    {
        // Первое число значения "регистр:код": 2 - стандартный, 4 - рабочий объем (как у ЕК270).
        private enum StatusWordRegisterEnum : ushort { СтатСлово = 2, РабочСтат = 4 }

        /// <summary>
        /// Order matters: measure parameters must be defined before the event groups and table
        /// fields that fetch them from MeasureParams by name.
        /// </summary>
        internal EquipTypeInfo_TS220_LIS200(EquipTypeInfoSettings settings)
            : base(settings)
        {
            DefaultBusAddress = 0;

            // "8N1" is the usual serial framing of 8 data bits, no parity and 1 stop bit.
            DefineProtocol(0, "8N1");

            // DefineSettings returns the registered parameter, so flags such as ReadOnly and list
            // values can be set on the same call; version, software version and software checksum
            // are marked read-only.
            DefineSettings(new EquipSettingParam(307000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(307001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            DefineSettings(new EquipSettingParam(307003, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Контрактный час"));

            // The list codes H/D/M and their captions must stay in step with the 307004 text
            // function in OnDefineEquipTypeParamInfos, which maps the same codes.
            var unitCode2Line = DefineSettings(new EquipSettingParam(307004, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Период архивирования интервального архива", EquipSettingParamValueTypeEnum.List));
            unitCode2Line.values.Add("H", "часовой");
            unitCode2Line.values.Add("D", "суточный");
            unitCode2Line.values.Add("M", "месячный");

            DefineSettings(new EquipSettingParam(307005, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(307006, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "Контрольная сумма ПО")).ReadOnly = true;

            SchemeSystemType = SchemeSystemTypeEnum.GS;

            var measureSystemIs = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(measureSystemIs);

            // Time, contract time and software checksum are device-wide parameters with no
            // channel; 307003 and 307006 are also registered above as settings, under the same
            // ids.
            DefineMeasureParam(new MeasureParam("Time", 307002, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("ContractTime", 307003, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("КСПО", 307006, CommonParamEnum.CrcSoftware));

            var measureChannelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measureChannelGroup);

            var measureChannel1 = new MeasureChannel(measureChannelGroup, 1, string.Format("Канал {0}", 1), measureSystemIs, SchemeChannelTypeEnum.GS);
            DefineMeasureChannel(measureChannel1);

            // The four volume counters belong to channel 1; OnDefineTable makes each one a delta
            // column in the archives.
            DefineMeasureParam(new MeasureParam(measureChannel1, "Vс", 307053, CommonParamEnum.VolumeStandart));
            DefineMeasureParam(new MeasureParam(measureChannel1, "VсО", 307054, CommonParamEnum.VolumeStandart));
            DefineMeasureParam(new MeasureParam(measureChannel1, "V", 307055, CommonParamEnum.VolumeWork));
            DefineMeasureParam(new MeasureParam(measureChannel1, "VО", 307056, CommonParamEnum.VolumeWork));

            DefineMeasureParam(new MeasureParam(measureChannel1, "PnA", 307058, CommonParamEnum.Pressure));
            DefineMeasureParam(new MeasureParam(measureChannel1, "TnA", 307057, CommonParamEnum.Temperature));
            DefineMeasureParam(new MeasureParam(measureChannel1, "CnA", 307060));
            // Status words are attached to the measure system rather than to the channel; the
            // names without the "Рег" prefix are passed true and the "Рег" names false, and
            // OnGetEquipEvents gives each such pair the same event list.
            DefineMeasureParam(new MeasureParam(measureSystemIs, "CтОбщ", 307065, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(measureSystemIs, "CиcCт", 307071, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(measureSystemIs, "РегСтCиc", 307066, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(measureSystemIs, "Cт1", 307072, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(measureSystemIs, "РегСт1", 307067, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(measureSystemIs, "Cт2", 307073, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(measureSystemIs, "РегСт2", 307068, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(measureSystemIs, "Cт5", 307074, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(measureSystemIs, "РегСт5", 307069, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(measureSystemIs, "Cт6", 307075, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(measureSystemIs, "РегСт6", 307070, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // Each event group is bound to the status-word parameter of the same name, using
            // bit-number-plus-one numbering; OnGetEquipEvents switches on these group names.
            DefineEquipEventGroup(MeasureParams["CтОбщ"], new EquipEventGroup("CтОбщ", BitNumberStyleEnum.BitNumberPlusOne));
            DefineEquipEventGroup(MeasureParams["CиcCт"], new EquipEventGroup("CиcCт", BitNumberStyleEnum.BitNumberPlusOne));
            DefineEquipEventGroup(MeasureParams["РегСтCиc"], new EquipEventGroup("РегСтCиc", BitNumberStyleEnum.BitNumberPlusOne));
            DefineEquipEventGroup(MeasureParams["Cт1"], new EquipEventGroup("Cт1", BitNumberStyleEnum.BitNumberPlusOne));
            DefineEquipEventGroup(MeasureParams["РегСт1"], new EquipEventGroup("РегСт1", BitNumberStyleEnum.BitNumberPlusOne));
            DefineEquipEventGroup(MeasureParams["Cт2"], new EquipEventGroup("Cт2", BitNumberStyleEnum.BitNumberPlusOne));
            DefineEquipEventGroup(MeasureParams["РегСт2"], new EquipEventGroup("РегСт2", BitNumberStyleEnum.BitNumberPlusOne));
            DefineEquipEventGroup(MeasureParams["Cт5"], new EquipEventGroup("Cт5", BitNumberStyleEnum.BitNumberPlusOne));
            DefineEquipEventGroup(MeasureParams["РегСт5"], new EquipEventGroup("РегСт5", BitNumberStyleEnum.BitNumberPlusOne));
            DefineEquipEventGroup(MeasureParams["Cт6"], new EquipEventGroup("Cт6", BitNumberStyleEnum.BitNumberPlusOne));
            DefineEquipEventGroup(MeasureParams["РегСт6"], new EquipEventGroup("РегСт6", BitNumberStyleEnum.BitNumberPlusOne));

            // APXT has no device id and uses the Program format; its group uses IntegerNumberHEX4
            // because OnGetEquipGroupValues passes the whole archive value as one number, not as
            // separate bits.
            DefineMeasureParam(new MeasureParam(measureSystemIs, "APXT", false, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["APXT"], new EquipEventGroup("APXT", BitNumberStyleEnum.IntegerNumberHEX4));

            // Hourly, daily and monthly archives keyed by time; no fields are given here because
            // OnDefineTable adds them for ids 307076–307078.
            DefineTable(new TableInfo(307076, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2300, 0), null, null);
            DefineTable(new TableInfo(307077, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 2300, 0), null, null);
            DefineTable(new TableInfo(307078, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 2300, 0), null, null);
        }

        /// <summary>
        /// Copies the first parsed value of each setting response into the settings store under the
        /// name the constructor gave that id. Ids with no case, including 307002, are skipped
        /// without error.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var r in responses)
            {
                var responseData = ResponseData.Parse(r);

                switch (r.ParamId)
                {
                    case 307000:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 307001:
                        // The serial number goes to TempData instead of the settings indexer, so
                        // it is not among the values that OnCheckEquipSettings reads.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 307003:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                        break;
                    case 307004:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                        break;
                    case 307005:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0];
                        break;
                    case 307006:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = responseData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a flag set: each failed check ORs in its flag, so several failures of the same
        /// kind still give one NoSettings bit, and a version failure adds NoVersion beside it.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // Reuses the version rule below, so a missing version or one without "TC220" is
            // reported as NoVersion.
            if (OnGetVersionGroup(equipSettings.Version) < 0)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // Checks UnitCode1, UnitCode2 and UnitCode3, the names built by concatenation; a null
            // value means the setting was never stored by OnProcessEquipSettingResponses.
            for (int i = 1; i <= 3; i++)
            {
                if (equipSettings[string.Concat("UnitCode", i.ToString())] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            if (equipSettings["CrcSoftware"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // The value read through the integer indexer must lie in 0..23 inclusive; for example
            // 24 or -1 adds NoSettings.
            if (equipSettings[1] < 0 || equipSettings[1] > 23)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// Returns group 0 for any non-blank version containing "TC220" and -1 otherwise, with
        /// null, empty and whitespace-only strings caught first. Contains is case-sensitive, so
        /// "tc220" gives -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1; 
            }

            if (version.Contains("TC220"))
            {
                return 0;
            }

            return -1; 
        }

        /// <summary>
        /// Adds columns only for the three archive tables registered in the constructor; any other
        /// table id gets no fields from this method.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            var paramCode = args.Table.ParamId;
            if (paramCode >= 307076 && paramCode <= 307078)
            {
                // The last argument of RealDeviceDataType runs 1 to 13 across these columns in the
                // order they are added, so inserting a column means renumbering those that follow
                // it.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 21, 1)));
                args.Fields.Add(new TableFieldInfo("AONo", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType(typeof(uint), 8, 0)));
                // The four volume counters are defined with DefineMakeDelta and the base-class
                // constant ZeroValue_100_000_000, while temperature, pressure and CnA are plain
                // fields.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vс"], "Vс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 2)), ZeroValue_100_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["VсО"], "VсО", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 3)), ZeroValue_100_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 4)), ZeroValue_100_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["VО"], "VО", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 5)), ZeroValue_100_000_000);
                args.Fields.Add(new TableFieldInfo(MeasureParams["TnA"], "TnA", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 6)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["PnA"], "PnA", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 7)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["CnA"], "CnA", TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 8)));
                // Status words Cт5, Cт6, CиcCт and APXT are stored as uint event pairs, so archive
                // values reach OnGetEquipGroupValues with isCurrentValue false.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["Cт5"], "Cт5", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 9)));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["Cт6"], "Cт6", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 10)));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["CиcCт"], "CиcCт", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 11)));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["APXT"], "APXT", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 12)));

                // A one-byte CRC column closes the record and is not linked to any measure
                // parameter.
                args.Fields.Add(new TableFieldInfo("CRC", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 13)));
            }
        }

        /// <summary>
        /// Registers how raw parameter strings are shown: some ids get a function from string to
        /// text, and others get fixed tables of values with captions. Any string a function does
        /// not recognise is returned unchanged.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // Same H/D/M captions as the UnitCode2 list in the constructor; for example "D"
            // becomes "суточный" and "X" stays "X".
            args.Define(307004).DefineFunc(strValue => {
                switch (strValue)
                {
                    case "H":
                        strValue = "часовой";
                        break;

                    case "D":
                        strValue = "суточный";
                        break;

                    case "M":
                        strValue = "месячный";
                        break;
                }

                return strValue;
            });

            // Both ids in this range get the two captions "закрыт" and "открыт".
            args.Define(307016, 307022).DefineValues("закрыт", "открыт");
            args.Define(307026).DefineValues
            (
                (0, "отключен"),
                (2, "вход состояния")
            );
            args.Define(307027).DefineValues
            (
                (2, "подключается нормальноразомкнутый статусный геркон"),
                (3, "подключается нормальнозамкнутый статусный геркон")
            );
            args.Define(307028).DefineValues
            (
                (1, "RS232"),
                (2, "RS485")
            );
            args.Define(307029).DefineValues
            (
                (1, "с управляющими сигналами"),
                (2, "без управляющих сигналов"),
                (5, "передача СМС сообщений"),
                (9, "передача данных на FTP сервер"),
                (13, "передача архивов на сервер и СМС")
            );
            args.Define(307030).DefineValues
            (
                (5, "9600 бод"),
                (6, "19200 бод")
            );

            args.Define(307046, 307047).DefineValues
            (
                (0, "Выход выключен"),
                (1, "Импульсный выход"),
                (2, "Статусный выход, активная логика"),
                (4, "Выход включен"),
                (6, "Статусный выход, пассивная логика")
            );

            // Turns a "register:code" value into a volume label. The pattern is not anchored, so
            // the first digits-colon-digits pair inside a longer string is used. A string with no
            // such pair is returned unchanged.
            args.Define(307048, 307049).DefineFunc(strValue => {
                var regEx = new Regex(@"(\d+):(\d+)");
                var match = regEx.Match(strValue);
                if (match.Success)
                {
                    string g1 = match.Groups[1].Value;
                    string g2 = match.Groups[2].Value;

                    // int.Parse throws OverflowException if either digit run is outside the int
                    // range, since \d+ has no length limit.
                    int statusWordRegister = int.Parse(g1);
                    int statusWordEventCode = int.Parse(g2); 

                    string channelMark = "";
                    // Only registers 2 and 4 get a prefix; any other register, such as 3, leaves
                    // channelMark empty, so "3:300" becomes "объем, V".
                    switch (statusWordRegister)
                    {
                        case (ushort)StatusWordRegisterEnum.СтатСлово: channelMark = "стандартный "; break;
                        case (ushort)StatusWordRegisterEnum.РабочСтат: channelMark = "рабочий "; break;
                    }

                    // Only the standard register adds the "с" suffix. Worked through: "2:301"
                    // gives "стандартный объем, возмущенный, Vс.В", and "4:302" gives "рабочий
                    // объем, общий, V.О".
                    string unitMark = statusWordRegister == (ushort)StatusWordRegisterEnum.СтатСлово ? "с" : "";

                    switch (statusWordEventCode)
                    {
                        case 300: return string.Concat(channelMark, "объем, V", unitMark);
                        case 301: return string.Concat(channelMark, "объем, возмущенный, V", unitMark, ".В");
                        case 302: return string.Concat(channelMark, "объем, общий, V", unitMark, ".О");
                        // Event codes other than 300–302 return the whole original string, not
                        // just the matched part.
                        default: return strValue;
                    }
                }

                return strValue;
            });

            // Exact-match table for the hex-like strings of 307051 and 307052; case and leading
            // zeros must match exactly, so "0x6" stays "0x6".
            args.Define(307051, 307052).DefineFunc(strValue => {
                switch (strValue)
                {
                    case "0x0006": strValue = "Температура в пределах границ тревоги"; break;
                    case "0x2006": strValue = "Нарушены границы тревоги температуры"; break;
                    case "0x0105": strValue = "Сигнал датчика температуры в пределах допустимых значений"; break;
                    case "0x2105": strValue = "Сигнал датчика температуры вне пределов допустимых значений"; break;
                    case "0x0702": strValue = "Сигнал предупреждения на входе DE2 исчез"; break;
                    case "0x2702": strValue = "Сигнал предупреждения на входе DE2"; break;
                    case "0x0D01": strValue = "Закрыт калибровочный замок"; break;
                    case "0x2D01": strValue = "Открыт калибровочный замок"; break;
                    case "0x0F01": strValue = "Доступ во временное окно 1 завершен"; break;
                    case "0x2F01": strValue = "Доступно временное окно 1"; break;
                    case "0x0F02": strValue = "Доступ во временное окно 2 завершен"; break;
                    case "0x2F02": strValue = "Доступно временное окно 2"; break;
                    case "0x1302": strValue = "Сообщение \"низкое напряжение\" исчезло"; break;
                    case "0x3302": strValue = "Слишком низкое напряжение"; break;
                    case "0x3802": strValue = "Нарушен предел остаточного срока службы батареи"; break;
                    case "0x1802": strValue = "Сообщение \"Срок службы батареи ниже предела\" исчезло"; break;
                    case "0x0005": strValue = "Коэффициент коррекции вычисляется правильно"; break;
                    case "0x2005": strValue = "Невозможно вычислить коэффициент коррекции"; break;
                }

                return strValue;
            });
        }

        /// <summary>
        /// Handles only archive values of the APXT group. A non-zero uint is returned as a set
        /// holding that one whole number, which is then matched against the APXT codes in
        /// OnGetEquipEvents. For example, the archive value 8198 yields {8198}, the code for
        /// "Нарушены границы тревоги температуры". A zero value, a current value, a non-uint value
        /// or any other group returns null.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            if (!isCurrentValue && val is uint)
            {
                uint archiveStatusValue = (uint)val;

                if (archiveStatusValue > 0 && equipEventGroup.Name == "APXT")
                {
                    var bitNumberSet = new SortedSet<int>();
                    bitNumberSet.Add((int)archiveStatusValue);
                    return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(bitNumberSet));
                }
            }

            return null;
        }

        /// <summary>
        /// Gives each event group its event numbers and texts; each status word and its "Рег"
        /// register share one case, so both get the same list. Group names with no case define no
        /// events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            switch (args.EquipEventGroup.Name)
            {
                case "CиcCт":
                case "РегСтCиc":
                    // For these groups the numbers are bit positions within the status word; the
                    // constructor sets BitNumberPlusOne numbering for them.
                    args.DefineEquipEvent(0, "Новый старт");
                    args.DefineEquipEvent(2, "Данные восстановлены");
                    args.DefineEquipEvent(3, "Низкое напряжение питания");
                    args.DefineEquipEvent(7, "Внутренняя программная ошибка");
                    args.DefineEquipEvent(8, "Нижний предел остаточного срока службы батареи");
                    args.DefineEquipEvent(10, "Отсутствует корректировка часов реального времени");
                    args.DefineEquipEvent(12, "Передача данных");
                    args.DefineEquipEvent(14, "Работа от внутренних элементов питания");
                    break;
                case "Cт1":
                case "РегСт1":
                    args.DefineEquipEvent(3, "Ошибка на Выходе DA1");
                    args.DefineEquipEvent(15, "Активен 1 интервал доступа к данным");
                    break;
                case "Cт2":
                case "РегСт2":
                    args.DefineEquipEvent(3, "Ошибка на выходе DA2");
                    args.DefineEquipEvent(7, "Сигнал предупреждения на Входе DE2");
                    args.DefineEquipEvent(15, "Активен 2 интервал доступа к данным");
                    break;
                case "Cт5":
                case "РегСт5":
                    args.DefineEquipEvent(0, "Невозможно вычислить коэффициент коррекции");
                    args.DefineEquipEvent(1, "Выходной сигнал с датчика температуры вне пределов допустимых значений");
                    args.DefineEquipEvent(9, "Канал температуры не настроен");
                    break;
                case "Cт6":
                case "РегСт6":
                    args.DefineEquipEvent(0, "Нарушены границы тревоги для температуры");
                    break;
                // APXT numbers are whole archive values, not bit positions, and must match exactly
                // what OnGetEquipGroupValues puts into the set. Values 261 and 4097 share the same
                // text.
                case "APXT":
                    args.DefineEquipEvent(5, "Коэффициент коррекции вычисляется правильно");
                    args.DefineEquipEvent(6, "Температура в пределах границ тревоги");
                    args.DefineEquipEvent(261, "Сигнал датчика температуры в пределах допустимых значений");
                    args.DefineEquipEvent(769, "Ошибка на Выходе 1 устранилась");
                    args.DefineEquipEvent(770, "Ошибка на Выходе 2 устранилась");
                    args.DefineEquipEvent(1794, "Сигнал предупреждения на Входе DE2 исчез");
                    args.DefineEquipEvent(3329, "Закрыт калибровочный замок");
                    args.DefineEquipEvent(6146, "Сообщение \"Срок службы батареи ниже предела\" исчезло");
                    args.DefineEquipEvent(3841, "Доступ во временное окно 1 завершен");
                    args.DefineEquipEvent(3842, "Доступ во временное окно 2 завершен");
                    args.DefineEquipEvent(4097, "Сигнал датчика температуры в пределах допустимых значений");
                    args.DefineEquipEvent(4866, "Сообщение \"низкое напряжение\" исчезло");
                    args.DefineEquipEvent(8197, "Невозможно вычислить коэффициент коррекции");
                    args.DefineEquipEvent(8198, "Нарушены границы тревоги температуры");
                    args.DefineEquipEvent(8453, "Сигнал датчика температуры вне пределов допустимых значений");
                    args.DefineEquipEvent(8961, "Ошибка на Выходе 1");
                    args.DefineEquipEvent(8962, "Ошибка на Выходе 2");
                    args.DefineEquipEvent(9986, "Сигнал предупреждения на Входе DE2");
                    args.DefineEquipEvent(11521, "Открыт калибровочный замок");
                    args.DefineEquipEvent(12033, "Доступно временное окно 1");
                    args.DefineEquipEvent(12034, "Доступно временное окно 2");
                    args.DefineEquipEvent(12290, "Первый старт");
                    args.DefineEquipEvent(13058, "Слишком низкое напряжение");
                    args.DefineEquipEvent(14338, "Нарушен предел остаточного срока службы батареи");
                    args.DefineEquipEvent(33028, "Новый интервал архива");
                    args.DefineEquipEvent(33283, "Параметр корректора изменен (запись в интервальный архив после замены)");
                    args.DefineEquipEvent(33539, "Параметр корректора изменен (запись в интервальный архив перед заменой)");
                    break;
            }
        }

        /// <summary>
        /// Returns the UnitCode3 setting stored from response 307005, so it is null until that
        /// response has been processed.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo["UnitCode3"];
        }
    }
}
