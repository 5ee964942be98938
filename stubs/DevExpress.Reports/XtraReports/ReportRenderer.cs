// Stand-in for DevExpress reporting (not the vendor's code): makes a report's document as rows of cell texts: bands in print order, the detail band once per data row, detail reports per row of their outer report.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Native;
using DevExpress.XtraReports.Native.Parameters;

namespace DevExpress.XtraReports.UI
{
	internal sealed class ReportRenderer
	{
		readonly XtraReport report;
		readonly List<string[]> rows;

		public ReportRenderer(XtraReport report, List<string[]> rows)
		{
			this.report = report;
			this.rows = rows;
		}

		public void Render() => Render(report, null);

		void Render(XtraReportBase rep, Scope parent)
		{
			if (!rep.Visible)
				return;
			var list = DataRows(rep, parent);
			// Without a data source the detail band prints once; a detail report without rows prints nothing.
			if (list != null && list.Count == 0 && rep != report)
				return;
			var items = list ?? new List<object> { parent?.Row };
			bool root = rep == report;
			var first = new Scope(items.FirstOrDefault(), parent, items, rep);
			if (root)
				Print(rep, BandKind.TopMargin, first);
			Print(rep, BandKind.ReportHeader, first);
			if (root)
				Print(rep, BandKind.PageHeader, first);
			Print(rep, BandKind.GroupHeader, first);
			foreach (var item in items)
			{
				var scope = new Scope(item, parent, items, rep);
				Print(rep, BandKind.Detail, scope);
				foreach (var detail in rep.Bands.OfType<DetailReportBand>())
					Render(detail, scope);
			}
			var last = new Scope(items.LastOrDefault(), parent, items, rep);
			Print(rep, BandKind.GroupFooter, last);
			Print(rep, BandKind.ReportFooter, last);
			if (root)
			{
				// The page footer and bottom margin print once, at the end of the whole document.
				// The page header and top margin also print once. DevExpress repeats these bands
				// on every printed page.
				Print(rep, BandKind.PageFooter, last);
				Print(rep, BandKind.BottomMargin, last);
			}
		}

		/// <summary>The rows of a report's data member, taken below the outer row when the member goes on from the outer report's one; null without a data source.</summary>
		static List<object> DataRows(XtraReportBase rep, Scope parent)
		{
			var source = ReportData.SourceOf(rep);
			if (source == null)
				return null;
			var member = rep.DataMember ?? "";
			List<object> list = null;
			if (rep.DataSource == null && parent?.Row != null)
			{
				var outer = parent.Report.DataMember ?? "";
				if (outer.Length == 0 || member.StartsWith(outer + "."))
					list = ReportData.GetList(parent.Row, ReportData.Split(outer.Length == 0 ? member : member.Substring(outer.Length + 1)));
			}
			if (list == null)
				list = ReportData.GetList(source, ReportData.Split(member));
			if (!string.IsNullOrWhiteSpace(rep.FilterString))
				list = list.Where(r => ReportExpression.IsTrue(ReportExpression.Evaluate(rep.FilterString, new Scope(r, parent, null, rep)))).ToList();
			return list;
		}

		void Print(XtraReportBase rep, BandKind kind, Scope scope)
		{
			foreach (var band in rep.Bands.Where(b => b.BandKind == kind))
				PrintChildren(band, scope);
		}

		void PrintChildren(XRControl container, Scope scope)
		{
			if (!IsVisible(container, scope))
				return;
			foreach (var c in container.Controls.Where(c => !(c is XtraReportBase)).OrderBy(c => c.TopF).ThenBy(c => c.LeftF).ToArray())
			{
				if (!IsVisible(c, scope))
					continue;
				if (c is XRTable table)
				{
					foreach (var row in table.Rows.Where(r => IsVisible(r, scope)))
						rows.Add(row.Cells.Where(cell => IsVisible(cell, scope)).Select(cell => TextOf(cell, scope)).ToArray());
				}
				else if (c is XRPageInfo info)
					rows.Add(new[] { PageInfoText(info) });
				else if (c.Controls.Count > 0)
					PrintChildren(c, scope);
				else
				{
					var text = TextOf(c, scope);
					if (!string.IsNullOrEmpty(text))
						rows.Add(new[] { text });
				}
			}
		}

		static bool IsVisible(XRControl c, Scope scope)
		{
			var b = c.ExpressionBindings.FirstOrDefault(x => x.PropertyName == "Visible");
			return b == null ? c.Visible : ReportExpression.IsTrue(Evaluate(b.Expression, scope));
		}

		static object Evaluate(string expression, Scope scope)
		{
			try
			{
				return ReportExpression.Evaluate(expression, scope);
			}
			catch (Exception)
			{
				// A broken expression prints as an empty value, as a bad field does.
				return null;
			}
		}

		string PageInfoText(XRPageInfo info)
		{
			// The whole document is made as one page.
			var format = string.IsNullOrEmpty(info.Format) ? (info.PageInfo == PageInfo.NumberOfTotal ? "{0} / {1}" : "{0}") : info.Format;
			// Every page number here is 1 and the total is 1. DevExpress gives each page its own
			// number and the real page count.
			object value = info.PageInfo == PageInfo.DateTime ? (object)DateTime.Now : 1;
			return Format(format, value, 1);
		}

		static string TextOf(XRControl c, Scope scope)
		{
			object value;
			var format = c.TextFormatString;
			var eb = c.ExpressionBindings.FirstOrDefault(x => x.PropertyName == "Text");
			var db = c.DataBindings["Text"];
			if (eb != null)
				value = Evaluate(eb.Expression, scope);
			else if (db != null)
			{
				value = db.DataSource is ParametersDataSource ? scope.Parameter(db.DataMember) : scope.Resolve(ReportData.Split(db.DataMember));
				if (!string.IsNullOrEmpty(db.FormatString))
					format = db.FormatString;
			}
			else
				return EmbeddedFieldsHelper.FieldPattern.Replace(c.Text ?? "", m => ValueText(Evaluate(m.Value, scope), null, c.NullValueText));
			return ValueText(value, format, c.NullValueText);
		}

		static string ValueText(object value, string format, string nullText)
		{
			if (value == null || value is DBNull)
				return nullText ?? "";
			if (value is byte[])
				return "";
			return string.IsNullOrEmpty(format) ? Convert.ToString(value, CultureInfo.CurrentCulture) : Format(format, value);
		}

		static string Format(string format, params object[] values)
		{
			try
			{
				return string.Format(CultureInfo.CurrentCulture, format.Contains("{") ? format : "{0:" + format + "}", values);
			}
			catch (FormatException)
			{
				return Convert.ToString(values[0], CultureInfo.CurrentCulture);
			}
		}
	}
}
