// Stand-in for DevExpress XPO (not the vendor's code): SQL text generation from statements (DevExpress.Xpo.DB.Helpers).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DevExpress.Data.Filtering;

namespace DevExpress.Xpo.DB.Helpers
{
    /// <summary>The dialect of one database: how names, operators, functions and statements are written.</summary>
    public interface ISqlGeneratorFormatter
    {
        string ComposeSafeTableName(string tableName);
        string ComposeSafeSchemaName(string tableName);
        string ComposeSafeColumnName(string columnName);
        string FormatTable(string schema, string tableName);
        string FormatTable(string schema, string tableName, string tableAlias);
        string FormatColumn(string columnName);
        string FormatColumn(string columnName, string tableAlias);
        string FormatSelect(string selectedPropertiesSql, string fromSql, string whereSql, string orderBySql, string groupBySql, string havingSql, int skipSelectedRecords, int topSelectedRecords);
        string FormatInsert(string tableName, string fields, string values);
        string FormatInsertDefaultValues(string tableName);
        string FormatUpdate(string tableName, string sets, string whereClause);
        string FormatDelete(string tableName, string whereClause);
        string FormatBinary(BinaryOperatorType operatorType, string leftOperand, string rightOperand);
        string FormatUnary(UnaryOperatorType operatorType, string operand);
        string FormatFunction(FunctionOperatorType operatorType, params string[] operands);
        string FormatOrder(string sortProperty, SortingDirection direction);
        string GetParameterName(OperandValue parameter, int index, ref bool createParameter);
        /// <summary>Writes a number or boolean constant into the SQL text.</summary>
        string FormatConstant(object value);
    }

    /// <summary>SQL text with its parameters in order; ParametersNames[i] names Parameters[i].</summary>
    public class Query
    {
        public string Sql { get; }
        public QueryParameterCollection Parameters { get; }
        public IList<string> ParametersNames { get; }
        public int SkipSelectedRecords { get; set; }
        public int TopSelectedRecords { get; set; }
        public Query(string sql) : this(sql, new QueryParameterCollection(), new List<string>()) { }
        public Query(string sql, QueryParameterCollection parameters, IList<string> parametersNames)
        {
            Sql = sql; Parameters = parameters ?? new QueryParameterCollection(); ParametersNames = parametersNames ?? new List<string>();
        }
        public override string ToString() => Sql;
    }

    /// <summary>
    /// Turns statement-level criteria (QueryOperand columns, values, operators) into SQL through
    /// the formatter; values always become parameters.
    /// </summary>
    public abstract class BaseSqlGenerator : IQueryCriteriaVisitor<string>
    {
        protected ISqlGeneratorFormatter formatter;
        protected BaseStatement Root;
        protected QueryParameterCollection commandParams;
        protected List<string> commandParamsNames;
        readonly Dictionary<OperandValue, string> parameterNames = new Dictionary<OperandValue, string>(ReferenceComparer.Instance);
        /// <summary>Modification statements name their columns without the table alias.</summary>
        protected bool OmitAliases;

        protected BaseSqlGenerator(ISqlGeneratorFormatter formatter) { this.formatter = formatter; }

        protected void Reset(BaseStatement root)
        {
            Root = root;
            commandParams = new QueryParameterCollection();
            commandParamsNames = new List<string>();
            parameterNames.Clear();
        }

        protected Query MakeQuery(string sql) => new Query(sql, commandParams, commandParamsNames);

        public virtual string Process(CriteriaOperator operand)
        {
            if (ReferenceEquals(operand, null)) return null;
            return operand.Accept((ICriteriaVisitor<string>)this);
        }

        protected string FormatTableName(JoinNode node, bool withAlias)
        {
            var schema = formatter.ComposeSafeSchemaName(node.Table.Name);
            var table = formatter.ComposeSafeTableName(node.Table.Name);
            return withAlias && !OmitAliases && node.Alias != null ? formatter.FormatTable(schema, table, node.Alias) : formatter.FormatTable(schema, table);
        }

        public virtual string Visit(QueryOperand theOperand)
        {
            var column = formatter.ComposeSafeColumnName(theOperand.ColumnName);
            return OmitAliases || theOperand.NodeAlias == null ? formatter.FormatColumn(column) : formatter.FormatColumn(column, theOperand.NodeAlias);
        }

        public virtual string Visit(QuerySubQueryContainer theOperand)
        {
            string Agg(string value)
            {
                switch (theOperand.AggregateFunction)
                {
                    case Aggregate.Count: return "count(*)";
                    case Aggregate.Exists: return "count(*) > 0";
                    case Aggregate.Single: return value;
                    default: return theOperand.AggregateFunction.ToString().ToLowerInvariant() + "(" + value + ")";
                }
            }
            var value = Process(theOperand.AggregateProperty);
            if (theOperand.Node == null) return "(" + Agg(value) + ")";
            var from = FormatTableName(theOperand.Node, true) + FormatJoins(theOperand.Node);
            var where = Process(theOperand.Node.Condition);
            var sql = "select " + (theOperand.AggregateFunction == Aggregate.Exists ? "*" : Agg(value)) + " from " + from + (where == null ? "" : " where " + where);
            return theOperand.AggregateFunction == Aggregate.Exists ? "exists(" + sql + ")" : "(" + sql + ")";
        }

        protected string FormatJoins(JoinNode node)
        {
            var sb = new StringBuilder();
            foreach (var sub in node.SubNodes)
            {
                sb.Append(sub.Type == JoinType.LeftOuter ? " left join " : " inner join ").Append(FormatTableName(sub, true))
                  .Append(" on (").Append(Process(sub.Condition) ?? "1=1").Append(')').Append(FormatJoins(sub));
            }
            return sb.ToString();
        }

        public virtual string Visit(OperandValue theOperand)
        {
            if (!(theOperand is ParameterValue) && (theOperand.Value == null || theOperand.Value is DBNull)) return "null";
            // Constants of number or boolean type stay in the text (a sub-select built by another generator keeps its constants); other values are parameters.
            if (theOperand is ConstantValue)
            {
                var v = theOperand.Value is Enum e ? Convert.ChangeType(e, Enum.GetUnderlyingType(e.GetType())) : theOperand.Value;
                if (v is bool || v is byte || v is sbyte || v is short || v is ushort || v is int || v is uint || v is long || v is ulong || v is decimal || v is double || v is float)
                    return formatter.FormatConstant(v);
            }
            if (parameterNames.TryGetValue(theOperand, out var known)) return known;
            bool create = true;
            var name = formatter.GetParameterName(theOperand, commandParams.Count, ref create);
            if (create)
            {
                commandParams.Add(theOperand);
                commandParamsNames.Add(name);
                parameterNames[theOperand] = name;
            }
            return name;
        }

        public virtual string Visit(BinaryOperator theOperator) => formatter.FormatBinary(theOperator.OperatorType, Process(theOperator.LeftOperand), Process(theOperator.RightOperand));

        public virtual string Visit(UnaryOperator theOperator) => formatter.FormatUnary(theOperator.OperatorType, Process(theOperator.Operand));

        public virtual string Visit(GroupOperator theOperator)
        {
            var parts = theOperator.Operands.Select(Process).Where(s => s != null).ToList();
            if (parts.Count == 0) return null;
            return "(" + string.Join(theOperator.OperatorType == GroupOperatorType.And ? " and " : " or ", parts) + ")";
        }

        public virtual string Visit(InOperator theOperator)
        {
            if (theOperator.Operands.Count == 0) return "(1=0)";
            return Process(theOperator.LeftOperand) + " in (" + string.Join(",", theOperator.Operands.Select(Process)) + ")";
        }

        public virtual string Visit(BetweenOperator theOperator) =>
            "(" + Process(theOperator.TestExpression) + " between " + Process(theOperator.BeginExpression) + " and " + Process(theOperator.EndExpression) + ")";

        public virtual string Visit(FunctionOperator theOperator)
        {
            // Here a Custom or CustomNonDeterministic function becomes SQL only when its name is
            // Like, and any other name throws NotSupportedException; XPO can also write a
            // registered custom function whose class implements ICustomFunctionOperatorFormattable
            // into the SQL through its Format method.
            if (theOperator.OperatorType == FunctionOperatorType.Custom || theOperator.OperatorType == FunctionOperatorType.CustomNonDeterministic)
            {
                var name = (theOperator.Operands[0] as OperandValue)?.Value as string;
                var args = theOperator.Operands.Skip(1).Select(Process).ToArray();
                if (string.Equals(name, "Like", StringComparison.OrdinalIgnoreCase)) return "(" + args[0] + " like " + args[1] + ")";
                throw new NotSupportedException("Custom function '" + name + "' cannot be run by the database");
            }
            return formatter.FormatFunction(theOperator.OperatorType, theOperator.Operands.Select(Process).ToArray());
        }

        sealed class ReferenceComparer : IEqualityComparer<OperandValue>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(OperandValue x, OperandValue y) => ReferenceEquals(x, y);
            public int GetHashCode(OperandValue obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }

    public class SelectSqlGenerator : BaseSqlGenerator
    {
        public SelectSqlGenerator(ISqlGeneratorFormatter formatter) : base(formatter) { }

        public virtual Query GenerateSql(SelectStatement select)
        {
            Reset(select);
            var props = select.Operands.Count == 0 ? "1" : string.Join(", ", select.Operands.Select(Process));
            string from = select.Table == null ? null : FormatTableName(select, true) + FormatJoins(select);
            var where = Process(select.Condition);
            var group = select.GroupProperties.Count == 0 ? null : string.Join(", ", select.GroupProperties.Select(Process));
            var having = Process(select.GroupCondition);
            var order = select.SortProperties.Count == 0 ? null : string.Join(", ", select.SortProperties.Select(s => formatter.FormatOrder(Process(s.Property), s.Direction)));
            var q = MakeQuery(formatter.FormatSelect(props, from, where, order, group, having, select.SkipSelectedRecords, select.TopSelectedRecords));
            q.SkipSelectedRecords = select.SkipSelectedRecords;
            q.TopSelectedRecords = select.TopSelectedRecords;
            return q;
        }

        internal static string Describe(SelectStatement select)
        {
            var sb = new StringBuilder("select ");
            sb.Append(string.Join(", ", select.Operands.Select(o => CriteriaOperator.ToString(o))));
            if (select.Table != null) sb.Append(" from ").Append(select.Table.Name).Append(' ').Append(select.Alias);
            if (!ReferenceEquals(select.Condition, null)) sb.Append(" where ").Append(select.Condition);
            return sb.ToString();
        }
    }

    public class InsertSqlGenerator : BaseSqlGenerator
    {
        public InsertSqlGenerator(ISqlGeneratorFormatter formatter) : base(formatter) { OmitAliases = true; }

        public virtual Query GenerateSql(InsertStatement insert)
        {
            Reset(insert);
            var table = FormatTableName(insert, false);
            if (insert.Operands.Count == 0) return MakeQuery(formatter.FormatInsertDefaultValues(table));
            var fields = string.Join(", ", insert.Operands.Select(Process));
            var values = string.Join(", ", insert.Parameters.Select(Process));
            return MakeQuery(formatter.FormatInsert(table, fields, values));
        }
    }

    public class UpdateSqlGenerator : BaseSqlGenerator
    {
        public UpdateSqlGenerator(ISqlGeneratorFormatter formatter) : base(formatter) { OmitAliases = true; }

        public virtual Query GenerateSql(UpdateStatement update)
        {
            Reset(update);
            var sets = new List<string>();
            for (int i = 0; i < update.Operands.Count; i++)
                sets.Add(Process(update.Operands[i]) + " = " + Process(update.Parameters[i]));
            return MakeQuery(formatter.FormatUpdate(FormatTableName(update, false), string.Join(", ", sets), Process(update.Condition)));
        }
    }

    public class DeleteSqlGenerator : BaseSqlGenerator
    {
        public DeleteSqlGenerator(ISqlGeneratorFormatter formatter) : base(formatter) { OmitAliases = true; }

        public virtual Query GenerateSql(DeleteStatement delete)
        {
            Reset(delete);
            return MakeQuery(formatter.FormatDelete(FormatTableName(delete, false), Process(delete.Condition)));
        }
    }
}
