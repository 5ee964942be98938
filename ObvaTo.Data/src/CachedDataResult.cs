/*
 * Groups, as plain internal fields with no methods, the inputs and outputs of a select: the
 * original XPO statement with its operands and result, a separate direct statement with its
 * result, and two value sets.
 */
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Exceptions;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;

namespace ObvaTo.Data
{
    internal class CachedDataResult
    {
        internal CachedTable Table;
        internal CachedSelectTypeEnum SelectType;
        internal CachedObjectGroup ObjectGroup;
        internal SelectStatement OriginalSelect;
        internal CriteriaOperatorCollection OriginalSelectOperands;
        internal CachedFieldSelectBehaviorEnum FieldSelectBehavior;
        internal CachedDataCompleteBehaviorEnum CompleteBehavior;
        /// <summary>
        /// Starts empty rather than null, so values can be added without a check, and duplicates
        /// are kept only once.
        /// </summary>
        internal HashSet<object> FieldValues = new HashSet<object>();
        internal SelectStatement DirectSelect;
        internal SelectStatementResult DirectSelectResult;
        /// <summary>
        /// Also starts empty and kept apart from FieldValues, so values from the direct select
        /// don't mix with the others.
        /// </summary>
        internal HashSet<object> DirectFieldValues = new HashSet<object>();
        internal SelectStatementResult SelectResult;
    }
}
