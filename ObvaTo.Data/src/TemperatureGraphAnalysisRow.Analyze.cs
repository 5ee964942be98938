/*
 * Checks one report row against a temperature graph. It flags supply (T1) and return (T2)
 * temperatures that are above or below set limits, then derives contract flows, ratings and flow
 * deviations. The graph-based Аnalyze looks up a graph point, either by outdoor temperature or by
 * T1. It stores the rounded expected T1gr/T2gr and the deviations, then passes them to the private
 * Аnalyze helper, which returns an event flag and gives the limit temperature through its out
 * parameter. The flow-based Аnalyze and АnalyzePrev read T1gr/T2gr (or T1grPrev/T2grPrev), so the
 * matching graph-based call must run first on the same row.
 */
using System;

namespace ObvaTo.Data
{
    public partial class TemperatureGraphAnalysisRow
    {
        public TemperatureGraphAnalysisRow() { }

        public TemperatureGraphAnalysisRow(double? tnv, double? t1, double? t2)
        {
            Tnv = tnv;
            T1 = t1;
            T2 = t2;
        }

        public TemperatureGraphAnalysisRow(double? tnv, double? t1, double? t2, double? m1, double? m2)
        {
            Tnv = tnv;
            T1 = t1;
            T2 = t2;
            // Flows are divided by 24 and rounded to three decimals, so m1 = 48 gives M1 = 2; a
            // null input stays null through the lifted division.
            M1 = VspCommonHelper.Round(m1 / 24, 3);
            M2 = VspCommonHelper.Round(m2 / 24, 3);
        }

        public TemperatureGraphAnalysisRow(double? tnv, double? t1, double? t2, double? m1, double? m2,
                                            double? tnvPrev, double? t1Prev, double? t2Prev, double? m1Prev, double? m2Prev)
        {
            Tnv = tnv;
            T1 = t1;
            T2 = t2;
            M1 = VspCommonHelper.Round(m1 / 24, 3);
            M2 = VspCommonHelper.Round(m2 / 24, 3);

            TnvPrev = tnvPrev;
            T1Prev = t1Prev;
            T2Prev = t2Prev;
            M1Prev= VspCommonHelper.Round(m1Prev / 24, 3);
            M2Prev = VspCommonHelper.Round(m2Prev / 24, 3);
        }

        /// <summary>
        /// Analyze row.
        /// </summary>
        /// <param name="properties">Properties</param>
        public void Аnalyze(TemperatureGraphAnalysisProperties properties, TemperatureGraphAnalysisTypeEnum AnalysisType, TemperatureGraph graph)
        {
            // With no graph the row is left untouched, and later flow analysis sees null
            // T1gr/T2gr.
            if (graph == null)
                return;
                
            TemperatureGraphValue value = null;

            // Any enum value not handled here leaves value null, so the check below returns
            // without changes.
            switch (AnalysisType)
            {
                case TemperatureGraphAnalysisTypeEnum.None:
                    return ;

                case TemperatureGraphAnalysisTypeEnum.TemperatureOutside:
                    {
                        if (Tnv == null)
                            return;

                        value = graph.GetValueByTnv(Tnv.Value);
                    } break;




                case TemperatureGraphAnalysisTypeEnum.TemperatureDirect:
                    {
                        if (T1 == null)
                            return;

                        value = graph.GetValueByT1(T1.Value);
                    } break;
            }
                        
            // Zero expected temperatures are rejected because T1gr and T2gr are divisors in the
            // percentage deviations below.
            if(value == null || value.T1 == 0 || value.T2 == 0)
                return;

            
#region Шаблонные значения
            // Tnv is overwritten with the graph point's own outdoor temperature, which can differ
            // from the measured one when the lookup was by T1.
            Tnv  = VspCommonHelper.Round(value.Tnv, 2);
            T1gr = VspCommonHelper.Round(value.T1, 2);
            T2gr = VspCommonHelper.Round(value.T2, 2);

            // Example: T1 = 72 and T1gr = 70 give Dt1 = 2 and Dt1Per = 100 * 2 / 70 = 2.857.
            Dt1 = VspCommonHelper.Round(T1 - T1gr, 2);
            Dt1Per = VspCommonHelper.Round(100 * Dt1 / T1gr, 3);

            Dt2 = VspCommonHelper.Round(T2 - T2gr, 2);
            Dt2Per = VspCommonHelper.Round(100 * Dt2 / T2gr, 3);
#endregion

            double? resultValue = null;
            bool? moreEvent = null;

            // Supply limits are checked only for outdoor-temperature analysis; otherwise
            // T1MoreEvent/T1LessEvent keep their earlier values, which are null on a fresh row, so
            // T1Event is null.
            if (AnalysisType == TemperatureGraphAnalysisTypeEnum.TemperatureOutside)
            {
                T1MoreEvent = Аnalyze(properties?.T1more, true, T1gr, Dt1, Dt1Per, out resultValue);
                T1grmax = resultValue;

                T1LessEvent = Аnalyze(properties?.T1less, false, T1gr, Dt1, Dt1Per, out resultValue);
                T1grmin = resultValue;
            }
            
            // When the global flag is set and supply is overheated, the supply excess is removed
            // from the return deviation: T2 = 48, T1 - T1gr = 2, T2gr = 45 gives Dt2 = 1 instead
            // of 3.
            if(VspGlobal.IsAlritroTemperatureGraphFlagSet())
            {
                if (T1MoreEvent.HasValue)
                {
                    if (T1MoreEvent.Value)
                    {
                        Dt2 = VspCommonHelper.Round(T2 - (T1 - T1gr) - T2gr, 2);
                        Dt2Per = VspCommonHelper.Round(100 * Dt2 / T2gr, 3);
                    }
                }
            }

            moreEvent = Аnalyze(properties.T2more, true, T2gr, Dt2, Dt2Per, out resultValue);
            if(moreEvent != null)
            {
                // A return event is raised only when T1Event is not true, so a supply deviation
                // suppresses the return flags; a null T1Event does not suppress them.
                T2MoreEvent = moreEvent.Value && T1Event != true;
            }
            // The limit is stored even when the flag is null, because the helper sets resultValue
            // as soon as the limit property and T2gr exist.
            T2grmax = resultValue;

            moreEvent = Аnalyze(properties.T2less, false, T2gr, Dt2, Dt2Per, out resultValue);
            if (moreEvent != null)
            {
                T2LessEvent = moreEvent.Value && T1Event != true;
            }
            T2grmin = resultValue;
        }

        /// <summary>
        /// Analyze row for the previous period.
        /// </summary>
        /// <param name="properties">Properties</param>
        public void АnalyzePrev(TemperatureGraphAnalysisProperties properties, TemperatureGraphAnalysisTypeEnum AnalysisType, TemperatureGraph graph)
        {
            // Mirrors the current-period analysis for the *Prev values, but keeps Dt1/Dt2 local
            // and stores only the percentages.
            if (graph == null)
                return;

            TemperatureGraphValue value = null;


            switch (AnalysisType)
            {
                case TemperatureGraphAnalysisTypeEnum.None:
                    return ;


                case TemperatureGraphAnalysisTypeEnum.TemperatureOutside:
                    {
                        if (TnvPrev == null)
                            return;

                        value = graph.GetValueByTnv(TnvPrev.Value);
                    } break;

                case TemperatureGraphAnalysisTypeEnum.TemperatureDirect:
                    {
                        if (T1Prev == null)
                            return;

                        value = graph.GetValueByT1(T1Prev.Value);
                    } break;
            }

            if (value == null || value.T1 == 0 || value.T2 == 0)
                return;

            #region Шаблонные значения
            // TnvPrev is replaced by the graph point's outdoor temperature, as Tnv is in the
            // current-period analysis.
            TnvPrev  = VspCommonHelper.Round(value.Tnv, 2);
            T1grPrev = VspCommonHelper.Round(value.T1, 2);
            T2grPrev = VspCommonHelper.Round(value.T2, 2);

            double? Dt1PrevLoc = VspCommonHelper.Round(T1Prev - T1grPrev, 2);
            Dt1PerPrev = VspCommonHelper.Round(100 * Dt1PrevLoc / T1grPrev, 3);

            double? Dt2PrevLoc = VspCommonHelper.Round(T2Prev - T2grPrev, 2);
            Dt2PerPrev = VspCommonHelper.Round(100 * Dt2PrevLoc / T2grPrev, 3);
            #endregion

         

            double? resultValue = null;
            bool? moreEvent = null;

            if (AnalysisType == TemperatureGraphAnalysisTypeEnum.TemperatureOutside)
            {
                // Only the overheat flag is used here, to decide the return correction below; the
                // limit in resultValue is not stored.
                moreEvent = Аnalyze(properties?.T1more, true,  T1grPrev, Dt1PrevLoc, Dt1PerPrev, out resultValue);
            }

            // moreEvent stays null for TemperatureDirect, so the return correction applies only to
            // outdoor-temperature analysis.
            if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
            {
                if (moreEvent.HasValue && moreEvent.Value)
                {
                    Dt2PrevLoc = VspCommonHelper.Round(T2Prev - (T1Prev - T1grPrev) - T2grPrev, 2);
                    Dt2PerPrev = VspCommonHelper.Round(100 * Dt2PrevLoc / T2grPrev, 3);
                }
            }
            
        }

        /// <summary>
        /// Gives percent per cent of value: Percent(70, 5) = 3.5.
        /// </summary>
        private double Percent(double value, double percent)
        {
            return value * percent / 100;
        }

        /// <summary>
        /// Returns null when the limit property, tgr or the needed deviation is missing. In percent
        /// mode it compares dtPer, otherwise dt. resultValue is tgr plus the limit for isMore and
        /// tgr minus the limit otherwise.
        /// </summary>
        private bool? Аnalyze(TemperatureGraphAnalysisProperties.PropertyValue propertyValue, bool isMore, double? tgr, double? dt, double? dtPer, out double? resultValue)
        {
            resultValue = null;

            if (propertyValue != null  &&  tgr != null)
            {
                if (propertyValue.InPercent)
                {
                    if(isMore)
                    {
                        resultValue = VspCommonHelper.Round(tgr.Value + Percent(tgr.Value, propertyValue.Value), 2);

                        if (dtPer == null)
                            return null;

                        // Strictly greater: tgr = 70 with a 5% limit gives resultValue 73.5, and
                        // dtPer 2.857 yields false.
                        return dtPer.Value > propertyValue.Value;
                    }
                    else
                    {
                        resultValue = VspCommonHelper.Round(tgr.Value - Percent(tgr.Value, propertyValue.Value), 2);
                        
                        if (dtPer == null)
                            return null;

                        // Only a negative deviation whose magnitude strictly exceeds the limit
                        // counts: dtPer = -6 with limit 5 is true, and -5 is false.
                        return dtPer.Value < 0 && Math.Abs(dtPer.Value) > propertyValue.Value;
                    }
                }
                else
                {
                    if(isMore)
                    {
                        resultValue = VspCommonHelper.Round(tgr.Value + propertyValue.Value, 2);

                        if (dt == null)
                            return null;

                        return dt.Value > propertyValue.Value;
                    }
                    else
                    {
                        resultValue = VspCommonHelper.Round(tgr.Value - propertyValue.Value, 2);

                        if (dt == null)
                            return null;

                        return dt.Value < 0 && Math.Abs(dt.Value) > propertyValue.Value;
                    }
                }
            }

            return null;
        }

        

        /// <summary>
        /// Analyze row for 'действительный расход теплоноситея'.
        /// </summary>
        public void Аnalyze(double Mheat, double MHws, bool isOpen)
        {
            // isOpen selects the formula for the contract flows M1contract and M2contract, which
            // are then compared with the measured M1/M2.
            if(isOpen)
            {
                // Equal expected temperatures would divide by zero, so both contract flows keep
                // their previous values in that case.
                if (T1gr != T2gr)
                {
                    double? Qwm = Mheat / (T1gr - T2gr) * 1000;
                    // In the open branch the full hot-water term is added to supply and 30% of it
                    // to return. MHws = 144 gives 144 / 60 / 2.4 * 1000 = 1000 for supply and 300
                    // for return.
                    M1contract = VspCommonHelper.Round(Qwm + MHws / 60 / 2.4 * 1000, 3);

                    Qwm = Mheat / (T1gr - T2gr) * 1000;
                    M2contract = VspCommonHelper.Round(Qwm + MHws / 60 / 2.4 * 1000 * 0.30, 3);
                }
            }
            else
            {
                // The closed branch divides the hot-water term by the measured T1 - T2, so that
                // difference is guarded as well.
                if (T1 != T2)
                {
                    if (T1gr != T2gr)
                    {
                        double? Qwm = Mheat / (T1gr - T2gr) * 1000;
                        double? Qws = (MHws) / (T1 - T2) / 2.4 * 1000;
                        M1contract = VspCommonHelper.Round(Qwm + Qws, 3);

                        Qwm = Mheat / (T1gr - T2gr) * 1000;
                        Qws = (MHws) / (T1 - T2) / 2.4 * 1000;
                        M2contract = VspCommonHelper.Round(Qwm + Qws, 3);
                    }
                }
            }

            
            
            double? resultValue = null;

            #region Подача
            // Rating is the deviation weighted by flow: T1 - T1gr = 2 and M1 = 2 give 0.04. Any
            // null operand makes it null.
            resultValue = (T1 - T1gr) * M1 / 100;
            ratingT1_temp = VspCommonHelper.Round(resultValue, 3);
#endregion
#region Обратка
            resultValue = (T2 - T2gr) * M2 / 100;
            ratingT2_temp = VspCommonHelper.Round(resultValue, 3);
#endregion
#region Отклонение расхода
            // The flow difference is scaled by 100 and divided by the expected temperature: M1 =
            // 2.2, M1contract = 2 and T1gr = 70 give 20 / 70 = 0.286.
            double? DM1pr = 100 * (M1 - M1contract);
            DM1Per = VspCommonHelper.Round(DM1pr / T1gr, 3);

            double? DM2pr = 100 * (M2 - M2contract);
            DM2Per = VspCommonHelper.Round(DM2pr / T2gr, 3);
#endregion
        }

        /// <summary>
        /// Analyze row for 'действительный расход теплоноситея' for the previous period.
        /// </summary>
        public void АnalyzePrev(double Mheat, double MHws, bool isOpen)
        {
            // Computes only the previous-period ratings from T1grPrev/T2grPrev and M1Prev/M2Prev,
            // so the graph-based АnalyzePrev must have run first.
            double? resultValue = null;

            #region Подача
            resultValue = (T1Prev - T1grPrev) * M1Prev / 100;
            ratingT1Prev_temp = VspCommonHelper.Round(resultValue, 3);
#endregion
#region Обратка
            resultValue = (T2Prev - T2grPrev) * M2Prev / 100;
            ratingT2Prev_temp = VspCommonHelper.Round(resultValue, 3);
#endregion

        }
    }
}
