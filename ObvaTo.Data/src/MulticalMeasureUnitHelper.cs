/*
 * Translates a meter's unit codes into the application's display units. A static table maps each
 * known numeric unit code to a target unit plus an optional conversion, so that different scales
 * of one quantity end up in a few common units. Where the table's target unit is a different scale
 * from the source unit, a multiply, divide or subtract step is attached. A second, separate lookup
 * turns a short string code into one of four energy units. Both lookups fall back to an empty-dash
 * unit rather than throwing, so callers always get a value.
 */
using System.Collections.Generic;

namespace ObvaTo.Data {
    public class MulticalMeasureUnitHelper {
        /// <summary>
        /// Entries without a conversion keep the reading as is. Entries with a conversion rescale
        /// the raw value into the target unit. For example, Wh pairs with KiloWattHour and Divide
        /// 1000, so a raw 2500 Wh becomes 2.5 kWh. Mvarh stays in KiloVarHour_E and multiplies by
        /// 1000, so 3 Mvarh becomes 3000. Each source code has exactly one entry, since the
        /// collection initializer would throw on a duplicate key when the type first loads.
        /// </summary>
        private static Dictionary<MulticalMeasureUnitEnum, TableFieldSettings> mapping = new Dictionary<MulticalMeasureUnitEnum, TableFieldSettings>
        {
            //Количество энергии
            {MulticalMeasureUnitEnum.Wh,     new TableFieldSettings(MeasureUnitTypeEnum.KiloWattHour,  new ConvertInfo(ConvertTypeEnum.Divide, 1000))},
            {MulticalMeasureUnitEnum.kWh,    new TableFieldSettings(MeasureUnitTypeEnum.KiloWattHour)},
            {MulticalMeasureUnitEnum.MWh,    new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour)},
            {MulticalMeasureUnitEnum.GWh,    new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour,  new ConvertInfo(ConvertTypeEnum.Multiply, 1000))},
            {MulticalMeasureUnitEnum.j,      new TableFieldSettings(MeasureUnitTypeEnum.KiloJoule,     new ConvertInfo(ConvertTypeEnum.Divide, 1000))},
            {MulticalMeasureUnitEnum.kj,     new TableFieldSettings(MeasureUnitTypeEnum.KiloJoule)},
            {MulticalMeasureUnitEnum.Mj,     new TableFieldSettings(MeasureUnitTypeEnum.MegaJoule)},
            {MulticalMeasureUnitEnum.Gj,     new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule)},
            {MulticalMeasureUnitEnum.Cal,    new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie,   new ConvertInfo(ConvertTypeEnum.Divide, 1000000000))},
            {MulticalMeasureUnitEnum.kCal,   new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie,   new ConvertInfo(ConvertTypeEnum.Divide, 1000000))},
            {MulticalMeasureUnitEnum.Mcal,   new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie,   new ConvertInfo(ConvertTypeEnum.Divide, 1000))},
            {MulticalMeasureUnitEnum.Gcal,   new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie)},
            {MulticalMeasureUnitEnum.varh,   new TableFieldSettings(MeasureUnitTypeEnum.VarHour_E)},
            {MulticalMeasureUnitEnum.kvarh,  new TableFieldSettings(MeasureUnitTypeEnum.KiloVarHour_E)},
            {MulticalMeasureUnitEnum.Mvarh,  new TableFieldSettings(MeasureUnitTypeEnum.KiloVarHour_E, new ConvertInfo(ConvertTypeEnum.Multiply, 1000))},
            {MulticalMeasureUnitEnum.Gvarh,  new TableFieldSettings(MeasureUnitTypeEnum.KiloVarHour_E, new ConvertInfo(ConvertTypeEnum.Multiply, 1000000))},
            {MulticalMeasureUnitEnum.VAh,    new TableFieldSettings(MeasureUnitTypeEnum.VaHour_E)},
            {MulticalMeasureUnitEnum.kVAh,   new TableFieldSettings(MeasureUnitTypeEnum.KiloVaHour_E)},
            {MulticalMeasureUnitEnum.MVAh,   new TableFieldSettings(MeasureUnitTypeEnum.MegaVaHour_E)},
            {MulticalMeasureUnitEnum.GVAh,   new TableFieldSettings(MeasureUnitTypeEnum.MegaVaHour_E, new ConvertInfo(ConvertTypeEnum.Multiply, 1000))},

            //Мощность
            {MulticalMeasureUnitEnum.W,      new TableFieldSettings(MeasureUnitTypeEnum.KiloWatt,      new ConvertInfo(ConvertTypeEnum.Divide, 1000))},
            {MulticalMeasureUnitEnum.kW,     new TableFieldSettings(MeasureUnitTypeEnum.KiloWatt)},
            {MulticalMeasureUnitEnum.MW,     new TableFieldSettings(MeasureUnitTypeEnum.MegaWatt)},
            {MulticalMeasureUnitEnum.GW,     new TableFieldSettings(MeasureUnitTypeEnum.MegaWatt,      new ConvertInfo(ConvertTypeEnum.Multiply, 1000))},
            {MulticalMeasureUnitEnum.var,    new TableFieldSettings(MeasureUnitTypeEnum.Var_E)},
            {MulticalMeasureUnitEnum.kvar,   new TableFieldSettings(MeasureUnitTypeEnum.KiloVar_E)},
            {MulticalMeasureUnitEnum.Mvar,   new TableFieldSettings(MeasureUnitTypeEnum.KiloVar_E, new ConvertInfo(ConvertTypeEnum.Multiply, 1000))},
            {MulticalMeasureUnitEnum.Gvar,   new TableFieldSettings(MeasureUnitTypeEnum.KiloVar_E, new ConvertInfo(ConvertTypeEnum.Multiply, 1000000))},
            {MulticalMeasureUnitEnum.VA,     new TableFieldSettings(MeasureUnitTypeEnum.Va_E)},
            {MulticalMeasureUnitEnum.kVA,    new TableFieldSettings(MeasureUnitTypeEnum.KiloVa_E)},
            {MulticalMeasureUnitEnum.MVA,    new TableFieldSettings(MeasureUnitTypeEnum.KiloVa_E, new ConvertInfo(ConvertTypeEnum.Multiply, 1000))},
            {MulticalMeasureUnitEnum.GVA,    new TableFieldSettings(MeasureUnitTypeEnum.KiloVa_E, new ConvertInfo(ConvertTypeEnum.Multiply, 1000000))},

            //Электрические параметры
            {MulticalMeasureUnitEnum.V,      new TableFieldSettings(MeasureUnitTypeEnum.Volt)},
            {MulticalMeasureUnitEnum.A,      new TableFieldSettings(MeasureUnitTypeEnum.Amper)},
            {MulticalMeasureUnitEnum.kV,     new TableFieldSettings(MeasureUnitTypeEnum.Volt, new ConvertInfo(ConvertTypeEnum.Multiply, 1000))},
            {MulticalMeasureUnitEnum.kA,     new TableFieldSettings(MeasureUnitTypeEnum.Amper, new ConvertInfo(ConvertTypeEnum.Multiply, 1000))},

            //Параметры его теплоносителя
            {MulticalMeasureUnitEnum.C,      new TableFieldSettings(MeasureUnitTypeEnum.Celsius)},
            {MulticalMeasureUnitEnum.K,      new TableFieldSettings(MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Sub, 273.15))},
            {MulticalMeasureUnitEnum.l,      new TableFieldSettings(MeasureUnitTypeEnum.Liter)},
            {MulticalMeasureUnitEnum.m3,     new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic)},
            {MulticalMeasureUnitEnum.lh,     new TableFieldSettings(MeasureUnitTypeEnum.LiterHour)},
            {MulticalMeasureUnitEnum.m3h,    new TableFieldSettings(MeasureUnitTypeEnum.MeterCubicHour)},
            {MulticalMeasureUnitEnum.m3xC,   new TableFieldSettings(MeasureUnitTypeEnum.MeterCubicCelsius)},
            {MulticalMeasureUnitEnum.ton,    new TableFieldSettings(MeasureUnitTypeEnum.Ton)},
            {MulticalMeasureUnitEnum.tonh,   new TableFieldSettings(MeasureUnitTypeEnum.TonPerHour)},

            //Остальные параметры
            {MulticalMeasureUnitEnum.h,        new TableFieldSettings(MeasureUnitTypeEnum.Hour)},
            {MulticalMeasureUnitEnum.bar,      new TableFieldSettings(MeasureUnitTypeEnum.Bar)},
            {MulticalMeasureUnitEnum.minutes,  new TableFieldSettings(MeasureUnitTypeEnum.Minute)},
            {MulticalMeasureUnitEnum.seconds,  new TableFieldSettings(MeasureUnitTypeEnum.Second)},
            {MulticalMeasureUnitEnum.days,     new TableFieldSettings(MeasureUnitTypeEnum.Day)},
            
            {MulticalMeasureUnitEnum.impperL,      new TableFieldSettings(MeasureUnitTypeEnum.ImpulsePerLiter)},
            {MulticalMeasureUnitEnum.Lperimp,      new TableFieldSettings(MeasureUnitTypeEnum.LiterPerImpulse)},
            {MulticalMeasureUnitEnum.m3perimp,     new TableFieldSettings(MeasureUnitTypeEnum.MeterCubicPerImpulse)},
            {MulticalMeasureUnitEnum.meterpersec,  new TableFieldSettings(MeasureUnitTypeEnum.MeterSecond)},
            {MulticalMeasureUnitEnum.kJperkg,      new TableFieldSettings(MeasureUnitTypeEnum.KiloJoulePerKilogram)},

        };

        /// <summary>
        /// Returns the settings for a raw code read as a single byte. Codes missing from the table
        /// resolve to the empty-dash unit instead of failing, so unknown codes display as a dash.
        /// </summary>
        public static TableFieldSettings GetSettingsByMulticalMeasureUnitId(byte multicalMeasureUnitId) {
            // Casting a byte to the enum succeeds for every value 0 to 255, even ones with no
            // named member. The dictionary lookup is therefore what actually decides whether a
            // code is known.
            if (mapping.TryGetValue((MulticalMeasureUnitEnum)multicalMeasureUnitId, out var result)) {
                return result;
            }

            // A miss builds new settings with the single-argument constructor, the same form the
            // table uses for its unconverted entries.
            return new TableFieldSettings(MeasureUnitTypeEnum.EmptyDash);
        }

        /// <summary>
        /// Maps a string code to one of four energy units. The match is exact and case-sensitive,
        /// so " 3" or "03" does not match "3".
        /// </summary>
        public static MeasureUnitTypeEnum GetMeasureUnitByBCode(string B_Code) {
            // A null B_Code matches none of the cases and lands in the default branch, so it does
            // not throw.
            switch (B_Code) {
                case "2":
                    return MeasureUnitTypeEnum.GigaJoule;
                case "3":
                    return MeasureUnitTypeEnum.KiloWattHour;
                case "4":
                    return MeasureUnitTypeEnum.MegaWattHour;
                case "5":
                    return MeasureUnitTypeEnum.GigaCalorie;

                // Codes other than "2" to "5", including the empty string, yield the empty-dash
                // unit. The caller cannot tell an unknown code from a deliberately blank one.
                default:
                    return MeasureUnitTypeEnum.EmptyDash;
            }
        }
    }
}
