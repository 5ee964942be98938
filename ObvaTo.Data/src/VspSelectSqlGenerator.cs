/*
 * Generates SELECT SQL for XPO with the project's formatter and replaces two criteria visits of
 * the base generator. Long IN lists of integers are moved into a helper table, InTable, which
 * collects insert statements and supplies a subquery in place of the inline list. Comparisons with
 * a null value are rewritten as IS NULL tests. InTable and InOperatorCount are instance state, so
 * every long IN list in one generator gets its own number in the same table.
 */
using System;
using System.Linq;
using System.Text;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.DB;
using System.Globalization;

namespace ObvaTo.Data
{
    public class VspSelectSqlGenerator : DevExpress.Xpo.DB.Helpers.SelectSqlGenerator, ICriteriaVisitor<string>
    {
        public InTableInfo InTable { get; private set; }

        /// <summary>
        /// Numbers the long IN lists handled by this instance. It is incremented before use, so the
        /// first list gets 1.
        /// </summary>
        int InOperatorCount;

        /// <summary>
        /// The cast relies on the constructor, which accepts only an IVspSqlGeneratorFormatter and
        /// passes it to the base class.
        /// </summary>
        internal IVspSqlGeneratorFormatter VspFormartter { get { return (IVspSqlGeneratorFormatter)this.formatter; } }

        public VspSelectSqlGenerator(IVspSqlGeneratorFormatter formatter)
            : base(formatter)
        {
        }

        string ICriteriaVisitor<string>.Visit(InOperator theOperator)
        {
            string left = Process(theOperator.LeftOperand);
            StringBuilder sbRight = new StringBuilder();
            // The helper-table path needs both more operands than XpoDefault.MaxInSize and every
            // operand to be an OperandValue holding an Int32 or Int64. A single parameter, string
            // or null among them sends the whole list to the inline branch.
            if (theOperator.Operands.Count > XpoDefault.MaxInSize &&
                theOperator.Operands.All(it =>
                    {
                        OperandValue value = it as OperandValue;
                        return value != null && (value.Value is Int32 || value.Value is Int64);
                    }))
            {
                if (InTable == null)
                    InTable = new InTableInfo(this.VspFormartter);

                InOperatorCount++;
                foreach (var item in theOperator.Operands.Cast<OperandValue>())
                {
                    InTable.AddInsertStatement(InOperatorCount, item);
                }
                // The subquery is built by a new generator, so it starts with its own empty
                // InTable and counter rather than adding to this one's.
                Query query = new VspSelectSqlGenerator(this.VspFormartter).GenerateSql(InTable.GetSelectStatement(InOperatorCount));
                sbRight.Append(query.Sql);
            }
            else
            {
                // Produces the shape "left in (a,b,c)", with each element rendered by Process and
                // separated by commas.
                foreach (CriteriaOperator item in theOperator.Operands)
                {
                    if (sbRight.Length > 0)
                        sbRight.Append(',');
                    sbRight.Append(Process(item));
                }
            }
            return String.Format(CultureInfo.InvariantCulture, "{0} in ({1})", left, sbRight.ToString());
        }

        string ICriteriaVisitor<string>.Visit(BinaryOperator theOperator)
        {
            // Like is refused as a binary operator; the criteria must carry it as the custom
            // function instead.
            if (theOperator.OperatorType == BinaryOperatorType.Like)
            {
                throw new InvalidOperationException("Custom function 'Like' expected instead of BinaryOperatorType.Like");
            }
            // In SQL a comparison with NULL is never true, so Equal and NotEqual against a null
            // OperandValue become IS NULL and NOT (IS NULL). For example, [A] = null gives the
            // IsNull form of A. The right operand is checked first, and any other operator type
            // with a null falls through to FormatBinary unchanged.
            if (theOperator.RightOperand is OperandValue && ((OperandValue)theOperator.RightOperand).Value == null)
            {
                if (theOperator.OperatorType == BinaryOperatorType.Equal)
                {
                    return formatter.FormatUnary(UnaryOperatorType.IsNull, Process(theOperator.LeftOperand));
                }
                if (theOperator.OperatorType == BinaryOperatorType.NotEqual)
                {
                    return formatter.FormatUnary(UnaryOperatorType.Not, formatter.FormatUnary(UnaryOperatorType.IsNull, Process(theOperator.LeftOperand)));
                }
            }
            else if (theOperator.LeftOperand is OperandValue && ((OperandValue)theOperator.LeftOperand).Value == null)
            {
                if (theOperator.OperatorType == BinaryOperatorType.Equal)
                {
                    return formatter.FormatUnary(UnaryOperatorType.IsNull, Process(theOperator.RightOperand));
                }
                if (theOperator.OperatorType == BinaryOperatorType.NotEqual)
                {
                    return formatter.FormatUnary(UnaryOperatorType.Not, formatter.FormatUnary(UnaryOperatorType.IsNull, Process(theOperator.RightOperand)));
                }
            }
            return formatter.FormatBinary(theOperator.OperatorType, Process(theOperator.LeftOperand), Process(theOperator.RightOperand));
        }
    }
}
