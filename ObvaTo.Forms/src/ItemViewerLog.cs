/*
 * Shows a read-only log grid whose data source is set from outside through SetDataSource, and lets
 * the user clear it or print it. Columns are refit when the row count changes or the window is
 * resized. When the window is first shown, the first column takes the window title as its caption.
 * The print helper's before and after events switch the caption background to white for the
 * document and back to ButtonFace for the screen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraSpreadsheet;
using DevExpress.XtraReports.UI;

namespace ObvaTo.Forms {
	public partial class ItemViewerLog : VspForm {

		/// <summary>
		/// Parent diagram window (the symbol scheme viewer, not in this build: see ObvaTo.Forms.csproj);
		/// the map (ObvaTo.Map) sets it to null.
		/// </summary>
		public Form FMainSchema;		

		public ItemViewerLog() 
		{
			InitializeComponent();
			gridViewTbl.ViewCaption = "Журнал работы";
			// Must follow InitializeComponent, because bar1 and the print helper exist only after
			// it.
			vspPrintHelper1.CreateMenu(bar1, null);
			vspPrintHelper1.BeforeCreatDocument += PrintHelper_BeforeCreatDocument;
			vspPrintHelper1.AfterCreatDocument += PrintHelper_AfterCreatDocument;

			vspPrintHelper1.ExportFileName = "Журнал работы";
		}
		public void SetDataSource(object dataSource)
		{
			gridControlView.DataSource = dataSource;
			gridControlView.OnAfterLoadData();
		}

		private void ButClear_Click(object sender, EventArgs e)
		{
			// Only a BindingList<string> is cleared, so with any other data source the button does
			// nothing.
			if (gridControlView.DataSource is BindingList<string>)
				(gridControlView.DataSource as BindingList<string>).Clear();
		}

		private void ItemViewerLog_FormClosed(object sender, FormClosedEventArgs e)
		{
		}

		private void ItemViewerLog_Resize(object sender, EventArgs e)
		{
			gridControlView.Left = 5;
			// The sizes come from the outer window size: a form 720 pixels wide gives a grid 697
			// pixels wide, starting at x=5.
			gridControlView.Width = Width - 23;
			gridControlView.Height = Height - 73;
			gridViewTbl.BestFitColumns();
		}

		private void gridViewTbl_DataSourceChanged(object sender, EventArgs e)
		{
			gridViewTbl.BestFitColumns();
		}

		private void PrintHelper_AfterCreatDocument(object sender, EventArgs e)
		{
			gridViewTbl.ViewCaption = "Журнал работы";
			gridViewTbl.Appearance.ViewCaption.Options.UseBackColor = true;
			gridViewTbl.Appearance.ViewCaption.BackColor = SystemColors.ButtonFace;
			gridViewTbl.Appearance.ViewCaption.BackColor2 = SystemColors.ButtonFace;
		}

		private void PrintHelper_BeforeCreatDocument(object sender, EventArgs e)
		{
			gridViewTbl.ViewCaption = "Журнал работы";
			gridViewTbl.Appearance.ViewCaption.Options.UseBackColor = true;
			gridViewTbl.Appearance.ViewCaption.BackColor = Color.White;
			gridViewTbl.Appearance.ViewCaption.BackColor2 = Color.White;
		}

		private void gridViewTbl_RowCountChanged(object sender, EventArgs e)
		{
			gridViewTbl.BestFitColumns();
		}

		private void ItemViewerLog_Shown(object sender, EventArgs e)
		{
			// With no columns yet, for example before any data source is set, nothing is changed.
			if (gridViewTbl.Columns.Count > 0)
			{
				gridViewTbl.Columns[0].Caption = Text;
				// The chained assignment sets both options to false, so the user can neither hide
				// a column nor find it in the customization form.
				gridViewTbl.Columns.ForEach(c => c.OptionsColumn.AllowShowHide = c.OptionsColumn.ShowInCustomizationForm = false);
				gridControlView.OnAfterLoadData();
			}
		}

		private void gridControlView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape) Close();
		}
	}

}
