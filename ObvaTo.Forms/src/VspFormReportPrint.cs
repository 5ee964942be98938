/*
 * Holds the state of one report print batch: the shared report parameters and a list of work
 * items, each wrapping one report object bag together with its outcome. Items start empty and are
 * added by callers, and each item's result fields are filled in as it is processed.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
	class VspFormReportPrintWork
	{
		internal ReportParameters ReportParameters { get; private set; }
		internal List<VspFormReportPrintWorkItem> Items { get; private set; }

		/// <summary>
		/// A null parameter set throws ArgumentNullException, so every batch has parameters.
		/// </summary>
		internal VspFormReportPrintWork(ReportParameters reportParameters)
		{
			ReportParameters = reportParameters ?? throw new ArgumentNullException(nameof(ReportParameters));
			Items = new List<VspFormReportPrintWorkItem>();
		}
	}

	class VspFormReportPrintWorkItem
	{
		internal ReportObjectBag ReportObjectBag { get; private set; }
		internal ErrorEnum Error { get; set; }
		internal string ErrorMessage { get; set; }
		internal string ProcessMessage { get; set; }
		internal string DocumentName { get; set; }
		internal string FileName { get; set; }
		internal XtraReport DevReport { get; set; }
		internal string Html { get; set; }

		/// <summary>
		/// Error starts as ErrorEnum.Unknown and keeps that value until other code sets it.
		/// </summary>
		internal VspFormReportPrintWorkItem(ReportObjectBag reportObjectBag)
		{
			ReportObjectBag = reportObjectBag ?? throw new ArgumentNullException(nameof(ReportObjectBag));
			Error = ErrorEnum.Unknown;
		}
	}
}
