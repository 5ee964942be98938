/*
 * Fills time values for a set of channel field pairs and for their common pair Ts. When Ts has a
 * value, it is copied into each channel pair that exists but has no value. Otherwise each empty
 * channel pair is filled by aggregating ChannelParamType over the scheme channels of its own
 * types. Ts is then taken either from the channel pairs, by minimum or maximum, or from all scheme
 * channels. Any pair may be null and is then skipped.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class MsPresentHandlerTime : MsPresentHandler<MsPresentValueObjectContext>
    {
        /// <summary>
        /// This is the parameter GetSourceByChannels looks up on each scheme channel. None makes
        /// every lookup return null, and a type outside that method's list throws.
        /// </summary>
        public CommonParamEnum ChannelParamType { get; private set; }
        public MsPresentFieldPair Ts { get; private set; }
        public MsPresentFieldPair So { get; private set; }
        public MsPresentFieldPair Gvs { get; private set; }
        public MsPresentFieldPair Pp { get; private set; }
        public MsPresentFieldPair Hvs { get; private set; }
        public MsPresentFieldPair Stv { get; private set; }
        public MsPresentFieldPair Ps { get; private set; }
        public MsPresentFieldPair Gas { get; private set; }

        public MsPresentHandlerTime(CommonParamEnum channelParamType, MsPresentFieldPair ts, MsPresentFieldPair so,
            MsPresentFieldPair gvs, MsPresentFieldPair pp, MsPresentFieldPair hvs, MsPresentFieldPair stv, MsPresentFieldPair ps, MsPresentFieldPair gas)
        {
            ChannelParamType = channelParamType;
            Ts = ts;
            So = so;
            Gvs = gvs;
            Pp = pp;
            Hvs = hvs;
            Stv = stv;
            Ps = ps;
            Gas = gas;
        }

        public override void OnGetFields(List<MsPresentField> fields)
        {
            if (Ts != null) fields.AddRange(Ts.GetFields());
            if (So != null) fields.AddRange(So.GetFields());
            if (Gvs != null) fields.AddRange(Gvs.GetFields());
            if (Pp != null) fields.AddRange(Pp.GetFields());
            if (Hvs != null) fields.AddRange(Hvs.GetFields());
            if (Stv != null) fields.AddRange(Stv.GetFields());
            if (Ps != null) fields.AddRange(Ps.GetFields());
            if (Gas != null) fields.AddRange(Gas.GetFields());
        }

        protected override void OnCalculateTyped(MsPresentValueObjectContext context)
        {
            //  если задан параметр Тнараб, то передадим его значения параметрам каналов без значений
            if (Ts?.HasAnyValue == true)
            {
                // For a null pair, null == false is false, so null pairs are skipped. A pair that
                // already has a value is not overwritten.
                if (So?.HasAnyValue == false) context.SetValue(So, Ts);
                if (Gvs?.HasAnyValue == false) context.SetValue(Gvs, Ts);
                if (Pp?.HasAnyValue == false) context.SetValue(Pp, Ts);
                if (Hvs?.HasAnyValue == false) context.SetValue(Hvs, Ts);
                if (Stv?.HasAnyValue == false) context.SetValue(Stv, Ts);
                if (Ps?.HasAnyValue == false) context.SetValue(Ps, Ts);
                if (Gas?.HasAnyValue == false) context.SetValue(Gas, Ts);
            }
            else
            {
                //  попробуем получить значения из каналов
                if (So?.HasAnyValue == false) context.SetValue(So, context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev));
                // Each pair draws only from its own channel types; for example So draws from
                // SO_in, SO_out and SO_out_rev. If any matching channel lacks the parameter or its
                // values, the lookup returns null and the pair stays empty.
                if (Gvs?.HasAnyValue == false) context.SetValue(Gvs, context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out));
                if (Pp?.HasAnyValue == false) context.SetValue(Pp, context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, SchemeChannelTypeEnum.Refill));
                if (Hvs?.HasAnyValue == false) context.SetValue(Hvs, context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, SchemeChannelTypeEnum.HVS));
                if (Stv?.HasAnyValue == false) context.SetValue(Stv, context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, SchemeChannelTypeEnum.STV));
                if (Ps?.HasAnyValue == false) context.SetValue(Ps, context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, SchemeChannelTypeEnum.PS, SchemeChannelTypeEnum.Condensat));
                if (Gas?.HasAnyValue == false) context.SetValue(Gas, context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, SchemeChannelTypeEnum.GS));

                //  считаем время работы по каналам
                if (Ts == null) return;
                // This check runs after the fills above, so channel pairs filled just now also
                // count toward Ts.
                if (So?.HasAnyValue == true || Gvs?.HasAnyValue == true || Pp?.HasAnyValue == true || Hvs?.HasAnyValue == true || Stv?.HasAnyValue == true || Ps?.HasAnyValue == true || Gas?.HasAnyValue == true)
                {
                    // Ts is known to be non-null here. The Delta field's type wins over the
                    // Total field's type.
                    CommonParamEnum? tsCommonParam = Ts.Delta?.SchemeParam?.CommonParam?.Type ?? Ts.Total?.SchemeParam?.CommonParam?.Type;
                    // Ts must carry a scheme parameter with a common type on Delta or Total;
                    // otherwise the calculation throws.
                    if (tsCommonParam == null) throw new InvalidOperationException("MsPresentHandlerTime: tsCommonParam");

                    // TimeWork takes the smallest channel time and any other type the largest. For
                    // example, So Delta 20 and Gvs Delta 24 give 20 for TimeWork and 24 otherwise.
                    VspFunctionTypeAggregateEnum funcType = tsCommonParam == CommonParamEnum.TimeWork ? VspFunctionTypeAggregateEnum.Min : VspFunctionTypeAggregateEnum.Max;

                    // Index 0 collects Delta values and index 1 collects Total values. A channel
                    // adds to an index only when that side has a non-null Value.
                    List<double>[] valsTime = new List<double>[2] { new List<double>(), new List<double>() };  //  0 - в росте, 1 - в интервале

                    if (So?.HasAnyValue == true)
                    {
                        if (So.Delta?.Value != null) valsTime[0].Add(System.Convert.ToDouble(So.Delta.Value));
                        if (So.Total?.Value != null) valsTime[1].Add(System.Convert.ToDouble(So.Total.Value));
                    }

                    if (Gvs?.HasAnyValue == true)
                    {
                        if (Gvs.Delta?.Value != null) valsTime[0].Add(System.Convert.ToDouble(Gvs.Delta.Value));
                        if (Gvs.Total?.Value != null) valsTime[1].Add(System.Convert.ToDouble(Gvs.Total.Value));
                    }

                    if (Pp?.HasAnyValue == true)
                    {
                        if (Pp.Delta?.Value != null) valsTime[0].Add(System.Convert.ToDouble(Pp.Delta.Value));
                        if (Pp.Total?.Value != null) valsTime[1].Add(System.Convert.ToDouble(Pp.Total.Value));
                    }

                    if (Hvs?.HasAnyValue == true)
                    {
                        if (Hvs.Delta?.Value != null) valsTime[0].Add(System.Convert.ToDouble(Hvs.Delta.Value));
                        if (Hvs.Total?.Value != null) valsTime[1].Add(System.Convert.ToDouble(Hvs.Total.Value));
                    }

                    if (Stv?.HasAnyValue == true)
                    {
                        if (Stv.Delta?.Value != null) valsTime[0].Add(System.Convert.ToDouble(Stv.Delta.Value));
                        if (Stv.Total?.Value != null) valsTime[1].Add(System.Convert.ToDouble(Stv.Total.Value));
                    }

                    if (Ps?.HasAnyValue == true)
                    {
                        if (Ps.Delta?.Value != null) valsTime[0].Add(System.Convert.ToDouble(Ps.Delta.Value));
                        if (Ps.Total?.Value != null) valsTime[1].Add(System.Convert.ToDouble(Ps.Total.Value));
                    }

                    if (Gas?.HasAnyValue == true)
                    {
                        if (Gas.Delta?.Value != null) valsTime[0].Add(System.Convert.ToDouble(Gas.Delta.Value));
                        if (Gas.Total?.Value != null) valsTime[1].Add(System.Convert.ToDouble(Gas.Total.Value));
                    }

                    // The Total of Ts is set only when exactly one channel gave a Total. With two
                    // or more Totals it keeps its old value, because GetAggregateValues leaves
                    // TotalValue null and SetValue skips null.
                    context.SetValue(Ts, context.GetAggregateValues(funcType, valsTime));
                }
                else
                {
                    // With no channel pair valued, Ts aggregates ChannelParamType over all
                    // non-excluded scheme channels, since no channel types are passed.
                    context.SetValue(Ts, context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType));
                }
            }
        }
    }
}
