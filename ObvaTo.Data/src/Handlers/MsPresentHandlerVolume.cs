/*
 * Derives a total volume from direct and reverse volume fields when the total has no value of its
 * own. Each of the three field pairs is optional. OnGetFields reports the fields of whichever
 * pairs are set, and OnCalculateTyped writes the total through the context from the other two.
 */
namespace ObvaTo.Data.Handlers
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class MsPresentHandlerVolume : MsPresentHandler<MsPresentValueObjectContext>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MsPresentHandlerVolume(MsPresentFieldPair v, MsPresentFieldPair vDirect, MsPresentFieldPair vReverse)
        {
            this.V = v;
            this.VDirect = vDirect;
            this.VReverse = vReverse;
        }

        public MsPresentFieldPair V
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.v;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.v = value;
            }
        }

        public MsPresentFieldPair VDirect
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.vDirect;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.vDirect = value;
            }
        }

        public MsPresentFieldPair VReverse
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.vReverse;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.vReverse = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnGetFields(List<MsPresentField> fields)
        {
            // Pairs are added in the order total, direct, reverse, and a null pair adds nothing.
            if (this.V != null)
            {
                fields.AddRange(this.V.GetFields());
            }
            if (this.VDirect != null)
            {
                fields.AddRange(this.VDirect.GetFields());
            }
            if (this.VReverse != null)
            {
                fields.AddRange(this.VReverse.GetFields());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCalculateTyped(MsPresentValueObjectContext context)
        {
            // If V is null, V?.HasAnyValue is null and the comparison with false fails, so nothing
            // is computed. A total that already has a value is never overwritten.
            if (this.V?.HasAnyValue == false)
            {
                // Both direct and reverse must have a value; a null pair counts as having none.
                if (this.VDirect?.HasAnyValue ?? false)
                {
                    if (this.VReverse?.HasAnyValue ?? false)
                    {
                        // The total is direct minus the absolute reverse volume, so direct 120
                        // with reverse -5 or 5 gives 115 either way.
                        context.SetValue(this.V, context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, this.VDirect, context.GetUnaryValue(VspFunctionTypeUnaryEnum.Abs, this.VReverse)));
                    }
                }
            }
        }

        private MsPresentFieldPair v;
        private MsPresentFieldPair vDirect;
        private MsPresentFieldPair vReverse;
    }
}
