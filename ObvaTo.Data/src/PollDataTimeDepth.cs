/*
 * Describes a poll time spec of type OnDepth that carries a TimeSpan depth. ToString writes the
 * type name, "+", then the depth in the invariant "c" format, and ParseInternal reads vals[1] in
 * that same format. A depth of 1 day 2 hours is written as "1.02:00:00" after the "+".
 */
using System;

namespace ObvaTo.Data
{
    public sealed class PollDataTimeDepth : PollDataTimeBase
    {
        public PollDataTimeDepth(TimeSpan depth)
            : base(PollDataTimeTypeEnum.OnDepth)
        {
            this.Depth = depth;
        }

        public TimeSpan Depth { get; private set; }

        internal static PollDataTimeDepth ParseInternal(string[] vals)
        {
            return new PollDataTimeDepth(TimeSpan.ParseExact(vals[1], "c", System.Globalization.CultureInfo.InvariantCulture));
        }

        public override int GetHashCodeInternalData()
        {
            return this.Depth.GetHashCode();
        }

        protected override bool EqualsInternalData(PollDataTimeBase other)
        {
            // The cast throws InvalidCastException if other is not a PollDataTimeDepth.
            return this.Depth == ((PollDataTimeDepth)other).Depth;
        }

        public override string ToString()
        {
            return string.Format("{0}+{1}", this.Type.ToString(), this.Depth.ToString("c", System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
