/*
 * Edits the settings of one group connection whose call method is a modem port, a SIP account or
 * no call. OnLoadData copies the shared Props object into the editors. Update copies the editors
 * back into Props. Checking any of the three call-method radios runs check_CheckedChanged, which
 * enables only the editors for that method. While the control is alive, DataEventToObject keeps
 * the SIP list in step with saved and deleted SIP accounts.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo.Metadata;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	internal class VspGroupConnectionSettingsTELEOFIS_WRX : VspGroupConnectionSettings, ISubscriberToObject, ISubscriber, IDisposable
	{
		/// <summary>
		/// Owns imagesSipAccounts, so disposing it in Dispose also releases the image list.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraEditors.LabelControl labelControl6;
		private DevExpress.XtraEditors.TextEdit adapter;
		private DevExpress.XtraEditors.SpinEdit timeOut;
		private DevExpress.XtraEditors.LabelControl labelControl4;
		private DevExpress.XtraEditors.LabelControl labelControl3;
		private DevExpress.XtraEditors.CheckEdit checkDisconnect;
		private DevExpress.XtraEditors.TextEdit phone2;
		private DevExpress.XtraEditors.LabelControl labelPhone2;
		private DevExpress.XtraEditors.ImageComboBoxEdit sip;
		private DevExpress.XtraEditors.CheckEdit checkWithoutCall;
		private DevExpress.XtraEditors.CheckEdit checkSipAccount;
		private DevExpress.XtraEditors.CheckEdit checkModem;
		private DevExpress.XtraEditors.LabelControl labSipAccount;
		private DevExpress.XtraEditors.LabelControl labComPort;
		private DevExpress.XtraEditors.LabelControl labComSpeed;
		private DevExpress.XtraEditors.ComboBoxEdit comSpeed;
		private DevExpress.XtraEditors.TextEdit phone;
		private DevExpress.XtraEditors.LabelControl labelPhone;
		private DevExpress.XtraEditors.LabelControl labelSim2;
		private DevExpress.XtraEditors.LabelControl labelSim1;
		/// <summary>
		/// Holds a single image. Every SIP item uses index 0.
		/// </summary>
		private DevExpress.Utils.ImageCollection imagesSipAccounts;
		/// <summary>
		/// EditValue may be a serial port, a modem, a modem pool or a string, which Update turns
		/// into a Port. Each change rebuilds the speed list.
		/// </summary>
		private VspPopupContainerEdit comPort;

		public VspGroupConnectionSettingsTELEOFIS_WRX()
		{
			InitializeComponent();
			// Brings the port, speed and SIP editors' enabled state in line with the designer
			// default (modem call checked) before any data is loaded.
			check_CheckedChanged(null, null);
		}

		/// <summary>
		/// Setting one of the radios here fires check_CheckedChanged, so the enabled state of the
		/// editors follows the stored connection type.
		/// </summary>
		protected override void OnLoadData()
		{
			// After this subscription, save and remove events for SIP accounts reach
			// DataEventToObject.
			VspClient.Default.SubscribeToDataEvents((DevExpress.Xpo.Session)Session, this, SubscriberTarget.DatabaseEvents, new XPClassInfo[] { VspDataHelper.XpoClasses.DbSipAccount });
			sip.Properties.Items.Clear();
			// Each item's value is the SipAccount object itself. GetItem on the next line
			// therefore finds the item by that object.
			sip.Properties.Items.AddRange(Props.Sips.Select(r => new DevExpress.XtraEditors.Controls.ImageComboBoxItem(r.Name, r, 0)).ToArray());
			// If the stored Sip id matches no account, GetItem gets null and nothing is selected.
			sip.SelectedItem = sip.Properties.Items.GetItem(Props.Sips.FirstOrDefault(r => r.Id == Props.Sip));
			CreateModemPortsControl(comPort);
			UpdateSerialPorts(comPort);
			// The stored speed is passed in, together with the port editor filled just before.
			UpdateSerialPortSpeeds(comSpeed, Props.ComSpeed);

			// The IMEI is 15 digits. The mask allows digits only, and this caps the length.
			adapter.Properties.MaxLength = 15;
			adapter.Text = Props.Adapter;
			checkDisconnect.Checked = Props.Properties.HasFlag(DbGroupConnectionPropertyEnum.DisconnectAfterCompleteTasks);
			// A connection that has not been saved has no Id, so both SIM markers keep their
			// designer visibility.
			if(Props.Id.HasValue)
			{
				// Any SIM value other than Sim2 marks the first phone.
				SimNumberEnum sim = GroupConnectionPropertiesTs.FromDb((DevExpress.Xpo.Session)Session, Props.Id.Value).SimNumber;
				switch(sim)
				{
				default:
					labelSim1.Visible = true;
					labelSim2.Visible = false;
					break;
				case SimNumberEnum.Sim2:
					labelSim1.Visible = false;
					labelSim2.Visible = true;
					break;
				}
			}

			// Every type other than SIP or without call, Undefined included, selects the modem
			// radio.
			switch(Props.Type)
			{
			default:
				checkModem.Checked = true;
				break;
			case ObvaTo.Data.ConnectionTypeEnum.TELEOFIS_WRX_SIP:
				checkSipAccount.Checked = true;
				break;
			case ObvaTo.Data.ConnectionTypeEnum.TELEOFIS_WRX_WithoutCall:
				checkWithoutCall.Checked = true;
				break;
			}

			// The stored timeout is reused only for types that have a modem or GPRS timeout.
			// Otherwise it starts at 30 seconds. The spinner accepts 1 to 1000.
			if(ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type))
				timeOut.Value = Props.TimeOut;
			else
				timeOut.Value = 30;

			// Both phone fields take at most 30 characters. Their mask allows a leading + or
			// digit, then digits, then either more digits or a single ';'.
			phone.Properties.MaxLength = 30;
			phone.Text = Props.Phone;
			phone2.Properties.MaxLength = 30;
			phone2.Text = Props.Phone2;
		}

		/// <summary>
		/// Returns Undefined when no radio is checked. GetConnectionType, which Update uses, falls
		/// back to without call in that case.
		/// </summary>
		protected override ConnectionTypeEnum OnGetSelectedConnectionType()
		{
			if(checkModem.Checked)
				return ConnectionTypeEnum.TELEOFIS_WRX;
			if(checkSipAccount.Checked)
				return ConnectionTypeEnum.TELEOFIS_WRX_SIP;
			if(checkWithoutCall.Checked)
				return ConnectionTypeEnum.TELEOFIS_WRX_WithoutCall;
			return ConnectionTypeEnum.Undefined;
		}

		/// <summary>
		/// Получить выбранный тип соединения.
		/// </summary>
		/// <returns>Тип соединения.</returns>
		private ConnectionTypeEnum GetConnectionType()
		{
			if(checkModem.Checked) return ConnectionTypeEnum.TELEOFIS_WRX;
			if(checkSipAccount.Checked) return ConnectionTypeEnum.TELEOFIS_WRX_SIP;
			return ConnectionTypeEnum.TELEOFIS_WRX_WithoutCall;
		}

		/// <summary>
		/// Shared by all three radios, and also called from the constructor with null arguments.
		/// For example, checking the SIP radio disables the port and speed editors and their labels
		/// and enables the SIP editor.
		/// </summary>
		private void check_CheckedChanged(object sender, EventArgs e)
		{
			bool enabled;
			// enabled is reused: first for the modem editors, then for the SIP editors.
			labComSpeed.Enabled = comSpeed.Enabled = enabled = checkModem.Checked;
			comPort.Enabled = enabled;
			labComPort.Enabled = enabled;
			labSipAccount.Enabled = sip.Enabled = enabled = checkSipAccount.Checked;
			// Reports the radio change to the base class.
			UpdateSelectedConnectionType();
		}

		/// <summary>
		/// Only the branch for the chosen type writes its own fields. For example, saving as modem
		/// leaves Props.Sip as it was, and saving as without call leaves the Sip, port and speed
		/// values untouched.
		/// </summary>
		protected override void Update()
		{
			// GetConnectionType never returns Undefined. With no call method checked, the
			// connection is saved as without call.
			ConnectionTypeEnum connectionType = GetConnectionType();
			switch(connectionType)
			{
			case ConnectionTypeEnum.TELEOFIS_WRX_SIP:
				// Null when nothing is selected.
				Props.Sip = (sip.EditValue as SipAccount)?.Id;
				break;
			case ConnectionTypeEnum.TELEOFIS_WRX:
				// Последовательный порт.
				SerialPortInfo portInfo = comPort.EditValue as SerialPortInfo;
				// The port editor holds a serial port, a modem, a modem pool or a string. They are
				// tested in that order, and a string means the virtual port.
				if(portInfo != null)
					Props.ComPort = new Api.Services.Ports.Port() { Type = Api.Services.Enums.PortType.Com, Name = portInfo.ToString() };
				else
				{
					// Модем.
					DbModem modemInfo = comPort.EditValue as DbModem;
					if(modemInfo != null)
						Props.ComPort = new Api.Services.Ports.Port() { Type = Api.Services.Enums.PortType.Modem, Id = modemInfo.Id, Name = modemInfo.Name };
					else
					{
						// Пул модемов.
						DbModemPool modemPoolInfo = comPort.EditValue as DbModemPool;
						if(modemPoolInfo != null)
							Props.ComPort = new Api.Services.Ports.Port() { Type = Api.Services.Enums.PortType.Pool, Id = modemPoolInfo.Id, Name = modemPoolInfo.Name };
						else
							Props.ComPort = comPort.EditValue is string ? new Api.Services.Ports.Port() { Type = Api.Services.Enums.PortType.AnyModem, Name = Api.Services.Enums.PortType.AnyModem.GetDescription() } : null;
					}
				}

				// This is null when no speed is selected.
				Props.ComSpeed = (int?)comSpeed.SelectedItem;
				break;
			}
			Props.Type = connectionType;
			Props.Adapter = adapter.Text;
			// The spinner's decimal is cast to int. Its range keeps the value between 1 and 1000.
			Props.TimeOut = (int)timeOut.Value;
			// Blank or whitespace-only phone numbers are stored as null, not as empty text.
			Props.Phone = !phone.Text.IsNullOrWhiteSpace() ? phone.Text : null;
			Props.Phone2 = !phone2.Text.IsNullOrWhiteSpace() ? phone2.Text : null;
			// Properties is replaced as a whole, so only the disconnect flag is written back.
			Props.Properties = checkDisconnect.Checked ? DbGroupConnectionPropertyEnum.DisconnectAfterCompleteTasks : DbGroupConnectionPropertyEnum.None;
		}

		/// <summary>
		/// The subscription made in OnLoadData delivers data events here. Only SIP account events
		/// are handled. All others are ignored.
		/// </summary>
		public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
		{
			// Data events can arrive on a non-UI thread. BeginInvoke re-posts the call to the UI
			// thread and returns without waiting.
			if(InvokeRequired)
				BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), sender, args);
			else
			{
				if(args.ClassInfo == ObvaTo.Data.VspDataHelper.XpoClasses.DbSipAccount)
				{
					// dbSip is the listed item whose SipAccount Id matches the event, or null if
					// none is listed.
					var dbSip = sip.Properties.Items.Cast<DevExpress.XtraEditors.Controls.ImageComboBoxItem>().FirstOrDefault(it => ((SipAccount)it.Value).Id == args.Id);
					switch(args.EventType)
					{
					case DataEventTypeEnum.Save:
						// The second argument makes XPO read the object from the store, so the new
						// name is picked up rather than a cached one.
						DbSipAccount newDbSip = ((DevExpress.Xpo.Session)Session).GetObjectByKey<DbSipAccount>(args.Id, true);
						// If no object exists for the key, the list is left unchanged.
						if(newDbSip != null)
						{
							// A saved account that now belongs to another system node is dropped
							// from the list. One for this node is added, or renamed if it is
							// already listed.
							if(newDbSip.SystemNodeId.Id == Props.SystemNodeId)
							{
								if(dbSip == null)
									sip.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(newDbSip.Name, new SipAccount() { Id = newDbSip.Id, Name = newDbSip.Name }, 0));
								else
									dbSip.Description = newDbSip.Name;
							}
							else
								sip.Properties.Items.Remove(dbSip);
						}
						break;
					case DataEventTypeEnum.Remove:
						// Removing an account that is not listed does nothing.
						if(dbSip != null)
						{
							var wasSelected = sip.SelectedItem == dbSip;
							if(wasSelected)
								sip.SelectedItem = null;
							sip.Properties.Items.Remove(dbSip);
							// After the selected entry is deleted, selection falls back to the entry
							// whose Id is null, if any.
							if(wasSelected)
								sip.SelectedItem = sip.Properties.Items.FirstOrDefault(r => ((SipAccount)r.Value).Id == null);
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Runs on every comPort EditValueChanged.
		/// </summary>
		private void modemPortEdit_EditValueChanged(object sender, EventArgs e)
		{
			// The speeds are rebuilt for the newly chosen port, and the current speed is passed so
			// it can stay selected.
			UpdateSerialPortSpeeds(comPort, comSpeed, comSpeed.SelectedItem as int?);
		}

		/// <summary>
		/// Without the force flag, the existing port list is kept.
		/// </summary>
		protected override void OnUpdateDataPart(bool forceUpdateSerialPorts)
		{
			// Serial ports are re-read only when the caller forces it.
			if(forceUpdateSerialPorts)
				UpdateSerialPorts(comPort);
		}

		/// <summary>
		/// Exposes the control's own IsDisposed through the ISubscriber interface.
		/// </summary>
		bool ISubscriber.IsDisposed
		{
			get { return IsDisposed; }
		}

		/// <summary>
		/// components is disposed only on an explicit Dispose, not from a finalizer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// The three call-method radios share RadioGroupIndex 0, so checking one clears the others.
		/// checkModem starts checked. All three raise check_CheckedChanged. The timeout spinner's
		/// range is 1 to 1000. The adapter mask accepts digits only.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspGroupConnectionSettingsTELEOFIS_WRX));
			this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
			this.adapter = new DevExpress.XtraEditors.TextEdit();
			this.timeOut = new DevExpress.XtraEditors.SpinEdit();
			this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
			this.checkDisconnect = new DevExpress.XtraEditors.CheckEdit();
			this.phone2 = new DevExpress.XtraEditors.TextEdit();
			this.labelPhone2 = new DevExpress.XtraEditors.LabelControl();
			this.sip = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.imagesSipAccounts = new DevExpress.Utils.ImageCollection(this.components);
			this.checkWithoutCall = new DevExpress.XtraEditors.CheckEdit();
			this.checkSipAccount = new DevExpress.XtraEditors.CheckEdit();
			this.checkModem = new DevExpress.XtraEditors.CheckEdit();
			this.labSipAccount = new DevExpress.XtraEditors.LabelControl();
			this.labComPort = new DevExpress.XtraEditors.LabelControl();
			this.labComSpeed = new DevExpress.XtraEditors.LabelControl();
			this.comSpeed = new DevExpress.XtraEditors.ComboBoxEdit();
			this.phone = new DevExpress.XtraEditors.TextEdit();
			this.labelPhone = new DevExpress.XtraEditors.LabelControl();
			this.labelSim2 = new DevExpress.XtraEditors.LabelControl();
			this.labelSim1 = new DevExpress.XtraEditors.LabelControl();
			this.comPort = new VspPopupContainerEdit();
			((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkDisconnect.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.phone2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sip.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imagesSipAccounts)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWithoutCall.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkSipAccount.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkModem.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comSpeed.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.phone.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comPort.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// labelControl6
			// 
			this.labelControl6.Location = new System.Drawing.Point(12, 18);
			this.labelControl6.Name = "labelControl6";
			this.labelControl6.Size = new System.Drawing.Size(130, 13);
			this.labelControl6.TabIndex = 0;
			this.labelControl6.Text = "IMEI адаптера (15 цифр):";
			// 
			// adapter
			// 
			this.adapter.CausesValidation = false;
			this.adapter.Location = new System.Drawing.Point(220, 15);
			this.adapter.Name = "adapter";
			this.adapter.Properties.Mask.EditMask = "\\d+";
			this.adapter.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.adapter.Size = new System.Drawing.Size(130, 20);
			this.adapter.TabIndex = 1;
			// 
			// timeOut
			// 
			this.timeOut.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
			this.timeOut.Location = new System.Drawing.Point(71, 218);
			this.timeOut.Name = "timeOut";
			this.timeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.timeOut.Properties.Mask.EditMask = "\\d+";
			this.timeOut.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.timeOut.Properties.MaxValue = new decimal(new int[] { 1000, 0, 0, 0 });
			this.timeOut.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
			this.timeOut.Size = new System.Drawing.Size(72, 20);
			this.timeOut.TabIndex = 18;
			// 
			// labelControl4
			// 
			this.labelControl4.Location = new System.Drawing.Point(149, 221);
			this.labelControl4.Name = "labelControl4";
			this.labelControl4.Size = new System.Drawing.Size(21, 13);
			this.labelControl4.TabIndex = 19;
			this.labelControl4.Text = "сек.";
			// 
			// labelControl3
			// 
			this.labelControl3.Location = new System.Drawing.Point(12, 221);
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new System.Drawing.Size(50, 13);
			this.labelControl3.TabIndex = 17;
			this.labelControl3.Text = "Тайм-аут:";
			// 
			// checkDisconnect
			// 
			this.checkDisconnect.Location = new System.Drawing.Point(12, 247);
			this.checkDisconnect.Name = "checkDisconnect";
			this.checkDisconnect.Properties.AutoWidth = true;
			this.checkDisconnect.Properties.Caption = "Принудительно разрывать соединение при отсутствии задач";
			this.checkDisconnect.Size = new System.Drawing.Size(336, 17);
			this.checkDisconnect.TabIndex = 20;
			// 
			// phone2
			// 
			this.phone2.CausesValidation = false;
			this.phone2.Location = new System.Drawing.Point(74, 71);
			this.phone2.Name = "phone2";
			this.phone2.Properties.Mask.EditMask = "([+]|\\d)\\d*([;]|\\d*)";
			this.phone2.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.phone2.Size = new System.Drawing.Size(160, 20);
			this.phone2.TabIndex = 6;
			// 
			// labelPhone2
			// 
			this.labelPhone2.Location = new System.Drawing.Point(12, 74);
			this.labelPhone2.Name = "labelPhone2";
			this.labelPhone2.Size = new System.Drawing.Size(57, 13);
			this.labelPhone2.TabIndex = 5;
			this.labelPhone2.Text = "Телефон 2:";
			// 
			// sip
			// 
			this.sip.Location = new System.Drawing.Point(132, 170);
			this.sip.Name = "sip";
			this.sip.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.sip.Properties.SmallImages = this.imagesSipAccounts;
			this.sip.Properties.Sorted = true;
			this.sip.Size = new System.Drawing.Size(286, 20);
			this.sip.TabIndex = 15;
			// 
			// imagesSipAccounts
			// 
			this.imagesSipAccounts.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesSipAccounts.ImageStream")));
			this.imagesSipAccounts.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_SipAccount_16x16, "GroupConnection_SipAccount_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
			this.imagesSipAccounts.Images.SetKeyName(0, "GroupConnection_SipAccount_16x16");
			// 
			// checkWithoutCall
			// 
			this.checkWithoutCall.Location = new System.Drawing.Point(12, 196);
			this.checkWithoutCall.Name = "checkWithoutCall";
			this.checkWithoutCall.Properties.AutoWidth = true;
			this.checkWithoutCall.Properties.Caption = "Без вызова";
			this.checkWithoutCall.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.checkWithoutCall.Properties.RadioGroupIndex = 0;
			this.checkWithoutCall.Size = new System.Drawing.Size(77, 17);
			this.checkWithoutCall.TabIndex = 16;
			this.checkWithoutCall.TabStop = false;
			this.checkWithoutCall.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
			// 
			// checkSipAccount
			// 
			this.checkSipAccount.Location = new System.Drawing.Point(12, 145);
			this.checkSipAccount.Name = "checkSipAccount";
			this.checkSipAccount.Properties.AutoWidth = true;
			this.checkSipAccount.Properties.Caption = "Вызов через VoIP";
			this.checkSipAccount.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.checkSipAccount.Properties.RadioGroupIndex = 0;
			this.checkSipAccount.Size = new System.Drawing.Size(108, 17);
			this.checkSipAccount.TabIndex = 13;
			this.checkSipAccount.TabStop = false;
			this.checkSipAccount.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
			// 
			// checkModem
			// 
			this.checkModem.EditValue = true;
			this.checkModem.Location = new System.Drawing.Point(12, 97);
			this.checkModem.Name = "checkModem";
			this.checkModem.Properties.AutoWidth = true;
			this.checkModem.Properties.Caption = "Вызов через модем";
			this.checkModem.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.checkModem.Properties.RadioGroupIndex = 0;
			this.checkModem.Size = new System.Drawing.Size(117, 17);
			this.checkModem.TabIndex = 8;
			this.checkModem.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
			// 
			// labSipAccount
			// 
			this.labSipAccount.Location = new System.Drawing.Point(35, 173);
			this.labSipAccount.Name = "labSipAccount";
			this.labSipAccount.Size = new System.Drawing.Size(66, 13);
			this.labSipAccount.TabIndex = 14;
			this.labSipAccount.Text = "SIP-аккаунт:";
			// 
			// labComPort
			// 
			this.labComPort.Location = new System.Drawing.Point(35, 122);
			this.labComPort.Name = "labComPort";
			this.labComPort.Size = new System.Drawing.Size(67, 13);
			this.labComPort.TabIndex = 9;
			this.labComPort.Text = "Порт опроса:";
			// 
			// labComSpeed
			// 
			this.labComSpeed.Location = new System.Drawing.Point(286, 122);
			this.labComSpeed.Name = "labComSpeed";
			this.labComSpeed.Size = new System.Drawing.Size(52, 13);
			this.labComSpeed.TabIndex = 11;
			this.labComSpeed.Text = "Скорость:";
			// 
			// comSpeed
			// 
			this.comSpeed.Location = new System.Drawing.Point(344, 119);
			this.comSpeed.Name = "comSpeed";
			this.comSpeed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comSpeed.Properties.DropDownRows = 13;
			this.comSpeed.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.comSpeed.Size = new System.Drawing.Size(74, 20);
			this.comSpeed.TabIndex = 12;
			// 
			// phone
			// 
			this.phone.CausesValidation = false;
			this.phone.Location = new System.Drawing.Point(74, 45);
			this.phone.Name = "phone";
			this.phone.Properties.Mask.EditMask = "([+]|\\d)\\d*([;]|\\d*)";
			this.phone.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.phone.Size = new System.Drawing.Size(160, 20);
			this.phone.TabIndex = 3;
			// 
			// labelPhone
			// 
			this.labelPhone.Location = new System.Drawing.Point(12, 48);
			this.labelPhone.Name = "labelPhone";
			this.labelPhone.Size = new System.Drawing.Size(57, 13);
			this.labelPhone.TabIndex = 2;
			this.labelPhone.Text = "Телефон 1:";
			// 
			// labelSim2
			// 
			this.labelSim2.Location = new System.Drawing.Point(240, 74);
			this.labelSim2.Name = "labelSim2";
			this.labelSim2.Size = new System.Drawing.Size(6, 13);
			this.labelSim2.TabIndex = 7;
			this.labelSim2.Text = "*";
			// 
			// labelSim1
			// 
			this.labelSim1.Location = new System.Drawing.Point(240, 48);
			this.labelSim1.Name = "labelSim1";
			this.labelSim1.Size = new System.Drawing.Size(6, 13);
			this.labelSim1.TabIndex = 4;
			this.labelSim1.Text = "*";
			// 
			// comPort
			// 
			this.comPort.Location = new System.Drawing.Point(132, 119);
			this.comPort.Name = "comPort";
			this.comPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comPort.Size = new System.Drawing.Size(140, 20);
			this.comPort.TabIndex = 10;
			this.comPort.EditValueChanged += new System.EventHandler(this.modemPortEdit_EditValueChanged);
			// 
			// VspGroupConnectionSettingsTELEOFIS_WRX
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.comPort);
			this.Controls.Add(this.labelSim2);
			this.Controls.Add(this.labelSim1);
			this.Controls.Add(this.phone2);
			this.Controls.Add(this.labelPhone2);
			this.Controls.Add(this.sip);
			this.Controls.Add(this.checkWithoutCall);
			this.Controls.Add(this.checkSipAccount);
			this.Controls.Add(this.checkModem);
			this.Controls.Add(this.labSipAccount);
			this.Controls.Add(this.labComPort);
			this.Controls.Add(this.labComSpeed);
			this.Controls.Add(this.comSpeed);
			this.Controls.Add(this.phone);
			this.Controls.Add(this.labelPhone);
			this.Controls.Add(this.checkDisconnect);
			this.Controls.Add(this.timeOut);
			this.Controls.Add(this.labelControl4);
			this.Controls.Add(this.labelControl3);
			this.Controls.Add(this.adapter);
			this.Controls.Add(this.labelControl6);
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.Name = "VspGroupConnectionSettingsTELEOFIS_WRX";
			this.Size = new System.Drawing.Size(437, 277);
			((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkDisconnect.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.phone2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sip.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imagesSipAccounts)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWithoutCall.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkSipAccount.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkModem.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comSpeed.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.phone.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comPort.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
