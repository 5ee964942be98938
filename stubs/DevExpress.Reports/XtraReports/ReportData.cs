// Stand-in for DevExpress reporting (not the vendor's code): walks a report's data source (data sets with relations, tables, lists, objects) along data member paths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace DevExpress.XtraReports.UI
{
	/// <summary>Where an expression is evaluated: the current data row, the outer scope, the rows of the current group and the report.</summary>
	internal sealed class Scope
	{
		public Scope(object row, Scope parent, IList<object> group, XtraReportBase report)
		{
			Row = row;
			Parent = parent;
			Group = group;
			Report = report;
		}

		public object Row { get; }
		public Scope Parent { get; }
		public IList<object> Group { get; }
		public XtraReportBase Report { get; }

		public XtraReport Root => Report?.RootReport;

		public object Parameter(string name) => Root?.Parameters[name]?.Value;

		/// <summary>Value at a path: from this row or an outer one, from the data source, a report parameter or a calculated field.</summary>
		public object Resolve(string[] path)
		{
			if (path.Length == 2 && path[0] == "Parameters")
				return Parameter(path[1]);
			for (var sc = this; sc != null; sc = sc.Parent)
				if (ReportData.TryGetValue(sc.Row, path, out var v))
					return v;
			if (ReportData.TryGetValue(ReportData.SourceOf(Report), path, out var r))
				return r;
			var field = Root?.CalculatedFields[path[path.Length - 1]];
			return field == null ? null : ReportExpression.Evaluate(field.Expression, this);
		}
	}

	internal static class ReportData
	{
		public static string[] Split(string path) => string.IsNullOrEmpty(path) ? new string[0] : path.Split('.');

		/// <summary>The data source of a report or of the nearest outer report that has one.</summary>
		public static object SourceOf(XtraReportBase report)
		{
			for (XRControl c = report; c != null; c = c.Parent)
				if (c is XtraReportBase r && r.DataSource != null)
					return r.DataSource;
			return null;
		}

		public static bool TryGetValue(object current, string[] path, out object value)
		{
			value = null;
			if (current == null)
				return false;
			for (int k = 0; k < path.Length; k++)
			{
				var seg = path[k];
				if (current == null || current is DBNull)
					return k > 0;
				if (current is DataRowView view)
					current = view.Row;
				switch (current)
				{
					case DataRow row:
						var t = row.Table;
						if (t.Columns.Contains(seg))
							current = row[seg];
						else if (t.ChildRelations.Contains(seg))
							current = row.GetChildRows(seg).FirstOrDefault();
						else if (t.ParentRelations.Contains(seg))
							current = row.GetParentRow(seg);
						else if (k != 0 || t.TableName != seg)
							return false;
						break;
					case DataSet ds:
						if (!ds.Tables.Contains(seg))
							return false;
						current = ds.Tables[seg].Rows.Cast<DataRow>().FirstOrDefault();
						break;
					case DataTable table:
						current = table.Rows.Cast<DataRow>().FirstOrDefault();
						k--;
						break;
					default:
						var pd = TypeDescriptor.GetProperties(current).Find(seg, true);
						if (pd == null)
							return false;
						current = pd.GetValue(current);
						break;
				}
			}
			value = current is DBNull ? null : current;
			return true;
		}

		/// <summary>The rows found at a data member path below a data source or a row.</summary>
		public static List<object> GetList(object source, string[] path)
		{
			IEnumerable<object> items = new[] { source };
			if (path.Length == 0)
				items = Expand(source, true);
			foreach (var seg in path)
				items = items.SelectMany(x => Step(x, seg)).ToList();
			return items.SelectMany(x => x is DataTable ? Expand(x, false) : new[] { x }).ToList();
		}

		static IEnumerable<object> Expand(object o, bool firstTable)
		{
			switch (o)
			{
				case DataSet ds: return ds.Tables.Count > 0 && firstTable ? ds.Tables[0].Rows.Cast<object>() : Enumerable.Empty<object>();
				case DataTable t: return t.Rows.Cast<object>();
				case IListSource ls: return Expand(ls.GetList(), firstTable);
				case string s: return new[] { s };
				case IEnumerable e: return e.Cast<object>();
				default: return new[] { o };
			}
		}

		static IEnumerable<object> Step(object o, string seg)
		{
			switch (o)
			{
				case DataRowView view:
					return Step(view.Row, seg);
				case DataRow row:
					if (row.Table.ChildRelations.Contains(seg))
						return row.GetChildRows(seg);
					if (row.Table.ParentRelations.Contains(seg))
						return new object[] { row.GetParentRow(seg) }.Where(r => r != null);
					return row.Table.TableName == seg ? new[] { row } : Enumerable.Empty<object>();
				case DataSet ds:
					return ds.Tables.Contains(seg) ? ds.Tables[seg].Rows.Cast<object>() : Enumerable.Empty<object>();
				case DataTable t:
					return t.TableName == seg ? t.Rows.Cast<object>() : t.Rows.Cast<DataRow>().SelectMany(r => Step(r, seg));
				case null:
					return Enumerable.Empty<object>();
				default:
					var pd = TypeDescriptor.GetProperties(o).Find(seg, true);
					return pd == null ? Enumerable.Empty<object>() : Expand(pd.GetValue(o), false).Where(x => x != null);
			}
		}
	}
}
