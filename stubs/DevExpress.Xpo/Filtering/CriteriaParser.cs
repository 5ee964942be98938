// Stand-in for DevExpress XPO (not the vendor's code): parses criteria text into operators and writes operators back as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DevExpress.Data.Filtering.Helpers
{
    /// <summary>
    /// Recursive-descent parser of the criteria language: [Prop] = ?, And/Or/Not, Is Null, In (...),
    /// Between(a, b), Like, arithmetic and bitwise operators, functions and aggregates such as
    /// Count() or [Items][cond].Count().
    /// </summary>
    public sealed class CriteriaParser
    {
        enum K { End, Ident, Prop, Num, Str, Date, Guid, Param, Op }
        struct Tok { public K Kind; public string Text; public object Value; }

        readonly List<Tok> toks = new List<Tok>();
        readonly object[] parameters;
        int pos, paramIndex;

        CriteriaParser(string text, object[] parameters)
        {
            this.parameters = parameters ?? new object[0];
            Tokenize(text ?? string.Empty);
        }

        public static CriteriaOperator Parse(string text, params object[] parameters)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            var p = new CriteriaParser(text, parameters);
            var result = p.ParseOr();
            if (p.Cur.Kind != K.End) throw new CriteriaParserException("Unexpected '" + p.Cur.Text + "' in criteria: " + text);
            return result;
        }

        void Tokenize(string s)
        {
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '[')
                {
                    // The first ']' ends the name, so a nested condition such as [Items][[Price] >
                    // 5].Count() does not parse in this stub and ends in a
                    // CriteriaParserException. DevExpress XPO accepts that nested-bracket form.
                    int j = s.IndexOf(']', i + 1);
                    if (j < 0) throw new CriteriaParserException("Missing ']' in " + s);
                    Add(K.Prop, s.Substring(i + 1, j - i - 1)); i = j + 1; continue;
                }
                if (c == '\'')
                {
                    var sb = new StringBuilder(); i++;
                    while (true)
                    {
                        if (i >= s.Length) throw new CriteriaParserException("Missing quote in " + s);
                        if (s[i] == '\'') { if (i + 1 < s.Length && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                        sb.Append(s[i++]);
                    }
                    toks.Add(new Tok { Kind = K.Str, Text = sb.ToString(), Value = sb.ToString() }); continue;
                }
                if (c == '#')
                {
                    // If the closing '#' is missing, IndexOf gives -1 and Substring throws
                    // ArgumentOutOfRangeException. A malformed date makes DateTime.Parse throw
                    // FormatException. DevExpress XPO reports such malformed criteria text with a
                    // CriteriaParserException.
                    int j = s.IndexOf('#', i + 1);
                    var text = s.Substring(i + 1, j - i - 1);
                    toks.Add(new Tok { Kind = K.Date, Text = text, Value = DateTime.Parse(text, CultureInfo.InvariantCulture) }); i = j + 1; continue;
                }
                if (c == '{')
                {
                    // As with dates, a missing '}' here ends in ArgumentOutOfRangeException, and
                    // bad Guid text ends in FormatException from Guid.Parse. In DevExpress XPO
                    // these are CriteriaParserException errors.
                    int j = s.IndexOf('}', i + 1);
                    var text = s.Substring(i + 1, j - i - 1);
                    toks.Add(new Tok { Kind = K.Guid, Text = text, Value = Guid.Parse(text) }); i = j + 1; continue;
                }
                if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
                {
                    int j = i;
                    while (j < s.Length && (char.IsDigit(s[j]) || s[j] == '.' || ((s[j] == 'e' || s[j] == 'E') && j + 1 < s.Length && (char.IsDigit(s[j + 1]) || s[j + 1] == '-')))) j += (s[j] == 'e' || s[j] == 'E') ? 2 : 1;
                    var num = s.Substring(i, j - i);
                    char suffix = j < s.Length ? char.ToLowerInvariant(s[j]) : '\0';
                    object value;
                    if (suffix == 'm') { value = decimal.Parse(num, NumberStyles.Float, CultureInfo.InvariantCulture); j++; }
                    else if (suffix == 'f') { value = float.Parse(num, NumberStyles.Float, CultureInfo.InvariantCulture); j++; }
                    else if (suffix == 'l') { value = long.Parse(num, CultureInfo.InvariantCulture); j++; }
                    else if (num.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0) value = double.Parse(num, NumberStyles.Float, CultureInfo.InvariantCulture);
                    else if (int.TryParse(num, NumberStyles.Integer, CultureInfo.InvariantCulture, out var iv)) value = iv;
                    else value = long.Parse(num, CultureInfo.InvariantCulture);
                    toks.Add(new Tok { Kind = K.Num, Text = num, Value = value }); i = j; continue;
                }
                if (char.IsLetter(c) || c == '_' || c == '@')
                {
                    int j = i + 1;
                    while (j < s.Length && (char.IsLetterOrDigit(s[j]) || s[j] == '_')) j++;
                    Add(K.Ident, s.Substring(i, j - i)); i = j; continue;
                }
                if (c == '?') { Add(K.Param, "?"); i++; continue; }
                string two = i + 1 < s.Length ? s.Substring(i, 2) : null;
                if (two == "==" || two == "<>" || two == "!=" || two == "<=" || two == ">=" || two == "&&" || two == "||") { Add(K.Op, two); i += 2; continue; }
                if ("=<>+-*/%&|^~!(),.".IndexOf(c) >= 0) { Add(K.Op, c.ToString()); i++; continue; }
                throw new CriteriaParserException("Unexpected character '" + c + "' in " + s);
            }
            Add(K.End, string.Empty);
        }

        void Add(K kind, string text) => toks.Add(new Tok { Kind = kind, Text = text });
        Tok Cur => toks[pos];
        Tok Next => toks[Math.Min(pos + 1, toks.Count - 1)];
        bool IsOp(string op) => Cur.Kind == K.Op && Cur.Text == op;
        bool IsWord(string word) => Cur.Kind == K.Ident && string.Equals(Cur.Text, word, StringComparison.OrdinalIgnoreCase);
        void Expect(string op)
        {
            if (!IsOp(op)) throw new CriteriaParserException("Expected '" + op + "' but found '" + Cur.Text + "'");
            pos++;
        }

        CriteriaOperator ParseOr()
        {
            var left = ParseAnd();
            while (IsWord("or") || IsOp("||")) { pos++; left = GroupOperator.Combine(GroupOperatorType.Or, left, ParseAnd()); }
            return left;
        }

        CriteriaOperator ParseAnd()
        {
            var left = ParseNot();
            while (IsWord("and") || IsOp("&&")) { pos++; left = GroupOperator.Combine(GroupOperatorType.And, left, ParseNot()); }
            return left;
        }

        CriteriaOperator ParseNot()
        {
            if (IsWord("not") || IsOp("!")) { pos++; return new UnaryOperator(UnaryOperatorType.Not, ParseNot()); }
            return ParseComparison();
        }

        CriteriaOperator ParseComparison()
        {
            var left = ParseBitOr();
            while (true)
            {
                if (Cur.Kind == K.Op)
                {
                    BinaryOperatorType? type = null;
                    switch (Cur.Text)
                    {
                        case "=": case "==": type = BinaryOperatorType.Equal; break;
                        case "<>": case "!=": type = BinaryOperatorType.NotEqual; break;
                        case "<": type = BinaryOperatorType.Less; break;
                        case ">": type = BinaryOperatorType.Greater; break;
                        case "<=": type = BinaryOperatorType.LessOrEqual; break;
                        case ">=": type = BinaryOperatorType.GreaterOrEqual; break;
                    }
                    if (type == null) return left;
                    pos++;
                    left = new BinaryOperator(left, ParseBitOr(), type.Value);
                    continue;
                }
                if (IsWord("is"))
                {
                    pos++;
                    bool not = false;
                    if (IsWord("not")) { not = true; pos++; }
                    if (!IsWord("null")) throw new CriteriaParserException("Expected NULL after IS");
                    pos++;
                    left = new UnaryOperator(UnaryOperatorType.IsNull, left);
                    if (not) left = new UnaryOperator(UnaryOperatorType.Not, left);
                    continue;
                }
                bool negate = false;
                if (IsWord("not") && Next.Kind == K.Ident && (string.Equals(Next.Text, "in", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Next.Text, "like", StringComparison.OrdinalIgnoreCase) || string.Equals(Next.Text, "between", StringComparison.OrdinalIgnoreCase)))
                {
                    negate = true; pos++;
                }
                CriteriaOperator result = null;
                if (IsWord("in"))
                {
                    pos++;
                    Expect("(");
                    var list = new List<CriteriaOperator>();
                    if (!IsOp(")"))
                        do { list.Add(ParseBitOr()); } while (IsOp(",") && ++pos > 0);
                    Expect(")");
                    result = new InOperator(left, list);
                }
                else if (IsWord("between"))
                {
                    pos++;
                    Expect("(");
                    var begin = ParseBitOr();
                    Expect(",");
                    var end = ParseBitOr();
                    Expect(")");
                    result = new BetweenOperator(left, begin, end);
                }
                else if (IsWord("like"))
                {
                    pos++;
                    result = new FunctionOperator("Like", left, ParseBitOr());
                }
                if (result == null) return left;
                left = negate ? new UnaryOperator(UnaryOperatorType.Not, result) : result;
            }
        }

        CriteriaOperator ParseBitOr()
        {
            var left = ParseBitAnd();
            while ((IsOp("|") || IsOp("^")))
            {
                var type = Cur.Text == "|" ? BinaryOperatorType.BitwiseOr : BinaryOperatorType.BitwiseXor;
                pos++;
                left = new BinaryOperator(left, ParseBitAnd(), type);
            }
            return left;
        }

        CriteriaOperator ParseBitAnd()
        {
            var left = ParseAdditive();
            while (IsOp("&")) { pos++; left = new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.BitwiseAnd); }
            return left;
        }

        CriteriaOperator ParseAdditive()
        {
            var left = ParseMultiplicative();
            while (IsOp("+") || IsOp("-"))
            {
                var type = Cur.Text == "+" ? BinaryOperatorType.Plus : BinaryOperatorType.Minus;
                pos++;
                left = new BinaryOperator(left, ParseMultiplicative(), type);
            }
            return left;
        }

        CriteriaOperator ParseMultiplicative()
        {
            var left = ParseUnary();
            while (IsOp("*") || IsOp("/") || IsOp("%"))
            {
                var type = Cur.Text == "*" ? BinaryOperatorType.Multiply : Cur.Text == "/" ? BinaryOperatorType.Divide : BinaryOperatorType.Modulo;
                pos++;
                left = new BinaryOperator(left, ParseUnary(), type);
            }
            return left;
        }

        CriteriaOperator ParseUnary()
        {
            if (IsOp("-"))
            {
                pos++;
                var operand = ParseUnary();
                if (operand is OperandValue ov && ov.Value != null && !(operand is OperandParameter))
                {
                    switch (ov.Value)
                    {
                        case int i: return new OperandValue(-i);
                        case long l: return new OperandValue(-l);
                        case double d: return new OperandValue(-d);
                        case decimal m: return new OperandValue(-m);
                        case float f: return new OperandValue(-f);
                    }
                }
                return new UnaryOperator(UnaryOperatorType.Minus, operand);
            }
            if (IsOp("+")) { pos++; return new UnaryOperator(UnaryOperatorType.Plus, ParseUnary()); }
            if (IsOp("~")) { pos++; return new UnaryOperator(UnaryOperatorType.BitwiseNot, ParseUnary()); }
            return ParsePrimary();
        }

        static readonly string[] aggregateNames = { "Count", "Exists", "Max", "Min", "Sum", "Avg", "Single" };

        CriteriaOperator ParsePrimary()
        {
            var t = Cur;
            switch (t.Kind)
            {
                case K.Num: case K.Str: case K.Date: case K.Guid:
                    pos++; return new OperandValue(t.Value);
                case K.Param:
                    pos++;
                    if (paramIndex >= parameters.Length) throw new CriteriaParserException("Not enough parameters for the criteria");
                    return FromParameter(parameters[paramIndex++]);
                case K.Op:
                    if (t.Text == "(")
                    {
                        pos++;
                        var inner = ParseOr();
                        Expect(")");
                        return inner;
                    }
                    break;
                case K.Prop:
                    return ParsePropertyPath();
                case K.Ident:
                    if (IsWord("true")) { pos++; return new OperandValue(true); }
                    if (IsWord("false")) { pos++; return new OperandValue(false); }
                    if (IsWord("null")) { pos++; return new OperandValue(null); }
                    if (Next.Kind == K.Op && Next.Text == "(") return ParseFunction();
                    return ParsePropertyPath();
            }
            throw new CriteriaParserException("Unexpected '" + t.Text + "'");
        }

        static CriteriaOperator FromParameter(object value) => value as CriteriaOperator ?? new OperandValue(value);

        CriteriaOperator ParsePropertyPath()
        {
            var path = new StringBuilder(Cur.Text);
            pos++;
            while (true)
            {
                if (IsOp(".") && (Next.Kind == K.Prop || Next.Kind == K.Ident))
                {
                    var name = Next.Text;
                    if (Next.Kind == K.Ident && aggregateNames.Any(a => string.Equals(a, name, StringComparison.OrdinalIgnoreCase))
                        && pos + 2 < toks.Count && toks[pos + 2].Kind == K.Op && toks[pos + 2].Text == "(")
                    {
                        pos++;
                        return ParseAggregate(new OperandProperty(path.ToString()), null);
                    }
                    pos += 2;
                    path.Append('.').Append(name);
                    continue;
                }
                break;
            }
            // A condition in brackets right after a collection: [Items][cond].Count()
            if (Cur.Kind == K.Prop && Next.Kind == K.Op && Next.Text == ".")
            {
                var condition = Parse(Cur.Text, parameters.Skip(paramIndex).ToArray());
                paramIndex += Cur.Text.Count(ch => ch == '?');
                pos += 2;
                return ParseAggregate(new OperandProperty(path.ToString()), condition);
            }
            return new OperandProperty(path.ToString());
        }

        CriteriaOperator ParseAggregate(OperandProperty collection, CriteriaOperator condition)
        {
            var name = Cur.Text;
            pos++;
            Expect("(");
            CriteriaOperator expression = null;
            if (!IsOp(")")) expression = ParseOr();
            Expect(")");
            var type = (Aggregate)Enum.Parse(typeof(Aggregate), name, true);
            return new AggregateOperand(collection, expression, type, condition);
        }

        CriteriaOperator ParseFunction()
        {
            var name = Cur.Text;
            if (aggregateNames.Any(a => string.Equals(a, name, StringComparison.OrdinalIgnoreCase)))
            {
                bool isTopAggregate = !string.Equals(name, "Max", StringComparison.OrdinalIgnoreCase) && !string.Equals(name, "Min", StringComparison.OrdinalIgnoreCase);
                // Max(a, b) and Min(a, b) with two operands are the scalar functions.
                if (!isTopAggregate)
                {
                    int save = pos;
                    pos += 2;
                    int depth = 0; bool comma = false;
                    for (int i = pos; i < toks.Count; i++)
                    {
                        var tk = toks[i];
                        if (tk.Kind == K.Op && tk.Text == "(") depth++;
                        else if (tk.Kind == K.Op && tk.Text == ")") { if (depth == 0) break; depth--; }
                        else if (depth == 0 && tk.Kind == K.Op && tk.Text == ",") { comma = true; break; }
                    }
                    pos = save;
                    isTopAggregate = !comma;
                }
                if (isTopAggregate) return ParseAggregate(null, null);
            }
            pos++;
            Expect("(");
            var args = new List<CriteriaOperator>();
            if (!IsOp(")"))
                do { args.Add(ParseOr()); } while (IsOp(",") && ++pos > 0);
            Expect(")");
            if (string.Equals(name, "IsNull", StringComparison.OrdinalIgnoreCase) && args.Count == 1)
                return new UnaryOperator(UnaryOperatorType.IsNull, args[0]);
            if (string.Equals(name, "Like", StringComparison.OrdinalIgnoreCase))
                return new FunctionOperator("Like", args.ToArray());
            if (Enum.TryParse(name, true, out FunctionOperatorType ft) && ft != FunctionOperatorType.None && ft != FunctionOperatorType.Custom && ft != FunctionOperatorType.CustomNonDeterministic
                && !int.TryParse(name, out _))
                return new FunctionOperator(ft, args);
            return new FunctionOperator(name, args.ToArray());
        }
    }

    public class CriteriaParserException : Exception
    {
        public CriteriaParserException(string message) : base(message) { }
    }

    /// <summary>Writes criteria as text that CriteriaParser reads back.</summary>
    public sealed class CriteriaFormatter : IClientCriteriaVisitor<string>
    {
        public static string Format(CriteriaOperator op)
        {
            if (ReferenceEquals(op, null)) return string.Empty;
            if (op is Xpo.DB.QueryOperand q) return "[" + (q.NodeAlias == null ? "" : q.NodeAlias + ".") + q.ColumnName + "]";
            if (op is Xpo.DB.QuerySubQueryContainer sq) return sq.AggregateFunction + "(" + Format(sq.AggregateProperty) + ")";
            return op.Accept(new CriteriaFormatter());
        }

        string P(CriteriaOperator op)
        {
            if (ReferenceEquals(op, null)) return "null";
            var text = Format(op);
            return op is GroupOperator || op is BinaryOperator || op is InOperator || op is BetweenOperator || (op is UnaryOperator u && u.OperatorType == UnaryOperatorType.Not) ? "(" + text + ")" : text;
        }

        static readonly Dictionary<BinaryOperatorType, string> binary = new Dictionary<BinaryOperatorType, string>
        {
            { BinaryOperatorType.Equal, "=" }, { BinaryOperatorType.NotEqual, "<>" }, { BinaryOperatorType.Greater, ">" }, { BinaryOperatorType.Less, "<" },
            { BinaryOperatorType.LessOrEqual, "<=" }, { BinaryOperatorType.GreaterOrEqual, ">=" }, { BinaryOperatorType.Like, "Like" },
            { BinaryOperatorType.BitwiseAnd, "&" }, { BinaryOperatorType.BitwiseOr, "|" }, { BinaryOperatorType.BitwiseXor, "^" }, { BinaryOperatorType.Divide, "/" },
            { BinaryOperatorType.Modulo, "%" }, { BinaryOperatorType.Multiply, "*" }, { BinaryOperatorType.Plus, "+" }, { BinaryOperatorType.Minus, "-" },
        };

        public string Visit(BetweenOperator o) => P(o.TestExpression) + " Between(" + Format(o.BeginExpression) + ", " + Format(o.EndExpression) + ")";
        public string Visit(BinaryOperator o) => P(o.LeftOperand) + " " + binary[o.OperatorType] + " " + P(o.RightOperand);
        public string Visit(UnaryOperator o)
        {
            switch (o.OperatorType)
            {
                case UnaryOperatorType.IsNull: return P(o.Operand) + " Is Null";
                case UnaryOperatorType.Not: return "Not " + P(o.Operand);
                case UnaryOperatorType.Minus: return "-" + P(o.Operand);
                case UnaryOperatorType.BitwiseNot: return "~" + P(o.Operand);
                default: return "+" + P(o.Operand);
            }
        }
        public string Visit(InOperator o) => P(o.LeftOperand) + " In (" + string.Join(", ", o.Operands.Select(Format)) + ")";
        public string Visit(GroupOperator o) => string.Join(o.OperatorType == GroupOperatorType.And ? " And " : " Or ", o.Operands.Select(P));
        public string Visit(OperandValue o) => FormatValue(o.Value);
        public string Visit(FunctionOperator o)
        {
            if (o.OperatorType == FunctionOperatorType.Custom || o.OperatorType == FunctionOperatorType.CustomNonDeterministic)
                return (o.Operands.Count > 0 ? (o.Operands[0] as OperandValue)?.Value as string : "") + "(" + string.Join(", ", o.Operands.Skip(1).Select(Format)) + ")";
            return o.OperatorType + "(" + string.Join(", ", o.Operands.Select(Format)) + ")";
        }
        public string Visit(OperandProperty o) => "[" + o.PropertyName + "]";
        public string Visit(AggregateOperand o)
        {
            string prefix = o.IsTopLevel ? "" : "[" + o.CollectionProperty.PropertyName + "]" + (ReferenceEquals(o.Condition, null) ? "" : "[" + Format(o.Condition) + "]") + ".";
            return prefix + o.AggregateType + "(" + Format(o.AggregatedExpression) + ")";
        }

        public static string FormatValue(object value)
        {
            switch (value)
            {
                case null: return "null";
                case string s: return "'" + s.Replace("'", "''") + "'";
                case char ch: return "'" + (ch == '\'' ? "''" : ch.ToString()) + "'";
                case bool b: return b ? "True" : "False";
                case DateTime d: return "#" + d.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture) + "#";
                case Guid g: return "{" + g + "}";
                case Enum e: return Convert.ToInt64(e, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                case decimal m: return m.ToString(CultureInfo.InvariantCulture) + "m";
                case long l: return l.ToString(CultureInfo.InvariantCulture) + "L";
                case double db: { var t = db.ToString("R", CultureInfo.InvariantCulture); return t.IndexOfAny(new[] { '.', 'E', 'e' }) >= 0 ? t : t + ".0"; }
                case float f: return f.ToString("R", CultureInfo.InvariantCulture) + "f";
                case IFormattable fm: return fm.ToString(null, CultureInfo.InvariantCulture);
                default: return "'" + value.ToString().Replace("'", "''") + "'";
            }
        }
    }
}
