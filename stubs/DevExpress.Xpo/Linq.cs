// Stand-in for DevExpress XPO (not the vendor's code): LINQ queries over persistent classes (XPQuery and Session.Query).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using DevExpress.Data.Filtering;

namespace DevExpress.Xpo
{
    public static class XPQueryExtensions
    {
        public static XPQuery<T> Query<T>(this Session session) => new XPQuery<T>(session);
    }

    /// <summary>
    /// The leading Where clauses (and the predicate of First, Any, Count and the like) that can be
    /// written as criteria run in the database; the rest of the query runs in memory over the
    /// objects read. A missing reference in a path gives the default value instead of throwing.
    /// </summary>
    public class XPQuery<T> : IOrderedQueryable<T>
    {
        internal readonly Session Session;

        public XPQuery(Session session)
        {
            Session = session;
            Expression = Expression.Constant(this);
            Provider = new XPQueryProvider(session);
        }
        internal XPQuery(Session session, Expression expression)
        {
            Session = session;
            Expression = expression;
            Provider = new XPQueryProvider(session);
        }

        public Type ElementType => typeof(T);
        public Expression Expression { get; }
        public IQueryProvider Provider { get; }

        public IEnumerator<T> GetEnumerator() => Provider.Execute<IEnumerable<T>>(Expression).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => "XPQuery<" + typeof(T).Name + ">";
    }

    internal interface IXPQueryRoot
    {
        Type ElementType { get; }
        Session Session { get; }
    }

    internal sealed class XPQueryProvider : IQueryProvider
    {
        readonly Session session;
        public XPQueryProvider(Session session) { this.session = session; }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression) => new XPQuery<TElement>(session, expression);
        public IQueryable CreateQuery(Expression expression)
        {
            var element = expression.Type.GetInterfaces().Concat(new[] { expression.Type })
                .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)).GetGenericArguments()[0];
            return (IQueryable)Activator.CreateInstance(typeof(XPQuery<>).MakeGenericType(element), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { session, expression }, null);
        }

        public TResult Execute<TResult>(Expression expression)
        {
            var rewritten = new NullSafeVisitor().Visit(Rewrite(expression));
            if (typeof(TResult).IsGenericType && typeof(TResult).GetGenericTypeDefinition() == typeof(IEnumerable<>) && typeof(IEnumerable).IsAssignableFrom(rewritten.Type) && !(rewritten is MethodCallExpression mc && !typeof(IQueryable).IsAssignableFrom(mc.Type)))
            {
                var element = typeof(TResult).GetGenericArguments()[0];
                var query = (IEnumerable)Activator.CreateInstance(typeof(EnumerableQuery<>).MakeGenericType(element), rewritten);
                return (TResult)query;
            }
            return Expression.Lambda<Func<TResult>>(Expression.Convert(rewritten, typeof(TResult))).Compile()();
        }
        public object Execute(Expression expression) => Expression.Lambda<Func<object>>(Expression.Convert(new NullSafeVisitor().Visit(Rewrite(expression)), typeof(object))).Compile()();

        static readonly HashSet<string> predicateTerminals = new HashSet<string> { "First", "FirstOrDefault", "Single", "SingleOrDefault", "Last", "LastOrDefault", "Any", "Count", "LongCount" };

        Expression Rewrite(Expression e)
        {
            if (TryCollect(e, out var elementType, out var wheres)) return Load(e.Type, elementType, wheres);
            if (e is MethodCallExpression mc && mc.Method.DeclaringType == typeof(Queryable) && mc.Arguments.Count > 0)
            {
                var source = mc.Arguments[0];
                if (predicateTerminals.Contains(mc.Method.Name) && mc.Arguments.Count == 2 && TryCollect(source, out elementType, out wheres))
                {
                    var predicate = (LambdaExpression)StripQuote(mc.Arguments[1]);
                    var all = wheres.Concat(new[] { predicate }).ToList();
                    // The predicate runs in the database; the terminal call then takes the rows as they are.
                    if (all.All(w => LinqToCriteria.TryTranslate(w) != null))
                    {
                        var withoutPredicate = typeof(Queryable).GetMethods().First(m => m.Name == mc.Method.Name && m.GetParameters().Length == 1).MakeGenericMethod(elementType);
                        return Expression.Call(withoutPredicate, Load(source.Type, elementType, all));
                    }
                }
                // Calls such as OrderBy, Select, Skip and Take run in memory in this stub over
                // every row the leading Where clauses matched; XPO's own XPQuery translates such
                // calls into the query it sends to the database.
                return mc.Update(null, new[] { Rewrite(source) }.Concat(mc.Arguments.Skip(1)));
            }
            return e;
        }

        static Expression StripQuote(Expression e) => e.NodeType == ExpressionType.Quote ? ((UnaryExpression)e).Operand : e;

        /// <summary>True when the expression is the query root with only translatable Where calls on it.</summary>
        static bool TryCollect(Expression e, out Type elementType, out List<LambdaExpression> wheres)
        {
            wheres = new List<LambdaExpression>();
            elementType = null;
            while (e is MethodCallExpression mc && mc.Method.DeclaringType == typeof(Queryable) && mc.Method.Name == "Where"
                && mc.Arguments.Count == 2 && StripQuote(mc.Arguments[1]) is LambdaExpression lambda && lambda.Parameters.Count == 1
                && LinqToCriteria.TryTranslate(lambda) != null)
            {
                wheres.Insert(0, lambda);
                e = mc.Arguments[0];
            }
            if (e is ConstantExpression c && c.Value is IQueryable q && q.GetType().IsGenericType && q.GetType().GetGenericTypeDefinition() == typeof(XPQuery<>)
                && q.Expression == c)
            {
                elementType = q.ElementType;
                return true;
            }
            return false;
        }

        Expression Load(Type queryType, Type elementType, List<LambdaExpression> wheres)
        {
            var ci = session.GetClassInfo(elementType);
            var criteria = CriteriaOperator.And(wheres.Select(LinqToCriteria.TryTranslate));
            var objects = session.GetObjects(ci, criteria, null, 0, 0, false, false);
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            foreach (var o in objects) list.Add(o);
            var queryable = Queryable.AsQueryable(list);
            return Expression.Constant(queryable, queryType.IsAssignableFrom(queryable.GetType()) ? queryType : typeof(IQueryable<>).MakeGenericType(elementType));
        }
    }

    /// <summary>Makes navigation in in-memory lambdas stop at null: a.B.C gives default when a.B is null.</summary>
    internal sealed class NullSafeVisitor : ExpressionVisitor
    {
        static bool NeedsGuard(Expression inner) =>
            inner != null && (inner is MemberExpression || inner is MethodCallExpression) && (!inner.Type.IsValueType || Nullable.GetUnderlyingType(inner.Type) != null);

        static Expression Guard(Expression inner, Expression access)
        {
            var test = Nullable.GetUnderlyingType(inner.Type) != null
                ? (Expression)Expression.Not(Expression.Property(inner, "HasValue"))
                : Expression.ReferenceEqual(inner, Expression.Constant(null, inner.Type));
            return Expression.Condition(test, Expression.Default(access.Type), access);
        }

        protected override Expression VisitMember(MemberExpression node)
        {
            var visited = (MemberExpression)base.VisitMember(node);
            if (NeedsGuard(visited.Expression) && !(Nullable.GetUnderlyingType(visited.Expression.Type) != null && visited.Member.Name == "HasValue"))
                return Guard(visited.Expression, visited);
            return visited;
        }

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            var visited = (MethodCallExpression)base.VisitMethodCall(node);
            if (visited.Object != null && visited.Type != typeof(void) && NeedsGuard(visited.Object) && Nullable.GetUnderlyingType(visited.Object.Type) == null)
                return Guard(visited.Object, visited);
            return visited;
        }
    }

    /// <summary>Writes simple LINQ predicates as criteria; gives null for what it cannot write.</summary>
    internal sealed class LinqToCriteria
    {
        readonly ParameterExpression parameter;
        LinqToCriteria(ParameterExpression parameter) { this.parameter = parameter; }

        public static CriteriaOperator TryTranslate(LambdaExpression lambda)
        {
            try { return new LinqToCriteria(lambda.Parameters[0]).Translate(lambda.Body); }
            catch (NotSupportedException) { return null; }
        }

        static Expression Strip(Expression e)
        {
            while (e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.ConvertChecked || e.NodeType == ExpressionType.Quote || e.NodeType == ExpressionType.TypeAs)
                e = ((UnaryExpression)e).Operand;
            return e;
        }

        bool UsesParameter(Expression e)
        {
            var finder = new ParameterFinder(parameter);
            finder.Visit(e);
            return finder.Found;
        }

        sealed class ParameterFinder : ExpressionVisitor
        {
            readonly ParameterExpression p;
            public bool Found;
            public ParameterFinder(ParameterExpression p) { this.p = p; }
            protected override Expression VisitParameter(ParameterExpression node) { if (node == p) Found = true; return node; }
        }

        static object Evaluate(Expression e)
        {
            var stripped = Strip(e);
            // A conversion to another type (an enum member compared as int, e.g. (int)maker.Code) is applied by
            // compiling the whole expression; boxing and nullable lifts keep the value as it is.
            if ((e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.ConvertChecked) && !(Nullable.GetUnderlyingType(e.Type) ?? e.Type).IsAssignableFrom(stripped.Type))
                return Expression.Lambda<Func<object>>(Expression.Convert(e, typeof(object))).Compile()();
            e = stripped;
            if (e is ConstantExpression c) return c.Value;
            if (e is MemberExpression m && (m.Expression == null || m.Expression is ConstantExpression))
            {
                var target = (m.Expression as ConstantExpression)?.Value;
                if (m.Member is FieldInfo f) return f.GetValue(target);
                if (m.Member is PropertyInfo p) return p.GetValue(target, null);
            }
            return Expression.Lambda<Func<object>>(Expression.Convert(e, typeof(object))).Compile()();
        }

        string Path(Expression e)
        {
            e = Strip(e);
            if (e == parameter) return null;
            if (e is MemberExpression m && m.Expression != null)
            {
                var inner = Strip(m.Expression);
                if (Nullable.GetUnderlyingType(inner.Type) != null && m.Member.Name == "Value") return Path(inner);
                if (inner == parameter) return m.Member.Name;
                var prefix = Path(inner);
                return prefix + "." + m.Member.Name;
            }
            throw new NotSupportedException(e.ToString());
        }

        CriteriaOperator Translate(Expression e)
        {
            if (!UsesParameter(e)) return new OperandValue(Evaluate(e));
            e = Strip(e);
            switch (e)
            {
                case MemberExpression m:
                    if (m.Member.Name == "HasValue" && m.Expression != null && Nullable.GetUnderlyingType(m.Expression.Type) != null)
                        return new UnaryOperator(UnaryOperatorType.Not, new UnaryOperator(UnaryOperatorType.IsNull, Translate(m.Expression)));
                    if (m.Member.Name == "Length" && m.Expression?.Type == typeof(string))
                        return new FunctionOperator(FunctionOperatorType.Len, Translate(m.Expression));
                    return new OperandProperty(Path(m));
                case BinaryExpression b:
                    return TranslateBinary(b);
                case UnaryExpression u when u.NodeType == ExpressionType.Not:
                    return u.Type == typeof(bool) ? new UnaryOperator(UnaryOperatorType.Not, Translate(u.Operand)) : new UnaryOperator(UnaryOperatorType.BitwiseNot, Translate(u.Operand));
                case UnaryExpression u when u.NodeType == ExpressionType.Negate:
                    return new UnaryOperator(UnaryOperatorType.Minus, Translate(u.Operand));
                case MethodCallExpression call:
                    return TranslateCall(call);
            }
            throw new NotSupportedException(e.ToString());
        }

        CriteriaOperator TranslateBinary(BinaryExpression b)
        {
            switch (b.NodeType)
            {
                case ExpressionType.AndAlso: return GroupOperator.Combine(GroupOperatorType.And, Translate(b.Left), Translate(b.Right));
                case ExpressionType.OrElse: return GroupOperator.Combine(GroupOperatorType.Or, Translate(b.Left), Translate(b.Right));
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                    {
                        // A comparison with null (a constant or a value that is null, e.g. an empty int? field) is Is Null.
                        CriteriaOperator result, left = Translate(b.Left), right = Translate(b.Right);
                        if (right is OperandValue rv && rv.Value == null) result = new UnaryOperator(UnaryOperatorType.IsNull, left);
                        else if (left is OperandValue lv && lv.Value == null) result = new UnaryOperator(UnaryOperatorType.IsNull, right);
                        else result = new BinaryOperator(left, right, BinaryOperatorType.Equal);
                        if (b.NodeType == ExpressionType.Equal) return result;
                        return result is BinaryOperator eq ? new BinaryOperator(eq.LeftOperand, eq.RightOperand, BinaryOperatorType.NotEqual) : new UnaryOperator(UnaryOperatorType.Not, result);
                    }
                case ExpressionType.LessThan: return new BinaryOperator(Translate(b.Left), Translate(b.Right), BinaryOperatorType.Less);
                case ExpressionType.LessThanOrEqual: return new BinaryOperator(Translate(b.Left), Translate(b.Right), BinaryOperatorType.LessOrEqual);
                case ExpressionType.GreaterThan: return new BinaryOperator(Translate(b.Left), Translate(b.Right), BinaryOperatorType.Greater);
                case ExpressionType.GreaterThanOrEqual: return new BinaryOperator(Translate(b.Left), Translate(b.Right), BinaryOperatorType.GreaterOrEqual);
                case ExpressionType.And:
                    return b.Type == typeof(bool) ? GroupOperator.Combine(GroupOperatorType.And, Translate(b.Left), Translate(b.Right)) : new BinaryOperator(Translate(b.Left), Translate(b.Right), BinaryOperatorType.BitwiseAnd);
                case ExpressionType.Or:
                    return b.Type == typeof(bool) ? GroupOperator.Combine(GroupOperatorType.Or, Translate(b.Left), Translate(b.Right)) : new BinaryOperator(Translate(b.Left), Translate(b.Right), BinaryOperatorType.BitwiseOr);
                case ExpressionType.Add when (b.Type == typeof(DateTime) || b.Type == typeof(DateTime?)) && (b.Right.Type == typeof(TimeSpan) || b.Right.Type == typeof(TimeSpan?)):
                    return new FunctionOperator(FunctionOperatorType.AddTimeSpan, Translate(b.Left), Translate(b.Right));
                case ExpressionType.Add when b.Type != typeof(string): return new BinaryOperator(Translate(b.Left), Translate(b.Right), BinaryOperatorType.Plus);
                case ExpressionType.Subtract: return new BinaryOperator(Translate(b.Left), Translate(b.Right), BinaryOperatorType.Minus);
                case ExpressionType.Multiply: return new BinaryOperator(Translate(b.Left), Translate(b.Right), BinaryOperatorType.Multiply);
            }
            throw new NotSupportedException(b.ToString());
        }

        CriteriaOperator TranslateCall(MethodCallExpression call)
        {
            var name = call.Method.Name;
            if (call.Method.DeclaringType == typeof(Data.Linq.Helpers.CriteriaToQueryableExtender) && Strip(call.Arguments[1]) == parameter)
                return (CriteriaOperator)Evaluate(call.Arguments[0]);
            if (call.Method.DeclaringType == typeof(string))
            {
                if (call.Object != null && call.Arguments.Count == 1 && call.Arguments[0].Type == typeof(string))
                {
                    if (name == "StartsWith") return new FunctionOperator(FunctionOperatorType.StartsWith, Translate(call.Object), Translate(call.Arguments[0]));
                    if (name == "EndsWith") return new FunctionOperator(FunctionOperatorType.EndsWith, Translate(call.Object), Translate(call.Arguments[0]));
                    if (name == "Contains") return new FunctionOperator(FunctionOperatorType.Contains, Translate(call.Object), Translate(call.Arguments[0]));
                    if (name == "Equals") return new BinaryOperator(Translate(call.Object), Translate(call.Arguments[0]), BinaryOperatorType.Equal);
                }
                if (call.Object == null && name == "IsNullOrEmpty") return new FunctionOperator(FunctionOperatorType.IsNullOrEmpty, Translate(call.Arguments[0]));
                if (call.Object == null && name == "Equals" && call.Arguments.Count == 2) return new BinaryOperator(Translate(call.Arguments[0]), Translate(call.Arguments[1]), BinaryOperatorType.Equal);
            }
            if (name == "Contains")
            {
                Expression source = null, item = null;
                if (call.Object == null && call.Arguments.Count == 2 && call.Method.DeclaringType == typeof(Enumerable)) { source = call.Arguments[0]; item = call.Arguments[1]; }
                else if (call.Object != null && call.Arguments.Count == 1) { source = call.Object; item = call.Arguments[0]; }
                if (source != null && !UsesParameter(source) && UsesParameter(item))
                {
                    var values = Evaluate(source) as IEnumerable ?? new object[0];
                    var operands = values.Cast<object>().Select(v => (CriteriaOperator)new OperandValue(v)).ToList();
                    if (operands.Count == 0) return new BinaryOperator(new OperandValue(1), new OperandValue(0), BinaryOperatorType.Equal);
                    return new InOperator(Translate(item), operands);
                }
            }
            if (name == "Equals" && call.Object != null && call.Arguments.Count == 1)
                return new BinaryOperator(Translate(call.Object), Translate(call.Arguments[0]), BinaryOperatorType.Equal);
            throw new NotSupportedException(call.ToString());
        }
    }
}
