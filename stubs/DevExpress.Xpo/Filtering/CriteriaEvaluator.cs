// Stand-in for DevExpress XPO (not the vendor's code): evaluates criteria against objects in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Exceptions;

namespace DevExpress.Data.Filtering.Helpers
{
    /// <summary>Evaluates an expression or condition against one object at a time.</summary>
    public class ExpressionEvaluator
    {
        readonly CriteriaOperator criteria;
        readonly PropertyDescriptorCollection properties;

        public ExpressionEvaluator(PropertyDescriptorCollection properties, CriteriaOperator criteria)
        {
            this.properties = properties;
            this.criteria = criteria;
        }
        public ExpressionEvaluator(PropertyDescriptorCollection properties, string criteria) : this(properties, CriteriaOperator.Parse(criteria)) { }

        public object Evaluate(object theObject) => new CriteriaEvaluator(properties).Evaluate(criteria, theObject);
        public bool Fit(object theObject) => ReferenceEquals(criteria, null) || CriteriaEvaluator.IsTrue(Evaluate(theObject));
        public object[] Filter(IEnumerable objects) => objects.Cast<object>().Where(Fit).ToArray();
    }

    /// <summary>
    /// The in-memory semantics: persistent objects are read through their class info, other
    /// objects through property descriptors; a missing step in a property path gives null; a
    /// comparison with null is false except for equality of two nulls.
    /// </summary>
    internal sealed class CriteriaEvaluator : IClientCriteriaVisitor<object>
    {
        readonly PropertyDescriptorCollection properties;
        object current;
        IList currentGroup;

        public CriteriaEvaluator(PropertyDescriptorCollection properties = null) { this.properties = properties; }

        public object Evaluate(CriteriaOperator op, object obj)
        {
            if (ReferenceEquals(op, null)) return null;
            var saved = current; current = obj;
            try { return op.Accept(this); }
            finally { current = saved; }
        }

        /// <summary>Top-level aggregates run over the group; other parts read the group's first object.</summary>
        public object EvaluateOnGroup(CriteriaOperator op, IList group)
        {
            var saved = currentGroup; currentGroup = group;
            try { return Evaluate(op, group.Count > 0 ? group[0] : null); }
            finally { currentGroup = saved; }
        }

        public bool Fit(CriteriaOperator op, object obj) => ReferenceEquals(op, null) || IsTrue(Evaluate(op, obj));

        public static bool IsTrue(object value) => value is bool b && b;

        object Eval(CriteriaOperator op) => ReferenceEquals(op, null) ? null : op.Accept(this);

        public object Visit(OperandProperty theOperand) => ReadPath(current, theOperand.PropertyName);

        object ReadPath(object obj, string path)
        {
            if (path == "This" || path == "this") return obj;
            // A leading ^. is dropped and the rest of the path is read from the current object, so
            // inside an aggregate condition it reads the collection element. In the library, ^.
            // reaches the object one level up.
            if (path.StartsWith("^.")) path = path.Substring(2);
            foreach (var part in path.Split('.'))
            {
                if (obj == null) return null;
                obj = ReadProperty(obj, part);
            }
            return obj;
        }

        object ReadProperty(object obj, string name)
        {
            if (obj is PersistentBase pb)
            {
                var member = pb.ClassInfo.FindMember(name);
                if (member != null) return member.GetValue(obj);
            }
            var pd = (properties != null && obj == current ? properties.Find(name, false) : null) ?? TypeDescriptor.GetProperties(obj).Find(name, false);
            if (pd != null) return pd.GetValue(obj);
            var field = obj.GetType().GetField(name);
            if (field != null) return field.GetValue(obj);
            throw new InvalidPropertyPathException("Property '" + name + "' not found in " + obj.GetType().Name);
        }

        public object Visit(OperandValue theOperand) => theOperand.Value;

        public object Visit(AggregateOperand theOperand)
        {
            IEnumerable<object> items;
            if (theOperand.IsTopLevel)
                items = currentGroup != null ? currentGroup.Cast<object>() : Enumerable.Empty<object>();
            else
                items = (Visit(theOperand.CollectionProperty) as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();
            var list = items.Where(it => Fit(theOperand.Condition, it)).ToList();
            switch (theOperand.AggregateType)
            {
                case Aggregate.Exists: return list.Count > 0;
                case Aggregate.Count: return list.Count;
                case Aggregate.Single: return list.Count == 1 ? (ReferenceEquals(theOperand.AggregatedExpression, null) ? list[0] : Evaluate(theOperand.AggregatedExpression, list[0])) : null;
            }
            var values = list.Select(it => Evaluate(theOperand.AggregatedExpression, it)).Where(v => v != null).ToList();
            if (values.Count == 0) return null;
            switch (theOperand.AggregateType)
            {
                case Aggregate.Max: return values.Aggregate((a, b) => Compare(a, b) >= 0 ? a : b);
                case Aggregate.Min: return values.Aggregate((a, b) => Compare(a, b) <= 0 ? a : b);
                case Aggregate.Sum: return values.Aggregate((a, b) => Arithmetic(a, b, BinaryOperatorType.Plus));
                default: return Arithmetic(values.Aggregate((a, b) => Arithmetic(a, b, BinaryOperatorType.Plus)), values.Count, BinaryOperatorType.Divide);
            }
        }

        public object Visit(GroupOperator theOperator)
        {
            if (theOperator.OperatorType == GroupOperatorType.And)
                return theOperator.Operands.All(o => IsTrue(Eval(o)));
            return theOperator.Operands.Any(o => IsTrue(Eval(o)));
        }

        public object Visit(InOperator theOperator)
        {
            var left = Eval(theOperator.LeftOperand);
            return theOperator.Operands.Any(o => AreEqual(left, Eval(o)));
        }

        public object Visit(BetweenOperator theOperator)
        {
            var v = Eval(theOperator.TestExpression);
            var b = Eval(theOperator.BeginExpression);
            var e = Eval(theOperator.EndExpression);
            if (v == null || b == null || e == null) return false;
            return Compare(v, b) >= 0 && Compare(v, e) <= 0;
        }

        public object Visit(UnaryOperator theOperator)
        {
            var v = Eval(theOperator.Operand);
            switch (theOperator.OperatorType)
            {
                case UnaryOperatorType.IsNull: return v == null || v is DBNull;
                case UnaryOperatorType.Not: return v == null ? (object)null : !IsTrue(v);
                case UnaryOperatorType.Minus: return v == null ? null : Arithmetic(0, v, BinaryOperatorType.Minus);
                case UnaryOperatorType.BitwiseNot: return v == null ? null : (object)~Convert.ToInt64(Simplify(v));
                default: return v;
            }
        }

        public object Visit(BinaryOperator theOperator)
        {
            var l = Eval(theOperator.LeftOperand);
            var r = Eval(theOperator.RightOperand);
            switch (theOperator.OperatorType)
            {
                case BinaryOperatorType.Equal: return AreEqual(l, r);
                case BinaryOperatorType.NotEqual: return l == null || r == null ? l != r : !AreEqual(l, r);
                case BinaryOperatorType.Greater: return l != null && r != null && Compare(l, r) > 0;
                case BinaryOperatorType.Less: return l != null && r != null && Compare(l, r) < 0;
                case BinaryOperatorType.GreaterOrEqual: return l != null && r != null && Compare(l, r) >= 0;
                case BinaryOperatorType.LessOrEqual: return l != null && r != null && Compare(l, r) <= 0;
                case BinaryOperatorType.Like: return Like(l, r);
                default: return l == null || r == null ? null : Arithmetic(l, r, theOperator.OperatorType);
            }
        }

        public object Visit(FunctionOperator theOperator)
        {
            if (theOperator.OperatorType == FunctionOperatorType.Iif)
            {
                var ops = theOperator.Operands;
                for (int i = 0; i + 1 < ops.Count; i += 2)
                    if (IsTrue(Eval(ops[i]))) return Eval(ops[i + 1]);
                return ops.Count % 2 == 1 ? Eval(ops[ops.Count - 1]) : null;
            }
            var a = theOperator.Operands.Select(Eval).ToArray();
            object A(int i) => i < a.Length ? a[i] : null;
            string S(int i) => A(i) == null ? null : Convert.ToString(A(i), CultureInfo.InvariantCulture);
            DateTime D(int i) => Convert.ToDateTime(A(i), CultureInfo.InvariantCulture);
            double N(int i) => Convert.ToDouble(Simplify(A(i)), CultureInfo.InvariantCulture);
            switch (theOperator.OperatorType)
            {
                case FunctionOperatorType.Custom:
                case FunctionOperatorType.CustomNonDeterministic:
                    {
                        var name = S(0);
                        if (string.Equals(name, "Like", StringComparison.OrdinalIgnoreCase)) return Like(A(1), A(2));
                        var f = CriteriaOperator.GetCustomFunction(name) ?? throw new InvalidOperationException("Unknown function " + name);
                        return f.Evaluate(a.Skip(1).ToArray());
                    }
                // With one operand this returns that operand's value, or null. The library's
                // one-operand IsNull returns a boolean telling whether the value is null. With two
                // operands both give the first value unless it is null, and then the second.
                case FunctionOperatorType.IsNull: return A(0) ?? A(1);
                case FunctionOperatorType.IsNullOrEmpty: return string.IsNullOrEmpty(S(0));
                case FunctionOperatorType.Trim: return S(0)?.Trim();
                case FunctionOperatorType.Len: return S(0)?.Length;
                case FunctionOperatorType.Upper: return S(0)?.ToUpperInvariant();
                case FunctionOperatorType.Lower: return S(0)?.ToLowerInvariant();
                case FunctionOperatorType.Concat: return string.Concat(a.Select(v => v == null ? "" : Convert.ToString(v, CultureInfo.InvariantCulture)));
                case FunctionOperatorType.ToStr: return S(0);
                case FunctionOperatorType.Substring:
                    if (S(0) == null) return null;
                    return a.Length > 2 ? S(0).Substring(Convert.ToInt32(A(1)), Math.Min(Convert.ToInt32(A(2)), S(0).Length - Convert.ToInt32(A(1)))) : S(0).Substring(Convert.ToInt32(A(1)));
                case FunctionOperatorType.Replace: return S(0)?.Replace(S(1), S(2));
                // Only the first two operands are read. The extra start-position and length
                // operands of the library's three- and four-operand forms are ignored here.
                case FunctionOperatorType.CharIndex: return S(1)?.IndexOf(S(0) ?? "", StringComparison.Ordinal);
                case FunctionOperatorType.StartsWith: return S(0) != null && S(1) != null && S(0).StartsWith(S(1), StringComparison.Ordinal);
                case FunctionOperatorType.EndsWith: return S(0) != null && S(1) != null && S(0).EndsWith(S(1), StringComparison.Ordinal);
                case FunctionOperatorType.Contains: return S(0) != null && S(1) != null && S(0).IndexOf(S(1), StringComparison.Ordinal) >= 0;
                // A third operand naming the pad character is ignored in both PadLeft and
                // PadRight, so they always pad with spaces, while the library pads with that
                // character.
                case FunctionOperatorType.PadLeft: return S(0)?.PadLeft(Convert.ToInt32(A(1)));
                case FunctionOperatorType.PadRight: return S(0)?.PadRight(Convert.ToInt32(A(1)));
                case FunctionOperatorType.Abs: return A(0) == null ? null : Arithmetic(A(0), Compare(A(0), 0) < 0 ? -1 : 1, BinaryOperatorType.Multiply);
                case FunctionOperatorType.Round: return A(0) == null ? null : (object)Math.Round(N(0), a.Length > 1 ? Convert.ToInt32(A(1)) : 0);
                case FunctionOperatorType.Floor: return A(0) == null ? null : (object)Math.Floor(N(0));
                case FunctionOperatorType.Ceiling: return A(0) == null ? null : (object)Math.Ceiling(N(0));
                case FunctionOperatorType.Sqr: return A(0) == null ? null : (object)Math.Sqrt(N(0));
                case FunctionOperatorType.Power: return A(0) == null ? null : (object)Math.Pow(N(0), N(1));
                case FunctionOperatorType.Max: return A(0) == null ? A(1) : A(1) == null ? A(0) : Compare(A(0), A(1)) >= 0 ? A(0) : A(1);
                case FunctionOperatorType.Min: return A(0) == null ? A(1) : A(1) == null ? A(0) : Compare(A(0), A(1)) <= 0 ? A(0) : A(1);
                case FunctionOperatorType.ToInt: return A(0) == null ? null : (object)Convert.ToInt32(Simplify(A(0)));
                case FunctionOperatorType.ToLong: return A(0) == null ? null : (object)Convert.ToInt64(Simplify(A(0)));
                case FunctionOperatorType.ToDouble: return A(0) == null ? null : (object)N(0);
                case FunctionOperatorType.ToFloat: return A(0) == null ? null : (object)(float)N(0);
                case FunctionOperatorType.ToDecimal: return A(0) == null ? null : (object)Convert.ToDecimal(Simplify(A(0)));
                case FunctionOperatorType.Now: return DateTime.Now;
                case FunctionOperatorType.UtcNow: return DateTime.UtcNow;
                case FunctionOperatorType.Today: return DateTime.Today;
                case FunctionOperatorType.GetDate: return A(0) == null ? null : (object)D(0).Date;
                case FunctionOperatorType.GetYear: return A(0) == null ? null : (object)D(0).Year;
                case FunctionOperatorType.GetMonth: return A(0) == null ? null : (object)D(0).Month;
                case FunctionOperatorType.GetDay: return A(0) == null ? null : (object)D(0).Day;
                case FunctionOperatorType.GetHour: return A(0) == null ? null : (object)D(0).Hour;
                case FunctionOperatorType.GetMinute: return A(0) == null ? null : (object)D(0).Minute;
                case FunctionOperatorType.GetSecond: return A(0) == null ? null : (object)D(0).Second;
                case FunctionOperatorType.GetMilliSecond: return A(0) == null ? null : (object)D(0).Millisecond;
                case FunctionOperatorType.GetDayOfWeek: return A(0) == null ? null : (object)(int)D(0).DayOfWeek;
                case FunctionOperatorType.GetDayOfYear: return A(0) == null ? null : (object)D(0).DayOfYear;
                case FunctionOperatorType.GetTimeOfDay: return A(0) == null ? null : (object)D(0).TimeOfDay.Ticks;
                case FunctionOperatorType.AddTicks: return A(0) == null ? null : (object)D(0).AddTicks(Convert.ToInt64(A(1)));
                case FunctionOperatorType.AddMilliSeconds: return A(0) == null ? null : (object)D(0).AddMilliseconds(N(1));
                case FunctionOperatorType.AddSeconds: return A(0) == null ? null : (object)D(0).AddSeconds(N(1));
                case FunctionOperatorType.AddMinutes: return A(0) == null ? null : (object)D(0).AddMinutes(N(1));
                case FunctionOperatorType.AddHours: return A(0) == null ? null : (object)D(0).AddHours(N(1));
                case FunctionOperatorType.AddDays: return A(0) == null ? null : (object)D(0).AddDays(N(1));
                case FunctionOperatorType.AddMonths: return A(0) == null ? null : (object)D(0).AddMonths(Convert.ToInt32(A(1)));
                case FunctionOperatorType.AddYears: return A(0) == null ? null : (object)D(0).AddYears(Convert.ToInt32(A(1)));
                case FunctionOperatorType.AddTimeSpan: return A(0) == null ? null : (object)D(0).Add((TimeSpan)A(1));
                case FunctionOperatorType.DateDiffTick: return A(0) == null || A(1) == null ? null : (object)(D(1) - D(0)).Ticks;
                case FunctionOperatorType.DateDiffMilliSecond: return A(0) == null || A(1) == null ? null : (object)(int)(Trunc(D(1), TimeSpan.TicksPerMillisecond) - Trunc(D(0), TimeSpan.TicksPerMillisecond)).TotalMilliseconds;
                case FunctionOperatorType.DateDiffSecond: return A(0) == null || A(1) == null ? null : (object)(int)(Trunc(D(1), TimeSpan.TicksPerSecond) - Trunc(D(0), TimeSpan.TicksPerSecond)).TotalSeconds;
                case FunctionOperatorType.DateDiffMinute: return A(0) == null || A(1) == null ? null : (object)(int)(Trunc(D(1), TimeSpan.TicksPerMinute) - Trunc(D(0), TimeSpan.TicksPerMinute)).TotalMinutes;
                case FunctionOperatorType.DateDiffHour: return A(0) == null || A(1) == null ? null : (object)(int)(Trunc(D(1), TimeSpan.TicksPerHour) - Trunc(D(0), TimeSpan.TicksPerHour)).TotalHours;
                case FunctionOperatorType.DateDiffDay: return A(0) == null || A(1) == null ? null : (object)(int)(D(1).Date - D(0).Date).TotalDays;
                case FunctionOperatorType.DateDiffMonth: return A(0) == null || A(1) == null ? null : (object)((D(1).Year - D(0).Year) * 12 + D(1).Month - D(0).Month);
                case FunctionOperatorType.DateDiffYear: return A(0) == null || A(1) == null ? null : (object)(D(1).Year - D(0).Year);
            }
            // Functions the switch lacks throw here, among them Sin, Cos, Tan, Log, Exp, Sign,
            // Rnd, Reverse, Insert, Remove, Ascii and Char. The library's evaluator computes them
            // in memory.
            throw new NotSupportedException("Function " + theOperator.OperatorType + " is not supported in memory");
        }

        static TimeSpan Trunc(DateTime d, long unit) => new TimeSpan(d.Ticks - d.Ticks % unit);

        static bool Like(object value, object pattern)
        {
            if (value == null || pattern == null) return false;
            var regex = "^" + Regex.Escape(pattern.ToString()).Replace("%", ".*").Replace("_", ".") + "$";
            return Regex.IsMatch(value.ToString(), regex, RegexOptions.Singleline);
        }

        /// <summary>Persistent objects compare by key, enums as their numbers.</summary>
        internal static object Simplify(object value)
        {
            if (value is Enum e) return Convert.ChangeType(e, Enum.GetUnderlyingType(e.GetType()), CultureInfo.InvariantCulture);
            if (value is DBNull) return null;
            return value;
        }

        static bool IsNumeric(object v) => v is byte || v is sbyte || v is short || v is ushort || v is int || v is uint || v is long || v is ulong || v is float || v is double || v is decimal;

        public static bool AreEqual(object l, object r)
        {
            l = Simplify(l); r = Simplify(r);
            if (l == null || r == null) return l == null && r == null;
            if (ReferenceEquals(l, r)) return true;
            if (l is PersistentBase pl && !(r is PersistentBase)) l = pl.ClassInfo.GetId(pl);
            if (r is PersistentBase pr && !(l is PersistentBase)) r = pr.ClassInfo.GetId(pr);
            if (l is PersistentBase || r is PersistentBase) return false;
            if (IsNumeric(l) && IsNumeric(r)) return Compare(l, r) == 0;
            if (l is char lc && r is string rs) return rs.Length == 1 && rs[0] == lc;
            if (r is char rc && l is string ls) return ls.Length == 1 && ls[0] == rc;
            return l.Equals(r);
        }

        public static int Compare(object l, object r)
        {
            l = Simplify(l); r = Simplify(r);
            if (l == null) return r == null ? 0 : -1;
            if (r == null) return 1;
            if (IsNumeric(l) && IsNumeric(r))
            {
                if (l is double || l is float || r is double || r is float)
                    return Convert.ToDouble(l, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(r, CultureInfo.InvariantCulture));
                return Convert.ToDecimal(l, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(r, CultureInfo.InvariantCulture));
            }
            if (l is string ls && r is string rs) return string.CompareOrdinal(ls, rs);
            if (l.GetType() != r.GetType() && l is IConvertible && r is IConvertible)
                r = Convert.ChangeType(r, l.GetType(), CultureInfo.InvariantCulture);
            return ((IComparable)l).CompareTo(r);
        }

        static object Arithmetic(object l, object r, BinaryOperatorType type)
        {
            l = Simplify(l); r = Simplify(r);
            if (type == BinaryOperatorType.Plus && (l is string || r is string)) return Convert.ToString(l, CultureInfo.InvariantCulture) + Convert.ToString(r, CultureInfo.InvariantCulture);
            if (l is DateTime ld && r is DateTime rd && type == BinaryOperatorType.Minus) return ld - rd;
            if (l is DateTime dt && r is TimeSpan ts) return type == BinaryOperatorType.Plus ? dt + ts : dt - ts;
            if (type == BinaryOperatorType.BitwiseAnd || type == BinaryOperatorType.BitwiseOr || type == BinaryOperatorType.BitwiseXor)
            {
                long a = Convert.ToInt64(l, CultureInfo.InvariantCulture), b = Convert.ToInt64(r, CultureInfo.InvariantCulture);
                long res = type == BinaryOperatorType.BitwiseAnd ? a & b : type == BinaryOperatorType.BitwiseOr ? a | b : a ^ b;
                return l is long || r is long ? res : (object)(int)res;
            }
            if (l is double || l is float || r is double || r is float)
            {
                double a = Convert.ToDouble(l, CultureInfo.InvariantCulture), b = Convert.ToDouble(r, CultureInfo.InvariantCulture);
                switch (type)
                {
                    case BinaryOperatorType.Plus: return a + b;
                    case BinaryOperatorType.Minus: return a - b;
                    case BinaryOperatorType.Multiply: return a * b;
                    case BinaryOperatorType.Divide: return a / b;
                    default: return a % b;
                }
            }
            if (l is decimal || r is decimal || type == BinaryOperatorType.Divide)
            {
                decimal a = Convert.ToDecimal(l, CultureInfo.InvariantCulture), b = Convert.ToDecimal(r, CultureInfo.InvariantCulture);
                switch (type)
                {
                    case BinaryOperatorType.Plus: return a + b;
                    case BinaryOperatorType.Minus: return a - b;
                    case BinaryOperatorType.Multiply: return a * b;
                    case BinaryOperatorType.Divide: return l is decimal || r is decimal ? a / b : (object)(double)(a / b);
                    default: return a % b;
                }
            }
            {
                long a = Convert.ToInt64(l, CultureInfo.InvariantCulture), b = Convert.ToInt64(r, CultureInfo.InvariantCulture);
                long res;
                switch (type)
                {
                    case BinaryOperatorType.Plus: res = a + b; break;
                    case BinaryOperatorType.Minus: res = a - b; break;
                    case BinaryOperatorType.Multiply: res = a * b; break;
                    default: res = a % b; break;
                }
                return l is long || r is long || l is ulong || r is ulong ? res : (object)(int)res;
            }
        }
    }
}
