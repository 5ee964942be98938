/*
 * Builds a fixed catalogue of measurement units and unit groups once, in the static constructor,
 * and answers lookups, conversions and display questions from it. Ungrouped units carry only a
 * name. Each grouped unit also carries a ConvertInfo relating it to its group's first unit, which
 * is the group's base. Convert takes a value through that base unit, so only units of one group
 * convert into each other. Other helpers derive lists from the catalogue (integral units, clashing
 * names, allowed data types), and Sync copies the catalogue into the DbMeasureUnitGroup and
 * DbMeasureUnit tables of a passed session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Справочник единиц измерения и их групп; перевод значений между единицами одной группы.
    /// </summary>
    public static class MeasureUnitHelper
    {
        /// <summary>
        /// Short aliases that keep the unit tables readable; No and Sub are declared as locals
        /// further down for the same purpose.
        /// </summary>
        private const ConvertTypeEnum Mul = ConvertTypeEnum.Multiply;
        private const ConvertTypeEnum Div = ConvertTypeEnum.Divide;

        /// <summary>
        /// Set only by the static constructor and keyed by unit type. It holds both ungrouped and
        /// grouped units, so a lookup here sees the full catalogue.
        /// </summary>
        public static ReadOnlyDictionary<MeasureUnitTypeEnum, MeasureUnitInfo> MeasureUnits { get; private set; }

        /// <summary>
        /// Keyed by group type; each group's BaseMeasureUnit is the first unit passed to G for it.
        /// </summary>
        public static ReadOnlyDictionary<MeasureUnitGroupTypeEnum, MeasureUnitGroupInfo> MeasureUnitGroups { get; private set; }

        /// <summary>
        /// Ungrouped units are registered first and groups after. G writes by key, so a type listed
        /// in both places would end up with the grouped entry.
        /// </summary>
        static MeasureUnitHelper()
        {
            var units = new Dictionary<MeasureUnitTypeEnum, MeasureUnitInfo>();
            var groups = new Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitGroupInfo>();

            // Единицы вне групп (текст, даты, форматы времени)
            foreach (var (type, name) in new[] {
                (MeasureUnitTypeEnum.None, ""), (MeasureUnitTypeEnum.EmptyDash, "-"), (MeasureUnitTypeEnum.EmptySpace, " "),
                (MeasureUnitTypeEnum.Various, "разные"), (MeasureUnitTypeEnum.Time_Dash_Separator, "чч-мм-сс"),
                (MeasureUnitTypeEnum.Date_Dash_Separator, "дд-мм-гг"), (MeasureUnitTypeEnum.Time_Hour_Minute_Dash_Separator, "чч-мм"),
                (MeasureUnitTypeEnum.Date_Day_Month_Dash_Separator, "дд-мм"), (MeasureUnitTypeEnum.DateTime, "дата/время"),
                (MeasureUnitTypeEnum.Time_Colon_Separator, "чч:мм:сс"), (MeasureUnitTypeEnum.DateShort, "дд.мм"),
                (MeasureUnitTypeEnum.Date, "дата"), (MeasureUnitTypeEnum.DontUse_MU_99_DateTimeWithDayOfWeek, "дата/время, день недели"),
                (MeasureUnitTypeEnum.MeterCubicPerMeterCubic, "м3/м3"), (MeasureUnitTypeEnum.KilogramPerKilogram, "кг/кг"),
                (MeasureUnitTypeEnum.InverseCelsius, "1/°C"), (MeasureUnitTypeEnum.Percent, "%"), (MeasureUnitTypeEnum.DontUse_Duplicate_MU_38_Percent, "%"),
                (MeasureUnitTypeEnum.Baud, "бод"), (MeasureUnitTypeEnum.LiterPerImpulse, "л/имп"), (MeasureUnitTypeEnum.ImpulsePerGigaJoule, "имп/ГДж"),
                (MeasureUnitTypeEnum.Centistokes, "сСт"), (MeasureUnitTypeEnum.MeterCubicPerImpulse, "м3/имп"), (MeasureUnitTypeEnum.Degree, "°"),
                (MeasureUnitTypeEnum.QuadraticCorrection, "кв. корр."), (MeasureUnitTypeEnum.ImpulsePerKilogramm, "имп/кг"),
                (MeasureUnitTypeEnum.ImpulsePerMeter, "имп/м"), (MeasureUnitTypeEnum.VaHour_E, "ВА*ч"), (MeasureUnitTypeEnum.KiloVaHour_E, "кВА*ч"),
                (MeasureUnitTypeEnum.MegaVaHour_E, "МВА*ч"), (MeasureUnitTypeEnum.MeterCubicCelsius, "м3*°C"), (MeasureUnitTypeEnum.Decibel, "дБ"),
                (MeasureUnitTypeEnum.AmperHour, "А*ч"), (MeasureUnitTypeEnum.MilliAmperHour, "мА*ч"), (MeasureUnitTypeEnum.DecibelmilliWatt, "дБм"),
                (MeasureUnitTypeEnum.KiloCaloriePerImpulse, "ккал/имп"), (MeasureUnitTypeEnum.MegaCaloriePerImpulse, "Мкал/имп"),
                (MeasureUnitTypeEnum.GigaCaloriePerImpulse, "Гкал/имп"), (MeasureUnitTypeEnum.KiloWattHourPerImpulse, "кВт*ч/имп"),
                (MeasureUnitTypeEnum.MegaWattHourPerImpulse, "МВт*ч/имп"), (MeasureUnitTypeEnum.GigaJoulePerImpulse, "ГДж/имп"),
                (MeasureUnitTypeEnum.WattHour_E_PerImpulse, "Вт*ч/имп"), (MeasureUnitTypeEnum.KilogrammPerMeterSecond, "кг/(м*с)"),
                (MeasureUnitTypeEnum.InverseOhm, "1/Ом"), (MeasureUnitTypeEnum.Watt_RadioFreqPower, "Вт"), (MeasureUnitTypeEnum.MilliWatt_RadioFreqPower, "мВт"),
                (MeasureUnitTypeEnum.BitPerSecond, "бит/с"), (MeasureUnitTypeEnum.MillimeterPerGram, "мм/г"),
                (MeasureUnitTypeEnum.MU_20, "MU_20"), (MeasureUnitTypeEnum.MU_21, "MU_21"), (MeasureUnitTypeEnum.MU_39, "MU_39"),
                (MeasureUnitTypeEnum.MU_40, "MU_40"), (MeasureUnitTypeEnum.MU_41, "MU_41"), (MeasureUnitTypeEnum.MU_42, "MU_42"),
                (MeasureUnitTypeEnum.MU_59, "MU_59"), (MeasureUnitTypeEnum.MU_69, "MU_69"), (MeasureUnitTypeEnum.MU_72, "MU_72"),
                (MeasureUnitTypeEnum.MU_79, "MU_79"), (MeasureUnitTypeEnum.MU_80, "MU_80"), (MeasureUnitTypeEnum.MU_84, "MU_84"),
                (MeasureUnitTypeEnum.MU_85, "MU_85"), (MeasureUnitTypeEnum.MU_86, "MU_86"),
            })
                units[type] = new MeasureUnitInfo(type, name, null);

            // Registers one group. Every tuple becomes a MeasureUnitInfo with a ConvertInfo built
            // from its conversion kind and factor, and each unit is stored by type, replacing any
            // earlier entry of that type. infos[0] becomes the base unit, so the list must not be
            // empty and the base must come first.
            void G(MeasureUnitGroupTypeEnum groupType, string caption, params (MeasureUnitTypeEnum Type, string Name, ConvertTypeEnum ConvertType, double Value)[] list)
            {
                var infos = list.Select(it => new MeasureUnitInfo(it.Type, it.Name, new ConvertInfo(it.ConvertType, it.Value))).ToArray();
                foreach (var info in infos)
                    units[info.Type] = info;
                // Первая единица списка - базовая единица группы
                groups[groupType] = new MeasureUnitGroupInfo(groupType, caption, infos[0], infos);
            }

            // No marks the base unit and units of the same size as it (the DontUse_ duplicates,
            // MegaJoulePerTon in Enthalpy); its factor is left at 0. Sub shifts by a constant
            // instead of scaling, as for Kelvin against Celsius.
            const ConvertTypeEnum No = ConvertTypeEnum.None;
            const ConvertTypeEnum Sub = ConvertTypeEnum.Sub;

            // Factors give the size of a unit against the group's base, here the hour. Div N means
            // the unit is N times smaller: a minute is Div 60, a second Div 3600. Mul k means one
            // unit equals k base units: a day is Mul 24. k may be below 1, as in later groups.
            G(MeasureUnitGroupTypeEnum.TimeSpan, "Время",
                (MeasureUnitTypeEnum.Hour, "ч", No, 0), (MeasureUnitTypeEnum.Minute, "мин", Div, 60), (MeasureUnitTypeEnum.DontUse_Duplicate_MU_22_Minute, "мин", Div, 60),
                (MeasureUnitTypeEnum.Second, "с", Div, 3600), (MeasureUnitTypeEnum.Millisecond, "мс", Div, 3600e3), (MeasureUnitTypeEnum.Microsecond, "мкс", Div, 3600e6),
                (MeasureUnitTypeEnum.Nanosecond, "нс", Div, 3600e9), (MeasureUnitTypeEnum.Day, "сут", Mul, 24));
            // Months form a group of their own, apart from the hour-based TimeSpan group, so
            // months and hours never convert into each other.
            G(MeasureUnitGroupTypeEnum.TimeSpanMonth, "Время (месяцы)",
                (MeasureUnitTypeEnum.Month, "мес", No, 0), (MeasureUnitTypeEnum.Quarter, "кв", Mul, 3), (MeasureUnitTypeEnum.Year, "год", Mul, 12));
            // Kelvin is the only Sub entry: its 273.15 is an offset, so the conversion shifts the
            // value rather than scaling it.
            G(MeasureUnitGroupTypeEnum.Temperature, "Температура",
                (MeasureUnitTypeEnum.Celsius, "°C", No, 0), (MeasureUnitTypeEnum.Kelvin, "K", Sub, 273.15));
            // Energy is based on the gigacalorie. 1 Гкал is 4.1868 ГДж, hence Div 4.1868 for ГДж,
            // and one МВт*ч is listed as 0.859845 Гкал. This kWh is thermal and shares the name
            // кВт*ч with KiloWattHour_E of ElectricEnergyActive.
            G(MeasureUnitGroupTypeEnum.ThermalEnergy, "Тепловая энергия",
                (MeasureUnitTypeEnum.GigaCalorie, "Гкал", No, 0), (MeasureUnitTypeEnum.GigaJoule, "ГДж", Div, 4.1868), (MeasureUnitTypeEnum.MegaJoule, "МДж", Div, 4186.8),
                (MeasureUnitTypeEnum.KiloJoule, "кДж", Div, 4186800), (MeasureUnitTypeEnum.Joule, "Дж", Div, 4.1868e9), (MeasureUnitTypeEnum.TeraJoule, "ТДж", Mul, 238.8459),
                (MeasureUnitTypeEnum.MegaWattHour, "МВт*ч", Mul, 0.859845), (MeasureUnitTypeEnum.KiloWattHour, "кВт*ч", Mul, 0.000859845), (MeasureUnitTypeEnum.WattHour, "Вт*ч", Mul, 8.59845e-7),
                (MeasureUnitTypeEnum.KiloCalorie, "ккал", Div, 1e6), (MeasureUnitTypeEnum.MegaCalorie, "Мкал", Div, 1e3), (MeasureUnitTypeEnum.TeraCalorie, "Ткал", Mul, 1e3),
                (MeasureUnitTypeEnum.BTU, "BTU", Mul, 2.521644e-7));
            // Thermal power mirrors the energy group per hour; Watt and JoulePerSecond carry the
            // same factor because they are the same size.
            G(MeasureUnitGroupTypeEnum.ThermalPower, "Тепловая мощность",
                (MeasureUnitTypeEnum.GigaCaloriePerHour, "Гкал/ч", No, 0), (MeasureUnitTypeEnum.GigaJoulePerHour, "ГДж/ч", Div, 4.1868), (MeasureUnitTypeEnum.TeraJoulePerHour, "ТДж/ч", Mul, 238.8459),
                (MeasureUnitTypeEnum.GigaWatt, "ГВт", Mul, 859.845), (MeasureUnitTypeEnum.MegaWatt, "МВт", Mul, 0.859845), (MeasureUnitTypeEnum.KiloWatt, "кВт", Mul, 0.000859845),
                (MeasureUnitTypeEnum.Watt, "Вт", Mul, 8.59845e-7), (MeasureUnitTypeEnum.JoulePerSecond, "Дж/с", Mul, 8.59845e-7), (MeasureUnitTypeEnum.KiloCaloriePerHour, "ккал/ч", Div, 1e6),
                (MeasureUnitTypeEnum.MegaCaloriePerHour, "Мкал/ч", Div, 1e3), (MeasureUnitTypeEnum.TeraCaloriePerHour, "Ткал/ч", Mul, 1e3));
            // Electric energy is kept apart from thermal energy, so a kilowatt-hour of one group
            // does not convert into the other even though both are named кВт*ч.
            G(MeasureUnitGroupTypeEnum.ElectricEnergyActive, "Активная электроэнергия",
                (MeasureUnitTypeEnum.KiloWattHour_E, "кВт*ч", No, 0), (MeasureUnitTypeEnum.WattHour_E, "Вт*ч", Div, 1e3), (MeasureUnitTypeEnum.MegaWattHour_E, "МВт*ч", Mul, 1e3),
                (MeasureUnitTypeEnum.milliWattHour_E, "мВт*ч", Div, 1e6));
            G(MeasureUnitGroupTypeEnum.ElectricPowerActive, "Активная электрическая мощность",
                (MeasureUnitTypeEnum.KiloWatt_E, "кВт", No, 0), (MeasureUnitTypeEnum.Watt_E, "Вт", Div, 1e3), (MeasureUnitTypeEnum.MegaWatt_E, "МВт", Mul, 1e3),
                (MeasureUnitTypeEnum.milliWatt_E, "мВт", Div, 1e6));
            G(MeasureUnitGroupTypeEnum.ElectricEnergyReactive, "Реактивная электроэнергия",
                (MeasureUnitTypeEnum.KiloVarHour_E, "квар*ч", No, 0), (MeasureUnitTypeEnum.VarHour_E, "вар*ч", Div, 1e3), (MeasureUnitTypeEnum.MegaVarHour_E, "Мвар*ч", Mul, 1e3),
                (MeasureUnitTypeEnum.milliVarHour_E, "мвар*ч", Div, 1e6));
            G(MeasureUnitGroupTypeEnum.ElectricPowerReactive, "Реактивная электрическая мощность",
                (MeasureUnitTypeEnum.KiloVar_E, "квар", No, 0), (MeasureUnitTypeEnum.Var_E, "вар", Div, 1e3), (MeasureUnitTypeEnum.MegaVar_E, "Мвар", Mul, 1e3),
                (MeasureUnitTypeEnum.milliVar_E, "мвар", Div, 1e6));
            G(MeasureUnitGroupTypeEnum.ElectricPowerFull, "Полная электрическая мощность",
                (MeasureUnitTypeEnum.KiloVa_E, "кВА", No, 0), (MeasureUnitTypeEnum.Va_E, "ВА", Div, 1e3), (MeasureUnitTypeEnum.MegaVa_E, "МВА", Mul, 1e3));
            // Ton and its DontUse_ duplicate both use No, so converting between them leaves the
            // value as is; name lookups and integral lists skip the DontUse_ one.
            G(MeasureUnitGroupTypeEnum.Weight, "Масса",
                (MeasureUnitTypeEnum.Ton, "т", No, 0), (MeasureUnitTypeEnum.DontUse_Duplicate_MU_46_Ton, "т", No, 0), (MeasureUnitTypeEnum.KiloGram, "кг", Div, 1e3),
                (MeasureUnitTypeEnum.Gram, "г", Div, 1e6), (MeasureUnitTypeEnum.KiloTon, "тыс.т", Mul, 1e3));
            // Mixed directions: kg/min is Mul 0.06 because 1 kg/min is 60 kg/h, that is 0.06 т/ч.
            G(MeasureUnitGroupTypeEnum.WeightExpense, "Массовый расход",
                (MeasureUnitTypeEnum.TonPerHour, "т/ч", No, 0), (MeasureUnitTypeEnum.DontUse_Duplicate_MU_48_TonPerHour, "т/ч", No, 0), (MeasureUnitTypeEnum.KilogramPerHour, "кг/ч", Div, 1e3),
                (MeasureUnitTypeEnum.TonPerMinute, "т/мин", Mul, 60), (MeasureUnitTypeEnum.KilogrammPerMinute, "кг/мин", Mul, 0.06), (MeasureUnitTypeEnum.KilogrammPerSecond, "кг/с", Mul, 3.6),
                (MeasureUnitTypeEnum.GramPerSecond, "г/с", Mul, 0.0036), (MeasureUnitTypeEnum.KiloTonPerHour, "тыс.т/ч", Mul, 1e3));
            // Imperial units carry their size in cubic metres, e.g. one US gallon is Mul
            // 0.003785412 м3.
            G(MeasureUnitGroupTypeEnum.Volume, "Объем",
                (MeasureUnitTypeEnum.MeterCubic, "м3", No, 0), (MeasureUnitTypeEnum.Liter, "л", Div, 1e3), (MeasureUnitTypeEnum.ThousandMeterCubic, "тыс.м3", Mul, 1e3),
                (MeasureUnitTypeEnum.MicroLiter, "мкл", Div, 1e9), (MeasureUnitTypeEnum.GallonUS, "гал (США)", Mul, 0.003785412), (MeasureUnitTypeEnum.GallonUK, "гал (брит.)", Mul, 0.00454609),
                (MeasureUnitTypeEnum.FootCubic, "фут3", Mul, 0.028316847));
            // Flow is based on м3/ч: 1 м3/с is 3600 м3/ч, and 1 м3/сут is 1/24 of one, hence Div
            // 24.
            G(MeasureUnitGroupTypeEnum.VolumeExpense, "Объемный расход",
                (MeasureUnitTypeEnum.MeterCubicHour, "м3/ч", No, 0), (MeasureUnitTypeEnum.MeterCubicMinute, "м3/мин", Mul, 60), (MeasureUnitTypeEnum.MeterCubicSecond, "м3/с", Mul, 3600),
                (MeasureUnitTypeEnum.MeterCubicDay, "м3/сут", Div, 24), (MeasureUnitTypeEnum.ThousandMeterCubicPerHour, "тыс.м3/ч", Mul, 1e3), (MeasureUnitTypeEnum.LiterHour, "л/ч", Div, 1e3),
                (MeasureUnitTypeEnum.LiterMinute, "л/мин", Mul, 0.06), (MeasureUnitTypeEnum.LiterSecond, "л/с", Mul, 3.6), (MeasureUnitTypeEnum.MicroLiterPerSecond, "мкл/с", Mul, 3.6e-6));
            // Here the base is МДж/м3, and 1 кВт*ч/м3 is 3.6 МДж/м3.
            G(MeasureUnitGroupTypeEnum.ThermalEnergyOnVolume, "Удельная объемная теплота",
                (MeasureUnitTypeEnum.MegaJoulePerCubicMeter, "МДж/м3", No, 0), (MeasureUnitTypeEnum.GigaCaloriePerMeterCubic, "Гкал/м3", Mul, 4186.8),
                (MeasureUnitTypeEnum.KiloCaloriePerMeterCubic, "ккал/м3", Mul, 0.0041868), (MeasureUnitTypeEnum.KiloWattHourPerMeterCubic, "кВт*ч/м3", Mul, 3.6));
            // Pressure is based on МПа, so 1 бар is 0.1 МПа and 1 атм is 0.101325 МПа; the
            // duplicated кПа entry has the same factor as KiloPascal.
            G(MeasureUnitGroupTypeEnum.Pressure, "Давление",
                (MeasureUnitTypeEnum.MegaPascal, "МПа", No, 0), (MeasureUnitTypeEnum.KiloPascal, "кПа", Div, 1e3), (MeasureUnitTypeEnum.DontUse_Duplicate_MU_32_KiloPascal, "кПа", Div, 1e3),
                (MeasureUnitTypeEnum.Pascal, "Па", Div, 1e6), (MeasureUnitTypeEnum.Bar, "бар", Mul, 0.1), (MeasureUnitTypeEnum.milliBar, "мбар", Mul, 1e-4),
                (MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, "кгс/см2", Mul, 0.0980665), (MeasureUnitTypeEnum.KiloGramForceSquareMeter, "кгс/м2", Mul, 9.80665e-6),
                (MeasureUnitTypeEnum.GramForceSquareCentimeter, "гс/см2", Mul, 9.80665e-5), (MeasureUnitTypeEnum.AtmospherePressure, "атм", Mul, 0.101325),
                (MeasureUnitTypeEnum.MillimeterHg, "мм рт.ст.", Mul, 1.333224e-4), (MeasureUnitTypeEnum.Torr, "торр", Mul, 1.333224e-4),
                (MeasureUnitTypeEnum.MillimeterH2O, "мм вод.ст.", Mul, 9.80665e-6), (MeasureUnitTypeEnum.MeterH2O, "м вод.ст.", Mul, 9.80665e-3), (MeasureUnitTypeEnum.Psi, "psi", Mul, 6.894757e-3));
            // Single-unit groups still count as grouped, so IsForDisplayText is false for them and
            // their values are treated as numbers.
            G(MeasureUnitGroupTypeEnum.ElectricConst, "Постоянная счетчика",
                (MeasureUnitTypeEnum.Const_E, "имп/кВт*ч", No, 0));
            G(MeasureUnitGroupTypeEnum.Resistance, "Сопротивление",
                (MeasureUnitTypeEnum.Ohm, "Ом", No, 0), (MeasureUnitTypeEnum.KiloOhm, "кОм", Mul, 1e3));
            G(MeasureUnitGroupTypeEnum.Velocity, "Скорость",
                (MeasureUnitTypeEnum.MeterSecond, "м/с", No, 0), (MeasureUnitTypeEnum.MiliMeterSecond, "мм/с", Div, 1e3), (MeasureUnitTypeEnum.KiloMeterSecond, "км/с", Mul, 1e3));
            G(MeasureUnitGroupTypeEnum.Level, "Уровень",
                (MeasureUnitTypeEnum.Meter, "м", No, 0), (MeasureUnitTypeEnum.Centimeter, "см", Div, 100), (MeasureUnitTypeEnum.Millimeter, "мм", Div, 1e3),
                (MeasureUnitTypeEnum.MicroMeter, "мкм", Div, 1e6));
            G(MeasureUnitGroupTypeEnum.Voltage, "Напряжение",
                (MeasureUnitTypeEnum.Volt, "В", No, 0), (MeasureUnitTypeEnum.MilliVolt, "мВ", Div, 1e3), (MeasureUnitTypeEnum.KiloVolt, "кВ", Mul, 1e3));
            G(MeasureUnitGroupTypeEnum.Amperage, "Сила тока",
                (MeasureUnitTypeEnum.Amper, "А", No, 0), (MeasureUnitTypeEnum.MilliAmper, "мА", Div, 1e3), (MeasureUnitTypeEnum.MicroAmper, "мкА", Div, 1e6));
            G(MeasureUnitGroupTypeEnum.Frequency, "Частота",
                (MeasureUnitTypeEnum.Hertz, "Гц", No, 0), (MeasureUnitTypeEnum.MegaHertz, "МГц", Mul, 1e6));
            G(MeasureUnitGroupTypeEnum.Area, "Площадь",
                (MeasureUnitTypeEnum.SquareMeter, "м2", No, 0), (MeasureUnitTypeEnum.SquareMillimeter, "мм2", Div, 1e6));
            G(MeasureUnitGroupTypeEnum.Impulse, "Импульсы",
                (MeasureUnitTypeEnum.Impulse, "имп", No, 0));
            G(MeasureUnitGroupTypeEnum.Density, "Плотность",
                (MeasureUnitTypeEnum.KilogramPerMeterCubic, "кг/м3", No, 0), (MeasureUnitTypeEnum.TonPerMeterCubic, "т/м3", Mul, 1e3),
                (MeasureUnitTypeEnum.KilogramPerLiter, "кг/л", Mul, 1e3), (MeasureUnitTypeEnum.GramPerMeterCubic, "г/м3", Div, 1e3));
            G(MeasureUnitGroupTypeEnum.ImpulseExpense, "Частота импульсов",
                (MeasureUnitTypeEnum.ImpulsePerHour, "имп/ч", No, 0), (MeasureUnitTypeEnum.ImpulsePerMinute, "имп/мин", Mul, 60));
            // Enthalpy is based on кДж/кг. МДж/т is the same size and so uses No, and 1 ккал/кг is
            // 4.1868 кДж/кг.
            G(MeasureUnitGroupTypeEnum.Enthalpy, "Энтальпия",
                (MeasureUnitTypeEnum.KiloJoulePerKilogram, "кДж/кг", No, 0), (MeasureUnitTypeEnum.JoulePerKilogram, "Дж/кг", Div, 1e3),
                (MeasureUnitTypeEnum.MegaJoulePerTon, "МДж/т", No, 0), (MeasureUnitTypeEnum.GigaJoulePerTon, "ГДж/т", Mul, 1e3),
                (MeasureUnitTypeEnum.MegaCaloriePerTon, "Мкал/т", Mul, 4.1868), (MeasureUnitTypeEnum.KiloCaloriePerKilogramm, "ккал/кг", Mul, 4.1868));
            G(MeasureUnitGroupTypeEnum.Сonductivity, "Удельная электропроводность",
                (MeasureUnitTypeEnum.SiemensPerMeter, "См/м", No, 0), (MeasureUnitTypeEnum.MicroSiemensPerCentimeter, "мкСм/см", Mul, 1e-4));
            // One impulse per litre is 1000 per м3, hence Mul 1e3.
            G(MeasureUnitGroupTypeEnum.ImpulsePerVolume, "Импульсы на объем",
                (MeasureUnitTypeEnum.ImpulsePerMeterCubic, "имп/м3", No, 0), (MeasureUnitTypeEnum.DontUse_Duplicate_MU_63_ImpulsePerMeterCubic, "имп/м3", No, 0),
                (MeasureUnitTypeEnum.ImpulsePerLiter, "имп/л", Mul, 1e3));

            // Published only after every group is registered, so readers of MeasureUnits and
            // MeasureUnitGroups see the finished catalogue.
            MeasureUnits = new ReadOnlyDictionary<MeasureUnitTypeEnum, MeasureUnitInfo>(units);
            MeasureUnitGroups = new ReadOnlyDictionary<MeasureUnitGroupTypeEnum, MeasureUnitGroupInfo>(groups);
        }

        /// <summary>
        /// Extension lookup by type. An unknown type throws by default, or gives null when
        /// throwOnNotExists is false.
        /// </summary>
        public static MeasureUnitInfo FindMeasureUnit(this MeasureUnitTypeEnum type, bool throwOnNotExists = true)
        {
            if (MeasureUnits.TryGetValue(type, out var result))
                return result;
            if (throwOnNotExists)
                throw new Exception(string.Format("Не найдена единица измерения '{0}'", type));
            return null;
        }

        /// <summary>
        /// Any int is cast without a range check; a code outside the catalogue is handled like an
        /// unknown type above.
        /// </summary>
        public static MeasureUnitInfo FindMeasureUnit(this int type, bool throwOnNotExists = true)
        {
            return FindMeasureUnit((MeasureUnitTypeEnum)type, throwOnNotExists);
        }

        /// <summary>
        /// Единица по тексту: код (число), имя члена MeasureUnitTypeEnum или обозначение (Name).
        /// </summary>
        public static MeasureUnitInfo FindMeasureUnit(string text, bool throwOnNotExists = true)
        {
            // The text is trimmed first. A numeric string is taken as a code; otherwise a
            // case-sensitive enum member name is tried. If either finds nothing, the trimmed text
            // is matched against unit names ignoring case, skipping DontUse_ units. For example "
            // ч " resolves to Hour by name, and "Hour" by member name.
            var value = text?.Trim();
            MeasureUnitInfo result = null;
            if (!string.IsNullOrEmpty(value))
            {
                if (int.TryParse(value, out var code))
                    MeasureUnits.TryGetValue((MeasureUnitTypeEnum)code, out result);
                else if (Enum.TryParse(value, false, out MeasureUnitTypeEnum type))
                    MeasureUnits.TryGetValue(type, out result);
                // Names are not unique (кВт*ч is both thermal and electric), so a name match
                // returns whichever unit FirstOrDefault meets first.
                if (result == null)
                    result = MeasureUnits.Values.FirstOrDefault(it => !it.Type.ToString().StartsWith("DontUse_") && string.Equals(it.Name, value, StringComparison.OrdinalIgnoreCase));
            }
            // Null, empty or blank text arrives here with result still null, so it throws or
            // returns null the same way as an unknown unit.
            if (result == null && throwOnNotExists)
                throw new Exception(string.Format("Не найдена единица измерения '{0}'", text));
            return result;
        }

        /// <summary>
        /// Same contract as FindMeasureUnit, for groups.
        /// </summary>
        public static MeasureUnitGroupInfo FindMeasureUnitGroup(this MeasureUnitGroupTypeEnum type, bool throwOnNotExists = true)
        {
            if (MeasureUnitGroups.TryGetValue(type, out var result))
                return result;
            if (throwOnNotExists)
                throw new Exception(string.Format("Не найдена группа единиц измерения '{0}'", type));
            return null;
        }

        public static MeasureUnitGroupInfo FindMeasureUnitGroup(this int type, bool throwOnNotExists = true)
        {
            return FindMeasureUnitGroup((MeasureUnitGroupTypeEnum)type, throwOnNotExists);
        }

        /// <summary>
        /// Переводит значение между единицами одной группы (через базовую единицу группы).
        /// </summary>
        public static double Convert(double value, MeasureUnitInfo from, MeasureUnitInfo to)
        {
            // Nothing is converted when either side is missing or both are the same type; this
            // also lets an ungrouped unit convert to itself.
            if (from == null || to == null || from.Type == to.Type)
                return value;
            // Units of different groups throw, and so does any ungrouped unit paired with a
            // different one, since IsSameGroup needs both groups set.
            if (!IsSameGroup(from, to))
                throw new InvalidOperationException(string.Format("Единицы измерения '{0}' и '{1}' из разных групп", from.Type, to.Type));
            // The value goes from the source unit into the base unit, then out of the base into
            // the target. For example, 90 мин goes through Div 60 to 1.5 ч, and reversing Div 3600
            // turns that into 5400 с.
            return to.BaseConvert.ConvertReverse(from.BaseConvert.Convert(value));
        }

        public static double? Convert(double? value, MeasureUnitInfo from, MeasureUnitInfo to)
        {
            // Null stays null; a value goes through the double overload with the same rules.
            return value.HasValue ? Convert(value.Value, from, to) : null;
        }

        public static double Convert(double value, MeasureUnitTypeEnum from, MeasureUnitInfo to)
        {
            // The source type must exist in the catalogue or FindMeasureUnit throws; to may still
            // be null, which returns the value unchanged.
            return Convert(value, FindMeasureUnit(from), to);
        }

        public static double Convert(double value, MeasureUnitTypeEnum from, MeasureUnitTypeEnum to)
        {
            return Convert(value, FindMeasureUnit(from), FindMeasureUnit(to));
        }

        /// <summary>
        /// Ungrouped or null units never share a group, even with themselves.
        /// </summary>
        public static bool IsSameGroup(this MeasureUnitInfo measureUnit1, MeasureUnitInfo measureUnit2)
        {
            return measureUnit1?.Group != null && measureUnit2?.Group != null && measureUnit1.Group.Type == measureUnit2.Group.Type;
        }

        public static bool IsSameGroupOrType(MeasureUnitInfo measureUnit1, MeasureUnitInfo measureUnit2)
        {
            // Unlike IsSameGroup, two ungrouped units match when their types are equal, e.g.
            // Percent with Percent.
            return measureUnit1 != null && measureUnit2 != null && (measureUnit1.Type == measureUnit2.Type || IsSameGroup(measureUnit1, measureUnit2));
        }

        public static string MeasureUnitToString(this MeasureUnitInfo measureUnit)
        {
            // Null yields an empty string, so a missing unit prints as empty text rather than
            // failing.
            return measureUnit?.Name ?? string.Empty;
        }

        public static string MeasureUnitToString(this MeasureUnitTypeEnum type)
        {
            // Looks the type up without throwing, so an unknown type gives an empty string.
            return MeasureUnitToString(FindMeasureUnit(type, false));
        }

        /// <summary>
        /// Единицы накопительных (интегральных) величин: энергия, масса, объем.
        /// </summary>
        public static List<MeasureUnitInfo> GetIntegralMeasureUnits()
        {
            // Only these five groups count as integral. DontUse_ entries are filtered out, so
            // duplicates such as the second т are left out.
            var integralGroups = new[] { MeasureUnitGroupTypeEnum.ThermalEnergy, MeasureUnitGroupTypeEnum.ElectricEnergyActive, MeasureUnitGroupTypeEnum.ElectricEnergyReactive,
                MeasureUnitGroupTypeEnum.Weight, MeasureUnitGroupTypeEnum.Volume };
            return integralGroups.SelectMany(it => MeasureUnitGroups[it].MeasureUnits).Where(it => !it.Type.ToString().StartsWith("DontUse_")).ToList();
        }

        /// <summary>
        /// Интегральные единицы, название которых носит и другая интегральная единица
        /// (например, кВт*ч тепловой и электрической энергии): в списках к ним дописывают группу.
        /// </summary>
        public static List<MeasureUnitTypeEnum> GetMeasureUnitsDublicate()
        {
            // Groups the integral units by Name and keeps every member of any name used more than
            // once. With the current tables this gives the thermal and electric pairs named Вт*ч,
            // кВт*ч and МВт*ч.
            return GetIntegralMeasureUnits().GroupBy(it => it.Name).Where(g => g.Count() > 1).SelectMany(g => g).Select(it => it.Type).ToList();
        }

        /// <summary>
        /// Те же единицы по названию (названия, которые носят несколько интегральных единиц): в списках к ним дописывают группу.
        /// </summary>
        public static Dictionary<string, List<MeasureUnitInfo>> MeasureUnitsNameView => GetIntegralMeasureUnits().GroupBy(it => it.Name).Where(g => g.Count() > 1).ToDictionary(g => g.Key, g => g.ToList());

        /// <summary>
        /// Единица не задана (None) или "разные" (Various - задана только группа, см. TableFieldSettings):
        /// вместо нее показывают единицу группы или единицу значения.
        /// </summary>
        public static bool IsForReplace(this MeasureUnitTypeEnum type)
        {
            // Only None and Various qualify; every other type, including EmptyDash and EmptySpace,
            // is kept as given.
            return type == MeasureUnitTypeEnum.None || type == MeasureUnitTypeEnum.Various;
        }

        /// <summary>
        /// Значение в единице вне групп (коды, текст, "разные") показывают текстом прибора
        /// (EquipTypeInfo.ConvertEquipTypeParamValue); величины групп - числом.
        /// </summary>
        public static bool IsForDisplayText(this MeasureUnitTypeEnum type)
        {
            // Unknown types are not found and so also count as ungrouped, giving true.
            return FindMeasureUnit(type, false)?.Group == null;
        }

        /// <summary>
        /// Единица группы для показа по умолчанию - базовая единица группы.
        /// </summary>
        public static MeasureUnitInfo GetDefaultMeasureUnitForView(this MeasureUnitGroupInfo group)
        {
            // A null group yields null rather than throwing.
            return group?.BaseMeasureUnit;
        }

        public static Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> GetDefaultMeasureUnitsForView()
        {
            // One entry per registered group, each mapped to its base unit.
            return MeasureUnitGroups.ToDictionary(it => it.Key, it => GetDefaultMeasureUnitForView(it.Value));
        }

        /// <summary>
        /// Типы данных значения в единице (правило MeasureValue.Parse): дата/время - DateTime,
        /// единица группы пересчитывается, поэтому числа (и строка); единица вне групп - любой тип.
        /// </summary>
        public static List<DataTypeInfo> GetDataTypesByMeasureUnit(this MeasureUnitInfo measureUnit)
        {
            // measureUnit must not be null, since its Type is read first. DateTime allows only the
            // DateTime data type.
            if (measureUnit.Type == MeasureUnitTypeEnum.DateTime)
                return new List<DataTypeInfo> { DataTypeInfo.DateTime };
            // Every TypeCode that DataTypeInfo.FindDataType recognises; codes it returns null for
            // are dropped.
            var all = Enum.GetValues(typeof(TypeCode)).Cast<TypeCode>().Select(it => DataTypeInfo.FindDataType(it, false)).Where(it => it != null);
            // Grouped units exclude DateTime and Boolean; ungrouped units keep all of them.
            return measureUnit.Group != null ? all.Where(it => it != DataTypeInfo.DateTime && it != DataTypeInfo.Boolean).ToList() : all.ToList();
        }

        /// <summary>
        /// Тип данных по умолчанию: тип из описания параметра, если он допустим для единицы, иначе
        /// как в MeasureValue.Parse (DateTime, Double для единицы группы, иначе String).
        /// </summary>
        public static DataTypeInfo GetDataTypeDefaultByMeasureUnit(this MeasureUnitInfo measureUnit, DataTypeInfo defaultDataType)
        {
            // The suggested type wins only if it is in the allowed list. For example, Boolean for
            // a grouped unit falls through to Double.
            if (defaultDataType != null && GetDataTypesByMeasureUnit(measureUnit).Contains(defaultDataType))
                return defaultDataType;
            if (measureUnit.Type == MeasureUnitTypeEnum.DateTime)
                return DataTypeInfo.DateTime;
            // An ungrouped unit other than DateTime defaults to String.
            return measureUnit.Group != null ? DataTypeInfo.Double : DataTypeInfo.String;
        }

        /// <summary>
        /// Записывает справочник единиц и групп в базу данных (таблицы MeasureUnit и MeasureUnitGroup).
        /// </summary>
        public static void Sync(UnitOfWork session)
        {
            // Existing rows are loaded once and indexed by Id, and ToDictionary throws if two rows
            // share an Id. Group rows are matched by the integer value of the group type.
            var dbGroups = session.Query<DbMeasureUnitGroup>().ToArray().ToDictionary(it => it.Id);
            foreach (var group in MeasureUnitGroups.Values)
            {
                // A missing group gets a new row with that Id. Existing and new rows alike have
                // their name and base unit overwritten from the catalogue, and nothing here
                // commits the session.
                if (!dbGroups.TryGetValue((int)group.Type, out var dbGroup))
                    dbGroup = new DbMeasureUnitGroup(session) { Id = (int)group.Type };
                dbGroup.Name = group.Caption;
                dbGroup.BaseMeasureUnitId = (int)group.BaseMeasureUnit.Type;
            }

            // Units follow the same create-or-update pattern, and ungrouped units are stored with
            // a null group id.
            var dbUnits = session.Query<DbMeasureUnit>().ToArray().ToDictionary(it => it.Id);
            foreach (var unit in MeasureUnits.Values)
            {
                if (!dbUnits.TryGetValue((int)unit.Type, out var dbUnit))
                    dbUnit = new DbMeasureUnit(session) { Id = (int)unit.Type };
                dbUnit.Name = unit.Name;
                dbUnit.MeasureUnitGroupId = unit.Group != null ? (int?)unit.Group.Type : null;
            }
        }
    }
}
