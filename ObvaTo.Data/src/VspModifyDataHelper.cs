/*
 * Sends a batch of XPO modification statements through a provider. Batches of up to 40 statements
 * go straight to the provider's base processing. Larger batches are split into runs of consecutive
 * statements with the same shape, and each run goes to a bulk copy insert, bulk copy identity
 * insert, bulk copy update or base processing, chosen per run. Identities returned by earlier runs
 * are copied into parameter values of later runs with the same tag. When the provider has no open
 * transaction, the helper opens one around the whole batch and commits it or rolls it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;

namespace ObvaTo.Data
{
    internal class VspModifyDataHelper
    {
        /// <summary>
        /// Supplies the transaction state, the transaction calls and every processing algorithm
        /// that this helper picks between.
        /// </summary>
        private readonly IVspModifyDataProvider Provider;

        internal VspModifyDataHelper(IVspModifyDataProvider provider)
        {
            Provider = provider;
        }

        #region Константы

        /// <summary>
        ///     Максимальное количество операторов для базового алгоритма обработки
        /// </summary>
        private const int MaxModificationStatementsForBaseAlgorithm = 40;

        #endregion

        #region Методы

        internal ModificationResult ModifyData(ModificationStatement[] dmlStatements)
        {
            // A batch of 40 statements takes this path, while a batch of 41 is grouped into runs.
            if (dmlStatements.Length <= MaxModificationStatementsForBaseAlgorithm)
                return Provider.BaseProcessModifyData(dmlStatements);
            // The helper commits or rolls back only a transaction it began itself; a transaction
            // the caller already opened is left to that caller.
            var localTransaction = Provider.Transaction == null;
            try
            {
                if (localTransaction)
                    Provider.ExplicitBeginTransaction();

                var identities = new List<ParameterValue>();
                var identitiesMap = new Dictionary<int, ParameterValue>();
                var ms = new List<ModificationStatement>();
                var msms = new List<ModificationStatement[]>();

                // A statement joins the open run when it has the same shape as the run's last
                // statement; otherwise the run is closed and a new one starts. For insert, insert,
                // update the runs are [insert, insert] and [update].
                foreach (var it in dmlStatements)
                {
                    if (ms.Count == 0)
                        ms.Add(it);
                    else
                    if (EqualsModificationStatements(ms[ms.Count - 1], it))
                        ms.Add(it);
                    else
                    {
                        msms.Add(ms.ToArray());
                        ms.Clear();
                        ms.Add(it);
                    }

                    // At the final statement the open run is flushed, so the last run is not lost.
                    if (it == dmlStatements[dmlStatements.Length - 1])
                    {
                        msms.Add(ms.ToArray());
                        ms.Clear();
                    }
                }

                foreach (var dmlstms in msms)
                {
                    // Parameters in this run whose tag matches an identity generated by an earlier
                    // run take that identity's value, so later statements get the real key.
                    if (identitiesMap.Count > 0)
                    {
                        var operandValues = dmlstms.SelectMany(it => it.Parameters);
                        foreach (var identity in operandValues.OfType<ParameterValue>())
                            if (identitiesMap.TryGetValue(identity.Tag, out var ov))
                                identity.Value = ov.Value;
                    }

                    var modificationResult = VspProcessModifyData(dmlstms);
                    identities.AddRange(modificationResult.Identities);
                    // A later identity with the same tag replaces an earlier one in the map, while
                    // the list keeps every identity in run order.
                    foreach (var identity in modificationResult.Identities) identitiesMap[identity.Tag] = identity;
                }

                if (localTransaction)
                    Provider.ExplicitCommitTransaction();

                return new ModificationResult(identities.ToArray());
            }
            catch (Exception e)
            {
                // If the rollback also fails, both exceptions are thrown together; otherwise the
                // original exception is rethrown with its stack trace.
                try
                {
                    if (localTransaction)
                        Provider.ExplicitRollbackTransaction();
                }
                catch (Exception nested)
                {
                    throw new DevExpress.Xpo.Exceptions.ExceptionBundleException(new[] {e, nested});
                }

                throw;
            }
        }

        /// <summary>
        /// Sends a run to the algorithm chosen for it; any other value goes to base processing.
        /// </summary>
        private ModificationResult VspProcessModifyData(ModificationStatement[] statements)
        {
            switch (GetAlgorithmModifyData(statements))
            {
                case VspModifyDataAlgorithmEnum.BulkCopyInsert:
                    return Provider.BulkCopyInsert(statements);
                case VspModifyDataAlgorithmEnum.BulkCopyInsertIdentity:
                    return Provider.BulkCopyInsertIdentity(statements);
                case VspModifyDataAlgorithmEnum.BulkCopyUpdate:
                    return Provider.BulkCopyUpdate(statements);
                default:
                    return Provider.BaseProcessModifyData(statements);
            }
        }

        /// <summary>
        /// Inspects only the first statement, since every statement in a run has the same shape.
        /// Bulk paths need more than 40 statements, only column operands, no sub-nodes, no alias
        /// and an inner join, so short runs inside a large batch fall back to base processing. An
        /// insert without an identity parameter is bulk copied. An insert with one is bulk copied
        /// with identity only if the identity column is not among the inserted columns and no
        /// insert parameter reuses any identity tag from the run. An update must affect one record
        /// and have a non-empty equality condition.
        /// </summary>
        private VspModifyDataAlgorithmEnum GetAlgorithmModifyData(ModificationStatement[] statements)
        {
            if (statements.Length > MaxModificationStatementsForBaseAlgorithm &&
                statements[0].Operands.All(it => it is QueryOperand) &&
                statements[0].SubNodes.Count == 0 && statements[0].Alias == null && statements[0].Type == JoinType.Inner)
            {
                var it = statements[0];

                if (it is InsertStatement ins)
                {
                    if (ins.IdentityParameter == null)
                        return VspModifyDataAlgorithmEnum.BulkCopyInsert;
                    if (ins.Operands.Cast<QueryOperand>().All(it1 => it1.ColumnName != ins.IdentityColumn))
                    {
                        var tags =
                            new HashSet<int>(statements.OfType<InsertStatement>().Select(it1 => it1.IdentityParameter.Tag));
                        if (statements.OfType<InsertStatement>().SelectMany(it1 => it1.Parameters).OfType<ParameterValue>().All(it1 => !tags.Contains(it1.Tag)))
                            return VspModifyDataAlgorithmEnum.BulkCopyInsertIdentity;
                    }
                }
                else
                {
                    if (it is UpdateStatement {RecordsAffected: 1} u &&
                        ParseCondition(u.Condition, out var cpnd) &&
                        cpnd.Length > 0)
                        return VspModifyDataAlgorithmEnum.BulkCopyUpdate;
                }
            }

            return VspModifyDataAlgorithmEnum.BaseProcessModifyData;
        }

        /// <summary>
        /// Two statements have the same shape when their type, alias, join type, table, condition
        /// columns, sub-nodes, operands and expected affected count match, and for inserts their
        /// identity column and its type. Parameter values are not compared, so statements that
        /// differ only in values fall into one run.
        /// </summary>
        private bool EqualsModificationStatements(ModificationStatement left, ModificationStatement right)
        {
            if (!(left.GetType().Equals(right.GetType()))) return false;
            if (!Equals(left.Alias, right.Alias)) return false;
            if (!Equals(left.Type, right.Type)) return false;
            if (!Equals(left.Table, right.Table)) return false;
            if (!EqualsConditions(left.Condition, right.Condition)) return false;
            if (!Equals(left.SubNodes, right.SubNodes)) return false;
            if (!Equals(left.Operands, right.Operands)) return false;
            if (!Equals(left.RecordsAffected, right.RecordsAffected)) return false;
            if (left is InsertStatement l && right is InsertStatement r)
            {
                if (!Equals(l.IdentityColumn, r.IdentityColumn)) return false;
                if (!Equals(l.IdentityColumnType, r.IdentityColumnType)) return false;
            }

            return true;
        }

        /// <summary>
        /// Both conditions unparseable counts as equal, and exactly one parseable counts as
        /// unequal. When both parse, the condition columns must match in order, and the compared
        /// values are ignored; two null conditions both give empty arrays and so are equal.
        /// </summary>
        private bool EqualsConditions(CriteriaOperator left, CriteriaOperator right)
        {
            var resolved1 = ParseCondition(left, out var cpnd1);
            var resolved2 = ParseCondition(right, out var cpnd2);
            if (resolved1 == resolved2)
            {
                if (!resolved1)
                    return true;

                return cpnd1.SequenceEqual(cpnd2);
            }

            return false;
        }

        /// <summary>
        /// Overload for callers that need only the condition columns.
        /// </summary>
        internal static bool ParseCondition(CriteriaOperator condition,
            out QueryOperand[] conditionOperands)
        {
            return ParseCondition(condition, out conditionOperands, out _);
        }

        /// <summary>
        /// Accepts null, which gives empty arrays, one "column = value" comparison, or an AND group
        /// of one or more such comparisons. For [A] = 1 AND [B] = 2 it returns columns [A, B] and
        /// values [1, 2] in matching order. Any other shape returns false with both outputs null.
        /// </summary>
        internal static bool ParseCondition(CriteriaOperator condition,
            out QueryOperand[] conditionOperands, out OperandValue[] conditionValues)
        {
            conditionOperands = null;
            conditionValues = null;
            if (condition == null)
            {
                conditionOperands = Array.Empty<QueryOperand>();
                conditionValues = Array.Empty<OperandValue>();
                return true;
            }

            if (condition is BinaryOperator binaryOperator)
            {
                if (binaryOperator.LeftOperand is QueryOperand left &&
                    binaryOperator.OperatorType == BinaryOperatorType.Equal &&
                    binaryOperator.RightOperand is OperandValue right)
                {
                    conditionOperands = new[] {left};
                    conditionValues = new[] {right};
                    return true;
                }
            }
            else if (condition is GroupOperator go)
            {
                if (go.OperatorType == GroupOperatorType.And && go.Operands.Count > 0)
                {
                    if (
                        go.Operands.All(criteriaOperator =>
                            criteriaOperator is BinaryOperator boper &&
                            boper.LeftOperand is QueryOperand &&
                            boper.OperatorType == BinaryOperatorType.Equal &&
                            boper.RightOperand is OperandValue)
                    )
                    {
                        // After the All check every group operand is a BinaryOperator, so both
                        // arrays have one entry per operand.
                        conditionOperands = go.Operands.OfType<BinaryOperator>().Select(it => (QueryOperand) it.LeftOperand).ToArray();
                        conditionValues = go.Operands.OfType<BinaryOperator>().Select(it => (OperandValue) it.RightOperand).ToArray();
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion
    }
}
