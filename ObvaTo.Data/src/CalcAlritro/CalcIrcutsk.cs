/*
 * Computes a heat and mass accounting for a reporting period from a list of rows. Calc first
 * initialises each row with the scheme, then totals measured time, error time, heat and mass. The
 * share of error time picks a calculation mode: no correction, substituting averages, averages
 * adjusted by outdoor temperature, or contract. Each row is then filled in that mode, the period
 * totals are collected from the rows, and a note is built from rows with invalid data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data.CalcAlritro
{
    public class CalcIrcutsk
    {
        public SchemeInfo scheme;
        public ReportCalcInfo ReportCalcInfo;

        public double? ThermalPowerSO;
        public double? ThermalPowerGVS;

        public double? Density;
        public double? thws;
        public double? tcw;
        public double? tvn;
        public double? tnvCut;
        public double? tmeasnv;


        /// <summary>
        /// Must be filled before Calc is called; an empty list makes Calc fail with code 6.
        /// </summary>
        public List<CalcIrcutskRow> Rows = new List<CalcIrcutskRow>();


        /// <summary>
        /// Set by Calc; when it is Contract, no row is filled and the Qp…Vcorr totals are left as
        /// they were.
        /// </summary>
        public CalcHeatStatusEnum calcHeatStatus;

        public int ErrorCode;
        public string ErrorText;

        public double Tperiod;
        public double Tmeas;
        public double Terr;
        public double Qmeas;
        public double Mmeas;
        public double? Qp;
        public double? Qcorr;
        public double? Qcorrhws;
        public double? Mp;
        public double? Mcorr;
        public double? Vp;
        public double? Vcorr;
        public string Note;

        /// <summary>
        /// Written only when the averaging conditions in Calc hold; otherwise these keep their
        /// previous values.
        /// </summary>
        public double Qavg;
        public double Mavg;
        public double Qavghws;

        /// <summary>
        /// Выполнить расчет
        /// </summary>
        /// <returns></returns>
        public bool Calc()
        {
            if (Rows.Count == 0)
            {
                ErrorCode = 6;
                ErrorText = "Не записей для расчета";
                return false;
            }

            Rows.ForEach(row => row.Init(scheme));

            // The period gets 24 hours per row, so 10 rows give 240.
            Tperiod = 24 * Rows.Count;

            // Rows flagged Full are taken out of the measurable time. For example, 10 rows with 2
            // Full give 240 − 48 = 192.
            var Tmeasperiod = Tperiod - 24 * Rows.Count(row => row.OnOffKind.HasFlag(OnOffKindEnum.Full));

            Tmeas = Rows.Sum(row => row.Tmeas);
            Terr = Rows.Sum(row => row.Terr);
            Qmeas = Rows.Sum(row => row.Qmeas);
            Mmeas = Rows.Sum(row => row.Mmeas);

            // These totals come from the Full rows only and are subtracted below, so the averages
            // use only the remaining rows.
            var QmeasOff = Rows.Where(row => row.OnOffKind.HasFlag(OnOffKindEnum.Full)).Sum(row => row.Qmeas);
            var MmeasOff = Rows.Where(row => row.OnOffKind.HasFlag(OnOffKindEnum.Full)).Sum(row => row.Mmeas);
            var TmeasOff = Rows.Where(row => row.OnOffKind.HasFlag(OnOffKindEnum.Full)).Sum(row => row.Tmeas);

            double? r = null;
            // The ratio r stays null unless there was measured time outside Full rows, at least
            // TimeWork days of it. A null r makes both r <= comparisons below false, which leads
            // to Contract unless Terr is almost zero.
            if (Tmeas - TmeasOff != 0 && Tmeasperiod != 0 && Tmeas - TmeasOff >= ReportCalcInfo.TimeWork * 24)
            {
                Qavg = (Qmeas - QmeasOff) / (Tmeas - TmeasOff);
                Mavg = (Mmeas - MmeasOff) / (Tmeas - TmeasOff);
                r = Terr/ Tmeasperiod;
            }

            if (Terr < 0.001)
            {
                calcHeatStatus = CalcHeatStatusEnum.NoCalc;
                Rows.ForEach(row => row.FillNoCalc(Density));
            }
            else
            {
                // The idle limits are in days and are turned into a fraction of the period. For
                // example, with Terr 12 h and Tmeasperiod 192, r = 0.0625. TimeIdleForCorrection =
                // 3 over 240 h gives 0.3, so Avg is chosen.
                if (ReportCalcInfo.EnableCorrection && r <= ReportCalcInfo.TimeIdleForCorrection*24/Tperiod)
                {
                    calcHeatStatus = CalcHeatStatusEnum.Avg;
                    Rows.ForEach(row => row.FillCalcAvg(Qavg, Mavg, Density));
                }
                else if(ReportCalcInfo.EnableAvgToPeriod && r <= ReportCalcInfo.TimeIdleForAvgToPeriod*24/Tperiod)
                {
                    calcHeatStatus = CalcHeatStatusEnum.AvgTnv;

                    if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.SO))
                    {
                        Qavghws = 0;
                        // Here && binds tighter than ||, so the test reads IsOpen || (GVS &&
                        // IsDependent).
                        if (scheme.IsOpen || scheme.SystemType.HasFlag(SchemeSystemTypeEnum.GVS) && scheme.IsDependent)
                        {
                            if (thws == null)
                            {
                                ErrorCode = 6;
                                ErrorText = "Не задана температура горячей воды";
                                return false;
                            }
                            if (tcw == null)
                            {
                                ErrorCode = 6;
                                ErrorText = "Не задана температура холодной воды";
                                return false;
                            }
                            // Hot-water heat is taken from average mass and the temperature
                            // difference, scaled by 0.001.
                            Qavghws = Mavg * (thws.Value - tcw.Value) * 0.001;
                        }
                        else if (ThermalPowerSO != null && ThermalPowerGVS != null)
                        {
                            // Average heat is split by the power ratio. For example, Qavg 2 with
                            // SO 3 and GVS 1 gives 2·1/4 = 0.5.
                            Qavghws = Qavg * ThermalPowerGVS.Value / (ThermalPowerSO.Value + ThermalPowerGVS.Value);
                        }
                        else
                        {
                            Qavghws = 0;
                        }

                        tmeasnv = null;
                        // Only valid rows with measured time count. The average is taken only if
                        // every such tnv is present, otherwise tmeasnv stays null.
                        var tnvl =
                            Rows.Where(row => row.InvalidData == 0 && row.Tmeas > 0).Select(row => row.tnv).ToList();
                        if (tnvl.Count > 0)
                        {
                            if (tnvl.All(it => it != null))
                            {
                                tmeasnv = tnvl.Average();
                            }
                        }

                        foreach (var row in Rows)
                        {
                            int errorCode;
                            string errorText;
                            // The first row that fails stops Calc with that row's error. Rows
                            // before it have already been filled.
                            if (!row.FillCalAvgTnv(
                                Qavg,
                                Qavghws,
                                Mavg,
                                tvn,
                                tmeasnv,
                                tnvCut,
                                Density,
                                out errorCode,
                                out errorText))
                            {
                                ErrorCode = errorCode;
                                ErrorText = errorText;
                                return false;
                            }
                        }
                    }
                    else
                    {
                        Rows.ForEach(row => row.FillCalcAvg(Qavg, Mavg, Density));
                    }
                }
                else
                {
                    calcHeatStatus = CalcHeatStatusEnum.Contract;
                }
            }

            if (calcHeatStatus != CalcHeatStatusEnum.Contract)
            {
                // Period totals are gathered from the filled rows with
                // VspCommonHelper.SumNotAnyNull.
                Qp = VspCommonHelper.SumNotAnyNull(Rows, row => row.Qp);
                Qcorr = VspCommonHelper.SumNotAnyNull(Rows, row => row.Qcorr);
                Mp = VspCommonHelper.SumNotAnyNull(Rows, row => row.Mp);
                Mcorr = VspCommonHelper.SumNotAnyNull(Rows, row => row.Mcorr);
                Vp = VspCommonHelper.SumNotAnyNull(Rows, row => row.Vp);
                Vcorr = VspCommonHelper.SumNotAnyNull(Rows, row => row.Vcorr);
            }


            // Notes of the rows with non-zero InvalidData are joined with CRLF. Calc sets this
            // note even in Contract mode.
            Note = string.Join("\r\n", Rows.Where(it => (int) it.InvalidData != 0u).Select(it => it.GetNote()));
            return true;
        }
    }
}
