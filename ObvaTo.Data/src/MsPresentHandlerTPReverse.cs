/*
 * Copies the Out field pair into OutReverse when Out has a value; if either pair is null, nothing
 * happens.
 */
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class MsPresentHandlerTPReverse : MsPresentHandler<MsPresentValueObjectContext>
    {
        public MsPresentFieldPair Out { get; private set; }
        public MsPresentFieldPair OutReverse { get; private set; }

        public MsPresentHandlerTPReverse(MsPresentFieldPair fieldPairOut, MsPresentFieldPair fieldPairOutReverse)
        {
            Out = fieldPairOut; 
            OutReverse = fieldPairOutReverse;
        }

        public override void OnGetFields(List<MsPresentField> fields)
        {
            if (Out != null) fields.AddRange(Out.GetFields());
            if (OutReverse != null) fields.AddRange(OutReverse.GetFields());
        }

        protected override void OnCalculateTyped(MsPresentValueObjectContext context)
        {
            if (Out != null && OutReverse != null && Out.HasAnyValue)
            {
                // Each side is copied where it exists in both pairs, overwriting OutReverse even
                // when the Out side's Value is null.
                context.SetValue(OutReverse, Out);
            }
        }
    }
}
