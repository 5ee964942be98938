/*
 * Edits the connection settings of an ASSV group: OnLoadData copies Props into the editors, and
 * Update writes them back. Three radio check edits (modem, VoIP, no call) share RadioGroupIndex 0,
 * and the GPRS/CSD mode combo limits which of them can be used. The CheckedChanged,
 * SelectedIndexChanged and EditValueChanged handlers keep the enabled states and the port speeds
 * in step, and report the selected type to the base class. DataEventToObject keeps the SIP account
 * and redirect endpoint lists current after OnLoadData has subscribed to those classes. The
 * redirect row is loaded, shown and saved only when the AllowRedirectEndpoints internal flag is
 * set.
 */
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;
using System;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	internal partial class VspGroupConnectionSettingsASSV : VspGroupConnectionSettings, ISubscriberToObject
	{
		#region Form Designer

		/// <summary>
		/// Owns the image collections, both popup menus and the bar manager, which are all created
		/// with this container, so Dispose releases them with it.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private DevExpress.XtraEditors.LabelControl labComPort;
		private DevExpress.XtraEditors.LabelControl labComSpeed;
		private DevExpress.XtraEditors.ComboBoxEdit comSpeed;
		private DevExpress.XtraEditors.LabelControl labelControl3;
		private DevExpress.XtraEditors.LabelControl labelControl4;
		private DevExpress.XtraEditors.SpinEdit timeOut;
		private DevExpress.XtraEditors.TextEdit phone;
		private DevExpress.XtraEditors.LabelControl labelPhone;
		private DevExpress.XtraEditors.ComboBoxEdit mode;
		private DevExpress.XtraEditors.LabelControl labelControl5;
		private DevExpress.XtraEditors.LabelControl labelControl6;
		private DevExpress.XtraEditors.TextEdit adapter;
		private DevExpress.XtraEditors.LabelControl labelControl7;
		private DevExpress.XtraEditors.TextEdit password;
		private DevExpress.XtraEditors.CheckEdit checkDirectEquipRequests;
		private DevExpress.XtraEditors.CheckEdit checkModem;
		private DevExpress.XtraEditors.CheckEdit checkSipAccount;
		private DevExpress.XtraEditors.LabelControl labSipAccount;
		private DevExpress.XtraEditors.ImageComboBoxEdit sip;
		private DevExpress.XtraEditors.CheckEdit checkWithoutCall;
		private DevExpress.XtraEditors.CheckEdit checkRedirectEndpoints;
		private DevExpress.XtraEditors.ImageComboBoxEdit endPoint;
		private DevExpress.Utils.ImageCollection imagesRedirectEndpoints;
		private DevExpress.Utils.ImageCollection imagesSipAccounts;
		private DevExpress.XtraEditors.TextEdit phone2;
		private DevExpress.XtraEditors.LabelControl labelPhone2;
		private DevExpress.XtraEditors.LabelControl labelSim1;
		private DevExpress.XtraEditors.LabelControl labelSim2;
		/// <summary>
		/// Update accepts a SerialPortInfo, DbModem, DbModemPool or string as this editor's
		/// EditValue.
		/// </summary>
		private VspPopupContainerEdit comPort;
		private DevExpress.XtraEditors.DropDownButton dropDownPhone1;
		private BarManager barManager;
		private Bar bar1;
		private Bar bar2;
		private Bar bar3;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		/// <summary>
		/// One item is linked into both phone popups, so its click handler finds the target field
		/// from the link it was raised through.
		/// </summary>
		private BarButtonItem barUseVoiceCall;
		private DevExpress.XtraEditors.DropDownButton dropDownPhone2;
		private PopupMenu popupPhone;
		private PopupMenu popupPhone2;

		#endregion

		public VspGroupConnectionSettingsASSV()
		{
			// InitializeComponent sets checkModem's EditValue before it attaches CheckedChanged,
			// so no handler has run yet; the direct call below applies the initial enabled states.
			InitializeComponent();
			mode.SelectedIndex = 0;
			check_CheckedChanged(null, null);
		}

		protected override void OnLoadData()
		{
			VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Object, VspDataHelper.XpoClasses.DbSipAccount);

			sip.Properties.Items.Clear();
			// Each item's Value is the SipAccount itself, which DataEventToObject and Update cast
			// back; image 0 is the only image in imagesSipAccounts.
			sip.Properties.Items.AddRange(Props.Sips.Select(r => new ImageComboBoxItem(r.Name, r, 0)).ToArray());
			// Selects the item whose Id equals the stored Props.Sip.
			sip.SelectedItem = sip.Properties.Items.GetItem(Props.Sips.FirstOrDefault(r => r.Id == Props.Sip));

			CreateModemPortsControl(comPort);
			UpdateSerialPorts(comPort);
			// Speeds are filled for the current port, passing the stored Props.ComSpeed.
			UpdateSerialPortSpeeds(comPort, comSpeed, Props.ComSpeed);

			// ConnectionProperties-AllowRedirectEndpoints (internalFlags)
			if (VspGlobal.RegistrySettings.InternalFlags.Contains("AllowRedirectEndpoints")) {

				// The comparison with true also leaves the box unchecked when Redirect holds no
				// value.
				checkRedirectEndpoints.Checked = Props.Redirect == true;

				endPoint.Properties.Items.Clear();
				endPoint.Properties.Items.AddRange(Props.EndPoints.Select(r => new ImageComboBoxItem(r.Name, r, r.Image)).ToArray());
				endPoint.SelectedItem = endPoint.Properties.Items.GetItem(Props.EndPoints.FirstOrDefault(r => r.Id == Props.EndPoint));

				UpdateEnabled_RedirectEndpoints();

				VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Object, VspDataHelper.XpoClasses.DbRedirectEndpoint);
			}

			// A new group without an Id keeps both asterisks visible; otherwise only the asterisk
			// next to the phone of the stored SIM is shown.
			if (Props.Id != null) {
				var sim = GroupConnectionPropertiesTs.FromDb(Session, Props.Id.Value).SimNumber;
				if (sim == SimNumberEnum.Sim2) {
					labelSim1.Visible = false;
					labelSim2.Visible = true;
				} else {
					labelSim1.Visible = true;
					labelSim2.Visible = false;
				}
			}

			// ASSV_CSD, ASSV_GPRS and any unknown type all start with the modem radio.
			switch (Props.Type) {
				case ConnectionTypeEnum.ASSV_CSD:
				case ConnectionTypeEnum.ASSV_GPRS:
				default:
					checkModem.Checked = true;
					break;
				case ConnectionTypeEnum.ASSV_GPRS_SIP:
					checkSipAccount.Checked = true;
					break;
				case ConnectionTypeEnum.ASSV_GPRS_WithoutCall:
					checkWithoutCall.Checked = true;
					break;
			}

			// Runs after the radio switch on purpose: choosing CSD (index 1) fires
			// comboMode_SelectedIndexChanged, which checks the modem radio. A stored ASSV_GPRS_SIP
			// type with Mode ASSV_CSD therefore ends up on the modem radio.
			mode.SelectedIndex = Props.Mode == ConnectionTypeEnum.ASSV_CSD ? 1 : 0;

			int height;

			// Example: with the row shown, height is endPoint's 270 + 20 + 4 = 294; without it, it
			// is timeOut's 243 + 20 + 4 = 267, which cuts off the hidden row.
			if (!Options.MustBeInSearch && VspGlobal.RegistrySettings.InternalFlags.Contains("AllowRedirectEndpoints")) {
				checkRedirectEndpoints.Visible = endPoint.Visible = true;
				height = endPoint.Bottom + 4;
			} else {
				checkRedirectEndpoints.Checked = false;
				checkRedirectEndpoints.Visible = endPoint.Visible = false;
				height = timeOut.Bottom + 4;
			}
			// A docked panel gets its size from its parent, so height is applied only when Dock is
			// None.
			if (Dock == DockStyle.None) {
				Height = height;
			}

			// Limits match the labels: adapter up to 8 digits, password 6 characters; the phones
			// allow 30.
			phone.Properties.MaxLength = 30;
			phone.Text = Props.Phone;
			phone2.Properties.MaxLength = 30;
			phone2.Text = Props.Phone2;
			adapter.Properties.MaxLength = 8;
			adapter.Text = Props.Adapter;
			password.Properties.MaxLength = 6;
			password.Text = Props.Password;
			checkDirectEquipRequests.Checked = Props.Properties.HasFlag(DbGroupConnectionPropertyEnum.DirectEquipRequests);

			// Spin range is 1 to 1000 seconds; types the helper rejects start at 30 instead of the
			// stored value.
			if (ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type)) {
				timeOut.Value = Props.TimeOut;
			} else {
				timeOut.Value = 30;
			}
		}

		/// <summary>
		/// Unlike GetConnectionType, this returns Unknown when no radio is checked. It checks the
		/// modem radio before the mode, although the mode handler keeps CSD tied to the modem
		/// radio.
		/// </summary>
		protected override ConnectionTypeEnum OnGetSelectedConnectionType()
		{
			if (checkModem.Checked && mode.SelectedIndex == 1) {
				return ConnectionTypeEnum.ASSV_CSD;
			} else if (checkModem.Checked && mode.SelectedIndex == 0) {
				return ConnectionTypeEnum.ASSV_GPRS;
			} else if (checkSipAccount.Checked) {
				return ConnectionTypeEnum.ASSV_GPRS_SIP;
			} else if (checkWithoutCall.Checked) {
				return ConnectionTypeEnum.ASSV_GPRS_WithoutCall;
			} else {
				return ConnectionTypeEnum.Unknown;
			}
		}

		/// <summary>
		/// Writes the panel back into Props. Type comes from GetConnectionType, not
		/// OnGetSelectedConnectionType: CSD (mode index 1) always saves as ASSV, whichever radio is
		/// checked, and no radio checked saves as ASSV_GPRS_WithoutCall, never Unknown.
		/// </summary>
		protected override void Update()
		{
			var type = GetConnectionType();
			Props.Type = type;
			// The mode the group is stored in (GroupConnectionType.Save keeps CSD by it).
			Props.Mode = mode.SelectedIndex == 1 ? ConnectionTypeEnum.ASSV_CSD : ConnectionTypeEnum.ASSV_GPRS;
			switch (type) {
				case ConnectionTypeEnum.ASSV_CSD:
				case ConnectionTypeEnum.ASSV_GPRS:
					// A string EditValue stands for the any-modem choice and is saved under the
					// description of PortType.AnyModem; any other value, including null, clears
					// the port.
					if (comPort.EditValue is SerialPortInfo port) {
						Props.ComPort = new Port { Type = PortType.Com, Name = port.ToString() };
					} else if (comPort.EditValue is DbModem modem) {
						Props.ComPort = new Port { Type = PortType.Modem, Id = modem.Id, Name = modem.Name };
					} else if (comPort.EditValue is DbModemPool modemPool) {
						Props.ComPort = new Port { Type = PortType.Pool, Id = modemPool.Id, Name = modemPool.Name };
					} else if (comPort.EditValue is string) {
						Props.ComPort = new Port { Type = PortType.AnyModem, Name = PortType.AnyModem.GetDescription() };
					} else {
						Props.ComPort = null;
					}
					// Null when no speed is selected. The port and speed are written only for the
					// modem types, and the SIP account only for the SIP type; in every other case
					// they keep their old values.
					Props.ComSpeed = (int?)comSpeed.SelectedItem;
					break;
				case ConnectionTypeEnum.ASSV_GPRS_SIP:
					Props.Sip = (sip.EditValue as SipAccount)?.Id;
					break;
			}
			// Blank or whitespace phones are stored as null, whereas adapter and password are
			// stored exactly as typed, even when empty.
			Props.Phone = !phone.Text.IsNullOrWhiteSpace() ? phone.Text : null;
			Props.Phone2 = !phone2.Text.IsNullOrWhiteSpace() ? phone2.Text : null;
			Props.Adapter = adapter.Text;
			Props.Password = password.Text;
			Props.TimeOut = (int)timeOut.Value;
			// The whole flag set is replaced, so it ends up as DirectEquipRequests or None.
			Props.Properties = checkDirectEquipRequests.Checked ? DbGroupConnectionPropertyEnum.DirectEquipRequests : DbGroupConnectionPropertyEnum.None;

			// In CSD mode the stored Redirect and EndPoint are left as they were; an unchecked box
			// stores Redirect false and EndPoint null.
			if (VspGlobal.RegistrySettings.InternalFlags.Contains("AllowRedirectEndpoints") && mode.SelectedIndex == 0) {
				Props.Redirect = checkRedirectEndpoints.Checked;
				Props.EndPoint = !checkRedirectEndpoints.Checked ? null : (endPoint.EditValue as EndPoint)?.Id;
			}
		}

		/// <summary>
		/// Mode index 1 wins over any radio, and the last branch also covers the state where no
		/// radio is checked.
		/// </summary>
		private ConnectionTypeEnum GetConnectionType()
		{
			if (mode.SelectedIndex == 1) {
				return ConnectionTypeEnum.ASSV_CSD;
			} else if (checkModem.Checked) {
				return ConnectionTypeEnum.ASSV_GPRS;
			} else if (checkSipAccount.Checked) {
				return ConnectionTypeEnum.ASSV_GPRS_SIP;
			} else {
				return ConnectionTypeEnum.ASSV_GPRS_WithoutCall;
			}
		}

		protected override void OnUpdateDataPart(bool forceUpdateSerialPorts)
		{
			// The port list is re-read only on request; otherwise nothing on this panel is
			// refreshed here.
			if (forceUpdateSerialPorts) {
				UpdateSerialPorts(comPort);
			}
		}

		/// <summary>
		/// Shared by all three radios. Port and speed are enabled only for the modem radio, the SIP
		/// combo only for the VoIP radio, and then the base class is told the new type.
		/// </summary>
		private void check_CheckedChanged(object sender, EventArgs e)
		{
			labComSpeed.Enabled = comSpeed.Enabled = labComPort.Enabled = comPort.Enabled = checkModem.Checked;
			labSipAccount.Enabled = sip.Enabled = checkSipAccount.Checked;
			UpdateSelectedConnectionType();
		}

		private void comboMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			// ASSV
			checkSipAccount.Enabled = checkWithoutCall.Enabled = mode.SelectedIndex == 0;
			if (mode.SelectedIndex == 1) {
				checkModem.Checked = true;
			}
			UpdateEnabled_RedirectEndpoints();

			UpdateSelectedConnectionType();
		}

		// ConnectionProperties-AllowRedirectEndpoints (internalFlags)
		private void checkRedirectEndpoints_CheckedChanged(object sender, EventArgs e)
		{
			UpdateEnabled_RedirectEndpoints();
		}

		// ConnectionProperties-AllowRedirectEndpoints (internalFlags)
		private void UpdateEnabled_RedirectEndpoints()
		{
			// Redirect is allowed only in GPRS mode; the endpoint combo also needs the box
			// checked.
			checkRedirectEndpoints.Enabled = mode.SelectedIndex == 0;
			endPoint.Enabled = checkRedirectEndpoints.Enabled && checkRedirectEndpoints.Checked;
		}

		internal override void OnUpdateSystemNode(int systemNodeId)
		{
			base.OnUpdateSystemNode(systemNodeId);

			// A new system node has its own accounts, so the old selection is dropped and the item
			// with a null Id is selected, if the list has one.
			Props.Sip = null;
			Props.Sips = GroupConnectionItem.GroupType.Sips;
			sip.Properties.Items.Clear();
			sip.Properties.Items.AddRange(Props.Sips.Select(r => new ImageComboBoxItem(r.Name, r, 0)).ToArray());
			sip.SelectedItem = sip.Properties.Items.GetItem(Props.Sips.FirstOrDefault(r => r.Id == null));

			// ConnectionProperties-AllowRedirectEndpoints (internalFlags)
			if (VspGlobal.RegistrySettings.InternalFlags.Contains("AllowRedirectEndpoints")) {
				Props.EndPoint = null;
				Props.EndPoints = GroupConnectionItem.GroupType.EndPoints;
				endPoint.Properties.Items.Clear();
				endPoint.Properties.Items.AddRange(Props.EndPoints.Select(r => new ImageComboBoxItem(r.Name, r, r.Image)).ToArray());
				endPoint.SelectedItem = endPoint.Properties.Items.GetItem(Props.EndPoints.FirstOrDefault(r => r.Id == Props.EndPoint));
			}
		}

		public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
		{
			// Events can arrive on another thread; BeginInvoke queues the same call on the UI
			// thread and returns at once without waiting.
			if (InvokeRequired) {
				BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), new object[] { sender, args });
				return;
			}

			if (args.ClassInfo == VspDataHelper.XpoClasses.DbSipAccount) {
				ImageComboBoxItem it = sip.Properties.Items.Cast<ImageComboBoxItem>().FirstOrDefault(it => ((SipAccount)it.Value).Id == args.Id);

				switch (args.EventType) {
					case DataEventTypeEnum.Modified:
						// An account that is in this node is added or renamed; one that now
						// belongs to another node is removed; if the session cannot find it,
						// nothing changes.
						DbSipAccount account = Session.GetObjectByKey<DbSipAccount>(args.Id, true);
						if (account != null) {
							if (account.SystemNodeId.Id == Props.SystemNodeId) {
								if (it == null) {
									sip.Properties.Items.Add(
										new ImageComboBoxItem(account.Name, new SipAccount {
											Id = account.Id,
											Name = account.Name
										}, 0));
								} else {
									it.Description = account.Name;
								}
							} else {
								sip.Properties.Items.Remove(it);
							}
						}
						break;
					case DataEventTypeEnum.Deleted:
						if (it != null) {
							bool wasSelected = sip.SelectedItem == it;
							if (wasSelected) {
								// The selection is cleared before the item is removed; the
								// fallback below then chooses a new one.
								sip.SelectedItem = null;
							}
							sip.Properties.Items.Remove(it);
							// A deleted selection falls back to the item with a null Id, if any.
							// OnUpdateSystemNode also looks for that item.
							if (wasSelected) {
								sip.SelectedItem = sip.Properties.Items.FirstOrDefault(r => ((SipAccount)r.Value).Id == null);
							}
						}
						break;
				}
			}

			// ConnectionProperties-AllowRedirectEndpoints (internalFlags)
			if (args.ClassInfo == VspDataHelper.XpoClasses.DbRedirectEndpoint) {
				ImageComboBoxItem it = endPoint.Properties.Items.FirstOrDefault(r => ((EndPoint)r.Value).Id == args.Id);

				switch (args.EventType) {
					case DataEventTypeEnum.Modified:
						DbRedirectEndpoint obj = Session.GetObjectByKey<DbRedirectEndpoint>(args.Id, true);
						// Unlike SIP accounts, an endpoint modified in another node is neither
						// removed nor renamed, and new endpoints are added with image 0.
						if (obj != null && obj.SystemNodeId.Id == Props.SystemNodeId) {
							if (it == null) {
								endPoint.Properties.Items.Add(
									new ImageComboBoxItem(obj.Name, new EndPoint {
										Id = obj.Id,
										Name = obj.Name,
										Image = 0
									}, 0));
							} else {
								it.Description = obj.Name;
							}
						}
						break;
					case DataEventTypeEnum.Deleted:
						if (it != null) {
							bool wasSelected = endPoint.SelectedItem == it;
							endPoint.Properties.Items.Remove(it);
							// When the removed endpoint was selected, falls back to the first
							// remaining endpoint, or to none if the list is now empty.
							if (wasSelected) {
								endPoint.SelectedItem = endPoint.Properties.Items.FirstOrDefault();
							}
						}
						break;
				}
			}
		}

		private void modemPortEdit_EditValueChanged(object sender, EventArgs e)
		{
			// The speed list is rebuilt for the new port, passing the speed that is selected now.
			UpdateSerialPortSpeeds(comPort, comSpeed, comSpeed.SelectedItem as int?);
		}

		private void barUseVoiceCall_ItemClick(object sender, ItemClickEventArgs e)
		{
			// A click from popupPhone2 edits phone 2; a click from anywhere else edits phone 1.
			TextEdit textEdit = e.Link.LinkedObject == popupPhone2 ? phone2 : phone;
			// The field is changed only when the helper returns true, and then it takes the
			// helper's output.
			if (ConnectionTypeHelper.AddVoiceCallPostfixToPhone(textEdit.Text, out string output)) {
				textEdit.Text = output;
			}
		}
	}
}
