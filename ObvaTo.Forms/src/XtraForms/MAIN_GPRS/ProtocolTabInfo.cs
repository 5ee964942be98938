/*
 * Pairs a tab page with one associated object, both fixed at construction.
 */
using System.Windows.Forms;

using DevExpress.Data.Filtering;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraPrinting;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraTab;

using DevExpress.Xpo;

using ObvaTo.Data;

namespace ObvaTo.Forms.XtraForms.MAIN_GPRS
{
	internal class ProtocolTabInfo
	{
		internal XtraTabPage TabPage { get; private set; }

		/// <summary>
		/// Typed as object, so readers must cast it to whatever type they expect.
		/// </summary>
		internal object Tag { get; private set; }

		internal ProtocolTabInfo( XtraTabPage tabPage, object tag )
		{
			TabPage = tabPage;
			Tag = tag;
		}
	}
}
