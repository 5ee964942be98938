/*
 * Four handlers fill measurement values that have no data yet in the MsPresentFieldPair objects
 * they hold, which are all passed in through their constructors. OnGetFields appends the fields of
 * each non-null pair to a list the caller supplies. OnCalculateTyped then works through the
 * context: GetSourceByChannels reads a value from the listed channel types, GetBinaryValue
 * combines two operands with Plus or Minus, and SetValue writes the result into a pair. Each
 * handler writes only into pairs that had no value when its calculation began, and later steps
 * read values that earlier steps wrote through the same context, so the order of the steps is part
 * of the result.
 */
using System.Collections.Generic;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Fills an empty Ts pair straight from the given channel types when no other circuit can
    /// supply it.
    /// </summary>
    public class MsPresentHandlerByChannels : MsPresentHandler<MsPresentValueObjectContext>
    {
        /// <summary>
        /// The parameter kind passed to every GetSourceByChannels call this handler makes.
        /// </summary>
        public CommonParamEnum ChannelParamType { get; private set; }

        /// <summary>
        /// The target pair; when it is null, OnGetFields adds nothing and the calculation does
        /// nothing.
        /// </summary>
        public MsPresentFieldPair Ts { get; private set; }

        /// <summary>
        /// The channel types passed unchanged to GetSourceByChannels; the constructor does not
        /// check them for null or empty.
        /// </summary>
        public SchemeChannelTypeEnum[] ChannelsType { get; private set; }

        /// <summary>
        /// Stores the arguments as given, with no validation, so null pairs are allowed and are
        /// skipped later.
        /// </summary>
        public MsPresentHandlerByChannels(CommonParamEnum channelParamType, MsPresentFieldPair ts, SchemeChannelTypeEnum[] channelsType)
        {
            ChannelParamType = channelParamType;
            Ts = ts;
            ChannelsType = channelsType;
        }

        /// <summary>
        /// Appends to the caller's list and does not clear it, so several handlers can gather their
        /// fields into one list.
        /// </summary>
        public override void OnGetFields(List<MsPresentField> fields)
        {
            if (Ts != null)
            {
                fields.AddRange(Ts.GetFields());
            }
        }

        protected override void OnCalculateTyped(MsPresentValueObjectContext context)
        {
            // The comparison with false skips the fill when Ts is null as well as when it already
            // has a value.
            if (Ts?.HasAnyValue == false)
            {
                // The context is passed both as the receiver and as the first argument, together
                // with its own SchemeInfo.
                var value = context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, ChannelsType);
                context.SetValue(Ts, value);
            }
        }
    }

    /// <summary>
    /// Fills the pair Ts from the cold water pair Hvs. Either pair may be null.
    /// </summary>
    public class MsPresentHandlerColdWater : MsPresentHandler<MsPresentValueObjectContext>
    {
        public MsPresentFieldPair Ts { get; private set; }

        public MsPresentFieldPair Hvs { get; private set; }

        /// <summary>
        /// Both pairs are stored as given; null is allowed for either.
        /// </summary>
        public MsPresentHandlerColdWater(MsPresentFieldPair ts, MsPresentFieldPair hvs)
        {
            Ts = ts;
            Hvs = hvs;
        }

        /// <summary>
        /// Fields are appended in the order Ts, then Hvs, and a null pair contributes nothing.
        /// </summary>
        public override void OnGetFields(List<MsPresentField> fields)
        {
            if (Ts != null)
            {
                fields.AddRange(Ts.GetFields());
            }
            if (Hvs != null)
            {
                fields.AddRange(Hvs.GetFields());
            }
        }

        /// <summary>
        /// Ts takes the cold water values only when Ts is empty and Hvs has data; nothing is ever
        /// written back into Hvs.
        /// </summary>
        protected override void OnCalculateTyped(MsPresentValueObjectContext context)
        {
            if (Ts?.HasAnyValue == false)
            {
                // The ?? false makes a null Hvs count as having no data, so Ts is then left
                // untouched.
                if (Hvs?.HasAnyValue ?? false)
                {
                    // This SetValue overload takes a pair as its source and writes Hvs's value
                    // into Ts.
                    context.SetValue(Ts, Hvs);
                }
            }
        }
    }

    /// <summary>
    /// Fills missing consumption values among the total Ts and the circuits So, Gvs and Refill;
    /// which circuits are non-null chooses the branch.
    /// </summary>
    public class MsPresentHandlerHeat : MsPresentHandler<MsPresentValueObjectContext>
    {
        /// <summary>
        /// The parameter kind used by every channel fallback in the calculation below.
        /// </summary>
        public CommonParamEnum ChannelParamType { get; private set; }

        /// <summary>
        /// The total that each circuit branch either reads from or derives.
        /// </summary>
        public MsPresentFieldPair Ts { get; private set; }

        /// <summary>
        /// A null circuit pair means the circuit is absent, and a non-null pair adds its flag and
        /// so selects the switch branch. This holds for So, Gvs and Refill.
        /// </summary>
        public MsPresentFieldPair So { get; private set; }

        public MsPresentFieldPair Gvs { get; private set; }

        public MsPresentFieldPair Refill { get; private set; }

        public MsPresentHandlerHeat(CommonParamEnum channelParamType, MsPresentFieldPair ts,
            MsPresentFieldPair so, MsPresentFieldPair gvs, MsPresentFieldPair refill)
        {
            ChannelParamType = channelParamType;
            Ts = ts;
            So = so;
            Gvs = gvs;
            Refill = refill;
        }

        /// <summary>
        /// Fields are appended in the order Ts, So, Gvs, Refill, and null pairs are skipped.
        /// </summary>
        public override void OnGetFields(List<MsPresentField> fields)
        {
            if (Ts != null)
            {
                fields.AddRange(Ts.GetFields());
            }
            if (So != null)
            {
                fields.AddRange(So.GetFields());
            }
            if (Gvs != null)
            {
                fields.AddRange(Gvs.GetFields());
            }
            if (Refill != null)
            {
                fields.AddRange(Refill.GetFields());
            }
        }

        /// <summary>
        /// The switch covers only the combinations listed; for any other combination nothing is
        /// calculated. Ts is dereferenced without a null check, so it must be set whenever a branch
        /// runs.
        /// </summary>
        protected override void OnCalculateTyped(MsPresentValueObjectContext context)
        {
            // The flags are built only from which circuit pairs are non-null, not from their
            // values. With only Refill set, systemType is Refill and the Refill branch runs. With
            // all three null it stays None, no case matches, and Ts is left as it is even when
            // empty.
            var systemType = SchemeSystemTypeEnum.None;
            if (So != null)
            {
                systemType |= SchemeSystemTypeEnum.SO;
            }
            if (Gvs != null)
            {
                systemType |= SchemeSystemTypeEnum.GVS;
            }
            if (Refill != null)
            {
                systemType |= SchemeSystemTypeEnum.Refill;
            }

            // Each branch first fills empty circuits, from the total when it is known or else from
            // channels, and only then derives Ts. Later steps read values set by earlier ones, so
            // the order matters.
            switch (systemType)
            {
                // With one circuit Ts and So are treated as equal: whichever has data is copied to
                // the other.
                case SchemeSystemTypeEnum.SO:
                    // So cannot be null here because the SO flag is added only for a non-null So.
                    // The same holds for each circuit tested in its own branch.
                    if (!So.HasAnyValue)
                    {
                        if (Ts.HasAnyValue)
                        {
                            context.SetValue(So, Ts);
                        }
                        else
                        {
                            // This runs only when both So and Ts are empty, so the circuit is read
                            // from the SO_in, SO_out and SO_out_rev channels.
                            var value = context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, new[]
                            {
                                SchemeChannelTypeEnum.SO_in,
                                SchemeChannelTypeEnum.SO_out,
                                SchemeChannelTypeEnum.SO_out_rev,
                            });
                            context.SetValue(So, value);
                        }
                    }
                    // When So was just filled from channels, Ts then receives the same value. Both
                    // end up equal unless Ts already had data.
                    if (!Ts.HasAnyValue && So.HasAnyValue)
                    {
                        context.SetValue(Ts, So);
                    }
                    break;
                // Same pattern as the SO branch, with GVS_in and GVS_out as the channel fallback.
                case SchemeSystemTypeEnum.GVS:
                    if (!Gvs.HasAnyValue)
                    {
                        if (Ts.HasAnyValue)
                        {
                            context.SetValue(Gvs, Ts);
                        }
                        else
                        {
                            var value = context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, new[]
                            {
                                SchemeChannelTypeEnum.GVS_in,
                                SchemeChannelTypeEnum.GVS_out,
                            });
                            context.SetValue(Gvs, value);
                        }
                    }
                    if (!Ts.HasAnyValue && Gvs.HasAnyValue)
                    {
                        context.SetValue(Ts, Gvs);
                    }
                    break;
                // Same pattern again, with the single Refill channel type as the fallback.
                case SchemeSystemTypeEnum.Refill:
                    if (!Refill.HasAnyValue)
                    {
                        if (Ts.HasAnyValue)
                        {
                            context.SetValue(Refill, Ts);
                        }
                        else
                        {
                            var value = context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, new[]
                            {
                                SchemeChannelTypeEnum.Refill,
                            });
                            context.SetValue(Refill, value);
                        }
                    }
                    if (!Ts.HasAnyValue && Refill.HasAnyValue)
                    {
                        context.SetValue(Ts, Refill);
                    }
                    break;
                // Both So and Gvs are non-null in this branch; Gvs is filled first because both
                // sub-cases below read it.
                case SchemeSystemTypeEnum.SO_GVS:
                    if (!Gvs.HasAnyValue)
                    {
                        // Gvs = Ts - So, for example Ts 10 and So 7 give Gvs 3; without both it
                        // falls back to the GVS channels.
                        if (Ts.HasAnyValue && (So?.HasAnyValue ?? false))
                        {
                            // The first operand is the minuend, so Minus with Ts and So gives Ts
                            // minus So.
                            var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, Ts, So);
                            context.SetValue(Gvs, value);
                        }
                        else
                        {
                            // This fallback runs when Ts or So is missing, so Gvs comes from the
                            // GVS channels independently of the total.
                            var value = context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, new[]
                            {
                                SchemeChannelTypeEnum.GVS_in,
                                SchemeChannelTypeEnum.GVS_out,
                            });
                            context.SetValue(Gvs, value);
                        }
                    }
                    // For an open scheme Ts is derived before So, with SO channels as the
                    // fallback, and So = Ts - Gvs afterwards. For a closed scheme So is derived
                    // first and Ts = So + Gvs.
                    if (context.SchemeInfo.IsOpen)
                    {
                        if (!Ts.HasAnyValue)
                        {
                            // Ts = So + Gvs when both are known, for example So 7 and Gvs 3 give
                            // Ts 10.
                            if (So.HasAnyValue && Gvs.HasAnyValue)
                            {
                                var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Plus, So, Gvs);
                                context.SetValue(Ts, value);
                            }
                            else
                            {
                                // Without both circuits, Ts is read from the SO channels, not the
                                // GVS ones. For example, SO channels 12 and Gvs 3 then give So =
                                // 12 - 3 = 9 in the step below.
                                var value = context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, new[]
                                {
                                    SchemeChannelTypeEnum.SO_in,
                                    SchemeChannelTypeEnum.SO_out,
                                    SchemeChannelTypeEnum.SO_out_rev,
                                });
                                context.SetValue(Ts, value);
                            }
                        }
                        // So is derived only when it is still empty and both operands exist;
                        // otherwise it stays empty in an open scheme.
                        if (!So.HasAnyValue && Ts.HasAnyValue && Gvs.HasAnyValue)
                        {
                            var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, Ts, Gvs);
                            context.SetValue(So, value);
                        }
                    }
                    else
                    {
                        // Closed scheme: So = Ts - Gvs, for example 10 - 3 = 7, when both are
                        // known; otherwise So comes from the SO channels.
                        if (!So.HasAnyValue)
                        {
                            if (Ts.HasAnyValue && Gvs.HasAnyValue)
                            {
                                var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, Ts, Gvs);
                                context.SetValue(So, value);
                            }
                            else
                            {
                                var value = context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, new[]
                                {
                                    SchemeChannelTypeEnum.SO_in,
                                    SchemeChannelTypeEnum.SO_out,
                                    SchemeChannelTypeEnum.SO_out_rev,
                                });
                                context.SetValue(So, value);
                            }
                        }
                        // Ts is summed only when it is still empty and both circuits now have
                        // data. Ts then comes from the circuits and is never read from channels.
                        if (!Ts.HasAnyValue && So.HasAnyValue && Gvs.HasAnyValue)
                        {
                            var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Plus, So, Gvs);
                            context.SetValue(Ts, value);
                        }
                    }
                    break;
                // The order is Refill = Ts - So, then So = Ts - Refill, then Ts = So + Refill,
                // each filled only when still empty.
                case SchemeSystemTypeEnum.SO_Refill:
                    if (!Refill.HasAnyValue)
                    {
                        // For example, Ts 10 and So 8 give Refill 2; with either missing, Refill
                        // is read from the Refill channel instead.
                        if (Ts.HasAnyValue && (So?.HasAnyValue ?? false))
                        {
                            var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, Ts, So);
                            context.SetValue(Refill, value);
                        }
                        else
                        {
                            var value = context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, new[]
                            {
                                SchemeChannelTypeEnum.Refill,
                            });
                            context.SetValue(Refill, value);
                        }
                    }
                    // If the step above took the subtraction path, So already had data and this
                    // block is skipped, so Ts - Refill is used only when So started empty.
                    if (!So.HasAnyValue)
                    {
                        if (Ts.HasAnyValue && Refill.HasAnyValue)
                        {
                            var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, Ts, Refill);
                            context.SetValue(So, value);
                        }
                        else
                        {
                            var value = context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, new[]
                            {
                                SchemeChannelTypeEnum.SO_in,
                                SchemeChannelTypeEnum.SO_out,
                                SchemeChannelTypeEnum.SO_out_rev,
                            });
                            context.SetValue(So, value);
                        }
                    }
                    // Ts = So + Refill, for example 8 + 2 = 10; when Ts started empty, both
                    // operands came from their channels.
                    if (!Ts.HasAnyValue && So.HasAnyValue && Refill.HasAnyValue)
                    {
                        var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Plus, So, Refill);
                        context.SetValue(Ts, value);
                    }
                    break;
                // Gvs = Ts - Refill and Refill = Ts - Gvs; when both are empty, each comes from
                // its channels before Ts = Gvs + Refill.
                case SchemeSystemTypeEnum.GVS_Refill:
                    // Gvs = Ts - Refill, for example 10 - 4 = 6, when both are known; otherwise
                    // Gvs is read from the GVS channels.
                    if (!Gvs.HasAnyValue)
                    {
                        if (Ts.HasAnyValue && Refill.HasAnyValue)
                        {
                            var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, Ts, Refill);
                            context.SetValue(Gvs, value);
                        }
                        else
                        {
                            var value = context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, new[]
                            {
                                SchemeChannelTypeEnum.GVS_in,
                                SchemeChannelTypeEnum.GVS_out,
                            });
                            context.SetValue(Gvs, value);
                        }
                    }
                    // Refill = Ts - Gvs reads the Gvs possibly just filled above. When Gvs was
                    // derived from Refill, Refill already had data and this block is skipped.
                    if (!Refill.HasAnyValue)
                    {
                        if (Ts.HasAnyValue && Gvs.HasAnyValue)
                        {
                            var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, Ts, Gvs);
                            context.SetValue(Refill, value);
                        }
                        else
                        {
                            var value = context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, new[]
                            {
                                SchemeChannelTypeEnum.Refill,
                            });
                            context.SetValue(Refill, value);
                        }
                    }
                    // Ts = Gvs + Refill only when Ts is still empty and both circuits have data,
                    // for example 6 + 4 = 10.
                    if (!Ts.HasAnyValue && (Gvs?.HasAnyValue ?? false) && Refill.HasAnyValue)
                    {
                        var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Plus, Gvs, Refill);
                        context.SetValue(Ts, value);
                    }
                    break;
                case SchemeSystemTypeEnum.SO_GVS_Refill:
                    // Gvs = Ts - So - Refill, for example 10 - 6 - 1 = 3; it needs all three
                    // values, otherwise it falls back to the GVS channels.
                    if (!Gvs.HasAnyValue)
                    {
                        if (Ts.HasAnyValue && So.HasAnyValue && Refill.HasAnyValue)
                        {
                            // The intermediate value1 = Ts - So is fed back as the left operand of
                            // the second Minus, so the chain is (Ts - So) - Refill.
                            var value1 = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, Ts, So);
                            var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, value1, Refill);
                            context.SetValue(Gvs, value);
                        }
                        else
                        {
                            var value = context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, new[]
                            {
                                SchemeChannelTypeEnum.GVS_in,
                                SchemeChannelTypeEnum.GVS_out,
                            });
                            context.SetValue(Gvs, value);
                        }
                    }
                    // Refill = Ts - So - Gvs, and it uses the Gvs just filled above.
                    if (!Refill.HasAnyValue)
                    {
                        // When Gvs was derived in the block above, Refill already had data, so
                        // this block runs only when Refill started empty.
                        if (Ts.HasAnyValue && So.HasAnyValue && Gvs.HasAnyValue)
                        {
                            var value1 = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, Ts, So);
                            var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, value1, Gvs);
                            context.SetValue(Refill, value);
                        }
                        else
                        {
                            var value = context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, new[]
                            {
                                SchemeChannelTypeEnum.Refill,
                            });
                            context.SetValue(Refill, value);
                        }
                    }
                    // Open and closed schemes differ only in whether Ts or So is derived first
                    // from the other values.
                    if (context.SchemeInfo.IsOpen)
                    {
                        if (!Ts.HasAnyValue)
                        {
                            // Ts = So + Gvs + Refill, for example 6 + 3 + 1 = 10, built from two
                            // Plus steps.
                            if (So.HasAnyValue && Gvs.HasAnyValue && Refill.HasAnyValue)
                            {
                                var value1 = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Plus, So, Gvs);
                                var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Plus, value1, Refill);
                                context.SetValue(Ts, value);
                            }
                            else if (Refill.HasAnyValue)
                            {
                                // With So or Gvs missing but Refill known, Ts = SO channel value +
                                // Refill and Gvs is not added. For example, SO channels 8 and
                                // Refill 1 give Ts 9. With Refill empty too, Ts is not written.
                                var value1 = context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, new[]
                                {
                                    SchemeChannelTypeEnum.SO_in,
                                    SchemeChannelTypeEnum.SO_out,
                                    SchemeChannelTypeEnum.SO_out_rev,
                                });
                                var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Plus, value1, Refill);
                                context.SetValue(Ts, value);
                            }
                        }
                        // So = Ts - Gvs - Refill, for example 10 - 3 - 1 = 6, only when all three
                        // operands are known.
                        if (!So.HasAnyValue && Ts.HasAnyValue && Gvs.HasAnyValue && Refill.HasAnyValue)
                        {
                            var value1 = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, Ts, Gvs);
                            var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, value1, Refill);
                            context.SetValue(So, value);
                        }
                    }
                    else
                    {
                        // Closed scheme: So comes from Ts - Gvs - Refill when all three are known,
                        // otherwise from the SO channels.
                        if (!So.HasAnyValue)
                        {
                            if (Ts.HasAnyValue && Gvs.HasAnyValue && Refill.HasAnyValue)
                            {
                                var value1 = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, Ts, Gvs);
                                var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, value1, Refill);
                                context.SetValue(So, value);
                            }
                            else
                            {
                                var value = context.GetSourceByChannels(context, context.SchemeInfo, ChannelParamType, new[]
                                {
                                    SchemeChannelTypeEnum.SO_in,
                                    SchemeChannelTypeEnum.SO_out,
                                    SchemeChannelTypeEnum.SO_out_rev,
                                });
                                context.SetValue(So, value);
                            }
                        }
                        // Ts is summed from the three circuits only when it is still empty and all
                        // three have data.
                        if (!Ts.HasAnyValue && So.HasAnyValue && Gvs.HasAnyValue && Refill.HasAnyValue)
                        {
                            var value1 = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Plus, So, Gvs);
                            var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Plus, value1, Refill);
                            context.SetValue(Ts, value);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Derives an empty F from Idle by subtracting each known time: F = Idle - Min - Max - Dt - Sat
    /// - Pit. For example 100 - 5 - 3 = 92 when only Min and Max are set.
    /// </summary>
    public class MsPresentHandlerHeatTimeF : MsPresentHandler<MsPresentValueObjectContext>
    {
        /// <summary>
        /// The result pair, written only when it starts empty.
        /// </summary>
        public MsPresentFieldPair F { get; private set; }

        /// <summary>
        /// The starting value; without data in Idle, F is never written.
        /// </summary>
        public MsPresentFieldPair Idle { get; private set; }

        /// <summary>
        /// A time subtracted from F when it has data. Min, Max, Dt, Sat and Pit may each be null or
        /// empty and are then skipped.
        /// </summary>
        public MsPresentFieldPair Min { get; private set; }

        public MsPresentFieldPair Max { get; private set; }

        public MsPresentFieldPair Dt { get; private set; }

        public MsPresentFieldPair Sat { get; private set; }

        public MsPresentFieldPair Pit { get; private set; }

        public MsPresentHandlerHeatTimeF(MsPresentFieldPair f,
            MsPresentFieldPair idle, MsPresentFieldPair min, MsPresentFieldPair max,
            MsPresentFieldPair dt, MsPresentFieldPair sat, MsPresentFieldPair pit)
        {
            F = f;
            Idle = idle;
            Min = min;
            Max = max;
            Dt = dt;
            Sat = sat;
            Pit = pit;
        }

        /// <summary>
        /// Fields are appended in the order F, Idle, Min, Max, Dt, Sat, Pit, and null pairs are
        /// skipped.
        /// </summary>
        public override void OnGetFields(List<MsPresentField> fields)
        {
            if (F != null)
            {
                fields.AddRange(F.GetFields());
            }
            if (Idle != null)
            {
                fields.AddRange(Idle.GetFields());
            }
            if (Min != null)
            {
                fields.AddRange(Min.GetFields());
            }
            if (Max != null)
            {
                fields.AddRange(Max.GetFields());
            }
            if (Dt != null)
            {
                fields.AddRange(Dt.GetFields());
            }
            if (Sat != null)
            {
                fields.AddRange(Sat.GetFields());
            }
            if (Pit != null)
            {
                fields.AddRange(Pit.GetFields());
            }
        }

        protected override void OnCalculateTyped(MsPresentValueObjectContext context)
        {
            // Comparing with false skips the calculation both when F is null and when F already
            // has data.
            if (F?.HasAnyValue == false)
            {
                // With Idle null or empty, nothing is written and F stays empty.
                if (Idle?.HasAnyValue ?? false)
                {
                    // F is seeded from Idle first, because every subtraction below reads the
                    // current F.
                    context.SetValue(F, Idle);

                    if (Min?.HasAnyValue ?? false)
                    {
                        var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, F, Min);
                        context.SetValue(F, value);
                    }

                    if (Max?.HasAnyValue ?? false)
                    {
                        var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, F, Max);
                        context.SetValue(F, value);
                    }

                    // A missing time counts as nothing subtracted rather than blocking the result,
                    // so F reflects only the times that have data.
                    if (Dt?.HasAnyValue ?? false)
                    {
                        var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, F, Dt);
                        context.SetValue(F, value);
                    }

                    if (Sat?.HasAnyValue ?? false)
                    {
                        var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, F, Sat);
                        context.SetValue(F, value);
                    }

                    if (Pit?.HasAnyValue ?? false)
                    {
                        var value = context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, F, Pit);
                        // After the last step F holds Idle minus every present time. For example,
                        // Idle 100 with Dt 4 and Pit 1 gives 95.
                        context.SetValue(F, value);
                    }
                }
            }
        }
    }
}
