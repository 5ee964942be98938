/*
 * Edits the settings of a GPRS multiport group connection held in Props. OnLoadData fills the
 * controls from Props and Update writes them back. Three radio buttons pick the connection type,
 * and their shared CheckedChanged handler enables only the controls of the chosen option. While
 * loaded, the control listens for SIP account data events and keeps the SIP combo's items in step,
 * moving calls from other threads onto the UI thread first.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Linq;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
  internal partial class VspGroupConnectionSettingsBars02Multiport_GPRS : VspGroupConnectionSettings, ISubscriberToObject
  {
    public VspGroupConnectionSettingsBars02Multiport_GPRS()
    {
      InitializeComponent();
      // Applies the enabled state for the designer default, where checkModem is checked, so the
      // port and speed controls start enabled and the SIP controls start disabled.
      checkModem_CheckedChanged(null, null);
    }

    protected override void OnLoadData()
    {
      // Changes to DbSipAccount objects now reach DataEventToObject.
      VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.ObjectAndCollections,
        VspDataHelper.XpoClasses.DbSipAccount);

      #region SIP-аккаунт

      sip.Properties.Items.Clear();
      // Each item carries the SipAccount itself as its value and uses image 0, the only image
      // added to imagesSipAccounts.
      sip.Properties.Items.AddRange(Props.Sips.Select(r => new
        DevExpress.XtraEditors.Controls.ImageComboBoxItem(r.Name, r, 0)).ToArray());
      sip.SelectedItem = sip.Properties.Items.GetItem(Props.Sips.FirstOrDefault(r => r.Id == Props.Sip));

      #endregion

      CreateModemPortsControl(comPort);
      UpdateSerialPorts(comPort);
      UpdateSerialPortSpeeds(comSpeed, Props.ComSpeed);

      // Limits the identifier to 29 characters.
      adapter.Properties.MaxLength = 29;
      adapter.Text = Props.Adapter;

      checkDisconnect.Checked = Props.Properties.HasFlag(DbGroupConnectionPropertyEnum.DisconnectAlways);

      #region Параметры порта

      internalComPort.Properties.Items.Clear();
      // The selected index is what gets stored in InternalComPort (0 = "RS-232", 1 = "RS-232 +
      // RTS", 2 = "RS-485"), so reordering these entries changes what saved values mean.
      internalComPort.Properties.Items.AddRange(new System.Collections.Generic.List<string>() { "RS-232",
        "RS-232 + RTS", "RS-485" });

      if (Props.InternalComPort.HasValue)
        internalComPort.SelectedIndex = Props.InternalComPort.Value;

      internalParity.Properties.Items.Clear();
      // Parity is also stored by index (0 none, 1 even, 2 odd), so the order matters here too.
      internalParity.Properties.Items.AddRange(new System.Collections.Generic.List<string>() { "Нет", "Чет", "Нечет" });

      if (Props.InternalParity.HasValue)
        internalParity.SelectedIndex = Props.InternalParity.Value;
      if (Props.InternalStopBits.HasValue)
        spinEditStopbitsInternal.Value = Props.InternalStopBits.Value;

      // Fills the speed list with nothing selected; the next call selects the saved speed only
      // when there is one.
      UpdateSerialPortSpeeds(internalComSpeed, null);

      if (Props.InternalComSpeed.HasValue)
        UpdateSerialPortSpeeds(internalComSpeed, Props.InternalComSpeed);

      #endregion

      #region Тип соединения

      // Setting Checked fires checkModem_CheckedChanged, which updates which controls are enabled.
      // Any type other than the two named cases selects the modem option.
      switch (Props.Type)
      {
        case ConnectionTypeEnum.Bars02Multiport_GPRS_WithoutCall:
          checkWithoutCall.Checked = true;
          break;

        case ConnectionTypeEnum.Bars02Multiport_GPRS_SIP:
          checkSipAccount.Checked = true;
          break;

        default:
          checkModem.Checked = true;
          break;
      }

      #endregion

      #region Тайм-аут

      // A stored timeout is used only for types the helper accepts; otherwise it falls back to 30
      // seconds, which is inside the spin range of 1 to 1000.
      if (ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type))
        timeOut.Value = Props.TimeOut;
      else
        timeOut.Value = 30;

      #endregion

      phone.Properties.MaxLength = 30;
      phone.Text = Props.Phone;
    }

    protected override ConnectionTypeEnum OnGetSelectedConnectionType()
    {
      // Returns None when no radio is checked, whereas GetConnectionType falls back to
      // Bars02Multiport_GPRS_WithoutCall.
      return checkModem.Checked ? ConnectionTypeEnum.Bars02Multiport_GPRS : checkSipAccount.Checked ?
          ConnectionTypeEnum.Bars02Multiport_GPRS_SIP : checkWithoutCall.Checked ?
            ConnectionTypeEnum.Bars02Multiport_GPRS_WithoutCall : ConnectionTypeEnum.None;
    }

    /// <summary>
    /// Update saves whatever this returns, so the stored type is always one of the three Bars02
    /// multiport types.
    /// </summary>
    private ConnectionTypeEnum GetConnectionType()
    {
      return checkModem.Checked ? ConnectionTypeEnum.Bars02Multiport_GPRS : 
            checkSipAccount.Checked ? ConnectionTypeEnum.Bars02Multiport_GPRS_SIP : ConnectionTypeEnum.Bars02Multiport_GPRS_WithoutCall;
    }

    protected override void Update()
    {
      var type = GetConnectionType();
      // Only the SIP and modem cases write their own fields; for the without-call case, Sip,
      // ComPort and ComSpeed keep their earlier values.
      switch (type)
      {
        case ConnectionTypeEnum.Bars02Multiport_GPRS_SIP:
          Props.Sip = (sip.EditValue as SipAccount)?.Id;
          break;

        case ConnectionTypeEnum.Bars02Multiport_GPRS:
          var comPortInfo = comPort.EditValue as SerialPortInfo;
          // The popup value is tested in this order: serial port, modem, modem pool, then any
          // string, which becomes the "any modem" entry. Any other value, including null, clears
          // ComPort. For example, choosing a DbModem stores a Port of type Modem with that modem's
          // Id and Name.
          if (comPortInfo != null)
            Props.ComPort = new Port()
            {

              Type = PortType.Com,
              Name = comPortInfo.ToString()
            };
          else
          {
            var dbModem = comPort.EditValue as DbModem;
            if (dbModem != null)
              Props.ComPort = new Port()
              {

                Type = PortType.Modem,
                Id = dbModem.Id,
                Name = dbModem.Name
              };
            else
            {
              var dbPool = comPort.EditValue as DbModemPool;
              if (dbPool != null)
                Props.ComPort = new Port()
                {

                  Type = PortType.Pool,
                  Id = dbPool.Id,
                  Name = dbPool.Name
                };
              else if (comPort.EditValue is string)
                Props.ComPort = new Port()
                {

                  Type = PortType.AnyModem,
                  Name = PortType.AnyModem.GetDescription()
                };
              else
                Props.ComPort = null;
            }
          }

          Props.ComSpeed = (int?)comSpeed.SelectedItem;
          break;
      }

      Props.Type = type;
      Props.Adapter = adapter.Text;
      Props.TimeOut = (int)timeOut.Value;
      // An index of -1 means nothing is selected and is stored as null.
      Props.InternalComPort = internalComPort.SelectedIndex != -1 ? internalComPort.SelectedIndex : (int?)null;
      Props.InternalComSpeed = (int?)internalComSpeed.SelectedItem;
      Props.InternalParity = internalParity.SelectedIndex != -1 ? internalParity.SelectedIndex : (int?)null;
      // Stop bits are always stored, as 1 or 2 because of the spin range.
      Props.InternalStopBits = (int)spinEditStopbitsInternal.Value;
      // A blank or whitespace-only phone is stored as null.
      Props.Phone = !phone.Text.IsNullOrWhiteSpace() ? phone.Text : null;
      // Replaces the whole flag set, so any other flags in Props.Properties are cleared.
      Props.Properties = checkDisconnect.Checked ? DbGroupConnectionPropertyEnum.DisconnectAlways :
        DbGroupConnectionPropertyEnum.None;
    }

    public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
    {
      // Data events can arrive on another thread. The call is posted again on the UI thread with
      // the same arguments and then returns.
      if (InvokeRequired)
      {
        BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), new object[] { sender, args });
        return;
      }
      if (args.ClassInfo == VspDataHelper.XpoClasses.DbSipAccount)
      {
        // ci is the combo item for the event's account Id, or null if the list has none.
        var ci = sip.Properties.Items.Cast<DevExpress.XtraEditors.Controls.ImageComboBoxItem>()
          .FirstOrDefault(it => ((SipAccount)it.Value).Id == args.Id);
        switch (args.EventType)
        {
          case DataEventTypeEnum.Changed:
            // Reloads the account. If it belongs to this connection's system node, it is added or
            // renamed; otherwise it is taken out of the list.
            var sv = Session.GetObjectByKey<DbSipAccount>(args.Id, true);
            if (sv != null)
            {
              if (sv.SystemNodeId.Id == Props.SystemNodeId)
              {
                if (ci == null)
                  sip.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(sv.Name,
                    new SipAccount() { Id = sv.Id, Name = sv.Name }, 0));
                else
                {
                  ci.Description = sv.Name;
                }
              }
              else
                sip.Properties.Items.Remove(ci);
            }
            break;

          case DataEventTypeEnum.Deleted:
            if (ci != null)
            {
              // The selection is cleared before the item is removed so the combo never points at a
              // removed item.
              var wasSelected = sip.SelectedItem == ci;
              if (wasSelected)
                sip.SelectedItem = null;
              sip.Properties.Items.Remove(ci);
              // After the selected account is deleted the item whose account Id is null is
              // selected, if there is one.
              if (wasSelected)
                sip.SelectedItem = sip.Properties.Items.FirstOrDefault(r => ((SipAccount)r.Value).Id == null);
            }
            break;
        }
      }
    }

    private void checkModem_CheckedChanged(object sender, EventArgs e)
    {
      // Shared by all three radio buttons. When "without call" is chosen, both the modem group and
      // the SIP group are disabled.
      labComPort.Enabled = comPort.Enabled = labComSpeed.Enabled = comSpeed.Enabled = checkModem.Checked;
      labSipAccount.Enabled = sip.Enabled = checkSipAccount.Checked;

      UpdateSelectedConnectionType();
    }

    private void modemPortEdit_EditValueChanged(object sender, EventArgs e)
    {
      // Rebuilds the speed list for the newly chosen port and passes along the speed currently
      // selected.
      UpdateSerialPortSpeeds(comPort, comSpeed, comSpeed.SelectedItem as int?);
    }

    protected override void OnUpdateDataPart(bool forceUpdateSerialPorts)
    {
      // The port list is rebuilt only when forced; otherwise nothing is refreshed.
      if (forceUpdateSerialPorts)
        UpdateSerialPorts(comPort);
    }
  }
}
