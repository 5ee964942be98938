/*
 * Part of the main form: it fixes which three adapter device types are allowed and enables a given
 * text editor only when the Ethernet abonents group is enabled and its limit check box is ticked.
 */
using System;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Forms;
using ObvaTo.Data;
using System.Windows.Forms;
using ObvaTo.Drivers;
using DevExpress.XtraBars;
using DevExpress.XtraTab;
using DevExpress.XtraTabbedMdi;
using DevExpress.Xpo;
using ObvaTo.Services.Clients;
using ObvaTo.Services;

namespace ObvaTo.Adapters.Setup
{
	public partial class FormMain : VspForm
	{
		/// <summary>
		/// Static, so it is built once and shared by every FormMain instance.
		/// </summary>
		static readonly AssvDeviceTypeEnum[] AllowAdapterTypes = new AssvDeviceTypeEnum[] { AssvDeviceTypeEnum.Asev, AssvDeviceTypeEnum.KPDR_ASEV, AssvDeviceTypeEnum.Assv2 };

		/// <summary>
		/// Takes the editor wrapped in a one-item tuple; if either condition is false the editor is
		/// disabled.
		/// </summary>
		void SetControlEnabledFromCheck(Tuple<TextEdit> c) => c.Item1.Enabled = this.groupAsevEthernetAbonents.Enabled && this.checkAsevAbonentsLimit.Checked;
	}
}
