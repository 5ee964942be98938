/*
 * Turns one day of archived meter readings for a heat-metering scheme into checked daily figures
 * and extrapolated totals for a reporting period. FillFromDbArchiveMeasureScheme copies energy,
 * mass and working hours from a database row, converted to Gcal, tons and hours. Init then picks
 * the interval T, energy Q and mass M that suit the scheme's system type and layout, sets
 * InvalidData flags, and splits the 24-hour day into measured hours Tmeas and unaccounted hours
 * Terr. One of FillNoCalc, FillCalcAvg or FillCalAvgTnv then adds corrections for Terr and
 * computes the period totals, and GetNote turns the flags into text. The calls must come in that
 * order, because each step reads fields the one before it wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpData;

namespace ObvaTo.Data.CalcAlritro
{
    /// <summary>
    /// Holds both the raw readings and the derived values for one day, filled in stages rather than
    /// by a constructor. Neither the fill method nor Init sets SeasonType or tnv, so both must be
    /// assigned before FillCalAvgTnv is called.
    /// </summary>
    public class CalcIrcutskRow
    {
        /// <summary>
        /// Время
        /// </summary>
        public DateTime Time;
        /// <summary>
        /// Энергия потребления, Гкал
        /// </summary>
        public double? Qts;
        /// <summary>
        /// Энергия потребления отопления, Гкал
        /// </summary>
        public double? Qso;
        /// <summary>
        /// Энергия потребления горячего водоснабжения, Гкал
        /// </summary>
        public double? Qgvs;
        /// <summary>
        /// Масса, т
        /// </summary>
        public double? Mts;
        /// <summary>
        /// Масса отопления, т
        /// </summary>
        public double? Mso;
        /// <summary>
        /// Масса горячего водоснабжения, т
        /// </summary>
        public double? Mgvs;
        /// <summary>
        /// Масса подающей (подающий трубопровод в приборах учёта) - отопление, т
        /// </summary>
        public double? M1;
        /// <summary>
        /// Масса обратной (обратный трубопровод в приборах учёта) - отопление, т
        /// </summary>
        public double? M2;
        /// <summary>
        /// Масса подающей (подающий трубопровод в приборах учёта) - горячее водоснабжение, т
        /// </summary>
        public double? M3;
        /// <summary>
        /// Масса обратной (обратный трубопровод в приборах учёта) - горячее водоснабжение, т
        /// </summary>
        public double? M4;
        /// <summary>
        /// Время работы, ч
        /// </summary>
        public double? Tts;
        /// <summary>
        /// Время работы отопления, ч
        /// </summary>
        public double? Tso;
        /// <summary>
        /// Время работы горячего водоснабжения, ч
        /// </summary>
        public double? Tgvs;
        /// <summary>
        /// Вид вкл/откл за сутки
        /// </summary>
        public OnOffKindEnum OnOffKind;
        /// <summary>
        /// Нештатный режим работы приборов учета, вычислителя
        /// </summary>
        public bool IsUnserviceability;
        /// <summary>
        /// Средняя температура наружного воздуха за сутки
        /// </summary>
        public double? tnv;
        /// <summary>
        /// Режим подачи: Лето/Зима
        /// </summary>
        public SeasonTypeEnum SeasonType;
        /// <summary>
        /// Временной интервал для вычисления, ч
        /// </summary>
        public double? T;
        /// <summary>
        /// Количество энергии для вычисления, Гкал
        /// </summary>
        public double? Q;
        /// <summary>
        /// Масса вычисления, т
        /// </summary>
        public double? M;
        /// <summary>
        /// Забраковка данных
        /// </summary>
        public InvalidDataEnum InvalidData;
        /// <summary>
        /// Показания энергии за сутки для группировки и вывода на графики
        /// </summary>
        public double Qmeas;
        /// <summary>
        /// Показания массы за сутки для группировки и вывода на графики
        /// </summary>
        public double Mmeas;
        /// <summary>
        /// Время штатной работы
        /// </summary>
        public double Tmeas;
        /// <summary>
        /// Время неучтенки
        /// </summary>
        public double Terr;
        /// <summary>
        /// Время отопительного периода = Терр + Тмеас
        /// </summary>
        public double Tperiod;
        /// <summary>
        /// Недоучтенная энергия, Гкал
        /// </summary>
        public double? Qcorr;
        /// <summary>
        /// Mass added for the unaccounted hours: zero in FillNoCalc, otherwise the average hourly
        /// mass times Terr.
        /// </summary>
        public double? Mcorr;
        /// <summary>
        /// Volume matching Mcorr, that is Mcorr divided by the density passed in; it is null when
        /// density is null.
        /// </summary>
        public double? Vcorr;
        /// <summary>
        /// Потребление за отчетный период
        /// </summary>
        public double? Qp;
        /// <summary>
        /// Mass for the reporting period, Mmeas plus Mcorr.
        /// </summary>
        public double? Mp;
        /// <summary>
        /// Volume for the period, Mp divided by density; it is null when density is null.
        /// </summary>
        public double? Vp;
        /// <summary>
        /// Заполнить на основе записи из БД
        /// </summary>
        /// <param name="row"></param>
        /// <param name="scheme"></param>
        public void FillFromDbArchiveMeasureScheme(DbArchiveMeasureScheme row, SchemeInfo scheme, Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> measureUnits)
        {
            Time = row.Time;
            // Totals are requested without a channel key, while M1 to M4 below name the supply and
            // return channels of heating and hot water explicitly.
            Qts = row.GetValue(scheme, CommonParamEnum.ThermalEnergyConsumedTS, null, MeasureUnitTypeEnum.GigaCalorie, measureUnits);
            Qso = row.GetValue(scheme, CommonParamEnum.ThermalEnergyConsumedSO, null, MeasureUnitTypeEnum.GigaCalorie, measureUnits);
            Qgvs = row.GetValue(scheme, CommonParamEnum.ThermalEnergyConsumedGVS, null, MeasureUnitTypeEnum.GigaCalorie, measureUnits);
            Mts = row.GetValue(scheme, CommonParamEnum.WeightConsumedTS, null, MeasureUnitTypeEnum.Ton, measureUnits);
            Mso = row.GetValue(scheme, CommonParamEnum.WeightConsumedSO, null, MeasureUnitTypeEnum.Ton, measureUnits);
            Mgvs = row.GetValue(scheme, CommonParamEnum.WeightConsumedGVS, null, MeasureUnitTypeEnum.Ton, measureUnits);
            M1 = row.GetValue(scheme, CommonParamEnum.Weight, new SchemeChannelKey(SchemeChannelTypeEnum.SO_in), MeasureUnitTypeEnum.Ton, measureUnits);
            M2 = row.GetValue(scheme, CommonParamEnum.Weight, new SchemeChannelKey(SchemeChannelTypeEnum.SO_out), MeasureUnitTypeEnum.Ton, measureUnits);
            M3 = row.GetValue(scheme, CommonParamEnum.Weight, new SchemeChannelKey(SchemeChannelTypeEnum.GVS_in), MeasureUnitTypeEnum.Ton, measureUnits);
            M4 = row.GetValue(scheme, CommonParamEnum.Weight, new SchemeChannelKey(SchemeChannelTypeEnum.GVS_out), MeasureUnitTypeEnum.Ton, measureUnits);
            Tts = row.GetValue(scheme, CommonParamEnum.TimeWork, null, MeasureUnitTypeEnum.Hour, measureUnits);
            Tso = row.GetValue(scheme, CommonParamEnum.TimeWorkSO, null, MeasureUnitTypeEnum.Hour, measureUnits);
            Tgvs = row.GetValue(scheme, CommonParamEnum.TimeWorkGVS, null, MeasureUnitTypeEnum.Hour, measureUnits);
            // The on/off and approval-absence collections are read from the member named by the
            // store field plus "_Object". When that value is null or of another type, the as-cast
            // yields null and OnOffKind and IsUnserviceability keep their current values.
            var onoff = row.GetMemberValue(DbArchiveMeasureScheme.StoreFields.OnOffRecords + "_Object") as MeasureSchemeOnOffRecordCollection;
            if (onoff != null)
            {
                OnOffKind = onoff.GetMaxOnOffKind();
            }

            var caa = row.GetMemberValue(DbArchiveMeasureScheme.StoreFields.CAARecords + "_Object") as MeasureSchemeCommercialApprovalAbsenceRecordCollection;
            if (caa != null)
            {
                IsUnserviceability = caa.Result;
            }
        }
        /// <summary>
        /// Инициализация на основе заполнения и типа схемы.
        /// </summary>
        /// <param name="scheme"></param>
        public void Init(SchemeInfo scheme)
        {
            // T prefers the total working time. With only per-system times it takes the shorter
            // one, e.g. Tso 22 and Tgvs 20 give T = 20. If all three are null, T stays null and
            // NoData is set further down.
            if (Tts != null)
            {
                T = Tts;
            }
            else if ((Tso != null) && (Tgvs != null))
            {
                T = Math.Min((double)Tso, (double)Tgvs);
            }
            else if (Tso != null)
            {
                T = Tso;
            }
            else if (Tgvs != null)
            {
                T = Tgvs;
            }
            // Hours are converted to seconds, with one extra minute allowed over a day: the limit
            // is 86460 s. T = 24.01 h (86436 s) passes, while T = 24.02 h (86472 s) sets Tmore. A
            // null T makes the lifted comparison false.
            if ((T * 3600) > 3600 * 24 + 60)
            {
                InvalidData |= InvalidDataEnum.Tmore;
            }
            // Comparisons on null nullable values are false, so a missing reading never raises a
            // QLess or MLess flag by itself; the NoData check below catches it instead.
            if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.SO) && scheme.SystemType.HasFlag(SchemeSystemTypeEnum.GVS))
            {
                // Open two-system schemes take the totals Qts and Mts and flag negative total or
                // hot-water values.
                if (scheme.IsOpen)
                {
                    if ((Qts < 0) || (Qgvs < 0)) InvalidData |= InvalidDataEnum.QLess;
                    this.Q = Qts;
                    if ((Mts < 0) || (Mgvs < 0)) InvalidData |= InvalidDataEnum.MLessOpen;
                    this.M = Mts;
                }
                else if (scheme.IsDependent)
                {
                    // Dependent two-system schemes take the total energy Qts but build M from the
                    // heating ratio plus Mgvs.
                    if (Qso < 0) InvalidData |= InvalidDataEnum.QLess;
                    if (Qgvs < 0) InvalidData |= InvalidDataEnum.QLess;
                    Q = Qts;
                    // The closed-loop check uses 1 + (M1 - M2) / M1. With M1 = 100 and M2 = 90 it
                    // is 1.10, above 1.05, so the heating mass counts. With M2 = 98 it is 1.02 and
                    // M becomes 0. With M2 = 110 it is 0.90, below 0.95, and MLessClosed is set.
                    // If M1 or M2 is null the ratio is null, both tests fail and M is set to 0
                    // rather than null.
                    if (((1 + ((M1 - M2) / M1))) < 0.95)
                    {
                        InvalidData |= InvalidDataEnum.MLessClosed;
                    }
                    if (Mgvs < 0) InvalidData |= InvalidDataEnum.MLessOpen;
                    if ((1 + ((M1 - M2) / M1)) > 1.05)
                        this.M = Mso;
                    else
                        this.M = 0;
                    // The hot-water mass is added to whatever the heating test chose, so a null
                    // Mgvs makes M null and leads to NoData.
                    this.M = M + Mgvs;
                }
                else
                {
                    if (Qts < 0) InvalidData |= InvalidDataEnum.QLess;
                    if (Qgvs < 0) InvalidData |= InvalidDataEnum.QLess;
                    Q = Qts;
                    if (((1 + ((M1 - M2) / M1))) < 0.95)
                    {
                        InvalidData |= InvalidDataEnum.MLessClosed;
                    }
                    // The hot-water pair M3/M4 gets the same ratio check here, but only the
                    // heating ratio decides whether M takes the total Mts.
                    if (((1 + ((M3 - M4) / M3))) < 0.95)
                    {
                        InvalidData |= InvalidDataEnum.MLessClosed;
                    }
                    if (((1 + ((M1 - M2) / M1))) > 1.05)
                        this.M = Mts;
                    else
                        this.M = 0;
                }
            }
            else if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.SO))
            {
                // For heating only, an open scheme takes the totals directly. Otherwise Q is the
                // heating energy and M follows the M1/M2 ratio as above.
                if (scheme.IsOpen)
                {
                    if (Qts < 0) InvalidData |= InvalidDataEnum.QLess;
                    this.Q = Qts;
                    if (Mts < 0) InvalidData |= InvalidDataEnum.MLessOpen;
                    this.M = Mts;
                }
                else
                {
                    if (Qso < 0) InvalidData |= InvalidDataEnum.QLess;
                    this.Q = Qso;
                    if (((1 + ((M1 - M2) / M1))) < 0.95)
                    {
                        InvalidData |= InvalidDataEnum.MLessClosed;
                    }
                    if (((1 + ((M1 - M2) / M1))) > 1.05)
                        this.M = Mso;
                    else
                        this.M = 0;
                }
            }
            else if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.GVS))
            {
                // For hot water only, a dependent scheme takes Qgvs and Mgvs directly. Otherwise M
                // follows the M3/M4 ratio in the same way.
                if (scheme.IsDependent)
                {
                    if (Qgvs < 0) InvalidData |= InvalidDataEnum.QLess;
                    this.Q = Qgvs;
                    if (Mgvs < 0) InvalidData |= InvalidDataEnum.MLessOpen;
                    this.M = Mgvs;
                }
                else
                {
                    if (((1 + ((M3 - M4) / M3))) < 0.95)
                    {
                        InvalidData |= InvalidDataEnum.MLessClosed;
                    }
                    this.Q = Qgvs;
                    if (((1 + ((M3 - M4) / M3))) > 1.05)
                        this.M = Mgvs;
                    else
                        this.M = 0;
                }
            }
            // A scheme with neither SO nor GVS flagged leaves Q and M null, so it always ends up
            // here with NoData.
            if ((T == null) || (Q == null) || (M == null))
            {
                InvalidData |= InvalidDataEnum.NoData;
            }
            if (IsUnserviceability)
            {
                InvalidData |= InvalidDataEnum.Unserviceability;
            }
            // Measured values come only from days with no flags; the NoData check makes sure Q and
            // M are non-null at this point. Flagged days leave Qmeas and Mmeas at their defaults.
            if (InvalidData == 0)
            {
                Qmeas = Q.Value;
                Mmeas = M.Value;
            }
            // With the Full on/off flag, a valid day counts as 24 measured hours and Terr is not
            // assigned. Otherwise a valid day with T = 20 gives Tmeas 20 and Terr 4, and a flagged
            // day gives Terr 24. Under Full with flagged data, neither hour field is assigned
            // here.
            if (OnOffKind.HasFlag(OnOffKindEnum.Full))
            {
                if (InvalidData == 0) Tmeas = 24;
            }
            else
            {
                if (InvalidData == 0)
                {
                    Tmeas = T.Value;
                    Terr = 24 - Tmeas;
                }
                else
                {
                    Terr = 24;
                }
            }
            Tperiod = Tmeas + Terr;
        }

        public CalcIrcutskRow() { }
        /// <summary>
        /// Applies no extrapolation: period values equal the measured ones and every correction is
        /// zero.
        /// </summary>
        public void FillNoCalc(double? density)
        {
            Qcorr = 0;
            Qp = Qmeas;
            Mcorr = 0;
            Mp = Mmeas;
            Vcorr = 0;
            Vp = Mp / density;
        }

        /// <summary>
        /// Extrapolates with average hourly rates over the unaccounted hours. For example, Qavg 0.5
        /// and Terr 4 give Qcorr 2, which is added to Qmeas. Mass is handled the same way, and both
        /// volumes are divided by density.
        /// </summary>
        public void FillCalcAvg(double Qavg, double Mavg, double? density)
        {
            Qcorr = Qavg * Terr;
            Qp = Qmeas + Qcorr;
            Mcorr = Mavg * Terr;
            Mp = Mmeas + Mcorr;
            Vcorr = Mcorr / density;
            Vp = Mp / density;
        }

        /// <summary>
        /// Like FillCalcAvg, but in winter it scales the non-hot-water part of the average energy
        /// by temperature. It returns false with errorCode 6 and a message, leaving the correction
        /// fields unchanged, when a needed temperature is null or a denominator would be zero. In
        /// other seasons it uses the plain average for energy, and mass is always Mavg times Terr.
        /// </summary>
        public bool FillCalAvgTnv(double Qavg, double? Qavghws, double Mavg, double? tvn, double? tmeasnv, double? tnvCat, double? density, out int errorCode, out string errorText)
        {
            errorCode = 0;
            errorText = null;
            if (SeasonType.HasFlag(SeasonTypeEnum.Winter))
            {
                if (tnv == null)
                {
                    errorCode = 6;
                    errorText = "Досчеты: не задана температура наружного воздуха за текущие сутки.";
                    return false;
                }
                if (tvn == null)
                {
                    errorCode = 6;
                    errorText = "Досчеты: не задана температура внетри помещения.";
                    return false;
                }
                double? Qavgnv = null;
                // Above 8 the formula puts 8 in place of tnv and uses tnvCat as the reference
                // temperature.
                if (tnv > 8)
                {
                    if (tnvCat == null)
                    {
                        errorCode = 6;
                        errorText = "Досчеты: не задана температура срезки.";
                        return false;
                    }
                    // Equal values would make the denominator tvn - tnvCat zero.
                    if (tnvCat == tvn)
                    {
                        errorCode = 6;
                        errorText = "Досчеты: температура наружного воздуха равна температуре срезки.";
                        return false;
                    }
                    Qavgnv = (Qavg - Qavghws) * ((tvn - 8) / (tvn - tnvCat)) * Terr;
                }
                else
                {
                    if (tmeasnv == null)
                    {
                        errorCode = 6;
                        errorText = "Досчеты: не задана температура наружного воздуха за время штатной работы.";
                        return false;
                    }
                    if (tmeasnv == tvn)
                    {
                        errorCode = 6;
                        errorText = "Досчеты: температура наружного воздуха равна температуре внутри помещения.";
                        return false;
                    }
                    // The heating part is scaled by (tvn - tnv) / (tvn - tmeasnv). For example,
                    // Qavg 1.0, Qavghws 0.2, tvn 20, tnv -10, tmeasnv -5 and Terr 4 give 0.8 *
                    // 30/25 * 4 = 3.84.
                    Qavgnv = (Qavg - Qavghws) * ((tvn - tnv) / (tvn - tmeasnv)) * Terr;
                }
                // The hot-water average is extrapolated without scaling and added, so the example
                // gains 0.2 * 4 = 0.8 and Qcorr is 4.64. A null Qavghws makes Qavgnv, Qcorr and Qp
                // null.
                double? Qavghw = Qavghws * Terr;
                Qcorr = Qavgnv + Qavghw;
            }
            else
            {
                Qcorr = Qavg * Terr;
            }
            Qp = Qmeas + Qcorr;
            Mcorr = Mavg * Terr;
            Mp = Mmeas + Mcorr;
            Vcorr = Mcorr / density;
            Vp = Mp / density;
            return true;
        }
        public string GetNote()
        {
            // InvalidDataHelper turns the flags into numbers. Each number becomes
            // "Код<number>(<description>)", the entries are joined by semicolons, and the row date
            // is added in day.month.year form, giving [dd.MM.yyyy]->[Код1(...);Код3(...)].
            var bit = InvalidDataHelper.ToBitNumberGroup(InvalidData);
            var numbers = bit.BitNumbers.GetNumbers();
            var s = string.Join(";", numbers.Select(num => $"Код{num}({InvalidDataHelper.GetDescription(num)})"));
            return $"[{Time:dd.MM.yyyy}]->[{s}]";
        }
    }
}
