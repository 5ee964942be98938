// Stand-in for DevExpress XPO (not the vendor's code): turns object criteria (property paths) into statements over tables and columns.
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    /// <summary>
    /// Property paths become columns of the class table (alias N0); a path through a reference
    /// becomes a left join; objects become their keys. What SQL cannot express here (custom
    /// functions, collection aggregates) throws NotSupportedException and the caller evaluates in memory.
    /// </summary>
    internal sealed class StatementBuilder : IClientCriteriaVisitor<CriteriaOperator>, IQueryCriteriaVisitor<CriteriaOperator>
    {
        readonly XPClassInfo root;
        SelectStatement select;
        readonly Dictionary<string, string> joins = new Dictionary<string, string>();
        XPMemberInfo lastMember;

        public List<XPMemberInfo> LoadedMembers { get; private set; }

        public StatementBuilder(XPClassInfo classInfo) { root = classInfo; }

        SelectStatement NewSelect()
        {
            if (!root.IsPersistent) throw new InvalidOperationException("Class " + root.FullName + " is not persistent");
            return select = new SelectStatement(root.Table, "N0");
        }

        public SelectStatement BuildObjectsSelect(CriteriaOperator criteria, SortingCollection sorting, int skip, int top)
        {
            var st = NewSelect();
            LoadedMembers = root.ColumnMembers(root.PersistentProperties.Where(m => !m.IsDelayed)).ToList();
            foreach (var m in LoadedMembers) st.Operands.Add(new QueryOperand(m.MappingField, "N0", m.ColumnType));
            st.Condition = Translate(criteria);
            AddSorting(st, sorting);
            st.SkipSelectedRecords = skip;
            st.TopSelectedRecords = top;
            return st;
        }

        public SelectStatement BuildDataSelect(CriteriaOperatorCollection properties, CriteriaOperator criteria, CriteriaOperatorCollection groupProperties,
            CriteriaOperator groupCriteria, SortingCollection sorting, int skip, int top)
        {
            var st = NewSelect();
            foreach (var p in properties) st.Operands.Add(Translate(p));
            st.Condition = Translate(criteria);
            if (groupProperties != null) foreach (var g in groupProperties) st.GroupProperties.Add(Translate(g));
            st.GroupCondition = Translate(groupCriteria);
            AddSorting(st, sorting);
            st.SkipSelectedRecords = skip;
            st.TopSelectedRecords = top;
            return st;
        }

        public CriteriaOperator TranslateExpression(CriteriaOperator expression) => Translate(expression);

        void AddSorting(SelectStatement st, SortingCollection sorting)
        {
            if (sorting == null) return;
            foreach (SortProperty s in sorting) st.SortProperties.Add(new SortingColumn(Translate(s.Property), s.Direction));
        }

        CriteriaOperator Translate(CriteriaOperator op) => ReferenceEquals(op, null) ? null : op.Accept(this);

        public static CriteriaOperator KeyCondition(XPClassInfo ci, object keyValue, string alias)
        {
            var key = ci.KeyProperty;
            if (!key.IsStruct) return new BinaryOperator(new QueryOperand(key.MappingField, alias), new OperandValue(keyValue), BinaryOperatorType.Equal);
            return CriteriaOperator.And(key.SubMembers.Select(s => (CriteriaOperator)new BinaryOperator(new QueryOperand(s.MappingField, alias), new OperandValue(s.GetValueOfStruct(keyValue)), BinaryOperatorType.Equal)));
        }

        /// <summary>Finds the column a property path stands for, adding joins for references on the way.</summary>
        QueryOperand ResolvePath(string path)
        {
            if (select == null) NewSelect();
            var parts = path.Split('.');
            var ci = root;
            var alias = "N0";
            for (int i = 0; i < parts.Length; i++)
            {
                var m = ci.FindMember(parts[i]);
                // A member that is not persistent always throws here, while XPO expands a member
                // marked with PersistentAlias into its stored expression and translates that.
                if (m == null || !m.IsPersistent) throw new NotSupportedException("Property " + path + " is not stored in " + ci.FullName);
                bool last = i == parts.Length - 1;
                if (m.IsStruct)
                {
                    if (last || i + 2 != parts.Length) throw new NotSupportedException(path);
                    var sub = m.SubMembers.FirstOrDefault(s => s.Name == m.Name + "." + parts[i + 1]) ?? throw new NotSupportedException(path);
                    lastMember = sub;
                    return new QueryOperand(sub.MappingField, alias, sub.ColumnType);
                }
                if (last)
                {
                    lastMember = m;
                    return new QueryOperand(m.MappingField, alias, m.ColumnType);
                }
                var target = m.ReferenceType ?? throw new NotSupportedException(path);
                var targetKey = target.KeyProperty;
                if (i + 2 == parts.Length && parts[i + 1] == targetKey.Name && !targetKey.IsStruct)
                {
                    lastMember = targetKey;
                    return new QueryOperand(m.MappingField, alias, targetKey.ColumnType);
                }
                var joinKey = alias + "." + m.Name;
                if (!joins.TryGetValue(joinKey, out var next))
                {
                    next = "N" + (joins.Count + 1);
                    joins[joinKey] = next;
                    select.SubNodes.Add(new JoinNode(target.Table, next, JoinType.LeftOuter)
                    {
                        Condition = new BinaryOperator(new QueryOperand(m.MappingField, alias), new QueryOperand(targetKey.MappingField, next), BinaryOperatorType.Equal)
                    });
                }
                alias = next;
                ci = target;
            }
            throw new NotSupportedException(path);
        }

        static object DbValue(object value, XPMemberInfo member)
        {
            if (value is PersistentBase pb) return pb.ClassInfo.GetId(pb);
            var converter = member?.Converter;
            if (converter != null && value != null && !(value is Enum) && member.MemberType != converter.StorageType) return converter.ConvertToStorageType(XPMemberInfo.ConvertTo(value, member.MemberType));
            return value;
        }

        CriteriaOperator Value(OperandValue value, XPMemberInfo member) =>
            value is ParameterValue ? value : new OperandValue(DbValue(value.Value, member));

        public CriteriaOperator Visit(OperandProperty theOperand)
        {
            // XPO's query generation accepts "This" and compares the object's key column; here any
            // criteria using "This" throws NotSupportedException.
            if (theOperand.PropertyName == "This") throw new NotSupportedException("This");
            return ResolvePath(theOperand.PropertyName);
        }

        public CriteriaOperator Visit(OperandValue theOperand) => Value(theOperand, null);

        public CriteriaOperator Visit(BinaryOperator theOperator)
        {
            lastMember = null;
            var left = Translate(theOperator.LeftOperand);
            var member = lastMember;
            var right = theOperator.RightOperand is OperandValue rv ? Value(rv, member) : Translate(theOperator.RightOperand);
            if (theOperator.LeftOperand is OperandValue lv && lastMember != null) left = Value(lv, lastMember);
            if (theOperator.OperatorType == BinaryOperatorType.Like) return new FunctionOperator("Like", left, right);
            return new BinaryOperator(left, right, theOperator.OperatorType);
        }

        public CriteriaOperator Visit(UnaryOperator theOperator) => new UnaryOperator(theOperator.OperatorType, Translate(theOperator.Operand));

        public CriteriaOperator Visit(GroupOperator theOperator) => GroupOperator.Combine(theOperator.OperatorType, theOperator.Operands.Select(Translate));

        public CriteriaOperator Visit(InOperator theOperator)
        {
            lastMember = null;
            var left = Translate(theOperator.LeftOperand);
            var member = lastMember;
            return new InOperator(left, theOperator.Operands.Select(o => o is OperandValue v ? Value(v, member) : Translate(o)));
        }

        public CriteriaOperator Visit(BetweenOperator theOperator)
        {
            lastMember = null;
            var test = Translate(theOperator.TestExpression);
            var member = lastMember;
            CriteriaOperator Bound(CriteriaOperator b) => b is OperandValue v ? Value(v, member) : Translate(b);
            return new BetweenOperator(test, Bound(theOperator.BeginExpression), Bound(theOperator.EndExpression));
        }

        public CriteriaOperator Visit(FunctionOperator theOperator)
        {
            // XPO passes a registered custom function to the provider to format as SQL; this stub
            // translates only a custom "Like" (name checked case-insensitively, with the name
            // operand dropped) and throws for every other custom function.
            if (theOperator.OperatorType == FunctionOperatorType.Custom || theOperator.OperatorType == FunctionOperatorType.CustomNonDeterministic)
            {
                var name = (theOperator.Operands[0] as OperandValue)?.Value as string;
                if (!string.Equals(name, "Like", StringComparison.OrdinalIgnoreCase)) throw new NotSupportedException("Custom function " + name);
                return new FunctionOperator("Like", theOperator.Operands.Skip(1).Select(Translate).ToArray());
            }
            return new FunctionOperator(theOperator.OperatorType, theOperator.Operands.Select(Translate));
        }

        public CriteriaOperator Visit(AggregateOperand theOperand)
        {
            // XPO turns a collection aggregate, with or without its own condition, into a
            // subquery; this stub throws for anything but a top-level aggregate without a
            // condition.
            if (!theOperand.IsTopLevel || !ReferenceEquals(theOperand.Condition, null)) throw new NotSupportedException("Collection aggregate");
            return new QuerySubQueryContainer(null, Translate(theOperand.AggregatedExpression), theOperand.AggregateType);
        }

        public CriteriaOperator Visit(QueryOperand theOperand) => theOperand;
        public CriteriaOperator Visit(QuerySubQueryContainer theOperand) => theOperand;

        sealed class Finder : IClientCriteriaVisitor<bool>
        {
            readonly bool aggregatesOnly;
            public Finder(bool aggregatesOnly) { this.aggregatesOnly = aggregatesOnly; }
            bool Any(IEnumerable<CriteriaOperator> ops) => ops.Any(o => !ReferenceEquals(o, null) && o.Accept(this));
            public bool Visit(BetweenOperator o) => Any(new[] { o.TestExpression, o.BeginExpression, o.EndExpression });
            public bool Visit(BinaryOperator o) => Any(new[] { o.LeftOperand, o.RightOperand });
            public bool Visit(UnaryOperator o) => Any(new[] { o.Operand });
            public bool Visit(InOperator o) => Any(new[] { o.LeftOperand }.Concat(o.Operands));
            public bool Visit(GroupOperator o) => Any(o.Operands);
            public bool Visit(OperandValue o) => false;
            public bool Visit(FunctionOperator o) => Any(o.Operands);
            public bool Visit(OperandProperty o) => !aggregatesOnly;
            public bool Visit(AggregateOperand o) => !aggregatesOnly || o.IsTopLevel;
        }

        public static bool UsesProperties(CriteriaOperator op) => !ReferenceEquals(op, null) && op.Accept(new Finder(false));
        public static bool HasTopLevelAggregate(CriteriaOperator op) => !ReferenceEquals(op, null) && op.Accept(new Finder(true));

        /// <summary>Counts come back as Int32 and plain member values in their member's type.</summary>
        public static object[] ConvertResultRow(XPClassInfo ci, IList<CriteriaOperator> properties, object[] values)
        {
            var result = new object[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                var v = values[i];
                var p = i < properties.Count ? properties[i] : null;
                if (v != null && p is AggregateOperand agg)
                {
                    if (agg.AggregateType == Aggregate.Count) v = Convert.ToInt32(v);
                    else if (agg.AggregateType == Aggregate.Exists) v = Convert.ToBoolean(v);
                    else if ((agg.AggregateType == Aggregate.Min || agg.AggregateType == Aggregate.Max) && agg.AggregatedExpression is OperandProperty ap) v = ToMemberType(ci, ap.PropertyName, v);
                }
                else if (v != null && p is OperandProperty op) v = ToMemberType(ci, op.PropertyName, v);
                result[i] = v;
            }
            return result;
        }

        static object ToMemberType(XPClassInfo ci, string path, object value)
        {
            var m = ci.FindMember(path);
            if (m == null || m.ReferenceType != null || m.IsStruct) return value;
            var converter = m.Converter;
            if (converter != null) return converter.ConvertFromStorageType(XPMemberInfo.ConvertTo(value, converter.StorageType));
            try { return XPMemberInfo.ConvertTo(value, m.MemberType); }
            catch { return value; }
        }
    }
}
