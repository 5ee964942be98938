/*
 * Copies a source field's value into a target field, as a handler over
 * MsPresentValueObjectContext, with an option to skip zeros.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class MsPresentHandlerReplace : MsPresentHandler<MsPresentValueObjectContext>
    {
        public MsPresentField Target { get; private set; }
        public MsPresentField Source { get; private set; }
        public bool NotReplaceWithZero { get; private set; }

        public MsPresentHandlerReplace(MsPresentField target, MsPresentField source, bool notReplaceWithZero)
        {
            // Both fields are required, since OnGetFields and OnCalculateTyped use them without
            // null checks.
            Target = target ?? throw new ArgumentNullException(nameof(target));
            Source = source ?? throw new ArgumentNullException(nameof(source));
            NotReplaceWithZero = notReplaceWithZero;
        }

        public override void OnGetFields(List<MsPresentField> fields)
        {
            fields.Add(Target);
            fields.Add(Source);
        }

        protected override void OnCalculateTyped(MsPresentValueObjectContext context)
        {
            // Only a boxed double is copied; null or any other type leaves Target unchanged. For
            // example, a source of 0.0 overwrites Target when NotReplaceWithZero is false but is
            // skipped when it is true.
            if (Source.Value is double doubleValue)
            {
                if (!NotReplaceWithZero)
                {
                    Target.Value = doubleValue;
                }
                else if (doubleValue != 0.0)
                {
                    Target.Value = Source.Value;
                }
            }
        }
    }
}
