/*
 * Builds, fills and names DevExpress XtraReport layouts for metering reports, and keeps stored
 * report records in step with template files. CreateReport picks a layout builder by report type
 * and object type. Each builder adds DetailReportBand groups through the Add*DetailReport helpers
 * and fills them with XRTable cells bound to ReportDataSet members. PrepareReport later attaches
 * the data set, collects the columns the bindings reach and sets the display name from a file-name
 * template. It then calls a Prepare method that fills the data and adjusts filters, time formats
 * and the visibility of the events bands. Band names and data member paths written during layout
 * must match the ones searched for during preparation.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Native;
using DevExpress.XtraReports.Native.Data;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
	/// <summary>
	/// Every member is static. The band-part and field-name strings below are read each time band
	/// names and bindings are composed, so the layout code and the lookups in the Prepare methods
	/// depend on them holding the same values.
	/// </summary>
	public static class ReportHelper
	{
		public const string TimeStampFieldName = "TimeStamp";
		public const string IndexFieldName = "Index";
		public const string EquipPrefix = "Equip_";
		public const string MeasureSchemePrefix = "Scheme_";
		public const int FileNameTemplateMaxLength = 255;
		public const string FileNameTemplateDefault = "Default";
		public const string FileNameTemplateMeasureScheme = "MeasureScheme";
		public const string FileNameTemplateEquip = "Equip";
		/// <summary>
		/// The archive time column. Layout builders bind date cells to [Time], and FormatTimeFields
		/// finds time cells by looking for [Time] or .Time] in a Text binding, so both rely on this
		/// one name.
		/// </summary>
		public static string TimeFieldName = "Time";
		public static string SourceTimeFieldName = "SourceTime";
		public static string TemperatureOutsideFieldName = "TemperatureOutside";
		public static string SeasonIdFieldName = "SeasonId";
		public static string SeasonTextFieldName = "SeasonText";
		// Колонки таблиц данных отчета (см. ReportItemDataSetHelper.GenerateDataFields)
		public const string TimeSourceFieldName = "TimeArchive";
		public const string TimeReportStartFieldName = "TimeReportStart";
		public const string TimeContractStartFieldName = "TimeContractStart";
		public const string TimeContractEndFieldName = "TimeContractEnd";
		public const string ArchivePeriodFieldName = "ArchivePeriod";
		public const string EventsFieldName = "Events";
		public const string IsEmptyFieldName = "IsEmpty";
		public const string OnOffRecordsColumnName = "OnOffRecords";
		public const string CAARecordsColumnName = "CAARecords";
		public const string InvalidDataColumnName = "InvalidData";
		public const string SchemeFieldPrefix = "Scheme";
		/// <summary>
		/// DetailReport, GroupHeader, Detail, GroupFooter and ReportFooter are suffixes added to a
		/// band group name. The group named Data yields DataDetailReport, DataGroupHeader,
		/// DataDetail and DataGroupFooter. PrepareReportEquip and PrepareReportEquipGroup find the
		/// events bands by composed names such as EventsDetailReport or Events1DetailReport.
		/// </summary>
		public static string DetailReport = "DetailReport";
		public static string GroupHeader = "GroupHeader";
		public static string Detail = "Detail";
		public static string GroupFooter = "GroupFooter";
		public static string ReportFooter = "ReportFooter";
		public static string DataDetailReportName = "Data";
		public static string TotalDetailReportName = "Total";
		public static string EventsDetailReportName = "Events";
		/// <summary>
		/// Fields bound to Name get a wider column in the equipment and balance tables. In the
		/// balance totals table the Name column holds row captions instead of values. SubGroup is
		/// the bit field that UpdateArchiveBalanceGroup tests to split archive rows between the
		/// Data1 and Data2 bands.
		/// </summary>
		public static string FieldOfName = "Name";
		public static string FieldOfSubGroup = "SubGroup";
		/// <summary>
		/// The three built-in templates hold the same text. Square brackets mark optional blocks
		/// that ProcessTemplateBlock drops when no placeholder inside them has a value. Braces mark
		/// placeholders, whose names are the keys of FileNameTemplateParametrs. GetDocumentName
		/// falls back to the Default entry when no stored template applies.
		/// </summary>
		public static readonly ReadOnlyDictionary<string, string> FileNameTemplates = new ReadOnlyDictionary<string, string>(new Dictionary<string, string>()
		{
			[FileNameTemplateDefault] = @"[{Address}, ]{Object}, {Report}[, {ArchiveType}][ ({ReportStartTime} - {ReportEndTime})]",
			[FileNameTemplateMeasureScheme] = @"[{Address}, ]{Object}, {Report}[, {ArchiveType}][ ({ReportStartTime} - {ReportEndTime})]",
			[FileNameTemplateEquip] = @"[{Address}, ]{Object}, {Report}[, {ArchiveType}][ ({ReportStartTime} - {ReportEndTime})]",
		});

		/// <summary>
		/// Keys are the placeholder names a template may use, and values are their user-facing
		/// captions. GetDocumentName builds its replacement map from these keys with empty values.
		/// A placeholder whose name is not a key here is never replaced and stays in the text as
		/// typed.
		/// </summary>
		public static readonly ReadOnlyDictionary<string, string> FileNameTemplateParametrs = new ReadOnlyDictionary<string, string>(new Dictionary<string, string>()
		{
			["Object"] = "Наименование объекта",
			["Report"] = "Наименование отчета",
			["Address"] = "Адрес объекта",
			["ArchiveType"] = "Тип архива",
			["ReportStartTime"] = "Дата/время начала отчетного периода",
			["ReportEndTime"] = "Дата/время окончания отчетного периода",
			["ContractNumber"] = "Номер договора",
		});

		/// <summary>
		/// Lists the seven supported pairings of object type and report type with their display
		/// names. Each key is built from a ReportObjectTypeEnum and a ReportTypeEnum.
		/// GetDocumentName builds the same kind of pair to look up a chosen file-name template.
		/// </summary>
		public static readonly ReadOnlyDictionary<ReportTypeInfo, string> AllReportTypeInfos = new ReadOnlyDictionary<ReportTypeInfo, string>(new Dictionary<ReportTypeInfo, string>()
		{
			[new ReportTypeInfo(ReportObjectTypeEnum.Equip, ReportTypeEnum.ParametersSheet)] = "Ведомость параметров по прибору",
			[new ReportTypeInfo(ReportObjectTypeEnum.MeasureScheme, ReportTypeEnum.ParametersSheet)] = "Ведомость параметров по точке учета",
			[new ReportTypeInfo(ReportObjectTypeEnum.MeasureScheme, ReportTypeEnum.Brarerel)] = "Отчет в формате МОЭК",
			[new ReportTypeInfo(ReportObjectTypeEnum.MeasureScheme, ReportTypeEnum.Passport)] = "Паспорт точки учета",
			[new ReportTypeInfo(ReportObjectTypeEnum.ListOfMeasureSchemes, ReportTypeEnum.Summary)] = "Сводный отчет",
			[new ReportTypeInfo(ReportObjectTypeEnum.BalanceObject, ReportTypeEnum.Balance)] = "Балансовый отчет",
			[new ReportTypeInfo(ReportObjectTypeEnum.MeasureSchemeGroup, ReportTypeEnum.ParametersSheetGroup)] = "Ведомость параметров по группе точек учета",
		});

		#region EquipGroup
		/// <summary>
		/// Lays out a parameter sheet for a group of measurement schemes. After reworking the
		/// header it adds a Data band group when any field has a DeltaField, then a Total group
		/// when any field has a TotalField, then one events group per report item. The groups are
		/// added in that order, so the events lists follow the data and totals tables in the
		/// report.
		/// </summary>
		private static void CreateReportOfEquipGroup(ReportParameters reportParameters, XtraReport report)
		{
			var reportBaseTemplate = new ReportBaseTemplate()
			{
				Parameters = reportParameters,
				TableInfo = reportParameters.ReportTableInfo,
			};
			#region RepHead
			// Шапка
			if (report.Bands[BandKind.ReportHeader] is Band band)
			{
				// Only the first XRTable in the report header is considered.
				if (band.Controls.OfType<XRTable>().FirstOrDefault() is XRTable table)
				{
					// Only templates whose header table has more than two rows are reworked. The
					// first two rows keep their heights, the rest are replaced by one group-name
					// row.
					if (table.Rows.Count > 2)
					{
						//list height TableRow
						List<float> heights = table.Rows.Cast<XRTableRow>().Take(2).Select(c => c.HeightF).ToList();
						float rowHeight = GetRowHeight(reportBaseTemplate);

						//remove TableRow
						for (var i = table.Rows.Count - 1; i >= 2; i--)
							table.Rows.RemoveAt(i);

						XRTableCell cell;
						XRTableRow row;
						table.Rows.Add(row = new XRTableRow());
						row.TextAlignment = TextAlignment.MiddleLeft;
						row.Font = GetFormatType(FormatTypeEnum.Label);
						// heights collects the two kept row heights and then the new row's height,
						// and the header band becomes their sum. With kept rows of 30 and 25 units
						// and a row height of 20, the band and the table become 75 units.
						heights.Add(row.HeightF = rowHeight);
						row.Cells.Add(cell = new XRTableCell());
						// The bracketed text is a DevExpress embedded field that the cell fills at
						// print time from the report settings member. It is not a file-name
						// template block.
						cell.Text = $@"Группа точек учета: [{ReportDataSet.ReportSettingsMember.Path}.Common_Name]";

						// расчёт высоты заголовка
						band.HeightF = table.HeightF = heights.Sum();
						// корректировка высоты TableRow
						for (int i = 0; i < heights.Count; i++)
							table.Rows[i].HeightF = heights[i];
					}
				}
			}
			#endregion
			#region DetailReport
			// Delta fields feed the per-scheme archive columns and total fields feed the Start,
			// End and Diff table. A template with only one kind of field therefore gets only that
			// band group.
			if (reportParameters.ReportTableInfo.Fields.Any(it => it.DeltaField != null))
				AddDataTablesOfEquipGroup(AddEquipDetailReport(report, DataDetailReportName), reportBaseTemplate);
			if (reportParameters.ReportTableInfo.Fields.Any(it => it.TotalField != null))
				AddRepFooterTableOfEquipGroup(AddTotalDetailReport(report, TotalDetailReportName), reportBaseTemplate);
			for (int i = 0; i < reportParameters.ReportTableInfo.ReportItems.Count; i++)
			{
				var reportItem = reportParameters.ReportTableInfo.ReportItems[i];
				// Each scheme gets its own events band, numbered from 1. The number must match the
				// ActiveEvents member name and the band name looked up in PrepareReportEquipGroup.
				AddEventsTablesOfEquipGroup(AddEventsDetailReport(report, $"{EventsDetailReportName}{i + 1}", $"Report.ActiveEvents.ActiveEvents{i + 1}"), reportBaseTemplate, i);
			}
			#endregion
		}
		/// <summary>
		/// Fills the header, detail and footer bands of a Data group with one table each. Fields
		/// are grouped by ReportItemIndex, so each scheme gets its own run of columns after a
		/// shared date column. The scheme with index i reads rows from Archive{i+1}, sums from
		/// SumOfArchive.Sum{i+1} and averages from AvgOfArchive.Avg{i+1}. Column widths are
		/// computed once and reused in every band, which keeps the columns of the three tables
		/// aligned.
		/// </summary>
		private static void AddDataTablesOfEquipGroup(XtraReportBase report, ReportBaseTemplate reportBaseTemplate)
		{
			var bandKinds = new BandKind[] { BandKind.GroupHeader, BandKind.Detail, BandKind.GroupFooter };
			Band band = null;
			XRTable table = null;
			XRTableRow row = null;
			XRTableCell cell = null;
			// Only fields with a DeltaField take part. The elements of each group are the
			// DeltaField objects themselves, and they supply the captions, bindings, formats and
			// summary functions.
			var groups = reportBaseTemplate.TableInfo.Fields.Where(it => it.DeltaField != null).GroupBy(it => it.ReportItemIndex, it => it.DeltaField).ToList();
			float rowHeight = GetRowHeight(reportBaseTemplate);
			float allWidth = GetPageWidth(report.RootReport);
			int colCount = groups.SelectMany(it => it).Count() + 1;
			int extraCount = groups.SelectMany(it => it).Where(it => it.Binding == "Events").Count() + 1;
			// One extra width unit goes to the date column and one to each "Events" field. The
			// remainder is split evenly over all columns, including the date column.
			float freeWidth = allWidth - extraCount * ReportBaseTemplate.extraDataFieldWidth;
			// Example: allWidth 1000, extraDataFieldWidth 40 and four fields, one of them Events,
			// give colCount 5, extraCount 2, freeWidth 920 and colWidth 184. The date and Events
			// cells get 224 each and the other three get 184, which adds up to 1000.
			float colWidth = freeWidth / colCount;
			foreach (var bandKind in bandKinds)
			{
				band = report.Bands[bandKind];
				band.Controls.Add(table = new XRTable());
				table.BeginInit();
				table.LocationF = new PointF(0, 0);
				table.WidthF = allWidth;
				switch (bandKind)
				{
					case BandKind.GroupHeader:
						// The header table has two rows. The first row's date cell has RowSpan 2
						// and covers both rows, and one caption cell per scheme follows it. The
						// second row, built below, starts with a cell of the same width so that
						// its field captions line up under the right schemes.
						table.HeightF = rowHeight * 2;
						band.HeightF = rowHeight * 2;
						table.Rows.Add(row = new XRTableRow());
						row.TextAlignment = TextAlignment.MiddleCenter;
						row.Font = ReportBaseTemplate.FontHeader;
						row.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Top | BorderSide.Bottom;
						row.Cells.Add(cell = new XRTableCell());
						cell.WidthF = colWidth + ReportBaseTemplate.extraDataFieldWidth;
						cell.Text = @"Дата";
						cell.RowSpan = 2;
						foreach (var group in groups)
						{
							row.Cells.Add(cell = new XRTableCell());
							cell.ExpressionBindings.Add(new ExpressionBinding("Text", $@"SettingsOfArchive.Settings{group.Key + 1}.Common_Name"));
							// The group caption spans the widths of its fields. The lambda also
							// assigns cell.WidthF as a side effect, but the final assignment is
							// the sum.
							cell.WidthF = group.Sum(field => field.Binding == "Events" ? colWidth + ReportBaseTemplate.extraDataFieldWidth : cell.WidthF = colWidth);
						}
						table.Rows.Add(row = new XRTableRow());
						row.TextAlignment = TextAlignment.MiddleCenter;
						row.Font = ReportBaseTemplate.FontHeader;
						row.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Top | BorderSide.Bottom;
						row.Cells.Add(cell = new XRTableCell());
						cell.WidthF = colWidth + ReportBaseTemplate.extraDataFieldWidth;
						break;
					case BandKind.Detail:
						table.HeightF = rowHeight;
						band.HeightF = rowHeight;
						table.Rows.Add(row = new XRTableRow());
						row.TextAlignment = TextAlignment.MiddleRight;
						row.Font = ReportBaseTemplate.FontData;
						row.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
						row.Cells.Add(cell = new XRTableCell());
						cell.WidthF = colWidth + ReportBaseTemplate.extraDataFieldWidth;
						cell.ExpressionBindings.Add(new ExpressionBinding("Text", "[" + TimeFieldName + "]"));
						cell.TextFormatString = ArchiveTimeSpan.FromArchiveType(reportBaseTemplate.Parameters.ArchiveType).GetDateTimeFormatXRBinding();
						cell.TextAlignment = TextAlignment.MiddleCenter;
						break;
					case BandKind.GroupFooter:
						table.HeightF = rowHeight;
						// The footer band is twice the row height while its table is one row high,
						// so a blank row's space follows the totals.
						band.HeightF = rowHeight * 2;
						table.Rows.Add(row = new XRTableRow());
						row.TextAlignment = TextAlignment.MiddleRight;
						row.Font = GetFormatType(FormatTypeEnum.TableSummary);
						row.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
						row.Cells.Add(cell = new XRTableCell());
						cell.WidthF = colWidth + ReportBaseTemplate.extraDataFieldWidth;
						cell.Text = @"Итого";
						cell.TextAlignment = TextAlignment.MiddleCenter;
						break;
				}
				// row holds the last row the switch added. In the group header this puts the field
				// captions in the second row. In the other bands the values follow the date or
				// total cell. The group and field order here must match the caption row built
				// above.
				foreach (var group in groups)
				{
					foreach (var field in group)
					{
						row.Cells.Add(cell = new XRTableCell());
						if (field.Binding == "Events")
							cell.WidthF = colWidth + ReportBaseTemplate.extraDataFieldWidth;
						else
							cell.WidthF = colWidth;
						switch (bandKind)
						{
							case BandKind.GroupHeader:
								cell.Text = field.Caption;
								break;
							case BandKind.Detail:
								// For example, a field in the scheme with ReportItemIndex 0 and
								// binding X is read from [Archive1].[X].
								cell.ExpressionBindings.Add(new ExpressionBinding("Text", $@"[Archive{group.Key + 1}].[{field.Binding}]"));
								cell.TextFormatString = field.Format;
								cell.Padding = new PaddingInfo(0, 2, 0, 0);
								cell.TextAlignment = TextAlignment.MiddleRight;
								cell.NullValueText = @"-";
								break;
							case BandKind.GroupFooter:
								// A field whose SummaryFunc is neither sumSum nor sumAvg gets an
								// empty footer cell that still keeps the column width.
								if (field.SummaryFunc == "sumSum")
								{
									cell.ExpressionBindings.Add(new ExpressionBinding("Text", $@"[SumOfArchive].[Sum{group.Key + 1}].[{field.Binding}]"));
									cell.TextFormatString = field.Format;
									cell.WordWrap = false;
								}
								else if (field.SummaryFunc == "sumAvg")
								{
									cell.ExpressionBindings.Add(new ExpressionBinding("Text", $@"[AvgOfArchive].[Avg{group.Key + 1}].[{field.Binding}]"));
									cell.TextFormatString = field.Format;
									cell.WordWrap = false;
								}
								break;
						}
					}
				}
				table.EndInit();
			}
		}
		/// <summary>
		/// Builds one footer table with every scheme side by side. Each scheme gets a caption cell
		/// in the first row and a date column plus one column per TotalField in the second caption
		/// row. It then fills three rows bound to its Start, End and Diff members. The table sits
		/// in the report footer of a Total group bound to the report member.
		/// </summary>
		private static void AddRepFooterTableOfEquipGroup(XtraReportBase report, ReportBaseTemplate reportBaseTemplate)
		{
			var groups = reportBaseTemplate.TableInfo.Fields.Where(it => it.TotalField != null).GroupBy(it => it.ReportItemIndex, it => it.TotalField).ToList();
			float rowHeight = GetRowHeight(reportBaseTemplate);
			float allWidth = GetPageWidth(report.RootReport);
			// Each group adds a date column, hence the group count is added to the column count,
			// and each group's date column also takes an extra width unit.
			int colCount = groups.SelectMany(it => it).Count() + groups.Count;
			int extraCount = groups.Count;
			// Example: allWidth 1000, extraDataFieldWidth 40 and two groups with 3 and 2 fields
			// give colCount 7 and a colWidth of 920/7, about 131.4. The first scheme caption then
			// spans about 565.7 and the second about 434.3, which adds up to 1000.
			float colWidth = (allWidth - extraCount * ReportBaseTemplate.extraDataFieldWidth) / colCount;
			XRTable table = null;
			XRTableRow row = null;
			XRTableCell cell = null;
			Band band = report.Bands[BandKind.ReportFooter];
			band.Controls.Add(table = new XRTable());
			table.LocationF = new PointF(0, 0);
			table.WidthF = allWidth;
			table.BeginInit();
			table.Rows.Add(row = new XRTableRow());
			row.HeightF = rowHeight;
			row.TextAlignment = TextAlignment.MiddleCenter;
			row.Font = ReportBaseTemplate.FontHeader;
			row.Borders = BorderSide.All;
			foreach (var group in groups)
			{
				row.Cells.Add(cell = new XRTableCell());
				// The group caption spans its date column plus all its field columns.
				cell.WidthF = colWidth + ReportBaseTemplate.extraDataFieldWidth + group.Count() * colWidth;
				cell.ExpressionBindings.Add(new ExpressionBinding("Text", $"Settings.Settings{group.Key + 1}.Common_Name"));
			}
			table.Rows.Add(row = new XRTableRow());
			row.HeightF = rowHeight;
			row.TextAlignment = TextAlignment.MiddleCenter;
			row.Font = ReportBaseTemplate.FontHeader;
			row.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
			foreach (var group in groups)
			{
				row.Cells.Add(cell = new XRTableCell());
				cell.WidthF = colWidth + ReportBaseTemplate.extraDataFieldWidth;
				cell.Text = @"Дата";
				foreach (var field in group)
				{
					row.Cells.Add(cell = new XRTableCell());
					cell.WidthF = colWidth;
					cell.Text = field.Caption;
				}
			}
			// Each pass adds one data row. The member name is used to build the binding path of
			// every cell in that row.
			foreach (var member in new[] { "Start", "End", "Diff" })
			{
				table.Rows.Add(row = new XRTableRow());
				row.HeightF = rowHeight;
				row.TextAlignment = TextAlignment.MiddleCenter;
				row.Font = ReportBaseTemplate.FontData;
				row.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
				foreach (var group in groups)
				{
					// Binds to the Start, End and Diff rows of group N, for example
					// "[Start].[Start2]". Diff rows leave the date cell empty.
					var memberPath = $"[{member}].[{member}{group.Key + 1}]";
					row.Cells.Add(cell = new XRTableCell());
					cell.WidthF = colWidth + ReportBaseTemplate.extraDataFieldWidth;
					cell.TextAlignment = TextAlignment.MiddleCenter;
					if (member != "Diff")
					{
						cell.ExpressionBindings.Add(new ExpressionBinding("Text", memberPath + ".[" + TimeFieldName + "]"));
						cell.TextFormatString = ArchiveTimeSpan.FromArchiveType(reportBaseTemplate.Parameters.ArchiveType).GetDateTimeFormatXRBinding();
						cell.NullValueText = @"-";
					}
					foreach (var field in group)
					{
						row.Cells.Add(cell = new XRTableCell());
						cell.WidthF = colWidth;
						cell.ExpressionBindings.Add(new ExpressionBinding("Text", memberPath + ".[" + field.Binding + "]"));
						cell.TextFormatString = field.Format;
						cell.Padding = new PaddingInfo(0, 2, 0, 0);
						cell.TextAlignment = TextAlignment.MiddleRight;
						cell.NullValueText = @"-";
					}
				}
			}
			// Two caption rows plus the Start, End and Diff rows give five rows. With a row height
			// of 20 the table is 100 units high and the band 120, which leaves one blank row's
			// space.
			table.HeightF = rowHeight * table.Rows.Count;
			table.EndInit();
			band.HeightF = rowHeight * table.Rows.Count + rowHeight;
			// KeepTogether asks the report to keep the footer's content on one page rather than
			// split the table.
			band.KeepTogether = true;
			// The total table lives in the report footer, so the detail band is collapsed to avoid
			// a blank row for each data record.
			report.Bands[BandKind.Detail].HeightF = 0;
		}
		/// <summary>
		/// Fills one scheme's events group. The header has a caption row bound to that scheme's
		/// settings and a column caption row, and the detail row shows each event's Number and
		/// Name. reportItemIndex must be the same zero-based index used in the band name and data
		/// member, because Settings{index+1} is read here.
		/// </summary>
		private static void AddEventsTablesOfEquipGroup(XtraReportBase report, ReportBaseTemplate reportBaseTemplate, int reportItemIndex)
		{
			var bandKinds = new BandKind[] { BandKind.GroupHeader, BandKind.Detail };
			Band band = null;
			XRTable table = null;
			XRTableRow row = null;
			XRTableCell cell = null;
			XRLabel label = null;
			float rowHeight = GetRowHeight(reportBaseTemplate);
			float allWidth = GetPageWidth(report.RootReport);
			foreach (var bandKind in bandKinds)
			{
				band = report.Bands[bandKind];
				band.Controls.Add(table = new XRTable());
				table.BeginInit();
				table.LocationF = new PointF(0, 0);
				table.WidthF = allWidth;
				switch (bandKind)
				{
					case BandKind.GroupHeader:
						table.Rows.Add(row = new XRTableRow());
						row.WidthF = allWidth;
						row.Font = GetFormatType(FormatTypeEnum.TableHeader);
						row.Borders = BorderSide.All;
						row.Cells.Add(cell = new XRTableCell());
						cell.WidthF = allWidth;
						cell.TextAlignment = TextAlignment.MiddleLeft;
						cell.Padding = new PaddingInfo(5, 0, 0, 0, GraphicsDpi.TenthsOfAMillimeter);
						cell.ExpressionBindings.Add(new ExpressionBinding("Text", $"Report.Settings.Settings{reportItemIndex + 1}.Common_Name"));

						table.Rows.Add(row = new XRTableRow());
						row.Font = GetFormatType(FormatTypeEnum.TableHeader);
						row.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
						row.Cells.Add(cell = new XRTableCell());
						cell.TextAlignment = TextAlignment.MiddleCenter;
						// The code column is fixed at 380 report units and the description column
						// takes the rest of the printable width. Both header rows and the detail
						// row share these two column widths.
						cell.WidthF = 380f;
						cell.Text = @"Код события";
						row.Cells.Add(cell = new XRTableCell());
						cell.TextAlignment = TextAlignment.MiddleLeft;
						cell.Padding = new PaddingInfo(5, 0, 0, 0, GraphicsDpi.TenthsOfAMillimeter);
						cell.WidthF = allWidth - 380f;
						cell.Text = @"Описание";
						break;
					case BandKind.Detail:
						table.Rows.Add(row = new XRTableRow());
						row.Font = GetFormatType(FormatTypeEnum.TableData);
						row.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
						row.Cells.Add(cell = new XRTableCell());
						cell.TextAlignment = TextAlignment.MiddleCenter;
						cell.WidthF = 380f;
						cell.ExpressionBindings.Add(new ExpressionBinding("Text", $"[Number]"));
						row.Cells.Add(cell = new XRTableCell());
						cell.TextAlignment = TextAlignment.MiddleLeft;
						cell.Padding = new PaddingInfo(5, 0, 0, 0, GraphicsDpi.TenthsOfAMillimeter);
						cell.WidthF = allWidth - 380f;
						cell.ExpressionBindings.Add(new ExpressionBinding("Text", $"[Name]"));
						break;
				}
				// All rows get the same height, so the header band is two rows tall and the detail
				// band is one row tall.
				table.Rows.Cast<XRTableRow>().ForEach(it => it.HeightF = rowHeight);
				table.HeightF = rowHeight * table.Rows.Count;
				table.EndInit();
				band.HeightF = rowHeight * table.Rows.Count;
			}
			// After the loop the footer band gets a 5-unit label and one row's height, which
			// leaves a gap after each scheme's events list.
			band = report.Bands[BandKind.ReportFooter];
			band.Controls.Add(label = new XRLabel());
			label.HeightF = 5;
			band.HeightF = rowHeight;
		}
		#endregion
		#region Summary
		/// <summary>
		/// Lays out a summary report. The header rework matches CreateReportOfEquipGroup, including
		/// its label. When any field has a DeltaField, one Data group is added and filled by
		/// AddDataTablesOfSubGroupBalance with an empty subgroup caption, so the Name column header
		/// shows the field's own caption.
		/// </summary>
		private static void CreateReportOfSummary(ReportParameters reportParameters, XtraReport report)
		{
			ReportBaseTemplate reportBaseTemplate = new ReportBaseTemplate
			{
				Parameters = reportParameters,
				TableInfo = reportParameters.ReportTableInfo,
			};
			#region RepHead
			// Шапка
			if (report.Bands[BandKind.ReportHeader] is Band band)
			{
				if (band.Controls.OfType<XRTable>().FirstOrDefault() is XRTable table)
				{
					if (table.Rows.Count > 2)
					{
						//list height TableRow
						List<float> heights = table.Rows.Cast<XRTableRow>().Take(2).Select(c => c.HeightF).ToList();
						float rowHeight = GetRowHeight(reportBaseTemplate);

						//remove TableRow
						for (var i = table.Rows.Count - 1; i >= 2; i--)
							table.Rows.RemoveAt(i);

						XRTableCell cell;
						XRTableRow row;
						table.Rows.Add(row = new XRTableRow());
						row.TextAlignment = TextAlignment.MiddleLeft;
						row.Font = GetFormatType(FormatTypeEnum.Label);
						heights.Add(row.HeightF = rowHeight);
						row.Cells.Add(cell = new XRTableCell());
						cell.Text = $@"Группа точек учета: [{ReportDataSet.ReportSettingsMember.Path}.Common_Name]";

						// расчёт высоты заголовка
						band.HeightF = table.HeightF = heights.Sum();
						// корректировка высоты TableRow
						for (int i = 0; i < heights.Count; i++)
							table.Rows[i].HeightF = heights[i];
					}
				}
			}
			#endregion
			#region DetailReport
			if (reportParameters.ReportTableInfo.Fields.Any(it => it.DeltaField != null))
				AddDataTablesOfSubGroupBalance(AddEquipDetailReport(report, DataDetailReportName), reportBaseTemplate, string.Empty);
			#endregion
		}
		#endregion
		#region BalanceGroup
		/// <summary>
		/// Lays out a balance report. It reworks the header in the same way with its own label,
		/// then adds three band groups when any field has a DeltaField. The first group, Data, is
		/// bound to the report member and holds the totals table. Data1 and Data2 are archive
		/// groups for the two subgroups. UpdateArchiveBalanceGroup later filters bands by these
		/// name prefixes, so the names must stay in step with it.
		/// </summary>
		private static void CreateReportOfBalanceGroup(ReportParameters reportParameters, XtraReport report)
		{
			var reportBaseTemplate = new ReportBaseTemplate()
			{
				Parameters = reportParameters,
				TableInfo = reportParameters.ReportTableInfo,
			};
			#region RepHead
			// Шапка
			if (report.Bands[BandKind.ReportHeader] is Band band)
			{
				if (band.Controls.OfType<XRTable>().FirstOrDefault() is XRTable table)
				{
					if (table.Rows.Count > 2)
					{
						//list height TableRow
						List<float> heights = table.Rows.Cast<XRTableRow>().Take(2).Select(c => c.HeightF).ToList();
						float rowHeight = GetRowHeight(reportBaseTemplate);

						//remove TableRow
						for (var i = table.Rows.Count - 1; i >= 2; i--)
							table.Rows.RemoveAt(i);

						XRTableCell cell;
						XRTableRow row;
						table.Rows.Add(row = new XRTableRow());
						row.TextAlignment = TextAlignment.MiddleLeft;
						row.Font = GetFormatType(FormatTypeEnum.Label);
						heights.Add(row.HeightF = rowHeight);
						row.Cells.Add(cell = new XRTableCell());
						cell.Text = $@"Балансовая группа: [{ReportDataSet.ReportSettingsMember.Path}.Common_Name]";

						// расчёт высоты заголовка
						band.HeightF = table.HeightF = heights.Sum();
						// корректировка высоты TableRow
						for (int i = 0; i < heights.Count; i++)
							table.Rows[i].HeightF = heights[i];
					}
				}
			}
			#endregion
			#region DetailReport
			if (reportParameters.ReportTableInfo.Fields.Any(it => it.DeltaField != null))
			{
				// The totals group uses the plain Data name, but its data member is the report
				// member rather than the archive member. UpdateArchiveBalanceGroup therefore skips
				// it, and its name does not match the Data1 or Data2 prefix.
				AddSumTableOfBalance(AddSumDetailReport(report, DataDetailReportName), reportBaseTemplate);
				AddDataTablesOfSubGroupBalance(AddEquipDetailReport(report, DataDetailReportName + "1"), reportBaseTemplate, "Источники");
				AddDataTablesOfSubGroupBalance(AddEquipDetailReport(report, DataDetailReportName + "2"), reportBaseTemplate, "Потребители");
			}
			#endregion
		}
		/// <summary>
		/// Runs after the balance data is filled. For each report base bound to the archive member
		/// it splits the current filter into AND operands and keeps them. For bands named Data1 or
		/// Data2 it adds the subgroup condition once. Bands with other names keep their own
		/// operands, written back in the same form.
		/// </summary>
		private static void UpdateArchiveBalanceGroup(XtraReport report, ReportParameters reportParameters)
		{
			List<XtraReportBase> xtraReportBases = new List<XtraReportBase>() { report };
			xtraReportBases.AddRange(report.AllControls<XtraReportBase>());
			foreach (var rep in xtraReportBases)
			{
				if (rep.DataMember != ReportDataSet.ReportArchiveMember.Path)
					continue;
				CriteriaOperator mainDetailFilter = null;
				// Name prefixes "Data1" and "Data2" match the bands built for sources and
				// consumers. Bit 1 or bit 2 of SubGroup selects the rows, so one row with both
				// bits shows in both tables.
				if (rep.Name.StartsWith(DataDetailReportName + "1"))
					mainDetailFilter = new BinaryOperator(
						new BinaryOperator(FieldOfSubGroup, 1, BinaryOperatorType.BitwiseAnd),
						new ConstantValue(1),
						BinaryOperatorType.Equal);
				else if (rep.Name.StartsWith(DataDetailReportName + "2"))
					mainDetailFilter = new BinaryOperator(
						new BinaryOperator(FieldOfSubGroup, 2, BinaryOperatorType.BitwiseAnd),
						new ConstantValue(2),
						BinaryOperatorType.Equal);
				// Breaks an existing top-level AND filter into its operands so the subgroup
				// condition can be merged without nesting a new AND each time the report is
				// prepared.
				var fitltePart = CriteriaOperator.TryParse(rep.FilterString);
				List<CriteriaOperator> filters = new List<CriteriaOperator>();
				if (!ReferenceEquals(fitltePart, null))
				{
					if (fitltePart is GroupOperator groupOperator && groupOperator.OperatorType == GroupOperatorType.And)
						filters.AddRange(groupOperator.Operands);
					else
						filters.Add(fitltePart);
				}
				List<CriteriaOperator> newFilter = new List<CriteriaOperator>();
				bool hasMainDetailFilter = false;
				foreach (var filter in filters)
				{
					if (!ReferenceEquals(mainDetailFilter, null) && !ReferenceEquals(filter, null))
					{
						var myOperand = filter;
						// Operators are compared by their string form. The first copy of the
						// subgroup condition is kept and later copies are dropped, so repeated
						// calls stay idempotent.
						if (myOperand.ToString() == mainDetailFilter.ToString())
						{
							if (hasMainDetailFilter)
								continue;
							hasMainDetailFilter = true;
							newFilter.Add(filter);
							continue;
						}
					}
					newFilter.Add(filter);
				}
				// A band that had no copy of the condition gets it appended after its existing
				// operands.
				if (!ReferenceEquals(mainDetailFilter, null) && !hasMainDetailFilter)
				{
					newFilter.Add(mainDetailFilter);
				}
				// An empty list clears the filter, a single operand is stored bare, and two or
				// more operands are joined with AND.
				if (newFilter.Count == 1)
					rep.FilterString = newFilter[0].ToString();
				else if (newFilter.Count > 1)
					rep.FilterString = new GroupOperator(GroupOperatorType.And, newFilter).ToString();
				else
					rep.FilterString = null;
			}
		}
		/// <summary>
		/// Adds a detail report group bound to the report member with only a detail band. Its table
		/// therefore prints for the records of the report member rather than for each archive row.
		/// BeginUpdate and EndUpdate bracket the band changes so the report applies them together.
		/// </summary>
		private static XtraReportBase AddSumDetailReport(XtraReport report, string name)
		{
			report.BeginUpdate();
			var detailReportBand = new DetailReportBand()
			{
				Name = name + DetailReport,
				DataMember = ReportDataSet.ReportMember.Path,
			};
			report.Bands.Add(detailReportBand);

			var detail = new DetailBand()
			{
				Name = name + Detail,
			};
			detailReportBand.Bands.Add(detail);
			report.EndUpdate();
			return detailReportBand;
		}
		/// <summary>
		/// Builds one five-row table in the detail band: captions, the two subgroup sums, their
		/// difference, and the difference as a percentage of the first sum. Only the Name field and
		/// fields whose SummaryFunc is sumSum take part. The Name column carries the row captions,
		/// and the other columns bind to the ReportSubGroupSum1 and ReportSubGroupSum2 members.
		/// </summary>
		private static void AddSumTableOfBalance(XtraReportBase report, ReportBaseTemplate reportBaseTemplate)
		{
			Band detail = null;
			XRTable table = null;
			XRTableRow row = null;
			XRTableCell cell = null;
			ReportField[] fields = reportBaseTemplate.TableInfo.Fields.Where(it => it.DeltaField != null && (it.DeltaField.Binding == FieldOfName || it.DeltaField.SummaryFunc == "sumSum")).Select(it => it.DeltaField).ToArray();
			float rowHeight = GetRowHeight(reportBaseTemplate);
			float allWidth = GetPageWidth(report.RootReport);
			float internalWidth = allWidth;
			// The name field gets double width: one column's share is removed from the total
			// before splitting, then that field takes two shares. With 4 fields on 1000 units this
			// gives 750/4 = 187.5, and the name column gets 375.
			float w = internalWidth / fields.Length;
			if (fields.Any(it => it.Binding == FieldOfName))
				internalWidth -= w;
			// Without a Name field nothing is taken off, and every column gets an equal share of
			// the full width.
			var width = internalWidth / fields.Length;
			detail = report.Bands[BandKind.Detail];
			detail.Controls.Add(table = new XRTable());
			table.BeginInit();
			table.LocationF = new PointF(0, 0);
			table.HeightF = 5 * rowHeight;
			table.WidthF = allWidth;
			// The row index drives both the row styling and the cell contents. Index 0 is the
			// caption row, 1 and 2 are the subgroup sums, 3 is the difference and 4 is the
			// percentage, which is styled as a summary row.
			for (int i = 0; i < 5; i++)
			{
				table.Rows.Add(row = new XRTableRow());
				switch (i)
				{
					case 0:
						row.TextAlignment = TextAlignment.MiddleCenter;
						row.Font = ReportBaseTemplate.FontHeader;
						row.Borders = BorderSide.All;
						break;
					case 1:
					case 2:
					case 3:
						row.TextAlignment = TextAlignment.MiddleRight;
						row.Font = ReportBaseTemplate.FontData;
						row.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
						break;
					case 4:
						row.TextAlignment = TextAlignment.MiddleRight;
						row.Font = GetFormatType(FormatTypeEnum.TableSummary);
						row.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
						break;
				}
				foreach (var field in fields)
				{
					row.Cells.Add(cell = new XRTableCell());
					if (field.Binding == FieldOfName)
					{
						cell.WidthF = width * 2;
					}
					else
						cell.WidthF = width;

					switch (i)
					{
						case 0:
							if (field.Binding == FieldOfName)
							{
								cell.Text = "";
								// The header cell over the name column stays blank. The continue
								// only skips the remaining switch for this field.
								continue;
							}
							cell.Text = field.Caption;
							break;
						case 1: // include
						case 2: // exclude
							if (field.Binding == FieldOfName)
							{
								cell.Text = i == 1 ? "Источники" : "Потребители";
								cell.Padding = new PaddingInfo(2, 0, 0, 0);
								cell.TextAlignment = TextAlignment.MiddleLeft;
							}
							else
							{
								if (i == 1)
									cell.ExpressionBindings.Add(new ExpressionBinding("Text", "[" + ReportDataSetBalance.ReportSubGroupSum1Member.Name + "].[" + field.Binding + "]"));
								else
									cell.ExpressionBindings.Add(new ExpressionBinding("Text", "[" + ReportDataSetBalance.ReportSubGroupSum2Member.Name + "].[" + field.Binding + "]"));
								cell.TextFormatString = field.Format;
								cell.Padding = new PaddingInfo(0, 2, 0, 0);
								cell.NullValueText = @"-";
							}
							break;
						case 3: // diff
						case 4: // diff
							if (field.Binding == FieldOfName)
							{
								cell.Text = i == 3 ? "Небаланс" : "Небаланс, %";
								cell.Padding = new PaddingInfo(2, 0, 0, 0);
								cell.TextAlignment = TextAlignment.MiddleLeft;
							}
							else
							{
								// The difference row subtracts the second subgroup sum from the
								// first. The percentage row divides that difference by the first
								// sum and multiplies by 100. When the first sum is zero it takes
								// the Iif's third branch instead of dividing. Sums of 200 and 190
								// give a difference of 10 and a percentage of 5.
								if (i == 3)
									cell.ExpressionBindings.Add(new ExpressionBinding("Text", "[" + ReportDataSetBalance.ReportSubGroupSum1Member.Name + "].[" + field.Binding + "] - [" + ReportDataSetBalance.ReportSubGroupSum2Member.Name + "].[" + field.Binding + "]"));
								else if (i == 4)
									cell.ExpressionBindings.Add(new ExpressionBinding("Text", "Iif([" + ReportDataSetBalance.ReportSubGroupSum1Member.Name + "].[" + field.Binding + "] != 0, ([" + ReportDataSetBalance.ReportSubGroupSum1Member.Name + "].[" + field.Binding + "] - [" + ReportDataSetBalance.ReportSubGroupSum2Member.Name + "].[" + field.Binding + "]) / [" + ReportDataSetBalance.ReportSubGroupSum1Member.Name + "].[" + field.Binding + "] * 100, ?)"));
								cell.Padding = new PaddingInfo(0, 2, 0, 0);
								cell.TextFormatString = field.Format;
								cell.WordWrap = false;
							}
							break;
					}
				}
			}
			table.EndInit();
			// The detail band is one row taller than the five-row table, which leaves a gap before
			// the next group.
			detail.HeightF = table.HeightF + rowHeight;
		}
		/// <summary>
		/// Fills the header, detail and footer of one archive group with one single-row table per
		/// band and one column per DeltaField. As in AddSumTableOfBalance, the Name column is twice
		/// as wide. The footer totals sumSum fields with a report summary and leaves other value
		/// columns blank. A subGroupCaption that is not blank replaces the caption over the Name
		/// column.
		/// </summary>
		private static void AddDataTablesOfSubGroupBalance(XtraReportBase report, ReportBaseTemplate reportBaseTemplate, string subGroupCaption)
		{
			var bandKinds = new BandKind[] { BandKind.GroupHeader, BandKind.Detail, BandKind.GroupFooter };
			Band band = null;
			XRTable table = null;
			XRTableRow row = null;
			XRTableCell cell = null;
			ReportField[] fields = reportBaseTemplate.TableInfo.Fields.Where(it => it.DeltaField != null).Select(it => it.DeltaField).ToArray();
			float rowHeight = GetRowHeight(reportBaseTemplate);
			float allWidth = GetPageWidth(report.RootReport);
			float internalWidth = allWidth;
			float w = internalWidth / fields.Length;
			if (fields.Any(it => it.Binding == FieldOfName))
				internalWidth -= w;
			var width = internalWidth / fields.Length;
			foreach (var bandKind in bandKinds)
			{
				band = report.Bands[bandKind];
				band.Controls.Add(table = new XRTable());
				table.BeginInit();
				table.LocationF = new PointF(0, 0);
				table.HeightF = rowHeight;
				table.WidthF = allWidth;
				table.Rows.Add(row = new XRTableRow());
				switch (bandKind)
				{
					case BandKind.GroupHeader:
						row.TextAlignment = TextAlignment.MiddleCenter;
						row.Font = ReportBaseTemplate.FontHeader;
						row.Borders = BorderSide.All;
						break;
					case BandKind.Detail:
						row.TextAlignment = TextAlignment.MiddleRight;
						row.Font = ReportBaseTemplate.FontData;
						row.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
						break;
					case BandKind.GroupFooter:
						row.TextAlignment = TextAlignment.MiddleRight;
						row.Font = GetFormatType(FormatTypeEnum.TableSummary);
						row.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
						break;
				}
				foreach (var field in fields)
				{
					row.Cells.Add(cell = new XRTableCell());
					if (field.Binding == FieldOfName)
					{
						cell.WidthF = width * 2;
					}
					else
						cell.WidthF = width;

					switch (bandKind)
					{
						case BandKind.GroupHeader:
							if (field.Binding == FieldOfName && !StringHelper.IsNullOrWhiteSpace(subGroupCaption))
							{
								cell.Text = subGroupCaption;
								// The subgroup caption replaces the header over the name column
								// when one is given.
								continue;
							}
							cell.Text = field.Caption;
							break;
						case BandKind.Detail:
							if (field.Binding == FieldOfName)
							{
								cell.ExpressionBindings.Add(new ExpressionBinding("Text", "[" + field.Binding + "]"));
								cell.Padding = new PaddingInfo(2, 0, 0, 0);
								cell.TextAlignment = TextAlignment.MiddleLeft;
							}
							else
							{
								cell.ExpressionBindings.Add(new ExpressionBinding("Text", "[" + field.Binding + "]"));
								cell.TextFormatString = field.Format;
								cell.Padding = new PaddingInfo(0, 2, 0, 0);
								cell.NullValueText = @"-";
							}
							break;
						case BandKind.GroupFooter:
							if (field.Binding == FieldOfName)
							{
								cell.Text = @"Итого";
								cell.TextAlignment = TextAlignment.MiddleCenter;
							}
							else if (field.SummaryFunc == "sumSum")
							{
								// The expression is the SummaryFunc name applied to the column,
								// for example sumSum([X]). The report therefore computes the total
								// at print time from the bound rows.
								cell.ExpressionBindings.Add(new ExpressionBinding("Text", field.SummaryFunc + "([" + field.Binding + "])"));
								// A group-running summary, so the total covers only the rows of
								// this detail band.
								cell.Summary.Running = SummaryRunning.Group;
								cell.Summary.IgnoreNullValues = true;
								cell.Padding = new PaddingInfo(0, 2, 0, 0);
								cell.TextFormatString = field.Format;
								cell.WordWrap = false;
							}
							break;
					}
				}
				table.EndInit();
				switch (bandKind)
				{
					case BandKind.GroupHeader:
					case BandKind.Detail:
						band.HeightF = rowHeight;
						break;
					case BandKind.GroupFooter:
						band.HeightF = rowHeight + rowHeight;
						break;
				}
			}
		}
		#endregion
		#region Equip
		/// <summary>
		/// Lays out a parameter sheet for one piece of equipment or one measurement scheme. The
		/// flow limit cells in the header may be cleared first. A Data group is then added when
		/// some field has a DeltaField and a Total group when some field has a TotalField. An
		/// Events group is added in every case.
		/// </summary>
		private static void CreateReportOfEquip(ReportParameters reportParameters, XtraReport report)
		{
			var reportBaseTemplate = new ReportBaseTemplate()
			{
				Parameters = reportParameters,
				TableInfo = reportParameters.ReportTableInfo,
			};
			// Шапка
			if (report.Bands[BandKind.ReportHeader] is Band band)
			{
				// Flow limit cells are blanked for equipment that is not a heat meter, and for
				// schemes that have none of the SO, SV or GVS systems.
				bool hideFlowLimits = false;
				if (reportBaseTemplate.TableInfo.ReportObjectType == ReportObjectTypeEnum.Equip &&
					reportBaseTemplate.TableInfo.ReportItem.EquipTypeCode.HasValue)
				{
					// When no type maker is found for the code, hideFlowLimits stays false and the
					// cells keep their text.
					var equipTypeMaker = EquipTypeHelper.FindEquipTypeMaker(reportBaseTemplate.TableInfo.ReportItem.EquipTypeCode.Value);
					if (equipTypeMaker != null && equipTypeMaker.Purpose != EquipTypePurposeEnum.HeatMeter)
						hideFlowLimits = true;
				}
				else if (reportBaseTemplate.TableInfo.ReportObjectType == ReportObjectTypeEnum.MeasureScheme &&
					reportBaseTemplate.TableInfo.ReportItem.SystemType.HasValue)
				{
					var systemType = reportBaseTemplate.TableInfo.ReportItem.SystemType.Value;
					if (!systemType.HasFlag(SchemeSystemTypeEnum.SO) &&
						!systemType.HasFlag(SchemeSystemTypeEnum.SV) &&
						!systemType.HasFlag(SchemeSystemTypeEnum.GVS))
						hideFlowLimits = true;
				}
				if (hideFlowLimits)
				{
					foreach (var cellName in new[] { "cellGmin", "cellGmax" })
					{
						// Cells are looked up by name anywhere in the header band. A template
						// without a cell of that name is left as it is.
						if (band.AllControls<XRTableCell>().FirstOrDefault(it => it.Name == cellName) is XRTableCell cell)
							cell.Text = string.Empty;
					}
				}
			}
			if (reportParameters.ReportTableInfo.Fields.Any(it => it.DeltaField != null))
				AddDataTablesOfEquip(AddEquipDetailReport(report, DataDetailReportName), reportBaseTemplate);
			if (reportParameters.ReportTableInfo.Fields.Any(it => it.TotalField != null))
				AddRepFooterTableOfEquip(AddTotalDetailReport(report, TotalDetailReportName), reportBaseTemplate);
			// The Events group is always added, and PrepareReportEquip later hides it when the
			// data set has no active events. Its data member is the active events member of the
			// equipment data set.
			AddEventsTablesOfEquip(AddEventsDetailReport(report, EventsDetailReportName, ReportDataSetEquip.ReportActiveEventsMember.Path), reportBaseTemplate);
		}
		/// <summary>
		/// Creates a detail report group bound to the archive member. It holds a group header
		/// repeated on every page, a detail band and a group footer. The name prefixes every band
		/// name, for example DataDetailReport and DataGroupHeader. UpdateArchiveFilterEquip and
		/// UpdateArchiveBalanceGroup match this archive data member when they rewrite filters.
		/// </summary>
		private static XtraReportBase AddEquipDetailReport(XtraReport report, string name)
		{
			report.BeginUpdate();
			var detailReportBand = new DetailReportBand()
			{
				Name = name + DetailReport,
				DataMember = ReportDataSet.ReportArchiveMember.Path,
			};
			report.Bands.Add(detailReportBand);

			var groupHeader = new GroupHeaderBand()
			{
				Name = name + GroupHeader,
				RepeatEveryPage = true,
			};
			detailReportBand.Bands.Add(groupHeader);

			var detail = new DetailBand()
			{
				Name = name + Detail,
			};
			detailReportBand.Bands.Add(detail);

			var groupFooter = new GroupFooterBand()
			{
				Name = name + GroupFooter,
			};
			detailReportBand.Bands.Add(groupFooter);
			report.EndUpdate();
			return detailReportBand;
		}
		/// <summary>
		/// Creates a detail report group bound to the report member with a detail band and a report
		/// footer. The total builders put their table in that footer and set the detail band's
		/// height to 0.
		/// </summary>
		private static XtraReportBase AddTotalDetailReport(XtraReport report, string name)
		{
			report.BeginUpdate();
			var detailReportBand = new DetailReportBand()
			{
				Name = name + DetailReport,
				DataMember = ReportDataSet.ReportMember.Path,
			};
			report.Bands.Add(detailReportBand);

			var detail = new DetailBand()
			{
				Name = name + Detail,
			};
			detailReportBand.Bands.Add(detail);

			var reportFooter = new ReportFooterBand()
			{
				Name = name + ReportFooter,
			};
			detailReportBand.Bands.Add(reportFooter);
			report.EndUpdate();
			return detailReportBand;
		}
		/// <summary>
		/// Fills the header, detail and footer of the Data group for one equipment or scheme, with
		/// one single-row table per band. The Time column comes first and the value columns bind to
		/// the archive row. Footer cells read the SumOfArchive or AvgOfArchive member, depending on
		/// the field's SummaryFunc. The Time, Name and Events columns each get one extra width
		/// unit.
		/// </summary>
		private static void AddDataTablesOfEquip(XtraReportBase report, ReportBaseTemplate reportBaseTemplate)
		{
			var bandKinds = new BandKind[] { BandKind.GroupHeader, BandKind.Detail, BandKind.GroupFooter };
			Band band = null;
			XRTable table = null;
			XRTableRow row = null;
			XRTableCell cell = null;
			List<ReportField> fields = reportBaseTemplate.TableInfo.Fields.Where(it => it.DeltaField != null).Select(it => it.DeltaField).ToList();
			// The date column is always first. The checks below therefore always reserve its extra
			// width.
			fields.Insert(0, new ReportField(TimeFieldName, "Дата"));
			float rowHeight = GetRowHeight(reportBaseTemplate);
			float allWidth = GetPageWidth(report.RootReport);
			float internalWidth = allWidth;
			if (fields.Any(it => it.Binding == TimeFieldName))
				internalWidth -= ReportBaseTemplate.extraDataFieldWidth;
			if (fields.Any(it => it.Binding == FieldOfName))
				internalWidth -= ReportBaseTemplate.extraDataFieldWidth;
			if (fields.Any(it => it.Binding == "Events"))
				internalWidth -= ReportBaseTemplate.extraDataFieldWidth;
			// Example: allWidth 1000, extraDataFieldWidth 40 and fields Time plus four others, one
			// of them Events, give internalWidth 920 and width 184. The Time and Events cells get
			// 224 each and the other three get 184, which adds up to 1000.
			var width = internalWidth / fields.Count;
			foreach (var bandKind in bandKinds)
			{
				band = report.Bands[bandKind];
				band.Controls.Add(table = new XRTable());
				table.BeginInit();
				table.LocationF = new PointF(0, 0);
				table.HeightF = rowHeight;
				table.WidthF = allWidth;
				table.Rows.Add(row = new XRTableRow());
				switch (bandKind)
				{
					case BandKind.GroupHeader:
						row.TextAlignment = TextAlignment.MiddleCenter;
						row.Font = ReportBaseTemplate.FontHeader;
						row.Borders = BorderSide.All;
						break;
					case BandKind.Detail:
						row.TextAlignment = TextAlignment.MiddleRight;
						row.Font = ReportBaseTemplate.FontData;
						row.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
						break;
					case BandKind.GroupFooter:
						row.TextAlignment = TextAlignment.MiddleRight;
						row.Font = GetFormatType(FormatTypeEnum.TableSummary);
						row.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
						break;
				}
				foreach (var field in fields)
				{
					row.Cells.Add(cell = new XRTableCell());
					if (field.Binding == TimeFieldName || field.Binding == FieldOfName || field.Binding == "Events")
						cell.WidthF = width + ReportBaseTemplate.extraDataFieldWidth;
					else
						cell.WidthF = width;

					switch (bandKind)
					{
						case BandKind.GroupHeader:
							// Hourly archives label the first column as time instead of date.
							if (field.Binding == TimeFieldName && reportBaseTemplate.Parameters.ArchiveType == ArchiveTypeEnum.Hour)
								cell.Text = @"Время";
							else
								cell.Text = field.Caption;
							break;
						case BandKind.Detail:
							if (field.Binding == TimeFieldName)
							{
								var span = ArchiveTimeSpan.FromArchiveType(reportBaseTemplate.Parameters.ArchiveType);
								cell.ExpressionBindings.Add(new ExpressionBinding("Text", "[" + field.Binding + "]"));
								cell.TextFormatString = span.GetDateTimeFormatXRBinding();
								cell.TextAlignment = TextAlignment.MiddleCenter;
							}
							else if (field.Binding == FieldOfName)
							{
								cell.ExpressionBindings.Add(new ExpressionBinding("Text", "[" + field.Binding + "]"));
								cell.TextAlignment = TextAlignment.MiddleCenter;
							}
							else
							{
								cell.ExpressionBindings.Add(new ExpressionBinding("Text", "[" + field.Binding + "]"));
								cell.TextFormatString = field.Format;
								cell.Padding = new PaddingInfo(0, 2, 0, 0);
								cell.TextAlignment = TextAlignment.MiddleRight;
								cell.NullValueText = @"-";
							}
							break;
						case BandKind.GroupFooter:
							if (field.Binding == TimeFieldName || field.Binding == FieldOfName)
							{
								cell.Text = @"Итого";
								cell.TextAlignment = TextAlignment.MiddleCenter;
							}
							else if (field.SummaryFunc == "sumSum")
							{
								// Totals and averages here are read from data set members, whereas
								// the balance tables compute their sums with a report summary
								// function.
								cell.ExpressionBindings.Add(new ExpressionBinding("Text", "[SumOfArchive].[" + field.Binding + "]"));
								cell.TextFormatString = field.Format;
								cell.WordWrap = false;
							}
							else if (field.SummaryFunc == "sumAvg")
							{
								cell.ExpressionBindings.Add(new ExpressionBinding("Text", "[AvgOfArchive].[" + field.Binding + "]"));
								cell.TextFormatString = field.Format;
								cell.WordWrap = false;
							}
							break;
					}
				}
				table.EndInit();
				switch (bandKind)
				{
					case BandKind.GroupHeader:
					case BandKind.Detail:
						band.HeightF = rowHeight;
						break;
					case BandKind.GroupFooter:
						band.HeightF = rowHeight + rowHeight;
						break;
				}
			}
		}
		/// <summary>
		/// Creates a detail report group bound to the given data member, with a header repeated on
		/// every page, a detail band and a report footer. GroupUnion.WithFirstDetail keeps the
		/// header on the same page as the first event row.
		/// </summary>
		private static XtraReportBase AddEventsDetailReport(XtraReport report, string name, string dataMember)
		{
			var detailReportBand = new DetailReportBand()
			{
				Name = name + DetailReport,
				DataMember = dataMember,
			};
			report.Bands.Add(detailReportBand);

			var groupHeader = new GroupHeaderBand()
			{
				Name = name + GroupHeader,
				RepeatEveryPage = true,
				GroupUnion = GroupUnion.WithFirstDetail,
			};
			detailReportBand.Bands.Add(groupHeader);

			var detail = new DetailBand()
			{
				Name = name + Detail,
			};
			detailReportBand.Bands.Add(detail);

			var reportFooter = new ReportFooterBand()
			{
				Name = name + ReportFooter,
			};
			detailReportBand.Bands.Add(reportFooter);
			return detailReportBand;
		}
		/// <summary>
		/// Fills the single events group of a parameter sheet. It has a one-row header with code
		/// and description captions and a detail row bound to each event's Number and Name. It has
		/// no scheme caption row, unlike the group version.
		/// </summary>
		private static void AddEventsTablesOfEquip(XtraReportBase report, ReportBaseTemplate reportBaseTemplate)
		{
			var bandKinds = new BandKind[] { BandKind.GroupHeader, BandKind.Detail };
			Band band = null;
			XRTable table = null;
			XRTableRow row = null;
			XRTableCell cell = null;
			XRLabel label = null;
			float rowHeight = GetRowHeight(reportBaseTemplate);
			float allWidth = GetPageWidth(report.RootReport);
			foreach (var bandKind in bandKinds)
			{
				band = report.Bands[bandKind];
				band.Controls.Add(table = new XRTable());
				table.BeginInit();
				table.LocationF = new PointF(0, 0);
				table.HeightF = rowHeight;
				table.WidthF = allWidth;
				table.Rows.Add(row = new XRTableRow());
				switch (bandKind)
				{
					case BandKind.GroupHeader:
						row.Font = GetFormatType(FormatTypeEnum.TableHeader);
						row.Borders = BorderSide.All;
						row.Cells.Add(cell = new XRTableCell());
						cell.TextAlignment = TextAlignment.MiddleCenter;
						cell.WidthF = 380f;
						cell.Text = @"Код события";
						row.Cells.Add(cell = new XRTableCell());
						cell.TextAlignment = TextAlignment.MiddleLeft;
						cell.Padding = new PaddingInfo(5, 0, 0, 0, GraphicsDpi.TenthsOfAMillimeter);
						cell.WidthF = allWidth - 380f;
						cell.Text = @"Описание";
						break;
					case BandKind.Detail:
						row.Font = GetFormatType(FormatTypeEnum.TableData);
						row.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
						row.Cells.Add(cell = new XRTableCell());
						cell.TextAlignment = TextAlignment.MiddleCenter;
						cell.WidthF = 380f;
						cell.ExpressionBindings.Add(new ExpressionBinding("Text", "[Number]"));
						row.Cells.Add(cell = new XRTableCell());
						cell.TextAlignment = TextAlignment.MiddleLeft;
						cell.Padding = new PaddingInfo(5, 0, 0, 0, GraphicsDpi.TenthsOfAMillimeter);
						cell.WidthF = allWidth - 380f;
						cell.ExpressionBindings.Add(new ExpressionBinding("Text", "[Name]"));
						break;
				}
				table.EndInit();
				band.HeightF = rowHeight;
			}
			band = report.Bands[BandKind.ReportFooter];
			band.Controls.Add(label = new XRLabel());
			label.HeightF = 5;
			band.HeightF = rowHeight;
		}
		/// <summary>
		/// Builds the totals grid for one equipment or scheme. The columns are split into groups of
		/// GroupColumnNames.Length. Within a group, column 0 holds the field captions and columns
		/// 1, 2 and 3 bind to the Start, End and Diff members. Fields fill a group from top to
		/// bottom and then move on to the next group. Landscape pages use a different number of
		/// groups.
		/// </summary>
		private static void AddRepFooterTableOfEquip(XtraReportBase report, ReportBaseTemplate reportBaseTemplate)
		{
			ReportField[] fields = reportBaseTemplate.TableInfo.Fields.Where(it => it.TotalField != null).Select(it => it.TotalField).ToArray();
			float rowHeight = GetRowHeight(reportBaseTemplate);
			float allWidth = GetPageWidth(report.RootReport);
			bool isLandscape = report.RootReport.Landscape;
			int count = fields.Length;
			XRTable table = null;
			XRTableRow row = null;
			XRTableCell cell = null;
			Band band = report.Bands[BandKind.ReportFooter];
			band.Controls.Add(table = new XRTable());
			table.LocationF = new PointF(0, 0);
			table.WidthF = allWidth;
			table.BeginInit();
			// With no TotalField fields the table gets no rows, so its height is 0 and the band
			// keeps one row of space.
			if (count > 0)
			{
				var groupColumnCount = isLandscape ? ReportBaseTemplate.DefaultGroupColumnCountLandscape : ReportBaseTemplate.DefaultGroupColumnCount;
				// For example, 2 groups with 4 column names each give 8 columns, each allWidth/8
				// wide.
				var colCount = groupColumnCount * ReportBaseTemplate.GroupColumnNames.Length;
				// Rows are the field count divided by the fields per group column, rounded up,
				// plus one header row. For example, 5 fields in 3 columns give 2+1 = 3 rows.
				var rowCount = count / groupColumnCount;
				if (count % groupColumnCount != 0)
					rowCount++;
				rowCount++;
				float colWidth = allWidth / colCount;
				for (int i = 0; i < rowCount; i++)
				{
					table.Rows.Add(row = new XRTableRow());
					row.TextAlignment = TextAlignment.MiddleCenter;
					row.Font = i == 0 ? ReportBaseTemplate.FontHeader : ReportBaseTemplate.FontData;
					row.HeightF = rowHeight;
					for (int j = 0; j < colCount; j++)
					{
						row.Cells.Add(cell = new XRTableCell());
						cell.Name = @"frCell" + i + @"_" + j;
						cell.WidthF = colWidth;
						cell.HeightF = rowHeight;
						string headerText = " ";
						string binding = null;
						bool hasField = false;
						bool isHeaderDate = false;
						if (i == 0)
						{
							cell.Borders = BorderSide.All;
							cell.Font = GetFormatType(FormatTypeEnum.TableHeader);
							cell.TextAlignment = TextAlignment.MiddleCenter;
							// The header text repeats the column names in each group. Columns 1
							// and 2 also bind to the Start and End times, and the format set below
							// wraps those times.
							headerText = ReportBaseTemplate.GroupColumnNames[j % ReportBaseTemplate.GroupColumnNames.Length];
							switch (j % ReportBaseTemplate.GroupColumnNames.Length)
							{
								case 1:
									cell.ExpressionBindings.Add(new ExpressionBinding("Text", $"[{ReportDataSetEquip.ReportStartMember.Name}].[{TimeFieldName}]"));
									break;
								case 2:
									cell.ExpressionBindings.Add(new ExpressionBinding("Text", $"[{ReportDataSetEquip.ReportEndMember.Name}].[{TimeFieldName}]"));
									break;
							}
							// The header date cells display as "На <date>". Cells with no binding
							// keep the static column name set below.
							cell.TextFormatString = "На {0}";
						}
						else
						{
							// Data cells drop the top border because the cell above already draws
							// that line, so the lines are not doubled.
							cell.Borders = BorderSide.All ^ BorderSide.Top;
							// Fields run down the rows first, then across column groups. With 4
							// group columns per group, 5 fields and 3 fields per group column,
							// cell (i=2, j=5) is group 1, row 1, giving offset 1*3+1 = 4.
							var fieldOffset = ((j / ReportBaseTemplate.GroupColumnNames.Length) * (rowCount - 1)) + (i - 1);
							switch (j % ReportBaseTemplate.GroupColumnNames.Length)
							{
								case 0:
									// Positions past the last field keep the blank text and get no
									// binding. This keeps the grid rectangular when the fields do
									// not fill the last group.
									if (fieldOffset < fields.Length)
										headerText = fields[fieldOffset].Caption;
									isHeaderDate = true;
									break;
								case 1:
									if (fieldOffset < fields.Length)
									{
										binding = $"[{ReportDataSetEquip.ReportStartMember.Name}].[{fields[fieldOffset].Binding}]";
										hasField = true;
									}
									break;
								case 2:
									if (fieldOffset < fields.Length)
									{
										binding = $"[{ReportDataSetEquip.ReportEndMember.Name}].[{fields[fieldOffset].Binding}]";
										hasField = true;
									}
									break;
								case 3:
									if (fieldOffset < fields.Length)
									{
										binding = $"[{ReportDataSetEquip.ReportDiffMember.Name}].[{fields[fieldOffset].Binding}]";
										hasField = true;
									}
									break;
							}
							if (hasField)
							{
								cell.ExpressionBindings.Add(new ExpressionBinding("Text", binding));
								cell.TextFormatString = fields[fieldOffset].Format;
							}
							if (isHeaderDate)
							{
								cell.TextAlignment = TextAlignment.MiddleCenter;
								cell.Font = GetFormatType(FormatTypeEnum.TableHeader);
							}
							else
							{
								cell.Font = GetFormatType(FormatTypeEnum.TableData);
								cell.TextAlignment = TextAlignment.MiddleRight;
								cell.Padding = new PaddingInfo(0, 2, 0, 0);
							}
						}
						// Text is always set. In cells with an expression binding the binding
						// supplies the printed value, and the text serves as a fallback and as a
						// blank filler.
						cell.Text = headerText;
					}
				}
			}
			table.HeightF = rowHeight * table.Rows.Count;
			table.EndInit();
			band.HeightF = rowHeight * table.Rows.Count + rowHeight;
			band.KeepTogether = true;
			// The footer holds the whole table, so the detail band is collapsed to keep each
			// record from adding empty space.
			report.Bands[BandKind.Detail].HeightF = 0;
		}
		/// <summary>
		/// Runs after the equipment data is filled. For every report base bound to the archive
		/// member it keeps all filter operands except the IsEmpty = false condition. That condition
		/// is kept once or added when AddEmptyRows is false, and dropped when it is true. For
		/// example, the filter [A] &gt; 0 becomes [A] &gt; 0 AND IsEmpty = false. A second call
		/// leaves it unchanged, and with AddEmptyRows set it returns to [A] &gt; 0.
		/// </summary>
		public static void UpdateArchiveFilterEquip(XtraReport report, ReportParameters reportParameters)
		{
			List<XtraReportBase> xtraReportBases = new List<XtraReportBase>() { report };
			xtraReportBases.AddRange(report.AllControls<XtraReportBase>());
			// Only bands bound to the archive member are filtered. The root report is included
			// because it may itself be bound there.
			foreach (var rep in xtraReportBases)
			{
				if (rep.DataMember != ReportDataSet.ReportArchiveMember.Path)
					continue;
				var filterPart = CriteriaOperator.TryParse(rep.FilterString);
				List<CriteriaOperator> filters = new List<CriteriaOperator>();
				if (!ReferenceEquals(filterPart, null))
				{
					if (filterPart is GroupOperator groupOperator && groupOperator.OperatorType == GroupOperatorType.And)
						filters.AddRange(groupOperator.Operands);
					else
						filters.Add(filterPart);
				}
				List<CriteriaOperator> newFilter = new List<CriteriaOperator>();
				bool hasEmptyFilter = false;
				foreach (var filter in filters)
				{
					// Detects an existing "IsEmpty = false" operand. It is kept once when empty
					// rows are hidden and removed when AddEmptyRows is set, so toggling the option
					// does not accumulate operands.
					if (filter is BinaryOperator binaryOperator && binaryOperator.OperatorType == BinaryOperatorType.Equal &&
						binaryOperator.LeftOperand is OperandProperty operandProperty && operandProperty.PropertyName == "IsEmpty" &&
						binaryOperator.RightOperand is ConstantValue constantValue && Equals(constantValue.Value, false))
					{
						if (!reportParameters.AddEmptyRows && !hasEmptyFilter)
							newFilter.Add(filter);
						hasEmptyFilter = true;
						continue;
					}
					newFilter.Add(filter);
				}
				// Empty archive rows are hidden unless the caller asks for them.
				if (!reportParameters.AddEmptyRows && !hasEmptyFilter)
					newFilter.Add(new BinaryOperator("IsEmpty", false, BinaryOperatorType.Equal));
				if (newFilter.Count == 1)
					rep.FilterString = newFilter[0].ToString();
				else if (newFilter.Count > 1)
					rep.FilterString = new GroupOperator(GroupOperatorType.And, newFilter).ToString();
				else
					rep.FilterString = null;
			}
		}
		/// <summary>
		/// Extension on the map of units chosen for view. A null map or a missing group falls back
		/// to the base unit of the group found through MeasureUnitHelper.
		/// </summary>
		public static MeasureUnitInfo GetMeasureUnit(this Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> measureUnitsForView, MeasureUnitGroupTypeEnum unitGroupType)
		{
			MeasureUnitInfo result = null;
			if (measureUnitsForView == null || 
				!measureUnitsForView.TryGetValue(unitGroupType, out result))
				result = MeasureUnitHelper.FindMeasureUnitGroup(unitGroupType, false).BaseMeasureUnit;
			return result;
		}
		/// <summary>
		/// Возвращает отчет по умолчанию
		/// </summary>
		/// <param name="session"></param>
		/// <param name="reportObject"></param>
		/// <returns></returns>
		public static DbReport GetDefaultReport(this Session session, ReportObject reportObject)
		{
			DbReport dbReport = null;
			// Each supported object type keeps its own properties record with an optional
			// ReportId. The true argument makes XPO load the report from the database rather than
			// from the session cache. Object types without a case, or a record without an id, give
			// null.
			switch (reportObject.Object)
			{
				case DbMeasureSchemeGroup dbMeasureSchemeGroup:
					{
						var ps = MeasureSchemeGroupPropertiesReport.FromDb(session, dbMeasureSchemeGroup);
						if (ps.ReportId.HasValue)
							dbReport = session.GetObjectByKey<DbReport>(ps.ReportId.Value, true);
					}
					break;
				case DbMeasureSchemeList dbMeasureSchemeList:
					{
						var ps = MeasureSchemeListPropertiesReport.FromDb(session, dbMeasureSchemeList);
						if (ps.ReportId.HasValue)
							dbReport = session.GetObjectByKey<DbReport>(ps.ReportId.Value, true);
					}
					break;
				case DbBalanceGroup dbBalanceGroup:
					{
						var ps = BalanceGroupPropertiesReport.FromDb(session, dbBalanceGroup);
						if (ps.ReportId.HasValue)
							dbReport = session.GetObjectByKey<DbReport>(ps.ReportId.Value, true);
					}
					break;
				case DbNode dbNode:
					{
						var ps = NodePropertiesReport.FromDb(session, dbNode);
						if (ps.ReportId.HasValue)
							dbReport = session.GetObjectByKey<DbReport>(ps.ReportId.Value, true);
					}
					break;
				case DbEquip dbEquip:
					{
						var ps = EquipPropertiesReport.FromDb(session, dbEquip);
						if (ps.ReportId.HasValue)
							dbReport = session.GetObjectByKey<DbReport>(ps.ReportId.Value, true);
					}
					break;
				case DbMeasureScheme dbMeasureScheme:
					{
						var ps = MeasureSchemePropertiesReport.FromDb(session, dbMeasureScheme);
						if (ps.ReportId.HasValue)
							dbReport = session.GetObjectByKey<DbReport>(ps.ReportId.Value, true);
					}
					break;
			}
			return dbReport;
		}
		/// <summary>
		/// Устанавливает отчет по умолчанию
		/// </summary>
		/// <param name="session"></param>
		/// <param name="reportObject"></param>
		/// <param name="reportId"></param>
		public static void SetDefaultReport(Session session, ReportObject reportObject, int reportId)
		{
			// Writes reportId into the same properties records that GetDefaultReport reads and
			// saves them in the given session. Object types without a case are ignored.
			switch (reportObject.Object)
			{
				case DbMeasureSchemeGroup dbMeasureSchemeGroup:
					{
						var ps = MeasureSchemeGroupPropertiesReport.FromDb(session, dbMeasureSchemeGroup);
						ps.ReportId = reportId;
						ps.Save(session);
					}
					break;
				case DbMeasureSchemeList dbMeasureSchemeList:
					{
						var ps = MeasureSchemeListPropertiesReport.FromDb(session, dbMeasureSchemeList);
						ps.ReportId = reportId;
						ps.Save(session);
					}
					break;
				case DbBalanceGroup dbBalanceGroup:
					{
						var ps = BalanceGroupPropertiesReport.FromDb(session, dbBalanceGroup);
						ps.ReportId = reportId;
						ps.Save(session);
					}
					break;
				case DbNode dbNode:
					{
						var ps = NodePropertiesReport.FromDb(session, dbNode);
						ps.ReportId = reportId;
						ps.Save(session);
					}
					break;
				case DbEquip dbEquip:
					{
						var ps = EquipPropertiesReport.FromDb(session, dbEquip);
						ps.ReportId = reportId;
						ps.Save(session);
					}
					break;
				case DbMeasureScheme dbMeasureScheme:
					{
						var ps = MeasureSchemePropertiesReport.FromDb(session, dbMeasureScheme);
						ps.ReportId = reportId;
						ps.Save(session);
					}
					break;
			}
		}
		public static bool ReportIsBase(this DbReport dbReport)
		{
			// Guids are compared as strings, case-insensitively, in the "D" format.
			return String.Equals(dbReport.Guid, ReportInfo.ReportBaseGuid.ToString("D"), StringComparison.CurrentCultureIgnoreCase);
		}
		/// <summary>
		/// Compares lower-cased Guid strings, so the match works whatever case the stored Guid
		/// uses. Returns null when no base report record exists.
		/// </summary>
		public static DbReport FindReportBase(Session session)
		{
			return session.Query<DbReport>().FirstOrDefault(c => c.Guid.ToLower() == ReportInfo.ReportBaseGuid.ToString("D").ToLower());
		}
		/// <summary>
		/// Returns 0 when no base report is stored.
		/// </summary>
		public static int FindReportBaseId(Session session)
		{
			var r = FindReportBase(session);
			return r == null ? 0 : r.Id;
		}
		/// <summary>
		/// Describes the object as settings for the table lookup. Scheme lists get Summary and
		/// balance objects get Balance. Equipment gets a parameter sheet with its type code, a
		/// measurement scheme a parameter sheet with its loaded scheme, and a scheme group one item
		/// per scheme. Other object types give an empty list without searching.
		/// </summary>
		public static List<ReportTableInfo> FindReportTables(ReportObject reportObject, ReportDataSourceEnum dataSource)
		{
			ReportTableInfoSettings reportTableInfoSettings = null;
			SchemeInfo schemeInfo = null;
			switch (reportObject.Type)
			{
				case ReportObjectTypeEnum.ListOfMeasureSchemes:
					reportTableInfoSettings = new ReportTableInfoSettings(ReportTypeEnum.Summary, reportObject.Type, dataSource);
					break;
				case ReportObjectTypeEnum.BalanceObject:
					reportTableInfoSettings = new ReportTableInfoSettings(ReportTypeEnum.Balance, reportObject.Type, dataSource);
					break;
				case ReportObjectTypeEnum.Equip:
					var dbEquip = (DbEquip)reportObject.Object;
					reportTableInfoSettings = new ReportTableInfoSettings(ReportTypeEnum.ParametersSheet, reportObject.Type, (EquipTypeCodeEnum)dbEquip.EquipTypeId.Code, null, dataSource);
					break;
				case ReportObjectTypeEnum.MeasureScheme:
					schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(((DbMeasureScheme)reportObject.Object).SchemeId));
					reportTableInfoSettings = new ReportTableInfoSettings(ReportTypeEnum.ParametersSheet, schemeInfo, dataSource);
					break;
				case ReportObjectTypeEnum.MeasureSchemeGroup:
					var reportItems = new List<ReportItemInfo>();
					foreach (var dbMeasureScheme in reportObject.GetMeasureSchemes())
					{
						schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(dbMeasureScheme.SchemeId));
						reportItems.Add(new ReportItemInfo(null, schemeInfo));
					}
					reportTableInfoSettings = new ReportTableInfoSettings(ReportTypeEnum.ParametersSheetGroup, ReportObjectTypeEnum.MeasureSchemeGroup, dataSource, reportItems.ToArray());
					break;
			}
			if (reportTableInfoSettings != null)
				return FindReportTables(reportTableInfoSettings);
			return new List<ReportTableInfo>();
		}
		/// <summary>
		/// Collects the dynamic table built for these settings, if there is one, and each
		/// predefined table whose settings pass ValidReport in strict mode. The result is sorted by
		/// name.
		/// </summary>
		public static List<ReportTableInfo> FindReportTables(IReportInfo obj)
		{
			var tables = new List<ReportTableInfo>();

			var table = ReportBaseTemplate.GetDynamicReportTable(obj);
			if (table != null)
				tables.Add(table);

			foreach (var it in ReportBaseTemplate.ReportTables)
				if (ValidReport(obj, it.Settings, true))
					tables.Add(it.Table);

			return tables.OrderBy(it => it.Name).ToList();
		}
		/// <summary>
		/// Выполняет проверку report на соответствие obj
		/// </summary>
		/// <param name="obj">Объект</param>
		/// <param name="report">Шаблон отчета</param>
		/// <returns></returns>
		public static bool ValidReport(IReportInfo obj, IReportInfo report, bool strict = true)
		{
			// obj is the object to report on and report holds a table's settings. For example, obj
			// with ReportType None, object type Equip and data source Day matches any Equip table
			// whose data source includes Day and whose item list matches obj's item by item.
			if (obj == null)
				return false;
			// None, Unknown or an empty data source in obj act as wildcards. Data sources match
			// when any flag overlaps.
			if (obj.ReportType != ReportTypeEnum.None && obj.ReportType != report.ReportType)
				return false;
			if (obj.ReportObjectType != ReportObjectTypeEnum.None && obj.ReportObjectType != report.ReportObjectType)
				return false;
			if (obj.DataSource != ReportDataSourceEnum.Unknown && (obj.DataSource & report.DataSource) == 0)
				return false;
			// Only the listed object types compare report items. Balance objects, for example,
			// match on the checks above alone.
			switch (report.ReportObjectType)
			{
				case ReportObjectTypeEnum.Equip:
				case ReportObjectTypeEnum.MeasureScheme:
				case ReportObjectTypeEnum.MeasureSchemeGroup:
				case ReportObjectTypeEnum.ListOfMeasureSchemes:
					// Item lists must match one-to-one, in order.
					if (obj.ReportItems.Count != report.ReportItems.Count)
						return false;
					for (int i = 0; i < report.ReportItems.Count; i++)
					{
						if (!ValidReportItem(obj.ReportItems[i], report.ReportItems[i], strict))
							return false;
					}
					break;
			}
			return true;
		}
		/// <summary>
		/// Выполняет проверку report на соответствие obj
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="report"></param>
		/// <returns></returns>
		public static bool ValidReportItem(ReportItemInfo obj, ReportItemInfo report, bool strict)
		{
			// Each report condition that is null imposes nothing. For example, report SystemType
			// SO against obj SO|GVS fails in strict mode but passes the system check in loose
			// mode. When channels are required, every obj channel of a type listed for SO must
			// then also appear in report.Channels.
			if (report.EquipTypeCode != null && report.EquipTypeCode != obj.EquipTypeCode)
				return false;
			if (report.SystemType != null)
			{
				if (obj.SystemType == null)
					return false;
				if (strict)
				{
					if (obj.SystemType != report.SystemType)
						return false;
					// строгое сравнение по каналам
					if (report.NeedEqualChannels && report.Channels.Count > 0)
					{
						if (!SchemeHelper.EqualChannels(obj.Channels, report.Channels))
							return false;
					}
				}
				else
				{
					// In the loose mode obj may have more system flags than the report. Only
					// channels of the report's system types must be present in the report.
					if (!obj.SystemType.Value.HasFlag(report.SystemType.Value))
						return false;
					// нестрогое сравнение по каналам
					if (report.NeedEqualChannels && report.Channels.Count > 0)
					{
						var schemeChannelTypes = SchemeHelper.GetSchemeChannelTypes(report.SystemType.Value);
						foreach (var channel in obj.Channels)
						{
							if (!schemeChannelTypes.Contains(channel.ChannelType))
								continue;
							if (!report.Channels.Contains(channel))
								return false;
						}
					}
				}
				// IsOpenScheme is compared only when the report sets a SystemType, because the
				// check sits inside that block.
				if (report.IsOpenScheme != null &&
					obj.IsOpenScheme != report.IsOpenScheme)
					return false;
			}
			return true;
		}
		/// <summary>
		/// Находит все таблицы для указанного прибора
		/// </summary>
		/// <param name="equip"></param>
		/// <param name="reportDataSource">Тип архива отчета</param>
		/// <returns></returns>
		public static List<ReportTableInfo> FindReportTables(DbEquip equip, ReportDataSourceEnum reportDataSource)
		{
			// Looks up tables by the equipment's type code alone, and no per-object settings are
			// read.
			return FindReportTables((EquipTypeCodeEnum)equip.EquipTypeId.Code, reportDataSource);
		}
		// Находит все таблицы для указанного типа прибора
		public static List<ReportTableInfo> FindReportTables(EquipTypeCodeEnum equipTypeCode, ReportDataSourceEnum reportDataSource)
		{
			// ReportTypeEnum.None acts as a wildcard in ValidReport, so tables of every report
			// type for this equipment type are returned.
			return FindReportTables(new ReportTableInfoSettings(ReportTypeEnum.None, ReportObjectTypeEnum.Equip, reportDataSource, new ReportItemInfo(equipTypeCode)));
		}
		/// <summary>
		/// Находит все таблицы для указанной точки учета
		/// </summary>
		/// <param name="measureScheme"></param>
		/// <param name="reportDataSource">Тип архива отчета</param>
		/// <returns></returns>
		public static List<ReportTableInfo> FindReportTables(DbMeasureScheme measureScheme, ReportDataSourceEnum reportDataSource)
		{
			SchemeInfo schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(measureScheme.SchemeId));
			// The equipment type code comes from the scheme's node equipment. A scheme without
			// node equipment passes null, and ValidReportItem then rejects tables that require an
			// equipment type.
			var et = measureScheme.NodeEquipId?.EquipId.EquipTypeId.Code;
			return FindReportTables(schemeInfo, reportDataSource, et == null ? null : (EquipTypeCodeEnum)et.GetValueOrDefault());
		}
		///<summary>
		/// Находит все таблицы для указанной схемы
		///</summary>
		///<param name="schemeInfo"></param>
		///<param name="reportDataSource">Тип архива отчета</param>
		///<returns></returns>
		public static List<ReportTableInfo> FindReportTables(SchemeInfo schemeInfo, ReportDataSourceEnum reportDataSource, EquipTypeCodeEnum? equipTypeCode)
		{
			return FindReportTables(schemeInfo.SystemType, schemeInfo.Channels.Select(c => c.Key).ToList(), reportDataSource, equipTypeCode);
		}
		/// <summary>
		/// Wraps the system type, channel keys and equipment type into one report item with report
		/// type None, so every report type for measurement schemes is considered.
		/// </summary>
		public static List<ReportTableInfo> FindReportTables(SchemeSystemTypeEnum systemType, List<SchemeChannelKey> channels, ReportDataSourceEnum reportDataSource, EquipTypeCodeEnum? equipTypeCode)
		{
			return FindReportTables(new ReportTableInfoSettings(ReportTypeEnum.None, ReportObjectTypeEnum.MeasureScheme, reportDataSource,
				new ReportItemInfo
				{
					EquipTypeCode = equipTypeCode,
					SystemType = systemType,
					Channels = channels,
				}));
		}
		public static string GetReportObjectTypeName(ReportObjectTypeEnum reportObjectType)
		{
			return reportObjectType.GetDescription();
		}
		/// <summary>
		/// Each call returns a new Font, so rows and cells do not share one instance.
		/// </summary>
		public static Font GetFormatType(FormatTypeEnum ft)
		{
			switch (ft)
			{
				case FormatTypeEnum.TableHeader:
				case FormatTypeEnum.TableSummary:
					return new Font(@"Arial", 8.0F, FontStyle.Bold);
				case FormatTypeEnum.TableData:
				case FormatTypeEnum.Time:
					return new Font(@"Arial", 7.0F, FontStyle.Regular);
				case FormatTypeEnum.ReportHeader:
					return new Font(@"Arial", 12.0F, FontStyle.Bold);
				case FormatTypeEnum.Label:
					return new Font(@"Arial", 9.0F, FontStyle.Regular);
				default:
					return new Font(@"Arial", 8.0F, FontStyle.Regular);
			}
		}
		static IEnumerable<XRControl> GetAllControls(XRControl control)
		{
			var controls = control.Controls.Cast<XRControl>();
			return controls.SelectMany(ctrl => GetAllControls(ctrl)).Concat(controls);
		}
		static XtraReportBase FindXtraReport(XRControl control)
		{
			if (control.IsAssignableTo(typeof(XtraReportBase)))
				return (XtraReportBase)(object)control;
			else if (control.Parent != null)
				return FindXtraReport(control.Parent);
			return null;
		}
		#region GetUsedMisarenBindings
		/// <summary>
		/// Возвращает используемые поля
		/// </summary>
		/// <param name="rep"></param>
		/// <param name="reportData"></param>
		/// <returns></returns>
		public static HashSet<VspBinding> GetUsedMisarenBindings(XtraReport rep, ReportDataSet reportData)
		{
			// Collects, as table and column pairs, the data columns reached by every control's
			// expression bindings. For controls without a Text binding it also scans their
			// embedded fields. PrepareReport passes the set on to the Prepare methods unless
			// loadAllParams is set.
			var result = new HashSet<VspBinding>();
			// A data context over the calculated fields lets bindings through calculated fields
			// resolve to their source columns.
			using (var dataCxt = new XRDataContextBase(rep.CalculatedFields, true))
			{
				foreach (var c in rep.AllControls<XRControl>())
				{
					var fillText = false;
					foreach (var bind in c.ExpressionBindings)
					{
						if (bind.PropertyName == "Text")
							fillText = true;
						if (!StringHelper.IsNullOrWhiteSpace(bind.Expression))
						{
							var parsedOp = CriteriaOperator.TryParse(bind.Expression);
							if (!ReferenceEquals(parsedOp, null))
							{
								foreach (var path in Extract(parsedOp))
								{
									// c.Report is the nearest report base, so each path is tried
									// first under its data member and then from the data set root.
									FillUsedMisarenBinding(dataCxt, reportData, result, c.Report?.DataMember, path);
								}
							}
						}
					}
					// Embedded fields are scanned only when the control has no Text expression
					// binding, since one would override them.
					if (!fillText)
					{
						if (c is XRFieldEmbeddableControl)
						{
							foreach(var info in EmbeddedFieldsHelper.GetEmbeddedFieldInfos((XRFieldEmbeddableControl)c))
							{
								FillUsedMisarenBinding(dataCxt, reportData, result, c.Report?.DataMember, info.DataMember);
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the distinct property paths found anywhere in an operator tree.
		/// </summary>
		private static HashSet<string> Extract(CriteriaOperator op)
		{
			var result = new HashSet<string>();
			ExtractOne(result, null, op);
			return result;
		}

		/// <summary>
		/// Walks a criteria tree recursively and adds each property name joined to parentPath.
		/// Constants and operator kinds not handled here add nothing. For example, [A] + [B] * 2
		/// adds A and B.
		/// </summary>
		private static void ExtractOne(HashSet<string> result, string parentPath, CriteriaOperator operand)
		{
			if (ReferenceEquals(operand, null))
				return;

			if (operand is GroupOperator group)
				foreach (var o in group.Operands)
					ExtractOne(result, parentPath, o);
			else if (operand is BinaryOperator x)
			{
				ExtractOne(result, parentPath, x.LeftOperand);
				ExtractOne(result, parentPath, x.RightOperand);
			}
			else if (operand is UnaryOperator y)
			{
				ExtractOne(result, parentPath, y.Operand);
			}
			else if (operand is FunctionOperator)
				foreach (var o in ((FunctionOperator)operand).Operands)
					ExtractOne(result, parentPath, o);
			else if (operand is AggregateOperand aggregateOperand)
			{
				// Paths inside an aggregate are prefixed with the collection name, for example
				// "Archive.Value".
				ExtractOne(result, ConcatPath(parentPath, aggregateOperand.CollectionProperty?.PropertyName), aggregateOperand.Condition);
				ExtractOne(result, ConcatPath(parentPath, aggregateOperand.CollectionProperty?.PropertyName), aggregateOperand.AggregatedExpression);
			}
			else if (operand is BetweenOperator)
			{
				ExtractOne(result, parentPath, ((BetweenOperator)operand).TestExpression);
				ExtractOne(result, parentPath, ((BetweenOperator)operand).BeginExpression);
				ExtractOne(result, parentPath, ((BetweenOperator)operand).EndExpression);
			}
			else if (operand is InOperator)
			{
				ExtractOne(result, parentPath, ((InOperator)operand).LeftOperand);
				foreach (var o in ((InOperator)operand).Operands)
					ExtractOne(result, parentPath, o);
			}
			else if (operand is OperandProperty)
			{
				result.Add(ConcatPath(parentPath, ((OperandProperty)operand).PropertyName));
			}
		}

		/// <summary>
		/// A blank part returns the other one: (null, A) gives A and (A, null) gives A, while (A,
		/// B) gives A.B.
		/// </summary>
		private static string ConcatPath(string parentPath, string path)
		{
			if (StringHelper.IsNullOrWhiteSpace(path))
				return parentPath;
			if (StringHelper.IsNullOrWhiteSpace(parentPath))
				return path;
			return parentPath + "." + path;
		}
		/// <summary>
		/// Resolves a path to a property descriptor, first under the parent data member and then
		/// from the root. A calculated field is expanded recursively through its own expression and
		/// data member. A plain DataColumn is recorded by table name and column name. Paths that
		/// resolve to neither add nothing.
		/// </summary>
		private static void FillUsedMisarenBinding(XRDataContextBase dataContext, ReportDataSet dataSource, HashSet<VspBinding> result, string parentDataMember, string binding)
		{
			DevExpress.Data.Browsing.IRelatedDataBrowser dbr = null;
			if (!StringHelper.IsNullOrWhiteSpace(parentDataMember))
				dbr = dataContext.GetDataBrowser(dataSource, parentDataMember + "." + binding, true);
			if (dbr == null)
				dbr = dataContext.GetDataBrowser(dataSource, binding, true);
			if (dbr == null)
				return;
			if (dbr.RelatedProperty != null)
			{
				if (dbr.RelatedProperty is DevExpress.Data.Browsing.CalculatedPropertyDescriptorBase calc)
				{
					// Вычисляемое поле
					if ((calc as DevExpress.Services.Internal.IContainerComponent)?.Component is CalculatedField calc2)
					{
						var calcCrit = CriteriaOperator.TryParse(calc2.Expression);
						if (!ReferenceEquals(calcCrit, null))
						{
							foreach (var path in Extract(calcCrit))
								FillUsedMisarenBinding(dataContext, dataSource, result, calc2.DataMember, path);
						}
					}
				}
				else
				{
					// DataColumnPropertyDescriptor is internal, so its Column property is read by
					// reflection to get the table and column name.
					if (dbr.RelatedProperty.GetType().FullName == "System.Data.DataColumnPropertyDescriptor")
					{
						var clmProperty = dbr.RelatedProperty.GetType().GetProperty("Column", BindingFlags.Instance | BindingFlags.NonPublic);
						var clm = clmProperty?.GetValue(dbr.RelatedProperty, null) as DataColumn;
						if (clm != null && clm.Table != null)
						{
							// Поле данных
							result.Add(new VspBinding(clm.Table.TableName, clm.ColumnName));
						}
					}
				}
			}
		}
		#endregion
		/// <summary>
		/// Gathers what a parameter sheet needs about its equipment and scheme. It finds the
		/// equipment, either directly or through the scheme's node equipment, its type and latest
		/// settings, and the archive table for the requested type with its span. It also collects
		/// statistics for the hour, day and month tables and loads the scheme with its parameters.
		/// Returns null when the equipment type is unknown or the scheme cannot be loaded.
		/// </summary>
		internal static ReportPrepareInfoEquip GetReportPrepareInfoEquip(Session session, ReportParameters reportParameters)
		{
			DbEquip dbEquip = null;
			EquipTypeInfo equipTypeInfo = null;
			EquipSettingsInfo equipSettingsInfo = null;
			TableInfo equipTableInfo = null;
			DbMeasureScheme dbMeasureScheme = null;
			SchemeInfo scheme = null;
			List<MeasureSchemeParamInfo> msParams = null;
			ArchiveTimeSpan span = ArchiveTimeSpan.Empty;
			Dictionary<ArchiveTypeEnum, PollDataTableStatistic> equipTableStatistic = new Dictionary<ArchiveTypeEnum, PollDataTableStatistic>();
			switch (reportParameters.ReportObject.Type)
			{
				case ReportObjectTypeEnum.Equip:
					dbEquip = (DbEquip)reportParameters.ReportObject.Object;
					break;
				case ReportObjectTypeEnum.MeasureScheme:
					dbMeasureScheme = (DbMeasureScheme)reportParameters.ReportObject.Object;
					dbEquip = dbMeasureScheme.NodeEquipId?.EquipId;
					break;
			}
			if (dbEquip != null)
			{
				if (!EquipTypeHelper.TryFindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code, out equipTypeInfo))
					return null;
				equipSettingsInfo = EquipSettingsInfo.LoadEquipSettingsLast(session, dbEquip.Id);
				if (reportParameters.ArchiveType != ArchiveTypeEnum.None)
				{
					equipTableInfo = equipTypeInfo.FindArchiveTable(reportParameters.ArchiveType);
					if (equipTableInfo != null)
						// подстройка по реальным (в БД) парааметрам
						span = equipTypeInfo.GetTableSpan(equipSettingsInfo, equipTableInfo);
				}
				foreach (var archiveType in new[] { ArchiveTypeEnum.Hour, ArchiveTypeEnum.Day, ArchiveTypeEnum.Month })
				{
					var tableInfo = equipTypeInfo.FindArchiveTable(archiveType);
					if (tableInfo == null)
						continue;
					// Tables without a fixed span get one from the equipment's stored settings,
					// for the statistics.
					TableInfoBag tableInfoBag = null;
					if (tableInfo.Span == ArchiveTimeSpan.Empty)
						// подстройка по реальным (в БД) парааметрам
						tableInfoBag = new TableInfoBag(tableInfo, equipTypeInfo.GetTableSpan(equipSettingsInfo, tableInfo));
					else
						tableInfoBag = new TableInfoBag(tableInfo, null);
					// Statistics that come back null are left out, so a missing key means there
					// are no statistics for that archive type.
					var equipTableInfoStat = PollDataTableStatistic.FromEquipProperty(session, dbEquip, tableInfoBag, ArchiveTableTypeEnum.Present);
					if (equipTableInfoStat != null)
						equipTableStatistic[archiveType] = equipTableInfoStat;
				}
			}
			if (dbMeasureScheme != null)
			{
				scheme = SchemeInfo.Load(FileStore.FromDatabase(dbMeasureScheme.SchemeId));
				if (scheme == null)
					return null;
				msParams = SchemeHelper.LoadMeasureSchemeParams(dbMeasureScheme, scheme);
			}
			// Falls back to the nominal span of the archive type when no table-specific span was
			// found.
			if (span == ArchiveTimeSpan.Empty)
				span = ArchiveTimeSpan.FromArchiveType(reportParameters.ArchiveType);
			return new ReportPrepareInfoEquip()
			{
				DbEquip = dbEquip,
				EquipTypeInfo = equipTypeInfo,
				EquipSettingsInfo = equipSettingsInfo,
				TableInfo = equipTableInfo,
				DbMeasureScheme = dbMeasureScheme,
				Scheme = scheme,
				MsParams = msParams,
				Span = span,
				EquipTableStatistic = equipTableStatistic,
			};
		}

		/// <summary>
		/// Order matters. The data set is initialised and set as DataSource before
		/// GetUsedMisarenBindings resolves bindings against it, and the display name is set before
		/// any data is filled. The pair of report type and object type selects the Prepare method.
		/// Any pair not handled throws InvalidOperationException.
		/// </summary>
		public static void PrepareReport(bool allowReportObjectData, VspDataSessionBase session, XtraReport report, ReportDataSet reportData, ReportInfo reportInfoClass, ReportParameters reportParameters, bool loadAllParams = false)
		{
			// A base report has no layout of its own and takes its settings from the table info,
			// so that info is required.
			if (reportInfoClass.IsBase && reportParameters.ReportTableInfo == null)
				throw new NullReferenceException(nameof(ReportTableInfo));
			// For a base report the table info's settings decide both the data set layout and the
			// dispatch below.
			IReportInfo reportInfo = reportInfoClass.IsBase ? reportParameters.ReportTableInfo.Settings : reportInfoClass;
			ReportViewHelper.InitReportDataSet(session.SessionSpDef, reportData, reportInfo);
			report.DataSource = reportData;
			// A null binding set means every parameter is loaded. Otherwise only columns
			// referenced by the report are collected.
			var usedMisarenBindings = loadAllParams ? null : GetUsedMisarenBindings(report, reportData);
			var reportObjectBag = GetReportObjectBag(session.SessionSpDef, reportParameters);
			report.DisplayName = GetDocumentName(session.SessionSpDef, reportObjectBag, reportParameters);
			if (reportInfo.ReportType == ReportTypeEnum.ParametersSheet &&
				(reportParameters.ReportObject.Type == ReportObjectTypeEnum.Equip || reportParameters.ReportObject.Type == ReportObjectTypeEnum.MeasureScheme))
			{
				PrepareReportEquip(allowReportObjectData, session, report, reportData, reportInfo, reportParameters, usedMisarenBindings);
			}
			else if (reportInfo.ReportType == ReportTypeEnum.Balance &&
				reportParameters.ReportObject.Type == ReportObjectTypeEnum.BalanceObject)
			{
				PrepareReportBalanceGroup(allowReportObjectData, session, report, reportData, reportInfo, reportParameters, usedMisarenBindings);
			}
			else if (reportInfo.ReportType == ReportTypeEnum.Summary &&
				reportParameters.ReportObject.Type == ReportObjectTypeEnum.ListOfMeasureSchemes)
			{
				PrepareReportSummary(allowReportObjectData, session, report, reportData, reportInfo, reportParameters, usedMisarenBindings);
			}
			else if (reportInfo.ReportType == ReportTypeEnum.ParametersSheetGroup &&
				reportParameters.ReportObject.Type == ReportObjectTypeEnum.MeasureSchemeGroup)
			{
				PrepareReportEquipGroup(allowReportObjectData, session, report, reportData, reportInfo, reportParameters, usedMisarenBindings);
			}
			else if (reportInfo.ReportType == ReportTypeEnum.Passport &&
				reportParameters.ReportObject.Type == ReportObjectTypeEnum.MeasureScheme)
			{
				PrepareReportPasport(allowReportObjectData, session, report, reportData, reportInfo, reportParameters, usedMisarenBindings);
			}
			else
				throw new InvalidOperationException();
		}
		private static void PrepareReportPasport(bool allowReportObjectData, VspDataSessionBase session, XtraReport report, ReportDataSet reportData, IReportInfo reportInfo, ReportParameters reportParameters, HashSet<VspBinding> usedMisarenBindings)
		{
			ReportViewHelper.FillReportData(allowReportObjectData, reportData, session, reportInfo, reportParameters, usedMisarenBindings);
		}
		/// <summary>
		/// Post-processing runs only when FillReportData returns true. Time cells then get the
		/// archive span's format and the archive filters get the IsEmpty condition.
		/// </summary>
		private static void PrepareReportEquip(bool allowReportObjectData, VspDataSessionBase session, XtraReport report, ReportDataSet reportData, IReportInfo reportInfo, ReportParameters reportParameters, HashSet<VspBinding> usedMisarenBindings)
		{
			if (ReportViewHelper.FillReportData(allowReportObjectData, reportData, session, reportInfo, reportParameters, usedMisarenBindings))
			{
				FormatTimeFields(report, reportData.ArchiveSpan);
				UpdateArchiveFilterEquip(report, reportParameters);
				if (reportData is ReportDataSetEquip dataSetEquip)
				{
					// The events band is shown only if there are active events, so an empty header
					// table is not printed.
					if (report.Bands.OfType<DetailReportBand>().FirstOrDefault(it => it.Name == EventsDetailReportName + DetailReport && it.DataMember == ReportDataSetEquip.ReportActiveEventsMember.Path) is DetailReportBand detailReportBand)
						detailReportBand.Visible = dataSetEquip.ActiveEvents.Rows.Count > 0;
				}
			}
		}
		/// <summary>
		/// Only the subgroup filters need updating afterwards, and only when the fill reports
		/// success.
		/// </summary>
		private static void PrepareReportBalanceGroup(bool allowReportObjectData, VspDataSessionBase session, XtraReport report, ReportDataSet reportData, IReportInfo reportInfo, ReportParameters reportParameters, HashSet<VspBinding> usedMisarenBindings)
		{
			if (ReportViewHelper.FillReportData(allowReportObjectData, reportData, session, reportInfo, reportParameters, usedMisarenBindings))
			{
				UpdateArchiveBalanceGroup(report, reportParameters);
			}
		}
		/// <summary>
		/// No step follows the fill, so its result is not checked.
		/// </summary>
		private static void PrepareReportSummary(bool allowReportObjectData, VspDataSessionBase session, XtraReport report, ReportDataSet reportData, IReportInfo reportInfo, ReportParameters reportParameters, HashSet<VspBinding> usedMisarenBindings)
		{
			ReportViewHelper.FillReportData(allowReportObjectData, reportData, session, reportInfo, reportParameters, usedMisarenBindings);

		}
		/// <summary>
		/// Runs the same post-processing as PrepareReportEquip, then checks the visibility of one
		/// events band per child helper. Child i pairs with the band named for index i+1.
		/// </summary>
		private static void PrepareReportEquipGroup(bool allowReportObjectData, VspDataSessionBase session, XtraReport report, ReportDataSet reportData, IReportInfo reportInfo, ReportParameters reportParameters, HashSet<VspBinding> usedMisarenBindings)
		{
			if (ReportViewHelper.FillReportData(allowReportObjectData, reportData, session, reportInfo, reportParameters, usedMisarenBindings))
			{
				FormatTimeFields(report, reportData.ArchiveSpan);
				UpdateArchiveFilterEquip(report, reportParameters);
				if (reportData is ReportDataSetEquipGroup dataSetEquipGroup)
				{
					for (int i = 0; i < dataSetEquipGroup.Helper.Childs.Count; i++)
					{
						var helper = dataSetEquipGroup.Helper.Childs[i];
						// The band is found by the name built in CreateReportOfEquipGroup
						// ("Events" + index + "DetailReport"). It is hidden when that scheme has
						// no active events.
						if (report.Bands.OfType<DetailReportBand>().FirstOrDefault(it => it.Name == EventsDetailReportName + (i + 1).ToString() + DetailReport && it.DataMember == helper.ReportActiveEventsMember.Path) is DetailReportBand detailReportBand)
							detailReportBand.Visible = helper.ActiveEvents.Rows.Count > 0;
					}
				}
			}
		}
		#endregion
		#region GetDocumentName
		// Возвращает строку, описывающую имя документа
		public static string GetDocumentName(Session session, ReportObjectBag reportObjectBag, ReportParameters reportParameters)
		{
			// Template lookup is keyed by report type, so None cannot be resolved.
			if (reportParameters.ReportType == ReportTypeEnum.None)
				throw new Exception($"Не задан {nameof(reportParameters.ReportType)}");

			// Every known placeholder starts as an empty string, so unset ones make their optional
			// blocks disappear instead of printing the raw "{Key}".
			var fileNameParametrs = FileNameTemplateParametrs.ToDictionary(c => c.Key, c => string.Empty);
			// The object and report names are always filled in. With no report record the report
			// name is a fixed placeholder. Otherwise it is the record's name followed by the table
			// name when one is set.
			fileNameParametrs["Object"] = reportObjectBag.ReportObject.Name;
			if (reportObjectBag.ReportBag.Object == null)
				fileNameParametrs["Report"] = "Безымянный";
			else
			{
				fileNameParametrs["Report"] = reportObjectBag.ReportBag.Object.Name +
					(!StringHelper.IsNullOrWhiteSpace(reportObjectBag.ReportBag.ReportTable?.Name) ? ", " + reportObjectBag.ReportBag.ReportTable.Name : "");
			}
			var address = string.Empty;
			var contractNumber = string.Empty;
			// The address and contract number depend on the object. Schemes use their node address
			// and contract, and equipment uses its report header and may borrow a scheme's
			// address. Nodes use their own address, and other objects leave both empty.
			if (reportObjectBag.ReportObject.Object is DbMeasureScheme measureScheme)
			{
				var sp = SystemPropertiesViewCommon.FromDb(measureScheme.Session);
				address = measureScheme.NodeId.GetFullNameAsAddress(sp.Common.HideNodeNameInAddress);
				// The contract number is taken from the scheme contract only for systems with
				// heat. Otherwise, or when that number is blank, it falls back to the equipment
				// report header.
				if (SchemeHelper.IsHaveHeat((SchemeSystemTypeEnum)measureScheme.SchemeId.SystemType))
					contractNumber = MeasureSchemePropertiesContract.FromDb(measureScheme.Session, measureScheme).Number;
				if (StringHelper.IsNullOrWhiteSpace(contractNumber))
				{
					var equip = measureScheme.NodeEquipId?.EquipId;
					if (equip != null)
					{
						var ps = EquipPropertiesReportHeader.FromDb(equip.Session, equip);
						if (ps != null && ps.Properties != null)
							contractNumber = ps.Contract;
					}
				}
			}
			else
			{
				if (reportObjectBag.ReportObject.Object is DbEquip dbEquip)
				{
					var ps = EquipPropertiesReportHeader.FromDb(dbEquip.Session, dbEquip);
					if (ps != null && ps.Properties != null)
					{
						address = ps.Address;
						contractNumber = ps.Contract;
					}
					if (StringHelper.IsNullOrWhiteSpace(address))
					{
						// TimeEnd is tested after ToArray, so that filter runs in memory rather
						// than in the query. An address is borrowed only when every active scheme
						// of the equipment sits on the same node.
						var measureSchemes = dbEquip.Session.Query<DbMeasureScheme>().Where(c => c.NodeEquipId != null && c.NodeEquipId.EquipId.Id == dbEquip.Id).ToArray().Where(c => c.TimeEnd == null).ToArray();
						if (measureSchemes.Length > 0 && measureSchemes.All(c => ReferenceEquals(c.NodeId, measureSchemes[0].NodeId)))
						{
							var sp = SystemPropertiesViewCommon.FromDb(dbEquip.Session);
							address = measureSchemes[0].NodeId.GetFullNameAsAddress(sp.Common.HideNodeNameInAddress);
						}
					}
				}
				else if (reportObjectBag.ReportObject.Object is DbNode dbNode)
				{
					if (dbNode.AddressId != null)
						address = dbNode.AddressId.FullName;

				}
			}
			fileNameParametrs["Address"] = address;
			fileNameParametrs["ContractNumber"] = contractNumber;
			// ArchiveType None and period bounds equal to DateTime.MinValue count as unset. They
			// leave their placeholders empty, which drops the optional blocks that hold them.
			// Dates that are set use the dd.MM.yyyy format.
			if (reportParameters.ArchiveType != ArchiveTypeEnum.None)
				fileNameParametrs["ArchiveType"] = reportParameters.ArchiveType.GetDescription();
			if (reportParameters.PeriodTimeStart != DateTime.MinValue)
				fileNameParametrs["ReportStartTime"] = reportParameters.PeriodTimeStart.ToString("dd.MM.yyyy");
			if (reportParameters.PeriodTimeEnd != DateTime.MinValue)
				fileNameParametrs["ReportEndTime"] = reportParameters.PeriodTimeEnd.ToString("dd.MM.yyyy");
			string fileNameTemplate = null;
			// Template resolution order: the template id chosen in the parameters, then the first
			// coded template for this object and report type by name, then the built-in default.
			if (reportParameters.FileNameTemplateIds.TryGetValue(new ReportTypeInfo(reportParameters.ReportObject.Type, reportParameters.ReportType), out var templateId) && templateId > 0)
			{
				var t = session.GetObjectByKey<DbReportFileNameTemplate>(templateId);
				if (t != null)
					fileNameTemplate = t.Template;
			}
			if (fileNameTemplate == null)
			{
				var t = session.Query<DbReportFileNameTemplate>().Where(it => it.Code != null && it.ReportObjectType == (int)reportParameters.ReportObject.Type && it.ReportType == (int)reportParameters.ReportType).OrderBy(it => it.Name).FirstOrDefault();
				if (t != null)
					fileNameTemplate = t.Template;
			}
			if (fileNameTemplate == null)
				fileNameTemplate = FileNameTemplates[FileNameTemplateDefault];
			// The expanded template is passed through GetCorrectFileName so the display name can
			// also serve as a file name.
			return FileHelper.GetCorrectFileName(ProcessTemplateBlock(reportObjectBag, reportParameters, fileNameTemplate, fileNameParametrs));
		}
		/// <summary>
		/// Expands a file-name template. Example: take the default template with Address empty,
		/// ArchiveType X and both period bounds set. The first pass drops [{Address}, ], the next
		/// passes keep [, {ArchiveType}] as ", X" and the period block as " (s - e)". The final
		/// step replaces the remaining placeholders, giving Obj, Rep, X (s - e). reportObjectBag
		/// and reportParameters are passed through to the recursive calls.
		/// </summary>
		private static string ProcessTemplateBlock(
			ReportObjectBag reportObjectBag,
			ReportParameters reportParameters,
			string template,
			Dictionary<string, string> replaceMap)
		{
			if (StringHelper.IsNullOrEmpty(template))
				return string.Empty;
			int c1Count;
			var start = -1;
			// Processes one top-level bracketed block per pass. The loop runs only while brackets
			// are balanced by count and the first bracket found is an opening one. Unbalanced or
			// reversed brackets stop the block processing and leave them in the text.
			while (0 < (c1Count = template.Count(c => c == '[')) &&
				c1Count == template.Count(c => c == ']') &&
				template[c1Count = template.IndexOfAny(new[] { '[', ']' })] == '[')
			{
				// In the loop condition c1Count first holds the bracket count and is then set to
				// the index of the first bracket. From here on it is that index. innerBlockIndex
				// counts openings and innerBlockCloseIndex counts closings.
				int innerBlockIndex = 1;
				int innerBlockCloseIndex = 0;
				int end = -1;
				// Finds the bracket that closes the first opening one by counting nested opens and
				// closes. If it is never found, end stays -1.
				for (int i = c1Count + 1; i < template.Length; i++)
				{
					if (template[i] == '[')
						innerBlockIndex++;
					else if (template[i] == ']')
					{
						innerBlockCloseIndex++;
						if (innerBlockIndex == innerBlockCloseIndex)
						{
							end = i;
							break;
						}
					}
				}
				// start keeps the closing index for the tail check below.
				start = end;
				var tempResult = string.Empty;
				if (0 < c1Count)
					tempResult += template.Substring(0, c1Count);
				if (1 < end - c1Count)
				{
					var innerTemplate = template.Substring(c1Count + 1, end - c1Count - 1);
					// A block is kept only if some placeholder with a non-empty value appears in
					// it before any nested block. For example, "[{Address}, ]" is dropped entirely
					// when Address is empty, so the separator goes with it.
					if (replaceMap.Any(c =>
						{
							if (StringHelper.IsNullOrEmpty(c.Value))
								return false;
							var r = innerTemplate.IndexOf("{" + c.Key + "}");
							if (r == -1)
								return false;
							var arr = innerTemplate.IndexOf("[");
							return arr == -1 || r < arr;
						}))
					{
						// Nested blocks are resolved recursively before substitution, so an inner
						// optional part can vanish while the outer part stays.
						innerTemplate = ProcessTemplateBlock(reportObjectBag, reportParameters, innerTemplate, replaceMap);
						// Placeholders of the kept block are replaced here, after its nested
						// blocks have been resolved.
						if (0 <= innerTemplate.IndexOf('{'))
							replaceMap.ForEach(c =>
							{
								innerTemplate = innerTemplate.Replace("{" + c.Key + "}", c.Value);
							});
						tempResult += innerTemplate;
					}
				}
				// Appends the text after the closing bracket. This is skipped when the block ends
				// the template.
				if (start != template.Length - 1)
					tempResult += template.Substring(end + 1, template.Length - end - 1);
				template = tempResult;
			}
			// Placeholders left outside any block are replaced unconditionally. An empty value
			// therefore leaves only the surrounding literal text.
			if (0 <= template.IndexOf('{'))
				replaceMap.ForEach(c =>
				{
					template = template.Replace("{" + c.Key + "}", c.Value);
				});
			return template;
		}
		#endregion
		#region GetReportObjectBag
		/// <summary>
		/// Combines the report record found by DbReportId, the report object that CloneToSession
		/// returns for this session, the table info and the page orientation.
		/// </summary>
		public static ReportObjectBag GetReportObjectBag(Session session, ReportParameters reportParameters)
		{
			var dbReport = session.GetObjectByKey<DbReport>(reportParameters.DbReportId);
			var reportObject = reportParameters.ReportObject.CloneToSession(session);
			var reportTable = reportParameters.ReportTableInfo;
			return new ReportObjectBag(new ReportBag(dbReport, reportTable, reportParameters.Landscape), reportObject);
		}
		/// <summary>
		/// A report file belongs to a measurement scheme when MeasureSchemeId is set and to
		/// equipment otherwise. Its table info is found again by the stored template name among the
		/// tables for that object and data source. It is null when no name is stored or no table
		/// matches. The orientation is passed as null.
		/// </summary>
		public static ReportObjectBag GetReportObjectBag(DbReportFile dbReportFile)
		{
			ReportObject reportObject;
			ReportTableInfo reportTableInfo;
			ReportDataSourceEnum dataSource = (ReportDataSourceEnum)dbReportFile.DataSource;
			if (dbReportFile.MeasureSchemeId != null)
			{
				reportObject = ReportObject.FromDb(dbReportFile.MeasureSchemeId);
				reportTableInfo = dbReportFile.ReportTemplateName != null ? FindReportTables(dbReportFile.MeasureSchemeId, dataSource).FirstOrDefault(c => c.Name == dbReportFile.ReportTemplateName) : null;
			}
			else
			{
				reportObject = ReportObject.FromDb(dbReportFile.EquipId);
				reportTableInfo = dbReportFile.ReportTemplateName != null ? FindReportTables(dbReportFile.EquipId, dataSource).FirstOrDefault(c => c.Name == dbReportFile.ReportTemplateName) : null;
			}
			return new ReportObjectBag(new ReportBag(dbReportFile.ReportId, reportTableInfo, null), reportObject);
		}
		#endregion
		#region FormatTimeFields
		/// <summary>
		/// Finds every control whose Text binding mentions the Time field, either as [Time] or as a
		/// path ending in .Time], and sets the span's date format. An empty format is replaced
		/// outright. Otherwise only the part from the first { to the first } is swapped. The
		/// controls are collected into an array before any format changes.
		/// </summary>
		public static void FormatTimeFields(XtraReport rep, ArchiveTimeSpan span)
		{
			foreach (var control in rep.AllControls<XRControl>().Where(control =>
			{
				var exp = control.ExpressionBindings.FirstOrDefault(exp => exp.PropertyName == @"Text");
				return exp != null && exp.Expression != null && 
					(exp.Expression.Contains("[" + TimeFieldName + "]") ||
					exp.Expression.Contains("." + TimeFieldName + "]"));
			}).ToArray()) 
			{
				if (StringHelper.IsNullOrWhiteSpace(control.TextFormatString))
					control.TextFormatString = span.GetDateTimeFormatXRBinding();
				else
				{
					// Only the first {...} placeholder is replaced with the archive date format.
					// Surrounding text such as "На " is kept.
					int index1 = control.TextFormatString.IndexOf('{');
					int index2 = control.TextFormatString.IndexOf('}');
					if (index1 != -1 && index2 != -1 && index1 < index2)
						control.TextFormatString =
							control.TextFormatString.Substring(0, index1) +
							span.GetDateTimeFormatXRBinding() +
							control.TextFormatString.Substring(index2 + 1);
				}
			}
		}
		#endregion
		#region FormatAll
		/// <summary>
		/// Форматирует band, устанавливает высоту band по максимальной высоте дочерних элементов
		/// </summary>
		/// <param name="band"></param>
		private static void SetBandAutoHeight(Band band)
		{
			if (band.Controls.Count > 0)
				band.HeightF = band.Controls.Cast<XRControl>().Max(it => it.LocationF.Y + it.HeightF);
			else
				band.HeightF = 0;
		}
		public static void FormatAll(XtraReport rep)
		{
		}
		#endregion
		#region UpdateReportFiles
		/// <summary>
		/// Loads and saves every report template file under the chosen stores, searching
		/// subfolders, so each file is rewritten through ReportInfo.
		/// </summary>
		public static void UpdateReportFiles(bool systemReports, bool userReports)
		{
			var paths = new List<VspPathInfo>();
			if (systemReports)
				paths.Add(VspPathInfo.Create(VspPathStoreEnum.SystemStore, VspGlobal.SystemPath.Reports));
			if (userReports)
				paths.Add(VspPathInfo.Create(VspPathStoreEnum.UserStore, VspGlobal.UserPath.Reports));
			var files = new HashSet<string>();
			foreach (var path in paths)
			{
				files.AddRange(DirectoryHelper.GetFilesSafe(VspGlobal.GetPath(path), $"*.{VspGlobal.FileExtentions.ReportTemplate}", SearchOption.AllDirectories));
				// Files accumulate across paths, so earlier files are resaved again on each later
				// path. Load and save failures are ignored.
				foreach (var file in files)
				{
					try
					{
						var fs = FileStore.FromFile(file);
						var ri = ReportInfo.Load(fs);
						ri.Save(fs);
					}
					catch { }
				}
			}

		}
		#endregion
		#region Sync
		/// <summary>
		/// System reports are always included, and user reports only when onlySystemReports is
		/// false. Records without a file are then removed, limited to system records in system-only
		/// mode.
		/// </summary>
		public static void Sync(UnitOfWork session, bool onlySystemReports)
		{
			var pathInfoList = new List<VspPathInfo>();
			pathInfoList.Add(VspPathInfo.Create(VspPathStoreEnum.SystemStore, VspGlobal.SystemPath.Reports));
			if (!onlySystemReports)
				pathInfoList.Add(VspPathInfo.Create(VspPathStoreEnum.UserStore, VspGlobal.UserPath.Reports));
			Sync(session, pathInfoList, true, onlySystemReports);
		}
		/// <summary>
		/// Brings DbReport records in step with the template files. It deletes duplicate records
		/// per Guid, loads each file, creates records for new Guids and rewrites records whose CRC
		/// differs. Records left without a file are deleted unless some file failed to load.
		/// </summary>
		private static void Sync(UnitOfWork session, List<VspPathInfo> pathInfoList, bool removeExcessReportFromDb, bool onlySystemReports)
		{
			var files = new HashSet<string>();
			foreach (var pathInfo in pathInfoList)
				files.AddRange(DirectoryHelper.GetFilesSafe(VspGlobal.GetPath(pathInfo), $"*.{VspGlobal.FileExtentions.ReportTemplate}", SearchOption.AllDirectories));

			// удаляем дубли
			var dbReports = session.Query<DbReport>().ToArray().GroupBy(it => Guid.ParseExact(it.Guid, "D")).ToArray();
			foreach (var reportGroup in dbReports)
				foreach (var duplicate in reportGroup.Skip(1))
					duplicate.Delete();

			// The first record of each group is the one kept, matching the deletions above.
			var reports = dbReports.ToDictionary(it => it.Key, it => it.First());
			var reportInfos = new Dictionary<Guid, ReportInfo>();
			var loadFailed = false;
			foreach (var fileName in files)
			{
				if (File.Exists(fileName))
				{
					try
					{
						var info = ReportInfo.Load(FileStore.FromFile(fileName));
						// Files that fail to load are skipped. If two files share a Guid, the
						// later one read wins.
						reportInfos[info.Guid] = info;
					}
					catch 
					{
						loadFailed = true;
					}
				}
			}
			foreach (var pair in reportInfos)
			{
				bool update;
				// A Guid without a record gets a new DbReport, and that record is always saved.
				if (!reports.TryGetValue(pair.Key, out var dbReport))
				{
					dbReport = new DbReport(session) { };
					update = true;
				}
				else
				{
					reports.Remove(pair.Key);
					// Existing reports are rewritten only when the file carries a CRC that differs
					// from the stored one.
					update = pair.Value.Crc != null && pair.Value.Crc.Value != dbReport.Crc;
				}
				if (update)
				{
					var info = pair.Value;
					var fileStore = FileStore.FromDatabase(dbReport);
					info.Save(fileStore);
				}
			}
			// Skipping deletion after a failed load keeps any record whose file exists but could
			// not be read.
			if (removeExcessReportFromDb && !loadFailed)
			{
				DbReport[] remRepors = null;
				// Reports left in the dictionary have no file. In system-only mode only system
				// ones are deleted, so user reports survive.
				if (onlySystemReports)
					remRepors = reports.Values.Where(it => it.IsSystem).ToArray();
				else
					remRepors = reports.Values.ToArray();
				if (remRepors.Length > 0)
					foreach (var dbReport in remRepors)
						dbReport.Delete();
			}
		}
		#endregion
		#region CreateReport
		/// <summary>
		/// For a base report the table info's settings choose the data set type, the same choice
		/// PrepareReport makes.
		/// </summary>
		public static ReportDataSet CreateReportDataSet(ReportInfo reportInfo, ReportParameters reportParameters)
		{
			IReportInfo ri = reportInfo.IsBase ? reportParameters.ReportTableInfo.Settings : reportInfo;
			return CreateReportDataSet(ri);
		}
		public static ReportDataSet CreateReportDataSet(IReportInfo reportInfo)
		{
			return CreateReportDataSet(reportInfo.ReportType, reportInfo.ReportObjectType);
		}
		/// <summary>
		/// The pairings match PrepareReport's dispatch, and any other pairing gets a plain
		/// ReportDataSet.
		/// </summary>
		private static ReportDataSet CreateReportDataSet(ReportTypeEnum reportType, ReportObjectTypeEnum reportObjectType)
		{
			if (reportType == ReportTypeEnum.ParametersSheetGroup &&
				reportObjectType == ReportObjectTypeEnum.MeasureSchemeGroup)
				return new ReportDataSetEquipGroup();
			else if (reportType == ReportTypeEnum.ParametersSheet &&
				(reportObjectType == ReportObjectTypeEnum.MeasureScheme || reportObjectType == ReportObjectTypeEnum.Equip))
				return new ReportDataSetEquip();
			else if (reportType == ReportTypeEnum.Balance &&
				reportObjectType == ReportObjectTypeEnum.BalanceObject)
				return new ReportDataSetBalance();
			else if (reportType == ReportTypeEnum.Summary &&
				reportObjectType == ReportObjectTypeEnum.ListOfMeasureSchemes)
				return new ReportDataSetSummary();
			else if (reportType == ReportTypeEnum.Passport &&
				reportObjectType == ReportObjectTypeEnum.MeasureScheme)
				return new ReportDataSetPassport();
			else
				return new ReportDataSet();
		}
		/// <summary>
		/// Sets the orientation first, because every builder sizes its tables from GetPageWidth,
		/// which reads the page width. The header cell named cellHeaderText then gets the table's
		/// header text, and the table info's report and object types choose a builder.
		/// ParametersSheetGroup also accepts ListOfMeasureSchemes. Other pairings leave the loaded
		/// layout as it is.
		/// </summary>
		public static void CreateReport(ReportParameters reportParameters, XtraReport rep)
		{
			if (rep.Landscape != reportParameters.Landscape)
				rep.Landscape = reportParameters.Landscape;
			if (rep.Bands[BandKind.ReportHeader] is Band band)
			{
				if (band.AllControls<XRTableCell>().FirstOrDefault(control => control.Name == "cellHeaderText") is XRTableCell cell)
					cell.Text = reportParameters.ReportTableInfo.HeaderText;
			}
			if (reportParameters.ReportTableInfo.ReportType == ReportTypeEnum.ParametersSheet)
			{
				switch (reportParameters.ReportTableInfo.ReportObjectType)
				{
					case ReportObjectTypeEnum.Equip:
					case ReportObjectTypeEnum.MeasureScheme:
						CreateReportOfEquip(reportParameters, rep);
						break;
				}
			}
			else if (reportParameters.ReportTableInfo.ReportType == ReportTypeEnum.ParametersSheetGroup)
			{
				switch (reportParameters.ReportTableInfo.ReportObjectType)
				{
					case ReportObjectTypeEnum.MeasureSchemeGroup:
					case ReportObjectTypeEnum.ListOfMeasureSchemes:
						CreateReportOfEquipGroup(reportParameters, rep);
						break;
				}
			}
			else if (reportParameters.ReportTableInfo.ReportType == ReportTypeEnum.Balance &&
				reportParameters.ReportTableInfo.ReportObjectType == ReportObjectTypeEnum.BalanceObject)
			{
				CreateReportOfBalanceGroup(reportParameters, rep);
			}
			else if (reportParameters.ReportTableInfo.ReportType == ReportTypeEnum.Summary &&
				reportParameters.ReportTableInfo.ReportObjectType == ReportObjectTypeEnum.ListOfMeasureSchemes)
			{
				CreateReportOfSummary(reportParameters, rep);
			}
		}
		#endregion

		/// <summary>
		/// Example: a page width of 2100 with left and right margins of 100 each gives 1900.
		/// </summary>
		public static float GetPageWidth(XtraReport report)
		{
			// Printable width is the page width minus the left and right margins, in report units.
			return report.PageWidth - (report.Margins.Left + report.Margins.Right);
		}
		/// <summary>
		/// Every layout builder takes its row height from here, and the template argument does not
		/// change the result.
		/// </summary>
		private static float GetRowHeight(ReportBaseTemplate reportBaseTemplate)
		{
			return ReportBaseTemplate.rowHeightDay;
		}
		/// <summary>
		/// Hour, Day and Month map to their data source flags, and any other archive type gives
		/// Unknown.
		/// </summary>
		public static ReportDataSourceEnum GetReportDataSource(this ArchiveTypeEnum archiveType)
		{
			switch (archiveType)
			{
				case ArchiveTypeEnum.Hour:
					return ReportDataSourceEnum.Hour;
				case ArchiveTypeEnum.Day:
					return ReportDataSourceEnum.Day;
				case ArchiveTypeEnum.Month:
					return ReportDataSourceEnum.Month;
				default:
					return ReportDataSourceEnum.Unknown;
			}
		}
		/// <summary>
		/// Returns the archive types whose flags are set, in hour, day, month order. Hour|Month
		/// gives Hour then Month.
		/// </summary>
		public static List<ArchiveTypeEnum> GetArchiveTypes(this ReportDataSourceEnum reportDataSource)
		{
			var r = new List<ArchiveTypeEnum>();
			if (reportDataSource.HasFlag(ReportDataSourceEnum.Hour))
				r.Add(ArchiveTypeEnum.Hour);
			if (reportDataSource.HasFlag(ReportDataSourceEnum.Day))
				r.Add(ArchiveTypeEnum.Day);
			if (reportDataSource.HasFlag(ReportDataSourceEnum.Month))
				r.Add(ArchiveTypeEnum.Month);
			return r;
		}
		/// <summary>
		/// A null equipment type allows all data sources. Otherwise the result starts at Unknown
		/// and gains the flag of each archive type that the equipment type allows polling for.
		/// </summary>
		public static ReportDataSourceEnum GetReportDataSource(this EquipTypeInfo equipTypeInfo)
		{
			if (equipTypeInfo == null)
				return ReportDataSourceEnum.All;
			var result = ReportDataSourceEnum.Unknown;
			if (equipTypeInfo.AllowPollDataArchive(ArchiveTypeEnum.Hour))
				result = result | ReportDataSourceEnum.Hour;
			if (equipTypeInfo.AllowPollDataArchive(ArchiveTypeEnum.Day))
				result = result | ReportDataSourceEnum.Day;
			if (equipTypeInfo.AllowPollDataArchive(ArchiveTypeEnum.Month))
				result = result | ReportDataSourceEnum.Month;
			return result;
		}
		#region UpdateReports
		/// <summary>
		/// Rewrites each .vspr file directly in the folder, without searching subfolders, by
		/// loading and saving it. The loaded ReportInfo is disposed after saving, and load or save
		/// errors are not caught here.
		/// </summary>
		public static void UpdateReports(string path)
		{
			if (Directory.Exists(path))
			{
				var fileNames = DirectoryHelper.GetFilesSafe(path, "*.vspr", SearchOption.TopDirectoryOnly);
				foreach (var fileName in fileNames)
				{
					var fileInfo = new FileInfo(fileName);
					var fileStore = FileStore.FromFile(fileName);
					using (var reportInfo = ReportInfo.Load(fileStore))
						reportInfo.Save(fileStore);
				}
			}
		}
		#endregion

		/// <summary>
		/// Report types that have archive data return true. Passport and any other type return
		/// false.
		/// </summary>
		public static bool HasArchive(ReportTypeEnum reportType)
		{
			switch (reportType)
			{
				case ReportTypeEnum.ParametersSheet:
				case ReportTypeEnum.Brarerel:
				case ReportTypeEnum.ParametersSheetGroup:
				case ReportTypeEnum.Summary:
				case ReportTypeEnum.Balance:
					return true;
			}
			return false;
		}
	}
}
