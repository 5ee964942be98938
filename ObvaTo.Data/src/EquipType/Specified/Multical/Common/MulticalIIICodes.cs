/*
 * Holds one built-in code table for Multical III meters and answers lookups against it by CCC
 * code. It also provides two small mappings for numeric codes read from .cfx files. The table list
 * is built once by FillTables when the static field is initialized. Every CCC-based method passes
 * that list to CCCTableHelper, and GetSettingsByCCC then reads the found entry's SeparatorOffsets
 * directly to produce a unit plus a divide-by-a-power-of-ten conversion. The FFGG and DD methods
 * use no table and work purely from fixed numeric ranges.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data.EquipType.Specified.Multical.Common
{
    /// <summary>
    /// Static, with no state besides the read-only table list, so every method can be called
    /// without any setup or call order.
    /// </summary>
    public static class MulticalIIICodes
    {
        /// <summary>
        /// Filled once, when the class is first initialized, by FillTables; after that the list is
        /// only read, by the helper calls below.
        /// </summary>
        private static readonly List<CCCTable> tables = FillTables();

        /// <summary>
        /// Builds the list stored in the static field: every row goes into one CCCTableLine table,
        /// which is then added as the list's only element.
        /// </summary>
        private static List<CCCTable> FillTables()
        {
            var result = new List<CCCTable>();
            #region Стандартная таблица кодов
            // Row codes are three-digit strings and are not contiguous: 000–009, then 108 onward
            // with gaps at 138, 149–150, 154–155 and 159–162.
            var table = new CCCTable("CCC-TABLE FOR MULTICAL III");

            // The SeparatorOffsets arguments are nullable; a null slot means the row has no offset
            // for that unit, which GetSettingsByCCC turns into EmptyDash or into a fallback unit.
            table.AddInfo(new CCCTableLine("000", 10, 3072, new SeparatorOffsets(null, 3, 2, 2, null, 2, null, 3), 1, 1, "1-3.5"));
            table.AddInfo(new CCCTableLine("001", 4, 7680, new SeparatorOffsets(null, 3, 2, 2, null, 2, null, 3), 2.5, 0.4, "1.5-6"));
            table.AddInfo(new CCCTableLine("002", 1, 3072, new SeparatorOffsets(null, 3, 2, 2, null, 1, null, 2), 10, 0.1, "2.5-30"));
            table.AddInfo(new CCCTableLine("003", 1, 7680, new SeparatorOffsets(null, 2, 2, 1, null, 1, null, 2), 25, 0.04, "6-60"));

            table.AddInfo(new CCCTableLine("004", 10, 3072, new SeparatorOffsets(null, 2, 1, 1, null, 1, null, 2), 10, 0.1, "2.5-30"));
            table.AddInfo(new CCCTableLine("005", 10, 7680, new SeparatorOffsets(null, 1, 1, 0, null, 1, null, 2), 25, 0.04, "60-600"));
            table.AddInfo(new CCCTableLine("006", 1, 3072, new SeparatorOffsets(null, 2, 1, 1, null, 0, null, 1), 100, 0.01, "25-300"));
            table.AddInfo(new CCCTableLine("007", 1, 7680, new SeparatorOffsets(null, 1, 1, 0, null, 0, null, 1), 250, 0.004, "60-600"));

            table.AddInfo(new CCCTableLine("008", 1, 30720, new SeparatorOffsets(null, 1, 0, 0, null, 0, null, 1), 1000, 0.001, "250-3000"));

            // Rows 000–008 use the constructor form without a device-name array; row 009 is the
            // first to supply one, and every later row does too.
            table.AddInfo(new CCCTableLine("009", 28, 1097, new SeparatorOffsets(0, 3, 2, 2, null, 2, null, 3), 0.357, 2.8, "1.5", new[] { "Brunata" }));

            // From 108 on, most rows fill the fifth and seventh offset slots and leave the sixth
            // and eighth null, the reverse of rows 000–009; rows 142–148, 166 and 167 follow the
            // earlier pattern, and row 169 mixes the two.
            table.AddInfo(new CCCTableLine("108", 1403, 219, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.007128, 140.3, "0.6", new[] { "GWF/Un" }));
            table.AddInfo(new CCCTableLine("109", 957, 321, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.010449, 95.7, "1.0", new[] { "GWF/Un" }));
            table.AddInfo(new CCCTableLine("110", 646, 476, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.015479, 64.6, "1.5", new[] { "GWF" }));
            table.AddInfo(new CCCTableLine("111", 404, 760, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.024752, 40.4, "1.5 2.5", new[] { "HM", "GWF/Un" }));
            table.AddInfo(new CCCTableLine("112", 502, 612, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.01992, 50.2, "1.5-2.5*", new[] { "GWF/MTW" }));
            table.AddInfo(new CCCTableLine("113", 2350, 1307, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.042553, 23.5, "3.5-6*", new[] { "GWF/MTW" }));
            table.AddInfo(new CCCTableLine("114", 712, 4315, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.14044, 7.12, "10-15*", new[] { "GWF/MTW" }));
            table.AddInfo(new CCCTableLine("115", 757, 406, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.01321, 75.7, "1*", new[] { "GWF" }));
            table.AddInfo(new CCCTableLine("116", 3000, 102, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.00333, 300, "0.6*", new[] { "GWF" }));
            table.AddInfo(new CCCTableLine("117", 269, 1142, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.037174, 26.9, "1.5", new[] { "Brunata" }));
            table.AddInfo(new CCCTableLine("118", 665, 462, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.015037, 66.5, "1.5", new[] { "Aquastar" }));
            table.AddInfo(new CCCTableLine("119", 1000, 307, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.01, 100, "0.6 1.5", new[] { "HM", "UF I/UFII" }));
            table.AddInfo(new CCCTableLine("120", 1000, 3072, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.1, 10, "15 25", new[] { "UF II", "UF II" }));
            // Row 121 carries empty strings for both the range text and its single device name.
            table.AddInfo(new CCCTableLine("121", 294, 1045, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.034013, 29.4, "", new[] { "" }));
            table.AddInfo(new CCCTableLine("122", 1668, 184, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.005995, 166.8, "0.6", new[] { "HM" }));
            table.AddInfo(new CCCTableLine("123", 864, 356, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.011574, 86.4, "0.75 1*", new[] { "HM" }));
            table.AddInfo(new CCCTableLine("124", 522, 589, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.019157, 52.2, "2.5 1.5*", new[] { "CG HM" }));
            table.AddInfo(new CCCTableLine("125", 607, 506, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.016475, 60.7, "1.5 1* 1.5*", new[] { "HM" }));
            table.AddInfo(new CCCTableLine("126", 420, 731, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.023809, 42, "1 2.5*", new[] { "CG HM" }));
            table.AddInfo(new CCCTableLine("127", 2982, 1030, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.033534, 29.82, "2.5 3.5*", new[] { "HM" }));
            table.AddInfo(new CCCTableLine("128", 2424, 1267, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.041254, 24.24, "3.5*", new[] { "HM" }));
            table.AddInfo(new CCCTableLine("129", 1854, 1657, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.053937, 18.54, "6*", new[] { "HM" }));
            table.AddInfo(new CCCTableLine("130", 770, 3990, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.12987, 7.7, "10*", new[] { "HM" }));
            table.AddInfo(new CCCTableLine("131", 700, 4389, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.14285, 7, "15*", new[] { "HM" }));
            table.AddInfo(new CCCTableLine("132", 365, 841, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.027322, 36.54, "2.5", new[] { "Wehrle" }));
            table.AddInfo(new CCCTableLine("133", 604, 508, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.016537, 60.47, "1.5", new[] { "Wehrle" }));
            table.AddInfo(new CCCTableLine("134", 1230, 250, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.008126, 123.05, "0.6", new[] { "Wehrle" }));
            table.AddInfo(new CCCTableLine("135", 1600, 1920, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.0625, 16, "10*", new[] { "HM" }));
            table.AddInfo(new CCCTableLine("136", 500, 614, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.02, 50, "2.5 3", new[] { "UFII", "UF I" }));
            table.AddInfo(new CCCTableLine("137", 2500, 1229, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.04, 25, "6 10", new[] { "UF I/II", "UF II" }));
            table.AddInfo(new CCCTableLine("139", 256, 1200, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.03906, 25.6, "1.5 2.5", new[] { "GWF/IVG" }));
            table.AddInfo(new CCCTableLine("140", 1280, 2400, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.078125, 12.8, "3.5-5.0", new[] { "GWF/IVG" }));
            table.AddInfo(new CCCTableLine("141", 1140, 2695, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.087719, 11.4, "6", new[] { "GWF/IVG" }));
            table.AddInfo(new CCCTableLine("142", 400, 768, new SeparatorOffsets(null, 2, 1, 1, null, 2, null, 3), 0.25, 4, "10", new[] { "GWF/IVG" }));
            table.AddInfo(new CCCTableLine("143", 320, 960, new SeparatorOffsets(null, 2, 1, 1, null, 2, null, 3), 0.3125, 3.2, "10 15", new[] { "GWF/IVG" }));
            table.AddInfo(new CCCTableLine("144", 1280, 2400, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 0.78125, 1.28, "25 40", new[] { "GWF/IVG" }));
            table.AddInfo(new CCCTableLine("145", 640, 4800, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 1.5625, 0.64, "60", new[] { "GWF/IVG" }));
            table.AddInfo(new CCCTableLine("146", 128, 24000, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 7.8125, 0.128, "125", new[] { "GWF/IVG" }));
            table.AddInfo(new CCCTableLine("147", 1000, 3072, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 1, 1, "18 30 45 75", new[] { "Sonocal" }));
            table.AddInfo(new CCCTableLine("148", 400, 7680, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 2.5, 0.4, "120 220 300", new[] { "Sonocal" }));
            table.AddInfo(new CCCTableLine("151", 5000, 614, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.02, 50, "3 3.5", new[] { "UF II" }));
            table.AddInfo(new CCCTableLine("152", 1194, 2573, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.083752, 11.94, "10", new[] { "GWF/H2" }));
            table.AddInfo(new CCCTableLine("153", 1014, 3030, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.098619, 10.14, "15", new[] { "GWF/H2" }));
            table.AddInfo(new CCCTableLine("156", 594, 517, new SeparatorOffsets(null, 3, 2, 2, 0, null, 1, null), 0.016835, 59.4, "1.5", new[] { "Metron" }));
            table.AddInfo(new CCCTableLine("157", 3764, 816, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.0265675, 37.64, "2.5", new[] { "Metron" }));
            table.AddInfo(new CCCTableLine("158", 5000, 614, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.02, 5, "40", new[] { "UF II" }));
            table.AddInfo(new CCCTableLine("163", 1224, 251, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.00817, 122.4, "0.6/1.0", new[] { "GWF/U2" }));
            table.AddInfo(new CCCTableLine("164", 852, 360, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.01173, 85.24, "1.5", new[] { "GWF/U2" }));
            table.AddInfo(new CCCTableLine("165", 599, 513, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), 0.01669, 59.92, "2.5", new[] { "GWF/U2" }));
            // Rows 166 and 167 are the only ones with offsets of -1, which GetSettingsByCCC turns
            // into a divide value of 0.1.
            table.AddInfo(new CCCTableLine("166", 1000, 3072, new SeparatorOffsets(null, 0, -1, -1, null, 1, null, 2), 10, 0.1, "450-1200", new[] { "Sonocal\"149\"" }));
            table.AddInfo(new CCCTableLine("167", 200, 15360, new SeparatorOffsets(null, 0, -1, -1, null, 1, null, 2), 50, 0.02, "1800-3000", new[] { "Sonocal\"150\"" }));
            table.AddInfo(new CCCTableLine("168", 449, 6848, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), 0.2229, 4.486, "15/25", new[] { "HM/WS" }));
            table.AddInfo(new CCCTableLine("169", 1386, 2216, new SeparatorOffsets(null, 1, 0, 0, null, 2, 0, null), 0.7215, 1.386, "40", new[] { "HM/WS" }));

            // Only the standard table is added, so every lookup sees just these rows.
            result.Add(table);
            #endregion

            return result;
        }

        /// <summary>
        /// This and the next three lookups pass the shared list and the caller's arguments straight
        /// to CCCTableHelper; how an unknown code is answered is decided there.
        /// </summary>
        public static string GetDeviceTypeByCode(string CCC_Code)
        {
            return CCCTableHelper.GetDeviceTypeByCode(tables, CCC_Code);
        }

        public static MeasureUnitTypeEnum GetMeasureUnitByCCC(string CCC_Code, MeasureUnitGroupTypeEnum group)
        {
            return CCCTableHelper.GetMeasureUnitByCCC(tables, CCC_Code, group);
        }

        public static double GetIntegratorLimitValueByCCC(string CCC_Code, TableFieldSettings settings)
        {
            return CCCTableHelper.GetIntegratorLimitValueByCCC(tables, CCC_Code, settings);
        }

        public static int GetSeparatorOffsetByCCC(string CCC_Code, TableFieldSettings settings)
        {
            return CCCTableHelper.GetSeparatorOffsetByCCC(tables, CCC_Code, settings);
        }

        /// <summary>
        /// Picks one offset from the row for the requested group, names the matching unit, and
        /// wraps it as a divide by 10^offset; the type argument is consulted only for
        /// ThermalEnergy.
        /// </summary>
        public static TableFieldSettings GetSettingsByCCC(string CCC_Code, MeasureUnitGroupTypeEnum group, MeasureUnitTypeEnum type = MeasureUnitTypeEnum.EmptyDash)
        {
            // A null result is handled just below, before any SeparatorOffsets access.
            var info = CCCTableHelper.GetInfoByCode(tables, CCC_Code);
            // These defaults survive when no branch matches: EmptyDash with offset 0, giving a
            // divisor of 10^0 = 1.
            MeasureUnitTypeEnum units = MeasureUnitTypeEnum.EmptyDash;
            double offset = 0;
            // For an unknown code the settings carry no ConvertInfo at all, unlike a known code
            // with an unsupported group, which still gets a divide-by-1 conversion.
            if (info == null)
            {
                return new TableFieldSettings(MeasureUnitTypeEnum.EmptyDash);
            }

            switch (group)
            {
                case MeasureUnitGroupTypeEnum.ThermalEnergy:
                    // ThermalEnergy needs an explicit type; with the default EmptyDash, or a unit
                    // not listed below, it ends as EmptyDash with divisor 1.
                    if (type != MeasureUnitTypeEnum.EmptyDash)
                    {
                        switch (type)
                        {
                            case MeasureUnitTypeEnum.KiloWattHour:
                                units = info.SeparatorOffsets.kWh.HasValue ? MeasureUnitTypeEnum.KiloWattHour : MeasureUnitTypeEnum.EmptyDash;
                                // When this entry has no offset for the chosen unit, the result is
                                // EmptyDash with divisor 1, as in the other groups.
                                offset = info.SeparatorOffsets.kWh.GetValueOrDefault();
                                break;
                            case MeasureUnitTypeEnum.MegaWattHour:
                                units = info.SeparatorOffsets.MWh_Gcal.HasValue ? MeasureUnitTypeEnum.MegaWattHour : MeasureUnitTypeEnum.EmptyDash;
                                offset = info.SeparatorOffsets.MWh_Gcal.GetValueOrDefault();
                                break;
                            // MegaWattHour and GigaCalorie share the MWh_Gcal slot, so both get
                            // the same divisor and only the unit label differs.
                            case MeasureUnitTypeEnum.GigaCalorie:
                                units = info.SeparatorOffsets.MWh_Gcal.HasValue ? MeasureUnitTypeEnum.GigaCalorie : MeasureUnitTypeEnum.EmptyDash;
                                offset = info.SeparatorOffsets.MWh_Gcal.GetValueOrDefault();
                                break;
                            case MeasureUnitTypeEnum.GigaJoule:
                                units = info.SeparatorOffsets.Gj.HasValue ? MeasureUnitTypeEnum.GigaJoule : MeasureUnitTypeEnum.EmptyDash;
                                offset = info.SeparatorOffsets.Gj.GetValueOrDefault();
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                // Liters per hour take precedence over cubic meters per hour when a row defines
                // both; for example, an lhour offset of 2 gives LiterHour with divisor 100.
                case MeasureUnitGroupTypeEnum.VolumeExpense:
                    if (info.SeparatorOffsets.lhour.HasValue)
                    {
                        units = MeasureUnitTypeEnum.LiterHour;
                        offset = info.SeparatorOffsets.lhour.Value;
                    }
                    else if (info.SeparatorOffsets.m3hour.HasValue)
                    {
                        units = MeasureUnitTypeEnum.MeterCubicHour;
                        offset = info.SeparatorOffsets.m3hour.Value;
                    }
                    break;
                // Same preference order as the flow branch: kW first, MW only when kW is null.
                case MeasureUnitGroupTypeEnum.ThermalPower:
                    if (info.SeparatorOffsets.kW.HasValue)
                    {
                        units = MeasureUnitTypeEnum.KiloWatt;
                        offset = info.SeparatorOffsets.kW.Value;
                    }
                    else if (info.SeparatorOffsets.MW.HasValue)
                    {
                        units = MeasureUnitTypeEnum.MegaWatt;
                        offset = info.SeparatorOffsets.MW.Value;
                    }
                    break;
                // Example: an m3 offset of 3 gives MeterCubic with divisor 10^3 = 1000.
                case MeasureUnitGroupTypeEnum.Volume:
                    if (info.SeparatorOffsets.m3.HasValue)
                    {
                        units = MeasureUnitTypeEnum.MeterCubic;
                        offset = info.SeparatorOffsets.m3.Value;
                    }
                    break;
                // Weight reuses the m3 slot and only relabels the unit as Ton, so mass and volume
                // readings from the same row share one divisor.
                case MeasureUnitGroupTypeEnum.Weight:
                    if (info.SeparatorOffsets.m3.HasValue)
                    {
                        units = MeasureUnitTypeEnum.Ton;
                        offset = info.SeparatorOffsets.m3.Value;
                    }
                    break;
                // WeightExpense and every other group keep the defaults: EmptyDash with divisor 1.
                case MeasureUnitGroupTypeEnum.WeightExpense:
                default:
                    break;
            }

            // The conversion is built even for EmptyDash; offset 2 becomes Math.Pow(10.0, 2) =
            // 100, while offset -1 becomes 0.1, so dividing by it scales the value up tenfold.
            return new TableFieldSettings(units,new ConvertInfo( ConvertTypeEnum.Divide,Math.Pow(10.0, offset)));
        }

        /// <summary>
        /// Получение настроек по коду FFGG
        /// </summary>
        /// <param name="ffggCode">Код измерения, указанный в файле .cfx</param>
        public static TableFieldSettings GetSettingsByFFGGCode(int ffggCode)
        {
            // The ranges do not overlap: 1–7 give MeterCubic divided by 10, 8 and 40 give
            // MeterCubic with no conversion, and 24–27 divide by 100.
            if (ffggCode >= 1 && ffggCode <= 7)
                return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic, new ConvertInfo(ConvertTypeEnum.Divide, 10));
            if (ffggCode == 8)
                return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);
            if (ffggCode >= 24 && ffggCode <= 27)
                return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic, new ConvertInfo(ConvertTypeEnum.Divide, 100));
            if (ffggCode == 40)
                return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);
            // 50–59 map to KiloWattHour_E with no conversion; every other value, including 0,
            // negatives and the gaps 9–23, 28–39 and 41–49, yields EmptyDash.
            if (ffggCode >= 50 && ffggCode <= 59)
                return new TableFieldSettings(MeasureUnitTypeEnum.KiloWattHour_E);
            else
                return new TableFieldSettings(MeasureUnitTypeEnum.EmptyDash);
        }

        /// <summary>
        /// Получение группы данных по коду измерения в файле .cfx
        /// </summary>
        /// <param name="DDCode">Код, указанный в файле .cfx</param>
        public static MeasureUnitGroupTypeEnum GetMeasureGroupByDDCode(int DDCode)
        {
            // The four VolumeExpense codes lie inside 12–34, so this test must run before the
            // range test or they would be reported as ThermalPower; for example, 24 gives
            // VolumeExpense, 25 ThermalPower and 35 None.
            if (DDCode == 21 || DDCode == 24 || DDCode == 28 || DDCode == 31)
                return MeasureUnitGroupTypeEnum.VolumeExpense;
            else if (DDCode >= 12 && DDCode <= 34)
                return MeasureUnitGroupTypeEnum.ThermalPower;
            else
                return MeasureUnitGroupTypeEnum.None;

        }
    }
}
