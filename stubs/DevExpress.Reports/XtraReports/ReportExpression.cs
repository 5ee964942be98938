// Stand-in for DevExpress reporting (not the vendor's code): evaluates binding and filter expressions ([Field], [A].[B], ?param, constants, arithmetic, comparisons, And/Or/Not, Iif, IsNull and the sum* totals).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DevExpress.XtraReports.UI
{
	/// <summary>
	/// Evaluates report expression text against a Scope. Evaluate parses each distinct text once
	/// into a tree of delegates, caches it in a concurrent dictionary and runs it for the given
	/// scope; blank text gives null without parsing. The parser descends by precedence through Or,
	/// And, Not, Comparison, Additive, Multiplicative, Unary and Primary. Field paths resolve
	/// through Scope.Resolve, and function calls go through Call, which hands the sum* totals to
	/// Aggregate.
	/// </summary>
	internal static class ReportExpression
	{
		static readonly ConcurrentDictionary<string, Func<Scope, object>> compiled = new ConcurrentDictionary<string, Func<Scope, object>>();

		public static object Evaluate(string expression, Scope scope) =>
			string.IsNullOrWhiteSpace(expression) ? null : compiled.GetOrAdd(expression, e => new Parser(e).Parse())(scope);

		public static bool IsTrue(object v) => v is bool b ? b : v != null && !(v is DBNull) && IsNumber(v) && Convert.ToDouble(v) != 0;

		static bool IsNumber(object v) => v is IConvertible && !(v is string) && !(v is bool) && !(v is DateTime) && !(v is char);

		static object Arith(object a, object b, char op)
		{
			if (a == null || b == null)
				return null;
			if (op == '+' && (a is string || b is string))
				return Convert.ToString(a, CultureInfo.CurrentCulture) + Convert.ToString(b, CultureInfo.CurrentCulture);
			if (op == '&' || op == '|')
				return op == '&' ? Convert.ToInt64(a) & Convert.ToInt64(b) : Convert.ToInt64(a) | Convert.ToInt64(b);
			// Arithmetic other than string joining, & and | always gives a double here, so 1 + 2
			// gives 3.0, whereas DevExpress keeps integer operands integral.
			double x = Convert.ToDouble(a), y = Convert.ToDouble(b);
			switch (op)
			{
				case '+': return x + y;
				case '-': return x - y;
				case '*': return x * y;
				case '/': return x / y;
				default: return x % y;
			}
		}

		static int? Compare(object a, object b)
		{
			if (a == null || b == null)
				return a == null && b == null ? 0 : (int?)null;
			if (IsNumber(a) && IsNumber(b))
				return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			if (a is IComparable c && a.GetType() == b.GetType())
				return c.CompareTo(b);
			return string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.Ordinal);
		}

		static object Aggregate(string name, Func<Scope, object> arg, Scope sc)
		{
			var rows = sc.Group ?? new[] { sc.Row };
			if (name == "sumcount")
				return rows.Count;
			if (name == "sumrecordnumber")
				return rows.IndexOf(sc.Row) + 1;
			// Each summed value becomes a double here, so the total of decimal fields is a double
			// rather than the decimal DevExpress gives.
			var values = rows.Select(r => arg(new Scope(r, sc.Parent, null, sc.Report))).Where(v => v != null && IsNumber(v)).Select(Convert.ToDouble).ToList();
			if (values.Count == 0)
				return null;
			switch (name)
			{
				case "sumsum": return values.Sum();
				case "sumavg": return values.Average();
				case "summin": return values.Min();
				case "summax": return values.Max();
				default: return null;
			}
		}

		static object Call(string name, Func<Scope, object>[] args, Scope sc)
		{
			object A(int i) => args[i](sc);
			switch (name)
			{
				case "iif":
					for (int i = 0; i + 1 < args.Length; i += 2)
						if (IsTrue(A(i)))
							return A(i + 1);
					return args.Length % 2 == 1 ? A(args.Length - 1) : null;
				case "isnull": return args.Length == 1 ? (object)(A(0) == null) : A(0) ?? A(1);
				case "isnullorempty": return string.IsNullOrEmpty(Convert.ToString(A(0)));
				case "tostr": return Convert.ToString(A(0), CultureInfo.CurrentCulture);
				case "abs": return A(0) == null ? null : (object)Math.Abs(Convert.ToDouble(A(0)));
				case "round": return A(0) == null ? null : (object)Math.Round(Convert.ToDouble(A(0)), args.Length > 1 ? Convert.ToInt32(A(1)) : 0);
				case "now": return DateTime.Now;
				case "today": return DateTime.Today;
				case "concat": return string.Concat(args.Select(a => Convert.ToString(a(sc), CultureInfo.CurrentCulture)));
				case "formatstring": return string.Format(CultureInfo.CurrentCulture, Convert.ToString(A(0)), args.Skip(1).Select(a => a(sc)).ToArray());
				case "sumsum": case "sumavg": case "summin": case "summax": case "sumcount": case "sumrecordnumber":
					return Aggregate(name, args.Length > 0 ? args[0] : (s => null), sc);
				default: return null;
			}
		}

		/// <summary>Turns an expression into a function of the scope, once per distinct text.</summary>
		sealed class Parser
		{
			readonly string s;
			int i;

			public Parser(string s) { this.s = s; }

			public Func<Scope, object> Parse()
			{
				var f = Or();
				Ws();
				if (i < s.Length)
					throw new FormatException("Unexpected '" + s.Substring(i) + "' in expression: " + s);
				return f;
			}

			void Ws()
			{
				while (i < s.Length && char.IsWhiteSpace(s[i]))
					i++;
			}

			bool IsWordChar(int p) => p < s.Length && (char.IsLetterOrDigit(s[p]) || s[p] == '_');

			/// <summary>Takes the operator or keyword when it stands next; a word must end there, a symbol must not go on as a longer one.</summary>
			bool Take(string op, string notFollowedBy = null)
			{
				Ws();
				if (string.Compare(s, i, op, 0, op.Length, StringComparison.OrdinalIgnoreCase) != 0)
					return false;
				int end = i + op.Length;
				if (char.IsLetter(op[0]) && IsWordChar(end))
					return false;
				if (notFollowedBy != null && end < s.Length && notFollowedBy.IndexOf(s[end]) >= 0)
					return false;
				i = end;
				return true;
			}

			void Expect(string op)
			{
				if (!Take(op))
					throw new FormatException("'" + op + "' expected in expression: " + s);
			}

			Func<Scope, object> Or()
			{
				var l = And();
				while (Take("||") || Take("Or"))
				{
					var a = l; var r = And();
					l = sc => IsTrue(a(sc)) || IsTrue(r(sc));
				}
				return l;
			}

			Func<Scope, object> And()
			{
				var l = Not();
				while (Take("&&") || Take("And"))
				{
					var a = l; var r = Not();
					l = sc => IsTrue(a(sc)) && IsTrue(r(sc));
				}
				return l;
			}

			Func<Scope, object> Not()
			{
				if (Take("Not") || Take("!", "="))
				{
					var a = Not();
					return sc => !IsTrue(a(sc));
				}
				return Comparison();
			}

			Func<Scope, object> Comparison()
			{
				var a = Additive();
				if (Take("Is"))
				{
					bool not = Take("Not");
					Expect("Null");
					return sc => (a(sc) == null) != not;
				}
				foreach (var op in new[] { "==", "<>", "!=", "<=", ">=", "=", "<", ">" })
				{
					if (!Take(op))
						continue;
					var b = Additive();
					switch (op)
					{
						case "==": case "=": return sc => Compare(a(sc), b(sc)) == 0;
						case "<>": case "!=": return sc => Compare(a(sc), b(sc)) != 0;
						case "<=": return sc => Compare(a(sc), b(sc)) <= 0;
						case ">=": return sc => Compare(a(sc), b(sc)) >= 0;
						case "<": return sc => Compare(a(sc), b(sc)) < 0;
						default: return sc => Compare(a(sc), b(sc)) > 0;
					}
				}
				return a;
			}

			Func<Scope, object> Additive()
			{
				var l = Multiplicative();
				while (true)
				{
					char op;
					if (Take("+")) op = '+';
					else if (Take("-")) op = '-';
					else if (Take("&", "&")) op = '&';
					else if (Take("|", "|")) op = '|';
					else return l;
					var a = l; var b = Multiplicative();
					l = sc => Arith(a(sc), b(sc), op);
				}
			}

			Func<Scope, object> Multiplicative()
			{
				var l = Unary();
				while (true)
				{
					char op;
					if (Take("*")) op = '*';
					else if (Take("/")) op = '/';
					else if (Take("%")) op = '%';
					else return l;
					var a = l; var b = Unary();
					l = sc => Arith(a(sc), b(sc), op);
				}
			}

			Func<Scope, object> Unary()
			{
				if (Take("-"))
				{
					var a = Unary();
					return sc => Arith(0, a(sc), '-');
				}
				Take("+");
				return Primary();
			}

			Func<Scope, object> Primary()
			{
				Ws();
				if (i >= s.Length)
					throw new FormatException("Unexpected end of expression: " + s);
				char c = s[i];
				if (c == '(')
				{
					i++;
					var e = Or();
					Expect(")");
					return e;
				}
				if (c == '[')
				{
					var path = new List<string>();
					do
					{
						if (s[i] == '[')
						{
							int end = s.IndexOf(']', i);
							if (end < 0)
								throw new FormatException("']' expected in expression: " + s);
							path.AddRange(s.Substring(i + 1, end - i - 1).Split('.'));
							i = end + 1;
						}
						else
							path.AddRange(Word().Split('.'));
					}
					while (i + 1 < s.Length && s[i] == '.' && ++i > 0);
					var segs = path.ToArray();
					return sc => sc.Resolve(segs);
				}
				if (c == '\'')
				{
					var sb = new System.Text.StringBuilder();
					for (i++; i < s.Length; i++)
					{
						if (s[i] == '\'')
						{
							if (i + 1 < s.Length && s[i + 1] == '\'') { sb.Append('\''); i++; continue; }
							break;
						}
						sb.Append(s[i]);
					}
					Expect("'");
					var str = sb.ToString();
					return sc => str;
				}
				if (c == '#')
				{
					int end = s.IndexOf('#', i + 1);
					var date = DateTime.Parse(s.Substring(i + 1, end - i - 1), CultureInfo.InvariantCulture);
					i = end + 1;
					return sc => date;
				}
				if (char.IsDigit(c) || c == '.')
				{
					int start = i;
					while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.'))
						i++;
					var text = s.Substring(start, i - start);
					// Type suffixes after a number are skipped here, so 1.5m gives a double, not
					// the decimal DevExpress makes from it.
					while (i < s.Length && char.IsLetter(s[i]))
						i++;
					object number = text.Contains(".") ? (object)double.Parse(text, CultureInfo.InvariantCulture) : long.Parse(text, CultureInfo.InvariantCulture);
					if (number is long l && l <= int.MaxValue)
						number = (int)l;
					return sc => number;
				}
				if (c == '?')
				{
					i++;
					if (!IsWordChar(i))
						return sc => null;
					var name = Word();
					return sc => sc.Parameter(name);
				}
				var word = Word();
				if (word.Length == 0)
					throw new FormatException("Unexpected '" + c + "' in expression: " + s);
				switch (word.ToLowerInvariant())
				{
					case "true": return sc => true;
					case "false": return sc => false;
					case "null": return sc => null;
				}
				if (Take("("))
				{
					var args = new List<Func<Scope, object>>();
					if (!Take(")"))
					{
						do args.Add(Or());
						while (Take(","));
						Expect(")");
					}
					var name = word.ToLowerInvariant();
					var array = args.ToArray();
					return sc => Call(name, array, sc);
				}
				var bare = word.Split('.');
				return sc => sc.Resolve(bare);
			}

			string Word()
			{
				int start = i;
				while (IsWordChar(i) || (i < s.Length && s[i] == '.' && IsWordChar(i + 1)))
					i++;
				return s.Substring(start, i - start);
			}
		}
	}
}
