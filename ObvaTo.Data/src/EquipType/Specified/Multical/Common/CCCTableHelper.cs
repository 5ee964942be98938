/*
 * Extension lookups over a list of CCCTable that turn the line found for a code into a device
 * type, a measure unit, a separator offset or a scaled integrator limit. All of them except
 * GetDeviceTypeByCode go through GetInfoByCode, so the first table in list order that holds the
 * code decides the answer. Each method falls back to a fixed default when the code or the needed
 * offset is missing: String.Empty, EmptyDash, 0 or INTEGRATOR_LIMIT_VALUE.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data.EquipType.Specified.Multical.Common
{
    public static class CCCTableHelper
    {
        /// <summary>
        /// This is the base limit for GetIntegratorLimitValueByCCC and also its fallback. It is a
        /// public static field, not a constant, so assigning it anywhere changes the result of
        /// every later call.
        /// </summary>
        public static double INTEGRATOR_LIMIT_VALUE = 10_000_000;
        
        /// <summary>
        /// Returns null when no table holds the code, and the methods below treat that as their
        /// default case.
        /// </summary>
        public static CCCTableLine GetInfoByCode(this List<CCCTable> tables, string CCC_Code)
        {
            foreach (var t in tables)
            {
                var razd = t.FindInfoByCode(CCC_Code);
                if (razd != null)
                {                    
                    return razd;
                }
            }
            return null;
        }


        /// <summary>
        /// Returns String.Empty rather than null when no table holds the code.
        /// </summary>
        public static string GetDeviceTypeByCode(this List<CCCTable> tables, string CCC_Code)
        {
            var typedata = tables.Find(t => t.FindInfoByCode(CCC_Code) != null);
            if (typedata != null)
            {
                return typedata.DeviceType;
            }
            return String.Empty;
        }



        /// <summary>
        /// Divides the base limit by ten to the power of the offset that matches the unit, so an
        /// offset of 3 gives 10,000,000 × 10^-3 = 10,000. Megawatt-hours and gigacalories share the
        /// MWh_Gcal offset, and tons read the m3 offset. An unknown code, a null offset or a unit
        /// not listed here returns the base limit unchanged.
        /// </summary>
        public static double GetIntegratorLimitValueByCCC(this List<CCCTable> tables, string CCC_Code, TableFieldSettings settings)
        {
            var razd = GetInfoByCode(tables, CCC_Code);
            if (razd == null) return INTEGRATOR_LIMIT_VALUE;
            switch (settings.MeasureUnit.Type)
            {
                case MeasureUnitTypeEnum.KiloWattHour_E:
                case MeasureUnitTypeEnum.KiloWattHour:
                    if (razd.SeparatorOffsets.kWh != null)
                    {
                        return INTEGRATOR_LIMIT_VALUE * (Math.Pow(10, -(int)razd.SeparatorOffsets.kWh));
                    }
                    break;
                case MeasureUnitTypeEnum.MegaWattHour:
                case MeasureUnitTypeEnum.MegaWattHour_E:
                    if (razd.SeparatorOffsets.MWh_Gcal != null)
                    {
                        return INTEGRATOR_LIMIT_VALUE * (Math.Pow(10, -(int)razd.SeparatorOffsets.MWh_Gcal));
                    }
                    break;
                case MeasureUnitTypeEnum.GigaCalorie:
                    if (razd.SeparatorOffsets.MWh_Gcal != null)
                    {
                        return INTEGRATOR_LIMIT_VALUE * (Math.Pow(10, -(int)razd.SeparatorOffsets.MWh_Gcal));
                    }
                    break;
                case MeasureUnitTypeEnum.GigaJoule:
                    if (razd.SeparatorOffsets.Gj != null)
                    {
                        return INTEGRATOR_LIMIT_VALUE * (Math.Pow(10, -(int)razd.SeparatorOffsets.Gj));
                    }
                    break;
                case MeasureUnitTypeEnum.MeterCubic:
                    if (razd.SeparatorOffsets.m3 != null)
                    {
                        return INTEGRATOR_LIMIT_VALUE * (Math.Pow(10, -(int)razd.SeparatorOffsets.m3));
                    }
                    break;
                case MeasureUnitTypeEnum.Ton:
                    if (razd.SeparatorOffsets.m3 != null)
                    {
                        return INTEGRATOR_LIMIT_VALUE * (Math.Pow(10, -(int)razd.SeparatorOffsets.m3));
                    }
                    break;
            }
            return INTEGRATOR_LIMIT_VALUE;
        }



        /// <summary>
        /// Chooses the unit by which offset is defined. kW is checked before MW and lhour before
        /// m3hour, so when both are defined the first one wins. Only the ThermalPower and
        /// VolumeExpense groups are handled, and every other group gives EmptyDash.
        /// </summary>
        public static MeasureUnitTypeEnum GetMeasureUnitByCCC(this List<CCCTable> tables, string CCC_Code, MeasureUnitGroupTypeEnum group)
        {
            var razd = GetInfoByCode(tables, CCC_Code);
            if (razd != null)
            {
                switch (group)
                {
                    case MeasureUnitGroupTypeEnum.ThermalPower:
                        if (razd.SeparatorOffsets.kW != null)
                        {
                            return MeasureUnitTypeEnum.KiloWatt;
                        }
                        if (razd.SeparatorOffsets.MW != null)
                        {
                            return MeasureUnitTypeEnum.MegaWatt;
                        }
                        break;
                    case MeasureUnitGroupTypeEnum.VolumeExpense:
                        if (razd.SeparatorOffsets.lhour != null)
                        {
                            return MeasureUnitTypeEnum.LiterHour;
                        }
                        if (razd.SeparatorOffsets.m3hour != null)
                        {
                            return MeasureUnitTypeEnum.MeterCubicHour;
                        }
                        break;
                }

            }
            return MeasureUnitTypeEnum.EmptyDash;
        }


        /// <summary>
        /// Unlike GetIntegratorLimitValueByCCC, this switches on the unit group rather than the
        /// unit. It checks offsets in the same order as GetMeasureUnitByCCC, so the offset it
        /// returns belongs to the unit that method reports. Weight and Volume both read the m3
        /// offset.
        /// </summary>
        public static int GetSeparatorOffsetByCCC(this List<CCCTable> tables, string CCC_Code, TableFieldSettings settings)
        {
            var razd = GetInfoByCode(tables, CCC_Code);
            if (razd == null) return 0;
            switch (settings.MeasureUnitGroup.Type)
            {
                case MeasureUnitGroupTypeEnum.ThermalPower:
                    if (razd.SeparatorOffsets.kW != null)
                    {
                        return (int)razd.SeparatorOffsets.kW;
                    }
                    if (razd.SeparatorOffsets.MW != null)
                    {
                        return (int)razd.SeparatorOffsets.MW;
                    }
                    break;
                case MeasureUnitGroupTypeEnum.Weight:
                case MeasureUnitGroupTypeEnum.Volume:
                    if (razd.SeparatorOffsets.m3 != null)
                    {
                        return (int)razd.SeparatorOffsets.m3;
                    }
                    break;
                case MeasureUnitGroupTypeEnum.VolumeExpense:
                    if (razd.SeparatorOffsets.lhour != null)
                    {
                        return (int)razd.SeparatorOffsets.lhour;
                    }
                    if (razd.SeparatorOffsets.m3hour != null)
                    {
                        return (int)razd.SeparatorOffsets.m3hour;
                    }
                    break;
            }

            // A missing code or offset also returns 0, so callers cannot tell it apart from a real
            // offset of zero.
            return 0;
        }
    }
}
