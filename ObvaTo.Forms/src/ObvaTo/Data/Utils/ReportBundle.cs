/*
 * Groups a report with its file store and, optionally, its table info, so they travel together as
 * one object. The properties can be set only by the constructors, so a bundle does not change
 * after it is built.
 */
using System.Windows.Forms;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

using DevExpress.XtraEditors;
using DevExpress.XtraBars.Ribbon;
using DevExpress.Utils;
using DevExpress.XtraTab;

namespace ObvaTo.Data.Utils
{
	internal class ReportBundle
	{
		internal ReportInfo Report { get; private set; }
		internal FileStore FileStore { get; private set; }
		internal ReportTableInfo ReportTableInfo { get; private set; }

		/// <summary>
		/// This overload leaves ReportTableInfo null, so code reading it must handle a missing
		/// value.
		/// </summary>
		internal ReportBundle( ReportInfo r, FileStore fs )
		{
			Report = r;
			FileStore = fs;
		}

		internal ReportBundle( ReportInfo r, FileStore fs, ReportTableInfo rti )
		{
			Report = r;
			FileStore = fs;
			ReportTableInfo = rti;
		}

	}
}
