/*
 * Builds two read-only lookup tables once, in the static constructor: one describing every
 * parameter code and one grouping parameter codes by system. Each parameter's data type, unit
 * group, symbol and source kind are worked out from its enum name alone. The steps are a switch
 * for special codes, the status-word prefix, the first matching name rule and the trailing system
 * suffix. The group table is built second because it scans the finished parameter table, filing
 * each parameter whose name is the group name, alone or followed by a listed system suffix.
 * FindCommonParam and GetSystemType only read these tables and never change them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Справочник общих (измеряемых) параметров и их групп по системам.
    /// Характеристики параметра (группа единиц, тип данных, обозначение) следуют из имени
    /// члена CommonParamEnum; группа CommonParamGroupEnum собирает параметры с тем же именем
    /// и окончанием системы (SO, GVS, TS, ...).
    /// </summary>
    public static class CommonParamHelper
    {
        /// <summary>
        /// One entry per declared CommonParamEnum value except Unknown and None. The setter is
        /// private and only the static constructor assigns it, so the table is fixed once the type
        /// has been initialised.
        /// </summary>
        public static ReadOnlyDictionary<CommonParamEnum, CommonParamInfo> CommonParams { get; private set; }

        /// <summary>
        /// One entry per CommonParamGroupEnum value except None. A group whose name matches no
        /// parameter is still added, just with nothing defined in it.
        /// </summary>
        public static ReadOnlyDictionary<CommonParamGroupEnum, CommonParamGroupInfo> CommonParamGroups { get; private set; }

        // Окончания имен параметров, обозначающие систему схемы
        private static readonly (string Suffix, SchemeSystemTypeEnum SystemType)[] SystemSuffixes =
        {
            ("TS", SchemeSystemTypeEnum.TS), ("SO", SchemeSystemTypeEnum.SO), ("GVS", SchemeSystemTypeEnum.GVS), ("HVS", SchemeSystemTypeEnum.HVS),
            ("Refill", SchemeSystemTypeEnum.Refill), ("Ps", SchemeSystemTypeEnum.PS), ("STV", SchemeSystemTypeEnum.STV), ("Gas", SchemeSystemTypeEnum.GS),
        };

        // Параметры каналов: обозначение с подстановкой суффикса канала
        private static readonly (string Prefix, MeasureUnitGroupTypeEnum Group, string Symbol)[] NameRules =
        {
            ("SpecificVolumeThermalEnergy", MeasureUnitGroupTypeEnum.ThermalEnergyOnVolume, "q"),
            ("ExpenseThermalEnergy", MeasureUnitGroupTypeEnum.ThermalPower, "W"),
            ("ThermalPower", MeasureUnitGroupTypeEnum.ThermalPower, "W"),
            ("ThermalEnergy", MeasureUnitGroupTypeEnum.ThermalEnergy, "Q"),
            ("ElectricEnergyActive", MeasureUnitGroupTypeEnum.ElectricEnergyActive, "A"),
            ("ElectricEnergyReactive", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, "R"),
            ("ElectricPowerActive", MeasureUnitGroupTypeEnum.ElectricPowerActive, "P"),
            ("ElectricMaxPowerActive", MeasureUnitGroupTypeEnum.ElectricPowerActive, "Pmax"),
            ("ElectricPowerReactive", MeasureUnitGroupTypeEnum.ElectricPowerReactive, "Q"),
            ("ElectricMaxPowerReactive", MeasureUnitGroupTypeEnum.ElectricPowerReactive, "Qmax"),
            ("ElectricPowerFull", MeasureUnitGroupTypeEnum.ElectricPowerFull, "S"),
            ("ElectricAmperage", MeasureUnitGroupTypeEnum.Amperage, "I"),
            ("ElectricVoltage", MeasureUnitGroupTypeEnum.Voltage, "U"),
            ("ElectricFrequency", MeasureUnitGroupTypeEnum.Frequency, "F"),
            ("ExpenseWeight", MeasureUnitGroupTypeEnum.WeightExpense, "Gm"),
            ("ExpenseVolume", MeasureUnitGroupTypeEnum.VolumeExpense, "Gv"),
            ("Time", MeasureUnitGroupTypeEnum.TimeSpan, "T"),
            ("D_Temperature", MeasureUnitGroupTypeEnum.Temperature, "dt"),
            ("DifferenceOfTemperatures", MeasureUnitGroupTypeEnum.Temperature, "dt"),
            ("SetDataTemperature", MeasureUnitGroupTypeEnum.Temperature, "t"),
            ("Temperature", MeasureUnitGroupTypeEnum.Temperature, "t"),
            ("DifferenceOfPressure", MeasureUnitGroupTypeEnum.Pressure, "dP"),
            ("SetDataPressure", MeasureUnitGroupTypeEnum.Pressure, "P"),
            ("Pressure", MeasureUnitGroupTypeEnum.Pressure, "P"),
            ("DifferenceOfWeight", MeasureUnitGroupTypeEnum.Weight, "dM"),
            ("Weight", MeasureUnitGroupTypeEnum.Weight, "M"),
            ("DifferenceOfVolume", MeasureUnitGroupTypeEnum.Volume, "dV"),
            ("SumVolume", MeasureUnitGroupTypeEnum.Volume, "V"),
            ("Volume", MeasureUnitGroupTypeEnum.Volume, "V"),
            ("Level", MeasureUnitGroupTypeEnum.Level, "L"),
        };

        /// <summary>
        /// Runs once, before any member of the class is first used. The parameter table must be
        /// finished before the group loop, which reads its values. If anything here throws, the
        /// type fails to initialise and every later use of the class throws
        /// TypeInitializationException.
        /// </summary>
        static CommonParamHelper()
        {
            var commonParams = new Dictionary<CommonParamEnum, CommonParamInfo>();
            foreach (CommonParamEnum type in Enum.GetValues(typeof(CommonParamEnum)))
            {
                // Enum.GetValues lists one value per member name, so two names sharing a number
                // give the same value twice. ContainsKey skips the repeat, which Dictionary.Add
                // would otherwise reject by throwing.
                if (type == CommonParamEnum.Unknown || type == CommonParamEnum.None || commonParams.ContainsKey(type))
                    continue;
                commonParams.Add(type, MakeCommonParam(type));
            }
            CommonParams = new ReadOnlyDictionary<CommonParamEnum, CommonParamInfo>(commonParams);

            var groups = new Dictionary<CommonParamGroupEnum, CommonParamGroupInfo>();
            foreach (CommonParamGroupEnum groupType in Enum.GetValues(typeof(CommonParamGroupEnum)))
            {
                if (groupType == CommonParamGroupEnum.None)
                    continue;
                var group = new CommonParamGroupInfo(groupType);
                string groupName = groupType.ToString();
                // Example: for a group named X, a parameter named exactly X is stored under
                // SchemeSystemTypeEnum.None. One named X followed by GVS is stored under GVS, and
                // one named X followed by an unlisted ending is not stored at all.
                foreach (var param in commonParams.Values)
                {
                    if (param.Name == groupName)
                        group.DefineParam(SchemeSystemTypeEnum.None, param);
                    else if (param.Name.StartsWith(groupName, StringComparison.Ordinal))
                    {
                        string suffix = param.Name.Substring(groupName.Length);
                        foreach (var it in SystemSuffixes)
                        {
                            // The remaining tail must equal a listed suffix in full, so a name
                            // with another word between the group name and the system code is not
                            // filed here. The ContainsKey test keeps the first parameter met for a
                            // system and ignores any later one.
                            if (it.Suffix == suffix && !group.SystemParams.ContainsKey(it.SystemType))
                                group.DefineParam(it.SystemType, param);
                        }
                    }
                }
                groups.Add(groupType, group);
            }
            CommonParamGroups = new ReadOnlyDictionary<CommonParamGroupEnum, CommonParamGroupInfo>(groups);
        }

        /// <summary>
        /// Derives one entry from the enum name. The defaults are Double, no unit group and no
        /// symbol. The switch changes only the data type for the listed codes, and only its default
        /// branch can set a unit group and a symbol.
        /// </summary>
        private static CommonParamInfo MakeCommonParam(CommonParamEnum type)
        {
            string name = type.ToString();
            var unitGroup = MeasureUnitGroupTypeEnum.None;
            string symbol = null;
            var dataType = TableFieldDataType.Double;

            switch (type)
            {
                case CommonParamEnum.TimeStamp:
                case CommonParamEnum.DateTime:
                case CommonParamEnum.SetDateTime:
                case CommonParamEnum.ContractTime:
                    dataType = TableFieldDataType.DateTime;
                    break;
                case CommonParamEnum.SerialNumber:
                    dataType = new TableFieldDataType(typeof(string), 50);
                    break;
                case CommonParamEnum.CrcSettings:
                case CommonParamEnum.CrcSoftware:
                case CommonParamEnum.CrcCalibration:
                    dataType = TableFieldDataType.UInt32;
                    break;
                case CommonParamEnum.SchemeConsumption:
                case CommonParamEnum.SchemeConsumptionWint:
                case CommonParamEnum.SchemeConsumptionSumm:
                case CommonParamEnum.ContractDay:
                case CommonParamEnum.ContractMonth:
                    dataType = TableFieldDataType.Int32;
                    break;
                // Listed on its own so that it keeps the Double default and skips both the
                // status-word test and the name rules, which leaves it with no unit group or
                // symbol.
                case CommonParamEnum.KTemperatureCorr:
                    break;
                default:
                    // Status words leave the switch here, before the name rules, so they never get
                    // a symbol and are therefore never treated as channel parameters below.
                    if (IsStatusWord(type))
                    {
                        dataType = TableFieldDataType.UInt32;
                        break;
                    }
                    // The first rule whose prefix starts the name wins, so a prefix must sit above
                    // any shorter prefix it begins with. Example: a name starting with
                    // ThermalPower gets the ThermalPower unit group and symbol W, while a name
                    // that matches no rule keeps a null symbol.
                    foreach (var rule in NameRules)
                    {
                        if (name.StartsWith(rule.Prefix, StringComparison.Ordinal))
                        {
                            unitGroup = rule.Group;
                            symbol = rule.Symbol;
                            break;
                        }
                    }
                    break;
            }

            // When no suffix matches, FirstOrDefault on a tuple array gives a default tuple whose
            // Suffix is null, and the null tests below read that as having no system. Suffixes are
            // tried in array order.
            var systemSuffix = SystemSuffixes.FirstOrDefault(it => name.EndsWith(it.Suffix, StringComparison.Ordinal));
            // A channel parameter is one that matched a name rule but has no system suffix. Names
            // ending in Channel and channel parameters get the Channel source kind, other names
            // with a system suffix get System, and the rest get Param.
            bool isChannelParam = symbol != null && systemSuffix.Suffix == null;
            var sourceType = name.EndsWith("Channel", StringComparison.Ordinal) || isChannelParam ? CommonEventSourceTypeEnum.Channel
                : systemSuffix.Suffix != null ? CommonEventSourceTypeEnum.System : CommonEventSourceTypeEnum.Param;

            // Обозначение параметра канала - формат, {0} получает суффикс канала (см. SchemeHelper.GetShortName)
            string shortName = isChannelParam
                ? symbol + "{0}" + (name.EndsWith("Min", StringComparison.Ordinal) ? "min" : name.EndsWith("Max", StringComparison.Ordinal) ? "max" : string.Empty)
                : VspCommonHelper.GetDescription(type) ?? name;

            // Example: a name starting with Pressure, with no system suffix and ending in Max,
            // gets the short name P{0}max. With a system suffix the same name gets no format, and
            // its short name is the code's description, or its enum name when GetDescription
            // returns null.
            return new CommonParamInfo(type, shortName, unitGroup, sourceType, dataType);
        }

        /// <summary>
        /// TryGetValue leaves result null on a miss. So Unknown, None and any number cast to the
        /// enum that is not a declared member return null instead of throwing.
        /// </summary>
        public static CommonParamInfo FindCommonParam(CommonParamEnum type)
        {
            CommonParamInfo result;
            CommonParams.TryGetValue(type, out result);
            return result;
        }

        /// <summary>
        /// Works on the member name, so every code whose name begins with StatusWord counts,
        /// StatusWord itself included. A number that is not a declared member turns into digits
        /// under ToString and never matches.
        /// </summary>
        public static bool IsStatusWord(this CommonParamEnum type)
        {
            return type.ToString().StartsWith(nameof(CommonParamEnum.StatusWord), StringComparison.Ordinal);
        }

        /// <summary>
        /// Система, к которой относится параметр: по группе, в которой он определен, иначе
        /// (fromName) по окончанию имени; None - параметр не относится к одной системе.
        /// </summary>
        public static SchemeSystemTypeEnum GetSystemType(CommonParamInfo commonParam, bool fromName)
        {
            if (commonParam == null)
                return SchemeSystemTypeEnum.None;

            // A parameter filed in a group answers with the system key it was stored under. That
            // key is found by scanning the group's entries for this same info object.
            var group = commonParam.CommonParamGroup;
            if (group != null)
            {
                foreach (var it in group.SystemParams)
                {
                    if (it.Value == commonParam)
                        return it.Key;
                }
            }

            // The name fallback tries suffixes in the same array order as MakeCommonParam, so both
            // agree on which suffix a name ends in.
            if (fromName)
            {
                foreach (var it in SystemSuffixes)
                {
                    if (commonParam.Name.EndsWith(it.Suffix, StringComparison.Ordinal))
                        return it.SystemType;
                }
            }

            return SchemeSystemTypeEnum.None;
        }
    }
}
