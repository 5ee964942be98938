// Stand-in for DevExpress XPO (not the vendor's code): the criteria operator tree of DevExpress.Data.Filtering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Data.Filtering
{
    public enum BinaryOperatorType { Equal, NotEqual, Greater, Less, LessOrEqual, GreaterOrEqual, Like, BitwiseAnd, BitwiseOr, BitwiseXor, Divide, Modulo, Multiply, Plus, Minus }
    public enum UnaryOperatorType { BitwiseNot, Plus, Minus, Not, IsNull }
    public enum GroupOperatorType { And, Or }
    public enum Aggregate { Exists, Count, Max, Min, Avg, Sum, Single }
    public enum FunctionCategory { DateTime, Logical, Math, Text, All }
    public enum FunctionOperatorType
    {
        None, Custom, CustomNonDeterministic, Iif, IsNull, IsNullOrEmpty, Trim, Len, Substring, Upper, Lower, Concat, Ascii, Char, ToStr,
        Replace, Reverse, Insert, CharIndex, Remove, Abs, Sqr, Cos, Sin, Atn, Exp, Log, Rnd, Tan, Power, Sign, Round, Ceiling, Floor,
        Max, Min, PadLeft, PadRight, StartsWith, EndsWith, Contains, ToInt, ToLong, ToFloat, ToDouble, ToDecimal,
        DateDiffTick, DateDiffSecond, DateDiffMilliSecond, DateDiffMinute, DateDiffHour, DateDiffDay, DateDiffMonth, DateDiffYear,
        GetDate, GetMilliSecond, GetSecond, GetMinute, GetHour, GetDay, GetMonth, GetYear, GetDayOfWeek, GetDayOfYear, GetTimeOfDay,
        Now, UtcNow, Today, AddTicks, AddMilliSeconds, AddSeconds, AddMinutes, AddHours, AddDays, AddMonths, AddYears, AddTimeSpan
    }

    /// <summary>Visits the operators that exist both in object queries and in SQL statements.</summary>
    public interface ICriteriaVisitor<T>
    {
        T Visit(BetweenOperator theOperator);
        T Visit(BinaryOperator theOperator);
        T Visit(UnaryOperator theOperator);
        T Visit(InOperator theOperator);
        T Visit(GroupOperator theOperator);
        T Visit(OperandValue theOperand);
        T Visit(FunctionOperator theOperator);
    }

    /// <summary>Adds the operators that only object-level criteria hold.</summary>
    public interface IClientCriteriaVisitor<T> : ICriteriaVisitor<T>
    {
        T Visit(OperandProperty theOperand);
        T Visit(AggregateOperand theOperand);
    }

    public interface ICustomFunctionOperator
    {
        string Name { get; }
        object Evaluate(params object[] operands);
        Type ResultType(params Type[] operands);
    }

    public interface ICustomFunctionOperatorBrowsable : ICustomFunctionOperator
    {
        int MinOperandCount { get; }
        int MaxOperandCount { get; }
        string Description { get; }
        FunctionCategory Category { get; }
        bool IsValidOperandCount(int count);
        bool IsValidOperandType(int operandIndex, int operandCount, Type type);
    }

    /// <summary>Every kind of operator is listed for XmlSerializer: remote data stores carry statements as XML.</summary>
    [Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(OperandProperty)), System.Xml.Serialization.XmlInclude(typeof(OperandValue)), System.Xml.Serialization.XmlInclude(typeof(ConstantValue))]
    [System.Xml.Serialization.XmlInclude(typeof(OperandParameter)), System.Xml.Serialization.XmlInclude(typeof(BinaryOperator)), System.Xml.Serialization.XmlInclude(typeof(UnaryOperator))]
    [System.Xml.Serialization.XmlInclude(typeof(NotOperator)), System.Xml.Serialization.XmlInclude(typeof(NullOperator)), System.Xml.Serialization.XmlInclude(typeof(GroupOperator))]
    [System.Xml.Serialization.XmlInclude(typeof(InOperator)), System.Xml.Serialization.XmlInclude(typeof(BetweenOperator)), System.Xml.Serialization.XmlInclude(typeof(FunctionOperator))]
    [System.Xml.Serialization.XmlInclude(typeof(AggregateOperand)), System.Xml.Serialization.XmlInclude(typeof(Xpo.DB.QueryOperand)), System.Xml.Serialization.XmlInclude(typeof(Xpo.DB.QuerySubQueryContainer))]
    [System.Xml.Serialization.XmlInclude(typeof(Xpo.DB.ParameterValue))]
    public abstract class CriteriaOperator
    {
        static readonly Dictionary<string, ICustomFunctionOperator> customFunctions = new Dictionary<string, ICustomFunctionOperator>(StringComparer.OrdinalIgnoreCase);

        public abstract T Accept<T>(ICriteriaVisitor<T> visitor);

        public static CriteriaOperator Parse(string criteria, params object[] parameters) => Helpers.CriteriaParser.Parse(criteria, parameters);

        public static CriteriaOperator TryParse(string criteria, params object[] parameters)
        {
            try { return Parse(criteria, parameters); }
            catch { return null; }
        }

        public static CriteriaOperator And(params CriteriaOperator[] operands) => GroupOperator.Combine(GroupOperatorType.And, operands);
        public static CriteriaOperator And(IEnumerable<CriteriaOperator> operands) => GroupOperator.Combine(GroupOperatorType.And, operands);
        public static CriteriaOperator Or(params CriteriaOperator[] operands) => GroupOperator.Combine(GroupOperatorType.Or, operands);
        public static CriteriaOperator Or(IEnumerable<CriteriaOperator> operands) => GroupOperator.Combine(GroupOperatorType.Or, operands);

        public static void RegisterCustomFunction(ICustomFunctionOperator function)
        {
            lock (customFunctions) customFunctions[function.Name] = function;
        }
        public static ICustomFunctionOperator GetCustomFunction(string name)
        {
            lock (customFunctions) return customFunctions.TryGetValue(name, out var f) ? f : null;
        }

        public static string ToString(CriteriaOperator criteria) => ReferenceEquals(criteria, null) ? string.Empty : criteria.ToString();
        public override string ToString() => Helpers.CriteriaFormatter.Format(this);

        public static CriteriaOperator operator &(CriteriaOperator left, CriteriaOperator right) => And(left, right);
        public static CriteriaOperator operator |(CriteriaOperator left, CriteriaOperator right) => Or(left, right);
        public static CriteriaOperator operator !(CriteriaOperator operand) => new UnaryOperator(UnaryOperatorType.Not, operand);

        internal static CriteriaOperator FromValue(object value) => value as CriteriaOperator ?? new OperandValue(value);

        public static implicit operator CriteriaOperator(bool value) => new OperandValue(value);
        public static implicit operator CriteriaOperator(byte value) => new OperandValue(value);
        public static implicit operator CriteriaOperator(short value) => new OperandValue(value);
        public static implicit operator CriteriaOperator(int value) => new OperandValue(value);
        public static implicit operator CriteriaOperator(long value) => new OperandValue(value);
        public static implicit operator CriteriaOperator(float value) => new OperandValue(value);
        public static implicit operator CriteriaOperator(double value) => new OperandValue(value);
        public static implicit operator CriteriaOperator(decimal value) => new OperandValue(value);
        public static implicit operator CriteriaOperator(DateTime value) => new OperandValue(value);
        public static implicit operator CriteriaOperator(Guid value) => new OperandValue(value);
        public static implicit operator CriteriaOperator(TimeSpan value) => new OperandValue(value);
    }

    public class CriteriaOperatorCollection : List<CriteriaOperator>
    {
        public CriteriaOperatorCollection() { }
        public CriteriaOperatorCollection(int capacity) : base(capacity) { }
        public CriteriaOperatorCollection(IEnumerable<CriteriaOperator> items) : base(items) { }
        /// <summary>Equal when they hold equal operators in the same order (as the vendor's).</summary>
        public override bool Equals(object obj) => obj is CriteriaOperatorCollection other && this.SequenceEqual(other);
        public override int GetHashCode() => Count;
    }

    [Serializable]
    public class OperandProperty : CriteriaOperator
    {
        public string PropertyName { get; set; }
        public OperandProperty() { }
        public OperandProperty(string propertyName) { PropertyName = propertyName; }
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => ((IClientCriteriaVisitor<T>)visitor).Visit(this);

        /// <summary>Comparing a property builds a BinaryOperator, e.g. Fields.EquipId == 5.</summary>
        public static BinaryOperator operator ==(OperandProperty left, CriteriaOperator right) => new BinaryOperator(left, right, BinaryOperatorType.Equal);
        public static BinaryOperator operator !=(OperandProperty left, CriteriaOperator right) => new BinaryOperator(left, right, BinaryOperatorType.NotEqual);
        public static BinaryOperator operator >(OperandProperty left, CriteriaOperator right) => new BinaryOperator(left, right, BinaryOperatorType.Greater);
        public static BinaryOperator operator <(OperandProperty left, CriteriaOperator right) => new BinaryOperator(left, right, BinaryOperatorType.Less);
        public static BinaryOperator operator >=(OperandProperty left, CriteriaOperator right) => new BinaryOperator(left, right, BinaryOperatorType.GreaterOrEqual);
        public static BinaryOperator operator <=(OperandProperty left, CriteriaOperator right) => new BinaryOperator(left, right, BinaryOperatorType.LessOrEqual);
        public override bool Equals(object obj) => obj is OperandProperty p && p.PropertyName == PropertyName;
        public override int GetHashCode() => PropertyName?.GetHashCode() ?? 0;
    }

    /// <summary>
    /// Neither this class nor its subclasses override Equals, so two operands holding the same
    /// value compare by reference here. In the library, operand values compare by their values.
    /// </summary>
    [Serializable]
    public class OperandValue : CriteriaOperator
    {
        [System.Xml.Serialization.XmlIgnore]
        public virtual object Value { get; set; }
        /// <summary>Value as XML carries it: an enum goes as its number (as the SQL generators write it).</summary>
        [System.Xml.Serialization.XmlElement("Value")]
        public object XmlValue
        {
            get => Value is Enum e ? Convert.ChangeType(e, Enum.GetUnderlyingType(e.GetType())) : Value;
            set => Value = value;
        }
        public OperandValue() { }
        public OperandValue(object value) { Value = value; }
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => visitor.Visit(this);
    }

    [Serializable]
    public class ConstantValue : OperandValue
    {
        public ConstantValue() { }
        public ConstantValue(object value) : base(value) { }
    }

    [Serializable]
    public class OperandParameter : OperandValue
    {
        public string ParameterName { get; set; }
        public OperandParameter() { }
        public OperandParameter(string parameterName) { ParameterName = parameterName; }
        public OperandParameter(string parameterName, object value) : base(value) { ParameterName = parameterName; }
    }

    /// <summary>
    /// Equality is by reference here, so two BinaryOperator objects with equal operands and the
    /// same type are not equal. The library compares their settings instead. The same holds for the
    /// unary, group, in, between, function and aggregate operators below.
    /// </summary>
    [Serializable]
    public class BinaryOperator : CriteriaOperator
    {
        public CriteriaOperator LeftOperand { get; set; }
        public CriteriaOperator RightOperand { get; set; }
        public BinaryOperatorType OperatorType { get; set; }
        public BinaryOperator() { }
        public BinaryOperator(CriteriaOperator leftOperand, CriteriaOperator rightOperand, BinaryOperatorType type)
        {
            LeftOperand = leftOperand; RightOperand = rightOperand; OperatorType = type;
        }
        public BinaryOperator(string propertyName, object value, BinaryOperatorType type) : this(new OperandProperty(propertyName), FromValue(value), type) { }
        public BinaryOperator(string propertyName, object value) : this(propertyName, value, BinaryOperatorType.Equal) { }
        public BinaryOperator(CriteriaOperator leftOperand, CriteriaOperator rightOperand) : this(leftOperand, rightOperand, BinaryOperatorType.Equal) { }
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => visitor.Visit(this);
    }

    [Serializable]
    public class UnaryOperator : CriteriaOperator
    {
        public CriteriaOperator Operand { get; set; }
        public UnaryOperatorType OperatorType { get; set; }
        public UnaryOperator() { }
        public UnaryOperator(UnaryOperatorType operatorType, CriteriaOperator operand) { OperatorType = operatorType; Operand = operand; }
        public UnaryOperator(UnaryOperatorType operatorType, string propertyName) : this(operatorType, new OperandProperty(propertyName)) { }
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => visitor.Visit(this);
    }

    [Serializable]
    public class NotOperator : UnaryOperator
    {
        public NotOperator() : base(UnaryOperatorType.Not, (CriteriaOperator)null) { }
        public NotOperator(CriteriaOperator operand) : base(UnaryOperatorType.Not, operand) { }
    }

    [Serializable]
    public class NullOperator : UnaryOperator
    {
        public NullOperator() : base(UnaryOperatorType.IsNull, (CriteriaOperator)null) { }
        public NullOperator(CriteriaOperator operand) : base(UnaryOperatorType.IsNull, operand) { }
        public NullOperator(string propertyName) : base(UnaryOperatorType.IsNull, propertyName) { }
    }

    [Serializable]
    public class GroupOperator : CriteriaOperator
    {
        public GroupOperatorType OperatorType { get; set; }
        public CriteriaOperatorCollection Operands { get; } = new CriteriaOperatorCollection();
        public GroupOperator() { }
        public GroupOperator(params CriteriaOperator[] operands) : this(GroupOperatorType.And, operands) { }
        public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands) : this(type, (IEnumerable<CriteriaOperator>)operands) { }
        public GroupOperator(GroupOperatorType type, IEnumerable<CriteriaOperator> operands)
        {
            OperatorType = type;
            if (operands != null) Operands.AddRange(operands.Where(o => !ReferenceEquals(o, null)));
        }
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => visitor.Visit(this);

        /// <summary>Joins the non-null operands; one operand comes back as it is, none gives null.</summary>
        public static CriteriaOperator Combine(GroupOperatorType type, IEnumerable<CriteriaOperator> operands)
        {
            var list = new List<CriteriaOperator>();
            if (operands != null)
                foreach (var op in operands)
                {
                    if (ReferenceEquals(op, null)) continue;
                    if (op is GroupOperator g && g.OperatorType == type) list.AddRange(g.Operands);
                    else list.Add(op);
                }
            if (list.Count == 0) return null;
            if (list.Count == 1) return list[0];
            return new GroupOperator(type, list);
        }
        public static CriteriaOperator Combine(GroupOperatorType type, params CriteriaOperator[] operands) => Combine(type, (IEnumerable<CriteriaOperator>)operands);
        public static CriteriaOperator Combine(GroupOperatorType type, CriteriaOperator left, CriteriaOperator right) => Combine(type, new[] { left, right });
    }

    [Serializable]
    public class InOperator : CriteriaOperator
    {
        public CriteriaOperator LeftOperand { get; set; }
        public CriteriaOperatorCollection Operands { get; } = new CriteriaOperatorCollection();
        public InOperator() { }
        public InOperator(CriteriaOperator leftOperand, IEnumerable<CriteriaOperator> operands)
        {
            LeftOperand = leftOperand;
            if (operands != null) Operands.AddRange(operands);
        }
        public InOperator(CriteriaOperator leftOperand, params CriteriaOperator[] operands) : this(leftOperand, (IEnumerable<CriteriaOperator>)operands) { }
        public InOperator(string propertyName, IEnumerable values)
            : this(new OperandProperty(propertyName), values == null ? null : values.Cast<object>().Select(FromValue)) { }
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => visitor.Visit(this);
        /// <summary>
        /// The copy gets its own operand list but shares the left operand and every operand object
        /// with this one, so a change to one of them shows in both. The library's Clone copies
        /// those operators as well.
        /// </summary>
        public InOperator Clone() => new InOperator(LeftOperand, Operands);
    }

    [Serializable]
    public class BetweenOperator : CriteriaOperator
    {
        public CriteriaOperator TestExpression { get; set; }
        public CriteriaOperator BeginExpression { get; set; }
        public CriteriaOperator EndExpression { get; set; }
        public BetweenOperator() { }
        public BetweenOperator(CriteriaOperator testExpression, CriteriaOperator beginExpression, CriteriaOperator endExpression)
        {
            TestExpression = testExpression; BeginExpression = beginExpression; EndExpression = endExpression;
        }
        public BetweenOperator(string testProperty, object begin, object end) : this(new OperandProperty(testProperty), FromValue(begin), FromValue(end)) { }
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => visitor.Visit(this);
    }

    [Serializable]
    public class FunctionOperator : CriteriaOperator
    {
        public FunctionOperatorType OperatorType { get; set; }
        public CriteriaOperatorCollection Operands { get; } = new CriteriaOperatorCollection();
        public FunctionOperator() { }
        public FunctionOperator(FunctionOperatorType type, IEnumerable<CriteriaOperator> operands)
        {
            OperatorType = type;
            if (operands != null) Operands.AddRange(operands);
        }
        public FunctionOperator(FunctionOperatorType type, params CriteriaOperator[] operands) : this(type, (IEnumerable<CriteriaOperator>)operands) { }
        /// <summary>A custom function keeps its name as the first operand.</summary>
        public FunctionOperator(string customFunctionName, params CriteriaOperator[] operands)
            : this(FunctionOperatorType.Custom, new CriteriaOperator[] { new ConstantValue(customFunctionName) }.Concat(operands ?? new CriteriaOperator[0])) { }
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => visitor.Visit(this);
    }

    /// <summary>
    /// An aggregate over a collection property, or over the rows of the query itself when the
    /// collection property is null (top level).
    /// </summary>
    [Serializable]
    public class AggregateOperand : CriteriaOperator
    {
        public OperandProperty CollectionProperty { get; set; }
        public CriteriaOperator AggregatedExpression { get; set; }
        public Aggregate AggregateType { get; set; }
        public CriteriaOperator Condition { get; set; }
        public bool IsTopLevel => ReferenceEquals(CollectionProperty, null);
        public AggregateOperand() { }
        public AggregateOperand(OperandProperty collectionProperty, CriteriaOperator aggregatedExpression, Aggregate aggregateType, CriteriaOperator condition)
        {
            CollectionProperty = collectionProperty; AggregatedExpression = aggregatedExpression; AggregateType = aggregateType; Condition = condition;
        }
        public AggregateOperand(OperandProperty collectionProperty, CriteriaOperator aggregatedExpression, Aggregate aggregateType)
            : this(collectionProperty, aggregatedExpression, aggregateType, null) { }
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => ((IClientCriteriaVisitor<T>)visitor).Visit(this);
    }
}
