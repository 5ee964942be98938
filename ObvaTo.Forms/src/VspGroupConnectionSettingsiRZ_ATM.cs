/*
 * Edits the settings of an IRZ_ATM group connection. OnLoadData copies Props into the controls and
 * subscribes to DbSipAccount data events, Update copies the controls back into Props, and
 * DataEventToObject keeps the SIP list in step with database changes while the panel is open.
 * Three radio buttons pick the call mode: check_CheckedChanged enables the port and speed controls
 * for the modem mode, the SIP list for the VoIP mode, and neither for calls without a call. It
 * then reports the new mode through UpdateSelectedConnectionType.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;


namespace ObvaTo.Forms
{
  // ***************************************************************
  internal partial class VspGroupConnectionSettingsiRZ_ATM : VspGroupConnectionSettings, ISubscriberToObject, ISubscriber, IDisposable
  {
    public VspGroupConnectionSettingsiRZ_ATM()
    {
      InitializeComponent();
      // Called once with null arguments so the enabled state matches the designer default, where
      // checkModem starts checked.
      check_CheckedChanged(null, null);
    }

    // ***************************************************************
    protected override void OnLoadData()
    {
      // After this call, changes to SIP account records reach DataEventToObject, which edits the
      // sip items in place.
      VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.DataEventToObject, VspDataHelper.XpoClasses.DbSipAccount);

      sip.Properties.Items.Clear();
      sip.Properties.Items.AddRange(Props.Sips.Select(r => new ImageComboBoxItem(r.Name, r, 0)).ToArray());
      // If no account has the Id stored in Props.Sip, the lookup is given null.
      sip.SelectedItem = sip.Properties.Items.GetItem(Props.Sips.FirstOrDefault(r => r.Id == Props.Sip));

      CreateModemPortsControl(comPort);
      UpdateSerialPorts(comPort);

      UpdateSerialPortSpeeds(comSpeed, Props.ComSpeed);

      // The mask admits digits only and MaxLength caps the count at 15, so shorter input is still
      // accepted here.
      adapter.Properties.MaxLength = 15;
      adapter.Text = Props.Adapter;
      checkDisconnect.Checked = Props.Properties.HasFlag(DbGroupConnectionPropertyEnum.DisconnectWhenNoTasks);

      // For an unsaved connection there is no Id, and both asterisk labels keep their designer
      // visibility.
      if (Props.Id.HasValue)
      {
        var simNumber = GroupConnectionPropertiesTs.FromDb(Session, Props.Id.Value).SimNumber;

        switch (simNumber)
        {
        // Any value other than Sim2 marks the first phone.
        case SimNumberEnum.Sim1:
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

      switch (Props.Type)
      {
        // Unknown types also select the modem radio. Setting Checked raises check_CheckedChanged,
        // which refreshes the enabled controls.
        case ConnectionTypeEnum.IRZ_ATM:
        default:
          checkModem.Checked = true;
          break;

        case ConnectionTypeEnum.IRZ_ATM_SIP:
          checkSipAccount.Checked = true;
          break;

        case ConnectionTypeEnum.IRZ_ATM_WithoutCall:
          checkWithoutCall.Checked = true;
          break;
      }
      
      // Other types get 30 seconds, which is within the spin range of 1 to 1000.
      if (ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type))
      {
        timeOut.Value = Props.TimeOut;
      }
      else
      {
        timeOut.Value = 30;
      }

      phone.Properties.MaxLength = 30;
      phone.Text = Props.Phone;

      phone2.Properties.MaxLength = 30;
      phone2.Text = Props.Phone2;
    }

    // ***************************************************************
    protected override ConnectionTypeEnum OnGetSelectedConnectionType()
    {
      // Returns None when no radio is checked, unlike GetConnectionType, which falls back to
      // IRZ_ATM_WithoutCall.
      if (!checkModem.Checked)
      {
        if (!checkSipAccount.Checked)
        {
          if (!checkWithoutCall.Checked)
          {
            return ConnectionTypeEnum.None;
          }
          else
          {
            return ConnectionTypeEnum.IRZ_ATM_WithoutCall;
          }
        }
        else
        {
          return ConnectionTypeEnum.IRZ_ATM_SIP;
        }
      }
      else
      {
        return ConnectionTypeEnum.IRZ_ATM;
      }
    }

    // ***************************************************************
    private ConnectionTypeEnum GetConnectionType()
    {
      // The order of checks is modem, then SIP. With no radio checked, the result is
      // IRZ_ATM_WithoutCall, so Update never stores None.
      if (checkModem.Checked)
      {
        return ConnectionTypeEnum.IRZ_ATM;
      }
      else if (checkSipAccount.Checked)
      {
        return ConnectionTypeEnum.IRZ_ATM_SIP;
      }
      else
      {
        return ConnectionTypeEnum.IRZ_ATM_WithoutCall;
      }
    }

    private void check_CheckedChanged(object sender, EventArgs e)
    {
      // Chained assignment: all four controls take the modem radio's state.
      labComPort.Enabled =
        comPort.Enabled =
          labComSpeed.Enabled =
            comSpeed.Enabled = checkModem.Checked;

      labSipAccount.Enabled =
        sip.Enabled = checkSipAccount.Checked;

      UpdateSelectedConnectionType();
    }

    // ***************************************************************
    protected override void Update()
    {
      ConnectionTypeEnum type = GetConnectionType();

      switch (type)
      {
      // Only the chosen mode's fields are written. For example, switching from modem to SIP leaves
      // the earlier ComPort and ComSpeed in Props unchanged.
      case ConnectionTypeEnum.IRZ_ATM_SIP:
        Props.Sip = (sip.EditValue as SipAccount)?.Id;

        break;
        
      case ConnectionTypeEnum.IRZ_ATM:
        if (comPort.EditValue is SerialPortInfo)
        {
          Props.ComPort = new Port
          {
            Type = PortType.Com
            ,Name = comPort.EditValue.ToString()
          };
        }
        else if (comPort.EditValue is DbModem modem)
        {
          Props.ComPort = new Port
          {
            Type = PortType.Modem
            ,Id = modem.Id
            ,Name = modem.Name
          };
        }
        else if (comPort.EditValue is DbModemPool pool)
        {
          Props.ComPort = new Port
          {
            Type = PortType.Pool
            ,Id = pool.Id
            ,Name = pool.Name
          };
        }
        else if (comPort.EditValue is String)
        {
          // Any string value maps to the AnyModem port, which is named by the enum's description.
          Props.ComPort = new Port
          {
            Type = PortType.AnyModem
            ,Name = PortType.AnyModem.GetDescription()
          };
        }
        else
        {
          // Clears the port when nothing recognised is selected.
          Props.ComPort = null;
        }

        // Reads the speed that UpdateSerialPortSpeeds put in the list, or null when none is
        // selected.
        Props.ComSpeed = (int?)comSpeed.SelectedItem;
        break;
      }

      Props.Type = type;
      Props.Adapter = adapter.Text;
      Props.TimeOut = (int)timeOut.Value;
      // Empty or whitespace-only phone text is stored as null.
      Props.Phone = !phone.Text.IsNullOrWhiteSpace() ? phone.Text : null;
      Props.Phone2 = !phone2.Text.IsNullOrWhiteSpace() ? phone2.Text : null;

      // Replaces the whole flag set, so any other flags in Props.Properties are dropped.
      Props.Properties = checkDisconnect.Checked
        ? DbGroupConnectionPropertyEnum.DisconnectWhenNoTasks
        : DbGroupConnectionPropertyEnum.None;
    }

    // ***************************************************************
    public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
    {
      if (InvokeRequired)
      {
        // Re-posts the call to the UI thread and returns at once; the handler then runs again on
        // that thread.
        BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), new object[] { sender, args });

        return;
      }

      if (args.ClassInfo != VspDataHelper.XpoClasses.DbSipAccount) return;

      // Each item's Value is cast to SipAccount to match the Id carried by the event.
      var item = sip.Properties.Items.Cast<ImageComboBoxItem>().FirstOrDefault(it => ((SipAccount)it.Value).Id == args.Id);

      switch (args.EventType)
      {
      case DataEventTypeEnum.Modify:
        var account = Session.GetObjectByKey<DbSipAccount>(args.Id, true);

        if (account == null) return;

        // Only accounts of this connection's system node stay in the list. A modify that moves an
        // account to another node removes it.
        if (account.SystemNodeId.Id == Props.SystemNodeId)
        {
          if (item == null)
          {
            sip.Properties.Items.Add(new ImageComboBoxItem(account.Name, new SipAccount{Id = account.Id, Name = account.Name}, 0));
          }
          else
          {
            item.Description = account.Name;
          }
        }
        else
        {
          sip.Properties.Items.Remove(item);
        }

        break;

      case DataEventTypeEnum.Remove:
        if (item == null) return;

        // Records the selection before removal so the fallback below applies only when the removed
        // item was chosen.
        var wasSelected = sip.SelectedItem == item;
        if (wasSelected)
        {
          sip.SelectedItem = null;
        }
        
        sip.Properties.Items.Remove(item);

        // A removed selection falls back to the item with a null Id, if any.
        if (wasSelected)
          sip.SelectedItem = sip.Properties.Items.FirstOrDefault(r => ((SipAccount)r.Value).Id == null);
        break;
      }
    }

    private void modemPortEdit_EditValueChanged(object sender, EventArgs e)
    {
      // Refills the speed list for the newly chosen port, passing the current speed when one is
      // selected.
      UpdateSerialPortSpeeds(comPort, comSpeed, comSpeed.SelectedItem is int i ? i : (int?)null);
    }

    protected override void OnUpdateDataPart(bool forceUpdateSerialPorts)
    {
      // The port list is re-read only when the caller forces it.
      if (forceUpdateSerialPorts)
      {
        UpdateSerialPorts(comPort);
      }
    }

    bool ISubscriber.IsDisposed => IsDisposed;
  }
}
